/*
 * Outer is 0 and therefore the default; Inner is 1.
 */
namespace FlexCel.XlsAdapter
{
	enum TXlsxChartLayoutTarget
	{
		Outer,
		Inner
	}
}
