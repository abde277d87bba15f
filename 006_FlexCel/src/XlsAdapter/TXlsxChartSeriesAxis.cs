/*
 * Holds the tick skip settings of a series chart axis and copies them along with the shared axis
 * data.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// A Series Axis in a chart
	/// </summary>
	internal class TXlsxChartSeriesAxis : TXlsxChartAxis
	{
		/// <summary>
		/// Nullable, so an unset value stays distinct from any number, including 0; Clone carries
		/// the null across unchanged.
		/// </summary>
		internal long? TickLblSkip;	
		internal long? TickMarkSkip;

		public TXlsxChartSeriesAxis()
			: base(TChartAxisType.Series)
		{

		}

		internal TXlsxChartSeriesAxis Clone()
		{
			TXlsxChartSeriesAxis Result = new TXlsxChartSeriesAxis();
			base.CopyTo(Result);

			Result.TickLblSkip = TickLblSkip;
			Result.TickMarkSkip = TickMarkSkip;

			return Result;
		}

		internal override TXlsxChartAxis CloneBase()
		{
			return Clone();
		}
	}
}
