/*
 * Wraps the data of a pie-format record as three words: FirstSliceAngle at offset 0, DonutRadius
 * at offset 2 and Flags at offset 4. Each is read with GetWord and written back with SetWord at
 * the same offset.
 */
using System;

using FlexCel.Core;


namespace FlexCel.XlsAdapter
{
    internal class TChartPieRecord : TChartFormatBaseRecord
    {
        internal TChartPieRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            : base(aId, aData, aContinueRec)
        {
        }


        internal int FirstSliceAngle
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


        /// <summary>
        /// Stored as a raw word; the setter does no range check on the value.
        /// </summary>
        internal int DonutRadius
        {
            get
            {
                return GetWord(2);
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
