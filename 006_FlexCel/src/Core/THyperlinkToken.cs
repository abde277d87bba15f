/*
 * Evaluates HYPERLINK by returning its displayed value: the caption when one is given, otherwise
 * the location.
 */
using FlexCel.Core;

namespace FlexCel.Core
{
	//HYPERLINK(location,[friendlyname])
	internal sealed class THyperlinkToken:TBaseFunctionToken
	{
		internal THyperlinkToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			object Caption = null;
			// The caption is read first from the token list, yet an error in the location still
			// takes precedence over an error in the caption.
			if (FArgCount > 1)
			{
				object c = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				Caption = c;
			}

			object Location = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (Location is TFlxFormulaErrorValue) return Location;
			if (Caption is TFlxFormulaErrorValue) return Caption;
			if (FArgCount <= 1) return Location;

            return Caption;
		}
	}
}
