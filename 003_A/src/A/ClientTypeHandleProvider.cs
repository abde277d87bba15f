/*
 * Gives the runtime type handle of Client without creating an instance; each call yields the same
 * handle.
 */
namespace A
{
    using DataAccessDB;
    using System;
    using System.Runtime.CompilerServices;

    internal sealed class ClientTypeHandleProvider
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(Client).TypeHandle;
        }
    }
}
