/*
 * Value type that describes a line-end arrow by style, length and width. CompareTo orders arrows
 * by style, then length, then width. Equals and the ==, !=, < and > operators all go through
 * CompareTo, so they agree with that order.
 */
#region Using directives

using System;
using System.Drawing.Imaging;

using FlexCel.Core;
using FlexCel.Render;

#endregion

namespace FlexCel.Core
{
    /// <summary>
    /// Represents the format of an arrow at the end of a line in a picture.
    /// </summary>
    public struct TLineArrow : IComparable, IComparable<TLineArrow>
    {
        #region Private fields
        /// <summary>
        /// The three fields are readonly and set only by the constructor, so an arrow never changes
        /// after it is built.
        /// </summary>
        private readonly TArrowStyle FStyle;

        private readonly TArrowLen FLen;

        private readonly TArrowWidth FWidth;
        #endregion


        #region Constructor
        public TLineArrow(TArrowStyle aStyle, TArrowLen aLen, TArrowWidth aWidth)
        {
            FStyle = aStyle;
            FLen = aLen;
            FWidth = aWidth;
        }
        #endregion

        #region Properties
        public TArrowStyle Style { get { return FStyle; } }

        public TArrowLen Len { get { return FLen; } }

        public TArrowWidth Width { get { return FWidth; } }

        /// <summary>
        /// None keeps Medium length and width. An arrow with style None but another length or width
        /// compares as different from it.
        /// </summary>
        private static readonly TLineArrow FNone = new TLineArrow(TArrowStyle.None, TArrowLen.Medium, TArrowWidth.Medium);

        public static TLineArrow None { get { return FNone; } }

        #endregion

        #region IComparable<TLineArrow> Members

        /// <summary>
        /// The first field that differs decides: Len is read only when the styles match, and Width
        /// only when Style and Len both match.
        /// </summary>
        public int CompareTo(TLineArrow obj)
        {
            int r;
            r = Style.CompareTo(obj.Style);
            if (r != 0) return r;

            r = Len.CompareTo(obj.Len);
            if (r != 0) return r;

            r = Width.CompareTo(obj.Width);
            if (r != 0) return r;

            return 0;
        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// Null and any object that is not a TLineArrow give 1, so they sort before this arrow.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is TLineArrow)) return 1;
            return CompareTo((TLineArrow)obj);
        }

        #endregion


        public override int GetHashCode()
        {
            // Hashes the same three fields that CompareTo, and so equality, uses.
            return HashCoder.GetHashObj(Style, Len, Width);
        }

        public override bool Equals(object obj)
        {
            TLineArrow o2;
            if (!FlxUtils.IsValType(obj, out o2)) return false;
            // Equality reuses the == operator, which is true when CompareTo returns 0.
            return o2 == this;
        }

        public static bool operator == (TLineArrow f1, TLineArrow f2)
        {
            return f1.CompareTo(f2) == 0;
        }        

        public static bool operator != (TLineArrow f1, TLineArrow f2)
        {
            return f1.CompareTo(f2) != 0;
        }        

        public static bool operator >(TLineArrow o1, TLineArrow o2)
        {
            return o1.CompareTo(o2) > 0;
        }

        public static bool operator <(TLineArrow o1, TLineArrow o2)
        {
            return o1.CompareTo(o2)  < 0;
        }
    }
}
