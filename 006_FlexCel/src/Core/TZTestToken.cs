/*
 * Computes a one-tailed z-test probability for a value x against an array of numbers. Arguments
 * are taken from the token list last first: the optional sigma, then x, then the array. The array
 * is averaged first. When sigma is absent, the token position is restored so the array can be read
 * a second time to get its sample standard deviation.
 */
using System;

namespace FlexCel.Core
{
    #region ZTest
    internal sealed class TZTestToken : TStatDistToken
    {
        internal TZTestToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
            : base(ArgCount, aId, aFuncData)
        {
        }

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            // When not supplied, Sigma = sqrt(SUM((average - x_i)^2)/(n-1))
            double Sigma = -1;
            // Sigma keeps -1 as the marker for not supplied, and a supplied sigma must be
            // positive.
            if (FArgCount > 2)
            {
                object res3 = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (res3 is TFlxFormulaErrorValue) return res3;
                if (!TBaseParsedToken.ExtToDouble(res3, out Sigma, wi.Dates1904)) return TFlxFormulaErrorValue.ErrInvalidValueInFunction;
                if (Sigma <= 0) return TFlxFormulaErrorValue.ErrInvalidValueInFunction;
            }

            // x
            object res2 = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
            if (res2 is TFlxFormulaErrorValue) return res2;
            double X;
            if (!TBaseParsedToken.ExtToDouble(res2, out X, wi.Dates1904)) return TFlxFormulaErrorValue.ErrInvalidValueInFunction;

            //average.
            int oldPos = FTokenList.SavePosition();
            object res = FTokenList.EvaluateToken(wi, TAverageAggregate.Instance0, CalcState, CalcStack);
            if (res is TFlxFormulaErrorValue) return res;

            TAverageValue av = res as TAverageValue;
            if (av == null) return TFlxFormulaErrorValue.ErrNA;
            if (av.HasErr) return av.Err;
            if (av.ValueCount <= 0) return TFlxFormulaErrorValue.ErrDivideByZero;

            double Average = av.Sum / av.ValueCount;

            #region Sigma = stdev(range).
            if (Sigma < 0)
            {
                FTokenList.RestorePosition(oldPos);
                object res4 = FTokenList.EvaluateToken(wi, new TSquaredDiffAggregate(Average, true), CalcState, CalcStack);
                if (res4 is TFlxFormulaErrorValue) return res4;

                TAverageValue sum = res4 as TAverageValue;
                if (sum == null) return TFlxFormulaErrorValue.ErrNA;
                if (sum.HasErr) return sum.Err;
                // The sample form divides by n - 1, so at least two values are needed.
                if (sum.ValueCount <= 1) return TFlxFormulaErrorValue.ErrDivideByZero;

                Sigma = sum.Sum / (sum.ValueCount - 1);
                if (Sigma < 0) return TFlxFormulaErrorValue.ErrInvalidValueInFunction;
                Sigma = Math.Sqrt(Sigma);
                if (Sigma <= 0) return TFlxFormulaErrorValue.ErrDivideByZero;
            }
            #endregion

            double valueCount = av.ValueCount;

            // Example: average 5, x 4, sigma 2 and 4 values give z = (5 - 4) / 2 * 2 = 1, and the
            // result is 1 minus CalcCumulativeNormal(1).
            return 1 - CalcCumulativeNormal((Average - X) / Sigma * Math.Sqrt(valueCount));
        }
    }

    #endregion
}
