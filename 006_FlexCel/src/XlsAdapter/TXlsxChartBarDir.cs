/*
 * Bar is 0 and therefore the default; Col is 1.
 */
namespace FlexCel.XlsAdapter
{
	enum TXlsxChartBarDir
	{
		Bar,
		Col
	}
}
