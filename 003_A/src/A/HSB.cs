namespace A
{
    internal sealed class HSB
    {
        internal static string Z(string first, string second, string third)
        {
            return string.Concat(first, second, third);
        }
    }
}
