/*
 * Undefined is 0 and the default; v10 is 1 and v20 is 2.
 */
namespace FlexCel.XlsAdapter
{
    internal enum TPxlVersion
    {
        Undefined,
        v10,
        v20
    }
}
