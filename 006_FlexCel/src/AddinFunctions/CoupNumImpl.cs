/*
 * Implements COUPNUM, and its static calculation is also used by DURATION.
 */
using System;
#pragma warning disable 1591 //Missing xml Summary

namespace FlexCel.AddinFunctions
{
	public class CoupNumImpl: BaseBondsImpl
	{
		public CoupNumImpl() : base("COUPNUM")
		{
		}

		#region Implementation
		protected override object Calc(DateTime SettlementDate, DateTime MaturityDate, double Frequency, TDayCountBasis Basis) 
		{ return CalcCoupNum(SettlementDate, MaturityDate, Frequency, Basis); }


		public static double CalcCoupNum(DateTime SettlementDate, DateTime MaturityDate, double Frequency, TDayCountBasis Basis)
		{
			DateTime nextCoupon = NextCoupon(SettlementDate, MaturityDate, Frequency);
			// Counts whole calendar months from the next coupon to maturity, and the day-count
			// basis is not used. For example, 6 months at frequency 2 gives 1 + 6/12·2 = 2
			// coupons, the next one included.
			int numMonths = checked((MaturityDate.Year - nextCoupon.Year) * 12 + MaturityDate.Month - nextCoupon.Month);

			return 1 + numMonths / 12.0 * Frequency;
		}

		#endregion

	}
}

#pragma warning restore 1591 //Missing xml Summary
