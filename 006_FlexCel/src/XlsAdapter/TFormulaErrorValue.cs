/*
 * Wraps an uncalculated formula error as the integer token it was given.
 */
using FlexCel.Core;
using ExcelIntf;
using FlexCel.Report;


namespace FlexCel.XlsAdapter
{
	// A non-calculated Formula Error.
	internal class TFormulaErrorValue
	{
		internal int Token;
		/// <summary>
		/// Stores the token unchanged, with no range check.
		/// </summary>
		internal TFormulaErrorValue(int aToken)
		{
			Token = aToken;
		}
	}
}
