/*
 * Holds one line chart series, adding a smoothing flag and an optional marker to the inherited
 * axis, error bar and trendline data. GetDefaultSeriesOptions exposes both through the marker and
 * misc options, and SetDefaultSeriesOptions takes them back. GetSeriesSmooth and SetSeriesSmooth
 * read and write the same Smooth field.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    internal class TXlsxChartLineSer : TXlsxChartSerBaseWithAxisAndErrBars
    {
        internal bool Smooth;
        internal TXlsxChartMarker Marker;

        #region Constructors and Destructors
        public TXlsxChartLineSer()
        {
        }
        #endregion

        #region Copy
        public override void CopyTo(TXlsxChartSerBase other)
        {
            base.CopyTo(other);
            TXlsxChartLineSer o = (TXlsxChartLineSer)other;
            // The marker is cloned so the copy does not share it; a null marker leaves the
            // target's marker unchanged.
            if (Marker != null) o.Marker = Marker.Clone();
            o.Smooth = Smooth;
        }

        public TXlsxChartLineSer Clone()
        {
            TXlsxChartLineSer result = new TXlsxChartLineSer();
            CopyTo(result);
            return result;
        }

        public override TXlsxChartSerBase CreateInstance()
        {
            return new TXlsxChartLineSer();
        }
        #endregion

        protected override ChartSeriesOptions GetDefaultSeriesOptions()
        {
            return ChartSeriesOptions.CreateNoClone(-1, GetFillOptions(SpPr, true), GetLineOptions(SpPr), null, GetMarkerOptions(Marker), new ChartSeriesMiscOptions(Smooth, false, false), false);
        }

        protected override void SetDefaultSeriesOptions(ChartSeriesOptions options)
        {
            base.SetDefaultSeriesOptions(options);
            // Marker is passed by reference so SetMarkerOptions can replace the field itself, not
            // only change the object it points to.
            SetMarkerOptions(options, ref Marker);
            if (options.MiscOptions != null)
            {
                // Without misc options, Smooth keeps its current value.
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
