using System;

namespace A
{
    /// <summary>
    /// Returns the runtime type handle of the closed generic type h&lt;int, string&gt;.
    /// </summary>
    internal sealed class HTypeHandleProvider
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(global::h<int, string>).TypeHandle;
        }
    }
}
