using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataAccessDB;
using DataPipe;
using DataProviderSage.OdbcStage;
using Devart.Data.Linq;

namespace A
{
    /// <summary>
    /// Purchase twin of SalesClientImporter: a package reference the client lacks becomes a new purchase client, a
    /// changed name is written onto the stored one, and an unchanged one is ignored. Changes are
    /// queued on the table; nothing is saved here.
    /// </summary>
    public class PurchaseClientImporter : ClientImporter<PurchaseClient, PURCHASE_LEDGERRow>
    {
        public PurchaseClientImporter(Import currentImport, Table<PurchaseClient> databaseObjects)
            : base(currentImport, databaseObjects)
        {
        }

        protected override void CreateDictionary()
        {
            int clientId = CurrentClient.Id;
            salesClientsKeyDictionary = DatabaseObjects.Where(c => c.ClientId == clientId).ToDictionary(c => c.PurchaseClientSageId);
            currentAnalysisCodeWorklist = new Dictionary<string, ProcessResult>();
        }

        protected override ProcessResult Evaluate(PURCHASE_LEDGERRow row)
        {
            PurchaseClient purchase;
            if (!salesClientsKeyDictionary.TryGetValue(row.JournalReference, out purchase))
            {
                return ProcessResult.MightNeedInserting;
            }
            return purchase.PurchaseClientName == row.PurchaseClientName ? ProcessResult.Ignore : ProcessResult.MightNeedUpdating;
        }

        public override void PrePipeline()
        {
            CreateDictionary();
        }

        /// <summary>
        /// As in SalesClientImporter, inserted and updated count rows, ignored counts distinct references.
        /// </summary>
        public override ImportStepCounts CheckWorkList(TypedTableBase<PURCHASE_LEDGERRow> rows)
        {
            int numberInserted = 0, numberUpdated = 0;
            foreach (PURCHASE_LEDGERRow row in rows)
            {
                ProcessResult res = Evaluate(row);
                if (res == ProcessResult.MightNeedInserting)
                {
                    PurchaseClient purchaseClient = new PurchaseClient
                    {
                        Import = Imports,
                        Client = CurrentClient,
                        PurchaseClientSageId = row.JournalReference,
                        PurchaseClientName = row.PurchaseClientName
                    };
                    DatabaseObjects.InsertOnSubmit(purchaseClient);
                    salesClientsKeyDictionary[row.JournalReference] = purchaseClient;
                    numberInserted++;
                    continue;
                }
                currentAnalysisCodeWorklist[row.JournalReference] = res;
                if (res == ProcessResult.MightNeedUpdating)
                {
                    salesClientsKeyDictionary[row.JournalReference].PurchaseClientName = row.PurchaseClientName;
                    numberUpdated++;
                }
            }
            return new ImportStepCounts(numberInserted, numberUpdated, GetIgnoredAnalysisCodes().Count);
        }

        public override List<string> GetIgnoredAnalysisCodes()
        {
            return currentAnalysisCodeWorklist.Where(pair => pair.Value == ProcessResult.Ignore).Select(pair => pair.Key).ToList();
        }
    }
}
