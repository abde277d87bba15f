using FlexCel.Core;

namespace FlexCel.Report
{
    /// <summary>
    /// Deletes the first cell of the range where the tag is in, or the whole range where the tag is in.
    /// If the range is merged, it will merge again. Any previous merged cells where re unmerged.
    /// </summary>
	internal class TSectionDeleteRange: TOneSectionValue
	{
		internal TDeleteRangeWaitingRange DeleteRange;

		internal TSectionDeleteRange(string aTagText, TOneCellValue aParent, TDeleteRangeWaitingRange aDeleteRange):
			base(aTagText, TValueType.DeleteRange, TagLen)
		{
			DeleteRange = aDeleteRange;
		}

		/// <summary>
		/// Queues the same DeleteRange instance on every evaluation; nothing is computed from the
		/// cell position.
		/// </summary>
		protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
		{
			if (val.WaitingRanges != null) val.WaitingRanges.Add(DeleteRange);
			base.EvaluateInternal (RowAbs, ColAbs, RowOfs, ColOfs, val);
		}
	}
}
