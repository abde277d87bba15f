/*
 * Create turns an image-fit tag into one TImageFitParams object, and EvaluateInternal puts that
 * object on each value it evaluates before the base evaluation runs. The tag has up to four
 * parameters. The first two are fit modes, mapped by GetFitInRow and GetFitInCol. The last two are
 * margins, compiled into cell-value expressions that are evaluated later. The private constructor
 * only packs these results, so Create is the way in.
 */
using System;
using FlexCel.Core;
using System.Collections.Generic;

namespace FlexCel.Report
{
    /// <summary>
    /// Specifies how the image will be fit into the cell range.
    /// </summary>
	internal class TSectionImgFit: TOneSectionValue
	{
		internal TImageFitParams ImageFitParams;

		private TSectionImgFit(string aTagText, TOneCellValue aParent, TAutofitGrow aFitInRows, TAutofitGrow aFitInCols, TOneCellValue aRowMargin, TOneCellValue aColMargin):
			base(aTagText, TValueType.ImgFit, TagLen)
		{

			ImageFitParams = new TImageFitParams(aFitInRows, aFitInCols, aRowMargin, aColMargin);
		}

		internal static TSectionImgFit Create(ExcelFile Workbook, TStackData Stack, TBand aCurrentBand, FlexCelReport fr, TOneCellValue aParent, TRichString TagText, TRichString TagParams)
		{
			TAutofitGrow aFitInRow = TAutofitGrow.Both;
			TAutofitGrow aFitInCol = TAutofitGrow.Both;

			TOneCellValue aRowMargin = null;
			TOneCellValue aColMargin = null;

			// The slots hold fit in rows, fit in columns, row margin and column margin, in that
			// order. A slot left null keeps the default set above.
			TRichString[] Params = new TRichString[4];

			TCellParser.ParseParams(TagText, TagParams, Params, false);

			if (Params[0] != null) aFitInRow = GetFitInRow(Params[0].ToString());
			if (Params[1] != null) aFitInCol = GetFitInCol(Params[1].ToString());

			int StartPos = 1;
			// Each margin has its own start position because TryConvert advances it by reference
			// while parsing.
			int StartPos2 = 1;
			if (Params[2] != null) aRowMargin = TCellParser.GetCellValue(TCellParser.TryConvert(Workbook, Params[2], ref StartPos), Workbook, Stack, StartPos, aCurrentBand, fr);
			if (Params[3] != null) aColMargin = TCellParser.GetCellValue(TCellParser.TryConvert(Workbook, Params[3], ref StartPos2), Workbook, Stack, StartPos2, aCurrentBand, fr);

			return new TSectionImgFit(TagText.ToString(), aParent, aFitInRow, aFitInCol, aRowMargin, aColMargin);
		}

		private static TAutofitGrow GetFitInRow(string s)
		{
			// A blank value keeps the default. The comparisons below ignore case but use the
			// untrimmed text, so a padded keyword falls through to the error.
			if (s == null || s.Trim().Length == 0) return TAutofitGrow.Both;
			if (String.Equals(s, ReportTag.StrInRow, StringComparison.InvariantCultureIgnoreCase)) return TAutofitGrow.Both;
			// The keywords map across: DontGrow yields Shrink and DontShrink yields Grow.
			if (String.Equals(s, ReportTag.StrDontGrow, StringComparison.InvariantCultureIgnoreCase)) return TAutofitGrow.Shrink;
			if (String.Equals(s, ReportTag.StrDontShrink, StringComparison.InvariantCultureIgnoreCase)) return TAutofitGrow.Grow;

			FlxMessages.ThrowException(FlxErr.ErrBadParamInTag, s, ReportTag.StrInRow);
			return TAutofitGrow.Both;
		}

		private static TAutofitGrow GetFitInCol(string s)
		{
			if (s == null || s.Trim().Length == 0) return TAutofitGrow.Both;
			if (String.Equals(s, ReportTag.StrInCol, StringComparison.InvariantCultureIgnoreCase)) return TAutofitGrow.Both;
			if (String.Equals(s, ReportTag.StrDontGrow, StringComparison.InvariantCultureIgnoreCase)) return TAutofitGrow.Shrink;
			if (String.Equals(s, ReportTag.StrDontShrink, StringComparison.InvariantCultureIgnoreCase)) return TAutofitGrow.Grow;

			FlxMessages.ThrowException(FlxErr.ErrBadParamInTag, s, ReportTag.StrInCol);
			return TAutofitGrow.Both;
		}

		protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
		{
			val.ImageFit = ImageFitParams;
			base.EvaluateInternal (RowAbs, ColAbs, RowOfs, ColOfs, val);
		}
	}
}
