/*
 * Joins its arguments side by side into one array, as the HSTACK formula function does. The first
 * pass evaluates each argument as either a range or an array, rejects errors, and works out the
 * result size: the tallest argument sets the height and the widths add up. The second pass
 * allocates the result and copies each block into its column slot. Cell values are read through
 * GetCellValueAndRecalc, and rows below shorter blocks are filled with #N/A.
 */
using System;


using FlxConvert = FlexCel.Core.TFlxConvert;

namespace FlexCel.Core
{
	/// <summary>
	/// Represents the HSTACK function.
	/// </summary>
	internal class THStackToken: TBaseFunctionToken
	{

		internal THStackToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
			: base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			object[][,] arrayValue = new object[ArgumentCount][,];
			TAddress[] startAdrs = new TAddress[ArgumentCount];
			TAddress[] endAdrs = new TAddress[ArgumentCount];
			int newNRow = 0;
			int newNCol = 0;
			for (int i = 0; i < ArgumentCount; i++)
			{
				// GetRangeOrArray signals success by returning ErrNA, so any other value is passed
				// straight back as the function's error. Each argument fills either its start/end
				// addresses or its array slot.
				TFlxFormulaErrorValue err = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out startAdrs[i], out endAdrs[i], out arrayValue[i],
					TFlxFormulaErrorValue.ErrVALUE, false, false, false);
				if (err != TFlxFormulaErrorValue.ErrNA) return err;

				if (startAdrs[i] != null)
				{
					// Both corners must belong to the same workbook, or the result is #REF.
					if (startAdrs[i].Xls != endAdrs[i].Xls) return TFlxFormulaErrorValue.ErrREF;
					int height = Math.Abs(startAdrs[i].Row - endAdrs[i].Row) + 1;
					if (height > newNRow)
						newNRow = height;

					// A 3D range places one block per sheet side by side. For example, A1:B3 over
					// three sheets has height 3 and width 2*3=6.
					int width = Math.Abs(startAdrs[i].Col - endAdrs[i].Col) + 1;
					if (startAdrs[i].Sheet != endAdrs[i].Sheet)
					{
						width = width * (Math.Abs(startAdrs[i].Sheet - endAdrs[i].Sheet) + 1);
					}
					newNCol = newNCol + width;
				}
				else if (arrayValue[i] != null)
				{
					if (arrayValue[i].GetLength(0) == 1 && arrayValue[i].GetLength(1) == 1)
					{
						// A lone missing argument makes the whole result #N/A.
						if (arrayValue[i][0, 0] is TMissingArg) return TFlxFormulaErrorValue.ErrNA;
					}

					newNCol = newNCol + arrayValue[i].GetLength(1);
					if (arrayValue[i].GetLength(0) > newNRow) newNRow = arrayValue[i].GetLength(0);
				}
				else return TFlxFormulaErrorValue.ErrREF;
			}

			if (newNCol < 1 || newNRow > 1048576) return (object)TFlxFormulaErrorValue.ErrNA; //Not sure what to return here. But it will never happen without actually filling a file with really large arrays.

			object[,] aResult = new object[newNRow, newNCol];
			int ResultCol = 0;

			// Filling runs from the highest argument index down, so that entry takes the leftmost
			// columns. ResultCol then moves right by each block's width.
			for (int i = ArgumentCount - 1; i >= 0; i--)
			{
				if (arrayValue[i] != null)
				{
					for (int j = 0; j < arrayValue[i].GetLength(1); j++)
					{
						for (int k = 0; k < arrayValue[i].GetLength(0); k++)
						{
							aResult[k, ResultCol + j] = arrayValue[i][k, j];
						}
						// Blocks shorter than newNRow are padded with #N/A. For example, a 2-row
						// array next to a 3-row range gets #N/A in its third row.
						for (int k = arrayValue[i].GetLength(0); k < newNRow; k++)
						{
							aResult[k, ResultCol + j] = TFlxFormulaErrorValue.ErrNA;
						}
					}
					ResultCol = ResultCol + arrayValue[i].GetLength(1);
				}
				else if (startAdrs[i] != null)
				{
					// Min/Max normalise the corners, so a range written with reversed corners
					// still reads top-left to bottom-right.
					int st = Math.Min(startAdrs[i].Sheet, endAdrs[i].Sheet);
					int end = Math.Max(startAdrs[i].Sheet, endAdrs[i].Sheet);
					for (int j = st; j <= end; j++)
					{
						int minCol = Math.Min(startAdrs[i].Col, endAdrs[i].Col);
						int maxCol = Math.Max(startAdrs[i].Col, endAdrs[i].Col);
						int minRow = Math.Min(startAdrs[i].Row, endAdrs[i].Row);
						int maxRow = Math.Max(startAdrs[i].Row, endAdrs[i].Row);
						for (int j2 = minCol; j2 <= maxCol; j2++)
						{
							for (int k = minRow; k <= maxRow; k++)
							{
								aResult[k - minRow, ResultCol + j2 - minCol] = startAdrs[i].Xls.GetCellValueAndRecalc(j, k, j2, 0, CalcState, CalcStack);	//it is ensured this gets copied.
							}
							for (int k = maxRow - minRow + 1; k < newNRow; k++)
							{
								aResult[k, ResultCol + j2 - minCol] = TFlxFormulaErrorValue.ErrNA;
							}
						}

						ResultCol = ResultCol + maxCol - minCol + 1;
					}
				}
			}
			return aResult;
		}
	}
}
