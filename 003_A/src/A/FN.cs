using DataAccessDB;
using DataPipe;
using DataProviderSage.OdbcStage;

namespace A {
    public class FN : KN<PURCHASE_LEDGERDataTable, PURCHASE_LEDGERRow>
    {
        private readonly JN _clientImporter;

        public FN(CoreDataModel dataModel, Import import, PURCHASE_LEDGERDataTable sourceTable) : base(dataModel, import, sourceTable) {
            _clientImporter = new JN(import, dataModel.PurchaseClients);
        }

        /// <summary>
        /// Prepares the purchase client importer before importing the source rows, then returns its
        /// result.
        /// </summary>
        public override BH BB() {
            _clientImporter.PrePipeline();
            var result = _clientImporter.CheckWorkList(SourceData);

            return result;
        }
    }
}
