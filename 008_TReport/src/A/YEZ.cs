// Stand-in for the missing decoder of the hidden-value resources that ConstantTable and StringTable read.
// The resources are not in the repository and are not decoded here: it returns no data.
using System.IO;

namespace A
{
    internal static class YEZ
    {
        internal static byte[] JB(long key, Stream stream)
        {
            return new byte[0];
        }
    }
}
