/*
 * Worksheet functions that report the position and shape of a range or array, or transpose it.
 * Each Evaluate with an argument gets it through GetRangeOrArray, which signals success with ErrNA
 * and fills either two corner addresses (or an address list) or a literal array. Any other error
 * is returned at once. Without an argument, the row and column tokens use the formula's own cell,
 * wi.Row or wi.Col plus offsets, and the size held in wi. Array results are passed through UnPack.
 */
using System;
using FlexCel.Core;

namespace FlexCel.Core
{
	#region TRowToken
	internal sealed class TRowToken: TBaseFunctionToken
	{

		#region Constructor
		internal TRowToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
			: base(ArgCount, aId, aFuncData)
		{
		}
		#endregion

		#region Public Methods
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			if(FArgCount == 0)
			{
				// The result is a column of wi.RowCount consecutive 1-based row numbers starting
				// at the formula's row: Row 4, RowOfs 0 and RowCount 3 give {5;6;7}.
				int nc = 1;
				int nr = wi.RowCount;
				// A single-cell formula yields a scalar instead of an
				// array.
				if (nr == 1 && nc == 1) return (double)(wi.Row + 1 + wi.RowOfs);

				object[,] ret = new object[nr,nc];
				for (int r = 0; r < nr; r++)
				{
					for (int c = 0; c < nc; c++)
					{
						ret[r, c] = (double)(wi.Row + 1 + r + wi.RowOfs);
					}
				}

				return ret;
			}
			else
			{
				TAddress v1 = null;
				TAddress v2 = null;
				object[,] vArr = null;
				TFlxFormulaErrorValue err = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out v1, out v2, out vArr, true);
				if (err != TFlxFormulaErrorValue.ErrNA) return err;

				// Inside an array formula every row from v1.Row to v2.Row is listed; otherwise
				// only v1.Row is returned. Address rows are used as they come, without the +1
				// applied to wi.Row above.
				if(wi.IsArrayFormula)
				{
					object[,] ret = new object[v2.Row - v1.Row + 1, 1];
					for (int r = v1.Row; r <= v2.Row; r++)
					{
						ret[r - v1.Row, 0] = (double) r;
					}

					return UnPack(ret);
				}

				return (double)v1.Row;
			}
		}
		#endregion
	}
	#endregion

	#region TColToken
	internal sealed class TColToken: TBaseFunctionToken
	{

		#region Constructor
		internal TColToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
			:
			base(ArgCount, aId, aFuncData)
		{
		}
		#endregion

		#region Public Methods
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			if(FArgCount == 0)
			{
				int nr = 1;
				// A row of wi.ColCount consecutive 1-based column numbers: Col 1, ColOfs 0 and
				// ColCount 2 give {2,3}.
				int nc = wi.ColCount;
				if (nc == 1 && nr == 1) return (double)(wi.Col + 1 + wi.ColOfs);

				object[,] ret = new object[nr,nc];
				for (int r = 0; r < nr; r++)
				{
					for (int c = 0; c < nc; c++)
					{
						ret[r, c] = (double)(wi.Col + 1 + c + wi.ColOfs);
					}
				}

				return ret;
			}
			else
			{
				TAddress v1 = null;
				TAddress v2 = null;
				object[,] vArr = null;
				TFlxFormulaErrorValue err = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out v1, out v2, out vArr, true);
				if (err != TFlxFormulaErrorValue.ErrNA) return err;

				// As in the row case, but a one-row array of the column numbers from v1.Col to
				// v2.Col.
				if(wi.IsArrayFormula)
				{
					object[,] ret = new object[1, v2.Col - v1.Col + 1];
					for (int r = v1.Col; r <= v2.Col; r++)
					{
						ret[0, r - v1.Col] = (double) r;
					}

					return UnPack(ret);
				}
								
				return (double)v1.Col;
			}
		}
		#endregion
		
	}
	#endregion

	#region TAreasToken
	internal sealed class TAreasToken: TBaseFunctionToken
	{

		#region Constructor
		internal TAreasToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
			:
			base(ArgCount, aId, aFuncData)
		{
		}
		#endregion

		#region Public Methods
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			TAddressList v1 = null;
			object[,] vArr = null;
			TFlxFormulaErrorValue err = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out v1, out vArr, true);
			if (err != TFlxFormulaErrorValue.ErrNA) return err;

			// A missing or empty address list gives #VALUE!; otherwise the count of areas is
			// returned.
			if (v1 == null || v1.Count == 0) return TFlxFormulaErrorValue.ErrValue;

			return v1.Count;
		}
		#endregion
		
	}
	#endregion

	#region TRowsToken
	internal sealed class TRowsToken: TBaseFunctionToken
	{
		#region Constructor
		internal TRowsToken(Ptg aId, TFunctionParams aFuncData)
			:
			base(1, aId, aFuncData)
		{
		}
		#endregion

		#region Public Methods
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			TAddress v1 = null;
			TAddress v2 = null;
			object[,] vArr = null;
			TFlxFormulaErrorValue err = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out v1, out v2, out vArr, true);
			if (err != TFlxFormulaErrorValue.ErrNA) return err;

			if (v1 != null && v2 != null)
			{
				// Corners in different workbooks or sheets give #REF!. Abs makes the count
				// independent of corner order: rows 7 and 3 give 5.
				if (v1.Xls != v2.Xls || v1.Sheet != v2.Sheet) return TFlxFormulaErrorValue.ErrRef;

				return Math.Abs(v2.Row - v1.Row) + 1;
			}
			if (vArr != null)
			{
				// A literal array's height is its first dimension; when neither form was filled
				// the result is #VALUE!.
				return vArr.GetLength(0);
			}

			return TFlxFormulaErrorValue.ErrValue;
		}
		#endregion
	}
	#endregion


	#region TColumnsToken
	internal sealed class TColumnsToken: TBaseFunctionToken
	{

		#region Constructor
		internal TColumnsToken(Ptg aId, TFunctionParams aFuncData)
			:
			base(1, aId, aFuncData)
		{
		}
		#endregion

		#region Public Methods
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			TAddress v1 = null;
			TAddress v2 = null;
			object[,] vArr = null;
			TFlxFormulaErrorValue err = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out v1, out v2, out vArr, true);
			if (err != TFlxFormulaErrorValue.ErrNA) return err;

			if (v1 != null && v2 != null)
			{
				if (v1.Xls != v2.Xls || v1.Sheet != v2.Sheet) return TFlxFormulaErrorValue.ErrRef;

				return Math.Abs(v2.Col - v1.Col) + 1;
			}
			if (vArr != null)
			{
				// A literal array's width is its second dimension.
				return vArr.GetLength(1);
			}

			return TFlxFormulaErrorValue.ErrValue;
		}
		#endregion
	}
	#endregion

	#region TTransposeToken
	internal sealed class TTransposeToken: TBaseFunctionToken
	{
		#region Constructor
		internal TTransposeToken(Ptg aId, TFunctionParams aFuncData)
			:
			base(1, aId, aFuncData)
		{
		}
		#endregion

		#region Public Methods
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			TAddress v1 = null;
			TAddress v2 = null;
			object[,] vArr = null;
			// Unlike the row and column counters, this call supplies ErrValue as the error
			// argument.
			TFlxFormulaErrorValue err = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out v1, out v2, out vArr, TFlxFormulaErrorValue.ErrValue, true);
			if (err != TFlxFormulaErrorValue.ErrNA) return err;

			if (v1 != null && v2 != null)
			{
				if (v1.Xls != v2.Xls || v1.Sheet != v2.Sheet) return TFlxFormulaErrorValue.ErrRef;

				// Transposing a range needs an array formula; in a plain cell the result is
				// #VALUE!.
				if (!wi.IsArrayFormula) return TFlxFormulaErrorValue.ErrValue;

				// Dimensions are swapped, so a range of 2 rows by 3 columns yields a 3 by 2 array,
				// with cell (r, c) stored at (c - v1.Col, r - v1.Row).
				object[,] ret = new object[(v2.Col - v1.Col + 1), (v2.Row - v1.Row + 1)];
				for (int r = v1.Row; r <= v2.Row; r++)
				{
					for (int c = v1.Col; c <= v2.Col; c++)
					{
						// Cells are read through GetCellValueAndRecalc with the shared calc state.
						// CalcState.Aborted is checked after each read, so a cancelled calculation
						// ends with #N/A instead of finishing the loop.
						ret[c - v1.Col, r - v1.Row] = v1.Xls.GetCellValueAndRecalc(v1.Sheet, r, c, 
							null, CalcState, CalcStack);
						if (CalcState.Aborted) return TFlxFormulaErrorValue.ErrNA;
					}
				}
				return UnPack(ret);
			}
			// Literal arrays are transposed directly and, unlike ranges, need no array formula.
			if (vArr != null)
			{
				object[,] ret = new object[vArr.GetLength(1), vArr.GetLength(0)];
				for (int r = 0; r < vArr.GetLength(0); r++)
				{
					for (int c = 0; c < vArr.GetLength(1); c++)
					{
						ret[c, r] = vArr[r, c];
					}
				}
				return UnPack(ret);
			}

			return TFlxFormulaErrorValue.ErrNA;
		}
		#endregion
	}
	#endregion
}
