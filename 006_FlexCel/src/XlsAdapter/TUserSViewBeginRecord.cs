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
                // Same rule as the auto filter record but at offset 86, so Data must be at least
                // 102 bytes long.
                byte[] aGuid = new byte[16];
                Array.Copy(Data, 86, aGuid, 0, 16);
                return new Guid(aGuid);
            }
        }
    }
}
