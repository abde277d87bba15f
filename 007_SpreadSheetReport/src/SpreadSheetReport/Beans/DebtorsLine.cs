using DataAccessDB;

namespace SpreadSheetReport.Beans
{
    #region Class DebtorsLine
    /// <summary>
    /// Class DebtorsLine
    /// </summary>
    public class DebtorsLine
    {
        /// <summary>
        /// The unpaid total always adds current plus bands A to D; the balance, year-to-date and
        /// future amounts are kept out of it.
        /// </summary>
        public DebtorsLine(DebtorAnalysisDataStorage dData)
        {
            
            SalesClientId = dData.SalesClientId;
            SalesClientSageId = dData.SalesClientSageId;
            SalesClientName = dData.SalesClientName;
            SalesBalance = dData.SalesBalance;
            SalesCurrent = dData.SalesCurrent;
            SalesUnpaidA = dData.SalesUnpaidA;
            SalesUnpaidB = dData.SalesUnpaidB;
            SalesUnpaidC = dData.SalesUnpaidC;
            SalesUnpaidD = dData.SalesUnpaidD;
            SalesUnpaidTotal = (SalesCurrent + SalesUnpaidA + SalesUnpaidB + SalesUnpaidC + SalesUnpaidD);
            SalesYearToDate = dData.SalesYearToDate;
            SalesUnpaidFuture = dData.SalesDebtFuture;
        }

        /// <summary>
        /// Creditor figures go into the same Sales-named fields so one layout serves both reports.
        /// </summary>
        public DebtorsLine(CreditorAnalysisDataStorage dData)
        {
            SalesClientId = dData.PurchaseClientId;
            SalesClientSageId = dData.PurchaseClientSageId;
            SalesClientName = dData.PurchaseClientName;
            SalesBalance = dData.PurchaseBalance;
            SalesCurrent = dData.PurchasesCurrent;
            SalesUnpaidA = dData.PurchasesUnpaidA;
            SalesUnpaidB = dData.PurchasesUnpaidB;
            SalesUnpaidC = dData.PurchasesUnpaidC;
            SalesUnpaidD = dData.PurchasesUnpaidD;
            SalesUnpaidTotal = (SalesCurrent + SalesUnpaidA + SalesUnpaidB + SalesUnpaidC + SalesUnpaidD);
            SalesYearToDate = dData.PurchasesYearToDate;
            SalesUnpaidFuture = dData.PurchaseDebtFuture;
        }

        /// <summary>
        /// Builds a line with no client id or reference, such as a total row; the unpaid total is
        /// worked out here, as in the other constructors.
        /// </summary>
        public DebtorsLine(string clientName, decimal balance, decimal current,
            decimal unPaidA, decimal unPaidB, decimal unPaidC, decimal unPaidD, decimal yearToDate, decimal unPaidFuture)
        {
            SalesClientName = clientName;
            SalesBalance = balance;
            SalesCurrent = current;
            SalesUnpaidA = unPaidA;
            SalesUnpaidB = unPaidB;
            SalesUnpaidC = unPaidC;
            SalesUnpaidD = unPaidD;
            SalesUnpaidTotal = (SalesCurrent + SalesUnpaidA + SalesUnpaidB + SalesUnpaidC + SalesUnpaidD);
            SalesYearToDate = yearToDate;
            SalesUnpaidFuture = unPaidFuture;
        }

        public int SalesClientId { get; set; }

        public string SalesClientSageId { get; set; }

        /// <summary>
        /// Gets or sets the name of the sales client.
        /// </summary>
        /// <value>The name of the sales client.</value>
        public string SalesClientName { get; set; }

        /// <summary>
        /// Gets or sets the sales balance.
        /// </summary>
        /// <value>The sales balance.</value>
        public decimal SalesBalance { get; set; }

        /// <summary>
        /// Gets or sets the sales year to date.
        /// </summary>
        /// <value>The sales year to date.</value>
        public decimal SalesYearToDate { get; set; }

        /// <summary>
        /// Gets or sets the sales current.
        /// </summary>
        /// <value>The sales current.</value>
        public decimal SalesCurrent { get; set; }

        /// <summary>
        /// Gets or sets the sales unpaid a.
        /// </summary>
        /// <value>The sales unpaid a.</value>
        public decimal SalesUnpaidA { get; set; }

        /// <summary>
        /// Gets or sets the sales unpaid b.
        /// </summary>
        /// <value>The sales unpaid b.</value>
        public decimal SalesUnpaidB { get; set; }

        /// <summary>
        /// Gets or sets the sales unpaid c.
        /// </summary>
        /// <value>The sales unpaid c.</value>
        public decimal SalesUnpaidC { get; set; }

        /// <summary>
        /// Gets or sets the sales unpaid d.
        /// </summary>
        /// <value>The sales unpaid d.</value>
        public decimal SalesUnpaidD { get; set; }

        /// <summary>
        /// Gets or sets the sales unpaid future.
        /// </summary>
        /// <value>The sales unpaid future.</value>
        public decimal SalesUnpaidFuture { get; set; }

        /// <summary>
        /// Gets or sets the sales unpaid total.
        /// </summary>
        /// <value>The sales unpaid total.</value>
        public decimal SalesUnpaidTotal { get; private set; }
    }
    #endregion
}
