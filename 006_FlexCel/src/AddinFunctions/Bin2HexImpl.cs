/*
 * Implements the spreadsheet functions that convert numbers between binary, octal, decimal and
 * hexadecimal. Each concrete class gives BaseBinHexImpl its name and two flags: whether a places
 * argument is allowed, and whether the first argument is read as text or as a number. Evaluate
 * checks the arguments and then calls the class's Calc. Text input is parsed by TryFromString into
 * a long that is read as a 10-digit two's-complement value. It is then either re-encoded by
 * ToString and Pad, or returned as a signed double through IsNegative10 and ReverseDec10. Decimal
 * input goes through ConvertFromDec, and negative results force Places to 10.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;
#pragma warning disable 1591 //Missing xml Summary

namespace FlexCel.AddinFunctions
{
	public class Bin2HexImpl: BaseBinHexImpl
	{
		/// <summary>
		/// The flags mean that a places argument is allowed and that the first argument is read as
		/// digit text.
		/// </summary>
		public Bin2HexImpl() : base("BIN2HEX", true, true)
		{
		}

		#region Implementation



		protected override object Calc(string num, double dnum, int Places)
		{
			// For example, BIN2HEX("11111", 4) parses to 31, which becomes "1F" and is padded to
			// "001F".
			return Pad(ConvertBase(num, 2, 16, ref Places), Places);
		}


        #endregion
    }

	public class Bin2OctImpl: BaseBinHexImpl
	{
		public Bin2OctImpl() : base("BIN2OCT", true, true)
		{
		}

		#region Implementation

		protected override object Calc(string num, double dnum, int Places)
		{
			return Pad(ConvertBase(num, 2, 8, ref Places), Places);
		}

		#endregion
	}

	public class Bin2DecImpl: BaseBinHexImpl
	{
		public Bin2DecImpl() : base("BIN2DEC", false, true)
		{
		}

		#region Implementation

		protected override object Calc(string num, double dnum, int Places)
		{
			// A 10-digit input with its top bit set is negative. For example, "1111111110" parses
			// to 1022, and ReverseDec10 turns that into -2.
			if (!TryFromString(num, 2, out long value)) return TFlxFormulaErrorValue.ErrNum;

			if (IsNegative10(value, 2))
			{
				value = ReverseDec10(value, 2);
			}
			return (double)value;
		}

		#endregion
	}

	public class Dec2HexImpl: BaseBinHexImpl
	{
		public Dec2HexImpl() : base("DEC2HEX", true, false)
		{
		}

		#region Implementation

		protected override object Calc(string num, double dnum, int Places)
		{
			return ConvertFromDec(dnum, 16, ref Places);
		}


		#endregion
	}

	public class Dec2OctImpl: BaseBinHexImpl
	{
		public Dec2OctImpl() : base("DEC2OCT", true, false)
		{
		}

		#region Implementation

		protected override object Calc(string num, double dnum, int Places)
		{
			return ConvertFromDec(dnum, 8, ref Places);
		}

		#endregion
	}

	public class Dec2BinImpl: BaseBinHexImpl
	{
		public Dec2BinImpl() : base("DEC2BIN", true, false)
		{
		}

		#region Implementation

		protected override object Calc(string num, double dnum, int Places)
		{
			// For example, -1 is mapped to 1024 - 1 = 1023 and returned as "1111111111".
			return ConvertFromDec(dnum, 2, ref Places);
		}


		#endregion
	}

	public class Oct2HexImpl: BaseBinHexImpl
	{
		public Oct2HexImpl() : base("OCT2HEX", true, true)
		{
		}

		#region Implementation

		protected override object Calc(string num, double dnum, int Places)
		{
			return Pad(ConvertBase(num, 8, 16, ref Places), Places);
		}

		#endregion
	}

	public class Oct2DecImpl: BaseBinHexImpl
	{
		public Oct2DecImpl() : base("OCT2DEC", false, true)
		{
		}

		#region Implementation

		protected override object Calc(string num, double dnum, int Places)
		{
			if (!TryFromString(num, 8, out long value)) return TFlxFormulaErrorValue.ErrNum;

			if (IsNegative10(value, 8))
			{
				value = ReverseDec10(value, 8);
			}
			return (double)value;
		}

		#endregion
	}


	public class Oct2BinImpl: BaseBinHexImpl
	{
		public Oct2BinImpl() : base("OCT2BIN", true, true)
		{
		}

		#region Implementation

		protected override object Calc(string num, double dnum, int Places)
		{
			return Pad(ConvertBase(num, 8, 2, ref Places), Places);
		}

		#endregion
	}

	public class Hex2OctImpl: BaseBinHexImpl
	{
		public Hex2OctImpl() : base("HEX2OCT", true, true)
		{
		}

		#region Implementation

		protected override object Calc(string num, double dnum, int Places)
		{
			return Pad(ConvertBase(num, 16, 8, ref Places), Places);
		}

		#endregion
	}

	public class Hex2DecImpl: BaseBinHexImpl
	{
		public Hex2DecImpl() : base("HEX2DEC", false, true)
		{
		}

		#region Implementation

		protected override object Calc(string num, double dnum, int Places)
		{
			if (!TryFromString(num, 16, out long value)) return TFlxFormulaErrorValue.ErrNum;

			if (IsNegative10(value, 16))
			{
				value = ReverseDec10(value, 16);
			}
			return (double)value;
		}

		#endregion
	}

	public class Hex2BinImpl: BaseBinHexImpl
	{
		public Hex2BinImpl() : base("HEX2BIN", true, true)
		{
		}

		#region Implementation

		protected override object Calc(string num, double dnum, int Places)
		{
			return Pad(ConvertBase(num, 16, 2, ref Places), Places);
		}

		#endregion
	}

	public abstract class BaseBinHexImpl: TUserDefinedFunction
	{
		/// <summary>
		/// When false, a second argument makes Evaluate return #N/A.
		/// </summary>
		private readonly bool HasPlaces;
		/// <summary>
		/// Selects whether parameters[0] is read as text into num or as a double into dnum. The
		/// other one reaches Calc as null or 0.
		/// </summary>
		private readonly bool NeedsStrings;

		protected abstract object Calc(string num, double dnum, int Places);

		protected BaseBinHexImpl(string aName, bool aHasPlaces, bool aNeedsStrings) : base(aName)
		{
			HasPlaces = aHasPlaces;
			NeedsStrings = aNeedsStrings;
		}

        #region Implementation

        /// <summary>
        /// Digit tables indexed by GetShift(radix) / 2: binary, octal, then hex with both letter
        /// cases.
        /// </summary>
        private static readonly Dictionary<char, int>[] CharsInBase = InitCharsInBase();

        /// <summary>
        /// Hex accepts letters in both cases, while ToString and ConvertFromDec always emit upper
        /// case.
        /// </summary>
        private static Dictionary<char, int>[] InitCharsInBase()
        {
			Dictionary<char, int>[] res = new Dictionary<char, int>[3];

			res[0] = new Dictionary<char, int>(2);
			res[0]['0'] = 0;
			res[0]['1'] = 1;

			res[1] = new Dictionary<char, int>(8);
			for (int i = 0; i < 8; i++)
			{
				res[1][(char)('0' + i)] = i;
			}

			res[2] = new Dictionary<char, int>(16);
			for (int i = 0; i < 10; i++)
			{
				res[2][(char)('0' + i)] = i;
			}
			for (int i = 0; i < 6; i++)
			{
				res[2][(char)('A' + i)] = 10 + i;
			}
			for (int i = 0; i < 6; i++)
			{
				res[2][(char)('a' + i)] = 10 + i;
			}

			return res;
        }

        public override object Evaluate(TUdfEventArgs arguments, object[] parameters)
		{
			if (!TUserDefinedFunction.CheckParameters(parameters, 1, out TFlxFormulaErrorValue error))
				return error;

			// Only one or two arguments are accepted; any other count gives #N/A.
			if (parameters.Length < 1 || parameters.Length > 2) return TFlxFormulaErrorValue.ErrNA;

			if (!HasPlaces && parameters.Length == 2)
				return TFlxFormulaErrorValue.ErrNA;


			string num = null;
			double dnum = 0;

			if (NeedsStrings)
			{
				if (!TUserDefinedFunction.TryGetString(arguments.Xls, parameters[0], out num, out error)) return error;
			}
			else
			{
				if (!TUserDefinedFunction.TryGetDouble(arguments.Xls, parameters[0], out dnum, out error)) return error;
			}

			int Places = 0;
			if (parameters.Length > 1)
			{
				if (!TUserDefinedFunction.TryGetDouble(arguments.Xls, parameters[1], out double places, out error))
					return error;

				// Places must be above 0 with its floor at most 10, and a fractional value is
				// truncated, so 3.7 means 3.
				if (places <= 0 || Math.Floor(places) > 10)
					return TFlxFormulaErrorValue.ErrNum;

				Places = (int)places;
			}

			return Calc(num, dnum, Places);
        }


		/// <summary>
		/// Turns a null (meaning not convertible) or an over-10-digit string into #NUM!. With
		/// Places set, it also rejects a longer string and otherwise left-pads with zeros, so
		/// ("1F", 4) gives "001F". Places of 0 returns the string unchanged.
		/// </summary>
		internal static object Pad(string s, int Places)
		{
			if (s == null) return TFlxFormulaErrorValue.ErrNum;
			if (s.Length > 10) return TFlxFormulaErrorValue.ErrNum;

			if (Places > 0)
			{
				if (s.Length > Places) return TFlxFormulaErrorValue.ErrNum;
				return s.PadLeft(Places, '0');
			}
			return s;
		}

        internal string ConvertBase(string num, int b1, int b2, ref int Places)
		{
			if (num == null) return "#NUM!";

			// A parse failure returns null, which Pad turns into #NUM!.
			if (!TryFromString(num, b1, out long value)) return null;

			string res = ToString(value, b1, b2, out bool IsNegative);
			// A negative value already fills 10 output digits, so Places becomes 10 and Pad
			// accepts it whatever the caller asked for.
			if (IsNegative) Places = 10;
			return res;
		}

		/// <summary>
		/// Reads digits from right to left, adding each one shifted by its digit position times the
		/// bits per digit. For example, "1F" in base 16 gives 15 + (1 &lt;&lt; 4) = 31. It fails on
		/// more than 10 characters or on any character outside the base's table. An empty string
		/// yields true with 0.
		/// </summary>
		internal static bool TryFromString(string num, int b1, out long Value)
		{
			Value = 0;
			int shift = 0;
			int bshift = GetShift(b1);
			if (num.Length > 10) return false;

			for (int i = num.Length - 1; i >= 0; i--)
			{
				if (!CharsInBase[bshift / 2].TryGetValue(num[i], out int v))
					return false;

				Value = Value + ((long)v << shift);
				shift += bshift;
			}
			return true;
		}

		/// <summary>
		/// Re-encodes a 10-digit input in base b2, where a negative becomes its 10-digit complement
		/// in the output base. For example, binary "1111111111" (-1) becomes 2^40 - 1, which is
		/// "FFFFFFFFFF". It returns null when the value falls outside the output's signed 10-digit
		/// range, such as binary-style 512 or more for a positive value.
		/// </summary>
		internal static string ToString(long Value, int b1, int b2, out bool IsNegative)
		{
			int bshift = GetShift(b1);
			long signbit = 1L << (bshift * 10 - 1);

			IsNegative = IsNegative10(Value, b1);



			int outbshift = GetShift(b2);
			long num = 1L << (outbshift * 10 & 63);

			if (IsNegative)
			{
				Value = num - (signbit - (Value & ~signbit));
				// A negative value must land in the upper half of the output range, or it cannot
				// be shown in 10 digits.
				if (Value < (num >> 1)) return null;
			}
			else
			{
				if (Value >= (num >> 1)) return null;
			}

			return Convert.ToString(Value, b2).ToUpperInvariant();
		}

		/// <summary>
		/// The sign bit is the top bit of 10 digits: bit 9 for binary, 29 for octal and 39 for hex.
		/// </summary>
		internal static bool IsNegative10(long Value, int b1)
		{
			int bshift = GetShift(b1);
			long signbit = 1L << ((bshift * 10 - 1) & 63);

			return ((ulong)(Value & signbit)) > ((ulong)0);
		}

		/// <summary>
		/// Gives the signed value of a 10-digit complement. For binary 1023, that is -(512 - 511) =
		/// -1.
		/// </summary>
		internal static long ReverseDec10(long Value, int b1)
        {
			int bshift = GetShift(b1);
			long signbit = 1L << ((bshift * 10 - 1) & 63);

			return -(signbit - (Value & ~signbit));
		}

		/// <summary>
		/// Accepts the range -2^(10·bits-1) up to but not including 2^(10·bits-1), so binary allows
		/// -512 to 511. The input is truncated toward zero. A negative value is offset by
		/// 2^(10·bits) into its 10-digit complement, and padding is forced to 10.
		/// </summary>
		internal object ConvertFromDec(double dnum, int radix, ref int Places)
		{
			int bshift = GetShift(radix);
			long num = 1L << ((bshift * 10 - 1) & 63);
			long num2 = num << 1;

			if (dnum >= num || dnum < -num) return TFlxFormulaErrorValue.ErrNum;
			long Value = (long)dnum;
			if (Value < 0)
			{
				Places = 10;
				Value = num2 + Value;
			}
			return Pad(Convert.ToString(Value, radix).ToUpperInvariant(), Places);
		}

		/// <summary>
		/// Returns the bits per digit, and any radix other than 2 or 8 is treated as hex.
		/// </summary>
		private static int GetShift(int radix)
        {
			switch (radix)
			{
				case 2:
					return 1;
				case 8:
					return 3;
				default:
					return 4;
			}
        }

        #endregion

    }
}

#pragma warning restore 1591 //Missing xml Summary
