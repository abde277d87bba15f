/*
 * Holds one radar chart series. It has axis data but no error bars or trendline, and adds only an
 * optional marker. The marker is exposed as marker options in the default series options and
 * written back through SetMarkerOptions. Smoothing is fixed off, and misc options stay null.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    internal class TXlsxChartRadarSer : TXlsxChartSerBaseWithAxis
    {
        internal TXlsxChartMarker Marker;

        #region Constructors and Destructors
        public TXlsxChartRadarSer()
        {
        }
        #endregion

        #region Copy
        public override void CopyTo(TXlsxChartSerBase other)
        {
            base.CopyTo(other);
            TXlsxChartRadarSer o = (TXlsxChartRadarSer)other;
            // The marker is cloned so the two series do not share it; with no marker, the target
            // keeps its own.
            if (Marker != null) o.Marker = Marker.Clone();
        }

        public TXlsxChartRadarSer Clone()
        {
            TXlsxChartRadarSer result = new TXlsxChartRadarSer();
            CopyTo(result);
            return result;
        }

        public override TXlsxChartSerBase CreateInstance()
        {
            return new TXlsxChartRadarSer();
        }
        #endregion

        protected override ChartSeriesOptions GetDefaultSeriesOptions()
        {
            return ChartSeriesOptions.CreateNoClone(-1, GetFillOptions(SpPr, true), GetLineOptions(SpPr), null, GetMarkerOptions(Marker), null, false);
        }

        protected override void SetDefaultSeriesOptions(ChartSeriesOptions options)
        {
            base.SetDefaultSeriesOptions(options);
            SetMarkerOptions(options, ref Marker);
        }

        protected override bool GetSeriesSmooth()
        {
            return false;
        }
        protected override void SetSeriesSmooth(bool value)
        {
        }
    }
}
