using System;
using System.Collections.Generic;
#if (WPF)
using Brush=System.Windows.Media.Brush;
using Brushes=System.Windows.Media.Brushes;
using Color=System.Windows.Media.Color;
using Colors=System.Windows.Media.Colors;
using Size=System.Drawing.Size;
using Point=System.Drawing.Point;
#else
using System.Drawing;
#endif

#if (WPF)
using FlexCel.Render;
#endif

namespace FlexCel.Core
{
	#region TSkewToken
	internal sealed class TSkewToken: TStatToken
	{
		internal TSkewToken(int ArgCount, Ptg aId, TFunctionParams aFuncData):
			base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			#region Divisor
			int FirstArgPosition = FTokenList.SavePosition();

			TAverageValue Result = ProcessRange(FArgCount, FTokenList, wi, TAverageAggregate.Instance0, CalcState, CalcStack, false);
			if (Result.HasErr) return Result.Err;
			if (Result.ValueCount <= 2.0) return TFlxFormulaErrorValue.ErrNA;

			double Average = Result.Sum/Result.ValueCount;
			double Count = Result.ValueCount;
			#endregion

			#region Revert coords
			FTokenList.RestorePosition(FirstArgPosition);
			#endregion

			#region Stdev
			Result = ProcessRange(FArgCount, FTokenList, wi, new TSquaredDiffAggregate(Average, true), CalcState, CalcStack, false);
			if (Result.HasErr) return Result.Err;
			if (Result.ValueCount <= 1.0) return TFlxFormulaErrorValue.ErrNA;

			double ss = Result.Sum;
			if (ss == 0) return TFlxFormulaErrorValue.ErrDiv0;

			double Stdev = Math.Sqrt(Result.Sum / (Result.ValueCount - 1.0));
			#endregion

			#region Revert coords
			FTokenList.RestorePosition(FirstArgPosition);
			#endregion

			#region skew
			Result = ProcessRange(FArgCount, FTokenList, wi, new TNSquaredDiffAggregate(Average, true, 3), CalcState, CalcStack, false);

			if (Result.HasErr) return Result.Err;

			return Count /(Count - 2.0)  /(Count - 1.0) * Result.Sum / (Stdev * Stdev * Stdev);
			#endregion
		}

	}
	#endregion

	#region TConfidenceToken
	internal sealed class TConfidenceToken: TStatDistToken
	{
		internal TConfidenceToken(Ptg aId, TFunctionParams aFuncData)
			: base(3, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			object oSize = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oSize is TFlxFormulaErrorValue) return oSize;
			TFlxFormulaErrorValue e;
			int Size;
			if (!TBaseParsedToken.GetInt(oSize, out Size, out e)) return e;
			if (Size < 1) return TFlxFormulaErrorValue.ErrDiv0;

			object oStandardDev = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oStandardDev is TFlxFormulaErrorValue) return oStandardDev;
			double StandardDev;
			if (!TBaseParsedToken.GetDouble(oStandardDev, out StandardDev, wi.Dates1904)) return TFlxFormulaErrorValue.ErrNum;
			if (StandardDev <= 0.0) return TFlxFormulaErrorValue.ErrNum;

			object oAlpha = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (oAlpha is TFlxFormulaErrorValue) return oAlpha;
			double Alpha;
			if (!TBaseParsedToken.GetDouble(oAlpha, out Alpha, wi.Dates1904)) return TFlxFormulaErrorValue.ErrNum;
			if (Alpha <= 0.0 || Alpha >= 1.0) return TFlxFormulaErrorValue.ErrNum;

			return -CalcZ(Alpha/2)*StandardDev/Math.Sqrt(Size);
		}
	}
	#endregion

	#region TStandardizeToken
	internal sealed class TStandardizeToken: TNDoubleArgToken
	{
		internal TStandardizeToken(Ptg aId, TFunctionParams aFuncData): base(3, aId, aFuncData)
		{}

		protected override object Calc(double[] x, bool Dates1904)
		{
			double StandardDev = x[0];
			if (StandardDev <= 0.0) return TFlxFormulaErrorValue.ErrNum;
			double Average = x[1];
			double X = x[2];

			return (X - Average)/StandardDev;

		}

	}
	#endregion

	#region TAveDevToken
	internal sealed class TAveDevToken: TStatToken
	{
		internal TAveDevToken(int ArgCount, Ptg aId, TFunctionParams aFuncData):
			base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{

			#region Divisor
			int FirstArgPosition = FTokenList.SavePosition();

			TAverageValue Result1 = ProcessRange(FArgCount, FTokenList, wi, TAverageAggregate.Instance0, CalcState, CalcStack, false);
			if (Result1.HasErr) return Result1.Err;
			if (Result1.ValueCount <= 0) return TFlxFormulaErrorValue.ErrDiv0;

			double Average = Result1.Sum/Result1.ValueCount;
			#endregion

			#region Revert coords
			FTokenList.RestorePosition(FirstArgPosition);
			#endregion

			#region AveDev
			Result1 = ProcessRange(FArgCount, FTokenList, wi, new TModDiffAggregate(Average, true), CalcState, CalcStack, false);
			if (Result1.HasErr) return Result1.Err;
			if (Result1.ValueCount <= 0) return TFlxFormulaErrorValue.ErrDiv0;

			return Result1.Sum/Result1.ValueCount;

			#endregion
		}
	}
	#endregion

	#region DevSq
	internal sealed class TDevSqToken: TStatToken
	{
		internal TDevSqToken(int ArgCount, Ptg aId, TFunctionParams aFuncData):
			base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{

			#region Divisor
			int FirstArgPosition = FTokenList.SavePosition();

			TAverageValue Result1 = ProcessRange(FArgCount, FTokenList, wi, TAverageAggregate.Instance0, CalcState, CalcStack, false);
			if (Result1.HasErr) return Result1.Err;
			if (Result1.ValueCount <= 0) return TFlxFormulaErrorValue.ErrDiv0;

			double Average = Result1.Sum/Result1.ValueCount;
			#endregion

			#region Revert coords
			FTokenList.RestorePosition(FirstArgPosition);
			#endregion

			#region Devsq


            Result1 = ProcessRange(FArgCount, FTokenList, wi, new TSquaredDiffAggregate(Average, true), CalcState, CalcStack, false);
            if (Result1.HasErr) return Result1.Err;

            return Result1.Sum;
			#endregion
		}




	}
	#endregion

	#region TBaseXYStatToken
	internal abstract class TBaseXYStatToken: TBaseSumProductToken
	{
		protected TBaseXYStatToken(Ptg aId, TFunctionParams aFuncData)
			: base(2, aId, aFuncData, false)
		{
		}

		protected override double DoY(double val)
		{
			return val;
		}

		protected override double DoX(double ResultValue, double val)
		{
			return val;
		}

		internal object CalcParams(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, out double n, out double xSqDev, out double ySqDev, out double xyDev, out double xBar, out double yBar)
		{
			n = 0;
			xSqDev = 0;
			ySqDev = 0;
			xyDev = 0;
			xBar = 0;
			yBar = 0;

			double[,] doubleValues = null;
			double[,] Xarray = null;
			bool[,] KeepValue = null;

			object Err = CalcResult(FTokenList, wi, CalcState, CalcStack, ref KeepValue, ref Xarray, ref doubleValues, true);
			if (Err != null) return Err;

			int Rows = Xarray.GetLength(0);
			int Cols = Xarray.GetLength(1);
			n = 0.0;

			for (int i = 0; i < Rows; i++)
			{
				for (int j = 0; j < Cols; j++)
				{
					if (KeepValue[i, j])
					{
						yBar += doubleValues[i, j];
						xBar += Xarray[i, j];
						n++;
					}

				}
			}
			if (n == 0) return TFlxFormulaErrorValue.ErrNA;

			xBar /= n;
			yBar /= n;

			for (int i = 0; i < Rows; i++)
			{
				for (int j = 0; j < Cols; j++)
				{
					if (KeepValue[i, j])
					{
						xyDev += (doubleValues[i,j] - yBar)*(Xarray[i,j] - xBar);

						double Dev = (Xarray[i, j] - xBar);
						xSqDev += Dev*Dev;
						Dev = (doubleValues[i, j] - yBar);
						ySqDev += Dev*Dev;
					}

				}
			}

			if (double.IsInfinity(xyDev)) return TFlxFormulaErrorValue.ErrNum;
			return null;
		}
	}
	#endregion

	#region TFrequencyToken
	internal sealed class TFrequencyToken : TBaseFunctionToken
	{
		internal TFrequencyToken(Ptg aId, TFunctionParams aFuncData)
			: base(2, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			object bins = FTokenList.EvaluateToken(wi, TArrayAggregate.Instance, CalcState, CalcStack);
			object [,]oBins = bins as object[,];
			if (oBins == null) oBins = new object[0,1];
			TFrequencyAggregate fa = TFrequencyAggregate.Create(oBins);
			if (fa == null) return TFlxFormulaErrorValue.ErrValue;

			object data = FTokenList.EvaluateToken(wi, fa, CalcState, CalcStack);
			if (data is TFlxFormulaErrorValue) return data;
			object[,] oData = data as object[,];
			if (oData == null) return TFlxFormulaErrorValue.ErrValue;

			return oData;
		}


	}
	#endregion

	# region TPDurationToken
	internal sealed class TPDurationToken : TNDoubleArgToken
	{
		internal TPDurationToken(Ptg aId, TFunctionParams aFuncData) : base(3, aId, aFuncData) { }

		protected override object Calc(double[] x, bool Dates1904)
		{
			for (int i = 0; i < x.Length; i++)
			{
				if (x[i] <= 0.0) return TFlxFormulaErrorValue.ErrNum;
			}

			// Arguments are reversed: x[0] is fv, x[1] is pv and x[2] is the rate.
			return (Math.Log(x[0]) - Math.Log(x[1])) / Math.Log(1 + x[2]);

		}
	}
	#endregion

	# region TRRIToken
	internal sealed class TRRIToken : TNDoubleArgToken
	{
		internal TRRIToken(Ptg aId, TFunctionParams aFuncData) : base(3, aId, aFuncData) { }

		protected override object Calc(double[] x, bool Dates1904)
		{
			double Periods = x[0];
			double Cost = x[1];
			double Future = x[2];
			if (Periods == 0.0) return TFlxFormulaErrorValue.ErrValue;
			if (Cost == 0.0 && Future == 0.0) return 0;
			if (Cost == 0) return TFlxFormulaErrorValue.ErrDiv0;

			return (Math.Pow(Future / Cost, 1.0 / Periods) - 1.0);
		}
	}
	#endregion

	# region TMedianToken
	internal sealed class TMedianToken : TBaseFunctionToken
	{
		internal TMedianToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
			: base(ArgCount, aId, aFuncData)
		{ }

		internal static object GetArray(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, int ArgCount)
		{
			TDoubleList Values = new TDoubleList();

			for (int i = 0; i < ArgCount; i++)
			{
				object v = FTokenList.EvaluateToken(wi, new TMedianAggregate(), CalcState, CalcStack);
				TDoubleList dv = v as TDoubleList;
				if (dv != null)
				{
					Values.AddRange(dv);
					continue;
				}
				object[,] av = v as object[,];
				if (av != null)
				{
					for (int j = 0; j < av.GetLength(0); j++)
					{
						for (int k = 0; k < av.GetLength(1); k++)
						{
							object o = TBaseParsedToken.ConvertToAllowedObject(av[j, k], wi.Dates1904);
							if (o is TFlxFormulaErrorValue) return o;
							if (o is double)
							{
								Values.Add((double)o);
							}
						}
					}

					continue;
				}

				object oDouble = TBaseParsedToken.ConvertToAllowedObject(v, wi.Dates1904);
				if (oDouble is TFlxFormulaErrorValue) return oDouble;
				if (oDouble is double)
				{
					Values.Add((double)oDouble);
				}
			}

			if (Values.Count <= 0) return TFlxFormulaErrorValue.ErrNum;
			Values.Sort();

			return Values;
		}



		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			return CalcMedian(FTokenList, wi, FArgCount, CalcState, CalcStack);
		}

		internal static object CalcMedian(TParsedTokenList FTokenList, TWorkbookInfo wi, int ArgCount, TCalcState CalcState, TCalcStack CalcStack)
		{
			object objValues = GetArray(FTokenList, wi, CalcState, CalcStack, ArgCount);
			if (objValues is TFlxFormulaErrorValue) return objValues;

			TDoubleList Values = objValues as TDoubleList;
			if (Values == null) return TFlxFormulaErrorValue.ErrValue;

			int pos = (Values.Count - 1) / 2;
			if (Values.Count % 2 == 0) return (Values[pos] + Values[pos + 1]) / 2;
			else return Values[pos];
		}
	}

	#endregion

	#region TPercentileToken
	internal sealed class TPercentileToken : TBaseFunctionToken
	{
		internal bool DoQuartile;
		internal bool Exclusive;

		internal TPercentileToken(Ptg aId, TFunctionParams aFuncData, bool aDoQuartile, bool aExclusive)
			: base(2, aId, aFuncData)
		{
			DoQuartile = aDoQuartile;
			Exclusive = aExclusive;
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{

			return CalcPercentile(DoQuartile, Exclusive, FTokenList, wi, CalcState, CalcStack);
		}

		internal static object CalcPercentile(bool DoQuartile, bool Exclusive, TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
		{

			double k = 0;
			object [,] oArray;
			object Result = TBaseParsedToken.GetDoubleArgument(FTokenList, wi, CalcState, CalcStack, ref k, out oArray);


			if (Result != null) return Result;

			object objValues = TMedianToken.GetArray(FTokenList, wi, CalcState, CalcStack, 1);
			if (objValues is TFlxFormulaErrorValue) return objValues;

			TDoubleList Values = objValues as TDoubleList;
			if (Values == null) return TFlxFormulaErrorValue.ErrValue;

			if (oArray != null)
			{
				object[,] ret = new object[oArray.GetLength(0), oArray.GetLength(1)];
				for (int i = 0; i < ret.GetLength(0); i++)
				{
					for (int j = 0; j < ret.GetLength(1); j++)
					{
						if (TBaseParsedToken.GetDoubleItem(ref ret, ref oArray, i, j, out k, wi.Dates1904)) continue;

						ret[i, j] = CalcPercentile(DoQuartile, Exclusive, Values, k);
					}
				}

				return TBaseParsedToken.UnPack(ret);
			}
			else
			{
				return CalcPercentile(DoQuartile, Exclusive, Values, k);
			}
		}

		private static object CalcPercentile(bool DoQuartile, bool Exclusive, TDoubleList Values, double k)
		{
			if (DoQuartile)
			{
				int q;
				TFlxFormulaErrorValue err;
				if (!TBaseParsedToken.GetUInt(k, out q, out err)) return TFlxFormulaErrorValue.ErrNum;

				switch (q)
				{
					case 0:
						k = 0.0;
						break;
					case 1:
						k = 0.25;
						break;
					case 2:
						k = 0.5;
						break;
					case 3:
						k = 0.75;
						break;
					case 4:
						k = 1.0;
						break;
					default:
						return TFlxFormulaErrorValue.ErrNum;

				}
			}

			if (k < 0.0 || k > 1) return TFlxFormulaErrorValue.ErrNum;
			if (Exclusive && (k==0.0 || k==1.0)) return TFlxFormulaErrorValue.ErrNum;

			double val;
			if (Exclusive)
			{
				if (k < 1.0 / (Values.Count + 1)) return TFlxFormulaErrorValue.ErrNum;
				if (k > 1.0 * Values.Count / (Values.Count + 1)) return TFlxFormulaErrorValue.ErrNum;

				val = (Values.Count + 1) * k - 1;
			}
			else
			{
				val = (Values.Count - 1)*k;
			}

			int pos = (int)val;
			if (pos == Values.Count - 1) return Values[pos];

			return Values[pos] + (val - pos) * (Values[pos + 1] - Values[pos]);
		}
	}

	#endregion

	# region TModeToken
	internal sealed class TModeToken: TBaseFunctionToken
	{
		internal TModeToken(int ArgCount, Ptg aId, TFunctionParams aFuncData)
			: base(ArgCount, aId, aFuncData)
		{ }

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			return CalcMode(FArgCount, FTokenList, wi, CalcState, CalcStack);
		}

		internal static object CalcMode(int FArgCount, TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
		{
			object objValues = TMedianToken.GetArray(FTokenList, wi, CalcState, CalcStack, FArgCount);
			if (objValues is TFlxFormulaErrorValue) return objValues;

			TDoubleList Values = objValues as TDoubleList;
			if (Values == null) return TFlxFormulaErrorValue.ErrValue;

			return CalcMode(Values);
		}

		private static object CalcMode(TDoubleList Values)
		{
			if (Values.Count > 64 << 10) return TFlxFormulaErrorValue.ErrValue;

			int Frequency = 0;
			double Res = 0;

			int pos = 0;
			while (pos < Values.Count)
			{
				int i = 0;
				while (pos + i < Values.Count && Values[pos + i] == Values[pos])
					i++;

				if (i > Frequency)
				{
					Frequency = i;
					Res = Values[pos];
				}

				pos += i;
			}

			if (Frequency <= 1) return TFlxFormulaErrorValue.ErrNA;
			return Res;
		}
	}


	#endregion

}
