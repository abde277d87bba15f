/*
 * Implements the XLOOKUP, XMATCH and RANDARRAY formula tokens. CalcXLookup takes the arguments off
 * the token list in reverse order and checks the search and match modes. It then reads the return
 * and lookup sources, which may be sheet ranges or in-memory arrays, and checks their shapes. It
 * hands the search to the vertical or horizontal linear or binary lookup helpers, along with a
 * callback that turns the found index into the result. Those callbacks read cell values, build
 * TAddress references, or, for XMATCH, return a 1-based position. The RANDARRAY token fills a
 * rows×columns array, taking its limits from scalars or per-cell arrays.
 */
using FlexCel.XlsAdapter;
using System;

namespace FlexCel.Core
{
	/// <summary>
	/// This is a token for the XLookup() function.
	/// </summary>
	internal class TXLookupToken: TBaseFunctionToken
	{
		internal TXLookupToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base (ArgCount, aId, aFuncData)
		{
		}

		/// <summary>
		/// Result of a vertical match against a sheet range. When the return range is one column
		/// wide it is the single cell at Row; otherwise it is a 1×N array of that row across
		/// Col1..Col2, each cell read with recalculation. Example: Col1 3 and Col2 5 give a 1×3
		/// array. RowRel is not used here.
		/// </summary>
		private static object VCellValueSheet(ExcelFile Xls, int Sheet, int Row, int Col1, int Col2, TCalcState CalcState, TCalcStack CalcStack, int RowRel)
		{
			if (Col1 == Col2){return Xls.GetCellValueAndRecalc(Sheet, Row, Col1, CalcState, CalcStack);}
			else
			{
				object[,] ret = new object[1, Col2 - Col1 + 1];
				for (int i = Col1; i <= Col2; i++)
				{
					ret[0, i - Col1] = Xls.GetCellValueAndRecalc(Sheet, Row, i, CalcState, CalcStack);
				}
				return ret;
			}
		}

		/// <summary>
		/// Returns row r of the return array: the bare item when the array has one column,
		/// otherwise that row copied into a new 1×N array.
		/// </summary>
		private static object VCellValueArray(object[,] retArray, int r)
		{
			int r1 = retArray.GetLength(1);
			if (r1 == 1) return retArray[r, 0];
			else
			{
				object[,] newIdxs = new object[1, r1];
				for (int j = 0; j < r1; j++) 
				{
					newIdxs[0, j] = retArray[r,j];
				}
				return newIdxs;
			}
		}

		/// <summary>
		/// Horizontal counterpart of VCellValueSheet. It gives the single cell when Row1 equals
		/// Row2, otherwise an N×1 array of column Col from Row1 to Row2.
		/// </summary>
		private static object HCellValueSheet(ExcelFile Xls, int Sheet, int Row1, int Row2, int Col, TCalcState CalcState, TCalcStack CalcStack, int ColRel)
		{
			if (Row1 == Row2){return Xls.GetCellValueAndRecalc(Sheet, Row1, Col, CalcState, CalcStack);}
			else
			{
				object[,] ret = new object[Row2 - Row1 + 1, 1];
				for (int i = Row1; i <= Row2; i++)
				{
					ret[i - Row1, 0] = Xls.GetCellValueAndRecalc(Sheet, i, Col, CalcState, CalcStack);
				}
				return ret;
			}

		}

		/// <summary>
		/// Returns column c of the return array: the bare item when the array has one row,
		/// otherwise that column copied into a new N×1 array.
		/// </summary>
		private static object HCellValueArray(object[,] retArray, int c)
		{
			int c0 = retArray.GetLength(0);
			if (c0 == 1) return retArray[0, c];
			else
			{
				object[,] newIdxs = new object[c0, 1];
				for (int i = 0; i < c0; i++) 
				{
					newIdxs[i, 0] = retArray[i,c];
				}
				return newIdxs;
			}
		}


		/// <summary>
		/// Reference form used by EvaluateRef. It gives one TAddress for a single cell, or a
		/// two-item TAddress array holding the first and last cell of the matched row segment.
		/// </summary>
		private static object VCellRefSheet(ExcelFile Xls, int Sheet, int Row, int Col1, int Col2, TCalcState CalcState, TCalcStack CalcStack, int RowRel)
		{
			if (Col1 == Col2) {return new TAddress(Xls, Sheet, Row, Col1);}
			else
			{
				TAddress[] ret = new TAddress[2];
				ret[0] = new TAddress(Xls, Sheet, Row, Col1);
				ret[1] = new TAddress(Xls, Sheet, Row, Col2);
				return ret;
			}
		}

		/// <summary>
		/// Items of an in-memory array have no cell address, so a reference result taken from a
		/// return array is #N/A.
		/// </summary>
		private static object VCellRefArray(object[,] retArray, int r)
		{
			return TFlxFormulaErrorValue.ErrNA;
		}
		
		private static object HCellRefSheet(ExcelFile Xls, int Sheet, int Row1, int Row2, int Col, TCalcState CalcState, TCalcStack CalcStack, int ColRel)
		{
			if (Row1 == Row2){return new TAddress(Xls, Sheet, Row1, Col);}
			else
			{
				TAddress[] ret = new TAddress[2];
				ret[0] = new TAddress(Xls, Sheet, Row1, Col);
				ret[1] = new TAddress(Xls, Sheet, Row2, Col);
				return ret;
			}

		}

		private static object HCellRefArray(object[,] retArray, int c)
		{
			return TFlxFormulaErrorValue.ErrNA;
		}
		/// <summary>
		/// Shared by XLOOKUP and XMATCH. IsXMatch removes the return and not-found arguments, and
		/// the four delegates decide what a found index becomes: H* delegates serve a one-row
		/// lookup source and V* delegates a one-column one, while the *Sheet and *Array delegates
		/// match a return source that is a range or an array.
		/// </summary>
		public static object CalcXLookup(int ArgCount, TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, bool IsXMatch,
			Func<ExcelFile, int, int, int, int, TCalcState, TCalcStack, int, object> HCellSheet,
			Func<ExcelFile, int, int, int, int, TCalcState, TCalcStack, int, object> VCellSheet,
			Func<object[,], int, object> HCellArray,
			Func<object[,], int, object> VCellArray)
		{

			// Defaults are search mode 1, match mode 0 and #N/A when nothing is found, used when
			// the optional arguments are absent or passed as missing.
			int searchMode = 1;
			int matchMode = 0;
			object nfExpr = TFlxFormulaErrorValue.ErrNA;
			object lookupValue = null;

			// XMATCH has two fewer arguments, so its search mode is its 4th argument instead of
			// the 6th. Example: a full XLOOKUP call has 6 arguments and reads search mode when
			// ArgCount > 5; a full XMATCH call has 4 and reads it when ArgCount > 3.
			int skippedArgs = IsXMatch ? 2 : 0;

			// Arguments come off FTokenList last-first, so the trailing optional ones must be read
			// before the ranges and the lookup value. Reordering these blocks would bind each
			// value to the wrong argument.
			if (ArgCount > 5 - skippedArgs)
			{
				object so = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (so is TFlxFormulaErrorValue) return so;
				if (!(so is TMissingArg)) 
				{
					TFlxFormulaErrorValue err;
					if (!GetInt(so, out searchMode, out err)) return err;

					// Values outside -2..2 give #N/A, while 0, which lies inside that range but is
					// no mode, gives #VALUE!.
					if ((searchMode > 2) || (searchMode < -2)) return TFlxFormulaErrorValue.ErrNA;
					if (searchMode == 0) return TFlxFormulaErrorValue.ErrValue;
				}

			}
			if (ArgCount > 4 - skippedArgs)
			{
				object so = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (so is TFlxFormulaErrorValue) return so;
				if (!(so is TMissingArg))
				{
					TFlxFormulaErrorValue err;
					if (!GetInt(so, out matchMode, out err)) return err;

					if ((matchMode > 2) || (matchMode < -1)) return TFlxFormulaErrorValue.ErrNA;
				}

			}


			// The integer is cast straight to the enum, so TLookupMatchMode's values must line up
			// with the -1..2 range accepted above.
			TLookupMatchMode ims = (TLookupMatchMode)matchMode;
		
			// Only XLOOKUP has the if-not-found argument. A missing one falls back to #N/A.
			if (ArgCount > 3 && !IsXMatch)
			{
				nfExpr = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (nfExpr is TFlxFormulaErrorValue) return nfExpr;
				if (nfExpr is TMissingArg) nfExpr = TFlxFormulaErrorValue.ErrNA;
			}
			nfExpr = ConvertToAllowedObject(nfExpr, wi.Dates1904);

			TAddress retAddr1 = null;
			TAddress retAddr2 = null;
			object[,] retArray = null;

			if (!IsXMatch)
			{
				// The code treats ErrNA from GetRangeOrArray as success, so any other error is
				// returned at once.
				TFlxFormulaErrorValue fe = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out retAddr1, out retAddr2, out retArray,
					TFlxFormulaErrorValue.ErrNA, true, true, true);

				if (fe != TFlxFormulaErrorValue.ErrNA) return fe;
				// A return range must lie in one workbook and one sheet.
				if (retAddr1 != null && (retAddr1.Xls != retAddr2.Xls || retAddr1.Sheet != retAddr2.Sheet)) return TFlxFormulaErrorValue.ErrNA;
			}

			TAddress valAddr1 = null;
			TAddress valAddr2 = null;
			object[,] valArray = null;

			TFlxFormulaErrorValue valErr = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out valAddr1, out valAddr2, out valArray,
				TFlxFormulaErrorValue.ErrNA, true, true, true);

			if (valErr != TFlxFormulaErrorValue.ErrNA) return valErr;
			if (valAddr1 != null && valAddr2 != null && (valAddr1.Xls != valAddr2.Xls || valAddr1.Sheet != valAddr2.Sheet)) return TFlxFormulaErrorValue.ErrNA;
			// XMATCH has no return source, so the lookup source stands in for it. The shape check
			// then always passes, and the callbacks only report positions.
			if (IsXMatch)
			{
				retAddr1 = valAddr1;
				retAddr2 = valAddr2;
				retArray = valArray;
			}
			// The lookup value is the first argument, so it is read last.
			lookupValue = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (lookupValue is TFlxFormulaErrorValue) return lookupValue;

			if (valArray != null)
			{
				bool isVert = true;
				// The shape decides the direction: more than one row needs exactly one column
				// (vertical), otherwise there must be exactly one row (horizontal).
				if (!CheckXArray(valArray.GetLength(0), valArray.GetLength(1), out isVert)) return TFlxFormulaErrorValue.ErrNA;

				int itemCount = isVert ? valArray.GetLength(0) : valArray.GetLength(1);

				// The return source must have as many rows (vertical) or columns (horizontal) as
				// there are lookup items. Otherwise the result is #N/A.
				if (!CheckXResult(isVert, itemCount, retAddr1, retAddr2, retArray)) return TFlxFormulaErrorValue.ErrNA;

				if (isVert)
				{
					// Modes 1 and -1 search linearly and 2 and -2 search by bisection. The sign is
					// passed to the helpers as the flags searchMode < 0 and searchMode > 0.
					switch (searchMode)
					{
						case 1:
						case -1:
							// With an array as the lookup source, the callback gets the zero-based
							// offset of the match. That offset is used directly as the row in the
							// return array or as the offset from the return range's first row.
							if (retArray != null) return TVLookupToken.LookupLinear(valArray, lookupValue, wi.Dates1904, searchMode < 0, ims, nfExpr, delegate(int r) { return VCellArray(retArray, r); });
							return TVLookupToken.LookupLinear(valArray, lookupValue, wi.Dates1904, searchMode < 0, ims, nfExpr, delegate(int r) { return VCellSheet(wi.Xls, retAddr1.Sheet, retAddr1.Row + r, retAddr1.Col, retAddr2.Col, CalcState, CalcStack, r); });
						case 2:
						case -2:
							if (retArray != null) return TVLookupToken.LookupBinary(valArray, lookupValue, wi.Dates1904, searchMode < 0, searchMode > 0, ims, nfExpr, delegate(int r) { return VCellArray(retArray, r); });
							return TVLookupToken.LookupBinary(valArray, lookupValue, wi.Dates1904, searchMode < 0, searchMode > 0, ims, nfExpr, delegate(int r) { return VCellSheet(wi.Xls, retAddr1.Sheet, retAddr1.Row + r, retAddr1.Col, retAddr2.Col, CalcState, CalcStack, r); });
						default:
							return TFlxFormulaErrorValue.ErrValue;
					}
				}
				else
				{
					switch (searchMode)
					{
						case 1:
						case -1:

							if (retArray != null) return THLookupToken.LookupLinear(valArray, lookupValue, wi.Dates1904, searchMode < 0, ims, nfExpr, delegate(int r) { return HCellArray(retArray, r); });
							return THLookupToken.LookupLinear(valArray, lookupValue, wi.Dates1904, searchMode < 0, ims, nfExpr, delegate(int r) { return HCellSheet(wi.Xls, retAddr1.Sheet, retAddr1.Row, retAddr2.Row, retAddr1.Col + r, CalcState, CalcStack, r); });
						case 2:
						case -2:
							if (retArray != null) return THLookupToken.LookupBinary(valArray, lookupValue, wi.Dates1904, searchMode < 0, searchMode > 0, ims, nfExpr, delegate(int r) { return HCellArray(retArray, r); });
							return THLookupToken.LookupBinary(valArray, lookupValue, wi.Dates1904, searchMode < 0, searchMode > 0, ims, nfExpr, delegate(int r) { return HCellSheet(wi.Xls, retAddr1.Sheet, retAddr1.Row, retAddr2.Row, retAddr1.Col + r, CalcState, CalcStack, r); });
						default:
							return TFlxFormulaErrorValue.ErrValue;
					}
				}
			}
			else
			{
				// From here on the lookup source is a sheet range, and both corners must be on the
				// same sheet.
				if (valAddr1.Sheet != valAddr2.Sheet) return TFlxFormulaErrorValue.ErrNA;
				// g0 and g1 are the range's height and width. Example: A2:A6 gives 5 and 1, which
				// is vertical with 5 items.
				int g0 = valAddr2.Row - valAddr1.Row + 1;
				int g1 = valAddr2.Col - valAddr1.Col + 1;
				bool isVert = true;
				if (!CheckXArray(g0, g1, out isVert)) return TFlxFormulaErrorValue.ErrNA;
				int itemCount = isVert ? g0 : g1;
				if (!CheckXResult(isVert, itemCount, retAddr1, retAddr2, retArray)) return TFlxFormulaErrorValue.ErrNA;

				// Trimming runs after the size checks, so those checks use the range as written.
				TBaseParsedToken.TrimRows(ref valAddr1, ref valAddr2);
				if (isVert)
				{
					switch (searchMode)
					{
						case 1:
						case -1:
							// Here the callback gets an absolute sheet row, so subtracting
							// valAddr1.Row turns it into an offset. Example: a lookup in B5:B9
							// that matches row 7 gives offset 2, read from row retAddr1.Row + 2 of
							// the return range.
							if (retArray != null) return TVLookupToken.LookupLinear(wi.Xls, valAddr1.Sheet, valAddr1.Row, valAddr1.Col, valAddr2.Row, valAddr2.Col, lookupValue, CalcState, CalcStack, searchMode < 0, ims, nfExpr, delegate(int r) { return VCellArray(retArray, r - valAddr1.Row); });
							return TVLookupToken.LookupLinear(wi.Xls, valAddr1.Sheet, valAddr1.Row, valAddr1.Col, valAddr2.Row, valAddr2.Col, lookupValue, CalcState, CalcStack, searchMode < 0, ims, nfExpr, delegate(int r) { return VCellSheet(wi.Xls, retAddr1.Sheet, retAddr1.Row + r - valAddr1.Row, retAddr1.Col, retAddr2.Col, CalcState, CalcStack, r - valAddr1.Row); });
						case 2:
						case -2:
							if (retArray != null) return TVLookupToken.LookupBinary(wi.Xls, valAddr1.Sheet, valAddr1.Row, valAddr1.Col, valAddr2.Row, valAddr2.Col, lookupValue, CalcState, CalcStack, searchMode < 0, searchMode > 0, ims, nfExpr, delegate(int r) { return VCellArray(retArray, r - valAddr1.Row); });
							return TVLookupToken.LookupBinary(wi.Xls, valAddr1.Sheet, valAddr1.Row, valAddr1.Col, valAddr2.Row, valAddr2.Col, lookupValue, CalcState, CalcStack, searchMode < 0, searchMode > 0, ims, nfExpr, delegate(int r) { return VCellSheet(wi.Xls, retAddr1.Sheet, retAddr1.Row + r - valAddr1.Row, retAddr1.Col, retAddr2.Col, CalcState, CalcStack, r - valAddr1.Row); });

						default:
							return TFlxFormulaErrorValue.ErrValue;
					}
				}
				else
				{
					switch (searchMode)
					{
						case 1:
						case -1:

							// Same as the vertical case, but with columns: the absolute column
							// minus valAddr1.Col gives the offset into the return source.
							if (retArray != null) return THLookupToken.LookupLinear(wi.Xls, valAddr1.Sheet, valAddr1.Row, valAddr1.Col, valAddr2.Row, valAddr2.Col, lookupValue, CalcState, CalcStack, searchMode < 0, ims, nfExpr, delegate(int c) { return HCellArray(retArray, c - valAddr1.Col); });
							return THLookupToken.LookupLinear(wi.Xls, valAddr1.Sheet, valAddr1.Row, valAddr1.Col, valAddr2.Row, valAddr2.Col, lookupValue, CalcState, CalcStack, searchMode < 0, ims, nfExpr, delegate(int c) { return HCellSheet(wi.Xls, retAddr1.Sheet, retAddr1.Row, retAddr2.Row, retAddr1.Col + c - valAddr1.Col, CalcState, CalcStack, c - valAddr1.Col); });
						case 2:
						case -2:
							if (retArray != null) return THLookupToken.LookupBinary(wi.Xls, valAddr1.Sheet, valAddr1.Row, valAddr1.Col, valAddr2.Row, valAddr2.Col, lookupValue, CalcState, CalcStack, searchMode < 0, searchMode > 0, ims, nfExpr, delegate(int c) { return HCellArray(retArray, c - valAddr1.Col); });
							return THLookupToken.LookupBinary(wi.Xls, valAddr1.Sheet, valAddr1.Row, valAddr1.Col, valAddr2.Row, valAddr2.Col, lookupValue, CalcState, CalcStack, searchMode < 0, searchMode > 0, ims, nfExpr, delegate(int c) { return HCellSheet(wi.Xls, retAddr1.Sheet, retAddr1.Row, retAddr2.Row, retAddr1.Col + c - valAddr1.Col, CalcState, CalcStack, c - valAddr1.Col); });
						default:
							return TFlxFormulaErrorValue.ErrValue;
					}
				}
			}
		}
		/// <summary>
		/// Only the dimension along the lookup is checked. A vertical lookup of 5 items accepts a
		/// 5×3 return source and yields one row of it per match. An array return source skips the
		/// sheet check.
		/// </summary>
		private static bool CheckXResult(bool IsVertical, int itemCount, TAddress retAddr1, TAddress retAddr2, object[,] retArray)
		{
			if (IsVertical)
			{
				if (retArray != null) 
				{
					if (retArray.GetLength(0) == itemCount) return true;
					return false;
				}
				if (retAddr1.Sheet != retAddr2.Sheet) return false;
				if (retAddr2.Row - retAddr1.Row + 1 != itemCount) return false;
			}
			else
			{
				if (retArray != null) 
				{
					if (retArray.GetLength(1) == itemCount) return true;
					return false;
				}
				if (retAddr1.Sheet != retAddr2.Sheet) return false;
				if (retAddr2.Col - retAddr1.Col + 1 != itemCount) return false;
			}
			
			return true;
		}

		

		/// <summary>
		/// Examples: 5×1 is vertical; 1×5 and 1×1 are horizontal; 3×2 and 0×1 fail.
		/// </summary>
		private static bool CheckXArray(int l0, int l1, out bool IsVertical)
		{
			if (l0 > 1)
			{
				IsVertical = true;
				if (l1 != 1) return false;
				return true;
			}
			IsVertical = false;

			if (l0 != 1) return false;
			return true;
		}

	
		/// <summary>
		/// The value form reads the matched cells.
		/// </summary>
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			return CalcXLookup(FArgCount, FTokenList, wi, CalcState, CalcStack, false, HCellValueSheet, VCellValueSheet, HCellValueArray, VCellValueArray);
		}
		/// <summary>
		/// The reference form returns TAddress items for sheet ranges and #N/A when the return
		/// source is an array.
		/// </summary>
		internal override object EvaluateRef(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
		{
			return CalcXLookup(FArgCount, FTokenList, wi, CalcState, CalcStack, false, HCellRefSheet, VCellRefSheet, HCellRefArray, VCellRefArray);
		}

	}
	/// <summary>
	/// This is a token for the XMatch() function.
	/// </summary>
	internal class TXMatchToken: TBaseFunctionToken
	{
		internal TXMatchToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base (ArgCount, aId, aFuncData)
		{
		}
		/// <summary>
		/// XMATCH callbacks ignore the cells and return the 1-based position of the match. Example:
		/// a match on the third item gives offset 2, so the result is 3.
		/// </summary>
		private static object VCellValueSheet(ExcelFile Xls, int Sheet, int Row, int Col1, int Col2, TCalcState CalcState, TCalcStack CalcStack, int RowRel)
		{
			return RowRel + 1;
		}

		private static object VCellValueArray(object[,] retArray, int r)
		{
			return r + 1;
		}

		private static object HCellValueSheet(ExcelFile Xls, int Sheet, int Row1, int Row2, int Col, TCalcState CalcState, TCalcStack CalcStack, int ColRel)
		{
			return ColRel + 1;
		}

		private static object HCellValueArray(object[,] retArray, int c)
		{
			return c + 1;
		}

		/// <summary>
		/// Only a value form is given, since the result is always a position number.
		/// </summary>
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			return TXLookupToken.CalcXLookup(FArgCount, FTokenList, wi, CalcState, CalcStack, true, HCellValueSheet, VCellValueSheet, HCellValueArray, VCellValueArray);
		}
	}

	/// <summary>
	/// This is a token for RandArray() functions.
	/// </summary>
	internal class TRandArrayToken: TBaseFunctionToken
	{
		/// <summary>
		/// One generator per token instance is reused for every evaluation, so each recalculation
		/// draws new numbers.
		/// </summary>
		private readonly System.Random rnd = new Random();
		internal TRandArrayToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base (ArgCount, aId, aFuncData)
		{
		}

		/// <summary>
		/// Arguments are read last-first: whole-number flag, maximum, minimum, columns, then rows.
		/// Defaults give a 1×1 array of decimals in [0, 1].
		/// </summary>
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			bool randInt = false;
			object[,] arrRandInt = null;
			if (FArgCount > 4)
			{	
				object so = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (so is TFlxFormulaErrorValue) return so;
				if (!(so is TMissingArg)) 
				{
					// An array argument is kept and read per cell below. Otherwise the scalar is
					// converted, and a failed conversion makes the whole result #VALUE!.
					if (!IsArrayArgument(so, out arrRandInt))
					{
						if (!ExtToBool(so, out randInt)) return TFlxFormulaErrorValue.ErrValue;
					}
				}
			}
			double rndUp = 1;
			object[,] arrRndUp = null;
			if (FArgCount > 3)
			{	
				object so = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (so is TFlxFormulaErrorValue) return so;
				if (!(so is TMissingArg)) 
				{
					if (!IsArrayArgument(so, out arrRndUp))
					{
						if (!ExtToDouble(so, out rndUp, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
					}
				}
			}
			double rndBottom = 0;
			object[,] arrRndBottom = null;
			if (FArgCount > 2)
			{	
				object so = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (so is TFlxFormulaErrorValue) return so;
				if (!(so is TMissingArg)) 
				{
					if (!IsArrayArgument(so, out arrRndBottom))
					{
						if (!ExtToDouble(so, out rndBottom, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
					}
				}
			}

			// These whole-result checks see only scalar limits, or the defaults where an array was
			// given. Example: minimum 5 with maximum 2 gives #NUM!.
			if (rndBottom > rndUp) return TFlxFormulaErrorValue.ErrNum;

			if (randInt)
			{
				// Whole-number mode needs integral limits. Example: minimum 1.5 gives #NUM!.
				if (Math.Round(rndBottom) != rndBottom) return TFlxFormulaErrorValue.ErrNum;
				if (Math.Round(rndUp) != rndUp) return TFlxFormulaErrorValue.ErrNum;
			
			}

			int columns = 1;
			if (FArgCount > 1)
			{	
				object so = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (so is TFlxFormulaErrorValue) return so;
				if (!(so is TMissingArg)) 
				{
					TFlxFormulaErrorValue err;
					if (!GetInt(so, out columns, out err)) return err;
					// A count below 1 gives #NUM!, so the result array is never empty.
					if (columns < 1) return TFlxFormulaErrorValue.ErrNum;
				}
			}

			int rows = 1;
			if (FArgCount > 0)
			{	
				object so = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (so is TFlxFormulaErrorValue) return so;
				if (!(so is TMissingArg)) 
				{
					TFlxFormulaErrorValue err;
					if (!GetInt(so, out rows, out err)) return err;
					if (rows < 1) return TFlxFormulaErrorValue.ErrNum;
				}
			}

			// Each cell repeats the limit checks with its own values from any array arguments. A
			// bad cell holds #VALUE! or #NUM! while the other cells are still filled.
			object[,] res = new object[rows, columns];
			for (int r = 0; r < rows; r++) 
			{
				for (int c = 0; c < columns; c++) 
				{
					if (arrRandInt != null) 
					{
						if (!ExtToBool(GetItem(arrRandInt, r, c), out randInt)) 
						{
							res[r, c] = TFlxFormulaErrorValue.ErrValue;
							continue;
						}
					}
					if (arrRndBottom != null)
					{
						if (!ExtToDouble(GetItem(arrRndBottom, r, c), out rndBottom, wi.Dates1904))
						{
							res[r, c] = TFlxFormulaErrorValue.ErrValue;
							continue;
						}
					}
					if (arrRndUp != null)
					{
						if (!ExtToDouble(GetItem(arrRndUp, r, c), out rndUp, wi.Dates1904))
						{
							res[r, c] = TFlxFormulaErrorValue.ErrValue;
							continue;
						}
					}
					if (rndBottom > rndUp)
					{
						res[r, c] = TFlxFormulaErrorValue.ErrNum;
						continue;
					}

					if (randInt)
					{
						if (Math.Round(rndBottom) != rndBottom)
						{
							res[r, c] = TFlxFormulaErrorValue.ErrNum;
							continue;
						}
						if (Math.Round(rndUp) != rndUp)
						{
							res[r, c] = TFlxFormulaErrorValue.ErrNum;
							continue;
						}
			
					}
					double rndOut;
					if (randInt) 
					{
						// Integer mode scales by (up - bottom + 1) and rounds down, so both limits
						// can come out. Example: bottom 3, up 5 gives 3 + [0,1)*3, rounded down to 3,
						// 4 or 5.
						rndOut = Math.Floor(rndBottom + rnd.NextDouble() * (rndUp - rndBottom + 1));
					}
					else
					{
						// Example: minimum 2 and maximum 4 give 2 + [0,1)*2, a value from 2 up to
						// but not including 4.
						rndOut = rndBottom + rnd.NextDouble() * (rndUp - rndBottom);
					}
		
					res[r, c] = rndOut;
					// Clamping keeps every stored value within [minimum, maximum] even if
					// floating-point arithmetic lands just outside.
					if (rndOut < rndBottom) res[r, c] = rndBottom;
					if (rndOut > rndUp) res[r, c] = rndUp;
				}
			}
			return res;
		}
	}
}
