/*
 * Reconciles one client's stored departments with the department rows staged by the ODBC loader.
 * Sync passes the client's current department entities and the staged rows to
 * RenameDepartmentProcess and runs it. It then inserts the rows reported as not processed and
 * updates the rows reported as to save, through a DepartmentLoader tied to the current import. The
 * loader's Departments table must already be filled; ImportBatch does this in LoadSageTables
 * before it creates this class.
 */
namespace DataPipe;

using System.Collections.Generic;
using System.Data;
using System.Linq;
using A;
using DataProviderSage;
using DataAccessDB;
using DataProviderSage.OdbcStage;
using Rhino.Etl.Core;

public class DepartmentSync
{
    /// <summary>
    /// Set once in the constructor and exposed unchanged through the read-only properties below.
    /// </summary>
    private readonly OdbcStageLoader dataLoader;
    private readonly CoreDataModel   databaseContext;
    private readonly int clientId;
    private readonly Import currentImport;

    public DepartmentSync(OdbcStageLoader dataLoader, CoreDataModel databaseContext, int clientId, Import currentImport)
    {
        this.dataLoader          = dataLoader;
        this.databaseContext            = databaseContext;
        this.clientId = clientId;
        this.currentImport           = currentImport;
    }

    public OdbcStageLoader           DataLoader
    {
        get
        {
            return dataLoader;
        }
    }

    public CoreDataModel DatabaseContext
    {
        get
        {
            return databaseContext;
        }
    }

    public int           CurrentClientId
    {
        get
        {
            return clientId;
        }
    }

    public Import        CurrentImport
    {
        get
        {
            return currentImport;
        }
    }

    public bool Sync()
    {
        // Only departments whose ClientId equals this client's id are loaded, and they are
        // materialised into a list before the process runs.
        var synchronizer = new RenameDepartmentProcess(DatabaseContext,
                                 DatabaseContext.Departments.Where(department
                                                                       => department.ClientId
                                                                              == CurrentClientId)
                                                .ToList(),
                                 ToDepartmentRows(DataLoader.Departments.DefaultView),
                                 CurrentClientId);

        synchronizer.Execute();

        ApplyDepartmentChanges(synchronizer.NotProccessed,
                     synchronizer.RowsToSave);

        // True only when the process left nothing to insert and nothing to update; ImportBatch
        // ignores this value.
        return synchronizer.NotProccessed.Count
               <= 0
               && synchronizer.RowsToSave.Count <= 0;
    }

    private void ApplyDepartmentChanges(List<Row> newRows,
                    List<Row> changedRows)
    {
        var writer     = new DepartmentLoader(DatabaseContext,
                                          CurrentImport);
        // The inserted and updated counts returned here are not used.
        var insertedCount    = writer.Insert(newRows);
        var updatedCount = writer.Update(changedRows);
    }

    /// <summary>
    /// The "as" cast yields null for any row that is not a DEPARTMENTRow, so the list can hold nulls.
    /// </summary>
    private List<DEPARTMENTRow> ToDepartmentRows(DataView view)
    {
        var rows = from DataRowView rowView
                    in view
                select rowView.Row as DEPARTMENTRow;

        return rows.ToList();
    }
}
