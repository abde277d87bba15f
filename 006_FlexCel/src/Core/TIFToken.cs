#if (COMPACTFRAMEWORK)
using FlexCel.Mini;
#else
#endif

namespace FlexCel.Core
{
    #region If
    internal sealed class TIFToken : TBaseFunctionToken
    {
        internal TIFToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
        {
        }

        /// <summary>
        /// The parameters was not evaluated before. So we have to make sure all the side
        /// effects happen here.
        /// </summary>
        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            int FalsePos = FTokenList.SavePosition();
            if (FArgCount > 2)
            {
                if (!FTokenList.Flush()) return TFlxFormulaErrorValue.ErrNA; //false arg pos.
            }

            int TruePos = FTokenList.SavePosition();
            if (!FTokenList.Flush()) return TFlxFormulaErrorValue.ErrNA; //true arg pos.

            object OCond = FTokenList.EvaluateToken(wi, CalcState, CalcStack); //evals cond
            if (OCond is TFlxFormulaErrorValue) return OCond;
            if (OCond == null) OCond = true;

            object[,] cvArray;
            if (TBaseParsedToken.IsArrayArgument(OCond, out cvArray))
            {
                object TrueValue = EvalOne(true, TruePos, FalsePos, FTokenList, wi, null, CalcState, CalcStack);
                object FalseValue = EvalOne(false, TruePos, FalsePos, FTokenList, wi, null, CalcState, CalcStack);
                
                object[,] rvTrue = TrueValue as object[,];
                object[,] rvFalse = FalseValue as object[,];

                object[,] vArray;
                TBaseParsedToken.SetupArray(ref cvArray, ref rvTrue, ref rvFalse, OCond, TrueValue, FalseValue, out vArray);

                for (int r = 0; r < vArray.GetLength(0); r++)
                    for (int c = 0; c < vArray.GetLength(1); c++)
                    {
                        vArray[r, c] = GetCondition(TBaseParsedToken.GetItem(cvArray, r, c));
                        if (vArray[r, c] is bool)
                        {
                            if ((bool)vArray[r, c]) vArray[r, c] = TBaseParsedToken.GetItem(rvTrue, r, c);
                            else vArray[r, c] = TBaseParsedToken.GetItem(rvFalse, r, c);
                        }
                    }

                return TBaseParsedToken.UnPack(vArray);
            }

            object Cond = GetCondition(OCond);
            if (Cond is TFlxFormulaErrorValue) return Cond;
            return EvalOne((bool)Cond, TruePos, FalsePos, FTokenList, wi, f, CalcState, CalcStack);
        }

        internal override object EvaluateRef(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
        {
            
            int FalsePos = FTokenList.SavePosition();
            if (FArgCount > 2)
            {
                if (!FTokenList.Flush()) return TFlxFormulaErrorValue.ErrNA; //false arg pos.
            }

            int TruePos = FTokenList.SavePosition();
            if (!FTokenList.Flush()) return TFlxFormulaErrorValue.ErrNA; //true arg pos.

            object OCond = FTokenList.EvaluateToken(wi, CalcState, CalcStack); //evals cond
            if (OCond is TFlxFormulaErrorValue) return OCond;
            if (OCond == null) OCond = true;

            object[,] cvArray;
            if (TBaseParsedToken.IsArrayArgument(OCond, out cvArray))
            {
                object TrueValue = EvalOneRef(true, TruePos, FalsePos, FTokenList, wi, CalcState, CalcStack);
                object FalseValue = EvalOneRef(false, TruePos, FalsePos, FTokenList, wi, CalcState, CalcStack);

                object[,] rvTrue = TrueValue as object[,];
                object[,] rvFalse = FalseValue as object[,];

                object[,] vArray;
                TBaseParsedToken.SetupArray(ref cvArray, ref rvTrue, ref rvFalse, OCond, TrueValue, FalseValue, out vArray);

                for (int r = 0; r < vArray.GetLength(0); r++)
                    for (int c = 0; c < vArray.GetLength(1); c++)
                    {
                        vArray[r, c] = GetCondition(TBaseParsedToken.GetItem(cvArray, r, c));
                        if (vArray[r, c] is bool)
                        {
                            if ((bool)vArray[r, c]) vArray[r, c] = TBaseParsedToken.GetItem(rvTrue, r, c);
                            else vArray[r, c] = TBaseParsedToken.GetItem(rvFalse, r, c);
                        }
                    }

                return TBaseParsedToken.UnPack(vArray);
            }

            object Cond = GetCondition(OCond);
            if (Cond is TFlxFormulaErrorValue) return Cond;
            return EvalOneRef((bool)Cond, TruePos, FalsePos, FTokenList, wi, CalcState, CalcStack);
        }

        internal static object GetCondition(object Cond)
        {
            if (Cond is TFlxFormulaErrorValue) return Cond;
            if (!TBaseParsedToken.ExtToBool(Cond, out bool BoolCond)) return TFlxFormulaErrorValue.ErrValue;
            return BoolCond;
        }


        private object EvalOne(bool BoolCond, int TruePos, int FalsePos, TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            int OldPos = FTokenList.SavePosition();

            if (BoolCond)
            {
                FTokenList.RestorePosition(TruePos);
                object Ret = FTokenList.EvaluateToken(wi, f, CalcState, CalcStack);

                FTokenList.RestorePosition(OldPos);
                return Ret;
            }
            else
            {
                if (FArgCount < 3) return false;

                FTokenList.RestorePosition(FalsePos);
                object Ret = FTokenList.EvaluateToken(wi, f, CalcState, CalcStack);

                FTokenList.RestorePosition(OldPos);
                return Ret;
            }
        }

        private object EvalOneRef(bool BoolCond, int TruePos, int FalsePos, TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
        {
            int OldPos = FTokenList.SavePosition();

            if (BoolCond)
            {
                FTokenList.RestorePosition(TruePos);
                object Ret = FTokenList.EvaluateTokenRef(wi, CalcState, CalcStack);

                FTokenList.RestorePosition(OldPos);
                return Ret;
            }
            else
            {
                if (FArgCount < 3) return false;

                FTokenList.RestorePosition(FalsePos);
                object Ret = FTokenList.EvaluateTokenRef(wi, CalcState, CalcStack);

                FTokenList.RestorePosition(OldPos);
                return Ret;
            }
        }
    }
    #endregion
}
