/*
 * Two axis directions: X is 0 and Y is 1.
 */
namespace FlexCel.XlsAdapter
{
	enum TXlsxChartErrDir
	{
		X,
		Y
	}
}
