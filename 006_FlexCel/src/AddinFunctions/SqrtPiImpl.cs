/*
 * Computes the square root of x times pi for a single numeric argument; for example, x = 1 gives
 * about 1.7725.
 */
using System;
using FlexCel.Core;

namespace FlexCel.AddinFunctions
{
	public class SqrtPiImpl: TUserDefinedFunction
	{
		public SqrtPiImpl(): base(A.MPB.J(81667)) {}
		public override object Evaluate(TUdfEventArgs arguments, object[] parameters)
		{
			TFlxFormulaErrorValue er;
			if (!CheckParameters(parameters, 1, out er)) return er; 
            double x;
            if (!TryGetDouble(arguments.Xls, parameters[0], out x, out er)) return er; 
			// A negative input returns #NUM rather than the NaN that Math.Sqrt would give.
			if (x < 0) return TFlxFormulaErrorValue.ErrNum;

			return Math.Sqrt(x * Math.PI);
		}
	}
}
