using System;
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
	/// Summary description for TDDBToken.
	/// </summary>
	internal sealed class TDDBToken: TDeprBaseToken
	{
		#region Constructors
		internal TDDBToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
		:
			base(ArgCount, aId, aFuncData)
		{
		}
		#endregion

		#region Methods
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// =DDB(cost,salvage,life,period,[factor]),
			//=DDB(2400,300,10*365,1)  = 1.32 (Day 1)
            double Factor = 2;
		    if (FArgCount > 4)
		    {
		        object oFactor = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
		        if (oFactor is TFlxFormulaErrorValue) return oFactor;
		        if (!ExtToDouble(oFactor, out Factor, wi.Dates1904))
		        {
                    return TFlxFormulaErrorValue.ErrValue;
		        }
                if (Factor <= 0) return TFlxFormulaErrorValue.ErrNum;
		    }

		    double fPeriod;
		    double fLife;
		    double fSalvage;
            double fCost;
		    object Res = GetArguments(FTokenList, wi, CalcState, CalcStack, true, out fPeriod, out fLife, out fSalvage, out fCost);
			if (Res != null) return Res;
			if (fLife < 0) return TFlxFormulaErrorValue.ErrNum;
			if (fPeriod > fLife) return TFlxFormulaErrorValue.ErrNum;
			if (fCost == 0) return 0.0;

			return CalcDDB(fCost, fSalvage, fLife, fPeriod, Factor);
		}

		private static object CalcDDB(double Cost, double Salvage, double Life, double Period, double Factor)
		{
			if (Life < 1) return Cost - Salvage;
			if (Life == 1)
			{
				if (Period > 1) return 0.0;
				else return Cost - Salvage;
			}

			if (Period <= 1)
			{
				return Math.Min(Cost * Factor/Life, Cost - Salvage);
			}

            double Fac = (Life - Factor) / Life;
			double RealRes = Factor * Cost / Life * Math.Pow(Fac, Period - 1);

			double RemCost = -Cost * Math.Pow(Fac, Period) + Salvage;

			if (RemCost > 0) RealRes -= RemCost;

			if (RealRes<0) return 0.0;
			else return RealRes;
		}
		#endregion
	}

	/// <summary>
	/// Summary description for TSydToken.
	/// </summary>
	internal sealed class TSydToken: TDeprBaseToken
	{
		#region Constructors
		internal TSydToken(Ptg aId, TFunctionParams aFuncData)
			:
			base(4, aId, aFuncData)
		{
		}
		#endregion

		#region Methods
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// =SYD(cost,salvage,life,per)
			double fPeriod;
			double fLife;
			double fSalvage;
			double fCost;
			object Res = GetArguments(FTokenList, wi, CalcState, CalcStack, true, out fPeriod, out fLife, out fSalvage, out fCost);
			if (Res != null) return Res;
			if (fPeriod > fLife) return TFlxFormulaErrorValue.ErrNum;
			if (fCost == 0) return 0.0;

			return CalcSyd(fCost, fSalvage, fLife, fPeriod);
		}

		private static object CalcSyd(double Cost, double Salvage, double Life, double Period)
		{
			return (Cost - Salvage) * (Life - Period + 1) * 2 / (Life * (Life + 1)); ;
		}
		#endregion
	}

	/// <summary>
	/// Summary description for TSlnToken.
	/// </summary>
	internal sealed class TSlnToken : TDeprBaseToken
	{
		#region Constructors
		internal TSlnToken(Ptg aId, TFunctionParams aFuncData)
			:
			base(3, aId, aFuncData)
		{
		}
		#endregion

		#region Methods
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// =SLN(cost,salvage,life)
			double fPeriod;
			double fLife;
			double fSalvage;
			double fCost;
			object Res = GetArguments(FTokenList, wi, CalcState, CalcStack, true, out fPeriod, out fLife, out fSalvage, out fCost);
			if (Res != null) return Res;
			if (fCost == 0) return 0.0;

			return CalcSln(fCost, fSalvage, fLife);
		}

		private static object CalcSln(double Cost, double Salvage, double Life)
		{
			if (Life == 0.0) return TFlxFormulaErrorValue.ErrDiv0;

			return ((Cost - Salvage)/Life);
		}
		#endregion
	}

}
