/*
 * Reserves blocks of integer ids per table name in the voa_keygen table, over a connection that
 * the caller opens and owns. GetLastAllocation reads a table's last used id and creates its row at
 * 0 when it is absent. UpdateAllocation writes back that id plus a count, and CheckTableKeyExists
 * runs the two in that order.
 */
using Devart.Data.SQLite;
using System;

namespace DataAccessDB
{
    public class KeyTableHandler
    {
        SQLiteConnection _database;

        public KeyTableHandler(SQLiteConnection database)
        {
            _database = database;
        }

        /// <summary>
        /// The out value is the id before the reservation, e.g. a stored 10 with allocationCount 5
        /// returns 10 and leaves 15 in the table.
        /// </summary>
        public void CheckTableKeyExists(string keyTable, out int lastAllocation, int allocationCount)
        {
            lastAllocation = GetLastAllocation(keyTable);
            UpdateAllocation(keyTable, lastAllocation, allocationCount);
        }

        public void UpdateAllocation(string keyTable, int lastAllocation, int allocationCount=0)
        { 
            //update
            using (SQLiteCommand command2 = _database.CreateCommand())
            {
                command2.CommandText = @"UPDATE voa_keygen set last_used_id=? where table_name= ?;";
                var p1 = new SQLiteParameter("@id", System.Data.DbType.Int32);
                // Stores the sum, so the default count of 0 just rewrites lastAllocation; the
                // parameters are added in the same order as the two ? placeholders.
                p1.Value = lastAllocation + allocationCount;
                var p2 = new SQLiteParameter("@tname", System.Data.DbType.String);
                p2.Value = keyTable;
                command2.Parameters.Clear();
                command2.Parameters.Add(p1);
                command2.Parameters.Add(p2);
                int r2 = command2.ExecuteNonQuery();
                // Zero affected rows means no row exists for keyTable, and that is raised as an
                // exception.
                if (r2 == 0)
                {
                    throw new Exception("Cannot update  key row");
                }
            }
        }

        public int GetLastAllocation(string keyTable)
        {
            //does it exist?
            using (SQLiteCommand command = _database.CreateCommand())
            {
                command.CommandText = @"SELECT last_used_id FROM voa_keygen where table_name=? ;";
                var param = new SQLiteParameter("@tname", System.Data.DbType.String);
                param.Value = keyTable;
                command.Parameters.Add(param);
                var result = command.ExecuteScalar();

                // A null scalar means no row matched, so the row is created here and the table
                // starts counting from 0.
                if (result == null)
                {
                    command.CommandText = @"INSERT INTO voa_keygen VALUES (?,0);";
                    command.Parameters.Clear();
                    command.Parameters.Add(param);
                    int rv = command.ExecuteNonQuery();
                    if (rv == 0)
                    {
                        throw new Exception("Cannot insert key row");
                    }
                    return 0;
                }

                return Convert.ToInt32(result);
            }
        }
    }
}
