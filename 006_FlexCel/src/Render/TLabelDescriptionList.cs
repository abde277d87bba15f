/*
 * Indexes chart labels by a series and chart-options pair, and each entry holds that series'
 * labels keyed by data point index. The constructor seeds each chart group's default label under
 * series 0, and chart title labels under chart-options 0. When GetLabel finds no exact key, it
 * falls back to a template stored under TDataLabel.SeriesAny, clones it for the requested series
 * and caches the copy, so later calls hit the exact key.
 */
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.Render
{
    /// <summary>
    /// All the labels on a chart.
    /// </summary>
    internal class TLabelDescriptionList: Dictionary<TLabelPos, TOneSeriesLabelDescription>
    {
        internal TLabelDescriptionList(TDataLabel[] aSeriesLabels, TChartOptions[] ChartOptions)
        {
            for (int ai = 0; ai < ChartOptions.Length; ai++)
            {
                // The default label's own indexes are reset to 0 here, so the shared TDataLabel
                // object is changed in place.
                if (ChartOptions[ai].DefaultLabel != null)
                {
                    ChartOptions[ai].DefaultLabel.DataPointIndex = 0;
                    ChartOptions[ai].DefaultLabel.SeriesIndex = 0;
                    AddLabel(0, new TLabelDescription(TUIRectangle.Empty, ChartOptions[ai].DefaultLabel, 0, false, null), ai);
                }
            }

            foreach (TDataLabel Lbl in aSeriesLabels)
            {
                if (Lbl.LinkedTo == TLinkedElement.ChartTitle) //Chart Title, always index 0.
                {
                    AddLabel(Lbl.SeriesIndex, new TLabelDescription(TUIRectangle.Empty, Lbl, 0, false, null), 0);
                }
            }
        }

        /// <summary>
        /// Reuses the series' entry, which GetLabel may have just cloned from the SeriesAny
        /// template; Dictionary.Add throws if the same point index is added twice to one entry.
        /// </summary>
        private void AddLabel(int SeriesIndex, TLabelDescription Lbl, int ChartOptions)
        {
            TOneSeriesLabelDescription l = GetLabel(SeriesIndex, ChartOptions);

            if (l == null) 
            {
                l = new TOneSeriesLabelDescription();
                Add(new TLabelPos(SeriesIndex, ChartOptions), l);
            }

            l.AddDescription(Lbl.FLabel.DataPointIndex, Lbl);
        }

        internal TOneSeriesLabelDescription GetLabel(int SeriesNumber, int ib)
        {
            TOneSeriesLabelDescription l;
            if (TryGetValue(new TLabelPos(SeriesNumber, ib), out l))
            {
                return l;
            }

            // Each cloned description carries its own label copy, with SeriesIndex rewritten to
            // the requested series.
            if (TryGetValue(new TLabelPos(TDataLabel.SeriesAny, ib), out l) && l != null)
            {
                TOneSeriesLabelDescription sl = new TOneSeriesLabelDescription();
                
                foreach (int index in l.Keys)
                {
                    TLabelDescription ld = l[index].Clone();
                    if (ld.FLabel != null) ld.FLabel.SeriesIndex = SeriesNumber;
                    sl.AddDescription(index, ld);
                }

                l = sl;
                Add(new TLabelPos(SeriesNumber, ib), l);
                return l;
            }

            return null;
        }
    }

    internal class TOneSeriesLabelDescription: Dictionary<int, TLabelDescription>
    {
        internal int Max;
        public TOneSeriesLabelDescription()
        {
        }
        
        /// <summary>
        /// Hides the base indexer so a missing point yields null instead of throwing.
        /// </summary>
        internal new TLabelDescription this[int PointNumber]
        {
        	get
        	{
                TLabelDescription d;
                if (!TryGetValue(PointNumber, out d)) return null;
                return d;
        	}
        }

        /// <summary>
        /// Max tracks the largest point index added; it starts at 0, so negative indexes never
        /// lower it.
        /// </summary>
        internal void AddDescription(int Point, TLabelDescription d)
        {
            if (Point > Max) Max = Point;
            Add(Point, d);
        }
    }
}
