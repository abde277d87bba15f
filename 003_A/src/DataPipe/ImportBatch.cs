/*
 * Runs one Sage import batch for a client: finding or creating the Import record, loading master
 * data, refreshing the base currency and posting transactions. The constructor only creates the
 * ODBC stage loader for the data path, and ImportMasterData fills its tables before reading them.
 * When the batch id is 0, FindOrCreateImport must run first, since it stores the new record's id
 * that ImportMasterData requires and ImportTransactions uses. Master data steps share one data
 * context and are saved by a single SubmitChanges at the end. Transactions are written on a SQLite
 * connection inside one database transaction.
 */
using System;
using System.Linq;
using A;
using Common.Logging;
using CuttingEdge.Conditions;
using DataAccessDB;
using DataProviderSage;
using DataProviderSage.OdbcStage;
using Devart.Data.SQLite;

namespace DataPipe;

public class ImportBatch
{
    private readonly string     dataPath;
    private readonly OdbcStageLoader        dataLoader;
    /// <summary>
    /// Not readonly because FindOrCreateImport replaces 0 with the id of the newly stored import.
    /// </summary>
    private          int        importId;
    private readonly int clientId;

    public ImportBatch(int clientId, int importId, string dataPath)
    {
        this.clientId = clientId;
        this.importId   = importId;
        this.dataPath = dataPath;
            dataLoader = new OdbcStageLoader(dataPath);
    }

    public Import FindOrCreateImport(CoreDataModel dataContext)
    {
        var currentClient = dataContext.Clients.Single(client => client.Id == clientId);
        // Single throws unless the client exists exactly once and has exactly one financial year
        // flagged as current.
        var currentYear = currentClient.FinancialYears.Single(currentFinancialYear => currentFinancialYear.IsCurrentFlag);

        if (importId == 0)
        {
            var newImport = new Import
            {
                Client          = currentClient,
                ImportDate      = DateTime.Now,
                DataPath        = currentClient.DataPath,
                FinancialYear = currentYear
            };

            currentClient.Imports.Add(newImport);
            dataContext.SubmitChanges();

            // Read after SubmitChanges, once the new import has been stored, so later steps use
            // its id instead of 0.
            importId = newImport.Id;

            return newImport;
        }

        // For a nonzero id the import must be one of this client's imports, or Single throws.
        return currentClient.Imports.Single(IsCurrentImport);
    }

    public ImportCounts ImportMasterData(CoreDataModel dataContext)
    {
        // The tables must be loaded before anything reads dataLoader.NomCodes or
        // dataLoader.Departments below.
        LoadSageTables();

        // Requires that FindOrCreateImport has already created or found a batch; 0 means no batch yet.
        Condition.Requires(importId).IsGreaterThan(0);

        var currentImport = dataContext.Imports.Single(import => import.Id == importId);
        // Each ledger source is fetched, synced and released before the next one is opened; only
        // the Inserted count of each sync is kept.
        var salesSource    = new SageUkSalesLedgerManager(dataPath);
        salesSource.Fetch();

        var salesClientSync = new SalesClientSync(dataContext, currentImport, salesSource.SalesLedger);
        var salesResult   = salesClientSync.Sync();

        var result = new ImportCounts
        {
            SalesClientsAdded = salesResult.Inserted
        };

        salesSource.Release();

        var purchaseSource = new SageUkPurchaseLedgerManager(dataPath);
        purchaseSource.Fetch();

        var purchaseClientSync = new PurchaseClientSync(dataContext, currentImport, purchaseSource.PurchaseLedger);
        var purchaseResult    = purchaseClientSync.Sync();

        result.J = purchaseResult.Inserted;

        purchaseSource.Release();

        var nominalMappings        = NominalLedgerMapper.ToNameMap(dataLoader.NomCodes);

        var chartImporter = new ChartImporter(dataLoader, dataContext, currentImport, nominalMappings);
        var chartResult  = chartImporter.ImportCharts();

        result.ChartCodesMapped = chartResult.J;

        var nominalLedgerSync = new NominalLedgerSync(dataLoader.NomCodes, dataContext, clientId, currentImport);
        nominalLedgerSync.Sync();

        var departmentSync = new DepartmentSync(dataLoader, dataContext, clientId, currentImport);
        departmentSync.Sync();

        // One save at the end persists the changes queued by the steps above on this shared
        // context, including the nominal ledger deletions.
        dataContext.SubmitChanges();
        return result;
    }

    public void UpdateBaseCurrency(CoreDataModel dataContext)
    {
        var currentClient        = dataContext.Clients.Single(client => client.Id == clientId);
        var currencyCode = dataLoader.SystemCurrencySymbol();

        // The static Equals treats two nulls as equal, so the client is saved and its ModifiedDate
        // stamped only when the currency code actually changes.
        if (!Equals(currentClient.BaseCurrencyCode, currencyCode))
        {
            currentClient.BaseCurrencyCode = currencyCode;
            currentClient.ModifiedDate     = DateTime.Now;

            dataContext.SubmitChanges();
        }
    }

    /// <summary>
    /// Imports client master data and transactions in one database transaction, then sets the
    /// period from the stored transactions; returns the nominal transaction import's inserted count.
    /// </summary>
    public int ImportTransactions(Action<int, object> progress, SQLiteConnection connection)
    {
        var log = LogManager.GetLogger("DataPipe.CN");

        try
        {
            // Progress is optional; the same delegate is also passed into both stages, which can
            // report their own steps between the 10, 40 and 70 marks.
            if (progress != null!)
            {
                progress(10, "data import starting");
            }
            
            int inserted;

            // Both stages run in one transaction that is committed only after both succeed; if
            // either throws, the transaction is disposed without a commit.
            using (var transaction = connection.BeginTransaction())
            {
                var nominalTransactionImporter = new NominalTransactionStage(connection, importId, clientId, dataPath);
                var nominalTransactionResult = nominalTransactionImporter.Post(progress);

                if (progress != null!)
                {
                    progress(40, "client master import complete");
                }

                // Only the nominal transaction stage's inserted count is returned.
                inserted = nominalTransactionResult.Inserted;

                var transactionImporter = new TransactionPump(connection, importId, clientId, dataPath);
                transactionImporter.InsertTransactions(progress);

                if (progress != null!)
                {
                    progress(70, "transactions import complete");
                }

                transaction.Commit();
            }

            // After the commit, a new data context on the same connection sets the period to the
            // earliest and latest transaction dates of this import; with no transactions the
            // period is left unchanged.
            using (var dataContext = new CoreDataModel(connection))
            {
                var importBatch = dataContext.Imports.Single(import => import.Id == importId);

                if (importBatch.Transactions.Any())
                {
                    var periodStart = importBatch.Transactions.Min(t => t.Date);
                    var periodEnd = importBatch.Transactions.Max(t => t.Date);

                    importBatch.ImportPeriodStart = periodStart;
                    importBatch.ImportPeriodEnd   = periodEnd;

                    dataContext.SubmitChanges();
                }
            }

            return inserted;
        }
        catch (Exception ex)
        {
            log.Error(ex.Message);
            log.Error(ex.StackTrace);
            // The message and stack trace are logged, then the exception is rethrown with its
            // original stack.
            throw;
        }
    }

    private void LoadSageTables()
    {
        dataLoader.RefreshCategoryTitles();
        dataLoader.RefreshChartList();
        dataLoader.RefreshCategories();
        dataLoader.RefreshDepartments();
        dataLoader.RefreshNomCodes();
    }

    private bool IsCurrentImport(Import import)
    {
        return import.Id == importId;
    }

}
