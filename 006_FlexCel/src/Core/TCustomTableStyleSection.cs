using System;


namespace FlexCel.Core
{
    /// <summary>
    /// Specifies formatting for a section of a table.
    /// </summary>
    public class TCustomTableStyleSection
    {
        private TTableFormat FFormat;
        private int FSectionSize;
		/// <summary>
		/// Creates a new instance of CustomTableStyleSection.
		/// </summary>
        public TCustomTableStyleSection()
        {
            // Format is created here and never replaced except by Clone, so the Format getter does
            // not return null for an instance built by this constructor.
            FFormat = new TTableFormat();
        }

        /// <summary>
        /// Format for this section.
        /// </summary>
        public TTableFormat Format
        {
            get
            {
                return FFormat;
            }
        }

        /// <summary>
        /// Number of rows or columns in section. (for banded rows or banded cols)
        /// </summary>
        public int SectionSize
        {
            get
            {
                return FSectionSize;
            }
            set
            {
                FSectionSize = value;
            }
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            TCustomTableStyleSection t = obj as TCustomTableStyleSection;
            if (t == null) return false;
            if (SectionSize != t.SectionSize) return false;
            // object.Equals is used so that two null formats compare equal and a null against a
            // non-null compares as different.
            if (!object.Equals(FFormat, t.FFormat)) return false;

            return true;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // This hashes through the Format property, so it uses the font, fill and border
            // hashing rules of TTableFormat.
            int hformat = Format.GetHashCode(); 
            return HashCoder.GetHash(SectionSize, hformat);
        }

        internal TCustomTableStyleSection Clone()
        {
            TCustomTableStyleSection ret = new TCustomTableStyleSection();
            // The format is cloned so that changing the copy's format does not change this
            // section's format.
            ret.FFormat = Format.Clone();
            ret.SectionSize = SectionSize;

            return ret;
        }

    }
}
