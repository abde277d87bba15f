/*
 * Holds the data for one series of an area chart and turns its shape properties into public series
 * options. Beyond the inherited axis, error bar and trendline data, it adds only picture options,
 * which copying clones. Smoothing is fixed off: the getter returns false and the setter ignores
 * its value.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    internal class TXlsxChartAreaSer : TXlsxChartSerBaseWithAxisAndErrBars
    {
        internal TXlsxChartPictureOptions PictureOptions;

        #region Constructors and Destructors
        public TXlsxChartAreaSer()
        {
        }
        #endregion

        #region Copy
        public override void CopyTo(TXlsxChartSerBase other)
        {
            base.CopyTo(other);
            TXlsxChartAreaSer o = (TXlsxChartAreaSer)other;
            // The picture options are cloned so the two series do not share them; when the source
            // has none, the target keeps whatever it already held.
            if (PictureOptions != null) o.PictureOptions = PictureOptions.Clone();
        }

        public TXlsxChartAreaSer Clone()
        {
            TXlsxChartAreaSer result = new TXlsxChartAreaSer();
            CopyTo(result);
            return result;
        }

        public override TXlsxChartSerBase CreateInstance()
        {
            return new TXlsxChartAreaSer();
        }
        #endregion

        protected override ChartSeriesOptions GetDefaultSeriesOptions()
        {
            // Passes true where the bar and bubble series pass their InvertIfNegative flag; pie,
            // marker and misc options stay null.
            return ChartSeriesOptions.CreateNoClone(-1, GetFillOptions(SpPr, true), GetLineOptions(SpPr), null, null, null, false);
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
