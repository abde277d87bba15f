/*
 * Lays out and paints a chart legend: a framed box of entries, each a marker in the series' style
 * followed by its caption. Draw runs the layout only in XlsxMode, through CalcLegend. CalcLegend
 * builds the entries, measures them, places Box by docking position and then sets SeriesPerCol.
 * DrawFramingBox paints the frame, and DrawTexts wraps each caption, arranges the entries in a
 * grid SeriesPerCol wide, shrinks or trims rows that overflow Box, and draws each marker and text.
 * ItemCaptions, Box, SeriesPerCol, Size0 and TripleWidth are shared fields, and each drawing step
 * reads what the earlier steps stored.
 */
using System;
using System.Globalization;
using FlexCel.Core;
using TFontStyle = FlexCel.Core.TFontStyle;
using TMask = FlexCel.Core.TMask;
using TPalette = FlexCel.Core.TPalette;

namespace FlexCel.Render
{
#pragma warning disable 1591

	internal partial class TLegend: TChartElement
	{
		/// <summary>
		/// Marker widths in unzoomed units; CalcWTriple returns the same values as wTripleDot and
		/// wSimple as literals.
		/// </summary>
		public const double wTripleSolid = 19.2;
		private const double wTripleDot = 25.2;
		private const double wSimple = 2.5;
		/// <summary>
		/// Null when the chart has no legend; CalcLegend then yields an empty box and Draw returns
		/// at once.
		/// </summary>
		private readonly TChartLegend Legend;
		private readonly ChartSeries[] SeriesValues;
		private readonly ChartBubbleSeries[] BubbleValues;
		/// <summary>
		/// Entries built by GetItemCaptions; each holds its label, its measured Size and its Pos
		/// (series index, point index), which later select pens, brushes and per-entry options.
		/// </summary>
		private TItemCaptionList ItemCaptions;
		/// <summary>
		/// Legend rectangle in canvas coordinates, written by CalcLegend and read by every drawing
		/// method.
		/// </summary>
		private TUIRectangle Box;
		/// <summary>
		/// When true, the marker allowance is Size0.Width + (wTriple + 1) * Zoom100 instead of 2 *
		/// Size0.Width, both when measuring and when drawing.
		/// </summary>
		public bool TripleWidth;
		/// <summary>
		/// Number of entries placed side by side in one grid row; DrawTexts splits Box.Width into
		/// this many columns, and a value equal to ItemCaptions.Count means a single row.
		/// </summary>
		private int SeriesPerCol;
		/// <summary>
		/// Size of "0" in the legend font; its width sets the marker size and the offsets around
		/// markers.
		/// </summary>
		private TUISize Size0;
		private readonly bool XlsxMode;

		/// <summary>
		/// Decides whether entries come from the points of the first series, and supplies the
		/// per-point color info for GetPen and GetBrush.
		/// </summary>
		[Borrower]
		private readonly TSeriesColorCalculator SeriesColorCalculator;

		internal TLegend(CoreDrawChart aChartDrawer, ExcelFile aWorkbook, IFlxGraphics aCanvas, ExcelChart aChart,
			TUIRectangle aChartCoords, TUIRectangle aChartCoords4000, ChartSeries[] aSeriesValues, ChartBubbleSeries[] aBubbleValues,
			TFontCache aFontCache, double aZoom100, TChartOptions[] aChartOptions, bool aXlsxMode, bool aLayoutAsExcel2003, bool aReverseRightToLeftStrings, TSeriesColorCalculator aSeriesColorCalculator)
			: base(aChartDrawer, aWorkbook, aCanvas, aChart, aChartCoords, aChartCoords4000, aChartCoords, aFontCache, aZoom100, aChartOptions, aLayoutAsExcel2003, aReverseRightToLeftStrings)
		{
			Legend = Chart.GetChartLegend();
			SeriesValues = aSeriesValues;
			BubbleValues = aBubbleValues;
			XlsxMode = aXlsxMode;
			SeriesColorCalculator = aSeriesColorCalculator;
		}

		internal TUIRectangle GetBox()
		{
			return Box;
		}

		internal TChartLegendPlacement GetLabelPlacement()
		{
			// Only Corner survives; every other placement is reported as NotDocked, so CalcLegend
			// applies the stored legend position.
			if (Legend == null) return TChartLegendPlacement.NotDocked;
			if (Legend.Placement == TChartLegendPlacement.Corner) return Legend.Placement;
			return TChartLegendPlacement.NotDocked;
		}

		private void CalcLegend(double TitleHeight, TChartLegendPlacement Placement)
		{
			if (Legend == null)
			{
				Box = new TUIRectangle(0, 0, 0, 0);
				return;
			}

			// Runs before measuring because CalcTextDimensions reads TripleWidth; CalcWTriple
			// needs ItemCaptions, so GetItemCaptions has to come first.
			CalcTripleWidth(ChartOptions);
			ItemCaptions = GetItemCaptions();
			CalcTextDimensions(CalcWTriple());

			switch (Placement)
			{
				case TChartLegendPlacement.Bottom: CalcTopBottomPos(false, TitleHeight); break;
				// Corner, Right and Left pass the legend's own stored placement to
				// CalcLeftRightPos, not the placement requested here.
				case TChartLegendPlacement.Corner: CalcLeftRightPos(Legend.Placement, TitleHeight); break;
				case TChartLegendPlacement.Top: CalcTopBottomPos(true, TitleHeight); break;
				case TChartLegendPlacement.Right: CalcLeftRightPos(Legend.Placement, TitleHeight); break;
				case TChartLegendPlacement.Left: CalcLeftRightPos(Legend.Placement, TitleHeight); break;
				case TChartLegendPlacement.NotDocked: default:
					// A default box is computed first so its top-left corner can serve as the base
					// point; the zero-based position resolves against ChartCoords, the older one
					// against ChartCoords4000.
					CalcLeftRightPos(Legend.Placement, TitleHeight);
					TPointF pt = new TPointF(Box.Left, Box.Top);
					if (Legend.PositionZeroBased.HasValue)
					{
						Box = Legend.PositionZeroBased.Value.CalcRect(pt, ChartCoords);
					}
					else
					{
						Box = Legend.Position.CalcRect(pt, ChartCoords4000);
					}
					break;
			}
			// Must run last, since the column count depends on the final Box width.
			CalcSeriesPerCol();
		}

		private void CalcLeftRightPos(TChartLegendPlacement placement, double TitleHeight)
		{
			double MaxItemWidth;
			double MaxItemHeight;
			CalcMaxItemDimensions(out MaxItemWidth, out MaxItemHeight);
			// With no measurable caption, the box takes the whole chart area.
			if (MaxItemWidth == 0) {Box = ChartCoords; return;}

			double TotalHeight;

			// A caption wider than a third of the chart fixes the width at half the chart and sums
			// the wrapped heights; otherwise rows are estimated, e.g. 4 captions give Ceiling(4.8)
			// = 5 rows of the tallest caption plus the inside margin.
			if (MaxItemWidth > ChartCoords.Width / 3)
			{
				MaxItemWidth = ChartCoords.Width / 2;
				TotalHeight = CalcSplitHeight(MaxItemWidth);
			}
			else
			{
				double MaxItemsPerCol = Math.Ceiling(ItemCaptions.Count * 1.2);
				TotalHeight = MaxItemsPerCol * (MaxItemHeight + ChartBox.LegendTopInsideMargin);
			}

			// Keeps the box inside the chart below the title; the clamp subtracts one more outside
			// margin than the test does.
			if (TotalHeight > ChartCoords.Height - ChartBox.LegendOutsideMargin * 2 - TitleHeight) TotalHeight = ChartCoords.Height - ChartBox.LegendOutsideMargin * 3 - TitleHeight;

			double TotalWidth = MaxItemWidth;
			double legendMarginAdjust;

			switch (placement)
			{
				case TChartLegendPlacement.Corner:
					legendMarginAdjust = 0;
					// A corner legend taller than half the chart is pushed down by an extra
					// outside margin.
					if (TotalHeight > ChartCoords.Height / 2)
					{
						legendMarginAdjust += ChartBox.LegendOutsideMargin;
					}
					Box = new TUIRectangle(ChartCoords.Right - TotalWidth - ChartBox.LegendOutsideMargin - ChartBox.LegendLeftInsideMargin, ChartCoords.Top + ChartBox.LegendOutsideMargin + TitleHeight + legendMarginAdjust, TotalWidth + ChartBox.LegendLeftInsideMargin, TotalHeight);
					break;
				case TChartLegendPlacement.Right:
					// Right and Left center the box vertically in the space below the title; any
					// other placement leaves Box unchanged.
					Box = new TUIRectangle(ChartCoords.Right - TotalWidth - ChartBox.LegendOutsideMargin - ChartBox.LegendLeftInsideMargin, (ChartCoords.Top + TitleHeight + ChartCoords.Bottom - TotalHeight) / 2, TotalWidth + ChartBox.LegendLeftInsideMargin, TotalHeight);
					break;
				case TChartLegendPlacement.Left:
				    Box = new TUIRectangle(ChartCoords.Left + ChartBox.LegendOutsideMargin, (ChartCoords.Top + TitleHeight + ChartCoords.Bottom - TotalHeight) / 2, TotalWidth + ChartBox.LegendLeftInsideMargin, TotalHeight);
					break;
			}
		}

		private double CalcSplitHeight(double maxItemWidth)
		{
			TUIFont Font = GetFont();

			double TotalHeight = 0;
			// Each non-null label is wrapped at maxItemWidth and contributes its wrapped height
			// plus the top inside margin; the split lines in Dummy are discarded.
			for (int i = 0; i < ItemCaptions.Count; i++)
			{
				string ExtentFormatString = ItemCaptions[i].FLabel;

				if (ExtentFormatString != null)
				{
					TXRichStringList Dummy = new TXRichStringList();
					TFloatList PartExtent = new TFloatList();
					TUISize TextSize;
					double tpw = maxItemWidth;

					RenderMetrics.SplitText(Canvas, FontCache, Zoom100, new TTextAndUnicodeInfo(new TRichString(ItemCaptions[i].FLabel), TFlxReadingOrder.Context), Font, tpw, Dummy, out TextSize, false, PartExtent, null);

					TotalHeight += TextSize.Height + ChartBox.LegendTopInsideMargin;
				}
			}
			return TotalHeight;
		}

		private void CalcMaxItemDimensions(out double MaxItemWidth, out double MaxItemHeight)
		{
			MaxItemWidth = 0;
			MaxItemHeight = 0;
			// Width and height are maximized independently, so they may come from different
			// captions; both stay 0 for an empty list.
			for (int i = 0; i < ItemCaptions.Count; i++)
			{
				double w = ItemCaptions[i].Size.Width;
				if (w > MaxItemWidth) MaxItemWidth = w;

				double h = ItemCaptions[i].Size.Height;
				if (h > MaxItemHeight) MaxItemHeight = h;
			}
		}

		private void CalcTopBottomPos(bool IsTop, double TitleHeight)
		{
			double TotalWidth;
			double TotalHeight;
			// Tries a single row first and falls back to a grid of equal cells when the captions
			// do not fit.
			if (!CalcTopBottomOneLine(out TotalWidth, out TotalHeight))
			{
				CalcTopBottomMultiLine(out TotalWidth, out TotalHeight);
			}

			double Y = IsTop ? ChartCoords.Top + TitleHeight + ChartBox.LegendOutsideMargin : ChartCoords.Bottom - TotalHeight - ChartBox.LegendTopInsideMargin - ChartBox.LegendOutsideMargin;
			// Centered horizontally, with a left inside margin added on each side and a top inside
			// margin added to the height.
			Box = new TUIRectangle((ChartCoords.Left + ChartCoords.Right - TotalWidth) / 2 - ChartBox.LegendLeftInsideMargin, Y, TotalWidth + 2 * ChartBox.LegendLeftInsideMargin, TotalHeight + ChartBox.LegendTopInsideMargin);
		}

		private bool CalcTopBottomOneLine(out double MaxWidth, out double TotalHeight)
		{
			MaxWidth = 0;
			double rowWidth = 0;
			TotalHeight = 0;
			double maxRowHeight = 0;
			// The extra pass with i == Count uses w = 0 to close the last row. The method returns
			// true only when every caption fits in 90% of the chart width, e.g. width 500 allows
			// 450: captions 200 and 200 give true and MaxWidth 400, while 200, 200 and 100 give
			// false at the third caption.
			for (int i = 0; i <= ItemCaptions.Count; i++)
			{
				double w = 0;
				if (i < ItemCaptions.Count)
				{
					if (ItemCaptions[i].Size.Height > maxRowHeight) maxRowHeight = ItemCaptions[i].Size.Height;
					w = ItemCaptions[i].Size.Width;
				}

				if (rowWidth + w > ChartCoords.Width *0.9 || i == ItemCaptions.Count) //new line.
				{
					if (rowWidth > MaxWidth) MaxWidth = Math.Min(rowWidth, ChartCoords.Width *0.9); //reachs 90% of the page, we have to split the rows.
					TotalHeight += maxRowHeight;
					// Returns on the first row break; on false the partial outputs are replaced by
					// CalcTopBottomMultiLine.
					return i == ItemCaptions.Count;
				}
				rowWidth += w;
			}
			return false;
		}

		private void CalcTopBottomMultiLine(out double MaxWidth, out double TotalHeight)
		{
			double MaxItemWidth;
			double MaxItemHeight;
			CalcMaxItemDimensions(out MaxItemWidth, out MaxItemHeight);
			if (MaxItemWidth == 0)
			{
				MaxWidth = 0;
				TotalHeight = 0;
			}
			else
			{
				// Columns = Floor(90% of width / widest caption), at least 1, e.g. 450 / 120 gives
				// 3 columns, and 7 captions then need Ceiling(7 / 3) = 3 rows; the checked cast
				// throws OverflowException when the count does not fit an int.
				int AcurateColumns = checked((int)Math.Floor(ChartCoords.Width * 0.9 / MaxItemWidth));
				if (AcurateColumns < 1) AcurateColumns = 1;
				MaxWidth = AcurateColumns * MaxItemWidth;
				TotalHeight = Math.Ceiling(ItemCaptions.Count / (double)AcurateColumns) * MaxItemHeight;
			}
		}

		/// <summary>
		/// Line charts, line scatter charts and radar charts with line styles get a line marker;
		/// every other type gets a box marker.
		/// </summary>
		public static bool IsLineType(TChartOptions ChartOptions)
		{
			TChartType cType = ChartOptions.ChartType;
			if (cType == TChartType.Radar)
			{
				// Radar options are cast directly, so radar types must carry TRadarChartOptions.
				TRadarChartOptions ro = (TRadarChartOptions) ChartOptions;
				return ro.RadarStyle == TRadarChartStyle.Lines || ro.RadarStyle == TRadarChartStyle.LinesMarker; 
			}
			return cType == TChartType.Lines || cType == TChartType.LinesMarker || cType == TChartType.ScatterAllLines || cType == TChartType.ScatterLines;
		}

		private bool HasRealPen(TChartOptions Options, TPointAndSeries PosInSeries)
		{
			// The pen is created only to test whether one exists and is disposed at once.
			using (TUIPen Pen = GetPen(PosInSeries, Options, true))
			{
				return Pen != null;
			}
		}

		private TItemCaptionList GetItemCaptions()
		{
			// In first-series mode there is one entry per point of series 0, with Pos (0, i);
			// otherwise there is one entry per series, with Pos (i, 0).
			if (SeriesColorCalculator.UseFirstSeries)
			{
				TItemCaptionList AllEntries = new TItemCaptionList();

				if (SeriesValues.Length > 0)
				{
					for (int i = 0; i < SeriesValues[0].DataValues.Length; i++)
					{
						if (IsEntryDeleted(0, i)) continue;
						if (SeriesValues[0].CategoriesValuesArray == null)
						{
							// Without categories, entries are numbered from 1 in the current
							// culture.
							AllEntries.Add(new TItemCaption((i + 1).ToString(CultureInfo.CurrentCulture), 0, i));
						}
						else
						{
							// Points past the end of the category array, or whose aggregated label
							// is null, produce no entry.
							if ((SeriesValues[0].CategoriesValuesArray != null) && (i < SeriesValues[0].CategoriesValuesArray.Length))
							{
								object[,] vat = SeriesValues[0].CategoriesValuesArray;
								string value = null;
								if (vat != null && (i >= 0 && i < vat.Length))
								{
									value = TDataLabels.AggregateForLabel(vat, SeriesValues[0].CategoriesFormatsArray, i, Workbook); 
								}
								if (value != null) AllEntries.Add(new TItemCaption(value, 0, i));
							}
						}
					}
				}
				return AllEntries;
			}
			else
			{
				TItemCaptionList AllEntries = new TItemCaptionList(); 
				for (int i = 0; i < SeriesValues.Length; i++)
				{
					int si = i;
					if (IsEntryDeleted(si, 0)) continue;
					AllEntries.Add(new TItemCaption(GetLegendCaption(SeriesValues[si].TitleValue, SeriesValues[si].SeriesNumber), i, 0));
				}
				return AllEntries;
			}
		}

		internal static string GetLegendCaption(object TitleValue, int SeriesNumber)
		{
             
             // A series without a title gets the localized series caption plus its 1-based number,
             // e.g. SeriesNumber 2 appends "3".
             if (TitleValue == null) return FlxMessages.GetString(FlxMessage.SeriesCaption) + (SeriesNumber + 1).ToString(CultureInfo.CurrentCulture);
			 return FlxConvert.ToString(TitleValue);
		}

		private void CalcTextDimensions(double wTriple)
		{
			// Provisional value; CalcSeriesPerCol sets the real one once Box is known.
			SeriesPerCol = ItemCaptions.Count;

			TUIFont Font = GetFont();
			Size0 = CalcSize0(Font);
	
			double rw;
			// Marker allowance added to every caption, e.g. TripleWidth false and Size0.Width 7
			// give 14.
			if (TripleWidth) rw = Size0.Width + (wTriple + 1) * Zoom100;
			else rw = Size0.Width * 2;

            const char lineSeparator = (char)0x2028;

			for (int i = 0; i < ItemCaptions.Count; i++)
			{
				string[] Lines = ItemCaptions[i].FLabel.Split(lineSeparator);
				double MaxRWidth = 0;
				double CaptionHeight = 0;
				foreach (string s in Lines)
				{
					TTextAndUnicodeInfo d = new TTextAndUnicodeInfo(s, TFlxReadingOrder.Context);
					TUISize FLabelSize = Canvas.MeasureStringEmptyHasHeight(d, Font, null);
					if (FLabelSize.Width > MaxRWidth) MaxRWidth = FLabelSize.Width;
					CaptionHeight += FLabelSize.Height;
				}
				ItemCaptions[i].Size = new TUISize(MaxRWidth + rw, CaptionHeight);
			}
		}

		/// <summary>
		/// Calculates the dimensions of the bounding box for the string "0".
		/// </summary>
		public TUISize CalcSize0(TUIFont aFont)
		{
			TTextAndUnicodeInfo s = new TTextAndUnicodeInfo("0", TFlxReadingOrder.Context);
			return Canvas.MeasureString(s, aFont);
		}

		private void CalcSeriesPerCol()
		{
			// Takes the smallest Box.Width / caption width (at least 1) as the column count.
			// Widths are summed only while below the inner width, e.g. Box.Width 300, margin 5,
			// captions 100, 120 and 90: sums 100, 220, 310; columns 3, 2, 3 give 2, and 310 >
			// 290.001 keeps 2.
			SeriesPerCol = ItemCaptions.Count;
			double TotalWidth = 0;
			// The 0.001 tolerance lets captions that exactly fill the inner width still count as
			// one row.
			double RealWidth = Box.Width - 2 * ChartBox.LegendLeftInsideMargin + 0.001;
			for (int i = 0; i < ItemCaptions.Count; i++)
			{
				TUISize TextSize = ItemCaptions[i].Size;
				if (TextSize.Width > 0)
				{
					if (TotalWidth < RealWidth) TotalWidth += TextSize.Width;
					int PerCol = (int)(Box.Width / TextSize.Width);
					if (PerCol < 1) PerCol = 1;
					if (PerCol < SeriesPerCol) SeriesPerCol = PerCol;
				}
				// Once there is a single column and the width has overflowed, no later caption can
				// change the result.
				if (SeriesPerCol <= 1 && TotalWidth > RealWidth) break; //increase speed.
			}

			// If the captions fit in the box width, SeriesPerCol goes back to one row holding
			// all the captions.
			if (TotalWidth <= RealWidth) 
			{
				SeriesPerCol = ItemCaptions.Count;
			}
		}

		internal void Draw(double titleHeight)
		{
			if (Legend == null) return;

			if (XlsxMode)
			{
				// A legend whose X and Y both use Factor mode and whose size is automatic is laid
				// out as a right-docked legend; otherwise the placement from GetLabelPlacement is
				// used.
				if (Legend.Position.XMode == TChartLegendPositionMode.Factor 
					&& Legend.Position.YMode == TChartLegendPositionMode.Factor && LegendForceAutomatic()) 
				{
					CalcLegend(titleHeight, TChartLegendPlacement.Right);
				}
				else
				{
					CalcLegend(titleHeight, GetLabelPlacement());
				}
			}

			// The frame is painted even when there are no entries.
			DrawFramingBox();
			if (ItemCaptions.Count <= 0) return;
			DrawTexts(CalcWTriple());
		}

		private double CalcWTriple()
		{
			// Returns 0 before the entries exist.
			if (ItemCaptions == null) return 0; //needed for dimensions

			for (int i = 0; i < ItemCaptions.Count; i++)
			{
				TPointAndSeries p = ItemCaptions[i].Pos;
				int seriesN = p.Series;
				int oIndex = SeriesValues[seriesN].ChartOptionsIndex;

				using (TUIPen Pen = GetPen(p, ChartOptions[oIndex], true))
				{
					// Any entry with a dashed border pen widens every marker.
					if (Pen != null && Pen.DashStyle > TFormConstants8.DashStyleSolid) return 25.2;
				}
			}
			return 2.5;
		}

		private bool LegendForceAutomatic()
		{
			// A legend without a zero-based position is treated as automatic, and so is one whose
			// width or height mode is automatic.
			if (!Legend.PositionZeroBased.HasValue) return true;
			else return Legend.PositionZeroBased.Value.WidthMode == TChartLegendPositionMode.Automatic
				|| Legend.PositionZeroBased.Value.HeightMode == TChartLegendPositionMode.Automatic;   
		}

		internal void DrawFramingBox()
		{
			// Black pen and white fill are the defaults, used unless the legend frame specifies
			// its own.
			using (TUIPen Pen = ChartDrawer.GetFramePen(Legend.Frame, Colors.Black, TChartElementType.Legend))
			using (TUIBrush aBrush = ChartDrawer.GetFrameBrush(Canvas, Workbook, Box, Legend.Frame, Colors.White, TChartElementType.Legend))
			{
				Canvas.DrawAndFillRectangle(Pen, aBrush, Box.X, Box.Y, Box.Width, Box.Height);
			}
        }

		internal void DrawTexts(double wTriple)
		{
			if (ItemCaptions == null) return; //needed for dimensions.
			if (SeriesPerCol < 1 || ItemCaptions.Count == 0) return;

			TUIFont Font = GetFont();
			TUITextDecoration LabelDecoration = GetTextDecoration();
			TFillStyle TextFill = null;
			if (Legend.TextOptions != null && Legend.TextOptions.TextColor != null && Legend.TextOptions.TextColor.Fill != null)
				TextFill = Legend.TextOptions.TextColor.Fill.GetFill(Workbook);

			// Rows = Ceiling(Count / columns) by integer arithmetic, e.g. 7 captions in 3 columns
			// give 6 / 3 + 1 = 3 rows.
			double ItemWidth = Box.Width / SeriesPerCol;
			int ItemsPerCol = (ItemCaptions.Count - 1) / SeriesPerCol + 1;

			double MarkerWidth = TripleWidth ? Size0.Width + (wTriple + 1) * Zoom100 : Size0.Width * 2;

			// If a column cannot hold the marker allowance, nothing is drawn.
			if (ItemWidth <= MarkerWidth) return;

			double[] MaxRowHeight = new double[ItemsPerCol];
			double[,] TextHeights = new double[ItemsPerCol, SeriesPerCol];
			TXRichStringList[,] DataStrings = new TXRichStringList[ItemsPerCol, SeriesPerCol];
			double[,] MaxDescents= new double[ItemsPerCol, SeriesPerCol];
			CalculateLabels(FontCache, Font, ItemWidth, MarkerWidth, MaxRowHeight, TextHeights, DataStrings, MaxDescents);

			double TotalHeight = 0;
			for (int i = 0; i < MaxRowHeight.Length; i++) TotalHeight += MaxRowHeight[i];
			if (TotalHeight <= 0) return; //nothing to paint.

			// When the rows overflow Box, every row kept is scaled by TrimZoom, cell heights and
			// line extents included. Rows are then kept while the running total fits, and the
			// first row is always kept.
			if (TotalHeight > Box.Height)
			{
				TotalHeight = 0;
				for (int i = 0; i < MaxRowHeight.Length; i++)
				{
					MaxRowHeight[i] *= TCompactFramework.TrimZoom;
					for (int c = 0; c < SeriesPerCol; c++)
					{
						TextHeights[i, c] *= TCompactFramework.TrimZoom;
						if (DataStrings[i, c] != null)
							for (int d = 0; d < DataStrings[i, c].Count; d++) DataStrings[i, c][d].YExtent *= TCompactFramework.TrimZoom;
					}
					if (TotalHeight + MaxRowHeight[i] > Box.Height && i > 0) //trim 
					{
						ItemsPerCol = i;
						break;
					}
					TotalHeight += MaxRowHeight[i];
				}
				// With no height or no rows left after shrinking there is nothing to draw.
				if (TotalHeight <= 0 || ItemsPerCol < 1) return; //can't grow any more than this.
			}

			
			// Still true only when the first row alone is taller than Box after scaling; that row
			// is then clipped to Box.
			bool DoTrim = TotalHeight > Box.Height;
			if (DoTrim)
			{
				// Undoes the TrimZoom scaling on the first line so the row gap below comes out as
				// that line's height divided by the row count.
				double FirstLabelHeight = DataStrings[0,0].Count == 0? 0: DataStrings[0, 0][0].YExtent / TCompactFramework.TrimZoom;
				TotalHeight = Box.Height - FirstLabelHeight; //trim bottom part
			}

			// Spare height is shared out as a gap per row, e.g. Box height 100 and two rows of 30
			// give 20 per row; drawing starts half a gap down.
			double RowHeightEx = (Box.Height - TotalHeight) / ItemsPerCol;
			double Sep = CalcSepWidth();
			int Counter = -1;

			double hBaseTextOffset = RowHeightEx / 2;
			// The first row starts no higher than the descent of its first cell.
			if (hBaseTextOffset < MaxDescents[0, 0]) hBaseTextOffset = MaxDescents[0, 0];
			for (int y = 0; y < ItemsPerCol; y++)
			{
				double itemOffset = Sep;
				for (int x = 0; x < SeriesPerCol; x++)
				{
					Counter++;
					// The last grid row may hold fewer cells than columns, so drawing ends at the
					// last caption.
					if (Counter >= ItemCaptions.Count) return;  
					TXRichStringList item = DataStrings[y, x];

					// The marker's vertical offset comes from the first line height minus
					// Size0.Width, with the TrimZoom scaling undone; an empty cell borrows it from
					// the first non-empty cell of the row.
					double iMarkerHeight = item == null || item.Count == 0? GetMarkerHeight(DataStrings, y): (item[0].YExtent - Size0.Width) / TCompactFramework.TrimZoom;

					//draws an empty marker even if there is no label.
					DrawMarker(Box.X + Size0.Width / 2 + itemOffset, Box.Y + hBaseTextOffset + iMarkerHeight, Size0.Width, ItemCaptions[Counter].Pos, wTriple);
					//draw text.
					if (item != null)
					{
						// In single-row layout the offset advances by each caption's width plus
						// the separator.
						double TextWidth = ItemCaptions[Counter].Size.Width + Sep;


						// Per-entry legend options, indexed by point, can override the text brush,
						// font and decoration.
						TLegendEntryOptions Cf = SeriesValues[ItemCaptions[Counter].Pos.Series].LegendOptions[ItemCaptions[Counter].Pos.Point];
						using (TUIBrush FontBrush = GetBrush(TextFill, Cf))
						{
							TUIFont ItemFont = GetFont(Font, Cf);
							TUITextDecoration ItemDecoration =GetTextDecoration(LabelDecoration, Cf);

							double h = 0;
							for (int i = 0; i < item.Count; i++)
							{
								h += item[i].YExtent;

								// A line that passes the row height is clipped to its cell and
								// ends the entry; in trim mode each line is clipped to Box. Each
								// clip is scoped by SaveState/RestoreState.
								if (h > MaxRowHeight[y] || DoTrim)
								{
									Canvas.SaveState();
									if (h > MaxRowHeight[y])
									{
										Canvas.SetClipIntersect(new TUIRectangle(Box.X + itemOffset, Box.Y + hBaseTextOffset, TextWidth, MaxRowHeight[y]));
									}
									else
									{
										Canvas.SetClipIntersect(Box);
									}
								}

								// Text starts after the marker allowance, shifted slightly when
								// markers are wide.
								double x1 = Box.X + MarkerWidth + itemOffset;
								if (TripleWidth) x1 += 0.1 * Zoom100;

								// h is the bottom of the lines drawn so far, so y1 moves down one
								// line height per iteration.
								double y1 = Box.Y + hBaseTextOffset + h - 0.8 * Zoom100;


								TTextAndUnicodeInfo str = item[i].s;
								TUIColor textColor = Colors.Black;
								// Only a solid brush gives the text color; other brushes fall back
								// to black.
								TUISolidBrush solidBrush = FontBrush as TUISolidBrush;
								if (solidBrush != null)
								{
									textColor = solidBrush.Color;
								}
								TTextAndUnicodeInfo AlignedString = TextPainter.GetVisualString(str, ReverseRightToLeftStrings, Workbook, 
									ItemFont, ItemDecoration, textColor, Zoom100);
								TextPainter.WriteText(Workbook, Canvas, FontCache, Zoom100, ItemFont, 
									ItemDecoration, textColor, x1, item[i].XExtent, y1, 4, AlignedString, 
									0, MaxDescents[y, x], item[i].AdaptFormat, 0);		
				
								if (h > MaxRowHeight[y])
								{
									Canvas.RestoreState();
									break;
								}
								if (DoTrim)
								{
									Canvas.RestoreState();
								}
							}
						}
						itemOffset += TextWidth;
					}
					// In grid layout each column starts at a fixed multiple of ItemWidth,
					// replacing the accumulated offset.
					if (SeriesPerCol != ItemCaptions.Count) itemOffset = ItemWidth * (x + 1);
				}
				// The next row starts below this row's height plus one gap.
				hBaseTextOffset = hBaseTextOffset + MaxRowHeight[y] + RowHeightEx;
			}
		}

		private double GetMarkerHeight(TXRichStringList[,] DataStrings, int r)
		{
			// Returns the offset from the first non-empty cell in row r, or 0 when the row has
			// none.
			for (int c = 0; c < DataStrings.GetLength(1); c++)
			{
				TXRichStringList item = DataStrings[r, c];
				if (item != null && item.Count > 0)
				{
					return (item[0].YExtent - Size0.Width) / TCompactFramework.TrimZoom;
				}
			}
			return 0;
		}

		

		private double CalcSepWidth()
		{
			// Separators exist only in single-row layout with two or more entries.
			if (SeriesPerCol != ItemCaptions.Count || ItemCaptions.Count <= 1)
			{
				return 0;
			}
			double TotalTextWidth = 0;
			for (int i = 0; i < ItemCaptions.Count; i++) //measure the MaxLengthString
			{
				TotalTextWidth += ItemCaptions[i].Size.Width;
			}
			// Leftover width is split into Count + 1 equal gaps, e.g. Box 400, margin 5 and
			// captions totalling 310 give 85 / 4 = 21.25; a negative result becomes 0.
			return Math.Max(0, (Box.Width - ChartBox.LegendLeftInsideMargin - TotalTextWidth) / (ItemCaptions.Count + 1));
		}

        #region DataLabels
        private void CalculateLabels(TFontCache FontCache, TUIFont aFont, double dx, double MarkerWidth, double[] MaxRowHeight, double[,] TextHeights, TXRichStringList[,] DataStrings, double[,] MaxDescents)
		{
			int Column = 0;
			int Row = 0;
			// Fills the grid row by row: entry i goes to row i / SeriesPerCol and column i %
			// SeriesPerCol, matching the draw order in DrawTexts.
			for (int i = 0; i < ItemCaptions.Count; i++)
			{
				string s = ItemCaptions[i].FLabel;
				if (s == null) s = "";

				TXRichStringList r = new TXRichStringList();
				TFloatList aMaxDescent = new TFloatList();
				TUISize TextSize;

				// In single-row layout each caption wraps at its own measured width; otherwise it
				// wraps at the column width minus the marker allowance.
				double dw = ItemCaptions.Count == SeriesPerCol && SeriesPerCol > 1? ItemCaptions[i].Size.Width: dx - MarkerWidth; 
				RenderMetrics.SplitText(Canvas, FontCache, Zoom100, new TTextAndUnicodeInfo(new TRichString(s), TFlxReadingOrder.Context), aFont, dw, r, out TextSize, false, aMaxDescent, null);

				if (MaxRowHeight[Row] < TextSize.Height) MaxRowHeight[Row] = TextSize.Height;
				TextHeights[Row, Column] = TextSize.Height;
				DataStrings[Row, Column] = r;
				MaxDescents[Row, Column] = GetMaxDescent(aMaxDescent);

				Column++;
				if (Column >= SeriesPerCol)
				{
					Column = 0;
					Row++;
				}
			}
		}

		private static double GetMaxDescent(TFloatList maxDescent)
		{
			// Largest descent among the split lines; 0 for a null or empty list.
			if (maxDescent == null) return 0;
			double ret = 0;
			for (int i = 0; i < maxDescent.Count; i++)
			{
				if (maxDescent[i] > ret) ret = maxDescent[i];
			}
			return ret;
		}
		#endregion

		#region Fonts
		private TUIFont GetFont()
		{
			TUIFont Font;
			// The legend's own font when one is set, otherwise the chart default font, both taken
			// from the cache at Zoom100.
			if (Legend.TextOptions != null && Legend.TextOptions.Font != null)
			{
				Font = FontCache.GetFont(Legend.TextOptions.Font.Font, Zoom100);
			}
			else
			{
				Font = FontCache.GetFont(Chart.DefaultFont.Font, Zoom100);
			}
			return Font;
		}

		private TUITextDecoration GetTextDecoration()
		{
			if (Legend.TextOptions != null && Legend.TextOptions.Font != null)
			{
				return ExcelFont.ConvertTextDecoration(Legend.TextOptions.Font.Font);
			}
			else
			{
				return ExcelFont.ConvertTextDecoration(Chart.DefaultFont.Font);
			}
		}
		#endregion

		#region Markers
		public void DrawMarker(double x, double y, double w, TPointAndSeries Pos, double wTriple)
		{
			int si = Pos.Series;
			// The series' ChartOptionsIndex picks the options that decide the marker shape.
			int oi = SeriesValues[si].ChartOptionsIndex;
			if (IsLineType(ChartOptions[oi]))
			{
				DrawLineMarker(x, y, w, Pos, ChartOptions[oi], wTriple);
			}
			else
			{
				DrawBoxMarker(x, y, w, Pos, ChartOptions[oi], wTriple);
			}
		}

        #region GetPen/GetBrush
        private TUIPen GetPen(TPointAndSeries Pos, TChartOptions Options, bool IsBorder)
        {
			// The color calculator resolves series and point options for this entry, so legend
			// markers match the plotted series.
			TSeriesColorInfo colorInfo = SeriesColorCalculator.GetSeriesCountAndPos(Options, Pos.Point, SeriesValues[Pos.Series]);

			return ChartDrawer.GetSeriesPen(Options, Options.SeriesOptions, colorInfo.FullSeriesOptions, colorInfo.PointOptions, colorInfo.Entry, IsBorder, colorInfo.EntriesCount);
        }

        private TUIBrush GetBrush(TPointAndSeries Pos, TChartOptions Options, TUIRectangle Coords)
        {
			// Same color resolution as GetPen, producing a fill brush sized to Coords.
			TSeriesColorInfo colorInfo = SeriesColorCalculator.GetSeriesCountAndPos(Options, Pos.Point, SeriesValues[Pos.Series]);

			return DrawChart.GetSeriesBrush(Canvas, Workbook, Coords, Options, Options.SeriesOptions,
				colorInfo.FullSeriesOptions, colorInfo.PointOptions, colorInfo.Entry, Chart.Style, colorInfo.EntriesCount);
        }

		private TUIBrush GetBrush(TFillStyle DefaultBrush, TLegendEntryOptions Options)
		{
			TFillStyle fillStyle = DefaultBrush;
			// Precedence: the entry's own text color fill, then the legend text fill, then solid
			// black.
			if (Options == null 
				|| Options.TextFormat == null 
				|| Options.TextFormat.TextColor == null 
				|| Options.TextFormat.TextColor.Fill == null)
			{
				if (DefaultBrush == null)
					return TUISolidBrush.Create(Colors.Black);
			}
			else
			{
				fillStyle = Options.TextFormat.TextColor.Fill.GetFill(Workbook);
			}
			return DrawBase.GetBrush(ChartCoords, Canvas, Workbook, fillStyle, Zoom100, null);
		}

		private TUIFont GetFont(TUIFont DefaultFont, TLegendEntryOptions Options)
		{
			// The entry font overrides the legend font only when the entry has a text format with
			// a font.
			if (Options == null || Options.TextFormat == null || Options.TextFormat.Font == null) return DefaultFont; 
			TFlxChartFont ChartFont = Options.TextFormat.Font;
			return FontCache.GetFont(ChartFont.Font, Zoom100);
		}


		private static TUITextDecoration GetTextDecoration(TUITextDecoration DefaultTextDecoration, TLegendEntryOptions Options)
		{
			if (Options == null || Options.TextFormat == null || Options.TextFormat.Font == null) return DefaultTextDecoration; 
			TFlxChartFont ChartFont = Options.TextFormat.Font;
			return ExcelFont.ConvertTextDecoration(ChartFont.Font); 
		}
		#endregion

		private void CheckMaxPenWidth(TUIPen aPen, bool hasMarkers)
		{
			if (aPen != null)
			{
				// Widths are capped at 3.5 * Zoom100, and at 0.5 * Zoom100 with markers or
				// arrowheads, e.g. at zoom 1 a 5-wide pen with markers becomes 0.5; a null pen is
				// ignored.
				if (aPen.Width > 3.5 * Zoom100) aPen.Width = 3.5 * Zoom100; 
				double MaxPenSize = 0.5 * Zoom100;
				if ((hasMarkers || aPen.HeadArrow.Style != TArrowStyle.None || aPen.TailArrow.Style != TArrowStyle.None) && aPen.Width > MaxPenSize)
				{
					aPen.Width = MaxPenSize;
				}
			}
		}

        private void DrawBoxMarker(double x, double y, double w, TPointAndSeries Pos, TChartOptions Options, double wTriple)
        {
            using (TUIPen p = GetPen(Pos, Options, true))
            {
				// The border is capped at 0.8 so it does not swamp the small marker.
				if (p != null && p.Width > 0.8) p.Width = 0.8;
                
				double width = TripleWidth ? wTriple * Zoom100: w;
				// The box starts half a marker width right of x and is w high; with TripleWidth it
				// is wTriple * Zoom100 wide.
				TUIRectangle rect = new TUIRectangle(x + w * 0.5, y, width, w);
                using (TUIBrush b = GetBrush(Pos, Options, rect))
                {
                    Canvas.DrawAndFillRectangle(p, b, rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
        }
		#endregion


	}

#pragma warning restore 1591


}
