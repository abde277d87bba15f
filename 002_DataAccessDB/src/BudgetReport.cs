/*
 * Holds one budget's header fields for reporting: id, name, description, creation date, the chart
 * it uses and an IsPandLOnly flag.
 */
using System;

namespace DataAccessDB
{
    public class BudgetReport
    {
        public int BudgetId { get; set; }
        public string BudgetName { get; set; }
        public string BudgetDescription { get; set; }
        public DateTime CreatedDate { get; set; }
        public int ReportChartId { get; set; }
        public string ChartName { get; set; }
        public bool IsPandLOnly { get; set; }
    }
}
