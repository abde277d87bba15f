/*
 * Wraps a chart line-format record, exposing its first word as a raw Flags value read with GetWord
 * and written back with SetWord.
 */
using System;

using FlexCel.Core;


namespace FlexCel.XlsAdapter
{
    internal class TChartLineRecord : TChartFormatBaseRecord
    {
        internal TChartLineRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            : base(aId, aData, aContinueRec)
        {
        }

        internal int Flags
        {
            get
            {
                return GetWord(0);
            }
            set
            {
                SetWord(0, value);
            }
        }


    }
}
