/*
 * Reads, writes, sizes, clones and adjusts the formulas kept inside object subrecords of a BIFF8
 * stream. TObjFormula holds one parsed token list plus any trailing bytes kept raw. It parses them
 * from a buffer while advancing a shared position, writes them back with a length word, header and
 * padding, and turns the last token into a cell range. TFmlaObjSubrecord wraps one such formula
 * between raw Before and After blocks, forwards sheet edits to its tokens, and patches a length
 * word in Before just before writing. TLbsDataSubrecord adds a bool array; TPicFmlaObjSubrecord
 * adds two optional formulas that are written, sized and adjusted after the main one.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    #region Obj Formula
    /// <summary>
    /// Pairs a parsed token list with the raw bytes that follow it. Range and Address read the
    /// tokens, SetTokens swaps them, and every size is recomputed from the current tokens.
    /// </summary>
    internal class TObjFormula
    {
        private TParsedTokenList FTokens;
        /// <summary>
        /// Bytes inside the declared length that come after the tokens and are not parsed. It is
        /// null when there are none, is written back unchanged after the tokens, and counts in
        /// every size.
        /// </summary>
        private byte[] EmbedInfo;

        /// <summary>
        /// Parses a formula starting at p and moves p past everything it consumed, so the caller
        /// can go on reading the next fields from the same position.
        /// </summary>
        public TObjFormula(byte[] aData, ref int p, TNameRecordList Names, TFunctionCache aFunctionCache)
        {
            // The first word is the byte count of the whole formula block after this word; zero
            // means an empty formula.
            int len = BitOps.GetWord(aData, p);
            p+=2; //grbit

            // With len zero, only this word is consumed, the token list is empty and EmbedInfo
            // stays null.
            if (len == 0)
            {
                FTokens = new TParsedTokenList(ArrayHelper.Empty<TBaseParsedToken>());
            }
            else
            {
                // Only the bits under fmlaCceMask give the token byte count; the other bits of
                // this word are dropped.
                int CceLen = BitOps.GetWord(aData, p) & BiffObj.fmlaCceMask;
                p+=2;
                p+=4; //reserved

                // Tokens are decoded from exactly CceLen bytes starting at p, and p then skips
                // those bytes.
                FTokens = TTokenManipulator.CreateObjFmlaFromBiff8(Names, 0, aData, p, CceLen, false, aFunctionCache);
                p += CceLen;

                if (len > CceLen + BiffObj.fmlaHeaderSize +  BiffObj.fmlaCchMinCbLenSize) //size = CceLen + 6 + 8, rest data is really embeddedinfo.
                {
                    // The kept slice is len minus the tokens, the header and the minimum trailing
                    // size. It is copied from the byte right after the tokens, and p moves past
                    // it.
                    EmbedInfo = new byte[len - (CceLen + BiffObj.fmlaHeaderSize + BiffObj.fmlaCchMinCbLenSize)];
                    Array.Copy(aData, p, EmbedInfo, 0, EmbedInfo.Length);
                    p += EmbedInfo.Length;
                }
            }

        }

        /// <summary>
        /// Builds a formula from tokens already in memory, with no trailing bytes; Clone uses it
        /// and sets EmbedInfo afterwards.
        /// </summary>
        public TObjFormula(TParsedTokenList aTokens)
        {
            FTokens = aTokens;
            EmbedInfo = null;
        }

        /// <summary>
        /// The given trailing bytes are stored as they are, not copied, and are written after the
        /// tokens on save.
        /// </summary>
        public TObjFormula(TParsedTokenList aTokens, byte[] aEmbedInfo)
        {
            FTokens = aTokens;
            EmbedInfo = aEmbedInfo;
        }

        public TParsedTokenList Tokens
        {
            get { return FTokens; }
        }

        /// <summary>
        /// Writes the length word. When there is content, it also writes the token byte count, four
        /// zero bytes, the tokens, EmbedInfo and, for an odd size, one pad byte.
        /// </summary>
        internal void SaveToStream(IDataStream Workbook, TSaveData SaveData)
        {
            int len;
            // Names come from the workbook globals so that name tokens can be encoded.
            byte [] FormulaData = TFormulaConvertInternalToBiff8.GetTokenData(SaveData.Globals.Names, Tokens, TFormulaType.ObjFmla, out len);
            
            //Excel doesn't count the padding byte.
            int ParsedDataSize = TotalSize(FormulaData, false);
            
            // The length word is rounded up to even, e.g. a ParsedDataSize of 13 is written as 14,
            // matching the pad byte written further down.
            Workbook.Write16((ushort)(ParsedDataSize + ParsedDataSize % 2));
            
            // With no tokens and no EmbedInfo, only a zero length word is written, which the
            // reading constructor takes as an empty formula.
            if (ParsedDataSize > 0)
            {
                // This count is written unmasked; the reading constructor applies fmlaCceMask to
                // it.
                Workbook.Write16((ushort)FormulaData.Length);
                Workbook.Write32(0);
                Workbook.Write(FormulaData, FormulaData.Length);

                if (EmbedInfo != null) Workbook.Write(EmbedInfo, EmbedInfo.Length);
                if (ParsedDataSize % 2 > 0) Workbook.Write(new byte[] { 0x00 }, 1);
            }
        }

        /// <summary>
        /// Gives the bytes this formula takes when written: the length word plus the padded
        /// content. Sizes of enclosing subrecords and the Before word rely on it matching
        /// SaveToStream.
        /// </summary>
        internal int TotalSize()
        {
            int len;
            // Tokens are encoded here with no name list, only to measure their length.
            byte[] FormulaData = TFormulaConvertInternalToBiff8.GetTokenData(null, Tokens, TFormulaType.ObjFmla, out len);
            // For example 7 token bytes with no embed info give 7 + fmlaHeaderSize, rounded up to even, + 2.
            return TotalSize(FormulaData, true)+2; //by spec this size must include the word for grbit = 0;
        }

        /// <summary>
        /// Counts the token bytes, adds the header only when there are tokens, then adds EmbedInfo.
        /// Pad rounds an odd total up by one.
        /// </summary>
        private int TotalSize(byte[] ParsedData, bool Pad)
        {
            int Result = ParsedData.Length;
            
            if (Result > 0)
                Result += BiffObj.fmlaHeaderSize;
            
            if (EmbedInfo != null) Result += EmbedInfo.Length;
            
            // SaveToStream passes false and writes any odd padding itself; TotalSize() passes true
            // so the padding byte is counted.
            if (Pad) Result += Result % 2;

            return Result;
        }

        /// <summary>
        /// Builds the copy from Tokens.Clone(), with EmbedInfo passed through CloneArray.
        /// </summary>
        internal TObjFormula Clone()
        {
            TObjFormula Result = new TObjFormula(Tokens.Clone());
            Result.EmbedInfo = TObjSubrecord.CloneArray(EmbedInfo);
            return Result;
        }
		
		/// <summary>
		/// Replaces only the tokens and keeps EmbedInfo; sizes follow the new tokens on the next
		/// TotalSize or save.
		/// </summary>
		internal void SetTokens(TParsedTokenList aTokens)
		{
			FTokens = aTokens;
		}

        /// <summary>
        /// Returns only the top-left corner of Range, or null when Range finds nothing usable.
        /// </summary>
        internal TCellAddress Address(ExcelFile xls)
        {
            TCellAddressRange Range = Range(xls);
            if (Range == null) return null;

            return Range.TopLeft;
        }

        /// <summary>
        /// Turns the last token of the formula into a 1-based range. Only 3D references and areas,
        /// plain references and areas, and names are recognised; any other token gives null.
        /// </summary>
        internal TCellAddressRange Range(ExcelFile xls)
        {
            // Moves the list cursor to the end so that LightPop reads the last token.
            Tokens.ResetPositionToLast();
            TBaseParsedToken Token = Tokens.LightPop();
            
            TRef3dToken ref3d = Token as TRef3dToken;
            if (ref3d != null)
            {
                string BookName;
                int SupBookIndex;
                int SheetIndex;
                ref3d.ParseExternSheet(xls, out BookName, out SupBookIndex, out SheetIndex);
                // Only sheet indexes from 1 to SheetCount give a range; 0 or anything above
                // SheetCount returns null.
                if (SheetIndex > 0 && SheetIndex <= xls.SheetCount)
                {
                    String sheetName = xls.GetSheetName(SheetIndex);
                    // Token rows and columns are 0-based, so both corners get +1. A single
                    // reference gives equal corners, e.g. row 4, col 2 becomes (5,3) twice.
                    return new TCellAddressRange(
                        new TCellAddress(sheetName, ref3d.Row +1, ref3d.Col + 1, ref3d.RowAbs, ref3d.ColAbs),
                        new TCellAddress(sheetName, ref3d.Row + 1, ref3d.Col + 1, ref3d.RowAbs, ref3d.ColAbs));
                }
                return null;
            }

            TArea3dToken area3d = Token as TArea3dToken;
            if (area3d != null)
            {
                string BookName;
                int SupBookIndex;
                int SheetIndex;
                TFlxFormulaErrorValue err = area3d.ParseExternSheet(xls, out BookName, out SupBookIndex, out SheetIndex);
                if (SheetIndex > 0 && SheetIndex <= xls.SheetCount)
                {
                    String sheetName = xls.GetSheetName(SheetIndex);
                    return new TCellAddressRange(
                        new TCellAddress(sheetName, area3d.Row1 + 1, area3d.Col1 + 1, area3d.RowAbs1, area3d.ColAbs1),
                        new TCellAddress(sheetName, area3d.Row2 + 1, area3d.Col2 + 1, area3d.RowAbs2, area3d.ColAbs2));
                }
                return null;
            }

            // Plain references carry no sheet, so these addresses are built without a sheet name.
            TRefToken refToken = Token as TRefToken;
            if (refToken != null)
            {

                return new TCellAddressRange(
                    new TCellAddress(refToken.Row + 1, refToken.Col + 1, refToken.RowAbs, refToken.ColAbs),
                    new TCellAddress(refToken.Row + 1, refToken.Col + 1, refToken.RowAbs, refToken.ColAbs));
            }

            TAreaToken areaToken = Token as TAreaToken;
            if (areaToken != null) //encountered this creating a pivotCache
            {

                return new TCellAddressRange(
                    new TCellAddress(areaToken.Row1 + 1, areaToken.Col1 + 1, areaToken.RowAbs1, areaToken.ColAbs1),
                    new TCellAddress(areaToken.Row2 + 1, areaToken.Col2 + 1, areaToken.RowAbs2, areaToken.ColAbs2));
            }

            TNameToken nameToken = Token as TNameToken;
            if (nameToken != null) //Tables cannot be in names, at least directly in the controls.
            {
                // Coordinates of the named range are used without the +1 applied to tokens, and
                // both corners are made relative.
                TXlsNamedRange Rng = xls.GetNamedRange(nameToken.NameIndex);
                // A name with Top below 1, or one whose sheet lies outside 1 to SheetCount, gives
                // null rather than a range.
                if (Rng.Top < 1) return null;
                if (Rng.SheetIndex < 1 || Rng.SheetIndex > xls.SheetCount) return null;
                string sheetName = xls.GetSheetName(Rng.SheetIndex);

                return new TCellAddressRange(
                    new TCellAddress(sheetName, Rng.Top, Rng.Left, false, false),
                    new TCellAddress(sheetName, Rng.Bottom, Rng.Right, false, false));
            }

            return null;
        }

        /// <summary>
        /// True only when the list holds exactly two tokens and the second one has the tTableObj
        /// base id.
        /// </summary>
        internal bool IsTable()
        {
            return Tokens.Count == 2 && Tokens.GetToken(1).GetBaseId == TInternalTokens.tTableObj;
        }
    }

    #endregion

    /// <summary>
    /// Subrecord written as a type word, the raw Before bytes, one TObjFormula and the raw After
    /// bytes, in that order.
    /// </summary>
    internal class TFmlaObjSubrecord: TObjSubrecord
    {
        protected Ft FType;
        protected TObjFormula OFmla;

        /// <summary>
        /// Raw bytes written between the type word and the formula; may be null. For note
        /// subrecords, the word at offset 10 is rewritten on each save.
        /// </summary>
        protected byte[] Before;
        /// <summary>
        /// Raw bytes after the formula; may be null. IsAutoFilter, IsSpecialDropdown and the After
        /// word helpers read and write it by byte offset.
        /// </summary>
        protected byte[] After;

        public TFmlaObjSubrecord(Ft aFt, TObjFormula aOFmla, byte[] aBefore, byte[] aAfter)
        {
            FType = aFt;
            Before = aBefore;
            After = aAfter;
            OFmla = aOFmla;
        }

        #region Utils

        internal TParsedTokenList Tokens
        {
            get { return OFmla.Tokens; }
        }

        internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int pData)
        {
            Workbook.Write16((ushort)FType);

            // CalcBefOffs must run before Before is written, because it patches bytes inside it.
            CalcBefOffs(pData);
            if (Before != null) Workbook.Write(Before, Before.Length);

            OFmla.SaveToStream(Workbook, SaveData);
            if (After != null) Workbook.Write(After, After.Length);
        }

        internal override int TotalSize()
        {
            int BeforeLen = Before == null? 0 : Before.Length;
            int AfterLen = After == null ? 0 : After.Length;
            // Adds 4 fixed bytes to the raw blocks and to the formula size, which already includes
            // the formula's length word and padding.
            return 4 + BeforeLen + AfterLen + OFmla.TotalSize();
        }

        internal override TObjSubrecord Clone()
        {
            return new TFmlaObjSubrecord(FType, OFmla.Clone(),CloneArray(Before), CloneArray(After));
        }

        public override Ft SubrecordType
        {
            get { return FType; }
        }

        internal override bool HasExternRefs()
        {
            return TTokenManipulator.HasExternRefs(Tokens, false);
        }

        /// <summary>
        /// Only Lbs subrecords with an After block can qualify. Byte 4 of After must have bit 0x10
        /// clear, and byte 6 must equal 0x1B.
        /// </summary>
        internal bool IsAutoFilter()
        {
            if (FType != Ft.Lbs) return false;
            if (After == null) return false; 

            int p = 4;
            bool Bit12 = (After[p] & 0x10) == 0x10;
            int Mode = After[p + 2];
            return !Bit12 && Mode == 0x1B;
        }

        /// <summary>
        /// Same test as IsAutoFilter, but any byte-6 value up to 0x1B passes, so every auto-filter
        /// also counts here.
        /// </summary>
        internal bool IsSpecialDropdown()
        {
            if (FType != Ft.Lbs) return false;
            if (After == null) return false;

            int p = 4;
            bool Bit12 = (After[p] & 0x10) == 0x10;
            int Mode = After[p + 2];

            //Bit12 false, mode must 27 or lower. 
            return !Bit12 && Mode <= 0x1B;
        }

        internal override void ArrangeCopyRange(int RowOfs, int ColOfs, TSheetInfo SheetInfo)
        {
            // Shifts references by the copy offsets within a range that spans rows 0 to
            // short.MaxValue and columns 0 to byte.MaxValue, with no insert counts.
            TTokenManipulator.ArrangeInsertAndCopyRange(Tokens, new TXlsCellRange(0, 0, short.MaxValue, byte.MaxValue), 
                0, 0, 0, 0, RowOfs, ColOfs, SheetInfo, true, null);
        }

        internal override void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
        {
            // Applies the inserted row and column counts for CellRange, with zero copy offsets.
            TTokenManipulator.ArrangeInsertAndCopyRange(Tokens, CellRange, 0, 0, aRowCount, aColCount, 
                0,0, SheetInfo, true, null);
        }

        internal override void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
        {
            TTokenManipulator.ArrangeMoveRange(Tokens, CellRange, 0,0,NewRow, NewCol, SheetInfo, null);
        }

        internal override void ArrangeRenameTable(string oldName, string newName)
        {
            Tokens.ArrangeRenameTable(oldName, newName);
        }

        internal override void ArrangeCopySheet(TSheetInfo SheetInfo)
        {
            TTokenManipulator.ArrangeInsertSheets(Tokens, SheetInfo);
        }

        internal override void UpdateDeletedRanges(TDeletedRanges DeletedRanges)
        {
            TTokenManipulator.UpdateDeletedRanges(Tokens, DeletedRanges);
        }

        internal int GetAfterWord(int p)
        {
            return BitOps.GetWord(After, p);
        }

        internal void SetAfterWord(int p, int v)
        {
            BitOps.SetWord(After, p, v);
        }

        /// <summary>
        /// Sets or clears the mask bits in the After word at p and keeps the other bits, e.g.
        /// 0x0010 with mask 0x0001 and true becomes 0x0011.
        /// </summary>
        internal void SetAfterBoolWord(int p, int mask, bool value)
        {
            if (value) BitOps.SetWord(After, p, BitOps.GetWord(After, p) | mask);
            else BitOps.SetWord(After, p, BitOps.GetWord(After, p) & ~mask);
        }

        internal virtual TCellAddress Address(ExcelFile xls)
        {
            // An empty list returns null before the formula's cursor is moved.
            if (Tokens.Count == 0) return null;
            return OFmla.Address(xls);
        }

        internal virtual TCellAddressRange Range(ExcelFile xls)
        {
            if (Tokens.Count == 0) return null;
            return OFmla.Range(xls);
        }

        internal void SetFormula(TParsedTokenList aTokens)
        {
            OFmla.SetTokens(aTokens);
        }
        #endregion
        #region Write
        protected virtual void CalcBefOffs(int pData)
        {
            // For note subrecords, word 10 of Before becomes 0x12 minus pData, e.g. pData 0 writes
            // 0x12. Other types leave Before untouched.
            if (FType == Ft.NoteRecordId)
            {
                BitOps.SetWord(Before, 10, 0x12 - pData); //Same offset for AuthN. In XLSB, pData = 0;
            }
        }
        #endregion

        internal bool CanBeFullyRemoved()
        {
                // True when an After block exists, or when there is no Before block either.
                return After != null || Before == null;
        }

        /// <summary>
        /// Empties the formula but keeps the subrecord. Saving then writes a zero length word,
        /// unless EmbedInfo exists.
        /// </summary>
        internal void RemoveTokens()
        {
            TParsedTokenList tokens = new TParsedTokenList(ArrayHelper.Empty<TBaseParsedToken>());
            SetFormula(tokens);
        }
    }

    /// <summary>
    /// Lbs subrecord that also carries a bool array. The array is set by the constructor and copied
    /// by Clone, but the inherited SaveToStream does not write it.
    /// </summary>
    internal class TLbsDataSubrecord: TFmlaObjSubrecord
    {
        internal bool[] MultiSel;


        public TLbsDataSubrecord(TObjFormula aOFmla, byte[] aBefore, byte[] aAfter, bool[] aMultiSel):
            base(Ft.Lbs, aOFmla, aBefore, aAfter)
        {
            MultiSel = aMultiSel;
        }

        internal static bool[] CloneArray(bool[] arr)
        {
            // Null stays null; any other array, empty ones included, is copied into a new array of
            // the same length.
            if (arr == null) return null;

            bool[] Result = new bool[arr.Length];
            Array.Copy(arr, 0, Result, 0, arr.Length);

            return Result;
        }

        internal override TObjSubrecord Clone()
        {
            // The subrecord type is fixed to Ft.Lbs by the constructor, not copied from FType.
            return new TLbsDataSubrecord(OFmla.Clone(), CloneArray(Before), CloneArray(After), CloneArray(MultiSel));
        }
    }


    #region PictureFormula
    /// <summary>
    /// Picture subrecord with two optional formulas written after After, plus related parts that
    /// GetRelatedParts returns and Clone copies.
    /// </summary>
    internal class TPicFmlaObjSubrecord: TFmlaObjSubrecord
    {
        private readonly TObjFormula FmlaAddress; //object address if no picture loaded.
        private readonly TObjFormula FmlaRange; //picture address if loaded
        private readonly TPartsAndRelationships RelatedParts; //needed for images loaded with formulas but stored after the DBQueryExt formula - messes relationship index.

        public TPicFmlaObjSubrecord(Ft aFt, TObjFormula aOFmla, TObjFormula aFmlaAddress, TObjFormula aFmlaRange, byte[] aBefore, byte[] aAfter, TPartsAndRelationships aRelatedParts):
            base(aFt, aOFmla, aBefore, aAfter)
        {
            FmlaAddress = aFmlaAddress;
            FmlaRange = aFmlaRange;
            RelatedParts = aRelatedParts;
        }

        public bool IsCamera //Camera formulas are not stored in FmlaRange but in the OFmla
        {
            get 
            {
                // True only when the main formula is a single reference-type or name token.
                if (this.OFmla == null || this.OFmla.Tokens == null || this.OFmla.Tokens.Count != 1) return false;
                return OFmla.Tokens.GetToken(0) is TBaseRefToken || OFmla.Tokens.GetToken(0) is TNameToken;
            }
        }

        internal TPartsAndRelationships GetRelatedParts()
        {
            return RelatedParts;
        }

        /// <summary>
        /// Same layout as the base, followed by FmlaAddress and FmlaRange when present. This order
        /// must match TotalSize and the length CalcBefOffs writes.
        /// </summary>
        internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int pData)
        {
            Workbook.Write16((ushort)FType);

            CalcBefOffs(pData);
            if (Before != null) Workbook.Write(Before, Before.Length);
            OFmla.SaveToStream(Workbook, SaveData);
            if (After != null) Workbook.Write(After, After.Length);

            if (FmlaAddress != null) FmlaAddress.SaveToStream(Workbook, SaveData);
            if (FmlaRange != null) FmlaRange.SaveToStream(Workbook, SaveData);
        }

        internal override int TotalSize()
        {
            int BeforeLen = Before == null ? 0 : Before.Length;
            int AfterLen = After == null ? 0 : After.Length;
            int Result = 4 + BeforeLen + AfterLen + OFmla.TotalSize();
            if (FmlaAddress != null) Result += FmlaAddress.TotalSize();
            if (FmlaRange != null) Result += FmlaRange.TotalSize();
            return Result;
        }

        internal override TObjSubrecord Clone()
        {
            TObjFormula cAddress = FmlaAddress == null ? null : FmlaAddress.Clone();
            TObjFormula cRange = FmlaRange == null ? null : FmlaRange.Clone();
            return new TPicFmlaObjSubrecord(FType, OFmla.Clone(), cAddress, cRange, CloneArray(Before), CloneArray(After), CloneRelatedParts());
        }

        private TPartsAndRelationships CloneRelatedParts()
        {
            if (RelatedParts == null) return null;
            return RelatedParts.Clone();
        }
        internal override bool HasExternRefs()
        {
            // Checks the main formula first, then the address formula, then the range formula; the
            // first external reference found returns true.
            if (base.HasExternRefs()) return true;
            if (FmlaAddress != null)
            {
                if (TTokenManipulator.HasExternRefs(FmlaAddress.Tokens, false)) return true;
            }

            if (FmlaRange != null)
            {
                if (TTokenManipulator.HasExternRefs(FmlaRange.Tokens, false)) return true;
            }

            return false;
        }


        internal override void ArrangeCopyRange(int RowOfs, int ColOfs, TSheetInfo SheetInfo)
        {
            base.ArrangeCopyRange(RowOfs, ColOfs, SheetInfo);
            // Each extra formula gets the same whole-grid range and offsets as the main formula.
            if (FmlaAddress != null) TTokenManipulator.ArrangeInsertAndCopyRange(FmlaAddress.Tokens, new TXlsCellRange(0, 0, short.MaxValue, byte.MaxValue),
                0, 0, 0, 0, RowOfs, ColOfs, SheetInfo, true, null);
            if (FmlaRange != null) TTokenManipulator.ArrangeInsertAndCopyRange(FmlaRange.Tokens, new TXlsCellRange(0, 0, short.MaxValue, byte.MaxValue),
                0, 0, 0, 0, RowOfs, ColOfs, SheetInfo, true, null);
        
        }

        internal override void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
        {
            base.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
            if (FmlaAddress != null) TTokenManipulator.ArrangeInsertAndCopyRange(FmlaAddress.Tokens, CellRange, 0, 0, aRowCount, aColCount, 0, 0, SheetInfo, true, null);
            if (FmlaRange != null) TTokenManipulator.ArrangeInsertAndCopyRange(FmlaRange.Tokens, CellRange, 0, 0, aRowCount, aColCount, 0, 0, SheetInfo, true, null);
        }

        internal override void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
        {
            base.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
            if (FmlaAddress != null) TTokenManipulator.ArrangeMoveRange(FmlaAddress.Tokens, CellRange, 0, 0, NewRow, NewCol, SheetInfo, null);
            if (FmlaRange != null) TTokenManipulator.ArrangeMoveRange(FmlaRange.Tokens, CellRange, 0, 0, NewRow, NewCol, SheetInfo, null);
        }

        internal override void ArrangeRenameTable(string oldName, string newName)
        {
            base.ArrangeRenameTable(oldName, newName);
            if (FmlaAddress != null)
            {
                FmlaAddress.Tokens.ArrangeRenameTable(oldName, newName);
            }
            
            if (FmlaRange != null)
            {
                FmlaRange.Tokens.ArrangeRenameTable(oldName, newName);
            }
        }

        internal override void ArrangeCopySheet(TSheetInfo SheetInfo)
        {
            base.ArrangeCopySheet(SheetInfo);
            if (FmlaAddress != null) TTokenManipulator.ArrangeInsertSheets(FmlaAddress.Tokens, SheetInfo);
            if (FmlaRange != null) TTokenManipulator.ArrangeInsertSheets(FmlaRange.Tokens, SheetInfo);
        }
        internal override void UpdateDeletedRanges(TDeletedRanges DeletedRanges)
        {
            base.UpdateDeletedRanges(DeletedRanges);

            if (FmlaAddress != null) TTokenManipulator.UpdateDeletedRanges(FmlaAddress.Tokens, DeletedRanges);
            if (FmlaRange != null) TTokenManipulator.UpdateDeletedRanges(FmlaRange.Tokens, DeletedRanges);
        }

        internal override TCellAddress Address(ExcelFile xls)
        {
            // Uses FmlaAddress only, with no fallback to the main formula.
            if (FmlaAddress == null || FmlaAddress.Tokens.Count == 0) return null;
            return FmlaAddress.Address(xls);
        }

        internal override TCellAddressRange Range(ExcelFile xls)
        {
            // Camera objects resolve their range from the main formula. Others use FmlaRange and
            // return null when it is missing or empty.
            if (IsCamera)
            {
                if (OFmla == null) return null;
                return OFmla.Range(xls);
            }
            
            if (FmlaRange == null || FmlaRange.Tokens.Count == 0) return null;
            return FmlaRange.Range(xls);
        }

        internal TParsedTokenList AddressTokens()
        {
            if (FmlaAddress == null) return null;
            return FmlaAddress.Tokens;
        }

        internal TParsedTokenList RangeTokens()
        {
            if (FmlaRange == null) return null;
            return FmlaRange.Tokens;
        }

        internal void SetAddressFormula(TParsedTokenList aTokens)
        {
            // Does nothing when the subrecord was built without an address formula.
            if (FmlaAddress != null)
                FmlaAddress.SetTokens(aTokens);
        }

        internal void SetRangeFormula(TParsedTokenList aTokens)
        {
            if (FmlaRange != null)
                FmlaRange.SetTokens(aTokens);
        }
        /// <summary>
        /// Word 10 of Before gets the size of everything written after it. It assumes After is not
        /// null. The 4-byte Before of CreateBlank and CreateCamera has no word 10; it keeps the
        /// length word set when it was made.
        /// </summary>
        protected override void CalcBefOffs(int pData)
        {
            if (Before.Length < 12) return;
            // 12 stands for the Before bytes up to and including word 10.
            int pAmendOffset = 12;

            if (FmlaAddress != null) pAmendOffset += FmlaAddress.TotalSize();
            if (FmlaRange != null) pAmendOffset += FmlaRange.TotalSize();

            // E.g. main formula 10 bytes, address formula 8, no range formula and a 4-byte After
            // give 10 + 12 + 8 + 4 = 34.
            BitOps.SetWord(Before, 10, OFmla.TotalSize() + pAmendOffset + After.Length);
        }

        /// <summary>
        /// Empties the range formula or the address formula; nothing changes if that formula is
        /// absent.
        /// </summary>
        internal void RemoveLinks(bool IsRange)
        {
            TParsedTokenList tokens = new TParsedTokenList(ArrayHelper.Empty<TBaseParsedToken>());
            if (IsRange) SetRangeFormula(tokens);
            else SetAddressFormula(tokens);
        }

        /// <summary>
        /// Builds a picture subrecord whose main formula is one table-object token. When objName is
        /// given, trailing bytes holding the name are added. The address and range formulas are
        /// used as given.
        /// </summary>
        internal static TObjSubrecord CreateBlank(string objName, TPartsAndRelationships aRelatedParts, TObjFormula AFmla, TObjFormula RFmla)
        {
            byte[] ExtraData = null;
            if (!string.IsNullOrEmpty(objName))
            {
                TExcelString exObjName = new TExcelString(TStrLenLength.UseOneByte, objName, null, false);
                int objNameSize = exObjName.TotalSize();
                // The size includes the name's length prefix. A size over 255 cannot fit the
                // single byte written at objNameSize + 2.
                if (objNameSize > 255) XlsMessages.ThrowException(XlsErr.ErrObjectNameTooLong);

                // Rounded up to even, e.g. a name size of 7 gives 19, which becomes 20.
                int ExtraDataSize = 12 + objNameSize; //includes final zero byte.
                if (ExtraDataSize % 2 > 0) ExtraDataSize++;

                ExtraData = new byte[ExtraDataSize];
                exObjName.CopyToPtr(ExtraData, 0, false);
                ExtraData[objNameSize] = 0x19; //next record
                // The name size is stored again two bytes after the marker, cast to a byte.
                ExtraData[objNameSize + 2] = (byte)objNameSize;
            }

            TBaseParsedToken[] AEmbedInfoTokens = new TBaseParsedToken[] { new TTableObjToken(0, 2) };

            TObjFormula AEmbeddedInfo = new TObjFormula(new TParsedTokenList(AEmbedInfoTokens), ExtraData);
            byte[] After = new byte[] { 0x00, 0x60, 0x00, 0x00 };
            byte[] Before = new byte[] { 0x00, 0x00, 0x00, 0x00 };
            // The word at offset 2 of Before holds the main formula size plus the After length.
            BitOps.SetWord(Before, 2, AEmbeddedInfo.TotalSize() + After.Length);
            return new TPicFmlaObjSubrecord(Ft.DataLabExt, AEmbeddedInfo, AFmla, RFmla, Before, After, aRelatedParts);
        }

        /// <summary>
        /// Builds a picture subrecord around the given formula, with an empty After and no address
        /// or range formula. IsCamera then decides how Range resolves.
        /// </summary>
        internal static TObjSubrecord CreateCamera(TObjFormula OFmla)
        {
            byte[] ExtraData = new byte[0];
            byte[] Before = new byte[] { 0x00, 0x00, 0x00, 0x00 };
            BitOps.SetWord(Before, 2, OFmla.TotalSize() + ExtraData.Length);
            return new TPicFmlaObjSubrecord(Ft.DataLabExt, OFmla, null, null, Before, ExtraData, null);
        }

    }
    #endregion

}
