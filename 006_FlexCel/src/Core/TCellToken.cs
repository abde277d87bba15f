/*
 * Implements a worksheet function that returns one piece of information about the top-left cell of
 * a reference. Evaluate first resolves the reference argument through GetRangeOrArray, then
 * evaluates the next token as the info type. Both values are read from the shared FTokenList,
 * CalcState and CalcStack, so this order matters. A case-insensitive match on the info type picks
 * which property of that cell is returned.
 */
#pragma warning disable 1591
 
using System;
using FlexCel.Core;
using System.Diagnostics.CodeAnalysis;
namespace FlexCel.Core
{
	#region CellToken
	internal sealed class TCellToken: TBaseFunctionToken
	{
		internal TCellToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)	: base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			if (this.FArgCount < 1) return TFlxFormulaErrorValue.ErrNA;
			TAddress TopLeft = null; TAddress BottomRight = null; object[,] ar = null;
			TFlxFormulaErrorValue err = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out TopLeft, out BottomRight, out ar, false);
			// ErrNoValue means the reference resolved cleanly; any other error is returned as is,
			// and a null TopLeft means no reference was found.
			if (err != TFlxFormulaErrorValue.ErrNoValue) return err;
			if (TopLeft == null) return TFlxFormulaErrorValue.ErrNA;
			// The range must lie in a single workbook and sheet; only its top-left cell is
			// inspected below.
			if (TopLeft.Xls != BottomRight.Xls || TopLeft.Sheet != BottomRight.Sheet || !CheckCell(TopLeft.Sheet, TopLeft.Row, TopLeft.Col)) return TFlxFormulaErrorValue.ErrRef;

			object oToken = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oToken is TFlxFormulaErrorValue) return oToken;

			string sToken = FlxConvert.ToString(oToken);
			if (sToken == null) return TFlxFormulaErrorValue.ErrRef;

			// Lowercasing lets "ROW", "Row" and "row" all match the same case.
			sToken = sToken.ToLower();
			switch (sToken)
			{
				case "row": return (double)TopLeft.Row;
				case "col": return (double)TopLeft.Col;
				case "address":
				{
					string sBook = string.Empty;
					// The bracketed book name is added only for another workbook whose name is
					// known; the sheet name is added whenever the workbook or sheet differs from
					// the calling cell.
					if (wi.Xls != TopLeft.Xls && TopLeft.BookName != null) sBook = String.Concat(sBook, TFormulaMessages.TokenChar(TFormulaToken.fmOpenBracket).ToString(), TopLeft.BookName, TFormulaMessages.TokenChar(TFormulaToken.fmCloseBracket).ToString());
					if (wi.Xls != TopLeft.Xls || wi.SheetIndexBase1 != TopLeft.Sheet) sBook += TopLeft.Xls.GetSheetName(TopLeft.Sheet);
					TCellAddress ca = new TCellAddress(sBook, TopLeft.Row, TopLeft.Col, false, false);
					if (wi.Xls.OptionsR1C1) return ca.CellRefR1C1(TopLeft.Row, TopLeft.Col);
					return ca.CellRef;
				}

				case "contents": 
					return TopLeft.Xls.GetCellValueAndRecalc(TopLeft.Sheet, TopLeft.Row, TopLeft.Col, false, CalcState, CalcStack);

				case "type":
					// Any value that is neither empty nor text, including booleans and errors,
					// counts as a number here.
					object v = TopLeft.Xls.GetCellValueAndRecalc(TopLeft.Sheet, TopLeft.Row, TopLeft.Col, true, CalcState, CalcStack);
					if (v == null) return STypeCell;
					if (v is string || v is TRichString) return STypeText;
					return STypeNumber;

				case "protect":
					int fmt = TopLeft.Xls.GetCellFormat(TopLeft.Sheet, TopLeft.Row, TopLeft.Col);
					TFlxFormat r= TopLeft.Xls.GetFormat(fmt);
					if (r.Locked) return (double)1;
					return (double)0;

				case "prefix":
					int fmt2 = TopLeft.Xls.GetCellFormat(TopLeft.Sheet, TopLeft.Row, TopLeft.Col);
					// The value is read without recalculation, and only text gets a prefix; other
					// values, or alignments not listed, return an empty string.
					object val = TopLeft.Xls.GetCellValueNoRecalc(TopLeft.Sheet, TopLeft.Row, TopLeft.Col, false, CalcState, CalcStack);
					TFlxFormat r2= TopLeft.Xls.GetFormat(fmt2);
					if (val is string || val is TRichString)
					{
						switch (r2.HAlignment)
						{
							case THFlxAlignment.fill: return SContinuousPrefix;
							case THFlxAlignment.none:
							case THFlxAlignment.left:
							case THFlxAlignment.justified:
							case THFlxAlignment.distribute:
								return SLeftPrefix;
							case THFlxAlignment.right: return SRightPrefix;
							case THFlxAlignment.center:
							case THFlxAlignment.centeracrosscolumns:
								return SCenterPrefix;
						}
					}
					return string.Empty;

				case "width":
					// For example, a column 8.7 digit-widths wide gives Math.Round(8.2) = 8.
					double colWidth = Math.Round(TopLeft.Xls.GetColWidth(TopLeft.Sheet, TopLeft.Col, false) / TFlxNumberFormat.XlsWidthOfAOneDigitNumber - 0.5);
					if (colWidth < 0) return STrueWidth;
					return colWidth;

				case "filename":
					string fileName = TopLeft.Xls.ActiveFileName;
					if (fileName == null) {fileName = "";}
					return String.Concat(SBracketFileName, System.IO.Path.GetFileName(fileName), SCloseBracketSheetName, TopLeft.Xls.GetSheetName(TopLeft.Sheet));
			}

			// Any unrecognised info type yields #REF!.
			return TFlxFormulaErrorValue.ErrRef;
		}
	}
	#endregion
}

#pragma warning restore 1591
