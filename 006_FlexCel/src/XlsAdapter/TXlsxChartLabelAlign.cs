/*
 * Center is 0 and the default; Left is 1 and Right is 2.
 */
namespace FlexCel.XlsAdapter
{
	enum TXlsxChartLabelAlign
	{
		Center,
		Left,
		Right
	}
}
