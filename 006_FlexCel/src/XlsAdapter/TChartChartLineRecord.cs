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
        /// Each flag is true only when the selector word equals its own value, so a selector
        /// naming another kind of line reads as false.
        /// </summary>
        internal bool HasDropLines
        {
            get
            {
				return GetWord(0) == 0x0000;
            }
        }

        internal bool HasHiLoLines
        {
            get
            {
				// Selector word at offset 0.
				return GetWord(0) == 0x0001;
            }
        }

        internal bool HasSeriesLines
        {
            get
            {
				// Selector word at offset 0.
				return GetWord(0) == 0x0002;
            }
        }

    }
}
