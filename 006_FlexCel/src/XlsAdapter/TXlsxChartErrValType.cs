/*
 * Five kinds from 0 to 4; Cust is 0 and therefore the default.
 */
namespace FlexCel.XlsAdapter
{
	enum TXlsxChartErrValType
	{
		Cust,
		FixedVal,
		Percentage,
		StdDev,
		StdErr
	}
}
