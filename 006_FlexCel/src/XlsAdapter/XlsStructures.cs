/*
 * Keeps the workbook's cell and style format records, their extension and checksum records, and
 * its font records. TXFRecordList keeps a dictionary from each record's contents to its position,
 * so an equal format can be found without a scan. OnAdd, OnDelete and UpgradeCache keep those
 * positions in step as the list changes. Any change to a stored record must go through
 * InvalidateCache, because the record's hash is its dictionary key. Fonts are read from and
 * written to fixed byte layouts by TFontDat, and TFontRecord compares them by value so equal fonts
 * can be matched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	#region XF records
		/// <summary>
		/// Maps an XF record, by its Equals and GetHashCode, to its position in the owning list.
		/// </summary>
		internal class TSortedXFCache: Dictionary<TXFRecord, int>
		{
		public TSortedXFCache(): base()
			{
			}
		}
		internal class TSortedDXFCache: Dictionary<TDXFRecord, int>
		{
		public TSortedDXFCache(): base()
			{
			}
		}


		/// <summary>
		/// The cache holds one position per distinct record value, so when equal records exist only
		/// one of their positions is stored.
		/// </summary>
		internal class TXFRecordList: TBaseRecordList<TXFRecord>
		{
			/// <summary>
			/// Keys hash on record contents, so a record must not change while it is a key here.
			/// </summary>
			private readonly TSortedXFCache FSortedXfCache;
			internal TXFRecordList()
			{
				FSortedXfCache = new TSortedXFCache();
			}

			/// <summary>
			/// When inserting before the end, cached positions at index or above move up one first.
			/// For example, with A:2 and B:3 cached, inserting C at 2 gives A:3, B:4, C:2. A record
			/// appended at the end needs no shift.
			/// </summary>
			internal override void OnAdd(TXFRecord r, int index)
			{
				base.OnAdd (r, index);

				if (index < Count - 1) UpgradeCache(index, 1);

				FSortedXfCache.Remove(r); //for debugging
				FSortedXfCache[r] = index;
			}

			
			/// <summary>
			/// Positions above the deleted slot move down one. The deleted record's entry is
			/// touched only if it points at this slot, because an equal record elsewhere may own
			/// it.
			/// </summary>
			internal override void OnDelete (TXFRecord r, int index)
			{
				base.OnDelete (r, index);
				if (FSortedXfCache.Count == 0) return; //happens when we create a new sheet.

				TXFRecord xf = r;
				// Shifts entries from index + 1 down, so a cached 5 becomes 4 after deleting slot
				// 2.
				if (index <= this.Count) UpgradeCache(index + 1, -1);

				int recIndex;
				if (FSortedXfCache.TryGetValue(xf, out recIndex))
				{
					if (recIndex == index) FSortedXfCache.Remove(xf, this, index);
				}

			}

			/// <summary>
			/// Adds ofs to every cached position at or above Pos. The keys are copied into a list
			/// first because assigning values while enumerating the Keys collection would break the
			/// enumeration. This costs one pass over the whole cache per insert or delete.
			/// </summary>
			private void UpgradeCache(int Pos, int ofs)
			{
				foreach (TXFRecord xf in new List<TXFRecord>(FSortedXfCache.Keys)) 
				{
					if (FSortedXfCache[xf] >= Pos) 
					{
						FSortedXfCache[xf] += ofs;
					}
				}
			}

			/// <summary>
			/// Clears the cache before the base list so no stale positions survive.
			/// </summary>
			public override void Clear()
			{
				FSortedXfCache.Clear();
				base.Clear ();
			}


			/// <summary>
			/// Looks up by value, not by reference. On a miss Index is set to -1 and the method
			/// returns false.
			/// </summary>
			internal bool FindFormat(TXFRecord XF, out int Index)
			{
				if (!FSortedXfCache.TryGetValue(XF, out Index))
				{
					Index = -1;
				}
				return Index >= 0;
			}


			/// <summary>
			/// Appends every source XF after moving its font, number format, borders and patterns
			/// into this workbook's lists.
			/// </summary>
			internal void MergeFromPxlXF(TXFRecordList SourceXFs, int BaseFont, TWorkbookGlobals Globals, TWorkbookGlobals SourceGlobals)
			{
				for (int i = 0; i < SourceXFs.Count; i++)
				{
					TXFRecord xf = SourceXFs[i];
					// Font 0 stays as is, and other indexes are offset by BaseFont. An index
					// reaching 4 or more after the offset moves up one more: with BaseFont 2, font
					// 1 becomes 3, but font 2 becomes 4 and then 5.
					if (xf.FontIndex > 0)
					{
						xf.FontIndex += BaseFont;
						if (xf.FontIndex >= 4) xf.FontIndex++;
					}

					string Format = string.Empty;
					int SourceFormat = xf.FormatIndex;

					// The format string is resolved in the source workbook and added to the
					// destination. The index that AddFormat returns replaces the source index.
					Format = SourceGlobals.Formats.FormatFromPxl(SourceFormat);
					xf.FormatIndex = Globals.Formats.AddFormat(Format);

					xf.MoveBordersAndPatternsToOtherFile(SourceGlobals.Borders, Globals.Borders, SourceGlobals.Patterns, Globals.Patterns);
					Add(xf);
				}			
			}

			/// <summary>
			/// Returns one flag per palette slot, set by each XF through the colours of its font,
			/// border and pattern.
			/// </summary>
			internal bool[] GetUsedColors(int ColorCount, TFontRecordList FontList, TBorderList BorderList, TPatternList PatternList)
			{
				bool[] Used = new bool[ColorCount];

				for (int i = 0, n = Count; i < n; i++)
				{
					this[i].FillUsedColors(Used, FontList, BorderList, PatternList, null, null);
				}
			
				return Used;
			}

			/// <summary>
			/// Collects the colours the XFs use, both their flags and their values in ColorDic,
			/// then writes those values into slots that no XF references.
			/// </summary>
			internal void OptimizeColorPalette(int ColorCount, TWorkbookGlobals Globals, IFlexCelPalette xls)
			{
				bool[] Used = new bool[ColorCount];
				TUsedColorDictionary ColorDic = new TUsedColorDictionary();

				for (int i = 0, n = Count; i < n; i++)
				{
					this[i].FillUsedColors(Used, Globals.Fonts, Globals.Borders, Globals.Patterns, ColorDic, xls);
				}

				using (IEnumerator<int> ICL = ColorDic.GetEnumerator())
			  {
				  // Each unused slot takes the next collected colour. Used slots keep theirs, and
				  // the loop stops when the colours run out.
				  for (int i = 0; i < ColorCount; i++)
				  {
					  if (Used[i]) continue;
					  if (!(ICL.MoveNext())) break;

					  // The enumerator yields ARGB integers.
					  TUIColor UIC = TUIColor.FromArgb(ICL.Current);

					  Globals.SetColorPalette(i, UIC);
				  }
			  }
			}

			/// <summary>
			/// Every XF whose Parent is StyleXF is either detached, by setting Parent to 0, or
			/// re-merged with the changed style. Each change runs inside InvalidateCache so its
			/// cache key stays valid.
			/// </summary>
			internal void UpdateChangedStyleInCellXF(int StyleXF, TXFRecord StyleRecord, bool RemoveParent)
			{
				for (int i = Count - 1; i >= 0; i--)
				{
					if (this[i].Parent == StyleXF) 
						InvalidateCache(i, delegate
														{
															if (RemoveParent) this[i].Parent = 0;
															else this[i].MergeWithParentStyle(StyleRecord);
														});
				}
			}

			/// <summary>
			/// Always throws, since saving needs the cell XF list and extension data as well.
			/// </summary>
			public override void SaveToStream(IDataStream DataStream, TSaveData SaveData, int Row)
			{
				XlsMessages.ThrowException(XlsErr.ErrNotImplemented); //we need the XFs extra, and the CellXFs array.
			}
#region SizeCalculations
			/// <summary>
			/// Always throws. SizeWithoutExt gives the base size without extension records.
			/// </summary>
			internal override long TotalSize
			{
				get
				{
					FlxMessages.ThrowException(FlxErr.ErrNotImplemented); //Requires CRC.
					return 0;
				}
			}

			internal long SizeWithoutExt
			{
				get
				{
					return base.TotalSize;
				}
			}

			/// <summary>
			/// Returns true as soon as any record needs extension data.
			/// </summary>
			private bool NeedsXFExt(TWorkbookGlobals Globals)
			{
				for(int i = 0; i < Count; i++)
				{
					if (this[i].NeedsXFExt(Globals)) return true;
				}
				return false;
			}

			/// <summary>
			/// The record count passed to the checksum record is styles plus cell XFs plus added
			/// XFEXT records. Styles are written at their saved positions, and cell XF 0 at 0. Cell
			/// XFs from 1 on follow the highest style position: if that is 20, cell XF 1 is written
			/// at 21 and XF 2 at 22.
			/// </summary>
			private void SaveXFExt(IDataStream DataStream, TSaveData SaveData, TXFRecordList CellXFs, uint XFCRC, int[] StylesSavedAtPos)
			{
				TXFCRCRecord.Save(DataStream, Count + CellXFs.Count + SaveData.AddedRecords[(int)BIFFRECORDTYPE.XFEXT], XFCRC);
												
				//Styles are first saved at Count
				int StyleCount = Count;
				int MaxStyleIndex = 0;
				for (int i = 0; i < StyleCount; i++)
				{
					this[i].SaveXFExt(StylesSavedAtPos[i], DataStream, SaveData);
					if (StylesSavedAtPos[i] > MaxStyleIndex) MaxStyleIndex = StylesSavedAtPos[i];
				}

				CellXFs[0].SaveXFExt(0, DataStream, SaveData);

				int n = CellXFs.Count;
				for (int i = 1; i < n; i++)
				{
					CellXFs[i].SaveXFExt(i + MaxStyleIndex, DataStream, SaveData);
				}
			}
#endregion

			internal void AddExt(TXFExtRecord xfe, int xf, TWorkbookGlobals Globals)
			{
				InvalidateCache(xf, delegate {this[xf].AddExt(xfe, Globals);});
			}
			
			/// <summary>
			/// Drops the entry if it points at xf, clears the record's cached hash and applies the
			/// change. It then re-inserts the record under its new hash at xf. Changing a key in
			/// place would leave an entry that lookups never find again.
			/// </summary>
			internal void InvalidateCache(int xf, Action ModifyXF)
			{
				int recIndex;
				TXFRecord saveXF = this[xf];
				if (FSortedXfCache.TryGetValue(saveXF, out recIndex) && recIndex == xf) FSortedXfCache.Remove(saveXF, this, xf);
				saveXF.InvalidateCachedHashCode();
				ModifyXF();
				FSortedXfCache.Remove(saveXF); //for debugging
				FSortedXfCache[saveXF] = xf;
			}

		/// <summary>
		/// Acts only on an empty list, adding one default record.
		/// </summary>
		internal void EnsureMinimumCellXFs(TWorkbookGlobals Globals)
			{
			//Excel 2007 needs normal style to be there.
			if (Count <= 0) Add(new TXFRecord(TFlxFormat.CreateStandard2007(), true, Globals, true));
			}

		/// <summary>
		/// On an empty list it adds a default style XF, using the first workbook font if there is
		/// one. Either way it ensures a Normal style exists, pointing at XF 0.
		/// </summary>
		internal void EnsureMinimumStyles(TStyleRecordList Styles, TWorkbookGlobals Globals)
			{
			if (Count <= 0)
				{
				TFlxFormat f = TFlxFormat.CreateStandard2007();
				if (Globals.Fonts.Count > 0)
					{
					f.Font = Globals.Fonts[0].FlxFont();
					}
				f.IsStyle = true;
				Add(new TXFRecord(f, true, Globals, true));
				}

			string normalStyle = TBuiltInStyles.GetName((byte)TBuiltInStyles.Normal, 0);
			if (!Globals.Styles.HasStyle(normalStyle))  //to be sure.
				Globals.Styles.SetStyle(normalStyle, 0);
			}
		}
		#endregion

		#region XF Ext
		internal class TXFExtRecord: TxBaseRecord 
		{
			public TXFExtRecord(byte[] aData, TContinueRecord aContinueRec): base(BIFFRECORDTYPE.XFEXT, aData, aContinueRec) {}
			/// <summary>
			/// The XF index is the word at offset 4, and the property count is the word at offset
			/// 6.
			/// </summary>
			public int XF {get {return GetWord(4);}}
			public int Count {get {return GetWord(6);}}

			/// <summary>
			/// Reads one property at index: a type word, then a size word that counts these 4
			/// header bytes, then the data. It moves index past the property so repeated calls walk
			/// the list. A size of 12 gives 8 data bytes and moves index by 12, while a size below
			/// 4 makes the array allocation throw.
			/// </summary>
			public TXFExtProp GetProp(ref int index)
			{
				TXFExtProp t = new TXFExtProp();
				t.PropType = (TXFExtType)GetWord(index);
				index += 2;
				t.Data  = new byte[GetWord(index) - 4];
				index += 2;
				Array.Copy(Data, index, t.Data, 0, t.Data.Length);
				index += t.Data.Length;

				return t;
			}
		}

		internal class TXFExtRecordList: List<TXFExtRecord>
		{
			public TXFExtRecordList(): base() {}
		}

		internal class TXFCRCRecord: TBaseRecord
		{
			/// <summary>
			/// The lookup table is built once for the type.
			/// </summary>
			private static readonly uint[] CRCCache = InitCrcCache();
			/// <summary>
			/// Updates the checksum one byte at a time, most significant byte first. The top byte
			/// of the current value xor the input byte selects a table entry, and the value is
			/// shifted left 8 and xored with that entry. Passing the same ref across several
			/// buffers accumulates one checksum.
			/// </summary>
			internal static void UpdateCRC(byte[] Data, ref uint XFCRC)
				{
				foreach (byte b in Data)
					{
					//UpDate CRC Routine
					uint temp = XFCRC;
					temp >>= 24;
					temp ^= b;
					XFCRC <<= 8;
					XFCRC = XFCRC ^ CRCCache[temp];
					}
				}

			internal uint CRC;
			internal int XFCount;

			/// <summary>
			/// Reads the XF count from offset 2 and the checksum from offset 4.
			/// </summary>
			public TXFCRCRecord(byte[] Data): base()
				{
				XFCount = BitOps.GetWord(Data, 2);
				CRC = unchecked((uint)BitOps.GetCardinal(Data, 4));
				}

			/// <summary>
			/// The body is 2 + 8 + 2 + 4 = 16 bytes, matching the header length. Count is cut to 16
			/// bits.
			/// </summary>
			internal static void Save(IDataStream DataStream, int Count, uint XFCRC)
				{
				DataStream.WriteHeader((ushort)BIFFRECORDTYPE.XFCRC, 16);
				DataStream.Write16(2); //CRC is always version 2
				DataStream.Write(new byte[8], 8); //first have to be zero.
				DataStream.Write16((ushort)Count);
				DataStream.Write32(XFCRC);

				}

			/// <summary>
			/// Each byte value is placed in the top byte and put through eight shift steps. The
			/// generator polynomial is xored in whenever the top bit was set before the shift.
			/// </summary>
			private static uint[] InitCrcCache() 
				{
				uint[] arrCRCCache = new uint[256];

				for (uint i = 0; i < 256; i++)
					{
					uint c = i;
					c <<= 24;
					for(int k=0; k < 8; k ++)
						{
						if ((c & 0x80000000) > 0)
							{
							c <<= 1;
							c ^= 0x04C11DB7;
							}
						else 
							{
							c <<= 1;
						}
						}
						
					arrCRCCache[i] = c & 0xFFFFFFFF ;
					}            
				return arrCRCCache;
			
				} //cache

			/// <summary>
			/// These members throw because this record is written only through the static Save.
			/// </summary>
			protected override TBaseRecord DoCopyTo(TSheetInfo SheetInfo)
			{
				FlxMessages.ThrowException(FlxErr.ErrInternal); //should never be here, as this is a not copied record.
				return null;
			}

			internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
			{
				FlxMessages.ThrowException(FlxErr.ErrInternal); //Should never be here... We have to save XF records first, and then assign their correct pos.
			}


			internal override int TotalSize()
			{
				FlxMessages.ThrowException(FlxErr.ErrInternal); //We have to know the size of XF records, and this is saved after them.
				return 0;
			}

			internal override int TotalSizeNoHeaders()
			{
				FlxMessages.ThrowException(FlxErr.ErrInternal); //We have to know the size of XF records, and this is saved after them.
				return 0;
			}

			internal override int GetId
			{
				get
				{
					FlxMessages.ThrowException(FlxErr.ErrInternal);
					return 0;
				}
			}
		}

		#endregion

		#region fonts
	/// <summary>
	/// Font information
	/// </summary>
    internal class TFontDat
		{
		/// <summary>
		/// The array is not copied, so setters write straight into the caller's buffer.
		/// </summary>
		readonly private byte[] Data;

		internal TFontDat(byte[] aData)
		{
			Data = aData;
		}

		internal int Height 
		{
			get {return BitOps.GetWord(Data, 0);}
			set {BitOps.SetWord (Data, 0, value);}
		}

		internal int GrBit 
		{
			get {return BitOps.GetWord(Data, 2);}
			set {BitOps.SetWord (Data, 2, value);}
		}

		internal int ColorIndex
		{
			get {return BitOps.GetWord(Data, 4);}
			set {BitOps.SetWord (Data, 4, value);}
		}

		internal int BoldStyle
		{
			get {return BitOps.GetWord(Data, 6);}
			set {BitOps.SetWord (Data, 6, value);}
		}

		internal int SuperSub
		{
			get {return BitOps.GetWord(Data, 8);}
			set {BitOps.SetWord (Data, 8, value);}
		}

		internal byte Underline
		{
			get {return Data[10];}
			set {Data[10] = value;}
		}

		internal byte Family
		{
			get {return Data[11];}
			set {Data[11] = value;}
		}

		internal byte CharSet
		{
			get {return Data[12];}
			set {Data[12] = value;}
		}

		internal byte Reserved
		{
			get {return Data[13];}
			set {Data[13] = value;}
		}

		/// <summary>
		/// Length of the fixed part; the name bytes follow it.
		/// </summary>
		internal static int StaticLength {get {return 14;}}

		/// <summary>
		/// Reads bit 0x1000 of GrBit so it can be written back unchanged.
		/// </summary>
		internal bool Reserved1 {get{return (BitOps.GetWord(Data, 2) & 0x1000) > 0;}}
		
		
		/// <summary>
		/// Only a weight of exactly 0x2BC counts as bold. The other styles come from GrBit bits,
		/// and the word at offset 8 gives superscript (1) or subscript (2).
		/// </summary>
		internal TFlxFontStyles GetStyle()
		{
			TFlxFontStyles TR = 0;
			if (BitOps.GetWord(Data, 6) == 0x2BC) TR |= TFlxFontStyles.Bold;
			int tmpGrBit = BitOps.GetWord(Data, 2);
			if ((tmpGrBit & 0x2) > 0) TR |= TFlxFontStyles.Italic;
			if ((tmpGrBit & 0x8) > 0) TR |= TFlxFontStyles.Struck;
			if ((tmpGrBit & 0x10) > 0) TR |= TFlxFontStyles.Outline;
			if ((tmpGrBit & 0x20) > 0) TR |= TFlxFontStyles.Shadow;
			if ((tmpGrBit & 0x40) > 0) TR |= TFlxFontStyles.Condense;
			if ((tmpGrBit & 0x80) > 0) TR |= TFlxFontStyles.Extend;

			switch (BitOps.GetWord(Data, 8))
			{
				case 1:	TR |= TFlxFontStyles.SuperScript; break;
				case 2: TR |= TFlxFontStyles.SubScript; break;
			}

			return TR;
		}

		internal TFlxUnderline GetUnderline()
		{
			switch(Data[10])
			{
				case 1: return TFlxUnderline.Single;
				case 2: return TFlxUnderline.Double;
				case 0x21: return TFlxUnderline.SingleAccounting;
				case 0x22: return TFlxUnderline.DoubleAccounting;
				default: return TFlxUnderline.None;
			}
		}
		/// <summary>
		/// Reads the name from offset 15, using the code page when one is given and otherwise a
		/// simple string read.
		/// </summary>
		internal string GetName(Encoding CodePage)
		{
			if (CodePage != null)
			{
				return StrOps.GetBiff5String(false, Data, 15, CodePage);
			}
			else
			{
				string TR;long dataskip;
				StrOps.GetSimpleString(false, Data, 15, false, 0, out TR, out dataskip);
				return TR;
			}
		}
	}

    /// <summary>
    /// Holds decoded font values. Equality and hashing use name, size, colour, style, underline,
    /// family, charset and scheme, but not Id or the reserved values.
    /// </summary>
    internal class TFontRecord: TBaseRecord
	{
		 private int Id;
		internal bool Reuse;
		internal int CopiedTo;

		readonly private string FName;
		readonly private int FSize20;
		private TExcelColor FColor;
		readonly private TFlxFontStyles FStyle;
		readonly private TFlxUnderline FUnderline;
		readonly private byte FFamily;
		readonly private byte FCharSet;
		private TFontScheme FScheme;
		readonly private bool Reserved1;
		readonly private byte Reserved;

        /// <summary>
        /// Passed by ref to the palette lookup when the colour is turned into a palette index.
        /// </summary>
        internal TColorIndexCache FontColor;


		/// <summary>
		/// Id is later written as the record type in SaveToStream.
		/// </summary>
		internal TFontRecord(int aId, byte[] aData, Encoding CodePage): base()
		{
			Init(aId);
			TFontDat TN = new TFontDat(aData);
			FName = TN.GetName(CodePage);
			FSize20 = TN.Height;
			FColor = TExcelColor.FromBiff8ColorIndex(TN.ColorIndex);
			FStyle = TN.GetStyle();
			FUnderline = TN.GetUnderline();
			FFamily = TN.Family;
			FCharSet = TN.CharSet;
			Reserved1 = TN.Reserved1;
			Reserved = TN.Reserved;
		}

		internal TFontRecord(TFlxFont aFont): this(aFont, true) //use reuse = true, to reuse flxarea Fonts instead of adding new ones.
		{
		}

		private void Init(int aId)
		{
			Id = aId;
			Reuse = false;
			CopiedTo = -1;
		}

		internal TFontRecord(TFlxFont aFont, bool aReuse)
		{
			Init(-1);
			Reuse = aReuse;

			FName = aFont.Name;
			FSize20 = aFont.Size20;
			FColor = aFont.Color;
			FStyle = aFont.Style;
			FUnderline = aFont.Underline;
			FFamily = aFont.Family;
			FCharSet = aFont.CharSet;
			FScheme = aFont.Scheme;

		}

		/// <summary>
		/// Clamps the size to the allowed font range in twentieths, so a Size20 below Min_FontSize
		/// * 20 is raised to it. It builds GrBit from the styles and sets GrBit bit 0x4 only for
		/// single underline. Weight is 0x2BC for bold and 0x190 otherwise.
		/// </summary>
		private byte[] SaveToBiff8(IFlexCelPalette xls)
		{
			TExcelString Nm = new TExcelString(TStrLenLength.ExcelByteLen, FName, null, false);
			byte[] NewData = new byte[TFontDat.StaticLength + Nm.TotalSize()];
			TFontDat TN = new TFontDat(NewData);
			int Size20 = FSize20;
			if (Size20 < FlxConsts.Min_FontSize * 20) Size20 = (int)FlxConsts.Min_FontSize * 20;
			if (Size20 > FlxConsts.Max_FontSize * 20) Size20 = (int)FlxConsts.Max_FontSize * 20;
			TN.Height = Size20;

			int tmpGrBit = 0;
			if ((FStyle & TFlxFontStyles.Italic) > 0) tmpGrBit |= 0x2;
			if ((FStyle & TFlxFontStyles.Struck) > 0) tmpGrBit |= 0x8;

			if ((FStyle & TFlxFontStyles.Outline) > 0) tmpGrBit |= 0x10;
			if ((FStyle & TFlxFontStyles.Shadow) > 0) tmpGrBit |= 0x20;
			if ((FStyle & TFlxFontStyles.Condense) > 0) tmpGrBit |= 0x40;
			if ((FStyle & TFlxFontStyles.Extend) > 0) tmpGrBit |= 0x80;
			
			if (Reserved1) tmpGrBit |= 0x1000;
			if (FUnderline == TFlxUnderline.Single) tmpGrBit |= 0x4;

			TN.GrBit = tmpGrBit;
			TN.ColorIndex = Color.GetBiff8ColorIndex(xls, TAutomaticColor.DefaultFont, ref FontColor);

			if ((FStyle & TFlxFontStyles.Bold) > 0) TN.BoldStyle = 0x2BC; else TN.BoldStyle = 0x190;

			if ((FStyle & TFlxFontStyles.SuperScript) > 0) TN.SuperSub = 0x01; else if ((FStyle & TFlxFontStyles.SubScript) > 0) TN.SuperSub = 0x02; else TN.SuperSub  = 0;

			switch(FUnderline) //In fonts, Double underline does not mean double accounting... it is inconsistent.
			{
				case TFlxUnderline.Single: TN.Underline = 1; break;
				case TFlxUnderline.Double: TN.Underline = 2; break;
				case TFlxUnderline.SingleAccounting: TN.Underline = 0x21; break;
				case TFlxUnderline.DoubleAccounting: TN.Underline = 0x22; break;
				default: TN.Underline = 0x00; break;
			}
			
			TN.Family = FFamily;
			TN.CharSet = FCharSet;
			TN.Reserved = Reserved;

			Nm.CopyToPtr(NewData, TFontDat.StaticLength);
			return NewData;
		}


		private bool SameFont(TFontRecord aFont)
		{
			if (FName != aFont.FName) return false;
			if (FSize20 != aFont.FSize20) return false;
			if (Color != aFont.Color) return false;
			if (FStyle != aFont.FStyle) return false;
			if (FUnderline != aFont.FUnderline) return false;
			if (FFamily != aFont.FFamily) return false;
			if (FCharSet != aFont.FCharSet) return false;
			if (FScheme != aFont.FScheme) return false;
			
			return true;
		}

		public override bool Equals (object obj)
		{
			TFontRecord aFont = obj as TFontRecord;
			if (aFont == null) return false;

			return SameFont(aFont);
		}

		/// <summary>
		/// Hashes the same fields SameFont compares, so equal fonts hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return HashCoder.GetHashObj(FName, 
										   FSize20,
										   Color,
										   FStyle,
										   FUnderline,
										   FFamily,
										   FCharSet,
										   FScheme);
		}

		/// <summary>
		/// The clone keeps Id but resets Reuse and CopiedTo.
		/// </summary>
		protected override TBaseRecord DoCopyTo(TSheetInfo SheetInfo)
		{
			TFontRecord TR = (TFontRecord)MemberwiseClone();
			TR.Init(Id);
			return TR;
		}
		
		internal string Name 
		{
			get {return FName;}
		}

		internal TFontScheme Scheme 
		{
			 get {return FScheme;}
		}

		internal TExcelColor Color 
		{
			 get {return FColor;}
			 set {FColor = value;}
		}

		/// <summary>
		/// Invalidates the list cache before changing a field that takes part in equality.
		/// </summary>
		internal void SetColor(TFontRecordList Fonts, TExcelColor aColor)
		{
			Fonts.InvalidateCache();
			FColor = aColor;
		}

		internal void SetScheme(TFontRecordList Fonts, TFontScheme aScheme)
		{
			Fonts.InvalidateCache();
			FScheme = aScheme;
		}

		internal TFlxFont FlxFont()
		{
			TFlxFont TR = new TFlxFont();
			TR.Name = Name;
			TR.Size20 = FSize20;
			TR.Color = Color;
			TR.Style = FStyle;
			TR.Underline = FUnderline;
			TR.Family = FFamily;
			TR.CharSet = FCharSet;
			TR.Scheme = FScheme;

			return TR;
		}

		internal override int GetId {get {return Id;}}

		internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
		{
			byte[] NewData = SaveToBiff8(SaveData.Palette);
			Workbook.WriteHeader((ushort)Id, (ushort)NewData.Length);
			Workbook.Write(NewData, NewData.Length);
		}

		internal override int TotalSize()
		{
			// Adds the 4-byte record header.
			return TotalSizeNoHeaders() + 4;
		}

		internal override int TotalSizeNoHeaders()
		{
			TExcelString Nm = new TExcelString(TStrLenLength.ExcelByteLen, FName, null, false);
			return TFontDat.StaticLength + Nm.TotalSize();
		}

		/// <summary>
		/// Writes a 0x97 tag, then part of the font bytes with the colour word replaced by its Pxl
		/// index, then the name.
		/// </summary>
		internal override void SaveToPxl (TPxlStream PxlStream, int Row, TPxlSaveData SaveData)
		{
			base.SaveToPxl (PxlStream, Row, SaveData);
			PxlStream.WriteByte(0x97);
			byte[] NewData = SaveToBiff8(SaveData.Palette);
			BitOps.SetWord(NewData, 4, Color.GetPxlColorIndex(SaveData.Palette, TAutomaticColor.DefaultFont));
			PxlStream.Write(NewData, 2, 12);
			PxlStream.WriteString8(Name);
		}

    }
    #endregion

}
