// The verbs of part 003: the imports into the program's database.
using System;
using System.Linq;
using AppState;
using DataAccessDB;
using DataPipe;
using Devart.Data.SQLite;

namespace Start
{
    public static partial class Program
    {
        static partial void ImportVerbs(string verb, string[] args, ref int? result)
        {
            switch (verb)
            {
                case "import": result = RunImport(int.Parse(args[1]), args[2]); break;
                case "csv-import": result = RunCsvImport(int.Parse(args[1]), args.Skip(2).ToArray()); break;
                case "compare-charts": result = RunCompareCharts(int.Parse(args[1]), args[2]); break;
            }
        }

        /// <summary>
        /// csv-import &lt;clientId&gt; &lt;Type&gt;=&lt;file&gt;...: the CSV import, each file named with its
        /// CsvImportEntityType (NominalLedger, Chart, TransactionJournal). The validator checks the files;
        /// when none is refused they become the client's CSV files and CsvImporter imports them.
        /// </summary>
        static int RunCsvImport(int clientId, string[] inputs)
        {
            CoreDataModel model = AppSession.Instance.DataModel;
            var files = inputs.Select(input => input.Split(new[] { '=' }, 2))
                              .Select(pair => new A.CsvImportFile(pair[1], (CsvImportEntityType)Enum.Parse(typeof(CsvImportEntityType), pair[0])))
                              .ToList();
            new A.CsvImportValidator(model).Validate(files);
            foreach (A.CsvImportFile file in files)
            {
                foreach (A.CsvImportFile.ValidationMessage message in file.GetMessages())
                {
                    Console.WriteLine(file.FilePath + " row " + message.Row + ": " + message.Type + " " + message.Detail + " " + message.Value);
                }
            }
            if (files.Any(file => file.HasErrors()))
            {
                Console.WriteLine("Refused: " + files.Sum(file => file.ErrorCount()) + " message(s)");
                return 1;
            }
            using (CoreDataModel stored = new CoreDataModel(AppSession.Instance.GetConnectionString()))
            {
                stored.ClientCsvImportFiles.DeleteAllOnSubmit(stored.ClientCsvImportFiles.Where(f => f.ClientId == clientId).ToList());
                foreach (A.CsvImportFile file in files)
                {
                    stored.ClientCsvImportFiles.InsertOnSubmit(new ClientCsvImportFile { ClientId = clientId, PathToFile = file.FilePath, ImportEntityType = file.EntityType });
                }
                stored.SubmitChanges();
            }
            new A.CsvImporter(model, clientId).Import();
            Client client = model.Clients.Single(c => c.Id == clientId);
            Import import = client.Imports.OrderByDescending(i => i.Id).First();
            Console.WriteLine("Import " + import.Id + ": " + import.Transactions.Count() + " transactions, " + client.NominalLedgers.Count + " nominal codes, charts: "
                + string.Join(", ", import.Charts.Select(c => c.Name)) + ", period " + import.ImportPeriodStart.ToString("yyyy-MM-dd") + " to " + import.ImportPeriodEnd.ToString("yyyy-MM-dd"));
            return 0;
        }

        /// <summary>
        /// compare-charts &lt;clientId&gt; &lt;ODBC connection string&gt;: the package's charts against the
        /// client's stored ones (latest import): duplicated category names first, then each chart.
        /// </summary>
        static int RunCompareCharts(int clientId, string dataPath)
        {
            CoreDataModel model = AppSession.Instance.DataModel;
            Import import = model.Imports.Where(i => i.ClientId == clientId).OrderByDescending(i => i.Id).First();
            var loader = new NominalCodeOdbcStageLoader(dataPath);
            loader.Load();
            var analyzer = new ChartEqualityAnalyzer(model, import);
            try
            {
                analyzer.AnalyzeThatChartsHaveNotDuplicatedCategoryNames(loader);
            }
            catch (DuplicateChartCategoryNamesException duplicates)
            {
                Console.WriteLine(duplicates.Message);
                return 1;
            }
            var changed = analyzer.AnalyzeChartAreUnchanged(loader);
            foreach (var chart in loader.CHARTLIST)
            {
                Console.WriteLine("Chart " + chart.SERIAL + " " + chart.NAME + ": " + (changed.Contains(chart) ? "changed" : "unchanged"));
            }
            return 0;
        }

        /// <summary>
        /// import &lt;clientId&gt; &lt;ODBC connection string&gt;: one import batch from the accounting package
        /// as the program runs it (ImportBatch: FindOrCreateImport, ImportMasterData, UpdateBaseCurrency, then ImportTransactions in its own transaction); prints what came in.
        /// </summary>
        static int RunImport(int clientId, string dataPath)
        {
            CoreDataModel model = AppSession.Instance.DataModel;
            ImportBatch importBatch = new ImportBatch(clientId, 0, dataPath);
            Import batch = importBatch.FindOrCreateImport(model);
            A.ImportCounts synced = importBatch.ImportMasterData(model);
            importBatch.UpdateBaseCurrency(model);
            int inserted;
            using (SQLiteConnection connection = new SQLiteConnection(AppSession.Instance.GetConnectionString()))
            {
                connection.Open();
                inserted = importBatch.ImportTransactions(null, connection);
            }
            Console.WriteLine("Import " + batch.Id + " for client " + clientId);
            Console.WriteLine("Sales clients added: " + synced.SalesClientsAdded + ", purchase clients added: " + synced.J + ", chart codes mapped: " + synced.ChartCodesMapped);
            int id = batch.Id;
            using (CoreDataModel stored = new CoreDataModel(AppSession.Instance.GetConnectionString()))
            {
                batch = stored.Imports.Single(i => i.Id == id);
                Console.WriteLine("Transactions: " + inserted + ", period " + batch.ImportPeriodStart.ToString("yyyy-MM-dd") + " to " + batch.ImportPeriodEnd.ToString("yyyy-MM-dd"));
                Console.WriteLine("Ledger headers: " + stored.SalesLedgerHeaders.Count(h => h.ImportId == id) + " sales, "
                    + stored.PurchaseLedgerHeaders.Count(h => h.ImportId == id) + " purchase, "
                    + stored.JournalLedgerHeaders.Count(h => h.ImportId == id) + " journal");
            }
            return 0;
        }
    }
}
