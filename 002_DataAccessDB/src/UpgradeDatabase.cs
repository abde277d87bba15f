/*
 * Checks and upgrades the schema of a SQLite database reached through a stored connection string.
 * IsDatabaseUpgradable opens its own connection and looks for the PurchaseLedgerUsage table.
 * UpdateDatabase hands a new connection to DbUp, which runs embedded SQLUpdate scripts and returns
 * the outcome. Neither method requires the other to be called first.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Common.Logging;
using Devart.Data.SQLite;
using DbUp;
using DbUp.Engine;
using DbUp.Sqlite.Helpers;

namespace DataAccessDB
{
    public class UpgradeDatabase
    {
        private readonly String _connection;

        public UpgradeDatabase(String connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Returns true only when the PurchaseLedgerUsage table exists. Any error is logged and
        /// reported as false.
        /// </summary>
        public Boolean IsDatabaseUpgradable()
        {
            using (SQLiteConnection connection = new SQLiteConnection(_connection))
            {
                connection.Open();
                ILog log = LogManager.GetLogger("UpgradeDatabase");
                try
                {
                    // check the database schema to see whether it requires upgrade
                    using (SQLiteCommand cmd = connection.CreateCommand())
                    {
                        // count() always yields one row, so the loop reads once: 0 returns false,
                        // and anything higher falls through to true.
                        cmd.CommandText = @"SELECT count() FROM sqlite_master WHERE type='table' AND name='PurchaseLedgerUsage'";
                        SQLiteDataReader reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            int count = reader.GetInt32(0);
                            if (count == 0)
                                return false;
                        }
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex.Message);
                    log.Error(ex.StackTrace);
                }
                finally
                {
                    // Runs on every path, including the returns inside the try.
                    connection.Close();
                }
                // Reached only after an exception has been logged.
                return false;
            }
        }

        public DatabaseUpgradeResult UpdateDatabase()
        {
            // Only embedded resources whose names contain SQLUpdate are picked up; DbUp runs the
            // ones its journal has not yet recorded, ordered by name, and logs to trace output.
            var upgrader =
                DeployChanges.To
                    .SqliteDatabase(new SharedConnection(new SQLiteConnection(_connection)))
                    .WithScriptsEmbeddedInAssembly(Assembly.GetExecutingAssembly(), x => x.Contains("SQLUpdate"))
                    .LogToTrace()
                    .Build();

            return upgrader.PerformUpgrade();
        }

    }
}
