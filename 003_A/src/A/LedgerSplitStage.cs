/*
 * Copies split lines from an ODBC source into three SQLite split tables, one each for the sales,
 * purchase and journal ledgers. Post streams the source rows and lets GetLedgerType pick a ledger
 * from the transaction type and the header maps passed in. It fills one of three reused insert
 * commands through SetParameters and checks each insert with CheckInserted. New ids continue each
 * ledger's key sequence from its last recorded allocation, and the sequences are written back once
 * the reader is exhausted. The result maps each source split number to its new id per ledger, and
 * the usage import takes this result as its input.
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
    /// Imports split lines from the ODBC source into the SalesLedgerSplit, PurchaseLedgerSplit and
    /// JournalLedgerSplit tables. Each line is linked to a header imported earlier, whose ids come
    /// in through the header result.
    /// </summary>
    public class LedgerSplitStage : FXTradeBaseOperation
    {
        /// <summary>
        /// Connection string for the ODBC source; Post opens a new connection from it on each call
        /// and disposes it at the end.
        /// </summary>
        private readonly string sourceConnectionString;
        /// <summary>
        /// Header ids from the earlier import, keyed by source header number: RecordToId for sales,
        /// RecordToIdOther for purchase and RecordToIdJournals for journal. GetLedgerType checks
        /// the first two for membership, and Post reads the matching map to fill the header id
        /// column.
        /// </summary>
        private readonly InsertReturnWithJournals headerResult;

        /// <summary>
        /// The first three arguments go to the base operation; only the source connection string
        /// and the header result are kept here.
        /// </summary>
        public LedgerSplitStage(SQLiteConnection connection, int importId, int clientId, string connectionString, InsertReturnWithJournals headers) : base(connection, importId, clientId)
        {
            sourceConnectionString = connectionString;
            headerResult = headers;
        }

        /// <summary>
        /// Each split row gets the next index in its own ledger sequence, starting after the last
        /// allocation recorded for that ledger. The returned InsertReturnWithJournals maps source split numbers to the
        /// new indexes, so a later import can link to these splits.
        /// </summary>
        public override InsertReturn Post(Action<int, object> progress)
        {
            // The using block disposes the source connection when Post returns or throws, so a
            // failed insert does not leave it open.
            OdbcConnection sourceConnection = new OdbcConnection(sourceConnectionString);
            using (sourceConnection)
            {
                // TransactionDetail supplies both the select text and FromReader, so any change to
                // the selected columns must be matched in the reader mapping.
                using (OdbcCommand selectCommand = new OdbcCommand(TransactionDetail.GetSelectQuery(), sourceConnection))
                {
                    // The three insert commands are built once per call and reused for every row;
                    // only their parameter values change between rows.
                    using (var scommand = CreateInsertCommand(LedgerType.SalesLedger))
                    {
                        using (var pcommand = CreateInsertCommand(LedgerType.PurchaseLedger))
                        {
                            using (var jcommand = CreateInsertCommand(LedgerType.JournalLedger))
                            {
                                // Opened only after the SQLite commands exist; the select runs on
                                // this source connection while the inserts go through
                                // DbConnection.
                                sourceConnection.Open();
                                using (OdbcDataReader reader = selectCommand.ExecuteReader())
                                {
                                    // Starting points for the three sequences. Each id used below
                                    // is one past the previous one, so if the sales sequence last
                                    // allocated 100, the first sales split gets 101 and the next
                                    // gets 102.
                                    var lastDbSalesLedgerIndex = _keyTableHandler.GetLastAllocation(KeySequences.SalesLedger.ToString());
                                    var lastDbPurchaseLedgerIndex = _keyTableHandler.GetLastAllocation(KeySequences.PurchaseLedger.ToString());
                                    var lastDbJournalLedger = _keyTableHandler.GetLastAllocation(KeySequences.JournalLedger.ToString());
                                    // Counts every row read, whatever its ledger; it drives
                                    // progress reporting and is passed to all three
                                    // UpdateAllocation calls.
                                    var count = 0;
                                    var dbSalesLedgerIndex = lastDbSalesLedgerIndex;
                                    var dbPurchaseLedgerIndex = lastDbPurchaseLedgerIndex;
                                    var dbJournalLedgerIndex = lastDbJournalLedger;
                                    // Filled as rows go in: Inserted, InsertedOther and
                                    // InsertedJournals count rows per ledger, and the three maps
                                    // key each new id by source split number.
                                    var result = new InsertReturnWithJournals();
                                    while (reader.Read())
                                    {
                                        var row = TransactionDetail.FromReader(reader);
                                        count++;
                                        int res;
                                        // GetLedgerType returns sales or purchase only when the
                                        // header number is already in that ledger's map, so the
                                        // lookups in those two cases find their key.
                                        switch (GetLedgerType(row))
                                        {
                                            case LedgerType.SalesLedger:
                                                // Incremented before use, so the last allocation
                                                // itself is never reused as an id.
                                                dbSalesLedgerIndex += 1;
                                                SetParameters(scommand, row, dbSalesLedgerIndex, headerResult.RecordToId[row.HeaderNumber]);
                                                // ExecuteNonQuery returns the affected row count;
                                                // CheckInserted throws unless it is exactly one,
                                                // which ends the loop before the allocations are
                                                // updated.
                                                res = scommand.ExecuteNonQuery();
                                                CheckInserted(res, LedgerType.SalesLedger);
                                                result.Inserted += 1;
                                                // A split number seen twice overwrites its earlier
                                                // entry and keeps the id of the later row.
                                                result.RecordToId[row.SplitNumber] = dbSalesLedgerIndex;
                                                break;
                                            case LedgerType.PurchaseLedger:
                                                dbPurchaseLedgerIndex += 1;
                                                // RecordToIdOther holds purchase header ids;
                                                // GetLedgerType has already confirmed that the
                                                // header number is present in it.
                                                SetParameters(pcommand, row, dbPurchaseLedgerIndex, headerResult.RecordToIdOther[row.HeaderNumber]);
                                                res = pcommand.ExecuteNonQuery();
                                                CheckInserted(res, LedgerType.PurchaseLedger);
                                                result.InsertedOther += 1;
                                                result.RecordToIdOther[row.SplitNumber] = dbPurchaseLedgerIndex;
                                                break;
                                            case LedgerType.JournalLedger:
                                                dbJournalLedgerIndex += 1;
                                                // Sales or purchase types also land here when their
                                                // header is missing from those maps, so this path
                                                // relies on the header number being present in
                                                // RecordToIdJournals.
                                                SetParameters(jcommand, row, dbJournalLedgerIndex, headerResult.RecordToIdJournals[row.HeaderNumber]);
                                                res = jcommand.ExecuteNonQuery();
                                                CheckInserted(res, LedgerType.JournalLedger);
                                                result.InsertedJournals += 1;
                                                result.RecordToIdJournals[row.SplitNumber] = dbJournalLedgerIndex;
                                                break;
                                            default:
                                                throw new ArgumentOutOfRangeException();
                                        }

                                        // Report receives the running count after every row.
                                        Report(progress, count);
                                    }
                                    // Runs only after every row has been read and inserted without
                                    // error. Each sequence gets the last index it used, or its
                                    // starting value if no rows went to that ledger, together with
                                    // the total row count.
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
        /// Values are set by position, so the order here must match the order of the columns in
        /// the SQL text of CreateInsertCommand, which adds its parameters in that order too.
        /// </summary>
        private void SetParameters(SQLiteCommand command, TransactionDetail row, int dbIndex, int headerId)
        {
            // Index 0 is the new row id taken from the ledger sequence.
            command.Parameters[0].Value = dbIndex;
            // The header's database id from the header result, as opposed to the source header
            // number at index 12.
            command.Parameters[1].Value = headerId;
            command.Parameters[2].Value = row.Date;
            // The source type passes through _accountTypeDictionary.CheckInsertCode and is stored
            // as TransactionTypeId.
            command.Parameters[3].Value = _accountTypeDictionary.CheckInsertCode(row.Type);
            command.Parameters[4].Value = row.TranNumber;
            command.Parameters[5].Value = row.NominalCode;
            command.Parameters[6].Value = row.Details;
            command.Parameters[7].Value = row.GrossAmount;
            command.Parameters[8].Value = row.NetAmount;
            command.Parameters[9].Value = row.TaxAmount;
            command.Parameters[10].Value = row.InvoiceReference;
            // ExchangeFlag is written to the PaidFlag column, the twelfth in the column list.
            command.Parameters[11].Value = row.ExchangeFlag;
            command.Parameters[12].Value = row.HeaderNumber;
            command.Parameters[13].Value = row.DeletedFlag;
            command.Parameters[14].Value = row.CreatedDate;
            command.Parameters[15].Value = row.ModifiedDate;
            // Index 16 is the last of the seventeen parameters and fills SplitNumber, the final
            // column.
            command.Parameters[16].Value = row.SplitNumber;
        }

        /// <summary>
        /// Any count other than one, including zero, throws with the ledger name in the message.
        /// </summary>
        private void CheckInserted(int insertedRows, LedgerType ledgerType)
        {
            if (insertedRows != 1)
                throw new Exception(string.Format("Cannot insert entry into split {0}", ledgerType));
        }

        /// <summary>
        /// The ledger type is formatted into the table name and the header id and number column
        /// names. SalesLedger, for example, produces SalesLedgerSplit and SalesLedgerHeaderId, so
        /// the enum names must match the schema.
        /// </summary>
        private SQLiteCommand CreateInsertCommand(LedgerType ledgerType)
        {
            // Built on DbConnection, so every insert goes to the SQLite database and not to the
            // ODBC source.
            var result = DbConnection.CreateCommand();
            // Seventeen columns and seventeen placeholders in matching order; {0} appears only in
            // the table name and in the two header column names.
            result.CommandText = string.Format(@"INSERT INTO {0}Split
                                                (Id,
                                                    {0}HeaderId,
                                                    Date,
                                                    TransactionTypeId,
                                                    TransactionNumber,
                                                    NominalCode,
                                                    Details,
                                                    GrossAmount,
                                                    NetAmount,
                                                    TaxAmount,
                                                    InvoiceReference,
                                                    PaidFlag,
                                                    {0}HeaderNumber,
                                                    Deleted,
                                                    CreatedDate,
                                                    ModifiedDate,
                                                    SplitNumber
                                                    ) VALUES (
                                                    :Id,
                                                    :{0}HeaderId,
                                                    :Date,
                                                    :TransactionTypeId,
                                                    :TransactionNumber,
                                                    :NominalCode,
                                                    :Details,
                                                    :GrossAmount,
                                                    :NetAmount,
                                                    :TaxAmount,
                                                    :InvoiceReference,
                                                    :PaidFlag,
                                                    :{0}HeaderNumber,
                                                    :Deleted,
                                                    :CreatedDate,
                                                    :ModifiedDate,
                                                    :SplitNumber
                                                    )
                ;", ledgerType, ledgerType, ledgerType);

            // The variable names below do not say which column each parameter fills; only the Add
            // order decides that, and the DbType set here is the type that column receives.
            var dbIndexParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Int32
            };

            // Added second, so it carries the header id rather than an import id.
            var importIdParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Int32
            };

            var dateParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Date
            };

            // Added fourth, so it carries TransactionTypeId as a 64-bit integer.
            var convertedTaxCodeParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Int64
            };


            var convertedNominalCodeParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Int64
            };

            var detailsParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.String
            };

            var grossAmountParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Decimal
            };

            var netAmountParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Decimal
            };

            var taxAmountParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Decimal
            };

            var invoiceReferenceParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.String
            };

            // Added twelfth, so it carries the value bound to PaidFlag.
            var chequeCountryCodeParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Int32
            };

            // Added thirteenth, so it carries the source header number.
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

            var tranNumberParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Int32
            };

            // Added last, so it carries SplitNumber.
            var exportRefParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Int32
            };

            // Clearing first leaves the collection holding exactly the seventeen parameters added
            // next, at indexes 0 to 16.
            result.Parameters.Clear();
            result.Parameters.Add(dbIndexParameter);
            result.Parameters.Add(importIdParameter);
            result.Parameters.Add(dateParameter);
            result.Parameters.Add(convertedTaxCodeParameter);
            result.Parameters.Add(tranNumberParameter);
            result.Parameters.Add(convertedNominalCodeParameter);
            result.Parameters.Add(detailsParameter);

            result.Parameters.Add(grossAmountParameter);
            result.Parameters.Add(netAmountParameter);
            result.Parameters.Add(taxAmountParameter);

            result.Parameters.Add(invoiceReferenceParameter);
            result.Parameters.Add(chequeCountryCodeParameter);
            result.Parameters.Add(headerIdParameter);
            result.Parameters.Add(deletedFlagParameter);
            result.Parameters.Add(createDateParameter);
            result.Parameters.Add(modifyDateParameter);
            result.Parameters.Add(exportRefParameter);
            
            return result;
        }


        /// <summary>
        /// Sales or purchase is chosen only when the type fits and the header number was imported
        /// to that ledger; every other row becomes journal. For example, a sales-type row whose
        /// header number is absent from RecordToId is checked against the purchase rule and,
        /// failing that, goes to the journal table. A type accepted by both IsSales and IsPurchase
        /// is tried as sales first.
        /// </summary>
        private LedgerType GetLedgerType(TransactionDetail row)
        {
            if (TransactionTypeLedger.IsSales(row.Type))
            {
                if (headerResult.RecordToId.ContainsKey(row.HeaderNumber)) return LedgerType.SalesLedger;
            }

            if (TransactionTypeLedger.IsPurchase(row.Type))
            {
                if (headerResult.RecordToIdOther.ContainsKey(row.HeaderNumber)) return LedgerType.PurchaseLedger;
            }

            return LedgerType.JournalLedger;
        }
    }
}
