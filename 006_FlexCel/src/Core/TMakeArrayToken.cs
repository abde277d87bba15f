/*
 * Evaluates a function that builds an array by calling a lambda once per cell with that cell's
 * 1-based position. The lambda is read first, then two size values. Each size must be a positive
 * integer; a missing one stays 0 and gives #VALUE!.
 */
namespace FlexCel.Core
{
    sealed class TMakeArrayToken : TBaseFunctionToken
    {
        internal TMakeArrayToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {
        }

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            object funcObj = FTokenList.EvaluateToken(wi, CalcState, CalcStack);

            TLambdaFunction lambdaf = funcObj as TLambdaFunction;
            // Any value other than a lambda gives #VALUE!.
            if (lambdaf == null) return TFlxFormulaErrorValue.ErrValue;

            int rows = 0;
            object rowsObj = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
            if (rowsObj is TFlxFormulaErrorValue) return rowsObj;
            if (!(rowsObj is TMissingArg))
            {
                TFlxFormulaErrorValue retVal;
                if (!TBaseParsedToken.GetInt(rowsObj, out rows, out retVal))
                    return retVal;
            }

            if (rows <= 0) return TFlxFormulaErrorValue.ErrValue;

            int cols = 0;
            object colsObj = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
            if (colsObj is TFlxFormulaErrorValue) return colsObj;
            if (!(colsObj is TMissingArg))
            {
                TFlxFormulaErrorValue retVal;
                if (!TBaseParsedToken.GetInt(colsObj, out cols, out retVal))
                    return retVal;
            }

            if (cols <= 0) return TFlxFormulaErrorValue.ErrValue;

            // The value held in cols (read third) sizes the first dimension, and rows (read
            // second) sizes the second.
            object[,] ret = new object[cols, rows];

            for (int r = 0; r < cols; r++)
            {
                for (int c = 0; c < rows; c++)
                {
                    // Each call gets two parameters: the 1-based first-dimension index, then the
                    // second. For a 2 by 3 result, ret[1, 2] is computed with parameters 2 and 3.
                    TLambdaParameterDefinition[] lpc = new TLambdaParameterDefinition[]
                    {
                        new TLambdaParameterDefinition(null, r + 1),
                        new TLambdaParameterDefinition(null, c + 1),
                    };
                    // The parameters are pushed before the call and popped in finally, so the
                    // parameter stack stays balanced even if the lambda throws.
                    CalcState.LambdaParameters.Push(lpc);
                    try
                    {
                        ret[r, c] = lambdaf.EvaluateLambda(wi, f, CalcState, CalcStack);
                    }
                    finally
                    {
                        CalcState.LambdaParameters.Pop();
                    }                    
                }
            }


            return ret;
        }
    }
}
