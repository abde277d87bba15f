using System;

namespace A
{
	/// <summary>
	/// A reporting interval: the period from Z to O.
	/// </summary>
	public class WC
	{
		public WC(DateTime dateFrom, DateTime dateTo)
		{
			Z = dateFrom;
			O = dateTo;
		}

		public DateTime Z { get; }

		public DateTime O { get; }
	}
}
