/*
 * Values is typed as object, so readers must cast it; Formats is a separate string array.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	struct TChartValueAndFormat
	{
		[Alias("TFormulaOrCellArray")]
		public object Values;
		public string[] Formats;
	}
}
