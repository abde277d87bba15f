/*
 * Opens a workbook, removes any sheet named "Ratio Analysis", and puts a copy of the active sheet
 * of Empty.xlsx, found next to the running assembly, after the workbook's active sheet under that
 * name. The stream overload saves the result in Excel 97 format to a MemoryStream rewound to the
 * start.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using SpreadsheetGear;

namespace A
{
    /// <summary>
    /// Report utililty functions
    /// </summary>
    public static class ReportUtils
    {
        /// <summary>
        /// Add ratio analysis sheet
        /// </summary>
        public static Stream AddRatioSheet(Stream input)
        {
            var workbookSet = Factory.GetWorkbookSet();
            var workbook = workbookSet.Workbooks
                .OpenFromStream(input);
            AddRatioSheet(workbook);

            var output = new MemoryStream();
            workbook.SaveToStream(output, FileFormat.XL97);
            // Rewinding lets the caller read the saved workbook from its first byte.
            output.Position = 0;
            return output;
        }

        /// <summary>
        /// Add ratio analysis sheet, replacing an existing one
        /// </summary>
        public static void AddRatioSheet(IWorkbook workbook)
        {
            foreach (ISheet sheet in workbook.Worksheets)
            {
                if (sheet.Name != "Ratio Analysis") continue;
                sheet.Select();
                // Select makes the matching sheet the active one, so ActiveWorksheet.Delete
                // removes that sheet. The loop breaks at once because the collection has changed.
                workbook.ActiveWorksheet.Delete();
                break;
            }

            var template = global::SpreadsheetGear.Factory.GetWorkbook(GetTemplatePath());
            var copy = template.ActiveSheet.CopyAfter(workbook.ActiveWorksheet);
            copy.Name = "Ratio Analysis";
        }

        private static string GetTemplatePath()
        {
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Empty.xlsx");
        }
    }
}
