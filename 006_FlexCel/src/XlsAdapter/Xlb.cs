/*
 * Four explicit codes from 0x0005 to 0x0040; no member is 0, so a default value is unnamed.
 */
namespace FlexCel.XlsAdapter
{
    enum Xlb
    {
        Globals = 0x0005,
        Worksheet = 0x0010,
        Chart = 0x0020,
        Macro = 0x0040,
    }

	

}
