/*
 * Base class for pivot-related xlsx records kept as future storage. Saving writes the stored XML
 * back through WriteFutureStorage, and the range, table-rename and sheet-deletion hooks do nothing
 * unless a subclass overrides them.
 */
using System.Diagnostics.CodeAnalysis;

using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    class TXlsxPivotRecord: TFutureStorageRecord
    {
        internal TXlsxPivotRecord(TOpenXmlReader aXml)
            : base(aXml)
        {
        }

        internal virtual void SaveToXlsx(TOpenXmlWriter DataStream)
        {
            WriteFutureStorage(DataStream);
        }

        /// <summary>
        /// Empty by default, so a record with no cell references is left unchanged when rows or
        /// columns are inserted.
        /// </summary>
        internal virtual void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
        {

        }

        internal virtual void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
        {

        }

        internal virtual void ArrangeRenameTable(string oldName, string newName)
        {

        }

        internal virtual void UpdateDeletedRanges(int SheetIndex, int SheetCount, TDeletedRanges DeletedRanges)
        {
        }
    }
}
