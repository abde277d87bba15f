/*
 * Builds SQLite databases for tests and seeds them with model records. CreateDatabase makes a file
 * and CreateDatabaseInMemory makes a named memory database; each opens a connection, runs the DDL
 * script named after the DatabaseType and returns the open connection. The script text comes from
 * an embedded resource or from an SQL folder beside the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Devart.Data.SQLite;

namespace DataAccessDB
{
    public class SqliteTestUtils
    {
        /// <summary>
        /// Shared by all instances and bumped before each in-memory database, so names start at
        /// memodb2 and each call gets a new one.
        /// </summary>
        public static int FileCounter = 1;

        public enum DatabaseType { Empty, LanraVia, LastRelease };

        public SQLiteConnection CreateDatabase(string filePath, DatabaseType databaseType)
        {
            // Creates the database file first; this path always reads the script from the SQL
            // folder, never from resources.
            SQLiteConnection.CreateFile(filePath);
            String connectionParameters = "DataSource=" + filePath;
            SQLiteConnection con = ExecuteDDLOnDatabase(databaseType, connectionParameters);
            return con;
        }

        private SQLiteConnection ExecuteDDLOnDatabase(DatabaseType databaseType, String connectionParameters, bool fromResource = false )
        {
            SQLiteConnection con = new SQLiteConnection(connectionParameters);
            con.Open();
            // The enum name picks the script, e.g. DatabaseType.Empty runs Empty.sql.
            ExecuteDDLScript(con, $"{databaseType}.sql",fromResource);
            return con;
        }

        public SQLiteConnection CreateDatabaseInMemory(DatabaseType databaseType, bool fromResource = false)
        {
            FileCounter++;
            // SQLite discards a memory database once its last connection closes, so the returned
            // open connection is what keeps this one alive.
            String connectionParameters = $"DataSource=file:memodb{FileCounter}?mode=memory";
            SQLiteConnection con = ExecuteDDLOnDatabase(databaseType, connectionParameters, fromResource);
            return con;
        }

        private static void ExecuteDDLScript(SQLiteConnection conn, string scriptName, bool fromResource = false)
        {
            SQLiteScript script = new SQLiteScript()
            {
                ScriptText = fromResource ? GetTextCommandsFromResource(scriptName) : GetTextCommands(scriptName),
                Connection = conn,
            };

            // Script errors and progress are only printed to the console.
            script.Error += (object sender, Devart.Common.ScriptErrorEventArgs args) =>
            {
                System.Console.WriteLine(args.Text);
            };

            script.Progress += (object sender, Devart.Common.ScriptProgressEventArgs args) =>
            {
                System.Console.WriteLine(args.Text);
            };

            script.Execute();
        }

        private static String GetTextCommandsFromResource(string scriptName)
        {
            var assembly = Assembly.GetExecutingAssembly();
            // Resource names carry the DataAccessDB.SQL prefix, e.g. DataAccessDB.SQL.Empty.sql.
            var resourceName = $"DataAccessDB.SQL.{scriptName}";
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    throw new InvalidOperationException($"Resource '{resourceName}' not found in assembly.");
                }

                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        private static String GetTextCommands(string fileNameOnly)
        {
            String folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The script is read from an SQL subfolder next to the executing assembly;
            // File.ReadLines throws if the file is missing.
            String path = folder + @"\SQL\" + fileNameOnly;

            IEnumerable<string> lines = File.ReadLines(path);
            StringBuilder ddlText = new StringBuilder();
            // Lines are rejoined with AppendLine, so the text ends with a newline and uses the
            // platform's line ending.
            foreach (String line in lines)
            {
                ddlText.AppendLine(line);
            }
            return ddlText.ToString();
        }

        public Client AddCompanyRecord(CoreDataModel model, String companyName = "Test Company")
        {
            // Abbreviation is the first four characters upper-cased, e.g. Test Company gives TEST;
            // a name shorter than four characters makes Substring throw.
            Client comp = new Client()
            {
                Company = companyName,
                Abbreviation = companyName.Substring(0, 4).ToUpper(),
                Telephone = "01234 567 567",
                Fax = null,
                Email = "info@test.com",
                WebAddress = "https://www.test.com",
                BaseCurrencyCode = "GBP",
                CreatedDate = DateTime.Now
            };
            // The client is only queued on the model with InsertOnSubmit and returned for the
            // caller to use.
            model.Clients.InsertOnSubmit(comp);
            return comp;
        }

        public FinancialYear AddCompanyFinancialYear(Client client, int year, int month, bool isCurrent = false)
        {
            var uut = new FinancialYear()
            {
                Client = client,
                IsCurrentFlag = isCurrent,
                StartingMonth = month,
                Year = year
            };
            
            // The year is given its Client and also added to that client's FinancialYears
            // collection.
            client.FinancialYears.Add(uut);
            return uut;
        }

        public Import AddImportRecord(Client client, CoreDataModel model)
        {
            // Every call uses the same hard-coded import period and import date.
            var importRecord = new Import
            {
                Client = client,
                ImportPeriodStart = new DateTime(2020, 7, 1),
                ImportPeriodEnd = new DateTime(2020, 9, 30),
                ImportDate = new DateTime(2020, 7, 2),
            };
            model.Imports.InsertOnSubmit(importRecord);
            return importRecord;
        }
    }
}
