/*
 * Reads profit figures for one ComputedData record. Compute asks CoreDataModel for the rows before
 * the interval of that record's Id and picks two of them by their PreIntervalFlag; the two
 * properties then return those profits.
 */
using System.Linq;
using DataAccessDB;

namespace SpreadSheetReport.Beans
{
    public class PreviousYearProfit
    {

        private readonly CoreDataModel _cdd;
        private readonly ComputedData _cd;
        private decimal _profitLossPreviousYear; // Profit/Loss from previous year
        private decimal _profitLossFromBeginOfYear; // Profit/Loss from beginning of year


        public PreviousYearProfit(CoreDataModel cdd, ComputedData cd)
        {
            _cdd = cdd;
            _cd = cd;
        }



        public decimal ProfitLossPreviousYear { get { return _profitLossPreviousYear; } }
        public decimal ProfitLossFromBeginOfYear { get { return _profitLossFromBeginOfYear; } }

        /// <summary>
        /// Must run before the properties are read, since both stay 0 until then. A flag with no
        /// row leaves its value as it was, a null Profit gives 0, and two rows with the same flag
        /// make SingleOrDefault throw.
        /// </summary>
        public void Compute()
        {
            var resultSet = _cdd.ProfitLossBeforeInterval(_cd.Id).ToList();

            var totalPre10YearsTo10 = resultSet.SingleOrDefault(r => r.PreIntervalFlag == "ActualIntervalPre10YearsTo10");

            if (totalPre10YearsTo10 != null)
            {
                _profitLossPreviousYear = totalPre10YearsTo10.Profit ?? 0;
            }

            var to10 = resultSet.SingleOrDefault(r => r.PreIntervalFlag == "ForExport");
            if (to10 != null)
            {
                _profitLossFromBeginOfYear = to10.Profit ?? 0;
            }

        }
    }
}
