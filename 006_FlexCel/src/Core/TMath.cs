/*
 * Formula function tokens for an identity matrix, angle conversion, and trigonometric and
 * hyperbolic functions. Each one derives from TOneDoubleArgToken and overrides Calc, which
 * receives the single argument as a double together with the 1904 date-system flag, and none of
 * these bodies use that flag. A Calc returns one of three things: a boxed double, a
 * two-dimensional object array, or a TFlxFormulaErrorValue when the argument is outside the
 * function's domain or a denominator would be zero. Functions that System.Math lacks are built
 * from Math.Exp and Math.Log identities.
 */
using System;
using FlexCel.Core;


namespace FlexCel.Core
{
	#region Trigonometric functions
	//MUNIT ---------------------------------
	internal sealed class TMUnitToken : TOneDoubleArgToken
	{

		#region Constructors
		/// <summary>
		/// Creates the function.
		/// </summary>
		internal TMUnitToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
	
		/// <summary>
		/// Builds an x-by-x identity matrix of boxed doubles; x = 3 gives a 3x3 array with 1.0 on
		/// the diagonal and 0.0 everywhere else.
		/// </summary>
		protected override object Calc(double x, bool Dates1904)
		{
			// Sizes outside 1..255 return #VALUE!. A fractional size such as 2.7 passes this check
			// and the cast below truncates it to 2, and after this range check the checked cast
			// cannot overflow.
			if (x > 255 || x < 1) return TFlxFormulaErrorValue.Value;
			int ix = checked((int)x);
			// A second bound keeps the matrix size within the base token's MaxRows limit.
			if (ix > MaxRows) return TFlxFormulaErrorValue.Value;

			Object[,] Result = new Object[ix, ix];
			for (int i = 0; i < ix; i++)
				for (int j = 0; j < ix; j++)
					if (i == j) Result[i,j] = 1.0; else Result[i,j] = 0.0;

			// The whole array is the result, so the caller receives a matrix rather than a single
			// number.
			return Result;
		}
	}

	internal sealed class TRadiansToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TRadiansToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
	
		protected override object Calc(double x, bool Dates1904)
		{
			// Converts degrees to radians: 180 gives Math.PI and 90 gives about 1.5708.
			return x * Math.PI / 180;
		}
	}

	internal sealed class TDegreesToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TDegreesToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
	
		protected override object Calc(double x, bool Dates1904)
		{
			// The inverse of the radians conversion: Math.PI gives 180.
			return x/Math.PI*180;
		}
	}

	internal sealed class TSinToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TSinToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
	
		/// <summary>
		/// The argument is taken in radians, as Math.Sin expects, so degree values must be
		/// converted first.
		/// </summary>
		protected override object Calc(double x, bool Dates1904)
		{
			return Math.Sin(x);
		}
	}

	internal sealed class TCosToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TCosToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
	
		protected override object Calc(double x, bool Dates1904)
		{
			return Math.Cos(x);
		}
	}

	internal sealed class TTanToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TTanToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
	
		protected override object Calc(double x, bool Dates1904)
		{
			return Math.Tan(x);
		}
	}

	internal sealed class TAsinToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TAsinToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
	
		protected override object Calc(double x, bool Dates1904)
		{
			// Arcsine is defined only on [-1, 1]. Outside that range this returns #NUM! instead of
			// the NaN that Math.Asin would produce.
			if (Math.Abs(x) > 1) return TFlxFormulaErrorValue.Numeric;
			return Math.Asin(x);
		}
	}

	internal sealed class TAcosToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TAcosToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
	
		protected override object Calc(double x, bool Dates1904)
		{
			// Uses the same [-1, 1] domain check as arcsine; Math.Acos returns a value in [0, π].
			if (Math.Abs(x) > 1) return TFlxFormulaErrorValue.Numeric;
			return Math.Acos(x);
		}
	}

	internal sealed class TAtanToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TAtanToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
	
		protected override object Calc(double x, bool Dates1904)
		{
			// Math.Atan accepts every real x and returns a value in (-π/2, π/2), so no domain
			// check is done.
			return Math.Atan(x);
		}
	}

	internal sealed class TCotToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TCotToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
	}

	internal sealed class TACotToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TACotToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
	}

	internal sealed class TSinhToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TSinhToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
		protected override object Calc(double x, bool Dates1904)
		{
			return Math.Sinh(x);
		}
	}

	internal sealed class TCoshToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TCoshToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
		
		protected override object Calc(double x, bool Dates1904)
		{
			return Math.Cosh(x);
		}
	}

	internal sealed class TTanhToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TTanhToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion

		protected override object Calc(double x, bool Dates1904)
		{
			return Math.Tanh(x);
		}
	}

	internal sealed class TAsinhToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TAsinhToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
	
		protected override object Calc(double x, bool Dates1904)
		{
			// Computes inverse hyperbolic sine as ln(x + √(1 + x²)), which is defined for every
			// real x; x = 0 gives ln(1) = 0.
			return Math.Log(x + Math.Sqrt(1 + x*x));
		}
	}

	internal sealed class TAcoshToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TAcoshToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
	
		protected override object Calc(double x, bool Dates1904)
		{
			// Computes inverse hyperbolic cosine as ln(x + √(x+1)·√(x−1)); x = 1 gives ln(1) = 0.
			return Math.Log(x + Math.Sqrt(x + 1)*Math.Sqrt(x - 1));
		}
	}

	internal sealed class TAtanhToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TAtanhToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
	
		protected override object Calc(double x, bool Dates1904)
		{
			// Computes inverse hyperbolic tangent as ½·ln((1+x)/(1−x)), written as a difference of
			// logarithms; x = 0 gives 0.
			return (Math.Log(1 + x)-Math.Log(1 - x))/2;
		}
	}

	internal sealed class TCothToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TCothToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
	
		protected override object Calc(double x, bool Dates1904)
		{
			// Computes coth as (e^x + e^−x)/(e^x − e^−x). For finite x the two exponentials are
			// equal only at x = 0, where the denominator is zero and #DIV/0! is returned.
			double eX = Math.Exp(x);
			double eNX = Math.Exp(-x);
			if (eX == eNX) return TFlxFormulaErrorValue.DivisionByZero;
			return(eX+eNX)/(eX - eNX);
		}
	}

	internal sealed class TACothToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TACothToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
	
		protected override object Calc(double x, bool Dates1904)
		{
			// Inverse hyperbolic cotangent is defined only for |x| > 1. For x = 3, (1+3)/(3−1) = 2
			// and the result is ln(2)/2 ≈ 0.3466.
			if (Math.Abs(x) <= 1) return TFlxFormulaErrorValue.Numeric;
			return (Math.Log((1 + x)/(x - 1))/2);
		}
	}

	internal sealed class TSecToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TSecToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
	
		protected override object Calc(double x, bool Dates1904)
		{
			// Secant is 1/cos x; an exactly zero cosine returns #DIV/0! instead of dividing.
			double CX = Math.Cos(x);
			if (CX == 0) return TFlxFormulaErrorValue.DivisionByZero;
			return 1/CX;
		}
	}

	internal sealed class TSecHToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TSecHToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
	
		protected override object Calc(double x, bool Dates1904)
		{
			// Computes hyperbolic secant as 2/(e^x + e^−x); x = 0 gives 2/2 = 1.
			double eX = Math.Exp(x);
			double eNX = Math.Exp(-x);
			if(eX + eNX == 0) return TFlxFormulaErrorValue.DivisionByZero;
			return 2/(eX + eNX);
		}
	}

	internal sealed class TCscToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TCscToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
	
		protected override object Calc(double x, bool Dates1904)
		{
			// Cosecant is 1/sin x; Math.Sin(0) is exactly 0, so x = 0 returns #DIV/0!.
			double SX = Math.Sin(x);
			if (SX == 0) return TFlxFormulaErrorValue.DivisionByZero;
			return 1/SX;
		}
	}

	internal sealed class TCscHToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TCscHToken(Ptg aId, TFunctionParams aFuncData): base(aId, aFuncData) {}
		#endregion
	
		protected override object Calc(double x, bool Dates1904)
		{
			// Computes hyperbolic cosecant as 2/(e^x − e^−x), with the same x = 0 zero-denominator
			// check as the hyperbolic cotangent.
			double eX = Math.Exp(x);
			double eNX = Math.Exp(-x);
			if(eX == eNX) return TFlxFormulaErrorValue.DivisionByZero;
			return 2/(eX - eNX);
		}
	}
	#endregion
}
