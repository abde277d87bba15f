using System;
using FlexCel.Core;
using FlexCel.Xlsx;
using FlexCel.Render;
using FlexCel.Pdf;

namespace FlexCel.XlsAdapter
{
	public partial class XlsxChart : XlsBaseChart
	{
		/// <summary>
		/// 3D options are not returned for this chart.
		/// </summary>
		public override TChart3DOptions Chart3DOptions
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Use to get the floor of the chart.
		/// Returns null if no floor is specified.
		/// Will return null for Excel 2003 or older files.
		/// </summary>
		public override ChartWallOptions Floor
		{
			get
			{
				return GetWall(ChartChart.Floor);
			}
		}

		/// <summary>
		/// Use to get the left side wall of the chart.
		/// Returns null if no left wall is specified.
		/// Will return null for Excel 2003 or older files.
		/// </summary>
		public override ChartWallOptions SideWall
		{
			get
			{
				return GetWall(ChartChart.SideWall);
			}
		}

		/// <summary>
		/// Use to get the back wall of the chart.
		/// Returns null if no back wall is specified.
		/// Will return null for Excel 2003 or older files.
		/// </summary>
		public override ChartWallOptions BackWall
		{
			get
			{
				return GetWall(ChartChart.BackWall);
			}
		}

		private ChartWallOptions GetWall(TXlsxChartSurface wall)
		{
			// A wall with no shape properties is reported as absent.
			if (wall == null || wall.SpPr == null) return null;
			
			return new ChartWallOptions(new ChartFillOptions(wall.SpPr.ShapeFill), new ChartLineOptions(wall.SpPr.ShapeBorder));
		}



		/// <summary>
		/// Adds a series to the chart.
		/// </summary>
		/// <param name="value">All the information about the series.</param>
		/// <returns>The index of the new series just added.</returns>
		public override int AddSeries(ChartSeries value)
		{
			if (ChartChart.PlotArea.Charts.Count == 0)
			{
				XlsMessages.ThrowException(XlsErr.ErrChartNoSubchart); //This chart can't hold series.
			}

			// New series always go into the last subchart.
			ChartChart.PlotArea.Charts[ChartChart.PlotArea.Charts.Count - 1].AddSeries();

			// SeriesCount already includes the series just added, so idx is its 1-based index.
			int idx = SeriesCount;
			// Subchart 0 means idx is a global series index.
			SetSeries(0, idx, value, true);

			return idx;
		}

		/// <summary>
		/// Deletes a series from the chart.
		/// </summary>
		/// <param name="index">Series to delete. Trying to delete a non existing series will raise an exception.</param>
		public override void DeleteSeries(int index)
		{
			// index is 1-based across all subcharts; it is converted to 0-based below.
			CheckRange(index, 1, SeriesCount, FlxParam.Series); //Series Index out of range.
			int SubChartIndex = index - 1;
			int ser = 0;
			for (int i = 0; i < ChartChart.PlotArea.Charts.Count; i++)
			{
				int SerCount = ChartChart.PlotArea.Charts[i].SeriesCount();
				// This finds the subchart that holds the global position; SubChartIndex - ser is
				// the position inside it.
				if (ser + SerCount > SubChartIndex)
				{
					ChartChart.PlotArea.Charts[i].DeleteSeries(SubChartIndex - ser);
                    // A subchart left empty is removed together with its unshared axes, unless it
                    // is the only one. The last subchart is kept so new series still have
                    // somewhere to go.
                    if (ChartChart.PlotArea.Charts[i].SeriesCount() == 0 && ChartChart.PlotArea.Charts.Count > 1)
                    {
                        RemoveRelatedAxis(ChartChart.PlotArea.Charts[i], i);
                        ChartChart.PlotArea.Charts.RemoveAt(i);
                    }
					return;
				}
				ser += SerCount;
			}
		}

	    private void RemoveRelatedAxis(TXlsxChartDefinition chart, int ChartIndex)
	    {
            TXlsxChartDefinitionWithAxis cScatter = chart as TXlsxChartDefinitionWithAxis;
	        // Charts without axes, such as pies, have nothing to clean up.
	        if (cScatter == null || cScatter.AxId == null) return;

	        if (AxisStillUsed(cScatter.AxId, ChartIndex)) return;


	        // The loop runs backwards so RemoveAt does not shift indexes that are still to be
	        // checked.
	        for (int i = ChartChart.PlotArea.Axis.Count - 1; i >= 0; i--)
	        {
                if (NeedsToRemoveAxis(cScatter.AxId, i))
	            {
	                ChartChart.PlotArea.Axis.RemoveAt(i); //We need to remove the axis if no charts use them.
	            }
	        }
	    }

	    private bool AxisStillUsed(long[] axId, int chartIndex)
	    {
            for (int i = 0; i < ChartChart.PlotArea.Charts.Count; i++)
            {
                // The chart being removed is skipped, so its own ids do not count as "still used".
                if (i == chartIndex) continue;
                TXlsxChartDefinitionWithAxis cScatter = ChartChart.PlotArea.Charts[i] as TXlsxChartDefinitionWithAxis;
                if (cScatter == null || cScatter.AxId == null) continue;
                for (int j = 0; j < cScatter.AxId.Length; j++)
                {
                    for (int k = 0; k < axId.Length; k++)
                    {
                        if (cScatter.AxId[j] == axId[k])
                        {
                            return true;
                        }
                    }
                }
	        }

            return false;
	    }

	    private bool NeedsToRemoveAxis(long[] AxId, int AxisPos)
	    {
	        for (int j = 0; j < AxId.Length; j++)
            {
                if (ChartChart.PlotArea.Axis[AxisPos].AxId == AxId[j])
                {
                    return true;
                }
            }
            return false;
	    }

		/// <summary>
		/// Gets a series from the chart.
		/// </summary>
		/// <param name="index">Series to get.</param>
		/// <param name="getDefinitions">If true will return the series definitions.</param>
		/// <param name="getValues">If true will return the series values. This parameter must be true if you intend to modify the series values.</param>
		/// <param name="getOptions">If true will return the series options.</param>
		public override ChartSeries GetSeries(int index, bool getDefinitions, bool getValues, bool getOptions)
		{
			CheckConnected();
			CheckRange(index, 1, SeriesCount, FlxParam.Series);
            // A sheet index below 1 means the chart sheet could not be resolved; a placeholder
            // series with #REF! and #N/A values is returned instead of throwing.
            int SheetIndexBase1 = Workbook.GetSheetIndexFromID(CurrentSheet);
            if (SheetIndexBase1 < 1)
            {
                string Name = String.Empty;
                string Values = String.Empty;
                string Cats = String.Empty;
                return new ChartSeries(Name, Values, Cats, TFlxFormulaErrorValue.ErrRef, new Object[] { TFlxFormulaErrorValue.ErrNA }, new Object[] { TFlxFormulaErrorValue.ErrNA }, null, null, 25, 55, 100);
            }
			int idx;
			// idx receives a value from the plot area lookup that is passed along to
			// GetValuesAndDefinition.
			TXlsxChartSerBase SerBase = ChartChart.PlotArea.Series(index - 1, out idx);
			
			// The smaller of the two scaling factors is used so fonts scale uniformly.
			ChartSeries Result = SerBase.GetValuesAndDefinition(Workbook, CellList, SheetIndexBase1, getDefinitions, getValues, getOptions, Math.Min(FVerticalFontScaling, FHorizontalFontScaling), Workbook.WState, ShowDataInHiddenRowsAndCols, idx);
			return Result;
		}


		/// <summary>
		/// Gets a series in a subchart of the current chart.
		/// </summary>
		/// <param name="subchart">Subchart where the series is.</param>
		/// <param name="indexInSubchart">Series to get inside the chart.</param>
		/// <param name="getDefinitions">If true will return the series definitions.</param>
		/// <param name="getValues">If true will return the series values. This parameter must be true if you intend to modify the series values.</param>
		/// <param name="getOptions">If true will return the series options.</param>
		public override ChartSeries GetSeriesInSubchart(int subchart, int indexInSubchart, bool getDefinitions, bool getValues, bool getOptions)
		{
			CheckConnected();
			CheckRange(subchart, 1, SubchartCount, FlxParam.Subchart);	
			// The series index is checked against the count of the requested subchart, not the
			// whole chart.
			CheckRange(indexInSubchart, 1, SeriesInSubchart(subchart), FlxParam.Subchart);
            int SheetIndexBase1 = Workbook.GetSheetIndexFromID(CurrentSheet);
		    if (SheetIndexBase1 < 1)
		    {
		        string Name = String.Empty;
		        string Values = String.Empty;
		        string Cats = String.Empty;
                return new ChartSeries(Name, Values, Cats, TFlxFormulaErrorValue.ErrRef, new Object[] { TFlxFormulaErrorValue.ErrNA }, new Object[] { TFlxFormulaErrorValue.ErrNA }, null, null, 25, 55, 100);
		    }
			TXlsxChartSerBase SerBase = ChartChart.PlotArea.Charts[subchart - 1].Series(indexInSubchart - 1);
			// The 0-based subchart number is passed in the same slot where GetSeries passes idx.
			ChartSeries Result = SerBase.GetValuesAndDefinition(Workbook, CellList, SheetIndexBase1, getDefinitions, getValues, getOptions, Math.Min(FVerticalFontScaling, FHorizontalFontScaling), Workbook.WState, ShowDataInHiddenRowsAndCols, subchart - 1);
			return Result;
		}

		private void SetSeries(int subchart, int index, ChartSeries value, bool SetOrder)
		{
			CheckConnected();
			// index must already be valid, so AddSeries has to add the series before calling this.
			CheckRange(index, 1, SeriesCount, FlxParam.Series);
            int SheetIndexBase1 = Workbook.GetSheetIndexFromID(CurrentSheet);
            if (SheetIndexBase1 < 1)
            {
                return;
            }
			TXlsxChartSerBase SerBase;

			// A subchart below 1 means index counts across all subcharts.
			if (subchart < 1)
			{
				int idx;
				SerBase = ChartChart.PlotArea.Series(index - 1, out idx);
			}
			else
			{
				SerBase = ChartChart.PlotArea.Charts[subchart - 1].Series(index - 1);
			}
			// The new order id is larger than every other series' Idx and Order, so it never
			// collides.
			int ser_Idx = SetOrder ? SeriesMaxOrderId(index - 1) : 0;
			SerBase.SetValue(Workbook, SheetIndexBase1, value, ser_Idx);
		}


		/// <summary>
		/// Sets the series values and definitions in chart.
		/// </summary>
		/// <param name="index">Index of the series to modify. The series is read-write after calling <see cref="GetSeries"/> and set inmediatly afterwards.
		/// If some properties of the series are not set, FlexCel will try to guess them.
		/// If some of the external files generated by the series (like data sources, or string tables) are not found,
		/// the series will be turned into a constant series.</param>
		/// <param name="value">All the information about the series.</param>
		public override void SetSeries(int index, ChartSeries value)
		{
			SetSeries(-1, index, value, true);
		}

		/// <summary>
		/// Sets the series values and definitions in a chart.
		/// </summary>
		/// <param name="subchart">Subchart where the series is found.</param>
		/// <param name="indexInSubchart">Index, inside the subchart, of the series to modify. The series is read-write after calling <see cref="GetSeriesInSubchart"/> and set inmediatly afterwards.
		/// If some properties of the series are not set, FlexCel will try to guess them.
		/// If some of the external files generated by the series (like data sources, or string tables) are not found,
		/// the series will be turned into a constant series.</param>
		/// <param name="value">All the information about the series.</param>
		public override void SetSeriesInSubchart(int subchart, int indexInSubchart, ChartSeries value)
		{
			SetSeries(subchart, indexInSubchart, value,  true);
		}


		/// <summary>
		/// Returns the total amount of series in all the chart. This is useful if there are combined charts,
		/// and in genral any time you want to loop through all the charts.
		/// </summary>
		public override int SeriesCount
		{
			get
			{ 
				int ser = 0;
				for (int i = 0; i < ChartChart.PlotArea.Charts.Count; i++)
				{
					ser += ChartChart.PlotArea.Charts[i].SeriesCount();
				}
				return ser;
			}
		}

		/// <summary>
		/// Returns the maximum series order id.
		/// </summary>
		/// <param name="idx0">Index of item that should be ignored.</param>
		/// <returns></returns>
		private int SeriesMaxOrderId(int idx0)
		{
			int MaxIdx = 0;
			int idx = 0;
			int j = 0;
			for (int i = 0; i < ChartChart.PlotArea.Charts.Count; i++)
			{
				for (int k = 0; k < ChartChart.PlotArea.Charts[i].SeriesCount(); k++)
				{
					j++;
					// The series being set is skipped, so its current ids do not raise the
					// maximum.
					if (j - 1 == idx0) continue;
					if (ChartChart.PlotArea.Charts[i].Series(k).Idx > MaxIdx)
						MaxIdx = (int)ChartChart.PlotArea.Charts[i].Series(k).Idx;
					if (ChartChart.PlotArea.Charts[i].Series(k).Order > MaxIdx)
						MaxIdx = (int)ChartChart.PlotArea.Charts[i].Series(k).Order;
				}

				idx += ChartChart.PlotArea.Charts[i].SeriesCount();
			}
			// The result is at least the total series count. For 3 series with ids 0, 1 and 5, the
			// result is 6.
			if (idx > MaxIdx) MaxIdx = idx;

			return MaxIdx + 1;
		}

		/// <summary>
		/// Gets the bubble size for a bubble series. If the types don't match, it will return a new empty
		/// TChartBubbleSeries. You can normally use this method after checking the series type is a bubble (<see cref="ChartSeriesType.Bubble"/>) or a bubble series in a combined chart (<see cref="ChartSeriesType.CombinedBubble"/>).
		/// </summary>
		/// <param name="index">Index of the series to get.</param>
		/// <param name="getDefinitions">If true will return the series definitions.</param>
		/// <param name="getValues">If true will return the series values. This parameter must be true if you intend to modify the series values.</param>
		/// <returns></returns>
		public override ChartBubbleSeries GetBubbleSeries(int index, bool getDefinitions, bool getValues)
		{
			CheckConnected();
			CheckRange(index, 1, SeriesCount, FlxParam.Series);
            int SheetIndexBase1 = Workbook.GetSheetIndexFromID(CurrentSheet);
            if (SheetIndexBase1 < 1)
            {
                return new ChartBubbleSeries();
            }
			int idx;
			TXlsxChartSerBase SerBase = ChartChart.PlotArea.Series(index - 1, out idx);
			
			return SerBase.GetBubblesValuesAndDefinition(Workbook, CellList, SheetIndexBase1, getDefinitions, getValues, Workbook.WState, ShowDataInHiddenRowsAndCols);
		}

		/// <summary>
		/// Sets a bubble series. If the types don't match (for example trying to set a bubble in a pie chart, or a pie series with a bubble type) it will throw an exception.
		/// You can normally use this method after checking the series type is a bubble (<see cref="ChartSeriesType.Bubble"/>) or a bubble series in a combined chart (<see cref="ChartSeriesType.CombinedBubble"/>).
		/// </summary>
		/// <param name="index">Index of the series to set.</param>
		/// <param name="bubbleSeries">The bubbleSeries to set.</param>
		public override void SetBubbleSeries(int index, ChartBubbleSeries bubbleSeries)
		{
			CheckConnected();
			CheckRange(index, 1, SeriesCount, FlxParam.Series);
            int SheetIndexBase1 = Workbook.GetSheetIndexFromID(CurrentSheet);
            if (SheetIndexBase1 < 1)
            {
                return;
            }
			int idx;
			// The cast yields null for non-bubble series, which triggers the error below.
			TXlsxChartBubbleSer BBSer = ChartChart.PlotArea.Series(index - 1, out idx) as TXlsxChartBubbleSer;
			if (BBSer == null)
			{
				XlsMessages.ThrowException(XlsErr.ErrChartNotABubbleSeries, index);
			}
			
			BBSer.SetBubbleValues(Workbook, SheetIndexBase1, bubbleSeries);
		}

	}
}
