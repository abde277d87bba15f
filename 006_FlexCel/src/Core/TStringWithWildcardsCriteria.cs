/*
 * Matches database criteria text that may contain wildcards; empty text without wildcards also
 * matches empty cells.
 */
using System;
using FlexCel.Core;

namespace FlexCel.Core
{
	//Strings or booleans. Empty cells match "", and they would match 0 as well, so strings work fine for both.
	internal class TStringWithWildcardsCriteria: TValueCriteria
	{
		readonly string Value;
		readonly bool ValueHasWildcards;
		readonly bool IsError;

		internal TStringWithWildcardsCriteria(TCriteriaType acf, int aColumn, string aValue, bool aIsError) : base(acf, aColumn)
		{
			Value = aValue;
			ValueHasWildcards = TBaseParsedToken.HasWildcards(aValue);
			IsError=aIsError;
		}

		internal override bool Compare(object v1, ref int ResultValue)
		{
			// An empty criterion without wildcards reports -1, meaning the criterion is less than
			// any cell value.
			if (string.IsNullOrEmpty(Value) && !ValueHasWildcards)
			{
				ResultValue=-1;
				return true;
			}

			string s = v1 as string;
			if (s!=null)
			{
				ResultValue = String.Compare(Value, s, StringComparison.OrdinalIgnoreCase);
				return true;
			}

			return false; //the only equal is Match
		}

        internal override bool CompareEqual(object v1)
        {
            // Empty cells match only when IsError is set or the criterion is empty and has no
            // wildcards.
            if (v1 == null)
            {
                if (IsError) return true;

                if (string.IsNullOrEmpty(Value) && !ValueHasWildcards) return true;
                return false;
            }

            string s = v1 as string;
            if (s==null)
            {
                // Non-string values, such as numbers, never match.
                return false;
            }

            TFlxFormulaErrorValue er;
            // A match needs CompareWithWildcards to return 0 with er reported as ErrNA.
            int res = TBaseParsedToken.CompareWithWildcards(s, Value, Value, ValueHasWildcards, false, false, out er);
            return er == TFlxFormulaErrorValue.ErrNA && res == 0;
        }

        internal override bool CompareNotEqual(object v1)
        {
            // As a result, every cell CompareEqual rejects, including numbers and most empty
            // cells, counts as not-equal.
            return !CompareEqual(v1);
        }
    }
}
