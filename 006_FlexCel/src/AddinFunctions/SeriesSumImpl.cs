/*
 * Reads the first three arguments as the numbers x, n and m, seeds a TSeriesSumAgg with them,
 * feeds every later argument into it and returns its Value.
 */
using FlexCel.Core;

namespace FlexCel.AddinFunctions
{
	public class SeriesSumImpl: TUserDefinedFunction
	{
		public SeriesSumImpl(): base(A.MPB.J(81648)) {}

		public override object Evaluate(TUdfEventArgs arguments, object[] parameters)
		{
			TFlxFormulaErrorValue er;
			if (!CheckParameters(parameters, 4, out er)) return er; 
            
			double x;
			if (!TryGetDouble(arguments.Xls, parameters[0], out x, out er)) return er; 
			double n;
			if (!TryGetDouble(arguments.Xls, parameters[1], out n, out er)) return er; 
			double m;
			if (!TryGetDouble(arguments.Xls, parameters[2], out m, out er)) return er; 

			TSeriesSumAgg agg = new TSeriesSumAgg(x, n, m);
            
			// Every argument from index 3 to the end goes to the aggregator, and a read error is
			// returned in place of a value.
			if (!TryGetDoubleList(arguments.Xls, parameters, 3, parameters.Length - 3, agg, out er)) return er;

			return agg.Value;
		}
    }
}
