namespace A
{
    /// <summary>
    /// Allocates an object array of the given length, with each element null.
    /// </summary>
    internal sealed class ObjectArrayFactory
    {
        internal static object[] Create(int length)
        {
            return new object[length];
        }
    }
}
