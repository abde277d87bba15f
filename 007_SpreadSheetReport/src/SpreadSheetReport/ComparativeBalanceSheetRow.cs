/*
 * Produces rows of FlexCel tag text for a two-period (current and prior) comparison, one row per
 * column index. GetComparativeBalanceSheetRows loops from 0 to numRows - 1 and builds each row
 * through CreateComparativeBalanceSheetRow. That method fills every property with a tag string
 * from the two placeholder helpers. Report.RunFlexCelReport adds the resulting list as the
 * "Columns" table in the ComparativeBalances phase. The date fields also carry
 * Report.MeasurementTypePlaceholder, so their text ends in a second tag.
 */
using System;
using System.Collections.Generic;
using FlexCel.Report;

namespace SpreadSheetReport
{
    // A balance sheet that has 2 periods.
    public class ComparativeBalanceSheetRow     
    {       
        public string Date { get; set; }
        
        public string Sales { get; set; }
        public string Purchases { get; set; }
        public string DirectExpenses { get; set; }
        public string Overheads { get; set; }

        public string DatePrior { get; set; }
        public string SalesPrior { get; set; }
        public string PurchasesPrior { get; set; }
        public string DirectExpensesPrior { get; set; }
        public string OverheadsPrior { get; set; }

        /// <summary>
        /// Returns exactly numRows rows, where row i carries index i in every tag. A numRows of 0
        /// yields an empty list, and a negative value throws from the List capacity constructor.
        /// </summary>
        public virtual List<ComparativeBalanceSheetRow> GetComparativeBalanceSheetRows(int numRows) {
            List<ComparativeBalanceSheetRow> productListDate = new List<ComparativeBalanceSheetRow>(numRows);
            for (int i = 0; i < numRows; i += 1) {
                productListDate.Add(this.CreateComparativeBalanceSheetRow(i));
            }
            return productListDate;
        }

        /// <summary>
        /// Current fields use the plain helper and "Prior" fields use the prior helper, both given
        /// the same base name. For example, SalesPrior in row 1 becomes
        /// "&lt;#Columns.SalesPrior(1)&gt;".
        /// </summary>
        private ComparativeBalanceSheetRow CreateComparativeBalanceSheetRow(int colNum) {
            ComparativeBalanceSheetRow row = new ComparativeBalanceSheetRow() {
                Date = this.GetPlaceholderFieldName(nameof(this.Date), colNum),
                Sales = this.GetPlaceholderFieldName(nameof(this.Sales), colNum),
                Purchases = this.GetPlaceholderFieldName(nameof(this.Purchases), colNum),
                DirectExpenses = this.GetPlaceholderFieldName(nameof(this.DirectExpenses), colNum),
                Overheads = this.GetPlaceholderFieldName(nameof(this.Overheads), colNum),

                DatePrior = this.GetPriorPlaceholderFieldName(nameof(this.Date), colNum),
                SalesPrior = this.GetPriorPlaceholderFieldName(nameof(this.Sales), colNum),
                PurchasesPrior = this.GetPriorPlaceholderFieldName(nameof(this.Purchases), colNum),
                DirectExpensesPrior = this.GetPriorPlaceholderFieldName(nameof(this.DirectExpenses), colNum),
                OverheadsPrior = this.GetPriorPlaceholderFieldName(nameof(this.Overheads), colNum),
            };
            return row;
        }

        /// <summary>
        /// Builds "&lt;#Columns.{field}({colNum})&gt;", and only the Date field gets
        /// "&lt;#DateFormat&gt;" appended. For example, ("Sales", 2) gives
        /// "&lt;#Columns.Sales(2)&gt;" and ("Date", 2) gives
        /// "&lt;#Columns.Date(2)&gt;&lt;#DateFormat&gt;".
        /// </summary>
        protected string GetPlaceholderFieldName(string field, int colNum) {
            if (string.Equals(field, nameof(this.Date))) {
                return "<#Columns." + field + "(" + colNum.ToString() + ")" + ">" + Report.MeasurementTypePlaceholder;
            } else {
                return "<#Columns." + field + "(" + colNum.ToString() + ")" + ">";
            }
        }

        /// <summary>
        /// Works the same as GetPlaceholderFieldName, but inserts "Prior" after the field name, so
        /// ("Date", 0) gives "&lt;#Columns.DatePrior(0)&gt;&lt;#DateFormat&gt;".
        /// </summary>
        protected string GetPriorPlaceholderFieldName(string field, int colNum) {
            if (string.Equals(field, nameof(this.Date))) {
                return "<#Columns." + field + "Prior(" + colNum.ToString() + ")" + ">" + Report.MeasurementTypePlaceholder;
            } else {
                return "<#Columns." + field + "Prior(" + colNum.ToString() + ")" + ">";
            }
        }
    }
}
