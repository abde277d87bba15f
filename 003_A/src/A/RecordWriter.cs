/*
 * Writes a batch of ETL rows into SQLite through one reused parameterized command, resolving each
 * row's target id by a string lookup and stamping every row with the context id given at
 * construction. The constructor builds a key table handler and an account type dictionary on the
 * same connection. WriteRows reserves keys for the batch, gives rows consecutive keys, and returns
 * a map from a row id field to the key assigned to that row. Rows whose string lookup fails are
 * not written but still use up a key.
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
    public class RecordWriter
    {
        /// <summary>
        /// keyLookup is kept by reference and only read; contextId is fixed for the life of the
        /// writer and goes into every row written.
        /// </summary>
        public RecordWriter(SQLiteConnection connection, int contextId, Dictionary<string, int> keyLookup)
        {
            this.connection = connection;
            this.contextId = contextId;
            this.keyLookup = keyLookup;
            this.keyTableHandler = new DataAccessDB.KeyTableHandler(this.connection);
            this.accountTypes = new DataAccessDB.AccountTypeDictionary(this.connection, this.keyTableHandler);
        }

        /// <summary>
        /// Eighteen parameters are added in a fixed order and WriteRow sets them by position, so
        /// their order must match the placeholders in the command text. rows is enumerated three
        /// times in all (twice by Count, once by foreach), so a lazily produced sequence is
        /// produced three times.
        /// </summary>
        public Dictionary<int, int> WriteRows(IEnumerable<Row> rows, BackgroundWorker worker)
        {
            Dictionary<int, int> result;
            using (SQLiteCommand sqliteCommand = this.connection.CreateCommand())
            {
                sqliteCommand.CommandText = XZB.J(3145);
                SQLiteParameter sqliteParameter = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1616)
                };
                SQLiteParameter sqliteParameter2 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1620)
                };
                SQLiteParameter sqliteParameter3 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1624)
                };
                SQLiteParameter sqliteParameter4 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1628)
                };
                SQLiteParameter sqliteParameter5 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1632)
                };
                SQLiteParameter sqliteParameter6 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1636)
                };
                SQLiteParameter sqliteParameter7 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1640)
                };
                SQLiteParameter sqliteParameter8 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1644)
                };
                SQLiteParameter sqliteParameter9 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1648)
                };
                SQLiteParameter sqliteParameter10 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1652)
                };
                SQLiteParameter sqliteParameter11 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1656)
                };
                SQLiteParameter sqliteParameter12 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1660)
                };
                SQLiteParameter sqliteParameter13 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1664)
                };
                SQLiteParameter sqliteParameter14 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1668)
                };
                SQLiteParameter sqliteParameter15 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1672)
                };
                SQLiteParameter sqliteParameter16 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1676)
                };
                SQLiteParameter sqliteParameter17 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1680)
                };
                SQLiteParameter sqliteParameter18 = new SQLiteParameter
                {
                    DbType = (DbType)PZB.T(1684)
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
                sqliteCommand.Parameters.Add(sqliteParameter17);
                sqliteCommand.Parameters.Add(sqliteParameter18);
                int key;
                // The returned starting key is advanced before each write, so each row gets a
                // value past it; keys stay consecutive even across skipped rows.
                this.keyTableHandler.CheckTableKeyExists(XZB.J(3919), out key, Enumerable.Count(rows));
                // The map is replaced on every call and sized to the row count.
                this.idMap = new Dictionary<int, int>(Enumerable.Count(rows));
                int count = PZB.T(1688);
                foreach (Row row in rows)
                {
                    count += PZB.T(1692);
                    key += PZB.T(1696);
                    this.WriteRow(sqliteCommand, row, key);
                    // Progress goes out only on counts that are a multiple of a fixed step, and
                    // only if a worker was given.
                    if (count % PZB.T(1700) == 0 && worker != null)
                    {
                        worker.ReportProgress(PZB.T(1704), string.Format(XZB.J(3954), count));
                    }
                }
                // The caller gets the same instance stored in idMap, which the next call replaces.
                result = this.idMap;
            }
            return result;
        }

        /// <summary>
        /// The lookup key is the row field cast to string; a row whose value is not in keyLookup is
        /// skipped without a write or a map entry.
        /// </summary>
        private void WriteRow(SQLiteCommand command, Row row, int key)
        {
            int targetId;
            if (this.keyLookup.TryGetValue(StringCaster.Cast(row[XZB.J(2000)]), out targetId))
            {
                command.Parameters[PZB.T(1708)].Value = key;
                // Binds whatever CheckInsertCode returns for the account type text.
                command.Parameters[PZB.T(1712)].Value = this.accountTypes.CheckInsertCode(StringCaster.Cast(row[XZB.J(1844)]));
                command.Parameters[PZB.T(1716)].Value = targetId;
                command.Parameters[PZB.T(1720)].Value = (DateTime)row[XZB.J(1820)];
                command.Parameters[PZB.T(1724)].Value = StringCaster.Cast(row[XZB.J(1829)]);
                // A missing due date is bound as DBNull instead of a date.
                DateTime? dueDate = (DateTime?)row[XZB.J(2197)];
                if (dueDate != null)
                {
                    command.Parameters[PZB.T(1728)].Value = dueDate.Value;
                }
                else
                {
                    command.Parameters[PZB.T(1732)].Value = DBNull.Value;
                }
                // Convert.ToDecimal accepts any convertible value and turns null into zero.
                command.Parameters[PZB.T(1736)].Value = Convert.ToDecimal(row[XZB.J(2214)]);
                command.Parameters[PZB.T(1740)].Value = StringCaster.Cast(row[XZB.J(2239)]);
                command.Parameters[PZB.T(1744)].Value = (int)row[XZB.J(2254)];
                command.Parameters[PZB.T(1748)].Value = Convert.ToDecimal(row[XZB.J(2285)]);
                // Binds 1 when the field's text equals one fixed string and the comparison against
                // the constant holds, otherwise 0.
                command.Parameters[PZB.T(1752)].Value = (StringComparer.AreEqual(StringCaster.Cast(row[XZB.J(2306)]), XZB.J(2325)) ? 1 : 0) > PZB.T(1756) ? 1 : 0;
                command.Parameters[PZB.T(1760)].Value = Convert.ToDecimal(row[XZB.J(2328)]);
                command.Parameters[PZB.T(1764)].Value = (int)row[XZB.J(1784)];
                // Every row gets the same contextId from the constructor.
                command.Parameters[PZB.T(1768)].Value = this.contextId;
                command.Parameters[PZB.T(1772)].Value = Convert.ToInt32(row[XZB.J(1878)]);
                // Created and modified dates bind DBNull when null so the columns get database
                // nulls.
                DateTime? createdDate = (DateTime?)row[XZB.J(1903)];
                if (createdDate != null)
                {
                    command.Parameters[PZB.T(1776)].Value = createdDate.Value;
                }
                else
                {
                    command.Parameters[PZB.T(1780)].Value = DBNull.Value;
                }
                DateTime? modifiedDate = (DateTime?)row[XZB.J(1940)];
                if (modifiedDate != null)
                {
                    command.Parameters[PZB.T(1784)].Value = modifiedDate.Value;
                }
                else
                {
                    command.Parameters[PZB.T(1788)].Value = DBNull.Value;
                }
                command.Parameters[PZB.T(1792)].Value = (int)row[XZB.J(2071)];
                // The map is keyed by the same int field bound just above and is written before
                // ExecuteNonQuery, so a failed insert still leaves its entry; a repeated id keeps
                // only the last key.
                this.idMap[(int)row[XZB.J(2071)]] = key;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The connection the command is made on; the writer neither opens nor closes it.
        /// </summary>
        private SQLiteConnection connection;

        private readonly int contextId;

        /// <summary>
        /// Used by WriteRows to reserve the key range for a batch.
        /// </summary>
        private DataAccessDB.KeyTableHandler keyTableHandler;

        private DataAccessDB.AccountTypeDictionary accountTypes;

        /// <summary>
        /// Maps a string taken from each row to the target id bound for it.
        /// </summary>
        private readonly Dictionary<string, int> keyLookup;

        private Dictionary<int, int> idMap;
    }
}
