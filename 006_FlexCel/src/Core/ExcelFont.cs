using System;

namespace FlexCel.Core
{
	/// <summary>
	/// Excel fonts related utilities.
	/// </summary>
	public static class ExcelFont
	{
		/// <summary>
		/// Create a specific font specifying all parameters. If the font is not found, construct a similar one.
		/// </summary>
		/// <param name="FontName">Name to use for the font</param>
		/// <param name="FontSize">Font size in points</param>
		/// <param name="Style">TUIFontStyle of the font</param>
		/// <returns>The new font.</returns>
		public static TUIFont CreateFont(string FontName, double FontSize, TUIFontStyle Style)
		{
			try
			{
				// Only ArgumentException falls back to a similar font. Any other exception
				// propagates to the caller.
				return TUIFont.Create(FontName, FontSize, Style); //go to alternative method only if not font family is found.
			}
			catch (ArgumentException)
			{
				return TUIFont.CreateSimilarFont(FontName, FontSize, Style);
			}
		}

		/// <summary>
		/// Converts TFlxFont Style to TUIFontStyle. Underline and Strikeout are not included in TUIFontStyle.
		/// </summary>
		/// <param name="Fx">TFlxFont font.</param>
		/// <returns></returns>
		public static TUIFontStyle ConvertFontStyle(TFlxFont Fx)
		{
			// Only Italic and Bold carry over. Underline and strikeout go through
			// ConvertTextDecoration instead.
			TUIFontStyle fStyle = TUIFontStyle.Regular;
			if ((Fx.Style & TFlxFontStyles.Italic) != 0) fStyle |= TUIFontStyle.Italic;
			if ((Fx.Style & TFlxFontStyles.Bold) != 0) fStyle |= TUIFontStyle.Bold;
			return fStyle;
		}

		/// <summary>
		/// Converts text decorations (Underline and Strikeout) for a given TFlxFont to TUITextDecoration.
		/// </summary>
		/// <param name="Fx">Font to get values from.</param>
		/// <returns></returns>
		public static TUITextDecoration ConvertTextDecoration(TFlxFont Fx)
		{
			TUIUnderline underline = TUIUnderline.None;
			// Accounting underlines collapse to plain Single or Double. Any other value stays
			// None.
			switch (Fx.Underline)
			{
				case TFlxUnderline.Single:
				case TFlxUnderline.SingleAcc:
					underline = TUIUnderline.Single;
					break;
				case TFlxUnderline.Double:
				case TFlxUnderline.DoubleAcc:
					underline = TUIUnderline.Double;
					break;
			}

			TUIStrikeout strike = (Fx.Style & TFlxFontStyles.Strikeout) != 0 ? TUIStrikeout.Single : TUIStrikeout.None;

			return new TUITextDecoration(underline, strike);
		}

		/// <summary>
		/// Creates a new TFlxFont using the parameters in the TUIFont, TUIColor and TUITextDecoration given. The scaling parameter is applied to the font size.
		/// </summary>
		/// <param name="aFont">Font to use</param>
		/// <param name="aFontColor">Color</param>
		/// <param name="aTextDecoration">Underline, strikeout</param>
		/// <param name="aScale">Scaling factor to apply to the original font.</param>
		/// <returns>The new TFlxFont.</returns>
		public static TFlxFont CreateFont(TUIFont aFont, TUIColor aFontColor, TUITextDecoration aTextDecoration, double aScale)
		{
			// The accounting variants are never produced here, so SingleAcc round-trips to Single.
			TFlxUnderline fu = TFlxUnderline.None;
			switch (aTextDecoration.Underline)
			{
				case TUIUnderline.Single:
					fu = TFlxUnderline.Single;
					break;
				case TUIUnderline.Double:
					fu = TFlxUnderline.Double;
					break;
			}

			TFlxFontStyles fstyle = TFlxFontStyles.None;
			if (aFont.Italic) fstyle |= TFlxFontStyles.Italic;
			if (aFont.Bold) fstyle |= TFlxFontStyles.Bold;
			if (aTextDecoration.Strikeout != TUIStrikeout.None) fstyle |= TFlxFontStyles.Strikeout;

			// Point size becomes twentieths of a point, rounded. For example, 10.5 pt at scale 1
			// gives 210, and 11 pt at scale 1.5 gives 330.
			return new TFlxFont(aFont.Name, (int)System.Math.Round(aFont.SizeInPoints * 20 * aScale), (TExcelColor)aFontColor, fstyle, fu, 0, 0, TFontScheme.None);
		}

	}

	/// <summary>
	/// Owns FFont. Disposing this disposes the font.
	/// </summary>
	internal class TFontInfo: IDisposable
	{
		internal TUIFont FFont;
		internal int TimesUsed;

		internal TFontInfo(TUIFont aFont)
		{
			FFont = aFont;
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (FFont != null) FFont.Dispose();
				// Clearing the field makes a second Dispose do nothing.
				FFont = null;
			}
		}


		#endregion
	}

	/// <summary>
	/// Cache key. Size is the already adjusted point size, so the same spreadsheet font at two zoom
	/// levels gives two entries.
	/// </summary>
	internal struct TFontDesc
	{
		internal string Name;
		internal double Size;
		internal TUIFontStyle Style;

		internal TFontDesc(double aSize, string aName, TUIFontStyle aStyle)
		{
			Size = aSize;
			Name = aName;
			Style = aStyle;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is TFontDesc)) return false;
			else return ((TFontDesc)obj == this);
		}


		public static bool operator ==(TFontDesc o1, TFontDesc o2)
		{
			// Size is compared exactly and Name ordinally, so "Arial" and "arial" are different
			// keys.
			bool res = (o1.Size == o2.Size && o1.Name == o2.Name && o1.Style == o2.Style);

			return res;
		}

		public static bool operator !=(TFontDesc o1, TFontDesc o2)
		{
			return !(o1 == o2);
		}

		public override int GetHashCode()
		{
			// Uses the same three fields as ==, so keys that compare equal always land in the same
			// bucket.
			return HashCoder.GetHash(Size.GetHashCode(), Name.GetHashCode(), ((int)Style).GetHashCode());
		}
	}

	internal sealed class TFontList : System.Collections.Generic.Dictionary<TFontDesc, TFontInfo>
	{
		public TFontList()
			: base()
		{
		}
	}

	/// <summary>
	/// Shared, reference-counted cache. It owns every TUIFont it hands out, and ClearCache disposes
	/// them all.
	/// </summary>
	internal class TFontCache : IDisposable
	{
		private readonly TFontList Fonts;
		private int Refs;
		private const int MaxCacheSize = 20;

		internal TFontCache()
		{
			Fonts = new TFontList();
			Refs = 0;
		}

		internal void ClearCache()
		{
			foreach (TFontInfo fontinfo in Fonts.Values) fontinfo.Dispose();

			Fonts.Clear();
		}


		internal void AddRef()
		{
			Refs++;
		}

		/// <summary>
		/// Returns null once the count reaches zero and the cache has been disposed. Callers should
		/// write the result back, as in cache = cache.DecRef(). The count never goes below zero,
		/// and calling this at zero disposes again.
		/// </summary>
		internal TFontCache DecRef()
		{
			if (Refs > 0) Refs--;
			if (Refs == 0)
			{
				Dispose();
				return null;
			}
			return this;
		}

		internal TUIFont GetFont(TFlxFont aFont, double SizeAdj)
		{
			// Size20 is in twentieths of a point. For example, 220 with SizeAdj 1.5 gives 11 × 1.5
			// = 16.5 pt.
			double FontSize = ((double)aFont.Size20) / 20 * SizeAdj;
			// Clamped so that a very small SizeAdj still asks for at least a 1 pt font.
			if (FontSize < 1) FontSize = 1;

			TUIFontStyle fStyle = ExcelFont.ConvertFontStyle(aFont);

			TFontDesc fdesc = new TFontDesc(FontSize, aFont.Name, fStyle);
			TFontInfo fi = null;

			// A hit returns the same instance already stored. The caller must not dispose it,
			// because the cache disposes it in ClearCache.
			if (Fonts.TryGetValue(fdesc, out fi))
			{
				fi.TimesUsed++;
				return fi.FFont;
			}
			else
			{
				TUIFont Font = ExcelFont.CreateFont(aFont.Name, FontSize, fStyle);
				// Only reached when the key is absent, so this adds an entry and never replaces
				// one. TimesUsed starts at 0 and counts only later hits.
				Fonts[fdesc] = new TFontInfo(Font);
				return Font;
			}
		}


		#region IDisposable Members

		/// <summary>
		/// Releases all used resources.
		/// </summary>
		public void Dispose()
		{
			ClearCache();
			GC.SuppressFinalize(this);
		}


		#endregion
	}

	/// <summary>
	/// Holds generic font widths for the global font list. Use with care, this structure is public only for internal use (XRCellPanel). Added in order not to compare the same result to many fonts on each drawing.
	/// </summary>
	public struct TCachedFontWidth 
	{
		/// <summary>
		/// Font Width in pixels (96 dpi).
		/// </summary>
		public double FontWidth;

		/// <summary>
		/// Font Width in pixels (96 dpi) scaled at the moment of calculation.
		/// </summary>
		public double FontWidthScaled;

		/// <summary>
		/// Space Width in pixels (96 dpi).
		/// </summary>
		public double SpaceWidth;

		/// <summary>
		/// Name of the font.
		/// </summary>
		public string FontName;
		/// <summary>
		/// Size in Twips.
		/// </summary>
		public int FontSize;
		/// <summary>
		/// A combination of TFlxFontStyles.
		/// </summary>
		public TFlxFontStyles FontStyle;
		/// <summary>
		/// Scaling at calculation.
		/// </summary>
		public int ScreenScaling;

		/// <summary>
		/// Constructs a new TCachedFontWidth.
		/// </summary>
		/// <param name="aFontWidth">Font Width.</param>
		/// <param name="aFontWidthScaled">Scaled Font Width.</param>
		/// <param name="aSpaceWidth">Font Space Width.</param>
		/// <param name="Fx">Font.</param>
		/// <param name="aScreenScaling">Font width scaling.</param>
		public TCachedFontWidth(double aFontWidth, double aFontWidthScaled, double aSpaceWidth, TFlxFont Fx, int aScreenScaling)
		{
			FontWidth = aFontWidth;
			FontWidthScaled = aFontWidthScaled;
			SpaceWidth = aSpaceWidth;
			FontName = Fx.Name;
			FontSize = Fx.Size20;
			FontStyle = Fx.Style;
			ScreenScaling = aScreenScaling;
		}

		/// <summary>
		/// Name, size in twentieths, style flags and scaling must all match. Underline is not
		/// compared, so fonts differing only in underline match the same record.
		/// </summary>
		internal bool IsFont(TFlxFont Fx, int aScreenScaling)
		{
			return string.Equals(Fx.Name, FontName, StringComparison.CurrentCulture) &&
				Fx.Size20 == FontSize &&
				Fx.Style == FontStyle &&
				aScreenScaling == ScreenScaling;
		}

	}

}
