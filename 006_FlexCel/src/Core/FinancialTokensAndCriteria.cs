/*
 * Evaluates spreadsheet financial functions and builds the per-row criteria used by conditional
 * aggregates. The token Evaluate methods read their arguments from the token list, last argument
 * first where they read them here. They pass any error value straight back, turn most
 * unconvertible arguments into #VALUE!, and hand plain doubles to static Calc methods that other
 * tokens reuse. IPMT is built on PMT and an FV calculation, and PPMT subtracts IPMT from PMT.
 * Criteria text such as ">=5" is split into an operator and an operand, and the operand chooses a
 * typed criterion. Each row's cell in the chosen column is then compared against that criterion.
 */
using System;
namespace FlexCel.Core
{
#region TMIRRToken
    /// <summary>
    /// Represents a MIRR token.
    /// </summary>
    internal sealed class TMIRRToken: TPVBaseToken
    {
        internal TMIRRToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
        {

        }

        /// <summary>
        /// Reads MIRR's arguments in reverse: reinvest rate first, then finance rate, then the
        /// value list, because the token list yields the last argument first. An error value in any
        /// argument becomes the result, and a rate that cannot be turned into a number gives
        /// #VALUE!.
        /// </summary>
        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            double ReinvestRate;
            {
                object TempReinvestRate = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (TempReinvestRate is TFlxFormulaErrorValue) return TempReinvestRate;

                if (!ExtToDouble(TempReinvestRate, out ReinvestRate, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
            }

            double FinanceRate;
            {
                object TempFinanceRate = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (TempFinanceRate is TFlxFormulaErrorValue) return TempFinanceRate;

                if (!ExtToDouble(TempFinanceRate, out FinanceRate, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
            }

            // CalcMIRR takes parallel arrays so it can work over several value sources; here there
            // is one, and SingleValues[0] receives the flag GetValues sets for it.
            object[] Values = new object[1];
            bool[] SingleValues = new bool[Values.Length];
            Values[0] = TNPVToken.GetValues(FTokenList, wi, CalcState, CalcStack, out SingleValues[0]);
            if (Values[0] is TFlxFormulaErrorValue) return Values[0];

            return CalcMIRR(wi.Xls, FinanceRate, ReinvestRate, Values, SingleValues, CalcState, CalcStack);
        }

        /// <summary>
        /// Computes MIRR from two CalcNPV passes, one at the finance rate with TValueSign.Negative
        /// and one at the reinvest rate with TValueSign.Positive. Each pass also returns a count
        /// through its out parameter, and that count is used as the exponent below.
        /// </summary>
        internal static object CalcMIRR(ExcelFile Xls, double FinanceRate, double ReinvestRate, object[] Values, bool[] SingleValues, TCalcState CalcState, TCalcStack CalcStack)
        {
            long NumFlow = 0;

            object U1 = TNPVToken.CalcNPV(Xls, FinanceRate, Values, SingleValues, CalcState, CalcStack, TValueSign.Negative, out NumFlow);
            if (U1 is TFlxFormulaErrorValue) return U1;

            // A non-error result from the first pass that is not a double cannot be divided by, so
            // it gives #DIV/0!.
            if (!(U1 is double)) return TFlxFormulaErrorValue.ErrDiv0;
            double UpperVal = (double)U1;

            long NumFlow2;
            object Ret = TNPVToken.CalcNPV(Xls, ReinvestRate, Values, SingleValues, CalcState, CalcStack, TValueSign.Positive, out NumFlow2);
            // The count checks run before the error check on the second pass, so a zero or
            // mismatched count wins over an error returned by that pass.
            if (NumFlow2 == 0 || NumFlow == 0) return TFlxFormulaErrorValue.ErrNA; //signs are the same
            if (NumFlow2 != NumFlow) return TFlxFormulaErrorValue.ErrDiv0;
            if (Ret is TFlxFormulaErrorValue) return Ret;

            if (!(Ret is double)) return TFlxFormulaErrorValue.ErrDiv0;
            double LowerVal = (double)Ret;
			
			// The reinvest part is compounded forward over NumFlow periods and the finance part
			// moved one period along; the ratio is then rooted over NumFlow - 1. Example: NumFlow
			// 3, LowerVal2 -121 and UpperVal2 -100 give 1.21^(1/2) - 1 = 0.1.
			double LowerVal2 = -LowerVal * Math.Pow(1 + ReinvestRate, NumFlow);
			double UpperVal2 = UpperVal * (1 + FinanceRate);
			// A zero denominator would make the ratio infinite, so it is reported as #NUM! before
			// the division.
			if (UpperVal2 == 0) return TFlxFormulaErrorValue.ErrNum;
			
			return Math.Pow(LowerVal2 / UpperVal2, 1.0d / (NumFlow - 1)) - 1.0;

        }
    }
#endregion

#region TNPer
    /// <summary>
    /// Represents a NPer token.
    /// </summary>
    internal sealed class TNPerToken: TPVBaseToken
    {
        internal TNPerToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
        {

        }

        /// <summary>
        /// The third out slot, which PMT and IPMT use for the period count, carries the payment for
        /// NPER. A non-null return from GetArguments is an error result and is passed back
        /// unchanged.
        /// </summary>
        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            double Rate;
            double Per;
            double Pmt;
            double Pv;
            double Fv;
            int pType;
            object RetArguments = GetArguments(FTokenList, wi, CalcState, CalcStack, true, out Rate, out Per, out Pmt, out Pv, out Fv, out pType);
            if (RetArguments != null) return RetArguments;

            // A rate of -1 or less leaves no logarithm of (1 + Rate), so it gives #NUM!.
            if (Rate <= -1) return TFlxFormulaErrorValue.ErrNum;

            return CalcNPer(Rate, Pmt, Pv, Fv, pType);
        }

        /// <summary>
        /// Solves the annuity equation for the number of periods; a nonzero pType means payments
        /// fall at the start of each period.
        /// </summary>
        internal static object CalcNPer(double Rate, double Pmt, double Pv, double Fv, int pType)
        {
            // With no interest the balance moves by Pmt each period. Pv 1000, Fv 0 and Pmt -100
            // give (-1000 - 0) / -100 = 10, and a zero payment can never settle the balance, hence
            // #DIV/0!.
            if (Rate == 0)
            {
                if (Pmt == 0) return TFlxFormulaErrorValue.ErrDiv0;

                return (-Pv - Fv)/Pmt;
            }

            // PrePostK is the payment scaled by 1/Rate, grown by one period when payments fall at
            // the start, and the answer is ln(TopLog / BottomLog) / ln(1 + Rate). Example: Rate
            // 0.1, Pmt -100, Pv 500, Fv 0, pType 0 give PrePostK -1000, TopLog -1000 and BottomLog
            // -500. These are negated to 1000 and 500, giving ln 2 / ln 1.1 ≈ 7.27.
            double PrePostK = pType != 0 ? Pmt * (Rate + 1)/Rate : Pmt/Rate;
            double TopLog = -Fv + PrePostK; //must be +Val
            double BottomLog = Pv + PrePostK;

            // Both logarithm arguments are negated when both are negative. This covers the
            // usual case where Pmt has the opposite sign to Pv.
            if (TopLog < 0 && BottomLog < 0)
            {
                TopLog = -TopLog;
                BottomLog = -BottomLog;
            }
            else if (BottomLog <= 0 || TopLog <= 0 || TopLog == 1) return TFlxFormulaErrorValue.ErrNum;

            return ( Math.Log(TopLog) - Math.Log(BottomLog))/Math.Log(1 + Rate);
        }
    }
#endregion

#region TPMTToken
    /// <summary>
    /// Represents a PMT token.
    /// </summary>
    internal sealed class TPMTToken: TPVBaseToken
    {
        internal TPMTToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
        {

        }

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            double Rate;
            double Per;
            double nPer;
            double Pv;
            double Fv;
            int pType;
            object RetArguments = GetArguments(FTokenList, wi, CalcState, CalcStack, true, out Rate, out Per, out nPer, out Pv, out Fv, out pType);
            if (RetArguments != null) return RetArguments;


            // A zero period count would divide by zero in both branches of CalcPMT, so it is
            // turned away as #NUM! first.
            if (nPer == 0) return TFlxFormulaErrorValue.ErrNum;

            return CalcPMT(Rate, nPer, Pv, Fv, pType);
        }

        /// <summary>
        /// Returns the level payment that, together with Pv, reaches Fv after nPer periods; its
        /// sign is opposite to that of Pv.
        /// </summary>
        static internal object CalcPMT(double Rate, double nPer, double Pv, double Fv, int pType)
        {
            // At a zero rate, principal and target are split evenly: Pv 1000, Fv 0 and nPer 4 give
            // -250.
            if (Rate == 0) return -(Fv + Pv) / nPer;

            double PrePostK = 1;
            // Payments at the start of a period earn one extra period of interest, so the divisor
            // grows by 1 + Rate; only a positive pType counts here.
            if (pType > 0) PrePostK += Rate;
            double Pow1PRatenPer = Math.Pow(1 + Rate, nPer);

            // Evaluates left to right as -(Fv + (1+Rate)^nPer * Pv) / PrePostK / ((1+Rate)^nPer -
            // 1) * Rate. Example: Rate 0.1, nPer 2, Pv 1000, Fv 0, pType 0 give -1210 / 1 / 0.21 *
            // 0.1 ≈ -576.19.
            return -(Fv + Pow1PRatenPer * Pv) / PrePostK/(Pow1PRatenPer - 1) * Rate;
        }
    }
#endregion

#region TIPMTToken
    /// <summary>
    /// Represents a IPMT token.
    /// </summary>
    internal sealed class TIPMTToken: TPVBaseToken
    {
        internal TIPMTToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
        {

        }

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            double Rate;
            double Per;
            double nPer;
            double Pv;
            double Fv;
            int pType;
            object RetArguments = GetArguments(FTokenList, wi, CalcState, CalcStack, true, out Rate, out Per, out nPer, out Pv, out Fv, out pType);
            if (RetArguments != null) return RetArguments;

            // IPMT uses the same argument layout as PMT, with Per as the period whose interest is
            // wanted.
            return CalcIPMT(Rate, Per, nPer, Pv, Fv, pType);
        }

        /// <summary>
        /// Finds the interest part of period Per as Rate times the balance carried into that
        /// period. CalcFV supplies that balance from the payment that CalcPMT finds.
        /// </summary>
        static internal object CalcIPMT(double Rate, double Per, double nPer, double Pv, double Fv, int pType) 
        {
            // When payments fall at the start, the first payment is made before any interest
            // accrues, so the interest for period 1 is 0.
            if (pType != 0 && Per == 1) return 0.0d;

            object RetPmt = TPMTToken.CalcPMT(Rate, nPer, Pv, Fv, pType);
            // A result of CalcPMT that is not a double is passed back as the result.
            if (!(RetPmt is double)) return RetPmt;

            double Pmt = (double)RetPmt;
            // For start-of-period payments the first payment is taken off the principal up front,
            // so the balance is then run as an end-of-period schedule one period shorter.
            if (pType > 0) Pv += Pmt; 

            // The balance before period Per spans Per - 1 periods, or Per - 2 after the first
            // advance payment, and CalcFV is always called with type 0. Example: Per 3 with pType
            // 1 uses Pv + Pmt over 1 period.
            double PerOffset = pType == 0 ? 1 : 2;
            object RetFv = TFVToken.CalcFV(Rate, Per - PerOffset, Pmt, Pv, 0);
            if (!(RetFv is double)) return RetFv;

            return Rate *(double)RetFv;
        }
    }
#endregion

#region TPPMTToken
    /// <summary>
    /// Represents a PPMT of IPMT token.
    /// </summary>
    internal sealed class TPPMTToken: TPVBaseToken
    {
        internal TPPMTToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
        {

        }

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            double Rate;
            double Per;
            double nPer;
            double Pv;
            double Fv;
            int pType;
            object RetArguments = GetArguments(FTokenList, wi, CalcState, CalcStack, true, out Rate, out Per, out nPer, out Pv, out Fv, out pType);
            if (RetArguments != null) return RetArguments;

            return CalcPPMT(Rate, Per, nPer, Pv, Fv, pType, wi.Dates1904);
        }

        /// <summary>
        /// The principal part is the whole payment minus its interest part, both computed from the
        /// same arguments; an error from either is returned.
        /// </summary>
        static internal object CalcPPMT(double Rate, double Per, double nPer, double Pv, double Fv, int pType, bool Dates1904)
        {
            object ret = ConvertToAllowedObject(TPMTToken.CalcPMT(Rate, nPer, Pv, Fv, pType), Dates1904); //have to convert here to be able to "subtract dates", even if they don't make sense.
            if (!(ret is double)) return ret;
            double PMT = (double) ret;

            ret = ConvertToAllowedObject(TIPMTToken.CalcIPMT(Rate, Per, nPer, Pv, Fv, pType), Dates1904); //have to convert here to be able to "subtract dates", even if they don't make sense.
            if (!(ret is double)) return ret;
            double IPMT = (double)ret;

            return PMT - IPMT;
        }
    }
#endregion

#region TCumBaseToken
    /// <summary>
    /// Represents a base class for  CumIPmt,CumPrinc a  token.
    /// </summary>
	internal abstract class TCumBaseToken: TBaseFunctionToken
	{
        /// <summary>
        /// Fixes the argument count at six for every derived cumulative function.
        /// </summary>
        internal TCumBaseToken(Ptg aId, TFunctionParams aFuncData): base(6, aId, aFuncData)
		{

		}

		#region Private Methods
		/// <summary>
		/// Reads the six arguments last to first, as the numbered blocks show, and checks each one
		/// as soon as it is known, so later range checks can use values already read. Returns null
		/// when all checks pass, or else the first error found. The out values are preset to 0 so
		/// every return path assigns them.
		/// </summary>
		protected object GetArguments(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, out double Rate, out double nPer, out double Pv, out double start_period, out double end_period, out int pType)
		{
			Rate = 0;
			nPer = 0;
			start_period = 0;
			end_period = 0;
			pType = 0;
			double dType;
			Pv = 0;

			//5
			{
				object TempType = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (TempType is TFlxFormulaErrorValue) return TempType;

				// The type must already be a number: text or another type gives #N/A instead of
				// being converted, and any number but 0 or 1 gives #NUM!.
				if (!(TempType is double)) return TFlxFormulaErrorValue.ErrNA;

				dType = (double)TempType;
				if (dType != 0 && dType != 1) return TFlxFormulaErrorValue.ErrNum;
				if (dType == 1) pType = 1;
			}

			//4
			{
				object TempEnd_Period = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (TempEnd_Period is TFlxFormulaErrorValue) return TempEnd_Period;

				if (!ExtToDouble(TempEnd_Period, out end_period, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
				if (end_period < 1) return TFlxFormulaErrorValue.ErrNum;
			}

			//3
			{
                object TempStart_Period = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (TempStart_Period is TFlxFormulaErrorValue) return TempStart_Period;

                if (!ExtToDouble(TempStart_Period, out start_period, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
                if (start_period < 1) return TFlxFormulaErrorValue.ErrNum;
                // End is read before start, so their order is checked here; equal start and end
                // periods are allowed.
                if (start_period > end_period) return TFlxFormulaErrorValue.ErrNum;
			}

			//2
			{
				object TempPV = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (TempPV is TFlxFormulaErrorValue) return TempPV;

                if (!ExtToDouble(TempPV, out Pv, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
				// Pv must be positive; 0 or less gives #NUM!.
				if (Pv <= 0) return TFlxFormulaErrorValue.ErrNum;
			}
			
			//1
			{
				object TempNPer = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (TempNPer is TFlxFormulaErrorValue) return TempNPer;

                if (!ExtToDouble(TempNPer, out nPer, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
				if (nPer <= 0) return TFlxFormulaErrorValue.ErrNum;

				// The end period must not lie beyond nPer, which is only known at this point.
				if (end_period > nPer) return TFlxFormulaErrorValue.ErrNum;
			}

			//0
			{
				object TempRate = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (TempRate is TFlxFormulaErrorValue) return TempRate;

                if (!ExtToDouble(TempRate, out Rate, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
				// Rate must be above zero; 0 or a negative rate gives #NUM!.
				if (Rate <= 0) return TFlxFormulaErrorValue.ErrNum;
			}

			return null;
		}
		#endregion
	}
#endregion

#region TRateToken
    /// <summary>
    /// Represents a Rate token.
    /// </summary>
    internal sealed class TRateToken: TPVBaseToken
    {
        internal TRateToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
        {

        }

        /// <summary>
        /// The optional arguments come off the token list before the required ones, and each is
        /// read only when FArgCount says it was given. Guess defaults to 0.1, type to 0 and fv to
        /// 0.
        /// </summary>
        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi,TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            double Guess = 0.1d;
            if (FArgCount >= 6)
            {
                object TempGuess = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (TempGuess is TFlxFormulaErrorValue) return TempGuess;

                if (!GetDouble(TempGuess, out Guess, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
            }

            int pType = 0;
            if (FArgCount >= 5)
            {
                object TemppType = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (TemppType is TFlxFormulaErrorValue) return TemppType;

                double dType;
				if (!GetDouble(TemppType, out dType, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
                // Any nonzero type means payments at the start of the period; values other than 0
                // and 1 are accepted, unlike in the cumulative functions.
                if (dType != 0) 
                    pType = 1;
            }

            double Fv = 0;
            if (FArgCount >= 4)
            {
                object TempFv = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (TempFv is TFlxFormulaErrorValue) return TempFv;

                if (!ExtToDouble(TempFv, out Fv, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
            }
            
            double Pv;
            {
                object TempPv = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (TempPv is TFlxFormulaErrorValue) return TempPv;

                if (!ExtToDouble(TempPv, out Pv, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
            }

            double Pmt;
            {
                object TempPmt = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (TempPmt is TFlxFormulaErrorValue) return TempPmt;

                if (!ExtToDouble(TempPmt, out Pmt, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
            }

            double nPer;
            {
                object TempnPer = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
                if (TempnPer is TFlxFormulaErrorValue) return TempnPer;

                if (!ExtToDouble(TempnPer, out nPer, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
                // A period count of 0 or less gives #NUM! before solving.
                if (nPer <= 0) return TFlxFormulaErrorValue.ErrNum;
            }

            // CalcRate takes EndOfPeriod, the inverse of the type flag.
            return CalcRate(nPer, Pmt, Pv, Fv, pType == 0, Guess);
        }

        /// <summary>
        /// Solves EvalRate(rate) = 0 with the secant method: two starting points, then up to 50
        /// steps, each replacing the older point with the point where the line through both crosses
        /// zero. Returns the first rate whose residual is below 1e-7 in absolute value, or #N/A if
        /// the steps run out or the line stays flat.
        /// </summary>
        static internal object CalcRate(double nPer, double Pmt, double Pv, double Fv, bool EndOfPeriod, double Guess)
        {
            double X0 = Guess;
            double Y0 = EvalRate(X0, nPer, Pmt, Pv, Fv, EndOfPeriod);

            // The second point halves the guess when the residual is positive and doubles it
            // otherwise. With a guess of 0 both points are 0, so the first loop pass takes the
            // flat-line branch below.
            double X1 = Y0 > 0? X0 / 2.0d : X0 * 2.0d;
            double Y1 = EvalRate(X1, nPer, Pmt, Pv, Fv, EndOfPeriod);

            const int Max = 50;
            for (int i = 0; i < Max; i++)
            {
                // Equal residuals would make the secant step divide by zero, so X0 is moved 1e-8
                // away from X1 and evaluated again. If the residuals still match, no direction can
                // be found and #N/A is returned.
                if (Y1 == Y0)
                {
					if (X1 > X0)
                    {
						X0 -= .00000001;
					}else {
						X0 += .00000001;
					}
                    Y0 = EvalRate(X0, nPer, Pmt, Pv, Fv, EndOfPeriod);
                    if (Y1 == Y0)
                    {
                        return TFlxFormulaErrorValue.ErrNA;
                    }
                }
 
                // Secant step. Example: X1 0.2 with Y1 -2 and X0 0.1 with Y0 3 give 0.2 - 0.1 * -2
                // / -5 = 0.16.
                X0 = X1 - (X1 - X0) * Y1 / (Y1 - Y0);
                Y0 = EvalRate(X0, nPer, Pmt, Pv, Fv, EndOfPeriod);
 
                if (Math.Abs(Y0) < 0.0000001) 
                {
                    return X0;
                }
 
                // The swap leaves the newest point in X1/Y1 and the one before it in X0/Y0, ready
                // for the next step.
                double T = Y0;
                Y0 = Y1;
                Y1 = T;
 
                T = X0;
                X0 = X1;
                X1 = T;
            }
 
            return TFlxFormulaErrorValue.ErrNA;
        }

        /// <summary>
        /// Residual of the annuity equation Pv(1+r)^n + Pmt(1+r·t)((1+r)^n - 1)/r + Fv, with t = 1
        /// for start-of-period payments; its root is the wanted rate. Example: nPer 2, Pmt -576.19,
        /// Pv 1000, Fv 0, end of period and rate 0.1 give 1210 - 576.19 * 2.1 ≈ 0.
        /// </summary>
        private static double EvalRate(double Rate, double nPer, double Pmt, double Pv, double Fv, bool EndOfPeriod)
        {
            if (Rate == 0)
            {
                // At a zero rate the annuity factor becomes nPer, so the limit form is used to
                // avoid dividing by zero.
                return Pv + Pmt*nPer + Fv;
            }
            double Ratenper =  Math.Pow(Rate + 1.0d, nPer);
            double Pmt1PRate = EndOfPeriod? 1: (1 + Rate);
            return Pv * Ratenper + Pmt * Pmt1PRate * (Ratenper - 1) / Rate + Fv;
        }
    }
#endregion


#region TCriteria
	/// <summary>
	/// Represents a criteria for doing SumIf, CountIf, MinIf, MaxIf, DAverage....
	/// </summary>
	enum TCriteriaType {EQ, NE, GT, GE, LT, LE}

	/// <summary>
	/// Represents a base class for TValueCriteria and TRefCriteria.
	/// </summary>
    internal abstract class TCriteria
    {
        /// <summary>
        /// Tests one row; derived criteria decide which cell of Sheet and Row to read and whether
        /// it passes.
        /// </summary>
        internal abstract bool Evaluate(ExcelFile Xls, TCalcState CalcState, TCalcStack CalcStack, int Sheet, int Row);
    }

	/// <summary>
	/// Represents a constant criteria to use with SUMIF and COUNTIF
	/// </summary>
    internal abstract class TValueCriteria : TCriteria
    {
        /// <summary>
        /// Operator applied between criterion and cell, set once when Create reads a prefix such as
        /// "&gt;=".
        /// </summary>
        private readonly TCriteriaType ct;
        /// <summary>
        /// Column whose cell Evaluate reads on each row.
        /// </summary>
        private readonly int Column;
        /// <summary>
        /// Returns false when the cell's type cannot be compared with the criterion. Otherwise it
        /// sets ResultValue to the criterion's CompareTo of the cell, so a negative value means the
        /// cell is larger.
        /// </summary>
        internal abstract bool Compare(object v1, ref int ResultValue);
        /// <summary>
        /// Used only for the EQ operator, so a derived type may accept a looser match here than in
        /// Compare, as TDoubleCriteria does for text.
        /// </summary>
        internal abstract bool CompareEqual(object v1);

        internal TValueCriteria(TCriteriaType act, int aColumn)
        {
            ct = act;
            Column = aColumn;
        }

		/// <summary>
		/// Only string criteria can carry an operator prefix, so a number, boolean, error or null
		/// is matched with EQ. Example: "&lt;&gt;abc" becomes NE with the operand "abc".
		/// </summary>
		internal static TValueCriteria Create(object Criteria, int aColumn, bool AcceptWildcards)
		{
            TCriteriaType ct = TCriteriaType.EQ;
			string CriteriaAsString = Criteria as string;
            if (CriteriaAsString != null)
            {
                CalcCriteria(ref CriteriaAsString, out ct);
                Criteria = CriteriaAsString;
            }

			return FindCorrectType(ct, aColumn, Criteria, AcceptWildcards);
        }

        internal override bool Evaluate(ExcelFile Xls, TCalcState CalcState, TCalcStack CalcStack, int Sheet, int Row)
        {
            // The cell is recalculated if needed and converted to the kinds of value the criteria
            // compare against, using the workbook's 1904 date setting.
            object v1 = TExcelTypes.ConvertToAllowedObject(Xls.GetCellValueAndRecalc(Sheet, Row, Column, false, CalcState, CalcStack), Xls.OptionsDates1904);

            return MeetsCriteria(v1);
        }

		/// <summary>
		/// Picks the criterion type from the operand in a fixed order: null, a double, text that
		/// parses as a number in the current culture, a boolean, the TRUE or FALSE token text in
		/// any case, an error value, error text, then string. Because numeric text is tried early,
		/// "5" matches numbers rather than text. Wildcard matching is used only when
		/// AcceptWildcards is set.
		/// </summary>
		internal static TValueCriteria FindCorrectType(TCriteriaType tempct, int aColumn, object Criteria, bool AcceptWildcards)
		{
			if (Criteria == null) return new TNullCriteria(tempct, aColumn);

			string sCriteria = FlxConvert.ToString(Criteria);

			double ConvCriteria = 0;
			TFlxFormulaErrorValue ErrCriteria = TFlxFormulaErrorValue.ErrNA;

			if (Criteria is double)
			{
				return new TDoubleCriteria(tempct, aColumn, (double)Criteria);
			}
			// The text is trimmed before parsing, so " 5 " also becomes the number 5.
			if (PlatformSpecific.ConvertToNumber(sCriteria.Trim(), System.Globalization.CultureInfo.CurrentCulture, out ConvCriteria))
			{
				return new TDoubleCriteria(tempct, aColumn, ConvCriteria);
			}
			else if (Criteria is bool)
			{
				return new TBoolCriteria(tempct, aColumn, (bool) Criteria);
			}
			else if (string.Equals(sCriteria, TFormulaMessages.TokenString(TFormulaToken.fTrue), StringComparison.OrdinalIgnoreCase))
			{
				return new TBoolCriteria(tempct, aColumn, true);
			}
			else if (string.Equals(sCriteria, TFormulaMessages.TokenString(TFormulaToken.fFalse), StringComparison.OrdinalIgnoreCase))
			{
				return new TBoolCriteria(tempct, aColumn, false);
			}
			else if (Criteria is TFlxFormulaErrorValue)
			{
				return new TErrCriteria(tempct, aColumn, (TFlxFormulaErrorValue)Criteria);
			}
			else if (TFormulaMessages.StringToErrCode(sCriteria.Trim(), out ErrCriteria))
			{
				return new TErrCriteria(tempct, aColumn, ErrCriteria);
			}
			else if (AcceptWildcards)
			{
				return new TStringWithWildcardsCriteria(tempct, aColumn, sCriteria, Criteria is TFlxFormulaErrorValue);
			}
			else
			{
				return new TStringCriteria(tempct, aColumn, sCriteria);
			}
		}

		/// <summary>
		/// Strips one leading operator from Criteria and reports it in ct: '=', '&lt;', '&lt;=',
		/// '&lt;&gt;', '&gt;' or '&gt;='. Null, empty or unprefixed text is left as it is, with EQ.
		/// Only the first operator is removed, so "=&lt;5" becomes EQ with "&lt;5".
		/// </summary>
		internal static void CalcCriteria(ref string Criteria, out TCriteriaType ct)
		{
			ct = TCriteriaType.EQ;
			string strCriteria = Criteria;
			if (strCriteria == null || strCriteria.Length <= 0) return;

			switch (strCriteria[0])
			{
				case '=':
					ct = TCriteriaType.EQ;
					Criteria = strCriteria.Substring(1);
					break;
				case '<':
					// A lone '<' or '>' leaves an empty operand with LT or GT.
					if (strCriteria.Length <= 1)
					{
						ct = TCriteriaType.LT;
						Criteria = strCriteria.Substring(1);
					}
					else if (strCriteria[1] == '=')
					{
						ct = TCriteriaType.LE;
						Criteria = strCriteria.Substring(2);
					}
					else if (strCriteria[1] == '>')
					{
						ct = TCriteriaType.NE;
						Criteria = strCriteria.Substring(2);
					}
					else
					{
						ct = TCriteriaType.LT;
						Criteria = strCriteria.Substring(1);
					}
					break;
				case '>':
					if (strCriteria.Length <= 1)
					{
						ct = TCriteriaType.GT;
						Criteria = strCriteria.Substring(1);
					}
					else if (strCriteria[1] == '=')
					{
						ct = TCriteriaType.GE;
						Criteria = strCriteria.Substring(2);
					}
					else
					{
						ct = TCriteriaType.GT;
						Criteria = strCriteria.Substring(1);
					}
					break;
				default:
					break;
			}
		}

		internal virtual bool CompareNotEqual(object v1)
		{
			int ResultValue = 0;
            // This is true for a comparable cell that differs. A cell of another type also
            // counts as not equal here.
            return !Compare(v1, ref ResultValue) || ResultValue != 0;
        }

        /// <summary>
        /// Maps the operator onto the sign that Compare returns. Because ResultValue is criterion
        /// against cell, GT passes when it is negative, GE when it is not positive, LT when
        /// positive and LE when not negative. Example: criterion "&gt;5" with cell 7 gives
        /// 5.CompareTo(7) = -1, so the row passes; a cell that Compare cannot handle fails every
        /// ordering operator.
        /// </summary>
        internal bool MeetsCriteria(object v1)
        {
            int ResultValue = 0;

            switch (ct)
            {
                case TCriteriaType.EQ:
                    return CompareEqual(v1);

                case TCriteriaType.NE:
                    return CompareNotEqual(v1);

                case TCriteriaType.GT:
                    if (Compare(v1, ref ResultValue) && ResultValue < 0)
                    {
                        return true;
                    }
                    break;

                case TCriteriaType.GE:
                    if (Compare(v1, ref ResultValue) && ResultValue > 0 == false)
                    {
                        return true;
                    }
                    break;

                case TCriteriaType.LT:
                    if (Compare(v1, ref ResultValue) && ResultValue > 0)
                    {
                        return true;
                    }
                    break;

                case TCriteriaType.LE:
                    if (Compare(v1, ref ResultValue) && ResultValue < 0 == false)
                    {
                        return true;
                    }
                    break;
            }
            return false;
        }
    }

    /// <summary>
    /// Matches only boolean cells; in ordering, false sorts before true, as bool.CompareTo defines.
    /// </summary>
    internal class TBoolCriteria : TValueCriteria
    {
        readonly bool Value;
        internal TBoolCriteria(TCriteriaType acf, int aColumn, bool aValue): base(acf, aColumn)
        {
            Value = aValue;
        }

        internal override bool Compare(object v1, ref int ResultValue)
        {
            if (v1 is bool)
            {

                ResultValue = Value.CompareTo((bool)v1);
                return true;
            }

            return false;
        }

        internal override bool CompareEqual(object v1)
        {
            if (v1 is bool)
            {

                return Value.CompareTo((bool)v1) == 0;
            }

            return false;
        }
    }

    /// <summary>
    /// Criterion built from a null operand. Compare accepts every cell and leaves ResultValue at 0,
    /// so GE and LE pass on every row while GT, LT and NE fail; EQ passes only for a numeric cell
    /// equal to 0.
    /// </summary>
    internal class TNullCriteria : TValueCriteria
    {
        internal TNullCriteria(TCriteriaType acf, int aColumn)
            : base(acf, aColumn)
        {
        }

        internal override bool Compare(object v1, ref int ResultValue)
        {
            return true;
        }

        internal override bool CompareEqual(object v1)
        {
			return v1 is double && (double)v1 == 0;
        }
    }

    /// <summary>
    /// Numeric criterion. The ordering operators accept only double cells, but equality also
    /// accepts a non-double cell whose text parses in the current culture to the same number, so
    /// text "5" equals 5.
    /// </summary>
    internal class TDoubleCriteria : TValueCriteria
    {
        readonly double Value;
        internal TDoubleCriteria(TCriteriaType acf, int aColumn, double aValue): base(acf, aColumn)
        {
            Value = aValue;
        }

        internal override bool Compare(object v1, ref int ResultValue)
        {
            if (v1 is double)
            {

                ResultValue = Value.CompareTo((double)v1);
                return true;
            }

            return false;
        }

        internal override bool CompareEqual(object v1)
        {
            if (v1 is double)
            {
                if ((double)v1 == Value) { return true; }
            }
            else
            {
                double d = 0;
                if (PlatformSpecific.ConvertToNumber(FlxConvert.ToString(v1), System.Globalization.CultureInfo.CurrentCulture, out d))
                    if (d == Value) { return true; }
            }

            return false;
        }
    }

    /// <summary>
    /// Matches only error cells; ordering compares the errors' underlying integer codes, and
    /// equality needs the same error.
    /// </summary>
    internal class TErrCriteria : TValueCriteria
    {
        readonly TFlxFormulaErrorValue Error;
        internal TErrCriteria(TCriteriaType acf, int aColumn, TFlxFormulaErrorValue aError): base(acf, aColumn)
        {
            Error = aError;
        }

        internal override bool Compare(object v1, ref int ResultValue)
        {
            if (v1 is TFlxFormulaErrorValue)
            {

                ResultValue = ((int)Error).CompareTo((int)(TFlxFormulaErrorValue)v1);
                return true;
            }

            return false;
        }

        internal override bool CompareEqual(object v1)
        {
            if (v1 is TFlxFormulaErrorValue)
            {
                if ((TFlxFormulaErrorValue)v1 == Error) { return true; }
            }

            return false;
        }
    }
	#endregion
}
