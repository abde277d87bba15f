/*
 * Looks a value up along the first row of a block, either on a worksheet or in an in-memory array,
 * and returns the value at the matching column from the row picked by a 1-based index. The
 * protected overrides fix exact matching, forward order and #N/A for a miss. They pass the public
 * static methods a callback that turns the matched column into the result, so other callers can
 * supply their own direction, match mode, not-found value and callback. Linear search walks the
 * row's stored cells and tracks a nearest candidate through CalcNearest. Binary search assumes
 * sorted data, halves a half-open range, and then widens an exact hit across equal neighbours with
 * FindFirstOrLast.
 */
using System;

namespace FlexCel.Core
{
	/// <summary>
	/// Each of the four overridden hooks forwards to a static overload with fixed defaults, so all
	/// matching logic sits in those overloads.
	/// </summary>
	internal class THLookupToken: TBaseLookupToken
	{
        #region Constructors
		internal THLookupToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
		{
		}
        #endregion

        #region Private Methods
        /// <summary>
        /// Maps a matched column c to the cell in row Row1 + index - 1, so index 1 returns the
        /// searched row itself.
        /// </summary>
        [return: Alias("TFormulaValue")]
        private static object CalcCellValueInSheet(ExcelFile Xls, int Sheet, int Row1, int Row2, int index, TCalcState CalcState, TCalcStack CalcStack, int c)
		{
            // Only the bottom edge is tested: with Row1 5, Row2 7 and index 4 the target row 8
            // lies past Row2, so #REF! is returned and the sheet is not read.
            if (Row1 + index - 1 > Row2) return TFlxFormulaErrorValue.ErrRef; //#Ref!
            return Xls.GetCellValueAndRecalc(Sheet, Row1 + index - 1, c, 0, CalcState, CalcStack);
		}

		/// <summary>
		/// Array counterpart of the sheet helper: index is 1-based over the first dimension and c
		/// is a 0-based column, so index 1 reads row 0, the row that was searched.
		/// </summary>
		public static object CalcCellValueInArray(object[,] valArray, int index, int c)
        {
            // Any index outside 1..row count, including 0 or a negative one, yields #REF! instead
            // of an out-of-range exception.
            if (index - 1 >= valArray.GetLength(0) || index - 1 < 0) return TFlxFormulaErrorValue.ErrRef;
            return valArray[index - 1, c];
        }
        #endregion
     
        #region Overrides
		/// <summary>
		/// The lambda captures index, so the shared search only has to report a column.
		/// </summary>
		protected override object LookupLinear(ExcelFile Xls, int Sheet, int Row1, int Col1, int Row2, int Col2, object SearchPattern, int index, TCalcState CalcState, TCalcStack CalcStack)
		{
			return LookupLinear(Xls, Sheet, Row1, Col1, Row2, Col2, SearchPattern, 
				CalcState, CalcStack, false, TLookupMatchMode.Exact, TFlxFormulaErrorValue.ErrNA,
				c => CalcCellValueInSheet(Xls, Sheet, Row1, Row2, index, CalcState, CalcStack, c));
        }

        /// <summary>
        /// Walks the first row by the sheet's per-row cell indexes rather than by raw column
        /// numbers. An exact hit returns at once through CellValueInSheet. Otherwise CalcNearest
        /// keeps a candidate column in bestC, which is used only by the two IfNotFound modes.
        /// </summary>
        public static object LookupLinear(ExcelFile Xls, int Sheet, int Row1, int Col1, int Row2, int Col2, object SearchPattern, TCalcState CalcState, TCalcStack CalcStack, bool ReverseDirection, TLookupMatchMode MatchMode, object NotFoundValue, Func<int, object> CellValueInSheet)
        {
            object val = ConvertToAllowedObject(SearchPattern, Xls.OptionsDates1904);
            int ro2 = 0; int ro1 = 0;
            // OrderRange puts the corners in order so Row1 <= Row2 and Col1 <= Col2; ro1 and ro2
            // only fill its extra ref arguments.
            OrderRange(ref ro1, ref ro2, ref Row1, ref Col1, ref Row2, ref Col2);

            int i1 = Xls.ColToIndex(Sheet, Row1, Col1);
            int i2 = Xls.ColToIndex(Sheet, Row1, Col2);

            // In reverse the start index drops by one, and the mirrored index i1 + i2 - i covers
            // that extra low position: i1 3 and i2 6 become 2..6, visited as 6, 5, 4, 3, 2.
            if (ReverseDirection) i1 -= 1;

            object result = null;
            int bestC = 0;
            bool lastIsError = false;
            // max holds the last column processed and starts one column outside the range, so the
            // first prev is Col1 going forward or Col2 in reverse.
            int max = ReverseDirection ? Col2 + 1 : Col1 - 1;
            for (int i = i1; i <= i2; i++)
            {
                int index = ReverseDirection ? i1 + i2 - i : i;
                int c = Xls.ColFromIndex(Sheet, Row1, index);
                int prev = ReverseDirection ? max - 1 : max + 1;
                // A column of 0, or one directly next to the previous column, is bounds-checked
                // using prev in place of 0 so the walk can still stop early; a column of 0 is
                // never compared.
                if (c == 0 || c == prev)
                {
                    if (ReverseDirection)
                    {
                        int rc = c < prev ? prev : c; 
                        if (rc < Col1) break;
                        if (rc > Col2) continue;
                    }
                    else
                    {
                        // Forward, rc is c when c is a real column no greater than prev, otherwise
                        // prev: c 0 after column 4 gives rc 5.
                        int rc = !(c != 0 && c <= prev) ? prev : c; 
                        if (rc < Col1) continue;
                        if (rc > Col2) break;
                    }

                    if (lastIsError)
                    {
                        object ValToTest = ConvertToAllowedObject(Xls.GetCellValueAndRecalc(Sheet, Row1, prev, 0, CalcState, CalcStack), Xls.OptionsDates1904);
                        
                        if (SameValues(ValToTest, val, MatchMode == TLookupMatchMode.Exact)) return CellValueInSheet(prev);
                        result = CalcNearest(MatchMode, result, ValToTest, val, ref bestC, prev);
                        lastIsError = ValToTest == null;
                    }
                    
                    if (c == 0) continue;
                }

                // Updated before the range test, so prev stays right even for columns that are
                // then skipped.
                max = c;

                // Columns beyond the starting edge are skipped, and the walk ends once it passes
                // the far edge.
                if (ReverseDirection) 
                {
                    if (c > Col2) continue;
                    if (c < Col1) break;
                }
                else
                {
                    if (c < Col1) continue;
                    if (c > Col2) break;
                }
                object ValToTe = ConvertToAllowedObject(Xls.GetCellValueAndRecalc(Sheet, Row1, c, index, CalcState, CalcStack), Xls.OptionsDates1904);

                // Exact mode asks SameValues for a strict comparison, and the first hit in walk
                // order wins.
                if (SameValues(ValToTe, val, MatchMode == TLookupMatchMode.Exact)) return CellValueInSheet(c);
                result = CalcNearest(MatchMode, result, ValToTe, val, ref bestC, c);
            }

            // Only the two IfNotFound modes fall back to the recorded candidate; every other mode
            // returns NotFoundValue after a miss.
            if (bestC != 0 && (MatchMode == TLookupMatchMode.NextIfNotFound || MatchMode == TLookupMatchMode.PreviousIfNotFound))
            {
                return CellValueInSheet(bestC);
            }

            return NotFoundValue;
        }

        protected override object LookupLinear(object[,] valArray, object SearchPattern, int index, bool Dates1904)
        {
            return LookupLinear(valArray, SearchPattern, Dates1904,
                false, TLookupMatchMode.Exact, TFlxFormulaErrorValue.ErrNA, r => CalcCellValueInArray(valArray, index, r));
        }
        
        /// <summary>
        /// Searches row 0 of valArray. Here c is the column count, and r and rr are column
        /// positions. Reverse mode mirrors rr, so with 4 columns it visits 3, 2, 1, 0.
        /// </summary>
        public static object LookupLinear(object[,] valArray, object SearchPattern, bool Dates1904, bool ReverseDirection, TLookupMatchMode MatchMode, object NotFoundValue, Func<int, object> CellValueInArray)
        {
	        object val = ConvertToAllowedObject(SearchPattern, Dates1904);
	
	        int c = valArray.GetLength(1);
	
	        object result = null;
	        int bestR = -1;
	
	        for (int r = 0; r < c; r++)
	        {
		        int rr = ReverseDirection ? c - r - 1 : r;
		        object ValToTest = ConvertToAllowedObject(valArray[0, rr], Dates1904);
		
		        if (SameValues(ValToTest, val, MatchMode == TLookupMatchMode.Exact)) return CellValueInArray(rr);
		
		        result = CalcNearest(MatchMode, result, ValToTest, val, ref bestR, rr);
	        }

	        // bestR -1 marks "no candidate".
	        if (bestR >= 0 && (MatchMode == TLookupMatchMode.NextIfNotFound || MatchMode == TLookupMatchMode.PreviousIfNotFound))
	        {
		        return CellValueInArray(bestR);
	        }

	        return NotFoundValue;
        }

        /// <summary>
        /// Same fixed defaults as the linear override, with ReverseOrder and IsHLookup both false.
        /// </summary>
        protected override object LookupBinary(ExcelFile Xls, int Sheet, int Row1, int Col1, int Row2, int Col2, object SearchPattern, int index, TCalcState CalcState, TCalcStack CalcStack)
		{

            return LookupBinary(Xls, Sheet, Row1, Col1, Row2, Col2, SearchPattern, CalcState, CalcStack, false, false, TLookupMatchMode.Exact, TFlxFormulaErrorValue.ErrNA,
                c => CalcCellValueInSheet(Xls, Sheet, Row1, Row2, index, CalcState, CalcStack, c));
		}
        
        public static object LookupBinary(ExcelFile Xls, int Sheet, int Row1, int Col1, int Row2, int Col2, object SearchPattern, TCalcState CalcState, TCalcStack CalcStack, bool ReverseOrder, bool IsHLookup, TLookupMatchMode MatchMode, object NotFoundValue, Func<int, object> CellValueInSheet)
        {
            // Wildcard mode is answered with #N/A before any cell is read.
            if (MatchMode == TLookupMatchMode.Wildcard) return TFlxFormulaErrorValue.ErrNA;

            object val = ConvertToAllowedObject(SearchPattern, Xls.OptionsDates1904);

            int ro2 = 0; int ro1 = 0;
            OrderRange(ref ro1, ref ro2, ref Row1, ref Col1, ref Row2, ref Col2);
            bool Found;

            // The column bounds go in twice: the first pair is narrowed by recursion, while Col10
            // and Col20 keep the full range for FindFirstOrLast and the final bound check.
            return LookupBinary(Xls, Sheet, Row1, Col1, Row2, Col2, val, CalcState, CalcStack, ReverseOrder, IsHLookup, MatchMode, NotFoundValue, out Found, CellValueInSheet, Col1, Col2);
        }
        
        /// <summary>
        /// Searches offsets [low, high) relative to Col1, assuming the row is sorted ascending, or
        /// descending under ReverseOrder. When the loop ends, low is the first offset whose value
        /// does not compare below the search value.
        /// </summary>
        private static object LookupBinary(ExcelFile Xls, int Sheet, int Row1, int Col1, int Row2, int Col2, object SearchPattern, TCalcState CalcState, TCalcStack CalcStack, bool ReverseOrder, bool IsHLookup, TLookupMatchMode MatchMode, object NotFoundValue, out bool Found, Func<int, object> CellValueInSheet, int Col10, int Col20)
		{
			int high = Col2 - Col1 + 1; int low = 0;

			while (low < high)
			{
				int c = (low + high) / 2;
                object valTest = Xls.GetCellValueAndRecalc(Sheet, Row1, Col1 + c, 0, CalcState, CalcStack);
                TFlxFormulaErrorValue err = TFlxFormulaErrorValue.ErrNA; //This is a don't care value.
				// An empty cell counts as smaller than the search value, so the search moves right
				// past it.
				int t = valTest == null ? -1 : CompareValues(ConvertToAllowedObject(valTest, Xls.OptionsDates1904), SearchPattern, out err);

                // A #REF! comparison gives no direction, so both sides are searched recursively:
                // the right part first, then the left part only if the right found nothing.
                if (err == TFlxFormulaErrorValue.ErrRef)
                {
                    object ret = LookupBinary(Xls, Sheet, Row1, Col1 + c + 1, Row2, Col2, SearchPattern, CalcState, CalcStack, ReverseOrder, IsHLookup, MatchMode, NotFoundValue, out Found, CellValueInSheet, Col10, Col20);
                    if (Found) return ret;
                    return LookupBinary(Xls, Sheet, Row1, Col1, Row2, Col1 + c - 1, SearchPattern, CalcState, CalcStack, ReverseOrder, IsHLookup, MatchMode, NotFoundValue, out Found, CellValueInSheet, Col10, Col20);
                }

				int ct = t;
				// Negating the comparison lets the same low and high updates serve data sorted in
				// descending order.
				if (ReverseOrder) ct = -ct;

				if (ct < 0) low = c + 1;
				else
				{
					if (ct == 0) 
					{
						Found = true;
						// An equal value may sit in a run of duplicates. The run is widened over
						// Col10..Col20: to its last cell when IsHLookup or ReverseOrder is set,
						// otherwise to its first.
						return CellValueInSheet(FindFirstOrLast(SearchPattern, Xls, Sheet, Row1, Col10, Col20, Col1 + c, IsHLookup | ReverseOrder, CalcState, CalcStack));
					}
					high = c;
				}
			}

			if (MatchMode == TLookupMatchMode.Exact)
			{
				Found = false;
				return NotFoundValue;
			}

			// For Next on ascending data or Previous on descending data the candidate steps back
			// one place. Values 10, 20, 30 with search 25 end the loop at low 2 (30), and the step
			// makes it 1 (20).
			if ((MatchMode == TLookupMatchMode.Next && !ReverseOrder) || (MatchMode == TLookupMatchMode.Previous && ReverseOrder))
			{
				low--;
			}
			
			// After the step, low -1 means the search value precedes every cell; that case, like
			// an offset past Col20, leaves Found false.
			Found = low >= 0 && Col1 + low <= Col20;
			if (Found) 
			{
                object sTest = Xls.GetCellValueAndRecalc(Sheet, Row1, Col1 + low, 0, CalcState, CalcStack);
				// A candidate is returned only if SameType accepts it, or if it is empty in
				// PreviousIfNotFound mode while IsHLookup is false.
				if (SameType(sTest, SearchPattern) || ((sTest == null && !IsHLookup) && MatchMode == TLookupMatchMode.PreviousIfNotFound)) return CellValueInSheet(Col1 + low);
			}
			
			return NotFoundValue;
        }

        /// <summary>
        /// Starts at column c, which equals SearchPattern, and walks right toward Col2 when
        /// GetFarthest is set, or left toward Col1 otherwise. It returns the last column in the run
        /// that still equals the pattern, stepping over empty and error cells. With 5, 7, empty, 7,
        /// 9 and c on the first 7, walking right returns the second 7.
        /// </summary>
        private static int FindFirstOrLast(object SearchPattern, ExcelFile Xls, int Sheet, int Row1, int Col1, int Col2, int c, bool GetFarthest, TCalcState CalcState, TCalcStack CalcStack)
		{
			if (GetFarthest)
			{
				int tempCol = c;
				while (c < Col2)
				{
					c++;
					object test = Xls.GetCellValueAndRecalc(Sheet, Row1, c, 0, CalcState, CalcStack);
                    if (test == null || test is TFlxFormulaErrorValue) continue;
					if (!SameValues(test, SearchPattern, true)) return tempCol;
					tempCol = c;
				}
				return tempCol;
			}
			else
			{
				int tempCol = c;
				while (c > Col1)
				{
					c--;
                    object test = Xls.GetCellValueAndRecalc(Sheet, Row1, c, 0, CalcState, CalcStack);
                    if (test == null || test is TFlxFormulaErrorValue) continue;
                    if (!SameValues(test, SearchPattern, true)) return tempCol;
					tempCol = c;
				}
				return tempCol;
			}
		}

		/// <summary>
		/// Array version of the fixed exact, forward, #N/A binary lookup.
		/// </summary>
		protected override object LookupBinary(object[,] valArray, object SearchPattern, int index, bool Dates1904)
		{
			return LookupBinary(valArray, SearchPattern, Dates1904,
				false, false, TLookupMatchMode.Exact, TFlxFormulaErrorValue.ErrNA, r => CalcCellValueInArray(valArray, index, r));
		}

        public static object LookupBinary(object[,] valArray, object SearchPattern, bool Dates1904, bool ReverseOrder, bool IsHLookup, TLookupMatchMode MatchMode, object NotFoundValue, Func<int, object> CellValueInArray)
        {
            if (MatchMode == TLookupMatchMode.Wildcard) return TFlxFormulaErrorValue.ErrNA;

            object val = ConvertToAllowedObject(SearchPattern, Dates1904);
            // Starts over all columns [0, column count); the Found output matters only inside the
            // recursion.
            return LookupBinary(valArray, 0, valArray.GetLength(1), val, ReverseOrder, IsHLookup, MatchMode, NotFoundValue, out bool Found, Dates1904, CellValueInArray);
        }
        
        /// <summary>
        /// Same algorithm as the sheet overload, but low and high are absolute column positions in
        /// row 0, so the #REF! split passes [c + 1, high) and [low, c) directly.
        /// </summary>
        public static object LookupBinary(object[,] valArray, int low, int high, object SearchPattern, bool ReverseOrder, bool IsHLookup, TLookupMatchMode MatchMode, object NotFoundValue, out bool Found, bool Dates1904, Func<int, object> CellValueInArray)
        {
            while (low < high)
            {
                int c = (low + high) / 2;
                // An empty element goes to CompareValues here instead of being forced to compare
                // as smaller.
                int t = CompareValues(ConvertToAllowedObject(valArray[0, c], Dates1904), SearchPattern, out TFlxFormulaErrorValue err);

                if (err == TFlxFormulaErrorValue.ErrRef)
                {
                    object ret = LookupBinary(valArray, (c + 1), high, SearchPattern, ReverseOrder, IsHLookup, MatchMode, NotFoundValue, out Found, Dates1904, CellValueInArray);
                    if (Found) return ret;
                    return LookupBinary(valArray, low, c, SearchPattern, ReverseOrder, IsHLookup, MatchMode, NotFoundValue, out Found, Dates1904, CellValueInArray);
                }

                int ct = t;
                if (ReverseOrder) ct = -ct;

                if (ct < 0) low = c + 1;
                else
                {
                    if (ct == 0)
                    {
                        Found = true;
                        return CellValueInArray(FindFirstOrLast(valArray, SearchPattern, c, IsHLookup | ReverseOrder));
                    }

                    high = c;
                }
            }

            if (MatchMode == TLookupMatchMode.Exact)
            {
                Found = false;
                return NotFoundValue;
            }

            if ((MatchMode == TLookupMatchMode.Next && !ReverseOrder) || (MatchMode == TLookupMatchMode.Previous && ReverseOrder))
            {
                low--;
            }

            // The bound is the array width, so -1 after the step, or the column count when the
            // search value exceeds every element, both end as not found.
            Found = low >= 0 && low < valArray.GetLength(1);
            if (Found)
            {
                object sTest = valArray[0, low];
                if (SameType(sTest, SearchPattern) || ((sTest == null && !IsHLookup) && MatchMode == TLookupMatchMode.PreviousIfNotFound)) return CellValueInArray(low);
            }

            return NotFoundValue;
        }
        
		/// <summary>
		/// Array form of the sheet FindFirstOrLast, bounded by 0 and the last column instead of
		/// Col1 and Col2.
		/// </summary>
		private static int FindFirstOrLast(object[,] valArray, object SearchPattern, int c, bool GetFarthest)
		{
			if (GetFarthest)
			{
				int tempCol = c;
				while (c < valArray.GetLength(1) - 1)
				{
					c++;
					object test = valArray[0, c];
					if (test == null || test is TFlxFormulaErrorValue) continue;
					if (!SameValues(test, SearchPattern, true)) return tempCol; 
					tempCol = c;
				}
				return tempCol;
			}
			else
			{
				int tempCol = c;
				while (c > 0)
				{
					c--;
                    object test = valArray[0, c];
					if (test == null || test is TFlxFormulaErrorValue) continue;
					if (!SameValues(test, SearchPattern, true)) return tempCol;
					tempCol = c;
				}
				return tempCol;
			}
        }
        #endregion
    }
}
