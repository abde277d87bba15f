/*
 * Converts conditional-format rules between a raw record byte layout and TConditionalFormatRuleDXF
 * objects, reading and writing at a running offset Pos. GetConditionalRule reads in a fixed order:
 * header fields, the DXF block (through TCFExRecord.ReadDXF), the formulas, then flags, priority
 * and template. It then reads a kind-specific tail through ReadRgbCT. ToBiff8 goes the other way
 * and can run in two modes: with OnlyCalcLen it only sums sizes, otherwise it allocates the buffer
 * and fills it. The WriteRgb helpers support both modes by treating a null buffer as "advance Pos
 * and report the size only".
 */
using System;
using System.Text;
using FlexCel.Core;


namespace FlexCel.XlsAdapter
{
	internal partial class TCF12Record: TxBaseRecord
	{
		#region Public Methods
		public TCF12Record(int aId, byte[] aData, TContinueRecord aContinueRec): base (aId, aData, aContinueRec)
		{
		}


		/// <summary>
		/// Returns null for the None kind and for any kind byte not in the switch. Kinds that use a
		/// differential format append an empty TDXFRecord to DXFList, so the list grows by one for
		/// each such rule and DxfId is the new entry's index.
		/// </summary>
		internal TConditionalFormatRuleDXF GetConditionalRule(TDXFRecordList DXFList, TFormatRecordList FormatList, TNameRecordList Names, FlexCel.Core.TFunctionCache FunctionCache, TReferences References)
		{
			// The rule kind is at offset 84 and the condition type 12 bytes later at 96. The two
			// formula lengths cce1 and cce2 are 16-bit words at 100 and 102.
			int Pos = 84;
			TBiff12RuleKind Kind = (TBiff12RuleKind)Data[Pos];
			Pos += 12;
			var Type = 	(FlexCel.Core.TConditionType)Data[Pos];
			Pos += 4;
			int cce1 = GetWord(Pos);
			Pos += 2;
			int cce2 = GetWord(Pos);
			Pos += 2;
			TConditionalFormatRuleDXF Result = null;
			switch (Kind)
			{
				case TBiff12RuleKind.None:
					return null;

				case TBiff12RuleKind.CellIs:
					// The new record's index is DXFList.Count - 1 right after the Add, e.g. 3 if
					// the list held 3 entries before.
					DXFList.Add(new TDXFRecord());
					Result = new TConditionalFormatRuleDXF(FlexCel.Core.TConditionalFormatKind.CellIs, "", DXFList.Count - 1, true, false);
					Result.ConditionType = Type;
					break;

				case TBiff12RuleKind.Formula:
					DXFList.Add(new TDXFRecord());
					Result = new TConditionalFormatRuleDXF(FlexCel.Core.TConditionalFormatKind.Expression, "", DXFList.Count - 1, true, false);
					break;

				case TBiff12RuleKind.Filter:
					DXFList.Add(new TDXFRecord());
					Result = new TConditionalFormatRuleDXF(FlexCel.Core.TConditionalFormatKind.TopN, "", DXFList.Count - 1, true, false);
					break;

				case TBiff12RuleKind.ColorScale:
					// Color scales, data bars and icon sets use DxfId -1 and add nothing to
					// DXFList. Their settings are filled later by ReadRgbCT into the format object
					// created here, so that object must exist before that call.
					Result = new TConditionalFormatRuleDXF(FlexCel.Core.TConditionalFormatKind.ColorScale, "", -1, true, false);
					Result.ColorScaleFormat = new TConditionalFormatDefColorScaleDXF();
					break;

				case TBiff12RuleKind.DataBar:
					Result = new TConditionalFormatRuleDXF(FlexCel.Core.TConditionalFormatKind.DataBar, "", -1, true, false);
					Result.DataBarFormat = new TConditionalFormatDefDataBarDXF();
					break;

				case TBiff12RuleKind.IconSet:
					Result = new TConditionalFormatRuleDXF(FlexCel.Core.TConditionalFormatKind.IconSet, "", -1, true, false);
					Result.IconSetFormat = new TConditionalFormatDefIconSetDXF();
					break;

				default:
					return null;
			}

			if (Result == null) return null;

			// ReadDXF advances Pos past the DXF block, so the formulas that follow are read from
			// where it stops.
			TCFExRecord.ReadDXF(FormatList, Data, Result, ref Pos, DXFList);

			TFormulaConvertBiff8ToInternal f = new TFormulaConvertBiff8ToInternal();
			// A zero length leaves Formula1 null instead of parsing an empty token stream; Pos
			// then moves by zero.
			Result.Formula1 = (cce1 == 0) ? null : f.ParseRPN(Names, -1, -1,  Data, Pos, cce1, false, FunctionCache);
			Pos += cce1;

			Result.Formula2 = null;
			if (cce2 > 0)
			{
				TFormulaConvertBiff8ToInternal f2 = new TFormulaConvertBiff8ToInternal();
				Result.Formula2 = f2.ParseRPN(Names, -1, -1, Data, Pos, cce2, false, FunctionCache);
				Pos += cce2;
			}

			// A third length word follows the formulas. When it is nonzero, its formula is parsed
			// and replaces Formula1.
			int cceRightOperand = GetWord(Pos);
			Pos += 2;

			if (cceRightOperand > 0)
			{
				TFormulaConvertBiff8ToInternal fr = new TFormulaConvertBiff8ToInternal();
				Result.Formula1 = fr.ParseRPN(Names, -1, -1, Data, Pos, cceRightOperand, false , FunctionCache);
				Pos += cceRightOperand;
			}

			// Only bit 0x02 of the flag byte is used, for StopIfTrue; the flag field takes 4
			// bytes.
			Result.StopIfTrue = unchecked((uint)(Data[Pos] & 0x02)) > 0;
			Pos += 4;
			Result.Priority = GetWord(Pos);
			Pos += 2;
			var template = (TCondFmtTemplate)GetWord(Pos);
			Pos += 2;
			// Template parameters are read only when the marker byte is 0x4e. Either way, Pos then
			// moves 4 bytes plus the value of that same byte.
			if (Data[Pos] == 0x4e)
			{
				TCFExRecord.ReadTemplateParams(Data, Result, template, Pos + 4);
			}
			Pos += 4 + Data[Pos];

			// The kind-specific tail is read only if bytes remain, so a record that ends here
			// keeps the defaults set when Result was created.
			if (Pos < Data.Length) ReadRgbCT(Kind, Result, ref Pos, Names, FunctionCache, References);

			return Result;
		}

		/// <summary>
		/// Reads the trailing block for the rule kind given in Ct and advances Pos. CellIs and
		/// Formula have no case and leave Pos unchanged.
		/// </summary>
		void ReadRgbCT(TBiff12RuleKind Ct, TConditionalFormatRuleDXF Rule, ref int Pos, TNameRecordList Names, FlexCel.Core.TFunctionCache FunctionCache, TReferences References)
		{
			switch (Ct)
			{
				case TBiff12RuleKind.ColorScale:
					{
						// After a 14-byte skip, one byte gives the number of points. The CFVOs for
						// all points are read first, then all the colors, so both lists get
						// NumPoints entries in the same order.
						Pos += 14;
						int NumPoints = Data[Pos];
						Pos += 2;
						ReadColorScaleCFVOs(NumPoints, Rule.ColorScaleFormat.ValuesAndColors.Values, ref Pos, Names, FunctionCache, References);
						ReadColorScaleColors(NumPoints, Rule.ColorScaleFormat.ValuesAndColors.Colors, ref Pos);
					}
					break;

				case TBiff12RuleKind.DataBar:
					{
						Pos += 10;
						// Direction is left-to-right only when the low nibble is zero. Bit 0x20 of
						// the same byte is ShowValues.
						if ((Data[Pos] & 0x0F) == 0x00) Rule.DataBarFormat.Direction = TDataBarDirection.LeftToRight; else Rule.DataBarFormat.Direction = TDataBarDirection.RightToLeft;
						Rule.DataBarFormat.ShowValues = (Data[Pos] & 0x20) == 0x20;

						Pos += 2;
						Rule.DataBarFormat.MinLength = Data[Pos];
						Pos += 2;
						Rule.DataBarFormat.MaxLength = Data[Pos];
						Pos += 2;
						// The fill color is decoded from fields at offsets 0, 12, 20 and 28 of a
						// 32-byte block, which Pos then skips.
						Rule.DataBarFormat.Colors.FillColor = TExcelColor.FromBiff8(Data, Pos, Pos + 12, Pos + 20, Pos + 28, false, FlexCel.Core.TBiff8Palette.StandardLarge);

						Pos += 32;
						// Two CFVOs follow, added first then second. After them come four
						// single-byte settings.
						Rule.DataBarFormat.Values.Add(ReadCFVO(ref Pos, Names, FunctionCache, References));
						Rule.DataBarFormat.Values.Add(ReadCFVO(ref Pos, Names, FunctionCache, References));

						// These four bytes are read in place without moving Pos.
						Rule.DataBarFormat.IsNegativeBarBorderColorSameAsPositive = Data[Pos] != 0x00;
						Rule.DataBarFormat.IsNegativeBarColorSameAsPositive = Data[Pos + 1] != 0x00;
						Rule.DataBarFormat.IsGradient = Data[Pos + 2] != 0x00;
						Rule.DataBarFormat.AxisPosition = (TDataBarAxisPosition)Data[Pos + 3];
					}
					break;

				case TBiff12RuleKind.Filter:
					{
						// The first word is the block size. After the 2-byte skip, a clear bit 0
						// at Pos+2 means bottom ranking, bit 0 at Pos+3 means percent, and the
						// rank is the word at Pos+4. Pos then jumps by cBottom bytes.
						int cBottom = GetWord(Pos);
						Pos += 2;
						Rule.IsBottom = (Data[Pos + 2] & 0x01) == 0x00;
						Rule.IsPercent = unchecked((uint)(Data[Pos + 3] & 0x01)) != 0;
						Rule.Rank = GetWord(Pos + 4);
						Pos += cBottom;
					}
					break;

				case TBiff12RuleKind.IconSet:
					{
						// The state count is read 4 bytes ahead before Pos moves; e.g. a value of
						// 3 makes ReadIconSetCFVOs read three CFVOs.
						int cStates = Data[Pos + 4];
						Pos += 6;
						// The stored byte is one less than the TCondFmtIconSet value, so a 0 byte
						// yields enum value 1.
						Rule.IconSetFormat.IconSet = (TCondFmtIconSet)Data[Pos] + 1;
						Pos += 2;
						// ShowValues is true when bit 0x01 is clear; Reverse is bit 0x04.
						Rule.IconSetFormat.ShowValues = (Data[Pos] & 0x01) == 0x00;
						Rule.IconSetFormat.Reverse = unchecked((uint)(Data[Pos] & 0x04)) != 0;
						Pos += 4;
						ReadIconSetCFVOs(cStates, Rule.IconSetFormat.Values, ref Pos, Names, FunctionCache, References);
					}
					break;
			}
		}

		/// <summary>
		/// An 8-byte field after each CFVO is skipped, so ReadColorScaleColors starts right after
		/// the last one.
		/// </summary>
		private void ReadColorScaleCFVOs(int NumPoints, TConditionalFormatValueListDXF Values, ref int Pos, TNameRecordList Names, FlexCel.Core.TFunctionCache FunctionCache, TReferences References)
		{
			for (int i = 0; i < NumPoints; i++)
			{
				Values.Add(ReadCFVO(ref Pos,  Names, FunctionCache, References));
				Pos += 8;
			}
		}

		/// <summary>
		/// Each color entry is a 4-byte skip followed by 32 bytes, with the color fields decoded at
		/// offsets 0, 8, 16 and 24.
		/// </summary>
		private void ReadColorScaleColors(int NumPoints, TConditionalFormatColorList Colors, ref int Pos)
		{
			for (int i = 0; i < NumPoints; i++)
			{
				Pos += 4;
				Colors.Add(TExcelColor.FromBiff8(Data, Pos, Pos + 8, Pos + 16, Pos + 24, false, FlexCel.Core.TBiff8Palette.StandardLarge));
				Pos += 32;
			}
		}

		/// <summary>
		/// After each CFVO, one byte sets GreaterThanOrEqual (true when zero) on the value just
		/// added, found through Values.Count - 1. Each such field takes 4 bytes.
		/// </summary>
		private void ReadIconSetCFVOs(int cStates, TConditionalFormatValueListDXF Values, ref int Pos, TNameRecordList Names, FlexCel.Core.TFunctionCache FunctionCache, TReferences References)
		{
			for (int i = 0; i < cStates; i++)
			{
				Values.Add(ReadCFVO(ref Pos,  Names, FunctionCache, References));
				Values[Values.Count - 1].GreaterThanOrEqual = Data[Pos] == 0x00;
				Pos += 4;
			}
		}

		/// <summary>
		/// Maps a stored CFVO type byte to TCfvoType; 0x05 and any value above 0x06 fall to
		/// DefaultVal.
		/// </summary>
		private TCfvoType GetCFVOType(byte v)
		{
			switch (v)
			{
				case 0x00:
					return TCfvoType.Num;

				case 0x01:
					return TCfvoType.Percent;

				case 0x02:
					return TCfvoType.Max;

				case 0x03:
					return TCfvoType.Min;

				case 0x04:
					return TCfvoType.Formula;

				case 0x06:
					return TCfvoType.Percentile;

				default:
					return TCfvoType.DefaultVal;
			}
		}

		/// <summary>
		/// Len always receives the full size; with OnlyCalcLen the method returns null right after
		/// sizing. Formulas are encoded for Expression and CellIs. Top10 and AboveAverage instead
		/// get a standard formula built against ranges[0], so ranges needs at least one entry for
		/// them.
		/// </summary>
		public static byte[] ToBiff8(FlexCel.Core.TFunctionCache FunctionCache, TDXFRecordList DXFList, TConditionalFormatRuleDXF fmt, TRangeValuesList ranges, TNameRecordList Names, FlexCel.Core.IFlexCelPalette xls, bool OnlyCalcLen, out int Len)
		{
			Len = 0;
			byte[] fmla1Data = null, fmla2Data = null;
			var cce1 = 0;
			var cce2 = 0;

			if (fmt.Kind == TConditionalFormatKind.Expression || fmt.Kind == TConditionalFormatKind.CellIs)
			{
				if (fmt.Formula1 != null)
				{
					fmla1Data = TFormulaConvertInternalToBiff8.GetTokenData(Names, fmt.Formula1, TFormulaType.Name, out cce1);
				}
				if (fmt.Formula2 != null)
				{
					fmla2Data = TFormulaConvertInternalToBiff8.GetTokenData(Names, fmt.Formula2, TFormulaType.Name, out cce2);
				}
			}
			else
			{
				TParsedTokenList ExtraFormula = null;
				if ((fmt.Kind == TConditionalFormatKind.Top10) || (fmt.Kind == TConditionalFormatKind.AboveAverage)) ExtraFormula = TCFRecord.GetStandardFormula(fmt, FunctionCache, ranges[0]);
				if (ExtraFormula != null)
				{
					fmla1Data = TFormulaConvertInternalToBiff8.GetTokenData(Names, ExtraFormula, TFormulaType.Name, out cce1);
				}
			}

			TDXFRecord Dxf = null;
			var writeFormat = false;
			bool writeFont = true;
			bool writeBorders = true;
			bool writeFill = true;


			// Without a valid DxfId, Dxf stays null: font, borders and fill are still counted as
			// written, but the number format is not.
			if (fmt.DxfId >= 0 && fmt.DxfId < DXFList.Count)
			{
				Dxf = DXFList[fmt.DxfId];
				writeFormat = Dxf.Format != null;
				writeFont = (Dxf.ApplyFont == null || Dxf.ApplyFont.IsEmpty == false);
				writeBorders = (Dxf.ApplyBorders == null || Dxf.ApplyBorders.IsEmpty == false);
				writeFill = (Dxf.ApplyFill.IsEmpty == false);
			}

			// cbDXFN12 starts at 8 and grows by each part: the number format size, 92 for the
			// font, 16 for borders and 16 for fill. E.g. font plus fill gives 8 + 92 + 16 = 116
			// before CalcDFXNSize adjusts it.
			int cbDXFN12 = 8;
			if (fmla1Data != null) Len += fmla1Data.Length;
			if (fmla2Data != null) Len += fmla2Data.Length;
			if (writeFormat) cbDXFN12 += CalcNumberFormatSize(Dxf);
			if (writeFont) cbDXFN12 += 92;
			if (writeBorders) cbDXFN12 += 16;
			if (writeFill) cbDXFN12 += 16;
			cbDXFN12 = TCFExRecord.CalcDFXNSize(Dxf, cbDXFN12);

			// WriteRgbCT with a null buffer only measures the tail, so the same code sets both its
			// size here and its bytes below.
			Len += 84 + cbDXFN12 + 8 + 20 + WriteRgbCT(Names, fmt, null, 0);
			if (OnlyCalcLen) return null;
			byte[] NewData = new byte[Len];


			// The word at offset 6 holds the total length minus 2; fields start at offset 12.
			BitOps.SetWord(NewData, 6, Len - 2);

			int Pos = 12;

			NewData[Pos] = (byte)GetBiff12RuleKind(fmt.Kind);

			Pos += 12;
			// The condition type byte is set only for CellIs; other kinds leave it zero.
			if (fmt.Kind == TConditionalFormatKind.CellIs) NewData[Pos] = (byte)fmt.ConditionType;
			Pos += 4;
			// For range formats the header lengths stay zero, the formula length is written right
			// after the DXF block instead, Formula2 is never written and StopIfTrue is cleared.
			var IsRangeFormat =  fmt.IsRangeFormat();

			if (fmla1Data != null && !IsRangeFormat) BitOps.SetWord(NewData, Pos, cce1);
			Pos += 2;
			if (fmla2Data != null && !IsRangeFormat) BitOps.SetWord(NewData, Pos, cce2);
			Pos += 2;

			//DXF
			Pos = TCFExRecord.WriteDXFN(xls, Dxf, writeFormat, writeFont, writeBorders, writeFill, cbDXFN12, NewData, Pos);

			if (IsRangeFormat)
			{
				BitOps.SetWord(NewData, Pos, cce1);
				Pos += 2;
			}

			if (fmla1Data != null)
			{
				System.Array.Copy(fmla1Data, 0, NewData, Pos, fmla1Data.Length);
				Pos += fmla1Data.Length;
			}

			if (fmla2Data != null && !IsRangeFormat)
			{
				System.Array.Copy(fmla2Data, 0, NewData, Pos, fmla2Data.Length);
				Pos += fmla2Data.Length;
			}

			if (IsRangeFormat)
			{
				Pos += 2;
			}

			// Bit 0x01 is always set; bit 0x02 carries StopIfTrue, which the reader tests.
			var flags = ((fmt.StopIfTrue) && !IsRangeFormat) ? 0x02 : 0x00;  //not supported on ranges.
			NewData[Pos] = (byte)(0x01 | flags);
			Pos += 4;

			BitOps.SetWord(NewData, Pos, fmt.Priority);
			Pos += 2;

			var Template = TCFExRecord.CalcTemplate(fmt);
			BitOps.SetWord(NewData, Pos, (int)Template);
			Pos += 2;

			// The marker 0x4e precedes the template parameters, which are written at Pos into a
			// fixed 16-byte area.
			NewData[Pos] = 0x4e;
			Pos += 4;

			TCFExRecord.WriteTemplateParams(fmt, Template, NewData, Pos);

			Pos += 16;

			Pos += WriteRgbCT(Names, fmt, NewData, Pos);
			return NewData;
		}

		/// <summary>
		/// A built-in format ID costs a fixed 10 bytes. Otherwise the cost is 4 bytes plus the
		/// encoded string with its 2-byte length prefix.
		/// </summary>
		private static int CalcNumberFormatSize(TDXFRecord	Dxf)
		{
			if (TCFRecord.IsBuiltInFormatID(Dxf))
			{
				return 10;
			}
			else
			{
				TExcelString formatValue = new TExcelString(TStrLenLength.is2Bytes, Dxf.Format.FormatDef, null, false);
				return 4 + formatValue.TotalSize();
			}
		}

		/// <summary>
		/// Reverses the reading switch: TopN maps to Filter, and any other kind, including Top10
		/// and AboveAverage, becomes None.
		/// </summary>
		private static TBiff12RuleKind GetBiff12RuleKind(TConditionalFormatKind kind)
		{
			switch (kind)
			{
				case TConditionalFormatKind.Expression: return TBiff12RuleKind.Formula;
				case TConditionalFormatKind.CellIs: return TBiff12RuleKind.CellIs;
				case TConditionalFormatKind.ColorScale: return TBiff12RuleKind.ColorScale;
				case TConditionalFormatKind.DataBar: return TBiff12RuleKind.DataBar;
				case TConditionalFormatKind.IconSet:  return TBiff12RuleKind.IconSet;
				case TConditionalFormatKind.TopN:  return TBiff12RuleKind.Filter;
				default: return TBiff12RuleKind.None;
			}
		}

		/// <summary>
		/// Returns the byte count of the kind-specific tail; a null NewData means measure only.
		/// Kinds without a tail contribute 0.
		/// </summary>
		private static int WriteRgbCT(TNameRecordList Names, TConditionalFormatRuleDXF fmt,  byte[] NewData, int Pos)
		{

			switch (fmt.Kind)
			{
				case TConditionalFormatKind.ColorScale: return WriteRgbColorScale(Names, fmt, NewData, ref Pos);

				case TConditionalFormatKind.DataBar: return WriteRgbDataBar(Names, fmt, NewData, ref Pos);

				case TConditionalFormatKind.TopN: return WriteRgbTopN(fmt, NewData, ref Pos);

				case TConditionalFormatKind.IconSet: return WriteRgbIconSet(Names, fmt, NewData, ref Pos);

				default: return 0;
			}

		}

		/// <summary>
		/// Writes two count fields (both NumPoints) and a zero flag byte. Then, for each point, it
		/// writes a CFVO and its position i/(NumPoints-1) as a double in a 16-byte slot. Finally it
		/// writes each point's position again with its color; e.g. 3 points give positions 0, 0.5
		/// and 1.
		/// </summary>
		private static int WriteRgbColorScale(TNameRecordList Names, TConditionalFormatRuleDXF fmt,  byte[] NewData, ref int Pos)
		{
			if (fmt.ColorScaleFormat == null) return 0;
			int Start = Pos;
			int NumPoints = fmt.ColorScaleFormat.ValuesAndColors.Colors.Count;
			if (NewData != null)
			{
				Pos += 4;
				NewData[Pos] = (byte)NumPoints; //cfvos
				Pos += 4;
				NewData[Pos] = (byte)NumPoints; //cfvos
				Pos += 4;
				NewData[Pos] = (byte)0x00; //flags (none);
				Pos += 2;
			}
			else
			{
				Pos += 10;
			}

			for (int i = 0; i < NumPoints; i++)
			{
				WriteCFVO(Names, fmt.ColorScaleFormat.ValuesAndColors.Values[i], NewData, ref Pos);
				byte[] cfvop = BitConverter.GetBytes(i / (double)(NumPoints - 1));
				if (NewData != null) Array.Copy(cfvop, 0, NewData, Pos, cfvop.Length);
				Pos += 16;
			}

			// In measuring mode the color loop is not run, because WriteCFColor always writes into
			// the buffer; its share is added as 12 bytes per point instead.
			if (NewData == null)
			{
				return Pos - Start + 12 * NumPoints;
			}

			for (int i = 0; i < NumPoints; i++)
			{
				byte[] cfvop = BitConverter.GetBytes(i / (double)(NumPoints - 1));
				Array.Copy(cfvop, 0, NewData, Pos, cfvop.Length);
				Pos += 8;
				WriteCFColor(fmt.ColorScaleFormat.ValuesAndColors.Colors[i], NewData, ref Pos);
			}

			return Pos - Start;
		}

		/// <summary>
		/// The header byte combines direction (0x00 for left-to-right, 0x0F otherwise) with 0x20
		/// for ShowValues, matching what ReadRgbCT decodes. Then come the min and max length, the
		/// fill color, and each CFVO in list order.
		/// </summary>
		private static int WriteRgbDataBar(TNameRecordList Names, TConditionalFormatRuleDXF fmt,  byte[] NewData, ref int Pos)
		{
			if (fmt.DataBarFormat == null) return 0;
			int Start = Pos;
			if (NewData != null)
			{
				Pos += 4;
				byte Direction = 0x0F;
				if (fmt.DataBarFormat.Direction == TDataBarDirection.LeftToRight) Direction = 0x00;
				byte ShowValue = 0x00;
				if (fmt.DataBarFormat.ShowValues) ShowValue = 0x20;

				NewData[Pos] = (byte)(Direction | ShowValue);
				Pos += 2;

				NewData[Pos] = (byte)fmt.DataBarFormat.MinLength;
				Pos += 2;
				NewData[Pos] = (byte)fmt.DataBarFormat.MaxLength;
				Pos += 2;
				WriteCFColor(fmt.DataBarFormat.Colors.FillColor, NewData, ref Pos);
			}
			else
			{
				Pos += 8;
			}

			for (int i = 0; i < fmt.DataBarFormat.Values.Count; i++)
			{
				WriteCFVO(Names, fmt.DataBarFormat.Values[i], NewData, ref Pos);
			}
			return Pos - Start;
		}

		/// <summary>
		/// Always takes 8 bytes: a fixed 0x11 byte, a flag byte with 0x01 for top (cleared for
		/// bottom) and 0x02 for percent, and the rank word at offset 4.
		/// </summary>
		private static int WriteRgbTopN(TConditionalFormatRuleDXF fmt, byte[] NewData, ref int Pos)
		{
			if (NewData != null)
			{
				NewData[Pos] = 0x11;
				byte Direction = 0x01;
				if (fmt.IsBottom) Direction = 0x00;
				byte Percent = 0x00;
				if (fmt.IsPercent) Percent = 0x02;

				NewData[Pos + 2] = (byte)(Direction | Percent);
				BitOps.SetWord(NewData, Pos + 4, fmt.Rank);
			}

			Pos += 8;
			return 8;
		}


		/// <summary>
		/// Writes a type byte in a 2-byte slot, then the value. A single int or number token stores
		/// a marker word (0x1E or 0x1F) plus 8 bytes, other values store a token-length word plus
		/// the encoded formula, and a null value stores a zero length. Types without a value write
		/// a zero word in an 8-byte slot.
		/// </summary>
		private static void WriteCFVO(TNameRecordList Names, TConditionalFormatValueObjectDXF CFVO, byte[] NewData, ref int Pos)
		{
			if (NewData != null) NewData[Pos] = GetCFVOType(CFVO.VoType);
			Pos += 2;

			switch (CFVO.VoType)
			{
				case TCfvoType.Percentile:
				case TCfvoType.Percent:
				case TCfvoType.Formula:
				case TCfvoType.Num:
					if (CFVO.Value == null)
					{
						if (NewData != null) BitOps.SetWord(NewData, Pos, 0);
						Pos += 2;
						return;
					}
					if (CFVO.Value.Count == 1)
					{
						if ((CFVO.Value.GetToken(0) as TIntDataToken) != null)
						{
							if (NewData != null)
							{
								BitOps.SetWord(NewData, Pos, 0x1E);
								Pos += 2;
								Array.Copy(BitConverter.GetBytes((CFVO.Value.GetToken(0) as TIntDataToken).GetData()), 0, NewData, Pos, 8);
								Pos += 8;
							}
							else
								Pos += 10;
							return;
						}
						else if ((CFVO.Value.GetToken(0) as TNumDataToken) != null)
						{
							if (NewData != null)
							{
								BitOps.SetWord(NewData, Pos, 0x1F);
								Pos += 2;
								Array.Copy(BitConverter.GetBytes((CFVO.Value.GetToken(0) as TNumDataToken).GetData()), 0, NewData, Pos, 8);
								Pos += 8;
							}
							else 
								Pos += 10;
							return;
						}
					}

					int CCE;
					// The formula is encoded even when only measuring, because its length is
					// needed to advance Pos.
					byte[] formula = TFormulaConvertInternalToBiff8.GetTokenData(Names, CFVO.Value, TFormulaType.Name, out CCE);
					if (NewData != null)
					{
						BitOps.SetWord(NewData, Pos, CCE);
						Pos += 2;
						Array.Copy(formula, 0, NewData, Pos, formula.Length);
					}
					else
						Pos += 2;

					Pos += formula.Length;
					return;

				default:
					if (NewData != null) BitOps.SetWord(NewData, Pos, 0);
					Pos += 8;
					return;
			}
		}

		/// <summary>
		/// Reverses the byte-to-type mapping, and adds AutoMin (0x7C) and AutoMax (0x7D), which
		/// have no reading counterpart. Unknown types give 0xFF.
		/// </summary>
		private static byte GetCFVOType(TCfvoType voType)
		{
			switch (voType)
			{
				case TCfvoType.Num:
					return 0x00;

				case TCfvoType.Percent:
					return 0x01;

				case TCfvoType.Max:
					return 0x02;

				case TCfvoType.Min:
					return 0x03;

				case TCfvoType.Formula:
					return 0x04;

				case TCfvoType.Percentile:
					return 0x06;

				case TCfvoType.AutoMin:
					return 0x7C;

				case TCfvoType.AutoMax:
					return 0x7D;

				default:
					return 0xFF;
			}
		}

		/// <summary>
		/// Writes a 4-byte type code, a 4-byte value and the 8-byte tint, 16 bytes in all, and
		/// needs a non-null buffer. Unsupported color types raise an internal error.
		/// </summary>
		private static void WriteCFColor(TExcelColor CFColor, byte[] NewData, ref int Pos)
		{
			switch (CFColor.ColorType)
			{
				case TColorType.RGB:
					Write32(2, NewData, ref Pos);
					unchecked
					{
						uint C = (uint)CFColor.RGB;
						// Red and blue swap places and 0x13 fills the top byte; e.g. RGB 0x112233
						// becomes 0x13332211.
						uint val = 0x13000000 | ((C & 0xFF) << 16) | (C & 0xFF00) | ((C & 0xFF0000) >> 16);
						Write32(val, NewData, ref Pos);
					}
					break;
				case TColorType.Automatic:
					Write32(2, NewData, ref Pos);
					Write32(0xFFFFFF, NewData, ref Pos);
					break;
				case TColorType.Theme:
					Write32(4, NewData, ref Pos);
					Write32(CFColor.ThemeAsByte(), NewData, ref Pos);
					break;
				case TColorType.Indexed:
					Write32(0, NewData, ref Pos);
					int internalCol = CFColor.InternalIndex;
					// Indexes outside 0..0x3F are written as 0x41.
					if (internalCol < 0 || internalCol > 0x3F) internalCol = 0x41;
					Write32((uint)internalCol, NewData, ref Pos);
					break;
				default:
					XlsMessages.ThrowException(XlsErr.ErrInternal);
					break;
			}
			Array.Copy(BitConverter.GetBytes(CFColor.Tint), 0, NewData, Pos, 8);
			Pos += 8;
		}

		private static void Write32(uint v, byte[] newData, ref int pos)
		{
			BitOps.SetCardinal(newData, pos, v);
			pos += 4;
		}
		#endregion
	}
}
