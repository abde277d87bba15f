namespace A
{
    using System;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.Linq.Expressions;
    using DataAccessDB;
    using DataProviderSage;
    using DataProviderSage.OdbcStage;
    using Devart.Data.SQLite;
    using Common.Logging;
    using ApplicationServices;
    using BeldeTro;
    using DataPipe.RhinoEtl.PrePosIt;
    using System.Security.Cryptography;

    /// <summary>
    /// Runs one import pass over a single SQLite connection. The three steps share the same
    /// connection, both ids and the connection string, and each step receives the previous step's result.
    /// </summary>
    public class TransactionPump
    {
        private readonly SQLiteConnection _connection;
        private readonly int _importId;
        private readonly int _clientId;
        private readonly string _connectionString;
        public TransactionPump(SQLiteConnection connection, int importId, int clientId, string connectionString)
        {
            this._connection = connection;
            this._importId = importId;
            this._clientId = clientId;
            this._connectionString = connectionString;
        }

        public (InsertReturnWithJournals headers, InsertReturnWithJournals splits, InsertReturn usages) InsertTransactions(Action<int, object> progress)
        {
            try
            {
                LedgerHeaderStage headerStage = new LedgerHeaderStage(this._connection, this._importId, _clientId, _connectionString);
                InsertReturnWithJournals headers = headerStage.Post(progress) as InsertReturnWithJournals;
                // The split stage is given the header result, so headers must load first. If Post
                // does not return an InsertReturnWithJournals, the "as" cast yields null, which is passed on.
                LedgerSplitStage splitStage = new LedgerSplitStage(this._connection, this._importId, _clientId, _connectionString, headers);
                InsertReturnWithJournals splits = splitStage.Post(progress) as InsertReturnWithJournals;
                // The usage stage depends on the split result.
                LedgerUsageStage usageStage = new LedgerUsageStage(this._connection, this._importId, _clientId, _connectionString, splits);
                InsertReturn usages = usageStage.Post(progress);

                return (headers, splits, usages);
            }
            catch (Exception ex)
            {
                ILog log = Common.Logging.LogManager.GetLogger(PCC.T(10502));
                log.Error(PCC.T(10515) + Environment.NewLine + PCC.T(10550) + ex.Message + PCC.T(10550) + Environment.NewLine + PCC.T(10550) + ex.StackTrace);
            }

            // Only reached after a failure. All three results are null, even for steps that
            // completed, so callers must check for null.
            return (null, null, null);
        }
    }
}
