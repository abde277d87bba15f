/*
 * Reads and writes a BIFF8 text-object record together with the continue records that follow it.
 * On load, the main record supplies option flags, rotation, six control bytes, the font for empty
 * text and an optional linked-cell formula. The first continue record holds the text, and the next
 * holds the formatting runs. On save, SaveBiff8Text serves both writing and measuring: TotalSize
 * calls it with a null stream, so the size it reports follows the same branches as the bytes
 * SaveToStream writes. When rows, columns or sheets change, the linked formula's tokens are
 * adjusted, and GetText can replace the stored text with the linked cell's formatted value.
 * TLinkedTextHelper builds drawing rich strings whose first run is a field, and can set the first
 * paragraph's horizontal alignment.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FlexCel.Core;
using System.Globalization;
using System.Diagnostics;

namespace FlexCel.XlsAdapter
{
    #region TTXO
    /// <summary>
    /// Text, fonts, alignment flags and an optional linked formula for one text object;
    /// RemainingData holds any continue records found after the formatting runs.
    /// </summary>
    internal class TTXO : TBaseClientData
    {
        #region Variables
        internal int OptionFlags;
        internal int Rotation;
        /// <summary>
        /// Opaque six bytes copied from the record on load and written back unchanged on save.
        /// </summary>
        private byte[] ControlInfo;

        private TRichString FText;
        /// <summary>
        /// Font written in the record's first-font field, used for text with no runs.
        /// </summary>
        private TFlxFont FontForZeroLen;

        /// <summary>
        /// Null when the text is not linked to a cell; every Arrange method returns early in that
        /// case.
        /// </summary>
        private TObjFormula LinkedText;

       #endregion

        internal TTXO()
        {
            ControlInfo = new byte[6];
            // Starts with the same flags that Clear restores.
            OptionFlags = XlsBIFF8.xOpcFmla;
        }


        internal override void LoadFromStream(TBaseRecordLoader RecordLoader, TWorkbookGlobals Globals, TBaseRecord First)
        {
            TTXORecord Rec = (TTXORecord)First;

            // Flags and rotation are read from fixed offsets in the main record before the text is
            // parsed from the continue chain.
            OptionFlags = BitOps.GetWord(Rec.Data, TTXORecord.OptionsFlags);
            Rotation = BitOps.GetWord(Rec.Data, TTXORecord.Rotation);
            int Position = TTXORecord.ControlInfo;
            TxBaseRecord ControlRec = Rec;
            // Fills the six-byte ControlInfo starting at the ControlInfo offset.
            BitOpsXls.ReadMem(ref ControlRec, ref Position, ControlInfo);

            // Besides parsing the text, this detaches trailing continue records into
            // RemainingData.
            FText = ReadBiff8Text(Rec, RecordLoader.FontList);

            int nFirstFont = BitOps.GetWord(Rec.Data, TTXORecord.FirstFont);
            FontForZeroLen = RecordLoader.FontList.GetFont(nFirstFont);

            Position = TTXORecord.ObjFlag;
            int cbRuns = BitOps.GetWord(Rec.Data, Position);
            // The word at ObjFlag decides whether a formula follows; when it equals TXODefaultText
            // there is no linked cell, otherwise the formula is parsed from that same position.
            if (cbRuns == XlsConsts.TXODefaultText) LinkedText = null;
            else
            {
                LinkedText = new TObjFormula(Rec.Data, ref Position, Globals.Names, Globals.FunctionCache);
            }
        }

        private TRichString ReadBiff8Text(TTXORecord TXO, IFlexCelFontList FontList)
        {
            string Value;
            TRTFRun[] Runs;
            ScanRecord(TXO, out Value, out Runs);
            TRichString rs = new TRichString(Value, Runs, CreateFontList(FontList));

            return rs;
        }

        /// <summary>
        /// Text length comes from the main record's RealContSize word and run count from its
        /// ContSize word; the text is in the first continue record and the runs in the following
        /// one.
        /// </summary>
        private void ScanRecord(TTXORecord FTXO, out String Value, out TRTFRun[] RTFRuns)
        {
            Value = String.Empty;
            RTFRuns = ArrayHelper.Empty<TRTFRun>();

            // Without continue records there is no text, so Value and the run array stay empty.
            if (FTXO.ContinueRec == null)
                return;

            //Was the record split just in the middle of the text?
            int RealContSize = BitOps.GetWord(FTXO.Data, TTXORecord.RealContSize);
            // Only a text length of 0 takes this path. The text stays empty, and the whole
            // continue chain is kept as RemainingData.
            if (RealContSize == 0)
            {
                RemainingData = FTXO.ContinueRec;
                FTXO.ContinueRec = null;
                return;
            }

            //Text
            TxBaseRecord Rec = FTXO.ContinueRec;
            // Skips the one-byte string flag read just below.
            int Position = 1;
            if (Rec != null)
            {
                // The high-byte bit of the first byte tells ReadStr whether characters are stored
                // as one or two bytes.
                byte UnicodeMarker = (byte)(Rec.Data[0] & StrOps.fHighByte);
                byte gb=UnicodeMarker;
                StringBuilder sb = new StringBuilder();
                // Reads RealContSize characters, moving Rec forward if the text spans several
                // continue records.
                StrOps.ReadStr(ref Rec, ref Position, sb, UnicodeMarker, ref gb, RealContSize);
                Value = sb.ToString();
            }
            else
                Value = string.Empty;

            //Formatting
            RealContSize = BitOps.GetWord(FTXO.Data, TTXORecord.ContSize) / 8;
            // Each stored run takes 8 bytes, so a ContSize of 24 gives three runs.
            RTFRuns = new TRTFRun[RealContSize];

            // Runs start at offset 0 of the record after the one where the text ended.
            if (Rec != null) Rec = Rec.ContinueRec;
            Position = 0;


            byte[] Fmt = new byte[XlsFormulaConsts.MaxShrMemRecord];
            for (int i = 0; i < RealContSize; i++)
            {
                // Each run is read into Fmt: character position at offset 0, font word at offset
                // 2.
                BitOpsXls.ReadMem(ref Rec, ref Position, Fmt);

                RTFRuns[i].FirstChar = BitOps.GetWord(Fmt, 0);
                int nFmt = BitOps.GetWord(Fmt, 2);
                const int MaxFont = 0x3FF;
                // Only the low 10 bits of the font word are kept as the font index.
                RTFRuns[i].FontIndex = nFmt & MaxFont;
            }

            // Records past the formatting block are unlinked from this chain and kept in
            // RemainingData, so they are not parsed as part of this text.
            if (Rec != null && Rec.ContinueRec != null)
            {
                RemainingData = Rec.ContinueRec;
                Rec.ContinueRec = null;
            }
            else
                RemainingData = null;
        }

        private TFlxFont GetFontList(IFlexCelFontList FontList, int fontIndex)
        {
            return FontList.GetFont(fontIndex);
        }

        /// <summary>
        /// Builds the font array passed to TRichString; it has FontCount + 1 slots.
        /// </summary>
        internal TFlxFont[] CreateFontList(IFlexCelFontList FontList)
        {
            TFlxFont[] Result = new TFlxFont[FontList.FontCount + 1];
            int correction = 0;
            for(int i = 0; i < FontList.FontCount; i++)
            {
                // From i = 4 on, slot and font index are both shifted up by one, and font 4 is
                // also put in slot 0. With FontCount 7, slots 1–3 get fonts 1–3, slot 0 gets font
                // 4, slots 5–7 get fonts 5–7, and slot 4 stays null.
                if (i == 4)
                {
                    correction++;
                    Result[0] = GetFontList(FontList, 4);
                }
                Result[i + correction] = GetFontList(FontList, i + correction);
            }

            return Result;
        }

        internal override void SaveToStream(IDataStream DataStream, TSaveData SaveData)
        {
            // The header length covers the fixed fields plus the linked formula. The text and runs
            // go in the continue records written later by SaveBiff8Text.
            DataStream.WriteHeader(BiffRecordID.TXO, (ushort)(TTXORecord.RecordSize + LinkedFormulaSize()));
            DataStream.Write16((ushort)OptionFlags);
            DataStream.Write16((ushort)Rotation);
            Debug.Assert(ControlInfo.Length == 6);
            DataStream.Write(ControlInfo, ControlInfo.Length);

            // Null xls makes GetText return the stored FText without reading a linked cell; the
            // workbook acts as the font list that run fonts are added to.
            SaveBiff8Text(null, DataStream, SaveData, SaveData.Globals.Workbook);
        }

        private int LinkedFormulaSize()
        {
            // Two bytes for the zero word that WriteLinkedFormula writes when there is no formula.
            if (LinkedText == null) return 2;
            return LinkedText.TotalSize();
        }

        internal override long TotalSize(ExcelFile xls)
        {

            // Passes xls but no stream, so the size includes only continue-record bytes and none
            // are written.
            return TBaseRecord.HeaderSize + LinkedFormulaSize() + SaveBiff8Text(xls, null, default(TSaveData), null);
        }

        internal int SaveBiff8Text(ExcelFile xls, IDataStream DataStream, TSaveData SaveData, IFlexCelFontList FontList)
        {
            // The fixed part counted here leaves out the formula bytes, which TotalSize adds
            // through LinkedFormulaSize.
            const int TXOLen = TBaseRecord.HeaderSize + TTXORecord.RecordSize - BiffRecordSize.XFormulaRecordSize;

            int TotalSize = TXOLen;

            TRichString rs = GetText(xls);
            if (rs == null)
            {
                rs = new TRichString();
            }

            string Value = rs.Value;
            if (Value == null) Value = String.Empty;

            //Latest rtf run has to include the length, because Excel doesn't like them in another order
            int MaxLen = Value.Length;
            int RtfRunCount = rs.RTFRunCount;
            while(RtfRunCount > 0 && rs.RTFRun(RtfRunCount-1).FirstChar > MaxLen) RtfRunCount--;

            //
            //Load StringInfo
            TRTFRun[] RtfRuns = new TRTFRun[RtfRunCount];
            for (int i = 0; i < RtfRunCount; i++) RtfRuns[i] = rs.RTFRun(i);
            // Run count example: text "Hello" with one run at 2 becomes 3 runs. A forced run goes
            // at 0, the real run at 2, and a forced run at 5. The buffer is 3 * MaxShrMemRecord
            // bytes.
            if (RtfRuns.Length == 0 || RtfRuns[0].FirstChar > 0) RtfRunCount++; //Forced run at 0 (we need to set font 0 by default)
            if (RtfRuns.Length == 0 || RtfRuns[RtfRuns.Length - 1].FirstChar != MaxLen) RtfRunCount++; //Forced run at end, so we can save the font info.
            //
            if (DataStream != null)
            {
                // Text length, run-block size, first font and formula are written in that order,
                // following the flags and control bytes written by SaveToStream.
                DataStream.Write16((ushort)MaxLen);
                // An empty text still reports one run's worth of formatting size.
                if (MaxLen > 0) DataStream.Write16((ushort)(XlsFormulaConsts.MaxShrMemRecord * RtfRunCount)); else DataStream.Write16((ushort)(XlsFormulaConsts.MaxShrMemRecord)); //If we dont write an xlsFormulaConsts.MaxShrMemRecord Excel cannot load it.

                WriteFontForZeroLen(DataStream, FontList);
                WriteLinkedFormula(DataStream, SaveData);
            }
            if (MaxLen > 0)
            {
                // Text with characters outside 8 bits is written as UTF-16 with marker 1;
                // otherwise each character is one byte with marker 0.
                if (StrOps.IsWide(Value))
                {
		            byte[] OriginalText = new byte[MaxLen*2];
                    Encoding.Unicode.GetBytes(Value).CopyTo(OriginalText, 0);
                    TotalSize = WriteTextWithContinues(DataStream, TotalSize, OriginalText, 0x01);
                }
                else
                {
		            byte[] OriginalText = new byte[MaxLen];
                    bool Comp = StrOps.CompressUnicode(Value, OriginalText, 0);
                    Debug.Assert(Comp);
                    TotalSize = WriteTextWithContinues(DataStream, TotalSize, OriginalText, 0x00);
                }

                int RtfSize = RtfRunCount*XlsFormulaConsts.MaxShrMemRecord;
                byte[] RtfBuffer = new byte[RtfSize];
                int j0 = 0;
                // j0 shifts real runs by one slot when a forced run at 0 is needed; that slot
                // stays zero, which means position 0 and font 0.
                if (RtfRuns.Length == 0 || RtfRuns[0].FirstChar > 0)
                {
                    j0++;
                }
                if (RtfRuns.Length == 0 || RtfRuns[RtfRuns.Length - 1].FirstChar != MaxLen)
                {
                    // The forced end run stores the text length; its font word stays 0.
                    BitOps.SetWord(RtfBuffer, RtfBuffer.Length - XlsFormulaConsts.MaxShrMemRecord, MaxLen);
                }

                if (DataStream != null)
                {
                    for (int i = 0; i < RtfRuns.Length; i++)
                    {
                        BitOps.SetWord(RtfBuffer, (i + j0)*XlsFormulaConsts.MaxShrMemRecord, RtfRuns[i].FirstChar);

                        int fontIndex = RtfRuns[i].FontIndex;

                        // A font index outside the rich string's range falls back to font 0.
                        if (fontIndex < 0 || fontIndex >= rs.MaxFontIndex)
                            fontIndex = 0;
                        // The stored font word is the index the workbook font list returns for
                        // this run's font.
                        BitOps.SetWord(RtfBuffer, (i + j0) * XlsFormulaConsts.MaxShrMemRecord + 2, FontList.AddFont(rs.GetFont(fontIndex)));
                    }

                    DataStream.WriteHeader(BiffRecordID.Continue, (ushort)RtfBuffer.Length);
                    DataStream.Write(RtfBuffer, RtfBuffer.Length);
                }

                // Adds the run block and its continue header whether or not anything was written.
                TotalSize += RtfBuffer.Length + TBaseRecord.HeaderSize ;
            }

            return TotalSize;
        }

        /// <summary>
        /// Splits Dat into continue records of at most MaxText bytes each. Every record repeats the
        /// one-byte Unicode marker, so each adds WrittenLen + header + 1 to the size. Example:
        /// MaxText + 10 bytes gives two records of MaxText and 10 data bytes. The do-while emits
        /// one record even for empty data.
        /// </summary>
        private static int WriteTextWithContinues(IDataStream DataStream, int OrigResult, byte[] Dat, byte UnicodeMarker)
        {
            int Result = OrigResult;
            int Len = Dat.Length;
            int Pos = 0;
            do
            {
                int WrittenLen = Len <= TTXORecord.MaxText ? Len : TTXORecord.MaxText;
                if (DataStream != null)
                {
                    DataStream.WriteHeader(BiffRecordID.Continue, (ushort)(WrittenLen + 1));
                    DataStream.WriteByte(UnicodeMarker);
                    DataStream.Write(Dat, Pos, WrittenLen);
                }

                Result += WrittenLen + TBaseRecord.HeaderSize + 1;
                Len -= WrittenLen;
                Pos += WrittenLen;
            } while (Len > 0);
            return Result;
        }

        private void WriteFontForZeroLen(IDataStream DataStream, IFlexCelFontList FontList)
        {
            // Without a stored font, index 4 is written.
            if (FontForZeroLen == null) DataStream.Write16(4); else DataStream.Write16((ushort)FontList.AddFont(FontForZeroLen));
        }

        private void WriteLinkedFormula(IDataStream DataStream, TSaveData SaveData)
        {
            if (LinkedText == null)
            {
                DataStream.Write16(0);
                return;
            }
            // The formula writes its own bytes, matching LinkedText.TotalSize used in the header
            // length.
            LinkedText.SaveToStream(DataStream, SaveData);
        }

        /// <summary>
        /// Returns the object to the state the constructor creates and drops RemainingData.
        /// </summary>
        internal override void Clear()
        {
            OptionFlags = XlsBIFF8.xOpcFmla;
            Rotation = 0;
            ControlInfo = new byte[6];
            FText  = null;
            FontForZeroLen = null;
            LinkedText = null;
            RemainingData = null;
        }

        #region Copy
        /// <summary>
        /// ControlInfo and RemainingData are not copied; the copy keeps the zero control bytes from
        /// its constructor.
        /// </summary>
        protected override  TBaseClientData DoCopyTo(TSheetInfo SheetInfo)
        {
            TTXO Result = new TTXO();

            Result.OptionFlags = OptionFlags;
            Result.Rotation = Rotation;

            if (FText != null) Result.FText = (TRichString)FText.Clone();
            // Registers the cloned text's fonts in the destination workbook.
            Result.UpdateFonts(SheetInfo.DestGlobals.Workbook);

            if (FontForZeroLen != null) Result.FontForZeroLen = (TFlxFont)FontForZeroLen.Clone();

            if (LinkedText != null) Result.LinkedText = LinkedText.Clone();
            
            return Result;
        }

        /// <summary>
        /// Dereferences LinkedText, so callers check it for null first.
        /// </summary>
        private TParsedTokenList Tokens
        {
            get
            {
                return LinkedText.Tokens;
            }
        }

        internal override void ArrangeCopyRange(int RowOfs, int ColOfs, TSheetInfo SheetInfo)
        {
            if (LinkedText == null) return;

            // Uses the whole 65536-row by 256-column sheet as the range with counts of 1, so only
            // the row and column offsets move the references.
            TTokenManipulator.ArrangeInsertAndCopyRange(Tokens, new TXlsCellRange(0, 65535, 0, 255), TXOConsts.SheetRow, TXOConsts.SheetCol, 1, 1, RowOfs, ColOfs, SheetInfo, false, null);
        }
        #endregion

        #region Insert / Delete
        internal override void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
        {
            if (LinkedText == null) return;
            TTokenManipulator.ArrangeInsertAndCopyRange(Tokens, CellRange, TXOConsts.SheetRow, TXOConsts.SheetCol, aRowCount, aColCount, 0, 0, SheetInfo, false, null);
        }

        internal override void ClearBoundsToExternalSheets()
        {
        }

        #endregion

        #region Moving
        internal override void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
        {
            if (LinkedText == null) return;
	        TTokenManipulator.ArrangeMoveRange(Tokens, CellRange, TXOConsts.SheetRow, TXOConsts.SheetCol, NewRow, NewCol, SheetInfo, null);
        }
        #endregion

        internal override void ArrangeRenameTable(string oldName, string newName)
        {
            if (LinkedText == null) return;
    	    Tokens.ArrangeRenameTable(oldName, newName);
        }

        internal override void ArrangeCopySheet(TSheetInfo SheetInfo)
        {
            if (LinkedText == null) return;
            TTokenManipulator.ArrangeInsertSheets(Tokens, SheetInfo);
        }

        internal override void UpdateDeletedRanges(TDeletedRanges DeletedRanges)
        {
            if (LinkedText == null) return;
            TTokenManipulator.UpdateDeletedRanges(Tokens, DeletedRanges);
        }

        internal override TClientType ObjRecord()
        {
            return TClientType.Note;
        }

        /// <summary>
        /// Reads the linked cell only when xls is given and the formula is a single token that
        /// resolves to an address; otherwise the stored FText is returned.
        /// </summary>
        internal TRichString GetText(ExcelFile xls)
        {
            if (xls == null || LinkedText == null || Tokens.Count != 1) return FText;
            TCellAddress Address = LinkedText.Address(xls);
            if (Address == null) return FText;

            int Format = 0;
            int SheetIndex = xls.ActiveSheet;
            // An address without a sheet name refers to the active sheet.
            if (!String.IsNullOrEmpty(Address.Sheet))
                SheetIndex = xls.GetSheetIndex(Address.Sheet, true);

            if (SheetIndex > -1)
            {
                object v = xls.GetCellValue(SheetIndex, Address.Row, Address.Col, ref Format);
                TUIColor c = TUIColor.Empty;
                // The value is formatted with the cell's visible number format, so the text
                // matches what the cell shows.
                string txt = (string)TFlxNumberFormat.FormatValue(v, xls.GetCellVisibleFormatDef(SheetIndex, Address.Row, Address.Col).Format, ref c, xls);
                // The result replaces FText, so later calls without xls return this cell text.
                FText = new TRichString(txt, FText, 0);
            }
            return FText;
        }

        internal void SetText(TRichString value, IFlexCelFontList fonts)
        {
            // Stores a clone, so later edits to the caller's object do not change this text.
            if (value == null) FText = null; else FText = (TRichString)value.Clone();
            UpdateFonts(fonts);
        }


        /// <summary>
        /// Adds each run's font to FontList, skipping runs whose index is outside 0 to MaxFontIndex
        /// - 1.
        /// </summary>
        private void UpdateFonts(IFlexCelFontList FontList)
        {
            if (FText == null) return;
            for (int i = 0; i < FText.RTFRunCount; i++)
            {
                TRTFRun Rtf = FText.RTFRun(i);
                int fi = Rtf.FontIndex;

                if (fi < 0 || fi >= FText.MaxFontIndex)
                    continue;

                int j = FontList.AddFont(FText.GetFont(fi));
            }
        }

        internal string LinkedCellValue(ICellList CellList, TWorkbookGlobals Globals)
        {
            if (LinkedText == null) return "";
            // Returns the formula as text, or an empty string when there is no linked cell.
            return TFormulaConvertInternalToText.AsString(Tokens, XlsBIFF8.SheetRow, XlsBIFF8.SheetCol, CellList, Globals, TRow16.RowMaxCount16Bits, false, false, false, false, new TWState());
        }

        internal void SetLinkedCell(TParsedTokenList aTokens)
        {
            // Null tokens remove the link.
            if (aTokens == null) LinkedText = null;
            else LinkedText = new TObjFormula(aTokens);
        }

        internal THFlxAlignment GetHAlign()
        {
            // Horizontal alignment is bits 1–3 of OptionFlags; unmatched values mean left.
            int Align = (OptionFlags >> 0x0001) & 0x07;
            switch (Align)
            {
                case TBaseRecord.xhText1: return THFlxAlignment.center;
                case TBaseRecord.xhText2: return THFlxAlignment.right;
                case TBaseRecord.xhText3: return THFlxAlignment.justify;
                case TBaseRecord.xdText1: return THFlxAlignment.distributed;

                default: return THFlxAlignment.left;
            }
        }

        internal TDrawingAlignment GetHDAlignCorrectedByRotation()
        {
            // When Rotation equals xhText1, the stored alignments are used as they are. For other
            // values the vertical alignment becomes the horizontal one, flipped when Rotation
            // equals xhText3.
            if (Rotation == TBaseRecord.xhText1) return GetHDAlign();

            return TDrawingRichString.DrawingHAlignFromAlign(HAlignFromVAlign(GetVAlign(), Rotation == TBaseRecord.xhText3));
        }

        internal TVFlxAlignment GetVAlignCorrectedByRotation()
        {
            if (Rotation == TBaseRecord.xhText1) return GetVAlign();

            // Mirror of the horizontal case: the horizontal alignment becomes the vertical one.
            return VAlignFromHAlign(GetHAlign(), Rotation == TBaseRecord.xhText3);
        }

        internal TVFlxAlignment GetVAlign()
        {
            // Vertical alignment is bits 4-6 of OptionFlags.
            int Align = (OptionFlags >> 0x0004) & 0x07;
            switch (Align)
            {
                case TBaseRecord.xvText1: return TVFlxAlignment.center;
                case TBaseRecord.xvText2: return TVFlxAlignment.bottom;
                case TBaseRecord.xvText3: return TVFlxAlignment.justify;
                case TBaseRecord.xvText4: return TVFlxAlignment.distributed;

                default: return TVFlxAlignment.top;
            }
        }


        internal TDrawingAlignment GetHDAlign()
        {
            return TDrawingRichString.DrawingHAlignFromAlign(GetHAlign());
        }

        #region Properties
        public bool IsLinkedText
        {
            // A formula with no tokens does not count as linked.
            get { return LinkedText != null && LinkedText.Tokens.Count > 0; }
        }

        public bool LockText
        {
            // Bit 0x200 of OptionFlags holds the lock flag; the setter changes only that bit.
            get { return (OptionFlags & 0x200) == 0x200; }
            set
            {
                if (value) OptionFlags |= 0x200;
                else OptionFlags &= ~0x200;
            }
        }
        #endregion

        #region Alignments

        /// <summary>
        /// Maps a vertical alignment to a horizontal one for rotated text. Flip swaps the ends:
        /// bottom gives right without Flip and left with it.
        /// </summary>
        public static THFlxAlignment HAlignFromVAlign(TVFlxAlignment tbVAlign, bool Flip)
        {
            switch (tbVAlign)
            {
                case TVFlxAlignment.top:
                    return Flip ? THFlxAlignment.right : THFlxAlignment.left;
                case TVFlxAlignment.center:
                    return THFlxAlignment.center;
                case TVFlxAlignment.bottom:
                    return Flip ? THFlxAlignment.left : THFlxAlignment.right;
                case TVFlxAlignment.justify:
                    return THFlxAlignment.justify;
                case TVFlxAlignment.distributed:
                    return THFlxAlignment.distributed;

                default:
                    return Flip ? THFlxAlignment.fill : THFlxAlignment.general;
            }
        }

        /// <summary>
        /// Inverse mapping; general is treated like left, and fill like justify.
        /// </summary>
        public static TVFlxAlignment VAlignFromHAlign(THFlxAlignment tbHAlign, bool Flip)
        {
            switch (tbHAlign)
            {
                case THFlxAlignment.general:
                case THFlxAlignment.left:
                    return Flip ? TVFlxAlignment.bottom : TVFlxAlignment.top;
                case THFlxAlignment.center:
                    return TVFlxAlignment.center;
                case THFlxAlignment.right:
                    return Flip ? TVFlxAlignment.top : TVFlxAlignment.bottom;
                case THFlxAlignment.fill:
                case THFlxAlignment.justify:
                    return TVFlxAlignment.justify;
                case THFlxAlignment.distributed:
                    return TVFlxAlignment.distributed;

                default:
                    return Flip ? TVFlxAlignment.justify : TVFlxAlignment.top;
            }
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// Static helpers that turn drawing rich strings into field-based text and set first-paragraph
    /// alignment.
    /// </summary>
    internal struct TLinkedTextHelper
    {

        /// <summary>
        /// When the first paragraph holds exactly one run, only that run is replaced by a field
        /// keeping its text and properties, and other paragraphs stay. Otherwise, including null or
        /// empty input, a single paragraph with an empty field is returned.
        /// </summary>
        private static TDrawingRichString MakeLink(TDrawingRichString linkedtext, ref int GuidCounter)
        {
            string newId = GetNewFieldId(ref GuidCounter);
            if (linkedtext == null || linkedtext.ParagraphCount == 0 || linkedtext.Paragraph(0).TextRunCount != 1)
                return new TDrawingRichString(new TDrawingTextParagraph[] {
                    new TDrawingTextParagraph (
                        new TDrawingTextRun[] {TDrawingTextRun.CreateField("slidefield", newId, "", TDrawingTextProperties.Empty)},
                        TDrawingParagraphProperties.Empty,
                        TDrawingTextProperties.Empty)});



            return linkedtext.ReplaceParagraph(0, linkedtext.Paragraph(0).ReplaceRun(0, 
                TDrawingTextRun.CreateField("slidefield", newId, linkedtext.Paragraph(0).Runs[0].Text, linkedtext.Paragraph(0).Runs[0].TextProperties)));

        }

        private static string GetNewFieldId(ref int GuidCounter)
        {
            // The id is a new GUID in braces format, so each call gives a different value.
            return Guid.NewGuid().ToString("B", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Changes the first paragraph only when its alignment is unset or already equals Algn. Any
        /// other alignment, null or an empty string returns rs itself.
        /// </summary>
        private static TDrawingRichString GetTextWithHAlign(TDrawingRichString rs, TDrawingAlignment Algn)
        {
            if (rs != null && rs.ParagraphCount > 0 &&
                    (rs.Paragraph(0).Properties.Algn == Algn || rs.Paragraph(0).Properties.Algn == null))
            {
                TDrawingParagraphProperties pr = CreateAlignParagraph(rs.Paragraph(0).Properties, Algn);

                TDrawingTextParagraph[] paragraphs = new TDrawingTextParagraph[rs.ParagraphCount];
                for (int i = 0; i < paragraphs.Length ; i++)
                {
                    paragraphs[i] = rs.Paragraph(i);
                }
                // The first paragraph is rebuilt with the new properties, keeping its runs, end
                // properties and unknown XML.
                paragraphs[0] = new TDrawingTextParagraph(rs.Paragraph(0).Runs, pr, rs.Paragraph(0).EndParagraphProperties, rs.Paragraph(0).UnknownXml);

                return new TDrawingRichString(paragraphs);
            }
            else
            {
                return rs;
            }
        }

        private static TDrawingParagraphProperties CreateAlignParagraph(TDrawingParagraphProperties pr, TDrawingAlignment Algn)
        {
            // Copies every paragraph property and replaces only the alignment.
            return new TDrawingParagraphProperties(
                    pr.MarL,
                    pr.MarR,
                    pr.Lvl,
                    pr.Indent,
                    Algn,
                    pr.DefTabSz,
                    pr.Rtl,
                    pr.EaLnBrk,
                    pr.FontAlgn,
                    pr.LatinLnBrk,
                    pr.HangingPunct,
                    pr.DefaultTextRunProperties, pr.HasDefaultTextRunProperties);
        }
    }
}
