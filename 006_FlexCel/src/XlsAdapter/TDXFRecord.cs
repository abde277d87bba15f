/*
 * Holds an Excel differential format: a partial font, number format, fill, alignment, borders and
 * protection, each value paired with an apply flag set that says which parts the format actually
 * sets. A record read from bytes goes through LoadBiff, which walks a list of id/size properties
 * and fills each value together with its apply flag. SaveToStream runs XFPropCount twice: once
 * with no palette and no stream to get the property count and byte size for the header, then again
 * to write the properties. The SaveProp overloads always add to the running count and size but
 * only write when given a stream, which keeps the two passes in step. Equals and GetHashCode
 * compare only the parts selected by the apply flags, and ModifyFont and ModifyBorders lay the
 * applied parts over an existing font or border set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Stores Differential Format information.
	/// </summary>
	internal partial class TDXFRecord:TBaseRecord
	{
		/// <summary>
        /// Font.
		/// </summary>
		public TFlxFont Font;

        /// <summary>
        /// Font modifications.
        /// </summary>
        public TFlxApplyFont ApplyFont;

		/// <summary>
		/// Format Record.
		/// </summary>
		public TFormatRecord Format;

        /// <summary>
        /// Cell Fill.
        /// </summary>
        public TFlxFillPattern Fill;

        /// <summary>
        /// Flags for xf index.
        /// </summary>
        public TCondFmtApplyFill ApplyFill;

        /// <summary>
        /// Cell alignment.
        /// </summary>
        public TFlxCellAlignment Align;

        /// <summary>
        /// Flags for xf index.
        /// </summary>
        public TFlxApplyCellAlignment ApplyAlign;

        /// <summary>
        /// DXF borders for the top, bottom, left and right of the range. 
        /// </summary>
        public TFlxBorders Borders;

        /// <summary>
        /// Flags for xf index.
        /// </summary>
        public TFlxApplyBorders ApplyBorders;

        /// <summary>
        /// DXF borders for the inside border of the range. 
        /// </summary>
        public TFlxOutsideBorders InsideBorders;

        /// <summary>
        /// Cell protection.
        /// </summary>
        public TFlxProtection Protection;

        /// <summary>
        /// Apply protection.
        /// </summary>
        public TFlxProtection ApplyProtection;

        /// <summary>
        /// Excel 2007 aditions for DXF cell styles.
        /// </summary>
        internal TFutureStorage FutureStorage;


        /// <summary>
        /// Creates a new DXF record.
        /// </summary>
        /// <remarks>The new DXF record will have no attributes, so there will be no effect when used as DXF.</remarks>
        public TDXFRecord()
        {
            // Only the values get non-zero defaults here; the matching apply flags stay unset, so
            // these defaults have no effect until a loaded property or a caller sets the flag.
            // Assigning members of Align and Protection without creating them first means both are
            // value types.
            Align.VAlignment = TVFlxAlignment.Automatic;
            Protection.Locked = true;
		}

		/// <summary>
		/// Chains to the parameterless constructor first, so the defaults are in place before
		/// LoadBiff overwrites whatever properties the data carries.
		/// </summary>
		internal TDXFRecord(int aId, byte[] aData):this()
		{
			LoadBiff(aData);
		}

        /// <summary>
        /// Font and ApplyFont are created together, and the check looks at Font alone. LoadBiff
        /// calls this before every font property write so each of them lands on a live object.
        /// </summary>
        internal void EnsureFont()
        {
            if (Font == null)
            {
                Font = new TFlxFont();
                ApplyFont = new TFlxApplyFont();
            }
        }

        /// <summary>
        /// Checks and creates only the apply flags and inside borders. Borders itself is left as it
        /// is, so code that writes side styles needs EnsureAllBorders instead.
        /// </summary>
        internal void EnsureBorders()
        {
            if (ApplyBorders == null)
            {
                ApplyBorders = new TFlxApplyBorders();
                InsideBorders = new TFlxOutsideBorders();
            }
        }

        /// <summary>
        /// Checks Borders alone. When Borders is null, ApplyBorders and InsideBorders are replaced
        /// as well, dropping any objects an earlier EnsureBorders call made.
        /// </summary>
        internal void EnsureAllBorders()
        {
            if (Borders == null)
            {
                Borders = new TFlxBorders();
                ApplyBorders = new TFlxApplyBorders();
                InsideBorders = new TFlxOutsideBorders();
            }
        }

        internal void SetFormat(TFormatRecord r)
        {
            // Keeps the reference as given; the format record is not copied.
            Format = r;
        }

		internal void SetFill(TFlxFillPattern f, TCondFmtApplyFill aApplyFill)
		{
			Fill = f;
			ApplyFill = aApplyFill;
		}

        /// <summary>
        /// The field is passed by reference, so the helper can assign FutureStorage itself rather
        /// than only change an existing object.
        /// </summary>
        internal void AddFutureStorage(TFutureStorageRecord R)
        {
            TFutureStorage.Add(ref FutureStorage, R);
        }

		/// <summary>
		/// Returns a shallow copy of current record.
		/// </summary>
		/// <returns>A shallow copy of current record.</returns>
		protected override TBaseRecord DoCopyTo(TSheetInfo SheetInfo)
		{
			// Each reference-typed part that is present is cloned, so the copy does not share
			// font, apply or border objects with this record. The struct-typed alignment,
			// protection and apply fields are assigned directly.
			TDXFRecord o = new TDXFRecord();

            if (Font != null) o.Font = (TFlxFont)this.Font.Clone();
            if (ApplyFont != null) o.ApplyFont = (TFlxApplyFont)this.ApplyFont.Clone();
            // Format goes through the base Clone helper with SheetInfo, unlike the parts above it,
            // which call Clone on themselves.
            o.Format = (TFormatRecord)Clone(Format, SheetInfo);
            o.Fill = Fill.Clone();
            o.ApplyFill = ApplyFill;
            o.Align = Align;
            o.ApplyAlign = ApplyAlign;
            if (this.Borders != null) o.Borders = (TFlxBorders)this.Borders.Clone();
            if (ApplyBorders != null) o.ApplyBorders = (TFlxApplyBorders)this.ApplyBorders.Clone();
            if (InsideBorders != null) o.InsideBorders = InsideBorders.Clone();
            o.Protection = Protection;
            o.ApplyProtection = ApplyProtection;
            o.FutureStorage = TFutureStorage.Clone(FutureStorage);
			return o;
		}
		
		#region IRecord Members


		internal override int GetId
		{
			get
			{
				return 0xd6;
			}
		}

        internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
		{
			int PropCount;
			int Size;

			// Sizing pass: with a null palette and a null stream nothing is written, but PropCount
			// and Size come back filled in, so the header length is known before any property is
			// emitted.
			XFPropCount(null, null, out PropCount, out Size);
			// The checked cast throws OverflowException when the property bytes exceed 65535,
			// instead of writing a truncated length.
			Workbook.WriteHeader(0x1bb, checked((ushort)Size)); 
			Workbook.Write16(0);

			// Fixed fields between the header and the property list: sixteen zero bytes, then two
			// zero words, then the property count from the sizing pass.
			Workbook.Write(new byte[0x10], 16);
			Workbook.Write16(0);
			Workbook.Write16(0);
			Workbook.Write16(checked((ushort)PropCount));

			// Writing pass. It must emit exactly the properties the sizing pass counted, or the
			// length already written in the header would not match.
			XFPropCount(SaveData.Palette, Workbook, out PropCount, out Size);
		}


		private static byte[] GetGradientStop(IFlexCelPalette xls, TGradientStop Stop, int pos)
		{
			// 14-byte layout: the pos word at 0, four bytes from the stop position at 2, and eight
			// bytes of the 12-byte color block at 6.
			byte[] g = new byte[14];

			BitOps.SetWord(g, 0, pos);

			Array.Copy(BitConverter.GetBytes(Stop.Position), 0, g, 2, 4);
            Array.Copy(GetXPPropColor(xls, Stop.Color, TAutomaticColor.Font), 0, g, 6, 8);

			return g;
		}

		private static byte[] GetGradient(TExcelGradient gr)
		{
			// 34 bytes: a type word followed by room for four 8-byte doubles. A linear gradient
			// fills only the first double and leaves the rest zero.
			byte[] g = new byte[34];
			switch (gr.GradientType)
			{
				case TGradientType.Linear:
					TExcelLinearGradient lin = (TExcelLinearGradient) gr;

					BitOps.SetWord(g, 0, 0);
					
					Array.Copy(BitConverter.GetBytes(lin.RotationAngle), 0, g, 2, 8);
					break;

				case TGradientType.Rectangle:
					TExcelRectangularGradient pathfuce = (TExcelRectangularGradient) gr;

					BitOps.SetWord(g, 0, 1);

					// The order Left, Right, Top, Bottom at offsets 2, 10, 18 and 26 matches the
					// order the reading overload below passes them to the constructor.
					Array.Copy(BitConverter.GetBytes(pathfuce.Left), 0, g, 2, 8);
					Array.Copy(BitConverter.GetBytes(pathfuce.Right), 0, g, 10, 8);
					Array.Copy(BitConverter.GetBytes(pathfuce.Top), 0, g, 18, 8);
					Array.Copy(BitConverter.GetBytes(pathfuce.Bottom), 0, g, 26, 8);
					break;

				default:
					// Gradient types other than linear and rectangle are rejected with an internal
					// error; the break only satisfies the switch syntax.
					XlsMessages.ThrowException(XlsErr.ErrInternal);
					break;
			}
			return g;
		}

        private static TExcelGradient GetGradient(byte[] aData, int pos)
        {
            // Only the low byte of the type word is checked. Any other value returns null, and
            // LoadBiff then leaves Fill.Gradient unset and drops the gathered stops.
            switch (aData[pos])
            {
                case 0: //TGradientType.Linear
                    return new TExcelLinearGradient(null, BitConverter.ToDouble(aData, checked(pos + 2)));

                case 1: //TGradientType.Rectangle:
                    return new TExcelRectangularGradient(null,
                        BitConverter.ToDouble(aData, checked(pos + 2)),
                        BitConverter.ToDouble(aData, checked(pos + 10)),
                        BitConverter.ToDouble(aData, checked(pos + 18)),
                        BitConverter.ToDouble(aData, checked(pos + 26)));
            } 
            return null;
        }


		/// <summary>
		/// Scheme codes are None 0, Major 1 and Minor 2. Unknown values map to 0 here and back to
		/// None in the reverse overload, so a round trip stays stable.
		/// </summary>
		private static byte GetScheme(TFontScheme fs)
		{
			switch (fs)
			{
				case TFontScheme.None:
					return 0;
				case TFontScheme.Minor:
					return 2;
				case TFontScheme.Major:
					return 1;
				default:
					return 0;
			}
		}

		private static TFontScheme GetScheme(byte fs)
		{
			switch (fs)
			{
				case 0:
					return TFontScheme.None;
				case 2:
					return TFontScheme.Minor;
				case 1:
					return TFontScheme.Major;
				default:
					return TFontScheme.None;
			}
		}

		private static ushort GetScript(TFlxFontStyles fs)
		{
			// Superscript is tested first, so a style carrying both flags is written as code 1.
			if ((fs & TFlxFontStyles.Superscript) != 0) return 0x1; 
			else
				if ((fs & TFlxFontStyles.Subscript) != 0) return 0x2; 
			return 0;
		}

		private static TFlxFontStyles GetScript(ushort fs)
		{
			switch (fs)
			{
				case 0x1:
					return TFlxFontStyles.Superscript;
				case 0x2:
					return TFlxFontStyles.Subscript;
			}
			return TFlxFontStyles.None;
		}

		private static ushort GetBold(bool bold)
		{
			// The weight is 700 for bold and 0 otherwise. On load only exactly 700 counts as bold,
			// so a stored weight of, for example, 800 reads back as not bold.
			return (ushort)(bold? 700: 0);
		}

		private static ushort GetUnderline(TFlxUnderline ul)
		{
		    // The accounting underlines use 0x21 and 0x22. Any style not listed is written as 0,
		    // meaning no underline.
		    switch (ul)
			{
				case TFlxUnderline.None:
					return 0;
				case TFlxUnderline.Single:
					return 0x1;
				case TFlxUnderline.Double:
					return 0x2;
				case TFlxUnderline.SingleAccounting:
					return 0x21;
				case TFlxUnderline.DoubleAccounting:
					return 0x22;
				default:
					return 0;
			}
		}

		private static TFlxUnderline GetUnderline(int ul)
		{
			// An unknown nonzero code reads back as Single, so the reader is more lenient than the
			// writer's mapping above.
			switch (ul)
			{
				case 0:
					return TFlxUnderline.None;
				case 0x1:
					return TFlxUnderline.Single;
				case 0x2:
					return TFlxUnderline.Double;
				case 0x21:
					return TFlxUnderline.SingleAccounting;
				case 0x22:
					return TFlxUnderline.DoubleAccounting;
				default:
					return TFlxUnderline.Single;
			}
		}

		private static byte[] GetName(string p, int max)
		{
			// The text is cut to at most max characters and encoded as UTF-16LE. For example, a
			// 40-character name with max 31 gives 62 bytes.
			return Encoding.Unicode.GetBytes(p.Substring(0, Math.Min(max, p.Length)));
		}

		private static byte GetBool(bool p)
		{
			return (byte) (p? 1: 0);
		}

		private static byte GetXPPropFillPattern(TFlxPatternStyle pat)
		{
            // The stored code is the enum value minus one. An enum value of 0 gives 1, and a value
            // above 18 gives 0xFF. LoadBiff adds the one back when it reads case 0.
            if (checked((int)pat - 1) < 0) return 1;
            if (checked((int)pat - 1) > 17) return 0xFF;
			return checked((byte)((int)pat - 1));
		}

        private static byte[] GetXPPropColor(IFlexCelPalette xls, TExcelColor clr, TAutomaticColor ac)
        {			
            byte[] xppropc = new byte[12];
            // With no palette, the sizing pass gets twelve zero bytes. Only the length matters
            // there, and SaveToStream passes a palette only on the writing pass.
            if (xls == null) return xppropc;
			
            TColorType cType = clr.ColorType;

			// An indexed color whose automatic fill type is 64 is written with the automatic type
			// bits. The switch below still uses the real ColorType, so its index byte comes from
			// the Indexed branch.
			if (cType == TColorType.Indexed && (int)clr.AutomaticFillType == 64) cType = TColorType.Automatic;
            // Bit 0 is always set and the type code sits above it. GetColor reverses this with a
            // right shift by one.
            xppropc[0] = checked((byte)(1 | GetColorType(cType) << 1));
            switch (clr.ColorType)
            {
                case TColorType.Theme:
                    if (clr.Theme >= 0) xppropc[2] = clr.ThemeAsByte();
                    break;
                case TColorType.Indexed:
                    // Shifts the FlexCel index range onto Excel's index range; the checked cast
                    // throws if the result falls outside a byte.
                    xppropc[2] = checked((byte)(clr.Index - TFlxFormat.MinColorIndex + TFlxFormat.MinExcelColorIndex));
                    break;
                case TColorType.Automatic:
                    int xc = clr.GetBiff8ColorIndex(xls, ac);
                    // A negative result from the palette lookup is replaced by the automatic color
                    // index.
                    if (xc < 0) xc = TFlxFormat.AutomaticColorIndex;
                    xppropc[2] = (byte)xc;
                    break;
                default:
                    xppropc[2] = 1;
                    break;
            }

			short tint;
			// The tint is clamped to the range -1 to 1 and scaled by 0x7FFF into a signed word.
			// For example, 0.5 gives Math.Round(16383.5), which is 16384 under banker's rounding,
			// and -0.25 gives -8192.
			if (clr.Tint > 1) tint = 0x7FFF;
			else if (clr.Tint < -1) tint = -0x8000;
			else tint = checked((short)Math.Round(clr.Tint * 0x7FFF));

			BitOps.SetWord(xppropc, 6, (ushort)tint);


			uint col = (uint)clr.ToColor(xls).ToArgb();

            // Swaps the red and blue bytes and drops alpha. An ARGB of 0xFF112233 becomes
            // 0x00332211, the byte order that offset 10 is read back from in GetColor.
            uint c = (col & 0x00FF00) | (col & 0xFF0000) >> 16 | (col & 0x0000FF) << 16;
            if ((uint) cType > 0x87)
				c |= 0x80000000;

            BitOps.SetCardinal(xppropc, 8, c);
            return xppropc;
 
        }

		private static int GetColorType(TColorType ct)
		{
			switch (ct)
			{
				case TColorType.Automatic:
					return 0;
				case TColorType.RGB:
					return 2;
				case TColorType.Theme:
					return 3;
				case TColorType.Indexed:
					return 4;
				default:
					return 0;
			}
		}

		private static ushort GetXPPropBorder(TFlxBorderStyle bs)
		{
			// The checked cast throws OverflowException for a style value outside the ushort range
			// rather than wrapping it.
			return checked((ushort)bs);
		}

		private static void SaveProp(IDataStream w, int id, byte b, ref int PropCount, ref int Size)
		{
			// Counting happens whether or not a stream is given; this is what lets the same call
			// sequence serve as both the sizing pass and the writing pass. Each entry costs 6
			// bytes: id word, length word 2, and the value byte padded with a zero.
			PropCount += 1;
			Size += 6;

			if (w!= null)
			{
				w.Write16(checked((ushort)id));
				w.Write16(2);
				w.Write(new byte[2] {b, 0x0},2);
			}
		}

		private static void SaveProp(IDataStream w, int id, ushort b, ref int PropCount, ref int Size)
		{
			// 6 bytes: id word, length word 2 and the value word.
			PropCount += 1;
			Size += 6;

			if (w!= null)
			{
				w.Write16(checked((ushort)id));
				w.Write16(2);
				w.Write16(b);
			}
		}

		private static void SaveProp(IDataStream w, int id, uint b, ref int PropCount, ref int Size)
		{
			// 8 bytes: id word, length word 4 and the 32-bit value.
			PropCount += 1;
			Size += 8;

			if (w!= null)
			{
				w.Write16(checked((ushort)id));
				w.Write16(4);
				w.Write32(b);
			}
		}
		private static void SaveProp(IFlexCelPalette xls, IDataStream w, int id, TExcelColor clr, TAutomaticColor ac, ref int PropCount, ref int Size)
		{
			SaveProp(w, id, GetXPPropColor(xls, clr, ac), 8, ref PropCount, ref Size);
		}

		private static void SaveProp(IFlexCelPalette xls, IDataStream w, int id, TFlxOneBorder border, ref int PropCount, ref int Size)
		{
			// Writes the color block through the byte-array overload, then appends the style word
			// itself, which is one of the extra bytes counted there.
			SaveProp(w, id, GetXPPropColor(xls, border.Color, TAutomaticColor.Font), 8, ref PropCount, ref Size);
			if (w!= null)
			{
				w.Write16(GetXPPropBorder(border.Style));
			}
		}

		private static void SaveProp(IDataStream w, int id, string Name, int max, ref int PropCount, ref int Size)
		{
			PropCount += 1;
			byte[] b = GetName(Name, max);
			// The entry is the id word, length word, character-count word and UTF-16 bytes. For
			// "Arial", b is 10 bytes, so s is 16 and the count word is 5.
			int s = 2 + 2+ b.Length + 2;
			Size += s;

			if (w!= null)
			{
				w.Write16(checked((ushort)id));
				w.Write16(checked((ushort)s));
				w.Write16(checked((ushort)(b.Length / 2)));
				w.Write(b, b.Length);
			}
		}

		private static void SaveProp(IDataStream w, int id, byte[] b, int extrasize, ref int PropCount, ref int Size)
		{
			PropCount += 1;
			// The declared length includes extrasize, but only the header and b are written here,
			// so the caller must write the remaining bytes right after this returns.
			int s = 2 + 2+ b.Length + extrasize;
			Size += s;

			if (w!= null)
			{
				w.Write16(checked((ushort)id));
				w.Write16(checked((ushort)s));
				w.Write(b, b.Length);
			}
		}
		#endregion

        internal override int TotalSize()
        {
            // Adds the four header bytes to the property byte count from the sizing pass.
            return TotalSizeNoHeaders() + 4;
        }

        internal override int TotalSizeNoHeaders()
        {
            int PropCount, Size;
            XFPropCount(null, null, out PropCount, out Size);
            return Size;
        }

		private void LoadBiff(byte[] aData)
		{
			// The data begins with a property count, and the entries start at offset 2. Each entry
			// has an id word and a size word, and the size includes those 4 header bytes.
			int count = BitOps.GetWord(aData, 0);

            // Starting from no pattern means data without a pattern property leaves no fill, and
            // ApplyFill stays unset for it.
            Fill.Pattern = TFlxPatternStyle.None;
            // The format name, format index and gradient stops can arrive in any order, so they
            // are collected during the loop and applied after it.
            string fname = null;
            List<TGradientStop> stops = new List<TGradientStop>();
            // The format index used when the data gives a name but no index property.
            int fsize = 0x14;
            int pos = 2;
			for (int i = 0; i < count; i++)
			{
				int id = BitOps.GetWord(aData, pos);
				int size = BitOps.GetWord(aData, pos + 2);
				pos += 4;

				switch (id)
				{
					case 0: //Pattern
						Fill.Pattern = (TFlxPatternStyle)(aData[pos] + 1);
						ApplyFill.Pattern = true;
						break;
					case 1: //fgcolor
						Fill.FgColor = GetColor(aData, pos);
                        ApplyFill.FgColor = true;
						break;
					case 2: //bgcolor
						Fill.BgColor = GetColor(aData, pos);
                        ApplyFill.BgColor = true;
						break;
					case 3: //Gradient info
						Fill.Gradient = GetGradient(aData, pos);
						// A gradient also marks the pattern as applied, because it is stored as
						// part of the fill pattern.
						ApplyFill.Pattern = true;
						break;
					case 4: //Gradient stop
						// The stop position is a double at offset 4 of the entry's data, followed
						// by the color block at offset 12.
						stops.Add(new TGradientStop(BitConverter.ToDouble(aData, pos + 4), GetColor(aData, pos + 12)));
						break;
					case 5: //Txo Color
						EnsureFont();
						Font.Color = GetColor(aData, pos);
						ApplyFont.Color = true;
						break;
					case 6: //Top border
						EnsureAllBorders();
						Borders.Top = GetBorder(aData, pos);
						ApplyBorders.Top = true;
						break;
					case 7: //Bottom border
						EnsureAllBorders();
						Borders.Bottom = GetBorder(aData, pos);
						ApplyBorders.Bottom = true;
						break;
					case 8: //left border
						EnsureAllBorders();
						Borders.Left = GetBorder(aData, pos);
						ApplyBorders.Left = true;
						break;
					case 9: //Right border
						EnsureAllBorders();
						Borders.Right = GetBorder(aData, pos);
						ApplyBorders.Right = true;
						break;
					case 10: //Diagonal border
						EnsureAllBorders();
						Borders.Diagonal = GetBorder(aData, pos);
						ApplyBorders.Diagonal = true;
						break;
					case 11: //Vertical inside border
						// Inside borders also go through EnsureAllBorders, so Borders exists
						// whenever any border property has been read.
						EnsureAllBorders();
						InsideBorders.Vertical = GetBorder(aData, pos);
						InsideBorders.HasVertical = true;
						break;
					case 12: //Horizontal inside border
						EnsureAllBorders();
						InsideBorders.Horizontal = GetBorder(aData, pos);
						InsideBorders.HasHorizontal = true;
						break;
					case 15: //Horizontal Alignment
						// The raw byte is cast straight to the enum, with no check on its range.
						Align.HAlignment = (THFlxAlignment)aData[pos];
						ApplyAlign.HAlignment = true;
						break;
					case 16: //Vertical Alignment
						Align.VAlignment = (TVFlxAlignment)aData[pos];
						ApplyAlign.VAlignment = true;
						break;
					case 17: //Rotation
						Align.Rotation = aData[pos];
						ApplyAlign.Rotation = true;
						break;
					case 18: //Identation.
						Align.Indent = aData[pos];
						ApplyAlign.Indent = true;
						break;
					case 19: //Reading order.
						Align.IReadOrder = aData[pos];
						ApplyAlign.IReadOrder = true;
						break;
                    case 20: //Wrap Text.
                        Align.WrapText = GetBool(aData[pos]);
						ApplyAlign.WrapText = true;
						break;
					case 22: //Shrink to fit.
                        Align.ShrinkToFit = GetBool(aData[pos]);
						ApplyAlign.ShrinkToFit = true;
						break;
					case 24: //Font name.
						EnsureFont();
						// A character-count word followed by that many UTF-16 characters, so the
						// byte length read is l times 2.
						int l = BitOps.GetWord(aData, pos);
						Font.Name = Encoding.Unicode.GetString(aData, pos + 2, l * 2);
						ApplyFont.Name = true;
						break;
					case 25: //Bold
						EnsureFont();
						if (BitOps.GetWord(aData, pos) == 700)
							Font.Style |= TFlxFontStyles.Bold;
						else
							Font.Style &= ~TFlxFontStyles.Bold;

						ApplyFont.StyleEx |= TFlxFontStyles.Bold;
						break;
					case 26: //Underline
						EnsureFont();
						Font.Underline = GetUnderline(BitOps.GetWord(aData, pos));
						ApplyFont.Underline = true;
						break;
					case 27: //Script (Superscript subscript)
						EnsureFont();
						ApplyFont.StyleEx |= TFlxFontStyles.Subscript | TFlxFontStyles.Superscript; //We don't differentiate them here.
						// Only the low byte is read. Script bits are ORed in and never cleared, so
						// an earlier superscript bit stays if a later entry says subscript.
						Font.Style |= GetScript((ushort)aData[pos]);
						break;								
					case 28: //Italic.
						RadFontProp(aData, pos, TFlxFontStyles.Italic);
						break;
					case 29: //StrikeOut.
						RadFontProp(aData, pos, TFlxFontStyles.Strikeout);
						break;
					case 30: //Outline.
						RadFontProp(aData, pos, TFlxFontStyles.Outline);
						break;
					case 31: //Shadow.
						RadFontProp(aData, pos, TFlxFontStyles.Shadow);
						break;
					case 32: //Condense.
						RadFontProp(aData, pos, TFlxFontStyles.Condense);
						break;
					case 33: //Extend.
						RadFontProp(aData, pos, TFlxFontStyles.Extend);
						break;
					case 34: //Charset.
						EnsureFont();
						Font.CharSet = aData[pos];
						ApplyFont.CharSet = true;
						break;
					case 35: //Family
						EnsureFont();
						Font.Family = aData[pos];
						ApplyFont.Family = true;
						break;
					case 36: //Size
						EnsureFont();
						Font.Size20 = BitOps.GetInt32(aData, pos);
						ApplyFont.Size20 = true;
						break;
					case 37: //Scheme
						EnsureFont();
						Font.Scheme = GetScheme(aData[pos]);
						ApplyFont.Scheme = true;
						break;
					case 38: //Numfmt
						int fl = BitOps.GetWord(aData, pos);
						fname = Encoding.Unicode.GetString(aData, pos + 2, fl * 2);
						break;
					case 41: //Numfmtindex
						fsize = BitOps.GetWord(aData, pos);
						break;
					case 42: //Relative indent:
						Align.RelativeIndent = BitOps.GetWord(aData, pos);
						ApplyAlign.RelativeIndent = true;
						break;
					case 43: //locked
                        Protection.Locked = GetBool(aData[pos]);
						ApplyProtection.Locked = true;
						break;
					case 44: //hidden
                        Protection.Hidden = GetBool(aData[pos]);
						ApplyProtection.Hidden = true;
						break;
				}
                // Skips whatever part of the entry the case above did not consume, which also
                // steps past ids that have no case.
                pos += size - 4;

			}

            // Stops are attached only when the pattern really is a gradient and the gradient data
            // could be parsed; otherwise they are discarded.
            if (Fill.Pattern == TFlxPatternStyle.Gradient && Fill.Gradient != null)
			{
				Fill.Gradient.Stops = stops.ToArray();
			}

			// A number format is created only when a name was read and the index is below 164;
			// otherwise Format keeps its previous value.
			if (!string.IsNullOrEmpty(fname) && fsize < 164)
			{
				Format = new TFormatRecord(fname, fsize, true, "");
			}
		}

		private void RadFontProp(byte[] aData, int st, TFlxFontStyles fs)
		{
			EnsureFont();
			// Any nonzero byte turns the style on and zero turns it off. In both cases the style
			// is marked as applied.
			if (GetBool(aData[st])) Font.Style |= fs;
			else Font.Style &= ~fs;

			ApplyFont.StyleEx |= fs;
		}


		private static bool GetBool(byte p)
		{
			if (p == 0) return false;
			return true;
		}

		private static TFlxOneBorder GetBorder(byte[] aData, int st)
		{
			// The color block is at the start of the entry, with the border style word 12 bytes
			// after it.
			return new TFlxOneBorder(GetBorderStyle(aData, st + 12), GetColor(aData, st));
		}

        private static TFlxBorderStyle GetBorderStyle(byte[] aData, int st)
        {
            return (TFlxBorderStyle)BitOps.GetWord(aData, st);
        }


		private static TExcelColor GetColor(byte[] aData, int st)
		{
            // The offsets match GetXPPropColor's block: the index or theme byte at 2, the tint
            // word at 6 and the swapped RGB at 10. The type comes from the upper bits of byte 0.
            return TExcelColor.FromBiff8(aData, 6, st + 2, st + 6, st + 10, true, aData[st] >> 1);
		}

		#region ICopyable Members

		public override bool Equals(object obj)
		{
			// Checks run part by part and stop at the first mismatch. Font, fill and borders
			// compare only the parts their apply flags select.
			TDXFRecord o2 = obj as TDXFRecord;
			if (o2 == null) return false;
			
			if (!FontEquals(o2)) return false;
			if (!object.Equals(Format, o2.Format)) return false;
			if (!FillEquals(o2)) return false;
			if (Align != o2.Align) return false;
			if (ApplyAlign != o2.ApplyAlign) return false;
			if (!BordersEquals(o2)) return false;
			if (!object.Equals(ApplyBorders, o2.ApplyBorders)) return false;
			if (!OutsideBordersEquals(o2)) return false;
			if (Protection != o2.Protection) return false;
			if (ApplyProtection != o2.ApplyProtection) return false;
            if (!object.Equals(FutureStorage, o2.FutureStorage)) return false;
			return true;
		}

		private bool BordersEquals(TDXFRecord o2)
		{
			// Apply flags are compared first, so the side-by-side comparison runs only when both
			// records apply the same sides.
			if (!BordersApplyEquals(o2)) return false;
			if (Borders == null)
				return o2.Borders == null;
			else
				return (Borders_EqualsWithApply(o2.Borders, o2.ApplyBorders));
		}


		private bool FillEquals(TDXFRecord o2)
		{
			// Fills are equal when both apply the same parts and those parts match; values behind
			// unset flags are ignored.
			if (ApplyFill != o2.ApplyFill) return false;
			return (Fill_EqualsWithApply(o2.Fill, o2.ApplyFill));
		}

        private bool FontEquals(TDXFRecord o2)
        {
            // Font values are compared only where this record's ApplyFont marks them applied.
            if (!FontApplyEquals(o2)) return false;
            if (Font == null)
                return o2.Font == null;
            else
                return (Font_EqualsWithApply(o2.Font, ApplyFont));
        }

        internal int Fill_GetHashCodeWithApply(TCondFmtApplyFill applyFill)
        {
            int patHash = 0;
            int gradHash = 0;
            int fgHash = 0;
            int bgHash = 0;
            // Only applied parts add to the hash. A pattern of None returns right away, so colors
            // left over in that fill do not change the hash.
            if (applyFill.Pattern)
            {
                patHash = Fill.Pattern.GetHashCode();
                if (Fill.Pattern == TFlxPatternStyle.None) return patHash;
                if (Fill.Gradient != null)
                    gradHash = Fill.Gradient.GetHashCode();
            }

            if (applyFill.FgColor)
                fgHash = Fill.FgColor.GetHashCode();

            if (applyFill.BgColor)
                bgHash = Fill.BgColor.GetHashCode();

            return HashCoder.GetHash(patHash, gradHash, fgHash, bgHash);

        }
        
        internal bool Borders_EqualsWithApply(TFlxBorders other, TFlxApplyBorders applyBorders)
        {
            // Without apply flags the comparison fails outright. Otherwise only the applied sides,
            // the diagonal and the diagonal style are compared; inside borders are not checked
            // here.
            if (applyBorders == null) return false;
            if (applyBorders.Left && !(Borders.Left == other.Left)) return false;
            if (applyBorders.Top && !(Borders.Top == other.Top)) return false;
            if (applyBorders.Right && !(Borders.Right == other.Right)) return false;
            if (applyBorders.Bottom && !(Borders.Bottom == other.Bottom)) return false;
            if (applyBorders.Diagonal && !(Borders.Diagonal == other.Diagonal)) return false;
            if (applyBorders.DiagonalStyle && !(Borders.DiagonalStyle == other.DiagonalStyle)) return false;
            return true;
        }

		#endregion

        #region I3DCloneable Members

        public override int GetHashCode()
        {
            // Parts that are absent or empty add 0, and font, border and fill hashes cover only
            // their applied parts, in line with the apply-aware comparisons in Equals.
            return HashCoder.GetHashObj(
                (Font != null) ? Font_GetHashCodeWithApply(ApplyFont) : 0, 
                ApplyFont != null && !ApplyFont.IsEmpty ? ApplyFont.GetHashCode() : 0,
                Format != null ? Format.GetHashCode() : 0,
                Borders != null ? Borders_GetHashCodeWithApply(ApplyBorders) : 0,
                ApplyBorders != null && !ApplyBorders.IsEmpty ? ApplyBorders.GetHashCode() : 0,
                (InsideBorders != null && !InsideBorders.IsEmpty()) ? InsideBorders.GetHashCode() : 0,
                Fill_GetHashCodeWithApply(ApplyFill),
                ApplyFill.GetHashCode(),
                Align,
                ApplyAlign,
                Protection,
                ApplyProtection,
                FutureStorage);
        }



        #endregion

        internal void ModifyBorders(TFlxBorders aBorders)
        {
            // Copies only the applied outer sides onto aBorders, leaving every other side as it
            // was. Diagonals are not copied, and both ApplyBorders and Borders must be non-null.
            if (ApplyBorders.Left)
            {
                aBorders.Left = Borders.Left;
            }

            if (ApplyBorders.Top)
            {
                aBorders.Top = Borders.Top;
            }

            if (ApplyBorders.Right)
            {
                aBorders.Right = Borders.Right;
            }

            if (ApplyBorders.Bottom)
            {
                aBorders.Bottom = Borders.Bottom;
            }

        }

        internal void ModifyFont(TFlxFont aFont)
        {
            // Lays the applied parts over aFont and keeps the rest. Font and ApplyFont must both
            // be set, and name, charset, family and scheme are never copied.
            if (ApplyFont.Size20) aFont.Size20 = Font.Size20;
            // Bold and italic share one check and are always copied together, each set or cleared
            // to match this record's style.
            if (ApplyFont.HasStyleBoldAndItalic())
            {
                if ((Font.Style & TFlxFontStyles.Bold) != TFlxFontStyles.None) aFont.Style = aFont.Style | TFlxFontStyles.Bold; else aFont.Style = aFont.Style & ~TFlxFontStyles.Bold;
                if ((Font.Style & TFlxFontStyles.Italic) != TFlxFontStyles.None) aFont.Style = aFont.Style | TFlxFontStyles.Italic; else aFont.Style = aFont.Style & ~TFlxFontStyles.Italic;
            }

            if (ApplyFont.HasStyleStrikeout())
            {
                if ((Font.Style & TFlxFontStyles.Strikeout) != TFlxFontStyles.None) aFont.Style = aFont.Style | TFlxFontStyles.Strikeout; else aFont.Style = aFont.Style & ~TFlxFontStyles.Strikeout;
            }

            if (ApplyFont.HasStyleSubSuperscript())
            {
                if ((Font.Style & TFlxFontStyles.Superscript) != TFlxFontStyles.None) aFont.Style = aFont.Style | TFlxFontStyles.Superscript; else aFont.Style = aFont.Style & ~TFlxFontStyles.Superscript;
                if ((Font.Style & TFlxFontStyles.Subscript) != TFlxFontStyles.None) aFont.Style = aFont.Style | TFlxFontStyles.Subscript; else aFont.Style = aFont.Style & ~TFlxFontStyles.Subscript;
            }

            if (ApplyFont.Underline) aFont.Underline = Font.Underline;
            if (ApplyFont.Color) aFont.Color = Font.Color;
        }
	}
}
