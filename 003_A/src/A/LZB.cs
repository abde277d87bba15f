namespace A
{
    internal sealed class LZB
    {
        internal static string[] Z(int length)
        {
            return new string[length];
        }
    }
}
