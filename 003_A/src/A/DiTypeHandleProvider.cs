using DataAccessDB;
using DataPipe;
using System;
using System.Runtime.CompilerServices;

namespace A
{
    internal sealed class DiTypeHandleProvider
    {
        /// <summary>
        /// Needs no instance of DI, and returns the same handle on every call.
        /// </summary>
        internal static RuntimeTypeHandle Get()
        {
            return typeof(DataImport).TypeHandle;
        }
    }
}
