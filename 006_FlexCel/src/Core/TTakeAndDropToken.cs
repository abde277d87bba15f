/*
 * Evaluates two functions that keep a block from one corner of a range or array: take keeps the
 * given number of rows and columns, and drop removes them. Arguments come off the list last to
 * first: an optional column count, the row count, then the source. Both share Evaluate and differ
 * only in ConvertTakeToDrop, which turns a drop count into the equivalent take count. A positive
 * count then keeps lines from the start and a negative one keeps them from the end. A missing
 * count keeps that whole dimension.
 */
using System;

namespace FlexCel.Core
{
    abstract class TTakeAndDropToken : TBaseFunctionToken
    {
        internal TTakeAndDropToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {
        }

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            bool takeCols = false;
            int takeColCount = 0;

            bool takeRows = false;
            int takeRowCount = 0;

            // The column count exists only when there are three or more arguments; a missing one
            // leaves takeCols false.
            if (ArgumentCount > 2)
            {
                object takeColCountObj = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (takeColCountObj is TFlxFormulaErrorValue) return takeColCountObj;
                if (!(takeColCountObj is TMissingArg))
                {
                    TFlxFormulaErrorValue retVal;
                    if (!TBaseParsedToken.GetInt(takeColCountObj, out takeColCount, out retVal))
                        return retVal;
                    takeCols = true;
                }
            }
            object takeRowCountObj = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
            if (takeRowCountObj is TFlxFormulaErrorValue) return takeRowCountObj;
            if (!(takeRowCountObj is TMissingArg))
            {
                TFlxFormulaErrorValue retVal;
                if (!TBaseParsedToken.GetInt(takeRowCountObj, out takeRowCount, out retVal))
                    return retVal;
                takeRows = true;
            }

            object[,] rangeValues;
            TAddress adr1;
            TAddress adr2;

            TFlxFormulaErrorValue val = TBaseParsedToken.GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out adr1, out adr2, out rangeValues, TFlxFormulaErrorValue.ErrNA, false, false, false);
            if (val != TFlxFormulaErrorValue.ErrOk)
                return val;

            int rowCount, colCount;
            object retObj;

            if (!TBaseParsedToken.CalcArraySize(adr1, adr2, rangeValues, out rowCount, out colCount, out retObj)) return retObj;

            // An empty source gives #VALUE!.
            if (colCount <= 0 || rowCount <= 0) return TFlxFormulaErrorValue.ErrValue;

            if (takeCols)
            {
                takeColCount = ConvertTakeToDrop(takeColCount, colCount);
                // A count that converts to 0 gives #VALUE!: this covers take 0 and dropping at
                // least as many lines as the source has.
                if (takeColCount == 0) return TFlxFormulaErrorValue.ErrValue;
            }

            if (takeRows)
            {
                takeRowCount = ConvertTakeToDrop(takeRowCount, rowCount);
                if (takeRowCount == 0) return TFlxFormulaErrorValue.ErrValue;
            }

            // The magnitude is clamped to the source size, so taking 10 rows of a 4-row source
            // returns all 4.
            int takenCols = takeCols ? Math.Min(Math.Abs(takeColCount), colCount) : colCount;
            int takenRows = takeRows ? Math.Min(Math.Abs(takeRowCount), rowCount) : rowCount;

            object[,] ret = new object[takenRows, takenCols];
            if (adr1 != null)
            {
                // Negative counts anchor at the bottom-right corner. For rows 3 to 7 and a count
                // of -2, takenRows is 2 and row0 = 7 - 2 + 1 = 6, so rows 6 and 7 are read. A
                // missing count stays 0, counts as non-negative and starts at adr1.
                int row0 = takeRowCount >= 0 ? adr1.Row: (adr2.Row - takenRows + 1);
                int col0 = takeColCount >= 0 ? adr1.Col : (adr2.Col - takenCols + 1);
                for (int i = 0; i < takenRows; i++)
                {
                    for (int j = 0; j < takenCols; j++)
                    {
                        object cell = adr1.Xls.GetCellValueAndRecalc(adr1.Sheet, row0 + i, col0 + j, 0, CalcState, CalcStack);                        
                        ret[i, j] = cell;
                    }
                }
            }
            else
            {
                // The array case uses the same rule on 0-based bounds: 5 rows with a count of -2
                // start at index 3.
                int row0 = takeRowCount >= 0 ? 0 : (rangeValues.GetLength(0) - takenRows);
                int col0 = takeColCount >= 0 ? 0 : (rangeValues.GetLength(1) - takenCols);
                for (int i = 0; i < takenRows; i++)
                {
                    for (int j = 0; j < takenCols; j++)
                    {
                        object val0 = rangeValues[row0 + i, col0 + j];
                        ret[i, j] = val0;
                    }
                }
            }

            return ret;
        }


        /// <summary>
        /// Maps the user's count for one dimension to a signed take count; 0 means the request is
        /// invalid.
        /// </summary>
        protected abstract int ConvertTakeToDrop(int rows, int rangeCount);
    }

    sealed class TTakeToken : TTakeAndDropToken
    {
        internal TTakeToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {
        }


        /// <summary>
        /// Take counts are used as given.
        /// </summary>
        protected override int ConvertTakeToDrop(int rows, int rangeCount)
        {
            return rows;
        }
    }

    sealed class TDropToken : TTakeAndDropToken
    {
        internal TDropToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {
        }


        protected override int ConvertTakeToDrop(int rows, int rangeCount)
        {
            // Dropping every line or more leaves nothing, which is signalled as 0.
            if (Math.Abs(rows) >= rangeCount ) return 0;
            if (rows > 0)
            {
                // Dropping n lines from the start keeps the last count - n lines, expressed as a
                // negative take: dropping 2 of 5 gives 2 - 5 = -3. checked makes an overflow throw
                // instead of wrapping.
                return checked(rows - rangeCount);
            }
            
            // Dropping from the end keeps the first lines: dropping -2 of 5 gives 5 + -2 = 3.
            return checked(rangeCount + rows);
        }
    }
}
