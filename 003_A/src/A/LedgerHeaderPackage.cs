/*
 * Rebuilds one client's sales, purchase and journal ledger headers in the SQLite store from a
 * year-end source that is read over ODBC. Execute first runs the nine client-scoped deletes in
 * GetTotalRowCount and loads the account-reference lookups from GetCustomerData. It then streams
 * every source header row, picks its ledger with GetLedgerType, and writes the row through one of
 * three reused INSERT commands whose parameters are filled by position. New ids continue from
 * per-table allocation counters, which are written back only after the whole read finishes. The
 * returned InsertReturnWithJournals maps each HeaderNumber to its new id per ledger, and
 * LedgerPackage later uses it to link splits to headers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using DataAccessDB;
using DataPipe.DataPump;
using DataPipe.RhinoEtl.PrePosIt;

using Devart.Data.SQLite;

namespace A
{
    public partial class LedgerHeaderPackage : XBB
    {

        /// <summary>
        /// Passed unchanged to the OdbcConnection constructor, so it must hold an ODBC connection
        /// string for the year-end source.
        /// </summary>
        private readonly String YearEndFilePath;

        /// <summary>
        /// Each delete has a single ? for the client id and reaches its rows through
        /// Imports.ClientId. It therefore clears the ledger rows of every import belonging to the
        /// client, not only those of the current ImportId. Usage rows sit two joins away: usage,
        /// then split, then header, then import.
        /// </summary>
        private const string DELETE_SL_USAGE_SQL =
            "DELETE FROM SalesLedgerUsage WHERE SalesLedgerSplitId IN ("
            + "SELECT a.ID FROM SalesLedgerSplit AS a JOIN SalesLedgerHeader  AS b ON a.SalesLedgerHeaderId = b.Id JOIN Imports AS i ON b.ImportId = i.Id AND i.ClientId = ?)";

        private const string DELETE_SL_SPLIT_SQL = "DELETE FROM SalesLedgerSplit WHERE "
                                                   + "SalesLedgerHeaderId IN (SELECT b.Id FROM SalesLedgerHeader  AS b JOIN Imports AS i ON b.ImportId = i.Id AND i.ClientId = ?)";

        private const string DELETE_SL_HEADER_SQL = "DELETE FROM SalesLedgerHeader WHERE ImportId IN "
                                                    + "(SELECT Id from Imports as i WHERE i.ClientId = ?)";

        /// <summary>
        /// The purchase trio has the same three-level shape as the sales statements above, with
        /// only the table and key column names changed.
        /// </summary>
        private const string DELETE_PL_USAGE_SQL =
            "DELETE FROM PurchaseLedgerUsage WHERE PurchaseLedgerSplitId IN ("
            + "SELECT a.ID FROM PurchaseLedgerSplit AS a JOIN PurchaseLedgerHeader  AS b "
            + "ON a.PurchaseLedgerHeaderId = b.Id JOIN Imports AS i ON b.ImportId = i.Id AND i.ClientId = ?)";

        private const string DELETE_PL_SPLIT_SQL = "DELETE FROM PurchaseLedgerSplit WHERE "
                                                   + "PurchaseLedgerHeaderId IN (SELECT b.Id FROM PurchaseLedgerHeader  AS b JOIN Imports AS i ON b.ImportId = i.Id AND i.ClientId = ?)";

        private const string DELETE_PL_HEADER_SQL = "DELETE FROM PurchaseLedgerHeader WHERE ImportId IN "
                                                    + "(SELECT Id from Imports as i WHERE i.ClientId = ?)";

        /// <summary>
        /// The journal trio follows the same pattern. All nine statements are run in a fixed order
        /// by GetTotalRowCount.
        /// </summary>
        private const string DELETE_JL_USAGE_SQL =
            "DELETE FROM JournalLedgerUsage WHERE JournalLedgerSplitId IN ("
            + "SELECT a.ID FROM JournalLedgerSplit AS a JOIN JournalLedgerHeader  AS b "
            + "ON a.JournalLedgerHeaderId = b.Id JOIN Imports AS i ON b.ImportId = i.Id AND i.ClientId = ?)";

        private const string DELETE_JL_SPLIT_SQL = "DELETE FROM JournalLedgerSplit WHERE "
                                                   + "JournalLedgerHeaderId IN (SELECT b.Id FROM JournalLedgerHeader  AS b JOIN Imports AS i ON b.ImportId = i.Id AND i.ClientId = ?)";

        private const string DELETE_JL_HEADER_SQL = "DELETE FROM JournalLedgerHeader WHERE ImportId IN "
                                                    + "(SELECT Id from Imports as i WHERE i.ClientId = ?)";

        /// <summary>
        /// The connection, import id and client id go to the base XBB, and ImportId is read back
        /// later in InitCommonFields. Only the year-end connection string is stored here.
        /// </summary>
        public LedgerHeaderPackage(
            SQLiteConnection aSqlDbConnection,
            Int32 aImportId,
            Int32 aClientId,
            String aYearEndFilePath)
            : base(aSqlDbConnection, aImportId, aClientId)
        {
            YearEndFilePath = aYearEndFilePath;
        }

        /// <summary>
        /// ShowProgress receives the running row count after each row is written. An exception from
        /// any row, such as a failed rows-affected check, leaves the loop before UpdateAllocation,
        /// so the counters are not advanced for that run.
        /// </summary>
        public override InsertReturn Execute(Action<int, object> aShowProgressHandler)
        {
            // Despite its name, this call runs the client-scoped deletes, so the client's old
            // ledger rows are gone before any new header is inserted.
            var lTotalRowCount = GetTotalRowCount();
            // Item1 serves sales and Item2 serves purchase. Each maps an account reference to the
            // Int32 that is written into parameter slot 2 of the matching insert.
            var lMasterByRefs = GetCustomerData();

            var lDataConn = new OdbcConnection(YearEndFilePath);
            using (lDataConn)
            {
                var lCmdSql = LedgerHeaderRow.GetSelectSql();
                // The three INSERT commands are built once and reused for every source row; only
                // their parameter values change from row to row.
                using (var lDataCmd = new OdbcCommand(lCmdSql, lDataConn))
                using (var lInsertSalesHeaderCommand = CreateInsertCommand(LedgerType.SalesLedger))
                using (var lInsertPurchaseHeaderCommand = CreateInsertCommand(LedgerType.PurchaseLedger))
                using (var lInsertJournalHeaderCommand = CreateInsertCommand(LedgerType.JournalLedger))
                {
                    lDataConn.Open();

                    using (var lDataReader = lDataCmd.ExecuteReader())
                    {

                        // Each ledger table keeps its own counter, and the loop increments it
                        // before each insert. With a stored value of 40, three sales rows get ids
                        // 41, 42 and 43.
                        var lCurrentSlHeaderId = DBConnection.GetLastAllocation(TableNames.SalesLedgerHeader.ToString());
                        var lCurrentPlHeaderId = DBConnection.GetLastAllocation(TableNames.PurchaseLedgerHeader.ToString());
                        var lCurrentJlHeaderId = DBConnection.GetLastAllocation(TableNames.JournalLedgerHeader.ToString());

                        var lCounter = 0;

                        var lResult = new InsertReturnWithJournals();

                        while (lDataReader.Read())
                        {
                            var lRow = LedgerHeaderRow.Parse(lDataReader);

                            lCounter++;

                            Int32 lRowsAffected;
                            // Sales or purchase is chosen only when the row's account reference is
                            // present in the matching dictionary. The indexer lookups in those two
                            // branches therefore cannot miss. All other rows go to the journal
                            // table.
                            var lLedgerType = GetLedgerType(lRow, lMasterByRefs);

                            switch (lLedgerType)
                            {
                                case LedgerType.SalesLedger:
                                    lCurrentSlHeaderId++;
                                    // Slot 2 receives the Int32 that Item1 maps the account
                                    // reference to.
                                    InitCommandFromRow(lInsertSalesHeaderCommand, lRow, lCurrentSlHeaderId,
                                                       lMasterByRefs.Item1[lRow.AccountReference]);
                                    lRowsAffected = lInsertSalesHeaderCommand.ExecuteNonQuery();
                                    // Stops the whole pass unless the insert affected exactly one
                                    // row.
                                    CheckRowsWrittenCorrectly(lRowsAffected, LedgerType.SalesLedger);
                                    lResult.Inserted++;
                                    // Keyed by HeaderNumber so that LedgerPackage can find the new
                                    // parent id for each split row.
                                    lResult.RecordToId[lRow.HeaderNumber] = lCurrentSlHeaderId;
                                    break;
                                case LedgerType.PurchaseLedger:
                                    lCurrentPlHeaderId++;
                                    InitCommandFromRow(lInsertPurchaseHeaderCommand, lRow, lCurrentPlHeaderId,
                                                       lMasterByRefs.Item2[lRow.AccountReference]);
                                    lRowsAffected = lInsertPurchaseHeaderCommand.ExecuteNonQuery();
                                    CheckRowsWrittenCorrectly(lRowsAffected, LedgerType.PurchaseLedger);
                                    // Purchase headers are tallied in the Other count and map of
                                    // the result, kept apart from sales.
                                    lResult.InsertedOther++;
                                    lResult.RecordToIdOther[lRow.HeaderNumber] = lCurrentPlHeaderId;
                                    break;
                                case LedgerType.JournalLedger:
                                    lCurrentJlHeaderId++;
                                    // Journal rows have no master lookup, so the raw account
                                    // reference string goes into slot 2. That is why slot 2 is
                                    // typed String for journal commands.
                                    InitCommandFromRow(lInsertJournalHeaderCommand, lRow, lCurrentJlHeaderId);
                                    lRowsAffected = lInsertJournalHeaderCommand.ExecuteNonQuery();
                                    CheckRowsWrittenCorrectly(lRowsAffected, LedgerType.JournalLedger);
                                    lResult.InsertedJournals++;
                                    lResult.RecordToIdJournals[lRow.HeaderNumber] = lCurrentJlHeaderId;
                                    break;
                                // GetLedgerType returns only the three values handled above.
                                default: throw new ArgumentOutOfRangeException();
                            }

                            GetLedgerType(lRow, lMasterByRefs);

                            ShowProgress(aShowProgressHandler, lCounter);
                        }

                

                        // Each counter is written once, after the loop. A ledger with no rows
                        // writes back its unchanged value, so 40 stays 40. Split ids in
                        // LedgerPackage continue from these stored values.
                        DBConnection.UpdateAllocation(TableNames.SalesLedgerHeader.ToString(), lCurrentSlHeaderId, LbConstants.WorkFlowCompletedProcess);
                        DBConnection.UpdateAllocation(TableNames.PurchaseLedgerHeader.ToString(),                                  lCurrentPlHeaderId, LbConstants.WorkFlowCompletedProcess);
                        DBConnection.UpdateAllocation(TableNames.JournalLedgerHeader.ToString(),                                   lCurrentJlHeaderId, LbConstants.WorkFlowCompletedProcess);

                        return lResult;
                    }
                }
            }
        }




        /// <summary>
        /// Any affected-row count other than one, including zero, raises an exception naming the
        /// ledger type.
        /// </summary>
        private static void CheckRowsWrittenCorrectly(Int32 aRowsAffected, LedgerType aLedgerType)
        {
            if (aRowsAffected != 1)
                throw new Exception(String.Format("An error occurred when writing {0} ledger header row", aLedgerType));
        }

        /// <summary>
        /// Sales and purchase overload. Slot 0 gets the new id, slot 1 the type code returned by
        /// ProcessingCodeHelper.CheckInsertCode, and slot 2 the Int32 from the account lookup, even
        /// though the parameter is named aClientId. Slots 3 to 17 are filled by InitCommonFields.
        /// </summary>
        private void InitCommandFromRow(SQLiteCommand aInsertSalesHeaderCommand, LedgerHeaderRow aRow, Int32 aCurrentSlHeaderId,
                                        Int32 aClientId)
        {
            aInsertSalesHeaderCommand.Parameters[0].Value = aCurrentSlHeaderId;
            aInsertSalesHeaderCommand.Parameters[1].Value = ProcessingCodeHelper.CheckInsertCode(aRow.Type);
            aInsertSalesHeaderCommand.Parameters[2].Value = aClientId;

            InitCommonFields(aInsertSalesHeaderCommand, aRow);
        }

        /// <summary>
        /// Journal overload. It differs only in slot 2, which takes the account reference string
        /// because journal rows have no dictionary entry.
        /// </summary>
        private void InitCommandFromRow(SQLiteCommand aInsertJournalHeaderCommand, LedgerHeaderRow aRow, Int32 aCurrentJlHeaderId)
        {
            aInsertJournalHeaderCommand.Parameters[0].Value = aCurrentJlHeaderId;
            aInsertJournalHeaderCommand.Parameters[1].Value = ProcessingCodeHelper.CheckInsertCode(aRow.Type);
            aInsertJournalHeaderCommand.Parameters[2].Value = aRow.AccountReference;

            InitCommonFields(aInsertJournalHeaderCommand, aRow);
        }

        /// <summary>
        /// For each ledger, the deletes run usage, then split, then header, so child rows go before
        /// the rows their subqueries join through. If headers were deleted first, the split and
        /// usage subqueries would find no headers to join and those rows would stay. The method
        /// returns the sum of the nine counts from ExecuteForClient.
        /// </summary>
        public override int GetTotalRowCount()
        {
            var lCount = 0;
            lCount += ExecuteForClient(DELETE_SL_USAGE_SQL);
            lCount += ExecuteForClient(DELETE_SL_SPLIT_SQL);
            lCount += ExecuteForClient(DELETE_SL_HEADER_SQL);
            lCount += ExecuteForClient(DELETE_PL_USAGE_SQL);
            lCount += ExecuteForClient(DELETE_PL_SPLIT_SQL);
            lCount += ExecuteForClient(DELETE_PL_HEADER_SQL);
            lCount += ExecuteForClient(DELETE_JL_USAGE_SQL);
            lCount += ExecuteForClient(DELETE_JL_SPLIT_SQL);
            lCount += ExecuteForClient(DELETE_JL_HEADER_SQL);
            return lCount;
        }

        /// <summary>
        /// Fills slots 3 to 17, which are shared by both overloads. Because ? placeholders bind by
        /// position, these indexes must follow the column list in CreateInsertCommand. Slot 13
        /// takes this package's ImportId, and slot 17 writes HeaderNumber into the ImportRef
        /// column.
        /// </summary>
        private void InitCommonFields(SQLiteCommand aInsertCommand, LedgerHeaderRow aRow)
        {
            aInsertCommand.Parameters[3].Value = aRow.Date;
            aInsertCommand.Parameters[4].Value = aRow.Details;
            aInsertCommand.Parameters[5].Value = aRow.DueDate;
            aInsertCommand.Parameters[6].Value = aRow.GrossAmount;
            aInsertCommand.Parameters[7].Value = aRow.InvoiceReference;
            aInsertCommand.Parameters[8].Value = aRow.InvoiceReferenceNumeric;
            aInsertCommand.Parameters[9].Value = aRow.NetAmount;

            aInsertCommand.Parameters[10].Value = aRow.NominalCode;

            aInsertCommand.Parameters[11].Value = aRow.TaxAmount;
            aInsertCommand.Parameters[12].Value = aRow.TranNumber;
            aInsertCommand.Parameters[13].Value = ImportId;
            aInsertCommand.Parameters[14].Value = aRow.DeletedFlag;
            aInsertCommand.Parameters[15].Value = aRow.RecordCreateDate;
            aInsertCommand.Parameters[16].Value = aRow.RecordModifyDate;
            aInsertCommand.Parameters[17].Value = aRow.HeaderNumber;
        }

        
        /// <summary>
        /// The checks run in a fixed order. A sale-type row whose account reference is missing from
        /// Item1 is then tested as purchase, and if that also fails it becomes a journal header.
        /// The membership checks here are what keep Execute's dictionary lookups from failing.
        /// </summary>
        private LedgerType GetLedgerType(LedgerHeaderRow aRow, MasterByReferences aMasterByRefs)
        {
            if (aRow.Type.IsSaleLedger())
            {
                if (aMasterByRefs.Item1.ContainsKey(aRow.AccountReference))
                    return LedgerType.SalesLedger;
            }

            if (aRow.Type.IsPurchaseLedger())
            {
                if (aMasterByRefs.Item2.ContainsKey(aRow.AccountReference))
                    return LedgerType.PurchaseLedger;
            }

            return LedgerType.JournalLedger;
        }

        /// <summary>
        /// Supplies the DbType for slot 2: Int32 for the looked-up id on sales and purchase, String
        /// for the journal account reference. Any other value throws.
        /// </summary>
        private DbType GetDbTypeForCommand(LedgerType lType)
        {
            switch (lType)
            {
                case LedgerType.SalesLedger: return DbType.Int32;
                case LedgerType.PurchaseLedger: return DbType.Int32;

                case LedgerType.JournalLedger: return DbType.String;

                default:
                    throw new ArgumentOutOfRangeException("aLedgerType", lType, null);
            }
        }

        /// <summary>
        /// Maps each ledger type to a table-name string; a value outside the three cases throws.
        /// </summary>
        private String GetTableNameForLedgerType(LedgerType lType)
        {
            switch (lType)
            {
                case LedgerType.SalesLedger: return "SalesLedgerHeader";
                case LedgerType.PurchaseLedger: return "Purchase.CLedgerHeader";

                case LedgerType.JournalLedger: return "Journal.Ledger.Header";

                default:
                    throw new ArgumentOutOfRangeException("aLedgerType", lType, null);
            }
        }

        /// <summary>
        /// Builds an 18-column INSERT with 18 positional parameters whose DbTypes follow the column
        /// order. Callers set values only by index, so adding or reordering a column means changing
        /// the column list, the placeholders, this parameter list and the
        /// InitCommandFromRow/InitCommonFields indexes together.
        /// </summary>
        private SQLiteCommand CreateInsertCommand(LedgerType aLedgerType)
        {
            var lTableName = GetTableNameForLedgerType(aLedgerType);

            var lCommand = this.DbConnection.CreateCommand();
            lCommand.CommandText = String.Format("INSERT INTO {0} (Id,TypeId,ClientId,Date,Details,DueDate,GrossAmount"
                                                 + ", InvoiceReference, InvoiceReferenceNumeric, NetAmount, NominalCode, TaxAmount, TranNumber, ImportId, "
                                                 + "DeletedFlag, RecordCreateDate, RecordModifyDate, ImportRef)"
                                                 + " VALUES (?, ?, ?, ?, ? ,? ,?, "
                                                 + "?, ?, ?, ?, ?, ?, ?, "
                                                 + "?, ?, ?, ?)",
                                                 aLedgerType, lTableName);

            lCommand.Parameters.Clear();
            // Parameters are added in column order, so index n binds to the n-th ? in the
            // statement.
            var param0 = lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Int32 });
            var param1 = lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Int32 });
            // Slot 2 changes type with the ledger: Int32 for sales and purchase, String for
            // journal.
            lCommand.Parameters.Add(new SQLiteParameter { DbType = GetDbTypeForCommand(aLedgerType) });
            lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.DateTime });
            var param4 = lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.String });
            lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Date });
            lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Double });
            var param7 = lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.String });
            var param8 = lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Double });
            lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Double });

            var param10 = lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.String });
            lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Double });
            var param12 = lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Int32 });
            var param13 = lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Int32 });

            lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Int32 });
            var param15 = lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.DateTime });
            var param16 = lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.DateTime });
            var param17 = lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Int32 });

            return lCommand;
        }

        /// <summary>
        /// Pairs the two account-reference dictionaries. Item1 is checked for sale-type rows and
        /// Item2 for purchase-type rows, and each maps a reference to the Int32 written into slot
        /// 2.
        /// </summary>
        private class MasterByReferences : Tuple<Dictionary<String, Int32>, Dictionary<String, Int32>>
        {
            public MasterByReferences(Dictionary<String, Int32> item1, Dictionary<String, Int32> item2)
                : base(item1, item2)
            {
            }
        }
    }
}
