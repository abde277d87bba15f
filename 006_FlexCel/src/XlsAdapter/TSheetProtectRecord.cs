/*
 * Sheet protection feature record kept in a 19-byte body, with its protection options stored as
 * bit flags in the word at offset 3.
 */
using System;

namespace FlexCel.XlsAdapter
{
    internal class TSheetProtectRecord : TFeatHdrRecord
    {
        internal TSheetProtectRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            : base(aId, aData, aContinueRec)
        {
            //it can be shorter if it came from interop when converting from93
            if (Data.Length < 19)
            {
                // Short data is rebuilt into a 19-byte buffer with the old bytes placed from
                // offset 11, and then the fixed fields are written.
                Data = new byte[19];
                Data[18] = 7;
                Array.Copy(aData, 0, Data, 11, aData.Length);
                FillFixedData();
            }
        }

        internal TSheetProtectRecord()
            : base(2151, new byte[19], null)
        {
            FillFixedData();
            Data[18] = 7;
        }

        internal void FillFixedData()
        {
            SetWord(0x11, 2151);
            SetCardinal(13, 1);
            SetCardinal(3, (uint)262271);
        }

        internal bool GetProtect(int i)
        {
            // Only bits 0 to 15 exist. The index is masked with 15, so i = 17 tests bit 1 (mask
            // 2).
            return (GetWord(3) & (1 << (i & 15))) > 0;
        }

        internal void SetProtect(int i, bool value)
        {
            if (value) SetWord(3, GetWord(3) | (1 << (i & 15)));
            else SetWord(3, GetWord(3) & ~(1 << (i & 15)));
        }
    }
}
