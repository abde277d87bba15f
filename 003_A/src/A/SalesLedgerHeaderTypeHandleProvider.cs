/*
 * Gives the runtime type handle of SalesLedgerHeader, with no instance needed.
 */
using DataAccessDB;
using System;

namespace A
{
    internal sealed class SalesLedgerHeaderTypeHandleProvider
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(SalesLedgerHeader).TypeHandle;
        }
    }
}
