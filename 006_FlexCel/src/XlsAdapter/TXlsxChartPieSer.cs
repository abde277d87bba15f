/*
 * Holds one pie chart series, which has axis data but no error bars or trendline, and adds a slice
 * explosion distance. The distance goes out through GetPieOptions in the default series options
 * and comes back from PieOptions.SliceDistance. Smoothing is fixed off.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    internal class TXlsxChartPieSer : TXlsxChartSerBaseWithAxis
    {
        internal long Explosion;
        #region Constructors and Destructors
        public TXlsxChartPieSer()
        {
        }
        #endregion

        #region Copy
        public override void CopyTo(TXlsxChartSerBase other)
        {
            base.CopyTo(other);
            TXlsxChartPieSer o = (TXlsxChartPieSer)other;
            o.Explosion = Explosion;
        }

        public TXlsxChartPieSer Clone()
        {
            TXlsxChartPieSer result = new TXlsxChartPieSer();
            CopyTo(result);
            return result;
        }

        public override TXlsxChartSerBase CreateInstance()
        {
            return new TXlsxChartPieSer();
        }
        #endregion

        protected override ChartSeriesOptions GetDefaultSeriesOptions()
        {
            // Among the series types shown, only this one fills the pie options slot; marker and
            // misc options stay null.
            return ChartSeriesOptions.CreateNoClone(-1, GetFillOptions(SpPr, true), GetLineOptions(SpPr), GetPieOptions(Explosion), null, null, false);
        }

        protected override void SetDefaultSeriesOptions(ChartSeriesOptions options)
        {
            base.SetDefaultSeriesOptions(options);
            // A null options object or missing pie options leave Explosion unchanged.
            if (options != null && options.PieOptions != null)
            {
                Explosion = options.PieOptions.SliceDistance;
            }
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
