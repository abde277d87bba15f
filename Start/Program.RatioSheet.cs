// Verbs of part 007 (SpreadSheetReport): the ratio analysis sheet added to a workbook.
using System;
using System.IO;
using A;
using SpreadsheetGear;

namespace Start
{
    public static partial class Program
    {
        static partial void RatioSheetVerbs(string verb, string[] args, ref int? result)
        {
            switch (verb) { case "ratio-sheet": result = RatioSheet(args[1], args[2]); break; }
        }

        /// <summary>
        /// ratio-sheet &lt;workbook.xlsx&gt; &lt;out.xlsx&gt;: adds the "Ratio Analysis" sheet (from Empty.xlsx beside the
        /// program) after the active sheet, replacing one already there, and saves the workbook.
        /// </summary>
        static int RatioSheet(string workbook, string output)
        {
            using (Stream input = File.OpenRead(workbook))
            using (Stream result = ReportUtils.AddRatioSheet(input))
            using (Stream file = File.Create(output))
                result.CopyTo(file);
            foreach (ISheet sheet in Factory.GetWorkbook(output).Worksheets)
                Console.WriteLine("Sheet: " + sheet.Name);
            Console.WriteLine("Saved: " + output);
            return 0;
        }
    }
}
