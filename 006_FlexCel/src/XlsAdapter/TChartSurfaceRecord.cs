/*
 * Surface-format chart record with no fields of its own beyond the shared format base.
 */
using FlexCel.Core;


namespace FlexCel.XlsAdapter
{
    internal class TChartSurfaceRecord : TChartFormatBaseRecord
    {
        internal TChartSurfaceRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            : base(aId, aData, aContinueRec)
        {
        }

    }
}
