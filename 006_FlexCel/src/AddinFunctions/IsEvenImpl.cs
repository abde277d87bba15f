/*
 * Implements ISEVEN on the number's integer part.
 */
using FlexCel.Core;
using System;
#pragma warning disable 1591 //Missing xml Summary

namespace FlexCel.AddinFunctions
{
	public class IsEvenImpl: FlexCel.Core.TUserDefinedFunction
	{
		public IsEvenImpl() : base("ISEVEN")
		{
		}


		#region Implementation

		public override object Evaluate(TUdfEventArgs arguments, object[] parameters)
		{
			if (!TUserDefinedFunction.CheckParameters(parameters, 1, out TFlxFormulaErrorValue error))
				return error;

			if (!TUserDefinedFunction.TryGetDouble(arguments.Xls, parameters[0], out double num, out error))
				return error;

			// Truncation is toward zero, so 2.9 tests as 2 (even) and -3.5 as -3 (odd).
			num = Math.Truncate(num);
			return (num % 2 == 0);
		}

		#endregion
	}
}

#pragma warning restore 1591 //Missing xml Summary
