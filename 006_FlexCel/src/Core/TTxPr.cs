/*
 * Holds the text formatting for a shape or cell comment: TTxPr bundles body properties, a list
 * style string and rich text, and TBodyPr carries insets, alignment, rotation, overflow and the
 * raw xml it came from. Equality for TBodyPr rests on that xml string alone, so TTxPr hashing and
 * comparison inherit this rule. The extension classes keep extension xml and its type so they can
 * be written back, and TXlsxWebExtension also carries a related-parts object.
 */
namespace FlexCel.Core
{
    #region TTxPr
    /// <summary>
    /// Struct that holds the formatting of the text in a shape or cell comment.
    /// </summary>
    internal partial struct TTxPr
    {
        #region Variables
        internal TBodyPr BodyPr;
        internal string LstStyle;
        internal TDrawingRichString TextExt;
        #endregion
        /// <summary>
        /// BodyPr is copied through TBodyPr.Clone only when it is not null, so a null BodyPr stays
        /// null in the copy; TextExt and LstStyle are assigned as they are.
        /// </summary>
        internal TTxPr Clone()
        {
            TTxPr T = new TTxPr();
            T.TextExt = TextExt;
            if (BodyPr != null) T.BodyPr = BodyPr.Clone();
            T.LstStyle = LstStyle;
            return T;
        }

        public static bool operator !=(TTxPr o1, TTxPr o2)
        {
            // Defined as the negation of the == operator, so both always agree.
            return (o1 == o2) == false;
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a boxed TTxPr, including null, is unequal; otherwise the
            // unboxed value is compared with ==.
            if (obj is TTxPr == false) return false;
            return ((TTxPr)obj) == this;
        }

        public override int GetHashCode()
        {
            // Hashes BodyPr through its own GetHashCode, which looks only at its xml.
            return FlexCel.Core.HashCoder.GetHashObj(BodyPr, LstStyle, TextExt);
        }
    }
    #endregion

    #region TBodyPr
    /// <summary>
    /// Text body settings of a shape, with each field set through the constructors and read
    /// directly by callers.
    /// </summary>
    internal class TBodyPr
    {
        internal TDrawingCoordinate? l;
        internal TDrawingCoordinate? t;
        internal TDrawingCoordinate? r;
        internal TDrawingCoordinate? b;
        internal TVFlxAlignment VAlign;
        internal bool CenterInShape;
        internal bool Upright;
        internal TTextVerticalType VerticalType;
        internal double? Rotation;
        internal string xml;
        public bool Autofit;
        public bool Wrap;
        public TTextVertOverflow TextVertOverflow;
        public TTextHorzOverflow TextHorzOverflow;

        /// <summary>
        /// Only the two overflow settings are set here; the insets and rotation stay null, xml
        /// stays null and the flags stay false.
        /// </summary>
        internal TBodyPr(TTextVertOverflow aTextVertOverflow, TTextHorzOverflow aTextHorzOverflow)
        {
            this.TextVertOverflow = aTextVertOverflow;
            this.TextHorzOverflow = aTextHorzOverflow;
        }
        internal TBodyPr(TDrawingCoordinate? al, TDrawingCoordinate? at, TDrawingCoordinate? ar, TDrawingCoordinate? ab, TVFlxAlignment aVAlign, bool aCenterInShape, bool aUpright, TTextVerticalType aVerticalType, double? aRotation, string axml,
            bool aAutofit, bool aWrap, TTextVertOverflow aTextVertOverflow, TTextHorzOverflow aTextHorzOverflow)
        {
            l = al;
            t = at;
            r = ar;
            b = ab;
            VAlign = aVAlign;
            CenterInShape = aCenterInShape;
            Upright = aUpright;
            VerticalType = aVerticalType;
            Rotation = aRotation;
            xml = axml;
            Autofit = aAutofit;
            Wrap = aWrap;
            TextVertOverflow = aTextVertOverflow;
            TextHorzOverflow = aTextHorzOverflow;
        }

        public override bool Equals(object obj)
        {
            // Two instances are equal whenever their xml strings match, even if insets, alignment
            // or flags differ; two null xml strings also count as equal.
            TBodyPr aT = obj as TBodyPr;
            if (aT == null) return false;
            return aT.xml == xml;
        }

        public override int GetHashCode()
        {
            // A null xml hashes to 0, so every instance with null xml gets the same hash, in line
            // with Equals.
            if (xml == null) return 0;
            return xml.GetHashCode();
        }


        internal TBodyPr Clone()
        {
            // Builds a new instance from the current values through the full constructor.
            return new TBodyPr(l, t, r, b, VAlign, CenterInShape, Upright, VerticalType, Rotation, xml, Autofit, Wrap, TextVertOverflow, TextHorzOverflow);
        }

        public int AnchorText
        {
            get
            {
                // Adds 3 when centered in the shape: for example bottom alignment gives 2, and
                // with CenterInShape the result is 5; an alignment outside top, center and bottom
                // gives 4, or 7 when centered.
                int Result = AnchorTextV;
                if (CenterInShape) Result += 3;
                return Result;
            }
        }

        int AnchorTextV
        {
            get
            {
                switch (VAlign)
                {
                    case TVFlxAlignment.top:
                        return 0;

                    case TVFlxAlignment.center:
                        return 1;

                    case TVFlxAlignment.bottom:
                        return 2;

                    default:
                        return 4;
                }
            }
        }
    }
    #endregion

    #region TXlsxObjectExtension
    /// <summary>
    /// Base class for alternate object extensions. This class just serves as a container to hold the xml for this extension and to be able to write it back.
    /// </summary>
    internal class TXlsxObjectExtension
    {
        internal string ExtensionXML;
        internal TExtensionType ExtensionType;

        public TXlsxObjectExtension()
        {
        }

        /// <summary>
        /// Makes a deep copy of an object.
        /// </summary>
        /// <returns>A deep copy of the original object.</returns>
        internal virtual TXlsxObjectExtension Clone()
        {
            // MemberwiseClone copies the field values; subclasses that hold other objects replace
            // those references in their own overrides.
            return (TXlsxObjectExtension)this.MemberwiseClone();
        }
    }
    #endregion  TXlsxObjectExtension

    internal class TXlsxWebExtension : TXlsxObjectExtension
    {
        internal TPartsAndRelationships Related;
        internal TXlsxWebExtension(TPartsAndRelationships aRelated)
        {
            Related = aRelated;
        }

        internal override TXlsxObjectExtension Clone()
        {
            // The cast holds because MemberwiseClone keeps the runtime type; Related is then
            // replaced by the result of Related.Clone() when it is not null.
            TXlsxWebExtension Result = (TXlsxWebExtension)base.Clone();
            if (Related != null) Result.Related = Related.Clone();
            return Result;
        }
        
    }
}
