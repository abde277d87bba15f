/*
 * Holds the limits, stream names and palette and format ranges used when reading and writing the
 * binary xls format, plus helpers shared by the record code. XlsEscherConsts maps a TXlsImgType to
 * the blip type, header value and signature used for Escher image records. TSheetInfo carries the
 * source and destination sheet indexes, sheets and workbook globals through copy, move and insert
 * operations, and clones DXF records when the two globals differ. BitOpsXls adds range-checked
 * 16-bit increments and ReadMem, which reads a byte run that may continue across chained records.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    /// <summary>
	/// All constant values in .xls that are defined in the BIFF8 specification.
	/// </summary>
	internal static class XlsConsts
	{
	
		#region Consts
		public const int SizeOfTRecordHeader = 4; //size in b of the record header.  (id + size)

		public const int MaxCFRules2007 = int.MaxValue;
		public const int MaxCFRules97_2003 = 4;
		public const int MaxXFDefs2007 = 0xFFFF;
		public const int MaxXFDefs97_2003 = 4050;
		public const int MaxTabIdCount = 4112;
		public const int MaxTabIdValue = 65534;

		/// <summary>
		/// Evaluated on each read, so changing FlxConsts.ExcelVersion changes the result at once;
		/// the literals match MaxCFRules97_2003 and MaxCFRules2007.
		/// </summary>
		public static int MaxCFRules { get { return FlxConsts.ExcelVersion == TExcelVersion.Excel97_2003? 4 : int.MaxValue; } }

		public static int MaxRowHeight {get {return FlexCel.Core.FlxConsts.MaxRowHeight;}}
        
		/// <summary>
		/// Only 97-2003 gets the smaller limit; every other version uses the 2007 value.
		/// </summary>
		public static int MaxXFDefs { get { return FlxConsts.ExcelVersion == TExcelVersion.Excel97_2003? MaxXFDefs97_2003 : MaxXFDefs2007; } }

        public const int MaxRecordDataSize = 0x201F; 

		internal const int MaxExternSheetDataSize = 0x201C;

		internal const string WorkbookString = "Workbook";	
		internal const string BookString = "Book";
		/// <summary>
		/// The leading \x5 character is part of the stream name, so it must be included when
		/// looking the stream up.
		/// </summary>
		internal const string DocumentPropertiesStringExtended = "\x5" + "DocumentSummaryInformation";
		internal const string DocumentPropertiesString = "\x5" + "SummaryInformation";
		internal const string ProjectString = "PROJECT";

		internal static readonly string VBAMainStreamFullPath;
		internal static readonly string[] VBAStreams;
		static XlsConsts()
		{
            VBAMainStreamFullPath = "Macros\\VBA\\_VBA_PROJECT";
			VBAStreams = new string[2]
            { 
                "Macros\\VBA\\ThisWorkbook", 
                "Macros\\VBA\\dir" 
            };
		}

		internal static readonly string[] PropStreams = new string[2]
		{
			XlsConsts.DocumentPropertiesStringExtended, XlsConsts.DocumentPropertiesString
		};

        internal static readonly string[] TrackChangesStreams = new string[2]
		{
			"Revision Log", "User Names"
		};

		internal const int LowColorPaletteRange = 1;
		internal const int HighColorPaletteRange = 56;

		internal const int MaxHPageBreaks = 1023;
		internal const int MaxVPageBreaks = 1023;

		//Num Formats
		internal const int MinNumFormatId = 0xA4;
		/// <summary>
		/// Inclusive range of number-format ids: 0xA4 is 164 and 0x17E is 382.
		/// </summary>
		internal const int MaxNumFormatId = 0x17E;

		internal const string EmptyExcelPassword = "VelvetSweatshop";

        internal const int HeaderExtraDataLen = 14;

		#endregion
    }

	internal static class XlsEscherConsts
	{
		#region Consts
		public const int SizeOfTEscherRecordHeader = 8; //8b.
		

		/// <summary>
		/// Bmp maps to the DIB blip type; any type not listed, including Gif's neighbours outside
		/// this switch, gives msoblipERROR.
		/// </summary>
		public static Msoblip XlsImgConv(TXlsImgType img)
		{
			switch (img)
			{
				case TXlsImgType.Emf:
					return Msoblip.msoblipEMF;
				case TXlsImgType.Wmf:
					return Msoblip.msoblipWMF;
				case TXlsImgType.Jpeg:
					return Msoblip.msoblipJPEG;
				case TXlsImgType.Png:
					return Msoblip.msoblipPNG;
				case TXlsImgType.Bmp:
					return Msoblip.msoblipDIB;
				case TXlsImgType.Gif:
					return Msoblip.msoblipGIF;
				case TXlsImgType.Tiff:
					return Msoblip.msoblipTIFF;
				default:
					return Msoblip.msoblipERROR;
			}
 		}

		/// <summary>
		/// Gif, Tiff and any other type not listed fall back to the Jpeg value.
		/// </summary>
		public static int XlsBlipHeaderConv(TXlsImgType img)
		{
			switch (img)
			{
				case TXlsImgType.Emf:
					return 0x3D5;
				case TXlsImgType.Wmf:
					return 0x217;
				case TXlsImgType.Jpeg:
					return 0x46B;
				case TXlsImgType.Png:
					return 0x6E1;
				case TXlsImgType.Bmp:
					return 0x7A9;
				default:
					return 0x46B; //Jpeg
				
			}
		}

		/// <summary>
		/// Gif, Tiff and any other type not listed give msobiError, unlike XlsBlipHeaderConv, which
		/// falls back to Jpeg.
		/// </summary>
		public static Msobi XlsBlipSignConv(TXlsImgType img)
		{
			switch (img)
			{
				case TXlsImgType.Emf:
					return Msobi.msobiWMFOld;
				case TXlsImgType.Wmf:
					return Msobi.msobiPICTOld;
				case TXlsImgType.Jpeg:
					return Msobi.msobiJFIFOld;
				case TXlsImgType.Png:
					return Msobi.msobiPNGOld;
				case TXlsImgType.Bmp:
					return Msobi.msobiBMPOld;
				default:
					return Msobi.msobiError;
				
			}
		}

		#endregion  //Consts
	
	}

    internal class TSheetInfo
    {
        /// <summary>
        /// Index of the sheet being changed; cell helpers such as TTableSingleCell.ArrangeMoveRange
        /// only adjust addresses when it equals DestFormulaSheet.
        /// </summary>
        internal int InsSheet;
        internal int SourceFormulaSheet;
        internal int DestFormulaSheet;

        [Borrower]
        internal readonly TSheet SourceSheet;
        [Borrower]
        internal TSheet DestSheet;
        [Borrower]
        internal readonly TWorkbookGlobals SourceGlobals;
        [Borrower]
        internal readonly TWorkbookGlobals DestGlobals;
        internal readonly bool SemiAbsoluteMode;

        [Borrower]
        internal TExcelObjectList ObjectsInRange;

        /// <summary>
        /// Shared instance with InsSheet 1, both formula sheets 0 and no globals or sheets; CopyDXF
        /// still works with it because the two null globals compare equal, but the
        /// drawing-generation members dereference SourceGlobals and need real globals.
        /// </summary>
        internal static readonly TSheetInfo EmptyInstance = new TSheetInfo(1, 0, 0, null, null, (TSheet)null, (TSheet)null, false);

        internal TSheetInfo(int aInsSheet, int aFormulaSheet, int aFormulaSheetDest, TWorkbookGlobals aSourceGlobals, TWorkbookGlobals aDestGlobals, TSheet aSourceSheet, TSheet aDestSheet, bool aSemiAbsoluteMode)
        {
            InsSheet = aInsSheet;
            SourceFormulaSheet = aFormulaSheet;
            DestFormulaSheet = aFormulaSheetDest;
            SourceGlobals = aSourceGlobals;
            DestGlobals = aDestGlobals;
            SourceSheet = aSourceSheet;
            DestSheet = aDestSheet;
            SemiAbsoluteMode = aSemiAbsoluteMode;
            ObjectsInRange = null;
        }

        /// <summary>
        /// Looks up each sheet by its formula-sheet index when a list is given and the index is 0
        /// or more; otherwise that sheet stays null.
        /// </summary>
        internal TSheetInfo(int aInsSheet, int aFormulaSheet, int aFormulaSheetDest, TWorkbookGlobals aSourceGlobals, TWorkbookGlobals aDestGlobals, TSheetList SourceSheetList, TSheetList DestSheetList, bool aSemiAbsoluteMode)
            : this(aInsSheet, aFormulaSheet, aFormulaSheetDest, aSourceGlobals, aDestGlobals, (TSheet)null, (TSheet)null, aSemiAbsoluteMode)
        {
            if (SourceSheetList != null && aFormulaSheet >= 0) SourceSheet = SourceSheetList[aFormulaSheet];
            if (DestSheetList != null && aFormulaSheetDest >= 0) DestSheet = DestSheetList[aFormulaSheetDest];
        }

        [Borrower]
        internal TReferences SourceReferences
        {
            get
            {
                if (SourceGlobals == null) return null;
                return SourceGlobals.References;
            }
        }


        [Borrower]
        internal TReferences DestReferences
        {
            get
            {
                if (DestGlobals == null) return null;
                return DestGlobals.References;
            }
        }

        [Borrower]
        internal TNameRecordList SourceNames
        {
            get
            {
                if (SourceGlobals == null) return null;
                return SourceGlobals.Names;
                
            }
        }

        [Borrower]
        internal TNameRecordList DestNames
        {
            get
            {
                // With no destination globals, names resolve against the source list.
                if (DestGlobals == null) return SourceNames;
                return DestGlobals.Names;
            }
        }

        internal TCopiedGen CopiedGen
        {
            get
            {
                return SourceGlobals.DrawingGen;
            }
        }

        internal void IncCopiedGen()
        {
            SourceGlobals.DrawingGen.IncGeneration();
        }

    	internal void PushCopiedGen()
		{
			SourceGlobals.DrawingGen.Push();
		}

		/// <summary>
		/// Restores by putting the given generator back into SourceGlobals.DrawingGen; nothing is
		/// called on the current one, so the restored state is whatever CopiedGen value the caller
		/// saved.
		/// </summary>
		internal void PopCopiedGen(TCopiedGen SaveCopiedGen)
		{
			SourceGlobals.DrawingGen = SaveCopiedGen;
		}

        /// <summary>
        /// Checks the dictionary and returns the right dxf to use.
        /// </summary>
        public int CopyDXF(int dxf)
        {
            // A negative dxf means none and is passed through unchanged.
            if (dxf < 0) return dxf;
            // Comparing as object checks reference identity, so within one workbook the index is
            // already valid and nothing is cloned.
            if ((object)DestGlobals == (object)SourceGlobals) return dxf;

            bool found;
            // Otherwise the source record is cloned for this context and handed to AddIfNotExists
            // on the destination list, and the index it returns in that list is used, so source 3
            // may come back as 7; the found flag is ignored.
            TDXFRecord Result = (TDXFRecord)TBaseRecord.Clone(SourceGlobals.DXF[dxf], this);
            return DestGlobals.DXF.AddIfNotExists(Result, out found);
        }

    }


	internal static class BitOpsXls
	{
		#region Methods

		internal static void IncWord(byte[] Data, int tPos, int Offset, int Max, XlsErr ErrWhenTooMany)
		{
			// Reads a 16-bit word at tPos and adds Offset; a result outside 0..Max is reported as
			// v+1 of Max+1, e.g. word 65534 plus 2 with Max 65534 reports 65537 of 65535. Max must
			// not exceed 0xFFFF, since the value is stored back as a ushort.
			int v = FlexCel.Core.BitOps.GetWord(Data, tPos) + Offset;

			if (v < 0 || v > Max) XlsMessages.ThrowException(ErrWhenTooMany, (v + 1), (Max + 1));
			FlexCel.Core.BitOps.SetWord(Data, tPos, (ushort)v);
		}
		internal static void IncWord(ref int v, int Offset, int Max, XlsErr ErrWhenTooMany)
		{
			// Same range check as the byte-array overload, applied to the caller's int through
			// ref.
			long tv = v + Offset;

			if (tv < 0 || tv > Max) XlsMessages.ThrowException(ErrWhenTooMany, (tv + 1), (Max + 1));
			v = (int)tv;
		}


		#region Read From Record
			/// <summary>
			/// Copies aSize bytes into Result from StartResultPos, starting at aPos in aRecord and
			/// following ContinueRec links when a record runs out; on return aRecord and aPos point
			/// just past the last byte read, so the caller can keep reading. With Result null the
			/// bytes are skipped instead of copied.
			/// </summary>
			internal static void ReadMem(ref TxBaseRecord aRecord, ref int aPos, byte[] Result, int StartResultPos, int aSize, TBaseRecordLoader RecordLoader)
			{
				int tResultPos = StartResultPos;
				int tSizeRemaining = 1;
				do
				{
					tSizeRemaining = aRecord.DataSize - aPos;
					if (tSizeRemaining < 0)
						XlsMessages.ThrowException(XlsErr.ErrBadFile);

					// Moves on only while bytes are still wanted, so a read ending exactly at a
					// record's end leaves aPos there. E.g. DataSize 10, aPos 8, aSize 5: 2 bytes
					// are copied, the next pass moves to the continuation with aPos 0 and copies
					// 3, leaving aPos at 3.
					if (tSizeRemaining == 0 && aSize > 0) //go to next record.
					{
						aPos = 0; //Record Header
						int tid = aRecord.Id;
						aRecord = aRecord.ContinueRec;
						// Without a linked continuation, the loader supplies the next record from
						// the stream; it must carry the same Id as the record just finished, or
						// the file is rejected.
						if (aRecord == null && RecordLoader != null)
						{
							aRecord = RecordLoader.LoadxBaseRecord();
							if (aRecord == null || tid != aRecord.Id) XlsMessages.ThrowException(XlsErr.ErrBadFile);
							// For a continued TCellBase record the first 4 data bytes are skipped.
							if (aRecord.Id == TCellBase.RecId) aPos = 4;
						}
						if (aRecord == null) 
						{
							XlsMessages.ThrowException(XlsErr.ErrBadFile);
						}
					}

					tSizeRemaining = aRecord.DataSize - aPos;

					int CurrentFormulaSize = Math.Min(aSize, tSizeRemaining);
					if (Result != null) Array.Copy(aRecord.Data, aPos, Result, tResultPos, CurrentFormulaSize);
					aPos += CurrentFormulaSize;
					tResultPos += CurrentFormulaSize;
					aSize -= CurrentFormulaSize;

				} while (aSize > 0);
			}

            /// <summary>
            /// Fills all of Result from index 0; with no loader only ContinueRec links already
            /// attached can be followed.
            /// </summary>
            internal static void ReadMem(ref TxBaseRecord aRecord, ref int aPos, byte[] Result)
            {
                ReadMem(ref aRecord, ref aPos, Result, 0, Result.Length, null);
            }

		#endregion //Read from Record

		#endregion //Methods


	}
}
