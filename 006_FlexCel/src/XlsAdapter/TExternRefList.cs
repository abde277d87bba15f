/*
 * Holds EXTERNSHEET entries, each a SUPBOOK index plus a first and last sheet. Load reads a 16-bit
 * count and then three 16-bit words per entry. SaveToStream writes them back as one EXTERNSHEET
 * record followed by as many CONTINUE records as needed. TotalSize returns exactly the bytes that
 * SaveToStream writes: a 4-byte header per record, the 2-byte count and 6 bytes per entry.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	#region TExternSheetRecord
	internal class TExternSheetRecord: TxBaseRecord
	{
		internal TExternSheetRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{
		}
	}
	#endregion

	#region TExternRef
	internal class TExternRef
	{
		internal ushort SupBookRecord;
		internal int FirstSheet;
		internal int LastSheet;


		internal TExternRef(int aSupBookRecord, int aFirstSheet, int aLastSheet)
		{
			// The cast keeps only the low 16 bits of the SUPBOOK index, the width SaveToStream
			// writes.
			SupBookRecord = (ushort)aSupBookRecord;
			FirstSheet = aFirstSheet;
			LastSheet = aLastSheet;
		}

		internal void SaveToStream(IDataStream DataStream, TSaveData SaveData)
		{
			DataStream.Write16(SupBookRecord);
			DataStream.Write16((ushort)FirstSheet);
			DataStream.Write16((ushort)LastSheet);
		}
	}
	#endregion

	#region TSupBookRecordList
	internal class TSupBookRecordList: TBaseRecordList<TSupBookRecord>
	{
		public TSupBookRecordList(): base()
		{
		}

		internal override long TotalSize
		{
			get
			{
			    // The sum is just the records' own sizes, with no extra bytes added.
			    long size = 0;
				for (int i = 0; i < Count; i++)
					size += this[i].TotalSize();//SheetName and references are inside SupBook record.

				return size;
			}
		}
	}
	#endregion

	#region TExternRefList
	internal class TExternRefList
	{
		/// <summary>
		/// Entries in file order; a position here is the index that Add returns.
		/// </summary>
		protected List<TExternRef> FList;

		internal TExternRefList()
			: base()
		{
			FList = new List<TExternRef>();
		}

		internal int Add(TExternRef a)
		{
			FList.Add(a);
			return FList.Count - 1;
		}

		internal void Insert(int index, TExternRef a)
		{
			FList.Insert(index, a);
		}

		internal TExternRef this[int index]
		{
			get
			{
				return FList[index];
			}

			set
			{
				FList[index] = value;
			}

		}

		internal int Count
		{
			get
			{
				return FList.Count;
			}
		}

		internal void Load(TExternSheetRecord aRecord)
		{
			// The first word is the entry count, so reading starts at offset 2.
			int Len = BitOps.GetWord(aRecord.Data, 0);
			int Start = 2;
			TxBaseRecord RecordToRead = aRecord;
			byte[] Wordbuff = new byte[2];
			byte[] Wordbuff2 = new byte[2];
			byte[] Wordbuff3 = new byte[2];
			for (int i = 0; i < Len; i++)
			{
				// RecordToRead and Start are passed by ref so each read continues where the
				// previous one stopped.
				BitOpsXls.ReadMem(ref RecordToRead, ref Start, Wordbuff);
				BitOpsXls.ReadMem(ref RecordToRead, ref Start, Wordbuff2);
				BitOpsXls.ReadMem(ref RecordToRead, ref Start, Wordbuff3);
				Add(new TExternRef(BitConverter.ToUInt16(Wordbuff, 0), BitConverter.ToUInt16(Wordbuff2, 0), BitConverter.ToUInt16(Wordbuff3, 0)));
			}
		}

		const int MaxSize = 8064;
		/// <summary>
		/// 8064 / 6 = 1344 entries fit in one record.
		/// </summary>
		const int MaxElementsInContinue = (MaxSize) / 6;
		internal void SaveToStream(IDataStream DataStream, TSaveData SaveData)
		{
			if (Count == 0)
				return;

			// For example, Count 1344 gives 0 continues, while 1345 gives 1 continue holding a
			// single entry.
			int NrOfContinues = (Count - 1) / MaxElementsInContinue;

			for (int i = 0; i <= NrOfContinues; i++)
			{
				int MaxElementsInThisRecord = MaxElementsInContinue;
				if (i < NrOfContinues) MaxElementsInThisRecord = MaxElementsInContinue;
				else MaxElementsInThisRecord = Count - NrOfContinues * MaxElementsInContinue;
				int RecSize = MaxElementsInThisRecord * 6;

				int RecType = TBaseRecord.CONTINUE;
				if (i == 0)
				{
					RecType = TBaseRecord.EXTERNSHEET;
					// Only the first record also carries the 2-byte entry count.
					RecSize += 2;
				}

				DataStream.WriteHeader((ushort)RecType, (ushort)RecSize);
				if (i == 0)
					DataStream.Write16((ushort)Count);

				for (int j = i * MaxElementsInContinue; j < i * MaxElementsInContinue + MaxElementsInThisRecord; j++)
					FList[j].SaveToStream(DataStream, SaveData);
			}
		}
		internal long TotalSize()
		{
			if (Count == 0)
				return 0;

			// For example, Count 1345 gives 2 + 2 * 4 + 8070 = 8080 bytes.
			return 2 + ((Count - 1) / MaxElementsInContinue + 1) * 4 + 6 * Count;
		}
	}
	#endregion
}
