/*
 * Loads the Sage purchase ledger over ODBC into a typed table. Callers call Fetch, read the table
 * through PurchaseLedger and free it with Release.
 */
using System.Data.Odbc;
using DataProviderSage.OdbcStage;

namespace DataProviderSage
{
    public class SageUkPurchaseLedgerManager
    {
        /// <summary>
        /// Null until Fetch runs, so before then PurchaseLedger returns null and Release throws;
        /// each Fetch swaps in a new table.
        /// </summary>
        private PURCHASE_LEDGERDataTable _purchaseTable;
        private readonly string _connectionString;

        public SageUkPurchaseLedgerManager(string connectionString)
        {
            _connectionString = connectionString;
        }

        public PURCHASE_LEDGERDataTable PurchaseLedger
        {
            get { return _purchaseTable; }
        }

        public void Fetch()
        {
            FetchPurchaseLedger();
        }

        private void FetchPurchaseLedger()
        {
            using (var odbcConn = new OdbcConnection(_connectionString))
            {
                using (var da = new PurchaseLedgerAccessor{OdbcConn = odbcConn})
                {
                    var dataSet =
                        new STAGINGDataSet
                        {
                            EnforceConstraints = false
                        };
                    var table = dataSet.PURCHASE_LEDGER;

                    da.FillDataTable(table);
                    _purchaseTable = table;
                }
            }
        }

        /// <summary>
        /// The field still points at the cleared table afterwards, so PurchaseLedger keeps
        /// returning it, now empty.
        /// </summary>
        public void Release()
        {
            _purchaseTable.Clear();
            _purchaseTable.Dispose();
        }
    }
}
