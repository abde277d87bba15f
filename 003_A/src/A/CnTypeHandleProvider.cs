namespace A
{
    using DataAccessDB;
    using DataPipe;
    using System;
    using System.Runtime.CompilerServices;

    internal sealed class CnTypeHandleProvider
    {
        /// <summary>
        /// Needs no instance of CN, and returns the same handle on every call.
        /// </summary>
        internal static RuntimeTypeHandle Get()
        {
            return typeof(CN).TypeHandle;
        }
    }
}
