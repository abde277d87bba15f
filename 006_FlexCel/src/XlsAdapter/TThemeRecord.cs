/*
 * Holds the workbook theme as a parsed TTheme together with its raw record bytes, and converts
 * between the two. On load, continue records are joined into Data, and the XML after the first
 * four bytes is parsed by a loader; a version that matches an embedded default theme is cloned
 * from a static cache instead. On save, CalcData must run first to rebuild Data from Theme when it
 * is null, because SaveToStream writes nothing without it. SaveToStream then splits Data into one
 * ClrMtrs record plus as many Continue records as CalcContinues counts, and TotalSize reports the
 * same split.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;
using System.IO;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Stores information about a ClrMtrs record (extension in BIFF12) 
	/// </summary>
	internal class TThemeRecord: TBaseRecord
	{
		private const int DataOfs = 16;
		/// <summary>
		/// Each Continue record written here carries four zero bytes before its share of Data, so
		/// its payload is this much larger than the data chunk.
		/// </summary>
		private const int ContinueOfs = 4;
		private const int MaxRecordDataSize = 8223; //maximum size for the first record

		/// <summary>
		/// The future storage fields collect records handed to the Add methods below, one field per
		/// part of the theme, and DoCopyTo clones each one.
		/// </summary>
		internal TFutureStorage FutureStorage;

		//Keep this storages in sync with the CopyTo method
		internal TFutureStorage ElementsFutureStorage;
		internal TFutureStorage ColorFutureStorage;
		internal TFutureStorage FontFutureStorage;
		internal TFutureStorage MajorFontFutureStorage;
		internal TFutureStorage MinorFontFutureStorage;

		/// <summary>
		/// Raw record contents: the first four bytes are a prefix and the theme XML follows them;
		/// null means the bytes must be rebuilt from Theme by CalcData.
		/// </summary>
		internal byte[] Data;
		internal TTheme Theme;

		internal TThemeRecord()
		{
			Theme = new TTheme();
		}

		internal TThemeRecord(byte[] aData, TContinueRecord aContinue, TBaseXlsxRecordLoaderFactory XlsxRecordLoaderFactory)
		{
			Theme = null;

			Data = aData;
			LoadFromBiff8(aContinue, XlsxRecordLoaderFactory);
		}

		private TThemeRecord(TTheme aTheme, byte[] aData, TFutureStorage aFutureStorage, 
			TFutureStorage aElementsFutureStorage, TFutureStorage aColorFutureStorage, TFutureStorage aFontFutureStorage, TFutureStorage aMajorFontFutureStorage, TFutureStorage aMinorFontFutureStorage)
		{
			if (aTheme == null) Theme = null; else Theme = aTheme.Clone();
			if (aData == null) Data =  null; else Data = (byte[])aData.Clone();
			FutureStorage = TFutureStorage.Clone(aFutureStorage);

			ElementsFutureStorage = TFutureStorage.Clone(aElementsFutureStorage);
			ColorFutureStorage = TFutureStorage.Clone(aColorFutureStorage);
			FontFutureStorage = TFutureStorage.Clone(aFontFutureStorage);
			MajorFontFutureStorage = TFutureStorage.Clone(aMajorFontFutureStorage);
			MinorFontFutureStorage = TFutureStorage.Clone(aMinorFontFutureStorage);
		}

		/// <summary>
		/// Built once per process from an embedded resource and keyed by theme version; TryGetTheme
		/// hands out clones so these instances are never changed.
		/// </summary>
		private static readonly Dictionary<int, TThemeRecord> DefaultThemes = GetDefaultThemes();

		public static TThemeRecord GetBiff8Theme(byte[] aData, TContinueRecord aContinue, TBaseXlsxRecordLoaderFactory XlsxRecordLoaderFactory)
		{
			TThemeRecord tr;
			// A known version is served from the defaults and the record's own bytes are not
			// parsed.
			if (TryGetTheme(GetThemeVersion(aData), out tr))
			{
				return tr;
			}

			return new TThemeRecord(aData, aContinue, XlsxRecordLoaderFactory);
		}

		private void LoadFromBiff8(TContinueRecord ContinueRec, TBaseXlsxRecordLoaderFactory XlsxRecordLoaderFactory)
		{
			Theme = new TTheme();
			Theme.ThemeVersion = GetThemeVersion(Data);

			// Continues must be joined before parsing, so the XML stream spans the whole theme and
			// not only the first record.
			JoinContinues(ContinueRec);

			if (Data != null && Data.Length > 4)
			{
				try
				{
					using (MemoryStream st = new MemoryStream(Data, 4, Data.Length - 4))
					{
						bool preserveWhitespace = false;
						using (TOpenXmlReader Reader = new TOpenXmlReader(st, true, null,
							string.Empty, TExcelFileErrorActions.Default, true, true, ref preserveWhitespace))
						{
							TBaseXlsxRecordLoader loader = XlsxRecordLoaderFactory.CreateClass(Reader, null);
							loader.ReadTheme(this, true);
						}
					}
				}
				catch (FlexCelException)
				{
					// On a parse failure the theme falls back to an empty one that keeps the
					// version read from the bytes, and Data is dropped so CalcData regenerates it
					// on save.
					Theme = new TTheme();
					Theme.ThemeVersion = GetThemeVersion(Data);
					Data = null;
				}
			}
		}

		private static int GetThemeVersion(byte[] Data)
		{
			if (Data != null && Data.Length >= 4) return (int)BitOps.GetCardinal(Data, 0);
			return 0;
		}

		private static Dictionary<int, TThemeRecord> GetDefaultThemes()
		{
            Dictionary<int, TThemeRecord> themes = new Dictionary<int, TThemeRecord>();

            using (TZippyReader zr = new TZippyReader(true))
			{
				System.IO.Stream st = AssemblyHelper.GetFlexCelAssembly().GetManifestResourceStream(@"FlexCel.Exports.EmptyThemes.zip");
				// Without the embedded zip no default theme can be built, so static initialization
				// of the class throws.
				if (st == null) FlxMessages.ThrowException(FlxErr.ErrResourceMissing);
				zr.Open(st, false);

				foreach (TExcelFileFormat xlv in PlatformSpecific.EnumGetValues<TExcelFileFormat>())
				{					
					string Fn = GetEmptyThemeFileName(xlv);

					if (Fn != null)
					{
						using (Stream iSt = zr.GetFile(Fn))
						using (MemoryStream s = new MemoryStream((int)iSt.Length + 4))
						{
							Sh.CopyStream(iSt, s);
							// The copied stream starts at zero, so moving to position 4 skips the
							// first four bytes of each embedded file.
							s.Position = 4; //skip header

							using (TOpenXmlReader Reader = TOpenXmlReader.CreateFromSimpleStream(s, true))
							{
								TBaseXlsxRecordLoader loader = TXlsxRecordLoaderFactory.Instance.CreateClass(Reader, null);

								TThemeRecord res = new TThemeRecord();
								loader.ReadTheme(res, false);

                                res.Theme.ThemeVersion = TTheme.GetThemeVersion(xlv);

                                // Formats that share a file, such as 2019 and 2021, can yield
                                // distinct keys through TTheme.GetThemeVersion; if two formats map
                                // to the same version, the last one enumerated wins.
                                themes[res.Theme.ThemeVersion] = res;
							}
						}
					}
				}
			}

            return themes;
        }

        private static string GetEmptyThemeFileName(TExcelFileFormat xlv)
        {
            switch (xlv)
            {
                // Returning null makes the loop above skip these formats, so no default theme is
                // cached for them.
                case TExcelFileFormat.v2003: return null;
                case TExcelFileFormat.v2007: return null;
                case TExcelFileFormat.v2010: return "Office2010Theme.xml";
                case TExcelFileFormat.v2013: return "Office2013Theme.xml";
                case TExcelFileFormat.v2016: return "Office2016Theme.xml";
                case TExcelFileFormat.v2019: return "Office2019Theme.xml";
                case TExcelFileFormat.v2021: return "Office2019Theme.xml";
                case TExcelFileFormat.v2023: return "Office2023Theme.xml";
                default:
                    XlsMessages.ThrowException(XlsErr.ErrInternal);
                    return null;

            }
        }


		/// <summary>
		/// Works in two passes: the first sums each continue's payload after its four-byte prefix
		/// and rejects any continue shorter than four bytes, and the second copies the payloads
		/// after Data. Example: Data of 100 bytes with continues of 10 and 24 bytes gives 6 + 20 =
		/// 26 extra bytes and a new length of 126.
		/// </summary>
		private void JoinContinues(TContinueRecord ContinueRec)
		{
			TContinueRecord c = ContinueRec;
			int DataOfs = 0;
			while (c != null)
			{
				if (c.Data.Length < 4) XlsMessages.ThrowException(XlsErr.ErrMTRSContinueWrongFormat);
				DataOfs += c.Data.Length - 4;
				c = c.ContinueRec;
			}

			if (DataOfs == 0) return;

			byte[] nData = new byte[Data.Length + DataOfs];
			Array.Copy(Data, 0, nData, 0, Data.Length);

			c = ContinueRec;
			DataOfs = Data.Length;
			while (c != null)
			{
				Array.Copy(c.Data, 4, nData, DataOfs, c.Data.Length - 4);
				DataOfs += c.Data.Length - 4;
				c = c.ContinueRec;
			}
			Data = nData;
		}

		protected override TBaseRecord DoCopyTo(TSheetInfo SheetInfo)
		{
			// The private constructor clones the theme, the byte array and every future storage,
			// so the copy shares no mutable state with this record.
			TThemeRecord n = new TThemeRecord(Theme, Data, FutureStorage, ElementsFutureStorage, ColorFutureStorage, FontFutureStorage, MajorFontFutureStorage, MinorFontFutureStorage);

			return n;
		}

		/// <summary>
		/// Ceiling division over what doesn't fit in the first record, with 8219 data bytes per
		/// continue. Example: a length of MaxRecordSize + 8220 leaves 8220, and (8220 - 1) / 8219 +
		/// 1 = 2 continues; MaxRecordSize + 1 gives 1.
		/// </summary>
		internal int CalcContinues()
		{
			int DefSize = Data.Length;
			if (DefSize <= MaxRecordSize) return 0;

			DefSize -= MaxRecordSize;
			int FirstData = MaxRecordDataSize - ContinueOfs;

			return (DefSize - 1) / FirstData + 1;
		}

		internal override void SaveToStream(IDataStream Workbook, TSaveData SaveData, int Row)
		{
			if (Data == null) return;

			ushort nSize = (ushort)Math.Min(Data.Length, MaxRecordSize);

			Workbook.WriteHeader(BiffTheRecords.ClrMtrs, nSize);
			Workbook.Write(Data, nSize);

			int DataLeft = (Data.Length - nSize);
			int RecStart = nSize;

			while (DataLeft > 0) //Continue records
			{
				// Each continue carries at most 8219 data bytes, so with its four-byte prefix the
				// payload stays within MaxRecordDataSize.
				nSize = (ushort)Math.Min(DataLeft, MaxRecordDataSize - ContinueOfs);
				Workbook.WriteHeader(BiffTheRecords.Continue, (ushort)(nSize + ContinueOfs));
				Workbook.Write16((ushort)0);
				Workbook.Write(new byte[2], 2);
				Workbook.Write(Data, RecStart, nSize);

				DataLeft -= nSize;
				RecStart += nSize;
			}
		}

		internal override int TotalSize()
		{
			if (Data != null) 
				return TotalSizeNoHeaders() + TBiff8BaseRecordList.HeaderSize + TBiff8BaseRecordList.HeaderSize * CalcContinues();
			return 0;
		}

		internal override int TotalSizeNoHeaders()
		{
			if (Data != null) return Data.Length;
			return 0;
		}

		/// <summary>
		/// Does nothing when Data already exists, so InvalidateData has to be called first to force
		/// a rebuild after the theme changes.
		/// </summary>
		internal void CalcData(TWorkbook Workbook)
		{
			if (Data != null) return;
			// A standard 2007 theme is stored as an 8-byte stub holding only the record id and the
			// default 2007 version instead of the full XML.
			if (Theme.IsStandard2007)
			{
				Data = new byte[8];
				BitOps.SetWord(Data, 0, BiffTheRecords.ClrMtrs); //4 recId
				BitOps.SetCardinal(Data, 4, TTheme.DefaultThemeVersion2007); //8 theme version
				return;
			}

			//If theme is not standard 2007, we'll write it again, so when reading in excel it acts as a BIFF12 record.
			using (MemoryStream msTheme = new MemoryStream())
			{
				using (TOpenXmlWriter writer = new TOpenXmlWriter(msTheme, true, Workbook.Globals.Workbook.XlsxExtraCompatibility, TOpenXmlNamespaces.GetNamespaces(false)))
				{
					TXlsxDrawingWriter xdw = new TXlsxDrawingWriter(writer, null, Workbook);
					xdw.InitImages();
					xdw.WriteThemeManager();
					xdw.WriteTheme(false);
				}

				// The first four bytes are reserved for the record id, which matches the offset
				// LoadFromBiff8 skips when it parses.
				Data = new byte[msTheme.Length + 4];
				BitOps.SetWord(Data, 0, BiffTheRecords.ClrMtrs);
				msTheme.Position = 0;
				Sh.Read(msTheme, Data, 4, (int)msTheme.Length);
			}
		}



		internal override int GetId
		{
            get { return BiffTheRecords.ClrMtrs; }
		}

		internal void AddFutureStorage(TFutureStorageRecord R)
		{
			TFutureStorage.Add(ref FutureStorage, R);
		}

		internal void AddElementsFutureStorage(TFutureStorageRecord R)
		{
			TFutureStorage.Add(ref ElementsFutureStorage, R);
		}

		internal void AddColorFutureStorage(TFutureStorageRecord R)
		{
			TFutureStorage.Add(ref ColorFutureStorage, R);
		}

		internal void AddFontFutureStorage(TFutureStorageRecord R)
		{
			TFutureStorage.Add(ref FontFutureStorage, R);
		}

		internal void AddMajorMinorFontFutureStorage(TThemeFont ThemeFont, TFutureStorageRecord R)
		{
			// The font is chosen by reference identity, not by value, so only the exact instances
			// held by the current font scheme are accepted; any other instance throws.
			if (ReferenceEquals(ThemeFont, Theme.Elements.FontScheme.MajorFont))
			{
				TFutureStorage.Add(ref MajorFontFutureStorage, R);
			}
			else if (ReferenceEquals(ThemeFont, Theme.Elements.FontScheme.MinorFont))
			{
				TFutureStorage.Add(ref MinorFontFutureStorage, R);
			}
			else XlsMessages.ThrowException(XlsErr.ErrInternal);
		}

		internal void InvalidateData()
		{
			// Clearing both the version and Data forces CalcData to serialize the current Theme,
			// not reuse stale bytes.
			Theme.ThemeVersion = 0;
			Data = null;
		}

		public static bool TryGetTheme(int themeVersion, out TThemeRecord themeRecord)
		{
            bool result = DefaultThemes.TryGetValue(themeVersion, out themeRecord);
            // The caller gets its own copy, so changes to it never reach the cached defaults; the
            // bool still reports whether the version was found.
            themeRecord = (TThemeRecord)Clone(themeRecord, null); 

            return result;
		}
	}
}
