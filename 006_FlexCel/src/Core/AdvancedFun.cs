/*
 * Formula functions that turn a number into text in a chosen radix, turn radix text back into a
 * number, and compute a two-argument arctangent. The numeric tokens get their arguments already
 * evaluated as a double array in Calc. The text-to-number token declares argument types and
 * defaults, and receives the converted values in DoOneArg.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace FlexCel.Core
{
	#region Trigonometrics-Logarithms
	internal sealed class TBaseToken: TNDoubleArgToken
	{
		internal TBaseToken(int aArgCount, Ptg aId, TFunctionParams aFuncData) : base(aArgCount, aId, aFuncData)
		{
		}

		protected override object Calc(double[] x, bool Dates1904)
		{
			TFlxFormulaErrorValue res;
			int MinLength = 0;
			int stringBasePos = 0;
			// With three arguments the first element is the minimum length and the others shift by
			// one. With two, MinLength stays 0 and no padding is added.
			if (x.Length > 2)
			{
				if (!GetUInt(x[stringBasePos], out MinLength, out res)) return res;
				stringBasePos++;
			}

			int radix;
			if (!GetUInt(x[stringBasePos], out radix, out res)) return res;

			stringBasePos++;
			// GetDigit only has symbols for digit values 0 to 35, so only radixes 2 to 36 are
			// accepted.
			if (radix <2 || radix >36) return TFlxFormulaErrorValue.ErrValue;

			long value;
			if (!GetLong(x[stringBasePos], XlsBIFF.MinDateLong, XlsBIFF.MaxDateLong, Dates1904, out value, out res)) return res;

			string result = ConvertToBase(value, radix);
			if (result.Length >= MinLength) return result.ToString();
			// Example: 255 in radix 16 gives "FF", and a MinLength of 4 pads it to "00FF".
			return new string('0', MinLength - result.Length).ToString() + result;
		}

		private string ConvertToBase(long n, int Radix)
		{
			if (n == 0L) return "0";
			long value = n;
			Debug.Assert(Radix > 0);

		    StringBuilder sb = new StringBuilder();
            // Digits are produced least significant first and each one is inserted at the front:
            // 255 % 16 = 15 gives 'F', leaving 15, which gives another 'F' and leaves 0. Only
            // values above zero enter the loop.
            while (value > 0)
            {
                sb = sb.Insert(0, GetDigit(value % Radix));
                value /= Radix;
            }

            return sb.ToString();
		}

		private char GetDigit(long p)
		{
			if (p >=0 && p <= 9) return (char)('0' + p);
			if (p >= 10 && p <= 35) return (char)('A' + (p - 10));
			return ' ';
		}
	}
	#endregion

	#region Trigonometrics-Logarithms


	internal sealed class TDecimalToken: TBaseFunctionToken
	{
		internal TDecimalToken(Ptg aId, TFunctionParams aFuncData) : base(2, aId, aFuncData)
		{
		}

		internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
		{
			// These defaults are used for omitted arguments: empty text and radix 10.
			object[] defaultValues = {
									 string.Empty,
									 (int)10
								 };
			return DoArguments(FTokenList, wi, CalcState, CalcStack, FArgCount, ref defaultValues,

				new TArgType[]{
								  TArgType.String,
								  TArgType.RadixType,
							  }, true);
		}

		protected override object DoOneArg(TWorkbookInfo wi, object[] Values)
		{
			return Calc((string)Values[0], (int)Values[1]);
		}

		private object Calc(string s, int radix)
		{
			if (string.IsNullOrEmpty(s)) return 0;
			double result = 0;
			double multiplier = 1;
			// Scans from the rightmost character while the place value grows by the radix: "1F" in
			// radix 16 gives 15*1 + 1*16 = 31.
			for (int i = s.Length-1; i >=0 ; i--)
			{
				int n = GetDigit(s[i]);
				// Characters outside 0-9 and A-Z, and digits not below the radix, give ErrNum.
				if (n >= radix) return TFlxFormulaErrorValue.ErrNum;
				if (n < 0) return TFlxFormulaErrorValue.ErrNum;

				result += n * multiplier;
				multiplier *= radix;
			}
			return result;
		}

		private int GetDigit(char p)
		{
			if (p >= '0' && p <= '9') return p - '0';  //Can't use digit because upper case characters in other cultures return true.
			if (p >= 'a' && p <= 'z') return 10 + (p - 'a');
			if (p >= 'A' && p <= 'Z') return 10 + (p - 'A');
			return -1;
		}
	}

	internal sealed class TAtan2Token : TNDoubleArgToken
	{
		internal TAtan2Token(Ptg aId, TFunctionParams aFuncData)
			: base(2, aId, aFuncData)
		{
		}

		protected override object Calc(double[] x, bool Dates1904)
		{
			// When both arguments are zero the result is ErrDiv0. Otherwise x[1] is passed to
			// Math.Atan2 as y and x[0] as x.
			if (x[0] == 0 && x[1] == 0) return TFlxFormulaErrorValue.ErrDiv0;
			return Math.Atan2(x[1], x[0]);
		}
	}

	#endregion
}
