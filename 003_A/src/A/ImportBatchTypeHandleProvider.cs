namespace A
{
    using DataAccessDB;
    using DataPipe;
    using System;
    using System.Runtime.CompilerServices;

    internal sealed class ImportBatchTypeHandleProvider
    {
        /// <summary>
        /// Needs no instance of ImportBatch, and returns the same handle on every call.
        /// </summary>
        internal static RuntimeTypeHandle Get()
        {
            return typeof(ImportBatch).TypeHandle;
        }
    }
}
