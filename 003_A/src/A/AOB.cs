namespace A
{
    internal sealed class AOB
    {
        internal static string Z(string first, string second)
        {
            return string.Concat(first, second);
        }
    }
}
