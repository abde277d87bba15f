using System.Collections.Generic;
using System.Linq;
using SpreadSheetReport.Beans;
using FlexCel.LiveTable;

namespace SpreadSheetReport
{
    /// <summary>
    /// Produces one NRZ per debtor client for the table rows a cell range covers.
    /// </summary>
    public class DebtorsCalculationService : MFZ<NRZ> {
        private List<int> clientIds = new List<int>();

        public DebtorsCalculationService() {

        }

        public void LoadDebtors(IDebtorsTable debtorsTable) {
            this.clientIds = debtorsTable.BeanData.Select(line => line.SalesClientId).ToList();
        }

        public virtual List<NRZ> BuildBeans(LiveDataTable table, int columnLeft, int rowTop, int columnRight, int rowBottom) {
            var firstRow = rowTop - table.Top;
            var lastRow = rowBottom - table.Top;

            // Rows map to client ids by offset from the table's top row; the count is lastRow -
            // firstRow + 1, so the bottom row itself is included (rows 10..12 on a table at 10 give
            // three ids).
            List<NRZ> lines = (from clientId in this.clientIds.GetRange(firstRow, lastRow - firstRow + 1) select new NRZ { Id = clientId }).ToList();
            return lines;
        }
    }
}
