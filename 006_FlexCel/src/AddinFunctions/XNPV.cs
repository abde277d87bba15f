using System;
using FlexCel.Core;

namespace FlexCel.AddinFunctions
{
    /// <summary>
    /// Collects every value passed to it in order, so a range argument becomes a flat array; it
    /// never rejects a value.
    /// </summary>
    internal class TXIRRAgg : IUserDefinedFunctionAggregator
    {
        private readonly System.Collections.Generic.List<double> Values;
        public TXIRRAgg()
        {
            Values = new System.Collections.Generic.List<double>();
        }

        public bool Process(double value, out TFlxFormulaErrorValue error)
        {
            // The error is only meaningful when false is returned, which never happens here.
            error = TFlxFormulaErrorValue.ErrNA;
            Values.Add(value);
            return true;
        }
        
        internal double[] GetValues()
        {
            return Values.ToArray();
        }
    }

    /// <summary>
    /// Implements the user defined function XNPV.
    /// </summary>
	public class XNPVImpl : TUserDefinedFunction
	{
        /// <summary>
        /// Creates a new instance of <see cref="XNPVImpl" />.
        /// </summary>
		public XNPVImpl(): base("XNPV")
		{
		}
	
		/// <summary>
		/// Returns the evaluation of this new function.
		/// </summary>
		/// <param name="arguments">Information about where the function is used.</param>
		/// <param name="parameters">Parameter values for this function call.</param>
		/// <returns>The calculated value, or a FlexCel.Core.TFlxFormulaErrorValue with the error.</returns>
		public override object Evaluate(TUdfEventArgs arguments, object[] parameters)
		{
            TFlxFormulaErrorValue ParamError;
            if (!CheckParameters(parameters, 3, out ParamError)) return ParamError;
			
			double Rate;
            if (!TryGetDouble(arguments.Xls, parameters[0], out Rate, out ParamError)) return ParamError;

			double[] Values;
            if (!TryGetDoubleArray(arguments.Xls, parameters, 1, out Values, out ParamError)) return ParamError;

            double[] Dates;
            if (!TryGetDoubleArray(arguments.Xls, parameters, 2, out Dates, out ParamError)) return ParamError;

			return CalcNVP(Rate, Dates, Values);
        }

        private static object CalcNVP(double Rate, double[] Dates, double[] Values)
        {
            // Each cash flow needs exactly one date, so mismatched lengths give #VALUE!.
            if (Dates.Length != Values.Length) return TFlxFormulaErrorValue.ErrValue;
            // A rate of -1 or below makes 1 + Rate zero or negative, where the fractional power is
            // undefined.
            if (Rate <= -1) return TFlxFormulaErrorValue.ErrNum;
            double Result = 0.0;
            int Base = 0;
            
            while (Base < Values.Length && Values[Base] == 0) Base++;
              
            // Leading zero cash flows are skipped as they add nothing; the first date is the base
            // date. If all are zero the loop does not run and the result is 0.
            for (int i = Base; i < Dates.Length; i++)
            {
                // Times are whole days on a 365-day year: a flow 730 days after the base is
                // divided by (1 + Rate)^2.
                double TimeDiff = Math.Truncate(Dates[i]) - Math.Truncate(Dates[0]);
                // A date earlier than the base date gives #NUM!.
                if (TimeDiff < 0) return TFlxFormulaErrorValue.ErrNum;
                Result += Values[i] / Math.Pow(1 + Rate, TimeDiff / 365.0);
            }
            return Result;
        }

		private bool TryGetDoubleArray(ExcelFile excelFile, object[] parameters, int paramPos, out double[] Values, out TFlxFormulaErrorValue Err)
		{
			TXIRRAgg Agg = new TXIRRAgg();
			Values = null;
			// Reads only the single argument at paramPos.
			if (!TryGetDoubleList(excelFile, parameters, paramPos, paramPos + 1, Agg, out Err)) return false;

			Err = TFlxFormulaErrorValue.ErrNA;
			Values = Agg.GetValues();
			return true;		
		}
	}
}
