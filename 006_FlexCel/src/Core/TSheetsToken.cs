using System;
using FlexCel.Core;

namespace FlexCel.Core
{
#if (FRAMEWORK30 || COMPACTFRAMEWORK || WPF)
	/// <summary>
	/// Indicates that the class implements the Excel's "SHEETS" function.
	/// </summary>
	/// <seealso cref="TWorkbookInfo"/>
	/// <seealso cref="TParsedToken"/>
	/// <seealso cref="TErr"/>
	/// <seealso cref="TFunctionParams"/>
#else
	/// <summary>
	/// Indicates that the class implements the Excel's "SHEETS" function.
	/// </summary>
	/// <seealso cref="TParsedToken"/>
	/// <seealso cref="TErr"/>
	/// <seealso cref="TFunctionParams"/>
#endif
	internal sealed class TSheetsToken : TBaseFunctionToken
	{
		internal TSheetsToken(int aArgCount, Ptg aId, TFunctionParams aFuncData) : base(aArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			if (FArgCount < 1) return wi.Xls.SheetCount;

			int savedPos = FTokenList.SavePosition();

			object v = FTokenList.EvaluateTokenRef(wi, CalcState, CalcStack);
			if (v is TFlxFormulaErrorValue)
			{
				if ((TFlxFormulaErrorValue)v != TFlxFormulaErrorValue.ErrNA) return v;
				FTokenList.RestorePosition(savedPos);
				v = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (v is TRichString || v is string) return TFlxFormulaErrorValue.ErrRef;
				return TFlxFormulaErrorValue.ErrNA;
			};

			TAddress ad = v as TAddress;
			if (ad != null) return 1;

			TAddress[] ad2 = v as TAddress[];
			if (ad2 != null && ad2.Length == 2 && ad2[0].Xls == ad2[1].Xls) return Math.Abs(ad2[0].Sheet - ad2[1].Sheet) + 1;

			return TFlxFormulaErrorValue.ErrRef;

		}
	}
}
