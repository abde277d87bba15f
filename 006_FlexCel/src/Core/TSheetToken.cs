using FlexCel.Core;

namespace FlexCel.Core
{
#if (FRAMEWORK30 || COMPACTFRAMEWORK || WPF)
	/// <summary>
	/// Indicates that the class implements the Excel's "SHEET" function.
	/// </summary>
	/// <seealso cref="TWorkbookInfo"/>
	/// <seealso cref="TParsedToken"/>
	/// <seealso cref="TErr"/>
	/// <seealso cref="TFunctionParams"/>
#else
	/// <summary>
	/// Indicates that the class implements the Excel's "SHEET" function.
	/// </summary>
	/// <seealso cref="TParsedToken"/>
	/// <seealso cref="TErr"/>
	/// <seealso cref="TFunctionParams"/>
#endif
	internal sealed class TSheetToken : TBaseFunctionToken
	{
		internal TSheetToken(int aArgCount, Ptg aId, TFunctionParams aFuncData) : base(aArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			if (FArgCount < 1) return wi.SheetIndexBase1;

			int savedPos = FTokenList.SavePosition();

			object v = FTokenList.EvaluateTokenRef(wi, CalcState, CalcStack);
			if (v is TFlxFormulaErrorValue)
			{
				if ((TFlxFormulaErrorValue)v != TFlxFormulaErrorValue.ErrNA) return v;
				FTokenList.RestorePosition(savedPos);
				v = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				string s = FlxConvert.ToString(v);
				int sIndex = wi.Xls.GetSheetIndex(s, false);
				if (sIndex < 1) return TFlxFormulaErrorValue.ErrNA;
				return sIndex;
			};


			TAddress ad = v as TAddress;
			if (ad != null) return ad.Sheet;

			TAddress[] ad2 = v as TAddress[];
			if (ad2 != null && ad2.Length == 2 && ad2[0].Xls == ad2[1].Xls) return ad2[0].Sheet;

			return TFlxFormulaErrorValue.ErrRef;
		}

	}
}
