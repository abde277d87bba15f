/*
 * Between is 0 and therefore the default; MidpointOfCategory is 1.
 */
namespace FlexCel.XlsAdapter
{
	enum TXlsxChartCrossBetween
	{
		Between,
		MidpointOfCategory
	}
}
