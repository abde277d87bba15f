namespace A
{
    internal sealed class ThreeStringConcatenator
    {
        internal static string Concat(string first, string second, string third)
        {
            return string.Concat(first, second, third);
        }
    }
}
