namespace A
{
    using DataAccessDB;
    using DataPipe;
    using System;
    using System.Runtime.CompilerServices;

    internal sealed class DepartmentSyncTypeHandleProvider
    {
        /// <summary>
        /// Needs no instance of DepartmentSync, and returns the same handle on every call.
        /// </summary>
        internal static RuntimeTypeHandle Get()
        {
            return typeof(DepartmentSync).TypeHandle;
        }
    }
}
