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
    /// connection, both ids and the reference, and each step receives the previous step's result.
    /// </summary>
    public class RCC
    {
        private readonly SQLiteConnection _connection;
        private readonly int _firstId;
        private readonly int _secondId;
        private readonly string _reference;
        public RCC(SQLiteConnection connection, int firstId, int secondId, string reference)
        {
            this._connection = connection;
            this._firstId = firstId;
            this._secondId = secondId;
            this._reference = reference;
        }

        public (InsertReturnWithJournals salesClients, InsertReturnWithJournals purchaseClients, InsertReturn import) BC(Action<int, object> progress)
        {
            try
            {
                JBC salesStep = new JBC(this._connection, this._firstId, _secondId, _reference);
                InsertReturnWithJournals salesClients = salesStep.Post(progress) as InsertReturnWithJournals;
                // The purchase step is given the sales result, so sales must load first. If Post
                // does not return an InsertReturnWithJournals, the "as" cast yields null, which is passed on.
                DBC purchaseStep = new DBC(this._connection, this._firstId, _secondId, _reference, salesClients);
                InsertReturnWithJournals purchaseClients = purchaseStep.Post(progress) as InsertReturnWithJournals;
                // The import step depends on the purchase result.
                BCC importStep = new BCC(this._connection, this._firstId, _secondId, _reference, purchaseClients);
                InsertReturn import = importStep.Post(progress);

                return (salesClients, purchaseClients, import);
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
