using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    /// <summary>
	/// Loads the binary format for BIFF5 to BIFF8 Excel files.
	/// </summary>
	internal sealed class TXls95RecordLoader: TBinRecordLoader
	{
		private Encoding CodePage;
		private readonly TFontCodepageCache FontCodepageCache;
		private readonly TExternSheetList ExternSheetList;
		private TMsObj95 LastPic;
		[Borrower] internal TOle2File DataStream;
		[Borrower]internal TBorderList BorderList;
		[Borrower]internal TPatternList PatternList;

		[Borrower]private readonly ExcelFile Workbook;
		private readonly bool ForcedEncoding;
		private readonly Dictionary<int, List<TBiff5NoteRecord>> Notes;

		internal TXls95RecordLoader(TOle2File aDataStream, TBiff8XFMap aXFMap, TSST aSST, ExcelFile aWorkbook, TBorderList aBorderList, TPatternList aPatternList, TEncryptionData aEncryption, TXlsBiffVersion aXlsBiffVersion, TNameRecordList aNames, TVirtualReader VirtualReader,
			Encoding aForcedEncoding, TWorkbookGlobals aGlobals):
			base (aSST, aWorkbook, aEncryption, aXlsBiffVersion, aXFMap, aNames, VirtualReader, aWorkbook.FunctionCache, aGlobals)
		{
			DataStream = aDataStream;
			BorderList = aBorderList;
			PatternList = aPatternList;
			if (aForcedEncoding != null)
			{
				CodePage = aForcedEncoding;
				ForcedEncoding = true;
			}
			else
			{
				CodePage = EncodingHelper.GetEncoding(1252); //Default for Biff5
			}
			ExternSheetList = new TExternSheetList();
			Notes = new Dictionary<int, List<TBiff5NoteRecord>>();
			Workbook = aWorkbook;
			FontCodepageCache = new TFontCodepageCache(XFMap);
		}

		
		internal override void ReadHeader()
		{
			DataStream.Read(RecordHeader.Data, RecordHeader.Len); 
		}

		internal override void MoveToSheet(int SheetIndex, TWorkbookGlobals Globals)
		{
			long Pos = Globals.BoundSheets.BoundSheets[SheetIndex].GetOffset();
			DataStream.SeekForward(Pos);
		}

		public override TGridSize GridSize
		{
			get
			{
				return TGridSize.Biff8;
			}
		}

		internal override bool Eof
		{
			get
			{
				return DataStream.NextEof(RecordHeader.Id);
			}
		}

		internal override void FinishLoading(TWorkbook WkBook)
		{
			//  We need to add all extern sheets, because otherwise order will be diferent and formulas
			// could break if a name refers to the second exernal reference in the list.
			for (int i = 0; i < ExternSheetList.Count; i++)
			{
				TExternSheetEntry Entry = ExternSheetList[i];
				int Position = Entry.AddReference(WkBook.Globals.SheetCount, WkBook.Globals.References);
				Debug.Assert(Position == i);
			}
		}

		internal TContinueRecord LoadContinues()
		{
			TContinueRecord FirstContinue = null;
			TContinueRecord LastContinue = null;
			do
			{
				int Id = RecordHeader.Id;
				byte[] Data = new byte[RecordHeader.Size];
				DataStream.Read(Data, Data.Length);
				if (Encryption.Engine != null && Id != BiffRecordId.Formula)Data = Encryption.Engine.Decode(Data, DataStream.Position - Data.Length, 0, Data.Length, Data.Length);
				TContinueRecord Rec = new TContinueRecord(Id, Data, null);

				if (FirstContinue == null)
				{
					FirstContinue = Rec;
					LastContinue = Rec;
				}
				else
				{
					LastContinue.AddContinue(Rec);
					LastContinue = Rec;
				}


				if (!Eof) DataStream.Read(RecordHeader.Data, RecordHeader.Len);
				else
				{
					RecordHeader.Id = 0;
					RecordHeader.Size = 0;
				}
			} while (RecordHeader.Id == BiffRecordId.Continue || RecordHeader.Id == BiffRecordId.Continueframe || RecordHeader.Id == BiffRecordId.RecordContinueBit || RecordHeader.Id == BiffRecordId.Obj || RecordHeader.Id == BiffRecordId.Txo);

			return FirstContinue;
		}

		internal override void SkipRecord()
		{
			DataStream.SeekForward(DataStream.Position + RecordHeader.Size);
		}

        internal override void LoadUnsupportedRecord(TMiscRecordList Recs, ref int Level)
        {
            int Id = RecordHeader.Id;
            byte[] Data = new byte[RecordHeader.Size];
            DataStream.Read(Data, Data.Length);
            if (Encryption.Engine != null && Id != BiffRecordId.Formula) Data = Encryption.Engine.Decode(Data, DataStream.Position - Data.Length, 0, Data.Length, Data.Length);

			switch (Id)
			{
				case BiffRecordId.Eof:
					Recs.Add(new TEOFRecord(Id, Data, null));
					Level--;
					break;
				case BiffRecordId.Bof:
					Recs.Add(TBOFRecord.CreateFromBiff5(Data));
					Level++;
					break;
            }
			if (!Eof)
				DataStream.Read(RecordHeader.Data, RecordHeader.Len);
			else
			{
				RecordHeader.Id = 0;
				RecordHeader.Size = 0;
			}
        }

        internal override TxBaseRecord LoadxBaseRecord()
        {
			XlsMessages.ThrowException(XlsErr.ErrInvalidRecordID);
			return null;
        }

		internal override TBOFRecord LoadBOFRecord()
		{
			int Id;
			byte[] Data;
			TContinueRecord Continues;
			ProcessHeader(null, out Id, out Data, out Continues);

			TBOFRecord Rec = null;
			
			switch (Id)
			{
				case BiffRecordId.Bof:
					Rec = TBOFRecord.CreateFromBiff5(Data);
                    if (BitOps.GetWord(Data, 2) == 0x600 && BitOps.GetWord(Data, 4) == 0x65a) //Detects files really saved by excel and not converted from BIFF5
                    if (!ForcedEncoding) CodePage = null;
					break;

                  default:
					break;
			}

			rdisp.SetLastId(Id);
			return Rec;
		}


		internal override TBaseRecord LoadDrawingRecord()
		{
			XlsMessages.ThrowException(XlsErr.ErrInvalidRecordID);
			return null;
		}

        internal override void LoadRecord(TRCX Rcx, bool InGlobalSection)
		{
			int Id;
			byte[] Data;
			TContinueRecord Continues;
			ProcessHeader(Rcx, out Id, out Data, out Continues);

			switch (Id)
			{
				case BiffRecordId.Bof:
					goto default;

				case BiffRecordId.Eof:
					TEOFRecord EOFRecord = new TEOFRecord(Id, Data, null);
					if (InGlobalSection) rdisp.LoadIntoWorkbook(EOFRecord); 
					else rdisp.LoadIntoSheet(EOFRecord); 
					goto default;

				case BiffRecordId.Codepage:
					GetEncoding(Data);
					goto default;

				case BiffRecordId.Template:
					rdisp.LoadTTemplateRecordIntoWorkbook();
					goto default;

				case BiffRecordId.Formula:
					LoadRCX(Rcx, Data);
					rdisp.LoadIntoSheet(Rcx, TFormulaRecord.CreateFromBiff8(Names, ConvertTokens(Data, 20, FontCodePage(Data, 4)), FunctionCache));			
					goto default;

					
				case BiffRecordId.Formula4: 
					LoadRCX(Rcx, Data);
					rdisp.LoadIntoSheet(Rcx, TFormulaRecord.CreateFromFakeBiff4(Names, ConvertTokens(Data, 26, FontCodePage(Data, 7)), FunctionCache));
					goto default;

				case BiffRecordId.Shrfmla:
					rdisp.LoadTBiff8ShrFmlaRecordIntoSheet(Rcx, ConvertTokens(Data, 10, FontCodePage(Data, 8)));
					goto default;

					
				case BiffRecordId.Note: //Excel 5-97
					if (ActiveSheet >= 0)
					{
						List<TBiff5NoteRecord> Comments;
						int Sheet = ActiveSheet;
						if (!Notes.TryGetValue(Sheet, out Comments))
						{
							Comments = new List<TBiff5NoteRecord>();
							Notes.Add(Sheet, Comments);
						}
						Comments.Add(new TBiff5NoteRecord(Data, CodePage));
					}
					goto default;


				case BiffRecordId.Boundsheet95:
					rdisp.LoadIntoWorkbook(new TBoundSheetRecord(BitOps.GetCardinal(Data, 0), BitOps.GetWord(Data, 4), StrOps.GetBiff5String(false, Data, 6, CodePage))); 
					goto default;

				case BiffRecordId.Array:
				case BiffRecordId.Array95:
					rdisp.LoadIntoSheet(TArrayRecord.CreateFromBiff8(Names, Id, ConvertTokens(Data, 8, CodePage), FunctionCache));
					goto default;


				case BiffRecordId.Blank:
					LoadRCX(Rcx, Data);
					rdisp.LoadCellIntoSheet(Rcx, TBlankRecord.Instance); 
					goto default;

				case BiffRecordId.Boolerr:
					LoadRCX(Rcx, Data);
					rdisp.LoadCellIntoSheet(Rcx, new TBoolErrRecord(Data)); 
					goto default;

				case BiffRecordId.Number:
					LoadRCX(Rcx, Data);
					rdisp.LoadCellIntoSheet(Rcx, new TNumberRecord(Data)); 
					goto default;

				
				case BiffRecordId.Mulblank:
					rdisp.LoadMulCellIntoSheet(Rcx, new TMulBlankRecord(Id, Data, XFMap, Continues)); 
					goto default;

				case BiffRecordId.Mulrk:
					rdisp.LoadMulCellIntoSheet(Rcx, new TMulRKRecord(Id, Data, XFMap, Continues)); 
					goto default;
		
				
				case BiffRecordId.Rk:
					LoadRCX(Rcx, Data);
					rdisp.LoadCellIntoSheet(Rcx, new TRKRecord(Data)); 
					goto default;

				case BiffRecordId.String:
					rdisp.LoadIntoSheet(Rcx, new TStringRecord(GetString(false, Data, 0, CodePage))); 
					goto default;

				case BiffRecordId.Xf2:
					rdisp.LoadIntoWorkbook(new TXFRecord(Id, Data, BorderList, PatternList, XFMap, CodePage)); 
					TXFCRCRecord.UpdateCRC(Data, ref XFCRC);
					XFCount++;
					goto default;

				case BiffRecordId.Xfext:
					rdisp.LoadIntoWorkbook(new TXFExtRecord(Data, Continues)); 
					goto default;
				 
				case BiffRecordId.Xfcrc:
					rdisp.LoadIntoWorkbook(new TXFCRCRecord(Data)); 
					goto default;

				case BiffRecordId.Font:
					rdisp.LoadIntoWorkbook(new TFontRecord(Id, Data, CodePage)); 
					goto default;

                case BiffRecordId.Format:
					if (CodePage == null)rdisp.LoadIntoWorkbook(new TFormatRecord(Id, Data));
					else rdisp.LoadIntoWorkbook(new TFormatRecord(GetString(false, Data, 2, CodePage), BitOps.GetWord(Data,0), Workbook.RecoveryMode, Workbook.ActiveFileName)); 
                    goto default;

                case BiffRecordId.Palette:
					if (InGlobalSection) rdisp.LoadIntoWorkbook(new TPaletteRecord(Id, Data, Continues)); 
					else rdisp.LoadIntoSheet(new TPaletteRecord(Id, Data, Continues));
					goto default;

				case BiffRecordId.Style:
					rdisp.LoadIntoWorkbook(new TStyleRecord(Id, Data, XFMap, CodePage)); 
					goto default;

				case BiffRecordId.Styleext:
					rdisp.LoadIntoWorkbook(new TStyleExRecord(Id, Data, Continues));
					goto default;

				
				case BiffRecordId.Label: //used since excel 2.1 just for backwards compatibbility.
					LoadRCX(Rcx, Data);
					rdisp.LoadIntoSheet(Rcx, new TLabelRecord(StrOps.GetBiff8StringFromBiff5(false, Data, 6, FontCodePage(Data, 4)))); 
					goto default;

				case BiffRecordId.Rstring:
					LoadRCX(Rcx, Data);
					rdisp.LoadIntoSheet(Rcx, new TRStringRecord(GetBiff8RString(Data))); 
					goto default;

				case BiffRecordId.Row2:
					rdisp.LoadIntoSheet(Rcx, new TRowRecord(Data, XFMap)); 
					goto default;

				case BiffRecordId.Name95:
					rdisp.LoadIntoWorkbook(CreateNameRecord(Id, Data)); 
					goto default;

				case BiffRecordId.Table:
					rdisp.LoadIntoSheet(TTableRecord.CreateFromBiff8(Id, Data)); 
					goto default;

				case BiffRecordId.Continue:
					XlsMessages.ThrowException(XlsErr.ErrInvalidRecordID); 
					goto default;

				case BiffRecordId.Pagefooter:
					rdisp.LoadTPageFooterRecordIntoSheet(StrOps.GetBiff8StringFromBiff5(false, Data, 0, CodePage)); 
					goto default;

				case BiffRecordId.Pageheader:
					rdisp.LoadTPageHeaderRecordIntoSheet(StrOps.GetBiff8StringFromBiff5(false, Data, 0, CodePage)); 
					goto default;

				case BiffRecordId.Printgridlines:
					rdisp.LoadTPrintGridLinesRecordIntoSheet(Data); 
					goto default;
	
					
				case BiffRecordId.Leftmargin:
					rdisp.LoadTLeftMarginRecordIntoSheet(Data); 
					goto default;

				case BiffRecordId.Rightmargin:
					rdisp.LoadTRightMarginRecordIntoSheet(Data); 
					goto default;

				case BiffRecordId.Topmargin:
					rdisp.LoadTTopMarginRecordIntoSheet(Data); 
					goto default;

				case BiffRecordId.Bottommargin:
					rdisp.LoadTBottomMarginRecordIntoSheet(Data); 
					goto default;



					
				case BiffRecordId.Setup:
					rdisp.LoadIntoSheet(new TSetupRecord(Id, Data, Continues)); 
					goto default;

				case BiffRecordId.Printheaders:
					rdisp.LoadTPrintHeadersRecordIntoSheet(Data); 
					goto default;

				case BiffRecordId.Vcenter:
					rdisp.LoadTVCenterRecordIntoSheet(Data); 
					goto default;

				case BiffRecordId.Hcenter:
					rdisp.LoadTHCenterRecordIntoSheet(Data); 
					goto default;

				case BiffRecordId.WsBool:
					rdisp.LoadTWsBoolRecordIntoSheet(Data); 
					goto default;
			
				case BiffRecordId.Mergecells:
					rdisp.LoadIntoSheet(new TCellMergingRecord(Id, Data, Continues)); 
					goto default;

				case BiffRecordId.Xct:
				case BiffRecordId.Crn:
					goto default; //ignore

				case BiffRecordId.Externsheet:
					AddExternSheet(Data);
					goto default;

				case BiffRecordId.Country:
					rdisp.LoadIntoWorkbook(new TCountryRecord(Id, Data, Continues)); 
					goto default;

				case BiffRecordId.Window1W:
					if (InGlobalSection) rdisp.LoadIntoWorkbook(new TWindow1Record(Id, Data, Continues)); 
					else rdisp.LoadIntoSheet(new TWindow1Record(Id, Data, Continues));
					goto default;

				case BiffRecordId.Window2W:
					rdisp.LoadIntoSheet(CreateWindow2Record(Data)); 
					goto default;

				case BiffRecordId.Pane:
					rdisp.LoadIntoSheet(new TPaneRecord(Id, Data)); 
					goto default;

				case BiffRecordId.Selection:
					rdisp.LoadIntoSheet(new TBiff8SelectionRecord(Id, Data, Continues)); 
					goto default;

				case BiffRecordId.Scl:
					rdisp.LoadIntoSheet(new TSCLRecord(Id, Data, Continues));
					goto default;

				case BiffRecordId.Guts:
					rdisp.LoadIntoSheet(new TGutsRecord(Id, Data, Continues));
					goto default;

				
				case BiffRecordId.Dbcell:
					goto default;

				case BiffRecordId.International:
					rdisp.LoadTInternationalRecordIntoSheet(Data);
					goto default;


				case BiffRecordId.Hpagebreaks:
					rdisp.LoadIntoSheet(new TBiff8HPageBreakRecord(Id, PageBreakToBiff8(Data), Continues));
					goto default;

				
				case BiffRecordId.Vpagebreaks:
					rdisp.LoadIntoSheet(new TBiff8VPageBreakRecord(Id, PageBreakToBiff8(Data), Continues));
					goto default;
				
				
				case BiffRecordId.Colinfo:
					ModifyCol95(ref Data); //See MS KB 147460)
					rdisp.LoadIntoSheet(new TColInfoRecord(Id, Data, XFMap, Continues)); 
					goto default;

				case BiffRecordId.Dimensions: 
					goto default;

				case BiffRecordId.Defcolwidth:
					rdisp.LoadTDefColWidthRecordIntoSheet(Data);
					goto default;

				case BiffRecordId.Stdwidth:
					rdisp.LoadTStandardWidthRecordIntoSheet(Data);
					goto default;

				case BiffRecordId.Defaultrowheight: 
					rdisp.LoadIntoSheet(new TDefaultRowHeightRecord(Id, Data, Continues));
					goto default;

				case BiffRecordId.Units:
					rdisp.LoadTUnitsRecordIntoSheet(Data);
					goto default;

				case BiffRecordId.Filepass:
					XlsMessages.ThrowException(XlsErr.ErrInvalidRecordID); 
					goto default;

				case BiffRecordId.Protect:
					if (InGlobalSection) rdisp.LoadIntoWorkbook(new TProtectRecord(Id, Data, Continues));
					else rdisp.LoadIntoSheet(new TProtectRecord(Id, Data, Continues));
					goto default;

				case BiffRecordId.Wnprotect:
					rdisp.LoadIntoWorkbook(new TWindowProtectRecord(Id, Data, Continues));
					goto default;

				case BiffRecordId.Objectprotect:
					rdisp.LoadIntoSheet(new TObjProtectRecord(Id, Data, Continues));
					goto default;

				case BiffRecordId.Scenprotect:
					rdisp.LoadIntoSheet(new TScenProtectRecord(Id, Data, Continues));
					goto default;

				case BiffRecordId.Password:
					if (InGlobalSection) rdisp.LoadIntoWorkbook(new TPasswordRecord(Id, Data, Continues));
					else rdisp.LoadIntoSheet(new TPasswordRecord(Id, Data, Continues));
					goto default;

				case BiffRecordId.Wrtprot:
					rdisp.LoadIntoWorkbook(new TWriteProtRecord(Id, Data, Continues));
					goto default;

				case BiffRecordId.Wrtaccess:
					TWriteAccessRecord r = new TWriteAccessRecord(Id, new byte[112], null);
					r.UserName = GetString(false, Data, 0, CodePage);
					if (InGlobalSection) rdisp.LoadIntoWorkbook(r);
					else rdisp.LoadIntoSheet(r);
					goto default;

				case BiffRecordId.Fileshare: //never tested, sample in excel 97 didn't have it...
					rdisp.LoadIntoWorkbook(new TFileSharingRecord(Id, StrOps.GetBiff8StringFromBiff5(false, Data, 2, CodePage), Continues)); 
					goto default;

				case BiffRecordId.Prot4rev:
					rdisp.LoadIntoWorkbook(new TProt4RevRecord(Id, Data, Continues));
					goto default;

				case BiffRecordId.Prot4revpass:
					rdisp.LoadIntoWorkbook(new TProt4RevPassRecord(Id, Data, Continues));
					goto default;

				case BiffRecordId.Hideobj:
					rdisp.LoadTHideObjRecordIntoWorkbook(Data);
					goto default;

				case BiffRecordId.Date1904:
					rdisp.LoadT1904RecordIntoWorkbook(Data);
					goto default;

				case BiffRecordId.Backup:
					rdisp.LoadTBackupRecordIntoWorkbook(Data);
					goto default;

				case BiffRecordId.Refreshall:
					rdisp.LoadTRefreshAllRecordIntoWorkbook(Data);
					goto default;

				case BiffRecordId.Precision:
					rdisp.LoadTPrecisionRecordIntoWorkbook(Data);
					goto default;

				case BiffRecordId.Bookbool:
					rdisp.LoadIntoWorkbook(new TBookBoolRecord(Id, Data, Continues));
					goto default;

				case BiffRecordId.Calcmode:
					rdisp.LoadTCalcModeRecordIntoSheet(Data);
					goto default;

				case BiffRecordId.Calccount:
					rdisp.LoadTCalcCountRecordIntoSheet(Data);
					goto default;

				case BiffRecordId.Refmode:
					rdisp.LoadTRefModeRecordIntoWorkbook(Data);
					goto default;

				case BiffRecordId.Iteration:
					rdisp.LoadTIterationRecordIntoWorkbook(Data);
					goto default;

				case BiffRecordId.Delta:
					rdisp.LoadTDeltaRecordIntoWorkbook(Data);
					goto default;

				case BiffRecordId.Saverecalc:
					rdisp.LoadTSaveRecalcRecordIntoWorkbook(Data);
					goto default;

				case BiffRecordId.Gridset:
					rdisp.LoadTGridSetRecordIntoSheet(Data);
					goto default;

				case BiffRecordId.Obj95: //Obj95
					TMsObj95 Pic = new TMsObj95(Data, Workbook, Continues, CodePage);
					if (Pic.ObjType() == MsoBase.MsoDrawingTypes.msodPicture) LastPic = Pic;
					rdisp.LoadIntoSheet(Pic);
					goto default;

				case BiffRecordId.Imdata: 
					rdisp.LoadIntoSheet(new TImDataRecord(Data, LastPic, Continues), CodePage, 0, ExternSheetList, null);
					LastPic = null;
					goto default;

				case BiffRecordId.Gcw:
					rdisp.LoadTGCWRecordIntoSheet(Data);
					goto default;

				
				case BiffRecordId.Txo:
					//nothing, loaded with the Note.
					goto default;

				case BiffRecordId.Textext:
					//Nothing, loaded with the Note.
					goto default;

                default:
					rdisp.SetLastId(Id);
					break;
			}
		}

		/// <summary>
		/// Loads a record AFTER the current record chosen by ReadHeader.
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


		private void ProcessHeader(TRCX Rcx, out int Id, out byte[] Data, out TContinueRecord Continues)
		{
			Id = RecordHeader.Id;

			Data = new byte[RecordHeader.Size];
			DataStream.Read(Data, Data.Length);
			Continues = null;

			if (Encryption.Engine != null && Id != BiffRecordId.Formula) Data = Encryption.Engine.Decode(Data, DataStream.Position - Data.Length, 0, Data.Length, Data.Length);
			if (Rcx != null)
			{
				if (Data.Length > 2) Rcx.rRow = BitConverter.ToUInt16(Data, 0);
				else Rcx.rRow = 0;
				Rcx.rCol = 0;
				Rcx.rXF = 0;
			}

			if (!Eof)
			{
				DataStream.Read(RecordHeader.Data, RecordHeader.Len);
				switch (RecordHeader.Id)
				{
					case BiffRecordId.Continue: 
					case BiffRecordId.Continueframe: 
					case BiffRecordId.RecordContinueBit: 
					case BiffRecordId.Txo: 
					case BiffRecordId.Obj: 
						Continues = LoadContinues();
						break;
				}
			}
			else
			{
				RecordHeader.Id = 0;
				RecordHeader.Size = 0;
			}
			if (Id != BiffRecordId.Imdata) LastPic = null;
		}

		
		internal override void AfterLoaded()
		{
			base.AfterLoaded();
			int CurrentSheet = Workbook.ActiveSheet;
			foreach(int SheetForNotes in Notes.Keys)
			{
				List<TBiff5NoteRecord> Comments;
				if (Notes.TryGetValue(SheetForNotes, out Comments))
				{
#if RELEASE
				try
				{
#endif
				Workbook.ActiveSheet = SheetForNotes + 1;
				foreach(TBiff5NoteRecord note in Comments)
				{
					TCommentProperties cp = TCommentProperties.CreateStandard(note.Row, note.Col, Workbook);
					cp.Anchor = Workbook.AutofitComment(note.Note, -1, false, int.MaxValue, int.MaxValue, cp.Anchor);
					Workbook.SetComment(note.Row, note.Col, note.Note, "", cp);
				}
#if RELEASE
				}
				catch (Exception)
				{
				//Some notes might have errors. We don't want to lose the whole file because of this error.
				}
#endif
				}
				}
			Notes.Clear();
			if (Workbook.ActiveSheet != CurrentSheet) Workbook.ActiveSheet = CurrentSheet;
		}
	

		private void ModifyCol95(ref byte[] Data)
		{
			BitOps.SetWord(Data, 10, BitOps.GetWord(Data, 10) | 0x1000); //TColInfoRecord puts this to multiple rows always. See MS KB 147460
		}

        private void LoadRCX(TRCX Rcx, byte[] aData)
        {
            if (Rcx == null) return;
            Rcx.rCol = BitOps.GetWord(aData, 2);
            Rcx.rXF = BitOps.GetWord(aData, 4);
            if (XFMap != null)
            {                 
                Rcx.rXF = XFMap.GetCellXF2007(Rcx.rXF); 
            }
        }

		private void AddExternSheet(byte[] Data)
		{
		}

		//Biff5 compatible
		private TNameRecord CreateNameRecord(int Id, byte[] Data)
		{
			int Options = BitOps.GetWord(Data, 0);
			string Name = null;
			if (Data[3] > 0) Name = StrOps.GetBiff5String(false, Data, 14, Data[3], CodePage);

			int ExtraOffset = 0;
			string MenuText = null;
			if (Data[4] > 1)
			{
				MenuText = StrOps.GetBiff5String(false, Data, 15, Data[4], CodePage);
			}

			ExtraOffset += (byte)Data[11];
			TParsedTokenList Tokens;
			if (14+ExtraOffset >= Data.Length)
			{
				Tokens = new TParsedTokenList(null);
			}
			else
			{
				bool BackwardsCompatible, CompatCalculate;
				int NewLen;
				byte[] NewData = ConvertTokens(Data, 15 + ExtraOffset,  BitOps.GetWord(Data, 12), out NewLen, CodePage);
				Tokens = TTokenManipulator.CreateFromBiff8(Names, 0, Biff8BuiltInNameId.NotBuiltIn, NewData, 17 + ExtraOffset, NewLen, false, FunctionCache, out BackwardsCompatible, out CompatCalculate);
			}

			int CustomMenuLen = BitOps.GetWord(Data, 8)-1;

			string CustomMenu = null;
			if (15+ExtraOffset < Data.Length && Data[10] > 0) //Biff8 lengths
			{
				CustomMenu = StrOps.GetBiff5String(false, Data, 12 + ExtraOffset, Data[9], CodePage);
				ExtraOffset += Data[11];
			}

			string Description = null;
			if (12 + ExtraOffset < Data.Length && Data[11] > 0)
			{
				Description = StrOps.GetBiff5String(false, Data, 13 + ExtraOffset, Data[12], CodePage);
				ExtraOffset += Data[14];
			}
			string HelpText=null;
			if (13 + ExtraOffset < Data.Length && Data[14] > 0)
			{
				HelpText = StrOps.GetBiff5String(false, Data, 16 + ExtraOffset, Data[15], CodePage);
				ExtraOffset += Data[17];
			}
			string StatusBarText = null;
			if (14 +ExtraOffset < Data.Length && Data[17] > 0)
			{
				StatusBarText = StrOps.GetBiff5String(false, Data, 19 + ExtraOffset, Data[18], CodePage);
				ExtraOffset += Data[20];
			}

			return new TNameRecord(Id, Tokens, Options, MenuText, Name, CustomMenuLen, CustomMenu, Description, HelpText, StatusBarText, null);
		}

		private TWindow2Record CreateWindow2Record(byte[] aData)
		{
			TWindow2Record Record = new TWindow2Record(false);
			Record.Flags = BitOps.GetWord(aData, 0);
			Record.FirstRow = BitOps.GetWord(aData, 2);
			Record.FirstCol = BitOps.GetWord(aData, 4);
			return Record;
		}

		private byte[] ConvertTokens(byte[] Data, int p, Encoding FmlaCodePage)
		{
			int NewLen;
			byte[] newData = ConvertTokens(Data, p + 2, BitOps.GetWord(Data, p), out NewLen, FmlaCodePage);
			BitOps.SetWord(newData, p, NewLen);
			return newData;
		}

		private byte[] ConvertTokens(byte[] Data, int p, int Len, out int NewLen, Encoding FmlaCodePage)
		{
			TBiff5FormulaConverter Converter = new TBiff5FormulaConverter();
			Converter.LoadBiff5(Data, p, p+Len, ExternSheetList, null, TPxlVersion.Excel97, FmlaCodePage, 0, false);
			
			int NewFormulaSize = Converter.Size;
			byte[] NewData = new byte[p+NewFormulaSize];
			Array.Copy(Data, 0, NewData,0, p); //copy the data until the token list.
			Converter.CopyToPtr(NewData, p);

			NewLen = NewData.Length - p - Converter.ExtraSize;
			return NewData;
		}

        private Encoding FontCodePage(byte[] Data, int p)
        {
            if (Data == null || Data.Length < p + 2) return CodePage;

            byte CharSet = FontCodepageCache.GetCharSetFromXF(Workbook, BitOps.GetWord(Data, p));
			Encoding FontCode;
			if (FontCodepageCache.IsCached(CharSet, out FontCode)) return FontCode;

			 
			FontCode = FontCodePageInternal(CharSet);
			FontCodepageCache.Cache(CharSet, FontCode);
			return FontCode;
        }

		private Encoding FontCodePageInternal(byte CharSet)
		{
			switch (CharSet)
			{
				case 0: 
					return CodePage;
				case 1:
					return EncodingHelper.GetEncoding(1254); //Excel encoding
				case 2:
					return EncodingHelper.GetEncoding(42); //Excel encoding
				case 0xD:
					return EncodingHelper.GetEncoding(1253); //Excel encoding
				case 0xEE:
					return EncodingHelper.GetEncoding(1250); //Excel encoding
				case 0x51:
					return EncodingHelper.GetEncoding(1251); //Excel encoding
				case 0x58:
					return EncodingHelper.GetEncoding(1252); //Excel encoding
				case 0xA1:
					return EncodingHelper.GetEncoding(1281); //Excel encoding
                case 0x6a:
                    return EncodingHelper.GetEncoding("ISO-8859-7");
                case 0x86:
                    return EncodingHelper.GetEncoding("gb18030");
                case 0x80:
                    return EncodingHelper.GetEncoding("shift_jis");
                case 0x88:
                    return EncodingHelper.GetEncoding("big5");
                default:
					return CodePage;
			}
		}

        private byte[] GetBiff8RString(byte[] Data)
        {
            string s = StrOps.GetBiff5String(false, Data, 3, FontCodePage(Data, 0));
            TExcelString es = new TExcelString(TStrLenLength.StrLen2, s, null, false);

            int RunTextLength = BitOps.GetWord(Data, 1);
            int Formatting = Data[3 + RunTextLength];
            int NewLength = es.TotalSize();
            byte[] NewData = new byte[2 + NewLength + 2 + 4 * Formatting];

            Array.Copy(Data, 2, NewData, 0, 1);

            es.CopyToPtr(NewData, 2);
            BitOps.SetWord(NewData, 2 + NewLength, Formatting);
            for (int i = 0; i < Formatting; i++)
            {
                BitOps.SetWord(NewData, 2 + NewLength + 2 + i * 4, Data[4 + RunTextLength + i * 2]);
                BitOps.SetWord(NewData, 2 + NewLength + 2 + i * 4 + 2, Data[4 + RunTextLength + i * 2 + 1]);
            }
            return NewData;
        }

        private byte[] PageBreakToBiff8(byte[] Data)
        {
            int Count = (Data.Length - 2) / 2;
            byte[] NewData = new byte[2 + 6 * Count];
            BitOps.SetWord(NewData, 0, Count);

            for (int i = 0; i < Count; i++)
            {
                BitOps.SetWord(NewData, 2 + i * 6, BitOps.GetWord(Data, 2 + i * 2));
                BitOps.SetWord(NewData, 2 + i * 6 + 4, 255); //Max column id for column breaks
            }

            return NewData;
        }

		private string GetString(bool Is16Bit, byte[] Data, int Start, Encoding TmpCodePage)
		{
			return StrOps.GetBiff5String(Is16Bit, Data, Start, TmpCodePage);
        }

		private void GetEncoding(byte[] Data)
		{
			if (ForcedEncoding) return;
			int Code = BitOps.GetWord(Data, 0);
			switch (Code)
			{
				case 367:
					CodePage = EncodingHelper.ASCII;
					break;

				case 1200: //unicode
					CodePage = Encoding.Unicode;
					break;

				case 0x8000: 
					CodePage = EncodingHelper.GetEncoding(10000); //MAC
					break;

				case 0x8001: 
					CodePage = EncodingHelper.GetEncoding(1252); //Windows
					break;

				default:
					CodePage = EncodingHelper.GetEncoding(Code);
					break;
			}
		}
	}
}
