/*
 * Factor is 0 and therefore the default; Edge is 1.
 */
namespace FlexCel.XlsAdapter
{
	enum TXlsxChartLayoutMode
	{
		Factor,
		Edge
	}
}
