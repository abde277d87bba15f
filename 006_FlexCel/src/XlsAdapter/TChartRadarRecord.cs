/*
 * Radar-format chart record that only passes its construction data to the shared format base.
 */
using FlexCel.Core;


namespace FlexCel.XlsAdapter
{
    internal class TChartRadarRecord : TChartFormatBaseRecord
    {
        internal TChartRadarRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            : base(aId, aData, aContinueRec)
        {
        }
    }
}
