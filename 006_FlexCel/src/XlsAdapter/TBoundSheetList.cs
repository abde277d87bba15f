/*
 * Keeps a workbook's sheet records, their names and an optional list of tab ids in step, and
 * writes them out. Records and names change together on load, insert and delete. The tab id list
 * is used only while its count equals the sheet count; CheckTabId clears it otherwise, and then
 * GetTabId falls back to position plus one and no tab id record is written. MaxTabId holds the
 * highest id handed out, so new sheets get unused ids.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal class TBoundSheetList
	{
		private TFutureStorage FutureStorage; //not part of object.
		private readonly TSheetNameList FSheetNames;
		private readonly TBoundSheetRecordList FBoundSheets;
		private readonly UInt32List FTabList;

        private UInt32 MaxTabId;

		internal TBoundSheetList()
		{
            FSheetNames = new TSheetNameList();
			FBoundSheets = new TBoundSheetRecordList();
			FTabList = new UInt32List();
			MaxTabId = 0;
		}

		internal TBoundSheetRecordList BoundSheets
		{
			get
			{
				return FBoundSheets;
			}
		}

		/// <summary>
		/// The name is registered with FBoundSheets.Count before the record is added, so the index
		/// given is the position the new record takes.
		/// </summary>
		internal void AddFromFile(TBoundSheetRecord aRecord)
		{
			FSheetNames.Add(null, 84, aRecord.SheetName, FBoundSheets.Count);

			FBoundSheets.Add(aRecord);
		}

		internal void SaveToStream(IDataStream DataStream, TSaveData SaveData)
		{
			FBoundSheets.SaveToStream(DataStream, SaveData, 133); //Boundsheet
		}

		internal void SaveToPxl(TPxlStream PxlStream, TPxlSaveData SaveData)
		{
			FBoundSheets.SaveToPxl(PxlStream, (int)PxlTag.TabWorksheets, SaveData);
		}

		internal void SaveRangeToStream(IDataStream DataStream, TSaveData SaveData, int SheetIndex)
		{
			if (SheetIndex >= BoundSheets.Count || SheetIndex < 0)
				XlsMessages.ThrowException(XlsErr.ErrExternSheetOutOfRange, SheetIndex, "SheetIndex", BoundSheets.Count - 1);  
			BoundSheets[SheetIndex].SaveToStream(DataStream, SaveData, 133);
		}

		internal long TotalSize()
		{
			return FBoundSheets.TotalSize;
		}

		internal long TotalRangeSize(int SheetIndex)
		{
			if (SheetIndex >= BoundSheets.Count || SheetIndex < 0)
				XlsMessages.ThrowException(XlsErr.ErrExternSheetOutOfRange, SheetIndex, "SheetIndex", BoundSheets.Count - 1);  
			return FBoundSheets[SheetIndex].TotalSize();
		}

		internal void InsertSheet(int BeforeSheet, int OptionFlags, string SheetName)
		{
			CheckTabId();
			if (FTabList.Count > 0)
			{
				MaxTabId++;
				FTabList.Insert(BeforeSheet, MaxTabId);

                // Past the limit the whole list is dropped; while it stays empty, later inserts
                // skip this block.
                if (FTabList.Count > XlsConsts.MaxTabIdUsedByExcel || MaxTabId > XlsConsts.MaxTabIdUsedByExcel)
				{
					FTabList.Clear();
					MaxTabId = 0;
				}
			}

            string UniqueName = FSheetNames.AddUniqueName(FBoundSheets, BeforeSheet, SheetName, BeforeSheet);
            FBoundSheets.Insert(BeforeSheet, new TBoundSheetRecord(BriefBoundSheetRec.Size, OptionFlags, UniqueName));
		}


		internal void DeleteSheet(int SheetIndex)
		{
			CheckTabId();
			if (FTabList.Count > 0)
			{
				FTabList.RemoveAt(SheetIndex);
			}

            // The name is removed before the record because its text is read from FBoundSheets at
            // SheetIndex.
            FSheetNames.DeleteSheet(FBoundSheets.GetSheetName(SheetIndex), FBoundSheets, SheetIndex);
            
			FBoundSheets.Delete(SheetIndex);
		}

		internal TSheetNameList SheetNames
		{
			get
			{
                return FSheetNames;
			}
		}

		internal void AddFutureStorage(TFutureStorageRecord R)
		{
			TFutureStorage.Add(ref FutureStorage, R);
		}

		private void CheckTabId()
		{
			if (FTabList.Count != BoundSheets.Count)
			{
				FTabList.Clear(); //The sheet order probably changed.
			}
		}

		internal void AddTabIdFromFile(TTabIdRecord TabId)
		{
			MaxTabId = 0;
			// Each id is a 16-bit word two bytes apart; words 1, 3, 2 give the list [1, 3, 2] and
			// MaxTabId 3. One id over the limit discards every id read so far.
			for (int i = 0; i < TabId.Data.Length; i += 2)
			{
				var r = (uint) BitOps.GetWord(TabId.Data, i);
				if (r > XlsConsts.MaxTabIdUsedByExcel)
				{
					//It seems Excel will garbage TabId if one of them is above 32766. We just ignore it it.
					MaxTabId = XlsConsts.MaxTabIdUsedByExcel;
					FTabList.Clear();
					return;
				}
				FTabList.Add(r);
				if (r > MaxTabId) MaxTabId = r;
			}
		}

		/// <summary>
		/// Unlike the record overload, MaxTabId is not reset, so ids can be added one at a time.
		/// </summary>
		internal void AddTabIdFromFile(uint r)
		{
			FTabList.Add(r);
			if (r > MaxTabId) MaxTabId = r;
		}

		internal long TabIdsTotalSize()
		{
			CheckTabId();
			if (FTabList.Count == 0 || FTabList.Count != FBoundSheets.Count) 
				return 0; 
			// Header plus two bytes per id, matching what SaveTabIds writes; three sheets give
			// HeaderSize + 6.
			return TTabIdRecord.HeaderSize + 2 * FTabList.Count;
		}

		internal int GetTabId(int i)
		{
			CheckTabId();
			if (i >= FTabList.Count) return i+1;
			return unchecked((int)FTabList[i]);
		}

		internal void SaveTabIds(IDataStream DataStream)
		{
			CheckTabId();
			if (FTabList.Count == 0 || FTabList.Count != FBoundSheets.Count) return;

			DataStream.WriteHeader((ushort)317, (ushort)(2 * FTabList.Count));

			for (int i = 0; i < FTabList.Count; i++)
			{
				DataStream.Write16(unchecked((ushort)FTabList[i]));
			}
		}
	}
}
