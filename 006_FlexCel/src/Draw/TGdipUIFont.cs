/*
 * Wraps a System.Drawing font so the drawing layer can ask for its name, size, style, pixel
 * height, text width, line gap and descent. A font is built from an installed family name or from
 * raw font bytes loaded into a font collection. A static helper picks a usable style when the
 * requested one is missing. Width measuring keeps a private 1x1 bitmap, Graphics and StringFormat,
 * rebuilt only when the dpi changes, and the line gap and descent are computed once from family
 * design metrics and then cached.
 */
using System;
using System.Drawing.Text;
using System.Drawing;
using System.Security;
using System.Runtime.Versioning;

using FlexCel.Core;

namespace FlexCel.Draw 
{
	[SupportedOSPlatform("windows")]
	public class TGdipUIFont: TUIFont
	{

        internal TGdipUIFont(string aName, double aSize, TUIFontStyle aFontStyle) 
		{
			FFont = new Font(aName, (float)aSize, GetStyle(aFontStyle));
			// FontName holds the name the Font resolved to, which can differ from aName if the
			// family is substituted.
			FontName = FFont.Name;
            NeedsDispose = true;
		}

        [SecurityCritical]
        internal TGdipUIFont(byte[] aFontData, double aSize, TUIFontStyle aFontStyle, int aFontIndex)
        {
            // aFontIndex picks one family of the loaded collection, so it must be below the family
            // count or the array index throws.
            FontCollection coll = TGdipUIFontCollection.GetFontCollection(aFontData);

            if (coll.Families.Length == 0) FlxMessages.ThrowException(FlxErr.ErrOutOfMemory);
            FFontFamily = coll.Families[aFontIndex];
            FFont = new Font(FFontFamily, (float)aSize, GetStyle(aFontStyle));
            FontName = FFont.Name;
            NeedsDispose = true;
        }

        /// <summary>
        /// Creates a font to use when the device doesn't support the FontName/Style pair.
        /// It will try to get the closest font to the one we are requesting. As a last resort it will return a default font.
        /// </summary>
        internal static TUIFont CreateSimilarFontInternal(string FontName, double FontSize, TUIFontStyle Style)
        {
            FontStyle AStyle = GetStyle(Style);
            FontFamily[] Fam = FontFamily.Families;
            try
            {
                // Installed families are scanned from last to first, and the first whose name
                // matches FontName ignoring case is used. Each step below changes the style only
                // if the current combination is still unavailable. Example: Italic on a family
                // with only Regular and Bold tries Italic|Bold, goes back to Italic, then drops
                // Italic and ends at Regular.
                for (int i = Fam.Length - 1; i >= 0; i--)
                {
                    FontFamily F = Fam[i];
                    if (!String.Equals(F.Name, FontName, StringComparison.CurrentCultureIgnoreCase)) continue;
                    if (!F.IsStyleAvailable(AStyle)) AStyle = AStyle | FontStyle.Bold;
                    if (!F.IsStyleAvailable(AStyle)) AStyle = AStyle & ~FontStyle.Bold;
                    if (!F.IsStyleAvailable(AStyle)) 
                    {
                        AStyle = AStyle | FontStyle.Regular;
                    }
                    if (!F.IsStyleAvailable(AStyle)) AStyle = AStyle & ~FontStyle.Bold;
                    if (!F.IsStyleAvailable(AStyle)) AStyle = AStyle & ~FontStyle.Italic;
                    
                    try
                    {
                        return TUIFont.Create(FontName, FontSize, GetStyle(AStyle));
                    }
                    catch (Exception ex)
                    {
                        FlxMessages.ThrowException(ex, FlxErr.ErrCouldNotGetSimilarFont, FontName, FontSize, Style, ex.Message);
                    }
                }
            }
            finally
            {
                // Every family from FontFamily.Families is disposed, whether the loop returned,
                // threw or matched nothing.
                foreach (FontFamily Family in Fam)
                {
                    Family.Dispose();
                }
            }

            // Reached when no installed family matched the name, so a regular Arial of the
            // requested size is returned.
            return TUIFont.Create("Arial", FontSize, TUIFontStyle.Regular);
        }

		#region Properties
		public override string Name
		{
			get {return FontName;}
		}

		public override double SizeInPoints
		{
			get{return FFont.SizeInPoints;}
		}

		public override TUIFontStyle Style
		{
			get{return GetStyle(FFont.Style); }
		}
		#endregion

        #region Canvas.TextHeight/TextWidth

        public override double GetHeight(int dpi)
        {
            return FFont.GetHeight(dpi);
        }
        /// <summary>
        /// Important: This doesn't work with all kinds of strings. Graphics.MeasureString can be confused by trailing spaces, and returns a width 
        /// bigger than it should for those. 
        /// </summary>
        public override double GetWidth(string aText, int dpi, TFlxReadingOrder aReadingOrder)
        {
            EnsureWidthVariables(dpi); 

            // Flags are reassigned rather than ORed on each call, so a right-to-left flag from an
            // earlier call never carries into a left-to-right measure.
            WidthSf.Alignment = StringAlignment.Near;
            WidthSf.LineAlignment = StringAlignment.Near;
            WidthSf.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
            WidthGraphics.PageUnit = GraphicsUnit.Pixel;

            if (aReadingOrder == TFlxReadingOrder.RightToLeft)
            {
                WidthSf.FormatFlags|=StringFormatFlags.DirectionRightToLeft;
            }

            if (!string.IsNullOrEmpty(aText) && aText[aText.Length - 1] == ' ') //Graphics.MeasureString doesn't count trailing spaces, so we have to use something different. Note: Tabs seems to count as a space here.
            {
                // Every space becomes '¡', one more '¡' is appended, and the width of a lone '¡'
                // is subtracted, so each space is measured as that glyph. Example: "ab " measures
                // "ab¡¡" minus "¡", which is the width of "ab¡".
                string LastSpace = " ";
                string WithoutTrailingSpaces = aText.Replace(' ', '¡');
                LastSpace = LastSpace.Replace(' ', '¡');

                return GdiPlusGraphics.MeasureString32K(WidthGraphics, WithoutTrailingSpaces + LastSpace, Handle, new PointF(0, 0), WidthSf).Width
                    - GdiPlusGraphics.MeasureString32K(WidthGraphics, LastSpace, Handle, new PointF(0, 0), WidthSf).Width;
            }

            // Only text without a trailing space reaches here, so bullets are swapped only on this
            // branch.
            aText = aText.Replace('•', '¡'); //the fonts don't have this character.
            TUISize s = GdiPlusGraphics.MeasureString32K(WidthGraphics, aText, Handle, new PointF(0, 0),  WidthSf);
            return s.Width;
        }

        /// <summary>
        /// Measuring objects are rebuilt only when none exist or the dpi differs from the one they
        /// were made for; the bitmap only supplies the resolution the Graphics measures at.
        /// </summary>
        private void EnsureWidthVariables(int dpi)
        {
            if (WidthBitmap != null)
            {
                if (WidthDpi == dpi) return;
                DisposeWidthVariables();
            }

            WidthDpi = dpi;
            WidthBitmap = new Bitmap(1,1);
            WidthBitmap.SetResolution(dpi, dpi);
            WidthGraphics = Graphics.FromImage(WidthBitmap);
            WidthSfTemplate = StringFormat.GenericTypographic;
            WidthSf = (StringFormat)WidthSfTemplate.Clone();
        }

        /// <summary>
        /// The Graphics is disposed before the bitmap it came from, and every field is nulled so
        /// EnsureWidthVariables sees the set as absent.
        /// </summary>
        private void DisposeWidthVariables()
        {
            if (WidthSf != null)
            {
                WidthSf.Dispose();
                WidthSf = null;
            }

            if (WidthSfTemplate != null)
            {
                WidthSfTemplate.Dispose();
                WidthSfTemplate = null;
            }

            if (WidthGraphics != null)
            {
                WidthGraphics.Dispose();
                WidthGraphics = null;
            }

            if (WidthBitmap != null)
            {
                WidthBitmap.Dispose();
                WidthBitmap = null;
            }
        }
        #endregion

        public override double FontLinespacing()
        {
            // Line spacing minus cell descent and ascent, in design units, scaled by font size
            // over em height. Example: size 10, em 2048, spacing 2355, ascent 1854, descent 434
            // gives 10*67/2048, about 0.33. A zero result counts as not cached and is recomputed
            // on each call.
            if (CachedLinespacing != 0) return CachedLinespacing;
            FontFamily fam = FontFamily;
            double LineSpacing = fam.GetLineSpacing(NativeStyle) - fam.GetCellDescent(NativeStyle) - fam.GetCellAscent(NativeStyle);
            CachedLinespacing = FFont.Size * LineSpacing / fam.GetEmHeight(NativeStyle);
            return CachedLinespacing;
        }

        public override double FontDescent()
        {
            if (CachedDescent != 0) return CachedDescent;
            FontFamily fam = FontFamily;
            CachedDescent = FFont.Size * (fam.GetCellDescent(NativeStyle)) / fam.GetEmHeight(NativeStyle);
            return CachedDescent;
        }

		#region Internal
		public Font Handle
		{
			get {return FFont;}
		}

        public FontFamily FontFamily
        {
            get
            {
                return FFont.FontFamily;
            }
        }

		public float GetHeight(Graphics Canvas)
		{
			return FFont.GetHeight(Canvas);
		}

        #region Style Conversion
        /// <summary>
        /// Plain numeric casts, so TUIFontStyle must keep the same flag values as FontStyle.
        /// </summary>
        public static FontStyle GetStyle(TUIFontStyle fs)
        {
            return (FontStyle)fs;
        }

        public static TUIFontStyle GetStyle(FontStyle fs)
        {
            return (TUIFontStyle)fs;
        }
		#endregion

        #endregion

        public FontStyle NativeStyle { get { return FFont.Style; } }

        private readonly string FontName;
        private readonly Font FFont;
        private int WidthDpi = 0;
        private Bitmap WidthBitmap;
        private Graphics WidthGraphics;
        private StringFormat WidthSfTemplate;
        private StringFormat WidthSf;
        private readonly FontFamily FFontFamily;
        private readonly bool NeedsDispose;
        private double CachedDescent = 0;
        private double CachedLinespacing = 0;
	}
}
