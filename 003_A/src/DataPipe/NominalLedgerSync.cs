/*
 * Reconciles one client's stored nominal ledgers with the staged nominal ledger table. Sync gives
 * DataImport the client's current ledgers and the staged table, then runs it. It queues the
 * ledgers in DataImport's NewLedgers list for deletion, then inserts its NewRows and updates its
 * ChangedRows through a NominalLedgerLoader tied to the current import.
 */
using System.Collections.Generic;
using System.Linq;
using A;
using DataAccessDB;
using DataProviderSage.OdbcStage;

namespace DataPipe;

public class NominalLedgerSync
{
    public DataAccessDB.CoreDataModel DatabaseContext {
        get {
            return databaseContext;
        }
    }

    private readonly NOMINAL_LEDGERDataTable    nominalLedgerTable;
    private readonly int clientId;
    private readonly CoreDataModel databaseContext;
    private readonly Import                     currentImport;

    public NominalLedgerSync(NOMINAL_LEDGERDataTable nominalLedgerTable,
              CoreDataModel           databaseContext,
              int                     clientId,
              Import                  currentImport)
    {
        this.nominalLedgerTable = nominalLedgerTable;
        this.databaseContext = databaseContext;
        this.clientId = clientId;
        this.currentImport = currentImport;
    }

    public void Sync()
    {
        var synchronizer = new DataImport(this.DatabaseContext,
                                     this.DatabaseContext.NominalLedgers.Where(l => l.ClientId == this.clientId).ToList(),
                                     this.nominalLedgerTable,
                                     this.clientId);
        synchronizer.Execute();

        DeleteNominalLedgers(synchronizer.NewLedgers);
        ApplyNominalLedgerChanges(synchronizer.NewRows,
                     synchronizer.ChangedRows);
    }

    private void DeleteNominalLedgers(List<NominalLedger> ledgers)
    {
        // DeleteAllOnSubmit only queues the deletions; they reach the database when the caller
        // submits the shared context, as ImportBatch does after all master data steps.
        this.DatabaseContext.NominalLedgers.DeleteAllOnSubmit(ledgers);
    }

    private void ApplyNominalLedgerChanges(List<Rhino.Etl.Core.Row> newRows,
                    List<Rhino.Etl.Core.Row> changedRows)
    {
        var writer = new NominalLedgerLoader(this.DatabaseContext, this.currentImport);
        var insertedCount = writer.Insert(newRows);
        // The counts returned by the loader are not used.
        var updatedCount = writer.Update(changedRows);
    }
}
