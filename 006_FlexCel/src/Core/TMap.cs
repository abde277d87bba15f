/*
 * Evaluates spreadsheet functions that apply a lambda to an array or range: once per row or
 * column, element by element across several arrays, as a fold to one value, and as a fold that
 * records each step. The file also has mask-based filtering and the shared machinery for sorting.
 * Each Evaluate reads its arguments from the parsed token list through EvaluateToken and
 * GetRangeOrArray, which gives either two sheet addresses or an in-memory array and returns
 * ErrNull on success. Every lambda call pushes a parameter set onto CalcState.LambdaParameters and
 * pops it in a finally block, so the stack is balanced after each call. Results are built as new
 * object[,] arrays, filled from the array or read from the sheet.
 */
using System.Collections.Generic;
using System;
using FlexCel.Render;

namespace FlexCel.Core
{
    #region TByRowCol
    /// <summary>
    /// Shared evaluation for the per-row and per-column lambda functions. Subclasses choose the
    /// result shape, how one slice is cut from the input, and where each answer is stored. This
    /// class reads the arguments, manages the parameter stack and enforces one value per slice.
    /// </summary>
    internal abstract class TByRowColToken: TBaseFunctionToken
    {
        internal TByRowColToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {
        }

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            // The lambda comes off the token list before the range, so it has to be read first;
            // anything that is not a TLambdaFunction ends the call with ErrNA.
            var lambda = FTokenList.EvaluateToken(wi, CalcState, CalcStack) as TLambdaFunction;
            if (lambda == null) return TFlxFormulaErrorValue.ErrNA;

            
            object[,] values;
            TAddress adr1;
            TAddress adr2;

            // ErrNull is the success marker; any other value is an error and is returned as is.
            // The subclasses use values when it is not null and fall back to adr1 and adr2
            // otherwise.
            var ret = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out adr1, out adr2, out values, TFlxFormulaErrorValue.ErrNA, true, true, true);
            if (ret != TFlxFormulaErrorValue.ErrNull) return ret;
                        
            int rangeColCount;
            int rangeRowCount;
            object retValue;
            // When CalcArraySize returns true it has already produced the final answer in
            // retValue, so no slice is evaluated.
            if (CalcArraySize(adr1, adr2, values, out rangeRowCount, out rangeColCount, out retValue)) return retValue;

            var result = CreateResult(rangeRowCount, rangeColCount);
            // One dimension of the result is 1, so the loop runs over the other one. Example: for
            // a 3×4 input, by-row gives a 3×1 result and len 3, and by-column gives 1×4 and len 4.
            // A 1×1 result gives len 1 either way.
            int len = result.GetLength(0) == 1 ? result.GetLength(1) : result.GetLength(0);

            for (int i = 0; i < len; i++)
            {
                // Each call gets a fresh one-element parameter set, so the current slice is the
                // lambda's only argument.
                var def = new TLambdaParameterDefinition[1];
                def[0] = new TLambdaParameterDefinition(null, SliceArray(wi, CalcState, CalcStack, adr1, adr2, values, i));
                CalcState.LambdaParameters.Push(def);

                try
                {
                    var val = UnPack(lambda.EvaluateLambda(wi, f, CalcState, CalcStack));
                    // Each slice must reduce to a single value. If the lambda still yields a 2-D
                    // array after UnPack, the whole call returns ErrCalc instead of a partly
                    // filled result.
                    if (val is object[,])
                    {
                        return TFlxFormulaErrorValue.ErrCalc;
                    }
                    SetResult(result, i, val);
                }
                finally
                {
                    // Popping in finally keeps LambdaParameters balanced even after the early
                    // ErrCalc return or an exception, so enclosing lambdas still see their own
                    // parameters.
                    CalcState.LambdaParameters.Pop();
                }
            }
            return result;
        }

        /// <summary>
        /// Must return a one-row or one-column array sized for the input, because Evaluate derives
        /// the loop count from its shape.
        /// </summary>
        protected abstract object[,] CreateResult(int rangeRowCount, int rangeColCount);

        /// <summary>
        /// Returns slice number rc of the input, taken from values when present and otherwise read
        /// from the sheet between adr1 and adr2.
        /// </summary>
        protected abstract object SliceArray(TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, TAddress adr1, TAddress adr2, object[,] values, int rc);

        /// <summary>
        /// Stores the lambda's value for slice rc in the array made by CreateResult.
        /// </summary>
        protected abstract void SetResult(object[,] ArrResult, int rc, object value);
    }


    /// <summary>
    /// Passes each column of the input to the lambda and gathers the answers into a single row.
    /// </summary>
    internal sealed class TByColToken : TByRowColToken
    {
        internal TByColToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {
        }

        protected override object[,] CreateResult(int rangeRowCount, int rangeColCount)
        {
            return new object[1, rangeColCount];
        }

        protected override object SliceArray(TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, TAddress adr1, TAddress adr2, object[,] values, int rc)
        {
            // Column rc becomes a rows×1 array, so the lambda receives a vertical slice. Example:
            // for a 2×3 values array and rc 1, it returns {values[0,1]; values[1,1]}.
            if (values != null)
            {
                var ret = new object[values.GetLength(0), 1];
                for (int i = 0; i < values.GetLength(0); i++)
                {
                    ret[i, 0] = values[i, rc];
                }
                return ret;
            }
            else
            {
                // With no array, the column is read cell by cell through GetCellValueAndRecalc. It
                // uses the sheet of adr1, rows adr1.Row through adr2.Row, at column adr1.Col + rc.
                var ret = new object[adr2.Row - adr1.Row + 1, 1];
                for (int i = 0; i < ret.GetLength(0); i++)
                {
                    object val = adr1.Xls.GetCellValueAndRecalc(adr1.Sheet, adr1.Row + i, adr1.Col + rc, false, CalcState, CalcStack);
                    ret[i, 0] = val;
                }
                return ret;
            }
        }

        protected override void SetResult(object[,] ArrResult, int rc, object value)
        {
            ArrResult[0, rc] = value;
        }
    }

    /// <summary>
    /// Mirror of TByColToken: each row is passed as a 1×cols slice, and the answers form a single
    /// column.
    /// </summary>
    internal sealed class TByRowToken : TByRowColToken
    {
        internal TByRowToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {
        }

        protected override object[,] CreateResult(int rangeRowCount, int rangeColCount)
        {
            return new object[rangeRowCount, 1];
        }

        protected override object SliceArray(TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, TAddress adr1, TAddress adr2, object[,] values, int rc)
        {
            // Row rc becomes a 1×cols array. Read from the sheet, it covers columns adr1.Col
            // through adr2.Col on row adr1.Row + rc.
            if (values != null)
            {
                var ret = new object[1, values.GetLength(1)];
                for (int i = 0; i < values.GetLength(1); i++)
                {
                    ret[0, i] = values[rc, i];
                }
                return ret;
            }
            else
            {
                var ret = new object[1, adr2.Col - adr1.Col + 1];
                for (int i = 0; i < ret.GetLength(1); i++)
                {
                    object val = adr1.Xls.GetCellValueAndRecalc(adr1.Sheet, adr1.Row + rc, adr1.Col + i, false, CalcState, CalcStack);
                    ret[0, i] = val;
                }
                return ret;
            }
        }

        protected override void SetResult(object[,] ArrResult, int rc, object value)
        {
            ArrResult[rc, 0] = value;
        }
    }
    #endregion

    #region TMap
    /// <summary>
    /// Calls the lambda once per position, passing the item at that position from every non-lambda
    /// argument as separate parameters.
    /// </summary>
    internal sealed class TMapToken : TBaseFunctionToken
    {
        internal TMapToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {
        }

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            var lambda = FTokenList.EvaluateToken(wi, CalcState, CalcStack) as TLambdaFunction;
            if (lambda == null) return TFlxFormulaErrorValue.ErrNA;

            int maxCol = 0;
            int maxRow = 0;
            // Every argument except the lambda is an array or a range. With ArgumentCount 1 this
            // is empty, the sizing loop does nothing, maxRow stays 0 and the call returns ErrNA.
            var args = new TValuesAndAddress[ArgumentCount - 1];

            int minRowCount = int.MaxValue;
            int minColCount = int.MaxValue;

            // Slots are filled from last to first as the token list yields them; later, def[c]
            // passes args[c] as lambda parameter c.
            for (int i = args.Length - 1; i >=0; i--)
            {
                int thisCol = 1;
                int thisRow = 1;

                var err = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out args[i].Adr1, out args[i].Adr2, out args[i].Values, TFlxFormulaErrorValue.ErrNA, true, true, true);
                if (err != TFlxFormulaErrorValue.ErrNull) return err;

                if (args[i].Adr1 != null)
                {
                    // A range whose two corners lie on different sheets is rejected with ErrNA.
                    if (args[i].Adr1.Sheet != args[i].Adr2.Sheet) return TFlxFormulaErrorValue.ErrNA;
                    // Abs accepts the corners in either order: rows 5 and 3 give a height of 3.
                    thisRow = Math.Abs(args[i].Adr2.Row - args[i].Adr1.Row) + 1;
                    thisCol = Math.Abs(args[i].Adr2.Col - args[i].Adr1.Col) + 1;
                }
                else if (args[i].Values != null)
                {
                    thisRow = args[i].Values.GetLength(0);
                    thisCol = args[i].Values.GetLength(1);
                }
                else return TFlxFormulaErrorValue.ErrNA;

                // The result takes the largest height and width seen, while the minimums mark the
                // region where every argument has an item.
                if (thisRow > maxRow) maxRow = thisRow;
                if (thisCol > maxCol) maxCol = thisCol;

                if (minRowCount < 0 || thisRow < minRowCount) minRowCount = thisRow;
                if (minColCount < 0 || thisCol < minColCount) minColCount = thisCol;
            }

            if (maxRow == 0 || maxCol == 0) return TFlxFormulaErrorValue.ErrNA;

            var ret = new object[maxRow, maxCol];

            for (int i = 0; i < maxRow; i++)
            {
                for (int j = 0; j < maxCol; j++)
                {
                    // Cells outside the smallest argument's shape are set to ErrNA without calling
                    // the lambda. Example: arguments of 2×3 and 3×1 give a 3×3 result, but only
                    // (0,0) and (1,0) are evaluated and the other seven cells are ErrNA.
                    if (i >= minRowCount || j >= minColCount)
                    {
                        ret[i, j] = TFlxFormulaErrorValue.ErrNA;
                        continue;
                    }
                    // One parameter per argument, in args order, each being the item at (i, j) of
                    // that argument as read by GetItemValue.
                    var def = new TLambdaParameterDefinition[args.Length];
                    for (int c = 0; c < args.Length; c++)
                    {
                        def[c] = new TLambdaParameterDefinition(null, GetItemValue(CalcState, CalcStack, args[c].Values, args[c].Adr1, args[c].Adr2, i, j));
                    }
                    CalcState.LambdaParameters.Push(def);
                    try
                    {
                        // The value is stored as UnPack returns it. Unlike TByRowColToken, a 2-D
                        // answer is not rejected here.
                        ret[i, j] = UnPack(lambda.EvaluateLambda(wi, f, CalcState, CalcStack));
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
    #endregion

    #region TReduce
    /// <summary>
    /// Folds every item of one array or range into a single accumulator by calling the lambda with
    /// (accumulator, item).
    /// </summary>
    internal sealed class TReduceToken : TBaseFunctionToken
    {
        internal TReduceToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {
        }

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            var lambda = FTokenList.EvaluateToken(wi, CalcState, CalcStack) as TLambdaFunction;
            if (lambda == null) return TFlxFormulaErrorValue.ErrNA;

            object[,] values;
            TAddress adr1;
            TAddress adr2;

            // The array comes off the token list before the starting value, so these two reads
            // must stay in this order.
            var ret = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out adr1, out adr2, out values, TFlxFormulaErrorValue.ErrNA, false, false, true);
            if (ret != TFlxFormulaErrorValue.ErrNull) return ret;
            
            // Starting accumulator; it is a TMissingArg when the argument was left out.
            object result = FTokenList.EvaluateToken(wi, CalcState, CalcStack);

            int rangeColCount;
            int rangeRowCount;
            object retValue;
            if (CalcArraySize(adr1, adr2, values, out rangeRowCount, out rangeColCount, out retValue)) return retValue;



            // Items are visited row by row, left to right within each row.
            for (int i = 0; i < rangeRowCount; i++)
            {
                for (int j = 0; j < rangeColCount; j++)
                {
                    // With no starting value, the first item seeds the accumulator and is not
                    // passed to the lambda. Example: items {1,2,3} with an adding lambda give 1,
                    // then 3, then 6. With a start of 10 they give 11, 13, 16.
                    if (result is TMissingArg && i == 0 && j == 0)
                    {
                        result = GetItemValue(CalcState, CalcStack, values, adr1, adr2, i, j);
                        continue;
                    }
                    // Parameter 0 is the running accumulator and parameter 1 is the current item.
                    var def = new TLambdaParameterDefinition[2];
                    def[0] = new TLambdaParameterDefinition(null, result);
                    def[1] = new TLambdaParameterDefinition(null, GetItemValue(CalcState, CalcStack, values, adr1, adr2, i, j));

                    CalcState.LambdaParameters.Push(def);
                    try
                    {
                        result = UnPack(lambda.EvaluateLambda(wi, f, CalcState, CalcStack));
                    }
                    finally
                    {
                        CalcState.LambdaParameters.Pop();
                    }
                }
            }
            // For a one-item input with no starting value, the result is that item untouched.
            return result;
        }
    }
    #endregion

    #region TScan
    /// <summary>
    /// The same fold as TReduceToken, but each intermediate accumulator is written into an array
    /// with the input's shape.
    /// </summary>
    internal sealed class TScanToken : TBaseFunctionToken
    {
        internal TScanToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {
        }

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            var lambda = FTokenList.EvaluateToken(wi, CalcState, CalcStack) as TLambdaFunction;
            if (lambda == null) return TFlxFormulaErrorValue.ErrNA;

            object[,] values;
            TAddress adr1;
            TAddress adr2;

            var ret = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out adr1, out adr2, out values, TFlxFormulaErrorValue.ErrNA, false, false, true);
            if (ret != TFlxFormulaErrorValue.ErrNull) return ret;

            object lastResult = FTokenList.EvaluateToken(wi, CalcState, CalcStack);

            int rangeColCount;
            int rangeRowCount;
            object retValue;
            if (CalcArraySize(adr1, adr2, values, out rangeRowCount, out rangeColCount, out retValue)) return retValue;

            object[,] result = new object[rangeRowCount, rangeColCount];
            for (int i = 0; i < rangeRowCount; i++)
            {
                for (int j = 0; j < rangeColCount; j++)
                {
                    // With no starting value, the first cell receives the first item itself.
                    // Example: {1,2,3} with addition gives {1,3,6}, both with no start and with a
                    // start of 0.
                    if (lastResult is TMissingArg && i == 0 && j == 0)
                    {
                        lastResult = GetItemValue(CalcState, CalcStack, values, adr1, adr2, i, j);
                    }
                    else
                    { 
                        var def = new TLambdaParameterDefinition[2];
                        def[0] = new TLambdaParameterDefinition(null, lastResult);
                        def[1] = new TLambdaParameterDefinition(null, GetItemValue(CalcState, CalcStack, values, adr1, adr2, i, j));

                        CalcState.LambdaParameters.Push(def);
                        try
                        {
                            lastResult = UnPack(lambda.EvaluateLambda(wi, f, CalcState, CalcStack));
                        }
                        finally
                        {
                            CalcState.LambdaParameters.Pop();
                        }
                    }

                    // Runs after either branch, so result[i, j] holds the accumulator as it stands
                    // after item (i, j).
                    result[i, j] = lastResult;
                }
            }
            return result;
        }
    }
        #endregion

    #region Filter
    /// <summary>
    /// Keeps the rows or columns of a data array whose entries in a one-row or one-column boolean
    /// mask are true.
    /// </summary>
    internal sealed class TFilterToken : TBaseFunctionToken
    {
        internal TFilterToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {
        }

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            // When nothing passes, the default answer is ErrCalc. A third argument that is present
            // but empty turns it into ErrValue instead.
            object ifEmpty = TFlxFormulaErrorValue.ErrCalc;
            if (ArgumentCount > 2)
            {
                // The optional if-empty value comes off the token list before the other two
                // arguments, so it is read first.
                ifEmpty = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (ifEmpty is TMissingArg) ifEmpty = TFlxFormulaErrorValue.ErrValue;
            }

            object[,] ValToFilter;
            TAddress adrToFilter1;
            TAddress adrToFilter2;

            // The mask is read before the data array, and the two reads must stay in this order.
            var ret = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out adrToFilter1, out adrToFilter2, out ValToFilter, TFlxFormulaErrorValue.ErrNA, false, false, true);
            if (ret != TFlxFormulaErrorValue.ErrNull) return ret;

            int cols;
            int rows;
            object retValue;
            if (CalcArraySize(adrToFilter1, adrToFilter2, ValToFilter, out rows, out cols, out retValue)) return retValue;

            object[,] Values;
            TAddress Adr1;
            TAddress Adr2;
            // This is the data array; its default error is ErrValue rather than the ErrNA used for
            // the mask.
            ret = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out Adr1, out Adr2, out Values, TFlxFormulaErrorValue.ErrValue, false, false, true);
            if (ret != TFlxFormulaErrorValue.ErrNull) return ret;

            int rangeCols;
            int rangeRows;
            object retValue2;
            if (CalcArraySize(Adr1, Adr2, Values, out rangeRows, out rangeCols, out retValue2)) return retValue2;

            // The mask must be a single row or a single column; a 2×2 mask gives ErrValue.
            if (rows != 1 && cols != 1) return TFlxFormulaErrorValue.ErrValue;
            bool byRow;
            // A one-row mask filters columns and must be as wide as the data, while a one-column
            // mask filters rows and must be as tall. A 1×1 mask over one-row data keeps or drops
            // that whole row; over a 3×1 array it filters that single column. Example: 4×2 data
            // with mask {TRUE;FALSE;TRUE;FALSE} keeps rows 0 and 2.
            if (rows == 1)
            {
                if (rangeRows == 1 && cols == 1)
                {
                    byRow = true;
                }
                else
                {
                    if (cols != rangeCols) return TFlxFormulaErrorValue.ErrValue;
                    byRow = false;
                }
            }
            else
            {
                if (rows != rangeRows) return TFlxFormulaErrorValue.ErrValue;
                byRow = true;
            }

            // Keys collects the kept row or column indexes in ascending order, sized up front to
            // the mask length.
            var Keys = new List<int>(Math.Max(rows, cols));

            for (int i = 0; i < rows; i ++)
            {
                for (int j = 0; j < cols; j++)
                {
                    var val = GetItemValue(CalcState, CalcStack, ValToFilter, adrToFilter1, adrToFilter2, i, j);
                    // An error anywhere in the mask is returned at once, even if later entries
                    // would pass.
                    if (val is TFlxFormulaErrorValue) return val;

                    bool toBool;
                    // A mask value that ExtToBool cannot convert stops the call with ErrValue.
                    if (!ExtToBool(val, out toBool)) return TFlxFormulaErrorValue.ErrValue;
                    if (toBool)
                    {
                        // Stores i when filtering rows (j is then 0) and j when filtering columns
                        // (i is then 0).
                        Keys.Add(byRow ? i : j);
                    }
                }
            }

            if (Keys.Count == 0) return ifEmpty;

            // Kept rows form a Keys.Count×rangeCols result and kept columns a rangeRows×Keys.Count
            // result, copied in mask order through GetItemValue.
            object[,] result = byRow ? new object[Keys.Count, rangeCols] : new object[rangeRows, Keys.Count];
            for (int i = 0; i < Keys.Count; i++)
            {
                if (byRow)
                {
                    for (int j = 0; j < rangeCols; j++)
                    {
                        object rVal = GetItemValue(CalcState, CalcStack, Values, Adr1, Adr2, Keys[i], j);
                        result[i, j] = rVal;
                    }
                }
                else
                {
                    for (int j = 0; j < rangeRows; j++)
                    {
                        object rVal = GetItemValue(CalcState, CalcStack, Values, Adr1, Adr2, j, Keys[i]);
                        result[j, i] = rVal;
                    }
                }
            }
            return result;
        }
    }
    #endregion

    #region BaseSort
    /// <summary>
    /// Shared sort evaluation. Subclasses parse the sort options and build one key item per row or
    /// column, and this class sorts those items and rebuilds the output in the new order.
    /// </summary>
    internal abstract class TBaseSortToken : TBaseFunctionToken
    {
        internal TBaseSortToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {
        }

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            bool byColumn;
            TSortOrder[] SortOrder;
            int[] Keys;
            TCellArray[] Cells;

            // The sort options come off the token list before the array, so GetParameters runs
            // first; a non-null return is an error value to pass back.
            var ret = GetParameters(FTokenList, wi, CalcState, CalcStack, out byColumn, out SortOrder, out Keys, out Cells);
            if (ret != null) return ret;

            object[,] values;
            TAddress adr1;
            TAddress adr2;

            var err = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out adr1, out adr2, out values, TFlxFormulaErrorValue.ErrValue, false, false, true);
            if (err != TFlxFormulaErrorValue.ErrNull) return err;

            int rangeColCount;
            int rangeRowCount;
            object retValue;
            if (CalcArraySize(adr1, adr2, values, out rangeRowCount, out rangeColCount, out retValue)) return retValue;

            // One key item per row, or per column when byColumn is set; for example, a 5×3 range
            // sorted by column has 3 items.
            int rangeItems = byColumn ? rangeColCount : rangeRowCount;
            TKeyItem[] Items = new TKeyItem[rangeItems];

            // The rebuild below reads Items[k].Position for every slot, so each item needs its
            // original index. A non-null return is an error value.
            ret = FillKeys(wi, CalcState, CalcStack, adr1, byColumn, Items, adr2, Keys, SortOrder, values, Cells);
            if (ret != null) return ret;

            // After sorting, Items[k].Position is the original index of the row or column that
            // goes to output slot k.
            MergeSort.Sort(Items);

            object[,] Result = new object[rangeRowCount, rangeColCount];

            // For a range, the output is read again from the sheet at the permuted positions
            // instead of being copied from key data.
            if (adr1 != null)
            {
                if (byColumn)
                {
                    FillFinalColRange(Result, wi, CalcState, CalcStack, Items, adr1, adr2);
                }
                else
                {
                    FillFinalRowRange(Result, wi, CalcState, CalcStack, Items, adr1, adr2);
                }
            }
            else if (values != null)
            {
                if (byColumn)
                {
                    FillFinalColValues(Result, Items, values);
                }
                else
                {
                    FillFinalRowValues(Result, Items, values);
                }
            }

            return Result;
        }

        protected abstract object FillKeys(TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, TAddress adr1, bool byColumn, TKeyItem[] Items, TAddress adr2, int[] Keys, TSortOrder[] SortOrder, object[,] values, TCellArray[] Cells);

        protected abstract object GetParameters(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, out bool byColumn, out TSortOrder[] SortOrder, out int[] Keys, out TCellArray[] Cells);


        /// <summary>
        /// Turns a sort parameter, either one number or a one-row or one-column array of numbers,
        /// into list entries through the two callbacks. It returns ErrNull on success, or the error
        /// that stopped it.
        /// </summary>
        protected TFlxFormulaErrorValue ReadParameter(object v2, Action<int> CreateList, Func<int, int, bool> SetListItem)
        {
            // A missing parameter gives ErrValue here, so callers handle omitted options before
            // calling.
            if (v2 is TMissingArg) return TFlxFormulaErrorValue.ErrValue;

            TFlxFormulaErrorValue retError;
            var v2Array = v2 as object[,];
            if (v2Array != null)
            {
                // An array wider than one column must be exactly one row, so a 2×2 array gives
                // ErrValue. A single-column array, including 1×1, takes the else branch and is
                // read down its rows.
                if (v2Array.GetLength(1) > 1)
                {
                    if (v2Array.GetLength(0) != 1)
                    {
                        return TFlxFormulaErrorValue.ErrValue;
                    }
                    // CreateList receives the item count before any SetListItem call.
                    CreateList(v2Array.GetLength(1));
                    for (int i = 0; i < v2Array.GetLength(1); i++)
                    {
                        int item;
                        if (!GetInt(v2Array[0, i], out item, out retError))
                        {
                            return retError;
                        }
                        // A value refused by SetListItem maps to ErrNA, while a GetInt failure
                        // keeps its own error.
                        if (!SetListItem(i, item))
                        {
                            return TFlxFormulaErrorValue.ErrNA;
                        }
                    }
                }
                else
                {
                    CreateList(v2Array.GetLength(0));
                    for (int i = 0; i < v2Array.GetLength(0); i++)
                    {
                        int item;
                        if (!GetInt(v2Array[i, 0], out item, out retError))
                        {
                            return retError;
                        }

                        if (!SetListItem(i, item))
                        {
                            return TFlxFormulaErrorValue.ErrNA;
                        }
                    }
                }
            }
            else
            {
                // For a single value CreateList is not called, so the list must already have room
                // at index 0.
                int order;
                if (!GetInt(v2, out order, out retError))
                {
                    return retError;
                }
                if (!SetListItem(0, order))
                {
                    return TFlxFormulaErrorValue.ErrNA;
                }
            }
            return TFlxFormulaErrorValue.ErrNull;
        }

        /// <summary>
        /// Only 1 means ascending; any other integer, such as -1, 0 or 2, gives descending.
        /// </summary>
        protected TSortOrder GetOrder(int order)
        {
            if (order == 1)
                return TSortOrder.Ascending;
            else
                return TSortOrder.Descending;

        }
    

        /// <summary>
        /// Output row i is original row items[i].Position. Example: positions {2,0,1} put row 2
        /// first, then rows 0 and 1.
        /// </summary>
        private void FillFinalRowValues(object[,] Result, TKeyItem[] items, object[,] values)
        {
            for (int i = 0; i < values.GetLength(0); i++)
            {
                for (int j = 0; j < values.GetLength(1); j++)
                {
                    Result[i, j] = values[items[i].Position, j];
                }
            }
        }

        /// <summary>
        /// Output column j is original column items[j].Position, with rows kept in place.
        /// </summary>
        private void FillFinalColValues(object[,] Result, TKeyItem[] items, object[,] values)
        {
            for (int i = 0; i < values.GetLength(0); i++)
            {
                for (int j = 0; j < values.GetLength(1); j++)
                {
                    Result[i, j] = values[i, items[j].Position];
                }
            }
        }

        /// <summary>
        /// Output row i is read from sheet row adr1.Row + Items[i].Position in the same column. The
        /// range height therefore has to equal the number of items.
        /// </summary>
        private void FillFinalRowRange(object[,] Result, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, TKeyItem[] Items, TAddress adr1, TAddress adr2)
        {
            for (int i = 0; i < adr2.Row - adr1.Row + 1; i++)
            {
                for (int j = 0; j < adr2.Col - adr1.Col + 1; j++)
                {
                    Result[i, j] = adr1.Xls.GetCellValueAndRecalc(adr1.Sheet, adr1.Row + Items[i].Position, adr1.Col + j, false, CalcState, CalcStack);
                }
            }
        }

        /// <summary>
        /// Output column j is read from sheet column adr1.Col + Items[j].Position in the same row.
        /// The range width therefore has to equal the number of items.
        /// </summary>
        private void FillFinalColRange(object[,] Result, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, TKeyItem[] Items, TAddress adr1, TAddress adr2)
        {
            for (int i = 0; i < adr2.Row - adr1.Row + 1; i++)
            {
                for (int j = 0; j < adr2.Col - adr1.Col + 1; j++)
                {
                    Result[i, j] = adr1.Xls.GetCellValueAndRecalc(adr1.Sheet, adr1.Row + i, adr1.Col + Items[j].Position, false, CalcState, CalcStack);
                }
            }
        }

        
    }
    #endregion
}
