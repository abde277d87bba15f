/*
 * MinMax is 0 and therefore the default; MaxMin is 1.
 */
namespace FlexCel.XlsAdapter
{
	enum TXlsxChartOrientation
	{
		MinMax,
		MaxMin
	}
}
