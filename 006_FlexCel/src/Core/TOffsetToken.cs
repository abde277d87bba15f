using System;


namespace FlexCel.Core
{
#if (FRAMEWORK30 || COMPACTFRAMEWORK || WPF)
	/// <summary>
	/// Indicates that the class implements the "OFFSET" function.
	/// </summary>
	/// <seealso cref="TWorkbookInfo"/>
	/// <seealso cref="TParsedToken"/>
	/// <seealso cref="TErr"/>
	/// <seealso cref="TFunctionParams"/>
#else
	/// <summary>
	/// Indicates that the class implements the "OFFSET" function.
	/// </summary>
	/// <seealso cref="TParsedToken"/>
	/// <seealso cref="TErr"/>
	/// <seealso cref="TFunctionParams"/>
#endif
	internal class TOffsetToken: TBaseFunctionToken
	{
		internal TOffsetToken(int ArgCount, Ptg aId, TFunctionParams aFuncData): base(ArgCount, aId, aFuncData)
		{
		}

		private object CalcRange(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, out ExcelFile xl1, out ExcelFile xl2, ref int Sheet1, ref int Sheet2, ref int r1, ref int c1, ref int r2, ref int c2)
		{
			xl1 = null;
			xl2 = null;
			TFlxFormulaErrorValue err = TFlxFormulaErrorValue.ErrNA;
			int Width = 0;
			object oColOffset;
			int ColOffset;
			object[,] oColOffsetArray;
			object oRowOffset;
			int RowOffset;
			object[,] oRowOffsetArray;
			TAddress ad1, ad2;
			object[,] vRangeArray;
			TFlxFormulaErrorValue resultIfError;

			if (FArgCount > 4)
			{
				object oWidth = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (oWidth is TFlxFormulaErrorValue) return oWidth;
				if (!(oWidth is TMissingArg) && !TBaseParsedToken.GetInt(oWidth, out Width, out err)) return err;
				if (Width == Int32.MinValue) return TFlxFormulaErrorValue.ErrNA;
			}

			int Height = 0;
			if (FArgCount > 3)
			{
				object oHeight = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (oHeight is TFlxFormulaErrorValue) return oHeight;
				if (!(oHeight is TMissingArg) && !TBaseParsedToken.GetInt(oHeight, out Height, out err)) return err;
				if (Height == Int32.MinValue) return TFlxFormulaErrorValue.ErrNA;
			}

			oColOffset = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oColOffset is TFlxFormulaErrorValue) return oColOffset;
			oColOffsetArray = oColOffset as object[,];
			if (oColOffsetArray != null && oColOffsetArray.GetLength(0) > 0 && oColOffsetArray.GetLength(1) > 0) oColOffset = oColOffsetArray[0, 0];
			if (!TBaseParsedToken.GetInt(oColOffset, out ColOffset, out err)) return err;
			oRowOffset = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oRowOffset is TFlxFormulaErrorValue) return oRowOffset;
			oRowOffsetArray = oRowOffset as object[,];
			if (oRowOffsetArray != null && oRowOffsetArray.GetLength(0) > 0 && oRowOffsetArray.GetLength(1) > 0) oRowOffset = oRowOffsetArray[0, 0];
			if (!TBaseParsedToken.GetInt(oRowOffset, out RowOffset, out err)) return err;

			if (Width < 0) 
			{
				ColOffset += (Width + 1);
				Width = Math.Abs(Width);
			}

			if (Height < 0) 
			{
				RowOffset += (Height + 1);
				Height = Math.Abs(Height);
			}

			ad1 = null;
			ad2 = null;
			vRangeArray = null;
			resultIfError = TBaseParsedToken.GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out ad1, out ad2, out vRangeArray, true);
			if (resultIfError == TFlxFormulaErrorValue.ErrNA) return resultIfError;

			r1 = ad1.Row + RowOffset;
			if (r1 < 0 || r1 > FlxConsts.Max_Rows + 0) return TFlxFormulaErrorValue.ErrRef;

			c1 = ad1.Col + ColOffset;
			if (c1 < 0 || c1 > FlxConsts.Max_Columns + 0) return TFlxFormulaErrorValue.ErrRef;

			r2 = ad2.Row + RowOffset;
			if (Height > 0) r2 = r1 + Height - 1;
			if (r2 < 0 || r2 > FlxConsts.Max_Rows + 0) return TFlxFormulaErrorValue.ErrRef;

			c2 = ad2.Col + ColOffset;
			if (Width > 0) c2 = c1 + Width - 1;
			if (c2 < 0 || c2 > FlxConsts.Max_Columns + 0) return TFlxFormulaErrorValue.ErrRef;

			xl1 = ad1.Xls;
			xl2 = ad2.Xls;

			Sheet1 = ad1.Sheet;
			Sheet2 = ad2.Sheet;

			return null;
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			ExcelFile xl1, xl2;
			int sheet1 = 0;
			int sheet2 = 0;
			int rw1 = 0;
			int rw2 = 0;
			int rl1 = 0;
			int rl2 = 0;

			object ret = CalcRange(FTokenList, wi, CalcState, CalcStack, out xl1, out xl2, ref sheet1, ref sheet2, ref rw1, ref rl1, ref rw2, ref rl2);
			if (ret != null) return ret;
			if (xl1 != xl2) return TFlxFormulaErrorValue.ErrNA;

			if (wi.IsArrayFormula && !(f is TArrayAggregate))
			{
				if (sheet1 != sheet2) return TFlxFormulaErrorValue.ErrValue;
				TBaseParsedToken.OrderRange(ref sheet1, ref sheet2, ref rw1, ref rl1, ref rw2, ref rl2);
				object[,] valArray = new object[rw2 - rw1 + 1, rl2 - rl1 + 1];
				for (int r = 0; r < valArray.GetLength(0); r++)
				{
					for (int c = 0; c < valArray.GetLength(1); c++)
					{
						valArray[r, c] = xl1.GetCellValueAndRecalc(sheet1, rw1 + r, rl1 + c, false, CalcState, CalcStack);
						if (CalcState.Aborted) return TFlxFormulaErrorValue.ErrNA;
					}
				}
				return TBaseParsedToken.UnPack(valArray);
			}
			else
			{
				TWorkbookInfo wiToUse = wi.ShallowClone();
				wiToUse.SheetIndexBase1 = sheet1;
				wiToUse.SetXls(xl1);

				return f.Agg(wiToUse, "", sheet1, sheet2, rw1, rl1, rw2, rl2, CalcState, CalcStack);
			}
		}

		internal override object EvaluateRef(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
		{
			ExcelFile xl1, xl2;
			int sheet1 = 0;
			int sheet2 = 0;
			int rw1 = 0;
			int rw2 = 0;
			int rl1 = 0;
			int rl2 = 0;

			object ret = CalcRange(FTokenList, wi, CalcState, CalcStack, out xl1, out xl2, ref sheet1, ref sheet2, ref rw1, ref rl1, ref rw2, ref rl2);
			if (ret != null) return ret;

			if (xl1 == xl2 && sheet1 == sheet2 && rw1 == rw2 && rl1 == rl2) return new TAddress(xl1, sheet1, rw1, rl1);

			TAddress[] ad = new TAddress[2];
			ad[0] = new TAddress(xl1, sheet1, rw1, rl1);
			ad[1] = new TAddress(xl2, sheet2, rw2, rl2);
			return ad;
		}
	}
}
