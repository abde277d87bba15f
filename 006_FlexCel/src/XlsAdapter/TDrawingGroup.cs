using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Owns the workbook-wide drawing container, whose records may span several main records and
	/// their continuations.
	/// </summary>
	internal class TDrawingGroup 
	{
		#region Variables
		private TEscherContainerRecord FDggContainer = null; //Dgg Container.
		private TEscherDwgGroupCache FRecordCache;
		private readonly Xlr MainRecordId;
		private readonly byte[] ExtraData;
		#endregion

		#region DrawingGroup
		internal TDrawingGroup(Xlr aMainRecordId, int ExtraDataSize)
		{
			FRecordCache = new TEscherDwgGroupCache();
			MainRecordId = aMainRecordId;
			ExtraData = new byte[ExtraDataSize];
			// The preheader is filled only when the main record uses one; ExtraDataSize 0 means
			// none.
			if (ExtraData.Length > 0)
			{
				ExtraData[0] = 1;
				ExtraData[2] = 0xCF;
				ExtraData[3] = 0x0F;
			}
		}
		#endregion

		#region Properties
		
		internal TEscherDwgGroupCache RecordCache
		{
			get
			{
				return FRecordCache;
			}
		}
		#endregion

		#region Methods
		internal void Clear()
		{
			FDggContainer = null;
			FRecordCache = new TEscherDwgGroupCache();
		}

		internal bool HeaderImage
		{
			get
			{
				// A preheader longer than 9 bytes is what marks this group as a header-image
				// group.
				return ExtraData.Length > 9; 
			}
		}

		internal void LoadFromStream(ExcelFile xls, TBaseRecordLoader RecordLoader, TBaseDrawingGroupRecord First, bool ChartCoords)
		{
			TEscherDwgCache DwgCache = new TEscherDwgCache(-1, null, null, null, null, null, null, null, null,null);
			// Only one container per workbook may be loaded; calling this a second time throws.
			if (FDggContainer != null) XlsMessages.ThrowException(XlsErr.ErrInternalMultipleDgContainers);

			int FirstInd = 0;  //We are pointing always to the first byte of the record in case we don't know if we will find some more data in the drawing stream. //point to the data, after record header.

			TxBaseRecord CurRecord = First;
			TxBaseRecord PreviousRecord = First;

			byte[] preHeader = new byte[ExtraData.Length];
			BitOpsXls.ReadMem(ref CurRecord, ref FirstInd, preHeader); //The first 8 bytes are preheader, and that's outside drawing group.

			TEscherRecordHeader Header = new TEscherRecordHeader();
			BitOpsXls.ReadMem(ref CurRecord, ref FirstInd, Header.Data); //first 8 bytes are preheader and part of excel structure.
			FDggContainer = new TEscherContainerRecord(Header, FRecordCache, DwgCache, null);
			while (!FDggContainer.Loaded())
			{
				// When the current record is used up, reading moves on to the next one and skips
				// its preheader.
				if (CurRecord.ContinueRec == null && FirstInd == CurRecord.DataSize)
				{
					PreviousRecord = RecordLoader.LoadxBaseRecord();

					if (MainRecordId == Xlr.MSODRAWINGGROUP)
					{
						// A record with another id does not continue this one, so it is
						// cleared.
						if (PreviousRecord.Id != (int)Xlr.MSODRAWINGGROUP) PreviousRecord = null;
					}
					else
					{
						if (PreviousRecord.Id != (int)Xlr.MSODRAWING) PreviousRecord = null;
					}

					if (PreviousRecord == null) XlsMessages.ThrowException(XlsErr.ErrInternalEmptyDgContainerStream);
					CurRecord = PreviousRecord;
					// The read position is set again here because ReadMem may leave it unclear
					// after it finishes.
					FirstInd = ExtraData.Length; // We just got at the end of the record when scanning for TBStoreEntries. The reason we do this is because readmem may leave pointers in an undetermined state when finished.
				}
				TEscherLoader.LoadContainerRecord(xls, FDggContainer, ref CurRecord, ref FirstInd, HeaderImage, ChartCoords, RecordLoader, FRecordCache, DwgCache);
			}
		}

		internal TEscherBStoreRecord BStore
		{
			get
			{
				if (RecordCache == null) return null;
				return RecordCache.BStore;
			}
		}

		internal void SaveToStream(IDataStream DataStream, TSaveData SaveData)
		{
			if (FDggContainer == null) return; //there are no images.
			TBreakList breakList = new TBreakList(DataStream.Position, ExtraData);
			int recStartPos = 0;
			int MaxSize = ExtraData.Length;
			int recType = (int)MainRecordId;
			// Largest data size per record before a split: 8224 for the group, 8196 otherwise.
			int recContSize = (int)MainRecordId == (int)Xlr.MSODRAWINGGROUP? 8224: 8196;
			FDggContainer.SplitRecords(SaveData.Globals.Workbook, ref recStartPos, ref MaxSize, ref recType, breakList, recContSize, ExtraData.Length);
			// Closes the break list with the end position of the last record.
			breakList.Add(0, recStartPos);
			FDggContainer.SaveToStream(DataStream, SaveData, breakList);
		}

		internal long TotalSize(ExcelFile xls)
		{
			if (FDggContainer == null) return 0;
			int recStartPos = 0;
			// SplitRecords adds to MaxSize, so after the call it holds the total size including
			// the preheader.
			int MaxSize = ExtraData.Length; //extra data has the preheader size....
			int recType = (int)MainRecordId;
			FDggContainer.SplitRecords(xls, ref recStartPos, ref MaxSize, ref recType, null, 0, ExtraData.Length);
			return MaxSize;
		}

		internal void AddDwg()
		{
		}
		
		/// <summary>
		/// Builds any missing parts the container needs before shapes are added, in the order Dgg,
		/// BStore, OPT and then SplitMenu last.
		/// </summary>
		internal void EnsureDwgGroup()
		{
			TEscherDwgCache DwgCache = new TEscherDwgCache(-1, null, null, null, null, null, null, null, null,null);
			if (FDggContainer == null)
			{
				TEscherRecordHeader Header = new TEscherRecordHeader();
				Header.Pre = 0x0000;
				Header.Id = 0xf000;
				Header.Size = 0x02A0;
				FDggContainer = new TEscherContainerRecord(Header, FRecordCache, DwgCache, null);
				FDggContainer.LoadedDataSize = (int)Header.Size;
			}

			if (FDggContainer.FindRec<TEscherDggRecord>() == null)
			{
				TEscherDggRecord TheRec = new TEscherDggRecord(FRecordCache, DwgCache, FDggContainer);
				// Insert positions 0, 1 and 2 depend on the parts before them already being
				// present, so the checks must run in this order.
				FDggContainer.ContainedRecords.Insert(0, TheRec);
			}
            
			if (BStore == null)
			{
				TEscherRecordHeader Header1 = new TEscherRecordHeader();
				Header1.Pre = 0x000f;
				Header1.Id = 0xf001;
				Header1.Size = 0x0830;
				TEscherBStoreRecord rec = new TEscherBStoreRecord(Header1, FRecordCache, DwgCache, FDggContainer);
				rec.LoadedDataSize = (int)Header1.Size;
				FDggContainer.ContainedRecords.Insert(1, rec);
			}

			if (FDggContainer.FindRec<TEscherOPTRecord>() == null)
			{
				TEscherOPTRecord TheRec = TEscherOPTRecord.CreateFromDataGlobalGroup(FRecordCache, DwgCache, FDggContainer);
				FDggContainer.ContainedRecords.Insert(2, TheRec);
			}

			if (FDggContainer.FindRec<TEscherSplitMenuRecord>() == null)
			{
				TEscherSplitMenuRecord TheRec = new TEscherSplitMenuRecord(FRecordCache, DwgCache, FDggContainer);
				FDggContainer.ContainedRecords.Add(TheRec);
			}
		}

		internal void FixBSEPositions()
		{
			TEscherBStoreRecord rec = BStore;
			if (rec == null) return;
			rec.FixBSEPositions();
		}
		#endregion
	}
}
