namespace A
{
    /// <summary>
    /// Holds one shared static byte array, which stays null until some caller assigns it.
    /// </summary>
    internal sealed class ByteDataHolder
    {
        internal static byte[] Data;

        private static void Initialize()
        {
        }
    }
}
