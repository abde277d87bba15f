using System;
using Devart.Data.SQLite;
using Rhino.Etl.Core.Enumerables;
using System.Collections.Generic;
using System.Data;
using Rhino.Etl.Core;
using System.Linq;
using Devart.Common;

namespace DataPipe.RhinoEtl.PrePosIt
{
   
    /// <summary>
    /// Writes the fixed values of sales contracts into KBB, one row per input row whose header id
    /// is found in the cross reference; rows with no match are skipped without error.
    /// </summary>
    public class LValuesFixedPosting
    {
        /// <summary>
        /// contains the PrePosIt database connection
        /// </summary>
        private SQLiteConnection _prePosItConnection;

        /// <summary>
        /// handles the Sage key table
        /// </summary>
        private DataAccessDB.KeyTableHandler _keyTableHandler;

        /// <summary>
        /// allows lookups of account types
        /// </summary>
        private DataAccessDB.AccountTypeDictionary _accountTypeDictionary;

        /// <summary>
        /// Maps a sales contract header id to the id of the lvalue header already inserted; it is
        /// supplied by the caller and only read here.
        /// </summary>
        private readonly Dictionary<int, int> _recordToIdCrossReference;

        /// <summary>
        /// constructor, sets up the data connection and dictionary lookups
        /// </summary>
        /// <param name="dataConnection"></param>
        /// <param name="lValuesCrossReference"></param>
		public LValuesFixedPosting(SQLiteConnection dataConnection,Dictionary<int, int> lValuesCrossReference)
        {

            _prePosItConnection = dataConnection;
            _recordToIdCrossReference = lValuesCrossReference;
            // The key table handler and account type dictionary share this connection, so every
            // insert and key reservation goes through the same SQLite database.
            _keyTableHandler = new DataAccessDB.KeyTableHandler(_prePosItConnection);
            _accountTypeDictionary = new DataAccessDB.AccountTypeDictionary(_prePosItConnection, _keyTableHandler);
        }

        /// <summary>
        /// writes the fixed values of the schedule to the PrePosIt database
        /// </summary>
        /// <param name="inputSchedule"></param>
		public void FixTransactions(IEnumerable<Row> inputSchedule)
        {
            SQLiteCommand lValuesInsert;

            // One command is prepared and reused for every row; only the parameter values change
            // between executions.
            using (lValuesInsert = _prePosItConnection.CreateCommand())
            {
                lValuesInsert.CommandText =
                		@"INSERT INTO KBB (Id, LValueHeaderId, ValueDate, Value, LastRateUpdateDate, LastRateValue, TransactionType, Operator, BookedOutFlag, LastRateXRate, RateFixedDate, RateFixedValue) VALUES (@1,@2,@3,@4,@5,@6,@7,@8,@9,@10,@11,@12)";

                // Parameters are bound by position, so their order must match @1..@12 in the
                // insert; the variable names do not match the KBB columns they fill, so reordering
                // the Add calls changes which column gets which value.
                SQLiteParameter idParameter = new SQLiteParameter() { DbType = DbType.Int32 };
                SQLiteParameter transactionTypeParameter = new SQLiteParameter() { DbType = DbType.Int32 };
                SQLiteParameter recordDateParameter = new SQLiteParameter() { DbType = DbType.DateTime };
                SQLiteParameter amountparameter = new SQLiteParameter() { DbType = DbType.Decimal };
                SQLiteParameter nominalCodeParameter = new SQLiteParameter() { DbType = DbType.String };
                SQLiteParameter accountTypeParameter = new SQLiteParameter() { DbType = DbType.Int32 };
                SQLiteParameter transactionNumberParameter = new SQLiteParameter() { DbType = DbType.Int32 };
                SQLiteParameter headerIdParameter = new SQLiteParameter() { DbType = DbType.Int32 };
                SQLiteParameter departmentNumberParameter = new SQLiteParameter() { DbType = DbType.Int32 };
                SQLiteParameter vatCodeParameter = new SQLiteParameter() { DbType = DbType.Int32 };
                SQLiteParameter recordCreateDateParameter = new SQLiteParameter() { DbType = DbType.DateTime };
                SQLiteParameter recordModifyDateParameter = new SQLiteParameter() { DbType = DbType.DateTime };

                lValuesInsert.Parameters.Clear();
                lValuesInsert.Parameters.Add(idParameter);
                lValuesInsert.Parameters.Add(transactionTypeParameter);
                lValuesInsert.Parameters.Add(recordDateParameter);
                lValuesInsert.Parameters.Add(amountparameter);
                lValuesInsert.Parameters.Add(nominalCodeParameter);
                lValuesInsert.Parameters.Add(accountTypeParameter);
                lValuesInsert.Parameters.Add(transactionNumberParameter);
                lValuesInsert.Parameters.Add(headerIdParameter);
                lValuesInsert.Parameters.Add(departmentNumberParameter);
                lValuesInsert.Parameters.Add(vatCodeParameter);
                lValuesInsert.Parameters.Add(recordCreateDateParameter);
                lValuesInsert.Parameters.Add(recordModifyDateParameter);

                int lValuesKeyBase;
                // Reserves a block of keys sized to the schedule and returns the base; the
                // schedule is enumerated once here and again in the loop, so it must yield the
                // same rows both times.
                _keyTableHandler.CheckTableKeyExists("SQLiteLValuesPostInsert", out lValuesKeyBase, inputSchedule.Count());

                foreach (Row inputRow in inputSchedule)
                {
                    // Incremented before use, so with a base of 500 and three rows the ids are
                    // 501, 502 and 503; a row skipped for a missing header still uses up its id.
                    lValuesKeyBase++;
                    CalculateLValues(lValuesInsert, inputRow, lValuesKeyBase);
                }
            }
        }

        /// <summary>
        /// calculates the fixed data based on the foreign key value
        /// 
        /// </summary>
        /// <param name="cCommand"></param>
        /// <param name="inputRow"></param>
        /// <param name="lValuesKeyBase"></param>
        private void CalculateLValues(SQLiteCommand cCommand, Row inputRow, int lValuesKeyBase)
        {
            int lValueHeaderId;

            // The header id column is cast straight to int, so a null or non-int value throws
            // instead of skipping the row.
            if (_recordToIdCrossReference.TryGetValue((int)inputRow[SageTable.SalesContractHeaderIdCol], out lValueHeaderId))
            {
                // the id of the lvalue table
                cCommand.Parameters[0].Value = lValuesKeyBase;
                // the footeId of the newly inserted lValue Header
                cCommand.Parameters[1].Value = lValueHeaderId;
                // the date that the SC was fixed
                cCommand.Parameters[2].Value = (DateTime)inputRow[SageTable.SalesContractFixedDateCol];
                // the value that the SC was fixed at
                cCommand.Parameters[3].Value = System.Convert.ToDecimal(inputRow[SageTable.SalesContractFixedValueCol]);
                // login id of the user that created our transaction
                cCommand.Parameters[4].Value = System.Convert.ToString(inputRow[SageTable.SalesContractOperatorCol]);
                // Is calculated from the nominal value passed in.
                cCommand.Parameters[5].Value = _accountTypeDictionary.CheckInsertCode(Convert.ToString(inputRow[SageTable.SalesContractNominalCol]));
                // copy from our original transaction
                cCommand.Parameters[6].Value = (int)inputRow[SageTable.SalesContractTransactionNumberCol];
                // copy from our original transaction
                cCommand.Parameters[7].Value = (int)inputRow[SageTable.SalesContractHeaderIdCol];
                // copy from our original transaction
                cCommand.Parameters[8].Value = (int)inputRow[SageTable.SalesContractDepartmentNumberCol];
                // copy from our original transaction
                cCommand.Parameters[9].Value = Convert.ToInt32(inputRow[SageTable.SalesContractVATCodeCol]);
                // record create date, null when not set
                System.Nullable<System.DateTime> lLastRateUpdateDate = (System.Nullable<System.DateTime>)inputRow[SageTable.SalesContractRecordCreateDateCol];
                // The create date is cast to a nullable DateTime, so a DBNull in the row would
                // throw at the cast rather than reach the DBNull branch.
                if (lLastRateUpdateDate != null)
                    cCommand.Parameters[10].Value = lLastRateUpdateDate;
                else
                    cCommand.Parameters[10].Value = System.DBNull.Value;

                // record modify date, null when not set
                System.Nullable<System.DateTime> lRateFixedDate = (System.Nullable<System.DateTime>)inputRow[SageTable.SalesContractModifyDateCol];
                // The modify date follows the same rule as the create date above.
                if (lRateFixedDate != null)
                    cCommand.Parameters[11].Value = (DateTime)lRateFixedDate;
                else
                    cCommand.Parameters[11].Value = System.DBNull.Value;

                // execute the command
                int status = cCommand.ExecuteNonQuery();
            }
        }
	}
}
