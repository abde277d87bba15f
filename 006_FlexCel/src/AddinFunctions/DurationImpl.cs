/*
 * Computes bond duration. Evaluate validates settlement before maturity, non-negative coupon and
 * yield, a frequency floored to 1, 2 or 4, and an optional basis. Calc then combines the coupon
 * day counts and coupon count from the other bond functions into a discounted, time-weighted
 * average of the cash flows.
 */
using System;
using FlexCel.Core;

namespace FlexCel.AddinFunctions
{
	public class DurationImpl: TUserDefinedFunction
	{
		#region Implementation

		/// <summary>
		/// When true, Calc divides the duration by 1 + Yield/Frequency.
		/// </summary>
		private readonly bool Modified;

		public override object Evaluate(TUdfEventArgs arguments, object[] parameters)
		{
			if (!TUserDefinedFunction.CheckParameters(parameters, 5, out TFlxFormulaErrorValue error))
				return error;

			// The basis is optional, so five arguments are enough and the default basis is used
			// when it is missing.
			if (parameters.Length < 5) return TFlxFormulaErrorValue.ErrNA;

			if (!TUserDefinedFunction.TryGetDate(arguments.Xls, parameters[0], true, out DateTime settlement, out error))
				return error;
			if (!TUserDefinedFunction.TryGetDate(arguments.Xls, parameters[1], true, out DateTime maturity, out error))
				return error;
			if (settlement >= maturity) return TFlxFormulaErrorValue.ErrNum;
			if (!TUserDefinedFunction.TryGetDouble(arguments.Xls, parameters[2], out double couponRate, out error))
				return error;
			if (couponRate < 0) return TFlxFormulaErrorValue.ErrNum;
			if (!TUserDefinedFunction.TryGetDouble(arguments.Xls, parameters[3], out double yield, out error))
				return error;
			if (yield < 0) return TFlxFormulaErrorValue.ErrNum;
			if (!TUserDefinedFunction.TryGetDouble(arguments.Xls, parameters[4], out double frequency, out error))
				return error;
			// A frequency of 2.9 is accepted as 2.
			frequency = Math.Floor(frequency);
			if (frequency != 1 && frequency != 2 && frequency != 4)
				return TFlxFormulaErrorValue.ErrNum;

			// A non-null result is an error value, and it is returned as it is.
			object o = FinancialUtils.TryGetBasis(arguments.Xls, parameters, 5, out TDayCountBasis basis);
			if (o != null) return o;

			return Calc(Modified, settlement, maturity, couponRate, yield, frequency, basis);
		}

		public static object Calc(bool Modified, DateTime SettlementDate, DateTime MaturityDate, double CouponRate, double Yield, double Frequency, TDayCountBasis Basis)
		{
			double daysBS = CoupDaysBSImpl.CalcCoupDaysBS(SettlementDate, MaturityDate, Frequency, Basis);
			double E = CoupDaysImpl.CalcCoupDays(SettlementDate, MaturityDate, Frequency, Basis);
			double num_coupon = CoupNumImpl.CalcCoupNum(SettlementDate, MaturityDate, Frequency, Basis);

			double DSC = E - daysBS; //days in first period
			double DSC_E = DSC / E; //fractional first period
			// t is the time of the last payment in periods. For example, half a period to the next
			// coupon with 4 coupons gives t = 3.5.
			double t = DSC_E + num_coupon - 1;

			double yr_coup = Yield / Frequency + 1;
			double yr_coup_t = Math.Pow(yr_coup, t);
			if (yr_coup_t == 0) return TFlxFormulaErrorValue.ErrDiv0;

			// These are the redemption of 100 at time t: its discounted value weighted by t, and
			// its plain discounted value.
			double Summult = t * 100 / yr_coup_t;
			double SumResult = 100 / yr_coup_t;
			double NumSumNum = 0;
			double NumSumDen = 0;

			for (int i = 1; i <= (int)num_coupon; i++)
			{
				// Coupon i falls at (i-1) + DSC_E periods, and each pays 100·CouponRate/Frequency.
				double t2 = (i - 1) + DSC_E;
				double t2pow = Math.Pow(yr_coup, t2);
				if (t2pow == 0) return TFlxFormulaErrorValue.ErrNum;

				double t3 = 100 * CouponRate / Frequency / t2pow;
				NumSumNum += t3 * t2;
				NumSumDen += t3;
			}

			double Sum = Summult + NumSumNum;
			double Sum2 = SumResult + NumSumDen;

			if (Sum2 == 0)
				return TFlxFormulaErrorValue.ErrDiv0;

			// The weighted average is in coupon periods, and dividing by Frequency converts it to
			// years.
			double result = Sum / Sum2 / Frequency;
			return Modified ? result / yr_coup : result;
		}
		#endregion
	}
}
