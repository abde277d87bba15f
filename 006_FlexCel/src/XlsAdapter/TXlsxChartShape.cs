/*
 * Six shapes numbered 0 to 5; Box is 0 and therefore the default.
 */
namespace FlexCel.XlsAdapter
{
	enum TXlsxChartShape
	{
		Box,
		Cone,
		ConeToMax,
		Cylinder,
		Pyramid,
		PyramidToMax
	}
}
