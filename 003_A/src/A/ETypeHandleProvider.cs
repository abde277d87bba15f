using System;

namespace A
{
    /// <summary>
    /// Returns the runtime type handle of the closed generic type e&lt;string, int&gt;.
    /// </summary>
    internal sealed class ETypeHandleProvider
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(global::e<string, int>).TypeHandle;
        }
    }
}
