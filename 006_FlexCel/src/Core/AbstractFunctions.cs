using System;

#if FRAMEWORK30
#endif



namespace FlexCel.Core
{
	internal sealed class TAbsToken : TOneDoubleArgToken
	{
		#region Constructors
		internal TAbsToken(Ptg aId, TFunctionParams aFuncData) : base(aId, aFuncData)
		{
		}
		#endregion

		#region Calc
		override protected object Calc(double x, bool Dates1904)
		{
			return Math.Abs(x);
		}

		#endregion
	}
	#region TRoundUpToken
	internal sealed class TRoundUpToken : TBaseRoundToken
	{
		internal TRoundUpToken(Ptg aId, TFunctionParams aFuncData) : base(aId, aFuncData)
		{}

		#region Calc
		protected override double DoRound(double value)
		{
			if (value > -1E15 && value < 1E15 && (value > 1E-15 || value < -1E-15))
			{
				decimal d = Convert.ToDecimal(value);
				if (d > 0) return Math.Ceiling(Convert.ToDouble(d));
				return Math.Floor(Convert.ToDouble(d));
			}

			if (value > 0) return Math.Ceiling(Convert.ToDouble(value));
			return Math.Floor(Convert.ToDouble(value));
		}
		#endregion
	}
	#endregion

	#region TRoundDownToken
	internal sealed class TRoundDownToken : TBaseRoundToken
	{
		internal TRoundDownToken(Ptg aId, TFunctionParams aFuncData) : base(aId, aFuncData)
		{}

		#region Calc
		protected override double DoRound(double value)
		{
			if (value > -1E15 && value < 1E15 && (value > 1E-15 || value < -1E-15))
			{
				decimal d = Convert.ToDecimal(value);
				if (d < decimal.Zero) return Math.Ceiling(Convert.ToDouble(d));
				return Math.Floor(Convert.ToDouble(d));
			}
			if (value < 0) return Math.Ceiling(value);
			return Math.Floor(value);
		}
		#endregion
	}
	#endregion
}
