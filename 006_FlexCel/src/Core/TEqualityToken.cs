/*
 * Evaluates comparison operators on formula values, scalars or arrays, with subclasses using Op to
 * turn a compare result into a boolean. Evaluate picks how errors in operands are aggregated, gets
 * both operands, and returns an operand error at once unless report expressions are being
 * evaluated. CompareArrValues compares two scalars directly or compares arrays cell by cell,
 * repeating any single row or column. #N/A from the comparison is kept and is the only error it
 * keeps.
 */
using System;

namespace FlexCel.Core
{
    #region EQTokens
    internal abstract class TEqualityToken : TStaticToken
    {
        protected TEqualityToken(int aArgCount) :base(aArgCount) {}
        /// <summary>
        /// Gets the integer returned by TBaseParsedToken.CompareValues for the two operands and
        /// decides whether the operator holds.
        /// </summary>
        protected abstract bool Op(int res);

        /// <summary>
        /// Returns a bool for two scalars, or an object array of bools and #N/A values when either
        /// side is an array.
        /// </summary>
        protected object CompareArrValues(object v1, object v2, bool Dates1904, bool EvaluatingReportExpressions)
        {
            object[,] a1 = v1 as object[,];
            object[,] a2 = v2 as object[,];
            if (a1 == null && a2 == null)
            {
                TFlxFormulaErrorValue error;
                int res = TBaseParsedToken.CompareValues(
                    TBaseParsedToken.ConvertToAllowedObject(v1, Dates1904), 
                    TBaseParsedToken.ConvertToAllowedObject(v2, Dates1904),EvaluatingReportExpressions, out error);
                if (error == TFlxFormulaErrorValue.ErrNA) return error;
                return Op(res);
            }

            if (a1 == null)
            {
                a1 = new object[1, 1];
                a1[0, 0] = v1;
            }

            if (a2 == null)
            {
                a2 = new object[1, 1];
                a2[0, 0] = v2;
            }

            // Rows or columns whose lengths differ and are both greater than 1 cannot be paired,
            // so the whole result is #N/A; for example 2x3 against 3x3 fails, and 1x3 against 3x3
            // repeats the single row.
            if (a1.GetLength(0) != a2.GetLength(0))
                if (a1.GetLength(0) != 1 && a2.GetLength(0) != 1) return TFlxFormulaErrorValue.ErrNA;

            if (a1.GetLength(1) != a2.GetLength(1))
                if (a1.GetLength(1) != 1 && a2.GetLength(1) != 1) return TFlxFormulaErrorValue.ErrNA;

            int RowCount1 = a1.GetLength(0);
            int RowCount2 = a2.GetLength(0);
            int ColCount1 = a1.GetLength(1);
            int ColCount2 = a2.GetLength(1);
            int MaxRowCount = Math.Max(RowCount1, RowCount2);
            int MaxColCount = Math.Max(ColCount1, ColCount2);

            object[,] res = new object[MaxRowCount, MaxColCount];

            for (int r = 0; r < MaxRowCount; r++)
            {
                int rt1 = 0;
                if (a1.GetLength(0) > 1) rt1 = r;

                int rt2 = 0;
                if (a2.GetLength(0) > 1) rt2 = r;

                for (int c = 0; c < MaxColCount; c++)
                {
                    int ct1 = 0;
                    if (a1.GetLength(1) > 1) ct1 = c;

                    int ct2 = 0;
                    if (a2.GetLength(1) > 1) ct2 = c;

                    TFlxFormulaErrorValue error;
                    int tres = TBaseParsedToken.CompareValues(
                        TBaseParsedToken.ConvertToAllowedObject(a1[rt1, ct1], Dates1904),
                        TBaseParsedToken.ConvertToAllowedObject(a2[rt2, ct2], Dates1904), EvaluatingReportExpressions, out error);
                    // Errors from CompareValues other than #N/A are not stored; Op still runs on
                    // tres.
                    if (error == TFlxFormulaErrorValue.ErrNA)
                        res[r, c] = error;
                    else
                        res[r, c] = Op(tres);
                }
            }
            return res;
        }

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            // The aggregate passed to operand evaluation is f only when f propagates on equality,
            // TErr2Aggregate otherwise, and always TArrayAggregate inside an array formula.
            TBaseAggregate Err2Aggregate = f.PropagateOnEquality ? f : TErr2Aggregate.Instance;
            if (wi.IsArrayFormula) Err2Aggregate = TArrayAggregate.Instance;

            object val1 = FTokenList.EvaluateToken(wi, Err2Aggregate, CalcState, CalcStack);
            // When report expressions are evaluated, error operands are not returned here but
            // compared like other values.
            if(!wi.EvaluatingReportExpression && val1 is TFlxFormulaErrorValue) return val1;

            object val2 = FTokenList.EvaluateToken(wi, Err2Aggregate, CalcState, CalcStack);
            if (!wi.EvaluatingReportExpression && val2 is TFlxFormulaErrorValue) return val2;

            object res = CompareArrValues(val1, val2, wi.Dates1904, wi.EvaluatingReportExpression);
            return res;
        }
    }
    #endregion
}
