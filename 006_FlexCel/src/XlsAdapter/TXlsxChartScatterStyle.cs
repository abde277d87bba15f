/*
 * Six styles numbered 0 to 5; None is 0 and therefore the default.
 */
namespace FlexCel.XlsAdapter
{
	enum TXlsxChartScatterStyle
	{
		None,
		Line,
		LineMarker,
		Marker,
		Smooth,
		SmoothMarker
	}

}
