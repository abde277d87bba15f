/*
 * Holds one budgeted amount with a category id, name and CategoryMain value, and the department id
 * it belongs to.
 */
using System;
namespace DataAccessDB
{
    public class BudgetSumResultSet    
    {
        public Decimal BudgetedAmount { get; set; }
        public Int32 ReportCategoryId { get; set; }
        public String CategoryName { get; set; }
        public Int32 CategoryMain { get; set; }
        public Int32 SageDepartmentId { get; set; }
    }
}
