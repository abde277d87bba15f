using System.Collections.Generic;
using FlexCel.Report;

namespace SpreadSheetReport
{
    // This is just a demonstration of how to iterate over multiple rows and
    // display data in them.
    // This can be applied to any set of row data.    
    public class SheetUIBalance : ReportRow {

        public string CashAccounts { get; set; }

        /// <summary>
        /// One placeholder row per column index from 0 to numRows - 1; only Date and CashAccounts
        /// are filled, other ReportRow fields keep their defaults.
        /// </summary>
        public List<SheetUIBalance> GetSheetUIBalances(int numRows) {
            List<SheetUIBalance> sheetUIBalances = new List<SheetUIBalance>(numRows);
            for (int i = 0; i < numRows; i += 1) {
                sheetUIBalances.Add(this.CreateSheetUIBalance(i));
            }
            return sheetUIBalances;
        }

        private SheetUIBalance CreateSheetUIBalance(int intColNum) {
            SheetUIBalance row = new SheetUIBalance() {
                Date = this.GetPlaceholderFieldName(nameof(Date), intColNum),
                CashAccounts = this.GetPlaceholderFieldName(nameof(SheetUIBalance.CashAccounts), intColNum)
            };
            return row;
        }
    }
}
