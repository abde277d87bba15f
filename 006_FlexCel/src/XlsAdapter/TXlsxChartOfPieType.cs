/*
 * Pie is 0 and therefore the default; Bar is 1.
 */
namespace FlexCel.XlsAdapter
{
	enum TXlsxChartOfPieType
	{
		Pie,
		Bar
	}
}
