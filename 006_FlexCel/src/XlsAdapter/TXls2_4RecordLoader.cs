/*
 * Reads a spreadsheet record stream in the BIFF2 to BIFF4 layouts, rewrites each old record body
 * into the byte layout the later record classes expect, and hands the result to the dispatcher
 * `rdisp` for the workbook or the current sheet. CheckHeader runs first: it checks the first
 * record, detects the version and keeps the BOF bytes in BofData so that ReadHeader and
 * ProcessHeader can serve them as the first record. After that, ProcessHeader reads each record
 * body and pre-reads the next header, folding Continue-like records into a chain. State carries
 * from one record to the next: the active code page, NextXF, the XF records deferred from the
 * first BIFF2 XF, and the last font and picture waiting for a companion record. Notes are
 * collected as records arrive and become comments in AfterLoaded, while extern sheet entries are
 * registered in FinishLoading.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using FlexCel.Core;
using System.Text;

namespace FlexCel.XlsAdapter
{
	internal class TXls2_4RecordLoader: TBinRecordLoader
	{
		/// <summary>
		/// Source of all record bytes. Reads go through ShRead so the cached DataStreamPosition
		/// stays equal to the real position that Eof and Eof2 test.
		/// </summary>
		[Borrower]
		private readonly Stream DataStream;
		/// <summary>
		/// Encoding used for every byte string read. Prepare sets it, CodePage records replace it
		/// unless ForcedEncoding is set, and a worksheet BOF resets it to null when the encoding is
		/// not forced.
		/// </summary>
		private Encoding CodePage;
		private TExternSheetList ExternSheetList;
		private TExternSheetInFileList ExternSheetsInFile;
		/// <summary>
		/// When true, GetEncoding and LoadBOFRecord leave CodePage alone for the whole load.
		/// </summary>
		private bool ForcedEncoding;
		/// <summary>
		/// Last object record of picture type, waiting for the ImData record that carries its
		/// image. ProcessHeader clears it for any other record id, so only an ImData that directly
		/// follows gets it.
		/// </summary>
		private TMsObj95 LastPic;
		/// <summary>
		/// BIFF2 font waiting for a following TBiffRecords.Font record that supplies its color.
		/// ProcessHeader clears it before every record except that one, so the color applies only
		/// to the font read just before it.
		/// </summary>
		[Borrower]
		private TFontRecord LastFont;
		/// <summary>
		/// Running index handed to each format record in the order the records are read.
		/// </summary>
		private int FmtPos;
		/// <summary>
		/// Value taken from the BIFF2 format record. LoadRCX2 uses it in place of a cell's XF byte
		/// when that byte equals ReferencePreviousXF.
		/// </summary>
		private int NextXF;
		/// <summary>
		/// Defaults to BIFF2 until CheckHeader reads the real version. It is passed to the BIFF3/4
		/// formula converters and to ImData loading.
		/// </summary>
		private int BiffVersion;
		/// <summary>
		/// Two XF records built from the first BIFF2 XF. They are loaded at the start of the
		/// following LoadRecord call and then dropped.
		/// </summary>
		private TXFRecord[] PendingXFRecords;
		[Borrower]
		private readonly ExcelFile Workbook;
		/// <summary>
		/// Header-sized gap followed by the BOF body that CheckHeader read. It is non-null only
		/// until ProcessHeader consumes it once.
		/// </summary>
		private byte[] BofData;
		/// <summary>
		/// Captured once at construction; Eof and Eof2 compare the cached position against it.
		/// </summary>
		private readonly long DataStreamLength;
		private long DataStreamPosition;
		[Borrower]
		private readonly TBorderList BorderList;
		[Borrower]
		private readonly TPatternList PatternList;
		/// <summary>
		/// Notes collected while sheets load; AfterLoaded turns them into cell comments.
		/// </summary>
		private List<TBiff5NoteRecord> Notes;

		/// <summary>
		/// Prepare must run after construction and before records load, because CodePage,
		/// ExternSheetList, ExternSheetsInFile and Notes stay null until it does.
		/// </summary>
		internal TXls2_4RecordLoader(Stream aDataStream, TBiff8XFMap aXFMap, TSST aSST, ExcelFile aWorkbook, TBorderList aBorderList, TPatternList aPatternList, TEncryptionData aEncryption,
			TNameRecordList aNames, TVirtualReader VirtualReader, TWorkbookGlobals aGlobals)
			: base(aSST, aWorkbook, aEncryption, aWorkbook.XlsBiffVersion, aXFMap,
			aNames, VirtualReader, aWorkbook.FunctionCache, aGlobals)
		{
			DataStream = aDataStream;
			Workbook = aWorkbook;
			BorderList = aBorderList;
			PatternList = aPatternList;
			// Both values are cached here. From now on, position changes are tracked by ShRead and
			// SkipRecord instead of by asking the stream.
			DataStreamLength = DataStream.Length;
			DataStreamPosition = DataStream.Position;
			BiffVersion = (int)TBiffHeaders.BOF_Biff2;
		}

		/// <summary>
		/// With no forced encoding, strings decode with code page 1252 until a CodePage record
		/// replaces it. A forced encoding is kept for the whole file.
		/// </summary>
		public void Prepare(Encoding aForcedEncoding)
		{
			if (aForcedEncoding != null)
			{
				CodePage = aForcedEncoding;
				ForcedEncoding = true;
			}
			else
			{
				CodePage = EncodingHelper.GetEncoding(1252);
			}
			ExternSheetList = new TExternSheetList();
			ExternSheetsInFile = new TExternSheetInFileList();

			Notes = new List<TBiff5NoteRecord>();
		}

		/// <summary>
		/// Runs after all records are in. It adds the required global records that are absent,
		/// makes the XF list unique, registers every collected extern sheet entry against the
		/// workbook's sheet count and reference list, and removes temporary names.
		/// </summary>
		internal override  void FinishLoading(TWorkbook WkBook)
		{
			WkBook.Globals.EnsureRequiredRecords(false);

			WkBook.Globals.MakeXFUnique();
			for (int i = 0; i < ExternSheetList.Count; i++)
			{
				TExternSheetEntry ese = ExternSheetList[i];
				int ii = ese.AddReference(WkBook.Globals.SheetCount, WkBook.Globals.References);
			}
			WkBook.Globals.RemoveTempNames(WkBook);
		}

		/// <summary>
		/// Any call raises InvalidOperation; this matches HasMultipleSheets returning false.
		/// </summary>
		internal override  void MoveToSheet(int SheetIndex, TWorkbookGlobals Globals)
		{
			XlsMessages.ThrowException(XlsErr.InvalidOperation);
		}

		/// <summary>
		/// True once the tracked position has reached the stream length captured in the
		/// constructor.
		/// </summary>
		internal override bool Eof
		{
			get {return !(DataStreamPosition < DataStreamLength);}
		}

		/// <summary>
		/// True when reading BytesToRead more bytes would pass the end. It is checked before each
		/// header pre-read, so a header that is cut short counts as the end instead of being read
		/// partly.
		/// </summary>
		internal bool Eof2(int BytesToRead)
		{
			return DataStreamPosition + BytesToRead > DataStreamLength;
		}

		/// <summary>
		/// The grid size is the same fixed value for every file this loader reads, whatever version
		/// CheckHeader found.
		/// </summary>
		public override TGridSize GridSize
		{
			get
			{
				return TGridSize.Biff2_4GridSize;
			}
		}

		/// <summary>
		/// Reads exactly Count bytes into Data at IniOfs and advances the cached position by the
		/// same Count.
		/// </summary>
		private void ShRead(Stream aDataStream, byte[] Data, int IniOfs, int Count)
		{
			Sh.Read(aDataStream, Data, IniOfs, Count);
			DataStreamPosition += Count;
		}

		/// <summary>
		/// Validates the first record as a workbook BOF and sets BiffVersion. It returns false when
		/// too few bytes remain, when the size word is out of range, when the version's high byte
		/// is not zero, when the version's low byte is not 0, 2, 4 or 8, or when the BOF type word
		/// is not BOF_CentralBook.
		/// </summary>
		internal bool CheckHeader()
		{
			// The buffer leaves a header-sized gap at the front; the bytes read land after it,
			// which is where ReadHeader and ProcessHeader expect them.
			BofData = new byte[(int)TCompoundFileHeader.BiffRecordHeaderSize + (int)TBiff8Sizes.BOF8];
			if (DataStream.Length - DataStream.Position < (int)TCompoundFileHeader.BiffRecordHeaderSize + (int)TBin8Sizes.BOF
				)
				return false;
			// Only the minimum BOF count is read first; the word at IDOffset of the buffer is then
			// taken as the record size.
			ShRead(DataStream, BofData, (int)TCompoundFileHeader.BiffRecordHeaderSize, (int)TBin8Sizes.BOF);
			int Size = BitOps.GetWord(BofData, (int)TBinRecordHeader.IDOffset);
			// A size below the minimum, equal to the header size, or at or above MaxBiffRecordSize
			// rejects the stream before anything more is read.
			if (Size < (int)TBin8Sizes.BOF 
				|| Size == (int)TCompoundFileHeader.BiffRecordHeaderSize
				|| Size >= MaxBiffRecordSize) return false;
			// Larger records grow the buffer so the remaining body fits after the bytes already
			// read.
			if (Size > (int)TBin8Sizes.BOF)
			{
				Array.Resize(ref BofData, Size + (int)TCompoundFileHeader.BiffRecordHeaderSize);
			}
			// Reads the rest of the body; when Size equals the minimum this reads zero bytes.
			ShRead(DataStream, BofData, (int)TCompoundFileHeader.BiffRecordHeaderSize + (int)TBin8Sizes.BOF, Size - (int)TBin8Sizes.BOF);
			if (BofData[(int)TBiff8BOFOffsets.BOFOffset + 1] != 0)
			{
				return false;
			}
			// The low byte picks the version. Case 8 leaves BiffVersion at its current value, so
			// the version-word check below decides it.
			switch (BofData[(int)TBiff8BOFOffsets.BOFOffset])
			{
				case 0:
					BiffVersion = (int)TBiffHeaders.BOF_Biff2;
					break;
				case 2:
					BiffVersion = (int)TBiffHeaders.BOF_Biff3;
					break;
				case 4:
					BiffVersion = (int)TBiffHeaders.BOF_Biff4;
					break;
				case 8:
					break;

				default: 
					return false;
			}
			int Vers = BitOps.GetWord(BofData, (int)TBiff8BOFOffsets.BOFVers);
			// A BIFF4 marker is kept as it is, while any lower marker gives way to the version
			// word stored in the body.
			if (BiffVersion < (int)TBiffHeaders.BOF_Biff4)   //there are files with biff3 header and biff4 version on it.
				BiffVersion = Vers;

			return BitOps.GetWord(BofData, (int)TBiff8BOFOffsets.BOFID) == (int)TBiffHeaders.BOF_CentralBook;
		}

		/// <summary>
		/// When CheckHeader kept BOF bytes, the current header is filled from them instead of the
		/// stream, with BOF_CentralBook written into its first word. This keeps the record that was
		/// already read from being read again.
		/// </summary>
		internal override void ReadHeader()
		{
			if (BofData != null)
			{
				BitOps.SetWord(RecordHeader.Data, 0, (int)TBiffHeaders.BOF_CentralBook);
				Array.Copy(BofData, (int)TCompoundFileHeader.BiffRecordHeaderSize, RecordHeader.Data, (int)TBinRecordHeader.SizeOffset, RecordHeader.Len - 4);
			}
			else
			{
				ShRead(DataStream, RecordHeader.Data, 0, (int)TCompoundFileHeader.BiffRecordHeaderSize);
			}
		}

		/// <summary>
		/// Each collected note becomes a standard comment at its row and column, with the anchor
		/// resized to fit the text. The list is cleared afterwards so a repeated call adds nothing.
		/// </summary>
		internal override void AfterLoaded()
		{
			base.AfterLoaded();

			//Load the legacy notes as comments.
			foreach (TBiff5NoteRecord Note in Notes)
			{
				var comment = TCommentProperties.CreateStandard(Note.Row, Note.Col, Workbook);
				comment.Anchor = Workbook.AutofitComment((TRichString)Note.Note, 2, true, 1, 2, comment.Anchor);
				Workbook.SetComment(Note.Row, Note.Col, Note.Note, "", comment);
			}

			Notes.Clear();
		}

		/// <summary>
		/// Does nothing here; no records are added and Level is left as it was.
		/// </summary>
		internal override  void LoadUnsupportedRecord(TMiscRecordList Recs, ref int Level)
		{
		}

		/// <summary>
		/// Seeks past the body of the current record. The cached position takes the value Seek
		/// returns, because this path bypasses ShRead.
		/// </summary>
		internal override void SkipRecord()
		{
			long Ret = DataStream.Seek(RecordHeader.Size, SeekOrigin.Current);
			DataStreamPosition = Ret;
		}


		internal override bool HasMultipleSheets()
		{
			return false;
		}

		/// <summary>
		/// Any call raises InvalidDrawingObj; LoadDrawingRecord below does the same.
		/// </summary>
		internal override TxBaseRecord LoadxBaseRecord()
		{
			XlsMessages.ThrowException(XlsErr.InvalidDrawingObj);
			return null;
		}

		internal override TBaseRecord LoadDrawingRecord()
		{
			XlsMessages.ThrowException(XlsErr.InvalidDrawingObj);
			return null;
		}
		
		/// <summary>
		/// Reads the current record through ProcessHeader and builds a sheet BOF only when the id
		/// is BOF; otherwise it returns null. For a worksheet BOF without a forced encoding,
		/// CodePage goes back to null so the next CodePage record decides that sheet's encoding.
		/// </summary>
		internal override TBOFRecord LoadBOFRecord()
		{
			int Id;
			byte[] Data;
			TContinueRecord Continues;

			ProcessHeader(null, out Id, out Data, out Continues);
			TBOFRecord BOF = null;
			switch (Id)
			{
				case TBiffRecords.BOF:
					BOF = TBOFRecord.CreateSheetFromBiff2_4();
					if (BitOps.GetWord(Data, 2) == (int)TBiffHeaders.BOF_WorkSheet)
					{
						if (!ForcedEncoding) CodePage = null; //auto detect again on new sheets
					}
					break;
			}
			rdisp.SetLastId(Id);
			return BOF;
		}

		/// <summary>
		/// Main dispatcher. It reads one record, converts the old layout where needed, and loads it
		/// into the workbook or the sheet. Record ids with no case are read and dropped, and the
		/// last id is recorded for them too.
		/// </summary>
		internal override void LoadRecord(TRCX Rcx, bool InGlobalSection)
		{
			int Id;
			byte[] Data;
			TContinueRecord Continues;

			// XFs deferred from the first BIFF2 XF are loaded here, after the style XF that was
			// loaded with them and before the next record is read. Each slot is cleared before its
			// record is handed on.
			if (PendingXFRecords != null)
			{
				for (int i = 0; i < PendingXFRecords.Length; i++)
				{
					if (PendingXFRecords[i] != null)
					{
						TXFRecord xfr = PendingXFRecords[i];
						PendingXFRecords[i] = null;
						rdisp.LoadIntoWorkbook(xfr);
					}
				}
			}
			PendingXFRecords = null;

			// Besides filling Id and Data, this pre-reads the next header and sets the row in Rcx.
			ProcessHeader(Rcx, out Id, out Data, out Continues);

			switch (Id)
			{
				// The same EOF id closes either the global section or a sheet, so InGlobalSection
				// picks the target.
				case TBiffRecords.EOF: 
					TEOFRecord EOF = new TEOFRecord(Id, Data, Continues);
					if (InGlobalSection) rdisp.LoadIntoWorkbook(EOF);
					else rdisp.LoadIntoSheet(EOF); 
					break;

				// Changes the encoding for every string read after this record.
				case TBiffRecords.CodePage: GetEncoding(Data);break;

				case TBin5GlobalRecords.Template: rdisp.LoadTTemplateRecordIntoWorkbook();
					break;

				//Cell records
				case TBin3CellRecords.FormulaOnly: LoadRCX2(Rcx, Data); 
					rdisp.LoadIntoSheet(Rcx, TFormulaRecord.CreateFromBiff8(Names, ConvertFormulaTokensBiff2(Data, (int)TBinRecordHeader.DataOffset, CodePage), FunctionCache));
					break;
				// The BIFF3 and BIFF4 variants use a word XF and a word token length; they differ
				// in token offset and in the version handed to the converter.
				case TBin3CellRecords.FormulaOnly3: LoadRCX(Rcx, Data); 
					rdisp.LoadIntoSheet(Rcx, TFormulaRecord.CreateFromBiff8(Names, ConvertFormulaTokensBiff34(Data, (int)TBin3CellOffsets.TokenIndex, CodePage, (int)TBiffHeaders.BOF_Biff3), FunctionCache));
					break;
				case TBin8RecordTypes.FormulaOnly: LoadRCX(Rcx, Data); 
					rdisp.LoadIntoSheet(Rcx, TFormulaRecord.CreateFromBiff8(Names, ConvertFormulaTokensBiff34(Data, (int)TBin8CellOffsets.TokenIndex, CodePage, (int)TBiffHeaders.BOF_Biff4), FunctionCache));
					break;

				// Array formulas in both layouts are rebuilt as a TBiffRecords.Array record from
				// the converted token bytes.
				case TBin3CellRecords.ArrayRecord:
					rdisp.LoadIntoSheet(TArrayRecord.CreateFromBiff8(Names, (int)TBiffRecords.Array, ConvertArrayTokensBiff2(Data, (int)TBin3ArrayOffsets.TokenIndex, CodePage), FunctionCache));
					break;
				case TBin3CellRecords.ArrayRecord3:
					rdisp.LoadIntoSheet(TArrayRecord.CreateFromBiff8(Names, (int)TBiffRecords.Array, ConvertArrayTokensBiff34(Data, (int)TBin3ArrayOffsets.TokenIndex3, CodePage, BiffVersion), FunctionCache));
					break;

				// Picture cells keep their position and format as a blank cell; the image bytes
				// are not loaded.
				case TBin3CellRecords.PicBmpRecord:LoadRCX2(Rcx, Data); 
					rdisp.LoadCellIntoSheet(Rcx, TBlankRecord.Instance);
					break;

				case TBin3CellRecords.PicBmpRecord3: LoadRCX(Rcx, Data); 
					rdisp.LoadCellIntoSheet(Rcx, TBlankRecord.Instance);
					break;

				// For the BIFF2 ids, SkipXF removes four bytes at the XF offset before the record
				// is built. The BIFF3 ids pass the body as read.
				case TBin3CellRecords.BoolErrRecord: LoadRCX2(Rcx, Data); 
					rdisp.LoadCellIntoSheet(Rcx, new TBoolErrRecord(SkipXF(Data)));
					break;
				case TBin3CellRecords.BoolErrRecord3: LoadRCX(Rcx, Data);
					rdisp.LoadCellIntoSheet(Rcx, new TBoolErrRecord(Data)); 
					break;

				case TBin3CellRecords.RKRecord3: LoadRCX(Rcx, Data);
					rdisp.LoadCellIntoSheet(Rcx, new TRKRecord(Data));
					break;
				
				case TBin3CellRecords.NumberRecord:LoadRCX2(Rcx, Data); 
					rdisp.LoadCellIntoSheet(Rcx, new TNumberRecord(SkipXF(Data)));
					break;
				case TBin3CellRecords.NumberRecord3: LoadRCX(Rcx, Data);
					rdisp.LoadCellIntoSheet(Rcx, new TNumberRecord(Data));
					break;

				// The value is read as a word and stored as an RK record when TRKRecord.IsRK
				// accepts it; otherwise it is stored as a plain number.
				case TBin3CellRecords.RKRecord:LoadRCX2(Rcx, Data);
					double val = BitOps.GetWord(Data, (int)TBiff8RKOffsets.RK);
					if (TRKRecord.IsRK(val)) rdisp.LoadCellIntoSheet(Rcx, new TRKRecord(val));
					else rdisp.LoadCellIntoSheet(Rcx, new TNumberRecord(val));
					break;

				// BIFF2 labels have separate length and text offsets, while BIFF3 labels give only
				// the length offset. Both are read as 8-bit strings in the current code page.
				case TBin3CellRecords.LabelRecord: LoadRCX2(Rcx, Data);
					rdisp.LoadIntoSheet(Rcx, new TLabelRecord(StrOps.GetBiff8StringFromBiff5(false, Data, (int)TBiff5LabelOffsets.StringLength, (int)TBiff5LabelOffsets.String, CodePage)));
					break;
				case TBin3CellRecords.LabelRecord3: LoadRCX(Rcx, Data);
					rdisp.LoadIntoSheet(Rcx, new TLabelRecord(StrOps.GetBiff8StringFromBiff5(false, Data, (int)TBiff5Label3Offsets.StringLength3, CodePage)));
					break;

				
				// Both ids produce a string record read from String5 with the current code page.
				case TBin5CellRecords.FormulaRecord: 
					rdisp.LoadIntoSheet(Rcx, new TStringRecord(GetString(false, Data, (int)TBiff5StringOffsets.String5, CodePage)));
					break;
				case TBin8RecordTypes.StringFormula: 
					rdisp.LoadIntoSheet(Rcx, new TStringRecord(GetString(false, Data, (int)TBiff5StringOffsets.String5, CodePage)));
					break;
				// In this layout the format record only updates NextXF, which later BIFF2 cells
				// use when their XF byte points back to it.
				case TBin2RecordTypes.Format: NextXF = BitOps.GetWord( Data, (int)TBiff3XFOffsets.NextXF);
					break;

				// While XFCount is -1, the first XF produces three entries. A style XF built with
				// IsStyle and IsNormal is loaded at once, and a normal XF and the cell XF are
				// queued in PendingXFRecords. XFCount goes from -1 to 2, and the XF CRC is not
				// updated on this path.
				case TBin2RecordTypes.XF: 
					byte[] XFData = GetXF2(Data, false, false);
					if (XFCount == -1)
					{
						byte[] XF0 = GetXF2(Data, true,true);
						rdisp.LoadIntoWorkbook(new TXFRecord(TStyleIndex.Style, XF0, BorderList, PatternList, XFMap, CodePage));
						XFCount++;
						PendingXFRecords = new TXFRecord[2];
						byte[] XF2 = GetXF2(Data, false, false);
						PendingXFRecords[0] = new TXFRecord(TStyleIndex.Normal, XF2, BorderList, PatternList, XFMap, CodePage);
						XFCount++;
						PendingXFRecords[1] = new TXFRecord(TStyleIndex.XF, XFData, BorderList, PatternList, XFMap, CodePage);
						XFCount++;
					}
					else
					{
						// XFs after the first go straight into the workbook and also feed the XF
						// CRC.
						rdisp.LoadIntoWorkbook(new TXFRecord(TStyleIndex.XF, XFData, BorderList, PatternList, XFMap, CodePage));
						TXFCRCRecord.UpdateCRC(XFData, ref XFCRC);
						XFCount++;
					}
					break;
					
				// BIFF3 and BIFF4 XFs are rebuilt into the 20-byte layout by GetXF3 and GetXF4
				// before loading and CRC update.
				case TBin3StyleRecords.XF3: 
					byte[] Data2 = GetXF3(Data);
					rdisp.LoadIntoWorkbook(new TXFRecord(TStyleIndex.XF3, Data2, BorderList, PatternList, XFMap, CodePage));
					TXFCRCRecord.UpdateCRC(Data2, ref XFCRC);
					XFCount++;
					break;

				case TBin4StyleRecords.XF4: 
					byte[] Data3 = GetXF4(Data);
					rdisp.LoadIntoWorkbook(new TXFRecord(TStyleIndex.XF4, Data3, BorderList, PatternList, XFMap, CodePage));
					TXFCRCRecord.UpdateCRC(Data3, ref XFCRC);
					XFCount++;
					break;

				// This id is already in the layout TXFRecord reads, so the body is passed
				// unchanged.
				case TBiffRecords.XF:
					rdisp.LoadIntoWorkbook(new TXFRecord(Id, Data, BorderList, PatternList, XFMap, CodePage));
					TXFCRCRecord.UpdateCRC(Data, ref XFCRC);
					XFCount++;
					break;

				// The font is loaded now and kept in LastFont so that a TBiffRecords.Font record
				// directly after it can still set its color.
				case TBin2RecordTypes.Font: LastFont = new TFontRecord(TBin3FontTypes.Font, GetFontDataBiff24(Data, true), CodePage);
					rdisp.LoadIntoWorkbook(LastFont);
					break;

				case TBin3FontTypes.Font34: rdisp.LoadIntoWorkbook(new TFontRecord(TBin3FontTypes.Font34, GetFontDataBiff24(Data, false), CodePage));;
					break;

				// Only the color word is used. It passes through ConvertColor and is then applied
				// to the pending BIFF2 font, if there is one.
				case TBiffRecords.Font:
					if (LastFont != null) LastFont.Color = TExcelColor.FromBiff8ColorIndex(ConvertColor(BitOps.GetWord(Data, (int)TBin8FontOffsets.Color)));
					LastFont = null;
					break;

				// Both format layouts share FmtPos, so indexes follow the read order across the
				// two ids.
				case TBin3FormatTypes.Format3:rdisp.LoadIntoWorkbook(new TFormatRecord(GetString(false, Data, (int)TBin38FormatOffsets.Format3, CodePage), FmtPos, Workbook.RecoveryMode, Workbook.ActiveFileName));
					FmtPos++; break;
				case TBin8FormatTypes.Format4:rdisp.LoadIntoWorkbook(new TFormatRecord(GetString(false, Data, (int)TBin38FormatOffsets.Format4, CodePage), FmtPos, Workbook.RecoveryMode, Workbook.ActiveFileName));
					FmtPos++; break;

				// Palette, Window1, Protect4, Password and WriteAccess go to the workbook or the
				// sheet according to InGlobalSection.
				case TBiffRecords.Palette: if (InGlobalSection) rdisp.LoadIntoWorkbook(new TPaletteRecord(Id, Data, Continues));
					else rdisp.LoadIntoSheet(new TPaletteRecord(Id, Data, Continues)); break;
				case TBiffRecords.Style: rdisp.LoadIntoWorkbook(new TStyleRecord(Id, Data, XFMap, CodePage));break;

				//Row record
				case TBiffRecords.RowRecord:
					rdisp.LoadIntoSheet(Rcx, new TRowRecord(GetRow2(Data), XFMap));
					break;

				case TBin34RowRecords.RowRecord: 
					rdisp.LoadIntoSheet(Rcx, new TRowRecord(Data, XFMap));
					break;

				// The two name layouts differ in where their flags, shortcut and formula length
				// sit, so each has its own builder.
				case TBin3StyleRecords.Name: rdisp.LoadIntoWorkbook(CreateNameRecord2((int)TBiff3HNameOffsets.Rec3, Data)); break;
				case TBin38StyleRecords.Name34: rdisp.LoadIntoWorkbook(CreateNameRecord34((int)TBin8HNameOffsets.Rec4, Data)); break;

				// Both BIFF2 table forms are rebuilt into the later layout; TBiffRecords.Table2 is
				// passed unchanged.
				case TBin3TableRecords.Table: rdisp.LoadIntoSheet(TTableRecord.CreateFromBiff8((int)TBiffRecords.Table, GetDataFromTableBiff2(Data)));
					break;
				case TBin3TableRecords.Table2: rdisp.LoadIntoSheet(TTableRecord.CreateFromBiff8((int)TBiffRecords.Table2, GetDataFromTable2Biff2(Data)));
					break;
				case TBiffRecords.Table2: rdisp.LoadIntoSheet(TTableRecord.CreateFromBiff8(Id, Data));
					break;

				// Raises CantReadMultiBlankCells instead of loading the record.
				case TBiffRecords.RK:  
					XlsMessages.ThrowException(XlsErr.CantReadMultiBlankCells);
					break;

				// Header and footer texts are 8-bit strings decoded with the current code page.
				case TBin3HeaderMarginRecords.Footer: rdisp.LoadTPageFooterRecordIntoSheet(
					StrOps.GetBiff8StringFromBiff5(false, Data, (int)TPrintHMarginOffsets.String, CodePage));
					break;
				case TBin3HeaderMarginRecords.Header: rdisp.LoadTPageHeaderRecordIntoSheet(
					StrOps.GetBiff8StringFromBiff5(false, Data, (int)TPrintHMarginOffsets.String, CodePage));
					break;

				case TBin3PrintRecords.PrintGridLines3: rdisp.LoadTPrintGridLinesRecordIntoSheet(Data);
					break;

				case TBin3HeaderMarginRecords.LeftMargin3: rdisp.LoadTLeftMarginRecordIntoSheet(Data);
					break;
				case TBin3HeaderMarginRecords.RightMargin3: rdisp.LoadTRightMarginRecordIntoSheet(Data);
					break;
				case TBin3HeaderMarginRecords.TopMargin3: rdisp.LoadTTopMarginRecordIntoSheet(Data);
					break;
				case TBin3HeaderMarginRecords.BottomMargin3: rdisp.LoadTBottomMarginRecordIntoSheet(Data);
					break;

				// The setup body is cut down to the fields Biff4SetupToBiff8 keeps before the
				// record is built.
				case TBin3PrintRecords.Setup3: rdisp.LoadIntoSheet(new TSetupRecord(Id, Biff4SetupToBiff8(Data), Continues));
					break;

				case TBin3PrintRecords.PrintHeaders3: rdisp.LoadTPrintHeadersRecordIntoSheet(Data);
					break;

				case TBin3PrintRecords.VCenter3: rdisp.LoadTVCenterRecordIntoSheet(Data);
					break;

				case TBin3PrintRecords.HCenter3: rdisp.LoadTHCenterRecordIntoSheet(Data);
					break;

				case TBin3GlobalRecords.WsBool3: rdisp.LoadTWsBoolRecordIntoSheet(Data);
					break;

				//Biff5 notes
				case TBin5GlobalRecords.Obj: break; 
				case TBin5Records.Note: Notes.Add(new TBiff5NoteRecord(Data, CodePage));
					break;

				// EXTERNCOUNT and SUPBOOK are ignored. EXTERNSHEET names go into
				// ExternSheetsInFile, which ConvertTokensToBiff8 passes to each formula converted
				// after this point.
				case TBinRecords.EXTERNCOUNT: break;
					
				case TBinRecords.EXTERNSHEET: AddExternSheet(Data);break;
				case TBin8GlobalRecords.SupBook: break;

				case TBiffRecords.Lbl3: break; //just skip

				case TBin8RecordTypes.Country: 
					rdisp.LoadIntoWorkbook(new TCountryRecord(Id, Data, Continues));
					break;

				// Window1 bodies are widened to the later 18-byte form in both sections.
				case TBiffRecords.Window1: if (InGlobalSection) rdisp.LoadIntoWorkbook(new TWindow1Record(Id, Biff4To8Windows1(Data), Continues));
					else rdisp.LoadIntoSheet(new TWindow1Record(Id, Biff4To8Windows1(Data), Continues));
					break;
																
				// The BIFF2 window record keeps its flags as separate bytes, while the later id
				// has them packed in a word, so each has its own builder.
				case TBin3WindowRecords.Window2: 
					rdisp.LoadIntoSheet(CreateWindow2RecordBiff2(Data));
					break;
				case TBin8WindowRecords.Window2: 
					rdisp.LoadIntoSheet(CreateWindow2Record(Data));
					break;

				case TBin8WindowRecords.Pane: 
					rdisp.LoadIntoSheet(new TPaneRecord(Id, Data));
					break;

				case TBiffRecords.Selection: rdisp.LoadIntoSheet(new TBiff8SelectionRecord(Id, Data, Continues)); break; 

				case TBiffRecords.SCL: rdisp.LoadIntoSheet(new TSCLRecord(Id, Data, Continues)); break;

				case TBin8SheetRecords.Guts: rdisp.LoadIntoSheet(new TGutsRecord(Id, Data, Continues));
					break;
					
				// Both break directions are widened to the later layout with PageBreakToBiff8.
				case TBiffRecords.HPageBreak:rdisp.LoadIntoSheet(new TBiff8HPageBreakRecord(Id, PageBreakToBiff8(Data), Continues));
					break;

				case TBiffRecords.VPageBreak:rdisp.LoadIntoSheet(new TBiff8VPageBreakRecord(Id, PageBreakToBiff8(Data), Continues));
					break;

				// The BIFF2 column record is first reshaped by GetColWidth2. Both column forms
				// then get AutoFlag set through ModifyCol95.
				case TBin3ColumnRecords.ColInfo3:  byte[] Col2 = GetColWidth2(Data); ModifyCol95(ref Col2);
					rdisp.LoadIntoSheet(new TColInfoRecord(TBiffRecords.ColInfo, Col2, XFMap, Continues));
					break;
				// The start column and the per-column XFs from GetColumnDefaultXFs go to the sheet
				// together.
				case TBin3TableRecords.ColumnDefault:
					rdisp.LoadTColumnDefaultRecordIntoSheet(BitOps.GetWord(Data, (int)TBin3TableOffsets.ColStart), GetColumnDefaultXFs(Data));
					break;
				case TBiffRecords.ColInfo: ModifyCol95(ref Data);
					rdisp.LoadIntoSheet(new TColInfoRecord(Id, Data, XFMap, Continues)); 
					break;

				case TBin3TableRecords.DColWidth3: rdisp.LoadTDefColWidthRecordIntoSheet(Data); break;
					
				case TBin3SheetSettingRecords.StandardWidth: rdisp.LoadTStandardWidthRecordIntoSheet(Data); break;

				// The BIFF2 height word is masked first; the later id is passed as read.
				case TBin3SheetSettingRecords.DefaultRowHeight: rdisp.LoadIntoSheet(new TDefaultRowHeightRecord(TBiffRecords.DefaultRowHeight, ConvertBiff2DefRowHeight(Data), Continues));
					break;
				case TBiffRecords.DefaultRowHeight: rdisp.LoadIntoSheet(new TDefaultRowHeightRecord(Id, Data, Continues));
					break;

				// Raises InvalidMul instead of loading the record.
				case TBin3Records.MulRK: 
					XlsMessages.ThrowException(XlsErr.InvalidMul);
					break;
				
				case TBin3GlobalRecords.Protect4: if (InGlobalSection) rdisp.LoadIntoWorkbook(new TProtectRecord(Id, Data, Continues));
					else rdisp.LoadIntoSheet(new TProtectRecord(Id, Data, Continues)); break;
				case TBin3GlobalRecords.Protect: rdisp.LoadIntoWorkbook(new TWindowProtectRecord(Id, Data, Continues)); break;

				case TBin3GlobalRecords.Object: rdisp.LoadIntoSheet(new TObjProtectRecord(Id, Data, Continues)); break;
				case TBin3GlobalRecords.Scenario: rdisp.LoadIntoSheet(new TScenProtectRecord(Id, Data, Continues)); break;

				case TBin3GlobalRecords.Password: if (InGlobalSection) rdisp.LoadIntoWorkbook(new TPasswordRecord(Id, Data, Continues));
					else rdisp.LoadIntoSheet(new TPasswordRecord(Id, Data, Continues));
					break;

				case TBin5GlobalRecords.WriteProtect: rdisp.LoadIntoWorkbook(new TWriteProtRecord(Id, Data, Continues));break;
					
				// A blank 112-byte write access record gets its user name from the string in this
				// record.
				case TBin5GlobalRecords.WriteAccess: TWriteAccessRecord war = new TWriteAccessRecord(Id, new byte[112], null); 
					war.UserName = GetString(false, Data, (int)TBinNameOffsets.String, CodePage);
					if (InGlobalSection) rdisp.LoadIntoWorkbook(war); else rdisp.LoadIntoSheet(war); break;

				case TBin5GlobalRecords.FileSharing: 
					rdisp.LoadIntoWorkbook(new TFileSharingRecord(Id, StrOps.GetBiff8StringFromBiff5(false, Data, (int)TFileSharingOffsets.StringLenght, CodePage), Continues)); break;

				case TBiffRecords.Prot4Rev: rdisp.LoadIntoWorkbook(new TProt4RevRecord(Id, Data, Continues));break;
				case TBin8GlobalRecords.Prot4RevPass: rdisp.LoadIntoWorkbook(new TProt4RevPassRecord(Id, Data, Continues));break;

				case TBin3GlobalRecords.HideObj: rdisp.LoadTHideObjRecordIntoWorkbook(Data); break;
				case TBin3GlobalRecords.Date1904: rdisp.LoadT1904RecordIntoWorkbook(Data); break;
				case TBin3GlobalRecords.BackUp: rdisp.LoadTBackupRecordIntoWorkbook(Data); break;
				case TBin3GlobalRecords.RefreshAll: rdisp.LoadTRefreshAllRecordIntoWorkbook(Data); break;
				case TBin3GlobalRecords.Precision: rdisp.LoadTPrecisionRecordIntoWorkbook(Data); break;
				case TBin3GlobalRecords.CalcMode: rdisp.LoadTCalcModeRecordIntoSheet(Data); break;
				case TBin3GlobalRecords.CalcCount: rdisp.LoadTCalcCountRecordIntoSheet(Data); break;
				case TBin3GlobalRecords.RefMode: rdisp.LoadTRefModeRecordIntoWorkbook(Data); break;
				case TBin3GlobalRecords.Iteration: rdisp.LoadTIterationRecordIntoWorkbook(Data); break;
				case TBin3GlobalRecords.Delta: rdisp.LoadTDeltaRecordIntoWorkbook(Data); break;
				case TBin3GlobalRecords.SaveRecalc: rdisp.LoadTSaveRecalcRecordIntoWorkbook(Data); break;
				
				case TBin3SheetSettingRecords.GridSet: rdisp.LoadTGridSetRecordIntoSheet(Data); break;

				// Picture objects are remembered so that the ImData record directly after them can
				// attach its image.
				case TBin8SheetRecords.Obj: TMsObj95 MsObj95 = new TMsObj95(Data, Workbook, Continues, CodePage);
					if ((int)MsObj95.ObjType() == (int)TObjTypes.Pict) LastPic = MsObj95;
					rdisp.LoadIntoSheet(MsObj95);
					break;

				// The image is paired with LastPic, and LastPic is then cleared so a later ImData
				// cannot reuse it.
				case TBin8SheetRecords.ImData: rdisp.LoadIntoSheet(new TImDataRecord(Data, LastPic, Continues), CodePage, BiffVersion, ExternSheetList, ExternSheetsInFile);
					LastPic = null;
					break;

				case 0xAB:
					rdisp.LoadTGCWRecordIntoSheet(Data);
					break;
					
			}
			rdisp.SetLastId(Id);
		}
				
		/// <summary>
		/// Reads and drops the record so the stream stays aligned, and records its id; no chart
		/// record is produced.
		/// </summary>
		internal override TBaseRecord LoadChartRecord(TRCX Rcx)
		{
			int Id;
			byte[] Data;
			TContinueRecord Continues;


			ProcessHeader(Rcx, out Id, out Data, out Continues);
			rdisp.SetLastId(Id);
			return null;
		}

		

		/// <summary>
		/// Fills Id and Data for the current header. It then pre-reads the next header, collecting
		/// any Continue chain, and clears LastPic and LastFont when the record id does not match
		/// the record they wait for.
		/// </summary>
		private void ProcessHeader(TRCX Rcx, out int Id, out byte[] Data, out TContinueRecord Continues)
		{
			Id = RecordHeader.Id;
			Data = new byte[RecordHeader.Size];
			// The saved BOF body is used once, copied from past its header gap, and then released
			// so later records come from the stream.
			if (BofData != null)
			{
				Array.Copy(BofData, 4, Data, 0, Data.Length);
				BofData = null;
			}
			else
			{
				ShRead(DataStream, Data, 0, Data.Length);
			}

			
			Continues = null;

			// BOF and CodePage bodies are not decrypted. Other bodies are decoded at the stream
			// offset where they began, which is the current position minus their length.
			if (Encryption.Engine != null && Id != (int)TBiffRecords.BOF && Id != (int)TBiffRecords.CodePage)
				Data = Encryption.Engine.Decode(Data, DataStream.Position - Data.Length, (int)TBin8RecordTypes.FilePass, Data.Length, Data.Length);

			// The row is taken from every body that is long enough, before the record type is
			// known. Column and XF are reset here, and LoadRCX or LoadRCX2 fill them for cell
			// records.
			if (Rcx != null)
			{
				if (Data.Length > (int)TBin238CellOffsets.Row)
					Rcx.rRow = BitConverter.ToUInt16(Data, (int)TBin238CellOffsets.Row);
				else 
					Rcx.rRow = 0x10000; //Don't check this row.
				Rcx.rCol = 0;
				Rcx.rXF = 0;
			}

			// When the next header does not fit in the stream, id 0 and size 0 mark the end.
			if (!Eof2(RecordHeader.Len))
			{
				ShRead(DataStream, RecordHeader.Data, 0, RecordHeader.Len); 
				switch (RecordHeader.Id)
				{
					case TBiffRecords.Continue: 
						Continues = LoadContinues();
						break;
				}
			}
			else
			{
				RecordHeader.Id = 0; RecordHeader.Size = 0;
			}
			
			if (Id != (int)TBin8SheetRecords.ImData) LastPic = null;
			if (Id == (int)TBin2RecordTypes.Font || Id != (int)TBiffRecords.Font) LastFont = null;
		}


		/// <summary>
		/// Reads an 8-bit name starting at byte 1 with the current code page and adds it to the
		/// list the formula converter resolves against.
		/// </summary>
		private void AddExternSheet(byte[] Data)
		{
			string name = StrOps.GetBiff5String(false, Data, 1, CodePage);
			ExternSheetsInFile.Add(new TExternSheetInFileEntry(name)); 
		}

		/// <summary>
		/// Returns one XF per column from ColStart to ColEnd, or an empty array when the range is
		/// reversed. Each value is the low 6 bits of a byte at a 2-byte stride. Zero stays zero;
		/// any other value gets 20 added and is then mapped through XFMap, so a byte 0x45 gives 5,
		/// then 25. Reading stops when the offset leaves Data.
		/// </summary>
		private int[] GetColumnDefaultXFs(byte[] Data)
		{
			int ColStart = BitOps.GetWord(Data, (int)TBin3TableOffsets.ColStart);
			int ColEnd = BitOps.GetWord(Data, (int)TBin3TableOffsets.ColEnd);
			if (ColEnd < ColStart) return new int[0];
			int[] Result = new int[ColEnd - ColStart + 1];
			for (int i = ColStart; i < ColEnd; i++)
			{
				int XFPos = (int)TBin3TableOffsets.XF + (i - ColStart) * 2;
				if (XFPos < 0 || XFPos >= Data.Length) break;
				int XF = Data[XFPos] & 0x003F;
				if (XF > 0)
				{
					XF += 20;
					if (XFMap != null)
					{
						XF = XFMap.GetCellXF2007(XF);
					}
					Result[i - ColStart] = XF;
				}
			}
			return Result;
		}
		/// <summary>
		/// Color indexes 10 and 18 become 0x7fff; every other value passes through unchanged. Area,
		/// border and font colors all go through this.
		/// </summary>
		private int ConvertColor(int clr)
		{
			switch (clr)
			{
				case 10: return 0x7fff;
				case 18: return 0x7fff;

				default:  return clr;
			}

		}

		//Convert Biff4 Windows Record to Biff 8.
		private byte[] Biff4To8Windows1(byte[] Data)
		{
			// The first 10 bytes are copied. The visible byte keeps only its minimized bit and
			// gets the tab bar bit, and the scroll bar byte and tab ratio get fixed values.
			byte[] Result = new byte[18];
			Array.Copy(Data, Result, 10);
			Result[(int)TWin1Offsets.Visible] = (byte)((Data[(int)TWin1Offsets.Visible] & TWin1Offset.Minimized) | TWin1Offset.VisibleTabBar);
			Result[(int)TWin1Offsets.VisibleScrollBar] = (byte)TWin1Offset.VisibleScrollBar;
			BitOps.SetWord(Result, (int)TWin1Offsets.TabRatio, TWin1Offset.TabRatio);
			return Result;
		}

		/// <summary>
		/// Only the first word and the flags masked to AllowedFlags are kept; the rest of the 28
		/// bytes stay zero.
		/// </summary>
		private byte[] Biff4SetupToBiff8(byte[] Data)
		{
			byte[] Data2 = new byte[28];
			Array.Copy(Data, Data2, 2);
			BitOps.SetWord(Data2, (int)TBiff5SetupOffsets.Flags, BitOps.GetWord(Data, (int)TBiff5SetupOffsets.Flags) & TBiff5SetupConstants.AllowedFlags);
			return Data2;
		}

		/// <summary>
		/// The 12 bytes after the first byte move two places in, into a 14-byte array.
		/// </summary>
		private byte[] GetRow2(byte[] Data)
		{
			byte[] Result = new byte[14];
			Array.Copy(Data, 1, Result, 2, 12);
			if (Data[0] == 0 && Data.Length >= 16) //for biff 2 its 13 and is different than the grbit
			{
				BitOps.SetWord(Result, (int)TBin234RowOffsets.Flags, BitOps.GetWord(Data, (int)TBin234RowOffsets.Flags + 1) & TRowOffsets.Wanted);
			}
			return Result;
		}

		/// <summary>
		/// Only the first and last column bytes and the width word are copied; the rest of the
		/// 12-byte result stays zero.
		/// </summary>
		private byte[] GetColWidth2(byte[] Data)
		{
			byte[] Result = new byte[12];
			Result[0] = Data[(int)TBin3ColOffsets.First];
			Result[1] = Data[(int)TBin3ColOffsets.Last];
			BitOps.SetWord(Result, (int)TBin3ColOffsets.ColWidth, BitOps.GetWord(Data, (int)TBin3ColOffsets.ColWidth));
			return Result;
		}

		/// <summary>
		/// Builds a 20-byte XF from a BIFF2 XF. IsStyle sets the style flag and FontInFormat, and
		/// IsNormal skips the font index, borders and the shaded background. A set background bit
		/// writes value 17 into the background byte. Each border flag writes automatic color bits
		/// into fixed color slots, and the right flag also sets diagonal fill and the side byte.
		/// </summary>
		private byte[] GetXF2(byte[] Data, bool IsStyle, bool IsNormal)
		{
			byte[] Result = new byte[20];
			Result[(int)TXFOffsets.FormatIndex] = Data[(int)TBin3XFOffsets.FormatIndex];
			if (!IsNormal)
			{
				Result[(int)TXFOffsets.FontIndex] = (byte)(Data[(int)TBin3XFOffsets.FontAndStyle] & TBin3XFConstants.FontIndexMask);
			}
			int FontTInNewFont = IsStyle ? TBin3XFConstants.FontInFormat : 0;
			bool wrap = (Data[(int)TBin3XFOffsets.Align] & TBin3XFConstants.Wrap) > 0;
			bool Shrink = (Data[(int)TBin3XFOffsets.Align] & TBin3XFConstants.ShrinkToFit) > 0;
			BitOps.SetWord(Result, (int)TXFOffsets.XFType, BitOps.BoolToBit(wrap, ETXFMask.fWrap) +
				BitOps.BoolToBit(Shrink, ETXFMask.fShrinkToFit) +
				BitOps.BoolToBit(IsStyle, ETXFMask.fStyleXf) +
				FontTInNewFont
				);

			Result[(int)TXFOffsets.ParentIndex] = (byte)(Data[(int)TBin3XFOffsets.ParentIndex] & TBin3XFConstants.ParentMask | TBin3XFConstants.StyleParent);
			Result[(int)TXFOffsets.HAlign] = (byte)TBin3XFConstants.Biff3StyleAlign;
			Result[(int)TXFOffsets.Rotation] = (byte)TBin3XFConstants.Biff3StyleRotation;
			Result[(int)TXFOffsets.MiscOptions] = (byte)TBin3XFConstants.Biff3StyleMisc;

			if (!IsNormal && (Data[(int)TBin3XFOffsets.Background] & TBin3XFConstants.BgMask) > 0) Result[(int)TXFOffsets.Background] = 17;
			else Result[(int)TXFOffsets.Background] = (byte)TBin3XFConstants.Biff3StyleBackground;

			bool lf = IsNormal ? false : (Data[(int)TBin3XFOffsets.Border] & TBin3XFConstants.BorderLeft) > 0;
			bool lt = IsNormal ? false : (Data[(int)TBin3XFOffsets.Border] & TBin3XFConstants.BorderTop) > 0;
			bool lb = IsNormal ? false : (Data[(int)TBin3XFOffsets.Border] & TBin3XFConstants.BorderBottom) > 0;
			bool rt = IsNormal ? false : (Data[(int)TBin3XFOffsets.Border] & TBin3XFConstants.BorderRight) > 0;

			if (rt)
			{
				BitOps.SetWord(Result, (int)TXFOffsets.Background, BitOps.GetWord(Result, (int)TXFOffsets.Background) | TXFConstants.FillPatternToDiagonal);
				Result[(int)TXFOffsets.Side] = (byte)TXFConstants.Biff3DiagColor;
			}
			if (lb)
			{
				Result[(int)TXFOffsets.TopColor] |= (byte)(TXFConstants.ColorAutomatic << TXFConstants.pcTopShift);
				Result[(int)TXFOffsets.DiagColor] |= (byte)(TXFConstants.ColorAutomatic << TXFConstants.pcDiagShift);
			}
			if (lf)
			{
				Result[(int)TXFOffsets.LeftColor] |= (byte)(TXFConstants.ColorAutomatic << TXFConstants.pcLeftShift);
				Result[(int)TXFOffsets.DiagColor] |= (byte)(TXFConstants.ColorAutomatic << TXFConstants.pcDiagShift);
			}
			if (lt)
			{
				Result[(int)TXFOffsets.RightColor] |= (byte)(TXFConstants.ColorAutomatic << TXFConstants.pcRightShift);
				Result[(int)TXFOffsets.BottomColor] |= (byte)(TXFConstants.ColorAutomatic << TXFConstants.pcBottomShift);
			}
			return Result;
		}

		/// <summary>
		/// The type word combines the top two bits of the format byte with the FontInFormat bits of
		/// the font word. The parent is masked and marked with StyleParent, and area and border are
		/// filled from the BIFF3 positions.
		/// </summary>
		private byte[] GetXF3(byte[] Data)
		{
			byte[] Result = new byte[20];
			Result[(int)TXFOffsets.FormatIndex] = Data[(int)TBin3XFOffsets.FormatIndex];
			Result[(int)TXFOffsets.FontIndex] = Data[(int)TBin3XFOffsets.FontAndStyle];
			BitOps.SetWord(Result, (int)TXFOffsets.XFType, (Data[(int)TBin3XFOffsets.FormatIndex] & 0xC0) |
				(BitOps.GetWord(Data, (int)TBin3XFOffsets.FontAndStyle) & TBin3XFConstants.FontInFormat));
			Result[(int)TXFOffsets.ParentIndex] = (byte)(Data[(int)TBin3XFOffsets.ParentIndex] & TBin3XFConstants.ParentMask
				| TBin3XFConstants.StyleParent);
			Result[(int)TXFOffsets.MiscOptions] = (byte)(Data[(int)TBin3XFOffsets.MiscOptions] & TBin3XFConstants.MiscMask);
			FillArea34(Data, (int)TBin3XFOffsets.Area, Result);
			FillBorder34(Data, (int)TBin3XFOffsets.Border, Result);
			return Result;
		}

		/// <summary>
		/// The pattern is the low bits of the first byte, the foreground is bits 5 to 11 of the
		/// word, and the background is the second byte shifted right by two. A word 0x0421 gives
		/// foreground (0x0421 &gt;&gt; 5) &amp; 0x7F = 33 and background 0x04 &gt;&gt; 2 = 1, both
		/// then passed through ConvertColor.
		/// </summary>
		private void FillArea34(byte[] Data, int p, byte[] Result)
		{
			int b = Data[p] & TBin3AreaConstants.Pattern;
			int fg = ConvertColor((BitOps.GetWord(Data, p) >> 5) & 0x7F);
			int bg = ConvertColor(Data[p + 1] >> 2);
			BitOps.SetWord(Result, (int)TBin3XFOffsets.Area, fg | (bg << TXFConstants.pcBackgroundShift));
			Result[(int)TXFOffsets.Background] |= (byte)b;
		}

		/// <summary>
		/// Each of the four bytes holds a line style in its low bits and a color above ColorShift.
		/// The styles and colors are repacked into the LT, TB and Misc words of the result.
		/// </summary>
		private void FillBorder34(byte[] Data, int p, byte[] Result)
		{
			int row_start = Data[p] & TBin3BorderConstants.Style;
			int row_start_c = ConvertColor((Data[p]) >> TBin3BorderConstants.ColorShift);
			int row_end = Data[p + 1] & TBin3BorderConstants.Style;
			int row_end_c = ConvertColor((Data[p + 1]) >> TBin3BorderConstants.ColorShift);
			int col_start = Data[p + 2] & TBin3BorderConstants.Style;
			int col_start_c = ConvertColor(Data[p + 2] >> TBin3BorderConstants.ColorShift);
			int col_end = Data[p + 3] & TBin3BorderConstants.Style;
			int col_end_c = ConvertColor(Data[p + 3] >> TBin3BorderConstants.ColorShift);
			BitOps.SetWord(Result, (int)TXFOffsets.LT, BitOps.GetWord(Result, (int)TXFOffsets.LT) |
				(col_start << TXFConstants.pLeftShift) | (col_start_c << TXFConstants.pRightShift));

			BitOps.SetWord(Result, (int)TXFOffsets.TB, row_start | (row_end << TXFConstants.pBottomShift) | (col_end << TXFConstants.pRightShift) | (row_start_c << TXFConstants.pTopShift));
			BitOps.SetWord(Result, (int)TXFOffsets.Misc, row_end_c | (col_end_c << TXFConstants.pBottomShift));
		}

		/// <summary>
		/// Unlike GetXF3, the whole type word is copied and the parent is not marked with
		/// StyleParent. The misc byte also takes the parent byte shifted right by one.
		/// </summary>
		private byte[] GetXF4(byte[] Data)
		{
			byte[] Result = new byte[20];
			Result[(int)TXFOffsets.FormatIndex] = Data[(int)TBin3XFOffsets.FormatIndex];
			Result[(int)TXFOffsets.FontIndex] = Data[(int)TBin3XFOffsets.FontAndStyle];
			BitOps.SetWord(Result, (int)TXFOffsets.XFType, BitOps.GetWord(Data, (int)TBin3XFOffsets.FontAndStyle));
			Result[(int)TXFOffsets.ParentIndex] = (byte)(Data[(int)TBin3XFOffsets.ParentIndex] & TBin3XFConstants.ParentMask);
			Result[(int)TXFOffsets.MiscOptions] = (byte)(Data[(int)TBin3XFOffsets.MiscOptions] & TBin3XFConstants.MiscMask
				| Data[(int)TBin3XFOffsets.ParentIndex] >> 1);
			FillArea34(Data, (int)TBin3XFOffsets.Area, Result);
			FillBorder34(Data, (int)TBin3XFOffsets.Border, Result);

			return Result;
		}

		/// <summary>
		/// `sh` is 1 for BIFF2 and 5 otherwise, so a 20-byte BIFF2 body gives a 28-byte result. The
		/// bytes up to Font3 + sh keep their place, and the rest move to Font3 + 8. EMWidth becomes
		/// 400 or 200 depending on the EndOfTable flag, and the strikeout flag sets the strikeout
		/// byte.
		/// </summary>
		private byte[] GetFontDataBiff24(byte[] Data, bool Biff2)
		{
			int sh = Biff2 ? 0x01 : 0x05;
			byte[] Result = new byte[Data.Length + 9 - sh];
			Array.Copy(Data, (int)TBiffHeaderSize, Result, (int)TBiffHeaderSize, (int)TBin3FontOffsets.Font3 + sh);
			if (Biff2) //in biff2 we need to add the "reserved" word.
			{
				BitOps.SetWord(Result, (int)TBin3FontOffsets.Reserved, 0);
			}
			Array.Copy(Data, (int)TBin3FontOffsets.Font3 + sh, Result, (int)TBin3FontOffsets.Font3+8, Data.Length - ((int)TBin3FontOffsets.Font3 + sh));
			int aFlags = BitOps.GetWord(Data, (int)TBin3FontOffsets.Flags);
			if ((aFlags & TBin3FontConstants.EndOfTable) > 0)
			{
				BitOps.SetWord(Result, (int)TBin3FontOffsets.EMWidth, 400);
			}
			else
			{
				BitOps.SetWord(Result, (int)TBin3FontOffsets.EMWidth, 200);
			}
			if ((aFlags & TBin3FontConstants.Strikeout) > 0)
			{
				Result[(int)TBin3FontOffsets.Strikeout] = (byte)TBin3FontConstants.StrikeoutOn;
			}
			return Result;
		}

		/// <summary>
		/// Only the height bits of the word are kept, in a 2-byte body.
		/// </summary>
		private byte[] ConvertBiff2DefRowHeight(byte[] Data)
		{
			byte[] Data3 = new byte[2];
			BitOps.SetWord(Data3, (int)TBin2DefRowHeightOffsets.Height, BitOps.GetWord(Data, (int)TBin2DefRowHeightOffsets.Height)
				& TBin2DefRowHeightConstants.HeightMask);
			return Data3;
		}
		/// <summary>
		/// The break count is (length - 2) / 2, so an 8-byte body gives 3 breaks in a 24-byte
		/// result. Each break row is copied at a 6-byte stride, and its end column is written as
		/// 255.
		/// </summary>
		private byte[] PageBreakToBiff8(byte[] Data)
		{
			int pbc = (Data.Length - 2) / 2;
			byte[] Result = new byte[6 + 6*pbc];
			BitOps.SetWord(Result, (int)TBiff8PageBreaksOffsets.Count, pbc);
			for (int i = 0; i < pbc; i++)
			{
				BitOps.SetWord(Result, (int)TBiff8PageBreaksOffsets.PageBreak + i*(int)TBiff8PageBreaksOffsets.PageBreakSize, 
					BitOps.GetWord(Data, (int)TBiff3PageBreaksOffsets.PageBreak + i*2));
				BitOps.SetWord(Result, (int)TBiff8PageBreaksOffsets.ColBreakMax
					+ i*(int)TBiff8PageBreaksOffsets.PageBreakSize, 255);
			}
			return Result;
		}

		/// <summary>
		/// Sets AutoFlag in the option flags word in place; the caller's array itself is changed.
		/// </summary>
		private void ModifyCol95(ref byte[] Data)
		{
			BitOps.SetWord(Data, (int)TBin8ColOffsets.OptionFlags, BitOps.GetWord(Data, (int)TBin8ColOffsets.OptionFlags) 
				| TColConstants.AutoFlag);
		}

		/// <summary>
		/// Entered with a Continue header already read. Each body is read and decrypted by the same
		/// rule as ProcessHeader and then chained after the previous one. Following Continue,
		/// MsoDrawing, Obj, Txo and Note records are folded into the same chain instead of reaching
		/// LoadRecord. It returns the head of the chain, and the loop ends with the next header
		/// read.
		/// </summary>
		internal TContinueRecord LoadContinues()
		{
			TContinueRecord Continues = null;
			TContinueRecord CurrentContinue = null;
			do
			{
				int Id = RecordHeader.Id;
				byte[] Data = new byte[RecordHeader.Size];
				ShRead(DataStream, Data, 0, Data.Length);
				if (Encryption.Engine != null && Id != (int)TBiffRecords.BOF && Id != (int)TBiffRecords.CodePage)
					Data = Encryption.Engine.Decode(Data, DataStream.Position - Data.Length, (int)TBin8RecordTypes.FilePass, Data.Length, Data.Length);

				TContinueRecord cr = new TContinueRecord(Id, Data, null);

				if (Continues == null)
				{
					Continues = cr;
					CurrentContinue = cr;
				}
				else
				{
					CurrentContinue.AddContinue(cr);
					CurrentContinue = cr;
				}
			
				//load next record
				if (!Eof2(RecordHeader.Len))
				{
					ShRead(DataStream, RecordHeader.Data, 0, RecordHeader.Len); //load next record header
				}
				else
				{
					RecordHeader.Id = 0; RecordHeader.Size = 0;
				}
			} while (RecordHeader.Id == TBiffRecords.Continue || RecordHeader.Id == TBin8TxORecords.MsoDrawing || 
				RecordHeader.Id == TBin5RecordTypes.Obj || RecordHeader.Id == TBin5RecordTypes.Txo ||
				RecordHeader.Id == TBiffRecords.Note);

			return Continues;
		}
		
		/// <summary>
		/// Every caller passes false, so strings are read as 8-bit text in the code page given.
		/// </summary>
		private string GetString(bool Is16Bit, byte[] Data, int Start, Encoding TmpCodePage)
		{
			return StrOps.GetBiff5String(Is16Bit, Data, Start, TmpCodePage);
		}

		/// <summary>
		/// Flags, first row and first column are read as words at the later offsets; the other
		/// fields keep the defaults from TWindow2Record(true).
		/// </summary>
		private TWindow2Record CreateWindow2Record(byte[] aData)
		{
			TWindow2Record Window2 = new TWindow2Record(true);
			Window2.Flags = BitOps.GetWord(aData, (int)TBin8Window2Offsets.Flags);
			Window2.FirstRow = BitOps.GetWord(aData, (int)TBin8Window2Offsets.FirstRow);
			Window2.FirstCol = BitOps.GetWord(aData, (int)TBin8Window2Offsets.FirstCol);
			return Window2;
		}

		/// <summary>
		/// The five flag bytes count as set when non-zero and are packed by GetBool in the order
		/// listed; changing the order changes which bit each one sets.
		/// </summary>
		private TWindow2Record CreateWindow2RecordBiff2(byte[] aData)
		{
			TWindow2Record Window2 = new TWindow2Record(true);
			Window2.Flags = BitOps.GetBool(new bool[] {
				(aData[(int)TBiff3Window2Offsets.ShowFormulas] > 0),
				(aData[(int)TBiff3Window2Offsets.ShowGridLines] > 0),
				(aData[(int)TBiff3Window2Offsets.ShowHeadingsFreeze] > 0),
				(aData[(int)TBiff3Window2Offsets.ShowZeroValues] > 0),
				(aData[(int)TBiff3Window2Offsets.HorizontalSplitByColumns] > 0)
			} );
			Window2.FirstRow = BitOps.GetWord(aData, (int)TBiff3Window2Offsets.FirstRow);
			Window2.FirstCol = BitOps.GetWord(aData, (int)TBiff3Window2Offsets.FirstCol);
			return Window2;
		}

		/// <summary>
		/// Keeps the first 6 bytes, ORs 0x10 into byte 8, and copies a single 2-byte input
		/// reference into the later offset.
		/// </summary>
		private byte[] GetDataFromTable2Biff2(byte[] Data)
		{
			byte[] Data2 = new byte[9];
			Array.Copy(Data, Data2, 6);
			Data2[8] |= 0x10; 
			Array.Copy(Data, (int)TBin3TableOffsets.InpRowDel, Data2, (int)TBin8TableOffsets.InpRowDel, 2);
			return Data2;
		}

		/// <summary>
		/// Keeps the first 6 bytes, sets 0x08 in byte 9 when NotTwoVar is non-zero, and copies 4
		/// bytes of input references.
		/// </summary>
		private byte[] GetDataFromTableBiff2(byte[] Data)
		{
			byte[] Data2 = new byte[0x0A];
			Array.Copy(Data, Data2, 6);
			if (Data[(int)TBin3TableOffsets.NotTwoVar] > 0) Data2[9] |= 0x08; 
			Array.Copy(Data, (int)TBin3TableOffsets.InpRowDel, Data2, (int)TBin8TableOffsets.InpRowDel, 4);
			return Data2;
		}

		/// <summary>
		/// The Keys byte, masked with Hidden, marks a shortcut. With a shortcut, a non-zero Macro
		/// byte makes it a function, and otherwise VBName is set. The shortcut character is kept
		/// only for functions with a non-zero Keys byte. A name with no formula bytes left gets an
		/// empty token list. Otherwise the tokens, with a one-byte length, are converted with their
		/// length word at 0 and tokens from offset 2.
		/// </summary>
		private TNameRecord CreateNameRecord2(int Id, byte[] Data)
		{
			//find option flags
			int OptionFlags = 0;
			bool hasShortcut = (Data[(int)TBinNameOffsets.Keys] & TBinNameConstants.Hidden) > 0;
			bool isFunction = Data[(int)TBinNameOffsets.Macro] != 0;
			if (hasShortcut)
			{
				OptionFlags |= TBin8NameFlags.HasShortcut;
				if (!isFunction) OptionFlags |= TBin8NameFlags.VBName;
			}
			
			if ((Data[(int)TBinNameOffsets.Visibility] & TBinNameConstants.Hidden) > 0) OptionFlags |= TBin8NameFlags.Hidden;

			//find shortcut
			string ShortCut = null;
			if (Data[(int)TBinNameOffsets.Keys] > 0 && hasShortcut && isFunction)   ShortCut = Convert.ToString((char)Data[(int)TBinNameOffsets.ShortCut], CultureInfo.InvariantCulture);
			
			//find Formula
			int FormulaStart = (int)TBinNameOffsets.FormulaStart;

			//find Name
			string Name = null;
			if (Data[(int)TBinNameOffsets.NameLength] > 0) Name = StrOps.GetBiff5String(false, Data, (int)TBinNameOffsets.String, (int)Data[(int)TBinNameOffsets.NameLength], CodePage);
			FormulaStart += Data[(int)TBinNameOffsets.NameLength];

			if (IsNameBuiltIn(ref Name))
			{
				OptionFlags |= TBin8NameFlags.BuiltIn;
			}


			TParsedTokenList tokens;
			if ((int)TBiffHeaderSize + FormulaStart >= Data.Length) tokens = new TParsedTokenList(null);
			else
			{
				int Start = (int)TBiffHeaderSize + FormulaStart;
				byte[] Data2 = ConvertTokensToBiff8(Data, Start + 2, Data[(int)TBinNameOffsets.FormulaLength], 2, 0, CodePage, 0, false); 
				tokens = TTokenManipulator.CreateFromBiff8(Names, (uint)TBin8BiffTokenSubtype.Name, TxlsVersion.Xls8, Data2, (int)TBinTokens8Offsets.Tokens, BitOps.GetWord(Data2, (int)TBinTokens8Offsets.Length), false,
					FunctionCache, out var _, out var _);
			}
			int SheetIndex = IsLocalName(OptionFlags) ? (int)TBin8NameSpecialSheets.GlobalName : (int)TBin8NameSpecialSheets.OtherSheet;
			string BuiltInTime = null;
			string BuiltInDate = null;
			string BuiltInAuthor = null;
			string BuiltInEditDate = null;
			string XlNameEncoded = null;
			return new TNameRecord(Id, tokens, OptionFlags, Name, ShortCut, SheetIndex, BuiltInTime, BuiltInDate, 
				BuiltInAuthor, BuiltInEditDate, XlNameEncoded);
		}

		/// <summary>
		/// Each of the ten listed names is replaced by its one-character built-in form, and the
		/// method returns true. A null or other name matches no case and is left as it is.
		/// </summary>
		private bool IsNameBuiltIn(ref string Name)
		{
			switch (Name)
			{
				case TBiff8BuiltInNames.Consolidate_Area:
					Name = TBiff8BuiltInNames.Consolidate_Area_Chr.ToString();
					return true;
				case TBiff8BuiltInNames.Auto_Open:
					Name = TBiff8BuiltInNames.Auto_Open_Chr.ToString();
					return true;
				case TBiff8BuiltInNames.Auto_Close:
					Name = TBiff8BuiltInNames.Auto_Close_Chr.ToString();
					return true;
				case TBiff8BuiltInNames.Extract:
					Name = TBiff8BuiltInNames.Extract_Chr.ToString();
					return true;
				case TBiff8BuiltInNames.Database:
					Name = TBiff8BuiltInNames.Database_Chr.ToString();
					return true;
				case TBiff8BuiltInNames.Criteria:
					Name = TBiff8BuiltInNames.Criteria_Chr.ToString();
					return true;
				case TBiff8BuiltInNames.Print_Area:
					Name = TBiff8BuiltInNames.Print_Area_Chr.ToString();
					return true;
				case TBiff8BuiltInNames.Print_Titles:
					Name = TBiff8BuiltInNames.Print_Titles_Chr.ToString();
					return true;
				case TBiff8BuiltInNames.Recorder:
					Name = TBiff8BuiltInNames.Recorder_Chr.ToString();
					return true;
				case TBiff8BuiltInNames.Data_Form:
					Name = TBiff8BuiltInNames.Data_Form_Chr.ToString();
					return true;
			}
			return false;
		}

		/// <summary>
		/// The flags byte is used as read, and any non-zero shortcut byte becomes the shortcut
		/// character. The formula length is a word, and the tokens are converted for BiffVersion
		/// with their length word at 4 and tokens from offset 3.
		/// </summary>
		private TNameRecord CreateNameRecord34(int Id, byte[] Data)
		{
			//find option flags
			int OptionFlags = Data[(int)TBinNameOffsets.OptionFlags];
			
			//find shortcut
			string ShortCut = null;
			if (Data[(int)TBinNameOffsets.ShortCut] > 0) ShortCut = Convert.ToString((char)Data[(int)TBinNameOffsets.ShortCut], CultureInfo.InvariantCulture);
			
			//find Formula
			int FormulaStart = (int)TBinNameOffsets.FormulaStart;

			//find Name
			string Name = null;
			if (Data[(int)TBinNameOffsets.NameLength] > 0) Name = StrOps.GetBiff5String(false, Data, (int)TBinNameOffsets.String, (int)Data[(int)TBinNameOffsets.NameLength], CodePage);
			FormulaStart += Data[(int)TBinNameOffsets.NameLength];

			TParsedTokenList tokens;
			if ((int)TBiffHeaderSize + FormulaStart >= Data.Length) tokens = new TParsedTokenList(null);
			else
			{
				int Start = (int)TBiffHeaderSize + FormulaStart;
				byte[] Data2 = ConvertTokensToBiff8(Data, Start + 2, BitOps.GetWord(Data, (int)TBinNameOffsets.FormulaLength), 3, 4, CodePage, BiffVersion, false);
				tokens = TTokenManipulator.CreateFromBiff8(Names, (uint)TBin8BiffTokenSubtype.Name, TxlsVersion.Xls8, Data2, (int)TBinTokens8Offsets.Tokens, BitOps.GetWord(Data2, (int)TBinTokens8Offsets.Length), false,
					FunctionCache, out var _, out var _);
			}
			int SheetIndex = IsLocalName(OptionFlags) ? (int)TBin8NameSpecialSheets.GlobalName : (int)TBin8NameSpecialSheets.OtherSheet;

			string BuiltInTime = null;
			string BuiltInDate = null;
			string BuiltInAuthor = null;
			string BuiltInEditDate = null;
			
			return new TNameRecord(Id, tokens, OptionFlags, Name, ShortCut, SheetIndex, BuiltInTime, BuiltInDate, 
				BuiltInAuthor, BuiltInEditDate, null);
		}
		
		/// <summary>
		/// True when the HasShortcut bit is set in the flags.
		/// </summary>
		private bool IsLocalName(int OptionFlags)
		{
			return (OptionFlags & TBin8NameFlags.HasShortcut) > 0;
		}

		/// <summary>
		/// The token length is the single byte at p, and the tokens begin two bytes later. The last
		/// step copies 8 bytes starting at byte 3 of the source into the formula result slot.
		/// </summary>
		private byte[] ConvertFormulaTokensBiff2(byte[] Data, int p, Encoding FmlaCodePage)
		{
			byte[] Data2 = ConvertTokensToBiff8(Data, p + 2, Data[p], 2, 0, FmlaCodePage, 0, Forcing3DFormulas); //On xls2-4 we assume that all 3d name tokens point to the same sheet.
			Array.Copy(Data, Data2, 2); //putting the flags where they should be now.
			Array.Copy(Data, 3, Data2, (int)TBin8FormulaOffsets.Result, 8);
			return Data2;
		}

		/// <summary>
		/// Here the token length is a word at p. Afterwards, the first four source bytes are copied
		/// over the start of the converted array.
		/// </summary>
		private byte[] ConvertFormulaTokensBiff34(byte[] Data, int p, Encoding FmlaCodePage, int BiffVersion)
		{
			byte[] Data2 = ConvertTokensToBiff8(Data, p + 2, BitOps.GetWord(Data, p), 3, 4, FmlaCodePage, BiffVersion, Forcing3DFormulas); //On xls2-4 we assume that all 3d name tokens point to the same sheet.
			Array.Copy(Data, Data2, 4);
			return Data2;
		}

		private byte[] ConvertArrayTokensBiff2(byte[] Data, int p, Encoding FmlaCodePage)
		{
			byte[] Data2 = ConvertTokensToBiff8(Data, p + 2, Data[p], 2, 0, FmlaCodePage, 0, Forcing3DFormulas);
			Array.Copy(Data, Data2, 2); //putting the flags where they should be now.
			return Data2;
		}

		private byte[] ConvertArrayTokensBiff34(byte[] Data, int p, Encoding FmlaCodePage, int BiffVersion)
		{
			byte[] Data2 = ConvertTokensToBiff8(Data, p + 2, BitOps.GetWord(Data, p), 3, 4, FmlaCodePage, BiffVersion, Forcing3DFormulas);
			Array.Copy(Data, Data2, 4);
			return Data2;
		}

		/// <summary>
		/// Converts Len bytes of old tokens from `source` and places them at `dest` in a new array
		/// of dest + Size bytes. The length word at destLenPos counts Size minus ExtraSize; with
		/// dest 2, Size 10 and ExtraSize 3, the array is 12 bytes and the word holds 7.
		/// </summary>
		private byte[] ConvertTokensToBiff8(byte[] Data, int source, int Len, int dest, int destLenPos, Encoding FmlaCodePage, int BiffVersion, bool Force3D)
		{
			var conv = new TBiff5FormulaConverter();
			conv.LoadBiff5(Data, source, source + Len, ExternSheetList, ExternSheetsInFile, TPxlVersion.Xls2_4, FmlaCodePage, BiffVersion, Force3D);
			int Len2 = conv.Size;
			byte[] Data2 = new byte[dest + Len2];
			conv.CopyToPtr(Data2, dest);
			int NewLen = Len2 - conv.ExtraSize;
			BitOps.SetWord(Data2, destLenPos, NewLen);
			return Data2;
		}

		/// <summary>
		/// The result is four bytes shorter: bytes before the XF offset stay, and the four bytes
		/// from that offset are dropped.
		/// </summary>
		private byte[] SkipXF(byte[] Data)
		{
			byte[] Result = new byte[Data.Length - 4];
			Array.Copy(Data, 0, Result, 0, (int)TBin3CellOffsets.XF);
			Array.Copy(Data, (int)TBin3CellOffsets.XF + 4, Result, (int)TBin3CellOffsets.XF, Data.Length - ((int)TBin3CellOffsets.XF + 4));
			return Result;
		}

		/// <summary>
		/// Does nothing without Rcx. The row was already set by ProcessHeader, so only column and
		/// XF are read here, with the XF mapped through XFMap when there is one.
		/// </summary>
		private void LoadRCX(TRCX Rcx, byte[] aData)
		{
			if (Rcx == null) return;
			
			
			Rcx.rCol = BitOps.GetWord(aData, (int)TBin3CellOffsets.Col);
			Rcx.rXF = BitOps.GetWord(aData, (int)TBin3CellOffsets.XF);
			if (XFMap != null)
			{
				Rcx.rXF = XFMap.GetCellXF2007(Rcx.rXF);
			}
		}

		/// <summary>
		/// The XF comes from the masked low bits of one byte, offset by TStyleIndex.Count to skip
		/// the style entries loaded first. A byte equal to ReferencePreviousXF uses NextXF instead
		/// when NextXF is above 0. For example, value 3 becomes 3 + TStyleIndex.Count before
		/// mapping.
		/// </summary>
		private void LoadRCX2(TRCX Rcx, byte[] aData)
		{
			if (Rcx == null) return;
			
			Rcx.rCol = BitOps.GetWord(aData, (int)TBin3CellOffsets.Col);

			int aXF = aData[(int)TBin3CellOffsets.XF1] & TBin3CellConstants.XFMask;
			if (NextXF > 0 && aXF == TBin3CellConstants.ReferencePreviousXF) Rcx.rXF = NextXF + TStyleIndex.Count;
			else Rcx.rXF = aXF + TStyleIndex.Count;

			if (XFMap != null)
			{
				Rcx.rXF = XFMap.GetCellXF2007(Rcx.rXF);
			}
		}

		/// <summary>
		/// Four named code page values map to fixed encodings; any other value is passed to
		/// EncodingHelper as a code page number.
		/// </summary>
		private void GetEncoding(byte[] Data)
		{
			if (ForcedEncoding) return; //forced encodings assume no codepage, so if we detect a codepage we ignore it.
			int cp = BitOps.GetWord(Data, (int)TBiffRecordSize + (int)TBiff8CodePageOffsets.CodePage);
			switch (cp)
			{
				case TExcelCodePage.UTF_16LE: CodePage = Encoding.Unicode; break;
				case TExcelCodePage.ASCII: CodePage = EncodingHelper.ASCII; break;
				case TExcelCodePage.MAC: CodePage = EncodingHelper.GetEncoding(10000); break;
				case TExcelCodePage.Polish: CodePage = EncodingHelper.GetEncoding(10029); break;
				default: CodePage = EncodingHelper.GetEncoding(cp); break;
			}
		}
	}
}
