/*
 * Holds the settings of a date chart axis on top of the shared axis data, and can copy itself as a
 * new instance.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// A Date axis in a chart
	/// </summary>
	internal class TXlsxChartDateAxis: TXlsxChartAxis
	{
		internal bool Auto;
		internal double LblOffset = 100;
		internal TDateUnits? BaseTimeUnit;
		internal double MajorUnit;
		internal TDateUnits? MajorTimeUnit;
		internal double MinorUnit;
		internal TDateUnits? MinorTimeUnit;


		public TXlsxChartDateAxis()
			: base(TChartAxisType.Date)
		{

		}

		/// <summary>
		/// Copies in order: the base class fills the shared axis fields first, then the
		/// date-specific fields follow. These are all value types.
		/// </summary>
		internal TXlsxChartDateAxis Clone()
		{
			TXlsxChartDateAxis Result = new TXlsxChartDateAxis();
			base.CopyTo(Result);

			Result.Auto = Auto;
			Result.LblOffset = LblOffset;

			Result.BaseTimeUnit = BaseTimeUnit;
			Result.MajorUnit = MajorUnit;
			Result.MajorTimeUnit = MajorTimeUnit;
			Result.MinorUnit = MinorUnit;
			Result.MinorTimeUnit = MinorTimeUnit;

			return Result;
		}

		internal override TXlsxChartAxis CloneBase()
		{
			return Clone();
		}
	}
}
