/*
 * Builds and draws the data labels of a chart's series, along with the chart title. Draw walks
 * every series and point and passes each label to DrawLabel. Label text comes from GetLabelTxt,
 * which either joins rich label values in AggregateVals or strings together the enabled parts
 * (cell range, series name, category, value, percent) with a separator. Every value passes through
 * FormatLabelValue, which applies the chart's empty-cell and error rules. Static geometry helpers
 * place labels, work out the bounds of rotated text, keep boxes inside the clip area and route
 * leader lines around boxes already drawn. SetCanvas can swap the shared Canvas and ChartCanvas
 * between uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FlexCel.Core;

namespace FlexCel.Render
{
    internal partial class TDataLabels: TChartElement
	{


		/// <summary>
		/// Per-series data, indexed by series number; every SeriesIndex lookup in this class is
		/// checked against its length except in GetLabelOptionSeriesName.
		/// </summary>
		internal ChartSeries[] SeriesValues;
		/// <summary>
		/// When not null, replaces each series' own DataValues as the source of value text, indexed
		/// as [series][point].
		/// </summary>
		private readonly Object[][] LabelDataValues;
		/// <summary>
		/// Rich text for the cell-range part of a label, indexed as [series][point]; when null, no
		/// label shows range text.
		/// </summary>
		private readonly TRichString[][] LabelDataRangeValues;
		/// <summary>
		/// Passed to DrawChart.GetNumberFormat each time a number format is resolved.
		/// </summary>
		private readonly bool IsXlsxChart;

        private readonly TLegend Legend;
		/// <summary>
		/// Used to draw leader lines; SetCanvas replaces it together with Canvas.
		/// </summary>
		[Borrower] private TChartCanvas ChartCanvas;
		internal const double BoxMargin = 5d;

		internal TDataLabels(CoreDrawChart aChartDrawer, ExcelFile aWorkbook, IFlxGraphics aCanvas, ExcelChart aChart, TUIRectangle aChartCoords, TUIRectangle aChartCoords4000, TUIRectangle aClipChartCoords, TFontCache aFontCache, double aZoom100, TChartOptions[] aChartOptions, ChartSeries[] aSeriesValues, Object[][] aLabelDataValues,
			TChartCanvas aChartCanvas, bool aLayoutAsExcel2003, bool aReverseRightToLeftStrings, bool aIsXlsxChart, TRichString[][] aLabelDataRangeValues, TLegend aLegend)
			: base(aChartDrawer, aWorkbook, aCanvas, aChart, aChartCoords, aChartCoords4000, aClipChartCoords, aFontCache, aZoom100, aChartOptions, aLayoutAsExcel2003, aReverseRightToLeftStrings)
		{
			SeriesValues = aSeriesValues;
			LabelDataValues = aLabelDataValues;
			LabelDataRangeValues = aLabelDataRangeValues;
			ChartCanvas = aChartCanvas;
			IsXlsxChart = aIsXlsxChart;
            Legend = aLegend;
		}

		/// <summary>
		/// Draws the title first, then each series' labels in two passes. The forward pass runs
		/// from point 0 until the first pie label whose leader point lies left of PieXtra.x0. The
		/// backward pass then runs from Max down to that point. For example, with Max 5 and the
		/// split at 3, points 0,1,2 are drawn clockwise and then 5,4,3 counter-clockwise. LastBox
		/// collects the boxes already drawn so that later leader lines can avoid them.
		/// </summary>
		internal void Draw(TDataLabel Title, TLabelDescriptionList LabelDescriptions, TUIRectangle[][] OutsideBar)
		{
			if (Title != null)
				DrawTitleOrAxisTitleLabel(Title, null, Chart.DefaultTitleFont, TUIRectangle.Empty, true);

			for (int i = 0; i < SeriesValues.Length; i++)
			{
                var lbl1 = LabelDescriptions.GetLabel(i, SeriesValues[i].ChartOptionsIndex);

				if (lbl1 != null)
				{
					var LastBox = new TLabelBoxes();
                    // Starting at Max+1 means that when no split is found, the backward loop never
                    // runs.
                    int stop = lbl1.Max + 1;
                    // Element 0 serves as the default label for every point, for example as the
                    // number-format fallback in GetLabelOptionValue.
                    var lblDef = lbl1[0];
                    for (int p = 0; p <= lbl1.Max; p++)
                    {
                        var Lbl = lbl1[p];
                        if (Lbl != null && Lbl.PieXtra != null && Lbl.LeaderPoint.X < Lbl.PieXtra.x0)
                        {
                            stop = p;
                            break;
                        }
                        DrawOneLabel(i, Lbl, lblDef, LastBox, p, true, GetOutsideBar(OutsideBar, Lbl, p));
                    }

                    // The backward pass starts with only the first collected box kept, so boxes
                    // from the other half of the pie do not count when leader paths are chosen.
                    if (stop <= lbl1.Max)
                        LastBox.ClearButFirst();

                    for (int p = lbl1.Max; p >= stop; p--)
                    {
                        var Lbl = lbl1[p];
                        DrawOneLabel(i, Lbl, lblDef, LastBox, p, false, GetOutsideBar(OutsideBar, Lbl, p));
                    }
                }
			}
		}

        /// <summary>
        /// Returns Empty for a null label or for either index out of range, so callers can pass any
        /// point without checking first.
        /// </summary>
        private static TUIRectangle GetOutsideBar(TUIRectangle[][] OutsideBar, TLabelDescription Lbl, int p)
		{
            if (Lbl == null || Lbl.xIndex < 0 || Lbl.xIndex >= OutsideBar.Length) return TUIRectangle.Empty;
            if (p < 0 || p >= OutsideBar[Lbl.xIndex].Length) return TUIRectangle.Empty;
            return OutsideBar[Lbl.xIndex][p];
		}

        /// <summary>
        /// Skips null labels, deleted labels and labels whose SeriesIndex is at or beyond the
        /// series count. A negative SeriesIndex means "this series" and becomes i. The chart
        /// options index always comes from series i.
        /// </summary>
        private void DrawOneLabel(int i, TLabelDescription? Lbl, TLabelDescription? LblDefault, TLabelBoxes LastBox, int p, bool ClockWise, TUIRectangle OutsideBar)
        {
            if (Lbl != null && !Lbl.FLabel.LabelOptions.Deleted && Lbl.FLabel.SeriesIndex < SeriesValues.Length)
            {
                TFlxChartFont lf = Chart.DefaultLabelFont;
                int serIndex = Lbl.FLabel.SeriesIndex;
                if (serIndex < 0) serIndex = i;

				DrawLabel(Lbl.FLabel, LblDefault != null? LblDefault.FLabel : null, serIndex, SeriesValues[i].ChartOptionsIndex, Lbl.Position, p, Lbl.Percent,
					Lbl.HLabelPosition, Lbl.VLabelPosition, Lbl.XOfs, Lbl.YOfs, Lbl, Lbl.Ax1, Lbl.Ax2, lf, LastBox, ClockWise, "", true, OutsideBar);
            }
        }

        /// <summary>
        /// ChartType falls back to Line when there is no options entry at the index. Value labels
        /// aggregate their literal LabelValues. Cell labels linked to the title return the series
        /// title formatted with an empty format. Other cell labels join range, series name,
        /// category, value and percent in that fixed order. When any part fails to format, the
        /// whole label is null. Other data types give null.
        /// </summary>
        internal TRichString? GetLabelTxt(TDataLabel aLabel, TDataLabel? aDefaultLabel, int SeriesIndex, int ChartOptionIndex, int Position, double Percent, out TUIColor FontColor)
		{
			FontColor = TUIColor.Empty;
            var ChartType = TChartType.Line;
			if (ChartOptions != null && ChartOptionIndex < ChartOptions.Length) ChartType = ChartOptions[ChartOptionIndex].ChartType;

			switch (aLabel.LabelOptions.DataType)
			{
				case TLabelDataValue.Value:
					return AggregateVals(aLabel.LabelValues, aLabel.NumberFormat, ChartType, SeriesIndex, aLabel, Position, aDefaultLabel, Percent, out FontColor);

				case TLabelDataValue.Cell:
					if (aLabel.LinkedTo == TLinkLabelOption.Title)
					{
						Object t = SeriesValues[SeriesIndex].TitleValue;
						if (t != null)
						{
							String format = String.Empty;
							return FormatLabelValue(t, format, ChartType);
						}

						return null;
					}

					// The default separator is ", "; a Separator set on the label replaces it.
					TRichString sep = new TRichString(", ");
					if (aLabel.LabelOptions.Separator != null) sep = new TRichString(aLabel.LabelOptions.Separator);

					TRichString? txt = null;

					if (aLabel.LabelOptions.ShowDataLabelsRange)
					{
						// txt starts as null, so the first enabled part gets no leading separator
						// and every later part is prefixed with sep.
						if (txt == null) txt = new TRichString(); else txt += sep;
						TRichString dataRnge;
						if (GetLabelOptionCellRange(SeriesIndex, Position, out dataRnge))
							if (dataRnge != null) txt += dataRnge;
					}

					if (aLabel.LabelOptions.ShowSeriesName)
					{
						if (txt == null) txt = new TRichString(); else txt += sep;
						TRichString serName;

						if (!GetLabelOptionSeriesName(SeriesIndex, ChartType, out serName)) return null;
						if (serName != null) txt += serName;
					}

					if (aLabel.LabelOptions.ShowCategories)
					{
						if (txt == null) txt = new TRichString(); else txt += sep;
						TRichString catName;
						if (!GetLabelOptionCategoryName(aLabel, SeriesIndex, Position, ChartType, out catName)) return null;
						if (catName != null) txt += catName;
					}

					bool showValues = aLabel.LabelOptions.ShowValues;
					// With percents shown and Percent equal to 0, the value is still looked up
					// even when ShowValues is off. A value that cannot be formatted (such as an
					// empty cell with NotPlotted) then drops the whole label. Otherwise it adds no
					// text but still sets FontColor.
					if (showValues || (aLabel.LabelOptions.ShowPercents && Percent == 0))
					{
						if (showValues)
						{
							if (txt == null) txt = new TRichString(); else txt += sep;
						}
						TRichString val;
						if (!GetLabelOptionValue(aLabel, aDefaultLabel, SeriesIndex, Position, ChartType, showValues, out val, out FontColor)) return null;
						if (val != null) txt += val;
					}

					if (aLabel.LabelOptions.ShowPercents)
					{
						// When categories are shown without values, the percent joins the category
						// with a single space, so the result is "North 25.00%" instead of "North,
						// 25.00%".
						if (txt == null) txt = new TRichString(); else if (aLabel.LabelOptions.ShowCategories && !aLabel.LabelOptions.ShowValues) txt += new TRichString(" "); else txt += sep;
						TRichString perc;
						if (!GetLabelOptionPercent(aLabel, Percent, ChartType, out perc)) return null;
						if (perc != null) txt += perc;
					}

					return txt;
			}
			return null;
		}

        /// <summary>
        /// Resolves the label's number format and falls back to "0.00%" when that is empty, so a
        /// Percent of 0.25 reads "25.00%". Returns false only when the formatter yields null.
        /// </summary>
        private bool GetLabelOptionPercent(TDataLabel aLabel, double Percent, TChartType ChartType, out TRichString ResultValue)
        {
            ResultValue = null;
            String format = DrawChart.GetNumberFormat(aLabel.NumberFormat, null, null, IsXlsxChart);
            if (format == null || format.Length == 0) format = "0.00%";

            ResultValue = FormatLabelValue(Percent, format, ChartType);
            if (ResultValue == null) return false;
            return true;
        }

        /// <summary>
        /// Takes the point's value from LabelDataValues or the series' DataValues. The format is
        /// the label's own NumberFormat, or the default label's when that is empty, combined with
        /// the point's data format. Out-of-range indexes leave a null result but still return true,
        /// so the caller appends nothing. It returns false only when FormatLabelValue gives null.
        /// </summary>
        private bool GetLabelOptionValue(TDataLabel aLabel, TDataLabel? aDefaultLabel, int SeriesIndex, int Position, TChartType ChartType, bool ShowValues, out TRichString ResultValue, out TUIColor FontColor)
        {
            FontColor = TUIColor.Empty;
            ResultValue = null;
            if (SeriesIndex >= 0 && SeriesIndex < SeriesValues.Length)
            {
                Object[] vals = LabelDataValues != null ?
                    LabelDataValues[SeriesIndex] : SeriesValues[SeriesIndex].DataValues;

                if (vals != null && Position >= 0 && Position < vals.Length)
                {
                    string? dataFormat = null;
                    String[] Formats = SeriesValues[SeriesIndex].DataFormats;
                    if (Formats != null && Position >= 0 && Position < Formats.Length)
                        dataFormat = Formats[Position];

                    // With no default label, the fallback format is the empty string.
                    string? ldFormat = aDefaultLabel == null? "" : aDefaultLabel.NumberFormat;
                    String NumberFormat = string.IsNullOrEmpty(aLabel.NumberFormat) ? ldFormat : aLabel.NumberFormat;

                    string? percentFormat = null;
                    // When percents are shown, the value is formatted with a null format instead
                    // of the label's number format.
                    if (!aLabel.LabelOptions.ShowPercents)
                    {
                        percentFormat = DrawChart.GetNumberFormat(NumberFormat, dataFormat, null, IsXlsxChart);
                    }
                    ResultValue = FormatLabelValue(vals[Position], percentFormat, ChartType, out FontColor);
                    if (ResultValue == null) return false;
                    // With ShowValues off, the value was still formatted so that failure and
                    // FontColor could be detected, but its text is blanked.
                    if (!ShowValues) ResultValue = "";
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the point's row in CategoriesValuesArray, with levels joined by AggregateForLabel,
        /// when the array exists. Otherwise it asks ChartDrawer for the default category axis label
        /// in "General" format. The result is then formatted with the point's category format, or
        /// with a null format when percents are shown. Returns false only if that formatting yields
        /// null.
        /// </summary>
        private bool GetLabelOptionCategoryName(TDataLabel aLabel, int SeriesIndex, int Position, TChartType ChartType, out TRichString ResultValue)
		{
            ResultValue = null;

			if (SeriesIndex >= 0 && SeriesIndex < SeriesValues.Length)
			{
				Object[,] Vals = SeriesValues[SeriesIndex].CategoriesValuesArray;

                Object? vObj = null;
                if (Vals != null)
				{
                    // A Position past the rows of the array leaves vObj null, so nothing is
                    // formatted and the method still returns true.
                    if (Position >= 0 && Position < Vals.GetLength(0))
                    {
                        vObj = AggregateForLabel(Vals, SeriesValues[SeriesIndex].CategoriesFormatsArray, Position, Workbook);
                    }
				}
                else
                {
                    String catName;
                    TUIColor FontColor = TUIColor.Empty;
                    ChartDrawer.GetCatAxisLabel(null, Position, -1, "General", 0, out FontColor, out catName);
                    vObj = catName;
                }

                if (vObj != null)
                {
                    String? fmtStr = null;
                    String[] Fmts = SeriesValues[SeriesIndex].CategoriesFormats;
                    if (Fmts != null && Position >= 0 && Position < Fmts.Length)
                        fmtStr = Fmts[Position];
                    string? percentFormat = null;
                    if (!aLabel.LabelOptions.ShowPercents)
                    {
                        percentFormat = DrawChart.GetNumberFormat(aLabel.NumberFormat, fmtStr, null, IsXlsxChart);
                    }
                    ResultValue = FormatLabelValue(vObj, percentFormat, ChartType);
                    if (ResultValue == null) return false;
                }

			}
            return true;
		}

		/// <summary>
		/// Formats each column of row position with its own format, or "" when Formats does not
		/// cover that cell, and joins them with bare commas. For example, {"North", 5} gives
		/// "North,5". The caller must make sure position is a valid row of vals.
		/// </summary>
		internal static String AggregateForLabel(Object[,] vals, String[,]? Formats, int position, ExcelFile Workbook)
		{
			StringBuilder sb = new StringBuilder();
            for (int i = 0; i < vals.GetLength(1); i++)
			{
				if (sb.Length > 0)
				{
					sb.Append(',');
				}

				TUIColor FontColor = TUIColor.Empty;
                string format = "";
				if (Formats != null && position < Formats.GetLength(0) && i < Formats.GetLength(1))
				{
					format = Formats[position, i];
				}
				sb.Append(FlxConvert.ToString(TFlxNumberFormat.FormatValue(vals[position, i], format, ref FontColor, Workbook, false, "")));
			}
			return sb.ToString();
		}


		/// <summary>
		/// Builds the series caption with TLegend.GetLegendCaption from the title and series
		/// number, then formats it with the format derived from an empty string. SeriesIndex is not
		/// bounds-checked here.
		/// </summary>
		private bool GetLabelOptionSeriesName(int SeriesIndex, TChartType ChartType, out TRichString ResultValue)
		{
            ResultValue = null;
			Object caption = TLegend.GetLegendCaption(SeriesValues[SeriesIndex].TitleValue, SeriesValues[SeriesIndex].SeriesNumber);
			if (caption != null)
			{
                string percentFormat = DrawChart.GetNumberFormat(string.Empty, null, null, IsXlsxChart);
                ResultValue = FormatLabelValue(caption, percentFormat, ChartType);
                if (ResultValue == null) return false;
			}
            return true;
		}

		/// <summary>
		/// Returns true only when text exists for the series and point and is not empty; in every
		/// other case ResultValue is null or empty and the result is false.
		/// </summary>
		private bool GetLabelOptionCellRange(int SeriesIndex, int Position, out TRichString? ResultValue)
		{
            if (LabelDataRangeValues == null)
            {
                ResultValue = null;
                return false;
            }

			if (SeriesIndex >= 0 && SeriesIndex < LabelDataRangeValues.Length && LabelDataRangeValues[SeriesIndex] != null
				&& Position >= 0 && Position < LabelDataRangeValues[SeriesIndex].Length) 
			{
                ResultValue = LabelDataRangeValues[SeriesIndex][Position];
                return ResultValue != null && !ResultValue.IsEmpty;

			}

            ResultValue = null;
            return false;
		}

		/// <summary>
		/// Joins the label values with single spaces and skips empty parts. TRichString values are
		/// appended as they are. TDrawingRichString values are converted with a callback that fills
		/// in their fields. Anything else is formatted with NumberFormat. Null or empty input
		/// returns null. FontColor returns the color produced by the last value field that was
		/// resolved.
		/// </summary>
		private TRichString AggregateVals(Object[] vals, String NumberFormat, TChartType ChartType, int SeriesIndex, TDataLabel aLabel, int Position, TDataLabel? aDefaultLabel, double Percent, out TUIColor FontColor)
        {
            // Holds the character offsets in txt where drawing strings with no fill of their own
            // begin; these are recolored at the end.
            var FontChanges = new System.Collections.Generic.HashSet<int>();

            TUIColor MyFontColor = TUIColor.Empty;
			if (vals == null || vals.Length == 0)
			{
				FontColor = MyFontColor;
				return null;
			}

			TRichString txt = "";
            for (int i = 0; i < vals.Length; i++)
			{
                TRichString rs = vals[i] as TRichString;
                if (rs != null)
				{
                    if (!rs.IsEmpty)
                    {
                        if (txt.Length > 0)
                        {
                            txt += " ";
                        }
                        txt += rs;
                    }
					continue;
				}

                TDrawingRichString ds = vals[i] as TDrawingRichString;
				if (ds != null)
				{
                    if (!ds.IsEmpty)
                    {
                        if (txt.Length > 0)
                        {
                            txt += " ";
                        }
                        TShapeFont? LabelFont = null;
                        // The base font is the label's own font, or the chart's default label font
                        // when the label has none; LabelFont stays null.
                        TFlxFont LabelBaseFont = (aLabel.TextOptions.Font == null) ? Chart.DefaultLabelFont.Font : aLabel.TextOptions.Font.Font;
                        // Only a drawing string whose first paragraph default and first run both
                        // have no fill records its offset; one with an explicit fill keeps its
                        // color.
                        if (ds.ParagraphCount > 0 && ds.Paragraph(0).Properties.DefaultTextRunProperties.Fill == null &&
                            (ds.Paragraph(0).TextRunCount == 0 || ds.Paragraph(0).TextRun(0).TextProperties.Fill == null))
                        {
                            FontChanges.Add(txt.Length);
                        }
                        // The callback replaces each field name with the same text the Cell path
                        // would build. Unknown names and failed lookups become "".
                        txt += ds.ToRichString(Workbook, LabelFont, LabelBaseFont, delegate(string s)
                        {
                            switch (s)
                            {
                                case STRING_CELLRANGE:
                                    {
                                        TRichString dataRnge;
                                        if (GetLabelOptionCellRange(SeriesIndex, Position, out dataRnge))
                                            return dataRnge;
                                    } break;
                                case STRING_SERIESNAME:
                                    {
                                        TRichString serName;
                                        if (GetLabelOptionSeriesName(SeriesIndex, ChartType, out serName))
                                            return serName;
                                    } break;
                                case STRING_CATEGORYNAME:
                                case STRING_XVALUE:
                                    {
                                        TRichString catName;
                                        if (GetLabelOptionCategoryName(aLabel, SeriesIndex, Position, ChartType, out catName))
                                            return catName;
                                    } break;
                                case STRING_VALUE:
                                case STRING_YVALUE:
                                    {
                                        TRichString val;
                                        bool showValues = aLabel.LabelOptions.ShowValues;
                                        // The delegate writes the captured MyFontColor, so the
                                        // color of a value field (such as a red negative number
                                        // format) reaches the recoloring step below.
                                        if (GetLabelOptionValue(aLabel, aDefaultLabel, SeriesIndex, Position, ChartType, showValues, out val, out MyFontColor))
                                            return val;
                                    } break;
                                case STRING_PERCENT:
                                    {
                                        TRichString perc;
                                        if (GetLabelOptionPercent(aLabel, Percent, ChartType, out perc))
                                            return perc;
                                    } break;
                            }
                            return "";
                        }, false);
                    }
					continue;
				}

				if (vals[i] != null)
				{
                    TRichString lv = FormatLabelValue(vals[i], NumberFormat, ChartType);
					if (lv != null && !lv.IsEmpty)
					{
                        if (txt.Length > 0)
                        {
                            txt += " ";
                        }
                        txt += lv;
                    }
				}
			}

            if (!MyFontColor.IsEmpty)
            {
                //Runs that had no fill of their own take the font color of the value.
                for (int i = 0; i < txt.RTFRunCount; i++)
                {
                    // Only the run beginning exactly at each recorded offset is recolored, which
                    // is the first run of each fill-less drawing string.
                    if (FontChanges.Contains(txt.RTFRun(i).FirstChar))
                    {
                        // The font is changed and added again through AddFont, and the run is
                        // pointed at the index that comes back.
                        TFlxFont fi = Workbook.GetFont(txt.RTFRun(i).FontIndex);
                        fi.Color = MyFontColor;
                        txt.SetRTFRun(Workbook, i, new TRTFRun( txt.RTFRun(i).FirstChar, Workbook.AddFont( fi)) );
                    }
                }
            }

            FontColor = MyFontColor;
            return txt;
		}

		/// <summary>
		/// Same as the overload below, with the format-derived color thrown away.
		/// </summary>
		private TRichString? FormatLabelValue(Object val, String? NumberFormat, TChartType ChartType)
		{
			TUIColor FontColor;
			return FormatLabelValue(val, NumberFormat, ChartType, out FontColor);
		}

		/// <summary>
		/// Null values follow Chart.PlotEmptyCells: NotPlotted returns null, so the caller drops
		/// the label, and Zero formats 0; other modes format the null itself. #N/A returns null on
		/// pie charts and is formatted as it is elsewhere. Any other error value formats as 0.
		/// </summary>
		private TRichString? FormatLabelValue(Object val, String? NumberFormat, TChartType ChartType, out TUIColor FontColor)
		{
			FontColor = TUIColor.Empty;
            bool pie = ChartType == TChartType.Pie;
			if (val == null)
			{
				switch (Chart.PlotEmptyCells)
				{
					case TPlotEmptyCells.NotPlotted:
						return null;
					case TPlotEmptyCells.Zero:
						return TFlxNumberFormat.FormatValue(0, NumberFormat, ref FontColor, Workbook, new TGeneralDigits(), false, false);
				}
			}

			if (val is TFlxFormulaErrorValue)
			{
				if ((TFlxFormulaErrorValue)val == TFlxFormulaErrorValue.ErrNA)
				{
					if (pie) return null;
				}
				else
				{
					return TFlxNumberFormat.FormatValue(0, NumberFormat, ref FontColor, Workbook, new TGeneralDigits(), false, false);
				}
			}

			return TFlxNumberFormat.FormatValue(val, NumberFormat, ref FontColor, Workbook, false, "");
		}

		/// <summary>
		/// One fifth of the chart width, so a chart 500 wide allows labels up to 100 wide.
		/// </summary>
		internal static double MaxLabelWidth(TUIRectangle ChartCoords)
		{
			return ChartCoords.Width / 5d;
		}

		/// <summary>
		/// When a zero-based relative layout exists, computes the rectangle around DefaultPosition.
		/// ChartWidth size modes then set the width to MaxLabelWidth and the height to the full
		/// chart height, and the flags report factor-mode axes. Otherwise the legacy xls position
		/// gives the corner, with width MaxLabelWidth(ChartCoords4000) and height equal to the
		/// 4000-unit area's height.
		/// </summary>
		internal static TLabelPosition SetManualDataLabelPosition(TUIRectangle ChartCoords, TUIRectangle ChartCoords4000, TUIRectangle PlotCoords, TPointF DefaultPosition, TDataLabel aLabel, double XDir, double YDir, bool SwapXY)
		{
			if (aLabel.PositionZeroBased != null)
			{
				TChartRelativeRectangle crr = aLabel.PositionZeroBased.Value;
				var anchor = new TPointF(DefaultPosition.X, DefaultPosition.Y);
				TUIRectangle r = crr.CalcRect(anchor, ChartCoords, XDir, YDir);

				double width = crr.WidthMode == TLayoutTargetSize.ChartWidth ? MaxLabelWidth(ChartCoords) : r.Width;
				double height = crr.HeightMode == TLayoutTargetSize.ChartWidth ? ChartCoords.Height : r.Height;

                return new TLabelPosition(new TUIRectangle(r.X, r.Y, width, height), crr.XMode == TLayoutMode.Factor, crr.YMode == TLayoutMode.Factor);
			}


			TPointF Pos = CalcDataLabelXlsPos(aLabel.PositionXls, ChartCoords, ChartCoords4000, PlotCoords, DefaultPosition, XDir, YDir, SwapXY);
			var rect = new TUIRectangle(Pos.X, Pos.Y, MaxLabelWidth(ChartCoords4000), ChartCoords4000.Height);
			return new TLabelPosition(rect);
		}

		/// <summary>
		/// Handles two encodings. Absolute points map 0..4000 across ChartCoords4000, so X 2000 on
		/// a rect at left 10 and width 400 gives 210. Relative points offset DefaultPosition by
		/// 1/8192 of the plot size times the direction: default X 100, plot width 819.2 and x 1024
		/// give 202.4. The result is clamped to ChartCoords. SwapXy exchanges the axes and negates
		/// both directions.
		/// </summary>
		private static TPointF CalcDataLabelXlsPos(TXlsChartLabelPosition PositionXls, TUIRectangle ChartCoords, TUIRectangle ChartCoords4000, TUIRectangle PlotCoords, TPointF DefaultPosition, double XDir, double YDir, bool SwapXy)
		{
			if (PositionXls.PointIs0to4000)
			{
				return new TPointF(ChartCoords4000.Left + ChartCoords4000.Width * PositionXls.Point.X / 4000d,
					ChartCoords4000.Top + ChartCoords4000.Height * PositionXls.Point.Y / 4000d);
			}
			else
			{
				double xdir = SwapXy ? -XDir : XDir;
				double ydir = SwapXy ? -YDir : YDir;

				double x = SwapXy ? PositionXls.Point.Y : PositionXls.Point.X;
				double y = SwapXy ? PositionXls.Point.X : PositionXls.Point.Y;

				double xValue = DefaultPosition.X + xdir * PlotCoords.Width * x / 8192;
				if (xValue < ChartCoords.X) xValue = ChartCoords.X;
				if (xValue > ChartCoords.Right) xValue = ChartCoords.Right;
				double yValue = DefaultPosition.Y + ydir * PlotCoords.Height * y / 8192;
				if (yValue < ChartCoords.Y) yValue = ChartCoords.Y;
				if (yValue > ChartCoords.Bottom) yValue = ChartCoords.Bottom;

				return new TPointF(xValue, yValue);
			}
		}

        /// <summary>
        /// Rotates around the rectangle's own center.
        /// </summary>
        public static TUIRectangle GetRotatedEnclosingRect(TUIRectangle rect, double SinAlpha, double CosAlpha)
		{
			var center = new TPointF(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
			return GetRotatedEnclosingRect(center, rect, SinAlpha, CosAlpha);
		}

		/// <summary>
		/// Rotates all four corners and returns their axis-aligned bounding box. With SinAlpha 1
		/// and CosAlpha 0, a 40x10 rectangle becomes a 10x40 box with the same center.
		/// </summary>
		public static TUIRectangle GetRotatedEnclosingRect(TPointF center, TUIRectangle rect, double SinAlpha, double CosAlpha)
		{
			var p0 = RotatePoint(SinAlpha, CosAlpha, rect.Location, center);
			var p2 = RotatePoint(SinAlpha, CosAlpha, rect.BottomRight, center);
			var p1 = RotatePoint(SinAlpha, CosAlpha, new TPointF(rect.Left, rect.Bottom), center);
			var p3 = RotatePoint(SinAlpha, CosAlpha, new TPointF(rect.Right, rect.Top), center);

			return TUIRectangle.FromLTRB(Math.Min(Math.Min(Math.Min(p0.X, p1.X), p2.X), p3.X),
				Math.Min(Math.Min(Math.Min(p0.Y, p1.Y), p2.Y), p3.Y),
				Math.Max(Math.Max(Math.Max(p0.X, p1.X), p2.X), p3.X),
				Math.Max(Math.Max(Math.Max(p0.Y, p1.Y), p2.Y), p3.Y));
		}

		/// <summary>
		/// Applies the rotation to the offset from center. With SinAlpha 0 and CosAlpha 1, a point
		/// is reflected across the horizontal line through center, which leaves a rectangle's
		/// enclosing box unchanged.
		/// </summary>
		private static TPointF RotatePoint(double sinAlpha, double cosAlpha, TPointF c, TPointF center)
		{
			double x = c.X - center.X;
			double y = c.Y - center.Y;
			return new TPointF(center.X + x * cosAlpha + y * sinAlpha, center.Y + x * sinAlpha - y * cosAlpha);
		}

		/// <summary>
		/// An empty FontColor resolves to the theme's Text1 color. A solid text fill on the label
		/// overrides it, while other fill kinds leave Text1.
		/// </summary>
		private void DrawLabelText(TDataLabel aLabel, TUIRectangle CellRectPos, TUIRectangle ContainingRect, TUIRectangle PaintClipRect, THFlxAlignment HJustify, TVFlxAlignment VJustify, double Alpha, TUISize TextExtent, TXRichStringList TextLines, TUIFont aFont, TUITextDecoration aTextDecoration, TFloatList MaxDescent, double[] X, double[] Y, TUIColor FontColor)
		{
			if (FontColor.IsEmpty)
			{
				FontColor = Workbook.GetColorTheme(TThemeColor.Text1).ToColor(Workbook);
				if (aLabel.TextOptions != null && aLabel.TextOptions.TextColor != null )
				{
					TSolidFill? fill = aLabel.TextOptions.TextColor.Fill.GetFill(Workbook) as TSolidFill;
					if (fill != null)
					{
						FontColor = fill.Color.ToColor(Workbook);
					}
				}
			}
			// Saving and restoring the canvas state keeps anything DrawRichText changes from
			// leaking into later drawing.
			Canvas.SaveState();
            TextPainter.DrawRichText(Workbook, Canvas, FontCache, Zoom100, ReverseRightToLeftStrings, CellRectPos, PaintClipRect, CellRectPos, ContainingRect, 1, HJustify, VJustify, Alpha, FontColor,
				new TSubscriptData(TFlxFontStyles.None), TextExtent, TextLines, aFont, aTextDecoration, MaxDescent, X, Y, 0);

			Canvas.RestoreState();
		}

		/// <summary>
		/// Shifts the cell rect, both containing rects and the X/Y line coordinates by the amount
		/// Box sticks out past ClipChartCoords on each side, and sets moved. For example, Box.X at
		/// -5 with the clip at 0 moves everything 5 to the right. Every test uses the original Box,
		/// which is never updated.
		/// </summary>
		private void MakeLabelFitInsideChart(TUIRectangle Box, ref TUIRectangle containingRect,
			ref TUIRectangle zeroRotContainingRect, ref TUIRectangle cellRect, ref double[] X, ref double[] Y, ref bool moved)
		{
			if (Box.X < ClipChartCoords.X)
			{
				double dx = ClipChartCoords.X - Box.X;
				cellRect.X += dx;
				OffsetXY(X, dx);
				containingRect.X += dx;
				zeroRotContainingRect.X += dx;
				moved = true;
			}


			if (Box.Y < ClipChartCoords.Y)
			{
				double dy = ClipChartCoords.Y - Box.Y;
				cellRect.Y += dy;
				OffsetXY(Y, dy);
				containingRect.Y += dy;
				zeroRotContainingRect.Y += dy;
				moved = true;
			}

			if (Box.Right > ClipChartCoords.Right)
			{
				double dx = Box.Right - ClipChartCoords.Right;
				cellRect.X -= dx;
				containingRect.X -= dx;
				zeroRotContainingRect.X -= dx;
				OffsetXY(X, -dx);
				moved = true;
			}

			if (Box.Bottom > ClipChartCoords.Bottom)
			{
				double dy = Box.Bottom - ClipChartCoords.Bottom;
				cellRect.Y -= dy;
				containingRect.Y -= dy;
				zeroRotContainingRect.Y -= dy;
				OffsetXY(Y, -dy);
				moved = true;
			}
		}

		/// <summary>
		/// Changes the array in place.
		/// </summary>
		private static void OffsetXY(double[] XY, double dxy)
		{
			for (int i = 0; i < XY.Length; i++)
				XY[i] += dxy;
		}

		/// <summary>
		/// True for the BestFit and InsideEnd positions.
		/// </summary>
		private static bool IsAutoPie(TDataLabelPosition position)
		{
			return (position == TDataLabelPosition.BestFit || position == TDataLabelPosition.InsideEnd);
		}

        /// <summary>
        /// Lays out the unrotated text with TextPainter.CalcTextCoords, pads it, and takes the
        /// enclosing box of its rotation. It then moves CellRect so that this box sits before the
        /// anchor horizontally by its full width (OutsideEnd), half of it (Center) or XMul of it,
        /// and vertically by its full height (Top), half (Middle) or YMul. For example, a 60-wide
        /// box with Center moves CellRect.X by -30. XOfs and YOfs return the gap left between
        /// CellRect and the rotated box.
        /// </summary>
        private void CalcLabelPos(ref TUIRectangle CellRect, THLabelPosition HPos, TVLabelPosition VPos, double XMul, double YMul,
			TVFlxAlignment VJustify, bool HAlignGeneral, TTextAndUnicodeInfo Text, bool Vertical, double SinAlpha, double CosAlpha,
			TUISize TextExtent, TXRichStringList TextLines,
			ref THAlign HAlign, TVAlign VAlign,
			out double[] X, out double[] Y, out TUIRectangle ContainingRect, out TUIRectangle ZeroRotContainingRect, out double XOfs, out double YOfs)
		{

			ZeroRotContainingRect = TextPainter.CalcTextCoords(out X, out Y, Text, VAlign, ref HAlign, 0, 0, CellRect, 0, TextExtent, HAlignGeneral, Vertical, 0, 0, TextLines, Workbook.Linespacing, VJustify, false);
			// Inflate adds half of the zoomed extra space on each side, so the total padding
			// equals LabelIndividualExtraSpace * Zoom100.
			ZeroRotContainingRect.Inflate(LabelIndividualExtraSpace * Zoom100 / 2d, LabelIndividualExtraSpaceV * Zoom100 / 2d);

			ContainingRect = GetRotatedEnclosingRect(ZeroRotContainingRect, SinAlpha, CosAlpha);

			XOfs = 0;
			switch (HPos)
			{
				case THLabelPosition.OutsideEnd:
					XOfs = CellRect.Left - ContainingRect.Left - ContainingRect.Width;
					CellRect.X -= ContainingRect.Width;
					break;

				case THLabelPosition.Center:
					XOfs = CellRect.Left - ContainingRect.Left - ContainingRect.Width / 2;
					CellRect.X -= ContainingRect.Width / 2;
					break;

				default:
					XOfs = CellRect.Left - ContainingRect.Left - ContainingRect.Width * XMul;
					CellRect.X -= ContainingRect.Width * XMul;
					break;
			}

			YOfs = 0;
			switch (VPos)
			{
				case TVLabelPosition.Top:
					YOfs = CellRect.Top - ContainingRect.Top - ContainingRect.Height;
					CellRect.Y -= ContainingRect.Height;
					return;

				case TVLabelPosition.Middle:
					YOfs = CellRect.Top - ContainingRect.Top - ContainingRect.Height / 2;
					CellRect.Y -= ContainingRect.Height / 2;
					return;

				default:
					YOfs = CellRect.Top - ContainingRect.Top - ContainingRect.Height * YMul;
					CellRect.Y -= ContainingRect.Height * YMul;
					return;

			}
		}

		/// <summary>
		/// Only checks angles, seen from (x1, y1): true when any corner of position lies strictly
		/// between alpha1 and alpha2.
		/// </summary>
		public static bool InsideArc(TUIRectangle position, double x1, double y1, double r, double alpha1, double alpha2)
		{
			if (IsPointInsideArc(x1, y1, position.Left, position.Top, alpha1, alpha2)) return true;
			if (IsPointInsideArc(x1, y1, position.Right, position.Top, alpha1, alpha2)) return true;
			if (IsPointInsideArc(x1, y1, position.Left, position.Bottom, alpha1, alpha2)) return true;
			if (IsPointInsideArc(x1, y1, position.Right, position.Bottom, alpha1, alpha2)) return true;
			return false;
		}

		/// <summary>
		/// A point on the center has no angle and counts as outside.
		/// </summary>
		private static bool IsPointInsideArc(double x0, double y0, double x, double y, double Alpha1, double Alpha2)
		{
			if (x0 == x && y0 == y) return false;
			double angle = NormalizeAngle(Math.Atan2(y - y0, x - x0), Alpha1, Alpha2);
			return (angle > Alpha1 && angle < Alpha2);
		}

		/// <summary>
		/// Moves v by whole turns into [Alpha1, Alpha2]; for example, -π/2 with the range 0..2π
		/// becomes 3π/2. When no turn of v lands in a narrower range, the result ends up below
		/// Alpha1 and the strict test that follows fails.
		/// </summary>
		private static double NormalizeAngle(double v, double Alpha1, double Alpha2)
		{
			double r = v;
			while (r < Alpha1)
				r += 2 * Math.PI;
			while (r > Alpha2)
				r -= 2 * Math.PI;
			return r;
		}

		/// <summary>
		/// Fills and outlines R with the brush and pen for the label's Frame, releasing both once
		/// drawn; the pen may be null.
		/// </summary>
		private void DrawLabelBkg(TUIRectangle R, TDataLabel aLabel, double Alpha)
		{
			using (TUIBrush brBck = ChartDrawer.GetFrameBrush(Canvas, Workbook, R, aLabel.Frame, TUIColor.Empty, TChartElementType.ManualLabelFrame))
			{
				using (TUIPen? penBck = ChartDrawer.GetFramePen(aLabel.Frame, TUIColor.Empty, TChartElementType.ManualLabelFrame))
				{
                    Canvas.DrawAndFillRectangle(penBck, brBck, R.X, R.Y, R.Width, R.Height);
				}
			}
		}

		/// <summary>
		/// Squared distances avoid a square root; every threshold compared against them is squared
		/// as well.
		/// </summary>
		private static double DistanceSquared(TPointF p1, TPointF p2)
		{
			return (p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y);
		}

		/// <summary>
		/// Offers up to two attachment points: the middle of the label's left or right edge, and
		/// the middle of its top or bottom edge. Each has a break point 10 units toward the leader
		/// point. When both exist, the path crossing fewer drawn boxes wins, and on a tie the
		/// closer one wins. The line is skipped for an unmoved label close to its point, or when
		/// the attachment lies in the leader bar.
		/// </summary>
		private void DrawLeaderLine(TAxisInfo Ax1, TAxisInfo Ax2, TLabelDescription Lbl, TUIRectangle TextRect, bool Moved, TLabelBoxes Boxes, TUIRectangle OutsideBar)
		{
			TPointF pbest = TPointF.Empty;
			TPointF pbestBreak = TPointF.Empty;

			TPointF pbar = TPointF.Empty;
			TPointF pbarBreak = TPointF.Empty;

			// This may move Lbl.LeaderPoint to an edge of its bar, so it must run before the
			// candidates below are measured against it.
			CalcFinalLeaderPoint(Lbl, TextRect, OutsideBar);

			if (TextRect.Left > Lbl.LeaderPoint.X) //Label at the right of point
			{
				pbest = new TPointF(TextRect.Left, (TextRect.Top + TextRect.Bottom) / 2);
				pbestBreak = new TPointF(pbest.X - 10, pbest.Y);

				// The break point is clamped between the leader point and the attachment, so it
				// never overshoots either end.
				pbestBreak.X = FitBreakPoint(Lbl.LeaderPoint.X, pbest.X, pbestBreak.X);
			}

			if (TextRect.Right < Lbl.LeaderPoint.X) //Label at the left of point
			{
				pbest = new TPointF(TextRect.Right, (TextRect.Top + TextRect.Bottom) / 2);
				pbestBreak = new TPointF(pbest.X + 10, pbest.Y);

				pbestBreak.X = FitBreakPoint(Lbl.LeaderPoint.X, pbest.X, pbestBreak.X);
			}

			if (TextRect.Top > Lbl.LeaderPoint.Y) //Label below point
			{
				pbar = new TPointF((TextRect.Right + TextRect.Left) / 2, TextRect.Top);
				pbarBreak = new TPointF(pbar.X, pbar.Y - 10);

				pbarBreak.Y = FitBreakPoint(Lbl.LeaderPoint.Y, pbar.Y, pbarBreak.Y);
			}

			if (TextRect.Bottom < Lbl.LeaderPoint.Y) //Label above point
			{
				pbar = new TPointF((TextRect.Right + TextRect.Left) / 2, TextRect.Bottom);
				pbarBreak = new TPointF(pbar.X, pbar.Y + 10);

				pbarBreak.Y = FitBreakPoint(Lbl.LeaderPoint.Y, pbar.Y, pbarBreak.Y);
			}


			TPointF po;
			TPointF pb;
			if (pbest == TPointF.Empty)
			{ //if both are not empty, there are two paths to the point, one through pbest and the other thorugh pbar.
				//Here we decide that if pbar is empty, we finish.
				if (pbar == TPointF.Empty) return;

				po = pbar;
				pb = pbarBreak;
			}
			else
			{
				if (pbar != TPointF.Empty)
				{
					//We had a choice of two paths to get to the point. Here we choose which one will have
					//Least chances to run over something.

					int nintCount = Boxes.IntersectsLine(pbest, Lbl.LeaderPoint);
					int nbarCount = Boxes.IntersectsLine(pbar, Lbl.LeaderPoint);


					if (nintCount < nbarCount)
					{
						po = pbest;
						pb = pbestBreak;
					}
					else if (nintCount > nbarCount)
					{
						po = pbar;
						pb = pbarBreak;
					}
					else
					{
						//if we are here, it couldn't decide by the lines, so, choose the path with the smaller distance.
						if (DistanceSquared(pbest, Lbl.LeaderPoint) < DistanceSquared(pbar, Lbl.LeaderPoint))
						{
							po = pbest;
							pb = pbestBreak;
						}
						else
						{
							po = pbar;
							pb = pbarBreak;
						}
					}

				} else
				{
					po = pbest;
					pb = pbestBreak;
				}
			}

			// The break point is drawn only when it is farther from the leader point than from the
			// attachment. With the attachment at x 100 and the break at 90, a leader at 0 gives
			// 8100 > 100 and a three-point line. A leader at 95 clamps the break to 95, which
			// gives a straight line.
			bool WriteBreakPoint = (DistanceSquared(Lbl.LeaderPoint, pb) > DistanceSquared(pb, po));

			if (!Moved && DistanceSquared(po, Lbl.LeaderPoint) < 50 * Zoom100 * Zoom100) return; //if label is moved, always show the line. If not, only show it when the label is far from the point.
			// An attachment inside the leader bar, within a tolerance of 0.001, would draw the
			// line over the bar itself, so nothing is drawn.
			if (Lbl.LeaderBar.Contains(po, 0.001)) return;

			using(TUIPen penLine = ChartDrawer.GetCustomPen(Lbl.LeaderLineStyle, TChartElementType.LabelLeaderLine, false))
			{ 
				int count = WriteBreakPoint? 3 : 2;
				TPointF[] P = new TPointF[count];
				P[0] = Lbl.LeaderPoint;
				if (WriteBreakPoint)
				{
					P[1] = pb;
					P[2] = po;
				}
				else
				{
					P[1] = po;
				}

				ChartCanvas.DrawLines(Ax1, Ax2, penLine, P);
			}
		}

        /// <summary>
        /// For unstacked bars, moves the leader point to the middle of the bar edge that faces the
        /// label center, but only to an edge that matches the corresponding OutsideBar value. The
        /// first four tests require the center to lie fully beyond the edge. The last four only
        /// need it on that side of the bar's middle. The change is written into lbl.
        /// </summary>
        private static void CalcFinalLeaderPoint(TLabelDescription lbl, TUIRectangle textRect, TUIRectangle OutsideBar)
        {
            if (lbl.LeaderBar == TUIRectangle.Empty || lbl.BarsStacked) return;

            TPointF c = new TPointF((textRect.Left + textRect.Right) / 2, (textRect.Top + textRect.Bottom) / 2);

            if (c.Y <= lbl.LeaderBar.Top && lbl.LeaderBar.Top == OutsideBar.Y)
            {
                lbl.LeaderPoint = new TPointF((lbl.LeaderBar.Left + lbl.LeaderBar.Right) / 2, lbl.LeaderBar.Top);
            }
            else if (c.Y >= lbl.LeaderBar.Bottom && lbl.LeaderBar.Bottom == OutsideBar.Height)
            {
                lbl.LeaderPoint = new TPointF((lbl.LeaderBar.Left + lbl.LeaderBar.Right) / 2, lbl.LeaderBar.Bottom);
            }
            else if (c.X <= lbl.LeaderBar.Left && lbl.LeaderBar.Left == OutsideBar.X)
            {
                lbl.LeaderPoint = new TPointF(lbl.LeaderBar.Left, (lbl.LeaderBar.Top + lbl.LeaderBar.Bottom) / 2);
            }
            else if (c.X >= lbl.LeaderBar.Right && lbl.LeaderBar.Right == OutsideBar.Width)
            {
                lbl.LeaderPoint = new TPointF(lbl.LeaderBar.Right, (lbl.LeaderBar.Top + lbl.LeaderBar.Bottom) / 2);
            }


            else if (c.Y <= (lbl.LeaderBar.Top + lbl.LeaderBar.Bottom) / 2 && lbl.LeaderBar.Top == OutsideBar.Y)
            {
                lbl.LeaderPoint = new TPointF((lbl.LeaderBar.Left + lbl.LeaderBar.Right) / 2, lbl.LeaderBar.Top);
            }
            else if (c.Y >= (lbl.LeaderBar.Top + lbl.LeaderBar.Bottom) / 2 && lbl.LeaderBar.Bottom == OutsideBar.Height)
            {
                lbl.LeaderPoint = new TPointF((lbl.LeaderBar.Left + lbl.LeaderBar.Right) / 2, lbl.LeaderBar.Bottom);
            }
            else if (c.X <= (lbl.LeaderBar.Left + lbl.LeaderBar.Right) / 2 && lbl.LeaderBar.Left == OutsideBar.X)
            {
                lbl.LeaderPoint = new TPointF(lbl.LeaderBar.Left, (lbl.LeaderBar.Top + lbl.LeaderBar.Bottom) / 2);
            }
            else if (c.X >= (lbl.LeaderBar.Left + lbl.LeaderBar.Right) / 2 && lbl.LeaderBar.Right == OutsideBar.Width)
            {
                lbl.LeaderPoint = new TPointF(lbl.LeaderBar.Right, (lbl.LeaderBar.Top + lbl.LeaderBar.Bottom) / 2);
            }
        }

		/// <summary>
		/// Clamps BreakPoint between x0 and x1 whichever is larger. For example, x0 95, x1 100 and
		/// BreakPoint 90 give 95.
		/// </summary>
		private static double FitBreakPoint(double x0, double x1, double BreakPoint)
		{
			if (x0 < x1)
			{
				if (BreakPoint > x1) return x1;
				if (BreakPoint < x0) return x0;
			}
			else
			{
				if (BreakPoint > x0) return x0;
				if (BreakPoint < x1) return x1;
			}

			return BreakPoint;
		}
		/// <summary>
		/// Both canvases are replaced together, so text and leader lines go to the same new target.
		/// </summary>
		internal void SetCanvas(IFlxGraphics aCanvas, TChartCanvas aChartCanvas)
		{
			Canvas = aCanvas;
			ChartCanvas = aChartCanvas;
		}
		/// <summary>
		/// Replaces the chart area that later layout works from.
		/// </summary>
		internal void SetChartCoords(TUIRectangle aChartCoords)
		{
			ChartCoords = aChartCoords;
		}
	}
}
