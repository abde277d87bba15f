/*
 * Create turns an image-position tag into one TImagePosParams object, and EvaluateInternal puts
 * that object on each value it evaluates before the base evaluation runs. The tag's first two
 * parameters are vertical and horizontal alignment keywords, mapped by GetRowAlign and
 * GetColAlign. The last two are row and column offsets, compiled into cell-value expressions for
 * later evaluation. The private constructor only packs these results.
 */
using System;
using FlexCel.Core;
using System.Collections.Generic;

namespace FlexCel.Report
{
    /// <summary>
    /// Specifies where the image will be positioned, relative to the visible cells after Fit.
    /// </summary>
	internal class TSectionImgPos: TOneSectionValue
	{
		internal TImagePosParams ImagePosParams;

		private TSectionImgPos(string aTagText, TOneCellValue aParent, TImageVAlign aRowAlign, TImageHAlign aColAlign, TOneCellValue aRowOffs, TOneCellValue aColOffs):
			base(aTagText, TValueType.ImgPos, TagLen)
		{
			ImagePosParams = new TImagePosParams(aRowAlign, aColAlign, aRowOffs, aColOffs);
		}

		internal static TSectionImgPos Create(ExcelFile Workbook, TStackData Stack, TBand aCurrentBand, FlexCelReport fr, TOneCellValue aParent, TRichString TagText, TRichString TagParams)
		{
			// An omitted parameter keeps Top or Left. A parameter that is present but blank gives
			// None through GetRowAlign or GetColAlign.
			TImageVAlign aRowAlign = TImageVAlign.Top;
			TImageHAlign aColAlign = TImageHAlign.Left;
			TOneCellValue aRowOffs = null;
			TOneCellValue aColOffs = null;

			TRichString[] Params = new TRichString[4];

			TCellParser.ParseParams(TagText, TagParams, Params, false);

			if (Params[0] != null) aRowAlign = GetRowAlign(Params[0].ToString());
			if (Params[1] != null) aColAlign = GetColAlign(Params[1].ToString());

			int StartPos = 1;
            // The offsets use separate start positions because TryConvert advances each one by
            // reference. With a shared one, the column offset parse would begin where the row
            // offset parse ended.
            int StartPos2 = 1;
			if (Params[2] != null) aRowOffs = TCellParser.GetCellValue(TCellParser.TryConvert(Workbook, Params[2], ref StartPos), Workbook, Stack, StartPos, aCurrentBand, fr);
			if (Params[3] != null) aColOffs = TCellParser.GetCellValue(TCellParser.TryConvert(Workbook, Params[3], ref StartPos2), Workbook, Stack, StartPos2, aCurrentBand, fr);


			return new TSectionImgPos(TagText.ToString(), aParent, aRowAlign, aColAlign, aRowOffs, aColOffs);
		}

		private static TImageVAlign GetRowAlign(string s)
		{
			// Blank text means None. Any other text must equal StrAlignTop, StrAlignCenter or
			// StrAlignBottom, ignoring case but untrimmed, or the error lists those three choices.
			if (s == null || s.Trim().Length == 0) return TImageVAlign.None;
			if (String.Equals(s, ReportTag.StrAlignTop, StringComparison.InvariantCultureIgnoreCase)) return TImageVAlign.Top;
			if (String.Equals(s, ReportTag.StrAlignCenter, StringComparison.InvariantCultureIgnoreCase)) return TImageVAlign.Center;
			if (String.Equals(s, ReportTag.StrAlignBottom, StringComparison.InvariantCultureIgnoreCase)) return TImageVAlign.Bottom;

			FlxMessages.ThrowException(FlxErr.ErrBadParamInTag, s, ReportTag.StrAlignTop, ReportTag.StrAlignCenter, ReportTag.StrAlignBottom);
			return TImageVAlign.None;
		}

		private static TImageHAlign GetColAlign(string s)
		{
			// The column follows the same rule: None when blank, otherwise Left, Center or Right
			// by a case-insensitive match, else an error naming the three choices.
			if (s == null || s.Trim().Length == 0) return TImageHAlign.None;
			if (String.Equals(s, ReportTag.StrAlignLeft, StringComparison.InvariantCultureIgnoreCase)) return TImageHAlign.Left;
			if (String.Equals(s, ReportTag.StrAlignCenter, StringComparison.InvariantCultureIgnoreCase)) return TImageHAlign.Center;
			if (String.Equals(s, ReportTag.StrAlignRight, StringComparison.InvariantCultureIgnoreCase)) return TImageHAlign.Right;

			FlxMessages.ThrowException(FlxErr.ErrBadParamInTag, s, ReportTag.StrAlignLeft, ReportTag.StrAlignCenter, ReportTag.StrAlignRight);
			return TImageHAlign.None;
		}

		protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
		{
			val.ImagePos = ImagePosParams;
			base.EvaluateInternal (RowAbs, ColAbs, RowOfs, ColOfs, val);
		}
	}
}
