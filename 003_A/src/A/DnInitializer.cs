/*
 * Resets a caller's DN variable to its default value, writing through the ref parameter.
 */
namespace A
{
    using System.Runtime.CompilerServices;

    internal sealed class DnInitializer
    {
        internal static void Reset(ref DN value)
        {
            value = default(DN);
        }
    }
}
