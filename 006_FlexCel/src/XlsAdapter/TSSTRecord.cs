/*
 * Wraps a shared string table record that may be continued across further records, and reads Count
 * from Data starting at offset 4.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// An Shared String Table Record.
    /// </summary>
    internal class TSSTRecord: TxBaseRecord
    {
        internal TSSTRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            :base(aId, aData, aContinueRec)
        {
        }

        internal long Count {get {return BitOps.GetCardinal(Data, 4);}}
    }
}
