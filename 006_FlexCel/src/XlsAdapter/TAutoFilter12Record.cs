/*
 * Reads two fields from a raw record's bytes: whether the unsigned 32-bit value at offset 32
 * matches a fixed marker, and a GUID copied from offsets 18 through 33.
 */
namespace FlexCel.XlsAdapter
{
    using System;

    internal class TAutoFilter12Record : TxBaseRecord
    {
        internal TAutoFilter12Record(int aId, byte[] aData, TContinueRecord aContinueRec)
            : base(aId, aData, aContinueRec)
        {
        }

        internal bool IsSheetAutoFilter
        {
            get { return GetCardinal(32) == (uint)0x0017FFFF; }
        }

        internal Guid CustomView
        {
            get
            {
                byte[] aGuid = new byte[16];
                Array.Copy(Data, 18, aGuid, 0, 16);
                return new Guid(aGuid);
            }
        }
    }
}
