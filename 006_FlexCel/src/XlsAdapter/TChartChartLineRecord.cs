using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// Defines if a changroup has line to join consecutive columns, high and low lines, or a drop to zero in each category for line like charts.
    /// </summary>
    internal class TChartChartLineRecord : TxChartBaseRecord
    {
        internal TChartChartLineRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            : base(aId, aData, aContinueRec)
        {
        }


        /// <summary>
        /// Each flag is true only when its word equals exactly 1, so any other value, 2 for
        /// example, reads as false.
        /// </summary>
        internal bool HasDropLines
        {
            get
            {
				return GetWord(0) == 0x0001;
            }
        }

        internal bool HasHiLoLines
        {
            get
            {
				// Word at offset 2.
				return GetWord(2) == 0x0001;
            }
        }

        internal bool HasSeriesLines
        {
            get
            {
				// Word at offset 4.
				return GetWord(4) == 0x0001;
            }
        }

    }
}
