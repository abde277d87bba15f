using DataAccessDB;
using DataPipe;
using DataProviderSage.OdbcStage;

namespace A {
    public class SalesClientSync : ClientSync<SALES_LEDGERDataTable, SALES_LEDGERRow> {
        private SalesClientImporter _clientImporter;

        public SalesClientSync(CoreDataModel dataModel, Import import, SALES_LEDGERDataTable sourceTable) : base(dataModel, import, sourceTable) {
            _clientImporter = new SalesClientImporter(import, dataModel.SalesClients);
        }

        /// <summary>
        /// Prepares the sales client importer before importing the source rows, then returns its
        /// result.
        /// </summary>
        public override ImportStepCounts Sync() {
            _clientImporter.PrePipeline();
            var result = _clientImporter.CheckWorkList(SourceData);

            return result;
        }
    }
}
