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
        /// Word at offset 0, read and written as raw bits with no masking.
        /// </summary>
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
