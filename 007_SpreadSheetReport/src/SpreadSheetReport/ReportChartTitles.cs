/*
 * Sets the titles of the charts in the first two shapes on the view's active worksheet, so both
 * shapes must exist and hold charts.
 */
using SpreadsheetGear.Shapes;

namespace SpreadSheetReport
{
    public class ReportChartTitles
    {

        public static void SetChartTitles(SpreadsheetGear.Windows.Forms.WorkbookView paramWorkbookView)
        {
            IShape shape1 = paramWorkbookView.ActiveWorksheet.Shapes[0];
            shape1.Chart.ChartTitle.Text = "By " + "Department";

            var shape2 = paramWorkbookView.ActiveWorksheet.Shapes[1];
            shape2.Chart.ChartTitle.Text = "By " + "Category";
        }

    }
}
