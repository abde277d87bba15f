using DataAccessDB;
using DataPipe;
using DataProviderSage.OdbcStage;

namespace A {
    public class PurchaseClientSync : ClientSync<PURCHASE_LEDGERDataTable, PURCHASE_LEDGERRow>
    {
        private readonly PurchaseClientImporter _clientImporter;

        public PurchaseClientSync(CoreDataModel dataModel, Import import, PURCHASE_LEDGERDataTable sourceTable) : base(dataModel, import, sourceTable) {
            _clientImporter = new PurchaseClientImporter(import, dataModel.PurchaseClients);
        }

        /// <summary>
        /// Prepares the purchase client importer before importing the source rows, then returns its
        /// result.
        /// </summary>
        public override ImportStepCounts Sync() {
            _clientImporter.PrePipeline();
            var result = _clientImporter.CheckWorkList(SourceData);

            return result;
        }
    }
}
