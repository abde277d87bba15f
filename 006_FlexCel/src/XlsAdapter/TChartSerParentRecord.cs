/*
 * Reads the index of a series' parent series from the first word of the record's data.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    internal class TChartSerParentRecord : TxChartBaseRecord
    {
        internal TChartSerParentRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            : base(aId, aData, aContinueRec)
        {
        }

        internal int ParentSeries()
        {
            return GetWord(0); //Ser to Bubble
        }
    }
}
