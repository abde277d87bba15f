using System;


using FlxConvert = FlexCel.Core.TFlxConvert;

namespace FlexCel.Core
{
	/// <summary>
	/// Base class for functions that flatten a range or array into a single row or column.
	/// </summary>
	internal abstract class TToRowColToken: TBaseFunctionToken
	{
		protected abstract object[,] CreateResult(int CellCount);

		protected abstract void SetResult(object[,] ArrResult, int c, object cell);

		internal TToRowColToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
			: base(ArgCount, aId, aFuncData)
		{
		}

		/// <summary>
		/// Optional arguments are evaluated last-first because of the stack order: scan_by_column,
		/// then ignore, then the source.
		/// </summary>
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			bool scanByCol = false;

			if (ArgumentCount > 2)
			{
				object byColParam = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (byColParam is TFlxFormulaErrorValue) return byColParam;
				// Missing or empty scan_by_column keeps the default of scanning by row.
				if (byColParam != null && !(byColParam is TMissingArg) && !ExtToBool(byColParam, out scanByCol)) return TFlxFormulaErrorValue.ErrVALUE;
			}

			// 0 skips blanks, 1 skips errors, 2 skips both; any other value keeps every cell.
			int ignore = 0; //Ignore blanks and errors
			if (ArgumentCount > 1)
			{
				object ignoreParam = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (ignoreParam is TFlxFormulaErrorValue) return ignoreParam;
				if (!GetInt(ignoreParam, out ignore, out TFlxFormulaErrorValue err)) return err;
			}

			TFlxFormulaErrorValue retVal = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out TAddress adr1, out TAddress adr2, out object[,] valueArray,
				TFlxFormulaErrorValue.ErrNA, true, false, false);

			if (retVal != TFlxFormulaErrorValue.ErrNA) return retVal;

			int CountCol = 0;
			if (adr1 != null)
			{
				if (adr1.Xls != adr2.Xls) return TFlxFormulaErrorValue.ErrVALUE;
				// First pass only counts the kept cells, so the result can be created at its exact
				// size; the second pass fills it.
				FillSpreadCells(CalcState, CalcStack, null, adr1, adr2, ignore, scanByCol, out CountCol);
			}
			else if (valueArray != null)
			{
				FillArrayCells(null, valueArray, ignore, scanByCol, out CountCol);
			}
			else return TFlxFormulaErrorValue.ErrVALUE;

			// Nothing left after skipping gives #CALC!, matching an empty array result.
			if (CountCol == 0) return TFlxFormulaErrorValue.ErrCALC;
			if (CountCol < 1) return TFlxFormulaErrorValue.ErrVALUE;


			object[,] aResult = CreateResult(CountCol);

			if (adr1 != null)
			{
				FillSpreadCells(CalcState, CalcStack, aResult, adr1, adr2, ignore, scanByCol, out CountCol);
			}
			else
			{
				FillArrayCells(aResult, valueArray, ignore, scanByCol, out CountCol);
			}

			return aResult;
		}



		private void FillArrayCells(object[,] ArrResult, object[,] values, int ignore, bool byColumn, out int CountCol)
		{
			// A lone missing argument counts as no cells at all, which leads to #CALC!.
			if (values.GetLength(0) == 1 && values.GetLength(1) == 1 && values[0, 0] is TMissingArg)
			{
				CountCol = 0;
				return;
			}

			CountCol = 0;
			int i1 = 0;
			int j1 = values.GetLength(0) - 1;
			int i2 = 0;
			int j2 = values.GetLength(1) - 1;
			if (byColumn)
			{
				for (int col = i2; col <= j2; col++)
				{
					for (int row = i1; row <= j1; row++)
					{
						object cell = values[row, col];
						if (IgnoreCell(cell, ignore)) continue;

						if (ArrResult != null)
						{
							SetResult(ArrResult, CountCol, cell);
						}

						CountCol++;
					}
				}

			}
			else
			{
				for (int row = i1; row <= j1; row++)
				{
					for (int col = i2; col <= j2; col++)
					{
						object cell = values[row, col];
						if (IgnoreCell(cell, ignore)) continue;

						if (ArrResult != null)
						{
							SetResult(ArrResult, CountCol, cell);
						}

						CountCol++;
					}
				}
			}
		}

		private void FillSpreadCells(TCalcState CalcState, TCalcStack CalcStack, object[,] ArrResult, TAddress adr1, TAddress adr2, int ignore, bool byColumn, out int CountCol)
		{
			CountCol = 0;
			int st = Math.Min(adr1.Sheet, adr2.Sheet);
			int end = Math.Max(adr1.Sheet, adr2.Sheet);
			// Each sheet of a 3D range is flattened in turn, one after another.
			for (int s = st; s <= end; s++)
			{
				int i1 = Math.Min(adr1.Col, adr2.Col);
				int j1 = Math.Max(adr1.Col, adr2.Col);
				int i2 = Math.Min(adr1.Row, adr2.Row);
				int j2 = Math.Max(adr1.Row, adr2.Row);
				if (byColumn)
				{
					for (int col = i1; col <= j1; col++)
					{
						for (int row = i2; row <= j2; row++)
						{
							// Counting and filling both read the cells, so the count pass and the
							// fill pass keep exactly the same cells.
							if (IgnoreCell(adr1.Xls, CalcState, CalcStack, s, row, col, out object cell, ignore, ArrResult != null)) continue;

							if (ArrResult != null)
							{
								SetResult(ArrResult, CountCol, cell);
							}

							CountCol++;
						}
					}

				}
				else
				{
					for (int row = i2; row <= j2; row++)
					{
						for (int col = i1; col <= j1; col++)
						{
							if (IgnoreCell(adr1.Xls, CalcState, CalcStack, s, row, col, out object cell, ignore, ArrResult != null)) continue;

							if (ArrResult != null)
							{
								SetResult(ArrResult, CountCol, cell);
							}

							CountCol++;
						}
					}
				}
			}
		}

		private bool IgnoreCell(object cell, int ignore)
		{
			switch (ignore)
			{
				case 0: return cell == null;
				case 1: return cell is TFlxFormulaErrorValue;
				// For mode 2 a cell is skipped when it is either an error or blank.
				case 2: return cell is TFlxFormulaErrorValue || cell == null;
				default:
					return false;
			}
		}

		private bool IgnoreCell(ExcelFile Xls, TCalcState CalcState, TCalcStack CalcStack, int s, int row, int col, out object cell, int ignore, bool NeedsCell)
		{
			// The cell is only read when it will be stored or when the ignore mode needs to look
			// at it; otherwise it stays null.
			if (NeedsCell || ignore >= 0 && ignore <= 2) cell = Xls.GetCellValueAndRecalc(s, row, col, 0, CalcState, CalcStack);
			else cell = null;

			return IgnoreCell(cell, ignore);
		}
	}

	internal sealed class TToRowToken: TToRowColToken
	{
		internal TToRowToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
			: base(ArgCount, aId, aFuncData)
		{
		}

		protected override object[,] CreateResult(int CellCount)
		{
			// TOROW builds a single row whose width is the kept-cell count.
			return new object[1, CellCount];
		}

		protected override void SetResult(object[,] ArrResult, int c, object cell)
		{
			ArrResult[0, c] = cell;
		}
	}
}
