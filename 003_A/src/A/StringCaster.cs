/*
 * Casts an object to string, throwing InvalidCastException for any other type.
 */
namespace A
{
    internal sealed class StringCaster
    {
        internal static string Cast(object value)
        {
            return (string) value;
        }
    }
}
