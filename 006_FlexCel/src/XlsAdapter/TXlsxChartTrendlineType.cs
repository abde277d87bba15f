/*
 * Six trendline kinds from 0 to 5; Exp is 0 and therefore the default.
 */
namespace FlexCel.XlsAdapter
{
	enum TXlsxChartTrendlineType
	{
		Exp,
		Linear,
		Log,
		MovingAvg,
		Poly,
		Power
	}

}
