/*
 * Marks a plot-area record in the chart tree; it adds no fields or behavior to TxChartBaseRecord.
 */
using FlexCel.Core;


namespace FlexCel.XlsAdapter
{
    internal class TChartPlotAreaRecord : TxChartBaseRecord
    {
        internal TChartPlotAreaRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            : base(aId, aData, aContinueRec)
        {
        }
    }
}
