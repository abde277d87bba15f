/*
 * Implements ISODD on the number's integer part.
 */
using FlexCel.Core;
using System;
#pragma warning disable 1591 //Missing xml Summary

namespace FlexCel.AddinFunctions
{
	public class IsOddImpl: FlexCel.Core.TUserDefinedFunction
	{
		public IsOddImpl() : base("ISODD")
		{
		}

		#region Implementation

		public override object Evaluate(TUdfEventArgs arguments, object[] parameters)
		{
			if (!TUserDefinedFunction.CheckParameters(parameters, 1, out TFlxFormulaErrorValue error))
				return error;

			if (!TUserDefinedFunction.TryGetDouble(arguments.Xls, parameters[0], out double num, out error))
				return error;

			num = Math.Truncate(num);
			// The test is != 0 rather than == 1, because a negative odd number such as -3 gives -1
			// from %.
			return (num % 2 != 0);
		}

		#endregion
	}
}

#pragma warning restore 1591 //Missing xml Summary
