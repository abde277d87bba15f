/*
 * INVALID is 0 and STORAGE is 1; the rest count up implicitly, so ROOT is 5.
 */
namespace FlexCel.XlsAdapter
{
	enum STGTY
	{
		INVALID = 0,
		STORAGE = 1,
		STREAM,
		LOCKBYTES,
		PROPERTY,
		ROOT
	}
}
