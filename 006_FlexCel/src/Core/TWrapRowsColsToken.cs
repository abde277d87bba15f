/*
 * Evaluates functions that wrap a one-row or one-column range or array into a 2-D block of
 * fixed-size groups, padding the last group. Evaluate reads the padding, the wrap count and the
 * source, last argument first, then counts the cells. It walks them in row-major order, and
 * IncrementIndexes tracks index0 (group number) and index1 (position inside the group). Subclasses
 * set the result shape in CreateResult and decide in SetResult whether a group becomes a row or a
 * column. When one group can hold every cell, the source is returned as it is.
 */
using System;


namespace FlexCel.Core
{
    #region TWrapRowsColsToken

    /// <summary>
    /// WrapRowsToken.
    /// </summary>
    internal abstract class TWrapRowsColsToken : TBaseFunctionToken
    {
        #region Private Methods

        /// <summary>
        /// CreateResult must fit (CellCount - 1) / WrapCount + 1 groups of WrapCount cells;
        /// SetResult receives the group index first, then the position inside the group.
        /// </summary>
        protected abstract object[,] CreateResult(int CellCount, int WrapCount);
        protected abstract void SetResult(object[,] ArrResult, object cell, int index0, int index1);

        #endregion

        #region Constructors


        internal TWrapRowsColsToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {

        }
        #endregion

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {

            // The default padding is #N/A; a padding that is given is used even if it is an error
            // value.
            object fillWith = TFlxFormulaErrorValue.ErrNA;
            if (ArgumentCount > 2) //fillwith is optional
            {
                fillWith = FTokenList.EvaluateToken(wi, CalcState, CalcStack);

                //Excel does not evaluate the missing arg.
            }

            int wrapCount = 0;
            object oWrapCount = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
            if (oWrapCount is TFlxFormulaErrorValue) return oWrapCount;
            TFlxFormulaErrorValue retVal;
            if (!TBaseParsedToken.GetInt(oWrapCount, out wrapCount, out retVal))
                return retVal;

            // A zero or negative wrap count gives #N/A.
            if (wrapCount <= 0) return TFlxFormulaErrorValue.ErrNA;

            object[,] rangeValues;
            TAddress adr1;
            TAddress adr2;

            TFlxFormulaErrorValue val = TBaseParsedToken.GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out adr1, out adr2, out rangeValues, TFlxFormulaErrorValue.ErrNA, false, false, false);
            if (val != TFlxFormulaErrorValue.ErrOk)
                return val;

            int cellCount = 0;
            if (adr1 != null)
            {
                // A range that spans workbooks or sheets, or covers several rows and several
                // columns, gives #VALUE!.
                if (adr1.Xls != adr2.Xls || adr1.Sheet != adr2.Sheet)
                    return TFlxFormulaErrorValue.ErrValue;

                if (adr1.Row != adr2.Row && adr1.Col != adr2.Col)
                    return TFlxFormulaErrorValue.ErrValue;

                // Example: A1:A7 gives (6 + 1) * (0 + 1) = 7 cells.
                cellCount = (Math.Abs(adr2.Row - adr1.Row) + 1) * (Math.Abs(adr2.Col - adr1.Col) + 1);
            }
            else if (rangeValues != null)
            {
                if (rangeValues.GetLength(0) != 1 && rangeValues.GetLength(1) != 1)
                    return TFlxFormulaErrorValue.ErrValue;
                
                cellCount = rangeValues.GetLength(0) * rangeValues.GetLength(1);
            }
            else
                return TFlxFormulaErrorValue.ErrValue;

            // An empty source gives #VALUE!.
            if (cellCount == 0) return TFlxFormulaErrorValue.ErrValue;

            if (cellCount < 0) return TFlxFormulaErrorValue.ErrNum;

            // When one group holds every cell, the source is returned unchanged: either the array
            // itself, or the range read into a new array by GetArray.
            if (wrapCount >= cellCount)
            {
                if (rangeValues != null ) return rangeValues;
                return GetArray(wi, CalcState, CalcStack, adr1, adr2);
            }

            object[,] ArrResult = CreateResult(cellCount, wrapCount);

            if (adr1 != null)
            {
                int index0 = 0;
                int index1 = 0;
                for (int r = adr1.Row; r <= adr2.Row; r++)
                {
                    for (int c = adr1.Col; c <= adr2.Col; c++)
                    {
                        object cell = adr1.Xls.GetCellValueAndRecalc(adr1.Sheet, r, c, 0, CalcState, CalcStack);
                        SetResult(ArrResult, cell, index0, index1);
                        // Cells are placed in row-major order; with wrap count 3, the fourth cell
                        // lands at group 1, position 0.
                        IncrementIndexes(wrapCount, ref index0, ref index1);
                    }
                }

                // After 7 cells with wrap count 3, index0 is 2 and index1 is 1, so positions 1 and
                // 2 of group 2 are padded.
                if (cellCount > wrapCount)
                    PadArray(ArrResult, index0, index1, wrapCount, fillWith);
            }
            else
            {
                int index0 = 0;
                int index1 = 0;
                for (int r = 0; r < rangeValues.GetLength(0); r++)
                {
                    for (int c = 0; c < rangeValues.GetLength(1); c++)
                    {
                        object cell = rangeValues[r, c];
                        SetResult(ArrResult, cell, index0, index1);
                        IncrementIndexes(wrapCount, ref index0, ref index1);
                    }
                }

                if (cellCount > wrapCount)
                    PadArray(ArrResult, index0, index1, wrapCount, fillWith);
            }



            return ArrResult;

        }

        /// <summary>
        /// Reads every cell of the range into a new array indexed relative to adr1.
        /// </summary>
        private object GetArray(TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, TAddress adr1, TAddress adr2)
        {
            object[,] res = new object[adr2.Row - adr1.Row + 1, adr2.Col - adr1.Col + 1];
            for (int r = adr1.Row; r <= adr2.Row; r++)
            {
                for (int c = adr1.Col; c <= adr2.Col; c++)
                {
                    object cell = adr1.Xls.GetCellValueAndRecalc(adr1.Sheet, r, c, 0, CalcState, CalcStack);
                    res[r - adr1.Row, c - adr1.Col] = cell;
                }
            }

            return res;
        }

        private void PadArray(object[,] ArrResult, int index0, int index1, int wrapCount, object padWith)
        {
            // index1 is 0 when the last group was filled exactly, so there is nothing to pad.
            if (index1 == 0)
                return;

            for (int i = index1; i < wrapCount; i++)
            {
                SetResult(ArrResult, padWith, index0, i);
            }
        }

        /// <summary>
        /// Advances to the next slot, and after wrapCount cells moves to position 0 of the next
        /// group.
        /// </summary>
        private static void IncrementIndexes(int wrapCount, ref int index0, ref int index1)
        {
            index1++;
            if (index1 == wrapCount)
            {
                index1 = 0;
                index0++;
            }
        }

        
    }
    #endregion
}
