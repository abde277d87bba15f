/*
 * Formula function tokens: the five regression and correlation tokens only pass their id and
 * function data to TBaseXYStatToken, while the Fisher pair override the one-number Calc of
 * TOneDoubleArgToken.
 */
using System;

namespace FlexCel.Core
{
    #region Standard
	#region TSteyxToken
	internal sealed class TSteyxToken: TBaseXYStatToken
	{
		internal TSteyxToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}
	}
	#endregion
	
	#region TRsqToken
	internal sealed class TRsqToken: TBaseXYStatToken
	{
		internal TRsqToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}
	}
	#endregion
	
	#region TPearsonToken
	internal sealed class TPearsonToken: TBaseXYStatToken
	{
		internal TPearsonToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}
	}
	#endregion
	
	#region TSlopeToken
	internal sealed class TSlopeToken: TBaseXYStatToken
	{
		internal TSlopeToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}
	}
	#endregion
	
	#region TInterceptToken
	internal sealed class TInterceptToken: TBaseXYStatToken
	{
		internal TInterceptToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}
	}
	#endregion
    #endregion

    #region Analysis Pack
	#region TFisherToken
	internal sealed class TFisherToken: TOneDoubleArgToken
	{
		internal TFisherToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}

		protected override object Calc(double x, bool Dates1904)
		{
			// The ratio (1+x)/(1-x) is positive only strictly between -1 and 1, so both bounds and
			// anything outside give #NUM!.
			if (x <= -1 || x >= 1) return TFlxFormulaErrorValue.ErrNum;
			// Example: x = 0.5 gives ratio 3, ln 3 ≈ 1.0986, result ≈ 0.5493.
			return (0.5 * Math.Log((1.0 + x) / (1.0 - x)));
		}
	}
	#endregion

	#region TFisherInvToken
	internal sealed class TFisherInvToken: TOneDoubleArgToken
	{
		internal TFisherInvToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}

		protected override object Calc(double x, bool Dates1904)
		{
			double ex = Math.Exp(2 * x);
			// This is tanh(x), undoing the Fisher transform: x ≈ 0.5493 gives ex ≈ 3, so
			// (3-1)/(3+1) = 0.5.
			return (ex - 1) / (ex + 1);
		}
	}
	#endregion
    #endregion
}
