/*
 * Keeps a drawing property table in Data, with 6-byte entries from offset 8 and variable-length
 * payloads after the table, and reads an embedded shape XML payload out of it. The first getter
 * call walks the entries, takes a cxstyle hint string and, when an fComplex entry exists, parses
 * its payload with an Open XML reader into fill, line, font, geometry, text and anchor values held
 * in fields. SetProp and its helpers rebuild Data to remove, replace or insert an entry, update
 * the entry count in the upper bits of Pre and clear the cache so the next getter parses again.
 * AfterCreate copies the parsed values into a linked OPT record once.
 */
using System;
using System.Text;
using FlexCel.Core;
using System.IO;
using System.Drawing.Drawing2D;		
namespace FlexCel.XlsAdapter
{
	internal class TEscherXlsxShapeRecord: TEscherDataRecord
	{
		/// <summary>
		/// Set by each getter after parsing and cleared by RemoveProp, ReplaceProp and AddProp, so
		/// the next read after an edit parses the new Data.
		/// </summary>
		private bool Cached;
		private bool FRotateText;
		private string FHLinkHint;
		private TShapeGeom FShapeGeom;
		private string FTitle;
		private string FDescription;
		private TTxPr FTxPr;
		private TShapeFont FShapeFont;
		private TShapeLine FShapeLine;
		private TShapeFill FShapeFill;
		private TShapeEffects FShapeEffects;
		private TShapeOptionList FShapeOptions;
		private TShapeType FXShapeType;
		/// <summary>
		/// Target of AfterCreate; only the second constructor sets it, and it is dropped after the
		/// copy.
		/// </summary>
		private TEscherOPTRecord Opt;
		private TChildAnchor FXlsxChartAnchor;
		/// <summary>
		/// Null when the parsed XML gives no overflow setting, or when no XML payload was parsed.
		/// </summary>
		private TTextHorzOverflow? FHorzOverflow;
		private TTextVertOverflow? FVertOverflow;

		#region Constructors
		internal TEscherXlsxShapeRecord(TEscherRecordHeader aEscherHeader, TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent): base(aEscherHeader, aDwgGroupCache, aDwgCache, aParent)
		{			
		}

		internal TEscherXlsxShapeRecord(TEscherRecordHeader aEscherHeader, TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent, TEscherOPTRecord aOpt): base(aEscherHeader, aDwgGroupCache, aDwgCache, aParent)
		{
			this.Opt = aOpt;
		}
		#endregion
		
		/// <summary>
		/// The getters called here trigger the parse if needed; clearing Opt afterwards turns later
		/// calls into no-ops.
		/// </summary>
		internal override void AfterCreate(ExcelFile xls)
		{
			base.AfterCreate(xls);
			if (Opt == null) return;
			Opt.SetXlsxProps(ShapeType(xls), ShapeFill(xls), ShapeLine(xls), ShapeGeom(xls), 
				ShapeFont(xls), ShapeEffects(xls), ShapeOptions(xls), XlsxChartAnchor(xls), ShapeBodyPr(xls), HasHLink, FHorzOverflow, FVertOverflow);
			Opt = null;
		}
		
		/// <summary>
		/// Every getter follows this pattern: parse on first use, then serve the cached field until
		/// an edit clears Cached. If parsing throws, Cached stays false and the next call tries
		/// again.
		/// </summary>
		internal bool RotateTextWithShape(ExcelFile aXls)
		{
			if (Cached == false) CalcExtraShapeOptions(aXls);
			Cached = true;
			return FRotateText;
		}

		internal string Title(ExcelFile aXls)
		{
			if (Cached == false) CalcExtraShapeOptions(aXls);
			Cached = true;
			return FTitle;
		}

		internal TTxPr TxPr(ExcelFile aXls)
		{
			if (Cached == false) CalcExtraShapeOptions(aXls);
			Cached = true;
			return FTxPr;
		}

		internal TShapeFont ShapeFont(ExcelFile aXls)
		{
			if (Cached == false) CalcExtraShapeOptions(aXls);
			Cached = true;
			return FShapeFont;
		}

		internal TShapeLine ShapeLine(ExcelFile aXls)
		{
			if (Cached == false) CalcExtraShapeOptions(aXls);
			Cached = true;
			return FShapeLine;
		}

		internal TShapeFill ShapeFill(ExcelFile aXls)
		{
			if (Cached == false) CalcExtraShapeOptions(aXls);
			Cached = true;
			return FShapeFill;
		}

		internal TShapeEffects ShapeEffects(ExcelFile aXls)
		{
			if (Cached == false) CalcExtraShapeOptions(aXls);
			Cached = true;
			return FShapeEffects;
		}

		internal TShapeOptionList ShapeOptions(ExcelFile aXls)
		{
			if (Cached == false) CalcExtraShapeOptions(aXls);
			Cached = true;
			return FShapeOptions;
		}

		/// <summary>
		/// Parsing resets FTxPr to a new TTxPr, so when no XML is found this returns that default
		/// object's BodyPr.
		/// </summary>
		internal TBodyPr ShapeBodyPr(ExcelFile aXls)
		{
			if (Cached == false) CalcExtraShapeOptions(aXls);
			Cached = true;
			return FTxPr.BodyPr;
		}

		internal TTextHorzOverflow? ShapeHorzOverflow(ExcelFile aXls)
		{
			if (Cached == false) CalcExtraShapeOptions(aXls);
			Cached = true;
			return FHorzOverflow;
		}

		internal TTextVertOverflow? ShapeVertOverflow(ExcelFile aXls)
		{
			if (Cached == false) CalcExtraShapeOptions(aXls);
			Cached = true;
			return FVertOverflow;
		}

		internal string Description(ExcelFile aXls)
		{
			if (Cached == false) CalcExtraShapeOptions(aXls);
			Cached = true;
			return FDescription;
		}

		internal string HLinkHint(ExcelFile aXls)
		{
			if (Cached == false) CalcExtraShapeOptions(aXls);
			Cached = true;
			return FHLinkHint;
		}

		internal TShapeGeom ShapeGeom(ExcelFile aXls)
		{
			if (Cached == false) CalcExtraShapeOptions(aXls);
			Cached = true;
			return FShapeGeom;
		}

		internal TShapeType ShapeType(ExcelFile aXls)
		{
			if (Cached == false) CalcExtraShapeOptions(aXls);
			Cached = true;
			return FXShapeType;
		}

		internal TChildAnchor XlsxChartAnchor(ExcelFile aXls)
		{
			if (Cached == false) CalcExtraShapeOptions(aXls);
			Cached = true;
			return FXlsxChartAnchor;
		}


		private void CalcExtraShapeOptions(ExcelFile aXls)
		{
			// The upper bits of Pre hold the entry count, e.g. Pre 0x33 gives 3 entries and a
			// starting payload offset of 18; each payload length found moves that offset forward.
			int numOfProp = Pre >> 4;
			int maxHeaderLen = numOfProp * 6;
			int len = 0;
			bool hlink = false;

			int ofs = 8;
			// All fields are reset first so a parse after an edit leaves no values from the
			// earlier parse.
			FHLinkHint = string.Empty;
			FShapeGeom = null;
			FTitle = string.Empty;
			FDescription = string.Empty;
			FTxPr = new TTxPr();
			FShapeFont = null;
			FShapeLine = null;
			FShapeFill = null;
			FShapeEffects = null;
			FShapeOptions = null;
			FXShapeType = TShapeType.Unknown;
			FRotateText = false;
			FXlsxChartAnchor = null;
			FVertOverflow = null;
			FHorzOverflow = null;

			for (int i = 0; i < numOfProp; i++)
			{
				// An entry id must lie inside the loaded data, or the record is treated as
				// corrupt.
				if (ofs + 2 > TotalDataSize) XlsMessages.ThrowException(XlsErr.ErrCorruptEscherFile);
				int opt = BitOps.GetWord(Data, ofs);
				TShapeOption spo = (TShapeOption)(opt & 0x3FFF);
				// The loop stops at the fComplex entry before adding its length, so maxHeaderLen
				// is then the start of its XML payload and len is its size.
				if (spo == TShapeOption.fComplex)
				{
					hlink = true;
					len = (int)TEscherOPTRecord.GetComplexLen(spo, Data, ofs + 2, maxHeaderLen);
					break;
				}
				else if (spo == TShapeOption.cxstyle)
				{
					// The hint text is UTF-16 and is decoded only when the stored length exceeds
					// 6, leaving out 6 bytes of that length.
					int cxstyleLen = (int)TEscherOPTRecord.GetComplexLen(spo, Data, ofs + 4, maxHeaderLen);
					if (cxstyleLen > 6)
						FHLinkHint = Encoding.Unicode.GetString(Data, maxHeaderLen, cxstyleLen - 6);
				}

				// Either of the two top bits marks an entry with its own payload, so the payload
				// offset moves past it.
				if ((opt & 0xC000) != 0)
				{
					maxHeaderLen += (int)TEscherOPTRecord.GetComplexLen(spo, Data, ofs + 4, maxHeaderLen);
				}
				ofs += 6;
			}

			// Without an fComplex entry only the hint is set and every other field keeps its
			// default.
			if (hlink == false) return;

			if (Data == null || Data.Length <= maxHeaderLen || aXls == null) return;
			
			using (MemoryStream shapeStream = new System.IO.MemoryStream(Data, maxHeaderLen, len))
			{
				bool useDefaultReaders = false;
				// ReadAsMuchAsPossible lets a damaged payload still yield whatever properties
				// could be read.
				using (TOpenXmlReader reader = new TOpenXmlReader(shapeStream, false, null, string.Empty, TExcelFileErrorActions.ReadAsMuchAsPossible, false,false, ref useDefaultReaders))
				{
					TBaseXlsxRecordLoader lo = aXls.CreateXlsxRecordLoader(reader);

					TObjectProperties properties = new TObjectProperties();
					properties.ShapeOptions = new TShapeProperties();
					properties.ShapeOptions.ShapeOptions = new TShapeOptionList(); //so we can fill it with contents.
					lo.ReadShapeXml(properties);
					if (properties.FText.BodyPr != null)
					{
						// Text rotates with the shape when the body is not upright; without a
						// BodyPr it stays false.
						FRotateText = properties.FText.BodyPr.Upright == false;
					}
					FShapeGeom = properties.ShapeOptions.ShapeGeom; 
					FTitle = properties.Title;
					FTxPr = properties.FText;
					FHorzOverflow = properties.FTextHorizontalOverflow;
					FVertOverflow = properties.FTextVerticalOverflow;
					FDescription = properties.AltText;
					// Line and fill are kept only when the effect style has no effects; otherwise
					// both stay null.
					if (properties.FEffectStyle == null || properties.FEffectStyle.Properties == null || properties.FEffectStyle.Properties.HasEffects == false)
					{
						FShapeLine = properties.FShapeLine;
						FShapeFill = properties.ShapeFill;
					}
					
					FShapeEffects = properties.FShapeEffects;					
					FShapeOptions = properties.ShapeOptions.ShapeOptions;
					FXlsxChartAnchor = properties.ShapeOptions.XlsxChartAnchor;

					if (properties.ShapeOptions != null)
					{
						FShapeFont = properties.ShapeOptions.ShapeThemeFont;
						FXShapeType = properties.ShapeOptions.ShapeType;
					}
					return;					
				}
			}
		}

		internal void SetHint(string hint)
		{
			// A null or empty hint gives null bytes, which makes SetProp remove the cxstyle entry.
			byte[] hintBytes = string.IsNullOrEmpty(hint) ? null : Encoding.Unicode.GetBytes(hint);
			SetProp(TShapeOption.cxstyle, hintBytes, 0);
		}

		internal void SetProp(TShapeOption spo, byte[] PropData, int ExtraOfs)
		{
			int numOfProp = Pre >> 4;
			int maxHeaderLen = numOfProp * 6;

			int ofs = 8;
			int leftOfs = -1;
			int leftMaxofs = -1;
			for (int i = 0; i < numOfProp; i++)
			{
				if (ofs + 2 > TotalDataSize) XlsMessages.ThrowException(XlsErr.ErrCorruptEscherFile);
				int opt = BitOps.GetWord(Data, ofs);
				TShapeOption curSpo = (TShapeOption)(opt & 0x3FFF);
				
				if (curSpo == spo)
				{
					if (PropData == null)
						RemoveProp(curSpo, ofs, maxHeaderLen);
					else
						ReplaceProp(curSpo, ofs, PropData, maxHeaderLen, ExtraOfs);

					return;
				}

				// Remembers the first entry whose id exceeds spo, so an inserted entry keeps ids
				// ascending; e.g. with ids 5 and 9, adding 7 inserts at the entry for 9 (offset
				// 14). The -1 start means no such entry was seen yet.
				if (leftOfs < 8 && (int)curSpo > (int)spo)
				{
					leftOfs = ofs;
					leftMaxofs = maxHeaderLen;
				}

				if ((opt & 0xC000) != 0)
				{
					maxHeaderLen += (int)TEscherOPTRecord.GetComplexLen(curSpo, Data, ofs + 4, maxHeaderLen);
				}
				ofs += 6;
			}

			// Removing an entry that is not present leaves Data as it is.
			if (PropData == null) return; //nothing to do.

			// No larger id was found, so the new entry goes after the last one and its payload at
			// the end of Data.
			if (leftOfs < 8)
			{
				//Create at the end.
				leftOfs = 8 + numOfProp * 6;
				leftMaxofs = Data.Length;
			}

			AddProp(spo, leftOfs, PropData, leftMaxofs, ExtraOfs);
			// The count is raised by one and the low 4 bits are kept, e.g. Pre 0x23 becomes 0x33.
			Pre = ((numOfProp + 1) << 4) | (Pre & 0x0F);			
		}

		private void RemoveProp(TShapeOption ShapeOpt, int tPos, int DataOfs)
		{
			// A stored length below 4 leaves Data unchanged; otherwise the array shrinks by the
			// 6-byte entry plus the stored length, e.g. length 20 removes 26 bytes.
			int delta = (int)TEscherOPTRecord.GetComplexLen(ShapeOpt, Data, tPos + 4, DataOfs) - 4;
			if (delta < 0) return;

			byte[] NewData = new byte[Data.Length - delta - 6 - 4];
			Array.Copy(Data, NewData, tPos);
			// Entries after the removed one and the payloads before its data move back 6 bytes.
			Array.Copy(Data, tPos + 6, NewData, tPos, DataOfs - tPos - 6);

			int newDataOfs = DataOfs + delta + 4;
			// Whatever follows the removed payload is copied in after the shift.
			if (newDataOfs < Data.Length) Array.Copy(Data, newDataOfs, NewData, DataOfs - 6, Data.Length - newDataOfs);

			Data = NewData;
			// The count in the upper bits of Pre drops by one and the low 4 bits are kept.
			Pre = (((Pre >> 4) - 1) << 4) | (Pre & 0x0F);
			TotalDataSize = TotalDataSize + (0 - delta - 6 - 4);
			LoadedDataSize = TotalDataSize;
			Cached = false;			
		}

		private void ReplaceProp(TShapeOption ShapeOpt, int tPos, byte[] PropData, int DataOfs, int ExtraOfs)
		{
			// With ExtraOfs 0 the old payload length is the number of bytes dropped, never less
			// than 4; e.g. an old payload of 10 bytes replaced by 16 makes Data 6 bytes longer.
			int delta = (int)TEscherOPTRecord.GetComplexLen(ShapeOpt, Data, tPos + 4, DataOfs) - ExtraOfs;
			if (delta < 4) delta = 4;
			
			byte[] NewData = new byte[Data.Length + PropData.Length - delta];
			Array.Copy(Data, NewData, DataOfs);
			// The entry's length field is rewritten to the new payload size plus ExtraOfs.
			BitOps.SetCardinal(NewData,  tPos + 2, PropData.Length + ExtraOfs);
			Array.Copy(PropData, 0, NewData, DataOfs, PropData.Length);

			int newDataOfs = DataOfs + delta + ExtraOfs;
			// The bytes after the old payload move to just after the new one.
			if (newDataOfs < Data.Length) Array.Copy(Data, newDataOfs, NewData, DataOfs + PropData.Length + ExtraOfs, Data.Length - newDataOfs);

			Data = NewData;
			TotalDataSize = TotalDataSize + (PropData.Length - delta);
			LoadedDataSize = TotalDataSize;
			Cached = false;			
		}

		private void AddProp(TShapeOption ShapeOpt, int tPos, byte[] PropData, int DataOfs, int ExtraOfs)
		{
			// Grows Data by one 6-byte entry plus the payload; Pre is not changed here, so the
			// caller must raise the count.
			byte[] NewData = new byte[Data.Length + PropData.Length + ExtraOfs + 6];
			Array.Copy(Data, NewData, tPos);
			// The new entry gets both top flag bits, so parsers treat it as having a payload.
			BitOps.SetWord(NewData, tPos, (int)ShapeOpt | 0x8000 | 0x4000);
			BitOps.SetCardinal(NewData,  tPos + 2, PropData.Length + ExtraOfs);
			// Entries from the insertion point and the data up to DataOfs move 6 bytes forward to
			// make room for the entry.
			Array.Copy(Data, tPos, NewData, tPos + 6, DataOfs - tPos);
			Array.Copy(PropData, 0, NewData, DataOfs + 6, PropData.Length);
			// Data after DataOfs is moved past the inserted payload.
			if (DataOfs < Data.Length) Array.Copy(Data, DataOfs, NewData, DataOfs + PropData.Length + ExtraOfs + 6, Data.Length - DataOfs);

			Data = NewData;
			TotalDataSize = TotalDataSize + (PropData.Length + ExtraOfs + 6);
			LoadedDataSize = TotalDataSize;
			Cached = false;
		}

		/// <summary>
		/// Builds a record whose only entry is a cxstyle hint: the entry id at offset 8, the length
		/// (UTF-16 bytes plus 6) at 10 and the text from offset 14.
		/// </summary>
		internal static TEscherXlsxShapeRecord FromHyperlinkHint(string hint, TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent)
		{
			byte[] hintBytes = Encoding.Unicode.GetBytes(hint);

			TEscherXlsxShapeRecord ret = new TEscherXlsxShapeRecord(new TEscherRecordHeader((int)XlsEscherRecordType.OPT, 3, hintBytes.Length + 6 + 4), aDwgGroupCache, aDwgCache, aParent);
			BitOps.SetWord(ret.Data, 8, (0x01 << 14) | (int)TShapeOption.cxstyle);
			BitOps.SetCardinal(ret.Data, 8 + 2, hintBytes.Length + 6);
			Array.Copy(hintBytes, 0, ret.Data, 8 + 6, hintBytes.Length);
			// Marks all of Data as loaded so later size checks cover the whole array.
			ret.LoadedDataSize = ret.TotalDataSize;
			return ret;
		}

		private static byte[] EncodeShapeGeom(ExcelFile xls, TSheet aSheet, TEscherOPTRecord opt)
		{

			return null;
		}

		/// <summary>
		/// When encoding gives null the record stays unchanged; otherwise the bytes replace or add
		/// a geoTextUNICODE entry.
		/// </summary>
		internal void SetShapeGeom(ExcelFile xls, TSheet aSheet, TEscherOPTRecord opt)
		{
			byte[] hintBytes = EncodeShapeGeom(xls, aSheet, opt);
			if (hintBytes == null) return;
			SetProp(TShapeOption.geoTextUNICODE, hintBytes, 0);
		}

		/// <summary>
		/// Returns null when encoding gives no bytes; otherwise a record with a single
		/// geoTextUNICODE entry holding them.
		/// </summary>
		internal static TEscherRecord FromShapeGeom(ExcelFile xls, TSheet aSheet, TEscherOPTRecord opt, TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent)
		{
			byte[] passBytes = EncodeShapeGeom(xls, aSheet, opt);
			if (passBytes == null) return null;

			TEscherXlsxShapeRecord ret = new TEscherXlsxShapeRecord(new TEscherRecordHeader((int)XlsEscherRecordType.OPT, 1, passBytes.Length + 6), aDwgGroupCache, aDwgCache, aParent);
			BitOps.SetWord(ret.Data, 8, (0x01 << 14) | (int)TShapeOption.geoTextUNICODE);
			BitOps.SetCardinal(ret.Data, 8 + 2, passBytes.Length);
			Array.Copy(passBytes, 0, ret.Data, 8 + 6, passBytes.Length);
			ret.LoadedDataSize = ret.TotalDataSize;
			return ret;
		}
	}
}
