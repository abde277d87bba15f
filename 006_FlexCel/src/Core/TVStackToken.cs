/*
 * Stacks its arguments vertically into one array, as the VSTACK formula function does. The first
 * pass evaluates each argument as a range or an array, returns early on errors, and sizes the
 * result: heights add up and the widest argument sets the width. The second pass copies each block
 * into consecutive rows, reading range cells through GetCellValueAndRecalc. Columns to the right
 * of narrower blocks are filled with #N/A.
 */
using System;


using FlxConvert = FlexCel.Core.TFlxConvert;

namespace FlexCel.Core
{
	/// <summary>
	/// Represents the VSTACK function.
	/// </summary>
	internal class TVStackToken: TBaseFunctionToken
	{

		internal TVStackToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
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
				TFlxFormulaErrorValue err = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out startAdrs[i], out endAdrs[i], out arrayValue[i],
					TFlxFormulaErrorValue.ErrVALUE, false, false, false);
				// GetRangeOrArray returns ErrNA on success. Any other code ends the evaluation
				// with that error.
				if (err != TFlxFormulaErrorValue.ErrNA) return err;

				if (startAdrs[i] != null)
				{
					// Corners in different workbooks produce #REF.
					if (startAdrs[i].Xls != endAdrs[i].Xls) return TFlxFormulaErrorValue.ErrREF;
					int width = Math.Abs(startAdrs[i].Col - endAdrs[i].Col) + 1;
					if (width > newNCol)
						newNCol = width;

					// A 3D range adds one block of rows per sheet. For example, A1:B3 over two
					// sheets has width 2 and height 3*2=6.
					int height = Math.Abs(startAdrs[i].Row - endAdrs[i].Row) + 1;
					if (startAdrs[i].Sheet != endAdrs[i].Sheet)
					{
						height = height * (Math.Abs(startAdrs[i].Sheet - endAdrs[i].Sheet) + 1);
					}

					newNRow = newNRow + height;
				}
				else if (arrayValue[i] != null)
				{
					if (arrayValue[i].GetLength(0) == 1 && arrayValue[i].GetLength(1) == 1)
					{
						// A single missing-argument cell turns the whole result into #N/A.
						if (arrayValue[i][0, 0] is TMissingArg) return TFlxFormulaErrorValue.ErrNA;
					}

					newNRow = newNRow + arrayValue[i].GetLength(0);
					if (arrayValue[i].GetLength(1) > newNCol) newNCol = arrayValue[i].GetLength(1);
				}
				else return TFlxFormulaErrorValue.ErrREF;
			}

			if (newNCol < 1 || newNRow > 1048576) return (object)TFlxFormulaErrorValue.ErrNA; //Not sure what to return here. But it will never happen without actually filling a file with really large arrays.
			object[,] aResult = new object[newNRow, newNCol];
			int ResultRow = 0;
			// Blocks are placed from the highest argument index down, so that entry fills the top
			// rows. ResultRow then advances by each block's height.
			for (int i = ArgumentCount - 1; i >= 0; i--)
			{
				if (arrayValue[i] != null)
				{
					for (int j = 0; j < arrayValue[i].GetLength(0); j++)
					{
						for (int k = 0; k < arrayValue[i].GetLength(1); k++)
						{
							aResult[ResultRow + j, k] = arrayValue[i][j, k];
						}
						// Rows narrower than newNCol are padded with #N/A. For example, a 1-column
						// array stacked over a 3-column range gets #N/A in columns 2 and 3.
						for (int k = arrayValue[i].GetLength(1); k < newNCol; k++)
						{
							aResult[ResultRow + j, k] = TFlxFormulaErrorValue.ErrNA;
						}
					}
					ResultRow = ResultRow + arrayValue[i].GetLength(0);
				}
				else if (startAdrs[i] != null)
				{
					int st = Math.Min(startAdrs[i].Sheet, endAdrs[i].Sheet);
					int end = Math.Max(startAdrs[i].Sheet, endAdrs[i].Sheet);
					// Each sheet in the sheet span becomes its own row block, read with the
					// corners normalised by Min/Max.
					for (int j = st; j <= end; j++)
					{
						int minCol = Math.Min(startAdrs[i].Col, endAdrs[i].Col);
						int maxCol = Math.Max(startAdrs[i].Col, endAdrs[i].Col);
						int minRow = Math.Min(startAdrs[i].Row, endAdrs[i].Row);
						int maxRow = Math.Max(startAdrs[i].Row, endAdrs[i].Row);
						for (int j2 = minRow; j2 <= maxRow; j2++)
						{
							for (int k = minCol; k <= maxCol; k++)
							{
								aResult[ResultRow + j2 - minRow, k - minCol] = startAdrs[i].Xls.GetCellValueAndRecalc(j, j2, k, 0, CalcState, CalcStack);	//it is ensured this gets copied.
							}
							for (int k = maxCol - minCol + 1; k < newNCol; k++)
							{
								aResult[ResultRow + j2 - minRow, k] = TFlxFormulaErrorValue.ErrNA;
							}
						}

						ResultRow = ResultRow + maxRow - minRow + 1;
					}
				}
			}
			return aResult;
		}
	}
}
