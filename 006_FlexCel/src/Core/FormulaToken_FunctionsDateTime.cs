/*
 * Implements the worksheet date and time functions as formula tokens, each overriding a single
 * Calc that receives one argument, already reduced to a string or a double by its base class, plus
 * the workbook's 1904 date-system flag. The string parsers turn text into a DateTime with
 * PlatformSpecific.ConvertDateToNumber and then into a serial number with FlxDateTime.ToOADate.
 * The numeric extractors convert a serial back with FlxDateTime.FromOADate and read a single
 * field. The week-number token adds a recursive helper that counts weeks from the start of the
 * calendar year.
 */
using System;

namespace FlexCel.Core
{
	#region TDateValueToken
	internal sealed class TDateValueToken: TOneStringArgToken
	{
		internal TDateValueToken(Ptg aId,  TFunctionParams aFuncData): base(aId, aFuncData)
		{
		}

		protected override object Calc(string s, bool Dates1904)
		{
			DateTime d;
			// Text that cannot be parsed as a date gives #VALUE! instead of throwing.
			if (!PlatformSpecific.ConvertDateToNumber(s, Dates1904, out d))
				return TFlxFormulaErrorValue.ErrValue;
			// Flooring drops any time of day, so a parse that yields serial 45000.75 returns
			// 45000.
			return Math.Floor(FlxDateTime.ToOADate(d, Dates1904));
		}
	}
	#endregion

	#region TDayToken
	internal sealed class TDayToken: TOneDoubleArgToken
	{
		internal TDayToken(Ptg aId,  TFunctionParams aFuncData): base(aId, aFuncData)
		{
		}

		protected override object Calc(double x, bool Dates1904)
		{
			// The field is cast to double because numeric formula results are doubles; the same
			// holds for the month, year, hour, minute and second tokens below.
			return (double)FlxDateTime.FromOADate(x, Dates1904).Day;
		}
	}
	#endregion

	#region TMonthToken
	internal sealed class TMonthToken: TOneDoubleArgToken
	{
		internal TMonthToken(Ptg aId,  TFunctionParams aFuncData): base(aId, aFuncData)
		{
		}

		protected override object Calc(double x, bool Dates1904)
		{
			return (double)FlxDateTime.FromOADate(x, Dates1904).Month;
		}
	}
	#endregion

	#region TYearToken
	internal sealed class TYearToken: TOneDoubleArgToken
	{
		internal TYearToken(Ptg aId,  TFunctionParams aFuncData): base(aId, aFuncData)
		{
		}

		protected override object Calc(double x, bool Dates1904)
		{
			return (double)FlxDateTime.FromOADate(x, Dates1904).Year;
		}
	}
	#endregion

	#region TTimeValueToken
	internal sealed class TTimeValueToken: TOneStringArgToken
	{
		internal TTimeValueToken(Ptg aId,  TFunctionParams aFuncData): base(aId, aFuncData)
		{
		}

		protected override object Calc(string s, bool Dates1904)
		{
			DateTime d;
			if (!PlatformSpecific.ConvertDateToNumber(s, Dates1904, out d))
				return TFlxFormulaErrorValue.ErrValue;

			double dd = FlxDateTime.ToOADate(d, Dates1904, true);
		
			// Only the fractional part is kept: a serial of 45000.75 returns 0.75.
			return dd - Math.Floor(dd);
		}
	}
	#endregion

	#region THourToken
	internal sealed class THourToken: TOneDoubleArgToken
	{
		internal THourToken(Ptg aId,  TFunctionParams aFuncData): base(aId, aFuncData)
		{
		}

		protected override object Calc(double x, bool Dates1904)
		{
			return (double)FlxDateTime.FromOADate(x, Dates1904).Hour;
		}
	}
	#endregion

	#region TMinuteToken
	internal sealed class TMinuteToken: TOneDoubleArgToken
	{
		internal TMinuteToken(Ptg aId,  TFunctionParams aFuncData): base(aId, aFuncData)
		{
		}

		protected override object Calc(double x, bool Dates1904)
		{
			return (double)FlxDateTime.FromOADate(x, Dates1904).Minute;
		}
	}
	#endregion

	#region TSecondToken
	internal sealed class TSecondToken: TOneDoubleArgToken
	{
		internal TSecondToken(Ptg aId,  TFunctionParams aFuncData): base(aId, aFuncData)
		{
		}

		protected override object Calc(double x, bool Dates1904)
		{
			return (double)FlxDateTime.FromOADate(x, Dates1904).Second;
		}
	}
	#endregion

	#region TIsoWeekNumToken
	internal sealed class TIsoWeekNumToken: TOneDoubleArgToken
	{
		internal TIsoWeekNumToken(Ptg aId,  TFunctionParams aFuncData): base(aId, aFuncData)
		{
		}

		protected override object Calc(double x, bool Dates1904)
		{
			// Serials below -61 are rejected with #VALUE! before any conversion is attempted.
			if (x < -61)
				return TFlxFormulaErrorValue.ErrValue;

			DateTime d = FlxDateTime.FromOADate(x, Dates1904);
			return WeekNumber(d);
		}

		private object WeekNumber(DateTime fromDate) 
		{
			DateTime firstOfMonth = fromDate.AddDays(1-fromDate.Day);
			DateTime firstOfYear = firstOfMonth.AddMonths(1-fromDate.Month);
			DateTime nextYear = firstOfYear.AddYears(1);
			DateTime lastOfYear = nextYear.AddDays(-1);
			// Indexed by the DayOfWeek of January 1 (Sunday = 0), these offsets shift the day
			// count so that integer division by 7 gives the week.
			int[] DayOffsets = new int[]{6, 7, 8, 9, 10, 4, 5};
		
			// If January 1 is a Thursday, the offset is 10 and January 1 gives 10/7 = 1. If it is
			// a Friday, the offset is 4 and January 1 gives 0.
			int dayInYear = fromDate.Subtract(firstOfYear).Days + DayOffsets[(int)firstOfYear.DayOfWeek];
			int week = dayInYear/7;

			switch(week)
			{
				case 0:
					// Week 0 means the date belongs to the last week of the previous year, so the
					// result is recomputed from December 31 of that year.
					return WeekNumber(firstOfYear.AddDays(-1));
				case 53:
					// When December 31 falls on Sunday through Wednesday, week 53 is treated as
					// week 1 of the next year.
					if (lastOfYear.DayOfWeek < DayOfWeek.Thursday)
						return 1;
					return week;
				default:
					return week;
			}
		}
	}
	#endregion
}
