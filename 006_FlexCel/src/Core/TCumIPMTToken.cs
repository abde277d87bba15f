using System;
#if (MONOTOUCH)
using Foundation;
using UIKit;
using CoreGraphics;
#else
#endif

namespace FlexCel.Core
{
	internal sealed class TCumIPMTToken: TCumBaseToken 
	{
		internal TCumIPMTToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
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

			return CalcCumIPMT(rate, nper, pv, startPeriod, endPeriod, type);
		}

		private object CalcCumIPMT(double rate, double nPer, double Pv, double start_period, double end_period, int pType)
		{
			int sPeriod = Convert.ToInt32(Math.Ceiling(start_period));
			int ePeriod = Convert.ToInt32(Math.Floor(end_period));

			double cumipmt = 0;

			for (int period = sPeriod; period <= ePeriod; period++)
			{
				object o = TIPMTToken.CalcIPMT(rate, period, nPer, Pv, 0, pType);
				if (!(o is double))
				{
					return o;
				}
				cumipmt += (double)o;
			}

			return cumipmt;
		}

	}
}
