/*
 * Defines small record types for workbook and sheet settings in the xls stream. Classes derived
 * from TNotStorableRecord throw an internal error on any instance operation inherited from the
 * base. They work through static members instead: Value decodes a raw body, and SaveRecord writes
 * a header followed by a fixed body. Classes derived from TxBaseRecord keep the body bytes read
 * from the file and expose bit or field accessors over them. TSyncRecord and TBgPicRecord do their
 * own copying, sizing and saving. The background picture gathers its body from a chain of continue
 * records, turns it into a bitmap body with an 8-byte header, and splits that body across one
 * BgPic record and as many Cont records as it needs.
 */
using System;
using System.IO;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Copying, sizing, saving or asking for the id of an instance throws an internal error, so
	/// subclasses rely on their static Value and SaveRecord members rather than on the base record
	/// interface.
	/// </summary>
	internal abstract class TNotStorableRecord:TBaseRecord
	{
		protected TNotStorableRecord(){}

		#region Overrides
		protected override TBaseRecord DoCopyTo(TSheetInfo SheetInfo)
		{
			FlxMessages.ThrowException(FlxErr.ErrInternal);
			return null;
		}

		internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
		{
			FlxMessages.ThrowException(FlxErr.ErrInternal);
		}

		internal override int  TotalSize()
		{
			FlxMessages.ThrowException(FlxErr.ErrInternal);
			return 0;
		}

		internal override int TotalSizeNoHeaders()
		{
			FlxMessages.ThrowException(FlxErr.ErrInternal);
			return 0;
		}

		 internal override int GetId{get {FlxMessages.ThrowException(FlxErr.ErrInternal);return 0;}}
		 #endregion
	}

	internal abstract class TBoolRecord:TNotStorableRecord
	{
		protected TBoolRecord(){}

		/// <summary>
		/// Reads the 16-bit word at offset 0, and only the exact value 1 counts as true, so a word
		/// of 2 gives false. A null body or one shorter than 2 bytes also gives false.
		/// </summary>
		internal static bool Value(Byte[] aData)
		{
			return aData != null && aData.Length >= 2 ? BitOps.GetWord(aData, 0) == 1 : false;
		}

		/// <summary>
		/// 6 bytes are a 4-byte record header plus the 2-byte body that the SaveRecord methods of
		/// the subclasses write.
		/// </summary>
		internal static int StandardSize()
		{
			return 6;
		}
	}

	internal abstract class TDoubleRecord:TNotStorableRecord
	{
		protected TDoubleRecord(){}

		internal static Double Value(Byte[] aData)
		{
			// BitConverter reads the 8 bytes in the machine's byte order. A null body or one
			// shorter than 8 bytes gives 0.0.
			return aData != null && aData.Length >= 8 ? BitConverter.ToDouble(aData, 0) : 0.0;
		}
	}

	internal abstract class TWordRecord:TNotStorableRecord
	{
		protected TWordRecord(){}

		internal static int Value(Byte[] aData)
		{
			// A null body or one shorter than 2 bytes gives 0 instead of throwing.
			return aData != null && aData.Length >= 2 ? BitOps.GetWord(aData, 0): 0;
		}

		internal static int StandardSize()
		{
			return 6;
		}
	}


	internal class T1904Record:TBoolRecord
	{
		public T1904Record():base(){}


		//Based on 5.77 Excel 2007.
		internal static void SaveRecord(IDataStream DataStream, bool Dates1904)
		{
			// Writes the header with a body length of 2 and then a word of 1 or 0, which gives the
			// 6 bytes StandardSize reports. The boolean records that follow write their bodies the
			// same way.
			DataStream.WriteHeader(XlsConst.OneNineZeroFour, 2);
			if (Dates1904) DataStream.Write16(1);
			else DataStream.Write16(0);
		}

	}

	internal class TBackupRecord:TBoolRecord
	{
		public TBackupRecord():base(){}


		//Taken from the documentation:
		//5.37 Excel 2007
		internal static void SaveRecord(IDataStream DataStream, bool IsBackup)
		{
			DataStream.WriteHeader(XlsConst.Backup, 2);
			if (IsBackup) DataStream.Write16(1);
			else DataStream.Write16(0);
		}

	}


	internal class TPrecisionRecord:TBoolRecord
	{
		public TPrecisionRecord():base(){}

		//5.82 Excel 2007.
		internal static void SaveRecord(IDataStream DataStream, bool aPrecision)
		{
			DataStream.WriteHeader(XlsConst.Precision, 2);
			if (aPrecision) DataStream.Write16(1);
			else DataStream.Write16(0);
		}
	}

	internal class TRefreshAllRecord:TBoolRecord
	{
		public TRefreshAllRecord():base(){}

		internal static void SaveRecord(IDataStream DataStream, bool aRefreshAll)
		{
			DataStream.WriteHeader(XlsConst.RefreshAll, 2);
			if (aRefreshAll) DataStream.Write16(1);
			else DataStream.Write16(0);
		}
	}


	internal class TUsesELFsRecord:TBoolRecord
	{
		public TUsesELFsRecord():base(){}
		//6.110, Excel 2007.
		internal static void SaveRecord(IDataStream DataStream, bool aUsesElfs)
		{
			DataStream.WriteHeader(XlsConst.UsesELFs, 2);
			if (aUsesElfs) DataStream.Write16(1);
			else DataStream.Write16(0);
		}
	}

	internal class TBookBoolRecord:TxBaseRecord
	{
		internal TBookBoolRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}
		internal TBookBoolRecord():base(XlsConst.BookBool, new byte[2], null){}


		//5.106 Excel 2007
		internal	bool SaveExternalLinkValues 
		{
			get
			{
				// The bit is inverted: a set 0x8 bit means values are not saved. For example, a
				// word of 0x0008 reads false and a word of 0x0000 reads true.
				return ((GetWord(0) & 0x8) == 0x0);
			}
			set
			{
				if (value) SetWord(0, GetWord(0) & ~0x8);
				else SetWord(0, GetWord(0) | 0x8);
			}
		}

		internal bool GetFlag(TBookBoolOption bo)
		{
			// Uses the same inverted convention as SaveExternalLinkValues: a clear bit in the
			// option mask reads as true.
			return (GetWord(0) & (int)bo) == 0;
		}

		internal void SetFlag(TBookBoolOption bo, bool value)
		{

			// Setting an option to true clears its bit, and setting it to false sets the bit.
			if (value) SetWord(0, GetWord(0) & ~(int)bo);
			else SetWord(0, GetWord(0) | (int)bo);
		}


		//Bits 2-3
		internal TUpdateLinkOption UpdateLinks
		{
			get
			{
				// Takes bits 2-3 of the word as a value from 0 to 3. For example, a word of 0x000C
				// gives 3.
				return (TUpdateLinkOption)((GetWord(0) >> 2) & 0x3);
			}
			set
			{
				// A value outside the enum is ignored silently, and the stored bits stay as they
				// were.
				if (!PlatformSpecific.EnumIsDefined<TUpdateLinkOption>(value)) return;

				// Bits 2-3 sit in the first byte, so only Data[0] is rewritten and its other bits
				// are kept. For example, 0x0D with value 1 gives (0x0D & ~0x0C) | 0x04 = 0x05.
				Data[0] = (byte) ((Data[0] & ~(0x3 << 2)) | ((byte)value << 2));
			}
		}

	}

	internal class TMTRSettingsRecord:TxBaseRecord
	{
		internal TMTRSettingsRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec)
		{
			if (GetCardinal(12) == 1) Data[16] = 1; //bFormulasWereAssumed are saved in a 32bit record on 2007, and in a 16 bit record (and must be normalized to 32 bit) on 2003.
		}

		internal int NumberOfThreads 
		{
			get
			{
				// Reads the cardinals at offsets 0 and 4 as switches. Zero at 0 gives 1 thread, 1
				// at 4 gives 4 threads, and any other case gives the word at offset 8.
				if (GetCardinal(0) == 0) return 1;
				if (GetCardinal(4) == 1) return 4;
				return GetWord(8);
			}
			set
			{
				// Values 1 and 4 are stored only through the switches at offsets 0 and 4, and the
				// getter reads them back that way. Other values go to offset 8. Anything above
				// 0xff is stored as 0x104, which the getter then returns as 260.
				if (value == 1)
				{
					SetCardinal(0, 0);
					SetCardinal(4, 0);
					SetCardinal(8, 0x104);
				}
				else if (value == 4)
				{
					SetCardinal(0, 1);
					SetCardinal(4, 1);
					SetCardinal(8, 0x104);
				}
				else
				{
					SetCardinal(0, 1);
					SetCardinal(4, 0);
					if (value > 0xff) SetCardinal(8, 0x104);
					else SetCardinal(8, value);
				}
			}
		}
	}

	internal class TForceFullCalculationRecord:TxBaseRecord
	{
		internal TForceFullCalculationRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}

		internal bool FullRecalc
		{
			get
			{
				// Only a cardinal of exactly 1 reads true, so any other nonzero value reads false.
				// The two records below follow the same rule.
				return GetCardinal(0)== 1;}

			set
			{
				if (value) SetCardinal(0, 1);
				else SetCardinal(0, 0);
			}
		}
	}

	internal class TCompressPicturesRecord:TxBaseRecord
	{
		internal TCompressPicturesRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}

		internal bool Compression 
		{
			get
			{
				return GetCardinal(0)== 1;}

			set
			{
				if (value) SetCardinal(0, 1);
				else SetCardinal(0, 0);
			}
		}
	}

	internal class TCompat12Record:TxBaseRecord
	{
		internal TCompat12Record(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}

		//[MS-XLS] 2.4.74
		internal bool CompatCheck 
		{
			get
			{
				return GetCardinal(0)== 1;}

			set
			{
				if (value) SetCardinal(0, 1);
				else SetCardinal(0, 0);
			}
		}
	}

	internal class TGUIDTypeLibRecord:TxBaseRecord
	{
		internal TGUIDTypeLibRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}
	}

	internal class THideObjRecord:TWordRecord
	{
		public THideObjRecord():base(){}

		internal static void SaveRecord(IDataStream DataStream, THideObjects aHideObj)
		{
			
			DataStream.WriteHeader(XlsConst.HideObj, 2);
			// Writes the enum's numeric value directly as the 16-bit body.
			DataStream.Write16((ushort)aHideObj); //HideObj

		}
	}

	internal class TRefModeRecord:TBoolRecord
	{
		public TRefModeRecord():base(){}

		//Based on documentation:
		//5.85 Excel 2007.
		internal static void SaveRecord(IDataStream DataStream, bool A1RefMode)
		{
			DataStream.WriteHeader(XlsConst.RefMode, 2);
			// True, meaning A1 mode here, is written as 1 and false as 0.
			if (A1RefMode) DataStream.Write16(0x0001);
			else DataStream.Write16(0x0000);
		}

	}

	internal class TIterationRecord:TBoolRecord
	{
		public TIterationRecord():base(){}
	
		internal static void SaveRecord(IDataStream DataStream, bool IterationEnabled)
		{
			DataStream.WriteHeader(XlsConst.Iteration, 2);
			if (IterationEnabled) DataStream.Write16(0x0001);
			else DataStream.Write16(0x0000);
		}

	}

	
	internal class TCalcModeRecord:TWordRecord
	{
		public TCalcModeRecord():base(){}

		internal static void SaveRecord(IDataStream DataStream, TSheetCalcMode CalcMode)
		{
			DataStream.WriteHeader(XlsConst.CalcMode, 2);
			// Writes the enum's numeric value as the word body, with no range check.
			DataStream.Write16((ushort)CalcMode);
		}
	}

	internal class TCalcCountRecord:TWordRecord
	{
		public TCalcCountRecord():base(){}

		//5.33 Excel 2007.
		internal static void SaveRecord(IDataStream DataStream, int CalcCount)
		{
			DataStream.WriteHeader(XlsConst.CalcCount, 2);
			// The cast keeps only the low 16 bits, so 70000 would be written as 4464.
			DataStream.Write16((ushort)CalcCount);
		}
	}

	internal class TDeltaRecord:TDoubleRecord
	{
		public TDeltaRecord():base(){}

		internal static int StandardSize()
		{
			return 8;
		}
	
		internal static void SaveRecord(IDataStream DataStream, double Delta)
		{
			
			DataStream.WriteHeader(XlsConst.Delta, 8);
			// Writes the 8 bytes of the double in the machine's byte order, matching how
			// TDoubleRecord.Value reads them back.
			DataStream.Write(BitConverter.GetBytes(Delta), 8);
		}

	}

	internal class TSaveRecalcRecord:TBoolRecord
	{
		public TSaveRecalcRecord():base(){}

		//5.93 Excel 2007.
		internal static void SaveRecord(IDataStream DataStream, bool SaveRecalc)
		{
			DataStream.WriteHeader(XlsConst.SaveRecalc, 2);
			if (SaveRecalc) DataStream.Write16(0x0001);
			else DataStream.Write16(0x0000);
		}

	}

	internal class TGridSetRecord:TBoolRecord
	{
		public TGridSetRecord():base(){}

		//5.57 Excel 2007.
		internal static void SaveRecord(IDataStream DataStream, bool GridSet)
		{
			DataStream.WriteHeader(XlsConst.GridSet, 2);
			if (GridSet) DataStream.Write16(0x0001);
			else DataStream.Write16(0x0000);
		}

	}

	/// <summary>
	/// Holds a row and a column as plain fields instead of a raw byte body, so copying and saving
	/// are implemented here.
	/// </summary>
	internal class TSyncRecord:TBaseRecord
	{
		internal int Row;
		internal int Col;

		internal TSyncRecord(int aId, Byte[] aData)
		{
			// Reads two 16-bit words at offsets 0 and 2. The aId argument is not used.
			Row = BitOps.GetWord(aData, 0);
			Col = BitOps.GetWord(aData, 2);
		}

		internal TSyncRecord(int aRow, int aCol)
		{
			Row = aRow;
			Col = aCol;
		}

		protected override  TBaseRecord DoCopyTo(TSheetInfo SheetInfo)
		{
			// A memberwise clone is a full copy here, since the only state is two ints.
			return (TSyncRecord)MemberwiseClone();
		}

		internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int aRow)
		{
			Workbook.WriteHeader(XlsConst.Sync, (ushort)TotalSizeNoHeaders());
			// The row written is the aRow argument passed by the caller, while the column comes
			// from the Col field.
			Workbook.WriteRow(aRow);
			Workbook.WriteCol(Col);
		}

		internal override int TotalSize()
		{
			// A 4-byte header plus the 4-byte body of row and column.
			return 4 + TotalSizeNoHeaders();
		}

		internal override int TotalSizeNoHeaders()
		{
			return 4;
		}

		internal override int GetId{get{return XlsConst.Sync;}}

	}

	internal class TLprRecord:TxBaseRecord
	{
		internal TLprRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}
	}

	internal class TPlvRecord:TxBaseRecord
	{
		internal TPlvRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}
		
		/// <summary>
		/// Builds a 12-byte body. The zoom goes at offset 2, and the three view flags are packed
		/// into byte 10, which the properties below read bit by bit.
		/// </summary>
		internal TPlvRecord(int aZoomLayoutView, bool aPageLayoutPreview, bool aShowRuler, bool aShowWhitespace):base(XlsConst.Plv, new byte[12], null)
		{
			//Page 5.123 of the documentation
			BitOps.SetWord(Data, 0, 0x0100);
			BitOps.SetWord(Data, 2, aZoomLayoutView);

			Data[10] = (byte)BitOps.GetBool(aPageLayoutPreview, aShowRuler, aShowWhitespace);
		}

		internal int ZoomPageLayout		
		{
			get{return GetWord(2);}
			set
			{
				// A value of 0 becomes 100, and other values are clamped to the range 10..400. For
				// example, 5 becomes 10, 1000 becomes 400, and a negative value becomes 10.
				if (value == 0) SetWord(2, 100);
				else if (value < 10) SetWord(2, 10);
				else if (value > 400) SetWord(2, 400);
				else SetWord(2, value);
			}
		}


		internal bool PageLayoutPreview
		{
			get
			{
				// Bit 0x1 of byte 10.
				return (Data[10] & 0x1) > 0;
			}
			set
			{
				if (value) Data[10] |= (byte)0x1;
				else Data[10] &= unchecked((byte)~0x1);
			}
		}

		internal bool ShowRuler
		{
			get
			{
				// Bit 0x2 of byte 10.
				return (Data[10] & 0x2) > 0;
			}
			set
			{
				if (value) Data[10] |= (byte)0x2;
				else Data[10] &= unchecked((byte)~0x2);
			}
		}

		internal bool ShowWhitespace
		{
			get
			{
				// Inverted bit: a set 0x4 means whitespace is hidden, so the setter clears the bit
				// when value is true.
				return (Data[10] & 0x4) == 0;
			}
			set
			{
				if (value) Data[10] &= unchecked((byte)~0x4);
				else Data[10] |= (byte)0x4;
			}
		}
	}

	internal class TBgPicRecord:TBaseRecord
	{
		/// <summary>
		/// Starts as Dib for records read from the file. Records built from an image keep the type
		/// they were given.
		/// </summary>
		internal TXlsImgType ImageType;
		/// <summary>
		/// Holds the full body with its 8-byte header when loaded from the file, or the raw image
		/// bytes when HasHeaders is false.
		/// </summary>
		private readonly byte[] Data;
		/// <summary>
		/// Cached serialized body, filled on the first call to TotalSizeNoHeaders or SaveToStream.
		/// An empty array means nothing is written.
		/// </summary>
		private byte[] BmpData; //Only generated when serializing.
		private bool HasHeaders;

		/// <summary>
		/// Largest body allowed for the first BgPic record, and below it the largest body allowed
		/// for each Cont record that follows.
		/// </summary>
		private const int MaxBkLen = 8220;
		private const int MaxCntLen = 8212;
		
		/// <summary>
		/// Counts every byte received, including any that did not fit in Data. ToBitmap requires it
		/// to equal Data.Length.
		/// </summary>
		private int LoadedSize;

		internal TBgPicRecord(int aId, byte[] aData, TContinueRecord Continues)
		{
			ImageType = TXlsImgType.Dib;
			// Sums the bytes of the first chunk and the continue chain, stopping at the first
			// missing or empty continue, as LoadContinues does.
			long Available = aData.Length;
			for (TContinueRecord cont = Continues; cont != null && cont.Data != null && cont.Data.Length > 0; cont = cont.ContinueRec)
			{
				Available += cont.Data.Length;
			}
			// The body length is the 8 header bytes plus the cardinal at offset 4. The buffer
			// takes the smaller of that and the available bytes, never below 0. For example, a
			// first chunk of 8220 bytes plus a continue of 2000 bytes, with a cardinal of 10212,
			// gives a buffer of 10220.
			long DeclaredLen = 8L + BitOps.GetCardinal(aData, 4);
			Data = new byte[(int)Math.Max(0L, Math.Min(DeclaredLen, Available))];
			LoadedSize = aData.Length;

			Array.Copy(aData, Data, Math.Min(LoadedSize, Data.Length));
			HasHeaders = true;
			LoadContinues(Continues);
		}

		internal TBgPicRecord(TXlsImgType aImgType, byte[] aData)
		{
			ImageType = aImgType;
			Data = aData;
			HasHeaders = false;
			LoadedSize = aData.Length;
		}

		internal void LoadContinues(TContinueRecord aContinue)
		{
			TContinueRecord rec = aContinue;
			while (rec != null)
			{
				if (rec.Data == null || rec.Data.Length == 0) break;
				
				// Copies only what still fits in Data, but LoadedSize grows by the full chunk. Any
				// surplus or shortfall therefore shows up as a mismatch that ToBitmap rejects.
				int CopyLen = Math.Min(rec.Data.Length, Data.Length - LoadedSize);
				if (CopyLen > 0) Array.Copy(rec.Data, 0, Data, LoadedSize, CopyLen);
				LoadedSize += rec.Data.Length;
				rec = rec.ContinueRec;
			}
		}


		protected override TBaseRecord DoCopyTo(TSheetInfo SheetInfo)
		{
			// Copies the bytes deeply but not the cached BmpData, which the copy rebuilds when
			// needed. The raw constructor sets LoadedSize to the full length, and HasHeaders is
			// then restored.
			byte[] Bits = new byte[Data.Length];
			Array.Copy(Data, Bits, Data.Length);
			TBgPicRecord NewRec = new TBgPicRecord(ImageType, Bits);
			NewRec.HasHeaders = HasHeaders;
			return NewRec;
		}

		internal override int  GetId
		{
			get
			{
				return XlsConst.BgPic;
				
			}
		}

		private byte[] ToBitmap()
		{
			// A body that did not arrive in full, or arrived with surplus bytes, raises an
			// internal error.
			if (LoadedSize != Data.Length)
				XlsMessages.ThrowException(XlsErr.ErrInternal);
			
			// A body with headers or a Dib image is already in record form and is returned
			// unchanged.
			if (HasHeaders || ImageType == TXlsImgType.Dib) return Data;
			using (MemoryStream Stream = new MemoryStream() )
			{
				// This 32-bit BMP gets the header with its full length, and the bytes are written
				// after it without conversion.
				if (ImageType == TXlsImgType.Bmp && ImageUtils.Is32BitBitmap(Data, 10))
				{
					WriteBkHeader(Stream, Data.Length);
					Stream.Write(Data, 0, Data.Length);
				}
				else
				{

					using(MemoryStream Ms = new MemoryStream(Data))
					{
						using (TUIImage Img = TUIImage.FromStream(Ms))
						{
							using(MemoryStream bmpMs = new MemoryStream())
							{
								// Any other image is decoded and re-saved as BMP. If that BMP
								// cannot be produced or converted to a core-header DIB, the result
								// is an empty array, so nothing is saved.
								TXlsImgType OutImgExt = Img.Save(bmpMs, TXlsImgType.Bmp);
								if (OutImgExt == TXlsImgType.Invalid) return new byte[0]; //not supported type.
								// The header is first written with a provisional length of 12.
								// Once the DIB is in the stream, the header is rewritten with the
								// real length, which is the stream length minus the 8 header
								// bytes.
								WriteBkHeader(Stream, 12);
								if (!ImageUtils.BmpToDibCoreHeader(bmpMs.ToArray(), Stream)) return new byte[0];
								long Len = Stream.Length - 8;
								Stream.Position = 0;
								WriteBkHeader(Stream, Len);
							}
						}
					}

				}
				byte[] Ret = Stream.ToArray();
				// A result that is still a 32-bit bitmap is dropped as empty, so the record is
				// skipped on save.
				if (ImageUtils.Is32BitBitmap(Ret, 8)) return new byte[0];
				return Ret;

			}
		}

		private void WriteBkHeader(MemoryStream outMs, long DataLen)
		{
			// Four fixed bytes followed by the 32-bit length, low byte first. For example, a
			// length of 12 gives 0C 00 00 00.
			outMs.WriteByte(0x01);
			outMs.WriteByte(0x09);
			outMs.WriteByte(0);
			outMs.WriteByte(0);
			outMs.WriteByte((byte)DataLen);
			outMs.WriteByte((byte)(DataLen >> 8));
			outMs.WriteByte((byte)(DataLen >> 16));
			outMs.WriteByte((byte)(DataLen >> 24));
		}

		internal override int TotalSize()
		{
			int NoHeaders = TotalSizeNoHeaders();
			// An empty body means the record is not written at all, so it adds no size.
			if (NoHeaders == 0) return 0;

			// TotalSizeNoHeaders must run first, since it fills BmpData. The Cont count is a
			// ceiling division. For example, a body of 20000 bytes leaves 11780 after the first
			// record, (11780 - 1) / 8212 + 1 gives 2 Cont records, and the result is 20000 plus
			// three record headers.
			int ContsLen = 0;

			if (BmpData.Length > MaxBkLen)
			{
				ContsLen = 1 + (BmpData.Length - MaxBkLen - 1) / MaxCntLen;
			}
			return NoHeaders + XlsConst.RecordSize * (1 + ContsLen);
		}

		internal override int TotalSizeNoHeaders()
		{
			if (BmpData == null) BmpData = ToBitmap();
			return BmpData.Length;
		}

		internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
		{
			if (BmpData == null) BmpData = ToBitmap();
			if (BmpData.Length == 0) return;

			// Splits the body the same way TotalSize counts it. For example, 20000 bytes are
			// written as a BgPic of 8220 bytes and Cont records of 8212 and 3568 bytes. CurLen
			// goes 11780, 3568, then -4644, which ends the loop.
			int CurLen = BmpData.Length;
			var FileIdx = 0;

			Workbook.WriteHeader(XlsConst.BgPic, (ushort)Math.Min(CurLen, MaxBkLen));
			Workbook.Write(BmpData, Math.Min(CurLen, MaxBkLen));
			CurLen -= MaxBkLen;
			FileIdx += MaxBkLen;


			while (CurLen > 0)
			{
				Workbook.WriteHeader(XlsConst.Cont, (ushort)Math.Min(CurLen, MaxCntLen));
				Workbook.Write(BmpData, FileIdx, Math.Min(CurLen, MaxCntLen));
				CurLen -= MaxCntLen;
				FileIdx += MaxCntLen;
			}
		}

		internal byte[] GetXlsxData(out TXlsImgType OutImageType)
		{
			OutImageType = ImageType;
			// A body with headers, or an image of unknown type, is converted through ImgConvert,
			// and a failed conversion returns null. Any other image is returned as it was stored,
			// with its own type.
			if (HasHeaders || ImageType == TXlsImgType.Unknown)
			{
				byte[] Temp = HasHeaders ? ImageUtils.DibToBmp(Data, 12) : Data;
				OutImageType = TXlsImgType.Bmp;
				byte[] Ret = PlatformSpecific.ImgConvert(Temp, out OutImageType);
				return OutImageType == TXlsImgType.Invalid ? null : Ret;
			}
			return Data;
		}
	}

	internal class TBigNameRecord:TxBaseRecord
	{
		internal TBigNameRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}
	}

	internal class TScenManRecord:TxBaseRecord
	{
		internal TScenManRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}
	}

	internal class TScenarioRecord:TxBaseRecord
	{
		internal TScenarioRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}
	}

	internal class TSortDataRecord:TxBaseRecord
	{
		internal TSortDataRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}

		/// <summary>
		/// Returns bits 1-4 of the first word as a value from 0 to 15. For example, 0x0016 gives
		/// (0x16 &gt;&gt; 1) &amp; 0xF = 11.
		/// </summary>
		internal int spf()
		{
			int Flags = GetWord(0);
			Flags = (Flags >> 1) & 0xF;
			return Flags;
		}
	}

	internal class TSortRecord:TxBaseRecord
	{
		internal TSortRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}
	}

	internal class TDropDownObjIdsRecord:TxBaseRecord
	{
		internal TDropDownObjIdsRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}
	}

	internal class TRRSortRecord:TxBaseRecord
	{
		internal TRRSortRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}
	}

		internal class TLRngRecord:TxBaseRecord
	{
		internal TLRngRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}
	}

		internal class TPhoneticRecord:TxBaseRecord
	{
		internal TPhoneticRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}
	}

	internal class TFilterModeRecord:TNotStorableRecord
	{
		public TFilterModeRecord():base(){}
		internal static int StandardSize()
		{
			return 0;
		}

		internal static void SaveRecord(IDataStream DataStream)	
		{
			// Writes a header with a zero-length body, so the record carries no data of its own.
			DataStream.WriteHeader(XlsConst.FilterMode, 0);
		}

	}

	internal class TPrintSizeRecord:TWordRecord
	{
		public TPrintSizeRecord():base(){}

		/// <summary>
		/// Both branches give the 6 bytes that SaveRecord writes: a 4-byte header and a 2-byte body.
		/// </summary>
		internal static int StandardSize(TChartPrintSize PrintSize)
		{
			if (PrintSize == TChartPrintSize.Custom) return 6;
			return TWordRecord.StandardSize();
		}

		internal static void SaveRecord(IDataStream DataStream, TChartPrintSize PrintSize)
		{
			DataStream.WriteHeader(XlsConst.PrintSize, 2);
			DataStream.Write16((ushort)PrintSize);
		}
	}

	internal class TDConRecord:TxBaseRecord
	{
		internal TDConRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}
	}

	internal class TDConNameRecord:TxBaseRecord
	{
		internal TDConNameRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}
	}

	internal class TDConBinRecord:TxBaseRecord
	{
		internal TDConBinRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}
	}

	internal class TDConRefRecord:TxBaseRecord
	{
		internal TDConRefRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}
	}

	internal class TQSIRecord:TxBaseRecord
	{
		internal TQSIRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}

	

		//[MS-XLS] 2.3.8 QSI Query Record
		internal static bool IsQuery(int rid)
		{
			// True only for these eleven record types. Any other id gives false.
			Xlr rt = (Xlr)rid;
			switch (rt)
			{
				case Xlr.DConBin:
				case Xlr.DConRef:
				case Xlr.DConName:
				case Xlr.Scenario:
				case Xlr.Sxvcd:
				case Xlr.Sxvd:
				case Xlr.Sxvi:
				case Xlr.SxView:
				case Xlr.SxvdEx:
				case Xlr.SxViewEx:
				case Xlr.SxViewEx9:
					return true;
				default: 
					return false;
			}
		}

	}

	internal class TFeatRecord:TxBaseRecord
	{
		internal TFeatRecord(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}
	}

	internal class TFeat1112Record:TxBaseRecord
	{
		internal TFeat1112Record(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}
	}

	internal class TFeatHdr11Record:TxBaseRecord
	{
		internal TFeatHdr11Record(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}
	}

	internal class TList12Record:TxBaseRecord
	{
		internal TList12Record(int aId, Byte[] aData, TContinueRecord aContinueRec):base(aId, aData, aContinueRec){}
	}
}
