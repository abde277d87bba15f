using System;
using System.IO;
using System.Runtime.CompilerServices;
using DataAccessDB;
using Devart.Data.SQLite;

namespace Tests
{
    /// <summary>The databases the tests run on, and the start's Run as a test calls it.</summary>
    static class TestDatabase
    {
        /// <summary>The program's database that the tests' settings (App.config) name.</summary>
        public const string File = "/tmp/enterprise-tests/<No using statement(s) found>Enterprise.db";

        /// <summary>Makes the program's database empty from the schema and returns a model on it (the caller disposes it).</summary>
        public static CoreDataModel Fresh()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(File));
            System.IO.File.Delete(File);
            return new CoreDataModel(new SqliteTestUtils().CreateDatabase(File, SqliteTestUtils.DatabaseType.Empty));
        }

        /// <summary>An accounting package database made from stubs/accounting-odbc/schema.sql with these rows;
        /// returns its ODBC connection string.</summary>
        public static string Package(params string[] rows)
        {
            string file = Path.Combine(Path.GetTempPath(), "package-" + Guid.NewGuid().ToString("N") + ".db");
            SQLiteConnection.CreateFile(file);
            using (var connection = new SQLiteConnection("DataSource=" + file))
            {
                connection.Open();
                string schema = System.IO.File.ReadAllText(Path.Combine(Root(), "stubs", "accounting-odbc", "schema.sql"));
                new SQLiteScript { ScriptText = schema + ";\n" + string.Join(";\n", rows) + ";", Connection = connection }.Execute();
            }
            return "Driver=SQLite3;Database=" + file;
        }

        /// <summary>Start.Program.Run with these arguments: its result and what it printed.</summary>
        public static (int, string) Run(params string[] args)
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try { return (Start.Program.Run(args), output.ToString()); }
            finally { Console.SetOut(console); }
        }

        static string Root([CallerFilePath] string path = "") => Path.GetDirectoryName(Path.GetDirectoryName(path));
    }
}
