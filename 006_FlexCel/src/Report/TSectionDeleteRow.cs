/*
 * Adds a pending row-delete range for the tag's cell each time the tag is evaluated, then runs the
 * base evaluation.
 */
using FlexCel.Core;

namespace FlexCel.Report
{
    /// <summary>
    /// Deletes the row were the tag is in.
    /// </summary>
    internal class TSectionDeleteRow: TOneSectionValue
    {
        private readonly TDeleteRowWaitingRange DeleteRow;

        internal TSectionDeleteRow(string aTagText, TOneCellValue aParent, TDeleteRowWaitingRange aDeleteRow):
            base(aTagText, TValueType.DeleteRow, TagLen)
        {
            DeleteRow = aDeleteRow;
        }

        protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
        {
            if (val.WaitingRanges != null) 
            {
                // Row and column come from this cell shifted by one. For example, RowAbs 4 and
                // ColAbs 2 give row 5 and column 3. Left and LastCol are copied from the stored
                // range.
                TDeleteRowWaitingRange Row = new TDeleteRowWaitingRange(RowAbs + 1, DeleteRow.Left, DeleteRow.LastCol, ColAbs + 1);
                val.WaitingRanges.Add(Row);
            }

            base.EvaluateInternal (RowAbs, ColAbs, RowOfs, ColOfs, val);
        }
    }
}
