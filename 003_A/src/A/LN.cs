using DataAccessDB;
using DataPipe;
using DataProviderSage.OdbcStage;

namespace A {
    public class LN : KN<SALES_LEDGERDataTable, SALES_LEDGERRow> {
        private ZBB _clientImporter;

        public LN(CoreDataModel dataModel, Import import, SALES_LEDGERDataTable sourceTable) : base(dataModel, import, sourceTable) {
            _clientImporter = new ZBB(import, dataModel.SalesClients);
        }

        /// <summary>
        /// Prepares the sales client importer before importing the source rows, then returns its
        /// result.
        /// </summary>
        public override BH BB() {
            _clientImporter.PrePipeline();
            var result = _clientImporter.CheckWorkList(SourceData);

            return result;
        }
    }
}
