/*
 * Evaluates its single argument and returns it only when it is text: an error value passes through
 * unchanged and a non-text value becomes an empty string.
 */
#region Using directives

using System;
using System.Data.OleDb;
using System.Windows.Forms;

using FlexCel.Core;
using System.Diagnostics.CodeAnalysis;
#endregion

namespace FlexCel.Core
{
	internal sealed class TTToken: TBaseFunctionToken
	{
		internal TTToken(Ptg aId, TFunctionParams aFuncData): base(1, aId, aFuncData){}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			object v0 = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if(v0 is TFlxFormulaErrorValue ) return v0;

			// Whatever ConvertToAllowedObject leaves as a non-string, including null, yields
			// String.Empty.
			return TBaseParsedToken.ConvertToAllowedObject(v0, wi.Dates1904) as string ?? String.Empty;
		}
	}
}
