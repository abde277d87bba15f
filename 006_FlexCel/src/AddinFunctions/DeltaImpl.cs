/*
 * Implements DELTA, which returns 1 when two numbers are equal and 0 otherwise.
 */
using FlexCel.Core;
#pragma warning disable 1591 //Missing xml Summary

namespace FlexCel.AddinFunctions
{
	public class DeltaImpl: FlexCel.Core.TUserDefinedFunction
	{
		public DeltaImpl() : base("DELTA")
		{
		}

		#region Implementation

		public override object Evaluate(TUdfEventArgs arguments, object[] parameters)
		{
			if (!TUserDefinedFunction.CheckParameters(parameters, 1, out TFlxFormulaErrorValue error))
				return error;
			if (parameters.Length < 1 || parameters.Length > 2) 
				return TFlxFormulaErrorValue.ErrNA;

			if (!TUserDefinedFunction.TryGetDouble(arguments.Xls, parameters[0], out double num1, out error))
				return error;

			// When the second argument is missing, the first number is compared with 0.
			double num2 = 0;
			if (parameters.Length > 1)
			{
				if (!TUserDefinedFunction.TryGetDouble(arguments.Xls, parameters[1], out num2, out error))
					return error;
			}
			// This is an exact double comparison with no tolerance.
			return num1 == num2 ? 1 : 0;
		}

		#endregion
	}
}

#pragma warning restore 1591 //Missing xml Summary
