/*
 * Loads nominal transactions from an ODBC source into the Transactions table of a SQLite database
 * after two clean-up steps. Post runs three steps in order: GetRowCount deletes the export codes
 * matched by its rule, ResetAllocationCount zeroes this import's allocation count, and ImportCodes
 * streams the source rows into Transactions. New ids continue the ExportCodes key sequence from
 * its last allocation. Only the number of inserted rows is returned.
 */
using DataAccessDB;
using DataPipe.RhinoEtl.PrePosIt;
using Devart.Data.SQLite;
using System;
using System.Data.Odbc;

namespace A
{
    /// <summary>
    /// Imports the package's nominal transactions into the Transactions table of the import.
    /// Export codes that match the delete rule are removed first, and the allocation count is
    /// reset before new rows are added.
    /// </summary>
    public class NominalTransactionStage : FXTradeBaseOperation
    {
        /// <summary>
        /// Source connection string; ImportCodes opens a new connection from it each time it runs.
        /// </summary>
        private readonly string sourceConnectionString;

        /// <summary>
        /// The first three arguments go to the base operation, which supplies the ImportId and
        /// ClientId read later.
        /// </summary>
        public NominalTransactionStage(SQLiteConnection connection, int importId, int clientId, string connectionString) : base(connection, importId, clientId)
        {
            sourceConnectionString = connectionString;
        }

        /// <summary>
        /// The order matters here: delete first, reset the allocation next, then insert. The count
        /// returned by ResetAllocationCount is not used.
        /// </summary>
        public override InsertReturn Post(Action<int, object> progress)
        {
            // Called for its DELETE; the count it returns is discarded.
            GetRowCount();
            ResetAllocationCount();
            // ImportCodes returns the number of rows read and inserted, which becomes Inserted.
            var count = ImportCodes(progress);
            return new InsertReturn { Inserted = count };
        }

        /// <summary>
        /// Sets AllocationCount to zero on the ImportAllocations rows for this import and client
        /// and returns the affected row count; when no such row exists it changes nothing and
        /// returns zero.
        /// </summary>
        public int ResetAllocationCount()
        {
            var resetSql = @"UPDATE ImportAllocations SET AllocationCount = 0 WHERE ImportId = :ImportId AND ClientId = :ClientId";
            // Disposed in the finally block, so the command is released even when the update
            // throws.
            var command = new SQLiteCommand(resetSql, DbConnection);
            try
            {
                var importIdParameter = new SQLiteParameter
                {
                    DbType = System.Data.DbType.Int32
                };

                // The parameters are unnamed and bound by position: index 0 to :ImportId and index
                // 1 to :ClientId, matching their order in the SQL.
                command.Parameters.Clear();
                var ownerRowIdParameter = command.Parameters.Add(importIdParameter);

                var clientIdParameter = new SQLiteParameter
                {
                    DbType = System.Data.DbType.Int32
                };
                var importHandleParameter = command.Parameters.Add(clientIdParameter);
                // Values are set only after both parameters are added, so indexes 0 and 1 exist.
                command.Parameters[0].Value = ImportId;
                command.Parameters[1].Value = ClientId;

                return command.ExecuteNonQuery();
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Deletes an export code only when it exists for the source and is also referenced through
        /// a nominal code from the same source, which is the INTERSECT of the two subqueries.
        /// Returns the count from RunCommand.
        /// </summary>
        public override int GetRowCount()
        {
            // The outer DELETE removes every ExportCodes row whose code is in the intersection,
            // whatever that row's Source. For example, if code X is stored for the source and is
            // also found through that source's NominalCodes, rows with code X are deleted for all
            // sources.
            var delComplexStr = @"DELETE FROM ExportCodes WHERE ExportCode IN (SELECT ExportCode FROM ExportCodes WHERE Source=:Source INTERSECT SELECT ExportCode FROM ExportCodes WHERE 
NominalCode IN (SELECT ExportCode FROM NominalCodes WHERE Source=:Source))";

            return RunCommand(delComplexStr);
        }

        /// <summary>
        /// Streams every source row into Transactions, numbering ids from the ExportCodes sequence,
        /// and returns how many rows it inserted. If the sequence last allocated 500 and three rows
        /// arrive, they get ids 501, 502 and 503 and the method returns 3.
        /// </summary>
        private int ImportCodes(System.Action<int, object> progress)
        {
            OdbcConnection sourceConnection = new OdbcConnection(sourceConnectionString);
            using (sourceConnection)
            {
                using (OdbcCommand selectCommand = new OdbcCommand(NominalTransaction.GetSelectQuery(), sourceConnection))
                {
                    // One insert command is built and reused for every row.
                    using (SQLiteCommand insertCommand = CreateInsertCommand())
                    {
                        sourceConnection.Open();
                        using (OdbcDataReader reader = selectCommand.ExecuteReader())
                        {
                            // Starting point for the ids; this value itself is never used as an id
                            // because transactionId is incremented before each insert.
                            var allocatedId = this._keyTableHandler.GetLastAllocation(KeySequences.ExportCodes.ToString());
                            var insertedCount = 0;
                            var transactionId = allocatedId;
                            while (reader.Read())
                            {
                                var row = NominalTransaction.FromReader(reader);

                                // Both counters step together, so insertedCount is the number of
                                // rows handled so far.
                                insertedCount++;
                                transactionId++;
                                SetParameters(insertCommand, row, transactionId);
                                // An exception from the insert leaves the loop, so the allocation
                                // update after it is skipped.
                                insertCommand.ExecuteNonQuery();
                                // Progress gets the running count after each row.
                                Report(progress, insertedCount);
                            }
                            // Called once the reader is exhausted, with the starting allocation
                            // and the number of rows inserted.
                            this._keyTableHandler.UpdateAllocation(KeySequences.ExportCodes.ToString(), allocatedId, insertedCount);
                            // Returning from inside the using blocks still disposes the reader,
                            // the command and the connection.
                            return insertedCount;
                        }
                    }
                }
            }
        }

        private SQLiteCommand CreateInsertCommand()
        {
            var result = DbConnection.CreateCommand();
            // Twelve columns; Id is supplied from the key sequence and ImportId from this
            // operation.
            result.CommandText = @"INSERT INTO Transactions (Id
                                                            ,TransactionTypeId
                                                            ,TransactionNumber
                                                            ,NominalCode
                                                            ,ImportId
                                                            ,Description
                                                            ,Date
                                                            ,Amount
                                                            ,Deleted
                                                            ,CreatedDate
                                                            ,ModifiedDate
                                                            ,DepartmentId) VALUES (
                                                            :Id
                                                            ,:TransactionTypeId
                                                            ,:TransactionNumber
                                                            ,:NominalCode
                                                            ,:ImportId
                                                            ,:Description
                                                            ,:Date
                                                            ,:Amount
                                                            ,:Deleted
                                                            ,:CreatedDate
                                                            ,:ModifiedDate
                                                            ,:DepartmentId)";

            var dbIndexParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Int32
            };

            var importIdParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Int32
            };

            // The nominal code is bound as a 64-bit integer, as is typeParameter for the
            // translated transaction type.
            var nominalCodeParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Int64
            };

            var descriptionParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.String
            };
            var dateParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Date
            };
            var typeParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Int64
            };
            var tranNumberParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Int32
            };
            var amountParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Decimal
            };
            var deletedFlagParameter = new SQLiteParameter
            {
                DbType = System.Data.DbType.Int32
            };
            // Added last, so it fills DepartmentId at index 11.
            var departmentParameter = new SQLiteParameter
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

            // There are twelve unnamed parameters, bound in order and added in the order of the
            // column list. SetParameters assigns them by index 0 to 11.
            result.Parameters.Clear();
            var dbIndexDataParameter = result.Parameters.Add(dbIndexParameter);
            var typeDataParameter = result.Parameters.Add(typeParameter);
            var tranNumberDataParameter = result.Parameters.Add(tranNumberParameter);
            var nominalCodeDataParameter = result.Parameters.Add(nominalCodeParameter);
            var importIdDataParameter = result.Parameters.Add(importIdParameter);
            var descriptionDataParameter = result.Parameters.Add(descriptionParameter);
            var dateDataParameter = result.Parameters.Add(dateParameter);
            var amountDataParameter = result.Parameters.Add(amountParameter);
            var deletedFlagDataParameter = result.Parameters.Add(deletedFlagParameter);
            var createDateCodeDataParameter = result.Parameters.Add(createDateParameter);
            var modifyDateCodeDataParameter = result.Parameters.Add(modifyDateParameter);
            var departmentDataParameter = result.Parameters.Add(departmentParameter);


            return result;
        }

        /// <summary>
        /// Fills the twelve parameters in column order; dbIndex is the new row id.
        /// </summary>
        private void SetParameters(SQLiteCommand command, NominalTransaction row, int dbIndex)
        {
            command.Parameters[0].Value = dbIndex;
            // The source type is translated through _accountTypeDictionary.CheckInsertCode into
            // TransactionTypeId.
            command.Parameters[1].Value = _accountTypeDictionary.CheckInsertCode(row.Type);
            command.Parameters[2].Value = row.TranNumber;
            command.Parameters[3].Value = row.NominalCode;
            // ImportId comes from the operation and not from the row, so every inserted row
            // carries this import's id.
            command.Parameters[4].Value = ImportId;
            command.Parameters[5].Value = row.Details;
            command.Parameters[6].Value = row.Date;
            // Convert.ToDecimal turns the source amount into a decimal for the Decimal-typed
            // parameter.
            command.Parameters[7].Value = Convert.ToDecimal(row.Amount);
            command.Parameters[8].Value = row.DeletedFlag;
            // Both record dates pass through NullableHelper.CheckNullableDate before they are bound.
            command.Parameters[9].Value = NullableHelper.CheckNullableDate(row.RecordCreateDate);
            command.Parameters[10].Value = NullableHelper.CheckNullableDate(row.RecordModifyDate);
            // DeptNumber fills DepartmentId, the last column.
            command.Parameters[11].Value = row.DeptNumber;
        }
    }
}
