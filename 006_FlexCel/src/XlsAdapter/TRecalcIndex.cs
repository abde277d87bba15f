using A;

namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// Used to Index TCachedRecalcs.
    /// Note that as versions are per sheet, these value refers to its own sheet, arrays in the workbook should not use this indexes.
    /// </summary>
    internal struct TRecalcIndex
    {
        private readonly ushort Idx;

        public const int MaxRecalcVer = 65534;

        public TRecalcIndex(ushort aIdx)
        {
            Idx = aIdx;
        }

        /// <summary>
        /// Returns a new index and never changes this one; callers must keep the result.
        /// </summary>
        public TRecalcIndex Increment()
        {
            // Below the limit read from the table, the index steps up by a table value. At or
            // above it, the index wraps to a third table value. The checked cast throws
            // OverflowException if the sum passes 65535.
            if (Idx < ConstantResource.ReadInt32(596)) return (TRecalcIndex)checked((ushort)(this.Idx + ConstantResource.ReadInt32(600)));
            return (ushort)ConstantResource.ReadInt32(604);
        }

        public ushort Value { get { return Idx;} }

        /// <summary>
        /// Returns true if the specified TRecalcIndex is equal to the current TRecalcIndex.
        /// </summary>
        public bool Equals(TRecalcIndex other)
        {
            // Only the raw number is compared, so indexes from different sheets can match.
            return Idx == other.Idx;
        }

        /// <summary>
        /// Returns true if the specified obj is equal to the current TRecalcIndex.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is TRecalcIndex == false) return false;
            return Equals((TRecalcIndex)obj);
        }

        /// <summary>
        /// Gets the hash code of the TRecalcIndex.
        /// </summary>

        public override int GetHashCode()
        {
            return Idx.GetHashCode();
        }

        public static bool operator ==(TRecalcIndex left, TRecalcIndex right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(TRecalcIndex left, TRecalcIndex right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// This lets Increment return a plain ushort.
        /// </summary>
        public static implicit operator TRecalcIndex(ushort right)
        {
            return new TRecalcIndex(right);
        }
    }
}
