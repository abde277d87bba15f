/*
 * Implements three worksheet functions as formula tokens. One returns the formula text of a
 * referenced cell, or of every cell in a single-sheet range. One labels the kind of value its
 * argument evaluates to. One always yields the N/A error. Each class passes its name from
 * StringResources to the base function token and overrides Evaluate, reading any argument from the
 * token list.
 */
using System;

namespace FlexCel.Core
{
    internal sealed class TFormulaTextToken: TBaseFunctionToken
    {
        internal TFormulaTextToken(Ptg aId, TFunctionParams aFuncData) : base(StringResources.FormulaText, aId, aFuncData){}

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            #region Verify

            // The reference argument comes back either as one TAddress or, for an area, as an
            // array of corner addresses.
            object init = FTokenList.EvaluateTokenRef(wi, CalcState, CalcStack);
            TAddress addr = init as TAddress;
            if  (addr != null) return FormulaText(addr, CalcState, CalcStack);

            TAddress[] RefArray = init as TAddress[];
            // Anything that is not a reference, or a range spanning two workbooks or two sheets,
            // gives the #VALUE! error.
            if (RefArray == null || RefArray.Length != 2 || RefArray[0].Xls != RefArray[1].Xls || RefArray[0].Sheet != RefArray[1].Sheet) return TFlxFormulaErrorValue.ErrValue;
            

            #endregion

            #region Area
                int SheetMin = RefArray[0].Sheet;
                int SheetMax = RefArray[1].Sheet;
                
                int rowStart = RefArray[0].Row;
                int rowEnd = RefArray[1].Row;
                int colStart = RefArray[0].Col;
                int colEnd = RefArray[1].Col;
                
                // OrderRange swaps corners so each start is at most its end; e.g. corners on rows
                // 5 and 2 give rowStart 2 and rowEnd 5, so the array below has 4 rows.
                TBaseParsedToken.OrderRange(ref SheetMin, ref SheetMax, ref rowStart, ref colStart, ref rowEnd, ref colEnd);
                

                object[,] ret = new object[rowEnd - rowStart + 1, colEnd - colStart + 1];                

                // A single address is reused and mutated for every cell; FormulaText does not keep
                // it past the call.
                TAddress Copy = new TAddress(RefArray[0].Xls, SheetMin, 0, 0);
                
                for (int r = rowStart; r <= rowEnd; r++)
                    for (int c = colStart; c <= colEnd; c++)
                    {
                        Copy.Row = r;
                        Copy.Col = c;
                        // The result array is zero-based, so each index is offset by the range
                        // start.
                        ret[r - rowStart, c - colStart] = FormulaText(Copy, CalcState, CalcStack); 
                    }
                return ret;
            #endregion
        }

        static object FormulaText(TAddress addr, TCalcState CalcState, TCalcStack CalcStack)
        {
            if (addr.Xls == null) return TFlxFormulaErrorValue.ErrNA;
            // The stored cell is read without recalculating it.
            object f = addr.Xls.GetCellValueNoRecalc(addr.Sheet, addr.Row, addr.Col, true, CalcState, CalcStack);
            TFormula frm = f as TFormula;
            // Any value that is not a TFormula, such as a constant or an empty cell, gives #N/A.
            if (frm == null) return TFlxFormulaErrorValue.ErrNA;
            return frm.Text;
        }

    }


    internal sealed class TTypeToken: TBaseFunctionToken
    {
        internal TTypeToken(Ptg aId, TFunctionParams aFuncData) : base(StringResources.Type, aId, aFuncData){}

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            object value;
            try
            {
                object obj = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                // Lambda and array results are labelled from the raw value, before
                // ConvertToAllowedObject runs.
                if (obj is TLambdaFunction) return "Lambda";
                if (obj is System.Array)
                    return "Array";
                value =
                    TBaseParsedToken.ConvertToAllowedObject(obj, TBaseFunctionToken.resolveNullTypeAsInStatEngine);
            }
            catch (Exception)
            {
                // Any exception while evaluating or converting the argument is reported as the
                // label "Error" instead of propagating.
                return "Error";
            }

            // A null left after conversion counts as a number.
            if (value is double || value == null) return "Number";
            if (value is string) return "Text";
            if (value is bool) return "Logical";

            // Every other converted value, error values included, is labelled "Error".
            return "Error";
        }
    }


    internal sealed class TNaToken : TBaseFunctionToken
    {
        internal TNaToken(Ptg aId, TFunctionParams aFuncData) : base(StringResources.NA, aId, aFuncData)
        { }

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            // Arguments are ignored, so the result is the same on every call.
            return TFlxFormulaErrorValue.ErrNA;
        }
    }
}
