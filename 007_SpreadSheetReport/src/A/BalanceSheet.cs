/*
 * Holds a formula's text with its row and column inside a range so it can be written back later.
 * It also copies a balance-sheet entity's name and currency into a FlexCel report as named values.
 */
namespace A
{
    public class FormulaCell
    {
        private int row;

        private int column;

        private string formula;

        public FormulaCell(int row, int column, string formula)
        {
            this.row = row;
            this.column = column;
            this.formula = formula;
        }

        public void Restore(SpreadsheetGear.IRange range)
        {
            // Row and column are offsets within the given range, so restoring into a different
            // range puts the text at the same relative position.
            range[this.row, this.column].Value = this.formula;
        }
    }
    public class BalanceSheetReportValues
    {
        private readonly ApplicationServices.IEntity balanceSheet;

        public BalanceSheetReportValues(ApplicationServices.IEntity balanceSheet)
        {
            this.balanceSheet = balanceSheet;
        }

        public void SetValues(FlexCel.Report.FlexCelReport report)
        {
            report.SetValue("BalanceSheet.Name", this.balanceSheet.Name);
            report.SetValue("BalanceSheet.Currency", this.balanceSheet.Currency);
        }
    }
}
