using FlexCel.Core;

namespace FlexCel.Report
{
    /// <summary>
    /// If written in the first cell of the range, the image range won't be deleted. The range still can be completed with other images.
    /// </summary>
    internal class TSectionImgDelete: TOneSectionValue
	{
		internal TSectionImgDelete(string aTagText, TOneCellValue aParent) :
			base(aTagText, TValueType.ImgDelete, TagLen)
		{
		}

		/// <summary>
		/// Only flags the cell; the range keeps its image.
		/// </summary>
		protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
		{
			val.ImageDelete = true;
			base.EvaluateInternal (RowAbs, ColAbs, RowOfs, ColOfs, val);
		}
	}
}
