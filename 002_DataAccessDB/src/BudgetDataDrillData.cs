/*
 * Carries one budgeted amount for a report category and interval, tagged with its DepartmentSageId
 * and the date range that interval covers.
 */
using System;

namespace DataAccessDB
{
    public class BudgetDataDrillData
    {
        public decimal BudgetedAmount { get; set; }
        public int ReportCategoryId { get; set; }
        public string CategoryName { get; set; }
        public int CategoryMain { get; set; }
        public int IntervalId { get; set; }
        public int DepartmentSageId { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
    }
}
