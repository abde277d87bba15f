/*
 * Each value is the size in bytes of the length field: 8 bits gives 1 and 16 bits gives 2.
 */
namespace FlexCel.XlsAdapter
{
    internal enum TStrLenLength
    {
        is8bits = 1,
        is16bits =2,
    }
}
