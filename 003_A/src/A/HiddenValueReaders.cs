using System.IO;

namespace A
{
    // Stand-ins for the readers of the strings and numbers that the program keeps in embedded
    // resources. The resources are not in the repository: these decode nothing and return a
    // neutral value (an empty string; a zero-filled table, so that every number PZB reads is 0); see the README.
    internal static class XZB
    {
        internal static string J(int offset) => "";
    }

    internal static class PCC
    {
        internal static string T(int offset) => "";
    }

    internal static class VZB
    {
        internal static byte[] JB(long key, Stream stream) => new byte[1 << 16];
    }
}
