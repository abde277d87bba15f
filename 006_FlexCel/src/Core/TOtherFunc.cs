/*
 * Numeric worksheet functions for remainder, rounding to a multiple, and rounding to decimal
 * places. Each Calc gets its arguments as a double array and returns either a number or a
 * TFlxFormulaErrorValue. The two-argument tokens read x[0] as the divisor, significance or places
 * and x[1] as the value. The precise and math variants read the value first. The ceiling and floor
 * tokens share CalcCeiling and CalcFloor. TBaseRoundToken scales by powers of ten and leaves the
 * rounding step to subclasses through DoRound.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;

namespace FlexCel.Core
{
	#region TModToken
	
	internal sealed class TModToken: TNDoubleArgToken
	{
		#region Constructor
		internal TModToken(Ptg aId, TFunctionParams aFuncData)
			:
			base(2, aId, aFuncData)
		{
		}
		#endregion

		#region Public Methods
		protected override object Calc(double[] x, bool Dates1904)
		{
			// x[0] is the divisor and x[1] the dividend; the result takes the sign of the divisor.
			if (x[0] == 0) return TFlxFormulaErrorValue.ErrDiv0;
			// Floor division makes the result follow the divisor's sign: dividend -7 with divisor
			// 3 gives -7 - 3 * Floor(-2.33) = -7 + 9 = 2.
			return x[1] - x[0] * Math.Floor(x[1] / x[0]);
		}
		#endregion
		
	}
	#endregion

	#region TRoundToken
	
	internal sealed class TRoundToken: TNDoubleArgToken
	{
		#region Constructor
		internal TRoundToken(Ptg aId, TFunctionParams aFuncData)
			:
			base(2, aId, aFuncData)
		{
		}
		#endregion

		#region Public Methods
		protected override object Calc(double[] x, bool Dates1904)
		{
			return TBaseParsedToken.UpRound(x[0], x[1]);
		}
		#endregion
		
	}
	#endregion

	#region TCeilingFloorPrecToken
	internal abstract class TCeilingFloorPresToken : TNDoubleArgToken
	{
		#region Constructor
		internal TCeilingFloorPresToken(int aArgCount, Ptg aId, TFunctionParams aFuncData)
			: base(aArgCount, aId, aFuncData)
		{
		}
		#endregion

		#region Privates
		protected override void InitializeValues(ref Double[] d)
		{
			if (d == null)
				return;
			if (d.Length > 1) d[d.Length - 1] = 1;
		}
		#endregion

	}
	#endregion

	#region TCeilingToken
	
	internal sealed class TCeilingToken: TNDoubleArgToken
	{
		#region Constructor
		internal TCeilingToken(Ptg aId, TFunctionParams aFuncData)
			:
			base(2, aId, aFuncData)
		{
		}
		#endregion

		#region Public Methods
		protected override object Calc(double[] x, bool Dates1904)
		{
			double signif = x[0];
			double v = x[1];
			// A positive value with a negative significance gives #NUM!, and a zero significance
			// returns 0 before any division.
			if (v > 0 && signif < 0) return TFlxFormulaErrorValue.ErrNum; 
			if (signif == 0) return 0;

			return CalcCeiling(signif, v, signif <= 0);
		}

    /// <summary>
    /// Works on magnitudes. |v| is divided by -|signif|, so the quotient is negative; then Floor
    /// (away from zero) or Ceiling (toward zero) is applied and the sign of v restored. Positive
    /// values always round away from zero. Example: 2.5 with 1 gives Floor(-2.5) = -3, times -1
    /// times 1, which is 3. With -2.5 and AwayFromZero0 false, Ceiling(-2.5) = -2 gives -2.
    /// </summary>
    public static double CalcCeiling(double signif0, double v, bool AwayFromZero0)
		{
			bool AwayFromZero = AwayFromZero0 || v > 0;
			double signif = Math.Abs(signif0);

			// Magnitudes between 1e-15 and 1e15 go through decimal, so a quotient like 0.3 / 0.1
			// is exactly 3 instead of a double just below it. Zero and values outside that range
			// use plain double math.
			if (v > -1e15 && v < 1e15 && 
				(v > 1e-15 || v < -1e-15))
			{
				decimal d = Convert.ToDecimal(v);
				decimal msig = Convert.ToDecimal(signif);

				decimal r = AwayFromZero ? Math.Floor(Math.Abs(d) / -msig) : Math.Ceiling(Math.Abs(d) / -msig);

				return Convert.ToDouble(r * -msig * Math.Sign(d));
			}

			double rd = AwayFromZero ? Math.Floor(Math.Abs(v) / -signif) : Math.Ceiling(Math.Abs(v) / -signif);
			return rd * -signif * Math.Sign(v);
		}
		#endregion
	}
	#endregion

	#region TCeilingPreciseToken

	internal sealed class TCeilingPreciseToken : TCeilingFloorPresToken
	{
		#region Constructor
		private bool IsIso;
		internal TCeilingPreciseToken(int aArgCount, Ptg aId, TFunctionParams aFuncData, bool aIsIso)
			: base(aArgCount, aId, aFuncData)
		{
			IsIso = aIsIso;
		}
		#endregion

		#region Public Methods
		protected override object Calc(double[] x, bool Dates1904)
		{
			// Arguments come in order (value, significance), with significance 1 when omitted. Its
			// sign is ignored, and negatives round toward zero: -2.5 with 2 gives Ceiling(-1.25) =
			// -1, so -2.
			double v;
			double signif = 1d;
			if (x.Length > 1)
			{
				v = x[0];
				signif = x[1];
			}
			else v = x[0];

			if (signif == 0) return 0;
			if (v == 0) return 0;

			return TCeilingToken.CalcCeiling(signif, v, false);
		}
		#endregion
	}
	#endregion
	
	#region TCeilingMathToken
	
	internal sealed class TCeilingMathToken: TCeilingFloorPresToken
	{
		#region Constructor
		internal TCeilingMathToken(int aArgCount, Ptg aId, TFunctionParams aFuncData)
			: base(aArgCount, aId, aFuncData)
		{
		}
		#endregion

		#region Public Methods
		protected override object Calc(double[] x, bool Dates1904)
		{
			double v;
			double signif = 1d;
      bool AwayFromZero = false;
			if (x.Length > 2)
			{
				v = x[0];
				signif = x[1];
        // A nonzero third argument only changes negative values, since positives already round
        // away from zero: -2.5 with significance 1 gives -3.
        AwayFromZero = x[2] != 0;
			}
			else if (x.Length > 1)
			{
				v = x[0];
				signif = x[1];
			}
			else v = x[0];

			if (signif == 0) return 0;
			if (v == 0) return 0;

      return TCeilingToken.CalcCeiling(signif, v, AwayFromZero);
		}
		#endregion
	}
	#endregion

	#region TFloorToken
	
	internal sealed class TFloorToken: TNDoubleArgToken
	{
		#region Constructor
		internal TFloorToken(Ptg aId, TFunctionParams aFuncData)
			:
			base(2, aId, aFuncData)
		{
		}
		#endregion

		#region Public Methods
		protected override object Calc(double[] x, bool Dates1904)
		{
			double v = x[1];
			double signif = x[0];
			if (v > 0 && signif < 0) return TFlxFormulaErrorValue.ErrNum; 
			if (signif == 0) return 0;

			return CalcFloor(signif, v, signif <= 0);
		}

		/// <summary>
		/// Same scheme as CalcCeiling but divides by +|signif|, so Floor of the positive quotient
		/// pulls toward zero and Ceiling pushes away. For example, 2.5 with 1 gives 2. -2.5 gives
		/// -3 with AwayFromZero0 false and -2 with it true.
		/// </summary>
		public static double CalcFloor(double signif0, double v, bool AwayFromZero0)
		{
			bool AwayFromZero = AwayFromZero0 || v > 0;
			double signif = Math.Abs(signif0);

			if (v > -1e15 && v < 1e15 &&
				(v > 1e-15 || v < -1e-15))
			{
				decimal d = Convert.ToDecimal(v);
				decimal msig = Convert.ToDecimal(signif);

				decimal r = AwayFromZero ? Math.Floor(Math.Abs(d) / msig) : Math.Ceiling(Math.Abs(d) / msig);

				return Convert.ToDouble(r * msig * Math.Sign(d));
			}

			double rd = AwayFromZero ? Math.Floor(Math.Abs(v) / signif) : Math.Ceiling(Math.Abs(v) / signif);
			return rd * signif * Math.Sign(v);
		}
		#endregion
		
	}
	#endregion

	#region TFloorPreciseToken

	internal sealed class TFloorPreciseToken : TCeilingFloorPresToken
	{
		#region Constructor
		internal TFloorPreciseToken(int aArgCount, Ptg aId, TFunctionParams aFuncData)
			: base(aArgCount, aId, aFuncData)
		{
		}
		#endregion

		#region Public Methods
		protected override object Calc(double[] x, bool Dates1904)
		{
			double v;
			double signif = 1d;
			if (x.Length > 1)
			{
				v = x[0];
				signif = x[1];
			}
			else v = x[0];

			if (signif == 0) return 0;
			if (v == 0) return 0;

			return TFloorToken.CalcFloor(signif, v, false);
		}
		#endregion
	}
	#endregion

	#region TFloorMathToken
	
	internal sealed class TFloorMathToken: TCeilingFloorPresToken
	{
		#region Constructor
		internal TFloorMathToken(int aArgCount, Ptg aId, TFunctionParams aFuncData)
			: base(aArgCount, aId, aFuncData)
		{
		}
		#endregion

		#region Public Methods
		protected override object Calc(double[] x, bool Dates1904)
		{
			double v;
			double signif = 1d;
			bool AwayFromZero = false;
			if (x.Length > 2)
			{
				v = x[0];
				signif = x[1];
				AwayFromZero = x[2] != 0;
			}
			else if (x.Length > 1)
			{
				v = x[0];
				signif = x[1];
			}
			else v = x[0];

			if (signif == 0) return 0;
			if (v == 0) return 0;

			return TFloorToken.CalcFloor(signif, v, AwayFromZero);
		}

		#endregion
		
	}
	#endregion
	
	#region TBaseRoundToken

	internal abstract class TBaseRoundToken: TNDoubleArgToken
	{
		#region constructor
		
		internal TBaseRoundToken(Ptg aId, TFunctionParams aFuncData)
			:
			base(2, aId, aFuncData)
		{
		}
		#endregion

		#region Privates
		/// <summary>
		/// GetInt turns x[0] into the number of places or supplies the error returned when it is
		/// not a usable integer; x[1] is the value.
		/// </summary>
		protected override object Calc(double[] x, bool Dates1904)
		{
			int places;
			TFlxFormulaErrorValue err;
			if (!GetInt(x[0], out places, out err)) return err;

			double v = x[1];
			double d = v;
			double power = 1;
			if (places >= 0)
			{
				double dr = DoRound(d);
				for (int i = 0; i < places; i++)
				{
					// When DoRound leaves the current scaled value unchanged, no digits remain to
					// cut, so v is returned as is, without further multiply and divide steps that
					// could add binary error.
					if (dr == d) return v;
					d *= 10;
					power *= 10;
					dr = DoRound(d);
				}
				
				// power is 10^places here, undoing the scaling, e.g. 1.25 with 1 place rounds
				// 12.5 then divides by 10.
				return dr / power;
			}
			else
			{
				// Negative places scale the other way: 1234 with -2 rounds 12.34, then multiplies
				// by 100.
				for (int i = 0; i > places; i--)
				{
					d /= 10;
					power *= 10;
				}
				
				return DoRound(d) * power;
			}
		}

		protected abstract double DoRound(double value);
		#endregion
	}
	#endregion
}
