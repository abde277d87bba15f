namespace A
{
    /// <summary>
    /// Joins the given strings in order; null elements add nothing to the result.
    /// </summary>
    internal sealed class StringConcatenator
    {
        internal static string Concat(string[] parts)
        {
            return string.Concat(parts);
        }
    }
}
