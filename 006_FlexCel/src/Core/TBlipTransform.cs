/*
 * Models image (blip) transforms as an abstract base that holds only a transform type. One
 * subclass keeps a transform as raw name and definition text, and another swaps one drawing color
 * for another. Ordering and equality are layered: the base compares the type first, and each
 * subclass compares its own fields only when the types match. All fields are readonly, so Clone
 * can be a shallow MemberwiseClone copy, and each hash code is built from the same fields its
 * Equals checks.
 */
#region Using directives

using System;

#endregion

namespace FlexCel.Core
{
	/// <summary>
	/// Stores a Blip transform (tinting, alpha, modulation, recoloring, etc).
	/// </summary>
    public abstract class TBlipTransform
    {
        /// <summary>
        /// Each subclass returns a copy of itself; TBlipTransformList calls this for every non-null
        /// slot when it copies a list.
        /// </summary>
        public abstract TBlipTransform Clone();

        protected TBlipTransform(TBlipTransformType aTransformType)
        {
            FTransformType = aTransformType;
        }

        /// <summary>
        /// Set once by the subclass constructor. It is the first key for ordering, equality and
        /// hashing in every subclass.
        /// </summary>
        private readonly TBlipTransformType FTransformType;
        public TBlipTransformType TransformType
        {
            get { return FTransformType; }
        }

        /// <summary>
        /// Orders by transform type only. A null argument gives 1, so null sorts before this
        /// instance. Subclasses call this first and compare their own fields only when it returns
        /// 0.
        /// </summary>
        public virtual int CompareTo(TBlipTransform blipTransform)
        {
            if (blipTransform == null) return 1;

            return TransformType.CompareTo(blipTransform.TransformType);
        }
        
        /// <summary>
        /// Matches any TBlipTransform of the same type, whatever its other fields; subclasses
        /// narrow this by checking their own fields after it.
        /// </summary>
        public override bool Equals(object obj)
        {
            TBlipTransform b2 = obj as TBlipTransform;
            if (b2 == null) return false;
            return TransformType == b2.TransformType;
        }

        /// <summary>
        /// Null-aware ordinal comparison: null sorts before any string, and two nulls are equal.
        /// For example, (null, "a") gives -1, ("a", null) gives 1 and (null, null) gives 0.
        /// </summary>
        protected int CompareStrings(string s1, string s2)
        {
            if (s1 == null)
            {
                if (s2 != null) return -1;
                return 0;
            }

            if (s2 == null) return 1;
            return string.CompareOrdinal(s1, s2);
        }

        public override int GetHashCode()
        {
            return TransformType.GetHashCode();
        }
    }

    public class TUnknownBlipTransform: TBlipTransform
    {
        public TUnknownBlipTransform(string aTransformName, string aTransformDef)
            : base(TBlipTransformType.UnknownTransform)
        {
            FTransformName = aTransformName;
            FTransformDef = aTransformDef;
        }

        #region Public properties

        private readonly string FTransformName;

        /// <summary>
        /// Name of the color transform.
        /// </summary>
        public string TransformName
        {
            get { return FTransformName; }
        }

        private readonly string FTransformDef;

        /// <summary>
        /// Full transform definition.
        /// </summary>
        public string TransformDef
        {
            get { return FTransformDef; }
        }

        #endregion

        /// <summary>
        /// Both fields are readonly strings, so a shallow copy cannot be changed after it is made.
        /// </summary>
        public override TBlipTransform Clone()
        {
            return (TBlipTransform)MemberwiseClone();
        }

        /// <summary>
        /// Type decides first. Within UnknownTransform, ordering is by name and then by definition,
        /// using the null-aware ordinal CompareStrings.
        /// </summary>
        public override int CompareTo(TBlipTransform blipTransform)
        {
            int r = base.CompareTo(blipTransform);
            if (r != 0) return r;

            TUnknownBlipTransform u2 = blipTransform as TUnknownBlipTransform;
            // The types matched, but the other object is not this class, so this instance sorts
            // first.
            if (u2 == null) return -1;

            r = CompareStrings(TransformName, u2.TransformName);
            if (r != 0) return r;

            r = CompareStrings(TransformDef, u2.TransformDef);
            if (r != 0) return r;

            return 0;
        }
        
        public override bool Equals(object obj)
        {
            // The base check rejects null, objects that are not transforms, and other transform
            // types before any field is read.
            if (!base.Equals(obj)) return false;
            TUnknownBlipTransform u2 = obj as TUnknownBlipTransform;
            if (u2 == null) return false;

            return
                TransformName == u2.TransformName &&
                TransformDef == u2.TransformDef;
        }

        /// <summary>
        /// A null name or definition hashes as 0. Equals compares the type, the name and the
        /// definition, the same fields used for the hash.
        /// </summary>
        public override int GetHashCode()
        {
            int d = TransformName == null? 0 : TransformName.GetHashCode();
            int e = TransformDef == null? 0 : TransformDef.GetHashCode();
            return HashCoder.GetHash(base.GetHashCode(), d, e);
        }
    }

    public class TColorChangeBlipTransform : TBlipTransform
    {
        /// <summary>
        /// Neither color is checked for null here; CompareTo and GetHashCode call members on both
        /// colors.
        /// </summary>
        public TColorChangeBlipTransform(TDrawingColor aColorFrom, TDrawingColor aColorTo, bool aUseAlpha)
            : base(TBlipTransformType.ColorChange)
        {
            FColorFrom = aColorFrom;
            FColorTo = aColorTo;
            FUseAlpha = aUseAlpha;
        }

        #region Public properties

        private readonly TDrawingColor FColorFrom;

        /// <summary>
        /// Color Key (color to convert).
        /// </summary>        
        public TDrawingColor ColorFrom
        {
            get
            {
                return FColorFrom;
            }
        }

        private readonly TDrawingColor FColorTo;

        /// <summary>
        /// New color to paint colors that match <see cref="ColorFrom" />
        /// </summary>
        public TDrawingColor ColorTo
        {
            get
            {
                return FColorTo;
            }
        }

        private readonly bool FUseAlpha;

        /// <summary>
        /// In most cases, ignore the alpha part of the <see cref="ColorFrom"/> and <see cref="ColorTo"/> colors, but in some cases, 
        /// it might be needed to use the alpha too. For example, if painting a logo in white return instead of black, but with an alpha on white areas.
        /// </summary>
        public bool UseAlpha
        {
            get
            {
                return FUseAlpha;
            }
        }

        #endregion

        public override TBlipTransform Clone()
        {
            return (TBlipTransform)MemberwiseClone();
        }

        public override int CompareTo(TBlipTransform blipTransform)
        {
            int r = base.CompareTo(blipTransform);
            if (r != 0) return r;
            
            TColorChangeBlipTransform c2 = blipTransform as TColorChangeBlipTransform;
            if (c2 == null) return -1;
            
            // Fields are compared in the order ColorFrom, ColorTo, UseAlpha, and the first
            // difference decides. For UseAlpha, false sorts before true.
            r = ColorFrom.CompareTo(c2.ColorFrom);
            if (r != 0) return r;

            r = ColorTo.CompareTo(c2.ColorTo);
            if (r != 0) return r;

            r = UseAlpha.CompareTo(c2.UseAlpha);
            if (r != 0) return r;

            return 0;
        }

        public override bool Equals(object obj)
        {
            if (!base.Equals(obj)) return false;
            TColorChangeBlipTransform c2 = obj as TColorChangeBlipTransform;
            if (c2 == null) return false;

            return
                ColorFrom == c2.ColorFrom &&
                ColorTo == c2.ColorTo &&
                UseAlpha == c2.UseAlpha;
        }
        
        public override int GetHashCode()
        {
            int c = ColorFrom.GetHashCode();
            int d = ColorTo.GetHashCode();
            // Uses the same four inputs as Equals: the type, both colors and the alpha flag.
            return HashCoder.GetHash(base.GetHashCode(), c, d, UseAlpha.GetHashCode());
        }
    }

}
