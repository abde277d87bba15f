/*
 * Adds a pending column-delete range for the tag's cell each time the tag is evaluated, then runs
 * the base evaluation.
 */
using FlexCel.Core;

namespace FlexCel.Report
{
    /// <summary>
    /// Deletes the column were the tag is in.
    /// </summary>
    internal class TSectionDeleteCol: TOneSectionValue
    {
        private readonly TDeleteColWaitingRange DeleteCol;

        internal TSectionDeleteCol(string aTagText, TOneCellValue aParent, TDeleteColWaitingRange aDeleteCol):
            base(aTagText, TValueType.DeleteCol, TagLen)
        {
            DeleteCol = aDeleteCol;
        }

        protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
        {
            if (val.WaitingRanges != null) 
            {
                // Column and row come from this cell shifted by one. For example, ColAbs 2 and
                // RowAbs 4 give column 3 and row 5. Top and LastRow are copied from the stored
                // range.
                TDeleteColWaitingRange Col = new TDeleteColWaitingRange(ColAbs + 1, DeleteCol.Top, DeleteCol.LastRow, RowAbs + 1);
                val.WaitingRanges.Add(Col);
            }

            base.EvaluateInternal (RowAbs, ColAbs, RowOfs, ColOfs, val);
        }
    }
}
