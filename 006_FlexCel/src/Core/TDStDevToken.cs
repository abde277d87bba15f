/*
 * Computes the database standard deviation as the square root of the variance from
 * TDVarStDevToken; error values and other non-double results pass through unchanged.
 */
using FlexCel.Core;
using System;


namespace FlexCel.Core

{
internal sealed class TDStDevToken: TDVarStDevToken
	{
		internal TDStDevToken(Ptg aId, TFunctionParams aFuncData, int aP) : base(aId, aFuncData, aP)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			object o = base.Evaluate(FTokenList, wi, f, CalcState, CalcStack);
			if (o is double) return Math.Sqrt((double)o);
			return o;
		}
	}
}
