/*
 * Holds one budgeted amount per report category and interval, like the drill-down row but without
 * department and dates.
 */
namespace DataAccessDB
{
    public class BudgetSumResultSetForBudgetDepartmentId
    {
        public decimal BudgetedAmount { get; set; }
        public int ReportCategoryId { get; set; }
        public string CategoryName { get; set; }
        public int CategoryMain { get; set; }
        public int IntervalId { get; set; }
    }
}
