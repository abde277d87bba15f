namespace A
{
    /// <summary>
    /// Checks a category's Low or High bound from a chart file: it must be a nominal code number.
    /// </summary>
    internal sealed class LB
    {
        internal static bool MB(string value)
        {
            return long.TryParse(value, out _);
        }
    }
}
