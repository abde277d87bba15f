/*
 * Typed views over binary chart records: each class hands its id, raw bytes and continue record to
 * TxChartBaseRecord, then exposes fields by reading fixed offsets of Data through GetWord,
 * GetCardinal or BitConverter. A few constructors rewrite bytes of Data as soon as the record is
 * built, so later readers see the patched values. The legend record looks through child records
 * for layout, frame and other data to choose its legend type, overlap and position. The
 * shape-properties record parses an XML stream embedded in its bytes on first access and caches
 * the result. TDrawingCRC supplies the table-driven CRC that record uses to check a byte array
 * against its stored value.
 */
using System;

using System.IO;
using FlexCel.Core;


namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Value-axis range view: five 8-byte doubles sit back to back at offsets 8, 16, 24, 32 and 40,
	/// followed by a 16-bit options word at 48; bytes 0 to 7 are not read here.
	/// </summary>
	internal class TChartValueRangeRecord: TxChartBaseRecord
	{
		internal TChartValueRangeRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
		}

		internal double Min { get {return BitConverter.ToDouble(Data, 08); }}
		internal double Max { get {return BitConverter.ToDouble(Data, 16); }}
		internal double Major { get {return BitConverter.ToDouble(Data, 24); }}
		internal double Minor { get {return BitConverter.ToDouble(Data, 32); }}
		internal double CrossValue { get {return BitConverter.ToDouble(Data, 40); }}
		/// <summary>
		/// The only settable field in this record; the setter writes the word straight back into
		/// Data at offset 48.
		/// </summary>
		internal int AxisOptions
		{ 
			get { return GetWord(48); }
			set { SetWord(48, value); }
		}
	}

	internal class TChartAxisParentRecord: TxChartBaseRecord
	{
		internal TChartAxisParentRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
		}

		internal int Index {get {return GetWord(0); }}
		/// <summary>
		/// Each 16-bit value at offsets 8, 12, 16 and 20 is divided by 65536.0 to give a fraction
		/// of the chart; for example a stored 16384 becomes 0.25.
		/// </summary>
		internal TChartRelativeRectangle RectAsCalculatedByExcel 
		{
			get
			{ 
				return new TChartRelativeRectangle(TChartLayoutMode.Factor, TChartLayoutMode.Factor, TChartLayoutMode.Factor, TChartLayoutMode.Factor,
					GetInt16(8)/65536.0, 
					GetInt16(12)/65536.0,
					GetInt16(16)/65536.0,
					GetInt16(20)/65536.0);
			}
		}
	}
	
	internal class TChartChartFormatRecord: TxChartBaseRecord
	{
		internal TChartChartFormatRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
			// The loop visits 22, 24 and 26 but skips 24, which ZOrder reads, so only bytes 22 and
			// 26 become 1. Bit 0x08 of byte 28 is then cleared and bytes 30, 32 and 34 are set to
			// 5, all in the array passed in.
			for (int i = 22; i < 28; i += 2) if (i != 24) Data[i] = (byte)0x01;
			Data[28] &= (byte)0xF7;
			for (int i = 30; i < 36; i += 2) Data[i] = 0x05;
		}

		/// <summary>
		/// Bit 0x0002 of the word at offset 20.
		/// </summary>
		internal bool ChangeColorsOnEachSeries {get {return (GetWord(20) & 0x0002) == 0x0002; }}
		internal int ZOrder {get {return GetWord(24); }}
		
	}

	/// <summary>
	/// Seven consecutive 16-bit words starting at offset 0, one for each property below.
	/// </summary>
	internal class TChart3DRecord: TxChartBaseRecord
	{
		internal TChart3DRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
		}

		internal int Rotation {get {return GetWord(0); }}
		internal int Elevation {get {return GetWord(2); }}

		internal int Distance {get {return GetWord(4); }}
		internal int Height {get {return GetWord(6); }}
		internal int Depth {get {return GetWord(8); }}
		internal int Gap {get {return GetWord(10);}}
		internal int OptionFlags {get {return GetWord(12);}}

	}


	internal class TChartLegendRecord: TxChartBaseRecord
	{
		/// <summary>
		/// Child layout record, cached by EnsureLayout12 after the first successful lookup.
		/// </summary>
		[Borrower]
		private TCrtLayout12Record Layout12;

		internal TChartLegendRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
		}
		
		/// <summary>
		/// Returns true once a layout child has been found and cached. When none exists the field
		/// stays null, so each call searches the children again and returns false.
		/// </summary>
		private bool EnsureLayout12()
		{
			if (Layout12 != null) return true;
			Layout12 = FindRec<TCrtLayout12Record>();
			if (Layout12 == null) return false;

			return true;
		}

		/// <summary>
		/// Four 32-bit values at offsets 0, 4, 8 and 12, read as fixed point by Position.
		/// </summary>
		internal long xPos {get {return GetCardinal(0); }}
		internal long yPos {get {return GetCardinal(4); }}
		internal long xSize {get {return GetCardinal(8); }}
		internal long ySize {get {return GetCardinal(12); }}

		/// <summary>
		/// The layout record's legend type is used only when that child exists and its CRC check
		/// passes; in any other case the legend type comes from GetOldLegendType.
		/// </summary>
		internal int LegendType(TChartChartRecord chart)
		{
			if (!EnsureLayout12()) return GetOldLegendType();
			if (!Layout12.CheckCRCLegend()) return GetOldLegendType();
			return Layout12.LegendType();
		}

		/// <summary>
		/// A frame child with bit 8 set in its option flags reports a shadowed legend; otherwise
		/// the raw byte at offset 16 is the type.
		/// </summary>
		byte GetOldLegendType()
		{
			TChartFrameRecord frame = FindRec<TChartFrameRecord>();
			if ((frame != null) && ((frame.OptionFlags() & 8) == 8)) return (byte)TChartLegendType.ShadowedLegend;
			return Data[16];
		}

		internal bool CanOverlap(TChartChartRecord chart)
		{
			//We cannot use caption or plotarea to check this, the excel must
			//have changed the collapsed flag somewhere else, because lots of files
			//Have the flag changed and the layout of the plotarea does not match the flag.
			for (int i = 0; i < Children.Count; i++)
			{
				// The first child of this kind that matches the chain type, the chain size and the
				// marker bytes tested below decides the result on its own. Its byte 10 being zero
				// means overlap is allowed.
				TCrtMlFrtRecord mlfrt = Children[i] as TCrtMlFrtRecord;
				if (mlfrt != null && mlfrt.ChainSize >= 1 && mlfrt.ChainType == 1)
				{
					if (mlfrt.Data[0] == 0x78 && BitConverter.ToUInt16(mlfrt.Data, 2) == 0x17F1)
					{
						return mlfrt.Data[10] == 0x00;
					}
				}
			}

			// With no matching child, only a custom legend type allows overlap.
			if (LegendType(chart) == (byte)TChartLegendType.CustomLegend) return true;

			return false;

		}

		/// <summary>
		/// AutoPosX and AutoPosY mask this word with the TAutoMode bits, so each returns nonzero
		/// when its bit is set and 0 otherwise.
		/// </summary>
		internal int Flags { get { return GetWord(18); } }
		public int AutoPosX { get {return Flags & TAutoMode.PosX; } }
		public int AutoPosY { get {return Flags & TAutoMode.PosY; } }

		public TChartRelativeRectangle Position()
		{
			// Each value is 16.16 fixed point; for example an xPos of 32768 gives 0.5.
			return new TChartRelativeRectangle(TChartLayoutMode.Factor, TChartLayoutMode.Factor, TChartLayoutMode.Factor, TChartLayoutMode.Factor, xPos/65536.0, yPos/65536.0, xSize/65536.0, ySize/65536.0);
		}


		/// <summary>
		/// Returns null when there is no layout child. Unlike LegendType, this path does not check
		/// the CRC first.
		/// </summary>
		public TChartRelativeRectangle? PositionZeroBased()
		{
			if (!EnsureLayout12()) return null;
			return Layout12.GetLegendRectangle();
		}

	}

	internal class TChartLegendXnRecord: TxChartBaseRecord
	{
		internal TChartLegendXnRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
		}

		/// <summary>
		/// Deletion is bit 0x4000 of word 0, and custom formatting is bit 0x0002 of word 2. The
		/// Int16 cast in SeriesId makes a stored 0xFFFF read as -1.
		/// </summary>
		internal bool EntryDeleted { get {return (GetWord(0) & 0x4000) > 0; }}
		internal bool EntryFormatted { get {return (GetWord(2) & 0x0002) > 0; }}
		internal int SeriesId { get { return (Int16)GetWord(4); } } //This is the order of the series data record in the chart, not the numbered series given by the settings of the chart.

		/// <summary>
		/// Text options are looked up only when the entry is flagged as formatted and a text child
		/// exists; otherwise they stay null and only the deleted flag is passed on.
		/// </summary>
		internal TLegendEntryOptions GetLegendOptions(ExcelFile xls, double FontScale)
		{
			TChartTextOptions textOptions = null;
			if (EntryFormatted)
			{
				TChartTextRecord text;
				if (Children.FindRec<TChartTextRecord>(out text))
				{
					textOptions = text.GetTextOptions(xls, FontScale);
				}
			}
			return new TLegendEntryOptions(EntryDeleted, textOptions);
		}


	}

	internal class TChartDataFormatRecord: TxChartBaseRecord
	{
		internal TChartDataFormatRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
		}

		/// <summary>
		/// A stored 0xFFFF is returned as -1; any other value is returned unchanged.
		/// </summary>
		internal int PointNumber {get { int p = GetWord(0); if (p==0xFFFF) return -1; return p; }}
		/// <summary>
		/// This is the index of the series in the data record. This is not a series number.
		/// </summary>
		internal int SeriesIndex
		{
			//0-based
			get { return GetWord(2); } 
			set { SetWord(2, value);}
		}

		/// <summary>
		/// This is the series number.
		/// </summary>
		internal int SeriesNumber 
		{
			get { return GetWord(4); } 
		}

	}

	internal class TChartAreaFormatRecord: TxChartBaseRecord
	{
		internal TChartAreaFormatRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
		}
		/// <summary>
		/// The checked casts throw an OverflowException if a stored 32-bit color exceeds
		/// int.MaxValue.
		/// </summary>
		internal int ForeColor {get {return checked ((int)GetCardinal(0));}}
		internal int BackColor {get {return checked ((int)GetCardinal(4));}}
		internal int Pattern {get {return GetWord(8); }}
		internal int Flags {get {return GetWord(10); }}
		internal int ForeColorIndex {get {return GetWord(12); }}
		internal int BackColorIndex {get {return GetWord(14); }}
		/// <summary>
		/// Rounded corners come from bit 0x04 of byte 20, not from the Flags word.
		/// </summary>
		internal bool FrameRoundedCorners { get { return (Data[20] & 0x04) > 0; } }
	}

	internal class TChartLineFormatRecord: TxChartBaseRecord
	{
		internal TChartLineFormatRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
			// If bit 0 of byte 26 is set, the color index word at 10 is overwritten with 0xFFFF.
			// Otherwise a 0xFFFF at word 12 sets bit 0 of byte 27, so the two flags are reconciled
			// when the record loads.
			if ((Data[26] & 0x01) > 0)
			{
				SetWord(10, 0xFFFF); //xlLineStyleNotAccess
			}
			else
			{
				if (GetWord(12) == 0xFFFF) //xlAutomatic)
				{
					Data[27] |= 0x01; //auto color.
				}
			}
		}
		internal int LineColor {get {return checked ((int)GetCardinal(0));}}
		internal TChartLineStyle LineStyle {get {return (TChartLineStyle)GetWord(4); }}
		internal int WeightRaw {get {return GetWord(6); }}
		internal int Weight
		{
			get
			{

				// The raw word is cast to Int16 before it is matched, so stored values are
				// compared as signed numbers.
				TChartLineWeight weight=(TChartLineWeight)(Int16)GetWord(6);
				switch (weight)
				{
					// Widths are multiples of 9525. Hairline uses integer division and yields
					// 4762, and any weight not listed yields 12700.
					case TChartLineWeight.Hairline: return 9525/2;
					case TChartLineWeight.Thin: return 9525;
					case TChartLineWeight.Medium: return 2*9525;
					case TChartLineWeight.Thick: return 3*9525;
					default: return 12700;
				}
			}
		}
		internal int Flags {get {return GetWord(8); }}
		internal int LineColorIndex {get {return GetWord(10); }}
		internal ChartLineOptions GetLineFormat()
		{
			// The line is drawn unless the style is None. The dash pattern comes from GetDashStyle
			// and the color comes from ColorFromLong of the raw color.
			return new ChartLineOptions(new TShapeLine((LineStyle == TChartLineStyle.None)? false: true,
				new TLineStyle(new TSolidFill(ColorFromLong(LineColor)), Weight, null, null, null, GetDashStyle(LineStyle), null, null, null, null)));
		}
		private static TLineDashing? GetDashStyle(TChartLineStyle lineStyle)
		{
			switch (lineStyle)
			{
				case TChartLineStyle.Solid:
					return TLineDashing.Solid;
				case TChartLineStyle.Dash:
					return TLineDashing.Dash;
				case TChartLineStyle.Dot:
					return TLineDashing.Dot;
				case TChartLineStyle.DashDot:
					return TLineDashing.DashDot;
				case TChartLineStyle.DashDotDot:
					return TLineDashing.DashDotDot;
				// None and the three gray styles have no dash pattern of their own and fall back
				// to solid, as does any unlisted value.
				case TChartLineStyle.None:
				case TChartLineStyle.DarkGray:
				case TChartLineStyle.MediumGray:
				case TChartLineStyle.LightGray:
				default:
					return TLineDashing.Solid;
			}
		}

		public ChartSeriesLineOptions GetSeriesLineFormat()
		{
			// Builds the same line as GetLineFormat and adds bit 0x0002 of Flags as the extra
			// series option.
			return new ChartSeriesLineOptions(new TShapeLine((LineStyle == TChartLineStyle.None)? false: true,
				new TLineStyle(new TSolidFill(ColorFromLong(LineColor)), Weight, null, null, null, GetDashStyle(LineStyle), null, null, null, null)),
				((Flags & 0x0002) > 0));
		}
	}

	internal class TChartAxisLineFormatRecord: TxChartBaseRecord
	{
		internal TChartAxisLineFormatRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
		}
		internal int AxisType {get {return GetWord(0); }}

	}

	internal class TChartTickRecord: TxChartBaseRecord
	{
		internal TChartTickRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
		}

		/// <summary>
		/// Four single-byte fields, followed by a 32-bit color at offset 4 and a 16-bit rotation at
		/// offset 8.
		/// </summary>
		internal byte MajorType {get {return Data[0]; }}
		internal byte MinorType {get {return Data[1]; }}
		internal byte LabelPosition {get {return Data[2]; }}
		internal byte BackgroundMode {get {return Data[3]; }}
		internal long LabelColor { get { return GetCardinal(4); } }
		internal int Rotation { get { return GetWord(8); } } //in degrees * 256;
	}

	internal class TChartAttachedLabelRecord: TxChartBaseRecord
	{
		internal TChartAttachedLabelRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
		}

		/// <summary>
		/// Four independent flag bits of word 0; any combination can be set.
		/// </summary>
		internal bool ShowValue {get {return (GetWord(0) & 0x0001) > 0; }}
		internal bool ShowPercent {get {return (GetWord(0) & 0x0002) > 0; }}
		internal bool ShowCategory {get {return (GetWord(0) & 0x0004) > 0; }}
		internal bool ShowBubbleSizes {get {return (GetWord(0) & 0x0008) > 0; }}

	}

	internal class TChartShapePropsStreamRecord : TxChartBaseRecord
	{
		/// <summary>
		/// Set at the start of Parse, so parsing runs at most once even when it returns early
		/// because Data is too short.
		/// </summary>
		bool Parsed = false;
		internal int FObjectContext;
		bool FHasAutoFillColors;
		bool FHasAutoLineColors;
		TObjectProperties FObjProps;
		public TChartShapePropsStreamRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
			
		}

		/// <summary>
		/// The same context word is read in three ways; the caller picks the method that matches
		/// the kind of object the record belongs to.
		/// </summary>
		public TObjectOptContextSeries ObjectContextSeries(ExcelFile xls)
		{
			if (!Parsed) Parse(xls);
			switch (FObjectContext)
			{
				case 0:
					return TObjectOptContextSeries.None;
				case 1:
					return TObjectOptContextSeries.Series;
				default:
					return TObjectOptContextSeries.Other;
			}
		}
		public TObjectOptContextAxis ObjectContextAxis(ExcelFile xls)
		{
			if (!Parsed) Parse(xls);
			switch (FObjectContext)
			{
				case 0:
					return TObjectOptContextAxis.Axis;
				case 1:
					return TObjectOptContextAxis.XAxis;
				case 2:
					return TObjectOptContextAxis.YAxis;
				case 3:
					return TObjectOptContextAxis.ZAxis;
				default:
					return TObjectOptContextAxis.Other;
			}
		}
		/// <summary>
		/// Every value above 3 falls to the default and reads as gridlines.
		/// </summary>
		public TObjectOptContextOther ObjectContextOther(ExcelFile xls)
		{
			if (!Parsed) Parse(xls);
			switch (FObjectContext)
			{
				case 0:
					return TObjectOptContextOther.Borders;
				case 1:
					return TObjectOptContextOther.ChartArea;
				case 2:
					return TObjectOptContextOther.Legend;
				case 3:
					return TObjectOptContextOther.PlotArea;
				default:
					return TObjectOptContextOther.Gridlines;
			}
		}

		public bool HasAutoFillColors(ExcelFile xls)
		{
			if (!Parsed) Parse(xls);
			return FHasAutoFillColors;
		}

		public bool HasAutoLineColors(ExcelFile xls)
		{
			if (!Parsed) Parse(xls);
			return FHasAutoLineColors;
		}

		public TObjectProperties ObjProps(ExcelFile xls)
		{
			if (!Parsed) Parse(xls);
			return FObjProps;
		}


		void Parse(ExcelFile xls)
		{
			Parsed = true;
			// Records shorter than 46 bytes leave every field at its default: context 0, both auto
			// flags false and no object properties.
			if (Data.Length < 46) return;
			FObjectContext = GetWord(40);
			FHasAutoFillColors = false;
			FHasAutoLineColors = false;
			FObjProps = null;

			// The embedded stream needs at least 76 bytes in Data: the 46-byte lead, 10 header
			// bytes and 20 bytes of content.
			if (Data.Length < 46+10+20) return; //10 has the record id, rec size, cd & csize, record starts at 46

			int recSize = GetWord(42);

			// The stream starts at offset 46, and its length is the smaller of the declared size
			// and the bytes left after the 10-byte header. For example, with 100 bytes and a
			// declared size of 60 the length is min(44, 60) = 44.
			using (Stream stream = new MemoryStream(Data, 46, Math.Min(Data.Length - 46 - 10, recSize)))
			using (TOpenXmlReader reader = TOpenXmlReader.CreateFromSimpleStream(stream, false))
			{
				// Moves the reader to the first tag before the loader reads the shape properties.
				bool noMore = reader.NextTag();
				TXlsxDrawingLoader loader = new TXlsxDrawingLoader(reader, xls, null, null);
				FObjProps = new TObjectProperties();
				FObjProps.ShapeOptions = new TShapeProperties();
				FObjProps.ShapeOptions.ShapeOptions = new TShapeOptionList();

				loader.ReadSpPr(FObjProps, TSpPrType.ShapeData);
				// A color counts as automatic when the parsed XML gave no fill or line, or gave
				// one without a style.
				FHasAutoFillColors = FObjProps.ShapeFill == null || FObjProps.ShapeFill.FillStyle == null;
				FHasAutoLineColors = FObjProps.FShapeLine == null || FObjProps.FShapeLine.LineStyle == null;
			}
		}

		internal TLineStyle FillLine(ExcelFile aPalette)
		{
			// Calling ObjProps here forces the parse, so FObjProps can be read directly
			// afterwards.
			if (ObjProps(aPalette) == null) return null;
			if (FObjProps.FShapeLine == null) return null;
			TLineStyle line = FObjProps.FShapeLine.LineStyle;
			return line;
		}

		internal TFillStyle Fill(ExcelFile aPalette)
		{
			if (ObjProps(aPalette) == null) return null;
			if (FObjProps.FShapeFill == null) return null;
			TFillStyle fill = FObjProps.FShapeFill.GetFill(aPalette);
			return fill;
		}

		/// <summary>
		/// Copies the parsed line and fill into the marker options and leaves any part that was not
		/// parsed as it was.
		/// </summary>
		internal void FillMarker(ChartSeriesMarkerOptions MarkerOptions, ExcelFile aPalette)
		{
			if (MarkerOptions == null)return;
			if (ObjProps(aPalette) == null) return;

			if (FObjProps.FShapeLine != null)
			{
				TLineStyle line = FillLine(aPalette);
				if (line != null)
					MarkerOptions.LineFormat = new ChartLineOptions(new TShapeLine(line != null, line)); 
			}
			
			if (FObjProps.FShapeFill != null)
			{
				if (FObjProps.FShapeFill.HasFill)
				{
					// When both the old and the new fill are pictures, the old picture data and
					// dpi are kept, and the rotation, source rectangle and fill mode are taken
					// from the parsed fill.
					if (MarkerOptions.Fill != null && MarkerOptions.Fill.FillStyleType == FillStyleType.BlipFill && FObjProps.FShapeFill.FillStyle.FillStyleType == FillStyleType.BlipFill)
					{
						TBlipFill newFill = (TBlipFill)FObjProps.FShapeFill.FillStyle;
						TBlipFill oldFill = (TBlipFill)MarkerOptions.Fill;
						MarkerOptions.Fill = new TBlipFill(oldFill.Dpi, newFill.RotateWithShape,
							new TBlip(oldFill.Blip.CompressionState, oldFill.Blip.PictureData, oldFill.Blip.ImageFileName, oldFill.Blip.ContentType, oldFill.Blip.BlipTransforms,
							oldFill.Blip.PhotoLayer, oldFill.Blip.FutureStorage, oldFill.Blip.SVGBlip), newFill.SourceRect, newFill.FillMode);
					}
					else
						MarkerOptions.Fill = FObjProps.FShapeFill.FillStyle;

				}
			}
		}

		/// <summary>
		/// Computes the CRC of the given bytes from a seed of 0 and compares it with the 32-bit
		/// value stored at offset 10.
		/// </summary>
		public bool CheckCRC(byte[] bytes)
		{
			uint crc = TDrawingCRC.CRC(0, bytes);
			return crc == GetCardinal(10);
		}
	}

	/// <summary>
	/// Table-driven CRC-32 that works most significant bit first, using the CRC-32 generator
	/// polynomial in its unreflected form, with no final XOR. The table is built once, when the
	/// class is initialized.
	/// </summary>
	static class TDrawingCRC
	{
		static readonly uint[] Cache = InitCRCCache();
	    /// <summary>
	    /// Computes the CRC of all the bytes in array b, starting from CRCValue0.
	    /// </summary>
	    public static uint CRC(uint CRCValue0, byte[] b)
	    {
	        uint CRCValue = CRCValue0;
	        for (int j = 0; j < b.Length; j += 1)
	        {
	            // The table index is the current CRC's top byte XORed with the next input byte.
	            // For example, from CRC 0 and byte 0x01 the index is 1, and the CRC becomes
	            // Cache[1], which is 0x04C11DB7.
	            byte Index = (byte)(((((ulong)CRCValue) ^ (((ulong)b[j]) << 24)) >> 24) & 0xFF);
	            CRCValue <<= 8;
	            CRCValue ^= Cache[Index];
	        }
	        return CRCValue;
	    }

	    private static uint[] InitCRCCache()
	    {
	        uint dwPolynomial = 0x04C11DB7;
	        uint[] Cache = new uint[0x100];
	        for (uint i = 0; i <= 0xFF; i += 0x01)
	        {
	            // Each table entry is its index moved into the top byte and then shifted through
	            // eight steps, XORing in the polynomial whenever a set bit leaves the top.
	            uint CRCValue = (uint)i << 24;

	            for (byte j = 8; j > 0; j--)
	            {
	                if ((CRCValue & 0x80000000) > 0)
	                {
	                    CRCValue <<= 1;
	                    CRCValue ^= dwPolynomial;
	                }
	                else
	                {
	                    CRCValue <<= 1;
	                }
	            }

	            CRCValue &= 0xFFFFFFFF;

	            Cache[i] = CRCValue;
	        }
	        return Cache;

	    }
	}

	/// <summary>
	/// Words at offsets 0, 2, 4 and 8 are exposed; the word at offset 6 is not read here.
	/// </summary>
	internal class TChartCatSerRangeRecord: TxChartBaseRecord
	{
		internal TChartCatSerRangeRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
		}

		internal int CatCross {get {return GetWord(0); }}
		internal int LabelFrequency {get {return GetWord(2); }}
		internal int TickFrequency {get {return GetWord(4); }}
		internal int Flags {get {return GetWord(8); }}
	}

	internal class TChartPieFormatRecord: TxChartBaseRecord
	{
		internal TChartPieFormatRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
		}

		internal int PercentSliceDistance {get {return GetWord(0); }}
	}

	internal class TChartMarkerFormatRecord: TxChartBaseRecord
	{
		internal TChartMarkerFormatRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
		}
		/// <summary>
		/// Only the low 24 bits are kept, so these checked casts cannot overflow; for example,
		/// 0xFF00FF00 becomes 0x00FF00.
		/// </summary>
		internal int ForeColor {get {return checked ((int)(GetCardinal(0) & 0xFFFFFF));}}
		internal int BackColor {get {return checked ((int)(GetCardinal(4) & 0xFFFFFF));}}
		internal int MarkerType {get {return GetWord(8); }}
		internal int Flags {get {return GetWord(10); }}
		internal int ForeColorIndex {get {return GetWord(12); }}
		internal int BackColorIndex {get {return GetWord(14); }}
		internal int MarkerSize {get {return GetWord(16); }}
		public ChartLineOptions GetLineOptions()
		{
			// The marker outline is always visible and solid, 9525 wide, and drawn in ForeColor.
			return new ChartLineOptions(new TShapeLine(true,
				new TLineStyle(new TSolidFill(ColorFromLong(ForeColor)), 
				9525,//Excel forces hairline, it does not store a width, 
				null, null, null, TLineDashing.Solid, null, null, null, null)));
		}
	}

	/// <summary>
	/// Exposes a single 16-bit flags word at offset 0.
	/// </summary>
	internal class TChartSerFmtRecord: TxChartBaseRecord
	{
		internal TChartSerFmtRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
			: base(aId, aData, aContinueRec)
		{
		}
		internal int Flags {get {return GetWord(0); }}
	}

}
