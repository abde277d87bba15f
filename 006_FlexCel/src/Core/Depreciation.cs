/*
 * Computes fixed-declining-balance depreciation for a formula function. A shared base reads the
 * period, life, salvage and cost values from the token list and can range-check them. The derived
 * token reads an optional month count first, then calls that base before computing, because that
 * is the order in which values come off the token list.
 */
using System;

namespace FlexCel.Core
{
	#region TDeprBaseToken
	internal abstract class TDeprBaseToken : TBaseFunctionToken
	{
		protected TDeprBaseToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
			: base(ArgCount, aId, aFuncData)
		{ }

		//Returns error or null if no error.
		protected object GetArguments(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, bool Check, out double dPeriod, out double Life, out double Salvage, out double Cost)
		{
			dPeriod = 0;
			Life = 0;
			Salvage = 0;
			Cost = 0;

			// With fewer than four arguments no period is read, so dPeriod stays 0.
			if (FArgCount >= 4)
			{
				object vPeriod = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (vPeriod is TFlxFormulaErrorValue) return vPeriod;
				if (!TBaseParsedToken.ExtToDouble(vPeriod, out dPeriod, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;

				// Check turns on the range rules: period above zero, life at least one and salvage
				// not negative; cost is not range-checked here.
				if (Check && dPeriod <= 0.0) return TFlxFormulaErrorValue.ErrNum;
			}

			object vLife = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (vLife is TFlxFormulaErrorValue) return vLife;
			if (!TBaseParsedToken.ExtToDouble(vLife, out Life, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
			if (Check && Life < 1) return TFlxFormulaErrorValue.ErrNum;

			object vSalvage = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (vSalvage is TFlxFormulaErrorValue) return vSalvage;

			if (!TBaseParsedToken.ExtToDouble(vSalvage, out Salvage, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
			if (Check && Salvage < 0.0) return TFlxFormulaErrorValue.ErrNum;

			object vCost = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (vCost is TFlxFormulaErrorValue) return vCost;

			if (!TBaseParsedToken.ExtToDouble(vCost, out Cost, wi.Dates1904)) return TFlxFormulaErrorValue.ErrValue;
			return null;
		}
	}
	#endregion

	#region TDBToken
	internal sealed class TDBToken: TDeprBaseToken
	{
		internal TDBToken(int ArgCount, Ptg aId, TFunctionParams aFuncData):
			base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// The first year counts twelve months unless a fifth argument supplies a value from 1
			// to 12.
			int Month = 12;

			if (FArgCount > 4)
			{
				object vMonth = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (vMonth is TFlxFormulaErrorValue) return vMonth;
				TFlxFormulaErrorValue e;
				if (!TBaseParsedToken.GetInt(vMonth, out Month, out e)) return e;
				if (Month <= 0 || Month > 12) return TFlxFormulaErrorValue.ErrNum;
			}

			double dPeriod, Life, Salvage, Cost;

			object vCheck = GetArguments(FTokenList, wi, CalcState, CalcStack, true, out dPeriod, out Life, out Salvage, out Cost);
			if (vCheck != null) return vCheck;
			if (Cost < 0) return TFlxFormulaErrorValue.ErrNum;

			// A period between 0 and 1 passes the check but truncates to 0, so it is treated as
			// period 1.
			int Period = (int)dPeriod;
			if (Period == 0) Period = 1;

			// When the first year is partial, an extra period Life+1 holds the leftover months.
			if (Period > Life + 1 || (Month == 12 && Period > Life))
				return TFlxFormulaErrorValue.ErrNum;
			// Returning here also keeps Salvage / Cost below from dividing by zero.
			if (Cost == 0) return 0;

			return CalcDB(Cost, Salvage, Life, Period, Month);
		}

		private static object CalcDB(double Cost, double Salvage, double Life, int Period, int Month)
		{
			// Example: cost 1000, salvage 100 and life 2 give 1 - sqrt(0.1) = 0.68377, which
			// rounds to 0.684, so period 1 with 12 months is 684.
			double Rate = Math.Round(1.0 - Math.Pow(Salvage / Cost, 1.0 / Life), 3);
			double Depr = Cost * Rate * Month / 12.0;
			double ReturnValue = Depr;

			for (int i = Math.Min(Period, (int)Life); i > 1; i--)
			{
				// Each later period applies the rate to the value left, so period 2 gives (1000 -
				// 684) * 0.684 = 216.144.
				Depr = (Cost - ReturnValue) * Rate;
				ReturnValue += Depr;
			}

			if (Period > (int)Life) //this only happens if Period = Life+1
			{
				// The extra final period applies the rate only for the 12 - Month months that the
				// first year did not cover.
				Depr = (Cost - ReturnValue) * Rate * (12 - Month) / 12.0;
			}

			return Depr;
		}
	}
	#endregion
}
