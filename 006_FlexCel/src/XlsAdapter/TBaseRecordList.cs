/*
 * Holds an ordered list of records and sends every insert, replacement, removal and clear through
 * the virtual OnAdd and OnDelete hooks, so subclasses can keep their own side data in step with
 * the list. Entries may be null, and sizing and saving skip them. CopyFrom clones each record of
 * another list using the sheet info and appends the clones. Saving writes the records in list
 * order to either a BIFF8 stream or a Pxl stream.
 */
using System;
using FlexCel.Core;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace FlexCel.XlsAdapter
{
	internal class TBaseRecordList<T>: ISaveBiff8 where T: TBaseRecord
	{
		/// <summary>
		/// Ordered backing store. Subclasses can read it directly, but changes should go through
		/// the methods here so the hooks fire.
		/// </summary>
		protected readonly List<T> FList;

		#region Constructors
		internal TBaseRecordList()
		{
			FList = new List<T>();
		}

		#endregion

		#region Methods, Indexers, Properties

		[SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "We want the param name to be an int.")]
		internal void Add(T a)
		{
			FList.Add(a);
			// The record was appended, so its position is the last index.
			OnAdd(a, Count -1);
		}

		internal void Insert(int index, T a)
		{
			FList.Insert(index, a);
			OnAdd(a, index);
		}
		
		/// <summary>
		/// Replacing a slot counts as a delete of the old record followed by an add of the new one,
		/// and a null on either side skips that hook.
		/// </summary>
		protected void SetThis(T value, int index)
		{
			if (FList[index] != null) OnDelete(FList[index], index);
			FList[index] = value;
			if (value != null) OnAdd(value, index);
		}

		[SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "We want the param name to be an int.")]
		internal T this[int index]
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

		internal virtual void Delete(int Index)
		{
            // The hook runs before removal, so it still sees the record at Index.
            OnDelete(FList[Index], Index);
			FList.RemoveAt(Index);
		}

		internal virtual void OnAdd(T r, int index)
		{
		}

        internal virtual void OnDelete(T r, int index)
		{
		}

		internal int Count
		{
			get {return FList.Count;}
		}

		public virtual void Clear()
		{
			// Hooks fire from the last index down, and each call gets the index its record holds
			// at that moment.
			for (int i = Count - 1; i >= 0; i--) OnDelete(FList[i], i);
			FList.Clear();
		}


		#endregion

		protected virtual T CloneRecord(T br, TSheetInfo SheetInfo)
		{
			return (T)TBaseRecord.Clone(br, SheetInfo);
		}

		internal virtual void CopyFrom(TBaseRecordList<T> aBaseRecordList, TSheetInfo SheetInfo)
		{
			if (aBaseRecordList != null)
			{
				// Copying a list into itself would grow it while it is being read, so that case
				// throws an internal error.
				if (aBaseRecordList.FList == FList)
					XlsMessages.ThrowException(XlsErr.ErrInternal);

				// Reserves room for all the clones in one step instead of growing the list during
				// the loop.
				FList.Capacity += aBaseRecordList.Count;
				for (int i = 0; i < aBaseRecordList.Count; i++)
				{
					T newRecord = CloneRecord(aBaseRecordList[i], SheetInfo);
					FList.Add(newRecord);
					OnAdd(newRecord, i);
				}
			}
		}


		#region ISaveBiff8 Members
		internal virtual long TotalSize
		{
			get
			{
				int TotalSize = 0;
				// Sums each non-null record's TotalSize. The next property sums TotalSizeNoHeaders
				// instead.
				for (int i = Count - 1; i >= 0; i--)
				{
					T abr = FList[i];
					if (abr != null) TotalSize += abr.TotalSize();
				}
				return TotalSize;
			}
		}

		internal virtual long TotalSizeNoHeaders
		{
			get
			{
				int TotalSize = 0;
				for (int i = Count - 1; i >= 0; i--)
				{
					T rr = FList[i];
					if (rr != null) TotalSize += rr.TotalSizeNoHeaders();
				}
				return TotalSize;
			}
		}

		public virtual void SaveToStream(IDataStream DataStream, TSaveData SaveData, int Row)
		{
			for (int i = 0, count = FList.Count; i < count; i++)
			{
				T rr = FList[i];
				if (rr != null) rr.SaveToStream(DataStream, SaveData, Row);
			}
		}
		#endregion

        public virtual void SaveToPxl(TPxlStream PxlStream, int Row, TPxlSaveData SaveData)
        {
            for (int i = 0, count = FList.Count; i < count; i++)
            {
                T rr = FList[i];
                if (rr != null) rr.SaveToPxl(PxlStream, Row, SaveData);
            }
        }
    }
}
