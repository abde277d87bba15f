using System;
using FlexCel.Core;
using FlexCel.Xlsx;
using FlexCel.Render;
using FlexCel.Pdf;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// This class represents a Chart (Not an embedded one) inside an excel file.
	/// You normally use it inside a <see cref="XlsFile.SetChartFrame"/> or <see cref="XlsFile.GetChartFrame"/>.
	/// </summary>
	public partial class XlsxChart : XlsBaseChart
	{
		/// <summary>
		/// Both fields are borrowed from the chart record and are not owned here; they are read
		/// once in the constructor and never reassigned.
		/// </summary>
		[Borrower]
		private readonly TXlsxChartChartRecord ChartChart;
		[Borrower]
		private readonly TXlsxChartSpace ChartSpace;
		internal XlsxChart(ExcelFile aWorkbook, TFlxChart aCurrentChart, TCellList aCellList):
			base(aWorkbook, aCurrentChart,  aCellList)
		{
			// ChartChart is read from ChartSpace, so ChartSpace must be set first.
			ChartSpace = CurrentChart.Chart.GetXlsxChart();
			ChartChart = ChartSpace.Chart;

			// Passing false defers the calculation until the embedded objects are loaded, so
			// references to chart cells and other objects are already correct by then.
			DoAfterConstruction(false);  // we don't calc this here, we do it when the embedded objects are loaded.
										 // that way the references to other objects like chart cells etc, are allready
										 // correct.		
		}

		/// <summary>
		/// Indicates if the chart is in a xlsx file.
		/// </summary>
		public override bool IsXlsxChart
		{
			get { return true; }
		}

		private TChartFrameOptions GetBackground()
		{
			// The chart space background is read through the same helper as the plot area frame.
			return GetChartFrameOptions(ChartSpace.SpPr, ChartSpace.RoundedCorners);
		}

		private TChartFrameOptions GetChartFrameOptions(TObjectProperties ChartSpaceSpPr, bool RoundedCorners)
		{
			// A missing SpPr still yields line and fill option objects, built from null, so
			// callers always get a frame object.
			ChartLineOptions LineOptions = new ChartLineOptions(ChartSpaceSpPr == null ? null : ChartSpaceSpPr.ShapeBorder);
			ChartFillOptions FillOptions = new ChartFillOptions(ChartSpaceSpPr == null ? null : ChartSpaceSpPr.ShapeFill);
			return new TChartFrameOptions(LineOptions, FillOptions, RoundedCorners);

		}

		/// <summary>
		/// Use to change the formatting of the chart or set it to automatic to follow workbook theme.
		/// </summary>
		public override ChartStyle Style
		{
			get { return new ChartStyle(ChartSpace.Style); }
			set
			{
				// Extended styles are stored with 100 added to the id, so an extended style with
				// Id 2 is written as 102.
				if (value.IsExtended)
					CurrentChart.Chart.GetXlsxChart().Style = value.Id + 100;
				else
					CurrentChart.Chart.GetXlsxChart().Style = value.Id;
			}
		}

		/// <summary>
		/// Returns the number of subcharts in this chart. Will always be 1 if there is no combined charts.
		/// </summary>
		public override int SubchartCount
		{
			get
			{
				// A chart without a plot area or subchart list reports zero subcharts instead of
				// throwing.
				if (ChartChart == null || ChartChart.PlotArea == null || ChartChart.PlotArea.Charts == null) return 0;
				return ChartChart.PlotArea.Charts.Count;
			}
		}
		/// <summary>
		/// Returns the number of series found in a certain subchart.
		/// </summary>
		/// <param name="subchartPos">Subchart number from 1 to <see cref="SubchartCount"/></param>
		/// <returns></returns>
		public override int SeriesInSubchart(int subchartPos)
		{
			// Missing plot data yields zero series before any range check runs, so no index is
			// rejected in that case.
			if (ChartChart == null || ChartChart.PlotArea == null || ChartChart.PlotArea.Charts == null) return 0;
			CheckRange(subchartPos, 1, ChartChart.PlotArea.Charts.Count, FlxParam.SubChartIndex);
			// subchartPos is 1-based, while the list is 0-based.
			return ChartChart.PlotArea.Charts[subchartPos - 1].SeriesCount();
		}

		/// <summary>
		/// Adds a new, empty subchart to the bottom of the chart.
		/// </summary>
		/// <param name="chartType">Chart type for this new subchart.</param>
		/// <param name="axisIndex">If zero, the new subchart will use the same axis than the last subchart in the chart.
		/// If axisIndex is any other value that will be the axis index used for the chart, and n a new axis will be created.
		/// Note that this index is independent from the index created by <see cref="SetChartAxis"/>.</param>
		public override void AddSubchart(FlexCel.Core.TChartType chartType, int axisIndex)
		{
			// axisIndex is validated before the null checks, so a bad index throws even on a chart
			// with no plot area.
			CheckRange(axisIndex, 0, MAXSUBCHARTS, FlxParam.AxisIndex);
			if (ChartChart == null || ChartChart.PlotArea == null || ChartChart.PlotArea.Charts == null) return;
			// Trailing subcharts with no series are removed, together with any axes only they use,
			// before the new subchart is appended. This keeps empty subcharts from piling up at
			// the end.
			while (ChartChart.PlotArea.Charts.Count > 0 && ChartChart.PlotArea.Charts[ChartChart.PlotArea.Charts.Count - 1].SeriesCount() == 0)
			{
				// The axis removal has to run before RemoveAt, while the chart index still points
				// at this subchart, so the "still used" check skips the right entry.
				RemoveRelatedAxis(ChartChart.PlotArea.Charts[ChartChart.PlotArea.Charts.Count - 1], ChartChart.PlotArea.Charts.Count - 1);
				ChartChart.PlotArea.Charts.RemoveAt(ChartChart.PlotArea.Charts.Count - 1);
			}

			ChartChart.PlotArea.AddEmptyChart(chartType, axisIndex);
		}
	}
}
