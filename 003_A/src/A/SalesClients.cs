/*
 * Reconciles sales ledger rows for one client against the sales clients already stored for that
 * client, matching a row's JournalReference to a stored SalesClientSageId. PrePipeline must run
 * before CheckWorkList, because it builds the lookup dictionary and the work list that Evaluate
 * and the count steps read. Otherwise both are null and the first row throws. Each row is then
 * classed and acted on: unchanged rows are recorded as ignored, renamed ones have their stored
 * name overwritten, and unknown ones are queued as new SalesClient inserts. The returned counts
 * come from that single pass.
 */
using System.Collections.Generic;
using System.Linq;
using Rhino.Etl.Core;
using Rhino.Etl.Core.Operations;
using Rhino.Etl.Core.Files;
using DataAccessDB;
using DataProviderSage.OdbcStage;
using System.Data;
using Devart.Data.Linq;
using DataPipe;

namespace A
{
    public partial class SalesClientImporter : ClientImporter<SalesClient, SALES_LEDGERRow>
    {
        public SalesClientImporter(Import currentImport, Table<SalesClient> databaseObjects)
            : base(currentImport, databaseObjects)
        {
        }

        /// <summary>
        /// A known key with an identical name gives Ignore, a known key with a different name gives
        /// MightNeedUpdating, and an unknown key gives MightNeedInserting. For example, if "J1" is
        /// stored as "Acme", a row "J1"/"Acme Ltd" needs updating.
        /// </summary>
        protected override ProcessResult Evaluate(SALES_LEDGERRow row)
        {
            string sageid = row.JournalReference;
            string sageName = row.SalesClientName;

            ProcessResult res;

            SalesClient sale;

            if (salesClientsKeyDictionary.TryGetValue(sageid, out sale))
            {
                if (sale.SalesClientName == sageName)
                {
                    res = ProcessResult.Ignore;
                }
                else
                {
                    res = ProcessResult.MightNeedUpdating;
                }
            }
            else
            {
                res = ProcessResult.MightNeedInserting;
            }

            return res;

        }

        public override void PrePipeline()
        {
            CreateDictionary();
        }

        /// <summary>
        /// The client's stored sales clients, keyed by their package reference, and an empty work
        /// list.
        /// </summary>
        protected override void CreateDictionary()
        {
            int clientId = CurrentClient.Id;
            // ToDictionary throws if two of this client's stored records share a
            // SalesClientSageId. The values are the table's own entities, so later edits to them
            // change those records in place.
            salesClientsKeyDictionary = DatabaseObjects.Where(c => c.ClientId == clientId).ToDictionary(c => c.SalesClientSageId);
            currentAnalysisCodeWorklist = new Dictionary<string, ProcessResult>();
        }

        public override ImportStepCounts CheckWorkList(TypedTableBase<SALES_LEDGERRow> rows)
        {
            int numberInserted = 0, numberUpdated = 0;
            foreach (SALES_LEDGERRow row in rows)
            {
                ProcessResult res = Evaluate(row);

                // The updated count goes in and comes back by value, while the inserted count is
                // changed through ref. Both totals therefore build up across the loop.
                numberUpdated = ManageProcessedWorkItem(res, row, numberUpdated, ref numberInserted);
            }
            // The ignored count comes from distinct work-list keys, not from rows. A key is only
            // counted if its final result is Ignore.
            int numberIgnored = GetIgnoredAnalysisCodes().Count;
            return new ImportStepCounts(numberInserted, numberUpdated, numberIgnored);
        }

        public override List<string> GetIgnoredAnalysisCodes()
        {
            List<string> workListIgnore =
                this.currentAnalysisCodeWorklist.Where(pair => pair.Value == ProcessResult.Ignore).Select(pair => pair.Key).ToList();
            return workListIgnore;
        }

        private int ManageProcessedWorkItem(ProcessResult res, SALES_LEDGERRow row, int numberUpdated, ref int numberInserted)
        {
            switch (res)
            {
                case ProcessResult.Ignore:
                case ProcessResult.MightNeedUpdating:
                    // The row is recorded by JournalReference, so a later row with the same key
                    // overwrites this result.
                    currentAnalysisCodeWorklist[row.JournalReference] = res;
                    if (res == ProcessResult.MightNeedUpdating)
                    {
                        // This renames the stored entity directly, so the change is persisted with
                        // the table's pending changes rather than through a separate update call.
                        this.salesClientsKeyDictionary[row.JournalReference].SalesClientName = row.SalesClientName;
                        numberUpdated = numberUpdated + 1;

                    }


                    break;
                case ProcessResult.MightNeedInserting:
                case ProcessResult.NewlyAdded:
                    ManageRowsToAddToDatabase(row, ref numberInserted);

                    break;

            }
            return numberUpdated;
        }

        private void ManageRowsToAddToDatabase(SALES_LEDGERRow row, ref int numberChanged)
        {
            SalesClient salesClient = new SalesClient
                                {
                                    Import = this.Imports, 
                                    Client = this.CurrentClient,
                                    SalesClientSageId = row.JournalReference,
                                    SalesClientName = row.SalesClientName,
                                    
                                };

            // InsertOnSubmit only queues the new record. Nothing is written here.
            DatabaseObjects.InsertOnSubmit(salesClient);
            // Adding the new entity to the lookup means a repeated JournalReference later in the
            // same batch is evaluated against it. That row is then ignored or updated, not
            // inserted twice.
            this.salesClientsKeyDictionary[row.JournalReference] = salesClient;
            numberChanged = numberChanged + 1;

        }  
    }

    public abstract class ClientImporter<TClient, TRow> 
        where TClient : class 
        where TRow : DataRow
    {
        private readonly Client currentClient;
        private readonly Import currentImport;
        private readonly Table<TClient> databaseObjects;
        /// <summary>
        /// Both collections stay null until CreateDictionary assigns them.
        /// </summary>
        protected Dictionary<string, TClient> salesClientsKeyDictionary;
        protected Dictionary<string, ProcessResult> currentAnalysisCodeWorklist;
        abstract protected void CreateDictionary();
        abstract protected ProcessResult Evaluate(TRow row);
        public abstract void PrePipeline();
        public abstract ImportStepCounts CheckWorkList(TypedTableBase<TRow> rows);
        public abstract List<string> GetIgnoredAnalysisCodes();

        protected ClientImporter(Import currentImport, Table<TClient> databaseObjects)
        {
            // The client is read from the import, so currentImport must not be null.
            this.currentClient = currentImport.Client;
            this.currentImport = currentImport;
            this.databaseObjects = databaseObjects;
        }

        protected Client CurrentClient
        {
            get { return currentClient; }
        }

        protected Import Imports
        {
            get { return currentImport; }
        }

        protected Table<TClient> DatabaseObjects
        {
            get { return databaseObjects; }
        }
    }
}
