/*
 * Holds one index value and a list of cells that together form a chart data block. Loading reads
 * the index word, then ReadCells pulls the cell records that follow into the list. Saving writes
 * this record first and the cells after it. The size methods add the cells' sizes to this record's
 * own. Copying builds a new record with the same index and with cells copied against the given
 * SheetInfo.
 */
namespace FlexCel.XlsAdapter
{
    using FlexCel.Core;

    internal class TChartSIIndexRecord : TBaseRecord
    {
        internal TChartSIIndexType NumIndex;
        internal TChartCellList Cells;

        internal TChartSIIndexRecord(TChartSIIndexType aNumIndex)
        {
            NumIndex = aNumIndex;
            Cells = new TChartCellList();
        }

        /// <summary>
        /// The index is the 16-bit word at offset 4 of the record body.
        /// </summary>
        internal TChartSIIndexRecord(int aId, byte[] aData)
            : this((TChartSIIndexType)BitOps.GetWord(aData, 4))
        {
        }

        protected override TBaseRecord DoCopyTo(TSheetInfo SheetInfo)
        {
            TChartSIIndexRecord result = new TChartSIIndexRecord(NumIndex);

            result.Cells.CopyFrom(Cells, SheetInfo);
            return result;
        }

        internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
        {
            // The length is 2 because only the index belongs to this record; the cells then write
            // their own records after it.
            Workbook.WriteHeader((ushort)XlsConst.SIIndex, 2);
            Workbook.Write16((ushort)NumIndex);
            Cells.SaveToStream(Workbook, SaveData, null);
        }

        internal override int TotalSize()
        {
            // 6 is this record's header plus its two-byte index; for example, cells totalling 30
            // bytes give 36.
            return 6 + (int)Cells.TotalSize(null);
        }

        internal override int TotalSizeNoHeaders()
        {
            // The same two-byte index, with the cells measured without their headers.
            return 2 + (int)Cells.TotalSizeNoHeaders();
        }

        internal override int GetId
        {
            get { return (int)Xlr.SIIndex; }
        }

        internal void ReadCells(TSheet ws, TRCX Rcx, TBaseRecordLoader RecordLoader)
        {
            // Loads records while the current header is one of the five cell types. The first
            // other record ends the loop without being consumed here.
            while (IsCell((Xlr)RecordLoader.RecordHeader.Id))
            {
                TCellRecord CellRecord = RecordLoader.LoadCellForChartRecord(Rcx);

                // The cell is added at the column, XF and row that Rcx holds after the load call.
                Cells.AddRecord(new TCell(Rcx.rCol, Rcx.rXF, CellRecord), Rcx.rRow);
            }
        }

        private static bool IsCell(Xlr rid)
        {
            switch (rid)
            {
                case Xlr.BLANK:
                case Xlr.BOOLERR:
                case Xlr.LABEL:
                case Xlr.NUMBER:
                case Xlr.RK:
                    return true;

                default:
                    return false;
            }
        }

        internal void DeleteSeries(int index)
        {
            Cells.DeleteSeries(index);
        }
    }
}
