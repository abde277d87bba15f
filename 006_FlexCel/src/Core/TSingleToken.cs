/*
 * Reduces a range or array argument to one value by implicit intersection, as the SINGLE formula
 * function does. A single cell gives its own value. A one-column or one-row range gives the cell
 * in the formula's own row or column, or #VALUE if that row or column lies outside the range. A
 * two-dimensional range also gives #VALUE, and an array gives its top-left element. EvaluateRef
 * follows the same rules but returns an address instead of a value.
 */
using FlxConvert = FlexCel.Core.TFlxConvert;

namespace FlexCel.Core
{
	/// <summary>
	/// Represents the SINGLE function (implicit intersection).
	/// </summary>
	internal class TSingleToken: TBaseFunctionToken
	{

		internal TSingleToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
			: base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			TFlxFormulaErrorValue err = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out TAddress startAdr, out TAddress endAdr, out object[,] arrayValue,
				TFlxFormulaErrorValue.ErrVALUE, false);
			// ErrNA here means the argument was read without error. Any other code is returned
			// unchanged.
			if (err != TFlxFormulaErrorValue.ErrNA) return err;

			if (startAdr != null)
			{
				// The range must lie in a single workbook and on a single sheet, or the result is
				// #REF.
				if (startAdr.Xls != endAdr.Xls || startAdr.Sheet != endAdr.Sheet) return TFlxFormulaErrorValue.ErrREF;

				if (startAdr.Col == endAdr.Col)
				{
					if (startAdr.Row == endAdr.Row)
					{
						return startAdr.Xls.GetCellValueAndRecalc(startAdr.Sheet, startAdr.Row, startAdr.Col, 0, CalcState, CalcStack);
					}
					else
					{
						// wi.Row is compared after adding one. For example, wi.Row 4 selects row 5
						// of a column range spanning rows 2 to 10, while a range spanning rows 7
						// to 10 gives #VALUE.
						int newRow = wi.Row + 1;
						if (newRow < startAdr.Row || newRow > endAdr.Row)
						{
							return TFlxFormulaErrorValue.ErrVALUE;
						}
						return startAdr.Xls.GetCellValueAndRecalc(startAdr.Sheet, newRow, startAdr.Col, 0, CalcState, CalcStack);
					}
				}
				else if (startAdr.Row == endAdr.Row)
				{
					int newCol = wi.Col + 1;
					if (newCol < startAdr.Col || newCol > endAdr.Col)
					{
						return TFlxFormulaErrorValue.ErrVALUE;
					}
					return startAdr.Xls.GetCellValueAndRecalc(startAdr.Sheet, startAdr.Row, newCol, 0, CalcState, CalcStack);
				} else
				{
					// A range with several rows and several columns has no single intersecting
					// cell.
					return TFlxFormulaErrorValue.ErrVALUE;
				}
			}
			else if (arrayValue != null && arrayValue.GetLength(0) > 0 && arrayValue.GetLength(1) > 0)
			{
				return arrayValue[0,0];
			}

			return (object)TFlxFormulaErrorValue.ErrNA;
		}

		/// <summary>
		/// Works like Evaluate but returns a TAddress pointing at the chosen cell rather than its
		/// value. Because arrays have no address, they give #VALUE here.
		/// </summary>
		internal override object EvaluateRef(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
		{
			TFlxFormulaErrorValue err = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out TAddress startAdr, out TAddress endAdr, out object[,] arrayValue,
				TFlxFormulaErrorValue.ErrVALUE, false);
			if (err != TFlxFormulaErrorValue.ErrNA) return err;
			if (startAdr != null)
			{
				if (startAdr.Xls != endAdr.Xls || startAdr.Sheet != endAdr.Sheet) return TFlxFormulaErrorValue.ErrREF;

				if (startAdr.Col == endAdr.Col)
				{
					if (startAdr.Row == endAdr.Row)
					{
						CalcState.TAddressResult = false;
						return startAdr;
					}
					else
					{
						int newRow = wi.Row + 1;
						if (newRow < startAdr.Row || newRow > endAdr.Row) return TFlxFormulaErrorValue.ErrVALUE;
						return new TAddress(startAdr.Xls, startAdr.Sheet, newRow, startAdr.Col);
					}
				}
				else if (startAdr.Row == endAdr.Row)
				{
					int newCol = wi.Col + 1;
					if (newCol < startAdr.Col || newCol > endAdr.Col) return TFlxFormulaErrorValue.ErrVALUE;
					else
					{
						CalcState.TAddressResult = false;
						return new TAddress(startAdr.Xls, startAdr.Sheet, startAdr.Row, newCol);
					}
				}
				else
				{
					return TFlxFormulaErrorValue.ErrVALUE;
				}
			}
			else return TFlxFormulaErrorValue.ErrVALUE;
		}
	}
}
