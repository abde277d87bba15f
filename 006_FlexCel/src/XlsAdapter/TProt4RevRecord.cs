/*
 * Two small protection records with two-byte bodies: one stores a protection flag through the base
 * protect record, and the other stores a 16-bit password hash at offset 0.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    internal class TProt4RevRecord : TBaseProtectRecord
    {
        internal TProt4RevRecord(int aId, byte[] aData, TContinueRecord aContinueRec) : base(aId, aData, aContinueRec){}

        /// <summary>
        /// Builds an empty record with id 493 and a zeroed two-byte body.
        /// </summary>
        internal TProt4RevRecord() : base(493, new byte[2], null){}

        internal TProt4RevRecord(bool Protect): this()
        {
            this.Protected = Protect;
        }
    }

    internal class TProt4RevPassRecord : TxBaseRecord
    {
        internal TProt4RevPassRecord(int aId, byte[] aData, TContinueRecord aContinueRec) : base(aId, aData, aContinueRec){}

        internal TProt4RevPassRecord() : base(445, new byte[2], null){}

        internal TProt4RevPassRecord(int Hash) : this()
        {
            this.SetWord(0, Hash);			
        }
        
        /// <summary>
        /// A null or empty password stores 0. Any other password stores the hash from
        /// TXorEncryption.CalcHash.
        /// </summary>
        internal void SetPassword(string Pass)
        {
            if (Pass == null || Pass.Length == 0)
                this.SetWord(0, 0);
            else
                this.SetWord(0, TXorEncryption.CalcHash(Pass));
        }

    }
}
