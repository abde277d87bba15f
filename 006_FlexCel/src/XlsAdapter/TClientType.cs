/*
 * Three implicit values from 0 to 2; Null, at 0, is the default.
 */
namespace FlexCel.XlsAdapter
{
	enum TClientType
	{	
		Null,
		TTXO,
		TMsObj
	}
}
