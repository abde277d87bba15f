/*
 * Reads and writes the string layout of BIFF records. A string starts with a character count of 8
 * or 16 bits, or one supplied by the caller. An option byte follows: bit 0 selects one or two
 * bytes per character, bit 3 adds a 16-bit count of sRTFEntrySize-byte entries, and bit 2 adds a
 * 32-bit extra size. The characters come next, then those extra blocks. GetStrLen and
 * GetSimpleString measure and decode this layout, and ReadStr follows a string across ContinueRec
 * records. The BIFF5 helpers decode code-page strings and can rebuild them as BIFF8 strings.
 */
using System;
using System.Text;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal static class StrOps
	{
		#region Get Size
		/// <summary>
		/// Returns the full byte size of the string, including header, characters and extra blocks.
		/// For example, a 16-bit length of 5 with flag 0x09 and an entry count of 2 gives 5 header
		/// bytes, plus 5&lt;&lt;1 = 10 character bytes, plus 2*sRTFEntrySize.
		/// </summary>
		internal static long GetStrLen(bool Length16Bit, byte[] PData, int tPos, bool UseExtStrLen, long ExtStrLen)
		{
			int i = tPos;

			long tLen = 0;
			if (UseExtStrLen) tLen = ExtStrLen;
			else
			{
				if (Length16Bit)
				{
					tLen = BitOps.GetWord (PData, i);
					i += 2;
				}
				else
				{
					tLen = PData[i];
					i += 1;
				}
			}
			byte tFlag = PData[i]; i+= 1;

			byte pCharLenBytes = (byte) (tFlag & 1);

			long pDataEx = 0;

			if ((tFlag & 0x8) == 0x8)
			{
				pDataEx = BitOps.GetWord (PData, i);
				i += 2;
			}

			long pData2Ex = 0;

			if ((tFlag & 0x4)==0x4)
			{
				pData2Ex = BitOps.GetCardinal (PData, i);
				i += 4;
			}
			return i - (long) tPos + ((tLen) << pCharLenBytes) + pDataEx * TExcelString.sRTFEntrySize + pData2Ex;
		}

		/// <summary>
		/// Writes one byte per character. It returns false at the first character above 255, and
		/// the bytes written before that character stay in data.
		/// </summary>
		internal static bool CompressUnicode(string s, byte[] data, int startPos)
		{
			for(int i = 0; i < s.Length; i++)
			{
				if (s[i] <= 255) data[i+startPos] = (byte)s[i];
				else return false;
			}
			return true;
		}

		/// <summary>
		/// Unlike CompressUnicode, this writes every position and puts a space where a character
		/// does not fit in one byte. The result reports whether any character was replaced.
		/// </summary>
		internal static bool CompressBestUnicode(string s, byte[] data, int startPos)
		{
			bool allEncoded = true;
			for(int i = 0; i < s.Length; i++)
			{
				if (s[i] <= 255) data[i+startPos] = (byte)s[i];
				else 
				{
					data[i+startPos] = (byte)' ';
					allEncoded = false;
				}
			}

			return allEncoded;
		}

		internal static bool IsWide(string s)
		{
			for(int i = 0; i < s.Length; i++)
			{
				if (s[i] > 255) return true;
			}
			return false;
		}
		#endregion

		/// <summary>
		/// len is cut back to the bytes available after start. Each byte becomes the character with
		/// the same code, from 0 to 255.
		/// </summary>
		internal static string UnCompressUnicode(byte[] data, int start, int len)
		{
			if (len + start > data.Length) len = data.Length - start;
			StringBuilder sb = new StringBuilder(len); 
			sb.Length = len;
			for (int i = 0; i < len; i++) sb[i] = (char)data[i+start];
			return sb.ToString();
		}

		#region GetString
		internal static void GetSimpleString(bool Length16Bit, byte[] Pdata, int tPos, bool UseExtStrLen, long ExtStrLen, out string St, out long StSize)
		{
			int i = tPos;

			long tLen = 0;
			if (UseExtStrLen) tLen = ExtStrLen;
			else
			{
				if (Length16Bit)
				{
					tLen = BitOps.GetWord(Pdata, i);
					i += 2;
				}
				else
				{
					tLen = Pdata[i];
					i += 1;
				}
			}
			// When the count prefix ends the buffer, the result is an empty string whose size
			// covers only the prefix.
			if (i >= Pdata.Length) 
			{
				St = "";
				StSize = i - tPos;
				return;
			}

			byte tFlag = Pdata[i]; i += 1;

			byte pCharLenBytes = (byte)(tFlag & 0x1);

		
			long pDataEx = 0;
			if ((tFlag & 8) == 8 && Pdata.Length > i + 2 ) //It might not exist.
			{
				pDataEx = BitOps.GetWord(Pdata, i);
				i += 2;
			}

			long pData2Ex = 0;
			if ((tFlag & 4) == 4 && Pdata.Length > i + 4  ) //It might not exist.
			{
				pData2Ex = BitOps.GetCardinal(Pdata, i);
				i += 4;
			}

			// StSize covers the extra blocks as well as the characters, so a caller can advance
			// past the whole stored string even though St holds only the text.
			StSize = i - tPos + ((tLen) << pCharLenBytes) + pDataEx * TExcelString.sRTFEntrySize + pData2Ex;

			if (pCharLenBytes == 0)
			{
				St = UnCompressUnicode(Pdata, i, (int)tLen);
			}
			else
			{
				St = System.Text.Encoding.Unicode.GetString(Pdata, i, (int)tLen*2);
			}
		}
		#endregion

		/// <summary>
		/// Appends characters to Data until it holds StrLen of them. When a record runs out, it
		/// moves aRecord and aPos into the next ContinueRec, whose first byte is a new option byte.
		/// ActualOptionFlags gets bit 0 set the first time a continuation switches to two-byte
		/// characters.
		/// </summary>
		internal static void ReadStr(ref TxBaseRecord aRecord, ref int aPos, System.Text.StringBuilder Data, byte OptionFlags0, ref byte ActualOptionFlags, int StrLen) 
		{
			byte OptionFlags;
			OptionFlags = OptionFlags0;
			bool OneMoreRecord;
			do
			{
				byte OptionFlags2;
				int MaxLen;
				int BytesInPrev;
				OptionFlags2 = OptionFlags;
				BytesInPrev = aRecord.DataSize - aPos;
				//needed error checking
				if (BytesInPrev < 0) 
					XlsMessages.ThrowException(XlsErr.ErrStringContinueOutOfBoundary);
				if (BytesInPrev == 0 && StrLen > 0) 
				{
					aPos = 0;
					if (aRecord.ContinueRec == null) 
						XlsMessages.ThrowException(XlsErr.ErrStringContinueRecordExpected);
					aRecord = aRecord.ContinueRec;
					OptionFlags2 = aRecord.Data[0];
					aPos = 1;
					if ((OptionFlags2 & 0x1) == 0x1 && ((ActualOptionFlags & 0x1) == 0x0)) 
					{
						ActualOptionFlags = (byte)(OptionFlags | 0x1);
					}
				}
				BytesInPrev = aRecord.DataSize - aPos;
				// MaxLen is the number of bytes still needed: the remaining characters times 1 or
				// 2, depending on bit 0 of the current option byte.
				if ((OptionFlags2 & 0x1) == 0x0)
					MaxLen = (StrLen - Data.Length) ;
				else
					MaxLen = (StrLen - Data.Length) * 2;
				int NumBytesToRead;
				if (MaxLen > BytesInPrev)
					NumBytesToRead = BytesInPrev; 
				else 
					NumBytesToRead = MaxLen;

				if ((OptionFlags2 & 0x1) == 0x0)
					Data.Append(UnCompressUnicode(aRecord.Data, aPos, NumBytesToRead));
				else
					Data.Append(System.Text.Encoding.Unicode.GetString(aRecord.Data, aPos, NumBytesToRead));

				aPos += NumBytesToRead;
				// Another record is needed when this one held fewer bytes than required. For
				// example, with StrLen 10, one-byte characters and 4 bytes left, 4 characters are
				// read and the next pass needs 6.
				OneMoreRecord = MaxLen > BytesInPrev;
				OptionFlags = OptionFlags2;
			}
			while (OneMoreRecord);
		}

		#region Convert to Biff 8
		internal static string GetBiff5String(bool Is16Bit, byte[] Data, int Start, System.Text.Encoding Enc)
		{
			int StrLen;
			int Pos;
			if (Enc == null)
			{
				//We are loading a flx file.
				string ss;
				long sss;
				GetSimpleString(Is16Bit, Data, Start, false, 0, out ss, out sss);
				return ss;
			}

			// Unlike GetSimpleString, this reads no option byte. The prefix counts bytes, and Enc
			// decodes them.
			if (Is16Bit)
			{
				StrLen = BitOps.GetWord(Data, Start);
				Pos = Start + 2;
			}
			else
			{
				StrLen = Data[Start];
				Pos = Start + 1;
			}

			return Enc.GetString(Data, Pos, StrLen);
		}

		/// <summary>
		/// Gets a string in ANSI encoding, given len.
		/// </summary>
		/// <param name="Start">Start of the STRING, not including lenght byte.</param>
		internal static string GetBiff5String(bool Is16Bit, byte[] Data, int Start, int Len, System.Text.Encoding Enc)
		{
			if (Enc == null)
			{
				string ss;
				long sss;
				GetSimpleString(Is16Bit, Data, Start, true, Len, out ss, out sss);
				return ss;

			}
			return Enc.GetString(Data, Start, Len);
		}

		internal static byte[] GetBiff8StringFromBiff5(bool Is16Bit, byte[] Data, int start, System.Text.Encoding TmpCodepage)
		{
			return GetBiff8StringFromBiff5(Is16Bit, Data, start, start, TmpCodepage);
		}

		internal static byte[] GetBiff8StringFromBiff5(bool Is16Bit, byte[] Data, int startresult, int startdata, System.Text.Encoding TmpCodepage)
		{
			//not allocate memory for formats nor for sst
			if (Data.Length == 0) return Data;

			string x = GetBiff5String(Is16Bit, Data, startdata, TmpCodepage);
			TExcelString aStr = new TExcelString(TStrLenLength.ls16BitLength, x, null, false);
			// The new buffer keeps the first startresult bytes of Data unchanged, then holds the
			// string re-encoded with a 16-bit length. The string is read from startdata, which can
			// differ from startresult.
			byte[] NewData = new byte[startresult + aStr.TotalSize()];
			Array.Copy(Data, 0, NewData, 0, startresult);
			aStr.CopyToPtr(NewData, startresult);
			return NewData;
		}
		#endregion

	}

}
