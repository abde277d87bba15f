/*
 * Reads and writes the extended record that carries one conditional-format rule's priority,
 * stop-if-true flag, optional embedded differential format and template parameters. On load,
 * UpdateDXF copies the fixed fields into an existing rule and parses the embedded format through
 * ReadDXF, ReadXFExtNoFRT and ReadDXFProp. It then calls ReadTemplateParams, which turns the
 * template kind into a rule kind and can reduce a text-test formula to its search operand. On
 * save, ToBiff8 is called once with OnlyCalcLen to get the length and again to fill a buffer. It
 * uses CalcTemplate to pick the template and WriteTemplateParams to write the filter, text and
 * average parameters in the same byte layout that ReadTemplateParams reads.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// Gives extra information about a single conditional format rule.
    /// This information is specially important so that Excel shows the formats no matter what.
    /// </summary>
    /// <remarks>See <see cref="TCFRecord">TCFRecord</see> for example usage</remarks>
    internal class TCFExRecord:TxBaseRecord
    {
        /// <summary>
		/// Creates a new TCFExRecord instance based on existing data.
		/// </summary>
		/// <param name="aId">Id of the record.</param>
		/// <param name="aData">A byte array with the data of the record.</param>
		/// <param name="aContinueRec">An instance of a TContinueRecord to append to this record. If 
		/// no continue records are present, this parameter can be null.</param>
		public TCFExRecord(int aId, byte[] aData, TContinueRecord aContinueRec) : base (aId, aData, aContinueRec)
		{

        }

        /// <summary>
        /// Reads the 16-bit word at offset 8 of the record data.
        /// </summary>
        public int NID
        {
            get
            {
                const int NID_Offset = 8; 
                return GetWord(NID_Offset);
            }
        }

        /// <summary>
        /// True only when the unsigned 32-bit value at offset 24 is strictly greater than the
        /// signature constant, so a value equal to it gives false; the uint cast keeps values with
        /// the high bit set from comparing as negative.
        /// </summary>
        public bool IsCF12
        {
            get
            {
                const int CF12signature_Offset = 24;
                const uint CF12signature = 0xCF120000;
                return (uint)GetCardinal(CF12signature_Offset) > CF12signature;
            }
        }

        /// <summary>
        /// When IsCF12 holds, the fixed value 64 is returned without reading the data; otherwise
        /// the same bytes at offset 24 that IsCF12 tested are read as a 16-bit word.
        /// </summary>
        public int CFPos
        {
            get
            {
                if (IsCF12) return 64;
                const int CFPos_Offset = 24;
                return GetWord(CFPos_Offset);
            }
        }

        /// <summary>
        /// The rule must already exist, because the embedded format is merged into the DXF entry
        /// chosen by rule.DxfId; condition type, template kind, priority and flags come from fixed
        /// offsets 28 to 32.
        /// </summary>
        internal void UpdateDXF(TConditionalFormatRuleDXF rule, TDXFRecordList DXFList, TFormatRecordList FormatList)
        {
            const int ConditionType_Offset = 28;
            rule.ConditionType = (TConditionType)Data[ConditionType_Offset];

            const int TemplateKind_Offset = 29;
            var templateKind = (TCondFmtTemplate)Data[TemplateKind_Offset];

            const int Priority_Offset = 30;
            rule.Priority = GetWord(Priority_Offset);

            const int Flags_Offset = 32;
            // Only bit 0x2 of the flags byte matters: a byte of 0x03 gives StopIfTrue true, 0x01
            // gives false; ToBiff8 always sets bit 0x1 and adds 0x2 when needed.
            rule.StopIfTrue = ((Data[Flags_Offset] & 0x2) == 0x2);

            const int IsDxf = 34;
            // When the byte at 34 is 1, a format block starts at 36 and ReadDXF moves p past it;
            // otherwise p stays at 36 and the template marker is read there directly.
            bool fIsDxf = Data[IsDxf] == 1;
            int p = 36;
            if (fIsDxf)
            {
                ReadDXF(FormatList, Data, rule, ref p, DXFList);
            }

            // The template parameters begin 4 bytes after this marker byte. Kind-specific values
            // such as TopN, text and average rules are applied only when the marker is 1 or 2.
            if (Data[p] == 1 || Data[p] == 2)
            {
                ReadTemplateParams(Data, rule, templateKind, p + 4);
            }

            p += Data[p];
        }

        public static void ReadDXF(TFormatRecordList FormatList, byte[] Data, TConditionalFormatRuleDXF rule, ref int Pos, TDXFRecordList DXFList)
        {
            // The block begins with a 16-bit length; 0xFFFF means no format bytes follow, and only
            // the next 2 bytes are skipped.
            int cb = BitOps.GetWord(Data, Pos);
            Pos += 2;
            if (cb == 0xFFFF)
            {
                Pos += 2;
            }
            else
            {
                // The 2 bytes after the length are skipped, and r marks the end of the cb-byte
                // body. For example, Pos 36 and cb 20 give Pos 40 and r 60.
                Pos += 2;
                int r = Pos + cb;
                // Without a DxfId inside the list nothing is parsed, but Pos still jumps to r, so
                // the caller lands after the block either way.
                if (rule.DxfId >= 0 && rule.DxfId < DXFList.Count)
                {
                    TDXFRecord DXF = DXFList[rule.DxfId];
                    TCFRecord.ModifyDXF(FormatList, Data, ref Pos, DXF);
                    // Bytes left between the base format and r are read as the extension property
                    // list.
                    if (Pos < r) ReadXFExtNoFRT(Data, ref Pos, DXF);
                }
                // Setting Pos to r, rather than trusting how far parsing went, keeps the caller
                // aligned even when the properties use fewer bytes than cb declares.
                Pos = r;
            }
        }

        private static void ReadXFExtNoFRT(byte[] Data, ref int Pos, TDXFRecord DXF)
        {
            // After the 4-byte header, a 16-bit count gives how many properties follow; each
            // ReadDXFProp call moves Pos past exactly one property.
            Pos += 4; //we ignore this unused header if present.
            int cexts = BitOps.GetWord(Data, Pos);
            Pos += 2;
            for (int i = 0; i < cexts; i++)
            {
                ReadDXFProp(Data, ref Pos, DXF);
            }
        }

        /// <summary>
        /// Property type codes; the switch below also uses consecutive codes as offsets from them,
        /// so 5 is the second fill color and 8 to 11 are the bottom, left, right and diagonal
        /// border colors.
        /// </summary>
        const int dxfPropType_bg = 4;
        const int dxfPropType_blGrad = 6;
        const int dxfPropType_color = 7;
        const int dxfPropType_fontColor = 13;
        const int dxfPropType_fontScheme = 14;
        const int dxfPropType_indent = 15;

        /// <summary>
        /// Each property starts with a type word and a cb word, and cb counts those 4 header bytes
        /// too, so Pos ends at the next property even for types the switch ignores.
        /// </summary>
        private static void ReadDXFProp(byte[] Data, ref int Pos, TDXFRecord DXF)
        {

            int DxfType = BitOps.GetWord(Data, Pos);
            Pos += 2;
            int cb = BitOps.GetWord(Data, Pos);
            Pos += 2;

            switch (DxfType)
            {
                // Color payloads go to TExcelColor.FromBiff8 with positions measured from the
                // payload start; the border cases reuse the color offsets from TXFRecord, and each
                // border or font color is set only when that part of the DXF is not null.
                case dxfPropType_bg:
                    DXF.Fill.FgColor = TExcelColor.FromBiff8(Data, Pos, Pos + 20 + 2, Pos + 20, Pos + 20 + 1, Data[Pos + 20 + 2] != 0, TExcelColor.IcvForeground);
                    break;

                case dxfPropType_bg + 1:
                    DXF.Fill.BgColor = TExcelColor.FromBiff8(Data, Pos, Pos + 24 + 2, Pos + 24, Pos + 24 + 1, Data[Pos + 24 + 2] != 0, TExcelColor.IcvBackground);
                    break;

                case dxfPropType_blGrad:
                    DXF.Fill.Gradient = TBiff8GradientConverter.FromBiff8(Data, Pos);
                    break;

                case dxfPropType_color:
                    if (DXF.Borders != null) DXF.Borders.Top.Color = TExcelColor.FromBiff8(Data, Pos, Pos + TXFRecord.topColorIndex + 2, Pos + TXFRecord.topColorIndex, Pos + TXFRecord.topColorIndex + 1, Data[Pos + TXFRecord.topColorIndex + 2] != 0, TExcelColor.IcvTopBorderColor);
                    break;

                case dxfPropType_color + 1:
                    if (DXF.Borders != null) DXF.Borders.Bottom.Color = TExcelColor.FromBiff8(Data, Pos, Pos + TXFRecord.bottomColorIndex + 2, Pos + TXFRecord.bottomColorIndex, Pos + TXFRecord.bottomColorIndex + 1, Data[Pos + TXFRecord.bottomColorIndex + 2] != 0, TExcelColor.IcvBottomBorderColor);
                    break;

                case dxfPropType_color + 2:
                    if (DXF.Borders != null) DXF.Borders.Left.Color = TExcelColor.FromBiff8(Data, Pos, Pos + TXFRecord.leftColorIndex + 2, Pos + TXFRecord.leftColorIndex, Pos + TXFRecord.leftColorIndex + 1, Data[Pos + TXFRecord.leftColorIndex + 2] != 0, TExcelColor.IcvLeftBorderColor);
                    break;

                case dxfPropType_color + 3:
                    if (DXF.Borders != null) DXF.Borders.Right.Color = TExcelColor.FromBiff8(Data, Pos, Pos + TXFRecord.rightColorIndex + 2, Pos + TXFRecord.rightColorIndex, Pos + TXFRecord.rightColorIndex + 1, Data[Pos + TXFRecord.rightColorIndex + 2] != 0, TExcelColor.IcvRightBorderColor);
                    break;

                case dxfPropType_color + 4:
                    if (DXF.Borders != null) DXF.Borders.Diagonal.Color = TExcelColor.FromBiff8(Data, Pos, Pos + TXFRecord.diagonalColorIndex + 2, Pos + TXFRecord.diagonalColorIndex, Pos + TXFRecord.diagonalColorIndex + 1, Data[Pos + TXFRecord.diagonalColorIndex + 2] != 0, TExcelColor.IcvForeground);
                    break;

                case dxfPropType_fontColor:
                    if (DXF.Font != null) DXF.Font.Color = TExcelColor.FromBiff8(Data, Pos, Pos + 0x44 + 2, Pos + 0x44, Pos + 0x44 + 1, Data[Pos + 0x44 + 2] != 0, TExcelColor.IcvFontColor);
                    break;

                case dxfPropType_fontScheme:
                    // The 16-bit payload is cast straight to the font scheme enumeration without a
                    // range check.
                    if (DXF.Font != null) DXF.Font.Scheme = (TFontScheme)BitOps.GetWord(Data, Pos);
                    break;
                case dxfPropType_indent:
                    int Indent = BitOps.GetWord(Data, Pos);
                    // Indents outside 0 to 255 are ignored and keep the DXF's current indent; for
                    // example, 300 leaves it unchanged, while 12 is stored as 12.
                    if (Indent >= 0 && Indent <= 255) DXF.Align.Indent = (byte)(Indent);
                    break;

            }
            // Payload bytes are skipped by cb minus the 4 header bytes already read; a property
            // with cb 6 moves Pos 6 bytes in total from its start.
            Pos += (cb - 4);
        }

        /// <summary>
        /// Pos points at the parameter bytes, 4 bytes after the marker in UpdateDXF. Cell value and
        /// formula templates leave the rule as it is, and templates that need no operands clear
        /// both formulas.
        /// </summary>
        public static void ReadTemplateParams(byte[] Data, TConditionalFormatRuleDXF rule, TCondFmtTemplate TemplateKind, int Pos)
        {
            switch (TemplateKind)
            {
                case TCondFmtTemplate.CellValue:
                    //Nothing to do
                    break;
                case TCondFmtTemplate.Formula:
                    //Nothing to do
                    break;
                case TCondFmtTemplate.ColorScale:
                    rule.Kind = TConditionalFormatKind.ColorScale;
                    break;
                case TCondFmtTemplate.DataBar:
                    rule.Kind = TConditionalFormatKind.DataBar;
                    break;

                case TCondFmtTemplate.IconSet:
                    rule.Kind = TConditionalFormatKind.IconSet;
                    break;

                case TCondFmtTemplate.Filter:
                    rule.Kind = TConditionalFormatKind.TopN;
                    // Bit 0x1 selects bottom and bit 0x2 selects percent, and the rank is the word
                    // at Pos plus 2; a byte of 0x03 with rank 10 means bottom 10 percent.
                    rule.IsBottom = (Data[Pos]&0x1) == 0x1;
                    rule.IsPercent = (Data[Pos] & 0x2) == 0x2;
                    rule.Rank = BitOps.GetWord(Data, Pos + 2);
                    break;
                case TCondFmtTemplate.UniqueValues:
                    rule.Kind = TConditionalFormatKind.UniqueValues;
                    ClearFormulas(rule);
                    break;
                case TCondFmtTemplate.ContainsText:
                    // Either result ends the method here. If the formula does not match the
                    // expected shape, the rule keeps its existing kind and full Formula1.
                    if (CalcTextTemplate(Data, rule, Pos)) return;
                    break;
                case TCondFmtTemplate.ContainsBlanks:
                    rule.Kind = TConditionalFormatKind.ContainsBlanks;
                    ClearFormulas(rule);
                    break;
                case TCondFmtTemplate.ContainsNoBlanks:
                    ClearFormulas(rule);
                    rule.Kind = TConditionalFormatKind.NotContainsBlanks;
                    break;
                case TCondFmtTemplate.ContainsErrors:
                    rule.Kind = TConditionalFormatKind.ContainsErrors;
                    ClearFormulas(rule);
                    break;
                case TCondFmtTemplate.ContainsNoErrors:
                    rule.Kind = TConditionalFormatKind.NotContainsErrors;
                    ClearFormulas(rule);
                    break;
                case TCondFmtTemplate.Today:
                    rule.Kind = TConditionalFormatKind.TimePeriod;
                    rule.TimePeriod = TTimePeriod.Today;
                    ClearFormulas(rule);
                    break;
                case TCondFmtTemplate.Tomorrow:
                    rule.Kind = TConditionalFormatKind.TimePeriod;
                    rule.TimePeriod = TTimePeriod.Tomorrow;
                    ClearFormulas(rule);
                    break;
                case TCondFmtTemplate.Yesterday:
                    rule.Kind = TConditionalFormatKind.TimePeriod;
                    rule.TimePeriod = TTimePeriod.Yesterday;
                    ClearFormulas(rule);
                    break;
                case TCondFmtTemplate.Last7Days:
                    rule.Kind = TConditionalFormatKind.TimePeriod;
                    rule.TimePeriod = TTimePeriod.Last7Days;
                    ClearFormulas(rule);
                    break;
                case TCondFmtTemplate.LastMonth:
                    rule.Kind = TConditionalFormatKind.TimePeriod;
                    rule.TimePeriod = TTimePeriod.LastMonth;
                    ClearFormulas(rule);
                    break;
                case TCondFmtTemplate.NextMonth:
                    rule.Kind = TConditionalFormatKind.TimePeriod;
                    rule.TimePeriod = TTimePeriod.NextMonth;
                    ClearFormulas(rule);
                    break;
                case TCondFmtTemplate.ThisWeek:
                    rule.Kind = TConditionalFormatKind.TimePeriod;
                    rule.TimePeriod = TTimePeriod.ThisWeek;
                    ClearFormulas(rule);
                    break;
                case TCondFmtTemplate.NextWeek:
                    rule.Kind = TConditionalFormatKind.TimePeriod;
                    rule.TimePeriod = TTimePeriod.NextWeek;
                    ClearFormulas(rule);
                    break;
                case TCondFmtTemplate.LastWeek:
                    rule.Kind = TConditionalFormatKind.TimePeriod;
                    rule.TimePeriod = TTimePeriod.LastWeek;
                    ClearFormulas(rule);
                    break;
                case TCondFmtTemplate.ThisMonth:
                    rule.Kind = TConditionalFormatKind.TimePeriod;
                    rule.TimePeriod = TTimePeriod.ThisMonth;
                    ClearFormulas(rule);
                    break;
                // All four average templates map to the AboveAverage kind; only IncludeAverage and
                // IsBelowAverage tell them apart, and the standard deviation comes from the word
                // at Pos.
                case TCondFmtTemplate.AboveAverage:
                    rule.Kind = TConditionalFormatKind.AboveAverage;
                    rule.IncludeAverage = false;
                    rule.IsBelowAverage = false;
                    rule.StdDev = GetStdDev(Data, Pos);
                    break;
                case TCondFmtTemplate.BelowAverage:
                    rule.Kind = TConditionalFormatKind.AboveAverage;
                    rule.IncludeAverage = false;
                    rule.IsBelowAverage = true;
                    rule.StdDev = GetStdDev(Data, Pos);
                    break;
                // Unlike the other templates without operands, this one leaves Formula1 and
                // Formula2 untouched.
                case TCondFmtTemplate.DuplicateValues:
                    rule.Kind = TConditionalFormatKind.DuplicateValues;
                    break;
                case TCondFmtTemplate.AboveOrEqualToAverage:
                    rule.Kind = TConditionalFormatKind.AboveAverage;
                    rule.IncludeAverage = true;
                    rule.IsBelowAverage = false;
                    rule.StdDev = GetStdDev(Data, Pos);
                    break;
                case TCondFmtTemplate.BelowOrEqualToAverage:
                    rule.Kind = TConditionalFormatKind.AboveAverage;
                    rule.IncludeAverage = true;
                    rule.IsBelowAverage = true;
                    rule.StdDev = GetStdDev(Data, Pos);
                    break;
            }
        }

        private static int GetStdDev(byte[] Data, int pos)
        {
            // A 16-bit unsigned read, so the result is in the range 0 to 65535.
            return BitOps.GetWord(Data, pos);
        }

        private static void ClearFormulas(TConditionalFormatRuleDXF rule)
        {
            rule.Formula1 = null;
            rule.Formula2 = null;
        }

        /// <summary>
        /// The parameter byte tells which token shape Formula1 must have. On a match, the kind is
        /// set and Formula1 is replaced by a list holding only the search-text token. On a
        /// mismatch, false is returned and the rule is unchanged. A null formula or an unknown
        /// selector returns true without any change.
        /// </summary>
        private static bool CalcTextTemplate(byte[] Data, TConditionalFormatRuleDXF rule, int Pos)
        {
            if (rule.Formula1 == null) return true;
            switch (Data[Pos])
            {
                case 0:
                    // Selector 0 needs at least 7 tokens, checked one index at a time; index 5 is
                    // not checked, and index 6 is the token that is kept.
                    if (rule.Formula1.Count < 7) return false;
                    if (rule.Formula1.GetToken(0).GetId != FormulaConsts.fNotEqual) return false;
                    if (!(rule.Formula1.GetToken(1) is TRefToken)) return false;
                    if (!(rule.Formula1.GetToken(2) is TSearchToken)) return false;
                    if (!(rule.Formula1.GetToken(3) is TIsErrorToken)) return false;
                    if (!(rule.Formula1.GetToken(4) is TNotToken)) return false;
                    rule.Kind = TConditionalFormatKind.NotContainsText;
                    rule.Formula1 = new TParsedTokenList(rule.Formula1.GetToken(6).Clone());
                    return true;
                case 1:
                    // Selector 1 checks the same pattern as selector 0 with an equal operator and
                    // without the NOT token at index 4, and it also keeps token 6.
                    if (rule.Formula1.Count < 7) return false;
                    if (rule.Formula1.GetToken(0).GetId != FormulaConsts.fEqual) return false;
                    if (!(rule.Formula1.GetToken(1) is TRefToken)) return false;
                    if (!(rule.Formula1.GetToken(2) is TSearchToken)) return false;
                    if (!(rule.Formula1.GetToken(3) is TIsErrorToken)) return false;
                    rule.Kind = TConditionalFormatKind.ContainsText;
                    rule.Formula1 = new TParsedTokenList(rule.Formula1.GetToken(6).Clone());
                    return true;
                case 2:
                    // Selectors 2 and 3 need at least 8 tokens, with the reference first and a
                    // LEN, LEFT or RIGHT, add and EQ sequence; token 7 is kept as the prefix or
                    // suffix text.
                    if (rule.Formula1.Count < 8) return false;
                    if (!(rule.Formula1.GetToken(0) is TRefToken)) return false;
                    if (rule.Formula1.GetToken(1).GetId != FormulaConsts.fEqual) return false;
                    if (!(rule.Formula1.GetToken(2) is TLengthToken)) return false;
                    if (!(rule.Formula1.GetToken(3) is TLeftToken)) return false;
                    if (rule.Formula1.GetToken(4).GetId != FormulaConsts.fAdd) return false;
                    if (!(rule.Formula1.GetToken(5) is TEQToken)) return false;
                    rule.Kind = TConditionalFormatKind.BeginsWith;
                    rule.Formula1 = new TParsedTokenList(rule.Formula1.GetToken(7).Clone());
                    return true;
                case 3:
                    if (rule.Formula1.Count < 8) return false;
                    if (!(rule.Formula1.GetToken(0) is TRefToken)) return false;
                    if (rule.Formula1.GetToken(1).GetId != FormulaConsts.fNotEqual) return false;
                    if (!(rule.Formula1.GetToken(2) is TLengthToken)) return false;
                    if (!(rule.Formula1.GetToken(3) is TRightToken)) return false;
                    if (rule.Formula1.GetToken(4).GetId != FormulaConsts.fAdd) return false;
                    if (!(rule.Formula1.GetToken(5) is TEQToken)) return false;
                    rule.Kind = TConditionalFormatKind.EndsWith;
                    rule.Formula1 = new TParsedTokenList(rule.Formula1.GetToken(7).Clone());
                    return true;
            }
            return true;
        }


        /// <summary>
        /// Builds the record and returns it, or only computes its size in Len when OnlyCalcLen is
        /// true. For BIFF12 output, the header and nID are the whole 16 bytes. Otherwise the fixed
        /// 12 bytes, the DXF block, a 4-byte template marker and 8 bytes of parameters are added.
        /// </summary>
        public static byte[] ToBiff8(IFlexCelPalette xls, TDXFRecordList DXFList, TConditionalFormatRuleDXF fmt, TExcelRange AllRange, bool OnlyCalcLen, bool NeedsBiff12, int nID, int CFPos, out int Len)
        {
            Len = 0;
            bool fontAvailable = false;
            bool bordersAvailable = false;
            bool fillAvailable = false;
            // The DXF variable part starts at 96 bytes and grows by 8 for font, 2 for borders and
            // 4 for fill. For example, font plus fill with no extensions gives 108, CalcDFXNSize
            // makes it 112, and Len becomes 12 + 112 + 4 + 8 + 16 = 152.
            int defaultVariableSize = 96;

            bool fRequiresExt = false;
            TDXFRecord Dxf = null;
            if (!NeedsBiff12)
            {
                // The BIFF12 path never looks up the DXF, so all three availability flags stay
                // false there.
                if (fmt.DxfId >= 0 && fmt.DxfId < DXFList.Count)
                {
                    Dxf = DXFList[fmt.DxfId];
                    // A null ApplyFont or ApplyBorders counts as not available, the same as an
                    // empty one.
                    fontAvailable = Dxf.ApplyFont == null ? false : !Dxf.ApplyFont.IsEmpty;
                    bordersAvailable = Dxf.ApplyBorders == null ? false : !Dxf.ApplyBorders.IsEmpty;
                    fillAvailable = !Dxf.ApplyFill.IsEmpty;
                }
                fRequiresExt = bordersAvailable || fontAvailable || fillAvailable;
                if (fontAvailable) defaultVariableSize += 8;
                if (bordersAvailable) defaultVariableSize += 2;
                if (fillAvailable) defaultVariableSize += 4;
                // Dxf is not null here, because a flag can only be true when the DxfId lookup
                // succeeded.
                if (fRequiresExt) defaultVariableSize = CalcDFXNSize(Dxf, defaultVariableSize);
                Len += (12 + defaultVariableSize + 4 + 8);
            }
            // The 16-byte header, range, flag byte and nID are always counted, so a BIFF12 record
            // is exactly 16 bytes.
            Len += 16;
            // In size-only mode no buffer is built; a second call with the same arguments gives a
            // buffer of exactly Len bytes.
            if (OnlyCalcLen) return null;

            byte[] NewData = new byte[Len];

            // The record id and size words come first, then AllRange writes its data from offset
            // 4; byte 13 takes a different constant for BIFF12, and nID goes at 14.
            BitOps.SetWord(NewData, 0, tIdCFHeader);
            BitOps.SetWord(NewData, 2, tIdCFHeaderSize);
            AllRange.CopyData(true, NewData, 4);

            if (NeedsBiff12) NewData[13] = (byte)0xC0; else NewData[13] = 0x40;
            BitOps.SetWord(NewData, 14, nID);
            if (NeedsBiff12) return NewData;


            //************** TXCFEx ******************

            int Pos = 16;
            // The body follows the 16-byte header; the trailing numbers on the lines below are
            // read offsets used by UpdateDXF.
            BitOps.SetWord(NewData, Pos, CFPos); Pos += 2;

            // The condition type is written only for color scales; for other kinds the byte stays
            // 0 from the new array.
            if (fmt.Kind == TConditionalFormatKind.ColorScale) NewData[Pos] = (byte)fmt.ConditionType; //28
            Pos += 2;
            TCondFmtTemplate TemplateKind = CalcTemplate(fmt);
            NewData[Pos] = (byte)TemplateKind; //29

            Pos += 2;
            BitOps.SetWord(NewData, Pos, fmt.Priority); //30
            
            Pos += 2;
            // Bit 0x2 is added only when StopIfTrue is set and the rule is not a range format, so
            // the flags byte is 3 or 1. UpdateDXF reads bit 0x2 back as StopIfTrue.
            byte HasDxf = (byte)(fmt.StopIfTrue && (!fmt.IsRangeFormat()) ? 2 : 0);

            NewData[Pos] = (byte)(1 | HasDxf);//32//stop if true 

            Pos += 2;
            // The value 1 here is what UpdateDXF tests before it reads a format block.
            NewData[Pos] = (byte)(fRequiresExt ? 1 : 0); Pos += 2; //34
            if (fRequiresExt)
            {
                // WriteDXFN returns the position after the block, so the marker lands directly
                // after the format bytes.
                Pos = WriteDXFN(xls, Dxf, true, fontAvailable, bordersAvailable, fillAvailable, defaultVariableSize, NewData, Pos);
            }

            // The marker value written is 2, one of the values UpdateDXF accepts before reading
            // template parameters.
            NewData[Pos] = 2; //38//has fmla
            // Parameters start 4 bytes after the marker, the same p + 4 that UpdateDXF passes to
            // ReadTemplateParams.
            Pos += 4;

            // Eight parameter bytes are reserved and start zeroed. WriteTemplateParams only sets
            // or ORs bytes within them, and unused ones stay 0.
            WriteTemplateParams(fmt, TemplateKind, NewData, Pos);
            Pos += 8;
            return NewData;
        }

        /// <summary>
        /// Calculates size variable part of a DXFN record (size of formulas and extensions)
        /// </summary>
        public static int CalcDFXNSize(TDXFRecord Dxf, int VariableSize)
        {
            var ExtensionsSize = 0;
            // SaveXFExt is called with a null buffer, and its return is taken as the extension
            // byte count; WriteDXFN adds the same value to Pos after writing.
            if (Dxf != null) ExtensionsSize = SaveXFExt(null, 0, Dxf);
            // The 4-byte length field is added only when there is something to write. For example,
            // 108 with 20 extension bytes gives 132, and 0 with none stays 0.
            if (VariableSize != 0 || ExtensionsSize != 0)
                VariableSize += (4 + ExtensionsSize);
            else VariableSize = 0;
            return VariableSize;
        }


        public static int WriteDXFN(IFlexCelPalette xls, TDXFRecord Dxf, bool IncludeNumberFormatBlock, bool IncludeFontBlock, bool IncludeBorderBlock, bool IncludePatternBlock, int VariableSize, byte[] NewData, int Pos)
        {
            if (VariableSize > 0)
            {
                // The stored length excludes its own 4 bytes; VariableSize 112 writes 108. The
                // base format and then the extensions follow.
                BitOps.SetCardinal(NewData, Pos, VariableSize - 4); Pos += 4;
                Pos = TCFRecord.SaveBiff8Format(xls, Dxf, IncludeNumberFormatBlock, IncludeFontBlock, IncludeBorderBlock,
                    IncludePatternBlock, NewData, Pos);
                Pos += SaveXFExt(NewData, Pos, Dxf);
            }
            else
            {
                // With no variable part, the 4 length bytes are skipped and stay zero.
                Pos += 4;
            }
            return Pos;
        }


        public static void WriteTemplateParams(TConditionalFormatRuleDXF fmt, TCondFmtTemplate Template, byte[] NewData, int Pos)
        {
            // The switch uses fmt.Kind, not Template, so time periods and averages write here
            // whatever template was chosen.
            switch (fmt.Kind)
            {
                case TConditionalFormatKind.TopN:
                    // Bits are ORed into the zeroed byte. A bottom, percent rule with rank 10
                    // writes byte 3 and word 10 at Pos plus 2, which is what ReadTemplateParams
                    // decodes.
                    if (fmt.IsBottom)
                    {
                        NewData[Pos] |= 1;
                    }
                    if (fmt.IsPercent)
                    {
                        NewData[Pos] |= 2;
                    }
                    BitOps.SetWord(NewData, Pos + 2, fmt.Rank);
                    break;
                case TConditionalFormatKind.ContainsText:
                    // Text selectors are written only under the ContainsText template. With the
                    // no-placeholder template the byte stays 0. The values 1, 0, 2 and 3 match the
                    // selectors that CalcTextTemplate checks.
                    if (Template == TCondFmtTemplate.ContainsText) NewData[Pos] = 1;
                    break;
                case TConditionalFormatKind.NotContainsText:
                    if (Template == TCondFmtTemplate.ContainsText) NewData[Pos] = 0;
                    break;
                case TConditionalFormatKind.BeginsWith:
                    if (Template == TCondFmtTemplate.ContainsText) NewData[Pos] = 2;
                    break;
                case TConditionalFormatKind.EndsWith:
                    if (Template == TCondFmtTemplate.ContainsText) NewData[Pos] = 3;
                    break;
                case TConditionalFormatKind.TimePeriod:
                    WriteTimePeriodParams(fmt, NewData, Pos);
                    break;
                case TConditionalFormatKind.AboveAverage:
                    BitOps.SetWord(NewData, Pos, fmt.StdDev);
                    break;
            }
        }

        private static void WriteTimePeriodParams(TConditionalFormatRuleDXF fmt, byte[] NewData, int Pos)
        {
            // Each period is written as an ASCII digit character from '0' to '9'.
            // ReadTemplateParams takes the period from the template kind instead, and a period not
            // listed leaves the byte 0.
            switch (fmt.TimePeriod)
            {
                case TTimePeriod.Today:
                    NewData[Pos] = (byte)'0';
                    break;
                case TTimePeriod.Yesterday:
                    NewData[Pos] = (byte)'1';
                    break;
                case TTimePeriod.Tomorrow:
                    NewData[Pos] = (byte)'2';
                    break;
                case TTimePeriod.Last7Days:
                    NewData[Pos] = (byte)'3';
                    break;
                case TTimePeriod.ThisMonth:
                    NewData[Pos] = (byte)'4';
                    break;
                case TTimePeriod.LastMonth:
                    NewData[Pos] = (byte)'5';
                    break;
                case TTimePeriod.NextMonth:
                    NewData[Pos] = (byte)'6';
                    break;
                case TTimePeriod.ThisWeek:
                    NewData[Pos] = (byte)'7';
                    break;
                case TTimePeriod.LastWeek:
                    NewData[Pos] = (byte)'8';
                    break;
                case TTimePeriod.NextWeek:
                    NewData[Pos] = (byte)'9';
                    break;
            }
        }
        public static TCondFmtTemplate CalcTemplate(TConditionalFormatRuleDXF fmt)
        {
            switch (fmt.Kind)
            {
                case TConditionalFormatKind.Expression:
                    return TCondFmtTemplate.Formula;
                case TConditionalFormatKind.CellIs:
                    return TCondFmtTemplate.CellValue;
                case TConditionalFormatKind.ColorScale:
                    return TCondFmtTemplate.ColorScale;
                case TConditionalFormatKind.DataBar:
                    return TCondFmtTemplate.DataBar;
                case TConditionalFormatKind.IconSet:
                    return TCondFmtTemplate.IconSet;
                case TConditionalFormatKind.TopN:
                    return TCondFmtTemplate.Filter;
                case TConditionalFormatKind.UniqueValues:
                    return TCondFmtTemplate.UniqueValues;
                case TConditionalFormatKind.DuplicateValues:
                    return TCondFmtTemplate.DuplicateValues;
                case TConditionalFormatKind.ContainsText:
                case TConditionalFormatKind.NotContainsText:
                case TConditionalFormatKind.BeginsWith:
                case TConditionalFormatKind.EndsWith:
                    // Text kinds read Formula1 here, so it must not be null. A single
                    // concatenation token selects the no-placeholder template, and then no
                    // selector byte is written.
                    bool IsConcat = (fmt.Formula1.Count == 1 && fmt.Formula1.GetToken(0).GetId == FormulaConsts.fAmpersand);
                    if (IsConcat) return TCondFmtTemplate.ContainsTextNoPlaceHolder;
                    return TCondFmtTemplate.ContainsText;
                case TConditionalFormatKind.ContainsBlanks:
                    return TCondFmtTemplate.ContainsBlanks;
                case TConditionalFormatKind.NotContainsBlanks:
                    return TCondFmtTemplate.ContainsNoBlanks;
                case TConditionalFormatKind.ContainsErrors:
                    return TCondFmtTemplate.ContainsErrors;
                case TConditionalFormatKind.NotContainsErrors:
                    return TCondFmtTemplate.ContainsNoErrors;
                case TConditionalFormatKind.TimePeriod:
                    return CalcTemplateForPeriod(fmt.TimePeriod);
                case TConditionalFormatKind.AboveAverage:
                    // The two average flags choose one of four templates; for example, below with
                    // IncludeAverage true gives BelowOrEqualToAverage.
                    if (fmt.IsBelowAverage)
                    {
                        if (fmt.IncludeAverage) return TCondFmtTemplate.BelowOrEqualToAverage;
                        else return TCondFmtTemplate.BelowAverage;
                    }
                    else
                    {
                        if (fmt.IncludeAverage) return TCondFmtTemplate.AboveOrEqualToAverage;
                        else return TCondFmtTemplate.AboveAverage;
                    }
                // Kinds not listed are saved as cell-value templates, and ReadTemplateParams
                // leaves such rules unchanged on load.
                default:
                    return TCondFmtTemplate.CellValue;
            }
        }

        static private TCondFmtTemplate CalcTemplateForPeriod(TTimePeriod TimePeriod)
        {
            // Each period maps to its own template, and ReadTemplateParams maps these back to the
            // same period. Any other value falls back to CellValue.
            switch (TimePeriod)
            {
                case TTimePeriod.Today:
                    return TCondFmtTemplate.Today;
                case TTimePeriod.Yesterday:
                    return TCondFmtTemplate.Yesterday;
                case TTimePeriod.Tomorrow:
                    return TCondFmtTemplate.Tomorrow;
                case TTimePeriod.Last7Days:
                    return TCondFmtTemplate.Last7Days;
                case TTimePeriod.ThisMonth:
                    return TCondFmtTemplate.ThisMonth;
                case TTimePeriod.LastMonth:
                    return TCondFmtTemplate.LastMonth;
                case TTimePeriod.NextMonth:
                    return TCondFmtTemplate.NextMonth;
                case TTimePeriod.ThisWeek:
                    return TCondFmtTemplate.ThisWeek;
                case TTimePeriod.LastWeek:
                    return TCondFmtTemplate.LastWeek;
                case TTimePeriod.NextWeek:
                    return TCondFmtTemplate.NextWeek;
                default:
                    return TCondFmtTemplate.CellValue;
            }
        }
    }
}
