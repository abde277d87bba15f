namespace A
{
    internal sealed class AZB
    {
        internal static int Z(string[] items)
        {
            return items.Length;
        }
    }
}
