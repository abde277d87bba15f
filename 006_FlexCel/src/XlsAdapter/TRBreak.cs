/*
 * Tracks break points while a record is written: each entry holds an id, a size and a running
 * total. Callers add entries, then step through them with IncCurrent, reading the current id, the
 * next entry's size and an absolute offset built from the total, a movable base and 4 bytes per
 * entry passed. The extra data comes in two forms, the one given and a copy whose first byte is
 * replaced.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	#region TRBreak
	internal	class TRBreak
	{
	
		public int Id;
		public int Size;
		public int AcumSize;

		public TRBreak()
		{
		}

	}

	#endregion
	#region TBreakList
	internal	class TBreakList
	{
		protected List<TRBreak> FList;
		private int CurrentPos;
		private long ZeroPos;
		private readonly byte[] FExtraData;
		private readonly byte[] FExtraData2;

		internal TBreakList(long aZeroPos, byte[] aExtraData)
		{
			FList = new List<TRBreak>();
			ZeroPos = aZeroPos;
			CurrentPos = 0;
			FExtraData = aExtraData;
			// The second buffer is a copy, so writing its first byte leaves the caller's array
			// unchanged.
			FExtraData2 = new byte[FExtraData.Length];
			Array.Copy(FExtraData, 0, FExtraData2, 0, FExtraData2.Length);
			if (FExtraData2.Length > 0)
				FExtraData2[0] = 0x81;
		}

		internal void Add(TRBreak a)
		{
			FList.Add(a);
		}

		internal void Insert(int index, TRBreak a)
		{
			FList.Insert(index, a);
		}

		protected void SetThis(TRBreak value, int index)
		{
			FList[index] = value;
		}

		internal TRBreak this[int index]
		{
			get
			{
				return FList[index];
			}
			set
			{
				SetThis(value, index);
			}
		}

		internal int Count
		{
			get
			{
				return FList.Count;
			}
		}

		internal void Add(int aId, int aSize)
		{
			TRBreak Break = new TRBreak();
			Break.Id = aId;
			Break.Size = aSize;
			// Every entry after the first also counts the extra data. With 8 bytes of extra data,
			// Add(1,100) then Add(2,50) gives sizes 100 and 58 and running totals 100 and 158.
			if (this.Count > 0) Break.Size = checked(Break.Size + FExtraData.Length);
			Break.AcumSize = Break.Size;
			if (this.Count > 0) {Break.AcumSize = checked(Break.AcumSize + this[Count - 1].AcumSize);}
			this.Add(Break);
		}

		internal long AcumSize()
		{
			if (CurrentPos >= this.Count || CurrentPos < 0) XlsMessages.ThrowException(XlsErr.ErrInternal);
			// With ZeroPos 1000 at position 1 of that example: 158 + 1000 + 4 = 1162.
			return checked(this[CurrentPos].AcumSize + ZeroPos + 4 * CurrentPos);
		}

		internal void AddToZeroPos(int Delta)
		{
			ZeroPos = checked(ZeroPos + Delta);
		}

		internal int CurrentId
		{
			get
			{
				if (CurrentPos >= this.Count || CurrentPos < 0) XlsMessages.ThrowException(XlsErr.ErrInternal);
				return (this[CurrentPos].Id);
			}
		}

		internal int CurrentSize
		{
			get
			{
				// Reads the size of the following entry, so it throws when the current entry is
				// the last one.
				if ((CurrentPos + 1) >= this.Count || (CurrentPos + 1) < 0) XlsMessages.ThrowException(XlsErr.ErrInternal);
				return this[CurrentPos + 1].Size;
			}
		}

		internal  void IncCurrent()
		{
			CurrentPos = checked(CurrentPos + 1);
		}

		internal int ExtraDataLen()
		{
			return FExtraData.Length;
		}

		internal byte[] GetExtraData
		{
			get
			{
				// The unchanged bytes serve only the first position; every later position gets the
				// modified copy.
				if (CurrentPos == 0) return FExtraData;
				else return FExtraData2;
			}

		}

	}
	#endregion
}
