namespace A
{
    internal sealed class StringArrayFactory
    {
        internal static string[] Create(int length)
        {
            return new string[length];
        }
    }
}
