/*
 * Implements single-argument math worksheet functions (parity rounding, exponent, floor,
 * logarithms, sign, square root, factorial), the combination and permutation family, Thai baht
 * wording helpers and a numeral-string parser, all as formula tokens. Each token overrides one
 * calculation hook of its base: Calc for a single number or string, or DoCombin for a pair of
 * longs. It returns a double or a TFlxFormulaErrorValue. TBaseOddEvenToken shares the rounding
 * step and lets subclasses choose the parity test, while the permutation tokens reuse
 * TCombinToken.Combin and TFactToken.Factorial.
 */
using System;
using System.Text;
using A;

#pragma warning disable 1591

namespace FlexCel.Core
{
	/// <summary>
	/// Rounds the argument to a whole number, then asks the subclass's AddOne test whether the
	/// result has the wrong parity and, if so, moves it by one more step.
	/// </summary>
	internal abstract class TBaseOddEvenToken: TOneDoubleArgToken
	{
		#region Abstract Methods
		/// <summary>
		/// Receives the already-rounded value; returning true makes Calc move it one further step.
		/// </summary>
		protected abstract bool AddOne(double value);
		#endregion

		#region Constructors
		internal TBaseOddEvenToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}
		#endregion

		#region Methods
		protected override object Calc(double x, bool Dates1904)
		{
			double i = BPB.ZB(338123);
			// Values above the threshold use Ceiling and the rest use Floor, so rounding moves the
			// value away from the threshold rather than toward it.
			if (x > BPB.ZB(338131)) i = System.Math.Ceiling(x);else i = System.Math.Floor(x);

			// A value that fails the parity test is moved again: the step is subtracted below the
			// threshold and added otherwise.
			if (AddOne(i))
				if (i < BPB.ZB(338139)) i -= BPB.ZB(338147);else i += BPB.ZB(338155);

			return i;
		}
		#endregion
	}

	internal sealed class TEvenToken: TBaseOddEvenToken
	{
		#region Constructors
		internal TEvenToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}
		#endregion

		#region Methods
		protected override bool AddOne(double value)
		{
			// Decimal makes the remainder exact, but Convert.ToDecimal throws OverflowException
			// for magnitudes beyond the decimal range, so very large arguments fail here. A
			// non-zero remainder requests the extra step.
			return Convert.ToDecimal(value)%(decimal)BPB.T(338163) != decimal.Zero;
		}
		#endregion
	}

	internal sealed class TOddToken: TBaseOddEvenToken
	{
		#region Constructors
		internal TOddToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}
		#endregion

		#region Methods
		protected override bool AddOne(double value)
		{
			// Inverse of the even test: here a zero remainder requests the extra step.
			return Convert.ToDecimal(value)%(decimal)BPB.T(338167) == decimal.Zero;
		}
		#endregion
	}

	internal sealed class TExpToken: TOneDoubleArgToken
	{
		#region Constructors
		internal TExpToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}
		#endregion

		#region Methods
		protected override object Calc(double x, bool Dates1904)
		{
			return System.Math.Exp(x);
		}
		#endregion
	}

	internal sealed class TIntToken: TOneDoubleArgToken
	{
		#region Constructors
		internal TIntToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}
		#endregion

		#region Methods
		protected override object Calc(double x, bool Dates1904)
		{
			return System.Math.Floor(x);
		}
		#endregion
	}

	internal sealed class TLnToken: TOneDoubleArgToken
	{
		#region Constructors
		internal TLnToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}
		#endregion

		#region Methods
		protected override object Calc(double x, bool Dates1904)
		{
			if (x < BPB.ZB(338171)) return TFlxFormulaErrorValue.ErrNum;
			return System.Math.Log(x);
		}
		#endregion
	}

	internal sealed class TLog10Token: TOneDoubleArgToken
	{
		#region Constructors
		internal TLog10Token(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}
		#endregion

		#region Methods
		protected override object Calc(double x, bool Dates1904)
		{
			if (x < BPB.ZB(338223)) return TFlxFormulaErrorValue.ErrNum;
			return System.Math.Log10(x);
		}
		#endregion
	}

	internal sealed class TSignToken: TOneDoubleArgToken
	{
		#region Constructors
		internal TSignToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}
		#endregion

		#region Methods
		protected override object Calc(double x, bool Dates1904)
		{
			// Math.Sign returns an int, so it is cast to double to give a numeric result; a NaN
			// argument makes Math.Sign throw ArithmeticException.
			return (double)System.Math.Sign(x);
		}
		#endregion
	}

	internal sealed class TSqrtToken: TOneDoubleArgToken
	{
		#region Constructors
		internal TSqrtToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}
		#endregion

		#region Methods
		protected override object Calc(double x, bool Dates1904)
		{
			if (x < BPB.ZB(338263)) return TFlxFormulaErrorValue.ErrNum;
			return System.Math.Sqrt(x);
		}
		#endregion
	}

	internal sealed class TFactToken: TOneDoubleArgToken
	{
		#region Constants
		/// <summary>
		/// 170! is the largest factorial that is a finite double; 171! overflows to infinity.
		/// </summary>
		internal const int MaxFact = 170;
		#endregion

		#region Constructors
		internal TFactToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}
		#endregion

		#region Methods
		protected override object Calc(double x, bool Dates1904)
		{
			if (x < BPB.ZB(338303) || x > BPB.ZB(338311)) return TFlxFormulaErrorValue.ErrNum;
			// The checked conversion truncates toward zero, e.g. 5.9 becomes 5, and throws
			// OverflowException instead of wrapping if x is outside the int range.
			int y = checked((int)x);

			return Factorial(y);
		}

		#region Factorial
		/// <summary>
		/// Computes n! in runs. On each pass h becomes a longer high-bit prefix of n, and high is
		/// set from h by a bit test. Product multiplies the next len factors into p, which is
		/// folded into r. shift accumulates each h, and the result is scaled by a power of shift at
		/// the end. Out-of-range and small n return fixed values before the loop.
		/// </summary>
		internal static double Factorial(int n)
		{
			if (n < BPB.T(338327) || n > BPB.T(338331)) return BPB.ZB(338339);
			if (n < BPB.T(338347)) return BPB.ZB(338351);

			double p = BPB.ZB(338359);
			double r = BPB.ZB(338367);
			long nn = BPB.T(338375);
			int h = BPB.T(338379);
			int shift = BPB.T(338383);
			int high = BPB.T(338387);
			// Floor of log2(n) is the position of n's highest set bit. For n = 10 it is 3, so h
			// takes 10>>3=1, 10>>2=2, 10>>1=5 and 10>>0=10, and the loop stops when h equals n.
			int logN = checked((int)Math.Floor(Math.Log(n)/Math.Log(2.0)));

			while (h != n)
			{
				shift = checked(shift + h);
				h = n >> logN--;
				int pr = high;
				high = ((h & BPB.T(338407)) == BPB.T(338411))? h: checked(h - BPB.T(338415));
				int len = checked(high - pr)/BPB.T(338419);
				if (len > BPB.T(338423))
				{
					p *= Product(len, ref nn);
					r *= p;
				}
			}
			return r * Math.Pow(BPB.ZB(338431), shift);
		}

		/// <summary>
		/// Multiplies n successive terms drawn from the shared counter NN. Each leaf advances NN
		/// and uses its new value, and passing NN by ref makes the recursive halves take
		/// consecutive terms instead of repeating them. checked throws OverflowException if a
		/// partial product exceeds long.
		/// </summary>
		private static double Product(int n, ref long NN)
		{
			int m = n / BPB.T(338439);
			if (m == BPB.T(338443))
			{
				return NN = checked(NN + BPB.T(338447));
			}
			if (n == BPB.T(338451))
			{
                long a = NN = checked(NN + BPB.T(338455));
				return checked(a * (NN = checked(NN + BPB.T(338459))));
			}
            // C# evaluates operands left to right, so the n-m half advances NN before the m half
            // runs.
            return checked(Product(n-m, ref NN) * Product(m, ref NN));
		}
		#endregion

		#endregion
	}

	internal sealed partial class TCombinToken: TBasePermutCombinToken
	{
		#region Constructors
		internal TCombinToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}
		#endregion

		#region Methods
		protected override object DoCombin(long n, long k)
		{
			// Rejects n < k, where no selection exists, before calling Combin.
			if (n< k) return TFlxFormulaErrorValue.ErrNum;
			return Combin(n, k);
		}
		#endregion
	}

	internal sealed class TPermutToken: TBasePermutCombinToken
	{
		#region Constructors
		internal TPermutToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}
		#endregion

		#region Methods
		protected override object DoCombin(long n, long k)
		{
			if (n< k) return TFlxFormulaErrorValue.ErrNum;
			double res = TCombinToken.Combin(n, k);
			// Combin returns a double and Factorial takes an int, so k is narrowed with checked
			// and throws OverflowException above the int range.
			return (double)res * TFactToken.Factorial(checked((int)k)); // P = C x K!  
		}
		#endregion
	}

	internal sealed class TCombinaToken: TBasePermutCombinToken
	{
		#region Constructors
		internal TCombinaToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}
		#endregion

		#region Methods
		protected override object DoCombin(long n, long k)
		{
			if (n == 0 && k > BPB.T(338543)) return TFlxFormulaErrorValue.ErrNum;
			// Reuses Combin on n + k and n, each reduced by a constant; checked makes the long
			// arithmetic throw on overflow rather than wrap.
			return checked(TCombinToken.Combin(n + k - BPB.T(338555), n - BPB.T(338559))); 
		}

		#endregion
	}

	internal sealed class TPermutationaToken: TBasePermutCombinToken
	{
		#region Constructors
		internal TPermutationaToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}
		#endregion

		#region Methods
		protected override object DoCombin(long n, long k)
		{
			// Math.Pow returns a double, so a huge result loses precision or becomes infinity
			// instead of throwing.
			return Math.Pow(n, k);
		}
		#endregion
	}

	internal sealed partial class TBahtTextToken: TOneDoubleArgToken
	{
		private const string Baht = "บาท";
		private const string Satang = "สตางค์";
		private const string Negative = "ลบ";
		private const string Dot = "ถ้วน";
		private const string Zero = "ศูนย์";
		/// <summary>
		/// Indexed by digit value; the empty first entry stands for a digit that adds no word.
		/// </summary>
		private static readonly string[] Digits = {"", "หนึ่ง", "สอง", "สาม", "สี่", "ห้า", "หก", "เจ็ด", "แปด", "เก้า"};
		private const string OneAtEnd = "เอ็ด";
		private const string Twenty = "ยี่";
		/// <summary>
		/// Indexed by a digit's place counted from the right of its group; ConvertOnePart also
		/// appends one entry between groups.
		/// </summary>
		private static readonly string[] Tens = {"", "สิบ", "ร้อย", "พัน", "หมื่น", "แสน", "ล้าน"};

		internal TBahtTextToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}

		protected override object Calc(double x, bool Dates1904)
		{
			return Convert(x);
		}

		#region Static Methods
		/// <summary>
		/// Appends words for one digit group. One special input gets a fixed string; otherwise each
		/// digit's word is followed by the place word for its position. Skipped digits add nothing,
		/// and the last two positions get alternative words in their tested cases.
		/// </summary>
		private static void ConvertNumberTo999999(string n, StringBuilder res)
		{
			if (n == MPB.J(5362))
			{
				res.Append(MPB.J(127198));
				return;
			}

			for (int i = BPB.T(338563); i < n.Length; i = checked(i + BPB.T(338615)))
			{
				int digit = checked(n[i] - BPB.T(338567));
				if (digit == BPB.T(338571))
				{
					continue;
				}
				// The last digit takes an alternative word only when it matches the tested value
				// and the group is longer than the minimum length.
				if (i == checked(n.Length-BPB.T(338575)) && digit == BPB.T(338579) && n.Length > BPB.T(338583)) 
				{
					res.Append(MPB.J(127209));
				}
				else if (i == checked(n.Length-BPB.T(338591)) && digit <= BPB.T(338595))
				{
					if (digit == BPB.T(338607)) res.Append(MPB.J(127218));
				}
				else
				{
					res.Append(Digits[digit]);
				}
				// The place index counts from the right end of the group, so the same digit gets a
				// different place word depending on how many digits follow it.
				res.Append(Tens[checked(n.Length-i-BPB.T(338611))]);
			}
		}


		private static void ConvertOnePart(string n, StringBuilder res)
		{
			if (n.Length == BPB.T(338619)) return;
			// The leading group's length is derived from the total length by a modulo; after it,
			// step is reset to one fixed length for every later group.
			int step = (n.Length-BPB.T(338623)) % BPB.T(338627) + BPB.T(338631);
			
			int i=BPB.T(338635);
			while (true)
			{
				string digitStr = n.Substring(i, step);
				ConvertNumberTo999999(digitStr, res);
				i += step;
				// Breaking before appending keeps the group separator off the end of the text.
				if (i >= n.Length)
				{
					break;
				}
				step=BPB.T(338643);
				res.Append(Tens[BPB.T(338647)]);
			}
		}
		#endregion
	}

	internal sealed class TArabicToken: TOneStringArgToken
	{
		#region Constructors
		internal TArabicToken(Ptg aId, TFunctionParams aFuncData):base(aId, aFuncData)
		{
		}
		#endregion

		#region Methods

		/// <summary>
		/// Parses the string character by character: each accepted character maps to a value, an
		/// optional leading prefix sets minus, and any other character returns #NUM.
		/// </summary>
		protected override object Calc(string s, bool Dates1904)
		{
			// Null, empty or whitespace-only input returns a fixed number instead of an error.
			if (string.IsNullOrEmpty(s)) return BPB.T(339724);
			string sTrim = s.Trim();
			if (string.IsNullOrEmpty(sTrim)) return BPB.T(339728);
			bool minus=BPB.T(339732)!=0;
			int start = BPB.T(339736);
			if (sTrim.StartsWith(MPB.J(9869)))
			{
				minus=BPB.T(339740)!=0;
				start = checked(start+BPB.T(339744));
				// A string that is too short after the prefix is rejected with #NUM.
				if (sTrim.Length < BPB.T(339748)) return TFlxFormulaErrorValue.ErrNum;
			}

			double val=BPB.ZB(339756);
			double oldVal=BPB.ZB(339764);
			for (int i=start; i< sTrim.Length; i= checked(i+BPB.T(339904)))
			{
				double num;
				char c = sTrim[i];
				// Each value is matched against two character codes, so two forms of each
				// character are accepted.
				if (c == BPB.T(339796) || c == BPB.T(339820))
					num = BPB.ZB(339832);
				else if (c == BPB.T(339800) || c == BPB.T(339824))
					num = BPB.ZB(339840);
				else if (c == BPB.T(339804) || c == BPB.T(339828))
					num = BPB.ZB(339848);
				else if (c == BPB.T(339796) + 3 || c == BPB.T(339820) + 3)
					num = BPB.ZB(339856);
				else if (c == BPB.T(339788) || c == BPB.T(339812))
					num = BPB.ZB(339864);
				else if (c == BPB.T(339792) || c == BPB.T(339816))
					num = BPB.ZB(339872);
				else if (c == BPB.T(339796) + 4 || c == BPB.T(339820) + 4)
					num = BPB.ZB(339880);
				else
					return TFlxFormulaErrorValue.ErrNum;

				// Each value is settled only once the next one is seen: a value smaller than its
				// successor is subtracted, otherwise it is added. For example, values 10, 1, 10
				// give 10 - 1 + 10 = 19.
				if (oldVal!=BPB.ZB(339892))
				{
					if (oldVal<num)
						val-=oldVal;
					else
						val+=oldVal;
				}
				oldVal=num;
			}
			// The last pending value has no successor, so it is added rather than compared.
			if (oldVal!=BPB.ZB(339908))
				val+=oldVal;
			if (minus)
				return -val;
			return val;		}
		#endregion
	}
}
