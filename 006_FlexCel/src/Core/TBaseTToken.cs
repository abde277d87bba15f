using System;
using System.Collections.Generic;
#if (WPF)
using FlexCel.Axis;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Pdf;
using FlexCel.Charts;
using System.Windows;
using SysDrawing=System.Windows.Media;
#else
#if(FRAMEWORK30 || COMPACTFRAMEWORK)
#else
#endif
#endif

namespace FlexCel.Core
{
    /// <summary>
    /// Summary description for TPVBaseToken.
    /// </summary>
	internal abstract class TPVBaseToken: TBaseFunctionToken
	{
		#region Constructors
        protected TPVBaseToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
			:
			base(ArgCount, aId, aFuncData)
		{
		}
		#endregion

		#region Methods

		protected object GetArguments(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, bool HasPer, out double Rate, out double Per, out double nPer, out double Pv, out double Fv, out int pType)
		{
			// =XXX(rate,nper,pmt,[fv],[pertype]) or PV(rate,nper,pmt,[fv],[pertype]) or NPV(rate,nper,pmt,[fv],[pertype])
			Rate = 0.0;
			nPer = 0.0;
			Pv = 0.0;
			Fv = 0.0;
			pType = 0;
			Per = 0.0;

			int i = HasPer? 1: 0;
			if (FArgCount >= 5 + i)
			{
				double Due;
				object oDue = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (oDue is TFlxFormulaErrorValue) return oDue;
				if (!TBaseParsedToken.GetDouble(oDue, out Due, wi.Dates1904))
				{
                    return TFlxFormulaErrorValue.ErrValue;
				}
				if (Due == 1.0) pType = 1;
			}
			if (FArgCount >= 4 + i)
			{
				object oFv = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (oFv is TFlxFormulaErrorValue) return oFv;
				if (!ExtToDouble(oFv, out Fv, wi.Dates1904))
				{
                    return TFlxFormulaErrorValue.ErrValue;
				}
			}
			object oPv = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oPv is TFlxFormulaErrorValue) return oPv;
			if (!ExtToDouble(oPv, out Pv, wi.Dates1904))
			{
                return TFlxFormulaErrorValue.ErrValue;
			}

			object oNper = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oNper is TFlxFormulaErrorValue) return oNper;
			if (!ExtToDouble(oNper, out nPer, wi.Dates1904))
			{
                return TFlxFormulaErrorValue.ErrValue;
			}

			if (HasPer)
			{
				object oPer = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (oPer is TFlxFormulaErrorValue) return oPer;
				if (!ExtToDouble(oPer, out Per, wi.Dates1904))
				{
                    return TFlxFormulaErrorValue.ErrValue;
				}
				if (Per <= 0 || Per >= nPer + 1) return TFlxFormulaErrorValue.ErrNum;
			}

			object oRate = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oRate is TFlxFormulaErrorValue) return oRate;
			if (!ExtToDouble(oRate, out Rate, wi.Dates1904))
			{
                return TFlxFormulaErrorValue.ErrValue;
			}
			return null;
		}
		#endregion
	}

	/// <summary>
	/// Summary description for TPVToken.
	/// </summary>
	internal sealed class TPVToken : TPVBaseToken
	{
        internal TPVToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
			:
			base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			double fRate;
			double fPer;
			double fNumPer;
			double fPv;
			double fFv;
			int pType;
			
			object Res = GetArguments(FTokenList, wi, CalcState, CalcStack, false, out fRate, out fPer, out fNumPer, out fPv, out fFv, out pType);
			if (Res != null) return Res;
			
			return CalcPV(fRate, fNumPer, fPv, fFv, pType);
		}

		internal static object CalcPV(double Rate, double nPer, double Pmt, double Fv, int pType)
		{
			if (Rate == 0.0)
			{
				return - Fv - Pmt * nPer;
			}
			double dExp = 1.0;
			if (pType != 0) dExp += Rate;

			double Pow = Math.Pow(1 + Rate, nPer);
			return (-Fv - Pmt * dExp * (Pow - 1) / Rate) / Pow;
		}
	}

	/// <summary>
	/// Summary description for TFVToken.
	/// </summary>
	internal sealed class TFVToken : TPVBaseToken
	{
		internal TFVToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
			:
			base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			double fRate;
			double fPer;
			double fNumPer;
			double fPv;
			double fFv;
			int pType;
			
			object Res = GetArguments(FTokenList, wi, CalcState, CalcStack, false, out fRate, out fPer, out fNumPer, out fPv, out fFv, out pType);
			if (Res != null) return Res;
			
			return CalcFV(fRate, fNumPer, fPv, fFv, pType);
		}

		internal static object CalcFV(double Rate, double nPer, double Pmt, double Pv, int pType)
		{
			if (Rate == 0.0)
			{
				return - Pv - Pmt * nPer;
			}
			double dExp = 1.0;
			if (pType != 0) dExp += Rate;

			double Pow = Math.Pow(1 + Rate, nPer);
			return - (Pv * Pow) - dExp * Pmt / Rate * (Pow - 1);
		}
	}

	/// <summary>
	/// Summary description for TNPVToken.
	/// </summary>
	internal sealed class TNPVToken : TPVBaseToken
	{
		internal TNPVToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
			:
			base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			object[] Values = new object[FArgCount - 1];
			bool[] isSimpleValue = new bool[FArgCount - 1];
			for (int i = FArgCount - 2; i >= 0; i--)
			{
				Values[i] = GetValues(FTokenList, wi, CalcState, CalcStack, out isSimpleValue[i]);
				if (Values[i] is TFlxFormulaErrorValue) return Values[i];
			}
			double Rate;
			object oRate = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oRate is TFlxFormulaErrorValue) return oRate;
			if (!ExtToDouble(oRate, out Rate, wi.Dates1904))
			{
                return TFlxFormulaErrorValue.ErrValue;
			}

            long TmpValueCount;
			return CalcNPV(wi.Xls, Rate, Values, isSimpleValue, CalcState, CalcStack, TValueSign.All, out TmpValueCount);
		}

        internal static object GetValues(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, out bool IsSimpleValue)
		{
			IsSimpleValue = false;
			TAddressList AddrValue = null;
			object[,] dValue = null;
			TFlxFormulaErrorValue feRange = TBaseParsedToken.GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out AddrValue, out dValue, TFlxFormulaErrorValue.ErrNA, false, false, false, out IsSimpleValue, wi.Dates1904);

			if (feRange != TFlxFormulaErrorValue.ErrNA) return feRange;
			
			if (dValue != null) return dValue;

			if (AddrValue.Has3dRef()) return TFlxFormulaErrorValue.ErrNA;

			return AddrValue; 
		}

		internal static object CalcNPV(ExcelFile Xls, double Rate, object[] Values, bool[] IsSimpleValue, TCalcState CalcState, TCalcStack CalcStack, TValueSign ValueSign, out long ValueCount)
		{
			ValueCount = 0;
			if (Rate == -1.0) return TFlxFormulaErrorValue.ErrDiv0;
			double Result = 0.0;
			double Acum = 1 + Rate;

			for (int i = 0; i < Values.Length; i++)
			{
				object Err = AddCashFlows(Xls, Values[i], IsSimpleValue[i], Rate, ref Result, ref Acum, ref ValueCount, CalcState, CalcStack, ValueSign);
				if (Err != null) return Err;
			}
			if (ValueCount <= 0)
			{
                if (HasFalse(IsSimpleValue)) return 0;
				return TFlxFormulaErrorValue.ErrNum;
			}
			return Result;
		}

        private static bool HasFalse(bool[] isSimpleValue)
        {
            for (int i = 0; i < isSimpleValue.Length; i++)
            {
                if (!isSimpleValue[i]) return true;
            }
            return false;
        }

        private static object AddCashFlows(ExcelFile Xls, object Value, bool IsSimpleValue, double Rate, ref double ResultValue, ref double AcumRate, ref long ValueCount, TCalcState CalcState, TCalcStack CalcStack, TValueSign ValueSign)
		{
			object[,] dValue = Value as object[,];
			if (dValue != null)
			{
				for (int i = 0; i < dValue.GetLength(0); i++)
				{
					for (int j = 0; j < dValue.GetLength(1); j++)
					{
						if (dValue[i, j] is TFlxFormulaErrorValue) return dValue[i, j];
						if (dValue[i, j] is double)
						{
							AddCashFlow((double)dValue[i, j], Rate, ref ResultValue, ref AcumRate, ref ValueCount, ValueSign);
						}

						if (IsSimpleValue && dValue[i, j] is string) 
						{
							return TFlxFormulaErrorValue.ErrValue;
						}
					}
				}
			}
			else
			{
				TAddressList AddrValue = Value as TAddressList;
				if (AddrValue != null)
				{
					for (int i = AddrValue.Count - 1; i >= 0; i --)
					{
						object Err = ProcessAddr(Xls, AddrValue[i], Rate, ref ResultValue, ref AcumRate, ref ValueCount, CalcState, CalcStack, ValueSign);
						if (Err != null) return Err;
					}
				}
				else
				{
					double Val;
					if (TBaseParsedToken.ExtToDouble(Value, out Val, Xls.OptionsDates1904))
					{
						AddCashFlow(Val, Rate, ref ResultValue, ref AcumRate, ref ValueCount, ValueSign);
					}
				}
			}
			return null;
		}

		private static object ProcessAddr(ExcelFile Xls, TAddress[] Addr, double Rate, ref double ResultValue, ref double AcumRate, ref long ValueCount, TCalcState CalcState, TCalcStack CalcStack, TValueSign ValueSign)
		{
			#region Checks
			if (Addr.Length < 1 || Addr.Length > 2) return TFlxFormulaErrorValue.ErrNA;

			TAddress FirstCell = Addr[0];
			TAddress LastCell = FirstCell;
			if (Addr.Length > 1) LastCell = Addr[1];
			if (FirstCell == null || LastCell == null) return TFlxFormulaErrorValue.ErrNA;
			if (FirstCell.Xls != LastCell.Xls || FirstCell.Sheet != LastCell.Sheet) return TFlxFormulaErrorValue.ErrNA;
			#endregion 
			
			int MinRow = Math.Min(FirstCell.Row, LastCell.Row);
			int MinCol = Math.Min(FirstCell.Col, LastCell.Col);
			int MaxRow = Math.Max(FirstCell.Row, LastCell.Row);
			int MaxCol = Math.Max(FirstCell.Col, LastCell.Col);

			for (int i = MinRow; i <= MaxRow; i++)
			{
				for (int j = MinCol; j <= MaxCol; j++)
				{
					object TempResult = TBaseParsedToken.ConvertToAllowedObject(FirstCell.Xls.GetCellValueAndRecalc(FirstCell.Sheet, i, j, (int)TCacheOptions.TryInCache, CalcState, CalcStack), Xls.OptionsDates1904);
					if (TempResult is TFlxFormulaErrorValue) return TempResult;

					if (TempResult is double)
					{
						AddCashFlow((double)TempResult, Rate, ref ResultValue, ref AcumRate, ref ValueCount, ValueSign);
					}
				}
			}

			return null;
		}

		private static void AddCashFlow(double val, double Rate, ref double ResultValue, ref double AcumRate, ref long ValueCount, TValueSign ValueSign)
		{
			if ((ValueSign == TValueSign.All || 
				ValueSign == TValueSign.GreaterThanZero && val > 0 ||
				ValueSign == TValueSign.GreaterThanOrEqualToZero && val >= 0))
			{
				ResultValue = ResultValue + val / AcumRate;
			}
			AcumRate = AcumRate * (1 + Rate);
			ValueCount++;
		}
	}

	/// <summary>
	/// Summary description for TIRRToken.
	/// </summary>
	internal sealed class TIRRToken : TPVBaseToken
	{
        private readonly int FixedArgs;
        internal TIRRToken(int ArgCount, Ptg aId, TFunctionParams aFuncData, int aFixedArgs)
			:
			base(ArgCount, aId, aFuncData)
		{
            FixedArgs = aFixedArgs;
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			double Guess = 0.1;
			if (FArgCount > FixedArgs)
			{
				object oGuess = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (oGuess is TFlxFormulaErrorValue) return oGuess;
				if (!TBaseParsedToken.ExtToDouble(oGuess, out Guess, wi.Dates1904))
				{
                    return TFlxFormulaErrorValue.ErrValue;
				}
			}
				
			if (Guess <= -1.0)
			{
				//Excel bug: Although the normal interpretation
				//of the Guess formula value as a rate means
				//that it must be greater than -1 (-100 percent),
				//Excel accepts values greater than or equal to -1.
				return TFlxFormulaErrorValue.ErrNum;
			}

		    double[] Dates = null;
		    if (FixedArgs > 1)
		    {
                object ExtractError = GetValues(FTokenList, wi, out Dates, CalcState, CalcStack);
                if (ExtractError != null) return ExtractError;
                if (Dates == null || Dates.Length < 1)
                {
                    return TFlxFormulaErrorValue.ErrValue;
                }
		    }

			double[] Values;
		    object Err = GetValues(FTokenList, wi, out Values, CalcState, CalcStack);
			if (Err != null) return Err;
                
            if (Values == null || Values.Length < 1)
			{
				return TFlxFormulaErrorValue.ErrValue;
			}
			if (Dates != null && Dates.Length < Values.Length) return TFlxFormulaErrorValue.ErrNum;
			return CalcIRR(Guess, Dates, Values);
		}

		private static object GetValues(TParsedTokenList FTokenList, TWorkbookInfo wi, out double[] ResultValue, TCalcState CalcState, TCalcStack CalcStack)
		{
			ResultValue = null;
			TAddressList AddrValue = null;
			object[,] dValue = null;
			bool IsSimpleValue;
			TFlxFormulaErrorValue feRange = TBaseParsedToken.GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out AddrValue, out dValue, TFlxFormulaErrorValue.ErrNA, false, false, false, out IsSimpleValue, wi.Dates1904);
			if (feRange != TFlxFormulaErrorValue.ErrNA) return feRange;
			if (IsSimpleValue && dValue.GetLength(0) == 1 && dValue.GetLength(1) == 1 && dValue[0,0] is string)
			{
				return TFlxFormulaErrorValue.ErrNum;
			}

			if (dValue != null) 
			{
                double[] tempResultValue;
                object Error = ExtractDoubles(dValue, out tempResultValue);
                if (Error != null) return Error;
                ResultValue = tempResultValue;
                return null;
			}

			if (AddrValue.Has3dRef()) return TFlxFormulaErrorValue.ErrNA;

            return ExtractDoubles(wi.Xls, AddrValue, out ResultValue, CalcState, CalcStack);
		}

		internal static object CalcIRR(double Guess, double[] Dates, double[] Values)
		{
			double MaxAbsValue = CalcMaxAbsValue(Values);
			if (Values.Length > 1000) return TFlxFormulaErrorValue.ErrNum; //just in case.

			double Epsilon = MaxAbsValue * 1E-7;

			// Initialize Excel's guess at the optimium. - Pv will allways = 0.
			double guessX = Guess;
			double guessY = CalcOptPv2(Dates, Values, guessX);

			// start making guesses
			double guess2 = guessY > 0 ? guessX + .00001 : guessX - .00001;

			if (guess2 <= -1)
			{
				return TFlxFormulaErrorValue.ErrNum;//in case we get to -1
			}

			double y2 = CalcOptPv2(Dates, Values, guess2);

			for (int i = 0; i < 150; i++)
			{
				if (y2 == guessY)
				{
					if (guess2 > guessX)
					{
						guessX -= .00001;
					}
					else
					{
						guessX += .00001;
					}
					guessY = CalcOptPv2(Dates, Values, guessX);
					if (y2 == guessY)
					{
						return TFlxFormulaErrorValue.ErrNum; // we give up... no more guesses
					}
				}
				guessX = guess2 -
					((guess2 - guessX) * y2) /
					(y2 - guessY);

				// Intuitively, abort calc if guesses are going through the roof...
				if (guessX <= -1)
				{
					guessX = (guess2 - 1) / 2;
				}

				guessY = CalcOptPv2(Dates, Values, guessX);
				double xDif = Math.Abs(guess2 - guessX);

				// Convergence test has to be both value and precision sensitive
				if (Math.Abs(guessY) < Epsilon && xDif < .00001)
				{
					return guessX;
				}
				double tempswap;
				tempswap = guessY;
				guessY = y2;
				y2 = tempswap;
				tempswap = guessX;
				guessX = guess2;
				guess2 = tempswap;
			}
			return TFlxFormulaErrorValue.ErrNum;
		}

		private static double CalcMaxAbsValue(double[] Values)
		{
			double Result = 0;
			for (int i = 0; i < Values.Length; i++)
			{
				if (Math.Abs(Values[i]) > Result) Result = Math.Abs(Values[i]);
			}

			return Result;
		}

		private static double CalcOptPv2(double[] dates, double[] Values, double Guess)
		{
			int p = 0;
			while (p < Values.Length && Values[p] == 0) p++;

			double Res = 0;
			double DenominatorBase = 1 + Guess;
			for (int i = Values.Length - 1; i >= p; i--)
			{
			    if (dates == null)
			    {
			        Res /= DenominatorBase;
			        Res += Values[i];
			    }
			    else
			    {
			        Res += Values[i]/Math.Pow(DenominatorBase, (dates[i] - dates[p])/365);
			    }
			}
			return Res;
		}

        private static object ExtractDoubles(object[,] a1, out double[] ResultValue)
        {
            ResultValue = null;
            List<double> TempResult = new List<double>();
            for (int i = 0; i < a1.GetLength(0); i++)
            {
                for (int j = 0; j < a1.GetLength(1); j++)
                {
                    if (a1[i, j] is TFlxFormulaErrorValue) return a1[i, j];
                    if (a1[i, j] is double)
                    {
                        TempResult.Add((double)a1[i, j]);
                    }
                }
            }

            ResultValue = TempResult.ToArray();
            return null;
        }

        private static object ExtractDoubles(ExcelFile Xls, TAddressList Addr, out double[] ResultList, TCalcState CalcState, TCalcStack CalcStack)
        {
            ResultList = null;
            TDoubleList TempResult = new TDoubleList();
            for (int i = Addr.Count - 1; i >= 0; i--)
            {
                object Res = ProcessAddr(Xls, Addr[i], TempResult, CalcState, CalcStack);
                if (Res != null) return Res;
            }

            ResultList = TempResult.ToArray();
            return null;
        }

        private static object ProcessAddr(ExcelFile Xls, TAddress[] Addr, TDoubleList ResultList, TCalcState CalcState, TCalcStack CalcStack)
        {
            #region Checks
            if (Addr.Length < 1 || Addr.Length > 2) return TFlxFormulaErrorValue.ErrNA;

            TAddress FirstCell = Addr[0];
            TAddress LastCell = FirstCell;
            if (Addr.Length > 1) LastCell = Addr[1];
            if (FirstCell == null || LastCell == null) return TFlxFormulaErrorValue.ErrNA;
            if (FirstCell.Xls != LastCell.Xls || FirstCell.Sheet != LastCell.Sheet) return TFlxFormulaErrorValue.ErrNA;
            #endregion

            int MinRow = Math.Min(FirstCell.Row, LastCell.Row);
            int MinCol = Math.Min(FirstCell.Col, LastCell.Col);
            int MaxRow = Math.Max(FirstCell.Row, LastCell.Row);
            int MaxCol = Math.Max(FirstCell.Col, LastCell.Col);

            for (int i = MinRow; i <= MaxRow; i++)
            {
                for (int j = MinCol; j <= MaxCol; j++)
                {
                    object TempResult = TBaseParsedToken.ConvertToAllowedObject(FirstCell.Xls.GetCellValueAndRecalc(FirstCell.Sheet, i, j, (int)TCacheOptions.TryInCache, CalcState, CalcStack), Xls.OptionsDates1904);
                    if (TempResult is TFlxFormulaErrorValue) return TempResult;

                    if (TempResult is double)
                    {
                        ResultList.Add((double)TempResult);
                    }
                }
            }
            return null;
        }

	}
}
