using DataAccessDB;
using DataPipe;
using System;
using System.Runtime.CompilerServices;

namespace A
{
    internal sealed class DataImportTypeHandleProvider
    {
        /// <summary>
        /// Needs no instance of DataImport, and returns the same handle on every call.
        /// </summary>
        internal static RuntimeTypeHandle Get()
        {
            return typeof(DataImport).TypeHandle;
        }
    }
}
