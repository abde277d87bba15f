/*
 * Matrix product formula function. Evaluate reads two operands, each either a cell range on a
 * single sheet or an in-memory array, and works out each operand's size and top-left corner. It
 * then fills a result array in which each cell is a sum of products computed by MultRow. MultRow
 * fetches each element through GetElement, either from the array or by recalculating the
 * referenced cell. The filled array is returned through UnPack.
 */
using System;

namespace FlexCel.Core
{
	internal sealed class TMMultToken: TBaseFunctionToken
	{
		internal TMMultToken(Ptg aId, TFunctionParams aFuncData) : base(2, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			TAddress rangeA;
			TAddress rangeB;
			object[,] arrayA;
			// An ErrNA result means an operand was read and evaluation goes on; any other value is
			// returned as the formula's result.
			TFlxFormulaErrorValue res1 = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out rangeA, out rangeB, out arrayA, TFlxFormulaErrorValue.ErrDiv0, true);
			if (res1 != TFlxFormulaErrorValue.ErrNA) return res1;

			int rcA = 1;
			int ccA = 1;
			int rA = 0;
			int cA = 0;
			int sheetA = 0;
			ExcelFile XA = null;

			if (rangeA != null && rangeB != null)
			{ 
				if (rangeA.Xls != rangeB.Xls || rangeA.Sheet != rangeB.Sheet) return TFlxFormulaErrorValue.ErrValue;
				// Abs + 1 and Min accept the corners in either order: corners (5,2) and (3,4) give
				// 3 rows, 3 columns and top-left (3,2).
				rcA = Math.Abs(rangeA.Row - rangeB.Row) + 1;
				ccA = Math.Abs(rangeA.Col - rangeB.Col) + 1;
				rA = Math.Min(rangeA.Row, rangeB.Row);
				cA = Math.Min(rangeA.Col, rangeB.Col);
				sheetA = rangeA.Sheet;
				XA = rangeA.Xls;
			}

			if (arrayA != null)
			{
				rcA = arrayA.GetLength(0);
				ccA = arrayA.GetLength(1);
			}

			TAddress rangeB2;
			TAddress rangeB1;
			object[,] arrayB;
			TFlxFormulaErrorValue res2 = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out rangeB1, out rangeB2, out arrayB, TFlxFormulaErrorValue.ErrDiv0, true);
			if (res2 != TFlxFormulaErrorValue.ErrNA) return res2;

			int rcB = 1;
			int ccB = 1;
			int rB = 0;
			int cB = 0;
			int sheetB = 0;
			ExcelFile XB = null;

			if (rangeB1 != null && rangeB2 != null) 
			{ 
				if (rangeB1.Xls != rangeB2.Xls || rangeB1.Sheet != rangeB2.Sheet) return TFlxFormulaErrorValue.ErrValue; //range across sheets
				// For this operand rcB holds the column count and ccB the row count. So rcB is the
				// length summed over and ccB becomes the number of result rows.
				rcB = Math.Abs(rangeB1.Col - rangeB2.Col) + 1;
				ccB = Math.Abs(rangeB1.Row - rangeB2.Row) + 1;
				rB = Math.Min(rangeB1.Row, rangeB2.Row);
				cB = Math.Min(rangeB1.Col, rangeB2.Col);
				sheetB = rangeB1.Sheet;
				XB = rangeB1.Xls;
			}

			if (arrayB != null)
			{
				ccB = arrayB.GetLength(0);
				rcB = arrayB.GetLength(1);
			}

			// Example: a first-read operand of 2x3 and a second-read one of 4x2 give rcB = rcA = 2
			// and a 4x3 result, each cell summing two products.
			if (rcB != rcA || ccB <= 0 || ccA <= 0) return TFlxFormulaErrorValue.ErrValue;

			object[,] res = new object[ccB, ccA];

			for (int r = 0; r < ccB; r++)
			{
				for (int c = 0; c < ccA; c++)
				{
					// The second-read operand is passed in MultRow's A parameters and the
					// first-read one in its B parameters. So res[r,c] sums second[r,i] *
					// first[i,c].
					object tres = MultRow(r, c, rcB, XB, sheetB, rB, cB, arrayB, XA, sheetA, rA, cA, arrayA, CalcState, CalcStack);
					// The first non-numeric cell result stops the whole product and is returned.
					if (!(tres is double)) return tres;
					res[r, c] = (double)tres;
				}
			}

			return UnPack(res);
		}

		[return:Alias("TFormulaValue")]
		private static object MultRow(int r, int c, int RC, ExcelFile XA, int SheetA, int RA, int CA, [Alias("Object", "TSingleFormulaValue")] object[,] valuesA, ExcelFile XB, int SheetB, int RB, int CB, [Alias("Object", "TSingleFormulaValue")] object[,] valuesB, TCalcState CalcState, TCalcStack CalcStack)
		{
			double res = 0.0;
			for (int i = 0; i < RC; i++)
			{
				object valA = GetElement(XA, SheetA, RA, CA, valuesA, r, i, CalcState, CalcStack);
				if (valA is TFlxFormulaErrorValue) return valA; 
				// Error values pass through unchanged; any other non-numeric element gives
				// ErrDiv0.
				if (!(valA is double)) return TFlxFormulaErrorValue.ErrDiv0;
				object valB = GetElement(XB, SheetB, RB, CB, valuesB, i, c, CalcState, CalcStack);
				if (valB is TFlxFormulaErrorValue) return valB;
				if (!(valB is double)) return TFlxFormulaErrorValue.ErrDiv0;

				res += (double)valA * (double)valB;
			}
			return res;
		}

		private static object GetElement(ExcelFile Xls, int Sheet, int Row, int Col, object[,] Values, int r, int c, TCalcState CalcState, TCalcStack CalcStack)
		{
			if (Values == null)
			{
				// A range element is addressed as an offset from the top-left corner and
				// recalculated before being read.
				return Xls.GetCellValueAndRecalc(Sheet, Row + r, Col + c, false, CalcState, CalcStack);
			}
			else
			{
				return Values[r, c];
			}
		}
	}
}
