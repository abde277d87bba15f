/*
 * Shared base for chart format records; it only passes construction data on to TxChartBaseRecord.
 */
using FlexCel.Core;


namespace FlexCel.XlsAdapter
{
    internal class TChartFormatBaseRecord: TxChartBaseRecord
    {
        internal TChartFormatBaseRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            : base(aId, aData, aContinueRec)
        {
        }

    }
}
