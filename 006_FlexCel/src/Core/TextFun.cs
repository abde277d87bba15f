using System;

#if (MONOTOUCH || MONODROID || COMPACTFRAMEWORK)
#else
using FlexCel.Render;
#endif

namespace FlexCel.Core
{
	#region Text
	#region Span
	internal sealed class TMidToken : TBaseFunctionToken
	{
		public TMidToken(Ptg aId, TFunctionParams aFuncData)
			: base(3, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			object[,] checkForArrayBase;
			object[,] checkForArrayLength;
			object[,] checkForArrayString;

			int stringBasePos = 2;
			object stringLengthObj = GetUIntArgument(FTokenList, wi, CalcState, CalcStack, ref stringBasePos, out checkForArrayBase);
			if (stringLengthObj != null) return stringLengthObj;

			int stringLength = 1;
			stringLengthObj = GetUIntArgument(FTokenList, wi, CalcState, CalcStack, ref stringLength, out checkForArrayLength);
			if (stringLengthObj != null) return stringLengthObj;

			string stringValue = string.Empty;
			stringLengthObj = GetStringArgument(FTokenList, wi, CalcState, CalcStack, ref stringValue, out checkForArrayString);
			if (stringLengthObj != null) return stringLengthObj;

			if (checkForArrayString != null || checkForArrayLength != null || checkForArrayBase != null)
			{
				object[,] newArray;
				SetupArray(ref checkForArrayBase, ref checkForArrayString, ref checkForArrayLength,
					stringBasePos, stringValue, stringLength,
					out newArray);

				for (int r = 0; r < newArray.GetLength(0); r++)
					for (int c = 0; c < newArray.GetLength(1); c++)
					{
						if (!GetUIntItem(ref newArray, ref checkForArrayBase, r, c, out stringBasePos)) continue;
						if (!GetUIntItem(ref newArray, ref checkForArrayLength, r, c, out stringLength)) continue;
						if (!GetStringItem(ref newArray, ref checkForArrayString, r, c, out stringValue)) continue;
						newArray[r,c] = CalcMid(stringValue, stringLength, stringBasePos);
					}

				return UnPack(newArray);
			}
			else return CalcMid(stringValue, stringLength, stringBasePos);

		}

		private static object CalcMid(string s, int sp, int l)
		{
			if (sp < 1) return TFlxFormulaErrorValue.ErrValue;
			if (sp - 1 >= s.Length || sp - 1 < 0) return string.Empty;
			if (sp - 1 + l > s.Length) l= s.Length - (sp - 1);
			return s.Substring(sp - 1, l);
		}
	}

	#region Left-Right
	internal abstract class TLeftRightToken: TBaseFunctionToken
	{
		internal abstract object Calc(string s, int l);
		protected TLeftRightToken(int ArgCount, Ptg aId, TFunctionParams aFuncData) : base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			object[] defaultValues = {
									 string.Empty,
									 (int)1
								 };
			return DoArguments(FTokenList, wi, CalcState, CalcStack, FArgCount, ref defaultValues,

				new TArgType[]{
								  TArgType.String,
								  TArgType.NumericPositive,
							  }, true);
		}

		protected override object DoOneArg(TWorkbookInfo wi, object[] Values)
		{
			return Calc((string)Values[0], (int)Values[1]);
		}
	}

	internal sealed class TLeftToken: TLeftRightToken
	{
		internal TLeftToken(int ArgCount, Ptg aId, TFunctionParams aFuncData) : base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Calc(string s, int l)
		{
			if (s.Length > l) return s.Substring(0, l);
			return s;
		}
	}

	internal sealed class TRightToken: TLeftRightToken
	{
		internal TRightToken(int ArgCount, Ptg aId, TFunctionParams aFuncData) : base(ArgCount, aId, aFuncData)
		{
		}

		internal override object Calc(string s, int l)
		{
			if (s.Length > l) return s.Substring(s.Length - l, l);
			return s;
		}
	}
	#endregion
	#endregion
	#endregion
}
