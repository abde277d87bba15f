using System;
using System.Linq;
using Common.Logging;
using DataAccessDB;
using DataPipe;
using DataPipe.RhinoEtl.PrePosIt;
using DataProviderSage.OdbcStage;
using Devart.Data.Linq;
using Devart.Data.SQLite;
using Rhino.Etl.Core;

namespace A {
    public class CsvImporter {
        private CoreDataModel _dataModel;
        private int _clientId;
 
        public CsvImporter(CoreDataModel dataModel, int clientId) {
            this._dataModel = dataModel;
            this._clientId = clientId;
        }

        /// <summary>
        /// Sets the import's period to the earliest and latest transaction dates. For example,
        /// dates of 1 Mar, 15 Mar and 2 Apr give 1 Mar to 2 Apr. With no transactions, both fields
        /// stay as they were and nothing is saved.
        /// </summary>
        public static void SetImportPeriod(CoreDataModel dataModel, Import import) {
            bool hasTransactions = dataModel.Transactions.Any(transaction => transaction.ImportId == import.Id);
            if (hasTransactions) {
                var periodStart = dataModel.Transactions.Where(transaction => transaction.ImportId == import.Id).Min(transaction => transaction.Date);
                var periodEnd = dataModel.Transactions.Where(transaction => transaction.ImportId == import.Id).Max(transaction => transaction.Date);
                import.ImportPeriodStart = periodStart;
                import.ImportPeriodEnd = periodEnd;
                dataModel.SubmitChanges();
            }
        }

        /// <summary>
        /// Runs the whole import in a fixed order: nominal ledger, then charts, then journal
        /// transactions, then the period. Each Single throws unless exactly one match exists: the client,
        /// its current year, and the nominal ledger and journal files.
        /// </summary>
        public void Import() {
            Client client = _dataModel.Clients.Single(candidate => candidate.Id == this._clientId);
            FinancialYear currentYear = client.FinancialYears.Single(year => year.IsCurrentFlag);
            var import = new Import { Client = client,
                                      ImportDate = DateTime.Now,
                                      DataPath = CsvImportDataPath.Value,
                                      FinancialYear = currentYear };
            client.Imports.Add(import);
            // Saving here assigns import.Id, which is read below and passed to the journal
            // importer.
            _dataModel.SubmitChanges();
            var importFiles = client.CsvImportFiles.Select(file => file).OrderBy(file => file.ImportEntityType)
                     .ToList();
            int importId = import.Id;
            var nominalRows = CsvImport.ReadRows(importFiles.Single(file => file.ImportEntityType ==
                                                        CsvImportEntityType.NominalLedger).PathToFile,
                           CsvImport.CreateRow);
            DataProviderSage.OdbcStage.NOMINAL_LEDGERDataTable nominalTable = CsvNominalLedgerTable.FromRows(nominalRows);
            NominalLedgerSync nominalImporter = new NominalLedgerSync(nominalTable, _dataModel, client.Id, import);
            nominalImporter.Sync();
            // Nominal ledgers must be saved before their codes are read, so that chart validation
            // and naming see them.
            _dataModel.SubmitChanges();
            var nominalCodes = client.NominalLedgers.Select(ledger => new Tuple<string, string>(ledger.NominalCode, ledger.Name))
                      .ToList();
            var nominalNames =
                nominalCodes.ToDictionary(pair => pair.Item1, pair => pair.Item2);
            foreach (ClientCsvImportFile chartFile in importFiles
                                                      .Where(file => file.ImportEntityType ==
                                                                     CsvImportEntityType.Chart)) {
                Chart chart = CsvImport.ReadChart(chartFile.PathToFile);
                var chartValidator = new CsvChartValidator(_dataModel, import);
                var isValid = chartValidator.Validate(chart, nominalCodes);
                // A chart that fails validation is skipped without stopping the rest of the
                // import.
                if (isValid) {
                    var chartRegistry = new ChartArchiver(client);
                    chartRegistry.Archive(chart.Name);
                    import.Charts.Add(chart);
                    chart.Client = client;
                    var chartImporter = new ChartNominalCodeMapper(_dataModel, import, nominalNames);
                    chartImporter.AddNominalCodes(chart);
                }
            }
            _dataModel.SubmitChanges();
            ClientCsvImportFile journalFile = importFiles.Single(file => file.ImportEntityType ==
                                                                          CsvImportEntityType.TransactionJournal);
            var journalRows = CsvImport.ReadRecords(journalFile.PathToFile);
            string connectionString = AppState.AppSession.Instance.GetConnectionString();
            // Journal data goes through a separate SQLite connection and transaction. A rollback
            // here does not undo the nominal and chart data already submitted above.
            using (var connection = new SQLiteConnection(connectionString)) {
                connection.Open();
                ILog log = LogManager.GetLogger(XZB.J(743));
                using (SQLiteTransaction transaction = connection.BeginTransaction()) {
                    try {
                        var journalImporter = new CsvJournalStage(connection, importId, client.Id, journalRows);
                        InsertReturn result = journalImporter.Post(NoProgressReport.Handler);
                        transaction.Commit();
                    } catch (Exception ex) {
                        transaction.Rollback();
                        log.Error(ex.Message);
                        log.Error(ex.StackTrace);
                        // Rethrown after logging, so the period below is never calculated for a
                        // failed journal import.
                        throw;
                    } finally {
                        connection.Close();
                    }
                }
            }

            // Runs last so that the period covers every transaction written for this import.
            SetImportPeriod(_dataModel, import);
        }
    }
}
