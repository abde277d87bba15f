/*
 * Five values from 0 to 4; None is 0 and therefore the default.
 */
namespace FlexCel.XlsAdapter
{
	enum TXlsxChartCrosses
	{
		None,
		Manual,
		AutoZero,
		Max,
		Min
	}
}
