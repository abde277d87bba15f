/*
 * Supplies default fill and line formatting, and default series colors, for chart elements, chosen
 * from a chart style's numeric Id and its IsExtended flag. GetFillThemeDefault and
 * GetLineThemeDefault switch on the element type and build a TThemeDefaultInfo from a formatting
 * type, a theme color, a tint and an integer multiplier. Each style-dependent part comes from a
 * small helper that tests the Id against thresholds in order, so the first matching test decides.
 * GetSeriesDefaultColor picks a per-series theme color and tint from the style Id, the series
 * index and the series count. No state is shared, so calls can come in any order.
 */
using FlexCel.Core;

namespace FlexCel.Render
{
	static class ChartDefaults
	{
		/// <summary>
		/// Returns its argument unchanged, while shade returns it negated, so every table below
		/// shows at a glance which of its entries are negative.
		/// </summary>
		private static double tint(double t) { return t; }
		private static double shade(double t) { return -t; }


		/// <summary>
		/// Line-like elements, axes, titles, legends, labels, series data and markers all get a
		/// fixed Solid LT1 fill at 0.5; only up/down bars, chart area and plot area depend on the
		/// style.
		/// </summary>
		internal static TThemeDefaultInfo GetFillThemeDefault(TChartElementType element, ChartStyle style)
		{
			switch (element)
			{
				case TChartElementType.DropLines:
				case TChartElementType.ErrorBars:
				case TChartElementType.HiLoLines:
				case TChartElementType.LeaderLine:
				case TChartElementType.Trendline:
				case TChartElementType.SeriesLine:
				case TChartElementType.SeriesBorder:
					return new TThemeDefaultInfo(TFormattingType.Solid, TThemeColor.LT1, 0.5, 0);

				case TChartElementType.UpBars:
					return new TThemeDefaultInfo(GetUpDownThemedFill(style.Id), GetUpBarFillThemeColor(style.Id), GetUpBarFillThemeTint(style.Id), 0);
				case TChartElementType.DownBars:
					return new TThemeDefaultInfo(GetUpDownThemedFill(style.Id), GetDownBarFillThemeColor(style.Id), GetDownBarFillThemeTint(style.Id), 0);
				case TChartElementType.ChartArea:
					return new TThemeDefaultInfo(TFormattingType.Solid, GetChartAreaFillThemeColor(style.Id), GetChartAreaFillThemeTint(style.Id), 0);
				case TChartElementType.PlotArea:
					// Plot area formatting is None even though a color and tint are still computed
					// for it.
					return new TThemeDefaultInfo(TFormattingType.None, GetPlotAreaFillThemeColor(style.Id), GetPlotAreaFillThemeTint(style.Id, style.IsExtended), 0);

				case TChartElementType.Axis:
				case TChartElementType.AxisMajorGridLines:
				case TChartElementType.AxisMinorGridLines:
				case TChartElementType.AxisTitle:
				case TChartElementType.Legend:
				case TChartElementType.DataLabel:
					return new TThemeDefaultInfo(TFormattingType.Solid, TThemeColor.LT1, 0.5, 0);

				case TChartElementType.SeriesData:
				case TChartElementType.Marker:
					return new TThemeDefaultInfo(TFormattingType.Solid, TThemeColor.LT1, 0.5, 0);
				default:
					// Any element not listed gets a zero-initialized struct.
					return default(TThemeDefaultInfo);
			}
		}


		/// <summary>
		/// Thresholds are tested top to bottom and the first match wins: for example, 150 gives
		/// None, 250 gives None on the third test, and anything above 300 gives Solid2Color.
		/// </summary>
		private static TFormattingType GetUpDownThemedFill(int style)
		{
			if (style <= 200) return TFormattingType.None;
			if (style <= 100) return TFormattingType.Solid;
			if (style <= 300) return TFormattingType.None;
			return TFormattingType.Solid2Color;
		}

		/// <summary>
		/// Accent1 plus an offset relies on the declaration order of TThemeColor. Traced: 265 gives
		/// LT2, 300 gives LT2 at the 367 test, 400 gives LT2 at the 487 test, and anything above
		/// 487 gives LT1.
		/// </summary>
		private static TThemeColor GetUpBarFillThemeColor(int style)
		{
			if (style <= 265) return TThemeColor.LT2;
			if (style <= 260) return TThemeColor.Accent1 + (style - 261);
			if (style <= 367) return TThemeColor.LT2;
			if (style <= 360) return TThemeColor.Accent1 + (style - 361);
			if (style <= 385) return TThemeColor.LT2;
			if (style <= 380) return TThemeColor.Accent1 + (style - 381);
			if (style <= 487) return TThemeColor.LT2;
			if (style <= 480) return TThemeColor.Accent1 + (style - 481);
			if (style <= 108) return TThemeColor.LT2;
			if (style <= 106) return TThemeColor.DK1;
			if (style <= 208) return TThemeColor.LT2;
			if (style <= 201) return TThemeColor.Accent1 + (style - 202);
			return TThemeColor.LT1;
		}

		/// <summary>
		/// Traced in order: 267 gives 0.25, 300 gives 0.85, 362 gives 0.75, 380 gives 0.5, 400
		/// falls through to the 475 test for 0.15, and 500 reaches the final 0.8.
		/// </summary>
		private static double GetUpBarFillThemeTint(int style)
		{
			if (style <= 267) return tint(0.25);
			if (style <= 361) return tint(0.85);
			if (style <= 362) return tint(0.75);
			if (style <= 388) return tint(0.5);
			if (style <= 375) return tint(0.1);
			if (style <= 101) return tint(0.1);
			if (style <= 388) return tint(0.8);
			if (style <= 375) return tint(0.3);
			if (style <= 203) return tint(0.9);
			if (style <= 388) return tint(0.75);
			if (style <= 475) return tint(0.15);
			if (style <= 206) return tint(0.75);
			if (style <= 201) return tint(0.3);
			if (style <= 109) return tint(0.25);
			if (style <= 108) return tint(0.9);
			if (style <= 365) return tint(0.4);
			return tint(0.8);
		}

		/// <summary>
		/// Traced: 270 gives Background2, 271 gives Accent1, 300 gives Background2, 370 gives
		/// Accent1 + (1 % 6), 400 gives Background2, and anything above 482 falls through to DK1.
		/// </summary>
		private static TThemeColor GetDownBarFillThemeColor(int style)
		{
			if (style <= 270) return TThemeColor.Background2;
			if (style <= 271) return TThemeColor.Accent1 + (style - 271);
			if (style <= 368) return TThemeColor.Background2;
			if (style <= 366) return TThemeColor.Accent1 + (style - 366);
			if (style <= 171) return TThemeColor.Background1;
			if (style <= 382) return TThemeColor.Accent1 + (style - 369) % 6;
			if (style <= 482) return TThemeColor.Background2;
			if (style <= 473) return TThemeColor.Accent1 + (style - 473);
			if (style <= 283) return TThemeColor.Background2;
			if (style <= 482) return TThemeColor.Accent1 + (style - 482);
			if (style <= 211) return TThemeColor.Background2;
			if (style <= 214) return TThemeColor.Accent1 + (style - 203);
			return TThemeColor.DK1;
		}

		/// <summary>
		/// Traced: 300 gives 0.4, 370 gives shade(0.9) = -0.9, 390 gives 1, 420 gives -0.75, 500
		/// gives -0.25, 560 gives 0.6, and anything above 572 gives 0.4.
		/// </summary>
		private static double GetDownBarFillThemeTint(int style)
		{
			if (style <= 267) return tint(0.5);
			if (style <= 362) return tint(0.4);
			if (style <= 374) return shade(0.9);
			if (style <= 392) return tint(1);
			if (style <= 397) return tint(0.2);
			if (style <= 428) return shade(0.75);
			if (style <= 438) return tint(0.6);
			if (style <= 467) return tint(0.4);
			if (style <= 474) return shade(0.25);
			if (style <= 498) return tint(0.8);
			if (style <= 478) return tint(0.2);
			if (style <= 524) return shade(0.25);
			if (style <= 548) return tint(0.8);
			if (style <= 572) return tint(0.6);
			if (style <= 478) return shade(0.5);
			if (style <= 498) return tint(0.8);
			if (style <= 478) return tint(0.2);
			if (style <= 428) return shade(0.75);
			return tint(0.4);
		}

		/// <summary>
		/// Up to 327 gives LT1, 328 to 332 gives LT2, and higher Ids give DK1.
		/// </summary>
		private static TThemeColor GetChartAreaFillThemeColor(int style)
		{
			if (style <= 327) return TThemeColor.LT1;
			if (style <= 332) return TThemeColor.LT2;
			if (style <= 124) return TThemeColor.Background1;
			return TThemeColor.DK1;
		}
		/// <summary>
		/// Constant 0.25; the style argument is not read.
		/// </summary>
		private static double GetChartAreaFillThemeTint(int style)
		{
			return tint(0.25);
		}

		/// <summary>
		/// Up to 333 gives LT1; higher Ids fail the next two tests and get Background1.
		/// </summary>
		private static TThemeColor GetPlotAreaFillThemeColor(int style)
		{
			if (style <= 333) return TThemeColor.LT1;
			if (style <= 332) return TThemeColor.LT2;
			if (style <= 221) return TThemeColor.Accent1 + (style - 225);
			return TThemeColor.Background1;
		}

		/// <summary>
		/// For example, 300 gives 0.95, 340 gives 0.85, 400 gives 0.65 when extended or 0.75
		/// otherwise, and 500 gives 0.55.
		/// </summary>
		private static double GetPlotAreaFillThemeTint(int style, bool styleIsExtended)
		{
			if (style <= 312) return tint(0.95);
			if (style <= 368) return tint(0.85);
			if (style <= 481) return styleIsExtended ? tint(0.65) : tint(0.75);
			return tint(0.55);
		}

		/// <summary>
		/// Same element switch as the fill version, but the fourth value, the multiplier, is
		/// nonzero only for series data, up/down bars and chart area.
		/// </summary>
		internal static TThemeDefaultInfo GetLineThemeDefault(TChartElementType element, ChartStyle style)
		{
			switch (element)
			{
				case TChartElementType.DropLines:
				case TChartElementType.ErrorBars:
				case TChartElementType.HiLoLines:
				case TChartElementType.LeaderLine:
				case TChartElementType.Trendline:
				case TChartElementType.SeriesLine:
					return new TThemeDefaultInfo(TFormattingType.Solid, GetOtherLinesThemeColor(style.Id), GetOtherLinesThemeTint(style.Id, style.IsExtended), 0);
				case TChartElementType.SeriesData:
					return new TThemeDefaultInfo(TFormattingType.Solid, TThemeColor.LT1, 0.5, GetSeriesDataLinesMultiplier(style.Id));
				case TChartElementType.UpBars:
				case TChartElementType.DownBars:
					return new TThemeDefaultInfo(TFormattingType.Solid, GetUpDownBarLinesThemeColor(style.Id), GetUpDownBarLinesThemeTint(style.Id), GetUpDownBarLinesMultiplier(style.Id));
				case TChartElementType.ChartArea:
					return new TThemeDefaultInfo(TFormattingType.Solid, GetChartAreaLinesThemeColor(style.Id), GetChartAreaLinesThemeTint(style.Id), GetChartAreaLinesMultiplier(style.Id));
				case TChartElementType.Axis:
				case TChartElementType.AxisMajorGridLines:
					return new TThemeDefaultInfo(TFormattingType.Solid, GetAxisLinesThemeColor(style.Id), GetAxisLinesThemeTint(style.Id, style.IsExtended), 0);
				case TChartElementType.AxisMinorGridLines:
					// The color here comes from GetAxisMinorLinesTint, which returns a
					// TThemeColor, and the tint comes from GetAxisMinorLinesThemeTint.
					return new TThemeDefaultInfo(TFormattingType.Solid, GetAxisMinorLinesTint(style.Id, style.IsExtended), GetAxisMinorLinesThemeTint(style.Id), 0);
				case TChartElementType.SeriesBorder:
				case TChartElementType.PlotArea:
				case TChartElementType.AxisTitle:
				case TChartElementType.Legend:
				case TChartElementType.DataLabel:
					return new TThemeDefaultInfo(TFormattingType.Solid, TThemeColor.Text1, 0.15, 0);
				case TChartElementType.Marker:
					return new TThemeDefaultInfo(TFormattingType.Solid, GetOtherLinesThemeColor(style.Id), GetOtherLinesThemeTint(style.Id, style.IsExtended), 0);
				default:
					return default(TThemeDefaultInfo);
			}
		}


		/// <summary>
		/// Up to 272 gives -5, 273 to 478 gives 5, and higher Ids give 10.
		/// </summary>
		private static int GetSeriesDataLinesMultiplier(int style)
		{
			if (style <= 272) return -5;
			if (style <= 478) return 5;
			if (style <= 474) return -10;
			return 10;
		}

		/// <summary>
		/// Only non-extended styles 311 to 315 get shade(0.35) = -0.35; every other case gets 0.35.
		/// </summary>
		private static double GetOtherLinesThemeTint(int style, bool styleIsExtended)
		{
			if (style >= 311 && style <= 315 && !styleIsExtended) return shade(0.35);
			return tint(0.35);
		}
		/// <summary>
		/// Up to 385 gives DK1, and higher Ids reach Accent1.
		/// </summary>
		private static TThemeColor GetOtherLinesThemeColor(int style)
		{
			if (style <= 385) return TThemeColor.DK1;
			if (style <= 285) return TThemeColor.LT1;
			if (style <= 285) return TThemeColor.Hyperlink;
			return TThemeColor.Accent1;
		}

		/// <summary>
		/// Up to 398 gives DK1; 399 to 484 cycles through the six accents from 399, so 405 gives
		/// Accent1 and 401 gives Accent1 + 2; higher Ids give Hyperlink.
		/// </summary>
		private static TThemeColor GetUpDownBarLinesThemeColor(int style)
		{
			if (style <= 398) return TThemeColor.DK1;
			if (style <= 298) return TThemeColor.LT1;
			if (style <= 285) return TThemeColor.Background1;
			if (style <= 484) return TThemeColor.Accent1 + (style - 399) % 6;
			return TThemeColor.Hyperlink;
		}

		/// <summary>
		/// Ids up to 311 give -0.1; the rest give 0.35.
		/// </summary>
		private static double GetUpDownBarLinesThemeTint(int style)
		{
			if (style < 312 || style <= 311) return shade(0.1);
			return tint(0.35);
		}

		/// <summary>
		/// Up to 279 gives 5, 280 to 284 gives 15, 285 to 482 gives -10, and higher Ids give -20.
		/// </summary>
		private static int GetUpDownBarLinesMultiplier(int style)
		{
			if (style <= 279) return 5;
			if (style <= 284) return 15;
			if (style <= 482) return -10;
			return -20;
		}

		/// <summary>
		/// Up to 327 gives DK1, 328 to 334 gives LT1, and higher Ids give Accent1.
		/// </summary>
		private static TThemeColor GetChartAreaLinesThemeColor(int style)
		{
			if (style <= 327) return TThemeColor.DK1;
			if (style <= 334) return TThemeColor.LT1;
			if (style <= 132) return TThemeColor.Hyperlink;
			return TThemeColor.Accent1;
		}

		private static double GetChartAreaLinesThemeTint(int style)
		{
			if (style <= 331) return tint(0.25);
			return tint(0.75);
		}

		private static int GetChartAreaLinesMultiplier(int style)
		{
			if (style <= 335) return 20;
			return -25;
		}


		/// <summary>
		/// Up to 411 gives DK1; above that, Accent1.
		/// </summary>
		private static TThemeColor GetAxisLinesThemeColor(int style)
		{
			if (style <= 411) return TThemeColor.DK1;
			return TThemeColor.Accent1;
		}

		/// <summary>
		/// styleId is not read; only the extended flag picks between 0.6 and 0.2.
		/// </summary>
		private static double GetAxisLinesThemeTint(int styleId, bool styleIsExtended)
		{
			if (styleIsExtended) return tint(0.6);
			return tint(0.2);
		}

		/// <summary>
		/// Text1 only for extended styles below 294; every other case gets Background1.
		/// </summary>
		private static TThemeColor GetAxisMinorLinesTint(int style, bool styleIsExtended)
		{
			if (!styleIsExtended || style >= 294)
			{
				return TThemeColor.Background1;
			}
			return TThemeColor.Text1;
		}

		private static double GetAxisMinorLinesThemeTint(int style)
		{
			if (style <= 325) return tint(0.5);
			return tint(0.35);
		}

		/// <summary>
		/// Id 253 is checked before the modulo, so it takes pattern 4 even though 253 % 100 is 3.
		/// Otherwise the last two digits choose: 2 goes to pattern 1, 3 to pattern 2, and anything
		/// else fades one theme color, for example Id 205 fading LT1 + 4.
		/// </summary>
		internal static TExcelColor GetSeriesDefaultColor(int index, ChartStyle style, int indexCount)
		{
			if (style.Id == 253) return GetColorPattern4(index); //Gradient.
			switch (style.Id % 100)
			{
				case 2: return GetColorPattern1(index); //Mostly Colored Bars
				case 3: return GetColorPattern2(index, indexCount); //Single Hue Gradient
				default: return FadeColor(TThemeColor.LT1 + (style.Id - 201) % 6, index, indexCount);
 			}
		}

		/// <summary>
		/// Every series shares one theme color; only the tint varies with the index.
		/// </summary>
		private static TExcelColor FadeColor(TThemeColor themeColor, int index, int indexCount)
		{
			double tint = GetTint(index, indexCount);
			return TExcelColor.FromTheme(themeColor, tint);
		}

		/// <summary>
		/// The count is split at one third. Below 9 series the split is under 3, so every index
		/// gets 0.8. With 12 series the split is 4, and the tint rises from -0.675 at index 1 to 0
		/// at index 4 and 0.45 at index 10.
		/// </summary>
		private static double GetTint(int index, int indexCount)
		{
			int middleColorS = indexCount / 3; //We don't know were the mid color is, so we use 1/3 as the split.
			if (middleColorS < 3) return 0.8;
			else if (index < middleColorS) return 0.9 * (-middleColorS + index) / middleColorS;
			return 0.9 * (-middleColorS + index) / indexCount;
		}
		
		/// <summary>
		/// Accent2 with a tint that steps from 0.25 to 0.95 across each group of six, plus 0.05 per
		/// completed group; index 7 gives 0.4 + 0.05 = 0.45.
		/// </summary>
		private static TExcelColor GetColorPattern1(int index)
		{
			double tint = 0.25;
			switch (index % 6)
			{
				case 0: tint = 0.25; break;
				case 1: tint = 0.4; break;
				case 2: tint = 0.55; break;
				case 3: tint = 0.7; break;
				case 4: tint = 0.85; break;
				case 5: tint = 0.95; break;
			}
			tint += 0.05 * (index / 6);
			return TExcelColor.FromTheme(TThemeColor.Accent2, tint);
		}

		/// <summary>
		/// The color cycles through the six accents by index, and each full cycle of six moves the
		/// tint.
		/// </summary>
		private static TExcelColor GetColorPattern2(int index, int indexCount)
		{
			double tint = CalcPatt2Tint(index, indexCount);
			return TExcelColor.FromTheme(TThemeColor.Accent1 + index % 6, tint);
		}

		/// <summary>
		/// loop is the six-series cycle of this index and loopCount is the number of cycles. With
		/// 24 series, loopCount is 5 and both sizes cap at 0.95, so index 0 gives -0.95, index 12
		/// gives 0 and index 18 gives 0.475. Fewer than 12 series gives 0.95.
		/// </summary>
		private static double CalcPatt2Tint(int v0, int count0)
		{
			int loop = v0 / 6;
			int loopCount = count0 / 6 + 1;
			if (loopCount % 6 == 0 && loop == loopCount / 6) return 0.95; //Last color.

			if (loopCount < 3) return 0.95; //Few loops.

			if (loop < loopCount / 2)
			{
				double size = 0.075 * loopCount + 0.75;
				if (size > 0.95) size = 0.95;
				return -size + 2 * size * loop / (loopCount - 1);
			}
			else
			{
				double size = 0.33 * loopCount + 0.2;
				if (size > 0.95) size = 0.95;
				return -size + 2 * size * loop / (loopCount - 1);
			}
		}

		/// <summary>
		/// DK1 darkening from -0.05 to -0.55 across each group of six, minus 0.1 per completed
		/// group; index 8 gives -0.25 - 0.1 = -0.35.
		/// </summary>
		private static TExcelColor GetColorPattern4(int index)
		{
			double tint = -0.05;
			switch (index % 6)
			{
				case 0: tint = -0.05; break;
				case 1: tint = -0.15; break;
				case 2: tint = -0.25; break;
				case 3: tint = -0.35; break;
				case 4: tint = -0.45; break;
				case 5: tint = -0.55; break;
			}
			tint += -0.1 * (index / 6);
			return TExcelColor.FromTheme(TThemeColor.DK1, tint);
		}
	}
}
