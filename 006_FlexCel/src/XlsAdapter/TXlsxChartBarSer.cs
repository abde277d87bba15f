/*
 * Holds one bar chart series. On top of the inherited axis, error bar and trendline data it keeps
 * an invert-if-negative flag, picture options and a bar shape that starts as box.
 * GetDefaultSeriesOptions and SetDefaultSeriesOptions move the invert flag between this series and
 * the public fill options, and smoothing is fixed off.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    internal class TXlsxChartBarSer: TXlsxChartSerBaseWithAxisAndErrBars
    {
        internal bool InvertIfNegative;
        internal TXlsxChartPictureOptions PictureOptions;
        internal TXlsxChartShape Shape = TXlsxChartShape.box;

        #region Constructors and Destructors
        public TXlsxChartBarSer()
        {
        }
        #endregion

        #region Copy
        public override void CopyTo(TXlsxChartSerBase other)
        {
            base.CopyTo(other);
            TXlsxChartBarSer o = (TXlsxChartBarSer)other;
            // Flag and shape are copied as values; PictureOptions is cloned, and when the source
            // has none the target's is left as it was.
            o.InvertIfNegative = InvertIfNegative;
            if (PictureOptions != null) o.PictureOptions = PictureOptions.Clone();
            o.Shape = Shape;
        }

        public TXlsxChartBarSer Clone()
        {
            TXlsxChartBarSer result = new TXlsxChartBarSer();
            CopyTo(result);
            return result;
        }

        public override TXlsxChartSerBase CreateInstance()
        {
            return new TXlsxChartBarSer();
        }
        #endregion

        protected override ChartSeriesOptions GetDefaultSeriesOptions()
        {
            return ChartSeriesOptions.CreateNoClone(-1, GetFillOptions(SpPr, InvertIfNegative), GetLineOptions(SpPr), null, null, null, false);
        }

        protected override void SetDefaultSeriesOptions(ChartSeriesOptions options)
        {
            base.SetDefaultSeriesOptions(options);
            // Without fill options the current InvertIfNegative is kept, not reset to false.
            if (options.FillOptions != null)
            {
                InvertIfNegative = options.FillOptions.InvertNegativeValues;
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
