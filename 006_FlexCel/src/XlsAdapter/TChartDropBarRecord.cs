/*
 * Reads a drop-bar record: a gap width word at offset 0, plus frame options built from its child
 * records.
 */
using FlexCel.Core;


namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// Defines the dropbars for a changroup.
    /// </summary>
    internal class TChartDropBarRecord : TxChartBaseRecord
    {
        internal TChartDropBarRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            : base(aId, aData, aContinueRec)
        {
        }


        internal int GapWidth
        {
            get
            {
                return GetWord(0);
            }
        }

		internal TChartFrameOptions GetFrame(ExcelFile xls)
		{
			// The frame comes from Children rather than from this record's bytes, and true is
			// passed straight through to GetFrameOptions.
			return TChartFrameRecord.GetFrameOptions(xls, Children, true);
		}
    }
}
