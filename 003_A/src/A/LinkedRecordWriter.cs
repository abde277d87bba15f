/*
 * Writes a batch of ETL rows into SQLite through one reused parameterized command, linking each
 * row to a parent key taken from a map supplied by the caller. The constructor builds a key table
 * handler and an account type dictionary on the same connection. WriteRows reserves keys for the
 * batch, gives rows consecutive keys, and returns a map from a row id field to the key assigned to
 * that row. A row whose parent lookup fails is not written but still uses up a key.
 */
using Devart.Data.SQLite;
using Rhino.Etl.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace A
{
    public class LinkedRecordWriter
    {
        /// <summary>
        /// parentIdMap is kept by reference, so changes the caller makes later are seen by the next
        /// WriteRows call.
        /// </summary>
        public LinkedRecordWriter(SQLiteConnection connection, Dictionary<int, int> parentIdMap)
        {
            this.connection = connection;
            this.parentIdMap = parentIdMap;
            this.keyTableHandler = new DataAccessDB.KeyTableHandler(this.connection);
            this.accountTypes = new DataAccessDB.AccountTypeDictionary(this.connection, this.keyTableHandler);
        }

        /// <summary>
        /// Parameters are added in a fixed order and WriteRow sets them by position, so their order
        /// must match the placeholders in the command text. rows is enumerated three times in all
        /// (twice by Count, once by foreach), so a lazily produced sequence is produced three
        /// times.
        /// </summary>
        public Dictionary<int, int> WriteRows(IEnumerable<Row> rows, BackgroundWorker worker)
        {
            Dictionary<int, int> result;
            using (SQLiteCommand sqliteCommand = this.connection.CreateCommand())
            {
                sqliteCommand.CommandText = XZB.J(3997);
                SQLiteParameter sqliteParameter = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1796)
                };
                SQLiteParameter sqliteParameter2 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1800)
                };
                SQLiteParameter sqliteParameter3 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1804)
                };
                SQLiteParameter sqliteParameter4 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1808)
                };
                SQLiteParameter sqliteParameter5 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1812)
                };
                SQLiteParameter sqliteParameter6 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1816)
                };
                SQLiteParameter sqliteParameter7 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1820)
                };
                SQLiteParameter sqliteParameter8 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1824)
                };
                SQLiteParameter sqliteParameter9 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1828)
                };
                SQLiteParameter sqliteParameter10 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1832)
                };
                SQLiteParameter sqliteParameter11 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1836)
                };
                SQLiteParameter sqliteParameter12 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1840)
                };
                SQLiteParameter sqliteParameter13 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1844)
                };
                SQLiteParameter sqliteParameter14 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1848)
                };
                SQLiteParameter sqliteParameter15 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1852)
                };
                SQLiteParameter sqliteParameter16 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1856)
                };
                sqliteCommand.Parameters.Clear();
                sqliteCommand.Parameters.Add(sqliteParameter);
                sqliteCommand.Parameters.Add(sqliteParameter2);
                sqliteCommand.Parameters.Add(sqliteParameter3);
                sqliteCommand.Parameters.Add(sqliteParameter4);
                sqliteCommand.Parameters.Add(sqliteParameter5);
                sqliteCommand.Parameters.Add(sqliteParameter6);
                sqliteCommand.Parameters.Add(sqliteParameter7);
                sqliteCommand.Parameters.Add(sqliteParameter8);
                sqliteCommand.Parameters.Add(sqliteParameter9);
                sqliteCommand.Parameters.Add(sqliteParameter10);
                sqliteCommand.Parameters.Add(sqliteParameter11);
                sqliteCommand.Parameters.Add(sqliteParameter12);
                sqliteCommand.Parameters.Add(sqliteParameter13);
                sqliteCommand.Parameters.Add(sqliteParameter14);
                sqliteCommand.Parameters.Add(sqliteParameter15);
                sqliteCommand.Parameters.Add(sqliteParameter16);
                int key;
                // CheckTableKeyExists receives a table name and the row count and returns the
                // starting key through key; key is advanced before every write, so each row gets a
                // value past the returned one.
                this.keyTableHandler.CheckTableKeyExists(XZB.J(4609), out key, Enumerable.Count(rows));
                // A new map is made on each call, sized to the row count.
                this.idMap = new Dictionary<int, int>(Enumerable.Count(rows));
                int count = PZB.T(1860);
                foreach (Row row in rows)
                {
                    count += PZB.T(1864);
                    key += PZB.T(1868);
                    this.WriteRow(sqliteCommand, row, key);
                    // Progress is reported only when the running count is a multiple of a fixed
                    // step and a worker was given; other counts pass silently.
                    if (count % PZB.T(1872) == 0)
                    {
                        if (worker != null)
                        {
                            worker.ReportProgress(PZB.T(1876), string.Format(XZB.J(4642), count));
                        }
                    }
                }
                // The returned dictionary is the instance held in idMap; a later WriteRows call
                // replaces the field but leaves the returned dictionary with its caller.
                result = this.idMap;
            }
            return result;
        }

        /// <summary>
        /// The parent field is unboxed as int, so a value of any other type throws
        /// InvalidCastException; a row with no parent entry is skipped with no write and no map
        /// entry.
        /// </summary>
        private void WriteRow(SQLiteCommand command, Row row, int key)
        {
            int parentId;
            if (this.parentIdMap.TryGetValue((int)row[XZB.J(2071)], out parentId))
            {
                command.Parameters[PZB.T(1880)].Value = key;
                command.Parameters[PZB.T(1884)].Value = parentId;
                command.Parameters[PZB.T(1888)].Value = (DateTime)row[XZB.J(1820)];
                // The account type text is passed through CheckInsertCode and the result it
                // returns is bound, not the text itself.
                command.Parameters[PZB.T(1892)].Value = this.accountTypes.CheckInsertCode(StringCaster.Cast(row[XZB.J(1844)]));
                command.Parameters[PZB.T(1896)].Value = (int)row[XZB.J(1784)];
                command.Parameters[PZB.T(1900)].Value = StringCaster.Cast(row[XZB.J(1853)]);
                command.Parameters[PZB.T(1904)].Value = StringCaster.Cast(row[XZB.J(1829)]);
                // Convert.ToDecimal accepts any convertible value and turns null into zero.
                command.Parameters[PZB.T(1908)].Value = Convert.ToDecimal(row[XZB.J(2214)]);
                command.Parameters[PZB.T(1912)].Value = Convert.ToDecimal(row[XZB.J(2285)]);
                command.Parameters[PZB.T(1916)].Value = Convert.ToDecimal(row[XZB.J(2328)]);
                command.Parameters[PZB.T(1920)].Value = StringCaster.Cast(row[XZB.J(2000)]);
                // Binds 1 when the field's text equals one fixed string and the comparison against
                // the constant holds, otherwise 0.
                command.Parameters[PZB.T(1924)].Value = (StringComparer.AreEqual(StringCaster.Cast(row[XZB.J(2306)]), XZB.J(2325)) ? 1 : 0) > PZB.T(1928) ? 1 : 0;
                command.Parameters[PZB.T(1932)].Value = (int)row[XZB.J(2071)];
                command.Parameters[PZB.T(1936)].Value = Convert.ToInt32(row[XZB.J(1878)]);
                // Null dates are bound as DBNull so the column gets a database null.
                DateTime? createdDate = (DateTime?)row[XZB.J(1903)];
                if (createdDate != null)
                {
                    command.Parameters[PZB.T(1940)].Value = createdDate.Value;
                }
                else
                {
                    command.Parameters[PZB.T(1944)].Value = DBNull.Value;
                }
                DateTime? modifiedDate = (DateTime?)row[XZB.J(1940)];
                if (modifiedDate != null)
                {
                    command.Parameters[PZB.T(1948)].Value = modifiedDate.Value;
                }
                else
                {
                    command.Parameters[PZB.T(1952)].Value = DBNull.Value;
                }
                // The map entry is stored before ExecuteNonQuery, so if the insert throws the map
                // already holds the key for this row.
                this.idMap[(int)row[XZB.J(4693)]] = key;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The open connection the writer works on; the constructor does not open or close it.
        /// </summary>
        private SQLiteConnection connection;

        /// <summary>
        /// Handed the same connection; WriteRows uses it to reserve keys.
        /// </summary>
        private DataAccessDB.KeyTableHandler keyTableHandler;

        private DataAccessDB.AccountTypeDictionary accountTypes;

        /// <summary>
        /// Parent lookup table from the constructor; WriteRow only reads it.
        /// </summary>
        private readonly Dictionary<int, int> parentIdMap;

        /// <summary>
        /// Row id to new key map for the current WriteRows call.
        /// </summary>
        private Dictionary<int, int> idMap;
    }
}
