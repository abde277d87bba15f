/*
 * Holds one scatter chart series with the same extra state as a line series: a smoothing flag and
 * an optional marker on top of the inherited axis, error bar and trendline data. The default
 * series options carry both, SetDefaultSeriesOptions restores them, and the smoothing getter and
 * setter work on the same Smooth field.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    internal class TXlsxChartScatterSer: TXlsxChartSerBaseWithAxisAndErrBars
    {
        internal bool Smooth;
        internal TXlsxChartMarker Marker;

        #region Constructors and Destructors
        public TXlsxChartScatterSer()
        {
        }
        #endregion

        #region Copy
        public override void CopyTo(TXlsxChartSerBase other)
        {
            base.CopyTo(other);
            TXlsxChartScatterSer o = (TXlsxChartScatterSer)other;
            if (Marker != null) o.Marker = Marker.Clone();
            // Smooth is a value and is copied directly, while the marker is cloned.
            o.Smooth = Smooth;
        }

        public TXlsxChartScatterSer Clone()
        {
            TXlsxChartScatterSer result = new TXlsxChartScatterSer();
            CopyTo(result);
            return result;
        }

        public override TXlsxChartSerBase CreateInstance()
        {
            return new TXlsxChartScatterSer();
        }
        #endregion

        protected override ChartSeriesOptions GetDefaultSeriesOptions()
        {
            return ChartSeriesOptions.CreateNoClone(-1, GetFillOptions(SpPr, true), GetLineOptions(SpPr), null, GetMarkerOptions(Marker), new ChartSeriesMiscOptions(Smooth, false, false), false);
        }

        protected override void SetDefaultSeriesOptions(ChartSeriesOptions options)
        {
            base.SetDefaultSeriesOptions(options);
            SetMarkerOptions(options, ref Marker);
            // The marker has already been updated above; without misc options, only Smooth keeps
            // its current value.
            if (options.MiscOptions != null)
            {
                Smooth = options.MiscOptions.SmoothedLines;
            }
        }

        protected override bool GetSeriesSmooth()
        {
            return Smooth;
        }
        protected override void SetSeriesSmooth(bool value)
        {
            Smooth = value;
        }

    }
}
