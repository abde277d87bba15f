namespace A
{
    /// <summary>
    /// Allocates a MemberInfo array of the given length, with each element null.
    /// </summary>
    internal sealed class MemberInfoArrayFactory
    {
        internal static System.Reflection.MemberInfo[] Create(int length)
        {
            return new System.Reflection.MemberInfo[length];
        }
    }
}
