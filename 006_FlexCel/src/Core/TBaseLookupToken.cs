/*
 * Evaluates a lookup function call by reading its arguments from the token list, starting with the
 * last one: the optional range-lookup flag, the index, the range or array to search, and finally
 * the value to find. It then sends the search to one of four abstract lookups, which subclasses
 * supply. The choice is binary or linear search, over either an in-memory array or a sheet
 * rectangle. SameValues and CalcNearest are shared helpers for those lookups.
 */
using System;

namespace FlexCel.Core
{
	/// <summary>
	/// Base abstract class for all FlexCel lookup tokens: VLOOKUP, HLOOKUP, LOOKUP and MATCH.
	/// </summary>
	[Alias("Object", "TFormulaValue")]
	internal abstract class TBaseLookupToken :TBaseFunctionToken
	{	
		protected abstract object LookupLinear(ExcelFile Xls,int Sheet, int Row1, int Col1, int Row2, int Col2, object SearchPattern, int index, TCalcState CalcState, TCalcStack CalcStack);
		protected abstract object LookupLinear(object[,] valArray, object SearchPattern, int index, bool Dates1904);
		protected abstract object LookupBinary(ExcelFile Xls, int Sheet, int Row1, int Col1, int Row2, int Col2, object SearchPattern, int index, TCalcState CalcState, TCalcStack CalcStack);
		protected abstract object LookupBinary(object[,] valArray, object SearchPattern, int index, bool Dates1904);

		internal TBaseLookupToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
		{
		}

		/// <summary>
		/// A null cell matches only a null pattern, and two strings compare ignoring case, so "abc"
		/// matches "ABC". With useWildcards the pattern string is wildcard-matched against the cell
		/// text. Any other pair falls back to object.Equals.
		/// </summary>
		internal static bool SameValues(object o1, object SearchPattern, bool useWildcards)
		{
			if(o1 == null) return (SearchPattern == null);

			string s1 = o1 as string;
			if (s1 != null)
			{
				string s = SearchPattern as string;
				if (s != null)
				{
					if (useWildcards)
					{
						return TWildcardMatch.Matches(s, s1, StringComparison.OrdinalIgnoreCase, false);
					}
					return string.Equals(s, s1, StringComparison.OrdinalIgnoreCase);
				}
			}

			return o1.Equals(SearchPattern);
		}

		/// <summary>
		/// ExactOrNext searches with direction -1 and ExactOrPrevious with +1. Every other mode
		/// returns NearestValue unchanged.
		/// </summary>
		protected static object CalcNearest(TLookupMatchMode MatchMode, object NearestValue, object cv, object SP, ref int NearestPos, int rc)
		{
			switch (MatchMode)
			{
				case TLookupMatchMode.ExactOrNext:
					NearestValue = CheckNearest(cv, SP, NearestValue, -1, ref NearestPos, rc);
					break;
				case TLookupMatchMode.ExactOrPrevious:
					NearestValue = CheckNearest(cv, SP, NearestValue, +1, ref NearestPos, rc);
					break;
			}

			return NearestValue;
		}

		private static object CheckNearest(object cv, object SP, object NearestValue, int direction, ref int NearestPos, int rc)
		{
			TFlxFormulaErrorValue ret = TFlxFormulaErrorValue.ErrValue;
			// ret stays ErrValue unless CompareValues sets it to ErrNA, which is the value this
			// method treats as a valid comparison. A null cell therefore never becomes the nearest
			// value.
			int res = cv == null? 0: TBaseParsedToken.CompareValues(cv, SP, out ret);
			// For ExactOrNext, this records the row or column of the first empty cell while no
			// candidate has been stored yet.
			if (cv == null && direction == -1 && NearestPos == -1) NearestPos = rc;

			if (ret == TFlxFormulaErrorValue.ErrNA) 
			{
				int sr = res * direction;
				// A cell qualifies when it lies on the searched side of the pattern. It replaces
				// the stored value only if it is closer. For example, with the pattern 5 and
				// direction -1, the cell 9 is stored first, then 7 replaces it because res2 = -1
				// and -1 * -1 > 0.
				if( sr < 0) 
				{
					if (NearestValue == null)
					{
						NearestValue = cv;
						NearestPos = rc;
					}
					else
					{
						TFlxFormulaErrorValue ret2 = TFlxFormulaErrorValue.ErrValue;
						int res2 = cv == null? 0: TBaseParsedToken.CompareValues(cv, NearestValue, out ret2);
						if (ret2 == TFlxFormulaErrorValue.ErrNA) 
						{
							sr = res2 * direction;
							if (sr > 0) 
							{
								NearestValue = cv;
								NearestPos = rc;
							}
						}
					}
				}
			}
			return NearestValue;
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// When no fourth argument is given, the binary (approximate) search is used.
			bool RangeLookup = true;
			if (FArgCount > 3)
			{
				object oRangeLookup = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (oRangeLookup is TFlxFormulaErrorValue) return oRangeLookup;
				if (!TBaseParsedToken.ExtToBool(oRangeLookup, out RangeLookup)) return TFlxFormulaErrorValue.ErrValue;
			}

			object idx = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (idx is TFlxFormulaErrorValue) return idx;
			TFlxFormulaErrorValue err;
			int index;
			if (!TBaseParsedToken.GetInt(idx, out index, out err) || index < 1) return err;

			TAddress SearchRange1 = null;
			TAddress SearchRange2 = null;
			object[,] vRangeArray = null;

			TFlxFormulaErrorValue resultIfError = TBaseParsedToken.GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out SearchRange1, out SearchRange2, out vRangeArray,TFlxFormulaErrorValue.ErrNA, true, true, true);
			// ErrNA is passed in as the value meaning success, so any other result is an error to
			// return.
			if (resultIfError != TFlxFormulaErrorValue.ErrNA) return resultIfError;
			// Both corners of the range must be in the same workbook and on the same sheet.
			if (SearchRange1 != null && (SearchRange1.Xls != SearchRange2.Xls || SearchRange1.Sheet != SearchRange2.Sheet)) return TFlxFormulaErrorValue.ErrRef;
			TBaseParsedToken.TrimRows(ref SearchRange1, ref SearchRange2);

			object SearchPattern = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (SearchPattern is TFlxFormulaErrorValue) return SearchPattern;

			if (vRangeArray != null)
			{
				if (RangeLookup) return LookupBinary(vRangeArray, SearchPattern, index, wi.Dates1904);
				else
				{
					// An exact-match search rejects an empty or missing search value with #VALUE.
					// The binary path accepts it.
					if (SearchPattern == null || SearchPattern is TMissingArg) return TFlxFormulaErrorValue.ErrValue;
					return LookupLinear(vRangeArray, SearchPattern, index, wi.Dates1904);
				}
			}
			else
			{
				if (RangeLookup) return LookupBinary(SearchRange1.Xls, SearchRange1.Sheet, SearchRange1.Row, SearchRange1.Col, SearchRange2.Row, SearchRange2.Col, SearchPattern, index, CalcState, CalcStack);
				else
				{
					if (SearchPattern == null || SearchPattern is TMissingArg) return TFlxFormulaErrorValue.ErrValue;
					return LookupLinear(SearchRange1.Xls, SearchRange1.Sheet, SearchRange1.Row, SearchRange1.Col, SearchRange2.Row, SearchRange2.Col, SearchPattern, index, CalcState, CalcStack);
				}
			}

		}
	}
}
