/*
 * Holds the record containers and the basic BIFF record types used when reading and writing xls
 * data. The lists cover miscellaneous records, sheet records with name and visibility accessors,
 * cells, and shared formulas keyed by a ulong. The cell list keeps a formula cache in step as
 * formula cells are added or removed. TSaveData carries the save state through each SaveToStream
 * call, while the TotalSize methods compute byte counts with or without headers. Records may chain
 * TContinueRecord links, and copying, saving and sizing all follow that chain.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	#region TMiscRecordList
	internal class TMiscRecordList : TBaseRecordList<TBaseRecord>
	{ 
		public TMiscRecordList(): base()
		{
		}
	}
	#endregion

	#region TBoundSheetRecordList
	internal class TBoundSheetRecordList : TBaseRecordList<TBoundSheetRecord>
	{
		public TBoundSheetRecordList(): base()
		{
		}

		internal string GetSheetName(int index)
		{
			TBoundSheetRecord r = this[index];
			return r.SheetName;
		}

		internal void SetSheetName(int index, string Value)
		{
			TBoundSheetRecord r = this[index];
			r.SheetName = Value;
		}

		/// <summary>
		/// Masks OptionFlags with LowOption and maps LowHidden to Hidden and LowVeryHidden to
		/// VeryHidden; any other masked value reads as Visible.
		/// </summary>
		internal TXlsSheetVisible GetSheetVisible(int index)
		{
			TBoundSheetRecord r = this[index];
			switch (r.OptionFlags & LowOption)
			{
				case LowHidden:
					return TXlsSheetVisible.Hidden;

				case LowVeryHidden:
					return TXlsSheetVisible.VeryHidden;

				default:
					return TXlsSheetVisible.Visible;
			}
		}

		/// <summary>
		/// Works on OptionFlags1: the 0xFC mask clears the two low bits and keeps the rest, so 0x07
		/// becomes 0x04. Then the hidden or very hidden bit is ORed in, and Visible leaves both
		/// bits clear.
		/// </summary>
		internal void SetSheetVisible(int index, TXlsSheetVisible Value)
		{
			TBoundSheetRecord r = this[index];
			byte opt = r.OptionFlags1;
			opt = (byte)(opt & 0xFC);
			switch (Value)
			{
				case TXlsSheetVisible.Hidden:
					opt = (byte)(opt | LowHidden);
					break;
				case TXlsSheetVisible.VeryHidden:
					opt = (byte)(opt | LowVeryHidden);
					break;
			}
			r.OptionFlags1 = opt;
		}
	}

	#endregion

	#region TCellRecordList
	internal partial class TCellRecordList : TBaseRowColRecordList
	{
		/// <summary>
		/// Supplied by the owner; OnAdd and OnDelete keep it holding exactly the formula cells that
		/// pass through this list.
		/// </summary>
		[Borrower]
		private readonly TFormulaCache FormulaCache;

		internal TCellRecordList (TFormulaCache aFormulaCache, int Capacity): base(Capacity)
		{
			FormulaCache = aFormulaCache;
		}

		/// <summary>
		/// The base bookkeeping runs first, then any cell whose AsFormula is not null is registered
		/// in the formula cache.
		/// </summary>
		public override void OnAdd(TCell r, int index)
		{
			base.OnAdd(r, index);
			TFormulaRecord fr = r.AsFormula;
			if (fr != null) FormulaCache.Add(fr);
		}

		/// <summary>
		/// Mirrors OnAdd, so a formula cell leaves the cache when it leaves the list.
		/// </summary>
		public override void OnDelete(TCell r, int index)
		{
			base.OnDelete(r, index);
			TFormulaRecord fr = r.AsFormula;
			if (fr != null) FormulaCache.Delete(fr);
		}

		public void TrimToSize()
		{
			TrimExcess();
		}

		internal virtual bool CanJoinRecords
		{
			get => true;
		}

		/// <summary>
		/// Hands out the current NextRec, advances i, and reloads NextRec only while i is in range,
		/// so the last record stays there at the end. With aCount 3 and i 2, i becomes 3 and the
		/// call returns false; the next call makes i 4 and returns true.
		/// </summary>
		private bool GoNext(ref int i, int aCount, out TCell it, ref TCell NextRec)
		{
			it = NextRec;
			i++;
			if (i < aCount) NextRec = this[i];
			return i > aCount;
		}

		internal override void SaveRangeToStream(IDataStream DataStream, TSaveData SaveData, int Row, TXlsCellRange CellRange)
		{
			this.SaveAndCalcRange(DataStream, SaveData, Row, CellRange);
		}

		/// <summary>
		/// Reuses SaveAndCalcRange with a null stream and default save data, starting at the
		/// range's top row, and returns its result as the size.
		/// </summary>
		internal override long TotalRangeSize(TXlsCellRange CellRange)
		{
			return this.SaveAndCalcRange(null, default(TSaveData), CellRange.Top, CellRange);
		}

		/// <summary>
		/// Saves the whole sheet by using the range from row 0, column 0 to Max_Rows and
		/// Max_Columns; TotalSize measures the same range.
		/// </summary>
		public override void SaveToStream(IDataStream DataStream, TSaveData SaveData, int Row)
		{
			SaveRangeToStream(DataStream, SaveData, Row, new TXlsCellRange(0, 0, FlxConsts.Max_Rows , FlxConsts.Max_Columns));
		}

		internal override long TotalSize
		{
			get => TotalRangeSize(new TXlsCellRange(0, 0, FlxConsts.Max_Rows, FlxConsts.Max_Columns));
		}
	}
	#endregion

	#region TChartCellRecordList
	internal class TChartCellRecordList : TCellRecordList
	{
		/// <summary>
		/// Passes a null formula cache and an initial capacity of 2.
		/// </summary>
		internal TChartCellRecordList(): base(null, 2)
		{
		}

		internal override int SaveXF
		{
			get => 1;
		}
	}
	#endregion

	#region TSharedFormula
	internal class TSharedFormula
	{
		internal ulong Key;
		internal TParsedTokenList Data;

		internal TSharedFormula()
		{
		}

		/// <summary>
		/// Parses len bytes of aData from start as an RPN token list into Data, not as a
		/// conditional format and with no mandatory return value.
		/// </summary>
		internal TSharedFormula(TNameRecordList Names, ulong aKey, byte[] aData, int start, int len, TFunctionCache FunctionCache)
		{
			Key = aKey;
			TFormulaConvertBiff8ToInternal PtgC = new TFormulaConvertBiff8ToInternal();
			const bool isConditionalFormat = false;
			const bool retValIsMandatory = false;
			Data = PtgC.ParseRPN(Names, isConditionalFormat, retValIsMandatory, aData, start, len, true, FunctionCache);
		}
	}
	#endregion

	#region TShrFmlaRecordList

	internal class TShrFmlaRecordList
	{
		private readonly Dictionary<ulong, TSharedFormula> FList;

		internal TShrFmlaRecordList(): base()
		{
			FList = new Dictionary<ulong, TSharedFormula>();
		}
	
		internal bool TryGetValue(ulong key, out TSharedFormula value)
		{
			return FList.TryGetValue(key, out value);
		}

		/// <summary>
		/// The first formula stored under a key wins; later ones with the same key are ignored
		/// instead of letting Dictionary.Add throw.
		/// </summary>
		internal void Add(TSharedFormula aSharedFormula)
		{
			if (FList.ContainsKey(aSharedFormula.Key)) return;
			FList.Add(aSharedFormula.Key, aSharedFormula);
		}

	}
	#endregion

	#region TSaveData
	/// <summary>
	/// As a struct it is copied when passed, but AddedRecords and StylesSavedAtPos are arrays, so
	/// counts written through one copy are seen by every copy that shares the array.
	/// </summary>
	internal struct TSaveData
	{
		internal IFlexCelPalette Palette;
		internal TSheet SavingSheet;
		internal TBorderList BorderList; 
		internal TWorkbookGlobals Globals;
		internal bool Repeatable;
		internal TExcludedRecords ExcludedRecords;
		internal TXlsBiffVersion BiffVersion;
		private readonly TExcelFileErrorActions ErrorActions;
		internal double ObjectHeight; //Height of top to bottom of object in current tCol
		internal bool FixPage;

		internal int[] StylesSavedAtPos;

		internal int[] AddedRecords;

		/// <summary>
		/// Defaults are no excluded records, Repeatable and FixPage true, no saving sheet, and four
		/// zeroed AddedRecords counters.
		/// </summary>
		internal TSaveData(IFlexCelPalette aPalette, TBorderList aBorderList, TWorkbookGlobals aGlobals, TXlsBiffVersion aBiffVersion, TExcelFileErrorActions aErrorActions)
		{
			Palette = aPalette;
			BorderList = aBorderList;
			Globals = aGlobals;
			ExcludedRecords = TExcludedRecords.None; 
			Repeatable = true;
			BiffVersion = aBiffVersion;
			ErrorActions = aErrorActions;

			StylesSavedAtPos = null;

			AddedRecords = new int[4];
			ObjectHeight = 0;
			FixPage = true;
			SavingSheet = null;
		}

		internal TSaveData(IFlexCelPalette aPalette, TBorderList aBorderList, TWorkbookGlobals aGlobals, TXlsBiffVersion aBiffVersion, TExcelFileErrorActions aErrorActions, TExcludedRecords aExcludedRecords, bool aRepeatable): this (aPalette, aBorderList, aGlobals, aBiffVersion, aErrorActions)
		{
			ExcludedRecords = aExcludedRecords;
			Repeatable = aRepeatable;
		}

		internal bool ThrowExceptionOnTooManyPageBreaks
		{
			// ErrorActions is a flag set; the property is true when the
			// ThrowException_TooManyPageBreaks bit is present.
			get => ((TExcelFileErrorActions.ThrowException_TooManyPageBreaks & ErrorActions) > 0);
		}

		/// <summary>
		/// Any other XF is shifted past the style XFs and the AddedRecords[3] extra records. With
		/// CellXF 2, 16 style XFs and AddedRecords[3] = 1 the result is 19. The checked cast throws
		/// OverflowException above 65535.
		/// </summary>
		internal ushort GetBiff8FromCellXF(int CellXF)
		{
			// The default XF is written as XF 15.
			if (CellXF == TFlxFormat.DefaultXF) return 15;  //Well known
			//Default xf goes at the end, but we don't know it. Substitute for a known one.

			return checked((ushort)(CellXF + Globals.StyleXF.Count + AddedRecords[3]));
		}
	}
	#endregion

	#region TRecordHeader
	/// <summary>
	/// A four-byte little-endian header: the record id word sits at bytes 0–1 and the payload size
	/// word at bytes 2–3.
	/// </summary>
	internal class TRecordHeader
	{
		private readonly byte[] FData;

		internal TRecordHeader()
		{
			FData = new byte [4];
		}

		internal TRecordHeader(int aId, int aSize): this()
		{
			Id = aId;
			Size = aSize;
		}

		internal byte[] Data
		{
			get => FData;
		}

		internal int Id//Read 1 word from Data
		{
			get => FData[0] + (FData[1] << 8);
			set => BitOps.SetWord(FData, 0, value);
		}

		internal long Size //Read 1 word from Data
		{
			get
			{
				int aSize = FData[2] + (FData[3] << 8);
				if (aSize > FlxConsts.Max_XlsRecord_Size) XlsMessages.ThrowException(XlsErr.ErrBadFile); //since it will throw an exception, we dont need to check 1027 here.
				return aSize;
			}
			set => BitOps.SetWord(FData, 2, (int)value);
		}

		internal int Len
		{
			get => FData.Length;
		}
	}
	#endregion

	#region TBaseRecord
	/// <summary>
	/// Clone returns null for a null record and otherwise lets the subclass copy itself through
	/// DoCopyTo; SaveToPxl writes nothing unless overridden.
	/// </summary>
	internal abstract class TBaseRecord
	{
		protected abstract TBaseRecord DoCopyTo(TSheetInfo SheetInfo);

		internal virtual void SaveToPxl(TPxlStream PxlStream, int Row, TPxlSaveData SaveData)
		{
		}

		internal static TBaseRecord Clone(TBaseRecord Self, TSheetInfo SheetInfo)
		{
			if (Self == null) return null;
			return Self.DoCopyTo(SheetInfo);
		}

		internal abstract void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row);

		internal abstract int TotalSize();

		internal abstract int TotalSizeNoHeaders();

		internal abstract int GetId { get;	}

		internal virtual bool IsNaN
		{
			get => false;
		}
	}
	#endregion


	#region TxBaseRecord

	/// <summary>
	/// A record kept as its raw payload bytes, plus an optional chain of continue records that are
	/// saved and sized along with it.
	/// </summary>
	internal class TxBaseRecord : TBaseRecord
	{
		internal int Id;
		internal byte[] Data;
		internal TContinueRecord ContinueRec;

		internal TxBaseRecord(int aId, byte[] aData, TContinueRecord aContinueRec)
		{
			Id = aId;
			Data = aData;
			ContinueRec = aContinueRec;
		}

		protected byte GetByte(int tPos)
		{
			return Data[tPos];
		}

		/// <summary>
		/// Reads two bytes little-endian as unsigned, so 0xFF 0xFF gives 65535, while GetInt16
		/// reads the same bytes as -1.
		/// </summary>
		protected int GetWord(int tPos)
		{
			return (int)unchecked((ushort)(Data[tPos]+(Data[tPos + 1] << 8)));
		}

		protected int GetInt16(int tPos)
		{
			return unchecked((short)(Data[tPos]+(Data[tPos + 1] << 8)));
		}

		protected void SetWord(int tPos, int number)
		{
			BitOps.SetWord(Data, tPos, number);
		}

		protected long GetCardinal (int tPos)
		{
			return BitOps.GetCardinal(Data, tPos);
		}

		protected void SetCardinal(int tPos, long Value)
		{
			BitOps.SetCardinal(Data, tPos, Value);
			
		}
			

		/// <summary>
		/// Returns a new array, so changes to the result do not reach Data.
		/// </summary>
		protected byte[] GetArray(int StartPos, int Length)
		{
			byte[] Result = new byte[Length];

			Array.Copy(Data, StartPos, Result, 0, Length);
			return Result;
		}

		internal int DataSize
		{
			get => Data.Length;
		}

		internal override int GetId
		{	
			get => Id;
		}

		#region Save
		/// <summary>
		/// The checked block throws OverflowException if Id or Data.Length exceeds 65535, before
		/// any byte is written.
		/// </summary>
		internal void SaveDataToStream(IDataStream Workbook, byte[] aData)
		{
			checked {Workbook.WriteHeader((ushort)Id, (ushort)Data.Length);}

			Workbook.Write(aData, aData.Length);
		}

		/// <summary>
		/// MemberwiseClone would leave both records sharing one Data array and one continue chain,
		/// so both are copied to keep edits on the copy away from the source.
		/// </summary>
		protected override TBaseRecord DoCopyTo(TSheetInfo SheetInfo)
		{
			var tempVar = (TxBaseRecord)MemberwiseClone();
			if (Data != null) tempVar.Data = (byte[])Data.Clone();
			tempVar.Id = Id;
			if (ContinueRec != null) tempVar.ContinueRec = (TContinueRecord)Clone(ContinueRec, SheetInfo);
			return tempVar;
		}

		/// <summary>
		/// Writes the continue chain right after its record, so the parts stay adjacent in the
		/// stream.
		/// </summary>
		internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
		{
			SaveDataToStream(Workbook, Data);
			if (ContinueRec != null) ContinueRec.SaveToStream(Workbook, SaveData, Row);
		}
		#endregion

		/// <summary>
		/// Each link in the chain adds its own header. A 10-byte record with one 6-byte continue
		/// gives 10 + 6 + 2 × BIFFRECORDHEADERSIZE, whereas TotalSizeNoHeaders gives 16.
		/// </summary>
		internal override int TotalSize()
		{
			int Result = Data.Length + XlsBiffHeaders.BIFFRECORDHEADERSIZE;
			if (ContinueRec != null) Result = Result + ContinueRec.TotalSize();
			return Result;
		}

		internal override int TotalSizeNoHeaders()
		{
			int Result = Data.Length;
			if (ContinueRec != null) Result = Result + ContinueRec.TotalSizeNoHeaders();
			return Result;
		}

	}
	#endregion

	#region TContinueRecord
	internal class TContinueRecord:TxBaseRecord
	{
		internal TContinueRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{
		}

		/// <summary>
		/// Only one continue record may hang directly off this one; attaching a second throws
		/// ErrInvalidContinue.
		/// </summary>
		internal void AddContinue(TContinueRecord R1)
		{
			if (ContinueRec != null) FlxMessages.ThrowException(FlxErr.ErrInvalidContinue);
			ContinueRec = R1;
		}
	}

	#endregion

	#region TDimensionsRecord
	internal class TDimensionsRecord: TxBaseRecord
	{
		internal TDimensionsRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{
		}

		internal long FirstRow()
		{
			// Rows are 32-bit values at offsets 0 and 4; columns are 16-bit words at 8 and 10.
			return GetCardinal(0);
		}

		internal long LastRow()
		{
			return GetCardinal(4);
		}

		internal int FirstCol()
		{
			return GetWord(8);
		}

		internal int LastCol()
		{
			return GetWord(10);
		}
	}

	#endregion

	#region TStringRecord

	internal class TStringRecord : TxBaseRecord
	{
		internal TStringRecord(int aId, byte[] aData, TContinueRecord aContinueRec) : base(aId, aData, aContinueRec)
		{
		}

		/// <summary>
		/// Builds the payload from a TExcelString with a OneTwoBytes length prefix, sizing Data to
		/// that string's TotalSize.
		/// </summary>
		internal TStringRecord(string Value): base(XlsBiffRecordId.iffSTRING, null, null)
		{
			var es = new TExcelString(TStrLenLength.OneTwoBytes, Value);
			Data = new byte[es.TotalSize()];
			es.CopyToPtr(Data, 0, false);
		}

		internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
		{
			//Since this record could point to a constant in the middle of a formula, we don't want to repeat it. This will make the resulting formula bad so
			//we just won't save it, and leave the pointer intact.
		}

		/// <summary>
		/// Copying yields null, so Clone of a string record returns no record.
		/// </summary>
		protected override TBaseRecord DoCopyTo(TSheetInfo SheetInfo)
		{
			System.Diagnostics.Debug.Assert(true);
			return null;
		}

		/// <summary>
		/// Reports zero bytes to match SaveToStream, which writes nothing.
		/// </summary>
		internal override int TotalSize()
		{
			return 0;
		}

		internal override int TotalSizeNoHeaders()
		{
			return 0;
		}

		/// <summary>
		/// Decodes the string from offset 0 of this record; the record and start position go by ref
		/// so the reader can update them as it reads.
		/// </summary>
		internal string Value()
		{
			TxBaseRecord ContinueRecord = this; int start = 0; 
			var es = new TExcelString(TStrLenLength.OneTwoBytes, ref ContinueRecord, ref start);
			return es.Data;
		}


	}
	#endregion
}
