/*
 * Bundles one series' values, bubble values, computed points with exclusion flags, chart options
 * and both axes into a single value. TMarkerCache collects these in an append-only list that is
 * read back by position in the order they were added.
 */
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.Render
{
    /// <summary>
    /// Reading an entry from the cache yields a copy of the struct, but its Points and Excluded
    /// arrays are the same arrays as in the stored entry.
    /// </summary>
    internal struct TMarkerData
    {
        internal ChartSeries SeriesValues;
        internal ChartBubbleSeries BubbleValues;
        internal TPointF[] Points;
        internal bool[] Excluded;
        internal TChartOptions ChartOptions;
        internal TAxisInfo XAxis;
        internal TAxisInfo YAxis;

        internal TMarkerData(
            ChartSeries aSeriesValues,
            ChartBubbleSeries aBubbleValues,
            TPointF[] aPoints,
            bool[] aExcluded,
            TChartOptions aChartOptions,
            TAxisInfo aXAxis,
            TAxisInfo aYAxis)
        {
            SeriesValues = aSeriesValues;
            BubbleValues = aBubbleValues;
            Points = aPoints;
            Excluded = aExcluded;
            ChartOptions = aChartOptions;
            XAxis = aXAxis;
            YAxis = aYAxis;
        }
    }
    internal class TMarkerCache
    {
        readonly List<TMarkerData> FList;
        internal TMarkerCache()
        {
            FList = new List<TMarkerData>();
        }

        public void Add(TMarkerData Marker)
        {
            FList.Add(Marker);
        }

        /// <summary>
        /// Out-of-range indexes throw from the underlying List.
        /// </summary>
        public TMarkerData this[int index] 
        {
        	get 
            {
                return FList[index];
            }
        }

        public int Count
        {
            get{return FList.Count;}
        }
    }
    
}
