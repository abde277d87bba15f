/*
 * Helper types for number formatting: result-condition flags, a list of digits with
 * decimal-separator positions, and TFraction. TFraction records where the quotient, numerator,
 * slash and denominator placeholders sit in a format string. While scanning, a parser calls
 * AddToNum, DoDiv and AddToDen. Calc then fills Quot, Num and Den, and the Format properties cut
 * the format string around the recorded positions.
 */
using System;


namespace FlexCel.Core
{
	#region TResultCondition
	internal class TResultCondition
	{
		internal bool SuppressNeg;
		internal bool SuppressNegComp;
		internal bool Complement;

		internal TResultCondition(bool aSuppressNeg, bool aSuppressNegComp, bool aComplement)
		{
			SuppressNeg = aSuppressNeg;
			SuppressNegComp = aSuppressNegComp;
			Complement = aComplement;
		}
	}
	#endregion

	#region TDigitCollection
	internal class TDigitCollection
	{
		internal int DecimalSep;
		internal int DecimalPos;
		private readonly UInt32List Decimals = new UInt32List();

		public TDigitCollection()
		{
		}
	
		internal int Count
		{
			get
			{
				return Decimals.Count;
			}
		}
	
		internal int this[int index]
		{
			get
			{
				return (int)Decimals[index];		
			}
			set
			{
				Decimals[index] = (uint)value;
			}
		}
	
		internal void Add(int p)
		{
			Decimals.Add((uint)p);
		}
	}
	#endregion


	#region TFraction
	internal class TFraction
	{
		public string FullFormat;
		public int StartFullFormat;
		/// <summary>
		/// A value of -1 means the part was not found; HasNum, HasDen and HasDiv test for this.
		/// </summary>
		public int DivPos = -1;
		public int DenStart = -1;
		public int DenEnd = -1;
		public int NumStart = -1;
		public int NumEnd = -1;
		public bool HasQuot;
		public double Quot;
		public double Num;
		public double Den;
		/// <summary>
		/// Stays -1 unless a fixed denominator is set. IsFixed is true only for positive values.
		/// </summary>
		public double FixedDen = -1.0d;

		public TFraction(string aFullFormat, int aStartFullFormat)
		{
			FullFormat = aFullFormat;
			StartFullFormat = aStartFullFormat;
		}

		public bool HasNum
		{
			get
			{
                return NumStart >= 0;
			}
		}

		public bool HasDen
		{
			get
			{
                return DenStart >= 0;
			}
		}

		public bool HasDiv
		{
			get
			{
                return DivPos >= 0;
			}
		}

		/// <summary>
		/// The largest number with as many digits as the denominator has placeholders. For example,
		/// DenStart 5 and DenEnd 6 give 99.
		/// </summary>
		public double MaxDen
		{
			get
			{
                int l = DenEnd - DenStart + 1;
                return Math.Pow(10.0d, l) - 1.0d;
			}
		}

		public bool HasFraction
		{
			get
			{
				return HasDiv;
			}
		}

		public string FormatQuot
		{
			get
			{
                return FullFormat.Substring(StartFullFormat, NumStart - StartFullFormat);
			}
		}

		public string FormatNum
		{
			get
			{
                if (HasQuot) return FullFormat.Substring(NumStart, DivPos - NumStart);
                else return FullFormat.Substring(StartFullFormat, DivPos - StartFullFormat);
			}
		}
		public string FormatDen
		{
			get
			{
                // Fixed: returns the text between the slash and the first denominator digit,
                // followed by "/". Otherwise: returns from after the slash through DenEnd.
                if (DenStart < 0 || DenStart < DivPos) return "";
                else if (IsFixed) //Add the denom after the slash, and the slash.
                {
                    return FullFormat.Substring(DivPos + 1, DenStart - DivPos - 1) + "/";
                }
                else //we will format as /xx
                {
                    return FullFormat.Substring(DivPos + 1, DenEnd - DivPos);
                }
			}
		}
	
		public string FormatLast
		{
			get
			{
                if (DenEnd < 0 || DenEnd >= FullFormat.Length) return "";
                else return FullFormat.Substring(DenEnd + 1);
			}
		}
	
		public string UpFormatQuot
		{
			get
			{
				return FormatQuot.ToUpperInvariant();
			}
		}
	
		public string UpFormatNum
		{
			get
			{
				return FormatNum.ToUpperInvariant();
			}
		}
	
		public string UpFormatDen
		{
			get
			{
				return FormatDen.ToUpperInvariant();
			}
		}

		public string UpFormatLast
		{
			get
			{
				return FormatLast.ToUpperInvariant();
			}
		}

		/// <summary>
		/// A gap after an earlier run means that run was the integer part. For example, positions
		/// 0, 2 and 3 in turn set HasQuot at 2, leaving NumStart 2 and NumEnd 3.
		/// </summary>
		internal void AddToNum(int q)
		{
			if (NumEnd >= 0 && NumEnd != q - 1)
			{
				HasQuot = true;
				NumStart = q;
			}
			if (NumStart < 0) 
				NumStart = q; 

			NumEnd = q;
		}
	
		internal void AddToDen(int q)
		{
			if (DenStart < 0) 
				DenStart = q;

            // DenEnd grows only while positions are adjacent; later gaps leave it unchanged.
            if (DenEnd < 0 || DenEnd == q - 1)
				DenEnd = q;
		}
	
		internal void DoDiv(int q)
		{
			if (DivPos < 0) 
				DivPos = q;
		}
	
	
		internal void Calc(double Value)
		{
			if (IsFixed)
			{
				Den = FixedDen;
				if (HasQuot)
				{
					Quot = Math.Floor(Value);
					// When rounding reaches Den, it carries into Quot. For example, 2.99 with Den
					// 8 gives 0.99*8 = 7.92, which rounds to 8, so Quot becomes 3 and Num 0.
					Num = Math.Round((Value - Quot) * Den);
					if (Num >= Den)
					{
						Quot++;
						Num -= Den;
					}
				}
				else
				{
					Num = Math.Round(Value * Den);
				}
			}
			else MathUtils.CalcFraction(Value, MaxDen, HasQuot, out Num, out Den, out Quot);
		}

		public bool IsFixed
		{
			get 
			{
				return FixedDen > 0.0d; 			
			}
		}

		public bool AlwaysShowsDen
		{
			get
			{
				return IsFixed && !HasQuot;
			}
		}

	}

	#endregion
	
}
