/*
 * Holds a fixed-length array of blip transforms that can be read by index but not replaced from
 * outside, so changes are made by building a new list. WithTransform appends one transform into a
 * new array. The internal constructor either clones each entry or takes over the given array as it
 * is. Compare gives an order over lists: by length first, then item by item, with null lists and
 * null slots sorting first.
 */
#region Using directives

using System;

#endregion

namespace FlexCel.Core
{
	/// <summary>
	/// Stores a list of Blip transforms (tinting, alpha, modulation, recoloring, etc).
	/// </summary>
    public class TBlipTransformList
    {
        private readonly TBlipTransform[] FList;
        /// <summary>
        /// Every slot starts null. The indexer is read-only, so only code in this class can fill
        /// the slots.
        /// </summary>
        public TBlipTransformList(int listLength)
        {
            FList = new TBlipTransform[listLength];
        }

        /// <summary>
        /// With copyTransforms false, the caller's array becomes the backing store, so later writes
        /// to that array show through this list. A null array gives an empty list. When copying,
        /// null slots stay null.
        /// </summary>
        internal TBlipTransformList(TBlipTransform[] aTransforms, bool copyTransforms)
        {
            if (aTransforms == null)
            {
                FList = ArrayHelper.Empty<TBlipTransform>();
            }
            else if (copyTransforms)
            {
                FList = new TBlipTransform[aTransforms.Length];
                for (int i = 0; i < aTransforms.Length; i++)
                {
                    if (aTransforms[i] != null) FList[i] = aTransforms[i].Clone();
                }
            }
            else
            {
                FList = aTransforms;
            }
        }

        public int Length
        {
            get
            {
                if (FList == null) return 0;
                return FList.Length;
            }
        }

        /// <summary>
        /// Uses the array's own bounds check, so an out-of-range index throws
        /// IndexOutOfRangeException.
        /// </summary>
        public TBlipTransform this[int index]
        {
            get
            {
                return FList[index];
            }
        }

        /// <summary>
        /// Each non-null transform is cloned into the new list, and null slots stay null.
        /// </summary>
        public TBlipTransformList Clone()
        {
            if (FList == null) return new TBlipTransformList(0);
            TBlipTransformList ret = new TBlipTransformList(FList.Length);
            for (int i = 0; i < FList.Length; i++)
            {
                if (FList[i] != null) ret.FList[i] = FList[i].Clone();
            }

            return ret;
        }

        /// <summary>
        /// Null lists sort first, then shorter lists. For equal lengths, the first differing slot
        /// decides, and a null slot sorts before a filled one. Example: lists of length 2 and 3
        /// give -1 without reading any item.
        /// </summary>
        public static int Compare(TBlipTransformList aBlipTransforms1, TBlipTransformList aBlipTransforms2)
        {
            //This one is made to work on the secondary cache, witch needs to be alphabethical.
            if (aBlipTransforms1 == null)
            {
                if (aBlipTransforms2 != null) return -1;
                return 0;
            }
            if (aBlipTransforms2 == null) return 1;

            int r;
            r = aBlipTransforms1.Length.CompareTo(aBlipTransforms2.Length);
            if (r != 0) return r;

            for (int i = 0; i < aBlipTransforms1.Length; i++)
            {
                if (aBlipTransforms1[i] == null)
                {
                    if (aBlipTransforms2[i] != null) return -1;
                }
                else
                {
                    if (aBlipTransforms2[i] == null) return 1;
                    r = aBlipTransforms1[i].CompareTo(aBlipTransforms2[i]);
                    if (r != 0) return r;
                }
            }
            return 0;
        }

        internal TBlipTransformList WithTransform(TBlipTransform clrTransform, bool copyTransforms)
        {
            // The new array is one slot longer. Old items keep their positions and the new
            // transform goes in the last slot. A null clrTransform leaves that slot null, so the
            // list still grows by one.
            var ts = new TBlipTransform[Length + 1];
            for (int i = 0; i < FList.Length; i++)
            {
                if (FList[i] != null)
                {
                    if (copyTransforms) ts[i] = FList[i].Clone();
                    else ts[i] = FList[i];
                }
            }

            if (clrTransform != null)
            {
                if (copyTransforms) ts[ts.Length - 1] = clrTransform.Clone();
                else ts[ts.Length - 1] = clrTransform;
            }

            return new TBlipTransformList(ts, copyTransforms);
        }
    }
}
