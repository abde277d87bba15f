namespace FlexCel.XlsAdapter
{
    using System;

    internal class TUserSViewBeginRecord : TxBaseRecord
    {
        internal TUserSViewBeginRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            : base(aId, aData, aContinueRec)
        {
        }

        internal Guid CustomView
        {
            get
            {
                // The GUID sits at the start of the record, so Data must be at least
                // 16 bytes long.
                byte[] aGuid = new byte[16];
                Array.Copy(Data, 0, aGuid, 0, 16);
                return new Guid(aGuid);
            }
        }
    }
}
