using System;
using System.Collections.Generic;
using DataPipe.RhinoEtl.PrePosIt;
using DataProviderSage;
using Devart.Data.SQLite;

namespace A
{
    /// <summary>
    /// Posts the journal rows of a CSV import into Transactions for one import, on the caller's
    /// connection and transaction. Ids come from the key table, type ids from the TransactionType codes.
    /// </summary>
    public class CsvJournalStage : FXTradeBaseOperation
    {
        private const string InsertSql =
            "INSERT INTO Transactions (Id, TransactionTypeId, TransactionNumber, NominalCode, ImportId, Description, "
            + "Date, Amount, Deleted, CreatedDate, ModifiedDate, DepartmentId) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";

        private readonly List<SageUkNominalTransaction> rows;

        public CsvJournalStage(SQLiteConnection connection, int importId, int clientId, List<SageUkNominalTransaction> rows) : base(connection, importId, clientId)
        {
            this.rows = rows;
        }

        public override InsertReturn Post(Action<int, object> progressReport)
        {
            _keyTableHandler.CheckTableKeyExists("Transactions", out int id, rows.Count);
            var result = new InsertReturn();
            using (var command = new SQLiteCommand(InsertSql, DbConnection))
            {
                foreach (SageUkNominalTransaction row in rows)
                {
                    object[] values =
                    {
                        ++id, _accountTypeDictionary.CheckInsertCode(row.Type), row.TranNumber, row.NominalCode, ImportId,
                        row.Details, row.Date, Convert.ToDecimal(row.Amount), (int)row.DeletedFlag, row.RecordCreateDate,
                        row.RecordModifyDate, (int)row.DeptNumber
                    };
                    command.Parameters.Clear();
                    foreach (object value in values)
                    {
                        command.Parameters.Add(new SQLiteParameter { Value = value });
                    }
                    result.Inserted += command.ExecuteNonQuery();
                    Report(progressReport, result.Inserted);
                }
            }
            return result;
        }
    }
}
