namespace A
{
    using DataAccessDB;
    using DataPipe;
    using System;
    using System.Runtime.CompilerServices;

    internal sealed class HnTypeHandleProvider
    {
        /// <summary>
        /// Needs no instance of HN, and returns the same handle on every call.
        /// </summary>
        internal static RuntimeTypeHandle Get()
        {
            return typeof(HN).TypeHandle;
        }
    }
}
