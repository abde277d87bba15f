/*
 * Turns formula error codes and formula tokens into localized strings and chars, and parses an
 * error string back into its code. It also holds the bookkeeping types for reading and writing a
 * zip archive. TFormulaMessages fills its lookup arrays once, when the type is first used, from
 * the "FormulaMessages" resource set. After that, every lookup is a direct array index by enum
 * value. TZipFileList holds TZipFileInfo entries both in order and by name. Each header struct
 * wraps a fixed-size byte array and reads or writes little-endian fields at fixed offsets through
 * BitOps.
 */
#pragma warning disable 1591 //Missing XML comment for publicly visible type or member.
namespace FlexCel.Core
{
	/// <summary>
	/// Provides localized messages for FlexCel errors, strings and other static resources.
	/// </summary>
	public static class TFormulaMessages //Formula
	{
			/// <summary>
		/// Keep this ResourceManager static. It is necessary to localize .net Compact Framework DLL
		/// </summary>
		[Keep]
		internal static readonly System.Resources.ResourceManager rm = new System.Resources.ResourceManager("FormulaMessages", FlexCel.Core.AssemblyHelper.GetFlexCelAssembly());
		/// <summary>
		/// Static initializers run in the order they appear in the text, so rm must stay above
		/// these three fields; if it were moved below them, the Init methods would run while rm is
		/// still null.
		/// </summary>
		private static readonly string[] FmlaToken = InitFmlaToken();
		private static readonly char[] FmlaTokenChar = InitFmlaTokenChar();
		private static readonly string[] FmlaErr = InitFmlaErr();

        /// <summary>
        /// This is a const, so its value is fixed at compile time and InitFmlaErr can use it even
        /// though it is declared after the fields that call InitFmlaErr.
        /// </summary>
        private const int ErrCount = 13;

		/// <summary>
		/// Converts one error code to an error string.
		/// </summary>
		/// <param name="ErrCode">Error code to convert.</param>
		/// <returns>The string representing a Error Value.</returns>
		public static string ErrString(TFlxFormulaErrorValue ErrCode)
		{
            // Any code below zero, or at or past the array length (14), falls back to the last
            // slot, FmlaErr[ErrCount]. Codes 0 to 13 are used directly as indices.
            if (ErrCode < (TFlxFormulaErrorValue)0 || (int)ErrCode >= FmlaErr.Length) return FmlaErr[ErrCount]; //unknown error
            return FmlaErr[(int)ErrCode];
        }

		private static string[] InitFmlaErr()
		{
			TFlxFormulaErrorValue[] Ints = PlatformSpecific.EnumGetValues<TFlxFormulaErrorValue>();
			// The array has ErrCount + 1 slots, so every TFlxFormulaErrorValue must be in the
			// range 0 to 13. A larger value would throw during type initialization, and the whole
			// class would then be unusable. Slots with no enum value stay null.
			string[] Fmla = new string[ErrCount + 1];
			foreach (TFlxFormulaErrorValue Tk in Ints)
			{
				// The resource key is "Err" plus the enum name. For example,
				// TFlxFormulaErrorValue.ErrNA is looked up under "ErrErrNA".
				Fmla[(int)Tk] = rm.GetString("Err" + Tk.ToString());
			}

			return Fmla;
		}

		/// <summary>
		/// Converts one formula token to a string. For example: "token PrecedenceNUM" will be "NUM".
		/// </summary>
		/// <param name="Token">Token to convert.</param>
		/// <returns>A string representing the token.</returns>
		public static string TokenString(TFormulaToken Token)
		{
			// There is no range check. This relies on TFormulaToken values running from 0 to count
			// minus 1, which is also what InitFmlaToken assumes when it sizes the array by the
			// number of enum values.
			return FmlaToken[(int)Token];
		}

		private static string[] InitFmlaToken()
		{
			TFormulaToken[] Ints = PlatformSpecific.EnumGetValues<TFormulaToken>();
			string[] Fmla = new string[Ints.Length];
			foreach (TFormulaToken Tk in Ints)
			{
				string res = rm.GetString(Tk.ToString());
				// An empty resource string is replaced by "?", so no token ever maps to an empty
				// name.
				if (res.Length == 0) res = "?";
				Fmla[(int)Tk] = res;
			}

			return Fmla;
		}

		private static char[] InitFmlaTokenChar()
		{
			TFormulaToken[] Ints = PlatformSpecific.EnumGetValues<TFormulaToken>();
			char[] Fmla = new char[Ints.Length];
			foreach (TFormulaToken Tk in Ints)
			{
				string res = rm.GetString(Tk.ToString());
				if (res.Length == 0) res = "?";
				// Only the first character of the resource text is kept. Because of the
				// replacement above, an empty entry becomes '?'.
				Fmla[(int)Tk] = res[0];
			}

			return Fmla;
		}


		/// <summary>
		/// Converts one formula token to a single char. For example: "token PrecedenceNUM" will be "#".
		/// </summary>
		/// <param name="Token">Token to convert.</param>
		/// <returns>A char representing the token.</returns>
		public static char TokenChar(TFormulaToken Token)
		{
			return FmlaTokenChar[(int)Token];
		}

		//Returns false if Errstring is unknown.
		internal static bool StringToErrCode(string ErrString, out TFlxFormulaErrorValue err)
		{
			err = (TFlxFormulaErrorValue)0;
			// The input is compared with ordinal, case-sensitive equality against each localized
			// error string, in this order. If two codes ever shared the same text, the first match
			// would win. If nothing matches, err stays 0 and the method returns false.
			if (ErrString == TFormulaMessages.ErrString(TFlxFormulaErrorValue.ErrNull)) err = TFlxFormulaErrorValue.ErrNull;
			else if (ErrString == TFormulaMessages.ErrString(TFlxFormulaErrorValue.ErrDiv0)) err = TFlxFormulaErrorValue.ErrDiv0;
			else if (ErrString == TFormulaMessages.ErrString(TFlxFormulaErrorValue.ErrNA)) err = TFlxFormulaErrorValue.ErrNA;
			else if (ErrString == TFormulaMessages.ErrString(TFlxFormulaErrorValue.ErrName)) err = TFlxFormulaErrorValue.ErrName;
			else if (ErrString == TFormulaMessages.ErrString(TFlxFormulaErrorValue.ErrNum)) err = TFlxFormulaErrorValue.ErrNum;
			else if (ErrString == TFormulaMessages.ErrString(TFlxFormulaErrorValue.ErrRef)) err = TFlxFormulaErrorValue.ErrRef;
			else if (ErrString == TFormulaMessages.ErrString(TFlxFormulaErrorValue.ErrValue)) err = TFlxFormulaErrorValue.ErrValue;
			else if (ErrString == TFormulaMessages.ErrString(TFlxFormulaErrorValue.ErrGettingData)) err = TFlxFormulaErrorValue.ErrGettingData;
			else if (ErrString == TFormulaMessages.ErrString(TFlxFormulaErrorValue.ErrSpill)) err = TFlxFormulaErrorValue.ErrSpill;
			else if (ErrString == TFormulaMessages.ErrString(TFlxFormulaErrorValue.ErrCalc)) err = TFlxFormulaErrorValue.ErrCalc;
			else if (ErrString == TFormulaMessages.ErrString(TFlxFormulaErrorValue.errConnect)) err = TFlxFormulaErrorValue.errConnect; 
			else if (ErrString == TFormulaMessages.ErrString(TFlxFormulaErrorValue.errBlocked)) err = TFlxFormulaErrorValue.errBlocked;
			else return false;
			return true;
		}
		internal static byte StringToErrCode(string ErrString, bool RaiseException)
		{
			TFlxFormulaErrorValue err;
			// The checked cast throws OverflowException if an error code ever exceeds 255, instead
			// of silently wrapping around.
			if (StringToErrCode(ErrString, out err)) return checked((byte)err);

            // The exception is raised only when the caller asks for it. Otherwise an unrecognized
            // string produces 0 from the next line.
            if (RaiseException)
            {
                FlxMessages.ThrowException(FlxErr.UnknownErrorCode, ErrString);
            }
			return 0; //this value doesn't matter.
		}

		/// <summary>
		/// Converts a floating point number into a string in a Language Independent way, using the invariant culture.
		/// </summary>
		/// <param name="Value">Value to convert.</param>
		public static string FloatToString(double Value)
		{
			// The invariant culture always uses '.' as the decimal separator. For example, 1.5
			// becomes "1.5" even on a machine whose locale would write "1,5".
			return Value.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
		}
	}

	/// <summary>
	/// Metadata for one archive entry. Name, start offset, compression mode and timestamp are fixed
	/// at construction. CRC and the two sizes have setters and can be changed afterwards.
	/// </summary>
	internal class TZipFileInfo
	{
		private readonly string FFileName;
		private readonly TCompressionMode FCompressionMode;
		/// <summary>
		/// The stream position where this entry's data or header begins, stored as a long so
		/// offsets beyond 4 GB fit.
		/// </summary>
		private readonly long FStreamStart;
		private readonly System.DateTime FFileDateTime;
		private uint FCRC;
		private long FCompressedSize;
		private long FUncompressedSize;

		public TZipFileInfo(string aFileName, long aStreamStart, TCompressionMode aCompressionMode, System.DateTime aFileDateTime, uint aCRC, long aCompressedSize, long aUncompressedSize)
		{
			FFileName = aFileName;
			FStreamStart = aStreamStart;
			FCompressionMode = aCompressionMode;
			FFileDateTime = aFileDateTime;
			FCRC = aCRC;
			FCompressedSize = aCompressedSize;
			FUncompressedSize = aUncompressedSize;
		}


		 public string FileName
		 {
			get{return FFileName;}
		 }

		 public long StreamStart
		 {
			 get{return FStreamStart;}
		 }

		 public TCompressionMode CompressionMode
		 {
			 get{return FCompressionMode;}
		 }

		 public System.DateTime FileDateTime
		 {
			 get{return FFileDateTime;}
		 }

		 public uint CRC
		 {
			 get{return FCRC;}
			 set{FCRC = value;}
		 }

		 public long CompressedSize
		 {
			 get{return FCompressedSize;}
			 set{FCompressedSize = value;}
		 }


		 public long UncompressedSize
		 {
			 get{return FUncompressedSize;}
			 set{FUncompressedSize = value;}
		 }
	}

	/// <summary>
	/// Stores entries twice. The list preserves insertion order for ItemsByIndex, Count and Last,
	/// and the dictionary gives name lookups. Add and Clear update both together.
	/// </summary>
	internal class TZipFileList
	{
		private readonly System.Collections.Generic.List<TZipFileInfo> FFiles;
		private readonly System.Collections.Generic.Dictionary<string, TZipFileInfo> FCache;

		public TZipFileList(bool caseInsensitive)
		{
			FFiles = new System.Collections.Generic.List<TZipFileInfo>();
			// With caseInsensitive set, "Doc/A.xml" and "doc/a.xml" count as the same name.
			// Otherwise names must match exactly.
			System.Collections.Generic.IEqualityComparer<string> comparer = caseInsensitive? System.StringComparer.OrdinalIgnoreCase: System.StringComparer.Ordinal;
			FCache = new System.Collections.Generic.Dictionary<string, TZipFileInfo>(comparer);
		}

		public void Add(TZipFileInfo aZipFileInfo)
		{
			FFiles.Add(aZipFileInfo);
			// A duplicate name is appended to the list again but overwrites the dictionary entry.
			// Count then includes both copies, while ItemsByName returns the most recently added
			// one.
			FCache[aZipFileInfo.FileName] = aZipFileInfo;
		}

		 public void Clear()
		 {
			 FFiles.Clear();
			 FCache.Clear();
		 }

		 public bool Contains(string aFileName)
		 {
			 return FCache.ContainsKey(aFileName);
		 }

		 public int Count
		 {
			 get{return FFiles.Count;}
		 }

		 public TZipFileInfo ItemsByName(string aFileName)
		 {
			 // The dictionary indexer throws KeyNotFoundException for a name that is not present,
			 // so call Contains first when the name may be missing.
			 return FCache[aFileName];
		 }

		 public TZipFileInfo ItemsByIndex(int Index)
		 {
			 return FFiles[Index];
		 }

		 public TZipFileInfo Last()
		 {
			 // An empty list raises the FlexCel ErrZipTruncated error rather than an index error
			 // from the list.
			 if (Count == 0) FlxMessages.ThrowException(FlxErr.ErrZipTruncated);
			 return ItemsByIndex(Count-1);
		 }
	}

	//assuming little endian and alingned bycpu in all cases.
	internal struct TFileHeaderCentralDirFirst
	{
		/// <summary>
		/// Raw bytes of the record. A default-constructed struct has Data null, so instances must
		/// come from Create, which allocates exactly Length bytes. Because Data is an array, copies
		/// of the struct share the same bytes.
		/// </summary>
		public byte[] Data;
		/// <summary>
		/// 6 bytes: a 4-byte signature followed by a 2-byte version. In a central directory header,
		/// the common 26-byte block follows right after these.
		/// </summary>
		public const int Length = 6;
		public static TFileHeaderCentralDirFirst Create()
		{
			return new TFileHeaderCentralDirFirst() {Data = new byte[Length]};
		}

		public uint Signature
		{
			get{return (uint) BitOps.GetCardinal(Data, 0);} //0
			set{BitOps.SetCardinal(Data, 0, value);} //0
		}

		public ushort VersionMadeBy
		{
			get{return (ushort) BitOps.GetWord(Data, 4);} //4
			set{BitOps.SetWord(Data, 4, value);} //4
		}
	}


	internal struct TFileHeaderLocalFirst
	{
		public byte[] Data;
		/// <summary>
		/// A 4-byte signature only. The common 26-byte block follows, giving a fixed local header
		/// of 4 + 26 = 30 bytes.
		/// </summary>
		public const int Length = 4;
		public static TFileHeaderLocalFirst Create()
		{
			return new TFileHeaderLocalFirst() {Data = new byte[Length]};
		}

		public uint Signature
		{
			get{return (uint) BitOps.GetCardinal(Data, 0);} //0
			set{BitOps.SetCardinal(Data, 0, value);} //0
		}
	}

	internal struct TFileHeaderCommon
	{
		public byte[] Data;
		/// <summary>
		/// 26 bytes shared by local and central headers. The trailing offset comments give each
		/// field's position in the local header, after the 4-byte signature. In a central header
		/// the same fields sit 2 bytes later, because the first part there is 6 bytes.
		/// </summary>
		public const int Length = 26;
		public static TFileHeaderCommon Create()
		{
			return new TFileHeaderCommon() {Data = new byte[Length]};
		}

		public ushort VersionNeededToExtract
		{
			get{return (ushort) BitOps.GetWord(Data, 0);} //4
			set{BitOps.SetWord(Data, 0, value);} //4
		}

		public ushort BitFlag
		{
			get{return (ushort) BitOps.GetWord(Data, 2);} //6
			set{BitOps.SetWord(Data, 2, value);} //6
		}

		public ushort CompressionMethod
		{
			get{return (ushort) BitOps.GetWord(Data, 4);} //8
			set{BitOps.SetWord(Data, 4, value);} //8
		}

		public ushort LastModFileTime
		{
			get{return (ushort) BitOps.GetWord(Data, 6);} //10
			set{BitOps.SetWord(Data, 6, value);} //10
		}

		public ushort LastModFileDate
		{
			get{return (ushort) BitOps.GetWord(Data, 8);} //12
			set{BitOps.SetWord(Data, 8, value);} //12
		}

		public uint CRC
		{
			get{return (uint)BitOps.GetCardinal(Data, 10);}  //14
			set{BitOps.SetCardinal(Data, 10, value);}  //14
		}

		public uint CompressedSize
		{
			get{return (uint)BitOps.GetCardinal(Data, 14);} //18
			set{BitOps.SetCardinal(Data, 14, value);} //18
		}

		public uint UncompressedSize
		{
			get{return (uint)BitOps.GetCardinal(Data, 18);} //22
			set{BitOps.SetCardinal(Data, 18, value);} //22
		}

		/// <summary>
		/// The file name bytes follow this fixed block, and then ExtraFieldLength bytes of extra
		/// data.
		/// </summary>
		public ushort FileNameLength
		{
			get{return (ushort) BitOps.GetWord(Data, 22);} //26
			set{BitOps.SetWord(Data, 22, value);} //26
		}

		public ushort ExtraFieldLength
		{
			get{return (ushort) BitOps.GetWord(Data, 24);} //28
			set{BitOps.SetWord(Data, 24, value);} //28
		}



	}

	internal struct TFileHeaderCentralDirLast
	{
		public byte[] Data;
		/// <summary>
		/// 14 bytes. Together with the 6-byte first part and the 26-byte common block, this gives
		/// the 46-byte fixed central directory header. The offset comments run from 32 up to 42 for
		/// that reason.
		/// </summary>
		public const int Length = 14;
		public static TFileHeaderCentralDirLast Create()
		{
			return new TFileHeaderCentralDirLast() {Data = new byte[Length]};
		}

		public ushort FileCommentLength
		{
			get{return (ushort) BitOps.GetWord(Data, 0);} //32
			set{BitOps.SetWord(Data, 0, value);} //32
		}

		public ushort DiskNumberStart
		{
			get{return (ushort) BitOps.GetWord(Data, 2);} //34
			set{BitOps.SetWord(Data, 2, value);} //34
		}

		public ushort InternalFileAttributes
		{
			get{return (ushort) BitOps.GetWord(Data, 4);} //36
			set{BitOps.SetWord(Data, 4, value);} //36
		}

		public uint ExternalFileAttributes
		{
			get{return (uint)BitOps.GetCardinal(Data, 6);} //38
			set{BitOps.SetCardinal(Data, 6, value);} //38
		}

		/// <summary>
		/// 32-bit offset from the archive start to the entry's local header.
		/// </summary>
		public uint RelativeOffsetOfLocalHeader
		{
			get{return (uint)BitOps.GetCardinal(Data, 10);} //42
			set{BitOps.SetCardinal(Data, 10, value);} //42
		}
	}

	internal struct TCentralDirectoryEnd
	{
		public byte[] Data;
		/// <summary>
		/// 22 bytes of fixed end record. The archive comment, ZIPFileCommentLength bytes long,
		/// follows directly after it.
		/// </summary>
		public const int Length = 22;
		public static TCentralDirectoryEnd Create()
		{
			return new TCentralDirectoryEnd() {Data = new byte[Length]};
		}

		public uint Signature
		{
			get{return (uint)BitOps.GetCardinal(Data, 0);} //0
			set{BitOps.SetCardinal(Data, 0, value);} //0
		}

		public ushort NumberOfThisDisk
		{
			get{return (ushort)BitOps.GetWord(Data, 4);} //4
			set{BitOps.SetWord(Data, 4, value);} //4
		}

		public ushort NumberOfDiskWithStart
		{
			get{return (ushort)BitOps.GetWord(Data, 6);} //6
			set{BitOps.SetWord(Data, 6, value);} //6
		}

		public ushort EntriesOnThisDisk
		{
			get{return (ushort)BitOps.GetWord(Data, 8);} //8
			set{BitOps.SetWord(Data, 8, value);} //8
		}

		/// <summary>
		/// These counts and the offsets below are only 16 and 32 bits wide, so they cap at 65535
		/// entries and 4 GB. The Zip64 record below carries 64-bit versions of the same values.
		/// </summary>
		public ushort Entries
		{
			get{return (ushort)BitOps.GetWord(Data, 10);} //10
			set{BitOps.SetWord(Data, 10, value);} //10
		}

		public uint SizeOfCentralDirectory
		{
			get{return (uint)BitOps.GetCardinal(Data, 12);}  //12
			set{BitOps.SetCardinal(Data, 12, value);}  //12
		}

		public uint OffsetOfStartWithRespectToDisk
		{
			get{return (uint)BitOps.GetCardinal(Data, 16);}  //16
			set{BitOps.SetCardinal(Data, 16, value);}   //16
		}

		public ushort ZIPFileCommentLength
		{
			get{return (ushort)BitOps.GetWord(Data, 20);}   //20
			set{BitOps.SetWord(Data, 20, value);} //20
		}
	}

	//ZIP64 4.3.14  Zip64 end of central directory record 
	internal struct TZip64CentralDirectoryEnd
	{
		public byte[] Data;
		/// <summary>
		/// 56 bytes is the fixed part of the Zip64 end record. Since SizeOfRecord excludes the
		/// leading 12 bytes, a record with no extra data stores 56 - 12 = 44 there.
		/// </summary>
		public const int BaseLength = 56;

		public static TZip64CentralDirectoryEnd Create()
		{
			return new TZip64CentralDirectoryEnd() {Data = new byte[BaseLength]};
		}

		public uint Signature
		{
			get{return (uint)BitOps.GetCardinal(Data, 0);}
			set{BitOps.SetCardinal(Data, 0, value);}
		}

		//4.3.14.1  The value stored into the "size of zip64 end of central directory record" 
		//should be the size of the remaining record and should not include the leading 12 bytes. 
		public long SizeOfRecord
		{
			// A 64-bit field at offset 4, right after the signature. Its value covers everything
			// from offset 12 onward.
			get{return (long)BitOps.GetInt64(Data, 4);}
			set{BitOps.SetInt64(Data, 4, value);}
		}

		public ushort VersionMadeBy
		{
			get{return (ushort) BitOps.GetWord(Data, 12);}
			set{BitOps.SetWord(Data, 12, value);}
		}

		//4.3.14.5  Current Feature list
		public ushort VersionNeededToExtract
		{
			get{return (ushort) BitOps.GetWord(Data, 14);}
			set{BitOps.SetWord(Data, 14, value);}
		}

		//FZip assumes only one disk. I only take into acount if we start from another disk in the
		//Central End Directory.
		public uint NumberOfThisDisk
		{
			get{return (uint) BitOps.GetCardinal(Data, 16);}
			set{BitOps.SetCardinal(Data, 16, value);}
		}

		public uint NumberOfDiskWithStart
		{
			get{return (uint) BitOps.GetCardinal(Data, 20);}
			set{BitOps.SetCardinal(Data, 20, value);}
		}

		public long EntriesOnThisDisk
		{
			get{return (long) BitOps.GetInt64(Data, 24);}
			set{BitOps.SetInt64(Data, 24, value);}
		}

		public long Entries
		{
			get{return (long) BitOps.GetInt64(Data, 32);}
			set{BitOps.SetInt64(Data, 32, value);}
		}

		public long SizeOfCentralDirectory
		{
			get{return (long) BitOps.GetInt64(Data, 40);}
			set{BitOps.SetInt64(Data, 40, value);}
		}

		/// <summary>
		/// Unlike OffsetOfStartWithRespectToDisk in TCentralDirectoryEnd, this offset is 64 bits
		/// wide.
		/// </summary>
		public long OffsetOfCentralDirectory
		{
			get{return (long) BitOps.GetInt64(Data, 48);}
			set{BitOps.SetInt64(Data, 48, value);}
		}
	}

	//ZIP64 4.3.15 Zip64 end of central directory locator 
	internal struct TZip64CentralDirectoryLocator
	{
		public byte[] Data;
		/// <summary>
		/// 20 bytes: signature (4), disk number (4), a 64-bit offset (8), and the disk total (4).
		/// </summary>
		public const int Length = 20;

		public static TZip64CentralDirectoryLocator Create()
		{
			return new TZip64CentralDirectoryLocator() {Data = new byte[Length]};
		}

		public uint Signature
		{
			get{return (uint)BitOps.GetCardinal(Data, 0);}
			set{BitOps.SetCardinal(Data, 0, value);}
		}

		public uint NumberOfThisDisk
		{
			get{return (uint)BitOps.GetCardinal(Data, 4);}
			set{BitOps.SetCardinal(Data, 4, value);}
		}

		/// <summary>
		/// The 64-bit position of the TZip64CentralDirectoryEnd record within the archive.
		/// </summary>
		public long RelativeOffsetZip64CentralDir
		{
			get{return BitOps.GetInt64(Data, 8);}
			set{BitOps.SetInt64(Data, 8, value);}
		}

		public uint TotalNumberOfDisks
		{
			get{return (uint)BitOps.GetCardinal(Data, 16);}
			set{BitOps.SetCardinal(Data, 16, value);}
		}
	}

}
#pragma warning restore 1591
