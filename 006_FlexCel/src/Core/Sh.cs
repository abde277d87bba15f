using System;
using System.IO;
using FlexCel.Render;
using System.Runtime.CompilerServices;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Collections.Generic;
using System.IO.Compression;

namespace FlexCel.Core
{
    /// <summary>
    /// Helper class to serialize, read from stream and other file related stuff.
    /// </summary>
    [Keep]
    internal static class Sh
    {

        #region Methods

        /// <summary>
        /// Throws EndOfStreamException on any short read.
        /// </summary>
        internal static void Read(Stream aStream, byte[] data, int iniOfs, int count)
        {
            Read(aStream, data, iniOfs, count, true);
        }

        /// <summary>
        /// Fills count bytes of data from iniOfs. A count of 0 or less reads nothing and never
        /// throws.
        /// </summary>
        internal static void Read(Stream aStream, byte[] data, int iniOfs, int count, bool ThrowOnEOF)
        {
            int ofs = iniOfs;
            int Cnt = count;
            while (Cnt > 0)
            {
                // Stream.Read may return fewer bytes than asked before the stream ends, so the
                // loop asks again for the remainder.
                int br = aStream.Read(data, ofs, Cnt);
                // A stream that has ended returns 0.
                if (br <= 0)
                {
                    // Reaching the end before any byte of this call was read always throws, even
                    // when ThrowOnEOF is false; the message carries the number of bytes still
                    // missing.
                    if (Cnt == count || ThrowOnEOF)
                        throw new System.IO.EndOfStreamException(FlxMessages.GetString(FlxErr.ErrTruncatedStream, Cnt));
                    // Otherwise the unread tail is zeroed. With count 8 and 5 bytes read,
                    // data[iniOfs + 5] through data[iniOfs + 7] become 0.
                    for (int i = count - Cnt; i < count; i++) data[iniOfs + i] = 0;
                    // Counting the zeroed tail as read makes the loop end.
                    br = Cnt;
                }
                // ofs and Cnt move together, so ofs - iniOfs always equals count - Cnt.
                ofs += br;
                Cnt -= br;
            }
        }

        internal static void Write(Stream aStream, byte[] data, int offset, int count)
        {
            // Stream.Write writes all count bytes or throws, so no loop is needed here.
            aStream.Write(data, offset, count);        
        }

        internal static void CopyStream(Stream Inf, Stream OutStream)
        {
            // Copies from the current position of Inf to its end and leaves both streams after the
            // copied data; neither is rewound.
            Inf.CopyTo(OutStream);
        }

        internal static void Write32(Stream aStream, uint p)
        {
            // Writes p least significant byte first; each cast keeps only the low 8 bits, so
            // 0x12345678 becomes the bytes 78 56 34 12.
            aStream.WriteByte((byte)p);
            aStream.WriteByte((byte)(p >> 8));
            aStream.WriteByte((byte)(p >> 16));
            aStream.WriteByte((byte)(p >> 24));
        }

        internal static void WriteByte(Stream aStream, byte p)
        {
            aStream.WriteByte(p);
        }
        #endregion

    }

    #region TTableApply...
    /// <summary>
    /// Indicates what features of a table style will be applied to the table.
    /// </summary>
    public struct TTableApplyFill
    {
		/// <summary>
		/// The default value of this struct has every flag false and applies no fill; the AllTrue
		/// constructor turns every flag on at once.
		/// </summary>
		private bool FPattern;
		private bool FFgColor;
		private bool FBgColor;
		
		/// <summary>
		/// Creates a new instance of this class that applies or not all the features of a table style.
		/// </summary>
        /// <param name="AllTrue">When true, all the features of the a style will be applied to the table.</param>
		public TTableApplyFill(bool AllTrue)
		{
			FPattern = AllTrue;
			FFgColor = AllTrue;
			FBgColor = AllTrue;
		}
		
		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		/// <param name="aStyle">When true, the <see cref="XlsBuiltInTables.TFlxFormattedTableStyle.FillPattern"/> style of the table style will be applied.</param>
		/// <param name="aFgColor">When true, the <see cref="XlsBuiltInTables.TFlxFormattedTableStyle.FillFgColor"/> style of the table style will be applied.</param>
		/// <param name="aBgColor">When true, the <see cref="XlsBuiltInTables.TFlxFormattedTableStyle.FillBgColor"/> style of the table style will be applied.</param>
		public TTableApplyFill(bool aStyle, bool aFgColor, bool aBgColor)
		{
			FPattern = aStyle;
			FFgColor = aFgColor;
			FBgColor = aBgColor;
		}
		
		/// <summary>
		/// Determines whether two objects are equal.
		/// </summary>
		public static bool operator == (TTableApplyFill o1, TTableApplyFill o2)
		{
			// Compares the same three flags that GetHashCode combines, so equal values always hash
			// the same.
			return ((o1.FPattern == o2.FPattern) && (o1.FgColor == o2.FFgColor) && (o1.FBgColor == o2.FBgColor));
		}

		/// <summary>
		/// Determines whether two objects are different.
		/// </summary>
		public static bool operator != (TTableApplyFill o1, TTableApplyFill o2)
		{
			return ! (o1 == o2);
		}

		/// <summary>
		/// Determines whether two objects are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			// A null or a boxed value of another type is never equal.
			if (!(obj is TTableApplyFill)) return false; 
			return (((TTableApplyFill)obj)  == this);
		}

	
		/// <summary>
		/// The hash code for this object.
		/// </summary>
		public override int GetHashCode()
		{
			return HashCoder.GetHashObj(FPattern, FFgColor, FBgColor);
		}
        
		/// <summary>
		/// When true, the <see cref="XlsBuiltInTables.TFlxFormattedTableStyle.FillPattern"/> styles for the table style will be applied.
		/// </summary>
		public bool Pattern { get { return FPattern; } set { FPattern = value; } }

		/// <summary>
		/// When true, the <see cref="XlsBuiltInTables.TFlxFormattedTableStyle.FillFgColor"/> styles for the table style will be applied.
		/// </summary>
		public bool FgColor { get { return FFgColor; } set { FFgColor = value; } }

		/// <summary>
		/// When true, the <see cref="XlsBuiltInTables.TFlxFormattedTableStyle.FillBgColor"/> styles for the table style will be applied.
		/// </summary>
		public bool BgColor { get { return FBgColor; } set { FBgColor = value; } }



        /// <summary>
        /// True if no fill feature will be applied.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Also true for the default value of the struct.
                return !FPattern && !FFgColor && !FBgColor;
            }
        }

    }

    /// <summary>
    /// Defines a set of borders to or not apply to a formatted table.
    /// </summary>
    public struct TTableApplyBorders
    {
		/// <summary>
		/// The default value of this struct has every border flag false and applies no border.
		/// </summary>
		private bool FLeft;
		private bool FTop;
		private bool FRight;
		private bool FBottom;
		private bool FInsideVertical;
		private bool FInsideHorizontal;
		
		/// <summary>
		/// Creates a new instance of this class that applies or not borders.
		/// </summary>
        /// <param name="AllTrue">When true, all borders will apply.</param>
		public TTableApplyBorders(bool AllTrue)
		{
			FLeft = AllTrue;
			FTop = AllTrue;
			FRight = AllTrue;
			FBottom = AllTrue;
			FInsideVertical = AllTrue;
			FInsideHorizontal = AllTrue;
		}
		
		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		/// <param name="aLeft">When true, the <see cref="XlsBuiltInTables.TFlxFormattedTableStyle.Borders"/>.Left border of the table style will be applied.</param>
		/// <param name="aTop">When true, the <see cref="XlsBuiltInTables.TFlxFormattedTableStyle.Borders"/>.Top border of the table style will be applied.</param>
		/// <param name="aRight">When true, the <see cref="XlsBuiltInTables.TFlxFormattedTableStyle.Borders"/>.Right border of the table style will be applied.</param>
		/// <param name="aBottom">When true, the <see cref="XlsBuiltInTables.TFlxFormattedTableStyle.Borders"/>.Bottom border of the table style will be applied.</param>
		/// <param name="aInsideVertical">When true, the <see cref="XlsBuiltInTables.TFlxFormattedTableStyle.Borders"/>.InsideVertical border of the table style will be applied.</param>
		/// <param name="aInsideHorizontal">When true, the <see cref="XlsBuiltInTables.TFlxFormattedTableStyle.Borders"/>.InsideHorizontal border of the table style will be applied.</param>
		public TTableApplyBorders(bool aLeft, bool aTop, bool aRight, bool aBottom, bool aInsideVertical, bool aInsideHorizontal)
		{
			FLeft = aLeft;
			FTop = aTop;
			FRight = aRight;
			FBottom = aBottom;
			FInsideVertical = aInsideVertical;
			FInsideHorizontal = aInsideHorizontal;
		}

		/// <summary>
		/// Determines whether two objects are equal.
		/// </summary>
		public static bool operator == (TTableApplyBorders o1, TTableApplyBorders o2)
		{
			// Compares all six flags, the same fields GetHashCode combines.
			return ((o1.Left == o2.Left) && (o1.Top == o2.Top) && (o1.Right == o2.FRight) && (o1.Bottom == o2.Bottom) &&
				(o1.FInsideVertical == o2.FInsideVertical) && (o1.FInsideHorizontal == o2.FInsideHorizontal));
		}

		/// <summary>
		/// Determines whether two objects are different.
		/// </summary>
		public static bool operator != (TTableApplyBorders o1, TTableApplyBorders o2)
		{
			return ! (o1 == o2);
		}

		/// <summary>
		/// Determines whether two objects are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is TTableApplyBorders)) return false; 
			return (((TTableApplyBorders)obj)  == this);
		}

	
		/// <summary>
		/// The hash code for this object.
		/// </summary>
		public override int GetHashCode()
		{
			return HashCoder.GetHashObj(FLeft, FTop, FRight, FBottom, FInsideVertical, FInsideHorizontal);
		}
      
		/// <summary>
		/// When true, the <see cref="XlsBuiltInTables.TFlxFormattedTableStyle.Borders"/>.Left border of the table style will be applied.
		/// </summary>
		public bool Left { get { return FLeft; } set { FLeft = value; } }

		/// <summary>
		/// When true, the <see cref="XlsBuiltInTables.TFlxFormattedTableStyle.Borders"/>.Top border of the table style will be applied.
		/// </summary>
		public bool Top { get { return FTop; } set { FTop = value; } }

		/// <summary>
		/// When true, the <see cref="XlsBuiltInTables.TFlxFormattedTableStyle.Borders"/>.Right border of the table style will be applied.
		/// </summary>
		public bool Right { get { return FRight; } set { FRight = value; } }

		/// <summary>
		/// When true, the <see cref="XlsBuiltInTables.TFlxFormattedTableStyle.Borders"/>.Bottom border of the table style will be applied.
		/// </summary>
		public bool Bottom { get { return FBottom; } set { FBottom = value; } }

		/// <summary>
		/// When true, the <see cref="XlsBuiltInTables.TFlxFormattedTableStyle.Borders"/>.InsideVertical border of the table style will be applied.
		/// </summary>
		public bool InsideVertical { get { return FInsideVertical; } set { FInsideVertical = value; } }

		/// <summary>
		/// When true, the <see cref="XlsBuiltInTables.TFlxFormattedTableStyle.Borders"/>.InsideHorizontal border of the table style will be applied.
		/// </summary>
		public bool InsideHorizontal { get { return FInsideHorizontal; } set { FInsideHorizontal = value; } }


        /// <summary>
        /// True if no border will be applied.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // True only when all six flags are false.
                return (!FLeft && (!FRight && !FTop && !FBottom && !FInsideVertical && !FInsideHorizontal));
            }
        }

    }

	/// <summary>
	/// Represents a border for the four sides, vertical and horizontal inside parts of a formatted table style.
	/// </summary>
	public partial struct TTableBorders
	{
		/// <summary>
		/// The border for the left of the style.
		/// </summary>
        public TFlxOneBorder Left;
		/// <summary>
		/// The border for the top of the style.
		/// </summary>
        public TFlxOneBorder Top;
		/// <summary>
		/// The border for the right of the style.
		/// </summary>
        public TFlxOneBorder Right;
		/// <summary>
		/// The border for the bottom of the style.
		/// </summary>
        public TFlxOneBorder Bottom;
		/// <summary>
		/// The border for the inside vertical parts of the style.
		/// </summary>
        public TFlxOneBorder InsideVertical;
		/// <summary>
		/// The border for the inside horizontal parts of the style.
		/// </summary>
        public TFlxOneBorder InsideHorizontal;


		/// <summary>
		/// Initializes a new instance of this objects.
		/// </summary>
		/// <param name="aLeft">The border for the left of the style.</param>
		/// <param name="aTop">The border for the top of the style.</param>
		/// <param name="aRight">The border for the right of the style.</param>
		/// <param name="aBottom">The border for the bottom of the style.</param>
		/// <param name="aInsideVertical">The border for the inside vertical parts of the style.</param>
		/// <param name="aInsideHorizontal">The border for the inside horizontal parts of the style.</param>
        public TTableBorders(TFlxOneBorder aLeft, TFlxOneBorder aTop, TFlxOneBorder aRight, TFlxOneBorder aBottom, TFlxOneBorder aInsideVertical, TFlxOneBorder aInsideHorizontal)
        {
			Left = aLeft;
			Top = aTop;
			Right = aRight;
			Bottom = aBottom;
			InsideVertical = aInsideVertical;
			InsideHorizontal = aInsideHorizontal;
        }

		/// <summary>
		/// Determines whether two objects are different.
		/// </summary>
		public static bool operator != (TTableBorders o1, TTableBorders o2)
		{
			// Defined as the negation of ==, and Equals also goes through ==, so the three always
			// agree.
			return ! (o1 == o2);
		}

		/// <summary>
		/// Determines whether two objects are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is TTableBorders)) return false;
			return (((TTableBorders)obj) == this);
		}

	
		/// <summary>
		/// The hash code for this object.
		/// </summary>
		public override int GetHashCode()
		{
			// Combines the six border hashes in a fixed order, so swapping two borders changes the
			// hash.
			return HashCoder.GetHash(Left.GetHashCode(), Top.GetHashCode(), Right.GetHashCode(), Bottom.GetHashCode(), InsideVertical.GetHashCode(), InsideHorizontal.GetHashCode());
		}
    }


	/// <summary>
	/// Defines a set of font attributes to or not apply to a formatted table.
	/// </summary>
    public struct TTableApplyFont
    {
		/// <summary>
		/// The default value of this struct has every font flag false and applies no font
		/// attribute.
		/// </summary>
		private bool FColor;
		private bool FBoldAndItalic;
		private bool FStrikeout;
		private bool FUnderline;
		
		/// <summary>
		/// Creates a new instance of this class that applies or not certain font attributes.
		/// </summary>
        /// <param name="AllTrue">When true, all the fonts attributes of the table style will be applied to the table.</param>
		public TTableApplyFont(bool AllTrue)
		{
			FColor = AllTrue;
			FBoldAndItalic = AllTrue;
			FStrikeout = AllTrue;
			FUnderline = AllTrue;
		}
		
		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		/// <param name="aColor">When true, fonts color will be applied.</param>
		/// <param name="aBoldAndItalic">When true, <see cref="TFlxFontStyles.Bold"/> and <see cref="TFlxFontStyles.Italic"/> will be applied.</param>
		/// <param name="aStrikeout">When true, strikeout or <see cref="TFlxFontStyles.StrikeOut"/> will be applied.</param>
		/// <param name="aUnderline">When true, <see cref="TFlxUnderline"/> will be applied.</param>
		public TTableApplyFont(bool aColor, bool aBoldAndItalic, bool aStrikeout, bool aUnderline)
		{
			FColor = aColor;
			FBoldAndItalic = aBoldAndItalic;
			FStrikeout = aStrikeout;
			FUnderline = aUnderline;
		}

		/// <summary>
		/// Determines whether two objects are equal.
		/// </summary>
		public static bool operator == (TTableApplyFont o1, TTableApplyFont o2)
		{
			// Compares the same four flags that GetHashCode combines.
			return ((o1.Color == o2.Color) && (o1.BoldAndItalic == o2.BoldAndItalic) && (o1.Strikeout == o2.Strikeout) && (o1.Underline == o2.Underline));
		}

		/// <summary>
		/// Determines whether two objects are different.
		/// </summary>
		public static bool operator != (TTableApplyFont o1, TTableApplyFont o2)
		{
			return ! (o1 == o2);
		}

		/// <summary>
		/// Determines whether two objects are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is TTableApplyFont)) return false; 
			return (((TTableApplyFont)obj) == this);
		}

		/// <summary>
		/// The hash code for this object.
		/// </summary>
		public override int GetHashCode()
		{
			return HashCoder.GetHashObj(FColor, FBoldAndItalic, FStrikeout, FUnderline);
		}


        /// <summary>
        /// When true, font color will be applied.
        /// </summary>
        public bool Color
        {
            get
            {
                return FColor;
            }
            set
            {
                FColor = value;
            }
        }

        /// <summary>
        /// When true, <see cref="TFlxFontStyles.Bold"/> and <see cref="TFlxFontStyles.Italic"/> will be applied.
        /// </summary>
        public bool BoldAndItalic
        {
            get
            {
                return FBoldAndItalic;
            }
            set
            {
                FBoldAndItalic = value;
            }
        }

        /// <summary>
        /// When true, strikeout or <see cref="TFlxFontStyles.StrikeOut"/> will be applied.
        /// </summary>
        public bool Strikeout
        {
            get
            {
                return FStrikeout;
            }
            set
            {
                FStrikeout = value;
            }
        }

        /// <summary>
        /// When true, <see cref="TFlxUnderline"/> will be applied.
        /// </summary>
        public bool Underline
        {
            get
            {
                return FUnderline;
            }
            set
            {
                FUnderline = value;
            }
        }

        /// <summary>
        /// True if no font attribute will be applied.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // True only when all four flags are false, as in the default value of the struct.
                return (!FBoldAndItalic && !FColor && !FStrikeout && !FUnderline);
            }
        }

    }
    
	/// <summary>
	/// Stores a set of font attributes of a formatted table.
	/// </summary>
    public struct TTableFont
    {
		/// <summary>
		/// The color of the font.
		/// </summary>
		public TExcelColor Color;
		/// <summary>
		/// The <see cref="XlsFile.TFlxFont.BoldAndItalic"/> values for the font.
		/// </summary>
		public TFlxFontStyles Style;
		/// <summary>
		/// The <see cref="XlsFile.TFlxFont.Underline"/> property of the font.
		/// </summary>
		public TFlxUnderline Underline;

		/// <summary>
		/// Initializes a new instance of this class
		/// </summary>
		/// <param name="aSize20">The font size * 20, for instance use 200 for a 10 point font on the font.</param>
		/// <param name="aColor">The color of the font.</param>
		/// <param name="aStyle">The <see cref="XlsFile.TFlxFont.BoldAndItalic"/> values for the font.</param>
		/// <param name="aUnderline">The <see cref="XlsFile.TFlxFont.Underline"/> property of the font.</param>
        public TTableFont(int aSize20, TExcelColor aColor, TFlxFontStyles aStyle, TFlxUnderline aUnderline)
        {
			Color = aColor;
			Style = aStyle;
			Underline = aUnderline;
        }

		/// <summary>
		/// Determines whether two objects are equal.
		/// </summary>
		public static bool operator == (TTableFont o1, TTableFont o2)
		{
			// Compares the three stored members, the same ones GetHashCode combines.
			return ((o1.Color == o2.Color) && (o1.Style == o2.Style) && (o1.Underline == o2.Underline));
		}

		/// <summary>
		/// Determines whether two objects are different.
		/// </summary>
		public static bool operator != (TTableFont o1, TTableFont o2)
		{
			return ! (o1 == o2);
		}

		/// <summary>
		/// Determines whether two objects are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			// A null or a boxed value of another type is never equal.
			if (!(obj is TTableFont)) return false;
			return (((TTableFont)obj) == this);
		}

		/// <summary>
		/// The hash code for this object.
		/// </summary>
		public override int GetHashCode()
		{
			return HashCoder.GetHashObj(Color, Style, Underline);
		}

    }


    #endregion
}
