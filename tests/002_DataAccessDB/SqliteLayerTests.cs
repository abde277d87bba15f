using System;
using System.IO;
using System.Linq;
using DataAccessDB;
using Devart.Data.Linq.Mapping;
using Devart.Data.SQLite;
using Xunit;

namespace Tests.DataAccessDBTests
{
    /// <summary>The ADO-side jobs of 002 on databases made from Empty.sql.</summary>
    public class SqliteLayerTests
    {
        readonly SqliteTestUtils utils = new SqliteTestUtils();

        static string NewFile() => Path.Combine(Path.GetTempPath(), "sql-" + Guid.NewGuid().ToString("N") + ".db");

        static long Scalar(SQLiteConnection connection, string sql) => Convert.ToInt64(new SQLiteCommand(sql, connection).ExecuteScalar());

        [Fact]
        public void MadeDatabasesHoldEveryMappedTableAndColumn()
        {
            var mapped = typeof(CoreDataModel).Assembly.GetTypes()
                .Select(t => new { Type = t, Table = t.GetCustomAttributes(typeof(TableAttribute), false).Cast<TableAttribute>().SingleOrDefault() })
                .Where(t => t.Table != null).ToList();
            Assert.Equal(79, mapped.Count);
            using (var onFile = utils.CreateDatabase(NewFile(), SqliteTestUtils.DatabaseType.Empty))
            using (var inMemory = utils.CreateDatabaseInMemory(SqliteTestUtils.DatabaseType.Empty, fromResource: true))
                foreach (var connection in new[] { onFile, inMemory })
                    foreach (var entity in mapped)
                    {
                        string table = entity.Table.Name.Replace("\"main\".", "");
                        foreach (var property in entity.Type.GetProperties())
                            foreach (ColumnAttribute column in property.GetCustomAttributes(typeof(ColumnAttribute), false))
                                Assert.Equal(1, Scalar(connection, $"SELECT count() FROM pragma_table_info('{table}') WHERE name = '{column.Name ?? property.Name}'"));
                    }
        }

        [Fact]
        public void KeyTableHandsOutBlocksThatDoNotOverlap()
        {
            using (var connection = utils.CreateDatabaseInMemory(SqliteTestUtils.DatabaseType.Empty, fromResource: true))
            {
                var keys = new KeyTableHandler(connection);
                keys.CheckTableKeyExists("SplitSalesLedger", out int first, 5);
                keys.CheckTableKeyExists("SplitSalesLedger", out int second, 3);
                keys.CheckTableKeyExists("Other", out int other, 2);
                Assert.Equal(new[] { 0, 5, 0 }, new[] { first, second, other });
                Assert.Equal(8, keys.GetLastAllocation("SplitSalesLedger"));
                Assert.Throws<Exception>(() => keys.UpdateAllocation("Missing", 1));
            }
        }

        [Fact]
        public void AccountTypeDictionaryInsertsANewCodeOnceAndFindsItAfter()
        {
            using (var connection = utils.CreateDatabaseInMemory(SqliteTestUtils.DatabaseType.Empty, fromResource: true))
            {
                var codes = new AccountTypeDictionary(connection, new KeyTableHandler(connection));
                int sales = codes.CheckInsertCode("SI");
                Assert.Equal(sales, codes.CheckInsertCode("SI"));
                Assert.Equal(sales + 1, codes.CheckInsertCode("PI"));
                Assert.Equal(sales, new AccountTypeDictionary(connection, new KeyTableHandler(connection)).CheckInsertCode("SI"));
                Assert.Equal(1, Scalar(connection, "SELECT count() FROM TransactionType WHERE TransactionType = 'SI'"));
                // A second dictionary reserves a new block, so its ids don't meet the first one's.
                Assert.Equal(sales + 10, new AccountTypeDictionary(connection, new KeyTableHandler(connection)).CheckInsertCode("JD"));
            }
        }

        [Fact]
        public void FreshDatabaseIsUpgradableAndUpgrades()
        {
            string file = NewFile();
            utils.CreateDatabase(file, SqliteTestUtils.DatabaseType.Empty).Close();
            var upgrade = new UpgradeDatabase("Data Source=" + file);
            Assert.True(upgrade.IsDatabaseUpgradable());
            Assert.True(upgrade.UpdateDatabase().Successful);
            string empty = NewFile();
            SQLiteConnection.CreateFile(empty);
            Assert.False(new UpgradeDatabase("Data Source=" + empty).IsDatabaseUpgradable());
        }
    }
}
