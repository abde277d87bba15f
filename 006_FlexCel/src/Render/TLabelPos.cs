/*
 * Value key pairing a series index with a chart-options index for the label dictionary; equality
 * compares both fields and the hash is built from the same two, so equal keys land in the same
 * bucket.
 */
using FlexCel.Core;

namespace FlexCel.Render
{
    internal struct TLabelPos
    {
        private readonly int SeriesIndex;
        private readonly int ChartOptionIndex;


    #region Constructors
        public TLabelPos(int aSeriesIndex, int aChartOptionIndex)
        {
            SeriesIndex = aSeriesIndex;
            ChartOptionIndex = aChartOptionIndex;
        }
    #endregion

    #region Overrides
        public override bool Equals(object obj)
        {
            TLabelPos l;
            if (!FlxUtils.IsValType(obj, out l)) return false;
            return l == this;
        }

        public override int GetHashCode()
        {
            return HashCoder.GetHash(SeriesIndex, ChartOptionIndex);
        }
    #endregion

        public static bool operator ==(TLabelPos a1, TLabelPos a2)
        {
            return a1.SeriesIndex == a2.SeriesIndex && a1.ChartOptionIndex == a2.ChartOptionIndex;
        }

        public static bool operator !=(TLabelPos a1, TLabelPos a2)
        {
            return !(a1 == a2);
        }
    }
}
