/*
 * Carries the three inputs of a budget forecast report: the financial year, the budget, and the
 * month ordinate where the forecast overlap begins. All three are fixed in the constructor.
 */
using CuttingEdge.Conditions;
using DataAccessDB;
using SpreadSheetReport.Beans;

namespace SpreadSheetReport.ExportImportReportBudgetForecast.Beans
{
    public class BudgetForecastBlo
    {
        private readonly FinancialYear _financialYear;
        private readonly Budget _budget;
        /// <summary>
        /// Number of months after the financial year's starting month at which the forecast begins.
        /// BudgetForecastReportBlo requires it to be zero or more.
        /// </summary>
        private readonly int _overlapFromMonthOrdinate;

        public BudgetForecastBlo(FinancialYear financialYear, Budget budget, int overlapFromMonthOrdinate)
        {
            _financialYear = financialYear;
            _budget = budget;
            _overlapFromMonthOrdinate = overlapFromMonthOrdinate;
        }

        public FinancialYear FinancialYear
        {
            get { return _financialYear; }
        }

        public Budget Budget
        {
            get { return _budget; }
        }

        public int OverlapFromMonthOrdinate
        {
            get { return _overlapFromMonthOrdinate; }
        }
    }
}
