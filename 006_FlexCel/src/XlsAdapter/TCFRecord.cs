/*
 * Reads BIFF8 conditional-format (CF) records into a rule plus a differential format (DXF), and
 * writes rules back out as CF record bytes. On read, GetConditionalRule parses the format blocks
 * from offset 6 through ModifyDXF, appends the DXF to the shared list, then parses the formula
 * tokens that follow. On write, ToBiff8 sizes the record, converts the rule's formulas with
 * GetTokenData, and lays out the type, operator, token lengths, format blocks (SaveBiff8Format)
 * and formula bytes. Rule kinds that BIFF8 cannot express are given an equivalent formula built as
 * a reverse-Polish token list by the GetStandardFormula family. These formulas test the evaluated
 * cell through a relative reference with zero offsets.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	#region Conditional Formats
	#region TCFRecord
	/// <summary>
	/// A Conditional Format Record that is read from the file.
	/// </summary>
	internal class TCFRecord: TxBaseRecord
	{
		/// <summary>
		/// Token kinds that combine a function or reference class with a value or array return
		/// type, for use with the formula builder.
		/// </summary>
		const Ptg PtgFuncVarValue =  Ptg.FuncVar | Ptg.ValueToken;
		const Ptg PtgFuncValue =  Ptg.Func | Ptg.ValueToken;
		const Ptg PtgRefNValue =  Ptg.RefN | Ptg.ValueToken;
		const Ptg PtgFuncArray =  Ptg.Func | Ptg.ArrayToken;
		const Ptg PtgAreaArray =  Ptg.Area | Ptg.ArrayToken;

		/// <summary>
		/// Keeps the raw record bytes in the base record; the static readers below take them as
		/// Data.
		/// </summary>
		public TCFRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{
		}

		#region Static Methods
		/// <summary>
		/// Builds the 32-bit option word stored at the start of the format blocks. The reader picks
		/// which blocks to load from the low bits of this word, so the bits set here for font,
		/// borders and fill must agree with the blocks SaveBiff8Format actually writes.
		/// </summary>
		private static long GetOptionFlags(TDXFRecord Dxf, bool IncludeNumberFormatBlock)
		{
			// A null DXF yields 0. ToBiff8 passes null when DxfId is out of range, and in that
			// case it writes no blocks either.
			if (Dxf == null) return 0;

			long Flags = 0x3fffff;

			// Each border side that is explicitly marked as not applied sets its own bit.
			if (Dxf.ApplyBorders != null && Dxf.ApplyBorders.Left == false)
			{
				Flags |= 0x00001;
			}
			if (Dxf.ApplyBorders != null && Dxf.ApplyBorders.Right == false)
			{
				Flags |= 0x00002;
			}
			if (Dxf.ApplyBorders != null && Dxf.ApplyBorders.Top == false)
			{
				Flags |= 0x00004;
			}
			if (Dxf.ApplyBorders != null && Dxf.ApplyBorders.Bottom == false)
			{
				Flags |= 0x00008;
			}

			Flags |= 0x100000;
			if (Dxf.ApplyFill.Pattern == true) Flags |= 0x040000;
			if (Dxf.ApplyFill.FgColor == true) Flags |= 0x080000;
			if (Dxf.ApplyFill.BgColor == true) Flags |= 0x100000;

			Flags |= 0x200000;
			// The number-format choice depends on the caller's flag as well as on the DXF; ToBiff8
			// always passes false here.
			if (IncludeNumberFormatBlock && Dxf.Format != null)
			{
				Flags |= 0x200000;
			}
			else
			{
				Flags |= 0x000001;
			}

			// The font, border and fill bits follow the same IsEmpty tests that ToBiff8 uses to
			// decide whether to write those blocks.
			if (Dxf.ApplyFont != null && Dxf.ApplyFont.IsEmpty == false)
			{
				Flags |= 0x000002;
			}

			if (Dxf.ApplyBorders != null && Dxf.ApplyBorders.IsEmpty == false)
			{
				Flags |= 0x400000;
			}

			if (Dxf.ApplyFill.IsEmpty == false)
			{
				Flags |= 0x800000;
			}
			return Flags;
		}


		/// <summary>
		/// Writes the option word and the requested blocks at Pos, in the fixed order number
		/// format, font, border, pattern, and returns the position just past the last block. The
		/// buffer must already be big enough; ToBiff8 allocates it. Bytes the code does not set
		/// keep their previous value, so a fresh zeroed array is expected.
		/// </summary>
		public static int SaveBiff8Format(IFlexCelPalette xls, TDXFRecord Dxf, bool IncludeNumberFormatBlock, bool IncludeFontBlock, bool IncludeBorderBlock, bool IncludePatternBlock, byte[] NewData, int Pos)
		{
			BitOps.SetCardinal(NewData, Pos, GetOptionFlags(Dxf, IncludeNumberFormatBlock));
			// Byte Pos+5 is not written and stays as it was in the buffer.
			NewData[Pos + 4] = 0x80;

			// Remembers where the option word starts, so that the custom-format branch can set a
			// bit in it after Pos has moved on.
			int sizePos = Pos;

			// Skips the 4-byte option word and the 2 bytes that follow it.
			Pos += 6;

			if (IncludeNumberFormatBlock)
			{
				// A built-in id takes 2 bytes. A custom format takes a length word followed by the
				// string. The stored length is 2 + the string size.
				if (IsBuiltInFormatID(Dxf))
				{
					// Only the low byte of the id is written, to the second byte of the slot. For
					// example, id 14 produces the bytes 00 0E.
					NewData[Pos + 1] = (byte)Dxf.Format.FormatId;
					Pos += 2;
				}
				else
				{
					// Sets bit 0x20 of the second option byte, which is bit 0x2000 of the option
					// word.
					NewData[sizePos + 1] |= 0x20; //Mark as modified.
					TExcelString En = new TExcelString(TStrLenLength.is2bytes, Dxf.Format.FormatDef, null, false);
					// The length word includes its own 2 bytes, so the reader can advance by it
					// directly. For a string whose encoded size is 10, the word holds 12 and Pos
					// moves 2 + 10.
					BitOps.SetWord(NewData, Pos, 2 + En.TotalSize());
					Pos += 2;
					En.CopyToPtr(NewData, Pos);
					Pos += En.TotalSize();
				}
			}

			// The font block writes fields at fixed offsets from Pos and then advances 26 bytes;
			// offsets it skips keep the buffer's existing bytes.
			if (IncludeFontBlock)
			{
				if (Dxf.ApplyFont.Size20)
				{
					// The size is in twentieths of a point. 0xFFFFFFFF marks "size not applied",
					// which is the value LoadFontBlock checks for.
					BitOps.SetCardinal(NewData, Pos + 0, Dxf.Font.Size20);
				}
				else BitOps.SetCardinal(NewData, Pos + 0, 0xffffffff);

				if (Dxf.ApplyFont.HasStyleBoldAndItalic())
				{
					if ((Dxf.Font.Style & TFlxFontStyles.Italic) != 0) NewData[Pos + 4] = 0x2;
					// Bold writes weight 0x2BC (700); otherwise it writes 0x190 (400). The reader
					// treats any weight above 400 as bold.
					if ((Dxf.Font.Style & TFlxFontStyles.Bold) != 0) BitOps.SetWord(NewData, Pos + 6, 0x2bc); else BitOps.SetWord(NewData, Pos + 6, 0x190);
				}
				if (Dxf.ApplyFont.HasStyleStrikeout() && (Dxf.Font.Style & TFlxFontStyles.Strikeout) != 0)
				{
					NewData[Pos + 10] |= 0x08;
				}

				if (Dxf.ApplyFont.HasStyleSubSuperscript())
				{
					if ((Dxf.Font.Style & TFlxFontStyles.Subscript) != 0) NewData[Pos + 12] = 0x2;
					// Superscript is written after subscript, so if a font has both styles, 0x1
					// (superscript) is what ends up stored.
					if ((Dxf.Font.Style & TFlxFontStyles.Superscript) != 0) NewData[Pos + 12] = 0x1;
				}

				if (Dxf.ApplyFont.Underline)
				{
					// Underline styles not listed here leave the byte as it was, which is 0 in a
					// fresh buffer.
					switch (Dxf.Font.Underline)
					{
						case TFlxUnderline.Single: NewData[Pos + 14] = 0x1; break;
						case TFlxUnderline.Double: NewData[Pos + 14] = 0x2; break;
						case TFlxUnderline.SingleAccounting: NewData[Pos + 14] = 0x21; break;
						case TFlxUnderline.DoubleAccounting: NewData[Pos + 14] = 0x22; break;
					}
				}

				if (Dxf.ApplyFont.Color)
				{
					// Automatic colors resolve to black. 0x7FFF marks "color not applied".
					BitOps.SetCardinal(NewData, Pos + 16, Dxf.Font.Color.GetBiff8ColorIndex(xls, TAutomaticColor.Black));
				} else BitOps.SetCardinal(NewData, Pos + 16, 0x7FFF);
				
  	
				// The bytes from Pos+20 to Pos+24 are set only for the style parts that the DXF
				// marks as applied.
				NewData[Pos + 20] = 1;
				//Biff8 rev doesn't say a thing about registering this bits, but Excel does it anyway. 
				if (Dxf.ApplyFont.HasStyleBoldAndItalic() == true) 
				{
					NewData[Pos + 21] |= 0x2;  //Font Modified.
				}
				if (Dxf.ApplyFont.HasStyleStrikeout() == true) 
				{
					NewData[Pos + 21] |= 0x8;  //Strikeout Modified
				}
				if (Dxf.ApplyFont.HasStyleSubSuperscript() == true) NewData[Pos + 22] = 0x10;
				if (Dxf.ApplyFont.Underline == true) NewData[Pos + 23] = 0x20;
 
				NewData[Pos + 24] = 0;

				// The font block advances 26 bytes here, while ToBiff8 reserves 32 bytes for it.
				Pos += 26;
			}

			// Styles go two per byte, as 4-bit values: left or top in the low nibble, right or
			// bottom in the high nibble. For example, left style 1 and right style 2 give the byte
			// 0x21.
			if (IncludeBorderBlock)
			{
				int Borders = 0;
				if (Dxf.ApplyBorders.Left) Borders |= (int)Dxf.Borders.Left.Style & 0xF;
				if (Dxf.ApplyBorders.Right) Borders |= ((int)Dxf.Borders.Right.Style & 0xF) << 4;
				NewData[Pos + 0] = (byte)Borders;

				Borders = 0;
				if (Dxf.ApplyBorders.Top) Borders |= (int)Dxf.Borders.Top.Style & 0xF;
				if (Dxf.ApplyBorders.Bottom) Borders |= ((int)Dxf.Borders.Bottom.Style & 0xF) << 4;
				NewData[Pos + 1] = (byte)Borders;

				int Colors = 0;
				// Colors pack two 7-bit palette indices into a word, with the second side shifted
				// left by 7. Sides that are not applied contribute 0.
				if (Dxf.ApplyBorders.Left) Colors = Dxf.Borders.Left.Color.GetBiff8ColorIndex(xls, TAutomaticColor.Black);
				if (Dxf.ApplyBorders.Right) Colors |= Dxf.Borders.Right.Color.GetBiff8ColorIndex(xls, TAutomaticColor.Black) << 7;
				BitOps.SetWord(NewData, Pos + 2, Colors);

			
				Colors = 0;
				if (Dxf.ApplyBorders.Top) Colors = Dxf.Borders.Top.Color.GetBiff8ColorIndex(xls, TAutomaticColor.Black);
				if (Dxf.ApplyBorders.Bottom) Colors |= Dxf.Borders.Bottom.Color.GetBiff8ColorIndex(xls, TAutomaticColor.Black) << 7;
				BitOps.SetWord(NewData, Pos + 4, Colors);

				Pos += 8;
			}

			if (IncludePatternBlock)
			{
				TFlxPatternStyle style = Dxf.Fill.Pattern;
				TExcelColor background = Dxf.Fill.BgColor;
				TExcelColor foreground = Dxf.Fill.FgColor;

				// A gradient has no BIFF8 form. It is written as a solid fill using the first
				// stop's color and an automatic background. With no stops, the fill's own FgColor
				// is kept.
				if (style == TFlxPatternStyle.GradientStops)
				{
					//best effort to export it.
					style = TFlxPatternStyle.Solid;
					background = TExcelColor.Automatic;
					if (Dxf.Fill.Gradient.Stops.Length > 0) foreground = Dxf.Fill.Gradient.Stops[0].Color;
				}

				if (Dxf.ApplyFill.Pattern)
				{
					// The pattern is stored minus one and shifted into bits 2 to 7. For example,
					// style value 2 becomes (1 << 2) = 0x04, and LoadPatternBlock reads it back as
					// (0x04 >> 2) + 1 = 2.
					NewData[Pos + 0] = (byte)(((int)style - 1 << 2) & 0xFC);
				}
				int Colors = 0;
				// The foreground index takes bits 0 to 6 and the background index takes bits 7 to
				// 13. Automatic resolves to black for the foreground and to white for the
				// background.
				if (Dxf.ApplyFill.FgColor) Colors = foreground.GetBiff8ColorIndex(xls, TAutomaticColor.Black) & 0x7F;
				if (Dxf.ApplyFill.BgColor) Colors += (background.GetBiff8ColorIndex(xls, TAutomaticColor.White) & 0x7F) << 7;
				BitOps.SetWord(NewData, Pos + 2, Colors);

				Pos += 4;
			}
			return Pos;
		}

		/// <summary>
		/// Returns true when the format string is exactly the one DxfFormat maps the id to.
		/// Dxf.Format must be non-null.
		/// </summary>
		public static bool IsBuiltInFormatID(TDXFRecord Dxf)
		{
			return (TFormatRecordList.DxfFormat(Dxf.Format.FormatId) == Dxf.Format.FormatDef);
		}


		/// <summary>
		/// Converts the rules in this workbook to CF biff8 records.
		/// </summary>
		/// <param name="OnlyCalcLen">Will just calculate the size of the record (<paramref name="Len"/>), but will not generate the record.</param>
		/// <param name="Len">The size of the returned record..</param>
		public static byte[] ToBiff8(TFunctionCache FunctionCache, TDXFRecordList DXFList, TConditionalFormatRuleDXF fmt, TRangeValuesList ranges, TNameRecordList Names, IFlexCelPalette xls, bool OnlyCalcLen, out int Len)
		{
			// Len is set before any early return, so callers that pass OnlyCalcLen still get the
			// size.
			Len = 0;

			byte[] formula = null;
			byte[] formula2 = null;
     
			byte CfOp = (byte)TConditionType.NoComparison;
			byte CfType = (byte)TxlsCondFormatType.CellValue;
			int cce = 0;
			int cce2 = 0;

			// CellIs rules are stored natively, with one or two formulas and the comparison
			// operator. All other kinds become a formula-type record whose single formula comes
			// from GetStandardFormula.
			if (fmt.Kind == TConditionalFormatKind.CellIs)
			{
				if (fmt.Formula1 != null) 
				{
    				// GetTokenData returns the token bytes and reports the token byte count
    				// through cce. That count goes into the record's length words.
    				formula = TFormulaConvertInternalToBiff8.GetTokenData(Names, fmt.Formula1, TFormulaType.CellRangeFormula, out cce);
				}
				if (fmt.Formula2 != null) 
				{
					formula2 = TFormulaConvertInternalToBiff8.GetTokenData(Names, fmt.Formula2, TFormulaType.CellRangeFormula, out cce2);
				}
 
				CfType = (byte) TxlsCondFormatType.CellValue;
				CfOp = (byte)fmt.ConditionType;
			}
			else
			{
				// The fallback formula is built for the first range only, so ranges must contain
				// at least one entry. Kinds with no fallback return null and produce a formula
				// record with no formula.
				TParsedTokenList tokens = GetStandardFormula(fmt, FunctionCache, ranges[0]);
					
				if (tokens != null) formula = TFormulaConvertInternalToBiff8.GetTokenData(Names, tokens, TFormulaType.CellRangeFormula, out cce);
				
				CfType = (byte) TxlsCondFormatType.Formula;
			}
			
			TDXFRecord dxf = null;

			bool hasFont = false;
			bool hasBorder = false;
			bool hasPattern = false;
			// An out-of-range DxfId leaves dxf null and all three block flags false, so the record
			// carries only the option word (0) and no blocks.
			if (fmt.DxfId >= 0 && fmt.DxfId < DXFList.Count)
			{
				dxf = DXFList[fmt.DxfId];
				hasFont = dxf.ApplyFont != null && dxf.ApplyFont.IsEmpty == false;
				hasBorder = dxf.ApplyBorders != null && dxf.ApplyBorders.IsEmpty == false;
				hasPattern = dxf.ApplyFill.IsEmpty == false;
			}
 
			// Adds the size of each optional part to a fixed base of 20 bytes. For example, a
			// CellIs rule with a 5-byte formula and a font block gives dataSize = 20 + 5 + 32 = 57
			// and Len = 61.
			int dataSize = 20;
			if (formula != null) dataSize += formula.Length;
			if (formula2 != null) dataSize += formula2.Length;
			if (hasFont) dataSize += 32;
			if (hasBorder) dataSize += 8;
			if (hasPattern) dataSize += 4;
			// Len counts 4 bytes more than the data, and the returned array is Len bytes long.
			Len = 4 + dataSize;

			// Formula conversion has already run at this point, so a size-only call does the same
			// conversion work as a full call.
			if (OnlyCalcLen) return null;

			byte[] Data = new byte[Len];

			Data[0] = CfType;
			Data[1] = CfOp;

			// The length words stay 0 when there is no formula; the reader maps 0 to a null
			// formula.
			if (formula != null) BitOps.SetWord(Data, 2, cce);
			if (formula2 != null) BitOps.SetWord(Data, 4, cce2);
			int pos = 6;

			// The number-format block is never emitted here (false). The formulas follow right
			// after the last block written.
			pos = SaveBiff8Format(xls, dxf, false, hasFont, hasBorder, hasPattern, Data, pos);

			if (formula != null)
			{
   				Array.Copy(formula, 0, Data, pos, formula.Length);					
				pos += formula.Length;
			}

			if (formula2 != null)
			{
				Array.Copy(formula2, 0, Data, pos, formula2.Length);					
				pos += formula2.Length;
			}

			return Data;
		}

		/// <summary>
		/// Returns a way to make the rule to work in excel when the "universal" rule is not available.
		/// </summary>
		public static TParsedTokenList GetStandardFormula(TConditionalFormatRuleDXF fmt, TFunctionCache FunctionCache, TExcelRange Range)
		{
			// Expression rules return their own Formula1 list, not a copy. CellIs, color scale,
			// data bar and icon set fall through to null, as do any kinds not listed.
			switch (fmt.Kind)
			{
				case TConditionalFormatKind.Expression:
					return fmt.Formula1;

				case TConditionalFormatKind.CellIs:
				case TConditionalFormatKind.ColorScale:
				case TConditionalFormatKind.DataBar:
				case TConditionalFormatKind.IconSet:
					break;

				case TConditionalFormatKind.TopN: return GetStandardFormulaTopN(fmt, FunctionCache, Range);
				case TConditionalFormatKind.UniqueValues: return GetStandardFormulaUniqueDuplicates(FunctionCache, Range, false);
				case TConditionalFormatKind.DuplicateValues: return GetStandardFormulaUniqueDuplicates(FunctionCache, Range, true);
				case TConditionalFormatKind.ContainsText: return GetStandardFormulaContainsText(fmt, FunctionCache, true);
				case TConditionalFormatKind.NotContainsText: return GetStandardFormulaContainsText(fmt, FunctionCache, false);
				case TConditionalFormatKind.BeginsWith: return GetStandardFormulaBeginsOrEndsText(fmt, FunctionCache, true);
				case TConditionalFormatKind.EndsWith: return GetStandardFormulaBeginsOrEndsText(fmt, FunctionCache, false);
				case TConditionalFormatKind.ContainsBlanks: return GetStandardFormulaContainsBlanks(fmt, FunctionCache, true);
				case TConditionalFormatKind.NotContainsBlanks: return GetStandardFormulaContainsBlanks(fmt, FunctionCache, false);
				case TConditionalFormatKind.ContainsErrors: return GetStandardFormulaContainsErrors(fmt, FunctionCache, true);
				case TConditionalFormatKind.NotContainsErrors: return GetStandardFormulaContainsErrors(fmt, FunctionCache, false);

				case TConditionalFormatKind.TimePeriod: return GetStandardFormulaTimePeriod(fmt.TimePeriod, FunctionCache);
				case TConditionalFormatKind.AboveAverage: 
					// A StdDev of 0 means "compare with the plain average"; any other value uses
					// the standard-deviation form.
					if (fmt.StdDev == 0) return GetStandardFormulaAboveAverageNoStdDev(fmt, FunctionCache, Range);
					return GetStandardFormulaAboveAverageStdDev(fmt, FunctionCache, Range);
			}

			return null;
		}

		/// <summary>
		/// Builds a top/bottom-N test. The threshold is computed with LARGE for top rules or SMALL
		/// for bottom rules and pushed before the cell reference, so the final comparison reads
		/// threshold &lt;= cell for top rules and threshold &gt;= cell for bottom rules.
		/// </summary>
		private static TParsedTokenList GetStandardFormulaTopN(TConditionalFormatRuleDXF fmt, TFunctionCache FunctionCache, TExcelRange Range)
		{
			TBaseParsedToken rank = TParsedTokenListBuilder.GetParsedFormula(Ptg.Area, TXlsFunction.GetData("LARGE"), XlsFixedFunctionIndex.INDEX, FunctionCache);
			
			string a = fmt.IsBottom ? "SMALL" : "LARGE";
			TBaseParsedToken rankFunc = TParsedTokenListBuilder.GetParsedFormula(Ptg.Area, TXlsFunction.GetData(a), XlsFixedFunctionIndex.INDEX, FunctionCache);
			TBaseParsedToken compare = fmt.IsBottom ? (TBaseParsedToken) TGEToken.Instance : (TBaseParsedToken) TLEToken.Instance;

			// The percent form uses the Rank percentage of COUNT over the range, plus
			// conditional-jump and goto attribute tokens. Their skip values are tied to the tokens
			// between them, so inserting or removing tokens in this list changes what the jumps
			// land on.
			if (fmt.IsPercent)
			{
				TBaseParsedToken count = TParsedTokenListBuilder.GetParsedFormula(Ptg.FuncVar | Ptg.ValueToken, TXlsFunction.GetData("COUNT"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
				TBaseParsedToken maxFunc = TParsedTokenListBuilder.GetParsedFormula(Ptg.FuncVar | Ptg.ValueToken, TXlsFunction.GetData("MAX"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
    
				string b = fmt.IsBottom ? "MIN" : "MAX";
				TBaseParsedToken rankMinOrMaxFunc = TParsedTokenListBuilder.GetParsedFormula(Ptg.FuncVar | Ptg.ValueToken, TXlsFunction.GetData(b), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			
				TBaseParsedToken[] tokens = new TBaseParsedToken[]
				    {new TAreaToken(Ptg.Area | Ptg.ValueToken, Range.R1, Range.C1, false, false, Range.R2, Range.C2, false, false),
						rank,
						new TIntDataToken(fmt.Rank),
						TPercentToken.Instance,
						TMulToken.Instance,
						count,
						new TIntDataToken(100),
						TGTToken.Instance,
						new TAttrOptIfToken(3), 

						new TAreaToken(Ptg.Area | Ptg.ArrayToken, Range.R1, Range.C1, false, false, Range.R2, Range.C2, false, false),
						new TAreaToken(Ptg.Area | Ptg.ValueToken, Range.R1, Range.C1, false, false, Range.R2, Range.C2, false, false),
						rank,
						new TIntDataToken(fmt.Rank),
						TPercentToken.Instance,
						TMulToken.Instance,
						count,

						rankFunc,
						new TAttrGotoToken(10),
			
						FunctionCache.GetAttrSpaceToken(FormulaAttr.optAttrSpace, 1, false), 
						new TAreaToken(Ptg.Area | Ptg.ArrayToken, Range.R1, Range.C1, false, false, Range.R2, Range.C2, false, false),
						rankMinOrMaxFunc,
						new TAttrGotoToken(4),

						maxFunc,

						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						compare
					};
				return new TParsedTokenList(tokens);
			}

			// The non-percent form uses MIN for top rules and MAX for bottom rules alongside the
			// rank function.
			a = fmt.IsBottom ? "MAX" : "MIN"; 
			TBaseParsedToken minOrMaxFunc = TParsedTokenListBuilder.GetParsedFormula(Ptg.FuncVar | Ptg.ValueToken, TXlsFunction.GetData(a), XlsFixedFunctionIndex.INDEX, FunctionCache);			

			TBaseParsedToken[] newTokens = new TBaseParsedToken[]
				{new TAreaToken(Ptg.Area | Ptg.ValueToken, Range.R1, Range.C1, false, false, Range.R2, Range.C2, false, false),
					TParenToken.Instance,
					FunctionCache.GetAttrSpaceToken(FormulaAttr.optAttrSpace, 1, false), 
					new TIntDataToken(fmt.Rank),
					new TAreaToken(Ptg.Area | Ptg.ArrayToken, Range.R1, Range.C1, false, false, Range.R2, Range.C2, false, false),
					rank,
					minOrMaxFunc,
					rankFunc,
					new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
					compare};
			return new TParsedTokenList(newTokens);
		}


		/// <summary>
		/// The leading tokens compute COUNTIF(range, cell) and compare it with 1. Duplicates use
		/// &gt;, so more than one occurrence matches; unique values use =, so exactly one
		/// occurrence matches.
		/// </summary>
		private static TParsedTokenList GetStandardFormulaUniqueDuplicates(TFunctionCache FunctionCache, TExcelRange Range, bool duplicates)
		{
			TBaseParsedToken count = TParsedTokenListBuilder.GetParsedFormula(Ptg.FuncVar | Ptg.ValueToken, TXlsFunction.GetData("COUNTIF"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken max = TParsedTokenListBuilder.GetParsedFormula(Ptg.Func | Ptg.ValueToken, TXlsFunction.GetData("MAX"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken transpose = TParsedTokenListBuilder.GetParsedFormula(Ptg.Func | Ptg.ValueToken, TXlsFunction.GetData("TRANSPOSE"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken indirect = TParsedTokenListBuilder.GetParsedFormula(Ptg.Func | Ptg.ValueToken, TXlsFunction.GetData("INDIRECT"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken compare = duplicates ? (TBaseParsedToken)TGTToken.Instance : (TBaseParsedToken)TEQToken.Instance;

			TBaseParsedToken[] tokens = new TBaseParsedToken[]
				{new TAreaToken(Ptg.Area | Ptg.ValueToken, Range.R1, Range.C1, false, false, Range.R2, Range.C2, false, false),
					FunctionCache.GetAttrSpaceToken(FormulaAttr.optAttrSpace, 1, false), 
					new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
					count,
					new TIntDataToken(1),
					compare,
					new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
					max,
					transpose,
					indirect
					};
			return new TParsedTokenList(tokens);
		}

		/// <summary>
		/// Appends a search for the rule's text to a copy of Formula1. Contains adds ISNUMBER and
		/// SEARCH; NotContains also adds ISERROR. Formula1 must be non-null.
		/// </summary>
		private static TParsedTokenList GetStandardFormulaContainsText(TConditionalFormatRuleDXF fmt, TFunctionCache FunctionCache, bool Contains)
		{
			TBaseParsedToken esnumber = TParsedTokenListBuilder.GetParsedFormula(Ptg.FuncVar | Ptg.ValueToken, TXlsFunction.GetData("ISNUMBER"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken search = TParsedTokenListBuilder.GetParsedFormula(Ptg.FuncVar | Ptg.ValueToken, TXlsFunction.GetData("SEARCH"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken isError = TParsedTokenListBuilder.GetParsedFormula(PtgFuncValue, TXlsFunction.GetData("ISERROR"), XlsFixedFunctionIndex.INDEX, FunctionCache);			

			// Only the NotContains form has the extra ISERROR slot.
			int firstextra = Contains ? 3 : 4;

			int count = fmt.Formula1.Count;

			TBaseParsedToken[] tokens = CopyTokens(fmt, firstextra, count);

			tokens[count + 0] = new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows);
			tokens[count + 1] = esnumber;
			tokens[count + 2] = search;

			if (!Contains)
			{
				tokens[count + 3] = isError;
			}

			return new TParsedTokenList(tokens);
		}

		/// <summary>
		/// Allocates room for cnt copied tokens plus Extra free slots, leaving the free slots null
		/// for the caller to fill. Each copied token is cloned, so editing the result does not
		/// change the rule's Formula1. An oversized total throws OverflowException because of the
		/// checked add.
		/// </summary>
		private static TBaseParsedToken[] CopyTokens(TConditionalFormatRuleDXF fmt, int Extra, int cnt)
		{
			TBaseParsedToken[] tokens = new TBaseParsedToken[checked(cnt + Extra)];
			for (int i = 0; i < cnt; i++)
			{
				tokens[i] = fmt.Formula1.GetToken(i).Clone();
			}
			return tokens;
		}


		/// <summary>
		/// Lays out, in order: the cell reference, Formula1, SEARCH, a length function, a second
		/// copy of Formula1, and an equality test. Begins uses LEN and ends uses LENB.
		/// </summary>
		private static TParsedTokenList GetStandardFormulaBeginsOrEndsText(TConditionalFormatRuleDXF fmt, TFunctionCache FunctionCache, bool Begins)
		{
			TBaseParsedToken search = TParsedTokenListBuilder.GetParsedFormula(Ptg.FuncVar | Ptg.ValueToken, TXlsFunction.GetData("SEARCH"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			string len = Begins ? "LEN" : "LENB";
			TBaseParsedToken length = TParsedTokenListBuilder.GetParsedFormula(Ptg.Func | Ptg.ValueToken, TXlsFunction.GetData(len), XlsFixedFunctionIndex.INDEX, FunctionCache);			
 
			int tokenNeeded = 4;
			int c1 = fmt.Formula1.Count;
			// The array holds 4 fixed tokens plus two copies of Formula1. For c1 = 2 it has 8
			// slots: index 0 is the cell, 1-2 the first copy, 3 SEARCH, 4 the length function, 5-6
			// the second copy, and 7 the equality test.
			TBaseParsedToken[] tokens = new TBaseParsedToken[checked(tokenNeeded + c1 * 2)];
			tokens[0] = new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows);
 
			CopyTokens(fmt, c1, tokens, 1);

			tokens[1 + c1] = search;
			tokens[2 + c1] = length;

 
			CopyTokens(fmt, c1, tokens, 3 + c1);

			tokens[3 + 2 * c1] = TEQToken.Instance; 
       
			return new TParsedTokenList(tokens);
		}

		/// <summary>
		/// Copies the first cnt tokens of Formula1 into Tokens starting at p, cloning each one so
		/// the two copies are separate objects.
		/// </summary>
		private static void CopyTokens(TConditionalFormatRuleDXF fmt, int cnt, TBaseParsedToken[] Tokens, int p)
		{
			for (int i = 0; i < cnt; i++)
			{
				Tokens[p + i] = fmt.Formula1.GetToken(i).Clone();
			}
		}

		/// <summary>
		/// Evaluates LEN(TRIM(cell)) against 0: = matches blanks and &gt; matches non-blanks. A
		/// cell holding only spaces therefore counts as blank.
		/// </summary>
		private static TParsedTokenList GetStandardFormulaContainsBlanks(TConditionalFormatRuleDXF fmt, TFunctionCache FunctionCache, bool Contains)
		{
			TBaseParsedToken ltrim = TParsedTokenListBuilder.GetParsedFormula(Ptg.Func | Ptg.ValueToken, TXlsFunction.GetData("TRIM"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken length = TParsedTokenListBuilder.GetParsedFormula(Ptg.Func | Ptg.ValueToken, TXlsFunction.GetData("LEN"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken compare = Contains ? (TBaseParsedToken)TEQToken.Instance : (TBaseParsedToken)TGTToken.Instance;

			TBaseParsedToken[] tokens = new TBaseParsedToken[]
				{new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
					ltrim,
					length,
					new TIntDataToken(0),
					compare
				};
			return new TParsedTokenList(tokens);
		}

		/// <summary>
		/// Contains is ISERROR(cell). The other case wraps that result in NOT, held in the variable
		/// IsNa.
		/// </summary>
		private static TParsedTokenList GetStandardFormulaContainsErrors(TConditionalFormatRuleDXF fmt, TFunctionCache FunctionCache, bool Contains)
		{
			TBaseParsedToken isError = TParsedTokenListBuilder.GetParsedFormula(PtgFuncValue, TXlsFunction.GetData("ISERROR"), XlsFixedFunctionIndex.INDEX, FunctionCache);			

			if (Contains)
			{
				TBaseParsedToken[] tokens = new TBaseParsedToken[]
				{new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
					isError
				};
				return new TParsedTokenList(tokens);
			}
			else
			{
				TBaseParsedToken IsNa = TParsedTokenListBuilder.GetParsedFormula(Ptg.FuncVar | Ptg.ValueToken, TXlsFunction.GetData("NOT"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
 
				TBaseParsedToken[] tokens = new TBaseParsedToken[]
				{new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
					isError,
					IsNa
				};
				return new TParsedTokenList(tokens);
			}
    	}

		/// <summary>
		/// Every list starts with the volatile attribute, so the test is recalculated on each
		/// recalculation and not only when its inputs change. Periods without a case here return
		/// null, and ToBiff8 then writes no formula.
		/// </summary>
		private static TParsedTokenList GetStandardFormulaTimePeriod(TTimePeriod TimePeriod, TFunctionCache FunctionCache)
		{
			// Functions that appear more than once in one formula reuse the same token object at
			// each position. TODAY, WEEKDAY and MONTH are also fetched a second time, as
			// today2Func, weekDay2Func and month2Func.
			TBaseParsedToken dayFunc = TParsedTokenListBuilder.GetParsedFormula(Ptg.FuncVar | Ptg.ValueToken, TXlsFunction.GetData("DAY"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken dateFunc = TParsedTokenListBuilder.GetParsedFormula(Ptg.FuncVar | Ptg.ValueToken, TXlsFunction.GetData("DATE"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken todayFunc = TParsedTokenListBuilder.GetParsedFormula(Ptg.Func | Ptg.ValueToken, TXlsFunction.GetData("TODAY"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken today2Func = TParsedTokenListBuilder.GetParsedFormula(Ptg.Func | Ptg.ValueToken, TXlsFunction.GetData("TODAY"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken weekDayFunc = TParsedTokenListBuilder.GetParsedFormula(Ptg.Func | Ptg.ValueToken, TXlsFunction.GetData("WEEKDAY"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken weekDay2Func = TParsedTokenListBuilder.GetParsedFormula(Ptg.Func | Ptg.ValueToken, TXlsFunction.GetData("WEEKDAY"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken monthFunc = TParsedTokenListBuilder.GetParsedFormula(Ptg.FuncVar | Ptg.ValueToken, TXlsFunction.GetData("MONTH"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken month2Func = TParsedTokenListBuilder.GetParsedFormula(Ptg.FuncVar | Ptg.ValueToken, TXlsFunction.GetData("MONTH"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken yearFunc = TParsedTokenListBuilder.GetParsedFormula(Ptg.FuncVar | Ptg.ValueToken, TXlsFunction.GetData("YEAR"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			
			switch(TimePeriod)
			{
				case TTimePeriod.Today:
					TBaseParsedToken[] tokensT = new TBaseParsedToken[]
					{TAttrVolatileToken.Instance, 
						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						new TIntDataToken(1),
						dateFunc,
						dayFunc,
						TEQToken.Instance
					};
					return new TParsedTokenList(tokensT);
				case TTimePeriod.Yesterday:
					TBaseParsedToken[] tokensY = new TBaseParsedToken[]
					{TAttrVolatileToken.Instance, 
						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						new TIntDataToken(1),
						dateFunc,
						dayFunc,
						new TIntDataToken(1),
						TSubToken.Instance,
						TEQToken.Instance
					};
					return new TParsedTokenList(tokensY);
				case TTimePeriod.Tomorrow:
					TBaseParsedToken[] tokensTo = new TBaseParsedToken[]
					{TAttrVolatileToken.Instance, 
						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						new TIntDataToken(1),
						dateFunc,
						dayFunc,
						new TIntDataToken(1),
						TAddToken.Instance,
						TEQToken.Instance
					};
					return new TParsedTokenList(tokensTo);
				case TTimePeriod.Last7Days:
					TBaseParsedToken[] tokensL = new TBaseParsedToken[]
					{TAttrVolatileToken.Instance, 
						dayFunc,
						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						new TIntDataToken(1),
						dateFunc,
						TSubToken.Instance,
						new TIntDataToken(7),
						TLEToken.Instance,
						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						new TIntDataToken(1),
						dateFunc,
						dayFunc,
						TLEToken.Instance,
						todayFunc
					};
					return new TParsedTokenList(tokensL);

				case TTimePeriod.ThisMonth:
					TBaseParsedToken[] tokensTm = new TBaseParsedToken[]
					{TAttrVolatileToken.Instance, 
						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						month2Func,
						dayFunc,
						month2Func,
						TEQToken.Instance,
						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						yearFunc,
						dayFunc,
						yearFunc,
						TEQToken.Instance,
						todayFunc
					};
					return new TParsedTokenList(tokensTm);

				case TTimePeriod.LastMonth:
					TBaseParsedToken[] tokensLm = new TBaseParsedToken[]
					{TAttrVolatileToken.Instance, 
						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						month2Func,
						dayFunc,
						month2Func,
						new TIntDataToken(1),
						TSubToken.Instance,
						TEQToken.Instance,

						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						yearFunc,
						dayFunc,
						yearFunc,
						TEQToken.Instance,
						todayFunc, 

						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						month2Func,
						new TIntDataToken(1),
						TEQToken.Instance,
						dayFunc,
						month2Func,
						new TIntDataToken(1),
						TEQToken.Instance,

						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						yearFunc,
						dayFunc,
						yearFunc,
						new TIntDataToken(1),
						TSubToken.Instance,
						TEQToken.Instance,
						today2Func,
						weekDayFunc
					};
					return new TParsedTokenList(tokensLm);

				case TTimePeriod.NextMonth:
					TBaseParsedToken[] tokensNm = new TBaseParsedToken[]
					{TAttrVolatileToken.Instance, 
						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						month2Func,
						dayFunc,
						month2Func,
						new TIntDataToken(1), 
						TAddToken.Instance,
						TEQToken.Instance,

						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						yearFunc,
						dayFunc,
						yearFunc,
						TEQToken.Instance,
						todayFunc, 

						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						month2Func,
						new TIntDataToken(1),
						TEQToken.Instance,
						dayFunc,
						month2Func,
						new TIntDataToken(1),
						TEQToken.Instance,

						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						yearFunc,
						dayFunc,
						yearFunc,
						new TIntDataToken(1),
						TAddToken.Instance,
						TEQToken.Instance,
						today2Func,
						weekDayFunc
					};
					return new TParsedTokenList(tokensNm);

				case TTimePeriod.ThisWeek:
					TBaseParsedToken[] tokensTw = new TBaseParsedToken[]
					{TAttrVolatileToken.Instance, 
						dayFunc,
						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						new TIntDataToken(2),
						weekDay2Func,
						TSubToken.Instance, 
						dayFunc,
						monthFunc,
						new TIntDataToken(1),
						TSubToken.Instance,
						TLEToken.Instance,

						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						new TIntDataToken(2),
						weekDay2Func,
						dayFunc,
						TSubToken.Instance,
						new TIntDataToken(1),
						dayFunc,
						monthFunc,
						TSubToken.Instance,
						TLEToken.Instance, 
						todayFunc
					};
					return new TParsedTokenList(tokensTw);

				case TTimePeriod.LastWeek:
					TBaseParsedToken[] tokensLw = new TBaseParsedToken[]
					{TAttrVolatileToken.Instance, 
						dayFunc,
						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						new TIntDataToken(2),
						weekDay2Func,
						TSubToken.Instance, 
						dayFunc,
						monthFunc,
						TParenToken.Instance,
						TGEToken.Instance,
						dayFunc, 
						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						new TIntDataToken(2),
						weekDay2Func,
						TSubToken.Instance,
						dayFunc,
						monthFunc,
						new TIntDataToken(7),
						TAddToken.Instance,
						TParenToken.Instance,
						TLTToken.Instance, 
						todayFunc
					};
					return new TParsedTokenList(tokensLw);

				case TTimePeriod.NextWeek:
					TBaseParsedToken[] tokensNw = new TBaseParsedToken[]
					{TAttrVolatileToken.Instance, 
						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						new TIntDataToken(2),
						weekDay2Func,
						dayFunc,
						TSubToken.Instance, 
						new TIntDataToken(7),
						dayFunc,
						monthFunc,
						TSubToken.Instance,
						TParenToken.Instance,
						TGTToken.Instance,
						new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
						new TIntDataToken(2),
						weekDay2Func,
						dayFunc,
						TSubToken.Instance,
						new TIntDataToken(7),
						dayFunc,
						monthFunc,
						TSubToken.Instance,
						TParenToken.Instance,
						TLTToken.Instance, 
						todayFunc
					};
					return new TParsedTokenList(tokensNw);
			}
			return null;
		}

		/// <summary>
		/// finalComp is chosen from two flags: below with include gives &lt;=, below without gives
		/// &lt;, above with include gives &gt;=, and above without gives &gt;.
		/// </summary>
		private static TParsedTokenList GetStandardFormulaAboveAverageNoStdDev(TConditionalFormatRuleDXF fmt, TFunctionCache FunctionCache, TExcelRange Range)
		{
			TBaseParsedToken count = TParsedTokenListBuilder.GetParsedFormula(Ptg.FuncVar | Ptg.ValueToken, TXlsFunction.GetData("COUNT"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken max = TParsedTokenListBuilder.GetParsedFormula(Ptg.Func | Ptg.ValueToken, TXlsFunction.GetData("MAX"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken maxA = TParsedTokenListBuilder.GetParsedFormula(Ptg.Area | Ptg.ValueToken, TXlsFunction.GetData("MAX"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken average = TParsedTokenListBuilder.GetParsedFormula(Ptg.Func | Ptg.ValueToken, TXlsFunction.GetData("AVERAGE"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken finalComp = null;

			if (fmt.IsBelowAverage) 
			{
				if (fmt.IncludeAverage) finalComp = TLEToken.Instance; else finalComp = TLTToken.Instance;
			}
			else
			{
				if (fmt.IncludeAverage) finalComp = TGEToken.Instance; else finalComp = TGTToken.Instance;
			}


			// The jumps guard the average calculation with tests on MAX and COUNT over the range,
			// and the guarded branches push an empty string. The goto and opt-if skip values
			// depend on the tokens placed between them.
			TBaseParsedToken[] tokens = new TBaseParsedToken[]
				{new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
					new TAreaToken(Ptg.Area | Ptg.ValueToken, Range.R1, Range.C1, false, false, Range.R2, Range.C2, false, false),
					max,
					new TAttrOptIfToken(6), 
					FunctionCache.GetAttrSpaceToken(FormulaAttr.optAttrSpace, 1, false), 
					new TStrDataToken("", "", false),
					new TAttrGotoToken(21),

					new TAreaToken(Ptg.Area | Ptg.ArrayToken, Range.R1, Range.C1, false, false, Range.R2, Range.C2, false, false),
					count,
					new TAttrOptIfToken(12), 
					FunctionCache.GetAttrSpaceToken(FormulaAttr.optAttrSpace, 1, false), 
					new TStrDataToken("", "", false),
					new TAttrGotoToken(17),

					FunctionCache.GetAttrSpaceToken(FormulaAttr.optAttrSpace, 1, false), 
					new TAreaToken(Ptg.Area | Ptg.ValueToken, Range.R1, Range.C1, false, false, Range.R2, Range.C2, false, false),
					FunctionCache.GetAttrSpaceToken(FormulaAttr.optAttrSpace, 1, false), 
					new TAttrGotoToken(9),

					maxA,

					FunctionCache.GetAttrSpaceToken(FormulaAttr.optAttrSpace, 1, false), 
					new TAttrGotoToken(4),
					maxA,

					average,
					finalComp
				};
			return new TParsedTokenList(tokens);
		}

		/// <summary>
		/// Compares the cell against an expression built from MAX and STDEV over the range. A
		/// below-average rule uses &lt;= with the number 100 - StdDev, so StdDev 1 gives 99; an
		/// above-average rule uses &gt;= with StdDev itself as an integer.
		/// </summary>
		private static TParsedTokenList GetStandardFormulaAboveAverageStdDev(TConditionalFormatRuleDXF fmt, TFunctionCache FunctionCache, TExcelRange Range)
		{
			TBaseParsedToken max = TParsedTokenListBuilder.GetParsedFormula(Ptg.FuncVar | Ptg.ValueToken, TXlsFunction.GetData("MAX"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken stDev = TParsedTokenListBuilder.GetParsedFormula(Ptg.FuncVar | Ptg.ValueToken, TXlsFunction.GetData("STDEV"), XlsFixedFunctionIndex.INDEX, FunctionCache);			
			TBaseParsedToken compare = null;

			TBaseParsedToken percentToken;

			if (fmt.IsBelowAverage)
			{
				compare = TLEToken.Instance;
				percentToken = new TNumDataToken(100 - fmt.StdDev);
			}
			else
			{
				compare = TGEToken.Instance;
				percentToken = new TIntDataToken(fmt.StdDev);
			}

			TBaseParsedToken[] tokens = new TBaseParsedToken[]
				{new TRefNToken(Ptg.RefN, 0, 0, true, true, TGridSize.v8Col4Rows), 
					new TAreaToken(Ptg.Area | Ptg.ValueToken, Range.R1, Range.C1, false, false, Range.R2, Range.C2, false, false),
					max,
					TSubToken.Instance,
					TParenToken.Instance,
					new TAreaToken(Ptg.Area | Ptg.ValueToken, Range.R1, Range.C1, false, false, Range.R2, Range.C2, false, false),
					stDev,
					percentToken,
					TParenToken.Instance,
					TMulToken.Instance,
					compare
				};
			return new TParsedTokenList(tokens);
		}
		#endregion

		#region Dxf Loading

		/// <summary>
		/// Reads the number-format block at Pos and advances past it. The format is stored in
		/// Result only when hasFmt holds and a usable format string is found.
		/// </summary>
		private static void LoadNumericFormatBlock(TFormatRecordList FormatList, byte[] data, TDXFRecord Result, ref int Pos, long Flags, int xFlags)
		{
			// (Flags & 0x400001) can only be 0, 1, 0x400000 or 0x400001, and only 0x400001 exceeds
			// 0x400000. So hasFmt needs both of those bits set.
			bool hasFmt = (Flags & 0x400001) > 0x400000;

			switch (xFlags & 0xb000)
			{
				// When none of the xFlags bits 0xB000 are set, the block is a 2-byte built-in id
				// read from its second byte. Ids of 164 and up, or ids that map to an empty
				// string, set no format, but Pos still advances 2.
				case 0:
					int fNum = data[Pos + 1];
					if (fNum < 164)
					{
						string f = TFormatRecordList.DxfFormat(fNum);
						if (!string.IsNullOrEmpty(f) && hasFmt == true)
						{
							Result.Format = new TFormatRecord(f, fNum, false, string.Empty);
						}
					}
					Pos += 2;
					return;
			}

			string format;
			long ignore;
			// Otherwise the block holds a string. It is read starting at Pos+4, registered in
			// FormatList (which returns its index), and Pos advances by the block's own length
			// word.
			StrOps.GetSimpleString(true, data, Pos + 4, true, TExcelString.Biff8HeaderSize, out format, out ignore);
			if (hasFmt) Result.Format = FormatList[FormatList.AddFormat(format)];
			Pos += BitOps.GetWord(data, Pos);
		}

		/// <summary>
		/// Always replaces the DXF's font and ApplyFont with new objects, then marks as applied
		/// only the parts the block's modified flags select.
		/// </summary>
		private static void LoadFontBlock(byte[] Data, TDXFRecord Fmt, ref int Pos)
		{
			long FontHeight = BitOps.GetCardinal(Data, Pos + 0);
			Fmt.ApplyFont = new TFlxApplyFont();
			Fmt.Font = new TFlxFont();
			
			// 0xFFFFFFFF is the "size not set" value that SaveBiff8Format writes, so only a real
			// size marks Size20 as applied.
			if (FontHeight != 0xFFFFFFFF)
			{
				Fmt.ApplyFont.Size20 = true;
				Fmt.Font.Size20 = (int) FontHeight;
			}

			//Font Options
			long FontOptions = BitOps.GetCardinal(Data, Pos + 4);
			long SpecialModifiedFlags = BitOps.GetCardinal(Data, Pos + 8);

			// Bit 2 of the modified flags marks bold and italic as applied together. Italic then
			// comes from bit 0x02 of the options, and bold from a weight above 400.
			if ((SpecialModifiedFlags & 2) == 2)
			{
				Fmt.ApplyFont.StyleEx |= TFlxFontStyles.Italic | TFlxFontStyles.Bold;
				if ((FontOptions & 0x02) > 0)
				{
					Fmt.Font.Style |= TFlxFontStyles.Italic;
				}
				ushort Weigth = (ushort) BitOps.GetWord(Data, Pos + 6);
 
				if (Weigth > 400) 
				{
					Fmt.Font.Style |= TFlxFontStyles.Bold;
				}
			}

			// Bit 8 of the modified flags marks strikeout as applied; the style itself comes from
			// bit 0x80 of the options.
			if ((SpecialModifiedFlags & 8) == 8) 
			{
				Fmt.ApplyFont.StyleEx |= TFlxFontStyles.Strikeout;
				if ((FontOptions & 0x80) > 0)
				{
					Fmt.Font.Style |= TFlxFontStyles.Strikeout;
				}
			}
			
			long ss = BitOps.GetCardinal(Data, Pos + 12);
			if (ss == 3)
			{
				Fmt.ApplyFont.StyleEx |= TFlxFontStyles.Subscript | TFlxFontStyles.Superscript;
				long Position = BitOps.GetWord(Data, Pos + 12);
 
				if (Position == 2) 
				{
					Fmt.Font.Style |= TFlxFontStyles.Subscript;
				}
				if (Position == 1)
				{
					Fmt.Font.Style |= TFlxFontStyles.Superscript;
				}
			}


			// Underline counts as applied only when the 32-bit value at Pos+14 is exactly 3.
			// Unknown style bytes fall back to a single underline.
			Fmt.ApplyFont.Underline = (BitOps.GetCardinal(Data, Pos + 14) == 3);
			if (Fmt.ApplyFont.Underline)
			{
				switch (Data[Pos + 16])
				{
					case 0x1: Fmt.Font.Underline = TFlxUnderline.Single; break;
					case 0x2: Fmt.Font.Underline = TFlxUnderline.Double; break;
					case 0x21: Fmt.Font.Underline = TFlxUnderline.SingleAccounting; break;
					case 0x22: Fmt.Font.Underline = TFlxUnderline.DoubleAccounting; break;
					default: Fmt.Font.Underline = TFlxUnderline.Single; break;
				}
			}

			long Color = BitOps.GetCardinal(Data, Pos + 20);
			// 0x7FFFFF here means "no color"; any other value is turned into a palette color.
			Fmt.ApplyFont.Color = (Color != 0x7FFFFF);
			if (Fmt.ApplyFont.Color) Fmt.Font.Color = TExcelColor.FromBiff8ColorIndex((int)Color);
			
			// The reader advances 26 bytes inside the font block.
			Pos += 26;
		}
		/// <summary>
		/// Always replaces the alignment objects, then sets each field from a bit of Flags, using
		/// bytes Pos and Pos+1. The block is 6 bytes.
		/// </summary>
		private static void LoadAlignmentBlock(byte[] Data, TDXFRecord aFmt, ref int Pos, long Flags, int xFlags)
		{
			aFmt.ApplyAlign = new TFlxApplyCellAlignment();
			aFmt.Align = new TFlxCellAlignment();

			if ((Flags & 0x100000) == 0x100000)
			{
				aFmt.ApplyAlign.HAlignment = true;
				aFmt.Align.HAlignment = (THFlxAlignment)(Data[Pos] & 0x0F);
			}

			if ((Flags & 0x200000) == 0x200000)
			{
				aFmt.ApplyAlign.WrapText = true;
				aFmt.Align.WrapText = (Data[Pos] & 0x10) > 0;
			}
			
			if ((Flags & 0x400000) == 0x400000)
			{
				aFmt.ApplyAlign.VAlignment = true;
				aFmt.Align.VAlignment = (TVFlxAlignment) ((Data[Pos] & 0x70) >> 4);
			}

			if ((Flags & 0x800000) == 0x800000)
			{
				aFmt.ApplyAlign.JustLast = true;
				aFmt.Align.JustLast = (Data[Pos] & 0x80) > 0;
			}

			if ((Flags & 0x1000000) == 0x1000000)
			{
				aFmt.ApplyAlign.Rotation = true;
				aFmt.Align.Rotation = Data[Pos + 1];
			}
			if ((Flags & 0x2000000) == 0x2000000)
			{
				aFmt.ApplyAlign.ShrinkToFit = true; 
				aFmt.Align.ShrinkToFit = (Data[Pos+1] & 0x10) > 0;
			}

			// Reading order is also loaded when either xFlags bit 0x600 is set, even if its Flags
			// bit is clear.
			if ((Flags & 0x4000000) != 0 || (xFlags & 0x600) > 0)
			{
				aFmt.ApplyAlign.IReadOrder = true;
				aFmt.Align.IReadOrder = (byte)((Data[Pos + 1] >> 6) & 0x03);
			}

			if ((Flags & 0x8000000) == 0x8000000)
			{
				aFmt.ApplyAlign.Indent = true;
				// Add is read from offset 2 of Data. 0xFF means "take the low nibble of
				// Data[Pos+3]". Values from -10 to 245 are stored directly. Any other value leaves
				// Indent at its default while still marking it applied.
				long Add = BitOps.GetInt32(Data, 2);
   				if (Add == 0xFF)
				{
					aFmt.Align.Indent = (byte)(Data[Pos + 3] & 0x0F);
				}
				else if (Add >= -10 && Add <= 245)
				{
					aFmt.Align.Indent = (byte)Add;
				}
			}


			Pos += 6;
		}

		/// <summary>
		/// Reads four sides, each enabled by one of the top four bits of Flags. Flags is a long, so
		/// the 0x80000000 test works on a positive value.
		/// </summary>
		private static void LoadBorderBlock(byte[] Data, TDXFRecord aFmt, ref int Pos, long Flags)
		{
			aFmt.ApplyBorders = new TFlxApplyBorders();
			aFmt.Borders = new TFlxBorders();

			byte Borders1 = Data[Pos];
			byte Borders2 = Data[Pos + 1];
			// One 32-bit value holds four 7-bit color indices, at shifts 0, 7, 16 and 23. For
			// example, Colors1 = 0x408 gives left = 0x408 & 0x7F = 8 and right = (0x408 >> 7) &
			// 0x7F = 8.
			long Colors1 = BitOps.GetCardinal(Data, Pos + 2);
			
			if ((Flags & 0x10000000) == 0x10000000)
			{
				aFmt.ApplyBorders.Left = true;
				aFmt.Borders.Left = new TFlxOneBorder((TFlxBorderStyle)(Borders1 & 0x0F), TExcelColor.FromBiff8ColorIndex(Colors1 & 0x7f));
			}

			if ((Flags & 0x20000000) == 0x20000000)
			{
				aFmt.ApplyBorders.Right = true;
				aFmt.Borders.Right = new TFlxOneBorder((TFlxBorderStyle)((Borders1 >> 4) & 0x0F), TExcelColor.FromBiff8ColorIndex((Colors1 >> 7) & 0x7f)); 
			}

			if ((Flags & 0x40000000) == 0x40000000)
			{
				aFmt.ApplyBorders.Top = true;
				aFmt.Borders.Top = new TFlxOneBorder((TFlxBorderStyle)(Borders2 & 0x0F), TExcelColor.FromBiff8ColorIndex((Colors1 >> 16) & 0x7f)); 
			}

			if ((Flags & 0x80000000) == 0x80000000)
			{
				aFmt.ApplyBorders.Bottom= true;
				aFmt.Borders.Bottom = new TFlxOneBorder((TFlxBorderStyle)((Borders2 >> 4) & 0x0F), TExcelColor.FromBiff8ColorIndex((Colors1 >> 23) & 0x7f)); 
			}

			Pos += 8;
		}

		/// <summary>
		/// Reverses the pattern encoding in SaveBiff8Format: style = (byte &gt;&gt; 2) + 1,
		/// foreground from bits 0 to 6 and background from bits 7 to 13 of the word at Pos+2. The
		/// block is 4 bytes.
		/// </summary>
		private static void LoadPatternBlock(byte[] Data, TDXFRecord aFmt, ref int Pos, long Flags)
		{
			aFmt.ApplyFill = new TCondFmtApplyFill();
			aFmt.Fill = new TFlxFillPattern();

			int Colors = BitOps.GetWord(Data, Pos + 2);

			if ((Flags & 0x040000) == 0x040000)
			{
				aFmt.ApplyFill.Pattern = true;
				int Pat = ((Data[Pos + 0] >> 2) & 0x3F) + 1;
				aFmt.Fill.Pattern = (TFlxPatternStyle) (Pat); 
			}
			if ((Flags & 0x080000) == 0x080000)
			{
				aFmt.ApplyFill.FgColor = true;
				aFmt.Fill.FgColor = TExcelColor.FromBiff8ColorIndex(Colors & 0x7f); 
			}
			if ((Flags & 0x100000) == 0x100000)
			{
				aFmt.ApplyFill.BgColor = true;
				aFmt.Fill.BgColor = TExcelColor.FromBiff8ColorIndex((Colors >> 7) & 0x7f);
			}

			Pos += 4;
		}

		/// <summary>
		/// The protection block takes 2 bytes, and Pos always advances past them, whatever the
		/// flags.
		/// </summary>
		private static void LoadProtectionBlock(byte[] Data, TDXFRecord aFmt, ref int Pos, long Flags)
		{
			aFmt.ApplyProtection = new TFlxProtection();
			aFmt.Protection = new TFlxProtection();

			if ((Flags & 0x00020000) == 0x00020000)
			{
				aFmt.ApplyProtection.Locked = true;
				aFmt.Protection.Locked = (Data[Pos] & 0x01) > 0; 
			}
			if ((Flags & 0x00040000) == 0x00040000)
			{
				aFmt.ApplyProtection.Locked = true;
				aFmt.Protection.Locked = (Data[Pos] & 0x02) > 0; 
			}
 			
			Pos += 2;
		}

		/// <summary>
		/// Pos must point to the start of the format blocks.
		/// </summary>
		private TDXFRecord CreateConditionalFormatDef(TFormatRecordList FormatList, byte[] Data, ref int Pos)
		{
			TDXFRecord Result = new TDXFRecord();
			ModifyDXF(FormatList, Data, ref Pos, Result);
			return Result;
		}

		/// <summary>
		/// Fills Result in place from the format blocks at Pos, so it can update an existing DXF as
		/// well as a new one. Blocks are read in a fixed order (number format, font, alignment,
		/// border, pattern, protection), and each loader advances Pos. Their order must match the
		/// layout, or every later block is read from the wrong offset.
		/// </summary>
		public static void ModifyDXF(TFormatRecordList FormatList, byte[] Data, ref int Pos, TDXFRecord Result)
		{
			int start = Pos;
			// The option word and xFlags stay at the block start, so Pos moves past these 6 bytes
			// before the first loader runs.
			long Flags = OptionFlags(Data, start);
			int xFlags = BitOps.GetWord(Data, start + 4);

			Pos += 6;

			if (HasNumericFormatBlock(Data, start)) LoadNumericFormatBlock(FormatList, Data, Result, ref Pos,  Flags, xFlags);
			if (HasFontBlock(Data, start)) LoadFontBlock(Data, Result, ref Pos);
			if (HasAlignmentBlock(Data, start)) LoadAlignmentBlock(Data, Result, ref Pos, Flags, xFlags);
			if (HasBorderBlock(Data, start)) LoadBorderBlock(Data, Result, ref Pos, Flags);
			if (HasPatternBlock(Data, start)) LoadPatternBlock(Data, Result, ref Pos, Flags);
			if (HasProtectionBlock(Data, start)) LoadProtectionBlock(Data, Result, ref Pos, Flags);
		}
		#endregion

		#region Record Extraction
		/// <summary>
		/// Turns this record into a rule. It appends the parsed DXF to DXFList and points the rule
		/// at it through its index (Count - 1), so each call adds one list entry.
		/// </summary>
		internal TConditionalFormatRuleDXF GetConditionalRule(TDXFRecordList DXFList, TFormatRecordList FormatList, TNameRecordList Names, TFunctionCache FunctionCache)
		{
			// The first 6 bytes hold the type, the operator and the two token-length words, so the
			// format blocks start at 6. After ModifyDXF, pos points at the first formula.
			int pos = 6;
			DXFList.Add(CreateConditionalFormatDef(FormatList, Data, ref pos));
		    TConditionalFormatRuleDXF Result = new TConditionalFormatRuleDXF(TConditionalFormatKind.Unknown, string.Empty, DXFList.Count - 1, 0, false);

			TFormulaConvertBiff8ToInternal Converter = new TFormulaConvertBiff8ToInternal();    
   			// A token length of 0 means no formula. Otherwise Formula1 is parsed from pos using
   			// that byte count, and pos then skips it to reach Formula2.
   			Result.Formula1 = Cce1(Data) == 0 ? null : Converter.ParseRPN(Names, -1, -1, Data, pos, Cce1(Data), true, FunctionCache);
			pos += Cce1(Data);

			Result.Formula2 = null;
			// Record types other than CellValue keep the Expression kind and use only Formula1.
			Result.Kind = TConditionalFormatKind.Expression;
			switch (CfType(Data))
			{
				case (byte)TxlsCondFormatType.Formula:
					break;

				case (byte)TxlsCondFormatType.CellValue:
					TFormulaConvertBiff8ToInternal Converter2 = new TFormulaConvertBiff8ToInternal();    
					// Only cell-value records carry a second formula and an operator. The operator
					// byte is cast straight to the condition type.
					Result.Formula2 = Cce2(Data) == 0 ? null : Converter2.ParseRPN(Names, -1, -1, Data, pos, Cce2(Data), true, FunctionCache);
					pos += Cce2(Data);
					Result.ConditionType = (TConditionType) Op(Data);
					Result.Kind = TConditionalFormatKind.CellIs;
					break;
			}
    
			return Result;
		}

		private static byte CfType(byte[] Data)
		{
			return Data[0];
		}

		private static byte Op(byte[] Data)
		{
			return Data[1];
		}

		private static int Cce1(byte[] Data)
		{
			return BitOps.GetWord(Data, 2);
		}

		private static int Cce2(byte[] Data)
		{
			return BitOps.GetWord(Data, 4);
		}


		/// <summary>
		/// Re-reads the 32-bit option word from the start of the blocks; each Has...Block test
		/// calls it again.
		/// </summary>
		private static long OptionFlags(byte[] Data, int start)
		{
			return BitOps.GetCardinal(Data, start);
		}

		/// <summary>
		/// Each block-present test checks one of the six low bits of the option word: 0x1, 0x2,
		/// 0x4, 0x8, 0x10 and 0x20, in the order ModifyDXF reads the blocks.
		/// </summary>
		private static bool HasNumericFormatBlock(byte[] Data, int start)
		{
			return (OptionFlags(Data, start) & 0x000001) > 0;
		}

		private static bool HasFontBlock(byte[] Data, int start)
		{
			return (OptionFlags(Data, start) & 0x000002) > 0;
		}
		private static bool HasAlignmentBlock(byte[] Data, int start)
		{
			return (OptionFlags(Data, start) & 0x000004) > 0;
		}
		private static bool HasBorderBlock(byte[] Data, int start)
		{
			return (OptionFlags(Data, start) & 0x000008) > 0;
		}
		private static bool HasPatternBlock(byte[] Data, int start)
		{
			return (OptionFlags(Data, start) & 0x000010) > 0;
		}
		private static bool HasProtectionBlock(byte[] Data, int start)
		{
			return (OptionFlags(Data, start) & 0x000020) > 0;
		}

		#endregion
	}
		#endregion
	#endregion
}
