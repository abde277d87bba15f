/*
 * Copies sheets between SpreadsheetGear workbooks. A generated workbook is opened from bytes in
 * its own workbook set, one of its sheets is copied after the view's active sheet, and the tab
 * colour and name are then set on the view's active sheet. Every change to the view happens
 * between GetLock and ReleaseLock of its workbook set, and the source workbook is closed in
 * finally. AutoFitColumns and HighlightCell work on the view's active sheet and on a workbook in
 * memory.
 */
using A;
using DataAccessDB;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using SpreadSheetReport.Options;

namespace SpreadSheetReport.Sheets
{
    public class WorkbookSheetCopier
    {
        public void CopySheet(byte[] workbookData, WorkbookView workbookView, object entityId, string entityName, ReportingEntityType reportingEntity)
        {
            IWorkbookSet workbookSet = Factory.GetWorkbookSet();
            IWorkbook workbook = workbookSet.Workbooks.OpenFromMemory(workbookData);
            workbookView.ActiveWorkbookSet.GetLock();
            try
            {
                workbook.Worksheets[ResourceNumbers.GetInt32(2112)].CopyAfter(workbookView.ActiveWorksheet);
                // Set before the switch, so an entity type outside the three cases still gets a
                // colour and keeps the copied sheet's name.
                workbookView.ActiveSheet.Tab.Color = SheetTabColors.Primary;
                switch (reportingEntity)
                {
                    case ReportingEntityType.Department:
                        workbookView.ActiveSheet.Tab.Color = SheetTabColors.Primary;
                        // The formatted name goes through TextTruncation.Truncate with a fixed limit and then
                        // AddCommaSpace, which swaps the listed punctuation for spaces.
                        workbookView.ActiveSheet.Name = TextTruncation.Truncate(string.Format(ResourceStrings.GetString(958), entityId, entityName), ResourceNumbers.GetInt32(2120)).AddCommaSpace();
                        break;
                    case ReportingEntityType.Project:
                        workbookView.ActiveSheet.Tab.Color = SheetTabColors.Secondary;
                        // Projects get the same truncation and punctuation swap as departments,
                        // but their name is built with NameFormat.Apply.
                        workbookView.ActiveSheet.Name = TextTruncation.Truncate(NameFormat.Apply(ResourceStrings.GetString(977), entityName), ResourceNumbers.GetInt32(2124)).AddCommaSpace();
                        break;
                    case ReportingEntityType.Company:
                        workbookView.ActiveSheet.Tab.Color = SheetTabColors.Neutral;
                        // The company tab takes a fixed resource name and ignores entityName.
                        workbookView.ActiveSheet.Name = ResourceStrings.GetString(930);
                        break;
                }
            }
            finally
            {
                workbook.Close();
                workbookView.ActiveWorkbookSet.ReleaseLock();
            }
        }

        /// <summary>
        /// The given name is used as it is, with no truncation or punctuation swap. When
        /// deleteFirstSheet is set, a sheet at a resource-configured index is removed after the
        /// copy.
        /// </summary>
        public void CopySheet(byte[] workbookData, WorkbookView workbookView, bool deleteFirstSheet, string sheetName)
        {
            IWorkbookSet workbookSet = Factory.GetWorkbookSet();
            IWorkbook workbook = workbookSet.Workbooks.OpenFromMemory(workbookData);
            workbookView.ActiveWorkbookSet.GetLock();
            try
            {
                workbook.Worksheets[ResourceNumbers.GetInt32(2128)].CopyAfter(workbookView.ActiveWorksheet);
                workbookView.ActiveSheet.Tab.Color = SheetTabColors.Primary;
                workbookView.ActiveSheet.Name = sheetName;
                if (deleteFirstSheet)
                {
                    workbookView.ActiveWorkbook.Worksheets[ResourceNumbers.GetInt32(2132)].Delete();
                }
            }
            finally
            {
                workbook.Close();
                workbookView.ActiveWorkbookSet.ReleaseLock();
            }
        }

        public static void AutoFitColumns(WorkbookView workbookView)
        {
            workbookView.ActiveWorkbookSet.GetLock();
            try
            {
                // Columns are fitted only over the used range minus an excluded range read from
                // resources.
                IRange excludedRange = workbookView.ActiveWorksheet.EvaluateRange(ResourceStrings.GetString(4357));
                IRange fitRange = workbookView.ActiveWorksheet.UsedRange.Subtract(excludedRange);
                fitRange.Columns.AutoFit();
            }
            finally
            {
                workbookView.ActiveWorkbookSet.ReleaseLock();
            }
        }

        /// <summary>
        /// Walks the cells of every defined name containing a resource string, colouring each
        /// visited cell blue and counting. When the count reaches cellIndex plus a configured
        /// offset, it saves the workbook back into workbookData and returns true. Otherwise it
        /// returns false and leaves workbookData untouched, because the coloured workbook is closed
        /// without saving.
        /// </summary>
        public bool HighlightCell(ref byte[] workbookData, int cellIndex)
        {
            IWorkbookSet workbookSet = Factory.GetWorkbookSet();
            IWorkbook workbook = workbookSet.Workbooks.OpenFromMemory(workbookData);
            try
            {
                foreach (IName name in workbook.Names)
                {
                    if (name.Name.Contains(ResourceStrings.GetString(2610)))
                    {
                        int count = ResourceNumbers.GetInt32(2136);
                        foreach (IRange cell in name.RefersToRange.Cells)
                        {
                            count += ResourceNumbers.GetInt32(2140);
                            cell.Font.Color = Colors.Blue;
                            if (count == cellIndex + ResourceNumbers.GetInt32(2144))
                            {
                                // Only this branch replaces the caller's bytes; the save format is
                                // cast from a configured number.
                                workbookData = workbook.SaveToMemory((FileFormat)ResourceNumbers.GetInt32(2148));
                                return true;
                            }
                        }
                    }
                }
            }
            finally
            {
                workbook.Close();
            }
            return false;
        }
    }
}
