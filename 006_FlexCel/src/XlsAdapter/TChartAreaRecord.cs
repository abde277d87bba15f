using System;

using FlexCel.Core;


namespace FlexCel.XlsAdapter
{
    internal class TChartAreaRecord : TChartFormatBaseRecord
    {
        internal TChartAreaRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            : base(aId, aData, aContinueRec)
        {
        }

        /// <summary>
        /// Word at offset 12, read and written as raw bits with no masking.
        /// </summary>
        internal int Flags
        {
            get
            {
                return GetWord(12);
            }
            set
            {
                SetWord(12, value);
            }
        }

    }
}
