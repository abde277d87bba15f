/*
 * Reads the optional day-count basis argument at position pPos and returns either an error value
 * or null on success.
 */
using System;
using FlexCel.Core;

#pragma warning disable 1591

namespace FlexCel.AddinFunctions
{
	internal static class FinancialUtils
	{
		internal static object TryGetBasis(ExcelFile Xls, object[] parameters, int pPos, out TDayCountBasis Basis)
		{
			Basis = TDayCountBasis.UsPsa30_360;
			double d = 0;
			if (parameters.Length > pPos)
			{
				TFlxFormulaErrorValue Error;
				if (!TUserDefinedFunction.TryGetDouble(Xls, parameters[pPos], out d, out Error)) return Error;
				d = Math.Floor(d);
			}
			// When the argument is absent, d stays 0. Fractions are dropped, so 4.9 becomes 4, and
			// anything below 0 or above 4 gives #VALUE!.
			if (d < 0 || d > 4) return TFlxFormulaErrorValue.ErrValue;

			Basis = (TDayCountBasis)(int)d;
			return null;
		}

	}
}
