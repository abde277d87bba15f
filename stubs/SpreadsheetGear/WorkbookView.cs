// Stand-in for SpreadsheetGear.Windows.Forms.WorkbookView: a plain Windows Forms control that holds its workbook
// set (one workbook with one blank sheet to start with) and shows the active sheet's cells in a grid.
using System.Linq;
using System.Windows.Forms;

namespace SpreadsheetGear.Windows.Forms
{
    public class WorkbookView : UserControl
    {
        readonly WorkbookSet workbookSet = new WorkbookSet();
        readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
        int updates;

        public WorkbookView()
        {
            workbookSet.AddBlank();
            Controls.Add(grid);
        }

        public IWorkbookSet ActiveWorkbookSet => workbookSet;
        public IWorkbook ActiveWorkbook => workbookSet.Books.FirstOrDefault();
        public IWorksheet ActiveWorksheet => ActiveWorkbook?.ActiveWorksheet;

        public ISheet ActiveSheet
        {
            get => ActiveWorkbook?.ActiveSheet;
            set { value.Select(); ShowActiveSheet(); }
        }

        public void GetLock() => workbookSet.GetLock();

        public void ReleaseLock()
        {
            workbookSet.ReleaseLock();
            ShowActiveSheet();
        }

        public void BeginUpdate() => updates++;

        public void EndUpdate()
        {
            updates--;
            ShowActiveSheet();
        }

        void ShowActiveSheet()
        {
            var sheet = ActiveWorksheet as Worksheet;
            if (updates > 0 || sheet == null) return;
            var used = sheet.XL.RangeUsed();
            grid.Rows.Clear();
            grid.ColumnCount = used == null ? 0 : used.RangeAddress.LastAddress.ColumnNumber;
            for (int c = 0; c < grid.ColumnCount; c++)
                grid.Columns[c].HeaderText = ClosedXML.Excel.XLHelper.GetColumnLetterFromNumber(c + 1);
            for (int r = 1; used != null && r <= used.RangeAddress.LastAddress.RowNumber; r++)
                grid.Rows.Add(Enumerable.Range(1, grid.ColumnCount).Select(c => (object)sheet.XL.Cell(r, c).GetFormattedString()).ToArray());
        }
    }
}
