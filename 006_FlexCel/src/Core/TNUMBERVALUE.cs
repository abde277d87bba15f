#region Using directives

using System;
using System.Globalization;

using System.Data;
#if(WPF)
using Brushes = SWF.Brushes;
using SWF = System.Windows.Media;
using SWFC = System.Windows;
#else
using Brushes = System.Drawing.Brushes;
using SWF = System.Windows.Forms;
using SWFC = System.Windows.Forms;
#endif
using System.Diagnostics.CodeAnalysis;
#endregion

namespace FlexCel.Core
{
    internal sealed class TValueToken: TBaseFunctionToken
	{
		#region Function Evaluation
		internal TValueToken(Ptg aId, TFunctionParams aFuncData): base(1, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			object v0 = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if(v0 is TFlxFormulaErrorValue ) return v0;

			object[,] arrv0, arr1;
			if (TBaseParsedToken.IsArrayArgument(v0, out arrv0, out arr1))
			{
				for (int row = 0; row < arrv0.GetLength(0); row++)
					for (int col = 0; col < arrv0.GetLength(1); col++) arrv0[row, col] = CalcValue(arr1[row, col], wi.Dates1904);

				return TBaseParsedToken.UnPack(arrv0);
			}

			return CalcValue(v0, wi.Dates1904);
		}
		
		private static object CalcValue(object v1, bool Dates1904)
		{
			if (v1 is string s)
			{
				if (s.Length == 0) return TFlxFormulaErrorValue.ErrValue;

				double Rfloat = 0;
				if (PlatformSpecific.ConvertToNumber(s, CultureInfo.CurrentCulture, out Rfloat))
					return Rfloat;

				if (PlatformSpecific.ConvertDateToNumber(s, Dates1904, out DateTime valueAsDate))
				{
					return FlxDateTime.ToOADate(valueAsDate, Dates1904);
				}

				return TFlxFormulaErrorValue.ErrValue;
			}

			if (v1 is bool) return TFlxFormulaErrorValue.ErrValue;
			if (v1 is DateTime) return FlxDateTime.ToOADate((DateTime)v1, Dates1904); 

			double doubleval = 0;
			if (TBaseParsedToken.GetDouble(v1, out doubleval, Dates1904)) return doubleval;

			return TFlxFormulaErrorValue.ErrValue;
		}

        #endregion

    }

	internal sealed class TNumberValueToken: TBaseFunctionToken
	{
		#region Function Evaluation
		internal TNumberValueToken(int aArgCount, Ptg aId, TFunctionParams aFuncData): base(aArgCount, aId, aFuncData)
		{
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			char DecSep, GroupSep;
			char[,] DecimalSeps = null;
			char[,] GroupSeps = null;
			bool DefaultGroupSep = false;
			object GroupError = null;
			object DecError = null;

			if (FArgCount > 2)
			{
				if (!GetSeparatorArgument(FTokenList, wi, CalcState, CalcStack, out GroupSep, out GroupSeps, out GroupError))
				{
					GroupSeps = null;
					GroupSep = (char)0;
				}
			}
			else
			{
				GroupSep = CalcSep(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator);
				DefaultGroupSep = true;
			}
			if (FArgCount > 1)
			{
				if (!GetSeparatorArgument(FTokenList, wi, CalcState, CalcStack, out DecSep, out DecimalSeps, out DecError))
				{
					DecimalSeps = null;
					DecSep = (char)0;
				}
			}
			else
			{
				DecSep = CalcSep(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
			}

			object v0 = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if(v0 is TFlxFormulaErrorValue ) return v0;
			if (DecError != null) return DecError;
			if (GroupError != null) return GroupError;

			object[,] arrv0;
			if (TBaseParsedToken.IsArrayArgument(v0, out arrv0) || DecimalSeps != null || GroupSeps!=null) //decimalseps != null || groupseps != null needed to pass the empty check
			{
				object[,] ArrResult;
				SetupCharArray(ref arrv0, ref DecimalSeps, ref GroupSeps, v0, DecSep, GroupSep, out ArrResult);
				for (int row = 0; row < ArrResult.GetLength(0); row++)
				{
					for (int col = 0; col < ArrResult.GetLength(1); col++)
					{
						object v0i;
						if(!GetObjectItem(ref ArrResult, ref arrv0, row, col, out v0i)) continue;

						char DecimalSeparator;
						if(!GetCharItem(ref ArrResult, ref DecimalSeps, row, col, out DecimalSeparator)) continue;

						char GroupSeparator;
						if(!GetCharItem(ref ArrResult, ref GroupSeps, row, col, out GroupSeparator)) continue;

						ArrResult[row, col] = CalcValue(v0i, DecimalSeparator, GroupSeparator, wi.Dates1904, DefaultGroupSep);
					}
				}
				return TBaseParsedToken.UnPack(ArrResult);
			}

			return CalcValue(v0, DecSep, GroupSep, wi.Dates1904, DefaultGroupSep);
		}

		internal static void GetMaxArrayDim(char[,] a1, ref int MaxRow, ref int MaxCol)
		{
			if (MaxRow < 1) MaxRow = 1;
			if (MaxCol < 1) MaxCol = 1;
			if (a1 == null) return;

			if (a1.GetLength(0) > MaxRow) MaxRow = a1.GetLength(0);
			if (a1.GetLength(1) > MaxCol) MaxCol = a1.GetLength(1);

		}
		
		private void SetupCharArray(ref object[,] ArrValue, ref char[,] DecimalSeps, ref char[,] GroupSeps, object v3, char OneDecimalSep, char OneGroupSep, out object[,] ArrResult)
		{
			TBaseParsedToken.FillArray(ref ArrValue, v3);
			FillArray(ref DecimalSeps, OneDecimalSep);
			FillArray(ref GroupSeps, OneGroupSep);

			int MaxCol = 0;
			int MaxRow = 0;
			TBaseParsedToken.GetMaxArrayDim(ArrValue, ref MaxRow, ref MaxCol);
			GetMaxArrayDim(DecimalSeps, ref MaxRow, ref MaxCol);
			GetMaxArrayDim(GroupSeps, ref MaxRow, ref MaxCol);

			ArrResult = new object[MaxRow, MaxCol]; 

		}
		private bool GetSeparatorArgument(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack, out char OneSep, out char[,] SepStr, out object IsError)
		{

			IsError = null;
			SepStr = null;
			OneSep = (char)0;
			object Value = FTokenList.EvaluateToken(wi, CalcState, CalcStack);
			if (Value is TFlxFormulaErrorValue)
			{
				IsError = Value;
				return false;
			}

			object[,] Arr1;
			if (IsArrayArgument(Value, out SepStr, out Arr1))
			{
				for (int row = 0; row < Arr1.GetLength(0); row++)
				{
					for (int col = 0; col < Arr1.GetLength(1); col++)
					{
						SepStr[row, col] = CalcSep(Arr1[row, col]);
					}
				}
			}
			else
			{
				OneSep = CalcSep(Value);
			}
			return true;
		}

		internal static void FillArray(ref char[,] a, char value)
		{
			if (a == null)
			{
				a = new char[1,1];
				a[0,0] = value;
			}
		}

		private static char CalcSep(object v1)
		{
			if (v1 is TMissingArg) return '.';
			String s = FlxConvert.ToString(v1);
			if (string.IsNullOrEmpty(s)) return ',';
			return s[0];
		}

		internal static bool IsArrayArgument(object Value, out char[,] ArrResult, out object[,] ArrValue)
		{
			ArrValue = null;
			ArrResult = null;
			ArrValue = Value as object[,];
			if (ArrValue == null) return false;

			ArrResult = new char[ArrValue.GetLength(0), ArrValue.GetLength(1)];
			return true;
		}

		private static object CalcValue(object v1, char DecSep, char GroupSep, bool Dates1904, bool DefaultGroupSep)
		{
			if (GroupSep == '\0') return TFlxFormulaErrorValue.ErrValue;
			if (DecSep == '\0') return TFlxFormulaErrorValue.ErrValue;

			if(DefaultGroupSep && DecSep == GroupSep)
			{
				if (DecSep.ToString() == CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator)
				{
					GroupSep = CalcSep(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				}
				else
				{
					GroupSep = CalcSep(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator);
				}
			}
			if (DecSep == GroupSep) return TFlxFormulaErrorValue.ErrValue;

			if (v1 is string s)
			{
				s = s.Replace("\xA0", "");

				if (GroupSep.ToString() != CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator && !Char.IsNumber(DecSep))
				{
					s = s.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, DecSep.ToString()); 
				}
				if (DecSep.ToString() != CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator)
				{
					s = s.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, GroupSep.ToString()); 
				}

				int LastGroupSep = s.LastIndexOf(GroupSep);
				int LastDecimal = s.LastIndexOf(DecSep);

				if (LastGroupSep >= 0 && LastDecimal >= 0 && LastGroupSep > LastDecimal) return TFlxFormulaErrorValue.ErrValue;

				s = s.Replace(GroupSep.ToString(), "");

				bool HasSpecialChars;
				double Percents = GetPercents(ref s, out HasSpecialChars);

				if (s.Length == 0)
				{
					if (HasSpecialChars) return TFlxFormulaErrorValue.ErrValue;
					return 0.0;
				}

				double Rfloat = 0;

				NumberFormatInfo ni = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
				ni.NumberDecimalSeparator = DecSep.ToString();
				ni.CurrencyDecimalSeparator = DecSep.ToString();
				ni.PercentDecimalSeparator = DecSep.ToString();
				ni.NumberGroupSeparator = GroupSep.ToString();
				ni.CurrencyGroupSeparator= GroupSep.ToString();
				ni.PercentGroupSeparator = GroupSep.ToString();
                CultureInfo ci = (CultureInfo)CultureInfo.CurrentCulture.Clone();
                ci.NumberFormat = ni;

                if (PlatformSpecific.ConvertToNumber(s, ci, out Rfloat))
				{
					return Rfloat * Percents;
				}

				if (PlatformSpecific.ConvertDateToNumber(s, Dates1904, out DateTime valueAsDate))
				{
					return FlxDateTime.ToOADate(valueAsDate, Dates1904);
				}

				return TFlxFormulaErrorValue.ErrValue;
			}

			if (v1 is bool) return TFlxFormulaErrorValue.ErrValue;
			if (v1 is DateTime) return FlxDateTime.ToOADate((DateTime)v1, Dates1904); 

			double doubleval = 0;
			if (TBaseParsedToken.GetDouble(v1, out doubleval, Dates1904)) return doubleval;

			return TFlxFormulaErrorValue.ErrValue;
		}

		// Taken from https://learn.microsoft.com/en-us/openspecs/office_standards/ms-xlsx/17a6b0bc-87e4-4a2a-9183-0fe55944e108#def_percentssign
		// and tested agains Excel365 behavior:
		// In a percent format, a literal “%” character is interpreted as a percent sign. 
		// If the format is used to parse a text value back to a value, an implementation MUST interpret a literal “%” character as a percent sign, 
		// multiplying the value by 100, and an additional “%” character inside the format MUST be interpreted as an additional multiplication by 
		// 100 (that is “%%” results in multiplying by 10,000)
		private static double GetPercents(ref string s1, out bool HasSpecialChars)
		{
			const double Scale = 100;

			double Rta = 1;
			HasSpecialChars = false;

			int i = 0;
			if (s1.Length > 0 && (s1[0] == '%' || s1[0] == '-'))
			{
				if (s1[0] == '-') Rta = -Rta;

				i++;
				HasSpecialChars = true;
			}

			int PercIx = 0;
			while (s1.Length > i && s1[i] == '%')
			{
				i++;
				PercIx++;
				if (PercIx > 2) return 1; //Excel always returns 1 with %%%
				Rta /= Scale;
			}

			s1 = s1.Substring(i);
			int j = 0;
			while (s1.Length > j && s1[s1.Length-j-1] == '%')
			{
				j++;
				Rta /= Scale;
			}
			s1 = s1.Substring(0, s1.Length - j);

			if (i + j == 0) return 1;

			return Rta;
		}
        #endregion

    }

}
