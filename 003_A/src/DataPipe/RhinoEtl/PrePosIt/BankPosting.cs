/*
 * Writes bank posting rows into the VBB table of a SQLite database through one reusable
 * parameterized INSERT command. Post builds the command with twelve positional parameters and gets
 * a base key from the key table handler, passing the row count. It then hands each row, with the
 * next key, to CalculateBankTransaction, which fills the parameters and executes the insert.
 * Account types are resolved through an AccountTypeDictionary that shares the connection and key
 * table handler created in the constructor.
 */
using System;
using System.Collections.Generic;
using Devart.Data.SQLite;
using Rhino.Etl.Core;
using System.Linq;
using Rhino.Etl.Core.Enumerables;

namespace DataPipe.RhinoEtl.PrePosIt
{
    public class BankPosting
    {
        /// <summary>
        /// Used here but never opened or disposed, so the caller owns its lifetime.
        /// </summary>
        private SQLiteConnection _rhinoEtlSQLiteConnection;

        /// <summary>
        /// Written into the OperatorId column of every inserted row.
        /// </summary>
        private readonly int _clientId;


        private DataAccessDB.KeyTableHandler _keyTableHandler;


        private DataAccessDB.AccountTypeDictionary _accountTypeDictionary;

        public BankPosting(SQLiteConnection rhinoEtlSQLiteConnection, int clientId)
        {

            _rhinoEtlSQLiteConnection = rhinoEtlSQLiteConnection;
            _clientId = clientId;
            _keyTableHandler = new DataAccessDB.KeyTableHandler(_rhinoEtlSQLiteConnection);
            // The dictionary is given the same key table handler, so both work against one
            // connection.
            _accountTypeDictionary = new DataAccessDB.AccountTypeDictionary(_rhinoEtlSQLiteConnection, _keyTableHandler);
        }

        /// <summary>
        /// Inserts every row of inputSchedule. progressReport gets the running row count after each
        /// 1000th row: 2500 rows report 1000 and 2000 only, and fewer than 1000 rows report
        /// nothing.
        /// </summary>
        public void Post(IEnumerable<BankPostingInput> inputSchedule, Action<int> progressReport)
        {
            SQLiteCommand cCommand;

            using (cCommand = _rhinoEtlSQLiteConnection.CreateCommand())
            {
                cCommand.CommandText =
                        @"INSERT INTO VBB (Id, TransactionType, AccountTransRef, NominalCode, OperatorId, Description, RecordDate, Amount, DeletedFlag, RecordCreateDate, RecordModifyDate, DepartmentNumber) VALUES (@1,@2,@3,@4,@5,@6,@7,@8,@9,@10,@11,@12)";

                // The parameters are created once and added in the same order as the column list.
                // CalculateBankTransaction addresses them by index 0 to 11, so adding, removing or
                // reordering one means changing all three places.
                SQLiteParameter idParameter = new SQLiteParameter() { DbType = System.Data.DbType.Int32 };
                SQLiteParameter transactionTypeParameter = new SQLiteParameter() { DbType = System.Data.DbType.Int32 };
                SQLiteParameter transRefParameter = new SQLiteParameter() { DbType = System.Data.DbType.String };
                SQLiteParameter nominalCodeParameter = new SQLiteParameter() { DbType = System.Data.DbType.String };
                SQLiteParameter operatorParameter = new SQLiteParameter() { DbType = System.Data.DbType.String };
                SQLiteParameter descriptionParameter = new SQLiteParameter() { DbType = System.Data.DbType.String };
                SQLiteParameter recordDateParameter = new SQLiteParameter() { DbType = System.Data.DbType.DateTime };
                SQLiteParameter amountParameter = new SQLiteParameter() { DbType = System.Data.DbType.Decimal };
                SQLiteParameter deletedFlagParameter = new SQLiteParameter() { DbType = System.Data.DbType.Boolean };
                SQLiteParameter recordCreateDateParameter = new SQLiteParameter() { DbType = System.Data.DbType.DateTime };
                SQLiteParameter recordModifyDateParameter = new SQLiteParameter() { DbType = System.Data.DbType.DateTime };
                SQLiteParameter deptNumberParameter = new SQLiteParameter() { DbType = System.Data.DbType.String };


                cCommand.Parameters.Clear();
                cCommand.Parameters.Add(idParameter);
                cCommand.Parameters.Add(transactionTypeParameter);
                cCommand.Parameters.Add(transRefParameter);
                cCommand.Parameters.Add(nominalCodeParameter);
                cCommand.Parameters.Add(operatorParameter);
                cCommand.Parameters.Add(descriptionParameter);
                cCommand.Parameters.Add(recordDateParameter);
                cCommand.Parameters.Add(amountParameter);
                cCommand.Parameters.Add(deletedFlagParameter);
                cCommand.Parameters.Add(recordCreateDateParameter);
                cCommand.Parameters.Add(recordModifyDateParameter);
                cCommand.Parameters.Add(deptNumberParameter);

                int baseForeignTradeKey;
                // Count() walks the schedule once here and the foreach walks it again, so the
                // sequence must yield the same rows both times. Each row then gets the base key
                // plus its position; for example, base 500 with three rows gives ids 501, 502 and
                // 503.
                _keyTableHandler.CheckTableKeyExists("SQLiteBankPostInsert", out baseForeignTradeKey, inputSchedule.Count());

                int recordNumberCounter = 0;

                foreach (BankPostingInput lRow in inputSchedule)
                {
                    recordNumberCounter += 1;

                    baseForeignTradeKey++;
                    CalculateBankTransaction(cCommand, lRow, baseForeignTradeKey);

                    // Report progress to outside World
                    if (recordNumberCounter % 1000 == 0)
                    {
                        progressReport(recordNumberCounter);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the shared command's parameters from one row and runs the insert. Values left from
        /// the previous row are overwritten, so all twelve must be set on every call. Type becomes
        /// a numeric code through the account type dictionary, Amount is converted to decimal, and
        /// the two optional record dates pass through NullableHelper.
        /// </summary>
        private void CalculateBankTransaction(SQLiteCommand _cmd, BankPostingInput inputRow, int lBaseForeignTradeKey)
        {

            // the id of the bank table
            _cmd.Parameters[0].Value = lBaseForeignTradeKey;

            // the id of the account type
            _cmd.Parameters[1].Value = _accountTypeDictionary.CheckInsertCode(inputRow.Type);

            // the transaction reference
            _cmd.Parameters[2].Value = inputRow.TranNumber;

            // the nominal code (as stored by Sage) 
            _cmd.Parameters[3].Value = inputRow.NominalCode;

            // the client id posting
            _cmd.Parameters[4].Value = _clientId;

            // the transaction description 
            _cmd.Parameters[5].Value = inputRow.Details;

            // the date of the bank entry 
            _cmd.Parameters[6].Value = inputRow.Date;

            // the amount of the bank entry
            _cmd.Parameters[7].Value = Convert.ToDecimal(inputRow.Amount);

            // the deleted flag
            _cmd.Parameters[8].Value = inputRow.DeletedFlag;

            // the record create date
            _cmd.Parameters[9].Value = NullableHelper.CheckNullableDate(inputRow.RecordCreateDate);

            // the record modify date
            _cmd.Parameters[10].Value = NullableHelper.CheckNullableDate(inputRow.RecordModifyDate);

            // the department code
            _cmd.Parameters[11].Value = inputRow.DeptNumber;

            // execute the command
            int status = _cmd.ExecuteNonQuery();
        }
    }
}
