using System;
#if (MONOTOUCH)
using Foundation;
using UIKit;
using CoreGraphics;
#else
#endif

namespace FlexCel.Core
{
	internal sealed class TCumPrincToken: TCumBaseToken 
	{
		internal TCumPrincToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}

		//************************************************************************************
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			double rate;
			double nper;
			double pv;
			double startPeriod;
			double endPeriod;
			int type;

			object o = GetArguments(FTokenList, wi, CalcState, CalcStack, out rate, out nper, out pv, out startPeriod, out endPeriod, out type);
			if (o != null) return o;

			return CalcCumPrinc(rate, nper, pv, startPeriod, endPeriod, type, wi.Dates1904);
		}

		private object CalcCumPrinc(double rate, double nPer, double Pv, double start_period, double end_period, int pType, bool Dates1904)
		{
			int sPeriod = Convert.ToInt32(Math.Ceiling(start_period));
			int ePeriod = Convert.ToInt32(Math.Floor(end_period));

			double prinsum = 0;

			for (int period = sPeriod; period <= ePeriod; period++)
			{
				object o = TPPMTToken.CalcPPMT(rate, period, nPer, Pv, 0, pType, Dates1904);
				if (!(o is double))
				{
					return o;
				}
				prinsum += (double)o;
			}

			return prinsum;
		}

	}
}
