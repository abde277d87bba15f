using System;
using System.Collections.Generic;
using System.Data.Odbc;
using DataPipe.DataPump;
using DataPipe.RhinoEtl.PrePosIt;
using Devart.Data.SQLite;

namespace A
{
    /// <summary>
    /// Header stage of the transaction pump: clears the client's earlier ledger data, then imports
    /// the ledger headers from the ODBC source into SalesLedgerHeader, PurchaseLedgerHeader and
    /// JournalLedgerHeader. The returned InsertReturnWithJournals maps source header numbers to the
    /// new ids, one dictionary per ledger, for the split stage.
    /// </summary>
    public class LedgerHeaderStage : FXTradeBaseOperation
    {
        private readonly string sourceConnectionString;

        public LedgerHeaderStage(SQLiteConnection connection, int importId, int clientId, string connectionString) : base(connection, importId, clientId)
        {
            sourceConnectionString = connectionString;
        }

        /// <summary>
        /// A sales or purchase header goes to its ledger only when its account reference is one of
        /// the client's sales or purchase clients; every other header is a journal, which keeps the
        /// account reference itself. Allocations are saved only after every row has been written.
        /// </summary>
        public override InsertReturn Post(Action<int, object> progress)
        {
            GetRowCount();
            var salesClients = GetCustomerData("SalesClient");
            var purchaseClients = GetCustomerData("PurchaseClient");

            using (var connection = new OdbcConnection(sourceConnectionString))
            using (var command = new OdbcCommand(LedgerHeader.GetSelectQuery(), connection))
            using (var scommand = CreateInsertCommand(LedgerType.SalesLedger, "SalesClientId"))
            using (var pcommand = CreateInsertCommand(LedgerType.PurchaseLedger, "PurchaseClientId"))
            using (var jcommand = CreateInsertCommand(LedgerType.JournalLedger, "AccountReference"))
            {
                connection.Open();
                using (var reader = command.ExecuteReader())
                {
                    var salesId = _keyTableHandler.GetLastAllocation(TableNames.SalesLedgerHeader.ToString());
                    var purchaseId = _keyTableHandler.GetLastAllocation(TableNames.PurchaseLedgerHeader.ToString());
                    var journalId = _keyTableHandler.GetLastAllocation(TableNames.JournalLedgerHeader.ToString());
                    var count = 0;
                    var result = new InsertReturnWithJournals();
                    while (reader.Read())
                    {
                        var row = LedgerHeader.FromReader(reader);
                        count++;
                        if (TransactionTypeLedger.IsSales(row.Type) && salesClients.TryGetValue(row.AccountReference, out var salesClientId))
                        {
                            Insert(scommand, row, ++salesId, salesClientId, LedgerType.SalesLedger);
                            result.Inserted += 1;
                            result.RecordToId[row.HeaderNumber] = salesId;
                        }
                        else if (TransactionTypeLedger.IsPurchase(row.Type) && purchaseClients.TryGetValue(row.AccountReference, out var purchaseClientId))
                        {
                            Insert(pcommand, row, ++purchaseId, purchaseClientId, LedgerType.PurchaseLedger);
                            result.InsertedOther += 1;
                            result.RecordToIdOther[row.HeaderNumber] = purchaseId;
                        }
                        else
                        {
                            Insert(jcommand, row, ++journalId, row.AccountReference, LedgerType.JournalLedger);
                            result.InsertedJournals += 1;
                            result.RecordToIdJournals[row.HeaderNumber] = journalId;
                        }

                        Report(progress, count);
                    }

                    _keyTableHandler.UpdateAllocation(TableNames.SalesLedgerHeader.ToString(), salesId);
                    _keyTableHandler.UpdateAllocation(TableNames.PurchaseLedgerHeader.ToString(), purchaseId);
                    _keyTableHandler.UpdateAllocation(TableNames.JournalLedgerHeader.ToString(), journalId);
                    return result;
                }
            }
        }

        /// <summary>
        /// Deletes the usages, splits and headers of every earlier import of the client, in that
        /// order, and returns the number of rows deleted.
        /// </summary>
        public override int GetRowCount()
        {
            var count = 0;
            foreach (var ledger in new[] { "SalesLedger", "PurchaseLedger", "JournalLedger" })
            {
                count += RunCommand(string.Format("DELETE FROM {0}Usage WHERE {0}SplitId IN (SELECT a.Id FROM {0}Split AS a JOIN {0}Header AS b ON a.{0}HeaderId = b.Id JOIN Imports AS i ON b.ImportId = i.Id AND i.ClientId = ?)", ledger));
                count += RunCommand(string.Format("DELETE FROM {0}Split WHERE {0}HeaderId IN (SELECT b.Id FROM {0}Header AS b JOIN Imports AS i ON b.ImportId = i.Id AND i.ClientId = ?)", ledger));
                count += RunCommand(string.Format("DELETE FROM {0}Header WHERE ImportId IN (SELECT Id FROM Imports AS i WHERE i.ClientId = ?)", ledger));
            }
            return count;
        }

        /// <summary>
        /// The client's sales or purchase clients, id by package reference.
        /// </summary>
        private Dictionary<string, int> GetCustomerData(string table)
        {
            var result = new Dictionary<string, int>();
            using (var command = new SQLiteCommand(string.Format("SELECT {0}SageId, Id FROM {0} WHERE ClientId = ?", table), DbConnection))
            {
                command.Parameters.Add(new SQLiteParameter { DbType = System.Data.DbType.Int32, Value = ClientId });
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result[reader.GetString(0)] = reader.GetInt32(1);
                    }
                }
            }
            return result;
        }

        private SQLiteCommand CreateInsertCommand(LedgerType ledgerType, string clientColumn)
        {
            var command = DbConnection.CreateCommand();
            command.CommandText = string.Format("INSERT INTO {0}Header (Id, TransactionTypeId, {1}, Date, Details, DueDate, GrossAmount, InvoiceReference, "
                                                + "InvoiceReferenceNumeric, NetAmount, PaidFlag, TaxAmount, TransactionNumber, ImportId, Deleted, CreatedDate, "
                                                + "ModifiedDate, HeaderNumber) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", ledgerType, clientColumn);
            for (var i = 0; i < 18; i++)
            {
                command.Parameters.Add(new SQLiteParameter());
            }
            return command;
        }

        /// <summary>
        /// Each insert must write exactly one row; any other count stops the import.
        /// </summary>
        private void Insert(SQLiteCommand command, LedgerHeader row, int id, object client, LedgerType ledgerType)
        {
            command.Parameters[0].Value = id;
            command.Parameters[1].Value = _accountTypeDictionary.CheckInsertCode(row.Type);
            command.Parameters[2].Value = client;
            command.Parameters[3].Value = row.Date;
            command.Parameters[4].Value = row.Details;
            command.Parameters[5].Value = NullableHelper.CheckNullableDate(row.DueDate);
            command.Parameters[6].Value = row.GrossAmount;
            command.Parameters[7].Value = row.InvoiceReference;
            command.Parameters[8].Value = row.InvoiceReferenceNumeric;
            command.Parameters[9].Value = row.NetAmount;
            command.Parameters[10].Value = row.ExchangeFlag;
            command.Parameters[11].Value = row.TaxAmount;
            command.Parameters[12].Value = row.TranNumber;
            command.Parameters[13].Value = ImportId;
            command.Parameters[14].Value = row.DeletedFlag;
            command.Parameters[15].Value = NullableHelper.CheckNullableDate(row.RecordCreateDate);
            command.Parameters[16].Value = NullableHelper.CheckNullableDate(row.RecordModifyDate);
            command.Parameters[17].Value = row.HeaderNumber;
            if (command.ExecuteNonQuery() != 1)
                throw new Exception(string.Format("An error occurred when writing {0} ledger header row", ledgerType));
        }
    }
}
