namespace A
{
    using DataAccessDB;
    using DataPipe;
    using System;

    internal sealed class RenameDepartmentProcessTypeHandleProvider
    {
        /// <summary>
        /// Needs no instance of RenameDepartmentProcess, and returns the same handle on every call.
        /// </summary>
        internal static RuntimeTypeHandle Get()
        {
            return typeof(RenameDepartmentProcess).TypeHandle;
        }
    }
}
