/*
 * Loads the Sage sales ledger over ODBC into a typed table. The table is read through SalesLedger
 * once Fetch has run and freed with Release.
 */
using System.Data.Odbc;
using DataProviderSage.OdbcStage;

namespace DataProviderSage
{
    public class SageUkSalesLedgerManager
    {
        private string _connectionString;
        /// <summary>
        /// Null until Fetch runs; each Fetch replaces it with a table from a fresh STAGINGDataSet.
        /// </summary>
        private SALES_LEDGERDataTable _salesTable;

        public SageUkSalesLedgerManager(string connectionString)
        {
            _connectionString = connectionString;
        }

        public SALES_LEDGERDataTable SalesLedger
        {
            get { return _salesTable; }
        }

        public void Fetch()
        {
            FetchSalesLedger();
        }

        private void FetchSalesLedger()
        {
            using (var odbcConn = new OdbcConnection(_connectionString))
            {
                using (var da = new SalesLedgerAccessor{OdbcConn = odbcConn})
                {
                    // Constraint checks are off so this one table can be filled without its
                    // related tables.
                    var dataSet =
                        new STAGINGDataSet
                        {
                            EnforceConstraints = false
                        };
                    var table = dataSet.SALES_LEDGER;

                    da.FillDataTable(table);
                    _salesTable = table;
                }
            }
        }

        /// <summary>
        /// Calling this before Fetch throws, since the table field is still null.
        /// </summary>
        public void Release()
        {
            _salesTable.Clear();
            _salesTable.Dispose();
        }
    }
}
