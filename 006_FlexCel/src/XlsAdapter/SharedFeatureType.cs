/*
 * Values run from 2 to 5 and no member is 0, so a default value is unnamed.
 */
namespace FlexCel.XlsAdapter
{
	internal enum SharedFeatureType
	{
		ISFPROTECTION = 2,
		ISFFEC2  = 3,
		ISFFACTOID = 4,
		ISFLIST = 5
	}

}
