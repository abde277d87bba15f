/*
 * Both is 0 and the default; Minus is 1 and Plus is 2.
 */
namespace FlexCel.XlsAdapter
{
	enum TXlsxChartErrBarType
	{
		Both,
		Minus,
		Plus
	}
}
