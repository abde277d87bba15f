using System;

#if (MONOTOUCH)
using RectangleF = System.Drawing.RectangleF;
#endif

namespace FlexCel.Core
{
	internal sealed class TRankToken: TBaseFunctionToken
	{
		readonly bool IsAvg;
		internal TRankToken(int ArgCount, Ptg aId, TFunctionParams aFuncData, bool aIsAvg):
			base(ArgCount, aId, aFuncData)
		{
			IsAvg = aIsAvg;
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			int Order = 0;
			if (FArgCount > 2) 
			{
				object oOrder = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (oOrder is TFlxFormulaErrorValue) return oOrder;
				TFlxFormulaErrorValue err;
				if (!GetInt(oOrder, out Order, out err)) return err;
			}

			TAddressList rg;
			object[,] Ar;
			TFlxFormulaErrorValue RErr = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out rg, out Ar);
			if (RErr != TFlxFormulaErrorValue.ErrNA) return RErr;

			if (rg == null) return TFlxFormulaErrorValue.ErrNA; //They gave us an array. Not supported for now.

			object oNumber = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oNumber is TFlxFormulaErrorValue) return oNumber;

			double Number;
			if (!GetDouble(oNumber, out Number, wi.Dates1904)) return TFlxFormulaErrorValue.ErrNA;

			long Found = 0;
			long ResultValue = 1;

			for (int i = 0; i < rg.Count; i++) 
			{
				TAddress[] a = rg[i];
				if (a.Length != 2) continue;

				if (a[0].Xls != a[1].Xls) return TFlxFormulaErrorValue.ErrNA;

				TFlxFormulaErrorValue err2 = Rank(a[0].Xls, a[0].Sheet, a[1].Sheet, a[0].Row, a[0].Col, a[1].Row, a[1].Col, Number, Order, CalcState, CalcStack, ref Found, ref ResultValue);
				if (err2 != TFlxFormulaErrorValue.ErrNA) return err2;
			}
			if (Found == 0) return TFlxFormulaErrorValue.ErrNA;
			if (!IsAvg)
				return ResultValue;

			return ResultValue + ((Found - 1) / 2.0); //this is avg position in the list.
		}

			
		/*Found == how many times we got the same number (0 if not found). Return error if we couldn't find the number or were not able to rank it*/
		internal static TFlxFormulaErrorValue Rank(ExcelFile Xls, int Sheet1, int Sheet2, int Row1, int Col1, int Row2, int Col2, double Number, int Order, TCalcState CalcState, TCalcStack CalcStack, ref long Found, ref long ResultValue)
		{
			OrderRange(ref Sheet1, ref Sheet2, ref Row1, ref Col1, ref Row2, ref Col2);
			for (int res = Sheet1; res <= Sheet2; res++)
			{
				int CCount = Xls.GetRowCount(res);
				for (int i = Row1; i <= Row2; i++)
				{
					if (i > CCount) break;
					for (int j = Xls.ColToIndex(res, i, Col2); j > 0; j--)
					{
						int c = Xls.ColFromIndex(res, i, j);
						if (c > Col2 || c == 0) continue;
						if (c < Col1) break;
						object o = ConvertToAllowedObject(Xls.GetCellValueAndRecalc(res, i, c, j, CalcState, CalcStack), Xls.OptionsDates1904);
						if (o is TFlxFormulaErrorValue) return (TFlxFormulaErrorValue)o;
						if (o is double) 
						{
							double d = (double)o;
							if (d == Number) Found++;
							else 
							{
								if (d < Number && Order != 0) ResultValue++;
								if (d > Number && Order == 0) ResultValue++;
							}
						}
					}
				}
			}

			return TFlxFormulaErrorValue.ErrNA;
		}
	
	}
	
	internal sealed class TPercentRankToken: TBaseFunctionToken
	{
		internal TPercentRankToken(int ArgCount, Ptg aId, TFunctionParams aFuncData):
			base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			int Significance = 3;
			if (FArgCount > 2) 
			{
				object oOrder = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
				if (oOrder is TFlxFormulaErrorValue) return oOrder;
				TFlxFormulaErrorValue err;
				if (!GetInt(oOrder, out Significance, out err)) return err;
				if (Significance < 1) return TFlxFormulaErrorValue.ErrNA;
			}

			object oNumber = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oNumber is TFlxFormulaErrorValue) return oNumber;

			double NumberToCompare;
			if (!GetDouble(oNumber, out NumberToCompare, wi.Dates1904)) return TFlxFormulaErrorValue.ErrNA;

			return EvaluatePercentRank(NumberToCompare, Significance, FTokenList, wi, new TPercentRankAggregate(NumberToCompare), CalcState, CalcStack);

		}

		private object EvaluatePercentRank(double NumberToCompare, double Significance, TParsedTokenList FTokenList, TWorkbookInfo wi, TPercentRankAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			object RangeOrArray = FTokenList.EvaluateToken(wi, f, CalcState, CalcStack);
			object[,] ar2 = RangeOrArray as object[,];
			if (ar2 != null) RangeOrArray = f.AggArray(ar2);
			if (RangeOrArray is TFlxFormulaErrorValue) return RangeOrArray;
			if (RangeOrArray != null)
			{
				TPercentRankValue v = RangeOrArray as TPercentRankValue;
				if (v == null) return TFlxFormulaErrorValue.ErrNA;
				return v.CalcPercentRank(NumberToCompare, Significance);
			}

			return 0;
		}
	}

	internal sealed class TAddressToken: TBaseFunctionToken
	{
		internal TAddressToken(int ArgCount, Ptg aId, TFunctionParams aFuncData):
			base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			object[] Values = new object[]{1, 1, 1, true, string.Empty};
			return DoArguments(FTokenList, wi, CalcState, CalcStack, FArgCount, ref Values, new TArgType[]{TArgType.Int, TArgType.ParsedToken}, false);
		}

		protected override object DoOneArg(TWorkbookInfo wi, object[] Values)
		{
			return CalcAddress(wi, (int)Values[0], (int)Values[1], (int)Values[2], (bool)Values[3], (string)Values[4]);
		}

		private static object CalcAddress(TWorkbookInfo wi, int Row, int Col, int AbsNum, bool NotRC, string SheetName)
		{
			if (FlxConsts.ExcelVersion == XlsFileType_Excel97.Version)
			{
				if (AbsNum < 1 || AbsNum > 4) return TFlxFormulaErrorValue.ErrValue;
			}
			else
			{
				if (AbsNum < 1 || AbsNum > 8) return TFlxFormulaErrorValue.ErrValue;
			}

			AbsNum = ((AbsNum - 1) % 4) + 1; //we just keep 1 - 4. We will show an error if 5-8 but have to take care of it later.

			if (Col <= 0 || Col > FlxConsts.Max_Columns + 1) return TFlxFormulaErrorValue.ErrValue;
			if (Row <= 0 || Row > FlxConsts.Max_Rows + 1) return TFlxFormulaErrorValue.ErrValue;

			TCellAddress cr = new TCellAddress(SheetName, Row, Col, AbsNum <= 2, (AbsNum & 1) != 0);

			if (NotRC) 
			{
				return cr.CellRef; 
			}
			return cr.CellRefR1C1(Row, Col);
		}
	}

	internal class TBaseAggregateToken: TRangeParsedToken
	{
		internal TBaseAggregateToken(int ArgCount, Ptg aId, TFunctionParams aFuncData, int StartArg, bool aCountAnything, bool aIgnoreMissingArg) : 
			base(ArgCount, aId, aFuncData, StartArg, aCountAnything, aIgnoreMissingArg)
		{
		}
		
		protected object CalcAggregate(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, ref TCalcStack CalcStack, int AggFunction, TCalcState NewState)
		{
			object ret = null;
			switch (AggFunction) 
			{
				case 1:
					ret = EvaluateAvg(FTokenList, wi, TAverageAggregate.Instance0, NewState, CalcStack, false);
					if (FlushParams(FTokenList)) return TFlxFormulaErrorValue.ErrNA;
					return ret;
				case 2:
					ret = EvaluateAvg(FTokenList, wi, TCountAggregate.Instance, NewState, CalcStack, false);
					if (FlushParams(FTokenList)) return TFlxFormulaErrorValue.ErrNA;
					return ret;
				case 3:
					ret = EvaluateAvg(FTokenList, wi, TCountAAggregate.InstanceAll, NewState, CalcStack, false);
					if (FlushParams(FTokenList)) return TFlxFormulaErrorValue.ErrNA;
					return ret;
				case 4:
					ret = base.Evaluate(FTokenList, wi, TMaxAggregate.Instance0, NewState, CalcStack);
					if (FlushParams(FTokenList)) return TFlxFormulaErrorValue.ErrNA;
					return ret;
				case 5:
					ret = base.Evaluate(FTokenList, wi, TMinAggregate.Instance0, NewState, CalcStack);
					if (FlushParams(FTokenList)) return TFlxFormulaErrorValue.ErrNA;
					return ret;
				case 6:
					ret = base.Evaluate(FTokenList, wi, TProductAggregate.Instance, NewState, CalcStack);
					if (FlushParams(FTokenList)) return TFlxFormulaErrorValue.ErrNA;
					return ret;
				case 7:
					ret = TBaseStDevToken.CalcStDev(FArgCount - FStartArg, true, false, FTokenList, wi, NewState, CalcStack);
					if (FlushParams(FTokenList)) return TFlxFormulaErrorValue.ErrNA;
					return ret;
				case 8: 
					ret = TBaseStDevToken.CalcStDev(FArgCount - FStartArg, false, false, FTokenList, wi, NewState, CalcStack);
					if (FlushParams(FTokenList)) return TFlxFormulaErrorValue.ErrNA;
					return ret;
				case 9:
					ret = base.Evaluate(FTokenList, wi, TSumAggregate.Instance, NewState, CalcStack);
					if (FlushParams(FTokenList)) return TFlxFormulaErrorValue.ErrNA;
					return ret;
				case 10:
					ret = TVarToken.CalcVar(FArgCount, FStartArg, true, false, false, FTokenList, wi, NewState, CalcStack);
					if (FlushParams(FTokenList)) return TFlxFormulaErrorValue.ErrNA;
					return ret;
				case 11:
					ret = TVarToken.CalcVar(FArgCount, FStartArg, false, false, false, FTokenList, wi, NewState, CalcStack);
					if (FlushParams(FTokenList)) return TFlxFormulaErrorValue.ErrNA;
					return ret;
				case 12:
					ret = TMedianToken.CalcMedian(FTokenList, wi, FArgCount - FStartArg, NewState, CalcStack);
					if (FlushParams(FTokenList)) return TFlxFormulaErrorValue.ErrNA;
					return ret;
				case 13:
					ret = TModeToken.CalcMode(FArgCount - FStartArg, FTokenList, wi, NewState, CalcStack);
					if (FlushParams(FTokenList)) return TFlxFormulaErrorValue.ErrNA;
					return ret;
				case 14:
					if (FArgCount - FStartArg == 0) return TFlxFormulaErrorValue.ErrNA;
					ret = TSmallLargeToken.Calc(false, FTokenList, wi, NewState, CalcStack);
					if (FlushParams(FTokenList)) return TFlxFormulaErrorValue.ErrNA;
					return ret;
				case 15:
					if (FArgCount - FStartArg == 0) return TFlxFormulaErrorValue.ErrNA;
					ret = TSmallLargeToken.Calc(true, FTokenList, wi, NewState, CalcStack);
					if (FlushParams(FTokenList)) return TFlxFormulaErrorValue.ErrNA;
					return ret;
				case 16:
					if (FArgCount - FStartArg == 0) return TFlxFormulaErrorValue.ErrNA;
					ret = TPercentileToken.CalcPercentile(false, false, FTokenList, wi, NewState, CalcStack);
					if (FlushParams(FTokenList)) return TFlxFormulaErrorValue.ErrNA;
					return ret;
				case 17:
					if (FArgCount - FStartArg == 0) return TFlxFormulaErrorValue.ErrNA;
					ret = TPercentileToken.CalcPercentile(false, true, FTokenList, wi, NewState, CalcStack);
					if (FlushParams(FTokenList)) return TFlxFormulaErrorValue.ErrNA;
					return ret;
				case 18:
					if (FArgCount - FStartArg == 0) return TFlxFormulaErrorValue.ErrNA;
					ret = TPercentileToken.CalcPercentile(true, false, FTokenList, wi, NewState, CalcStack);
					if (FlushParams(FTokenList)) return TFlxFormulaErrorValue.ErrNA;
					return ret;
				case 19:
					if (FArgCount - FStartArg == 0) return TFlxFormulaErrorValue.ErrNA;
					ret = TPercentileToken.CalcPercentile(true, true, FTokenList, wi, NewState, CalcStack);
					if (FlushParams(FTokenList)) return TFlxFormulaErrorValue.ErrNA;
					return ret;
				default: 
					wi.AddUnsupported(TUnsupportedFormulaErrorType.UnsupportedFunction, FuncData.Name);
					return TFlxFormulaErrorValue.ErrNA;

			}
		}
	
		private bool FlushParams(TParsedTokenList FTokenList)
		{
			for (int i = 0; i < FStartArg; i++)
			{
				if (!FTokenList.Flush()) return true;
			}
			return false;
		}

		internal override void EvalOne(double d, ref double ResultValue, bool First, TBaseAggregate f)
		{
			if (f == TMaxAggregate.Instance0)
			{
				if (First || d > ResultValue) ResultValue = d;
			}
			else if (f == TMinAggregate.Instance0) 
			{
				if (First || d < ResultValue) ResultValue = d;
			}
			else if (f == TSumAggregate.Instance) 
			{
				ResultValue += d;
			}
			else if (f == TProductAggregate.Instance) 
			{
				if (First) ResultValue = d;
				else ResultValue *= d;
			}

		}
	}

	internal sealed class TSubTotalToken: TBaseAggregateToken
	{
		internal TSubTotalToken(int ArgCount, Ptg aId, TFunctionParams aFuncData):
			base(ArgCount, aId, aFuncData, 1, true, false)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			int SavedArg = FTokenList.SavePosition();

			for (int i = FStartArg; i < FArgCount; i++)
			{
				if (!FTokenList.Flush()) return TFlxFormulaErrorValue.ErrNA;
			}

			object oArg1 = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oArg1 is TFlxFormulaErrorValue) return oArg1;
			TFlxFormulaErrorValue err;
			int Arg1;
			if (!GetUInt(oArg1, out Arg1, out err)) return err;
			FTokenList.RestorePosition(SavedArg);

			TCalcState NewState = CalcState.Clone();
			NewState.InSubTotal = true;
			NewState.IgnoreHidden = false;
			if (Arg1 > 100) //101-111 means they just want to ignore manualy hidden cells.
			{
				Arg1 -= 100;
				NewState.IgnoreHidden = true;
			}

			if (Arg1 > 11) return TFlxFormulaErrorValue.ErrValue;
			return CalcAggregate(FTokenList, wi, CalcState, ref CalcStack, Arg1, NewState);
		}

	}

	internal sealed class TAggregateToken: TBaseAggregateToken
	{
		internal TAggregateToken(int ArgCount, Ptg aId, TFunctionParams aFuncData):
			base(ArgCount, aId, aFuncData, 3, true, false)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			int SavedArg = FTokenList.SavePosition();

			for (int i = FStartArg; i < FArgCount; i++)
			{
				if (!FTokenList.Flush()) return TFlxFormulaErrorValue.ErrNA;
			}

			object oArg1 = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oArg1 is TFlxFormulaErrorValue) return oArg1;
			TFlxFormulaErrorValue err;
			int Arg1;
			if (!GetUInt(oArg1, out Arg1, out err)) return err;
			if (Arg1 < 0 || Arg1 > 7) return TFlxFormulaErrorValue.ErrValue;

			object oArg2 = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oArg2 is TFlxFormulaErrorValue) return oArg2;
			int Arg2;
			if (!GetUInt(oArg2, out Arg2, out err)) return err;
			FTokenList.RestorePosition(SavedArg);

			TCalcState NewState = CalcState.Clone();
			NewState.InSubTotal = Arg1 <= 3;
			NewState.IgnoreHidden = Arg1 == 1 || Arg1 == 3 || Arg1 == 5 || Arg1 == 7;
			NewState.IgnoreErrors = Arg1 == 2 || Arg1 == 3 || Arg1 == 6 || Arg1 == 7;

			if (Arg2 > 19) return TFlxFormulaErrorValue.ErrValue;
			return CalcAggregate(FTokenList, wi, CalcState, ref CalcStack, Arg2, NewState);
		}
	}
}
