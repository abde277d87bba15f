using System;

namespace A
{
	/// <summary>
	/// A reporting interval: the period from DateFrom to DateTo.
	/// </summary>
	public class DateRange
	{
		public DateRange(DateTime dateFrom, DateTime dateTo)
		{
			DateFrom = dateFrom;
			DateTo = dateTo;
		}

		public DateTime DateFrom { get; }

		public DateTime DateTo { get; }
	}
}
