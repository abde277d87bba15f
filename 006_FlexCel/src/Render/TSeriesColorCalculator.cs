/*
 * Works out which color slot a chart point or series takes, and out of how many slots, so colors
 * can be spread evenly. The constructor scans every series once to fix the slot count and whether
 * points are colored from the first series. GetSeriesCountAndPos then reads that state for each
 * point and bundles the slot with the series-wide and per-point options into a TSeriesColorInfo.
 */
using System.Runtime.InteropServices;
using FlexCel.Core;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;
using C = FlexCel.Core.ExcelChart;
using System.Drawing.Drawing2D;
using FlexCel.Report;
using System.Drawing.Imaging;
namespace FlexCel.Render
{
	internal partial class TSeriesColorCalculator
	{
		public TSeriesColorCalculator(TChartOptions[] ChartOptions, ChartSeries[] aSeriesValues)
		{
			SeriesValues = aSeriesValues;
			GetMaxSeriesIndex(ChartOptions, SeriesValues, out MaxSeriesIndex, out UseFirstSeries);
		}

		private readonly ChartSeries[] SeriesValues;
		private readonly int MaxSeriesIndex;
		internal readonly bool UseFirstSeries;

		public TSeriesColorInfo GetSeriesCountAndPos(TChartOptions Options, int PosOfPointInSeries, ChartSeries CurrentSeries)
		{
			int Entry;
			int EntriesCount;
			ChartSeriesOptions FullSeriesOptions, PointOptions;
			
			// In first-series mode every point reads series 0. The slot is the point's position
			// out of that series' DataValues count, unless a non-null Options turns off
			// ChangeColorsOnEachSeries; then it is series 0's number out of MaxSeriesIndex. A null
			// Options takes the per-point branch.
			if (UseFirstSeries)
			{
				PointOptions = SeriesValues[0].Options[PosOfPointInSeries];
				Entry = (!(Options == null) && !Options.ChangeColorsOnEachSeries) ? SeriesValues[0].SeriesNumber : PosOfPointInSeries;
				EntriesCount = (!(Options == null) && !Options.ChangeColorsOnEachSeries) ? MaxSeriesIndex : SeriesValues[0].DataValues.Length;
				// Options index 0 is read as the series-wide options, and the point's own index as
				// its point options.
				FullSeriesOptions = SeriesValues[0].Options[0];
			}
			else
			{
				Entry = CurrentSeries.SeriesNumber;
				EntriesCount = MaxSeriesIndex;
				FullSeriesOptions = CurrentSeries.Options[0];
				PointOptions = CurrentSeries.Options[PosOfPointInSeries];
			}

			return new TSeriesColorInfo(Entry, EntriesCount, FullSeriesOptions, PointOptions);
		}

		private static void GetMaxSeriesIndex(TChartOptions[] ChartOptions, ChartSeries[] SeriesValues, out int SeriesCount, out bool UseFirstSeries)
		{
			// Starts at the number of series and rises to the largest SeriesNumber. Series
			// numbered 0, 1 and 5 give 5, while 0, 1 and 2 give 3.
			SeriesCount = SeriesValues.Length;
			UseFirstSeries = false;

			for (int i = 0; i < SeriesValues.Length; i++)
			{
				if (SeriesValues[i].SeriesNumber > SeriesCount) SeriesCount = SeriesValues[i].SeriesNumber;
				int ChartOptionsIndex = SeriesValues[i].ChartOptionsIndex;

				if (ChartUsesMultipleSeries(ChartOptions, ChartOptionsIndex, SeriesValues[i].Options, SeriesValues.Length))
				{
					UseFirstSeries = true;
				}

				//Special case, if some axis doesn't have any series.
				if (ChartOptionsIndex > 0)
				{
					// A series with ChartOptionsIndex above 0 clears the flag, even one that has
					// just set it in the step above.
					UseFirstSeries = false;
				}
			}
		}

		/// <summary>
		/// Returns false for line charts and for radar charts drawn as lines, and true for every
		/// other chart type.
		/// </summary>
		private static bool ChartCanUseOneSeries(TChartOptions ChartOptions)
		{
			if (ChartOptions.ChartType == TChartType.IsRadarChart)
			{
				// The cast holds only while a radar chart type always comes with
				// TRadarChartOptions.
				TRadarChartOptions rc = (TRadarChartOptions)ChartOptions;
				return rc.RadarStyle != TRadarChartStyle.Lines;
			}

			return ChartOptions.ChartType != TChartType.IsLineChart;
		}
	}

	internal struct TSeriesColorInfo
	{
		//Entry/EntriesCount gives the distribution, so the seriescount doesn't get skewed due the size of the chart.
		//For example in a normal pie chart with 2 series of 5 points, we'd get Entry = 0-4, EntriesCount = 5 and Entry = 0-4', EntriesCount = 5.
		//In a line chart (not area), each series will have Entry = 1, EntriesCount = 2.
		public readonly int Entry;
		public readonly int EntriesCount;
		public readonly ChartSeriesOptions FullSeriesOptions;
		public readonly ChartSeriesOptions PointOptions;

		public TSeriesColorInfo(int aEntry, int aEntriesCount, ChartSeriesOptions aFullSeriesOptions, ChartSeriesOptions aPointOptions)
		{
			Entry = aEntry;
			EntriesCount = aEntriesCount;
			FullSeriesOptions = aFullSeriesOptions;
			PointOptions = aPointOptions;
		}
	}

	internal struct TPointAndSeries
	{
		internal readonly int Series;
		internal readonly int Point;

		/// <summary>
		/// A plain pair of series and point indexes, stored without any range checks.
		/// </summary>
		public TPointAndSeries(int aSeries, int aPoint)
		{
			Series = aSeries;
			Point = aPoint;
		}
	}
}
