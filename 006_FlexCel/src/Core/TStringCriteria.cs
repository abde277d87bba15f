/*
 * Matches database criteria against a plain string, ignoring case.
 */
using System;
using FlexCel.Core;

namespace FlexCel.Core
{
	internal class TStringCriteria: TValueCriteria
	{
		readonly string Value;
		internal TStringCriteria(TCriteriaType acf, int aColumn, string aValue) : base(acf, aColumn)
		{
			Value = aValue;
		}

		/// <summary>
		/// Only string cells are ordered, with the sign of criterion versus cell: criterion "b"
		/// against cell "A" gives a positive result. Other values report no ordering.
		/// </summary>
		internal override bool Compare(object v1, ref int ResultValue)
		{
			string s = v1 as string;
			if (s!=null )
			{
				ResultValue = String.Compare(Value, s, StringComparison.OrdinalIgnoreCase);
				return true;
			}

			return false; //the only equal is Match
		}

        internal override bool CompareEqual(object v1)
        {
            // Any cell value is converted to text before the case-insensitive comparison.
            if (String.Equals(FlxConvert.ToString(v1), Value, StringComparison.OrdinalIgnoreCase))
                return true;

            return false;
		}
	}
}
