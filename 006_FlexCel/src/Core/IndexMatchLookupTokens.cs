/*
 * Evaluates three lookup functions as parsed formula tokens. The first picks an item from a range
 * or array by row, column and area number. The second finds the 1-based position of a value in a
 * vector, and the third returns the matching entry of a result vector. Each Evaluate pops its
 * arguments off the token list last argument first, so the evaluation calls must keep that
 * sequence, and an error from any argument is returned at once. The third token reuses the
 * second's scan with match type 1, and both can work on an in-memory array or on cells read with
 * recalculation.
 */
using System;
using System.IO;

namespace FlexCel.Core
{
	#region Explicitly Evaluated
	internal class TIndexToken : TBaseFunctionToken
	{
		internal TIndexToken(int ArgCount, Ptg aId, TFunctionParams aFuncData):
			base( ArgCount, aId, aFuncData)
		{
		}

        #region BaseParsedToken Members

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// The value form passes the caller's aggregate f, which reduces a whole-row or
			// whole-column selection on a range to one value.
			return EvaluateValOrRef( FTokenList, wi, f, CalcState, ref CalcStack, false);
		}

		internal override object EvaluateRef(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
		{
			// The reference form passes IsRef true, so range selections come back as addresses
			// instead of aggregated values.
			return EvaluateValOrRef(FTokenList, wi, TErr2Aggregate.Instance, CalcState, ref CalcStack, true);
		}

		[return: Alias("TFormulaValue")] 
		private object EvaluateValOrRef(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, ref TCalcStack CalcStack, bool IsRef)
		{
			// Arguments are popped last-first: area, then column, then row, then the source range
			// or array. Area stays 1 when there are fewer than four arguments.
			int Area = 1;
			if(FArgCount > 3)
			{
				object oArea = FTokenList.EvaluateToken(wi, CalcState, CalcStack); 
				if (oArea is TFlxFormulaErrorValue) return oArea;
				if (!TBaseParsedToken.GetUInt(oArea, out Area, out TFlxFormulaErrorValue areaErr)) return areaErr;
			}

			// A missing column is kept as a 1x1 array holding the missing-argument marker, so
			// broadcasting treats it like any one-cell argument and GetRowCol turns it into 0.
			object[,] oCol = new object[,]{{TMissingArg.Instance}};
			if(FArgCount > 2)
			{
				object oColArg = FTokenList.EvaluateToken(wi, CalcState, CalcStack); 
				if (oColArg is TFlxFormulaErrorValue) return oColArg;
				oCol = Pack(oColArg);
			}

			object oRow = FTokenList.EvaluateToken(wi, CalcState, CalcStack); 
			if (oRow is TFlxFormulaErrorValue) return oRow;
			object[,] aRow = Pack(oRow);

			TAddressList aAdrs = null;
			object[,] arr = null;
			TFlxFormulaErrorValue rr = TBaseParsedToken.GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out aAdrs, out arr, TFlxFormulaErrorValue.ErrNA, FArgCount == 1 && IsRef, true, true);
			// Only ErrValue and ErrRef stop evaluation here; otherwise the source is either a list
			// of address pairs or an array.
			if (rr == TFlxFormulaErrorValue.ErrValue || rr == TFlxFormulaErrorValue.ErrRef) return rr;

			// Row and column arguments may be arrays, and the result takes the larger size in each
			// dimension. A 1x1 combination is evaluated directly, with IsArray set only when no
			// column argument was given.
			int rows = Math.Max(oCol.GetLength(0), aRow.GetLength(0));
			int cols = Math.Max(oCol.GetLength(1), aRow.GetLength(1));
			if (rows == 1 && cols == 1)
			{
				return GetOneIndex(wi, f, CalcState, CalcStack, IsRef, arr, Area, aRow[0,0], oCol[0,0], aAdrs, FArgCount < 3);
			}
			else
			{
				object[,] res = new object[rows, cols];
				for (int i = 0; i < rows; i++)
				{
					for (int j = 0; j < cols; j++)
					{
						// A dimension of length 1 is broadcast. Row 3x1 with column 1x2 gives a
						// 3x2 result whose cell (2,1) uses row item (2,0) and column item (0,1).
						// Row 2x1 with column 3x1 gives 3 rows, and row index 2 falls outside, so
						// that cell is ErrNA.
						int rowIx = aRow.GetLength(0) == 1? 0:i;
						int rowJx = aRow.GetLength(1) == 1? 0:j;
						int colIx = oCol.GetLength(0) == 1? 0:i;
						int colJx = oCol.GetLength(1) == 1? 0:j;
						if (rowIx >= aRow.GetLength(0) || rowJx >= aRow.GetLength(1) || colIx >= oCol.GetLength(0) || colJx >= oCol.GetLength(1))
						{
							res[i,j] = TFlxFormulaErrorValue.ErrNA;
							continue;
						}
						res[i, j] = GetOneIndex(wi, f, CalcState, CalcStack, IsRef, arr, Area, aRow[rowIx, rowJx], oCol[colIx, colJx], aAdrs, true);
					}
				}

				return TBaseParsedToken.UnPack(res);
			}
		}

		/// <summary>
		/// Makes sure single values are put on a 1x1 array.
		/// </summary>
		private object[,] Pack(object v1)
		{
			object[,] aV = v1 as object[,];
			if (aV == null) {aV = new object[1,1]; aV[0,0] = v1;}
			return aV;
		}

		/// <summary>
		/// Resolves one row/column pair against the source, with 1-based indexes where 0 selects
		/// the whole dimension. For arrays it returns an element, a row slice, a column slice or
		/// the whole array. For ranges it returns a cell value, an address, or the aggregate of the
		/// selected row, column or area.
		/// </summary>
		[return: Alias("TFormulaValue")]
		private object GetOneIndex(TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack, bool IsRef, object[,] arr, int Area, object oRow, object oCol, TAddressList adr, bool IsArray)
		{
			int row, col;
			// GetRowCol reports success as ErrNA, so any other code is a conversion error and is
			// returned as the result.
			TFlxFormulaErrorValue r =  GetRowCol(oRow, out row); 
			if (r != TFlxFormulaErrorValue.ErrNA) return r;

			TFlxFormulaErrorValue c =  GetRowCol(oCol, out col); 
			if (c != TFlxFormulaErrorValue.ErrNA) return c;

			bool emptyCol = FArgCount < 3;

			// When IsArray is set, 0 or negative indexes are raised to 1, so such calls never
			// select a whole row or column.
			if (IsArray)
			{
				if (row <= 0) row = 1;
				if (col <= 0) col = 1;
			}

			if (arr != null)
			{
				
				// Array sources have one area and cannot be returned as references, so any other
				// area number or reference evaluation gives ErrRef.
				if (Area != 1 || IsRef) return TFlxFormulaErrorValue.ErrRef;
				
				// Without a column argument, a one-row array is indexed along its columns. For
				// {a,b,c} and row 2, col becomes 2 and row 0, so SliceV returns {{b}}. A
				// one-column array uses column 1, and a 2-D array keeps whole rows unless IsArray
				// forces column 1.
				if (emptyCol || (IsArray && col < 1))
				{
					if (arr.GetLength(1) != 1)
					{
						if (arr.GetLength(0) == 1)
						{
							col = row; 
							row = 0;
						}
						else
						{
							col = IsArray? 1: 0;
						}
					}
					else
					{
						col = 1;
					}
				}

				if (row < 0) row = 0;
				if (col < 0) col = 0;

				// 0,0 returns the array itself, 0,c returns column c and r,0 returns row r. The
				// slicers check the upper bound.
				if (row == 0)
				{
					if (col == 0) return arr;
					return SliceV(arr, col);
				}
				else if (col == 0)
				{
					return SliceH(arr, row);
				}
				else
				{
					if (row > arr.GetLength(0)) return TFlxFormulaErrorValue.ErrRef;
					if (col > arr.GetLength(1)) return TFlxFormulaErrorValue.ErrRef;
					return arr[row - 1, col - 1];
				}
			}
			else
			{
				// Area numbers count from 1 and may not exceed the number of address pairs.
				if (Area < 1 || Area > adr.Count) return TFlxFormulaErrorValue.ErrRef;

				// With 3 pairs, area 1 maps to entry 2 and area 3 to entry 0.
				Area = adr.Count - Area; //We go in reverse order to take the right values.
				TAddress first = adr[Area][0];
				TAddress last = adr[Area][1];
				//the borders could be defined on several arrays and then we need to apply the adress. We do not support that.
				if (first.Xls != last.Xls || first.Sheet != last.Sheet) return (TFlxFormulaErrorValue.ErrValue);

				//Empty column. must be a row vector. Can not be more than 1 row.
				if (emptyCol)
				{
					// A multi-column range must then be a single row, and the row argument is used
					// as a column number: on B2:E2 an index of 3 becomes row 1, column 3. A
					// single-column range uses column 1.
					if (first.Col != last.Col)
					{
						if (first.Row != last.Row || row < 1) return TFlxFormulaErrorValue.ErrValue;
						col = row;
						row = 1;
					}
					else
					{
						col = 1;
					}
				}
				if (row < 0)
				{
					row = 0;
				}

				// Indexes past the height or width of the area give ErrRef; 0 passes these checks
				// and means the whole dimension.
				if (row > last.Row - first.Row + 1) return TFlxFormulaErrorValue.ErrRef;
				if (col > last.Col - first.Col + 1) return TFlxFormulaErrorValue.ErrRef;

				// When either index is 0, the corners are narrowed to the chosen row or column, or
				// kept as the whole area. The result is returned as an address pair or reduced
				// through f. For example, B2:D5 with row 2 and column 0 narrows to B3:D3.
				if (row <= 0 || col <= 0)
				{
					if (row > 0) 
					{
						int rowVal = first.Row + row - 1;
						first.Row = rowVal; last.Row = rowVal;
					}
					if (col > 0) 
					{
						int colVal = first.Col + col - 1;
						first.Col = colVal; last.Col = colVal;
					}
					if (IsRef)
					{
						return new TAddress[]{first, last};
					}
					else
					{
						return f.Agg(wi, first.BookName, first.Sheet, last.Sheet, first.Row, first.Col, last.Row, last.Col, CalcState, CalcStack);
					}
				}

				// For a single cell, B2:D5 with row 3 and column 2 gives row 2+3-1=4 and column
				// 2+2-1=3, which is C4, returned as an address or as its recalculated value.
				int Range = row;
				int iRow = first.Row + Range - 1;
				int iCol = first.Col + col - 1;
				if (IsRef) return new TAddress(first.Xls, first.Sheet, iRow, iCol);
				return first.Xls.GetCellValueAndRecalc(first.Sheet, iRow, iCol, true, CalcState, CalcStack);
			}
		}

		/// <summary>
		/// A missing argument gives 0 and an error value is passed through. Anything else goes
		/// through GetUInt, and ErrNA is returned as the success code.
		/// </summary>
		private TFlxFormulaErrorValue GetRowCol(object oCol, out int col)
		{
			col = 0;
			if (oCol is TMissingArg) return TFlxFormulaErrorValue.ErrNA;
			if (oCol is TFlxFormulaErrorValue) return (TFlxFormulaErrorValue)oCol;

			if (!TBaseParsedToken.GetUInt(oCol, out col, out TFlxFormulaErrorValue ret)) return ret;
			return TFlxFormulaErrorValue.ErrNA;
		}



		/// <summary>
		/// Copies 1-based row Row into a new 1xN array; a row past the end gives ErrRef.
		/// </summary>
		private object SliceH(object[,] arr, int Row)
		{
			if (Row > arr.GetLength(0)) return TFlxFormulaErrorValue.ErrRef;
			object[,] a = new object[1, arr.GetLength(1)];
			for (int i = 0; i < a.GetLength(1); i++)
			{
				a[0, i] =  arr[Row - 1, i];
			}
			return a;
		}

		/// <summary>
		/// Copies 1-based column Col into a new Nx1 array; a column past the end gives ErrRef.
		/// </summary>
		private object SliceV(object[,] arr, int Col)
		{
			if (Col > arr.GetLength(1)) return TFlxFormulaErrorValue.ErrRef;
			object[,] a = new object[arr.GetLength(0), 1];
			for (int i = 0; i < a.GetLength(0); i++)
			{
				a[i, 0] =  arr[i, Col - 1];
			}
			return a;
		}
		#endregion
	}

	internal partial class TMatchToken : TBaseFunctionToken
	{
		internal TMatchToken(int ArgCount, Ptg aId, TFunctionParams aFuncData):
			base( ArgCount, aId, aFuncData)
		{
		}

        #region BaseParsedToken Members

		/// <summary>
		/// Maps ErrNA from the match-type argument to ErrRef and passes other errors unchanged. The
		/// cast requires an error value, which is the only kind passed in.
		/// </summary>
		private static object ToRef(object o)
		{
			if ((TFlxFormulaErrorValue)o == TFlxFormulaErrorValue.ErrNA) return TFlxFormulaErrorValue.ErrRef;
			return o;
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// Arguments are popped last-first: match type (default 1), then the lookup range or
			// array, then the value to find. A match type given as an array is kept in valArray1
			// for per-element use.
			int MatchType = 1;
			object[,] valArray1 = null;
			bool isArray = false;
			if (FArgCount > 2)
			{
				object oMatchType = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (oMatchType is TFlxFormulaErrorValue) return ToRef(oMatchType);
				isArray = TBaseParsedToken.IsArrayArgument(oMatchType, out valArray1);
				if (!isArray)
					if (!TBaseParsedToken.GetInt(oMatchType, out MatchType, out TFlxFormulaErrorValue r)) return (object)r;
			}		

			TAddress adr1 = null, adr2 = null;
			object[,] arr = null;
			TFlxFormulaErrorValue rr = TBaseParsedToken.GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out adr1, out adr2, out arr, TFlxFormulaErrorValue.ErrNA, true);
			if (rr == TFlxFormulaErrorValue.ErrValue || rr == TFlxFormulaErrorValue.ErrRef) return rr;

			// The corners must exist and lie in the same book and sheet, or the result is
			// ErrValue.
			if ((adr1 == null) || (adr1.Xls != adr2.Xls || adr1.Sheet != adr2.Sheet)) return TFlxFormulaErrorValue.ErrValue;

			object valToFindObj = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (valToFindObj is TFlxFormulaErrorValue) return valToFindObj;		

			// If the value or the match type is an array, both are filled to arrays and checked
			// for compatible size (ErrNA otherwise). The result is then computed element by
			// element.
			if ((TBaseParsedToken.IsArrayArgument(valToFindObj, out object[,] valArray2)) || valArray1 != null)
			{
				TBaseParsedToken.FillArray(ref valArray1, MatchType);
				TBaseParsedToken.FillArray(ref valArray2, valToFindObj);
				if (!TBaseParsedToken.CompatibleDimensions(valArray2, valArray1)) return TFlxFormulaErrorValue.ErrNA;
				//write in match value array
				object[,] resArray2 = TBaseParsedToken.GetArrayObj(valArray2, valArray1);

				if (arr != null)
				{
					for (int i = 0; i < resArray2.GetLength(0); ++i)
					{
						for (int j = 0; j < resArray2.GetLength(1); ++j)
						{
							// Each cell takes the first error found in the value or the match-type
							// item. Otherwise the match-type item must convert to an integer, and
							// the position or error from Match is stored.
							valToFindObj = TBaseParsedToken.GetItem(valArray2, i, j);
							if (valToFindObj is TFlxFormulaErrorValue)
							{
								resArray2[i, j] = valToFindObj;
							}
							else
							{
								object mt = TBaseParsedToken.GetItem(valArray1, i, j);
								if (mt is TFlxFormulaErrorValue)
								{
									resArray2[i, j] = mt;
								}
								else
								{
									if (!TBaseParsedToken.GetInt(mt, out MatchType, out TFlxFormulaErrorValue r))
									{
										resArray2[i, j] = r;
										continue;
									}
									resArray2[i, j] = TBaseParsedToken.ConvertToAllowedObject(Match(arr, valToFindObj, MatchType, wi.Dates1904), wi.Dates1904);
								}
							}
						}
					}
				}
				else
				{
					for (int i = 0; i < resArray2.GetLength(0); ++i)
					{
						for (int j = 0; j < resArray2.GetLength(1); ++j)
						{
							valToFindObj = TBaseParsedToken.GetItem(valArray2, i, j);
							if (valToFindObj is TFlxFormulaErrorValue)
							{
								resArray2[i, j] = valToFindObj;
							}
							else
							{
								object mt = TBaseParsedToken.GetItem(valArray1, i, j);
								if (mt is TFlxFormulaErrorValue)
								{
									resArray2[i, j] = mt;
								}
								else
								{
									if (!TBaseParsedToken.GetInt(mt, out MatchType, out TFlxFormulaErrorValue r))
									{
										resArray2[i, j] = r;
										continue;
									}
									resArray2[i, j] = TBaseParsedToken.ConvertToAllowedObject(Match(adr1.Xls, adr1.Sheet, adr1.Row, adr1.Col, adr2.Row, adr2.Col, valToFindObj, MatchType, CalcState, CalcStack, true), wi.Dates1904);
								}
							}
						}
					}
				}
				return TBaseParsedToken.UnPack(resArray2);
			}

			//single value formula
			if (arr != null) return Match(arr, valToFindObj, MatchType, wi.Dates1904);
			return Match(adr1.Xls, adr1.Sheet, adr1.Row, adr1.Col, adr2.Row, adr2.Col, valToFindObj, MatchType, CalcState, CalcStack, false);
		}

		private static bool CanContinueScanning(int MatchType, string Pattern)
		{
			return MatchType == 0 && !TBaseParsedToken.HasWildcards(Pattern);
		}

		internal static object Match(object[,] valArray, object SearchPattern, int MatchType, bool Dates1904)
		{
			// Scans a vector and returns a 1-based position or ErrNA. A table with more than one
			// row and more than one column gives ErrNA.
			if (valArray.GetLength(0) > 1 && valArray.GetLength(1) > 1) return TFlxFormulaErrorValue.ErrNA;

			// With more than one row it scans down the first column; otherwise it scans across the
			// first row.
			int buscDim = valArray.GetLength(0) > 1? 0:1;
			object pattern = TBaseParsedToken.ConvertToAllowedObject(SearchPattern, Dates1904);
			string strPattern = SearchPattern as string;
			bool hasWildcards = TBaseParsedToken.HasWildcards(strPattern);
			for (int i = 0; i < valArray.GetLength(buscDim); i++)
			{
				TFlxFormulaErrorValue err;
				int comp = buscDim == 0?
					TBaseParsedToken.CompareWithWildcards(TBaseParsedToken.ConvertToAllowedObject(valArray[i, 0], Dates1904), pattern, strPattern, hasWildcards, MatchType == 0,true, out err):
					TBaseParsedToken.CompareWithWildcards(TBaseParsedToken.ConvertToAllowedObject(valArray[0, i], Dates1904), pattern, strPattern, hasWildcards, MatchType == 0,true, out err);
				// Comparisons that report an error other than ErrNA are skipped. Type 0 returns
				// the first equal item. A positive type stops at the first item comparing above
				// the value and returns the previous position, and a negative type stops at the
				// first item comparing below it.
				if (err == TFlxFormulaErrorValue.ErrNA)
				{
					if (comp == 0 && MatchType == 0) //exact match
					{
						return i + 1;
					}
					if ((MatchType > 0 && comp > 0) || (MatchType < 0 && comp < 0))
					{
						// {1,3,5} with value 4 and type 1 stops at 5 (i=2) and returns 2, the
						// position of 3. If the first item already passes, nothing precedes it, so
						// the result is ErrNA.
						if (i > 0) return i;
						return TFlxFormulaErrorValue.ErrNA;
					}
				}
			}
			// If no item passed the value, approximate matching returns the last position. Exact
			// matching, or an empty vector, gives ErrNA.
			if (MatchType != 0 && valArray.GetLength(buscDim) > 0) return valArray.GetLength(buscDim);
			return TFlxFormulaErrorValue.ErrNA;
		}
		#endregion
	}

	internal class TLookupToken : TBaseFunctionToken
	{
		internal TLookupToken(int ArgCount, Ptg aId, TFunctionParams aFuncData):
			base( ArgCount, aId, aFuncData)
		{
		}

        #region BaseParsedToken Members

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// Arguments are popped last-first. With three arguments the result vector is read
			// first, and its corners must exist and share book and sheet, or the result is
			// ErrValue.
			TAddress adr = null, last = null;
			object[,] vResArray = null;
			if (FArgCount > 2)
			{
				TFlxFormulaErrorValue rr1 = TBaseParsedToken.GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out adr, out last, out vResArray, TFlxFormulaErrorValue.ErrNA, true);
				if (rr1 == TFlxFormulaErrorValue.ErrValue || rr1 == TFlxFormulaErrorValue.ErrRef) return rr1;
				if (adr == null || adr.Xls != last.Xls || adr.Sheet != last.Sheet) return TFlxFormulaErrorValue.ErrValue;
			}

			TAddress f1 = null, f2 = null;
			object[,] vArray = null;
			TFlxFormulaErrorValue rr = TBaseParsedToken.GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out f1, out f2, out vArray, TFlxFormulaErrorValue.ErrNA, true);
			if (rr == TFlxFormulaErrorValue.ErrValue || rr == TFlxFormulaErrorValue.ErrRef) return rr;

			if (f1 == null || f2 == null || f1.Xls != f2.Xls || f1.Sheet != f2.Sheet) return TFlxFormulaErrorValue.ErrValue;

			// With two arguments one table serves both roles. Its first column or row is the
			// lookup vector and its last column or row the result, using columns when the table is
			// taller or square.
			if (FArgCount <= 2)
			{
				SplitArrays(ref vArray, ref vResArray);
				SplitAddresses(ref f1, ref f2, ref adr, ref last);
			}

			object valToFindObj = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (valToFindObj is TFlxFormulaErrorValue) return valToFindObj;		

			// Match type 1 is always used, so on ascending data this finds the last item not above
			// the value.
			object Iobj;
			if (vArray != null)
				Iobj = TMatchToken.Match(vArray, valToFindObj, 1, wi.Dates1904);
			else
				Iobj = TMatchToken.Match(f1.Xls, f1.Sheet, f1.Row, f1.Col, f2.Row, f2.Col, valToFindObj, 1, CalcState, CalcStack, false);

			if (Iobj is TFlxFormulaErrorValue) return Iobj;
			if (Iobj is Int32 == false) return TFlxFormulaErrorValue.ErrNA;

			int I = (int)Iobj - 1;

			if (vResArray != null)
			{
				// A result array with several columns must be a single row and is indexed across;
				// otherwise it is indexed down its rows. Offsets outside it give ErrValue.
				bool result1Vert = true;
				int result1Count = vResArray.GetLength(1);
				if (result1Count <= 1) 
				{
					result1Count = vResArray.GetLength(0);
					result1Vert = false;
				}
				else
				{
					if (vResArray.GetLength(0) != 1) return TFlxFormulaErrorValue.ErrValue;
				}

				if (I < 0 || I >= result1Count) return TFlxFormulaErrorValue.ErrValue;
				if (result1Vert) return  vResArray[0, I];
				return vResArray[I, 0];
			}
			else
			{
                // A result range is walked from its first cell, across for a single row and down
                // for a single column; a 2-D range gives ErrValue. For example, B1:B3 with I=1
                // reads B2.
                int i = adr.Row, j = adr.Col;
				if (adr.Row == last.Row) j += I;
				else if (adr.Col == last.Col) i += I;
				else return TFlxFormulaErrorValue.ErrValue;

                return adr.Xls.GetCellValueAndRecalc(adr.Sheet, i, j, true, CalcState, CalcStack);
            }
		}

		/// <summary>
		/// Produces a 1xN lookup vector and a 1xN result vector. A 3x2 array has 3 rows &gt;= 2
		/// columns, so lookup gets column 0 and result column 1, each as 1x3. A null array leaves
		/// both unchanged.
		/// </summary>
		private static void SplitArrays(ref object[,] vArray, ref object[,] vResArray)
		{
			if (vArray == null) return;
			int arrayDim = 1;
			int Cnt = vArray.GetLength(0);

			if (Cnt >= vArray.GetLength(1))
			{
				arrayDim = 0;
				Cnt = vArray.GetLength(1);
			}

			object[,] res = new object[1, vArray.GetLength(arrayDim)];
			vResArray = new object[1, vArray.GetLength(arrayDim)];
			if (arrayDim == 0)
			{
				for (int i = 0; i < vArray.GetLength(arrayDim); ++i)
				{
					res[0, i] = vArray[i, 0];
					vResArray[0, i] = vArray[i, Cnt - 1];
				}
			}
			else
			{
				for (int i = 0; i < vArray.GetLength(arrayDim); ++i)
				{
					res[0, i] = vArray[0, i];
					vResArray[0, i] = vArray[Cnt - 1, i];
				}
			}
			vArray = res;
		}

		/// <summary>
		/// Does the same for a range. adr21/adr22 receive the last column or row, and adr12 is
		/// changed in place so adr11..adr12 cover only the first one. A1:B5 is taller, giving
		/// result B1:B5 and lookup A1:A5.
		/// </summary>
		private static void SplitAddresses(ref TAddress adr11, ref TAddress adr12, ref TAddress adr21, ref TAddress adr22)
		{
			if (adr11 == null) return;
			if (Math.Abs(adr12.Row - adr11.Row) >= Math.Abs(adr12.Col - adr11.Col))
			{
                adr21 = new TAddress(adr11.Xls, adr11.BookName, adr11.Sheet, adr11.Row, adr12.Col);
                adr22 = new TAddress(adr11.Xls, adr11.BookName, adr11.Sheet, adr12.Row, adr12.Col);
                adr12.Col = adr11.Col;
			}
			else
			{
                adr21 = new TAddress(adr11.Xls, adr11.BookName, adr11.Sheet, adr12.Row, adr11.Col);
                adr22 = new TAddress(adr11.Xls, adr11.BookName, adr11.Sheet, adr12.Row, adr12.Col);
				adr12.Row = adr11.Row;
			}
		}
		#endregion
	}
	#endregion
}
