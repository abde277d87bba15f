/*
 * Implements the SORTBY, SORT and UNIQUE spreadsheet functions and a public record describing a
 * function the engine implements. The two sort tokens override GetParameters and FillKeys of
 * TBaseSortToken. GetParameters pops the optional arguments from the token list, last argument
 * first, and validates them. FillKeys then builds one TKeyItem per row or column, holding the
 * values to sort on together with the sort orders. TCellArray gives SORTBY and UNIQUE one indexed
 * view over either a literal array or a sheet range, optionally transposed. TUniqueKey and
 * TUniqueValue use that view to compare rows and copy them into a result.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;
using FormulaConverter;

#pragma warning disable 1591 

namespace FlexCel.Core
{
    #region SortBy
    /// <summary>
    /// SORTBY token: sorts an array by one or more separate by-arrays, each paired with an optional
    /// order of 1 or -1.
    /// </summary>
    internal sealed class TSortByToken : TBaseSortToken
    {
        internal TSortByToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {

        }

        /// <summary>
        /// Arguments are evaluated from last to first, so each pass of the loop reads an order and
        /// then its by-array, walking the pairs backwards; the first argument stays unevaluated.
        /// Returning null means success, and any other returned object is the formula result, which
        /// is an error.
        /// </summary>
        protected override object GetParameters(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack,
           out bool byColumn, out TSortOrder[] SortOrder, out int[] Keys, out TCellArray[] Cells)
        {
            Keys = null;
            SortOrder = null;
            byColumn = false;
            Cells = null;

            int aArgumentCount = ArgumentCount;
            // Counts below 3 are rejected, as is any count where the count minus 3 is odd.
            // For example, 5 passes and 4 or 6 give #VALUE!.
            if (aArgumentCount < 3 || (aArgumentCount - 3) % 2 != 0) return TFlxFormulaErrorValue.ErrValue;

            // Gives the number of (by-array, order) pairs; 3 arguments give 1 and 7 give (7-1)/2 =
            // 3.
            int KeyCount = aArgumentCount < 4 ? 1 : (aArgumentCount - 1) / 2;

            SortOrder = new TSortOrder[KeyCount];
            Cells = new TCellArray[KeyCount];

            int w0 = -1;
            int h0 = -1;

            while (aArgumentCount > 1)
            {
                // Slot of the pair being read; with 5 arguments the first pass fills slot (5-3)/2
                // = 1 and the second fills slot 0, so the slots end up in written order.
                int orderpos = aArgumentCount > 3 ? (aArgumentCount - 3) / 2 : 0;

                if (aArgumentCount > 2)
                {
                    object oOrder = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                    if (oOrder is TFlxFormulaErrorValue) return oOrder;

                    TFlxFormulaErrorValue error;
                    int iOrder = 1;
                    // An omitted order keeps iOrder at 1, which is ascending.
                    if (!(oOrder is TMissingArg))
                    {
                        if (!GetInt(oOrder, out iOrder, out error))
                        {
                            return error;
                        }
                    }

                    // Any order other than 1 or -1, such as 0 or 2, gives #VALUE!.
                    if (iOrder != 1 && iOrder != -1) return TFlxFormulaErrorValue.ErrValue;
                    SortOrder[orderpos] = GetOrder(iOrder);
                }

                //Getting the array. In sortby it has to be 1 row or column, but we don't check for it yet to allow it to work with defined names. We'll check later.
                TAddress adr1;
                TAddress adr2;
                object[,] values;
                // Yields either a range (adr1, adr2) or a literal array (values) for the by-array;
                // a failure is returned as the formula error.
                TFlxFormulaErrorValue error3 = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out adr1, out adr2, out values, TFlxFormulaErrorValue.ErrValue, false, false, false);

                if (error3 != TFlxFormulaErrorValue.ErrNone) return error3;

                int h;
                int w;
                object TempError;
                if (!CalcArraySize(adr1, adr2, values, out w, out h, out TempError)) return TempError;

                // A one-column by-array sets byColumn; the caller receives the value from the last
                // array evaluated, which is the first by-array.
                byColumn = w == 1;

                if (w0 == -1)
                {
                    // While w0 is -1, a by-array must be a single row or a single column; a 2x2
                    // block gives #VALUE!.
                    if (h != 1 && w != 1) return TFlxFormulaErrorValue.ErrValue;
                }
                else //after first cell, we need all of them to be the same size.
                {
                    if (h != w0 || w != h0) return TFlxFormulaErrorValue.ErrValue;
                }

                // Each by-array is wrapped so FillKeys can read it by index, whether it came from
                // cells or from an array.
                Cells[orderpos] = new TCellArray(wi, CalcState, CalcStack, values, adr1, adr2, byColumn);


                // Skips past the order and by-array just consumed; the loop stops when only the
                // data argument is left.
                aArgumentCount -= 2;

            }

            return null;
        }

        /// <summary>
        /// Builds one key per item: item i takes the i-th value of every by-array, in pair order,
        /// so the first pair is the primary sort key.
        /// </summary>
        protected override object FillKeys(TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, TAddress adr1, bool byColumn, TKeyItem[] Items, TAddress adr2, int[] Keys,
            TSortOrder[] SortOrder, object[,] values, TCellArray[] Cells)
        {
            for (int i = 0; i < Items.Length; i++)
            {
                object[] CellValues = new object[Cells.Length];
                for (int c = 0; c < Cells.Length; c++)
                {
                    // Every by-array must have exactly as many entries as there are items to sort,
                    // otherwise the result is #REF!.
                    if (Cells[c].GetLength(0) != Items.Length) return TFlxFormulaErrorValue.ErrRef;
                    CellValues[c] = Cells[c].Get(i, 0);
                }

                Items[i] = new TKeyItem(i, CellValues, SortOrder, null, wi.Xls.OptionsDates1904);
            }

            return null;
        }
    }
    #endregion

    #region Sort

    /// <summary>
    /// SORT token: sorts an array by key columns, or key rows, picked by 1-based index, each with
    /// its own order or one shared order.
    /// </summary>
    internal sealed class TSortToken : TBaseSortToken
    {

        internal TSortToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {

        }

        /// <summary>
        /// Pops by_col, then sort_order, then sort_index, in reverse argument order; each is read
        /// only when the argument count shows it was given, and the array argument is left for the
        /// caller.
        /// </summary>
        protected override object GetParameters(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack,
            out bool byColumn, out TSortOrder[] SortOrder, out int[] Keys, out TCellArray[] Cells)
        {
            Keys = null;
            Cells = null;

            SortOrder = null;
            byColumn = false;

            if (ArgumentCount > 3)
            {
                object oCol = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (oCol is TFlxFormulaErrorValue) return oCol;

                // A missing or null by_col argument leaves byColumn false, which means rows are
                // sorted.
                if (oCol != null && !(oCol is TMissingArg))
                {
                    if (!ExtToBool(oCol, out byColumn))
                    {
                        return TFlxFormulaErrorValue.ErrValue;
                    }
                }
            }

            // Without a sort_order argument this single entry keeps the enum's default value.
            TSortOrder[] NewSortOrder = new TSortOrder[1];
            if (ArgumentCount > 2)
            {
                object oSortOrder = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (oSortOrder is TFlxFormulaErrorValue) return oSortOrder;

                // ReadParameter takes a scalar or an array: the first callback sizes the result to
                // the element count, and the second stores each element, returning false for a
                // value it rejects.
                TFlxFormulaErrorValue GetOrderError = ReadParameter(oSortOrder, delegate(int cnt)
                {
                    NewSortOrder = new TSortOrder[cnt];
                },
                delegate(int position, int order)
                {
                    if (order == 1 || order == -1)
                    {
                        NewSortOrder[position] = GetOrder(order);
                        return true;
                    }
                    return false;
                });

                if (GetOrderError != TFlxFormulaErrorValue.ErrNone) return GetOrderError;
            }
            SortOrder = NewSortOrder;

            // The default key is index 1, the first column, or the first row when sorting by
            // column.
            int[] NewKeys = new int[] { 1 };
            if (ArgumentCount > 1)
            {
                object oKeys = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (oKeys is TFlxFormulaErrorValue) return oKeys;

                TFlxFormulaErrorValue GetOrderError = ReadParameter(oKeys, delegate(int cnt)
                {
                    NewKeys = new int[cnt];
                },
                delegate(int position, int colindex)
                {
                    // Only the lower bound is checked here; an index past the data's width is
                    // caught later by the Fill methods.
                    if (colindex < 1) return false;
                    NewKeys[position] = colindex;
                    return true;
                });

                if (GetOrderError != TFlxFormulaErrorValue.ErrNone) return GetOrderError;
            }
            Keys = NewKeys;

            // One order applies to every key: SORT(A1:C9, {1,3}, -1) turns SortOrder into two
            // descending entries.
            if (SortOrder.Length == 1)
            {
                if (Keys.Length > 1)
                {
                    TSortOrder StandardOrder = SortOrder[0];
                    SortOrder = new TSortOrder[Keys.Length];
                    for (int i = 0; i < SortOrder.Length; i++)
                    {
                        SortOrder[i] = StandardOrder;
                    }
                }
            }

            // A count mismatch left after that broadcast, such as keys {1,2} with orders {1,-1,1},
            // gives #VALUE!.
            if (SortOrder.Length != Keys.Length) return TFlxFormulaErrorValue.ErrValue;
            return null;
        }

        /// <summary>
        /// Chooses among four fill routines, depending on whether the data is a sheet range or a
        /// literal array and whether rows or columns are sorted. An out-of-range key index, or data
        /// that is neither a range nor an array, gives #NAME?.
        /// </summary>
        protected override object FillKeys(TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, TAddress adr1, bool byColumn, TKeyItem[] Items, TAddress adr2, int[] Keys, 
            TSortOrder[] SortOrder, object[,] values, TCellArray[] Cells)
        {
            if (adr1 != null)
            {
                if (byColumn)
                {
                    if (!FillColRange(wi, CalcState, CalcStack, Items, adr1, adr2, Keys, SortOrder)) return TFlxFormulaErrorValue.ErrName;
                }
                else
                {
                    if (!FillRowRange(wi, CalcState, CalcStack, Items, adr1, adr2, Keys, SortOrder)) return TFlxFormulaErrorValue.ErrName;
                }
            }
            else if (values != null)
            {
                if (byColumn)
                {
                    if (!FillColValues(Items, values, Keys, SortOrder, wi.Xls.OptionsDates1904)) return TFlxFormulaErrorValue.ErrName;
                }
                else
                {
                    if (!FillRowValues(Items, values, Keys, SortOrder, wi.Xls.OptionsDates1904)) return TFlxFormulaErrorValue.ErrName;
                }
            }
            else
            {
                return TFlxFormulaErrorValue.ErrName;
            }

            return null;
        }

        /// <summary>
        /// Each sheet row becomes one item, numbered from 0 relative to adr1.Row; key c selects the
        /// column adr1.Col + Keys[c] - 1, so with data starting at B2, key 2 reads column C.
        /// </summary>
        private static bool FillRowRange(TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, TKeyItem[] Items, TAddress adr1, TAddress adr2, int[] Keys, TSortOrder[] SortOrder)
        {
            for (int i = adr1.Row; i <= adr2.Row; i++)
            {
                object[] CellValues = new object[Keys.Length];
                for (int c = 0; c < Keys.Length; c++)
                {
                    // A key larger than the range width, such as 4 for a 3-column range, fails the
                    // whole fill.
                    if (Keys[c] <= 0 || Keys[c] > adr2.Col - adr1.Col + 1) return false;
                    // Reads the cell through GetCellValueAndRecalc, passing the shared calculation
                    // state so that dependent formulas are evaluated first.
                    CellValues[c] = adr1.Xls.GetCellValueAndRecalc(adr1.Sheet, i, adr1.Col + Keys[c] - 1, true, CalcState, CalcStack);
                }

                Items[i - adr1.Row] = new TKeyItem(i - adr1.Row, CellValues, SortOrder, null, wi.Xls.OptionsDates1904);
            }

            return true;
        }

        /// <summary>
        /// Column-wise counterpart of FillRowRange: each sheet column is an item, and key c picks
        /// the row adr1.Row + Keys[c] - 1.
        /// </summary>
        private static bool FillColRange(TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, TKeyItem[] Items, TAddress adr1, TAddress adr2, int[] Keys, TSortOrder[] SortOrder)
        {
            for (int i = adr1.Col; i <= adr2.Col; i++)
            {
                object[] CellValues = new object[Keys.Length];
                for (int c = 0; c < Keys.Length; c++)
                {
                    if (Keys[c] <= 0 || Keys[c] > adr2.Row - adr1.Row + 1) return false;
                    CellValues[c] = adr1.Xls.GetCellValueAndRecalc(adr1.Sheet, adr1.Row + Keys[c] - 1, i, true, CalcState, CalcStack);
                }

                Items[i - adr1.Col] = new TKeyItem(i - adr1.Col, CellValues, SortOrder, null, wi.Xls.OptionsDates1904);
            }

            return true;
        }

        /// <summary>
        /// Same as FillRowRange, but for a literal array: row i of DataValues is item i, and key k
        /// reads element [i, k-1].
        /// </summary>
        private static bool FillRowValues(TKeyItem[] Items, object[,] DataValues, int[] Keys, TSortOrder[] SortOrder, bool OptionsDates1904)
        {
            for (int i = 0; i < DataValues.GetLength(0); i++)
            {
                object[] CellValues = new object[Keys.Length];
                for (int c = 0; c < Keys.Length; c++)
                {
                    if (Keys[c] <= 0 || Keys[c] > DataValues.GetLength(1)) return false;
                    CellValues[c] = DataValues[i, Keys[c] - 1];
                }

                Items[i] = new TKeyItem(i, CellValues, SortOrder, null, OptionsDates1904);
            }

            return true;
        }
        /// <summary>
        /// Column-wise version for a literal array: column i is item i, and key k reads element
        /// [k-1, i].
        /// </summary>
        private static bool FillColValues(TKeyItem[] Items, object[,] DataValues, int[] Keys, TSortOrder[] SortOrder, bool OptionsDates1904)
        {
            for (int i = 0; i < DataValues.GetLength(1); i++)
            {
                object[] CellValues = new object[Keys.Length];
                for (int c = 0; c < Keys.Length; c++)
                {
                    if (Keys[c] <= 0 || Keys[c] > DataValues.GetLength(0)) return false;
                    CellValues[c] = DataValues[Keys[c] - 1, i];
                }

                Items[i] = new TKeyItem(i, CellValues, SortOrder, null, OptionsDates1904);
            }

            return true;
        }
    }

    #endregion

    #region Unique

    /// <summary>
    /// Indexed view over either a literal array (Values is not null) or a sheet range from adr1 to
    /// adr2. Transpose swaps the row and column indexes, so callers can always walk items along
    /// dimension 0.
    /// </summary>
    internal sealed class TCellArray
    {
        internal readonly TWorkbookInfo wi;
        internal readonly TCalcState CalcState;
        internal readonly TCalcStack CalcStack;
        internal readonly object[,] Values;
        internal readonly TAddress adr1;
        internal readonly TAddress adr2;
        internal readonly bool Transpose;
        internal TCellArray(TWorkbookInfo aWi, TCalcState aCalcState, TCalcStack aCalcStack, object[,] aValues, TAddress aAdr1, TAddress aAdr2, bool aTranspose)
        {
            wi = aWi;
            CalcState = aCalcState;
            CalcStack = aCalcStack;
            Values = aValues;
            adr1 = aAdr1;
            adr2 = aAdr2;
            Transpose = aTranspose;
        }

        /// <summary>
        /// Indexes are 0-based and relative to the top-left cell; for a transposed range starting
        /// at B3, Get(2, 0) reads row 3 + 0, column B + 2, which is D3.
        /// </summary>
        public object Get(int row, int col)
        {
            if (Transpose)
            {
                if (Values != null) return Values[col, row];
                return adr1.Xls.GetCellValueAndRecalc(adr1.Sheet, adr1.Row + col, adr1.Col + row, true, CalcState, CalcStack);
            }
            else
            {
                if (Values != null) return Values[row, col];
                return adr1.Xls.GetCellValueAndRecalc(adr1.Sheet, adr1.Row + row, adr1.Col + col, true, CalcState, CalcStack);
            }
        }

        /// <summary>
        /// Transposed views swap the dimensions: a 5-row by 2-column source reports GetLength(0) =
        /// 2 and GetLength(1) = 5. Any dimension other than 0 or 1 gives 0 for a range.
        /// </summary>
        public int GetLength(int dimension)
        {
            if(Transpose)
            {
                int valDim = dimension == 0 ? 1 : 0;
                if (Values != null) return Values.GetLength(valDim);
                switch (dimension)
                {
                    case 0: return adr2.Col - adr1.Col + 1;
                    case 1: return adr2.Row - adr1.Row + 1;
                    default: return 0;
                }
            }
            else
            {
                if (Values != null) return Values.GetLength(dimension);
                switch (dimension)
                {
                    case 0: return adr2.Row - adr1.Row + 1;
                    case 1: return adr2.Col - adr1.Col + 1;
                    default: return 0;
                }
            }
        }
    }

    /// <summary>
    /// Hash key for one row of a TCellArray, used to find duplicate rows; two keys can match only
    /// when they share the same TCellArray instance.
    /// </summary>
    internal sealed class TUniqueKey
    {
        public readonly TCellArray Values;

        public int Row;

        public TUniqueKey(TCellArray aValues, int aRow)
        {
            Values = aValues;
            Row = aRow;
        }

        public override bool Equals(object obj)
        {
            if ((object)this == obj) return true;
            TUniqueKey comp = obj as TUniqueKey;
            if (comp == null) return false;
            // Keys from different TCellArray objects are never equal, even when their cell values
            // match.
            if (Values != comp.Values) return false;
            // The same row is trivially equal; otherwise every column is compared with
            // EqualValues.
            if (Row == comp.Row) return true;
            for (int c = 0; c < Values.GetLength(1); c++)
            {
                object v1 = Values.Get(Row, c);
                object v2 = comp.Values.Get(comp.Row, c);
                if (!EqualValues(v1, v2)) return false;
            }

            return true;
        }

        /// <summary>
        /// Combines the hashes of every column of the row in column order, so equal rows give equal
        /// hashes.
        /// </summary>
        public override int GetHashCode()
        {
            int res = 0;
            for (int c = 0; c < Values.GetLength(1); c++)
            {
                object v1 = Values.Get(Row, c);
                int hash = GetHash(v1);
                res = HashCoder.IncrementalHash(res, hash, c);
            }

            return res;
        }

        private int GetHash(object v1)
        {
            if (v1 == null) return 0;
            if (v1 is string) 
            {
                // Strings are hashed ignoring case in the current culture, which matches the
                // comparison used by EqualValues, so "Abc" and "ABC" land in the same bucket.
                return StringComparer.CurrentCultureIgnoreCase.GetHashCode((string)v1);
            }

            return v1.GetHashCode();
        }

        /// <summary>
        /// Errors match only the same error, null matches only null, doubles compare numerically,
        /// strings compare ignoring case in the current culture, and bools compare by value. A
        /// double against a non-double, and any value of another type, compares unequal.
        /// </summary>
        internal static bool EqualValues(object v1, object v2)
        {
            if (v1 is TFlxFormulaErrorValue)
            {
                if (!(v2 is TFlxFormulaErrorValue)) return false;
                return (TFlxFormulaErrorValue)v1 == (TFlxFormulaErrorValue)v2;
            }
            if (v2 is TFlxFormulaErrorValue) return false;

            if (v1 == null)
            {
                return v2 == null;
            }
            if (v2 == null)
            {
                return false;
            }

            if (v1 is double)
            {
                if (v2 is double) return (double)v1 == (double)v2;
            }

            if (v1 is string)
            {
                if (v2 is string) return string.Compare((string)v1, (string)v2, StringComparison.CurrentCultureIgnoreCase) == 0;
                return false;
            }
            if (v1 is bool)
            {
                if (v2 is bool) return (bool)v1 == (bool)v2;
                return false;
            }

            return false;
        }
    }

    /// <summary>
    /// A row selected for the UNIQUE result; Skip marks a row to leave out, and CountOnlyOnce
    /// counts only the rows without it.
    /// </summary>
    internal sealed class TUniqueValue
    {
        public readonly int Row;
        public bool Skip;

        public TUniqueValue(int aRow, bool aSkip)
        {
            Row = aRow;
            Skip = aSkip;
        }

        /// <summary>
        /// Copies row Row of values into result row rowResult, or into result column rowResult when
        /// the view is transposed; the width copied comes from the Result array's size.
        /// </summary>
        public void Fill(object[,] Result, TCellArray values, int rowResult)
        {
            if (values.Transpose)
            {
                for (int c = 0; c < Result.GetLength(0); c++)
                {
                    Result[c, rowResult] = values.Get(Row, c);
                }
            }
            else
            {
                for (int c = 0; c < Result.GetLength(1); c++)
                {
                    Result[rowResult, c] = values.Get(Row, c);
                }
            }
        }

    }

    internal sealed partial class TUniqueToken : TBaseFunctionToken
    {
        internal TUniqueToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {
        }

        /// <summary>
        /// Pops exactly_once, then by_col, then the array, in reverse argument order; a missing or
        /// null flag stays false, and a flag that cannot be read as a bool gives #VALUE!.
        /// </summary>
        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            bool ExactlyOnce = false;
            if (ArgumentCount > 2)
            {
                object oExOnce = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (oExOnce is TFlxFormulaErrorValue) return oExOnce;
                if (oExOnce != null && !(oExOnce is TMissingArg))
                {
                    if (!ExtToBool(oExOnce, out ExactlyOnce))
                    {
                        return TFlxFormulaErrorValue.ErrValue;
                    }
                }
            }

            bool byColumn = false;
            if (ArgumentCount > 1)
            {
                object oCol = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (oCol is TFlxFormulaErrorValue) return oCol;

                if (oCol != null && !(oCol is TMissingArg))
                {
                    if (!ExtToBool(oCol, out byColumn))
                    {
                        return TFlxFormulaErrorValue.ErrValue;
                    }
                }
            }

            object[,] values;
            TAddress adr1;
            TAddress adr2;
            TFlxFormulaErrorValue error = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out adr1, out adr2,
                out values, TFlxFormulaErrorValue.ErrValue, false, false, false);
            if (error != TFlxFormulaErrorValue.ErrNone) return error;

            // byColumn becomes the view's Transpose flag, so columns are compared as if they were
            // rows.
            TCellArray data = new TCellArray(wi, CalcState, CalcStack, values, adr1, adr2, byColumn);
            return GetUniques(data, ExactlyOnce);
        }

        /// <summary>
        /// Counts the rows not marked Skip, which gives the number of rows the result will hold.
        /// </summary>
        private int CountOnlyOnce(List<TUniqueValue> ResultList)
        {
            int Cnt = 0;
            for (int i = 0; i < ResultList.Count; i++)
            {
                if (ResultList[i].Skip) continue;
                Cnt++;
            }
            return Cnt;
        }
    }
    #endregion

    #region All functions
    /// <summary>
    /// Represents a function implemented by FlexCel. See <see cref="TCalcEngine.GetFunctions"/>
    /// </summary>
    public class TImplementedFunction
    {
        /// <summary>
        /// Backing fields for the public properties; the setters store any value as given, with no
        /// range checks.
        /// </summary>
        private int FId;
        private string FFunctionName;
        private int FMinArgCount;
        private int FMaxArgCount;

        /// <summary>
        /// Creates a new instance of <see cref="TImplementedFunction"/>
        /// </summary>
        /// <param name="aId">Id of the function. See <see cref="Ptg"/></param>
        /// <param name="aFunctionName">Name of the function. See <see cref="TTokenIds.GetTokenName(Ptg)"/></param>
        /// <param name="aMinArgCount">Minimum number of arguments of the function</param>
        /// <param name="aMaxArgCount">Maximum number of arguments of the function</param>
        public TImplementedFunction(int aId, string aFunctionName, int aMinArgCount, int aMaxArgCount)
        {
            Id = aId;
            FunctionName = aFunctionName;
            FMinArgCount = aMinArgCount;
            FMaxArgCount = aMaxArgCount;
        }
        ///<summary>
        /// Id of the function. See <see cref="Ptg"/>
        ///</summary>
        public int Id
        {
            get
            {
                return FId;
            }
            set
            {
                FId = value;
            }
        }

        ///<summary>
        /// Name of the function. See <see cref="TTokenIds.GetTokenName(Ptg)"/>
        ///</summary>
        public string FunctionName
        {
            get
            {
                return FFunctionName;
            }
            set
            {
                FFunctionName = value;
            }
        }
        ///<summary>
        /// Minimum number of arguments of the function
        ///</summary>
        public int MinArgCount
        {
            get
            {
                return FMinArgCount;
            }
            set
            {
                FMinArgCount = value;
            }
        }
        ///<summary>
        /// Maximum number of arguments of the function
        ///</summary>
        public int MaxArgCount
        {
            get
            {
                return FMaxArgCount;
            }
            set
            {
                FMaxArgCount = value;
            }
        }
    }
    #endregion
}
