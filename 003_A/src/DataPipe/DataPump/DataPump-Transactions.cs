/*
 * Copies transaction data from an ODBC source into a SQLite database in staged passes that build
 * on one another. TransactionPump runs a header stage, then a split stage that receives the header
 * stage's mapped result, then TransactionUsageStage, which receives the split stage's mapped
 * result. TransactionUsageStage sends each usage row to the sales, purchase or journal ledger
 * insert and links it to the id already given to its split. New ids come from an allocator: each
 * stage reads the last allocated value, counts upward from it and writes the allocation back after
 * its loop. TransactionDataStage deletes the current import and client's TRANSACTION_DATA rows and
 * reloads them, and JournalDataStage reuses that insert path for an in-memory list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using CuttingEdge.Conditions;
using Devart.Data.SQLite;

// ReSharper disable InconsistentNaming


namespace DataPipe.DataPump
{

    /// <summary>
    /// Inserts each usage row into one of three ledger tables and returns a MappedStageResult whose
    /// maps link each usage number to the new ledger id.
    /// </summary>
    public class TransactionUsageStage : PumpStage
    {
        private readonly string _connectionString;
        /// <summary>
        /// Split-stage result: RecordToId holds sales splits, RecordToIdOther purchase splits and
        /// RecordToIdJournals journal splits, each keyed by split number.
        /// </summary>
        private readonly MappedStageResult _splits;

        public TransactionUsageStage(SQLiteConnection connection, int importId, int clientId, string connectionString, MappedStageResult splits) : base(connection, importId, clientId)
        {
            _connectionString = connectionString;
            _splits = splits;
        }

        /// <summary>
        /// Builds one insert command per ledger on the SQLite connection and reuses it for every
        /// row, changing only parameter values. Rows are read from the ODBC source, which is a
        /// different connection from the SQLite target.
        /// </summary>
        public override StageResult Import(Action<int, object> progress)
        {
            var connection = new OdbcConnection(_connectionString);
            using (connection)
            {
                var query = UsageRecord.SelectQuery();
                using (var command = new OdbcCommand(query, connection))
                {
                    using (var salesCommand = CreateLedgerCommand(LedgerType.SalesLedger))
                    using (var purchaseCommand = CreateLedgerCommand(LedgerType.PurchaseLedger))
                    using (var journalCommand = CreateLedgerCommand(LedgerType.JournalLedger))
                    {
                        connection.Open();

                        // The reader is disposed in the finally block below, so it is closed even
                        // when an insert throws.
                        var reader = command.ExecuteReader();

                        try
                        {

                            // Each ledger keeps its own id sequence. For example, if the last
                            // sales allocation is 100 and three sales rows arrive, they get ids
                            // 101, 102 and 103, and 103 is written back.
                            var lastSalesId = Allocator.GetLastAllocation(TableName.SalesOrderEntry.ToString());
                            var lastPurchaseId = Allocator.GetLastAllocation(TableName.PurchaseOrderEntry.ToString());
                            var lastJournalId = Allocator.GetLastAllocation(TableName.JournalEntry.ToString());
                            var count = 0;
                            var salesId = lastSalesId;
                            var purchaseId = lastPurchaseId;
                            var journalId = lastJournalId;

                            var result = new MappedStageResult();

                            while (reader.Read())
                            {
                                // The running count includes every row read, whichever ledger it
                                // goes to.
                                var record = UsageRecord.FromReader(reader);

                                count += 1;
                                int affected;

                                // The ledger choice also decides which split map the split id is
                                // looked up in. GetLedgerType has already checked that the split
                                // number is present for sales and purchase rows.
                                var ledgerType = GetLedgerType(record);

                                switch (ledgerType)
                                {
                                    case LedgerType.SalesLedger:
                                        salesId += 1;
                                        // The split id becomes the row's link to its parent split.
                                        // This lookup cannot miss, because GetLedgerType returns
                                        // SalesLedger only when the key exists.
                                        SetParameters(salesCommand, record, salesId, _splits.RecordToId[record.SplitNumber]);
                                        affected = salesCommand.ExecuteNonQuery();
                                        // Throws unless exactly one row was affected, which ends
                                        // the import before any allocation is written back.
                                        CheckInserted(affected, LedgerType.SalesLedger);
                                        result.Inserted += 1;
                                        // Maps the source usage number to the new id; a repeated
                                        // usage number keeps only the last id.
                                        result.RecordToId[record.UsageNumber] = salesId;
                                        break;
                                    case LedgerType.PurchaseLedger:
                                        purchaseId += 1;
                                        SetParameters(purchaseCommand, record, purchaseId, _splits.RecordToIdOther[record.SplitNumber]);
                                        affected = purchaseCommand.ExecuteNonQuery();
                                        CheckInserted(affected, LedgerType.PurchaseLedger);
                                        result.InsertedOther += 1;
                                        result.RecordToIdOther[record.UsageNumber] = purchaseId;
                                        break;
                                    case LedgerType.JournalLedger:
                                        journalId += 1;
                                        // Journal rows get no key check before this point, so a
                                        // split number absent from RecordToIdJournals raises
                                        // KeyNotFoundException here.
                                        SetParameters(journalCommand, record, journalId, _splits.RecordToIdJournals[record.SplitNumber]);
                                        affected = journalCommand.ExecuteNonQuery();
                                        CheckInserted(affected, LedgerType.JournalLedger);
                                        result.InsertedJournals += 1;
                                        result.RecordToIdJournals[record.UsageNumber] = journalId;
                                        break;
                                    default:
                                        // GetLedgerType returns only the three values handled
                                        // above, so this branch is a guard.
                                        throw new ArgumentOutOfRangeException();
                                }

                                // Called after every row with the running count of rows read so
                                // far.
                                CommitInterval(progress, count);
                            }

                            // Writes back the last id used for each ledger. A ledger with no rows
                            // writes back its starting value unchanged.
                            Allocator.UpdateAllocation(TableName.SalesOrderEntry.ToString(), salesId, 0);
                            Allocator.UpdateAllocation(TableName.PurchaseOrderEntry.ToString(), purchaseId, 0);
                            Allocator.UpdateAllocation(TableName.JournalEntry.ToString(), journalId, 0);

                            return result;
                        }
                        finally
                        {
                            reader?.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the twelve positional parameters, whose order must match the order in which
        /// CreateLedgerCommand adds them. The row type goes through InsertCodes.CheckInsertCode
        /// before it is stored.
        /// </summary>
        private void SetParameters(SQLiteCommand command, UsageRecord record, int id, int splitId)
        {
            command.Parameters[0].Value = id;
            command.Parameters[1].Value = splitId;
            command.Parameters[2].Value = record.Date;
            command.Parameters[3].Value = record.Amount;
            command.Parameters[4].Value = record.Details;
            command.Parameters[5].Value = InsertCodes.CheckInsertCode(record.Type);
            command.Parameters[6].Value = record.UsageNumber;
            command.Parameters[7].Value = record.SplitNumber;
            command.Parameters[8].Value = record.SplitCrossRef;
            command.Parameters[9].Value = record.DeletedFlag;
            command.Parameters[10].Value = record.CreatedDate;
            command.Parameters[11].Value = record.ModifiedDate;
        }

        /// <summary>
        /// Any affected count other than one, including zero, throws an exception naming the ledger
        /// type.
        /// </summary>
        private void CheckInserted(int affected, LedgerType ledgerType)
        {
            if (affected != 1) throw new Exception($"Inserting failed of type {ledgerType}");
        }

        /// <summary>
        /// Builds an insert for one ledger by formatting UsageSql.InsertTemplate with the enum's
        /// name in all four placeholders. The twelve unnamed parameters are bound by position only.
        /// </summary>
        private SQLiteCommand CreateLedgerCommand(LedgerType ledgerType)
        {
            var command = DbConnection.CreateCommand();

            command.CommandText = string.Format(UsageSql.InsertTemplate, ledgerType, ledgerType, ledgerType, ledgerType);


            var idParameter = new SQLiteParameter { DbType = DbType.Int32 };
            var splitIdParameter = new SQLiteParameter { DbType = DbType.Int32 };
            var dateParameter = new SQLiteParameter { DbType = DbType.DateTime };
            var amountParameter = new SQLiteParameter { DbType = DbType.Decimal };
            var detailsParameter = new SQLiteParameter { DbType = DbType.String };
            var typeParameter = new SQLiteParameter { DbType = DbType.String };
            var usageNumberParameter = new SQLiteParameter { DbType = DbType.Int32 };
            var splitNumberParameter = new SQLiteParameter { DbType = DbType.Int32 };
            var splitCrossRefParameter = new SQLiteParameter { DbType = DbType.Int32 };
            var deletedParameter = new SQLiteParameter { DbType = DbType.Boolean };

            var createdParameter = new SQLiteParameter { DbType = DbType.DateTime };
            var modifiedParameter = new SQLiteParameter { DbType = DbType.DateTime };

            // Clears the collection so that the positions start at zero and line up with the
            // indexes used in SetParameters.
            command.Parameters.Clear();
            var addedId = command.Parameters.Add(idParameter);
            var addedSplitId = command.Parameters.Add(splitIdParameter);
            var addedDate = command.Parameters.Add(dateParameter);
            var addedAmount = command.Parameters.Add(amountParameter);
            var addedDetails = command.Parameters.Add(detailsParameter);
            var addedType = command.Parameters.Add(typeParameter);
            var addedUsageNumber = command.Parameters.Add(usageNumberParameter);
            var addedSplitNumber = command.Parameters.Add(splitNumberParameter);
            var addedSplitCrossRef = command.Parameters.Add(splitCrossRefParameter);
            var addedDeleted = command.Parameters.Add(deletedParameter);
            command.Parameters.Add(createdParameter);
            command.Parameters.Add(modifiedParameter);


            return command;
        }

        /// <summary>
        /// Sends a row to sales only when its type is a sales code and its split number is in the
        /// sales split map, and to purchase only when the same holds for purchases. Every other row
        /// goes to journal, including a sales-type row whose split was not mapped.
        /// </summary>
        private LedgerType GetLedgerType(UsageRecord record)
        {
            if (LedgerTypeCodes.IsSalesType(record.Type)) if (_splits.RecordToId.ContainsKey(record.SplitNumber)) return LedgerType.SalesLedger;
            if (LedgerTypeCodes.IsPurchaseType(record.Type)) if (_splits.RecordToIdOther.ContainsKey(record.SplitNumber)) return LedgerType.PurchaseLedger;

            return LedgerType.JournalLedger;
        }
    }

    /// <summary>
    /// Runs TransactionDataStage's delete-then-insert Import, but inserts the supplied journal list
    /// instead of reading rows from a source query.
    /// </summary>
    public class JournalDataStage : TransactionDataStage
    {
        private readonly List<TransactionRecord> _journals;


        public JournalDataStage(SQLiteConnection connection, int importId, int clientId, List<TransactionRecord> journals) : base(connection, importId, clientId, JournalSource.ConnectionString)
        {
            _journals = journals;
        }

        /// <summary>
        /// Requires the SQLite connection to be non-null and already open, and fails with an
        /// exception otherwise. Each journal gets the next id after the last allocation; an empty
        /// list inserts nothing and records a count of zero.
        /// </summary>
        protected override int InsertRows(Action<int, object> progress)
        {
            var _ = Condition.Requires(DbConnection).IsNotNull();
            var openState = Condition.Requires(DbConnection.State).IsEqualTo(ConnectionState.Open);

            using (var command = CreateInsertCommand())
            {
                var lastId = Allocator.GetLastAllocation("4397");
                var count = 0;

                var id = lastId;

                foreach (var journal in _journals)
                {
                    count += 1;
                    id += 1;

                    SetParameters(command, journal, id);

                    var affected = command.ExecuteNonQuery();
                    CommitInterval(progress, count);
                }

                // Records the starting id together with the number of rows inserted, under the
                // same allocation key that TransactionDataStage uses.
                Allocator.UpdateAllocation("4397", lastId, count);

                return count;
            }
        }
    }

    /// <summary>
    /// Replaces the current import and client's TRANSACTION_DATA rows with rows read from an ODBC
    /// source through the supplied connection string.
    /// </summary>
    public class TransactionDataStage : PumpStage
    {
        private readonly string _connectionString;

        public TransactionDataStage(SQLiteConnection connection, int importId, int clientId, string connectionString) : base(connection, importId, clientId)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// Deletes before inserting, so running the stage again for the same import and client
        /// replaces its rows rather than adding to them. InsertRows is virtual, so
        /// JournalDataStage's override runs here for that subclass.
        /// </summary>
        public override StageResult Import(Action<int, object> progress)
        {
            Count();

            var deleted = DeleteExisting();
            var inserted = InsertRows(progress);
            return new StageResult { Inserted = inserted };
        }

        public int DeleteExisting()
        {
            var sql = "DELETE FROM TRANSACTION_DATA WHERE " + "Import_ID = @p0 and Client_ID = @p1";

            using (var command = new SQLiteCommand(sql, DbConnection))
            {
                var importIdParameter = new SQLiteParameter { DbType = DbType.Int32 };

                command.Parameters.Clear();
                var addedImportId = command.Parameters.Add(importIdParameter);

                var clientIdParameter = new SQLiteParameter { DbType = DbType.Int32 };

                var addedClientId = command.Parameters.Add(clientIdParameter);

                command.Parameters[0].Value = ImportId;
                command.Parameters[1].Value = ClientId;

                var affected = command.ExecuteNonQuery();

                return affected;
            }
        }

        /// <summary>
        /// Counts the rows for this import and client through the base class's ExecuteCount, which
        /// receives the query text.
        /// </summary>
        public override int Count()
        {
            var sql = "SELECT COUNT(1) FROM TRANSACTION_DATA WHERE "+"Import_ID = @p0 and Client_ID = @p1";
            return ExecuteCount(sql);
        }

        /// <summary>
        /// Streams source rows and inserts each one with the next id, counting up from the last
        /// allocation, and returns the number of rows inserted.
        /// </summary>
        protected virtual int InsertRows(Action<int, object> progress)
        {
            var connection = new OdbcConnection(_connectionString);

            using (connection)
            {
                var query = TransactionRecord.SelectQuery();

                using (var readCommand = new OdbcCommand(query, connection))
                using (var insertCommand = CreateInsertCommand())
                {
                    connection.Open();

                    using (var reader = readCommand.ExecuteReader())
                    {
                        // Uses the same allocation key as JournalDataStage, so the two stages draw
                        // from one id sequence.
                        var lastId = Allocator.GetLastAllocation("4397");

                        var count = 0;

                        var id = lastId;

                        while (reader.Read())
                        {
                            var record = TransactionRecord.FromReader(reader);

                            count += 1;
                            id += 1;

                            SetParameters(insertCommand, record, id);

                            var affected = insertCommand.ExecuteNonQuery();

                            CommitInterval(progress, count);
                        }

                        // Records the starting id and the row count. If the source returns no
                        // rows, the count is zero.
                        Allocator.UpdateAllocation("4397", lastId, count);

                        return count;
                    }
                }
            }
        }

        /// <summary>
        /// Parameters bind by the order in which they are added, not by their variable names.
        /// Position 2 (LOAD_TRANSACTION_NUMBER) is typed Int32 and position 3 (LOAD_NOMINAL_CODE)
        /// is typed String.
        /// </summary>
        protected SQLiteCommand CreateInsertCommand()
        {
            var command = DbConnection.CreateCommand();

            // Thirteen columns are listed and thirteen parameters are created below, so the
            // positional parameter list must be kept in step with this column list.
            command.CommandText = @"INSERT INTO TRANSACTION_DATA(ID, Type, LOAD_TRANSACTION_NUMBER, 
LOAD_NOMINAL_CODE, IMPORT_ID, Details, Date, Amount, Deleted, Created, Modified, Ledger_Code, CLIENT_ID) 
VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 
        @p6, @p7, @p8, @p9, @p10, @p11, @p12)";

            var idParameter = new SQLiteParameter { DbType = DbType.Int32 };
            var typeParameter = new SQLiteParameter { DbType = DbType.String };
            var P3 = new SQLiteParameter { DbType = DbType.Int32 };
            var P2 = new SQLiteParameter { DbType = DbType.String };
            var P4 = new SQLiteParameter { DbType = DbType.Int32 };
            var P5 = new SQLiteParameter { DbType = DbType.String };
            var P7 = new SQLiteParameter { DbType = DbType.DateTime };
            var P8 = new SQLiteParameter { DbType = DbType.Decimal };
            var P9 = new SQLiteParameter { DbType = DbType.Boolean };
            var P10 = new SQLiteParameter { DbType = DbType.DateTime };
            var P11 = new SQLiteParameter { DbType = DbType.DateTime };
            var P12 = new SQLiteParameter { DbType = DbType.Int32 };
            var P13 = new SQLiteParameter { DbType = DbType.Int32 };

            command.Parameters.Clear();
            command.Parameters.Add(idParameter);
            command.Parameters.Add(typeParameter);
            var addedP3 = command.Parameters.Add(P3);
            var addedP2 = command.Parameters.Add(P2);
            var addedP4 = command.Parameters.Add(P4);
            command.Parameters.Add(P5);
            var addedP7 = command.Parameters.Add(P7);
            var addedP8 = command.Parameters.Add(P8);
            command.Parameters.Add(P9);
            command.Parameters.Add(P10);
            command.Parameters.Add(P11);
            var addedP12 = command.Parameters.Add(P12);
            command.Parameters.Add(P13);

            return command;
        }

        /// <summary>
        /// Import and client ids come from the stage rather than the record, so every row is tagged
        /// with the current run. Dates pass through DateValues.ToDbValue, and the amount is
        /// converted to decimal to match the Decimal parameter.
        /// </summary>
        protected void SetParameters(SQLiteCommand command, TransactionRecord record, int id)
        {
            command.Parameters[0].Value = id;
            command.Parameters[1].Value = InsertCodes.CheckInsertCode(record.Type);
            command.Parameters[2].Value = record.TranNumber;
            command.Parameters[3].Value = record.NominalCode;
            command.Parameters[4].Value = ImportId;
            command.Parameters[5].Value = record.Details;
            command.Parameters[6].Value = record.Date;
            command.Parameters[7].Value = Convert.ToDecimal(record.Amount);
            command.Parameters[8].Value = record.DeletedFlag;
            command.Parameters[9].Value = DateValues.ToDbValue(record.RecordCreateDate);
            command.Parameters[10].Value = DateValues.ToDbValue(record.RecordModifyDate);
            command.Parameters[11].Value = record.DeptNumber;
            command.Parameters[12].Value = ClientId;
        }
    }

    /// <summary>
    /// Runs the three transaction stages in order on one SQLite connection, using one import id,
    /// client id and source connection string.
    /// </summary>
    public class TransactionPump
    {
        private readonly SQLiteConnection _connection;

        private readonly int _importId;

        private readonly int _clientId;

        private readonly string _connectionString;

        public TransactionPump(SQLiteConnection connection, int importId, int clientId, string connectionString)
        {
            _connection = connection;
            _importId = importId;
            _clientId = clientId;
            _connectionString = connectionString;
        }

        /// <summary>
        /// The order is fixed: the split stage needs the header stage's id maps, and the usage
        /// stage needs the split stage's maps to link its rows.
        /// </summary>
        public (MappedStageResult transactions,
            MappedStageResult ledgers,
            StageResult lineEntries) InsertTransactions(Action<int, object> progress)
        {
            try
            {
                var headerStage = new TransactionHeaderStage(_connection, _importId, _clientId, _connectionString);

                var transactions = StageResults.ToMapped(headerStage.Import(progress));

                var splitStage = new TransactionSplitStage(_connection, _importId, _clientId, _connectionString, transactions);
                var ledgers = StageResults.ToMapped(splitStage.Import(progress));

                var usageStage = new TransactionUsageStage(_connection, _importId, _clientId, _connectionString, ledgers);
                var lineEntries = usageStage.Import(progress);

                return (transactions, ledgers, lineEntries);
            }
            catch (Exception exception)
            {
                // Any exception from any stage is logged with its message and stack trace under
                // the "DataPump" logger, and is not rethrown.
                var logger = Common.Logging.LogManager.GetLogger("DataPump");
                var log = logger;
                log.Error(string.Concat(new[]
                {
                    "InsertTransaction",
                    Environment.NewLine,
                    "Message: ",
                    exception.Message,
                    "Message: ",
                    Environment.NewLine,
                    "Message: ",
                    exception.StackTrace
                }));
            }

            // Reached only after a logged failure, so callers must treat all three null results as
            // a failed run.
            return (null, null, null);

        }
    }
}
