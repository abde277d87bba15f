/*
 * Applies a two-operand numeric operation to formula values, scalars or arrays, with subclasses
 * supplying only the arithmetic through Op. Evaluate gets both operands from the token list,
 * returns the first error it finds, and converts scalars to doubles; if either side is an array,
 * it wraps the scalar side in a 1x1 array and passes both to ProcessArray. ProcessArray applies Op
 * cell by cell. Error cells pass through unchanged and cells that cannot become numbers give
 * #VALUE!.
 */
using System;

namespace FlexCel.Core
{
    #region IntArithOpToken
    internal abstract class TBaseArithOpToken : TStaticToken
    {
        protected TBaseArithOpToken(int aArgCount): base(aArgCount) {}
  
        /// <summary>
        /// Gets operands already converted to double, including dates converted with the workbook's
        /// date system, and returns the result object, which a subclass may make an error value.
        /// </summary>
        protected abstract object Op(double a1, double a2);

        /// <summary>
        /// Same-sized arrays are computed in place into a1, which is then returned. Otherwise a new
        /// array of the larger size is built, and any side with a single row or column is repeated
        /// across it.
        /// </summary>
        private object ProcessArray(object[,] a1, object[,] a2, bool Dates1904)
        {
            int RowCount1 = a1.GetLength(0);
            int RowCount2 = a2.GetLength(0);
            int ColCount1 = a1.GetLength(1);
            int ColCount2 = a2.GetLength(1);

            if (TBaseParsedToken.SameDimensions(a1, a2))
            {
                for (int r = 0; r < RowCount1; r++)
                    for (int c = 0; c < ColCount1; c++)
                    {
                        // The second operand is checked first, so when both cells hold errors the
                        // error from a2 is the one stored.
                        object currentVal2 = a2[r, c];
                        if (currentVal2 is TFlxFormulaErrorValue)
                        {
                            a1[r, c] = currentVal2;
                            continue;
                        }

                        double d2;
                        if (!TBaseParsedToken.ExtToDouble(currentVal2, out d2, Dates1904))
                        {
                            a1[r, c] = TFlxFormulaErrorValue.ErrValue;
                            continue;
                        }
                        object currentVal1 = a1[r, c];
                        // An error already in a1 is kept by leaving the cell untouched.
                        if (currentVal1 is TFlxFormulaErrorValue) continue;
                        double d1;

                        if (!TBaseParsedToken.ExtToDouble(currentVal1, out d1, Dates1904))
                        {
                            a1[r, c] = TFlxFormulaErrorValue.ErrValue;
                            continue;
                        }
                        a1[r, c] = Op(d1, d2);
                    }
                return a1;
            }
            else
            {
                // Example: a1 is 2x1 and a2 is 3x1, so the result is 3x1; at r=2, a1 has no row 2
                // (rt1=2, RowCount1=2) and that cell becomes #N/A.
                int MaxRowCount = Math.Max(RowCount1, RowCount2);
                int MaxColCount = Math.Max(ColCount1, ColCount2);

                object[,] res = new object[MaxRowCount, MaxColCount];

                for (int r = 0; r < MaxRowCount; r++)
                {
                    // A dimension of length 1 always reads index 0, which repeats that single row
                    // or column; longer dimensions follow the result index.
                    int rt1 = 0;
                    if (RowCount1 > 1) rt1 = r;

                    int rt2 = 0;
                    if (RowCount2 > 1) rt2 = r;

                    for (int c = 0; c < MaxColCount; c++)
                    {
                        int ct1 = 0;
                        if (ColCount1 > 1) ct1 = c;

                        int ct2 = 0;
                        if (ColCount2 > 1) ct2 = c;

                        // This case comes up only when both sides have more than one row or column
                        // in a dimension and their lengths differ, so the shorter side runs out.
                        if (rt1 >= RowCount1 || ct1 >= ColCount1 || rt2 >= RowCount2 || ct2 >= ColCount2)
                        {
                            res[r, c] = TFlxFormulaErrorValue.ErrNA;
                            continue;
                        }

                        object currentVal2 = a2[rt2, ct2];

                        if (currentVal2 is TFlxFormulaErrorValue)
                        {
                            res[r, c] = currentVal2;
                            continue;
                        }

                        double d2;
                        if (!TBaseParsedToken.ExtToDouble(currentVal2, out d2, Dates1904))
                        {
                            res[r, c] = TFlxFormulaErrorValue.ErrValue;
                            continue;
                        }
                        object currentVal1 = a1[rt1, ct1];
                        if (currentVal1 is TFlxFormulaErrorValue)
                        {
                            res[r, c] = currentVal1;
                            continue;
                        }
                        
                        double d1;

                        if (!TBaseParsedToken.ExtToDouble(currentVal1, out d1, Dates1904))
                        {
                            res[r, c] = TFlxFormulaErrorValue.ErrValue;
                            continue;
                        }
                        res[r, c] = Op(d1, d2);
                    }
                }
                return res;
            }
        }

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            object val1 = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
            // With fewer than two arguments, the single value is used as both operands.
            object val2 = FArgCount < 2? val1: FTokenList.EvaluateToken(wi, CalcState, CalcStack);

            // The second operand's error is returned ahead of the first's.
            if (val2 is TFlxFormulaErrorValue) return val2;
            if (val1 is TFlxFormulaErrorValue) return val1;

            object[,] a1 = val1 as object[,];
            object[,] a2 = val2 as object[,];

            if (a1 != null) //val1 is an array;
            {
                if (a2 == null)
                {
                    double d2;
                    if (!TBaseParsedToken.ExtToDouble(val2, out d2, wi.Dates1904))
                        return TFlxFormulaErrorValue.ErrValue;

                    // The scalar becomes a 1x1 array holding its converted double, so ProcessArray
                    // repeats it against every cell of the array operand.
                    a2 = new object[1, 1];
                    a2[0, 0] = d2;
                }
                return ProcessArray(a1, a2, wi.Dates1904);
            }

            if (a2 != null) //val2 is an array;
            {
                double d1;
                if (!TBaseParsedToken.ExtToDouble(val1, out d1, wi.Dates1904))
                        return TFlxFormulaErrorValue.ErrValue;

                // Same wrapping as above for a scalar first operand paired with an array second
                // operand.
                a1 = new object[1,1];
                a1[0, 0] = d1;

                return ProcessArray(a1, a2, wi.Dates1904);
            }

            // Both operands are scalars: any value that fails conversion gives #VALUE! before Op
            // is called.
            double i1;
            if (!TBaseParsedToken.ExtToDouble(val1, out i1, wi.Dates1904))
                return TFlxFormulaErrorValue.ErrValue;

            double i2;
            if (!TBaseParsedToken.ExtToDouble(val2, out i2, wi.Dates1904))
                return TFlxFormulaErrorValue.ErrValue;

            return Op(i1, i2);
         }
    }
    #endregion
}
