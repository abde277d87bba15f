/*
 * Four implicitly numbered axis kinds from 0 to 3; Value, at 0, is the default.
 */
namespace FlexCel.XlsAdapter
{
	enum TChartAxisType
	{
		Value,
		Category,
		Date,
		Series
	}

}
