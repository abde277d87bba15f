/*
 * Shared base for cell value records. It adds 2 bytes to the size and gives defaults that
 * subclasses override. GetValue returns null and the joined-record writers write nothing. Each
 * joined-record size falls back to the full TotalSize, so a record that does not override them
 * counts its complete size in every position.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    #region TCellRecord
    internal abstract class TCellRecord : TBaseRowColRecord
    {

#region Creators
        internal TCellRecord()
        {

        }

#endregion

        internal TCellRecord(byte[] aData)
        {
        }

        [return: Alias("TCellValue")]
        internal virtual object GetValue(ICellList Cells, ref TWState WState)
        {
            return null;
        }

        internal override int TotalSizeNoHeaders()
        {
            return base.TotalSizeNoHeaders() + 2;
        }

#region Private

        internal abstract double GetNumericValue(out TCellType CellType, out TFlxFormulaErrorValue Err);

        internal abstract void SaveToXlsx(TOpenXmlWriter DataStream, int Row, TCellList CellList, TXlsxSaveData SaveData);

        internal virtual void SaveFirstMul(IDataStream Workbook, TSaveData SaveData, int Row, int Col, int XF, int JoinedRecordSize)
        {
        }

        internal virtual void SaveMidMul(IDataStream Workbook, int XF, TSaveData SaveData)
        {
        }

        internal virtual void SaveLastMul(IDataStream Workbook, int Col, int XF, TSaveData SaveData)
        {
        }

        internal virtual int TotalSizeFirst()
        {
            return TotalSize();
        }

        internal virtual int TotalSizeMid()
        {
            return TotalSize();
        }

        internal virtual int TotalSizeLast()
        {
            return TotalSize();
        }

        /// <summary>
        /// The record is dropped and this class keeps no such storage.
        /// </summary>
        internal void AddFutureStorage(TFutureStorageRecord R)
        {
        }
        #endregion
    }
    #endregion

}
