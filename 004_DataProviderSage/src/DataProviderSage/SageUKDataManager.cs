/*
 * Loads Sage audit headers, audit split lines and nominal-ledger account rows over ODBC into
 * memory, and lets callers filter them. Fetch must run before any view, the Accounts collection or
 * a filter method is used, because until then the table and collection fields are null. Each table
 * is filled by its accessor into its own STAGINGDataSet on a short-lived connection. The views
 * handed out are the tables' DefaultView objects, so filters set here change what every holder of
 * HeaderView or LineView sees.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using DataProviderSage.OdbcStage;

namespace DataProviderSage
{
    public class SageUkDataManager
    {
        protected readonly string _connectionString;
        /// <summary>
        /// Set by FetchAuditHeader; HeaderView exposes its DefaultView, the same object the date
        /// filter writes to.
        /// </summary>
        protected STAGINGDataSet.AUDIT_HEADERDataTable _headerTable;
        protected STAGINGDataSet.AUDIT_SPLITDataTable _lineTable;
        /// <summary>
        /// FetchNomLedger builds a new collection on each call, so filter settings on the old
        /// collection do not carry over after a refetch.
        /// </summary>
        protected AccountRowCollection _accountRows;

        public SageUkDataManager(string connectionString)
        {
            _connectionString = connectionString;
        }

        public DataView HeaderView
        {
            get { return _headerTable.DefaultView; }
        }

        public DataView LineView
        {
            get { return _lineTable.DefaultView; }
        }

        public AccountRowCollection Accounts { get { return _accountRows; } }

        /// <summary>
        /// Each step opens and closes its own connection. If one step fails, tables loaded by
        /// earlier steps stay in place and later fields keep their previous values.
        /// </summary>
        protected void Fetch()
        {
            FetchAuditHeader();
            FetchAuditSplit();

            // Sage.NOMINAL_LEDGER for account reference lookup
            FetchNomLedger();
            FetchNomLedger2();
        }

        #region Filters, transformations etc.
        /// <summary>
        /// Only the header view is filtered, and headers dated after the given date drop out of
        /// HeaderView; lines and accounts keep their current filters.
        /// </summary>
        public void FilterBetweenDates(DateTime date)
        {
            FilterHeaderByDate(date);
        }

        /// <summary>
        /// Clears the header and line row filters and widens the account filter to the full
        /// DateTime range, from MinValue to MaxValue.
        /// </summary>
        public void ResetFilters()
        {
            FilterOFF();
            FilterLinesOff();
            FilterAccountsOff();
        }

        private void FilterLinesOff()
        {
            _lineTable.DefaultView.RowFilter = string.Empty;
        }

        private void FilterOFF()
        {
            _headerTable.DefaultView.RowFilter = string.Empty;
        }

        private void FilterAccountsOff()
        {
            _accountRows.RowFilter = string.Empty;
            _accountRows.RowFilterFrom = DateTime.MinValue;
            _accountRows.RowFilterTo = DateTime.MaxValue;
        }

        private void FilterHeaderByDate(DateTime date)
        {
            _headerTable.DefaultView.RowFilter = BetweenDates(date);
        }

        #endregion Filters, transformations etc.

        #region Private methods

        private void FetchAuditHeader()
        {
            using (var odbcConn = new OdbcConnection(_connectionString))
            {
                using (var da = new AuditHeaderAccessor{OdbcConn = odbcConn})
                {
                    // With constraints off, rows that break the dataset's keys or relations do not
                    // make the fill throw when only this one table is loaded.
                    var dataSet =
                        new STAGINGDataSet
                        {
                            EnforceConstraints = false
                        };
                    var table = dataSet.AUDIT_HEADER;

                    da.FillDataTable(table);
                    _headerTable = table;
                }
            }
        }

        private void FetchAuditSplit()
        {
            using (var odbcConn = new OdbcConnection(_connectionString))
            {
                using (var da = new AuditSplitAccessor{OdbcConn = odbcConn})
                {
                    var dataSet =
                        new STAGINGDataSet
                        {
                            EnforceConstraints = false
                        };
                    var table = dataSet.AUDIT_SPLIT;

                    da.FillDataTable(table);
                    _lineTable = table;
                }
            }
        }

        private void FetchNomLedger()
        {
            using (var odbcConn = new OdbcConnection(_connectionString))
            {
                // The collection is created before the connection opens, so if Open or the query
                // fails, the field already holds an empty collection.
                _accountRows = new AccountRowCollection();
                using (var odbcCmd = new OdbcCommand(AccountRow.GetCommand(), odbcConn))
                {
                    odbcConn.Open();
                    using (var odbcReader = odbcCmd.ExecuteReader())
                    {
                        while (odbcReader.Read())
                        {
                            var row = AccountRow.FromDataReader(odbcReader);
                            _accountRows.Add(row);
                        }
                    }
                }
            }
        }

        private void FetchNomLedger2()
        {
            using (var odbcConn = new OdbcConnection(_connectionString))
            {
                using (var da = new NominalLedgerAccessor{OdbcConn = odbcConn})
                {
                    var dataSet =
                        new STAGINGDataSet
                        {
                            EnforceConstraints = false
                        };
                    var table = dataSet.NOMINAL_LEDGER;

                    da.FillDataTable(table);
                }
            }
        }

        /// <summary>
        /// Keeps headers whose CONSOLIDATED value, converted to a date, is on or before the given
        /// date. The invariant culture makes "d" render as MM/dd/yyyy, so 5 March 2024 gives "&lt;=
        /// #03/05/2024#" whatever the machine's locale.
        /// </summary>
        private string BetweenDates(DateTime date)
        {
            return string.Format(CultureInfo.InvariantCulture.DateTimeFormat,
                "convert(DATETIME, [CONSOLIDATED]) <= #{0:d}#",
                date);
        }

        #endregion Private methods
    }
}
