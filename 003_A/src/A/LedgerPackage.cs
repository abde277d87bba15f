/*
 * Copies ledger split rows from the year-end ODBC source into the sales, purchase and journal
 * split inserts, and links each split to a header id from the header pass. Execute streams every
 * split row and lets GetLedgerType choose a ledger by testing whether the row's HeaderNumber is in
 * the matching header map. It then fills one of three reused positional INSERT commands and
 * requires that exactly one row is written. New ids continue from the same allocation counters the
 * header pass advanced, and those counters are written back once the read completes. The result
 * maps each SplitNumber to its new id per ledger.
 */
using System;
using System.Data.Odbc;
using Devart.Data.SQLite;
using System.Data;
using DataPipe.DataPump;
using DataPipe.RhinoEtl.PrePosIt;
using DataAccessDB;

namespace A
{
    /// <summary>
    /// This is the split pass. It must run after LedgerHeaderPackage and use that pass's InsertReturnWithJournals,
    /// because each split looks up its parent header id by HeaderNumber.
    /// </summary>
    public class LedgerPackage : XBB
    {
        /// <summary>
        /// Handed straight to OdbcConnection, so it must be an ODBC connection string.
        /// </summary>
        private readonly String YearEndFilePath;
        /// <summary>
        /// Serves two roles: its three maps decide each split's ledger, and they supply the parent
        /// header id for the insert.
        /// </summary>
        private readonly InsertReturnWithJournals HeaderResult;


        /// <summary>
        /// The connection, import id and client id go to the base XBB; the connection string and
        /// header result are kept for Execute.
        /// </summary>
        public LedgerPackage(SQLiteConnection aSqlDbConnection, Int32 aImportId, Int32 aClientId, String aYearEndFilePath, InsertReturnWithJournals aHeaderResult)
            : base(aSqlDbConnection, aImportId, aClientId)
        {
            YearEndFilePath = aYearEndFilePath;
            HeaderResult = aHeaderResult;
        }


        /// <summary>
        /// ShowProgress receives the running count after each row. An exception from any row leaves
        /// the loop before the counters are written back.
        /// </summary>
        public override InsertReturn Execute(Action<int, object> aShowProgressHandler)
        {
            var lDataConn = new OdbcConnection(YearEndFilePath);
            using (lDataConn)
            {
                var cmdSql = LedgerSplitRow.GetSelectSql();
                using (var lDataCmd = new OdbcCommand(cmdSql, lDataConn))
                using (var lInsertCmd1 = CreateInsertCommand1(LedgerType.SalesLedger))
                using (var lInsertCmd2 = CreateInsertCommand1(LedgerType.PurchaseLedger))
                using (var lInsertCmd3 = CreateInsertCommand1(LedgerType.JournalLedger))
                {
                    lDataConn.Open();
                    // The reader is disposed by the using block below, before the commands and the
                    // connection are disposed.
                    var lDataReader = lDataCmd.ExecuteReader();
                    using (lDataReader)
                    {
                        // These are the same counters LedgerHeaderPackage writes back. If the
                        // sales headers ended at 43, the first sales split gets id 44, and split
                        // ids never repeat a header id from that counter.
                        var lCurrentHeaderId1 = DBConnection.GetLastAllocation(TableNames.SalesLedgerHeader.ToString());
                        var lCurrentHeaderId2 = DBConnection.GetLastAllocation(TableNames.PurchaseLedgerHeader.ToString());
                        var lCurrentHeaderId3 = DBConnection.GetLastAllocation(TableNames.JournalLedgerHeader.ToString());



                        var lCounter = 0;

                        var lResult = new InsertReturnWithJournals();

                        while (lDataReader.Read())
                        {
                            var lRow = LedgerSplitRow.Parse(lDataReader);

                            lCounter++;

                            Int32 lRowsAffected;
                            // A split follows its header's ledger only when its own Type agrees;
                            // otherwise it falls to journal.
                            var lLedgerType = GetLedgerType(lRow);
                            switch (lLedgerType)
                            {
                                case LedgerType.SalesLedger:
                                    lCurrentHeaderId1++;
                                    // Looks up the parent header id by HeaderNumber. GetLedgerType
                                    // has already confirmed this key is present in RecordToId.
                                    InitCommandFromRowForDetails(lInsertCmd1, lRow, lCurrentHeaderId1, HeaderResult.RecordToId[lRow.HeaderNumber]);
                                    lRowsAffected = lInsertCmd1.ExecuteNonQuery();
                                    CheckRowsWrittenCorrectly(lRowsAffected, LedgerType.SalesLedger);
                                    lResult.Inserted++;
                                    // Keyed by SplitNumber, unlike the header pass, which keys by
                                    // HeaderNumber.
                                    lResult.RecordToId[lRow.SplitNumber] = lCurrentHeaderId1;
                                    break;
                                case LedgerType.PurchaseLedger:
                                    lCurrentHeaderId2++;
                                    // Parent lookup for purchase splits. GetLedgerType has already
                                    // confirmed this key is present in RecordToIdOther.
                                    InitCommandFromRowForDetails(lInsertCmd2, lRow, lCurrentHeaderId2, HeaderResult.RecordToIdOther[lRow.HeaderNumber]);
                                    lRowsAffected = lInsertCmd2.ExecuteNonQuery();
                                    CheckRowsWrittenCorrectly(lRowsAffected, LedgerType.PurchaseLedger);
                                    lResult.InsertedOther++;
                                    lResult.RecordToIdOther[lRow.SplitNumber] = lCurrentHeaderId2;
                                    break;
                                case LedgerType.JournalLedger:
                                    lCurrentHeaderId3++;
                                    // Journal splits take their parent id from RecordToIdJournals.
                                    // This map holds the ids of headers that failed both the sales
                                    // and purchase checks in the header pass.
                                    InitCommandFromRowForDetails(lInsertCmd3, lRow, lCurrentHeaderId3, HeaderResult.RecordToIdJournals[lRow.HeaderNumber]);
                                    lRowsAffected = lInsertCmd3.ExecuteNonQuery();
                                    CheckRowsWrittenCorrectly(lRowsAffected, LedgerType.JournalLedger);
                                    lResult.InsertedJournals++;
                                    lResult.RecordToIdJournals[lRow.SplitNumber] = lCurrentHeaderId3;
                                    break;
                                default:
                                    throw new ArgumentOutOfRangeException();
                            }

                            ShowProgress(aShowProgressHandler, lCounter);
                        }

                      

                        // Each counter is written back once, after the loop; a ledger with no
                        // split rows stores its value unchanged.
                        DBConnection.UpdateAllocation(TableNames.SalesLedgerHeader.ToString(), lCurrentHeaderId1, LbConstants.WorkFlowCompletedProcess);
                        DBConnection.UpdateAllocation(TableNames.PurchaseLedgerHeader.ToString(), lCurrentHeaderId2, LbConstants.WorkFlowCompletedProcess);
                        DBConnection.UpdateAllocation(TableNames.JournalLedgerHeader.ToString(), lCurrentHeaderId3, LbConstants.WorkFlowCompletedProcess);

                        return lResult;
                    }
                }
            }
        }



        /// <summary>
        /// Slot 0 is the new split id. Slot 1, the ClientId column, receives the parent header id
        /// passed in as aClientId. Slot 12 writes HeaderNumber into ImportRef, and slot 16 writes
        /// SplitNumber. These indexes must follow the column order in CreateInsertCommand1.
        /// </summary>
        private void InitCommandFromRowForDetails(SQLiteCommand aInsertCmd1, LedgerSplitRow aRow, Int32 aCurrentHeaderId, Int32 aClientId)
        {
            aInsertCmd1.Parameters[0].Value = aCurrentHeaderId;
            aInsertCmd1.Parameters[1].Value = aClientId;
            aInsertCmd1.Parameters[2].Value = aRow.Date;
            aInsertCmd1.Parameters[3].Value = ProcessingCodeHelper.CheckInsertCode(aRow.Type);
            aInsertCmd1.Parameters[4].Value = aRow.TranNumber;
            aInsertCmd1.Parameters[5].Value = aRow.NominalCode;
            aInsertCmd1.Parameters[6].Value = aRow.Details;
            aInsertCmd1.Parameters[7].Value = aRow.GrossAmount;
            aInsertCmd1.Parameters[8].Value = aRow.NetAmount;
            aInsertCmd1.Parameters[9].Value = aRow.TaxAmount;
            aInsertCmd1.Parameters[10].Value = aRow.InvoiceReference;
            aInsertCmd1.Parameters[11].Value = aRow.Journal;
            aInsertCmd1.Parameters[12].Value = aRow.HeaderNumber;
            aInsertCmd1.Parameters[13].Value = aRow.DeletedFlag;
            aInsertCmd1.Parameters[14].Value = aRow.CreatedDate;
            aInsertCmd1.Parameters[15].Value = aRow.ModifiedDate;
            aInsertCmd1.Parameters[16].Value = aRow.SplitNumber;
        }

        /// <summary>
        /// Any affected-row count other than exactly one aborts the pass.
        /// </summary>
        private void CheckRowsWrittenCorrectly(Int32 aRowsAffected, LedgerType aLedgerType)
        {
            if (aRowsAffected != 1)
                throw new Exception(String.Format("An error occurred when writing the {0} ledger details row", aLedgerType));
        }

        /// <summary>
        /// Builds a 17-column INSERT with 17 positional parameters added in column order. Date is
        /// typed Date, while CreatedDate and ModifiedDate are typed DateTime. Changing a column
        /// means changing the list, the placeholders, these parameters and
        /// InitCommandFromRowForDetails together.
        /// </summary>
        private SQLiteCommand CreateInsertCommand1(LedgerType aLedgerType)
        {
            var lCommand = DbConnection.CreateCommand();
            lCommand.CommandText = String.Format("INSERT INTO {0} (Id, ClientId,Date,TypeId,TranNumber,NominalCode," +
                                                 " Details, GrossAmount, NetAmount, TaxAmount, InvoiceReference," +
                                                 " Journal, ImportRef, DeletedFlag, CreatedDate, ModifiedDate, SplitNumber) " +
                                                 "VALUES (?, ?, ?, ?, ?, ? ," +
                                                 "?, ?, ?, ?, ?, " +
                                                 "?, ?, ?, ?, ?, ?)",
                                                 aLedgerType, aLedgerType, aLedgerType);

            lCommand.Parameters.Clear();
            var param0 = lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Int32 });
            var param1 = lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Int32 });
            var param2 = lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Date });
            var param3 = lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Int32 });
            var param4 = lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Int32 });
            lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Int32 });
            lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.String });
            lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Double });
            lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Double });
            lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Double });

            lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.String });
            var param11 = lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Int32 });
            var param12 = lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Int32 });

            lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Int32 });
            var param13 = lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.DateTime });
            var param14 = lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.DateTime });
            var param15 = lCommand.Parameters.Add(new SQLiteParameter { DbType = DbType.Int32 });

            return lCommand;
        }

        /// <summary>
        /// Classifies by header-map membership rather than by account lookups. Example: a sale-type
        /// header with an unknown account was stored as a journal header, so RecordToId lacks its
        /// HeaderNumber. A sale-type split under it then falls to journal, where RecordToIdJournals
        /// holds that HeaderNumber.
        /// </summary>
        private LedgerType GetLedgerType(LedgerSplitRow aRow)
        {
            if (aRow.Type.IsSaleLedger())
            {
                if (HeaderResult.RecordToId.ContainsKey(aRow.HeaderNumber))
                    return LedgerType.SalesLedger;
            }

            if (aRow.Type.IsPurchaseLedger())
            {
                if (HeaderResult.RecordToIdOther.ContainsKey(aRow.HeaderNumber))
                    return LedgerType.PurchaseLedger;
            }

            return LedgerType.JournalLedger;
        }
    }
}
