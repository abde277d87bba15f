// Stand-in for Devart.Data.SQLite.SQLiteConnection (dotConnect for SQLite): a DbConnection over Microsoft.Data.Sqlite.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Microsoft.Data.Sqlite;

namespace Devart.Data.SQLite
{
    public class SQLiteConnection : DbConnection
    {
        static SQLiteConnection()
        {
            SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_sqlite3());
        }

        internal SqliteConnection Inner;
        internal SQLiteTransaction Current;
        string connectionString;

        public SQLiteConnection() { }

        public SQLiteConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>Makes an empty database file (an existing one is emptied).</summary>
        public static void CreateFile(string fileName)
        {
            File.Create(fileName).Dispose();
        }

        public override string ConnectionString
        {
            get => connectionString;
            set { connectionString = value; Inner?.Dispose(); Inner = new SqliteConnection(Translate(value)); }
        }

        /// <summary>
        /// Takes the data source from "Data Source=" or "DataSource="; a "file:NAME?mode=memory" source
        /// is a named in-memory database that other connections to the same name share.
        /// </summary>
        static string Translate(string devart)
        {
            var source = new DbConnectionStringBuilder { ConnectionString = devart ?? "" };
            source.TryGetValue("Data Source", out object dataSource);
            if (dataSource == null) source.TryGetValue("DataSource", out dataSource);
            string path = Convert.ToString(dataSource);
            if (path.StartsWith("file:") && path.Contains("mode=memory") && !path.Contains("cache="))
                path += "&cache=shared";
            return new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString();
        }

        public override string Database => "main";
        public override string DataSource => Inner?.DataSource;
        public override string ServerVersion => Inner.ServerVersion;
        public override ConnectionState State => Inner?.State ?? ConnectionState.Closed;

        public override void Open() => Inner.Open();

        public override void Close()
        {
            Current = null;
            Inner?.Close();
        }

        public override void ChangeDatabase(string databaseName) => Inner.ChangeDatabase(databaseName);

        public new SQLiteTransaction BeginTransaction() => (SQLiteTransaction)BeginDbTransaction(IsolationLevel.Unspecified);

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return Current = new SQLiteTransaction(this, Inner.BeginTransaction(isolationLevel));
        }

        public new SQLiteCommand CreateCommand() => new SQLiteCommand(null, this);

        protected override DbCommand CreateDbCommand() => CreateCommand();

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner?.Dispose();
            base.Dispose(disposing);
        }
    }
}
