/*
 * Defines the sheet kinds used when reading and writing the binary workbook format: chart sheets,
 * worksheets, macro sheets and sheets kept only as raw records. It also defines the per-load
 * parsing state and the sheet-wide print and layout settings. Each sheet kind overrides
 * CreateSheet, so copying a sheet produces a new sheet of the same kind. Each kind writes its
 * records in a fixed order, with a matching size calculation that has to stay in step with it.
 * Worksheets can be built from a template workbook stored as an embedded resource. Chart sheets
 * keep shape and image additions and deletions mirrored in the chart's user-shape list.
 */
using System;
using System.IO;

namespace FlexCel.XlsAdapter
{
	internal class TFlxChart : TSheet
	{
		/// <summary>
		/// Optional records written only when present; DoExtraCopy clones each one for a copied
		/// chart.
		/// </summary>
		internal TFrtInfoRecord FrtInfo;
		internal TClrtClientRecord ClrtClient;
		internal TPaletteRecord Palette;
		internal TSxViewLinkRecord ViewLink;
		internal TPivotChartBitsRecord PivotChartBits;
		internal TChartSBaseRefRecord SBaseRef;
		internal TSeriesData SeriesData;
		/// <summary>
		/// Written as a units record on every save, and counted in TotalSheetSize as one word-sized
		/// record.
		/// </summary>
		internal int Units;
		internal TMiscRecordList CrtMlFrt;
		internal bool Embedded;
		/// <summary>
		/// Receives the continuation record detached from EOF during LoadFromStream.
		/// </summary>
		internal TBaseRecord RemainingData;

		public TFlxChart(TWorkbookGlobals aWorkbookGlobals, bool aEmbedded, bool WillBeCopied, bool FullCopy, Guid aSheetID): base(aWorkbookGlobals, WillBeCopied, FullCopy, aSheetID, true)
		{
			// SeriesData and CrtMlFrt are created empty so Save, TotalSheetSize and DoExtraCopy
			// can use them without null checks.
			SeriesData = new TSeriesData(null);
			CrtMlFrt = new TMiscRecordList();
			Embedded = aEmbedded;
		}

		/// <summary>
		/// Builds a chart sheet around an existing definition; the required records are added only
		/// after Chart is assigned, because EnsureRequiredRecordsChart fills in defaults for the
		/// new sheet.
		/// </summary>
		public TFlxChart(TWorkbookGlobals aWorkbookGlobals, bool aEmbedded, TChartDef aChartDef, Guid aSheetID)
			: this(aWorkbookGlobals, aEmbedded, false, false, aSheetID)
		{
			Chart = aChartDef;
			EnsureRequiredRecordsChart();
		}

		/// <summary>
		/// Called while copying a sheet; Embedded is passed through so the copy keeps the source's
		/// save layout.
		/// </summary>
		protected override TSheet CreateSheet(TWorkbookGlobals DestGlobals, bool WillBeCopied, bool FullCopy, Guid aSheetID)
		{
			return new TFlxChart(DestGlobals, Embedded, WillBeCopied, FullCopy, aSheetID);
		}

		/// <summary>
		/// Runs after CreateSheet during a copy. Each optional record is cloned through SheetInfo
		/// rather than assigned, so source and copy never share a record instance.
		/// </summary>
		protected override void DoExtraCopy(TSheet DestSheet, TSheetInfo SheetInfo, bool CopyData)
		{
			TFlxChart Sh = (TFlxChart)DestSheet;
			Sh.ClrtClient = (TClrtClientRecord)TBaseRecord.Clone(ClrtClient, SheetInfo);
			Sh.Palette = (TPaletteRecord)TBaseRecord.Clone(Palette, SheetInfo);
			Sh.FrtInfo = (TFrtInfoRecord)TBaseRecord.Clone(FrtInfo, SheetInfo);
			Sh.ViewLink = (TSxViewLinkRecord)TBaseRecord.Clone(ViewLink, SheetInfo);
			Sh.PivotChartBits = (TPivotChartBitsRecord)TBaseRecord.Clone(PivotChartBits, SheetInfo);
			Sh.SBaseRef = (TChartSBaseRefRecord)TBaseRecord.Clone(SBaseRef, SheetInfo);
			Sh.SeriesData = SeriesData.Clone(SheetInfo);
			Sh.CrtMlFrt = CopyMiscList(CrtMlFrt, SheetInfo);
			Sh.Embedded = Embedded;
		}

		internal override Core.TSheetType SheetType
		{
			get
			{
				return Core.TSheetType.Chart;
			}
		}

		internal override void EnsureRequiredRecords()
		{
			EnsureRequiredRecordsChart();
		}

		protected void EnsureRequiredRecordsChart()
		{
			EnsureRequiredRecordsSheet();
			// A print size still Undefined after loading becomes Screen, so a defined value is
			// always saved.
			if (PageSetup.ChartPrintSize == TChartPrintSize.Undefined) PageSetup.ChartPrintSize = TChartPrintSize.Screen;
			SeriesData.EnsureRequiredRecords();
		}

		/// <summary>
		/// Writes the whole chart substream between BOF and EOF in a fixed record order;
		/// TotalSheetSize must list the same records under the same conditions. CellRange only
		/// affects the custom views, and it is null when the whole sheet is saved.
		/// </summary>
		internal void Save(IDataStream DataStream, TSaveData SaveData, Core.TXlsCellRange CellRange)
		{
			if (sBOF == null || sEOF == null) XlsMessages.ThrowException(XlsErr.ErrInternalCorruptedCache);

			sBOF.SaveToStream(DataStream, SaveData, 0x20);
			if (FWorkbookGlobals.FileEncryption.WriteProt != null) FWorkbookGlobals.FileEncryption.WriteProt.SaveToStream(DataStream, SaveData, 0);
			if (SheetExt != null) SheetExt.SaveToStream(DataStream, SaveData, 0);
			WebPub.SaveToStream(DataStream, SaveData, 0);
			HeaderImages.SaveToStream(DataStream, SaveData);
			if (FrtInfo != null) FrtInfo.SaveToStream(DataStream, SaveData, 0);
			PageSetup.SaveToStream(DataStream, SaveData, Guid.Empty);
			if (BgPic != null) BgPic.SaveToStream(DataStream, SaveData, 0x50f);
			if (ClrtClient != null) ClrtClient.SaveToStream(DataStream, SaveData, 0);

			SheetProtection.SaveFirstPart(DataStream, SaveData);
			if (Palette != null) Palette.SaveToStream(DataStream, SaveData, 0);
			if (ViewLink != null) ViewLink.SaveToStream(DataStream, SaveData, 0);
			if (PivotChartBits != null) PivotChartBits.SaveToStream(DataStream, SaveData, 0);
			if (SBaseRef != null) SBaseRef.SaveToStream(DataStream, SaveData);
			Drawing.SaveToStream(DataStream, SaveData);
			TUnitsRecord.SaveRecord(DataStream, Units);

			Chart.SaveToStream(DataStream, SaveData);
			SeriesData.SaveToStream(DataStream, SaveData);

			// Window and custom view records are written only for embedded charts.
			if (Embedded)
			{
				for (int t = 0; t < Window.Length; t++)
				{
					Window[t].SaveToStream(DataStream, SaveData, true);
				}
				CustomViews.SaveToStream(DataStream, SaveData, CellRange);
			}
			// The code name record is left out when the compatibility options ask for XML saving.
			if (CodeNameRecord != null && !sSheetOptions.Compatibility.SaveAsXml) CodeNameRecord.SaveToStream(DataStream, SaveData);

			CrtMlFrt.SaveToStream(DataStream, SaveData);
			Feat.SaveToStream(DataStream, SaveData);
			Feat11.SaveToStream(DataStream, SaveData);
			FutureRecords.SaveToStream(DataStream, SaveData);

			sEOF.SaveToStream(DataStream, SaveData, 0x20);
		}

		internal override void SaveToStream(IDataStream DataStream, TSaveData SaveData)
		{
			Save(DataStream, SaveData, null);
		}

		internal override void SaveRangeToStream(IDataStream DataStream, TSaveData SaveData, int SheetIndex, Core.TXlsCellRange CellRange)
		{
			Save(DataStream, SaveData, CellRange);
		}

		/// <summary>
		/// Writes nothing; chart sheets add no records to the Pxl output.
		/// </summary>
		internal override void SaveToPxl(TPxlStream PxlStream, TPxlSaveData SaveData)
		{
		}

		/// <summary>
		/// Adds one term for each record Save writes except BOF and EOF, under the same null and
		/// Embedded tests, with the starting value as a fixed base. Any record added to or removed
		/// from Save needs the same change here, or the computed size will not match the bytes
		/// written.
		/// </summary>
		protected override long TotalSheetSize(Core.TXlsCellRange CellRange)
		{
			long Result = 36;
			if (FWorkbookGlobals.FileEncryption.WriteProt != null) Result += FWorkbookGlobals.FileEncryption.WriteProt.TotalSize();
			if (SheetExt != null) Result += SheetExt.TotalSize();
			Result += WebPub.TotalSize;
			Result += HeaderImages.TotalSize(FWorkbookGlobals.Workbook);
			if (FrtInfo != null) Result += FrtInfo.TotalSize();
			Result += PageSetup.TotalSize();
			if (BgPic != null) Result += BgPic.TotalSize();
			if (ClrtClient != null) Result += ClrtClient.TotalSize();

			Result += SheetProtection.TotalSizeFirst();
			if (Palette != null) Result += Palette.TotalSize();
			if (ViewLink != null) Result += ViewLink.TotalSize();
			if (PivotChartBits != null) Result += PivotChartBits.TotalSize();
			if (SBaseRef != null) Result += SBaseRef.TotalSize();
			Result += Drawing.TotalSize(FWorkbookGlobals.Workbook);
			Result += TWordRecord.StandardSize();

			Result += Chart.TotalSize();
			Result += SeriesData.TotalSize();
			if (Embedded)
			{
				for (int t = 0; t < Window.Length; t++)
				{
					Result += Window[t].TotalSize(true);
				}
				Result += CustomViews.TotalSize(CellRange);
				
			}

			if (CodeNameRecord != null && !sSheetOptions.Compatibility.SaveAsXml) Result += CodeNameRecord.TotalSize();
			Result += CrtMlFrt.TotalSize;
			Result += Feat.TotalSize;
			Result += Feat11.TotalSize;
			Result += FutureRecords.TotalSize;

			return Result;
		}

		internal override void LoadFromStream(TBaseRecordLoader RecordLoader, TBOFRecord First)
		{
			base.LoadFromStream(RecordLoader, First);
			// The continuation record is moved off EOF so that EOF is saved without it and the
			// data stays reachable through RemainingData.
			if (sEOF.ContinueRec != null)
			{
				RemainingData = sEOF.ContinueRec;
				sEOF.ContinueRec = null;
			}
			// The last row and column are reduced by one before use; for example, stored
			// dimensions with FirstRow 0, LastRow 10, FirstCol 0 and LastCol 4 give a series range
			// from (0,0) to (9,3).
			if (OriginalDimensions != null) SeriesData.Dimensions = new Core.TXlsCellRange((int)OriginalDimensions.FirstRow(), OriginalDimensions.FirstCol(),
				(int)OriginalDimensions.LastRow() - 1, OriginalDimensions.LastCol() - 1);
		}

		/// <summary>
		/// A chart sheet always reports exactly one chart.
		/// </summary>
		internal override int ChartCount
		{
			get
			{
				return 1;
			}
		}

		internal TXlsxChartSpace GetXlsxChart()
		{
			return Chart.GetXlsxChart();
		}

		/// <summary>
		/// When a chart space exists, the shape is created under a fresh TChartShapeProps patriarch
		/// and then recorded as a user shape; otherwise it goes into the sheet drawing and no user
		/// shape is added.
		/// </summary>
		internal override void AddAutoShape(Core.ExcelFile xls, int ActiveSheet, Core.TShapeProperties shapeProperties, TEscherContainerRecord root)
		{
			TXlsxChartSpace Space = GetChartSpace();
			TChartShapeProps onShape = Space == null ? null : new TChartShapeProps();
			TEscherContainerRecord parent = Space == null ? Drawing.DwgCache.Patriarch : onShape.Patriarch;
			base.AddAutoShape(xls, ActiveSheet, shapeProperties, parent);

			FillUserShapes(shapeProperties.Anchor, Space, onShape);

		}

		/// <summary>
		/// Does nothing without a chart space; otherwise creates the user shape list on first use.
		/// Anchor coordinates are stored as absolute fractions by dividing by shpdiv, so a Col1
		/// equal to half of shpdiv becomes px1 = 0.5.
		/// </summary>
		private void FillUserShapes(Core.TClientAnchor clientAnchor, TXlsxChartSpace space, TChartShapeProps op)
		{
			if (space == null) return;

			if (space.UserShapes == null) space.UserShapes = new TChartShapePropsList();
			op.Absolute = true;
			op.px1 = (double)clientAnchor.Col1 / TChartShapeProps.shpdiv;
			op.py1 = (double)clientAnchor.Row1 / TChartShapeProps.shpdiv;
			op.px2 = (double)clientAnchor.Col2 / TChartShapeProps.shpdiv;
			op.py2 = (double)clientAnchor.Row2 / TChartShapeProps.shpdiv;
			op.Patriarch = Drawing.DwgCache.Patriarch;

			space.UserShapes.Add(op);
		}

		/// <summary>
		/// Uses the sheet's own chart first; if that has no chart space and the drawing holds at
		/// least one object, it falls back to the chart of the first drawing object. Null means
		/// neither source has one.
		/// </summary>
		private TXlsxChartSpace GetChartSpace()
		{
			var space = GetXlsxChart();

			if (space == null)
			{
				if (Drawing.ObjectCount >= 1)
				{
					var ch = Drawing.GetChart(0, "");
					if (ch != null)
					{
						space = ch.GetXlsxChart();
					}
				}
			}
			return space;
		}

		/// <summary>
		/// Follows the same parent choice as AddAutoShape, so an image placed on a chart with a
		/// chart space is also mirrored in its user shapes.
		/// </summary>
		internal override void AddImage(Core.ExcelFile xls, byte[] Data, Core.TXlsImgType DataType, Core.TBaseImageProperties Properties, bool IsHeaderImage,
			string ShapeName, int WorkingSheet, TEscherContainerRecord ObjParent, bool ReadingXlsx, Core.TJpegOrientation JpegOrientation, Core.TSVGBlip aSVGBlip)
		{
			var Space = GetChartSpace();

			TChartShapeProps onShape = Space == null ? null : new TChartShapeProps();
			TEscherContainerRecord parent = Space == null ? Drawing.DwgCache.Patriarch : onShape.Patriarch;
			base.AddImage(xls, Data, DataType, Properties, IsHeaderImage, ShapeName, WorkingSheet, parent, ReadingXlsx, JpegOrientation, aSVGBlip);
			// Only images that are not header images get a user shape entry here, and only when
			// their properties carry an anchor.
			if (!IsHeaderImage)
			{
				Core.TImageProperties AnchorProperties = Properties as Core.TImageProperties;
				if (AnchorProperties != null)
				{
					var anchor = AnchorProperties.Anchor;
					FillUserShapes(anchor, Space, onShape);
				}
			}
		}

		/// <summary>
		/// The user-shape position is looked up before the base call deletes the drawing object,
		/// while the object can still be found. Removal is skipped when the index is negative or
		/// beyond the user-shape list.
		/// </summary>
		internal override void DeleteImage(int Index, bool usesObjectIndex, string objectPath)
		{
			TXlsxChartSpace space = GetChartSpace();
			if (space != null && space.UserShapes != null)
			{
				int oldIndex = Drawing.FindRootObject(Index, usesObjectIndex, objectPath, true);
				if (oldIndex >= 0 && oldIndex < space.UserShapes.Count)
				{
					space.UserShapes.RemoveAt(oldIndex);
				}
			}
			base.DeleteImage(Index, usesObjectIndex, objectPath);
		}

		/// <summary>
		/// Same ordering as DeleteImage: find the root object's position, drop the matching user
		/// shape if the index is in range, then delete the object itself.
		/// </summary>
		internal override void DeleteObject(int objectIndex)
		{
			var space = GetChartSpace();
			int oldIndex = Drawing.FindRootObject(objectIndex, true, "", true);
			if (space != null && space.UserShapes != null && oldIndex >= 0 && oldIndex < space.UserShapes.Count)
			{
				space.UserShapes.RemoveAt(oldIndex);
			}
			base.DeleteObject(objectIndex);
		}

		internal override void DeleteObject(int objectIndex, string objectPath)
		{
			var space = GetChartSpace();
			int oldIndex = Drawing.FindRootObject(objectIndex, true, objectPath, true);
			if (space != null && space.UserShapes != null && oldIndex >= 0 && oldIndex < space.UserShapes.Count)
			{
				space.UserShapes.RemoveAt(oldIndex);
			}
			base.DeleteObject(objectIndex, objectPath);
		}

		internal void ClearBoundsToExternalSheets()
		{
			Chart.ClearBoundsToExternalSheets();
		}
	}

	internal class TWorkSheet : TSheet
	{
		/// <summary>
		/// Columns may be null here, so standard column width is enabled only when a column list
		/// exists.
		/// </summary>
		internal TWorkSheet(TWorkbookGlobals aWorkbookGlobals, bool WillBeCopied, bool FullCopy, System.Guid aSheetID): base(aWorkbookGlobals, WillBeCopied, FullCopy, aSheetID, true)
		{
			if (Columns != null) Columns.AllowStandardWidth = true;
		}

		protected override TSheet CreateSheet(TWorkbookGlobals DestGlobals, bool WillBeCopied, bool FullCopy, System.Guid aSheetID)
		{
			return new TWorkSheet(DestGlobals, WillBeCopied, FullCopy, aSheetID);
		}

		#region Save
		internal override void EnsureRequiredRecords()
		{
			base.EnsureRequiredRecords();
		}

		internal override void SaveToStream(IDataStream DataStream, TSaveData SaveData)
		{
			SaveGenericSheet(DataStream, SaveData, null);
		}

		internal override void SaveRangeToStream(IDataStream DataStream, TSaveData SaveData, int SheetIndex, Core.TXlsCellRange CellRange)
		{
			SaveGenericSheet(DataStream, SaveData, CellRange);
		}

		/// <summary>
		/// Writes a reduced Pxl image of the sheet: BOF, default row height, columns, cells, then
		/// only the reference window and its selection, then EOF. A missing BOF or EOF raises the
		/// corrupted-cache error before anything is written.
		/// </summary>
		internal override void SaveToPxl(TPxlStream PxlStream, TPxlSaveData SaveData)
		{
			if (sBOF == null || sEOF == null) XlsMessages.ThrowException(XlsErr.ErrInternalCorruptedCache);

			sBOF.SaveToPxl(PxlStream, TWorkbookGlobals.BofPxlSheetRecord, SaveData);
			SheetGlobals.SaveToPxl(PxlStream, SaveData);
			Columns.SaveToPxl(PxlStream, SaveData);
			Cells.SaveToPxl(PxlStream, SaveData);
			Window[TSheet.ReferenceWindow].SaveToPxl(PxlStream, SaveData);
			Window[TSheet.ReferenceWindow].Selection.SaveToPxl(PxlStream, SaveData);
			sEOF.SaveToPxl(PxlStream, TWorkbookGlobals.EofPxlWorkbookRecord, SaveData);
		}
		#endregion

		/// <summary>
		/// Opens the embedded zip resource and returns the template entry chosen by file format;
		/// v2013 and v2016 read the same entry, and unlisted formats fall to the default entry. A
		/// missing resource raises an internal error.
		/// </summary>
		internal static Stream GetEmptyWorkbook(Core.TExcelFileFormat excelFileFormat)
		{
			using (Core.TZippyReader Zr = new Core.TZippyReader(true))
			{
				Stream s = Core.AssemblyHelper.GetFlexCelAssembly().GetManifestResourceStream(Core.ExcelMetrics.ResourcesScheme + "zfiles");
				if (s == null)
					Core.FlxMessages.ThrowException(Core.FlxErr.ErrInternal);

				Zr.Open(s, true);

				switch (excelFileFormat)
				{
					case Core.TExcelFileFormat.v2003:
						using (Stream str = Zr.GetFile(FirstEmpty2003))
							return GetMemStream(str);
					case Core.TExcelFileFormat.v2007:
						using (Stream str = Zr.GetFile(FirstEmpty2007))
							return GetMemStream(str);
					case Core.TExcelFileFormat.v2010:
						using (Stream str = Zr.GetFile(FirstEmpty2010))
							return GetMemStream(str);
					case Core.TExcelFileFormat.v2013:
						using (Stream str = Zr.GetFile(FirstEmpty2013))
							return GetMemStream(str);
					case Core.TExcelFileFormat.v2016:
                        using (Stream str = Zr.GetFile(FirstEmpty2013))
                            return GetMemStream(str);
                    case Core.TExcelFileFormat.v2019:
						using (Stream str = Zr.GetFile(FirstEmpty2019))
							return GetMemStream(str);
					default:
						using (Stream str = Zr.GetFile("FirstEmpty008.xlsx"))
							return GetMemStream(str);
				}
			}
		}

		/// <summary>
		/// The zip entry stream is disposed by the caller's using block, so its bytes are copied
		/// into a memory stream rewound to zero, which stays usable after the reader is closed.
		/// Capacity is the entry length plus 2048 bytes.
		/// </summary>
		private static Stream GetMemStream(Stream stream)
		{
			MemoryStream MemStream = new MemoryStream((int)stream.Length + 2048);
			Core.Sh.CopyStream(stream, MemStream);
			MemStream.Position = 0;
			return MemStream;
		}


		/// <summary>
		/// The sheet is created with WillBeCopied set and a new Guid, then filled from the template
		/// before it is returned.
		/// </summary>
		internal static TWorkSheet CreateFromData(TWorkbookGlobals aWorkbookGlobals, Core.TXlsBiffVersion aXlsBiffVersion, Core.TExcelFileFormat aFileFormat)
		{
			TWorkSheet Result = new TWorkSheet(aWorkbookGlobals, true, false, Guid.NewGuid());
			Result.DoCreateFromData(aWorkbookGlobals, aXlsBiffVersion, aFileFormat);
			return Result;
		}

		/// <summary>
		/// Reads the template's Workbook stream as a compound file with a fresh, empty encryption
		/// state. After the sheet records load, ResetSheetSettings runs, and then every window is
		/// marked as selected.
		/// </summary>
		private void DoCreateFromData(TWorkbookGlobals aWorkbookGlobals, Core.TXlsBiffVersion aXlsBiffVersion, Core.TExcelFileFormat aFileFormat)
		{
			TEncryptionData Encryption = new TEncryptionData(null);

			using (Stream aStream = GetEmptyWorkbook(aFileFormat))
			{
				Core.TOle2File Ole = new Core.TOle2File(aStream);

				Ole.SelectStream("Workbook");
				TBaseRecordLoader RecordLoader = new TXlsRecordLoader(Ole, aWorkbookGlobals.Biff8XF, aWorkbookGlobals.SST,
					aWorkbookGlobals.Workbook, aWorkbookGlobals.Borders, aWorkbookGlobals.Patterns, Encryption,
					aXlsBiffVersion, aWorkbookGlobals.Names, null, aWorkbookGlobals.FunctionCache, aWorkbookGlobals);

				RecordLoader.ReadHeader();
				TxBaseRecord NewRecord = null;
				// Skips the records read before the sheet BOF; the loop stops at the first record
				// whose id is the BIFF8 BOF.
				do
				{
					NewRecord = RecordLoader.LoadxBaseRecord();
				}
				while (NewRecord.Id != BiffTags.BofBiff8);

				// The next record read after the loop is taken as this sheet's BOF and starts
				// LoadFromStream.
				TBOFRecord FirstRec = RecordLoader.LoadBOFRecord();

				LoadFromStream(RecordLoader, FirstRec);
				ResetSheetSettings();
			}

            for (int t = 0; t < Window.Length; t++)
            {
                SetSelected(t, true);
            }
		}

	}

	#region Macros and XLM
	internal class TMacroSheet : TSheet
	{

		public TMacroSheet(TWorkbookGlobals aWorkbookGlobals, bool WillBeCopied, bool FullCopy, Guid aSheetID) : base(aWorkbookGlobals, WillBeCopied, FullCopy, aSheetID, true)
		{
			Columns.AllowStandardWidth = true;
		}

		protected override TSheet CreateSheet(TWorkbookGlobals DestGlobals, bool WillBeCopied, bool FullCopy, Guid aSheetID)
		{
			return new TMacroSheet(DestGlobals, WillBeCopied, FullCopy, aSheetID);
		}

		internal override Core.TSheetType SheetType
		{
			get
			{
				return Core.TSheetType.MacroSheet;
			}
		}


		/// <summary>
		/// Backing store for International; a macro sheet keeps its own value, set and read through
		/// the override.
		/// </summary>
		bool FInternational;
		internal override bool International
		{
			get
			{
				return FInternational;
			}
			set
			{
				FInternational = value;
			}
		}

		#region Save
		internal override void EnsureRequiredRecords()
		{
			base.EnsureRequiredRecords();
		}

		internal override void SaveToStream(IDataStream DataStream, TSaveData SaveData)
		{
			SaveGenericSheet(DataStream, SaveData, null);
		}

		internal override void SaveRangeToStream(IDataStream DataStream, TSaveData SaveData, int SheetIndex, Core.TXlsCellRange CellRange)
		{
			SaveGenericSheet(DataStream, SaveData, CellRange);
		}

		/// <summary>
		/// Writes nothing; macro sheets have no Pxl output.
		/// </summary>
		internal override void SaveToPxl(TPxlStream PxlStream, TPxlSaveData SaveData)
		{
		}
		#endregion
	}
	#endregion

	#region Unsupported Sheet
	internal class TFlxUnsupportedSheet : TSheet
	{
		public TFlxUnsupportedSheet(TWorkbookGlobals aWorkbookGlobals, bool WillBeCopied, bool FullCopy, Guid aSheetID) : base(aWorkbookGlobals, WillBeCopied, FullCopy, aSheetID, true) { }

		protected override TSheet CreateSheet(TWorkbookGlobals DestGlobals, bool WillBeCopied, bool FullCopy, Guid aSheetID)
		{
			return new TFlxUnsupportedSheet(DestGlobals, WillBeCopied, FullCopy, aSheetID);
		}

		internal override Core.TSheetType SheetType
		{
			get
			{
				return Core.TSheetType.Unsupported;
			}
		}

		#region Save
		/// <summary>
		/// Keeps the sheet as opaque records: LoadUnsupportedRecord appends to FutureRecords and
		/// reports a count through RecordsLoaded, and the loop ends when a call loads none. The
		/// passed-in BOF is kept so it can be written back first.
		/// </summary>
		internal override void LoadFromStream(TBaseRecordLoader RecordLoader, TBOFRecord First)
		{
			Int32 RecordsLoaded = 0;
			do
			{
				RecordLoader.LoadUnsupportedRecord(FutureRecords, ref RecordsLoaded);
			}
			while (RecordsLoaded > 0);

			EnsureRequiredRecords();
			sBOF = First;
		}

		internal override void EnsureRequiredRecords()
		{
			base.EnsureRequiredRecords();
		}

		/// <summary>
		/// Output is the kept BOF followed by the stored records unchanged; TotalSize counts
		/// exactly these two parts.
		/// </summary>
		internal override void SaveToStream(IDataStream DataStream, TSaveData SaveData)
		{
			if (sBOF == null) XlsMessages.ThrowException(XlsErr.ErrInternalCorruptedCache);

			sBOF.SaveToStream(DataStream, SaveData, 0x20);
			FutureRecords.SaveToStream(DataStream, SaveData, 0);
		}

		/// <summary>
		/// Unsupported sheets cannot be split by range, so a range save writes the full sheet.
		/// </summary>
		internal override void SaveRangeToStream(IDataStream DataStream, TSaveData SaveData, int SheetIndex, Core.TXlsCellRange CellRange)
		{
			SaveToStream(DataStream, SaveData);
		}

		internal override void SaveToPxl(TPxlStream PxlStream, TPxlSaveData SaveData)
		{
		}

		internal override long TotalSize(TEncryptionData Encryption, bool Repeatable)
		{
			return sBOF.TotalSize() + FutureRecords.TotalSize;
		}

		internal override long TotalRangeSize(int SheetIndex, Core.TXlsCellRange CellRange, TEncryptionData Encryption, bool Repeatable)
		{
			return TotalSize(Encryption, Repeatable);
		}
		#endregion
	}
	#endregion

	#region Sheet Loader data

	/// <summary>
	/// Holds parsing state that carries from one record to the next while a sheet loads, such as
	/// the last formula and its row, the last hyperlink and the conditional format being built.
	/// </summary>
	struct TLoaderInfo
	{
		internal TFormulaRecord LastFormula;
		internal Int32 LastFormulaRow;

		TShrFmlaRecordList FShrFmlas;
		internal TShrFmlaRecordList ShrFmlas
		{
			get 
			{ 
				// Because this is a struct, the lazily created list is stored only in the instance
				// the getter runs on; reading it through a copy creates a list the original never
				// sees.
				if (FShrFmlas == null) FShrFmlas = new TShrFmlaRecordList();
				return FShrFmlas;
			}
		}

		internal TCustomView CustomView;
		public THLinkRecord LastHLink;

		public int LastId;

		public bool LoadingQueryTable;

		internal TXlsConditionalFormatLoader CurrentCF;
	}
	#endregion

	#region Sheet Globals
	/// <summary>
	/// Represents global data of a worksheet
	/// </summary>
	internal class TSheetGlobals
	{
		public bool PrintHeaders;
		public bool PrintGridLines;
		public bool GridSet;
		public TGutsRecord Guts;
		public TDefaultRowHeightRecord DefRowHeight;

		public TWsBool WsBool;

		public TSyncRecord Sync;
		public TLprRecord Lpr;

		public THPageBreakList HPageBreaks;
		public TVPageBreakList VPageBreaks;


		/// <summary>
		/// Creates a TSheetGlobals.
		/// </summary>
		internal TSheetGlobals()
		{
			// GridSet starts true and both page-break lists start empty; Guts and DefRowHeight
			// stay null until EnsureRequiredRecords.
			GridSet = true;
			WsBool.Init();
			HPageBreaks = new THPageBreakList();
			VPageBreaks = new TVPageBreakList();
		}

		internal TSheetGlobals Clone(TSheetInfo SheetInfo)
		{
			// MemberwiseClone copies the flags and the WsBool value. Each record is then cloned
			// and the page-break lists are rebuilt, so the clone shares no mutable object with the
			// source.
			TSheetGlobals Result = (TSheetGlobals)MemberwiseClone();
			Result.Guts = (TGutsRecord)TBaseRecord.Clone(Guts, SheetInfo);
			Result.DefRowHeight = (TDefaultRowHeightRecord)TBaseRecord.Clone(DefRowHeight, SheetInfo);

			Result.Sync = (TSyncRecord)TBaseRecord.Clone(Sync, SheetInfo);
			Result.Lpr = (TLprRecord)TBaseRecord.Clone(Lpr, SheetInfo);

			Result.HPageBreaks = new THPageBreakList();
			Result.HPageBreaks.CopyFrom(HPageBreaks);

			Result.VPageBreaks = new TVPageBreakList();
			Result.VPageBreaks.CopyFrom(VPageBreaks);
			return Result;
		}

		#region Save
		internal void PrepareToSave(TCellList CellList, TColInfoList Columns)
		{
			// Outline sizes are recomputed from rows and columns only when the guts record is
			// marked stale, and the mark is cleared afterwards.
			if (Guts.RecalcNeeded)
			{
				CellList.CalcRowGuts(Guts);
				Columns.CalcGuts(Guts);
				Guts.RecalcNeeded = false;
			}
		}

		/// <summary>
		/// Guts and DefRowHeight are written without null checks, so EnsureRequiredRecords must run
		/// before this. Page breaks are limited to CellRange when a range is being saved.
		/// </summary>
		internal void SaveToStream(TCellList CellList, TColInfoList Columns, IDataStream DataStream, TSaveData SaveData, Core.TXlsCellRange CellRange
			)
		{
			PrepareToSave(CellList, Columns);

			TPrintHeadersRecord.SaveRecord(DataStream, PrintHeaders);
			TPrintGridLinesRecord.SaveRecord(DataStream, PrintGridLines);
			TGridSetRecord.SaveRecord(DataStream, GridSet);

			Guts.SaveToStream(DataStream, SaveData, 0);
			DefRowHeight.SaveToStream(DataStream, SaveData, 0);


			TWsBoolRecord.SaveWsBool(DataStream, WsBool);
			if (Sync != null) Sync.SaveToStream(DataStream, SaveData, 0);
			if (Lpr != null) Lpr.SaveToStream(DataStream, SaveData, 0);

			HPageBreaks.SaveToStream(DataStream, SaveData, CellRange);
			VPageBreaks.SaveToStream(DataStream, SaveData, CellRange);
		}

		/// <summary>
		/// Must list the same records as SaveToStream: three bool records, guts, default row
		/// height, WsBool, the optional sync and lpr records, and both page-break lists for the
		/// same range.
		/// </summary>
		internal int TotalSize(Core.TXlsCellRange CellRange)
		{
			int SheetGlobalsSize = TBoolRecord.StandardSize() //prn head
				+ TBoolRecord.StandardSize() //prn gridlines
				+ TBoolRecord.StandardSize() //gridset
				+ Guts.TotalSize()
				+ DefRowHeight.TotalSize()
				+ (int)TWsBoolRecord.StandardSize()
				+ (Sync != null ? Sync.TotalSize() : 0)
				+ (Lpr != null ? Lpr.TotalSize() : 0)
				+ (int)HPageBreaks.TotalSize(CellRange)
				+ (int)VPageBreaks.TotalSize(CellRange);
			return SheetGlobalsSize;
		}

		internal void EnsureRequiredRecords()
		{
			if (Guts == null) Guts = new TGutsRecord();
			if (DefRowHeight == null) DefRowHeight = new TDefaultRowHeightRecord();
		}

		internal void SaveToPxl(TPxlStream PxlStream, TPxlSaveData SaveData)
		{
			DefRowHeight.SaveToPxl(PxlStream, TWorkbookGlobals.DefaultRowHeightPxlSheetRecord, SaveData);
		}

		/// <summary>
		/// Takes only the default row height from the other object, assigning the same record
		/// instance rather than a clone.
		/// </summary>
		internal void MergeFromPxl(TSheetGlobals SheetGlobals)
		{
			DefRowHeight = SheetGlobals.DefRowHeight;
		}
		#endregion

		/// <summary>
		/// Returns 0 when there is no default row height record. When the low four flag bits exceed
		/// 4, it returns 21. It returns the stored Height unless automatic height is requested and
		/// bits 0xE0 equal exactly 0x80; only then is the height derived from the default font. For
		/// example, Flags 0x80 with automatic requested uses the font, while Flags 0xA0 returns
		/// Height.
		/// </summary>
		public int VisualDefRowHeight(TWorkbookGlobals Globals, bool UseDefaultRowHeightAutomatic)
		{
			if (DefRowHeight == null) return 0;
			//omit the standard width and in between sizes. (0xF)
			if ((DefRowHeight.Flags & 0xF) > 0x4) return 21;

			//see : http://support.microsoft.com/kb/211371/en-us
			if (!UseDefaultRowHeightAutomatic || (DefRowHeight.Flags & 0xE0) != 0x80) return DefRowHeight.Height;
			return Core.ExcelMetrics.GetRowHeightInPixels(Globals.GetDefaultFont());
		}
	}
	#endregion
}
