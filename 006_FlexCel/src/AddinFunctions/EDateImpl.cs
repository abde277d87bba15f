/*
 * Implements EDate and the bond coupon-date functions. EDate shifts a date by a whole number of
 * months. BaseBondsImpl.Evaluate checks the settlement, maturity, frequency and basis arguments,
 * then hands them to each subclass's Calc. The coupon code finds the coupon dates around
 * settlement by stepping back from maturity in 12/Frequency-month periods: NextCoupon runs first,
 * and PrevCoupon steps back one period from its result. DiffDate then measures spans under the
 * chosen day-count basis. UncheckedDate holds year, month and day without validation, so 30/360
 * rules can set the day before dates are compared.
 */
using System;
using FlexCel.Core;

#pragma warning disable 1591

namespace FlexCel.AddinFunctions
{
	public class EDateImpl : TUserDefinedFunction
	{
		public EDateImpl(): base("EDate")
		{
		}

		public override object Evaluate(TUdfEventArgs arguments, object[] parameters)
		{
			TFlxFormulaErrorValue error;
			if (!CheckParameters(parameters, 2, out error)) return error;

			DateTime DateToAdd;
			if (!TryGetDate(arguments.Xls, parameters[0], true, out DateToAdd, out error)) return error;

			Double Months;
			if (!TryGetDouble(arguments.Xls, parameters[1], out Months, out error)) return error;

			// Convert.ToInt32 rounds to the nearest integer, with halves going to the even number,
			// so 2.5 adds 2 months and 3.5 adds 4. AddMonths clamps the day to the target month's
			// length, so Jan 31 plus 1 month gives Feb 28 or Feb 29.
			DateTime dt = DateToAdd.AddMonths(Convert.ToInt32(Months));
			Double ret;
			// The serial number follows the workbook's 1900 or 1904 date system. A date that
			// cannot be converted becomes #NUM!.
			if (!FlxDateTime.TryToOADate(dt, arguments.Xls.OptionsDates1904, out ret)) return TFlxFormulaErrorValue.ErrNum;
			return ret;
		}
	}
	/// <summary>
	/// Any day value can be stored here, even one that is invalid for its month. Only the
	/// conversion back to DateTime checks it, and that conversion throws on days such as Feb 30.
	/// </summary>
	internal struct UncheckedDate
	{
		internal int Year;
		internal int Month;
		internal int Day;

		internal UncheckedDate(int aYear, int aMonth, int aDay)
		{
			Year = aYear;
			Month = aMonth;
			Day = aDay;
		}

		internal UncheckedDate(DateTime dt)
		{
			Year = dt.Year;
			Month = dt.Month;
			Day = dt.Day;
		}

		public static implicit operator DateTime(UncheckedDate dt)
		{
			return new DateTime(dt.Year, dt.Month, dt.Day);
		}

		public static implicit operator UncheckedDate(DateTime dt)
		{
			return new UncheckedDate(dt.Year, dt.Month, dt.Day);
		}

		/// <summary>
		/// Counts each year as 360 days and each month as 30, with no clamping, so the result can
		/// be negative. For example, 2024-03-15 from 2023-01-31 gives 1*360 + 2*30 + (15-31) = 404.
		/// </summary>
		public double Diff360(UncheckedDate StartDate)
		{
			return (Year  - StartDate.Year) * 360 + (Month  - StartDate.Month) * 30 + (Day - StartDate.Day);
		}
	}

	public abstract partial class BaseBondsImpl: TUserDefinedFunction
	{
		/// <summary>
		/// Subclasses receive inputs that Evaluate has already checked: Settlement is before
		/// Maturity, Frequency is 1, 2 or 4, and Basis comes from a value between 0 and 4.
		/// </summary>
		protected abstract object Calc(DateTime SettlementDate, DateTime MaturityDate, double Frequency, TDayCountBasis Basis);

		protected BaseBondsImpl(string aName): base(aName)
		{
		}

		public override object Evaluate(TUdfEventArgs arguments, object[] parameters)
		{
			TFlxFormulaErrorValue error;
			if (!CheckParameters(parameters, 3, out error)) return error;
			// Guarantees that indexes 0 to 2 exist before they are read. The basis at index 3 is
			// optional and is handled by TryGetBasis.
			if (parameters.Length < 3) return TFlxFormulaErrorValue.ErrValue;

			DateTime Settlement;
			if (!TryGetDate(arguments.Xls, parameters[0], true, out Settlement, out error)) return error;

			DateTime Maturity;
			if (!TryGetDate(arguments.Xls, parameters[1], true, out Maturity, out error)) return error;

			// A settlement on or after maturity has no coupon period, so it gives #NUM!.
			if (Settlement >= Maturity) return TFlxFormulaErrorValue.ErrNum;

			Double Frequency;
			if (!TryGetDouble(arguments.Xls, parameters[2], out Frequency, out error)) return error;
			// The fraction is dropped before the check, so 2.7 is accepted as 2 while 3 is
			// rejected.
			Frequency = Math.Floor(Frequency);
			if (Frequency != 1 && Frequency != 2 && Frequency != 4) return TFlxFormulaErrorValue.ErrNum;

			TDayCountBasis Basis;
			object BasisErr = FinancialUtils.TryGetBasis(arguments.Xls, parameters, 3, out Basis);
			if (BasisErr != null) return BasisErr;

			return Calc(Settlement, Maturity, Frequency, Basis);
		}

		/// <summary>
		/// Any 31st on either end becomes the 30th. For example, Jan 31 to Mar 31 gives (3-1)*30 +
		/// (30-30) = 60.
		/// </summary>
		private static double DiffDays360Eu(DateTime EndDate, DateTime StartDate)
		{
			UncheckedDate USD = (UncheckedDate)StartDate;
			if (StartDate.Day == 31) USD.Day = 30;
			UncheckedDate UED = (UncheckedDate)EndDate;
			if (EndDate.Day == 31) UED.Day = 30;

			return UED.Diff360(USD);
		}

		/// <summary>
		/// True for Feb 29, or for Feb 28 in a non-leap year, which is the last day of February in
		/// both cases.
		/// </summary>
		internal static bool AtFebEnd(UncheckedDate EndDate)
		{
			return EndDate.Month == 2 && 
				(EndDate.Day == 29 || (EndDate.Day == 28 && !DateTime.IsLeapYear(EndDate.Year)));
		}

		internal static double DiffDate(DateTime EndDate, DateTime StartDate, TDayCountBasis Basis)
		{
			return DiffDate(EndDate, StartDate, Basis, true);
		}

		/// <summary>
		/// Only the US 30/360 path uses ChangeFeb. The three actual bases return whole calendar
		/// days between the dates. An unknown basis throws, and the return 0 after it only gives
		/// that branch a value.
		/// </summary>
		internal static double DiffDate(DateTime EndDate, DateTime StartDate, TDayCountBasis Basis, bool ChangeFeb)
		{
			switch (Basis)
			{
				case TDayCountBasis.UsPsa30_360:
					return DiffDays360Us(EndDate, StartDate, ChangeFeb);
				case TDayCountBasis.ActualActual:
				case TDayCountBasis.Actual360:
				case TDayCountBasis.Actual365:
					return (EndDate - StartDate).Days;
				case TDayCountBasis.Europ30_360:
					return DiffDays360Eu(EndDate, StartDate);
				default:
					FlxMessages.ThrowException(FlxErr.ErrBasisInvalid);
					return 0;
			}
		}

		///<summary>Returns the date of the Coupon before the settlement date.</summary>
		protected static DateTime PrevCoupon(DateTime endDate, DateTime MaturityDate, double Frequency)
		{
			// Steps back one period of 12, 6 or 3 months. If maturity falls on a month end, the
			// result is moved to its month end. Otherwise a day shortened by AddMonths is restored
			// to maturity's day, capped at the month length: from Feb 28 2023 with maturity on the
			// 30th and Frequency 4, the result is Nov 28 and then Nov 30.
			DateTime ret = endDate.AddMonths(-12/((int)Frequency));
			if (IsEOM(MaturityDate)) return LastDayOfMonth(ret);
			else if(MaturityDate.Day > ret.Day) return LevelDayOfMonth(ret, MaturityDate);
			else return ret;
		}

		///<summary>Returns the date of the Coupon after the settlement date.</summary>
		protected static DateTime NextCoupon(DateTime SettlementDate, DateTime MaturityDate, double Frequency)
		{
			DateTime RefDate = MaturityDate;
			DateTime ret = RefDate;
			// Starts near the right period count. For example, maturity 2030-06-15, settlement
			// 2025-03-01 and Frequency 2 give i = 10. The first loop reaches i = 11 (2024-12-15),
			// which is not after settlement. The second loop goes back to i = 10 and returns
			// 2025-06-15.
			int i = (int)((MaturityDate.Year - SettlementDate.Year)* Frequency);
			// The first loop moves back until a candidate is on or before settlement. The second
			// moves forward to the first candidate strictly after it, so a settlement that falls
			// on a coupon date returns the following coupon.
			while (ret > SettlementDate)
			{
				i++;
				// Each candidate is computed from maturity rather than from the previous
				// candidate, so a day clamped in a short month does not carry into later periods.
				// Because 12 divides evenly by 1, 2 and 4, the month offset is exact.
				ret  = RefDate.AddMonths(-i * 12 / (int)Frequency);
				if (IsEOM(MaturityDate)) ret = LastDayOfMonth(ret);
			}
			while (ret <= SettlementDate)
			{
				i--;
				ret  = RefDate.AddMonths(-i * 12 / (int)Frequency);
				if (IsEOM(MaturityDate)) ret = LastDayOfMonth(ret);
			}

			return ret;
		}

		protected static DateTime LevelDayOfMonth(DateTime BondDate, DateTime MaturityDate)
		{
			// Uses maturity's day, but no larger than the number of days in BondDate's month.
			return new DateTime(BondDate.Year, BondDate.Month, Math.Min(MaturityDate.Day, DateTime.DaysInMonth(BondDate.Year, BondDate.Month)));
		}

		protected internal static DateTime LastDayOfMonth(DateTime BondDate)
		{
			return new DateTime(BondDate.Year, BondDate.Month, DateTime.DaysInMonth(BondDate.Year, BondDate.Month));
		}

		protected static bool IsEOM(DateTime SettlementDate)
		{
			// True when the next day falls in another month, which means the date is the last day
			// of its month.
			return (SettlementDate.AddDays(1).Month != SettlementDate.Month);
		}
	}

	///<summary>Defines the addin function CoupPCD</summary>
	public class CoupPCDImpl : BaseBondsImpl
	{
		public CoupPCDImpl() : base("CoupPCD") {}

		protected override object Calc(DateTime SettlementDate, DateTime MaturityDate, double Frequency , TDayCountBasis Basis)
		{
			return CalcCoupPCD(SettlementDate, MaturityDate, Frequency, Basis);
		}

		public static object CalcCoupPCD(DateTime SettlementDate, DateTime MaturityDate, double Frequency , TDayCountBasis Basis)
		{
			// Stepping back one period from the next coupon gives the coupon on or before
			// settlement, even when settlement itself is a coupon date.
			DateTime pcd = PrevCoupon(NextCoupon(SettlementDate, MaturityDate, Frequency), MaturityDate, Frequency);
			return pcd;
		}
	}

	///<summary>Defines the addin function Coupdaysnc</summary>
	public class CoupDaysNCImpl : BaseBondsImpl
	{
		public CoupDaysNCImpl() : base("CoupDaysNC") {}

		protected override object Calc(DateTime SettlementDate, DateTime MaturityDate, double Frequency , TDayCountBasis Basis)
		{
			return CalcCoupDaysNC(SettlementDate, MaturityDate, Frequency, Basis);
		}

		public static object CalcCoupDaysNC(DateTime SettlementDate, DateTime MaturityDate, double Frequency , TDayCountBasis Basis)
		{
			DateTime nextCoupon = NextCoupon(SettlementDate, MaturityDate, Frequency);
			// For Actual365, the result is the nominal period length minus the actual days since
			// the previous coupon. For example, with Frequency 2 and 40 days elapsed, 182.5 - 40 =
			// 142.5. Every other basis counts directly from settlement to the next coupon.
			if (Basis == TDayCountBasis.Actual365)
			{
				DateTime ExactPrevCoupon = PrevCoupon(nextCoupon, MaturityDate, Frequency);
				double CD34 = CoupDaysImpl.CalcCoupDays(SettlementDate, MaturityDate, Frequency, Basis);
				return CD34 - DiffDate(SettlementDate, ExactPrevCoupon, Basis, false);
			}
			return DiffDate(nextCoupon, SettlementDate, Basis);
		}
	}

	///<summary>Defines the addin function CoupNCD</summary>
	public class CoupNCDImpl : BaseBondsImpl
	{
		public CoupNCDImpl() : base("CoupNCD") {}

		protected override object Calc(DateTime SettlementDate, DateTime MaturityDate, double Frequency , TDayCountBasis Basis)
		{
			return CalcCoupNCD(SettlementDate, MaturityDate, Frequency, Basis);
		}

		public static object CalcCoupNCD(DateTime SettlementDate, DateTime MaturityDate, double Frequency , TDayCountBasis Basis)
		{
			DateTime NCD = NextCoupon(SettlementDate, MaturityDate, Frequency);
			return NCD;
		}
	}

	///<summary>Defines the addin function CoupDaysBS</summary>
	public class CoupDaysBSImpl : BaseBondsImpl
	{
		public CoupDaysBSImpl() : base("CoupDaysBS") {}

		protected override object Calc(DateTime SettlementDate, DateTime MaturityDate, double Frequency , TDayCountBasis Basis)
		{
			return CalcCoupDaysBS(SettlementDate, MaturityDate, Frequency, Basis);
		}

		public static double CalcCoupDaysBS(DateTime SettlementDate, DateTime MaturityDate, double Frequency , TDayCountBasis Basis)
		{
			DateTime PreviousCoupon = PrevCoupon(NextCoupon(SettlementDate, MaturityDate, Frequency), MaturityDate, Frequency);
			// Counts from the previous coupon up to settlement under the chosen basis.
			return DiffDate(SettlementDate, PreviousCoupon, Basis);
		}
	}

	///<summary>Defines the addin function CoupDays</summary>
	public class CoupDaysImpl : BaseBondsImpl
	{
		public CoupDaysImpl(): base("CoupDays") {}

		protected override object Calc(DateTime SettlementDate, DateTime MaturityDate, double Frequency , TDayCountBasis Basis)
		{
			return CalcCoupDays(SettlementDate, MaturityDate, Frequency, Basis);
		}

		public static double CalcCoupDays(DateTime SettlementDate, DateTime MaturityDate, double Frequency , TDayCountBasis Basis)
		{
			// The 30/360 and Actual360 bases give 360/Frequency, such as 180 for semiannual.
			// Actual365 gives 365/Frequency, which is 91.25 for quarterly because Frequency is a
			// double. ActualActual counts the real days between the coupons that bracket
			// settlement.
			switch (Basis)
			{
				case TDayCountBasis.UsPsa30_360: 
					return 360/Frequency;
				case TDayCountBasis.ActualActual:
					DateTime NCD = NextCoupon(SettlementDate, MaturityDate, Frequency);
					return (NCD - PrevCoupon(NCD, MaturityDate, Frequency)).Days;
				case TDayCountBasis.Actual360:
					return 360/Frequency;
				case TDayCountBasis.Actual365:
					return 365/Frequency;
				case TDayCountBasis.Europ30_360:
					return 360/Frequency;
				default:
					FlxMessages.ThrowException(FlxErr.ErrBasisInvalid);
					return 0;
			}
		}
	}
}
