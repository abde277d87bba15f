/*
 * Measures and draws rich text run by run. Text.UnicodeBreak hands each piece of text to an
 * IRunProcessor together with its run font, where null means the base font.
 * TTextExtentRunProcessor adds up widths and tracks the tallest run, the largest descent and the
 * sub/superscript offsets. CalcTextExtent drives it and FitOneLine calls CalcTextExtent repeatedly
 * to find how many characters fit a width. TTextPainterRunProcessor draws the runs with the same
 * baseline rules.
 */
using System;
using FlexCel.Core;


#pragma warning disable 1591 //Missing XML comment for publicly visible type or member 'Type_or_Member'

namespace FlexCel.Render
{
	#region TextExtentRunProcessor
	internal class TTextExtentRunProcessor : IRunProcessor
	{
		private TTextAndUnicodeInfo Text;
		private IFlxGraphics Canvas;
		private TUIFont AFont;

		private TFontCache FontCache;
		/// <summary>
		/// Starts at the descent chosen by CalcTextExtent and only grows, taking each run's font
		/// descent plus its subscript offset.
		/// </summary>
		private double MaxDesc;
		private double Zoom100;
		private double x;
		private double y;
		/// <summary>
		/// Both start at zero: xtraYSub keeps the largest positive offset seen and xtraYSuper the
		/// most negative one, so each holds zero if no run moves that way.
		/// </summary>
		private double xtraYSub;
		private double xtraYSuper;

		public TTextExtentRunProcessor(TTextAndUnicodeInfo aText, IFlxGraphics aCanvas, TUIFont aAFont, TFontCache aFontCache, double aMaxDesc, double aZoom100)
		{
			Text = aText;
			Canvas = aCanvas;
			AFont = aAFont;
			FontCache = aFontCache;
			MaxDesc = aMaxDesc;
			Zoom100 = aZoom100;
		}

		public void Process(string s, TFlxFont Fx)
		{
			TTextAndUnicodeInfo t = new TTextAndUnicodeInfo(s, Text.DefinedReadingOrder());
			if (Fx == null)
			{
				TUISize sz = Canvas.MeasureStringEmptyHasHeight(t, AFont, null);
				x += sz.Width;
				y = Math.Max(y, sz.Height);
			}
			else
			{
				TSubscriptData Sub = new TSubscriptData(Fx.Style);
				TUIFont ScaledFont = FontCache.GetFont(Fx, Zoom100 * Sub.Factor);
				CalcSubSupOffs(Canvas, ref xtraYSub, ref xtraYSuper, ref Sub, ScaledFont);

				TUISize sz = Canvas.MeasureStringEmptyHasHeight(t, ScaledFont, null);
				x += sz.Width;
				// xtraYSuper is zero or negative, so subtracting it adds the superscript rise,
				// e.g. height 12 with offset -3 counts as 15.
				y = Math.Max(y, sz.Height - xtraYSuper);
				MaxDesc = Math.Max(MaxDesc, Canvas.FontDescent(ScaledFont) + Sub.Offset(Canvas, ScaledFont));
			}
		}

		private static void CalcSubSupOffs(IFlxGraphics Canvas, ref double xtraYSub, ref double xtraYSuper, ref TSubscriptData Sub, TUIFont MyFont)
		{
			double SubOfs = Sub.Offset(Canvas, MyFont);
			if (SubOfs > xtraYSub) xtraYSub = SubOfs;
			if (SubOfs < xtraYSuper) xtraYSuper = SubOfs;
		}

		public TUISize GetSize()
		{
			// The largest subscript drop is added once, below the tallest run, instead of once per
			// run.
			return new TUISize(x, y + xtraYSub);
		}

		public double GetMaxDesc()
		{
			return MaxDesc;
		}
	}
	#endregion

	static internal class RenderMetrics
	{
		/// <summary>
		/// fit enters as a guessed character count starting at idx and leaves as the count whose
		/// measured width fits w. If the guess already fits, it is left unchanged. Otherwise it is
		/// scaled by w/wr first, e.g. fit 20, w 50, wr 100 gives 10, then corrected one step at a
		/// time.
		/// </summary>
		internal static void FitOneLine(IFlxGraphics Canvas, TFontCache FontCache, double Zoom100, TTextAndUnicodeInfo Text, TUIFont AFont, double w, int idx, ref int fit)
		{
			double yOfs;
			double wr = CalcTextExtent(Canvas, FontCache, Zoom100, AFont, Text.Substring(idx, fit), out yOfs).Width;
			if (wr > w)
			{
				// Math.Max keeps at least one character so the substring is never empty.
				fit = Math.Max((int)Math.Round(fit * w / wr), 1);
                CharUtils.SameOrMore(Text.Text.Value, idx, ref fit);
				wr =  CalcTextExtent(Canvas, FontCache, Zoom100, AFont, Text.Substring(idx, fit), out yOfs).Width;
				if (wr > w)
				{
					// Stops at one character, so a single glyph wider than w is still returned.
					while (fit > 1 && wr > w)
					{
						fit--;
                        CharUtils.SameOrLess(Text.Text.Value, idx, ref fit);
						wr = CalcTextExtent(Canvas, FontCache, Zoom100, AFont, Text.Substring(idx, fit), out yOfs).Width;
					}
				}
				else
				{
					// NewFit is only accepted while its width stays strictly below w, so fit ends
					// on the last count that was measured as fitting.
					while (wr < w)
					{
						int NewFit = fit + 1;
                        CharUtils.SameOrMore(Text.Text.Value, idx, ref NewFit);
						wr = CalcTextExtent(Canvas, FontCache, Zoom100, AFont, Text.Substring(idx, NewFit), out yOfs).Width;
						if (wr < w) fit = NewFit;
					}
				}
			}
		}

		private static bool IsSeparator(char v)
		{
			return v == '-'
				|| v == '!'
				|| v == '@'
				|| v == '#'
				|| (v >= '%' && v <= '/' && v != '.')
				|| v == '[' || v == ']'
				|| v == '^' || v == '`'
				|| (v >= '{' && v <= '€');

		}

		private static bool IsSeparatorInvisible(char v)
		{
			return v == '-'
				|| v == '_'
				|| v == '+'
				|| (v >= '%' && v <= '/' && v != '.')
				|| v == '[' || v == ']'
				|| v == '^' || v == '`'
				|| (v >= '{' && v <= '€');
		}

		#region CalcTextExtent
		internal static TUISize CalcTextExtent(IFlxGraphics Canvas, TFontCache FontCache, double Zoom100, TUIFont AFont, TTextAndUnicodeInfo Text, out double MaxDescent)
		{
			double a = Canvas.FontDescent(AFont);
			// A text with no runs needs no per-run measurement and has the base font's descent.
			if (Text.Text.RTFRunCount == 0)
			{
				MaxDescent = a;
				return Canvas.MeasureStringEmptyHasHeight(Text, AFont);
			}
			// When the first run starts at character zero, no text uses the base font, so its
			// descent must not set the starting maximum.
			if (Text.Text.RTFRun(0).FirstChar == 0)
			{
				a = 0;
			}

			TTextExtentRunProcessor rp = new TTextExtentRunProcessor(Text, Canvas, AFont, FontCache, a, Zoom100);
			Text.UnicodeBreak(true, rp);
			MaxDescent = rp.GetMaxDesc();
			return rp.GetSize();
		}
		#endregion
	}

	#region TextPainterRunProcessor
	internal class TTextPainterRunProcessor : IRunProcessor
	{
		private ExcelFile Workbook;
		private IFlxGraphics Canvas;
		private TFontCache FontCache;
		private double Zoom100;

		private TUITextDecoration ATextDecoration;
		private double x;
		private double xExtent;
		private double y;
		private double SubOfs;
		private TTextAndUnicodeInfo OutText;
		private double MaxDescent;
		private double FontScale;
		private TUIFont ScaledFont;

		private TUIBrush TextBrush;
		private Func<TExcelColor, TUIColor> GetColor;

		public TTextPainterRunProcessor(ExcelFile aWorkbook, IFlxGraphics aCanvas, TFontCache aFontCache,
			double aZoom100, TUITextDecoration aATextDecoration,
			double ax, double axExtent, double ay, double aSubOfs, TTextAndUnicodeInfo aOutText, double aMaxDescent,
			double aFontScale, TUIFont aScaledFont, TUIBrush aTextBrush, Func<TExcelColor, TUIColor> aGetColor)
		{
			Workbook = aWorkbook;
			Canvas = aCanvas;
			FontCache = aFontCache;
			Zoom100 = aZoom100;

			ATextDecoration = aATextDecoration;
			x = ax;
			xExtent = axExtent;
			y = ay;
			SubOfs = aSubOfs;
			OutText = aOutText;
			MaxDescent = aMaxDescent;

			FontScale = aFontScale;
			ScaledFont = aScaledFont;

			TextBrush = aTextBrush;
			GetColor = aGetColor;
		}

		public void Process(string s, TFlxFont Fx)
		{
			TTextAndUnicodeInfo t = new TTextAndUnicodeInfo(s, OutText.DefinedReadingOrder());
			if (Fx == null)
			{
				// The shift by MaxDescent minus this font's descent puts runs in fonts with
				// smaller descents on the same baseline, and DrawString advances x through the ref
				// argument for the next run.
				Canvas.DrawString(t, ScaledFont, ATextDecoration, TextBrush, ref x, y + SubOfs - (MaxDescent - Canvas.FontDescent(ScaledFont)), false, xExtent);
			}
			else
			{
				TSubscriptData Sub = new TSubscriptData(Fx.Style);
				// Run fonts are scaled by zoom, the sub/superscript factor and FontScale, whereas
				// base-font runs use ScaledFont as passed in.
				TUIFont ScaledFont2 = FontCache.GetFont(Fx, Zoom100 * Sub.Factor * FontScale);
				TUITextDecoration ATextDecoration2 = ExcelFont.ConvertTextDecoration(Fx);

				// Black-and-white printing forces black text whatever colour the run defines.
				TUIColor cl = Workbook.PrintBlackAndWhite ? Colors.Black : GetColor(Fx.Color);

				using (TUIBrush TextBrush2 = TUISolidBrush.Create(cl))
				{
					Canvas.DrawString(t, ScaledFont2, ATextDecoration2, TextBrush2, ref x, y + Sub.Offset(Canvas, ScaledFont2) - (MaxDescent - Canvas.FontDescent(ScaledFont2)), false, xExtent);
				}
			}
		}
	}
	#endregion
}
