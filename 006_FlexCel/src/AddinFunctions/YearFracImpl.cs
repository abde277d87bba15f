/*
 * Implements YEARFRAC. Evaluate orders the two dates and reads an optional basis at index 2.
 * CalcYearFrac divides the basis day difference by 360, by 365 or, for actual/actual, by
 * ActualYearLen.
 */
using System;
using FlexCel.Core;
#pragma warning disable 1591 //Missing xml Summary

namespace FlexCel.AddinFunctions
{
	public partial class YearFracImpl: TUserDefinedFunction
	{
		public YearFracImpl() : base("YEARFRAC")
		{
		}

		#region Implementation
		public override object Evaluate(TUdfEventArgs arguments, object[] parameters)
		{
			if (!TUserDefinedFunction.CheckParameters(parameters, 2, out TFlxFormulaErrorValue error))
				return error;

			if (!TUserDefinedFunction.TryGetDate(arguments.Xls, parameters[0], true, out DateTime Date1, out error))
				return error;
			if (!TUserDefinedFunction.TryGetDate(arguments.Xls, parameters[1], true, out DateTime Date2, out error))
				return error;

			// Equal dates return 0 before the basis argument is read, so a bad basis is not
			// reported in that case.
			if (Date1 == Date2) return 0;
			// The dates are swapped so that the result does not depend on argument order.
			if (Date1 > Date2)
			{
				DateTime t = Date1; Date1 = Date2; Date2 = t;
			}

			object o = FinancialUtils.TryGetBasis(arguments.Xls, parameters, 2, out TDayCountBasis basis);
			if (o != null) return o;

			return CalcYearFrac(Date1, Date2, basis);
		}

		public static double CalcYearFrac(DateTime Date1, DateTime Date2, TDayCountBasis Basis)
		{
			double NumDaysBetween = BaseBondsImpl.DiffDate(Date2, Date1, Basis);

			switch (Basis)
			{
				case TDayCountBasis.UsPsa30_360:
					return NumDaysBetween / 360;
				case TDayCountBasis.ActualActual:
					return NumDaysBetween / ActualYearLen(Date1, Date2);
				case TDayCountBasis.Actual360:
					return NumDaysBetween / 360;
				case TDayCountBasis.Actual365:
					return NumDaysBetween / 365;
				case TDayCountBasis.Europ30_360:
					return NumDaysBetween / 360;
				default:
					// This throws, so an unlisted basis never returns a value.
					FlxMessages.ThrowException(FlxErr.ErrInvalidParam);
					return 0; //never gets here;
			}
		}


		/// <summary>
		/// True when any year strictly between the two contains 29 February, when Date1 falls in a
		/// leap year before March, or when Date2 falls in a leap year after February. A date that
		/// is itself 29 February always counts.
		/// </summary>
		private static bool Feb29Between(DateTime Date1, DateTime Date2)
		{
			for (int i = Date1.Year + 1; i < Date2.Year; i++)
			{
				if (DateTime.IsLeapYear(i)) return true;
			}

			if (DateTime.IsLeapYear(Date1.Year) && Date1.Month < 3 || (Date1.Month == 2 && Date1.Day == 29)) return true;
			if (DateTime.IsLeapYear(Date2.Year) && Date2.Month > 2 || (Date2.Month == 2 && Date2.Day == 29)) return true;
			return false;
		}

		/// <summary>
		/// True within the same calendar year, or in the next year when Date2's month and day do
		/// not pass Date1's. For example, 5 March to 5 March of the following year counts, but 5
		/// March to 6 March of the following year does not.
		/// </summary>
		private static bool AppearsLess1Year(DateTime Date1, DateTime Date2)
		{
			if (Date1.Year == Date2.Year) return true;
			return (Date1.Year + 1 == Date2.Year) &&
				((Date1.Month > Date2.Month) || (Date1.Month == Date2.Month && Date1.Day >= Date2.Day));
		}

		#endregion

	}
}

#pragma warning restore 1591 //Missing xml Summary
