/*
 * Implements two spreadsheet text functions as formula tokens. One turns a numeric code point into
 * its character string, returning error values for codes that are out of range, surrogates,
 * private-use or noncharacters. The other strips every character below space from a string.
 */
using System.Collections.Generic;
using System.Text;
using FlexCel.Core;
namespace FlexCel.Core
{
	internal sealed class TUnicharToken: TOneDoubleArgToken
	{
		internal TUnicharToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData)
		{
		}

		protected override object Calc(double x, bool Dates1904)
		{
			// Rejecting values outside 1..0x10FFFF before casting keeps ConvertFromUtf32 within
			// its valid range.
			if (x <= 0 || x >= 0x110000) return TFlxFormulaErrorValue.ErrValue;
			if (x >= TUnicodeChars.FirstValidHighSurrogate && x <= TUnicodeChars.LastValidLowSurrogate) return TFlxFormulaErrorValue.ErrNA; //Surrogate value.

			if (IsPrivate(x)) return TFlxFormulaErrorValue.ErrNA;
			if (IsNonCharacter((long)x)) return TFlxFormulaErrorValue.ErrValue;

			return char.ConvertFromUtf32 ((int)x);
		}

		private bool IsNonCharacter(long x)
		{
			if (x >= 0xFDD0 && x <= 0xFDEF) return true;
			// Masking the low 16 bits catches the last two code points of every plane, e.g.
			// 0x1FFFE & 0xFFFF = 0xFFFE.
			if ((x & 0xFFFF) == 0xFFFE) return true;
			if ((x & 0xFFFF) == 0xFFFF) return true;
			return false;
		}

		private bool IsPrivate(double x)
		{
			if (x >= 0xe000 && x <= 0xf8ff) return true;
			if (x >= 0xf0000 && x <= 0xffffd) return true;
			if (x >= 0x100000 && x <= 0x10fffd) return true;
			return false;
		}


	}

	internal sealed class TCleanToken: TOneStringArgToken
	{
		internal TCleanToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData)
		{
		}

		protected override object Calc(string s, bool Dates1904)
		{
			StringBuilder sb = new StringBuilder(s);
			// Walking backwards means each removal shifts only characters already checked, so the
			// remaining indexes stay valid.
			for (int i = s.Length - 1; i >= 0; i--)
				if (sb[i] < ' ') {StringBuilder sb2 = sb.Remove(i, 1);}

			return sb.ToString();
		}
	}
}
