/*
 * Keeps a subrecord as a raw byte copy whose first word gives its type, and before every save
 * clamps several scrollbar words into range. Reads and writes go through word helpers at byte
 * offsets, and Clone copies the bytes into a new record.
 */
using System;
using System.Resources;
using FlexCel.Core;
namespace FlexCel.XlsAdapter
{
    internal class TxObjSubrecord: TObjSubrecord
    {
        internal byte[] Data;
        #region Utils
        /// <summary>
        /// Copies aLen bytes from aPos into a new array.
        /// </summary>
        internal TxObjSubrecord(byte[] aData, int aPos, int aLen)
        {
            Data = new byte[aLen];
            Array.Copy(aData, aPos, Data, 0, aLen);
        }

        internal override TObjSubrecord Clone()
        {
            return new TxObjSubrecord(Data, 0, Data.Length);
        }

        internal override int TotalSize()
        {
            return Data == null? 0 : Data.Length;
        }

        internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int pData)
        {
            // FixValues edits Data in place, so the adjusted bytes remain after saving.
            FixValues(SaveData.ObjectHeight, SaveData.FixPage);
            Workbook.Write(Data, Data.Length);
        }

        internal void FixValues(double ObjectHeight, bool FixPage)
        {
            if (SubrecordType == Ft.Scrollbar) //scrollbar
            {
                int max = GetWord(8);

                // A max outside -100 to 30000, e.g. 40000, becomes 100. The page and dx words
                // below are then raised to at least that max.
                if (max < -100 || max > 30000) 
                {
                    max = 100;
                    SetWord(8, 100);
                }

                if (GetWord(12) < max) SetWord(12, max); //page
                if (GetWord(14) > 65526) SetWord(14, 65526); //line  synchronize with spin.
                if (GetWord(16) < max) SetWord(16, max); //dx
                if (GetWord(18) > GetWord(22)) SetWord(18, GetWord(22));

                if (FixPage && ObjectHeight > 1.5)
                {
                    // E.g. a height of 51 points gives floor(51 / 12.75) = 4 in word 16.
                    int q = Convert.ToInt32(Math.Floor(ObjectHeight / 12.75));  //we need to calculate 4 * row height (in points) that should not exceed 32767; that gives us 32767/4/12.75 
                    SetWord(16, q);
                }
            }
        }

        public override Ft SubrecordType
        {
            get
            {
                // A record with no data reports Ft.End.
                if (Data == null) return Ft.End;

                return (Ft)BitOps.GetWord(Data, 0);
            }
        }

        internal override bool HasExternRefs()
        {
            return false;
        }

        internal int GetWord(int p)
        {
            return BitOps.GetWord(Data, p);
        }

        internal void SetWord(int p, int v)
        {
            BitOps.SetWord(Data, p, v);
        }

        internal void SetBoolWord(int p, int mask, bool value)
        {
            if (value) BitOps.SetWord(Data, p, BitOps.GetWord(Data, p) | mask);
            else BitOps.SetWord(Data, p, BitOps.GetWord(Data, p) & ~mask);
        }
        #endregion
    }
}
