namespace A
{
    internal sealed class TwoStringConcatenator
    {
        internal static string Concat(string first, string second)
        {
            return string.Concat(first, second);
        }
    }
}
