/*
 * Standard is 0 and the default; Marker is 1 and Filled is 2.
 */
namespace FlexCel.XlsAdapter
{
	enum TXlsxChartRadarStyle
	{
		Standard,
		Marker,
		Filled
	}
}
