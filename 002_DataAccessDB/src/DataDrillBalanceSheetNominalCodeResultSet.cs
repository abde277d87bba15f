/*
 * Holds one balance-sheet nominal code amount up to DateTo, together with a running balance that
 * it derives itself.
 */
using System;

namespace DataAccessDB
{
    public class DataDrillBalanceSheetNominalCodeResultSet :IRunningBalance
    {
        public decimal Balance { get; set; }
        public decimal Amount { get; set; }

        public void SetRunningBalance(decimal previousRunningBalance, bool needsFx)
        {
            // Adds this row's Amount to the previous running balance, e.g. 100 plus -30 gives 70.
            Balance = previousRunningBalance + Amount;
        }

        public string NominalCode { get; set; }
        public string AccountName { get; set; }

        public DateTime DateTo { get; set; }
    }
}
