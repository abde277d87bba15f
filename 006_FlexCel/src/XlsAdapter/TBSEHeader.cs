/*
 * Each member adds a field width to the one before it, giving running offsets: rgbUid 2, tag 18,
 * size 20, cRef 24, foDelay 28, usage 32, length 36.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal enum TBSEHeader
	{
        btWin32 = 0,
        btMacOS = 1,
        rgbUid = 2,
        tag = rgbUid + 16,
        size = tag + 2,
        cRef = size + 4,
        foDelay = cRef + 4,
        usage = foDelay + 4,
        cbName = usage + 1,
        unused2 = cbName + 1,
        unused3 = unused2 + 1,
        length = unused3 + 1
    }
}
