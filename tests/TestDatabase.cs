using System.IO;
using DataAccessDB;

namespace Tests
{
    /// <summary>The database that the tests' settings (App.config) name, made anew from Empty.sql.</summary>
    static class TestDatabase
    {
        public const string File = "/tmp/enterprise-tests/<No using statement(s) found>Enterprise.db";

        /// <summary>Makes the database empty from the schema and returns a model on it (the caller disposes it).</summary>
        public static CoreDataModel Fresh()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(File));
            System.IO.File.Delete(File);
            return new CoreDataModel(new SqliteTestUtils().CreateDatabase(File, SqliteTestUtils.DatabaseType.Empty));
        }
    }
}
