using System;
using FlexCel.Core;

namespace FlexCel.Core
{
#if (FRAMEWORK30 || COMPACTFRAMEWORK || WPF)
	/// <summary>
	/// Indicates that the class implements the Excel's "CHOOSE" function.
	/// You should not use it directly.
	/// </summary>
	/// <seealso cref="TWorkbookInfo"/>
	/// <seealso cref="TParsedToken"/>
	/// <seealso cref="TErr"/>
	/// <seealso cref="TFunctionParams"/>
#else
	/// <summary>
	/// Indicates that the class implements the Excel's "CHOOSE" function.
	/// You should not use it directly.
	/// </summary>
	/// <seealso cref="TParsedToken"/>
	/// <seealso cref="TErr"/>
	/// <seealso cref="TFunctionParams"/>
#endif
	internal class TChooseToken :TBaseFunctionToken
	{	
		internal TChooseToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
		{
		}
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			object[] Values = new object[FArgCount];
			TArgType[] ExpectedTypes = new TArgType[FArgCount];
			for (int i = 0; i < ExpectedTypes.Length; i++) 
			{
				ExpectedTypes[i] = TArgType.Value;
				Values[i] = null;
			}

			ExpectedTypes[0] = TArgType.Int;
			Values[0] = 1;
			
			return DoArguments(FTokenList, wi, CalcState, CalcStack, FArgCount, ref Values, ExpectedTypes, true);
		}

		protected override object DoOneArg(TWorkbookInfo wi, object[] Values)
		{
			int Index = (int)Values[0];
			if (Index <= 0 || Index > FArgCount - 1) return TFlxFormulaErrorValue.ErrValue;
			return Values[Index];
		}
	}
}
