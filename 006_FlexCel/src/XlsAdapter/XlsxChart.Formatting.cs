using System;
using System.Collections.Generic;
using FlexCel.Core;
using FlexCel.Xlsx;
using FlexCel.Render;
using FlexCel.Pdf;

namespace FlexCel.XlsAdapter
{
	public partial class XlsxChart : XlsBaseChart
	{
		/// <summary>
		/// Use to change the background formatting of the chart.
		/// It normally follows the excel theme but can be set independently.
		/// </summary>
		public override TChartFrameOptions Background
		{
			get { return GetBackground(); }
			set
			{
				// Null clears both the rounded corners and the shape properties, so the background
				// follows the theme again.
				if (value == null)
				{
					ChartSpace.RoundedCorners = false;
					ChartSpace.SpPr = null;
				}
				else
				{
					// SetFrame only overwrites the fill and line parts that are present in the
					// value; any other existing properties stay.
					SetFrame(value, ref ChartSpace.SpPr);
					ChartSpace.RoundedCorners = value.RoundedCorners;
				}
			}
		}


		/// <summary>
		/// Use to change the theme font of the chart.
		/// It normally follows the excel theme but can be set independently.
		/// </summary>
		public override TFlxChartFont DefaultFont
		{
			get { return GetNonNullFont(ChartSpace.TxPr, base.DefaultFont); }
			set
			{
				// Clearing the text, body and list style here makes the call below rebuild a fresh
				// default paragraph instead of editing the old one.
				if (value == null || value.Font == null)
				{
					ChartSpace.TxPr.TextExt = null;
					ChartSpace.TxPr.BodyPr = null;
					ChartSpace.TxPr.LstStyle = null;
				}
				
				// The font is written as the default run properties of the first paragraph, with
				// no rotation.
				SetTextOptionsAndFont(Workbook, 0, TVFlxAlignment.Center, THFlxAlignment.Left, value == null ? null : value.Font, ref ChartSpace.TxPr);
			}
		}

		private TFlxChartFont GetNonNullFont(TTxPr TxPr, TFlxChartFont defaultFont)
		{
			// GetFont returns null only when the default font is null, so this falls back to the
			// same default.
			var result = GetFont(TxPr, defaultFont);
			return result == null ? defaultFont : result;
		}

		/// <summary>
		/// Font used on data labels unless specified differently in the <see cref="TDataLabel"/> records.
		/// It normally follows the excel theme but can be set independently.
		/// </summary>
		public override TFlxChartFont DefaultLabelFont
		{
			get { return GetNonNullFont(ChartSpace.TxPr, base.DefaultLabelFont); }
		}
		/// <summary>
		/// Font used on axis labels unless specified differently in the <see cref="TChartAxis"/> records.
		/// It normally follows the excel theme but can be set independently.
		/// </summary>
		public override TFlxChartFont DefaultAxisFont
		{
			get { return GetNonNullFont(ChartSpace.TxPr, base.DefaultAxisFont); }
		}

		/// <summary>
		/// Font used on axis titles unless specified differently in the <see cref="TChartAxis"/> records.
		/// It normally follows the excel theme but can be set independently.
		/// </summary>
		public override TFlxChartFont DefaultAxisTitleFont
		{
			get { return GetNonNullFont(ChartSpace.TxPr, base.DefaultAxisTitleFont); }
		}


		/// <summary>
		/// Font used on main titles and legends unless specified differently in the <see cref="TDataLabel"/> for the title and <see cref="TChartLegend"/> records.
		/// It normally follows the excel theme but can be set independently.
		/// </summary>
		public override TFlxChartFont DefaultTitleFont
		{
			// Unlike the other default fonts, this one goes through GetFont directly and can
			// return null when the base default is null.
			get { return GetFont(ChartSpace.TxPr, base.DefaultTitleFont); }
		}

		/// <summary>
		/// Indicates what to do with blanks or #N/A cells.
		/// </summary>
		public override TPlotEmptyCells PlotEmptyCells
		{
			get
			{
				return ChartChart.DispBlanksAs;
			}
			set
			{
				ChartChart.DispBlanksAs = value;
			}
		}

		/// <summary>
		/// When true, data from rows or columns hidden in the original Excel file will be shown.
		/// If false this information will not appear.
		/// It is normally true on Xlsb, Xlsx, Xlsm and Xltm files and false in Xls and Xlt files.
		/// </summary>
		public override bool ShowDataInHiddenRowsAndCols
		{
			// The stored flag means "plot visible cells only", so it is the inverse of this
			// property.
			get { return ChartChart.PlotVisOnly == false; }
			set { ChartChart.PlotVisOnly = value == false; }
		}

		/// <summary>
		/// Returns the options used on each subchart.
		/// </summary>
		public override TChartOptions[] ChartOptions
		{
			get
			{
				// Entries can never be null here, because unmatched types return
				// TUnknownChartOptions.
				TChartOptions[] o = new TChartOptions[ChartChart.PlotArea.Charts.Count];
				for (int i = 0; i < o.Length; i++)
				{
					o[i] = GetChartOptions(ChartChart.PlotArea.Charts[i]);
					if (o[i] != null && o[i].SeriesOptions != null)
					{
						// Series options read from this file are flagged so they are interpreted
						// with the xlsx rules.
						o[i].SeriesOptions.XlsxMode = true;
					}
				}

				return o;
			}
		}

		/// <summary>
		/// Sets the chart options for a subchart. In order to change the Options for the main subchart, use <see cref="XlsxChart.ChartOptions"/> or (<see cref="XlsBaseChart.ChartOptions"/> Deprecated check the docs)
		/// instead.
		/// </summary>
		/// <param name="subchartPos">Subchart to modify. To change the main subchart, use <see cref="XlsxChart.ChartOptions"/> or (<see cref="XlsBaseChart.ChartOptions"/> Deprecated check the docs)</param>
		/// <param name="options">New chart options. This might be one of the following types depending on the subchart: <see cref="TAreaChartOptions"/>,
		/// <see cref="TBarChartOptions"/>, <see cref="TLineChartOptions"/>,<see cref="TPieChartOptions"/>, <see cref="TRadarChartOptions"/>,
		/// <see cref="TScatterChartOptions"/> or <see cref="TUnknownChartOptions"/>. If you don't want to replace the whole option, you can get the option first, modify the specific properties and use it here.
		/// </param>
		public override void SetChartOptions(int subchartPos, TChartOptions options)
		{
			CheckConnected();
			// Unlike SeriesInSubchart, this assumes PlotArea and Charts exist.
			CheckRange(subchartPos, 1, ChartChart.PlotArea.Charts.Count, FlxParam.SubChartIndex);
			SetActualChartOptions(ChartChart.PlotArea.Charts[subchartPos - 1], options);
		}

		private void SetActualChartOptions(TXlsxChartDefinition Chart, TChartOptions options)
		{
			switch (Chart.ChartType)
			{
				case TChartType.Area:
					TAreaChartOptions AreaOptions = options as TAreaChartOptions;
					CheckOptions(AreaOptions, "Area", "TAreaChartOptions");

					// The cast assumes a definition whose ChartType is Area is always a
					// TXlsxAreaChart; a mismatch throws InvalidCastException.
					TXlsxAreaChart AC = (TXlsxAreaChart)Chart;
					AC.Grouping = AreaOptions.StackedMode;
					AC.VaryColors = AreaOptions.ChangeColorsOnEachSeries;
					AC.DropLines = GetDropLines(AreaOptions.DropBars);
					break;

				case TChartType.Bar:
					TBarChartOptions BarOptions = options as TBarChartOptions;
					CheckOptions(BarOptions, "Bar", "TBarChartOptions");

					TXlsxBarChart BC = (TXlsxBarChart)Chart;
					BC.GapWidth = BarOptions.CategoriesGap;
					// The sign is flipped: options store overlap as the negative of the file
					// value, and GetBarChartOptions flips it back.
					BC.Overlap = -BarOptions.BarOverlap;
					BC.BarDir = BarOptions.Horizontal ? TXlsxChartBarDir.Bar : TXlsxChartBarDir.Col;
					BC.Grouping = BarOptions.StackedMode;
					BC.VaryColors = BarOptions.ChangeColorsOnEachSeries;
					break;
					
				case TChartType.Line:
					TLineChartOptions LineOptions = options as TLineChartOptions;
					CheckOptions(LineOptions, "Line", "TLineChartOptions");

					TXlsxLineChart LC = (TXlsxLineChart)Chart;
					LC.HiLowLines = GetHighLowLines(LineOptions.DropBars);
					LC.UpDownBars = GetUpDownBars(LineOptions.DropBars);
					LC.Grouping = LineOptions.StackedMode;
					LC.VaryColors = LineOptions.ChangeColorsOnEachSeries;
					LC.DropLines = GetDropLines(LineOptions.DropBars);
					break;
					
				case TChartType.Pie:
					TPieChartOptions PieOptions = options as TPieChartOptions;
					CheckOptions(PieOptions, "Pie", "TPieChartOptions");
					
					// A pie options object can describe either a pie or a doughnut; the flag must
					// match the stored chart class, or ErrChartWrongOptions is thrown.
					if (PieOptions.IsDoughnut)
					{
						TXlsxDoughnutChart DN = Chart as TXlsxDoughnutChart;
						if (DN == null) XlsMessages.ThrowException(XlsErr.ErrChartWrongOptions, new object[0]);//chart and options don't match.
						// DoughnutRadius is a percent, while HoleSize is stored as a fraction: 50
						// becomes 0.5.
						DN.HoleSize = (double)PieOptions.DoughnutRadius / 100;
						DN.FirstSliceAng = PieOptions.FirstSliceAngle;
						DN.VaryColors = PieOptions.ChangeColorsOnEachSeries;
					}
					else
					{
						TXlsxPieChart PC = Chart as TXlsxPieChart;
						if (PC == null) XlsMessages.ThrowException(XlsErr.ErrChartWrongOptions, new object[0]);//chart and options don't match.
						PC.FirstSliceAng = PieOptions.FirstSliceAngle;
						PC.VaryColors = PieOptions.ChangeColorsOnEachSeries;
					}
					break;

				case TChartType.Scatter:
					TScatterChartOptions ScatterOptions = options as TScatterChartOptions;
					CheckOptions(ScatterOptions, "Scatter", "TScatterChartOptions");
					TXlsxScatterChart SC = (TXlsxScatterChart)Chart;
					SC.VaryColors = ScatterOptions.ChangeColorsOnEachSeries;
					break;

				case TChartType.Bubble:
					TScatterChartOptions BubbleOptions = options as TScatterChartOptions;

					CheckOptions(BubbleOptions, "Bubble", "TScatterChartOptions");
					TXlsxBubbleChart BBC = (TXlsxBubbleChart)Chart;
					BBC.VaryColors = BubbleOptions.ChangeColorsOnEachSeries;
					// BubblePercentRatio 100 is stored as 1.0, and GetBubbleChartOptions
					// multiplies it back by 100.
					BBC.BubbleScale = (double)BubbleOptions.BubblePercentRatio / 100;
					BBC.ShowNegBubbles = BubbleOptions.ShowNegativeBubbles;
					BBC.SizeRepresents = BubbleOptions.BubbleSizeType == TBubbleSizeType.Radius ? TXlsxChartSizeRepresents.Radius : TXlsxChartSizeRepresents.Area;
					break;

				// Other chart types, such as Radar, ignore the options silently.
				default:
					break;
			}
		}

		private TObjectProperties GetDropLines(TChartDropBars dropBars)
		{
			// No drop-bar data, or no drop lines in it, leaves the chart without drop lines.
			if (dropBars == null || dropBars.DropLines == null) return null;
			TObjectProperties DropLines = new TObjectProperties();
			if (dropBars.DropLines.Line != null)
			{
				// The line is cloned so later edits to the options object do not change the stored
				// chart.
				DropLines.ShapeBorder = dropBars.DropLines.Line.Clone();
			}
		
			return DropLines;
		}

		private TObjectProperties GetHighLowLines(TChartDropBars dropBars)
		{
			if (dropBars == null || dropBars.HiLoLines == null) return null;
			TObjectProperties HiLoLines = new TObjectProperties();
			if (dropBars.HiLoLines.Line != null)
			{
				HiLoLines.ShapeBorder = dropBars.HiLoLines.Line.Clone();
			}

			return HiLoLines;
		}

		private TXlsxChartUpDownBars GetUpDownBars(TChartDropBars dropBars)
		{
			// Any non-null drop-bar set creates up/down bars, even when both UpBar and DownBar are
			// null.
			if (dropBars == null) return null;
			TXlsxChartUpDownBars ud = new TXlsxChartUpDownBars();
			ud.GapWidth = 150; //in xls this is always here.
			// The up bar takes priority over the down bar for the shared gap. A GapWidth of 150 in
			// the options is stored as 1.5, matching the factor of 100 used in GetDropBars.
			if (dropBars.UpBar != null) { ud.GapWidth = dropBars.UpBar.GapWidth / 100.0; }
			else if (dropBars.DownBar != null) { ud.GapWidth = dropBars.DownBar.GapWidth / 100.0; }

			if (dropBars.UpBar != null) { SetFrame(dropBars.UpBar.Frame, ref ud.UpBars); }
			if (dropBars.DownBar != null) { SetFrame(dropBars.DownBar.Frame, ref ud.DownBars); }

			return ud;
		}

		private void CheckOptions(TChartOptions options, string chartType, string chartTypeName)
		{
			if (options == null) 
			{
				XlsMessages.ThrowException(XlsErr.ErrChartWrongOptions, chartType, chartTypeName);
			}
		}

		/// <summary>
		/// Use to set or get the position of the plot area in the chart.
		/// The plot area is the area inside the chart that represents the actual data.
		/// You can set the position manually to allow for titles and legends.
		/// Unspecified properties are "Automatic".
		/// Set it to null to use automatic positioning. The automatic positioning will allocate space for titles and legends.
		/// Will always return a not null value, including for Excel 2003 or older files.
		/// Neither Excel 2007 nor Excel 2010 make use of the <see cref="TChartPlotArea.ChartFrameOptions"/>, and never save them to Excel, but you can still read them here (if the file has been created with Excel2013 or FlexCel),
		/// and save them to any format.
		/// </summary>
		public override TChartPlotArea PlotArea
		{
			get
			{
				if (ChartChart.PlotArea == null) return null;
                // GetChartFrameOptions never returns null, so the check below always passes.
                var ChartFrameOptions = GetChartFrameOptions(ChartChart.PlotArea.SpPr, false);
                if (ChartFrameOptions != null)
				    ChartFrameOptions.XlsxMode = true;
                return new TChartPlotArea(ChartFrameOptions, GetPlotAreaPosition(), true);
			}
			set
			{
				SetPlotArea(value);
			}
		}

		private void SetPlotArea(TChartPlotArea aPlotArea)
		{
			// A null plot area resets the position to automatic and keeps the frame.
			if (aPlotArea == null)
			{
				if (ChartChart.PlotArea != null) SetLayout(null, true, ref ChartChart.PlotArea.Layout, null);
				return;
			}
			if (ChartChart.PlotArea == null) { ChartChart.PlotArea = new TXlsxChartPlotArea(); }

            SetFrame(aPlotArea.ChartFrameOptions, ref ChartChart.PlotArea.SpPr);

            var position = aPlotArea.Position;
            // Inner and Outer map directly; any other target is written as no target.
            SetLayout(position.Rectangle, position.IsAutomatic, ref ChartChart.PlotArea.Layout, GetLayoutTarget(position.LayoutTarget));
		}

		private TXlsxChartLayoutTarget? GetLayoutTarget(TChartLayoutTarget layoutTarget)
		{
			switch (layoutTarget)
			{
				case TChartLayoutTarget.Inner: return TXlsxChartLayoutTarget.Inner;
				case TChartLayoutTarget.Outer: return TXlsxChartLayoutTarget.Outer;
				default: return null;
			}
		}

		internal static void SetLayout(TChartRelativeRectangle position, bool IsAutomatic, ref TXlsxChartLayout layout, TXlsxChartLayoutTarget? layoutTarget)
		{
			if (IsAutomatic)
			{
				// Automatic layout keeps the layout object but drops its manual part, so
				// AutoScalePlotArea becomes true.
				if (layout != null) layout.ManualLayout = null;
			}
			else
			{
				// Manual layout always replaces the whole layout object, discarding earlier values
				// for axes now set to Auto.
				layout = new TXlsxChartLayout();
				layout.ManualLayout = new TXlsxChartManualLayout();
				SetManualLayout(position, layout.ManualLayout, layoutTarget);
			}
		}

		private TChartPlotAreaPosition GetPlotAreaPosition()
		{
			// Any missing layout level counts as automatic.
			if (AutoScalePlotArea) return new TChartPlotAreaPosition(AutoScalePlotArea, TChartRelativeRectangle.Automatic, TChartLayoutTarget.Outer, true);
			TXlsxChartManualLayout l = ChartChart.PlotArea.Layout.ManualLayout;
			// Positions are only reported as manual when all four of X, Y, W and H are present; a
			// partial manual layout reads back as automatic.
			if (!l.X.HasValue || !l.Y.HasValue || !l.W.HasValue || !l.H.HasValue) return new TChartPlotAreaPosition(AutoScalePlotArea, TChartRelativeRectangle.Automatic, TChartLayoutTarget.Outer, true);
			// The cast relies on TXlsxChartLayoutTarget and TChartLayoutTarget sharing numeric
			// values.
			TChartLayoutTarget layoutTarget = l.LayoutTarget == null ? TChartLayoutTarget.Outer : (TChartLayoutTarget)l.LayoutTarget.Value;


			return 
				new TChartPlotAreaPosition(
					AutoScalePlotArea, 
					new TChartRelativeRectangle(
						GetNullableLayoutMode(l.XMode, TChartLayoutMode.Factor),
						GetNullableLayoutMode(l.YMode, TChartLayoutMode.Factor),
						GetNullableLayoutMode(l.WMode, TChartLayoutMode.Factor),
						GetNullableLayoutMode(l.HMode, TChartLayoutMode.Factor),
						l.X.Value, l.Y.Value, l.W.Value, l.H.Value),
					layoutTarget,
					true
				);
		}

		private static TChartLayoutMode GetLayoutMode(TXlsxChartLayoutMode mode)
        {
            switch (mode)
            {
                case TXlsxChartLayoutMode.Edge: return TChartLayoutMode.Edge;
                case TXlsxChartLayoutMode.Factor: return TChartLayoutMode.Factor;
                default: return TChartLayoutMode.Auto;
            }
        }

		private static TXlsxChartLayoutMode GetLayoutMode(TChartLayoutMode mode)
		{
			switch (mode)
			{
				case TChartLayoutMode.Factor: return TXlsxChartLayoutMode.Factor;
				case TChartLayoutMode.Edge: return TXlsxChartLayoutMode.Edge;
				default: return TXlsxChartLayoutMode.Auto;
			}
		}

		private Boolean AutoScalePlotArea
		{
			get { return ChartChart.PlotArea == null || ChartChart.PlotArea.Layout == null || ChartChart.PlotArea.Layout.ManualLayout == null; }
		}

		private TChartOptions GetChartOptions(TXlsxChartDefinition chart)
		{
			switch (chart.ChartType)
			{
				case TChartType.Area:
					TXlsxAreaChart ac = chart as TXlsxAreaChart;
					if (ac != null)
						return GetAreaChartOptions(ac);
					break;

				case TChartType.Bar:
					TXlsxBarChart bc = chart as TXlsxBarChart;
					if (bc != null)
						return GetBarChartOptions(bc);
					break;

				case TChartType.Line:
					TXlsxLineChart lc = chart as TXlsxLineChart;
					if (lc != null)
						return GetLineChartOptions(lc);
					break;

				case TChartType.Pie:
					TXlsxPieChart pc = chart as TXlsxPieChart;
					if (pc != null)
						return GetPieChartOptions(pc, false, pc.FirstSliceAng, 0);
					TXlsxDoughnutChart dc = chart as TXlsxDoughnutChart;
					if (dc != null)
						return GetPieChartOptions(dc, true, dc.FirstSliceAng, dc.HoleSize);
					break;

				case TChartType.Radar:
					TXlsxRadarChart rc = chart as TXlsxRadarChart;
					if (rc != null)
						return GetRadarChartOptions(rc);
					break;

				case TChartType.Scatter:				
					TXlsxScatterChart sc = chart as TXlsxScatterChart;
					if (sc != null)
						return GetScatterChartOptions(sc);
					break;

				case TChartType.Bubble:
					TXlsxBubbleChart bbc = chart as TXlsxBubbleChart;
					if (bbc != null)
						return GetBubbleChartOptions(bbc);
					break;
			}
			return new TUnknownChartOptions();
		}
		
		private TChartOptions GetBarChartOptions(TXlsxBarChart bc)
		{
			// The overlap sign is flipped back here, mirroring the write side.
			return new TBarChartOptions(GetAxisId(bc.AxId), bc.VaryColors, 0, -bc.Overlap, bc.GapWidth, bc.BarDir == TXlsxChartBarDir.Bar, bc.Grouping, false, null, null, null);
		}


        private TChartOptions GetLineChartOptions(TXlsxLineChart lc)
		{
		    return new TLineChartOptions(GetAxisId(lc.AxId), lc.VaryColors, 0, lc.Grouping, false, null,
		        GetDropBars(lc.UpDownBars, lc.HiLowLines, lc.DropLines), null);
		}

		private TChartDropBars GetDropBars(TXlsxChartUpDownBars upDownBars, TObjectProperties hiLowLines, TObjectProperties dropLines)
		{
			if (upDownBars == null && hiLowLines == null && dropLines == null) return null;

			ChartLineOptions dl = dropLines == null ? null : new ChartLineOptions(dropLines.ShapeBorder);
			ChartLineOptions hl = hiLowLines == null ? null : new ChartLineOptions(hiLowLines.ShapeBorder);
			// The stored gap is a fraction and is reported as a percent: 1.5 becomes 150. The cast
			// truncates, so 1.499 becomes 149.
			TChartOneDropBar up = upDownBars == null || upDownBars.UpBars == null ? null : new TChartOneDropBar(new TChartFrameOptions(new ChartLineOptions(upDownBars.UpBars.ShapeBorder), new ChartFillOptions(upDownBars.UpBars.ShapeFill), false), (int)(upDownBars.GapWidth * 100));
			TChartOneDropBar down = upDownBars == null || upDownBars.DownBars == null ? null : new TChartOneDropBar(new TChartFrameOptions(new ChartLineOptions(upDownBars.DownBars.ShapeBorder), new ChartFillOptions(upDownBars.DownBars.ShapeFill), false), (int)(upDownBars.GapWidth * 100));
				
			return new TChartDropBars (dl, hl, up, down);
		}

		private TChartOptions GetAreaChartOptions(TXlsxAreaChart ac)
		{
			return new TAreaChartOptions(GetAxisId(ac.AxId), ac.VaryColors, 0, ac.Grouping, false, null, GetDropBars(null, null, ac.DropLines), null);
		}

		private TChartOptions GetPieChartOptions(TXlsxPieChartShared pc, bool IsDonut, int FirstSliceAng, double HoleSize)
		{
			// Pie charts always report axis 0 because they use no axes.
			return new TPieChartOptions(
                0, 
                pc.VaryColors, 
                0, 
                FirstSliceAng, 
                IsDonut, 
                (int)Math.Round(HoleSize * 100),
				false,
				null, 
                null
            );
		}

		private TChartOptions GetRadarChartOptions(TXlsxRadarChart rc)
		{
			return new TRadarChartOptions(GetAxisId(rc.AxId), rc.VaryColors, 0, null, GetRadarStyle(rc.RadarStyle));
		}

		private TChartRadarStyle GetRadarStyle(TXlsxChartRadarStyle aRadarStyle)
        {
            switch (aRadarStyle)
            {
                case TXlsxChartRadarStyle.Marker: return TChartRadarStyle.Marker;
                case TXlsxChartRadarStyle.Filled: return TChartRadarStyle.Filled;
                default: return TChartRadarStyle.Standard;
            }
		}

		private TChartOptions GetScatterChartOptions(TXlsxScatterChart sc)
		{
			// Scatter charts report the default bubble values of 100% and Area.
			return new TScatterChartOptions(GetAxisId(sc.AxId), sc.VaryColors, 0, null, 100, TBubbleSizeType.Area, false, false, false, null);
		}
		

		private TChartOptions GetBubbleChartOptions(TXlsxBubbleChart bc)
		{
			return new TScatterChartOptions(GetAxisId(bc.AxId), bc.VaryColors, 0, null, (int)Math.Round(bc.BubbleScale * 100), GetBubbleSizeType(bc.SizeRepresents), false, bc.ShowNegBubbles, false, null);
		}

		private TBubbleSizeType GetBubbleSizeType(TXlsxChartSizeRepresents sizeRepresents)
		{
			switch (sizeRepresents)
			{
				case TXlsxChartSizeRepresents.Area: return TBubbleSizeType.Area;
			}
			// Every value except Area, including Width, maps to Radius.
			return TBubbleSizeType.Radius;
		}

		private int GetAxisId(long[] axId)
		{
			// The numbers are 1-based positions among the non-category axes. 1 means there is no
			// axis list, 2 means the chart has fewer than two axis ids, and 3 means its first id
			// matched nothing.
			if (ChartChart == null || ChartChart.PlotArea == null || ChartChart.PlotArea.Axis == null) return 1;
			if (axId == null || axId.Length < 2) return 2;
            var CatAx = CalcCatAxis();
			int idx = 1;
			for (int i = 0; i < ChartChart.PlotArea.Axis.Count; i++)
			{
				// Category axes are skipped, so indexes count only value and other non-category
				// axes.
				if (CatAx.Contains(ChartChart.PlotArea.Axis[i].AxId)) continue;

				TXlsxChartAxis ax = ChartChart.PlotArea.Axis[i];
				if (ax.AxId == axId[0])
				{
					return idx;
				}
				idx++;
			}

			return 3;
		}

        private HashSet<long> CalcCatAxis()
        {
            return ChartChart.PlotArea.CalcCatAxis();
        }

        private long[] GetAxisId(int id)
		{
			if (ChartChart == null || ChartChart.PlotArea == null || ChartChart.PlotArea.Axis == null) return null;
			// Indexes below 1 are rejected; the count below is also 1-based.
			if (id < 1) 
				XlsMessages.ThrowException(XlsErr.ErrChartBadAxisIndex, id); //Bad axis ID.
			var CatAx = CalcCatAxis();
			int idx = 1;
			for (int i = 0; i < ChartChart.PlotArea.Axis.Count; i++)
			{
				if (CatAx.Contains(ChartChart.PlotArea.Axis[i].AxId)) continue;

				if (idx == id) 
				{
					// The result is the pair {axis id, id of the axis it crosses}, in that order,
					// which SetChartAxis relies on.
					return new long[]{ChartChart.PlotArea.Axis[i].AxId, ChartChart.PlotArea.Axis[i].CrossAx};
				}
				idx++;
			}
			XlsMessages.ThrowException(XlsErr.ErrChartBadAxisIndex, id, CatAx.Count); //Bad axis ID.
			// This line is unreachable because ThrowException throws, but it is required so every
			// path returns.
			return null;
		}
	}
}
