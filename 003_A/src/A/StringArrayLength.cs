namespace A
{
    internal sealed class StringArrayLength
    {
        internal static int Get(string[] items)
        {
            return items.Length;
        }
    }
}
