/*
 * Casts an object to ArrayRowView, throwing InvalidCastException when it holds another type.
 */
namespace A
{
    using DataPipe;

    internal sealed class ArrayRowViewCaster
    {
        internal static ArrayRowView Cast(object value)
        {
            return (ArrayRowView) value;
        }
    }
}
