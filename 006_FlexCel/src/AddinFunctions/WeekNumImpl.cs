/*
 * Returns the week number of a date, with an optional second argument picking the first weekday
 * and week rule (default 1, Sunday); GetWeekNum maps that code for the current culture's calendar.
 */
using System;
using System.Globalization;
using FlexCel.Core;

namespace FlexCel.AddinFunctions
{
	public class WeekNumImpl: TUserDefinedFunction
	{
		public WeekNumImpl(): base(A.MPB.J(81680)) {}

		public override object Evaluate(TUdfEventArgs arguments, object[] parameters)
		{
			TFlxFormulaErrorValue er;
			if (!CheckParameters(parameters, 1, out er)) return er; 

			// Only one or two arguments are accepted, and any other count gives #N/A.
			if (parameters.Length < 1 || parameters.Length > 2) return TFlxFormulaErrorValue.ErrNA;

			DateTime date0;
			if (!TryGetDate(arguments.Xls, parameters[0], true, out date0, out er)) return er; 

			double kind = 1;
			if (parameters.Length > 1)
			{
				if (!TryGetDouble(arguments.Xls, parameters[1], out kind, out er)) return er; 
			}
			
			// Codes in range with no case below, such as 3 or 18, still return #NUM. The cast
			// truncates fractions, so 2.5 acts as 2.
			if (kind <= 0 || kind > 21) return TFlxFormulaErrorValue.ErrNum;

			return GetWeekNum(date0, (int)kind);
		}

		private static object GetWeekNum(DateTime Date0, int DateSystem)
		{
			CalendarWeekRule cr = CalendarWeekRule.FirstDay;
			DayOfWeek fday = DayOfWeek.Sunday;
			switch (DateSystem)
			{
				case 1:
					fday = DayOfWeek.Sunday;
					break;
				case 2:
					fday = DayOfWeek.Monday;
					break;
				case 11:
					fday = DayOfWeek.Monday;
					break;
				case 12:
					fday = DayOfWeek.Tuesday;
					break;
				case 13:
					fday = DayOfWeek.Wednesday;
					break;
				case 14:
					fday = DayOfWeek.Thursday;
					break;
				case 15:
					fday = DayOfWeek.Friday;
					break;
				case 16:
					fday = DayOfWeek.Saturday;
					break;
				case 17:
					fday = DayOfWeek.Sunday;
					break;
				case 21:
					cr = CalendarWeekRule.FirstFourDayWeek;
					fday = DayOfWeek.Monday;
					// Under rule 21, a Monday to Wednesday in late December whose Thursday lies in
					// the next year counts as week 1. For example, for Monday 29 December, 29 + (4
					// - 1) = 32 > 31, so the result is 1.
					if (Date0.Month == 12 && Date0.DayOfWeek >= DayOfWeek.Monday && Date0.DayOfWeek <= DayOfWeek.Wednesday
						&& Date0.Day + (DayOfWeek.Thursday - Date0.DayOfWeek) > 31) return 1;
					break;
				default:
					return TFlxFormulaErrorValue.ErrNum;
			}

			System.Globalization.Calendar cal = CultureInfo.CurrentCulture.Calendar;
			return cal.GetWeekOfYear(Date0, cr, fday);
		}
	}
}
