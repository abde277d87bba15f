/*
 * Builds and reads EXTERNNAME records as raw byte arrays. The static factories encode the name
 * with an 8-bit length prefix at offset 6, put either a flags word at offset 0 or a sheet index at
 * offset 4, and wrap the bytes in a record. The properties read those same offsets back.
 * TSheetRange only pairs a first and a last sheet number, and TExternNameRecordList is a typed
 * record list with no behaviour of its own.
 */
using FlexCel.Core;


namespace FlexCel.XlsAdapter
{
	#region TSheetRange
	/// <summary>
	/// Plain value pair holding an inclusive-looking first/last sheet span; the constructor just
	/// copies both numbers.
	/// </summary>
	internal struct TSheetRange
	{
		internal int FirstSheet;
		internal int LastSheet;

		internal TSheetRange(int aFirstSheet, int aLastSheeet)
		{
			FirstSheet = aFirstSheet;
			LastSheet = aLastSheeet;
		}
	}
	#endregion

	#region TExternNameRecord
	internal class TExternNameRecord: TxBaseRecord
	{
		internal TExternNameRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{}

		internal static TExternNameRecord CreateAddin(string Name)
		{
			TExcelString AddinName = new TExcelString(TStrLenLength.Bit8, Name, null, false);
			// The buffer is 26 bytes longer than the encoded name, so the end-relative writes
			// below land in the space after the name.
			byte[] Data = new byte[26 + AddinName.TotalSize()];
			// A new array is all zeros, so any byte not written below stays 0; the name starts at
			// offset 6.
			AddinName.CopyToPtr(Data, 6);
			Data[Data.Length - 8 - 2] = 0; // name definition size.
			Data[Data.Length - 12 - 4] = 0; //Cce (4 bytes)
			Data[Data.Length - 16 - 4] = 0; // fFmla;
			Data[Data.Length - 20] = 1; //fBuiltIn;

			return new TExternNameRecord(TBaseRecord.EXTERNNAME, Data, null);
		}

		internal static TExternNameRecord CreateExternName(int SheetIndex, string Name)
		{
			TExcelString ExternName = new TExcelString(TStrLenLength.Bit8, Name, null, false);
			byte[] Data = new byte[8 + ExternName.TotalSize()];
			// The sheet index is written as a 16-bit word at offset 4, where SheetIndexInOtherFile
			// reads it back.
			BitOps.SetWord(Data, 4, SheetIndex);
			ExternName.CopyToPtr(Data, 6);
			Data[Data.Length - 4] = 0; //Cce (4 bytes)
			Data[Data.Length - 8 - 2] = 0; // name definition size.

			return new TExternNameRecord(TBaseRecord.EXTERNNAME, Data, null);
		}

		internal static TExternNameRecord CreateOleLink(string Name, bool Icon, bool Advise, bool PreferPic)
		{
			// Flags are combined as an int, but the cast to ushort below keeps only the low 16
			// bits, so 0xE0000, 0x200000, 0x400000 and 0x1000000 drop out. For example, Advise
			// true and PreferPic false gives 0x2 | 0x4000 | 0x8000 = 0xC002.
			int NameFlags = 0x2 | (Advise? 0x4000: 0);
			int ImageType;
			if (PreferPic) ImageType = 0x00004000; else ImageType = 0x00008000;
			ushort netNameFlags = (ushort)(NameFlags | ImageType | 0xE0000 | 0x200000 | 0x400000 | (Icon? 0x1000000: 0));
			TExcelString ExternName = new TExcelString(TStrLenLength.Bit8, Name, null, false);

			byte[] Data = new byte[8 + ExternName.TotalSize()];
			// The flags word goes at offset 0 and the name at offset 6, where Name reads it.
			BitOps.SetWord(Data, 0, (short)(netNameFlags));
			ExternName.CopyToPtr(Data, 6);

			return new TExternNameRecord(TBaseRecord.EXTERNNAME, Data, null);
		}

		internal static TExternNameRecord CreateDdeLink(string Name, bool Ole, bool Advise, bool PreferPic)
		{
			// Advise and PreferPic both set 0x4000, so either one turns on the same bit. For
			// example, Ole true with Advise true gives 0x4000 | 0x8000 = 0xC000 after the ushort
			// cast.
			int NameFlags = 0x0 | (Advise? 0x4000: 0) | (PreferPic? 0x00004000: 0);
			int ImageType;
			if (!Ole) ImageType = 0x00000000; else ImageType = 0x00008000;
			ushort netNameFlags = (ushort)(NameFlags | ImageType | 0xE0000 | 0x200000 | 0x400000);
			TExcelString ExternName = new TExcelString(TStrLenLength.Bit8, Name, null, false);

			byte[] Data = new byte[8 + ExternName.TotalSize()];
			// Same layout as an OLE link: the flags word at offset 0 and the name at offset 6.
			BitOps.SetWord(Data, 0, (short)(netNameFlags));
			ExternName.CopyToPtr(Data, 6);

			return new TExternNameRecord(TBaseRecord.EXTERNNAME, Data, null);
		}

		internal int OptionFlags
		{
			get
			{
				return GetWord(0);
			}
		}

		internal bool IsDdeLink
		{
			get
			{
				// True only when bits 13 to 15 of the flags word are all clear. For example,
				// 0x0002 gives true and 0xC002 gives false.
				return (OptionFlags & 0xE000) == 0;
			}
		}
		internal int SheetIndexInOtherFile
		{
			get
			{
				return GetWord(4);
			}
		}

		internal string Name
		{
			get
			{
				string s;
				long L;
				// The name starts at offset 6 for every kind of record: its length byte, then the
				// flag byte and the text.
				StrOps.GetSimpleString(false, Data, 6, false, NameLength, out s, out L);
				return s;
			}
		}

		internal int NameLength
		{
			get
			{
				// The length is a single byte, so a name read through Name can have at most 255
				// characters.
				return Data[6];
			}
		}
	}
	#endregion

	#region TExternNameRecordList
	/// <summary>
	/// Typed list of EXTERNNAME records; all behaviour comes from TBaseRecordList.
	/// </summary>
	internal class TExternNameRecordList: TBaseRecordList<TExternNameRecord>
	{
		public TExternNameRecordList(): base()
		{
		}
	}
	#endregion
}
