/*
 * Evaluates functions that pick whole rows or whole columns out of a range or array by 1-based
 * index, where a negative index counts from the end. The shared Evaluate reads the index arguments
 * and then the source, and checks sizes. It then lets the subclass allocate the result and copy
 * each chosen line. A range source is read cell by cell from the sheet; an array source is copied
 * from memory. TChooseRowsToken treats the indexes as rows and TChooseColsToken treats the same
 * values as columns, although the parameter names say Row in both.
 */
using System;
using System.Collections.Generic;

namespace FlexCel.Core
{
    /// <summary>
    /// Holds the evaluation shared by both functions; subclasses only decide the result shape and
    /// how one index maps to cells.
    /// </summary>
    abstract class TChooseRowColToken : TBaseFunctionToken
    {
        internal TChooseRowColToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {
        }

        /// <summary>
        /// Arguments come off the token list last to first, so the ArgumentCount - 1 index
        /// arguments are read before the source, which is evaluated last. Any error value among the
        /// indexes is returned at once.
        /// </summary>
        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            List<int> rows = new List<int>(ArgumentCount);
            for (int i = 0; i < ArgumentCount - 1; i++)
            {
                object r = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (r is TFlxFormulaErrorValue) return r;
                object[,] cells = r as object[,];
                if (cells != null)
                {
                    // An array of indexes must be a single row or a single column, so a 2x2 array
                    // gives #VALUE!. Its cells are walked back to front, so they join rows in the
                    // same reversed order as the scalar arguments.
                    if (cells.GetLength(0) != 1 && cells.GetLength(1) != 1 ) return TFlxFormulaErrorValue.ErrValue;
                    int row;

                    for (int j = cells.GetLength(0) - 1; j >= 0; j--)
                    {
                        for (int k = cells.GetLength(1) - 1; k >= 0; k--)
                        {
                            TFlxFormulaErrorValue retVal;
                            // Each element must convert to an integer; otherwise the conversion's
                            // own error is returned.
                            if (!TBaseParsedToken.GetInt(cells[j, k], out row, out retVal))
                                return retVal;
                            rows.Add(row);
                        }
                    }
                    continue;
                }

                int rw;
                TFlxFormulaErrorValue retErr;
                if (!TBaseParsedToken.GetInt(r, out rw, out retErr))
                    return retErr;
                rows.Add(rw);

            }

            object[,] rangeValues;
            TAddress adr1;
            TAddress adr2;

            // Reads the source, the final value on the list. Afterwards a non-null adr1 marks the
            // range case and a null one the array case, which the branch below relies on.
            TFlxFormulaErrorValue val = TBaseParsedToken.GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out adr1, out adr2, out rangeValues, TFlxFormulaErrorValue.ErrNA, false, false, false);
            if (val != TFlxFormulaErrorValue.ErrOk)
                return val;

            int rowCount, colCount;
            object retObj;

            // The source size is checked before the index count, so a failing source wins over an
            // empty index list.
            if (!TBaseParsedToken.CalcArraySize(adr1, adr2, rangeValues, out rowCount, out colCount, out retObj)) return retObj;
            if (rows.Count == 0) return TFlxFormulaErrorValue.ErrValue;

            // The subclass sizes the result: chosen-count rows by source width for rows, or source
            // height by chosen-count columns for columns.
            object[,] ret = CreateResult(rowCount, colCount, rows.Count);

            if (adr1 != null)
            {
                //excel works from last to first. If you send an invalid index in the second row it will fail, even if fix it on the first.
                for (int i = rows.Count - 1; i >= 0; i--)
                {
                    TFlxFormulaErrorValue err = AddRowCol(rows.Count - i - 1, rows[i], ret, wi, CalcStack, CalcState, adr1, adr2);
                    // The first bad index stops evaluation; no partial result is returned.
                    if (err != TFlxFormulaErrorValue.ErrOk) return err;
                }
            }
            else
            {
                for (int i = rows.Count - 1; i >= 0; i--)
                {
                    TFlxFormulaErrorValue err = AddRowColVal(rows.Count - i - 1, rows[i], ret, rangeValues);
                    if (err != TFlxFormulaErrorValue.ErrOk) return err;
                }
            }

            return ret;
        }

        /// <summary>
        /// Allocates the output from the source height and width and the number of chosen indexes.
        /// </summary>
        protected abstract object[,] CreateResult(int rangeRowCount, int rangeColCount, int rowsCount);
        /// <summary>
        /// Copies one chosen line from the worksheet into result position RowInResult; returns
        /// #VALUE! for index 0 or an index outside the range.
        /// </summary>
        protected abstract TFlxFormulaErrorValue AddRowCol(int RowInResult, int RowNumber, object[,] ArrResult, TWorkbookInfo wi, TCalcStack CalcStack, TCalcState CalcState, TAddress adr1, TAddress adr2);
        /// <summary>
        /// Same as AddRowCol, but copies from an in-memory array.
        /// </summary>
        protected abstract TFlxFormulaErrorValue AddRowColVal(int RowInResult, int RowNumber, object[,] ArrResult, object[,] values);
    }

    /// <summary>
    /// Chooses rows: the output keeps the full source width and has one row per index.
    /// </summary>
    sealed class TChooseRowsToken: TChooseRowColToken
    {
        #region Constructors
        internal TChooseRowsToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {

        }
        #endregion



        protected override object[,] CreateResult(int rangeRowCount, int rangeColCount, int rowsCount)
        {
            return new object[rowsCount, rangeColCount];
        }

        protected override TFlxFormulaErrorValue AddRowCol(int RowInResult, int RowNumber, object[,] ArrResult, TWorkbookInfo wi, TCalcStack CalcStack, TCalcState CalcState, TAddress adr1, TAddress adr2)
        {
            // The index must be nonzero and no larger than the range height in absolute value.
            // Positive counts from the top and negative from the bottom: for rows 3 to 7, index 2
            // maps to row 4, -1 to row 7 and -5 to row 3.
            if (RowNumber == 0 || Math.Abs(RowNumber) > adr2.Row - adr1.Row + 1) return TFlxFormulaErrorValue.ErrValue;
            int row = RowNumber > 0 ? adr1.Row + RowNumber - 1 : adr2.Row + RowNumber + 1;
            for (int i = 0; i < adr2.Col - adr1.Col + 1; i++)
            {
                // Every column of the range, starting at adr1.Col, is fetched with
                // GetCellValueAndRecalc.
                ArrResult[RowInResult, i] = adr1.Xls.GetCellValueAndRecalc(adr1.Sheet, row, adr1.Col + i, 0, CalcState, CalcStack);
            }
            return TFlxFormulaErrorValue.ErrOk;
        }

        protected override TFlxFormulaErrorValue AddRowColVal(int RowInResult, int RowNumber, object[,] ArrResult, object[,] values)
        {
            // Same rule on 0-based array rows: for a 5-row array, 1 maps to index 0 and -1 to 5 +
            // -1 = 4.
            if (RowNumber == 0 || Math.Abs(RowNumber) > values.GetLength(0)) return TFlxFormulaErrorValue.ErrValue;
            int row = RowNumber > 0 ? RowNumber - 1 : values.GetLength(0) + RowNumber;
            for (int i = 0; i < values.GetLength(1); i++)
            {
                ArrResult[RowInResult, i] = values[row, i];
            }
            return TFlxFormulaErrorValue.ErrOk;
        }

    }

    /// <summary>
    /// Chooses columns with the same index rules; here RowNumber is a column index and RowInResult
    /// is a result column.
    /// </summary>
    sealed class TChooseColsToken : TChooseRowColToken
    {
        #region Constructors
        internal TChooseColsToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {

        }
        #endregion

        protected override object[,] CreateResult(int rangeRowCount, int rangeColCount, int rowsCount)
        {
            return new object[rangeRowCount, rowsCount];
        }

        protected override TFlxFormulaErrorValue AddRowCol(int RowInResult, int RowNumber, object[,] ArrResult, TWorkbookInfo wi, TCalcStack CalcStack, TCalcState CalcState, TAddress adr1, TAddress adr2)
        {
            // For columns 3 to 5, index 1 maps to column 3 and -1 to 5 + -1 + 1 = 5; index 4 or -4
            // gives #VALUE!.
            if (RowNumber == 0 || Math.Abs(RowNumber) > adr2.Col - adr1.Col + 1) return TFlxFormulaErrorValue.ErrValue;
            int col = RowNumber > 0 ? adr1.Col + RowNumber - 1 : adr2.Col + RowNumber + 1;
            for (int i = 0; i < adr2.Row - adr1.Row + 1; i++)
            {
                // Fills one result column from top to bottom with every row of the range.
                ArrResult[i, RowInResult] = adr1.Xls.GetCellValueAndRecalc(adr1.Sheet, adr1.Row + i, col, 0, CalcState, CalcStack);
            }
            return TFlxFormulaErrorValue.ErrOk;
        }

        protected override TFlxFormulaErrorValue AddRowColVal(int RowInResult, int RowNumber, object[,] ArrResult, object[,] values)
        {
            // For a 4-column array, -2 maps to 4 + -2 = 2, the third column.
            if (RowNumber == 0 || Math.Abs(RowNumber) > values.GetLength(1)) return TFlxFormulaErrorValue.ErrValue;
            int col = RowNumber > 0 ? RowNumber - 1 : values.GetLength(1) + RowNumber;
            for (int i = 0; i < values.GetLength(0); i++)
            {
                ArrResult[i, RowInResult] = values[i, col];
            }
            return TFlxFormulaErrorValue.ErrOk;
        }
    }
}
