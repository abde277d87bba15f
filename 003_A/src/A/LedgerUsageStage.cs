/*
 * Copies usage rows from an ODBC source into three SQLite usage tables, one per ledger, and links
 * each row to a split imported earlier. Post reads the rows, lets GetLedgerType choose a ledger
 * from the transaction type and the split maps, fills one of three reused insert commands and
 * checks each insert. Ids continue the SalesLedger, PurchaseLedger and JournalLedger key sequences
 * that the split import also advances, so usage ids follow on from split ids. The returned result
 * maps each usage number to its new id per ledger.
 */
using DataAccessDB;
using DataPipe.DataPump;
using DataPipe.RhinoEtl.PrePosIt;
using Devart.Data.SQLite;
using System;
using System.Data.Odbc;

namespace A
{
    /// <summary>
    /// Post needs the split import's result to exist first, because every row looks up its split's
    /// database id in it.
    /// </summary>
    public class LedgerUsageStage : FXTradeBaseOperation
    {
        /// <summary>
        /// ODBC connection string; a new source connection is opened from it on each Post.
        /// </summary>
        private readonly string sourceConnectionString;
        /// <summary>
        /// Keyed by source split number: RecordToId for sales, RecordToIdOther for purchase and
        /// RecordToIdJournals for journal splits.
        /// </summary>
        private readonly InsertReturnWithJournals splitResult;

        /// <summary>
        /// The splits argument must be the InsertReturnWithJournals returned by the split import. It is keyed by source
        /// split number.
        /// </summary>
        public LedgerUsageStage(SQLiteConnection connection, int importId, int clientId, string connectionString, InsertReturnWithJournals splits) : base(connection, importId, clientId)
        {
            sourceConnectionString = connectionString;
            splitResult = splits;
        }

        /// <summary>
        /// Same shape as the split import, one level down: the row's split number finds the parent
        /// id, and the row's usage number is the key recorded for the new id.
        /// </summary>
        public override InsertReturn Post(Action<int, object> progress)
        {
            OdbcConnection sourceConnection = new OdbcConnection(sourceConnectionString);
            using (sourceConnection)
            {
                // TransactionSplit provides both the query and FromReader, so the two must agree
                // on the columns read.
                using (OdbcCommand selectCommand = new OdbcCommand(TransactionSplit.GetSelectQuery(), sourceConnection))
                {
                    // The commands are built once and reused; each row only overwrites their
                    // parameter values.
                    using (var scommand = CreateInsertCommand(LedgerType.SalesLedger))
                    {
                        using (var pcommand = CreateInsertCommand(LedgerType.PurchaseLedger))
                        {
                            using (var jcommand = CreateInsertCommand(LedgerType.JournalLedger))
                            {
                                sourceConnection.Open();
                                using (OdbcDataReader reader = selectCommand.ExecuteReader())
                                {
                                    // Starting values for the sequences. If the split import left
                                    // the journal sequence at 250, the first journal usage row
                                    // gets 251.
                                    var lastDbSalesLedgerIndex = _keyTableHandler.GetLastAllocation(KeySequences.SalesLedger.ToString());
                                    var lastDbPurchaseLedgerIndex = _keyTableHandler.GetLastAllocation(KeySequences.PurchaseLedger.ToString());
                                    var lastDbJournalLedger = _keyTableHandler.GetLastAllocation(KeySequences.JournalLedger.ToString());
                                    // Total rows read across all ledgers, used for progress and
                                    // passed to each UpdateAllocation call.
                                    var count = 0;
                                    var dbSalesLedgerIndex = lastDbSalesLedgerIndex;
                                    var dbPurchaseLedgerIndex = lastDbPurchaseLedgerIndex;
                                    var dbJournalLedgerIndex = lastDbJournalLedger;
                                    var result = new InsertReturnWithJournals();
                                    while (reader.Read())
                                    {
                                        var row = TransactionSplit.FromReader(reader);
                                        count++;
                                        int res;
                                        // Sales or purchase is returned only when the split number
                                        // is in that ledger's map, so the lookups in those two
                                        // cases find their key.
                                        switch (GetLedgerType(row))
                                        {
                                            case LedgerType.SalesLedger:
                                                // Incrementing before use keeps the last allocated
                                                // id from being reused.
                                                dbSalesLedgerIndex += 1;
                                                // The fourth argument is the split's database id,
                                                // written to the {0}SplitId column.
                                                SetParameters(scommand, row, dbSalesLedgerIndex, splitResult.RecordToId[row.SplitNumber]);
                                                res = scommand.ExecuteNonQuery();
                                                // Throws unless exactly one row was inserted; the
                                                // allocation updates below are then skipped.
                                                CheckInserted(res, LedgerType.SalesLedger);
                                                result.Inserted += 1;
                                                // Keyed by usage number; a repeated usage number
                                                // keeps only the later id.
                                                result.RecordToId[row.UsageNumber] = dbSalesLedgerIndex;

                                                break;
                                            case LedgerType.PurchaseLedger:
                                                dbPurchaseLedgerIndex += 1;
                                                SetParameters(pcommand, row, dbPurchaseLedgerIndex, splitResult.RecordToIdOther[row.SplitNumber]);
                                                res = pcommand.ExecuteNonQuery();
                                                CheckInserted(res, LedgerType.PurchaseLedger);
                                                result.InsertedOther += 1;
                                                result.RecordToIdOther[row.UsageNumber] = dbPurchaseLedgerIndex;
                                                break;
                                            case LedgerType.JournalLedger:
                                                dbJournalLedgerIndex += 1;
                                                // Sales or purchase types also reach this case when
                                                // their split is not in those maps, so their split
                                                // number must be in RecordToIdJournals.
                                                SetParameters(jcommand, row, dbJournalLedgerIndex, splitResult.RecordToIdJournals[row.SplitNumber]);
                                                res = jcommand.ExecuteNonQuery();
                                                CheckInserted(res, LedgerType.JournalLedger);
                                                result.InsertedJournals += 1;
                                                result.RecordToIdJournals[row.UsageNumber] = dbJournalLedgerIndex;
                                                break;
                                            default:
                                                throw new ArgumentOutOfRangeException();
                                        }

                                        // Progress is reported after each row with the running
                                        // count.
                                        Report(progress, count);
                                    }
                                    // Reached only when every row was inserted; each sequence gets
                                    // the last index it used, or its starting value if no rows
                                    // went to that ledger, plus the total row count.
                                    _keyTableHandler.UpdateAllocation(KeySequences.SalesLedger.ToString(), dbSalesLedgerIndex, count);
                                    _keyTableHandler.UpdateAllocation(KeySequences.PurchaseLedger.ToString(), dbPurchaseLedgerIndex, count);
                                    _keyTableHandler.UpdateAllocation(KeySequences.JournalLedger.ToString(), dbJournalLedgerIndex, count);
                                    // Returning from inside the using blocks still disposes the
                                    // reader, the commands and the connection.
                                    return result;
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Sets twelve values by index, matching the Add order in CreateInsertCommand and the
        /// column list of its SQL.
        /// </summary>
        private void SetParameters(SQLiteCommand command, TransactionSplit row, int dbIndex, int splitId)
        {
            command.Parameters[0].Value = dbIndex;
            // splitId is the split's database id, while index 7 carries the source split number.
            command.Parameters[1].Value = splitId;
            command.Parameters[2].Value = row.Date;
            // Amount goes into the decimal parameter at index 3, the Amount column.
            command.Parameters[3].Value = row.Amount;
            command.Parameters[4].Value = row.Details;
            // The type is translated through _accountTypeDictionary.CheckInsertCode and stored as
            // TransactionTypeId.
            command.Parameters[5].Value = _accountTypeDictionary.CheckInsertCode(row.Type);

            // UsageNumber fills the TransactionNumber column.
            command.Parameters[6].Value = row.UsageNumber;


            command.Parameters[7].Value = row.SplitNumber;
            // SplitCrossRef fills the {0}SplitCrossReference column.
            command.Parameters[8].Value = row.SplitCrossRef;
            command.Parameters[9].Value = row.DeletedFlag;
            command.Parameters[10].Value = row.CreatedDate;
            command.Parameters[11].Value = row.ModifiedDate;
        }

        /// <summary>
        /// Zero or more than one affected row throws, with the ledger name in the message.
        /// </summary>
        private void CheckInserted(int insertedRows, LedgerType ledgerType)
        {
            if (insertedRows != 1)
                throw new Exception(string.Format("Cannot insert entry into split {0}", ledgerType));
        }

        private SQLiteCommand CreateInsertCommand(LedgerType ledgerType)
        {
            // Created on DbConnection, so the inserts go to the SQLite database and not to the
            // ODBC source.
            var result = DbConnection.CreateCommand();
            // The ledger type forms the table name and the split id, number and cross reference
            // column names.
            result.CommandText = string.Format(@"INSERT INTO {0}Usage(
                                                    Id,
                                                    {0}SplitId,
                                                    Date,
                                                    Amount,
                                                    Details,
                                                    TransactionTypeId,
                                                    TransactionNumber,
                                                    {0}SplitNumber,
                                                    {0}SplitCrossReference,
                                                    Deleted,
                                                    CreatedDate,
                                                    ModifiedDate
                                                    ) VALUES (
                                                    :Id,
                                                    :{0}SplitId,
                                                    :Date,
                                                    :Amount,
                                                    :Details,
                                                    :TransactionTypeId,
                                                    :TransactionNumber,
                                                    :{0}SplitNumber,
                                                    :{0}SplitCrossReference,
                                                    :Deleted,
                                                    :CreatedDate,
                                                    :ModifiedDate
                                                    )
                ;", ledgerType, ledgerType, ledgerType, ledgerType);

            // As in the split import, the variable names here do not match the columns; the
            // position in the Add sequence decides what each parameter carries.
            var dbIndexParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Int32
            };

            var dateParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Date
            };

            var convertedTaxCodeParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Int64
            };

            var detailsParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.String
            };

            // Added fourth, so it holds Amount.
            var grossAmountParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Decimal
            };

            // Added second, so it carries the split id.
            var headerIdParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Int32
            };

            var deletedFlagParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Int32
            };

            var createDateParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Date
            };

            var modifyDateParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Date
            };

            // Added seventh, so it carries TransactionNumber, which is filled from the usage
            // number.
            var exportCodeParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Int32
            };

            // Added eighth, so it carries the source split number.
            var exportRefParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Int32
            };

            var splitCrossRefParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Int32
            };

            // Binding is positional. The order of these Add calls follows the column list, so each
            // index in SetParameters reaches a parameter typed for its column.
            result.Parameters.Clear();
            result.Parameters.Add(dbIndexParameter);
            result.Parameters.Add(headerIdParameter);
            result.Parameters.Add(dateParameter);
            result.Parameters.Add(grossAmountParameter);
            result.Parameters.Add(detailsParameter);

            result.Parameters.Add(convertedTaxCodeParameter);

            result.Parameters.Add(exportCodeParameter);
            result.Parameters.Add(exportRefParameter);
            result.Parameters.Add(splitCrossRefParameter);
            result.Parameters.Add(deletedFlagParameter);
            result.Parameters.Add(createDateParameter);
            result.Parameters.Add(modifyDateParameter);
            
            // Returned with twelve parameters at indexes 0 to 11.
            return result;
        }


        /// <summary>
        /// Same rule as the split import, but keyed by split number: a sales type whose split
        /// number is in RecordToId becomes sales, a purchase type whose split number is in
        /// RecordToIdOther becomes purchase, and every other row becomes journal. For example, a
        /// purchase-type row whose split was written to the journal table has a split number
        /// missing from RecordToIdOther, so it is written as a journal usage too.
        /// </summary>
        private LedgerType GetLedgerType(TransactionSplit row)
        {
            if (TransactionTypeLedger.IsSales(row.Type))
            {
                if (splitResult.RecordToId.ContainsKey(row.SplitNumber)) return LedgerType.SalesLedger;
            }

            if (TransactionTypeLedger.IsPurchase(row.Type))
            {
                if (splitResult.RecordToIdOther.ContainsKey(row.SplitNumber)) return LedgerType.PurchaseLedger;
            }

            return LedgerType.JournalLedger;
        }
    }
}
