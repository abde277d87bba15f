/*
 * Searches the first column of a range, either sheet cells or an in-memory array, for a value and
 * returns the value found in the same row at a 1-based column offset. Each variant comes as a
 * linear scan and as a binary search. The protected overrides fix the match mode to Nearest and
 * the not-found value to #N/A, and wrap the column offset in a callback so the shared public
 * searches only choose a row. The binary searches split around cells that fail to compare, and
 * after an exact hit they walk to the first or last equal row.
 */
using System;
using System.Windows.Forms;
using values = FlexCel.Core.TFormulaValue;

namespace FlexCel.Core
{
	///<summary>
	///Token for "VLOOKUP" and "HLOOKUP" functions
	///</summary>
	internal partial class TVLookupToken: TBaseLookupToken
	{
		//args: lookup, Matrix, index, (FALSE - true)
		//result TFlxFormulaErrorValue or value based on value (ref is not supported)
		//NA() if not found

		#region Constructors
		internal TVLookupToken(Int32 ArgCount, Ptg aId, TFunctionParams aFuncData): base (ArgCount, aId, aFuncData)
		{
		}
		#endregion

		/// <summary>
		/// index is 1-based, so Col1=3 and index=2 reads column 4; only the right edge Col2 is
		/// checked, and going past it gives #N/A.
		/// </summary>
		private static object CalcCellValueInSheet(ExcelFile Xls, int Sheet, int Col1, int Col2, int index, TCalcState CalcState, TCalcStack CalcStack, int r)
		{
			if (Col1 + index - 1 > Col2) return TFlxFormulaErrorValue.ErrNA;
			return Xls.GetCellValueAndRecalc(Sheet, r, Col1 + index - 1, false, CalcState, CalcStack);
		}

		/// <summary>
		/// This checks both bounds of the 1-based index: index=1 reads column 0, and index=0 or
		/// anything past the last column gives #N/A.
		/// </summary>
		public static object CalcCellValueInArray(object[,] valArray, int index, int r)
		{
			if (index-1 >= valArray.GetLength(1) || index-1 < 0) return TFlxFormulaErrorValue.ErrNA;
			return valArray[r, index - 1];
		}


		/// <summary>
		/// The lambda captures index, so the shared scan decides only the row and the lambda turns
		/// it into the result cell of the sheet range.
		/// </summary>
		protected override object LookupLinear(ExcelFile Xls, int Sheet, int Row1, int Col1, int Row2, int Col2, object SearchPattern, int index, TCalcState CalcState, TCalcStack CalcStack)
		{
			return LookupLinear(Xls, Sheet, Row1, Col1, Row2, Col2, SearchPattern, CalcState, CalcStack, false, TLookupMatchMode.Nearest, TFlxFormulaErrorValue.ErrNA, (r) => (CalcCellValueInSheet(Xls, Sheet, Col1, Col2, index, CalcState, CalcStack, r)));
		}

		/// <summary>
		/// Only Wildcard mode with a pattern that has wildcards returns false; every other mode,
		/// including any not listed, returns true.
		/// </summary>
		private static bool CanContinueScanning(TLookupMatchMode matchMode, object SP)
		{
			switch (matchMode)
			{
				case TLookupMatchMode.MatchExact:
				case TLookupMatchMode.MatchExactOrNextSmallestInList:				
                case TLookupMatchMode.Nearest:
					return true;
				case TLookupMatchMode.Wildcard:
					return HasWildcard(SP) == false;

			}
			return true;
		}

	  
		/// <summary>
		/// A pattern that is not a string reaches HasWildcards as null through the as-cast.
		/// </summary>
		private static bool HasWildcard(object SP)
		{
			return HasWildcards(SP as string);
		}

		protected override object LookupLinear(object[,] valArray, object SearchPattern, int index, bool Dates1904)
		{
			return LookupLinear(valArray, SearchPattern, Dates1904, false, TLookupMatchMode.Nearest, TFlxFormulaErrorValue.ErrNA, (r) => CalcCellValueInArray(valArray, index, r));
		}

		/// <summary>
		/// The pattern and every first-column value go through the same Dates1904 conversion, so
		/// they are compared on equal terms. The first equal row wins at once; ReverseDirection
		/// scans from the last row up. CalcNearest keeps the best candidate row in nearestIndex. An
		/// empty array skips the loop and returns NotFoundValue.
		/// </summary>
		public static object LookupLinear(object[,] valArray, object SearchPattern, bool Dates1904, bool ReverseDirection, TLookupMatchMode MatchMode , object NotFoundValue, Func<int, object> CellValueInArray)
		{
			var SP = ConvertToAllowedObject(SearchPattern, Dates1904);

			int rows = valArray.GetLength(0);
			object maxVal = null;
			int nearestIndex = -1;
			for (int i = 0; i < rows; i++)
			{
				int r = ReverseDirection? rows - 1 - i : i; 
				object val = ConvertToAllowedObject(valArray[r, 0], Dates1904);
				if (SameValues(val, SP, MatchMode == TLookupMatchMode.Wildcard))
				{
					return CellValueInArray(r);
				}
				maxVal = CalcNearest(MatchMode, maxVal, val, SP, ref nearestIndex, r);
			}

			// The remembered nearest row is used only for Nearest and
			// MatchExactOrNextSmallestInList; other modes without an equal row fall through to
			// NotFoundValue.
			if (nearestIndex != -1 && (MatchMode == TLookupMatchMode.Nearest || MatchMode == TLookupMatchMode.MatchExactOrNextSmallestInList))
			{
				return CellValueInArray(nearestIndex);
			}
			return NotFoundValue;
		}

		protected override object LookupBinary(ExcelFile Xls, int Sheet, int Row1, int Col1, int Row2, int Col2, object SearchPattern, int index, TCalcState CalcState, TCalcStack CalcStack)
		{
			return LookupBinary(Xls, Sheet, Row1, Col1, Row2, Col2, SearchPattern, CalcState, CalcStack, false, true, TLookupMatchMode.Nearest, TFlxFormulaErrorValue.ErrNA, (r) => CalcCellValueInSheet(Xls, Sheet, Col1, Col2, index, CalcState, CalcStack, r));
		}

		public static object LookupBinary(ExcelFile Xls, int Sheet, int Row1, int Col1, int Row2, int Col2, object SearchPattern, TCalcState CalcState, TCalcStack CalcStack, bool ReverseOrder, bool IsVLookup, TLookupMatchMode MatchMode, object NotFoundValue, Func<int, object> CellValueInSheet)
		{
			// Wildcard mode returns #N/A here even when the caller passed a different
			// NotFoundValue.
			if (MatchMode == TLookupMatchMode.Wildcard) return TFlxFormulaErrorValue.ErrNA; //Wildcard not supported!
			var SP = ConvertToAllowedObject(SearchPattern, Xls.OptionsDates1904);

			int ir1 = 1;
			int ir2 = 1;
			// OrderRange puts the corners in order so Row1 <= Row2; ir1 and ir2 are not used
			// afterwards.
			OrderRange(ref ir1, ref ir2, ref Row1, ref Col1, ref Row2, ref Col2);

			bool dummy;
			// Row1 and Row2 go in twice: once as the shrinking search window and once as the fixed
			// outer limits Row10 and Row20.
			return LookupBinary(Xls, Sheet, Row1, Col1, Row2, Col2, SP, CalcState, CalcStack, ReverseOrder, IsVLookup, MatchMode, NotFoundValue, out dummy, CellValueInSheet, Row1, Row2);			
		}

		/// <summary>
		/// low and high are offsets from Row1 over the half-open window [low, high); for Row1=5 and
		/// Row2=9, high=5 and the first mid=2 reads row 7.
		/// </summary>
		private static object LookupBinary(ExcelFile Xls, int Sheet, int Row1, int Col1, int Row2, int Col2, object SearchPattern, TCalcState CalcState, TCalcStack CalcStack, bool ReverseOrder, bool IsVLookup, TLookupMatchMode MatchMode, object NotFoundValue, out bool Found, Func<int, object>CellValueInSheet, int Row10, int Row20)
		{
			int low = 0;
			int high = Row2 - Row1 + 1;

			while (low < high) 
			{
				int mid = (low + high) / 2;
				object val = Xls.GetCellValueAndRecalc(Sheet, Row1 + mid, Col1, false, CalcState, CalcStack);
				TFlxFormulaErrorValue err = TFlxFormulaErrorValue.ErrNA;
				// For an empty cell CompareValues is never called, so err stays ErrNA and the
				// empty cell takes the split branch below.
				int cr = val == null ? 1: CompareValues(ConvertToAllowedObject(val, Xls.OptionsDates1904), SearchPattern, out err);;

				// The rows above mid are searched first; only if nothing is found there are rows
				// Row1 to Row1+mid-1 searched, and that call's Found is passed back.
				if (err == TFlxFormulaErrorValue.ErrNA)
				{
					//There is a problem with this cell, search to one side or another
					object ret = LookupBinary(Xls, Sheet, Row1 + mid + 1, Col1, Row2, Col2, SearchPattern, CalcState, CalcStack, ReverseOrder, IsVLookup, MatchMode, NotFoundValue, out Found, CellValueInSheet, Row10, Row20);
					if (Found) return ret;
					return LookupBinary(Xls, Sheet, Row1, Col1, Row1 + mid - 1, Col2, SearchPattern, CalcState, CalcStack, ReverseOrder, IsVLookup, MatchMode, NotFoundValue, out Found, CellValueInSheet, Row10, Row20);
				}


				int ccr = cr;
				// Negating the comparison lets the same loop search data sorted in descending
				// order.
				if (ReverseOrder) ccr = -ccr;

				if (ccr < 0)
					low = mid + 1;
				else if (ccr == 0) // Found
				{
					Found = true;
					// FindFirstOrLast moves to the last equal row when IsVLookup or ReverseOrder
					// is set, otherwise to the first, staying inside the outer limits.
					return CellValueInSheet(FindFirstOrLast(SearchPattern, Xls, Sheet, Row10, Row20, Col1, Row1 + mid, IsVLookup || ReverseOrder, CalcState, CalcStack));
				}
				else
					high = mid;
			}

			if (MatchMode == TLookupMatchMode.MatchExact)
			{
				//Linear search is the same if we need an exact match.
				Found = false;
				return NotFoundValue;
			}
		
			// After the loop low is where the pattern would be inserted. For 10,20,30 and pattern
			// 25, low ends at 2, and the decrement picks 20 at offset 1. Modes without a decrement
			// keep the next bigger value.
			if ((MatchMode == TLookupMatchMode.Nearest || MatchMode == TLookupMatchMode.MatchExactOrNextSmallestInList) && !ReverseOrder || 
				MatchMode == TLookupMatchMode.MatchExactOrNextBiggestInList && ReverseOrder)
			{
				low--;
			}

			// Found here only means the index lies in the range. A type mismatch below still
			// returns NotFoundValue with Found true, and that stops the caller from trying the
			// other side.
			Found = low >= 0 && Row1 + low <= Row20;
			if (Found)
			{
				object val = Xls.GetCellValueAndRecalc(Sheet, Row1 + low, Col1, false, CalcState, CalcStack);
				// The candidate must be the same kind as the pattern. An empty cell is accepted
				// only when IsVLookup is false and the mode is Nearest.
				if (SameType(val, SearchPattern) || (val == null && !IsVLookup && MatchMode == TLookupMatchMode.Nearest))
				{
					return CellValueInSheet(Row1 + low);
				}
			}
		
			return NotFoundValue;
		}

		/// <summary>
		/// Starting at matched row r, this steps toward Row2 (GetFarthest) or Row1. It skips empty
		/// and error cells, stops at the first unequal value, and returns the last equal row. For
		/// rows 4 to 6 holding 7,7,8 and a match at 4, it returns 5.
		/// </summary>
		private static int FindFirstOrLast(object SearchPattern, ExcelFile Xls, int Sheet, int Row1, int Row2, int Col1, int r, bool GetFarthest, TCalcState CalcState, TCalcStack CalcStack)
		{
			if (GetFarthest)
			{
				int last = r;
				while (r < Row2)
				{
					r++;
					object val = Xls.GetCellValueAndRecalc(Sheet, r, Col1, false, CalcState, CalcStack);
					if (val == null || val is TFlxFormulaErrorValue) continue;

					if (SameValues(val, SearchPattern, false) == false) return last;
					last = r;
				}
				return last;
			}
			else
			{
				int last = r;
				while (r > Row1)
				{
					r--;
					object val = Xls.GetCellValueAndRecalc(Sheet, r, Col1, false, CalcState, CalcStack);
					if (val == null || val is TFlxFormulaErrorValue) continue;

					if (SameValues(val, SearchPattern, false) == false) return last;
					last = r;
				}
				return last;
			}
		}

		protected override object LookupBinary(object[,] valArray, object SearchPattern, int index, bool Dates1904)
		{
			return LookupBinary(valArray, SearchPattern, Dates1904, false, true, TLookupMatchMode.Nearest, TFlxFormulaErrorValue.ErrNA, (r) => CalcCellValueInArray(valArray, index, r));
		}

		public static object LookupBinary(object[,] valArray, object SearchPattern, bool Dates1904, bool ReverseOrder, bool IsVLookup, TLookupMatchMode MatchMode, object NotFoundValue, Func<int, object> CellValueInArray)
		{
			if (MatchMode == TLookupMatchMode.Wildcard) return TFlxFormulaErrorValue.ErrNA; //Wildcard not supported!
			var SP = ConvertToAllowedObject(SearchPattern, Dates1904);
			bool dummy;

			// The window is the whole array, [0, row count).
			return LookupBinary(valArray, 0, valArray.GetLength(0), SP, ReverseOrder, IsVLookup, MatchMode, NotFoundValue, out dummy, CellValueInArray);	
		}

		/// <summary>
		/// low and high are absolute array rows here, not offsets. First-column cells are compared
		/// as stored, without the date conversion that the linear scan applies.
		/// </summary>
		private static object LookupBinary(object[,] valArray, int low, int high, object SearchPattern, bool ReverseOrder, bool IsVLookup, TLookupMatchMode MatchMode, object NotFoundValue, out bool Found, Func<int, object>CellValueInArray)
		{
			while (low < high) 
			{
				int mid = (low + high) / 2;
				TFlxFormulaErrorValue err = TFlxFormulaErrorValue.ErrNA;
				int cr = CompareValues(valArray[mid, 0], SearchPattern, out err);

				if (err == TFlxFormulaErrorValue.ErrNA)
				{
					//There is a problem with this cell, search to one side or another
					object ret = LookupBinary(valArray, mid + 1, high, SearchPattern, ReverseOrder, IsVLookup, MatchMode, NotFoundValue, out Found, CellValueInArray);
					if (Found) return ret;
					// mid is used as an exclusive bound here, so every row below mid is looked
					// at on this side.
					return LookupBinary(valArray, low, mid, SearchPattern, ReverseOrder, IsVLookup, MatchMode, NotFoundValue, out Found, CellValueInArray);
				}

				int ccr = cr;
				if (ReverseOrder) ccr = -ccr;

				if (ccr < 0)
					low = mid + 1;
				else if (ccr == 0) // Found
				{
					Found = true;
					return CellValueInArray(FindFirstOrLast(valArray, SearchPattern, mid, IsVLookup || ReverseOrder));
				}
				else
					high = mid;
			}

			if (MatchMode == TLookupMatchMode.MatchExact)
			{
				//Linear search is the same if we need an exact match.
				Found = false;
				return NotFoundValue;
			}
		
			if ((MatchMode == TLookupMatchMode.Nearest || MatchMode == TLookupMatchMode.MatchExactOrNextSmallestInList) && !ReverseOrder ||
				MatchMode == TLookupMatchMode.MatchExactOrNextBiggestInList && ReverseOrder)
			{
				low--;
			}

			// low becomes -1 when the pattern sorts before every row, and that case yields
			// NotFoundValue.
			Found = low >= 0 && low < valArray.GetLength(0);
			if (Found)
			{
				object val = valArray[low, 0];
				if (SameType(val, SearchPattern) || (val == null && !IsVLookup && MatchMode == TLookupMatchMode.Nearest))
				{
					return CellValueInArray(low);
				}
			}
		
			return NotFoundValue;
		}

		
		/// <summary>
		/// This is the same walk as the sheet version, bounded by row 0 and the last array row
		/// instead of the range limits.
		/// </summary>
		private static int FindFirstOrLast(object[,] valArray, object SearchPattern, int r, bool GetFarthest)
		{
			if (GetFarthest)
			{
				int last = r;
				while (r < valArray.GetLength(0) - 1)
				{
					r++;
					object val = valArray[r, 0];
					if (val == null || val is TFlxFormulaErrorValue) continue;
					if (SameValues(val, SearchPattern, false) == false) return last;
					last = r;
				}
				return last;
			}
			else
			{
				int last = r;
				while (r > 0)
				{
					r--;
					object val = valArray[r, 0];
					if (val == null || val is TFlxFormulaErrorValue) continue;
					if (SameValues(val, SearchPattern, false) == false) return last;
					last = r;
				}
				return last;
			}
		}
	}
}
