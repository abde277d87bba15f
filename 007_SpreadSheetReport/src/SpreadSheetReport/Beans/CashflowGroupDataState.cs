/*
 * Serves as the row cursor FlexCel uses to read a CashflowGroup. The row count is the length of
 * the list, and each cell comes from the GetValue of the matching line.
 */
using FlexCel.Report;

using System.Collections.Generic;

namespace SpreadSheetReport.Beans
{
    public class CashflowGroupDataState : VirtualDataTableState
    {
        private readonly List<ICashflowLine> data;

        public CashflowGroupDataState(VirtualDataTable table, List<ICashflowLine> data)
            : base(table)
        {
            this.data = data;
        }

        public List<ICashflowLine> Data
        {
            get
            {
                return data;
            }
        }

        public override int RowCount
        {
            get
            {
                return Data.Count;
            }
        }

        public override object GetValue(int column)
        {
            // Reads the row at the Position inherited from the base state; MoveNext adds no work
            // of its own.
            var data = this.Data[Position];
            return data.GetValue(column);
        }

        public override object GetValue(int row, int column)
        {
            var data = this.Data[row];
            return data.GetValue(column);
        }

        public override void MoveNext()
        {
        }
    }
}
