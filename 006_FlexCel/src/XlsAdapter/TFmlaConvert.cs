/*
 * Two conversion directions between Biff5 and Biff8; Biff5To8 is 0 and the default.
 */
namespace FlexCel.XlsAdapter
{
	enum TFmlaConvert
	{
		Biff5To8,
		Biff8To5
	}
}
