/*
 * Loads the report rows for one budget's departments by calling BudgetDepartmentsForReport on a
 * new CoreDataModel; ToList runs the query before the context is disposed.
 */
using System.Collections.Generic;
using System.Linq;
using DataAccessDB;

namespace TReport
{
    public class BudgetDepartmentReportBo
    {
        #region Methods

        public IEnumerable<BudgetDepartmentReport> Load(int budgetId)
        {
            using (var con = new CoreDataModel())
            {
                var result = from x in con.BudgetDepartmentsForReport(budgetId) select x;
                return result.ToList();
            }
        }

        #endregion
    }
}
