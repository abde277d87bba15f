/*
 * Wraps the data of a chart bar-format record. Two signed 16-bit values sit at offsets 0 and 2,
 * and a raw flag word sits at offset 4. Each setter writes back with SetWord at the same offset.
 */
using System;

using FlexCel.Core;


namespace FlexCel.XlsAdapter
{
    internal class TChartBarRecord : TChartFormatBaseRecord
    {
        internal TChartBarRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            : base(aId, aData, aContinueRec)
        {
        }

        internal int BarOverlap
        {
            get
            {
                // GetInt16 reads this word as signed, so a negative overlap comes back negative,
                // unlike Flags, which uses GetWord.
                return GetInt16(0);
            }
            set
            {
                SetWord(0, value);
            }
        }


        internal int CategoriesOverlap
        {
            get
            {
                return GetInt16(2);
            }
            set
            {
                SetWord(2, value);
            }
        }


        internal int Flags
        {
            get
            {
                return GetWord(4);
            }
            set
            {
                SetWord(4, value);
            }
        }

    }
}
