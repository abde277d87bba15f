//See dcoumentation in TxlsWorkbook class

using System;
using System.Text;
using System.Diagnostics;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Wraps the raw bytes of an extended style record, reading flags, category, built-in id, name
	/// and XF properties at fixed offsets in Data. The Name setter rebuilds the whole buffer.
	/// </summary>
	internal class TStyleExRecord: TxBaseRecord
	{
        internal TStyleExRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
            : base(aId, aData, aContinueRec)
        {
        }


        /// <summary>
        /// Flag bits live in byte 0x0a: bit 0 (0x01) is read here, 0x04 by Hidden and 0x08 by
        /// CustomBuitIn.
        /// </summary>
        internal bool IsBuiltIn
        {
            get
            {
                return (Data[0x0a] & 0x01) != 0;
            }
        }

        internal bool Hidden
        {
            get
            {
                return (Data[0x0a] & 0x04) != 0;
            }
        }

        internal bool CustomBuitIn
        {
            get
            {
                return (Data[0x0a] & 0x08) != 0;
            }
        }

        internal byte Category
        {
            get
            {
                return Data[0x0b];
            }
        }

        internal byte BuiltInId
        {
            get
            {
                return Data[0x0c];
            }
        }

		internal byte[] XFProps
		{
			get
			{
			    // The word at 0x0e counts name characters; doubling it gives UTF-16 bytes. The
			    // name starts at 0x10, so a 4-character name puts the XF data at 0x18.
			    int NameLen = GetWord(0x0e) * 2;
			    int XfStart = 0x10 + NameLen;
                
				// A copy of every byte after the name is returned only when at least 4 bytes
				// remain; otherwise the result is null.
				if (XfStart < Data.Length && Data.Length - XfStart >= 4)
				{
					byte[] buff = new byte[Data.Length - XfStart];
					Array.Copy(Data, XfStart, buff, 0, buff.Length);
					return buff;
				}
				return null;
			}
		}

        internal string Name
        {
            get
            {
                int NameLen = GetWord(0x0e) * 2;
                return Encoding.Unicode.GetString(Data, 0x10, NameLen);
            }
            set
            {
                // The new buffer is the old size minus the old name bytes plus the new ones. The
                // 0x0e header bytes are copied, the new character count and name are written, then
                // the trailing bytes are shifted to follow the new name.
                int NameLen = GetWord(0x0e) * 2;
              
                byte[] unicodeName = Encoding.Unicode.GetBytes(value);
                byte[] NewData = new byte[Data.Length - NameLen + unicodeName.Length];
                Array.Copy(Data, 0, NewData, 0, 0x0e);
                BitOps.SetWord(NewData, 0x0e, unicodeName.Length / 2);
                Array.Copy(unicodeName, 0, NewData, 0x10, unicodeName.Length);
                // The bytes after the name must keep the same length in both buffers, or the final
                // copy would misplace them.
                Debug.Assert(Data.Length - 0x10 - NameLen == NewData.Length - 0x10 - unicodeName.Length);
                Array.Copy(Data, 0x10 + NameLen, NewData, 0x10 + unicodeName.Length, Data.Length - 0x10 - NameLen);
                Data = NewData;
            }
        }
	}
}
