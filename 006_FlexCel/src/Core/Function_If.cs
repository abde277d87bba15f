/*
 * Evaluates conditional aggregate tokens, which sum, average, count, or take the minimum or
 * maximum of cells that pass one or more criteria. For the multi-criteria form, Evaluate reads
 * each criteria/range pair and an optional value range from the token list and checks that all the
 * ranges have the same size. It then hands everything to CalcOneArrayEntry. CalcValues scans the
 * first valid range through ProcessRange, and each cell goes through ProcessCell into a shared
 * TAverageValue. Each subclass accumulates that value in Process, adjusts it for unscanned cells
 * in ProcessFinal, and turns it into the result in GetFinalValue. The min and max variants reuse
 * Sum as the current extreme and ValueCount as a "value seen" flag.
 */
using System;

namespace FlexCel.Core
{
    #region RangeIfs
    internal abstract partial class TRangeIfsToken: TBaseRangeIfToken
    {
        /// <summary>
        /// Number of leading arguments that are not criteria pairs: 1 when a separate value range
        /// is read, 0 when the first criteria range also supplies the values.
        /// </summary>
        private readonly int FixedArgs;
        
        internal TRangeIfsToken(int ArgCount, Ptg aId, TFunctionParams aFuncData, int aFixedArgs): base(ArgCount, aId, aFuncData)
        {
            FixedArgs = aFixedArgs;
        }

        /// <summary>
        /// Called once after the scan with the number of cells visited and the cell count of the
        /// first valid range, so that cells never visited, such as rows past the sheet's row count,
        /// can still be accounted for.
        /// </summary>
        protected abstract void ProcessFinal(long ValuesProcessed, long TotalValues, ref TAverageValue ResultValue, int rr, int cc, TCriteriaAndAddressList CriteriaEval);

        /// <summary>
        /// Each pair is read criteria first and then its range, and the fixed value range is read
        /// after all pairs. The result is #N/A for an odd pair count, no pairs, or array-valued
        /// criteria. It is #VALUE! for 3D, multi-area, or mismatched-size references.
        /// </summary>
        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            TAddressOrErrorMatrix SumRange;
            // Indirect arrays are enabled only for the duration of this call, and the finally
            // block restores the caller's setting even on an early return.
            bool aiar = CalcState.AllowIndirectArrays;
            CalcState.AllowIndirectArrays = true;
            try
            {
                // Example: five arguments with FixedArgs 1 leave 4, so there are two pairs. Four
                // arguments leave 3, so the result is #N/A.
                if ((FArgCount - FixedArgs) % 2 != 0) return TFlxFormulaErrorValue.ErrNA;

                TCriteriaAndAddressList Criterias = new TCriteriaAndAddressList((FArgCount - FixedArgs) / 2);
                // Reached when FArgCount equals FixedArgs, which yields zero pairs.
                if (Criterias.Length < 1) return TFlxFormulaErrorValue.ErrNA;

                // rr/cc start at the workbook's full size so that FillArrayRange can only shrink
                // them to the smallest array dimension above 1. crr/ccc track the largest criteria
                // array and start at 1.
                int rr = wi.RowCount;
                int cc = wi.ColCount;
                int crr = 1;
                int ccc = 1;
                bool HasValueRanges = false;
                for (int i = 0; i < Criterias.Length; i++)
                {
                    bool HoldValues;
                    TValueCriteria[,] crt = GetCriteria(FTokenList, wi, CalcState, CalcStack, out HoldValues);
                    // Array-valued criteria cannot be used here, so the whole call fails instead
                    // of just one entry.
                    if (HoldValues) return TFlxFormulaErrorValue.ErrNA;
                    Criterias.SetCriteria(i, crt);
                    if (Criterias[i].Criteria.GetLength(0) > crr) crr = Criterias[i].Criteria.GetLength(0);
                    if (Criterias[i].Criteria.GetLength(1) > ccc) ccc = Criterias[i].Criteria.GetLength(1);
                    
                    TFlxFormulaErrorValue tk = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out TAddressList addr, out object[,] values, true);
                    if (tk != TFlxFormulaValue.RangeOrArray) return tk;
                    if (addr != null)
                    {
                        if (addr.Has3dRef() || addr.Count != 1) return TFlxFormulaErrorValue.ErrValue;
                        Criterias.SetRange(i, new TAddressOrErrorMatrix(addr[0]));

                        // Every reference range must match the first pair's range (or its top-left
                        // entry, if that was an array). For i = 0 this compares the range with
                        // itself, so it can fail only through an error the range already holds.
                        tk = CheckValueRange(Criterias[i].Range.GetItem(0, 0), Criterias[0].Range.GetItem(0, 0));
                        if (tk != TFlxFormulaValue.RangeOrArray) return tk;
                    }
                    else
                    {
                        // For an array of references, each element becomes an address or an error.
                        // A size mismatch then marks only that element as an error instead of
                        // failing the whole call.
                        Criterias.SetRange(i, FillArrayRange(ref HasValueRanges, ref rr, ref cc, values, Criterias));
                        CheckArrayRange(Criterias[i].Range, Criterias.FirstValidRange);
                    }
                }

                if (FixedArgs > 0)
                {
                    TAddressList SumRanges = null;

                    object[,] vs;
                    // The value range is read last, after all the criteria pairs have been
                    // consumed.
                    TFlxFormulaErrorValue tk = GetSumRange(FTokenList, wi, CalcState, ref CalcStack, ref SumRanges, out vs);
                    if (tk != TFlxFormulaValue.RangeOrArray) return tk;
                    if (SumRanges != null)
                    {
                        if (SumRanges.Has3dRef() || SumRanges.Count != 1) return TFlxFormulaErrorValue.ErrValue;
                        SumRange = new TAddressOrErrorMatrix(SumRanges[0]);

                        // The value range must be the same size as the first criteria range,
                        // compared as for the criteria ranges above.
                        tk = CheckValueRange(SumRange.GetItem(0, 0), Criterias[0].Range.GetItem(0, 0));
                        if (tk != TFlxFormulaValue.RangeOrArray) return tk;
                    }
                    else
                    {
                        SumRange = FillArrayRange(ref HasValueRanges, ref rr, ref cc, vs, Criterias);
                        CheckArrayRange(SumRange, Criterias.FirstValidRange);
                    }
                }
                else
                {
                    // With no fixed arguments, the values are taken from the first criteria range.
                    SumRange = Criterias[0].Range;
                }

                // If no range was an array larger than 1, the output size comes from the criteria
                // arrays. For example, criteria {1;2;3} give rr = 3 and cc = 1.
                if (!HasValueRanges)
                {
                    cc = ccc;
                    rr = crr;
                }

                return CalcOneArrayEntry(wi, CalcState, CalcStack, SumRange, Criterias, rr, cc);
            }
            finally
            {                
                CalcState.AllowIndirectArrays = aiar;
            }
        }

        /// <summary>
        /// Converts an array of per-element references into an address matrix. Any dimension above
        /// 1 sets HasValueRanges and lowers MaxRows/MaxCols to the smallest such dimension. For
        /// example, a 3x1 array turns MaxRows from the sheet row count into 3 and leaves MaxCols
        /// alone.
        /// </summary>
        private static TAddressOrErrorMatrix FillArrayRange(ref bool HasValueRanges, ref int MaxRows, ref int MaxCols,  object[,] values, TCriteriaAndAddressList Criterias)
        {
            if (values.GetLength(0) > 1)
            {
                HasValueRanges = true;                
                if (values.GetLength(0) < MaxRows)
                {
                    MaxRows = values.GetLength(0);
                }
            }

            if (values.GetLength(1) > 1)
            {
                HasValueRanges = true;
                if (values.GetLength(1) < MaxCols)
                {
                    MaxCols = values.GetLength(1);
                }
            }
            
            TAddressOrErrorMatrix am = new TAddressOrErrorMatrix(values.GetLength(0), values.GetLength(1));

            for (int r = 0; r < values.GetLength(0); r++)
                for (int c = 0; c < values.GetLength(1); c++)
                {
                    if (values[r, c] is TFlxFormulaErrorValue)
                    {
                        am.SetItem(r, c, new TAddressOrError((TFlxFormulaErrorValue)values[r, c]));
                    }
                    else
                    {                        
                        // An element may be a two-address range, a single address (duplicated so
                        // that start and end are the same cell), or anything else. Anything else
                        // becomes a bad-reference error.
                        TAddress[] addr = values[r, c] as TAddress[];
                        if (addr == null)
                        {
                            addr = new TAddress[2];
                            addr[0] = values[r, c] as TAddress;
                            addr[1] = addr[0];
                            if (addr[0] == null)
                            {
                                am.SetItem(r, c, new TAddressOrError(TFlxFormulaValue.BadRef));
                                continue;
                            }
                        }

                        am.SetItem(r, c, new TAddressOrError(addr));
                    }
                }

            return am;
        }

        /// <summary>
        /// Replaces every element whose size differs from FirstValidRange with the error found,
        /// leaving the matching elements usable.
        /// </summary>
        private static void CheckArrayRange(TAddressOrErrorMatrix RangeToCheck, TAddressOrError FirstValidRange)
        {
            for (int r = 0; r < RangeToCheck.GetLength(0); r++)
            {
                for (int c = 0; c < RangeToCheck.GetLength(1); c++)
                {
                    TFlxFormulaErrorValue tk = CheckValueRange(RangeToCheck.GetItem(r, c), FirstValidRange);
                    if (tk != TFlxFormulaValue.RangeOrArray)
                    {
                        RangeToCheck.SetItem(r, c, new TAddressOrError(tk));
                    }
                }
            }
        }

        /// <summary>
        /// Returns RangeOrArray when both ranges span the same number of rows and columns. Absolute
        /// differences make the corner order irrelevant. For example, A1:A10 and B2:B11 both span 9
        /// rows and match, while A1:A10 against B1:B5 gives #VALUE!. An error on either side is
        /// returned first.
        /// </summary>
        private static TFlxFormulaErrorValue CheckValueRange(TAddressOrError SumRange, TAddressOrError RefRange)
        {
            if (SumRange.HasError) return SumRange.Error;
            if (RefRange.HasError) return RefRange.Error;

            //Row and column counts must be the same.
            if (Math.Abs(SumRange.Address[1].Row - SumRange.Address[0].Row) != Math.Abs(RefRange.Address[1].Row - RefRange.Address[0].Row)) return TFlxFormulaErrorValue.ErrValue;
            if (Math.Abs(SumRange.Address[1].Col - SumRange.Address[0].Col) != Math.Abs(RefRange.Address[1].Col - RefRange.Address[0].Col)) return TFlxFormulaErrorValue.ErrValue;
            return TFlxFormulaValue.RangeOrArray;
        }

        /// <summary>
        /// The accumulator starts at zero sum and zero count, so MINIFS and MAXIFS with no numeric
        /// match return 0.
        /// </summary>
        internal object CalcValues(TAddressOrErrorMatrix SumRange, TCriteriaAndAddressList Criterias, int rr, int cc, TCalcState CalcState, TCalcStack CalcStack, bool Dates1904)
        {
            TAverageValue ResultValue = new TAverageValue(0, 0);
            long ValuesProcessed = 0;
            int MaxRow = CalcMaxRow(Criterias);
            ProcessRange(MaxRow, SumRange, Criterias, rr, cc, CalcState, CalcStack, ref ResultValue, ref ValuesProcessed, Dates1904);

            // Computed in long to avoid overflow on whole-sheet ranges. For example, A1:C4 gives 4
            // * 3 = 12.
            long TotalCells = ((long)Criterias.FirstValidRange.Address[1].Row - Criterias.FirstValidRange.Address[0].Row + 1) * ((long)Criterias.FirstValidRange.Address[1].Col - (long)Criterias.FirstValidRange.Address[0].Col + 1);
            ProcessFinal(ValuesProcessed, TotalCells, ref ResultValue, rr, cc, Criterias);
            return GetFinalValue(ResultValue);
        }

        /// <summary>
        /// For each non-error range entry, this counts rows from its top row down to the sheet's
        /// reported row count. For example, top row 5 with a row count of 20 gives 16. The largest
        /// count over all entries is kept.
        /// </summary>
        private int CalcMaxRow(TCriteriaAndAddressList Criterias)
        {
            int MaxRow = 0;
            foreach (TCriteriaAndAddress cea in Criterias.CriteriaAndAddress)
            {
                for (int j = 0; j < cea.Range.GetLength(0); j++)
                {
                    for (int k = 0; k < cea.Range.GetLength(1); k++)
                    {                        
                        if (cea.Range.GetItem(j, k).HasError) continue;
                        int actRow = cea.Range.GetItem(j, k).Address[0].Xls.GetRowCount(cea.Range.GetItem(j, k).Address[0].Sheet) - cea.Range.GetItem(j, k).Address[0].Row + 1;
                        if (MaxRow < actRow) MaxRow = actRow; //max row in a worksheet is 2^20, so int is enough.
                    }
                }
            }
            return MaxRow;
        }

        protected void ProcessRange(int MaxRow, TAddressOrErrorMatrix SumRange, TCriteriaAndAddressList Criterias, int rr, int cc, TCalcState CalcState, TCalcStack CalcStack, ref TAverageValue ResultValue, ref long ValuesProcessed, bool Dates1904)
        {
            int nr = Criterias.FirstValidRange.Address[1].Row - Criterias.FirstValidRange.Address[0].Row + 1; //Rows
            // Rows past MaxRow are never visited. For example, A1:A1000 on a sheet with a row
            // count of 10 visits 10 cells, leaving 990 for ProcessFinal.
            nr = Math.Min(nr, MaxRow);

            int nc =  Criterias.FirstValidRange.Address[1].Col - Criterias.FirstValidRange.Address[0].Col + 1; //Cols

            for (int r = 0; r < nr; r++)
            {
                for (int c = 0; c < nc; c++)
                {
                    // The value cell is the (rr, cc) entry of SumRange. ProcessCell gets its
                    // top-left address plus the r/c offset into the scanned range.
                    TAddressOrError SumCell = SumRange.GetItem(rr, cc);                    
                        
                    ProcessCell(SumCell.Address[0], r, c, rr, cc, CalcState, CalcStack, Criterias, ref ResultValue, out bool HasError, Dates1904);
                    ValuesProcessed++;
                    if (HasError)
                    {
                        // An error in a cell skips only that cell. The scan goes on, so no later
                        // cell is left for ProcessFinal to count as empty.
                        continue;
                    }
                    // The abort flag is checked after each cell processed without an error, so a
                    // cancelled recalculation stops mid-scan.
                    if (CalcState.Aborted) return;
                }
            }
        }

        private bool RowStillGoing(TAddress addr, int r, int c)
        {
            int cc = addr.Xls.ColCountInRow(addr.Sheet,addr.Row + r);
            if (cc == 0) return false;
            if (addr.Col + c >  addr.Xls.ColFromIndex(addr.Sheet, addr.Row + r, cc - 1)) return false;
            return true;
        }
    }
    #endregion

    #region SumIf
    /// <summary>
    /// Adds only numeric values, and cells never visited add nothing, so its ProcessFinal is empty.
    /// </summary>
    internal class TSumIfToken: TRangeIfToken
    {
        internal TSumIfToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
        {
        }

        protected override void Process(double v, bool IsDouble, ref TAverageValue ResultValue)
        {
            if (IsDouble) ResultValue.Sum += v;
        }

        /// <summary>
        /// Cells that were not scanned contribute nothing to a sum.
        /// </summary>
        protected override void ProcessFinal(long ValuesProcessed, long TotalValues, ref TAverageValue ResultValue, TValueCriteria CriteriaEval)
        {
        }

        protected override object GetFinalValue(TAverageValue ResultValue)
        {
            return ResultValue.Sum;
        }

    }
    #endregion

    #region AverageIf
    /// <summary>
    /// Averages only numeric matches. ValueCount counts the numbers, not the matching cells.
    /// </summary>
    internal class TAverageIfToken : TRangeIfToken
    {
        internal TAverageIfToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
        {
        }

        protected override void Process(double v, bool IsDouble, ref TAverageValue ResultValue)
        {
            if (IsDouble)
            {
                ResultValue.Sum += v;
                ResultValue.ValueCount++;
            }
        }

        protected override void ProcessFinal(long ValuesProcessed, long TotalValues, ref TAverageValue ResultValue, TValueCriteria CriteriaEval)
        {
        }

        protected override object GetFinalValue(TAverageValue ResultValue)
        {
            // If no number passed the criteria, the result is #DIV/0! instead of dividing by zero.
            if (ResultValue.ValueCount == 0) return TFlxFormulaErrorValue.ErrDiv0;
            return ResultValue.Sum / ResultValue.ValueCount;
        }
    }
    #endregion

    #region CountIf
    /// <summary>
    /// Passes a fixed argument count of 1 to the base. Process counts every cell handed to it,
    /// numeric or not.
    /// </summary>
    internal class TCountIfToken : TRangeIfToken
    {
        internal TCountIfToken(Ptg aId, TFunctionParams aFuncData): base(1, aId, aFuncData)
        {
        }

        protected override void Process(double v, bool IsDouble, ref TAverageValue ResultValue)
        {
            ResultValue.ValueCount++;
        }


        protected override void ProcessFinal(long ValuesProcessed, long TotalValues, ref TAverageValue ResultValue, TValueCriteria CriteriaEval)
        {
            // Unscanned cells are empty. If an empty value meets the criteria, all of them are
            // counted. For example, TotalValues 1000 with 10 processed adds 990.
            if (CriteriaEval.MeetsCriteria(null)) ResultValue.ValueCount += TotalValues - ValuesProcessed;
        }

        protected override object GetFinalValue(TAverageValue ResultValue)
        {
            return (double)ResultValue.ValueCount;
        }
    }
    #endregion

    #region SumIfs
    /// <summary>
    /// Reads one leading value range (FixedArgs 1) and sums only its numeric cells.
    /// </summary>
    internal class TSumIfsToken : TRangeIfsToken
    {
        internal TSumIfsToken(int ArgCount, Ptg aId, TFunctionParams aFuncData) : base(ArgCount, aId, aFuncData, 1)
        {
        }

        protected override void Process(double v, bool IsDouble, ref TAverageValue ResultValue)
        {
            if (IsDouble) ResultValue.Sum += v;
        }

        /// <summary>
        /// Unscanned cells add nothing to a sum.
        /// </summary>
        protected override void ProcessFinal(long ValuesProcessed, long TotalValues, ref TAverageValue ResultValue, int rr, int cc, TCriteriaAndAddressList CriteriaEval)
        {
        }

        protected override object GetFinalValue(TAverageValue ResultValue)
        {
            return ResultValue.Sum;
        }
    }
    #endregion

    #region AverageIfs
    /// <summary>
    /// Reads one leading value range and averages its numeric cells. GetFinalValue gives #DIV/0!
    /// when none match.
    /// </summary>
    internal class TAverageIfsToken : TRangeIfsToken
    {
        internal TAverageIfsToken(int ArgCount, Ptg aId, TFunctionParams aFuncData) : base(ArgCount, aId, aFuncData, 1)
        {
        }

        protected override void Process(double v, bool IsDouble, ref TAverageValue ResultValue)
        {
            if (IsDouble)
            {
                ResultValue.Sum += v;
                ResultValue.ValueCount++;
            }
        }

        protected override void ProcessFinal(long ValuesProcessed, long TotalValues, ref TAverageValue ResultValue, int rr, int cc, TCriteriaAndAddressList CriteriaEval)
        {
        }

        protected override object GetFinalValue(TAverageValue ResultValue)
        {
            if (ResultValue.ValueCount == 0) return TFlxFormulaErrorValue.ErrDiv0;
            return ResultValue.Sum / ResultValue.ValueCount;
        }
    }
    #endregion

    #region CountIfs
    /// <summary>
    /// FixedArgs 0 means there is no separate value range, so every argument is a criteria/range
    /// pair and the first pair's range drives the scan.
    /// </summary>
    internal class TCountIfsToken : TRangeIfsToken
    {
        internal TCountIfsToken(int ArgCount, Ptg aId, TFunctionParams aFuncData) : base(ArgCount, aId, aFuncData, 0)
        {
        }

        protected override void Process(double v, bool IsDouble, ref TAverageValue ResultValue)
        {
            ResultValue.ValueCount++;
        }


        protected override void ProcessFinal(long ValuesProcessed, long TotalValues, ref TAverageValue ResultValue, int rr, int cc, TCriteriaAndAddressList CriteriaEval)
        {
            // Unscanned cells are empty. They are added to the count only if an empty value meets
            // the criteria, checked through MeetsAnyCriteria at entry rr, cc.
            if (MeetsAnyCriteria(CriteriaEval, null, rr, cc)) ResultValue.ValueCount += TotalValues - ValuesProcessed;
        }

        protected override object GetFinalValue(TAverageValue ResultValue)
        {
            return (double)ResultValue.ValueCount;
        }
    }
    #endregion

    #region MinIfs
    /// <summary>
    /// Keeps the smallest numeric match in Sum and uses ValueCount only as a flag. For example, the
    /// values 5, 3, 8 give 5 (first value, count 0), then 3, then 3 stays.
    /// </summary>
    internal class TMinIfsToken : TRangeIfsToken
    {
        internal TMinIfsToken(int ArgCount, Ptg aId, TFunctionParams aFuncData) : base(ArgCount, aId, aFuncData, 1)
        {
        }

        protected override void Process(double v, bool IsDouble, ref TAverageValue ResultValue)
        {
            if (IsDouble)
            {
                // ValueCount 0 forces the first number in, so the initial zero in Sum is never
                // compared as if it were a real value.
                if (v < ResultValue.Sum || ResultValue.ValueCount == 0)
                {
                    ResultValue.Sum = v;
                    ResultValue.ValueCount = 1;
                }
            }
        }

        protected override void ProcessFinal(long ValuesProcessed, long TotalValues, ref TAverageValue ResultValue, int rr, int cc, TCriteriaAndAddressList CriteriaEval)
        {
        }

        /// <summary>
        /// When nothing numeric matched, Sum still holds its initial 0, and that is returned.
        /// </summary>
        protected override object GetFinalValue(TAverageValue ResultValue)
        {
            return ResultValue.Sum;
        }
    }
    #endregion

    #region MaxIfs
    /// <summary>
    /// Mirrors the minimum variant with the comparison reversed. The first number sets Sum, and
    /// later larger values replace it.
    /// </summary>
    internal class TMaxIfsToken : TRangeIfsToken
    {
        internal TMaxIfsToken(int ArgCount, Ptg aId, TFunctionParams aFuncData) : base(ArgCount, aId, aFuncData, 1)
        {
        }

        protected override void Process(double v, bool IsDouble, ref TAverageValue ResultValue)
        {
            if (IsDouble)
            {
                if (v > ResultValue.Sum || ResultValue.ValueCount == 0)
                {
                    ResultValue.Sum = v;
                    ResultValue.ValueCount = 1;
                }
            }
        }

        protected override void ProcessFinal(long ValuesProcessed, long TotalValues, ref TAverageValue ResultValue, int rr, int cc, TCriteriaAndAddressList CriteriaEval)
        {
        }

        protected override object GetFinalValue(TAverageValue ResultValue)
        {
            return ResultValue.Sum;
        }
    }
    #endregion
}
