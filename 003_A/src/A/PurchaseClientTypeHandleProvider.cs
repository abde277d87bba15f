/*
 * Gives the runtime type handle of PurchaseClient without creating an instance; each call yields
 * the same handle.
 */
namespace A
{
    using DataAccessDB;
    using System;
    using System.Runtime.CompilerServices;

    internal sealed class PurchaseClientTypeHandleProvider
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(PurchaseClient).TypeHandle;
        }
    }
}
