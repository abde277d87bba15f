/*
 * Exposes XIRR as a spreadsheet function: it collects the first argument as value numbers and the
 * second as date numbers, takes an optional guess, and returns whatever TIRRToken.CalcIRR computes
 * from them.
 */
using FlexCel.Core;

namespace FlexCel.AddinFunctions
{
    public class XIRRImpl: TUserDefinedFunction
    {

        public XIRRImpl()
            :base("XIRR")
        {
        }

        public override object Evaluate(TUdfEventArgs arguments, object[] parameters)
        {
            TFlxFormulaErrorValue err;
            if (!CheckParameters(parameters, 2, out err)) return err;
            // Only two or three arguments are accepted; any other count gives ErrNA before any
            // argument is read.
            if (parameters.Length < 2 || parameters.Length > 3) return TFlxFormulaErrorValue.ErrNA;
        
            double[] Values;
            if (!TryGetDoubleArray(arguments.Xls, parameters, 0, out Values, out err)) return err;

            double[] dates;
            if (!TryGetDoubleArray(arguments.Xls, parameters, 1, out dates, out err)) return err;

            // Without a third argument the guess passed to CalcIRR is 0.
            double Guess = 0;
            if (parameters.Length > 2)
            {
                if (!TryGetDouble(arguments.Xls, parameters[2], out Guess, out err)) return err;
            }

            // Dates may outnumber values, but fewer dates than values gives ErrNum; a null dates
            // array skips this check.
            if (dates != null && dates.Length < Values.Length) return TFlxFormulaErrorValue.ErrNum;
            return TIRRToken.CalcIRR(Guess, dates, Values);
        }

        private bool TryGetDoubleArray(ExcelFile excelFile, object[] parameters, int paramPos, out double[] Values, out TFlxFormulaErrorValue Err)
        {
            TXIRRAgg Aggregate = new TXIRRAgg();

            Values = null;

            if (!TryGetDoubleList(excelFile, parameters, paramPos, paramPos + 1, Aggregate, out Err)) return false;
            // Err ends as ErrNull on success; callers read it only after a false return.
            Err = TFlxFormulaErrorValue.ErrNull;
            Values = Aggregate.GetValues();

            return true;
        }

    }
}
