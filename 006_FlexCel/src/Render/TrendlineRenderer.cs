/*
 * Works out linear trendlines for a chart's series from the drawer, axes and plot rectangle handed
 * to the constructor. DrawTrendlines walks each subchart's series in order, skips series whose
 * data values are hidden, and passes any series that has a trendline to a dispatcher keyed on
 * trendline type. The linear case fits a least-squares line over the numeric points and can
 * compute R squared. It then takes a pen and the X axis geometry and derives the line's start and
 * end coordinates.
 */
using System;
using FlexCel.Core;


namespace FlexCel.Render
{
    /// <summary>
    /// Draws the trendlines of a chart in a CoreDrawChart based engine.
    /// </summary>
    internal class TrendlineRenderer
    {
        CoreDrawChart ChartDrawer;
        TChartCanvas ChartCanvas;

        ExcelChart Chart;
        ChartSeries[] SeriesValues;
        TChartOptions[] ChartOptions;
        TAxisInfo[] XAxis;
        TAxisInfo[] YAxis;
        TUIRectangle PlotCoords;
        TSeriesColorCalculator SeriesColorCalculator;

        #region Public Methods
        public TrendlineRenderer(CoreDrawChart aChartDrawer, TChartCanvas aChartCanvas, 
            ExcelChart aChart, TChartOptions[] aChartOptions, 
            TAxisInfo[] aXAxis, TAxisInfo[] aYAxis, 
            ChartSeries[] aSeriesValues, TUIRectangle aPlotCoords,
            TSeriesColorCalculator aSeriesColorCalculator)
        {
            ChartDrawer = aChartDrawer;
            ChartCanvas = aChartCanvas;
            Chart = aChart;
            ChartOptions = aChartOptions;
            XAxis = aXAxis;
            YAxis = aYAxis;
            SeriesValues = aSeriesValues;
            PlotCoords = aPlotCoords;
            SeriesColorCalculator = aSeriesColorCalculator;
        }

        public void DrawTrendlines()
        {
            // ns counts series across all subcharts from 0; GetSeries takes it 1-based while
            // SeriesValues is 0-based. With 2 series in subchart 1 and 1 in subchart 2, ns runs 0,
            // 1, 2, and the last step pairs GetTrendline(2, 1) with SeriesValues[2].
            int ns = -1;
            for (int i = 1; i <= Chart.SubchartCount; i++)
            {
                for (int j = 1; j <= Chart.SeriesInSubchart(i); j++)
                {
                    ns++;
                    ChartSeries s = Chart.GetSeries(ns + 1, false, false, false); //we don't care if we are the first or last one for this.
                    if (s.DataValuesHidden) continue;

                    TChartTrendline cl = Chart.GetTrendline(i, j);

                    if (cl == null) continue;

                    DrawOneTrendline(cl, SeriesValues[ns]);
                }
            }
        }

        #endregion

        #region Drawing Helper
        private void DrawOneTrendline(TChartTrendline trendline, ChartSeries series)
        {
            switch(trendline.TrendlineType)
            {
                case TChartTrendlineType.Exponential:
                    break;
                case TChartTrendlineType.Linear:
                    DrawLinearTrendline(trendline, series);
                    break;

                case TChartTrendlineType.Logarithmic:
                    break;
                case TChartTrendlineType.MovingAverage:
                    break;
                case TChartTrendlineType.Polynomial:
                    break;
                case TChartTrendlineType.Power:
                    break;
            }
            
        }

		private void DrawLinearTrendline(TChartTrendline trendline, ChartSeries series)
		{
			TChartOptions Options = ChartOptions[series.ChartOptionsIndex];
			TChartType ChartType = Options.ChartType;
			// Only XYScatter and XYLine charts use numeric categories as X; any other type, or a
			// series without categories, uses the point number 1, 2, 3 and so on as X.
			bool UsesCategoriesAsValues = ChartType == TChartType.XYScatter || ChartType == TChartType.XYLine;
			
			bool UseDataValuesAsCategories = series.CategoriesValues == null || !UsesCategoriesAsValues;
			int Count = UseDataValuesAsCategories? series.DataValues.Length: series.CategoriesValues.Length;;
			if (series.DataValues.Length < Count) Count = series.DataValues.Length;

			if (Count <= 0) return;
			double SumX = 0;
			double SumY = 0;
			double SumXY = 0;
			double SumX2 = 0;
			int ValidCount = 0;

			// A fixed intercept is subtracted from each y before summing, so the sums describe the
			// shifted data.
			double Intercept = trendline.Intercept.HasValue ? trendline.Intercept.Value : 0;
			for (int i = 0; i < Count; i++)
			{
				double x = i + 1;
				if (!UseDataValuesAsCategories)
				{
					object o = series.CategoriesValues[i];
					if (o is double)
						x = (double)o;
					else
						continue;
				}

				double y;
				object oy = series.DataValues[i];
				// Non-numeric X or Y points are skipped, and only the numeric ones are counted
				// in the averages below.
				if (oy is double) y = (double)oy - Intercept;
				else continue;

				SumX += x;
				SumY += y;
				SumXY += x*y;
				SumX2 += x*x;
				ValidCount++;
			}

			double m = 0;
			double n = 0;
			
			double slope = 0;
			double startintercept = 0;
			
			// With a fixed intercept, the slope of the shifted data through the origin is Σxy/Σx²;
			// for the points (1,2), (2,4), (3,6) that is 28/14 = 2.
			if (trendline.Intercept.HasValue)
			{			
				if (SumX2 == 0) return;
				startintercept = trendline.Intercept.Value;
				slope = SumXY/SumX2;

				if (trendline.Intercept.Value == 0)
				{
					m = slope;
					n = startintercept;
				}
			}
			
			// Ordinary least squares: m = (N·Σxy − Σx·Σy)/(N·Σx² − (Σx)²) and n = (Σy − m·Σx)/N.
			// For (1,2), (2,4), (3,6): D = 84 − 72 = 12 and B = 42 − 36 = 6, so m = 2 and n = 0. B
			// is 0 when no point is valid or all X are equal, and the method then returns.
			if (!trendline.Intercept.HasValue || trendline.Intercept.Value != 0)
			{
				double D = ValidCount*SumXY  - SumX*SumY;
				double B = ValidCount*SumX2 - SumX*SumX;
				if (B == 0) return;

				m = D/B;
				n = Intercept + (SumY - m*SumX)/ValidCount;

				// Without a fixed intercept, the endpoints use this fit directly; with one, slope
				// and startintercept come from the block above.
				if (!trendline.Intercept.HasValue)
				{
					m = D/B;
					n = (SumY - m*SumX)/ValidCount;

					slope = m;
					startintercept = n;
				}
			}

			double rSquared = 0;
			if (trendline.DisplayRSquared)
			{
				double SEres = 0;
				double SEtot = 0;
				// SumY holds shifted values, so adding Intercept back gives the mean of the raw y;
				// a fixed intercept of 0 uses 0 as the mean instead.
				double AvgY = !trendline.Intercept.HasValue || Intercept != 0? SumY/ValidCount + Intercept: 0;
				for (int i = 0; i < Count; i++)
				{
					double x = i + 1;
					if (!UseDataValuesAsCategories)
					{
						object o = series.CategoriesValues[i];
						if (o is double)
							x = (double)o;
						else
							continue;
					}

					object oy = series.DataValues[i];
					double y;
					if (oy is double) y = (double)oy;
					else continue;

					SEres += (Math.Pow(m*x + n - AvgY, 2));
					SEtot += (Math.Pow(y - AvgY, 2));
				}

				// Divides the spread of fitted values about the mean by the spread of the data
				// about it; the result stays 0 when every y equals that mean.
				if (SEtot > 0) rSquared = SEres / SEtot;

			}
     
			using (TUIPen DrawingPen = GetTrendlinePen(Options, series, trendline))
			{
					double x0, dx, dx2; 
					int XMajUnit;
					DrawChart.GetXAndDx(PlotCoords, XAxis[Options.AxisNumber], XAxis[Options.AxisNumber].MajorScale, false, 
						XAxis[Options.AxisNumber].StartOffset, out x0, out XMajUnit, out dx, out dx2);
					// Returns when the axis step is not a finite non-zero number, or has the
					// opposite sign to the major unit.
					if (double.IsNaN(dx) || double.IsInfinity(dx) || dx == 0 || Math.Sign(dx) != Math.Sign(XMajUnit)) return;

					double StartX = 0;
					double EndX = 0;
					
					// Point-number X spans 0 to Count, while numeric categories span their
					// smallest to largest value; isFirst keeps the initial 0 out of that
					// comparison.
					if (UseDataValuesAsCategories)
					{
						StartX = 0;
						EndX = Count;
					}
					else
					{
						bool isFirst = true;
						for (int i = 0; i < Count; i++)
						{
							double x = i + 1;

							object o = series.CategoriesValues[i];							
							if (o is double)
							{
								double yx = (double)o;
								if (yx < StartX || isFirst)
								{
									StartX = yx;
								}
								if (yx > EndX || isFirst)
								{
									EndX = yx;
								}
								isFirst = false;
							}
							else
								continue;							
						}
					}

					double StartY = slope*StartX + startintercept;
					double EndY = slope*EndX + startintercept;

					double YMajUnit = dx2;
					double y0 = x0;
				}
		}

        /// <summary>
        /// A trendline with its own line options gets a custom pen; otherwise it takes the series
        /// pen worked out for point 0 of the series.
        /// </summary>
        private TUIPen GetTrendlinePen(TChartOptions Options, ChartSeries chartSeries, TChartTrendline trendline)
        {
            if (trendline.LineOptions != null)
            {
                return ChartDrawer.GetCustomPen(trendline.LineOptions, TChartElementType.SeriesOptions, true);
            }

            TSeriesColorInfo ci = SeriesColorCalculator.GetSeriesCountAndPos(Options, 0, chartSeries);
            return ChartDrawer.GetSeriesPen(Options, Options.SeriesOptions,
                ci.FullSeriesOptions, ci.PointOptions, ci.Entry,
                true,  ci.EntriesCount);
        }
        #endregion
    }
}
