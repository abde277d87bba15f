/*
 * Implements DOLLARDE and DOLLARFR, which convert between a decimal price and a price whose
 * fractional part is written as a count of 1/fraction units.
 */
using FlexCel.Core;
using System;
#pragma warning disable 1591 //Missing xml Summary

namespace FlexCel.AddinFunctions
{
	public class DollarDeImpl: FlexCel.Core.TUserDefinedFunction
	{
		public DollarDeImpl() : base("DOLLARDE")
		{
		}


		#region Implementation

		public override object Evaluate(TUdfEventArgs arguments, object[] parameters)
		{
			if (!TUserDefinedFunction.CheckParameters(parameters, 2, out TFlxFormulaErrorValue error)) 
				return error;

			if (!TUserDefinedFunction.TryGetDouble(arguments.Xls, parameters[0], out double dollar, out error))
				return error;
			if (!TUserDefinedFunction.TryGetDouble(arguments.Xls, parameters[1], out double fraction, out error))
				return error;

			// The fraction is floored before the checks, so 0.5 becomes 0 and gives #DIV/0!.
			fraction = Math.Floor(fraction);
			if (fraction < 0)
				return TFlxFormulaErrorValue.ErrNum;
			if (fraction == 0)
				return TFlxFormulaErrorValue.ErrDiv0;

			double TruncedDollar = Math.Truncate(dollar);

			// Divisor is the smallest power of ten that is not below the fraction: 16 gives 100,
			// 10 gives 10 and 1 gives 1.
			double Divisor = Math.Pow(10, Math.Ceiling(Math.Log10(fraction)));
			// For example, DOLLARDE(1.02, 16) gives 1 + 100·0.02/16 = 1.125. Truncate keeps the
			// sign of the fractional part for negative prices.
			return TruncedDollar + Divisor * (dollar - TruncedDollar) / fraction;
		}

		#endregion
	}

	public class DollarFrImpl: FlexCel.Core.TUserDefinedFunction
	{
		public DollarFrImpl() : base("DOLLARFR")
		{
		}


		#region Implementation

		public override object Evaluate(TUdfEventArgs arguments, object[] parameters)
		{
			if (!TUserDefinedFunction.CheckParameters(parameters, 2, out TFlxFormulaErrorValue error)) 
				return error;

			if (!TUserDefinedFunction.TryGetDouble(arguments.Xls, parameters[0], out double dollar, out error))
				return error;
			if (!TUserDefinedFunction.TryGetDouble(arguments.Xls, parameters[1], out double fraction, out error))
				return error;

			fraction = Math.Floor(fraction);
			if (fraction < 0)
				return TFlxFormulaErrorValue.ErrNum;
			if (fraction == 0)
				return TFlxFormulaErrorValue.ErrDiv0;

			double TruncedDollar = Math.Truncate(dollar);

			double Divisor = Math.Pow(10, Math.Ceiling(Math.Log10(fraction)));
			// This is the inverse of DOLLARDE: DOLLARFR(1.125, 16) gives 1 + 16·0.125/100 = 1.02.
			return TruncedDollar + fraction * (dollar - TruncedDollar) / Divisor;
		}

		#endregion
	}
}

#pragma warning restore 1591 //Missing xml Summary
