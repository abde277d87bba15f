/*
 * Gives FlexCel a row cursor over a ProfitLossGroup. Row count and cell values are read straight
 * from the group's line list on each call, through each line's GetColumnValue.
 */
using System.Collections.Generic;
using FlexCel.LiveTable;
using FlexCel.Report;

namespace SpreadSheetReport.Beans
{
    public class ProfitLossGroupDataState : VirtualDataTableState
    {
        public ProfitLossGroupDataState(VirtualDataTable table) : base(table)
        {
        }

        /// <summary>
        /// The cast needs the table to be a ProfitLossGroup, which holds when the state comes from
        /// ProfitLossGroup.CreateState.
        /// </summary>
        public List<ProfitLossLine> Data { get { return ((ProfitLossGroup) base.TableData).TableDataList; } }

        public override int RowCount
        {
            get { return Data.Count; }
        }

        public override object GetValue(int column)
        {
            var item = Data[Position];
            return item.GetColumnValue(column);
        }

        public override object GetValue(int row, int column)
        {
            var curRow = Data[row];
            return curRow.GetColumnValue(column); 
        }

        public override void MoveNext()
        {
        }
    }
}
