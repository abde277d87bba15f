/*
 * Wraps a scatter-format record as three words: PercentOfLargestBubble at offset 0, BubbleSize at
 * offset 2 and Flags at offset 4. Each is read with GetWord and written back with SetWord at the
 * same offset.
 */
using System;

using FlexCel.Core;


namespace FlexCel.XlsAdapter
{
    internal class TChartScatterRecord : TChartFormatBaseRecord
    {
        internal TChartScatterRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            : base(aId, aData, aContinueRec)
        {
        }

        /// <summary>
        /// Raw word value; no scaling or range check is applied in either direction.
        /// </summary>
        internal int PercentOfLargestBubble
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


        internal int BubbleSize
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
