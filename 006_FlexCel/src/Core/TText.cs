/*
 * String formula function tokens. Most derive from TOneStringArgToken and receive the argument
 * already as a string, while the character-from-code token derives from TOneDoubleArgToken and
 * receives a number. Each Calc returns a string, a number, or a TFlxFormulaErrorValue for input it
 * cannot handle. Conversions between characters and single-byte codes go through Windows code page
 * 1252, while the token that uses char.ConvertToUtf32 works with full Unicode code points.
 */
using System;
using System.Globalization;
using System.Text;

namespace FlexCel.Core
{
	#region String functions
	#region TLengthToken
	internal sealed class TLengthToken : TOneStringArgToken
	{
		#region Constructors
		internal TLengthToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
		protected override Object Calc(string s, bool Dates1904)
		{
			// Counts UTF-16 code units, so a character outside the Basic Multilingual Plane counts
			// as 2. The count is boxed as a double like the other numeric results.
			return (double)s.Length;
		}
	}
	#endregion

	#region TLowerToken
	internal sealed class TLowerToken : TOneStringArgToken
	{
		#region Constructors
		internal TLowerToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
		protected override Object Calc(string s, bool Dates1904)
		{
			// ToLower and ToUpper without a culture argument follow the current culture's casing
			// rules.
			return s.ToLower();
		}
	}
	#endregion

	#region TUpperToken
	internal sealed class TUpperToken : TOneStringArgToken
	{
		#region Constructors
		internal TUpperToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
		protected override Object Calc(string s, bool Dates1904)
		{
			return s.ToUpper();
		}
	}
	#endregion

	#region TProperToken
	internal sealed class TProperToken : TOneStringArgToken
	{
		#region Constructors
		internal TProperToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
	}
	#endregion

	#region TTrimToken

	internal sealed class TTrimToken : TOneStringArgToken
	{
		#region Constructors
		internal TTrimToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
		protected override Object Calc(string s, bool Dates1904)
		{
			// Drops leading and trailing spaces and collapses each inner run of spaces to one.
			// Only character 32 counts as a space, so tabs and non-breaking spaces are kept; for
			// example "  a  b  " becomes "a b".
			StringBuilder sb = new StringBuilder(s.Length);
			bool AtFirst = true;
			// A space is skipped while nothing has been appended yet, or when the previous input
			// character is also a space, so each run keeps only its first space.
			for (int i = 0; i < s.Length; i++)
				if (s[i] != 32 || !PrevIsSpace(s, i, AtFirst))
				{
					AtFirst = false;
					sb.Append(s[i]);
				}
			// A run at the end leaves exactly one trailing space in the builder, which is removed
			// here. The length check covers empty or all-space input, which returns an empty
			// string.
			if (sb.Length > 0 && sb[sb.Length-1] == 32) sb.Remove(sb.Length - 1, 1);
			return sb.ToString();
		}

		private bool PrevIsSpace(string s, int i, bool AtFirst)
		{
			// While AtFirst is set, every space counts as following a space, so leading spaces are
			// dropped. Once AtFirst is cleared some earlier index has been appended, so i ≥ 1 and
			// s[i−1] is in range.
			if (AtFirst) return true;
			return s[i-1] == 32;
		}

	}
	#endregion

	#region TCharToken
	internal sealed class TCharToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TCharToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
		protected override Object Calc(double x, bool Dates1904)
		{
			TFlxFormulaErrorValue vError;
			int i;
			// GetUInt either turns the numeric argument into an int or supplies the error value
			// that is returned instead.
			if (!GetUInt(x, out i, out vError)) return vError;
			// Codes outside 1..255 return #VALUE!; inside that range the cast to byte cannot
			// overflow.
			if (i < 1 || i > 255) return TFlxFormulaErrorValue.Value;
			
			// The byte is read as a Windows-1252 code and mapped to its Unicode character, so 65
			// yields "A".
			char c = CharUtils.GetUniFromWin1252((byte)i);
			return c.ToString(CultureInfo.InvariantCulture);
		}
	}
	#endregion

	#region TAscToken
	internal sealed class TAscToken : TOneStringArgToken
	{
		#region Constructors
		internal TAscToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
		protected override Object Calc(string s, bool Dates1904)
		{
			return s;
		}
	}
	#endregion

	#region TCodeToken
	internal sealed class TCodeToken : TOneStringArgToken
	{
		#region Constructors
		internal TCodeToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion

		protected override Object Calc(string s, bool Dates1904)
		{
			// An empty string gives #VALUE!; otherwise the code of the first character is returned.
			if (s == null || s.Length < 1) return TFlxFormulaErrorValue.Value;
			// Encodes only the first character with code page 1252 and returns its first byte, so
			// "Apple" gives 65.
			return EncodingHelper.GetEncoding(1252).GetBytes(s.Substring(0, 1))[0];
		}
	}
	#endregion

	#region TUnicodeToken
	internal sealed class TUnicodeToken : TOneStringArgToken
	{
		#region Constructors
		internal TUnicodeToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion

		protected override Object Calc(string s, bool Dates1904)
		{
			// An empty string gives #VALUE!; otherwise the code point of the first character,
			// including one stored as a surrogate pair, is returned.
			if (s == null || s.Length < 1) return TFlxFormulaErrorValue.Value;
			// For example "€" gives 8364.
			return char.ConvertToUtf32(s, 0);
		}
	}
	#endregion
	#endregion
}
