namespace A
{
    /// <summary>
    /// Checks a category's Low or High bound from a chart file: it must be a nominal code number.
    /// </summary>
    internal sealed class CategoryBound
    {
        internal static bool IsValid(string value)
        {
            return long.TryParse(value, out _);
        }
    }
}
