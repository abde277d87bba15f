/*
 * Reads and writes the fixed structures of an OLE2 compound document: its header, its sector
 * allocation tables and its 128-byte directory records. TOle2Header reads 512 bytes from the
 * stream's current position, checks the signature and sector shift, and turns sector numbers into
 * stream offsets. TOle2FAT follows the header's DIF pointers to load the listed FAT sectors into a
 * flat list of next-sector links, and TOle2MiniFAT loads its sectors by walking that FAT. Each
 * table load shares one TOleCycleDetector that records which sectors are already claimed.
 * TSectorBuffer caches one sector at a time and writes it back when modified.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using FlexCel.Core;
using FlexCel.Report;
using System.Collections;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Adds no behaviour of its own; the id, data and continue record go straight to the drawing
	/// group base class.
	/// </summary>
	internal class THeaderImageGroupRecord: TBaseDrawingGroupRecord
	{
		internal THeaderImageGroupRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{}
	}

	internal class THeaderImageRecord: TBaseDrawingRecord
	{
		internal THeaderImageRecord(int aId, byte[] aData, TContinueRecord aContinueRec): base(aId, aData, aContinueRec)
		{}
	}

	/// <summary>
	/// Keeps the raw 512-byte header in Data, so the setters below change the bytes that Save
	/// writes back. Sector size values are copied into fields once the constructor has validated
	/// them.
	/// </summary>
	internal class TOle2Header
	{
		/// <summary>
		/// Set only when AvoidExceptions is true and the stream is too short, has the wrong
		/// signature or has a sector shift out of range; the fields after it are then left unset.
		/// </summary>
		internal bool NotOleDoc;
		internal byte[] Data;

		internal const int HeaderSize = 0x0200;
		internal const int DifsInHeader = 0x006D;
		/// <summary>
		/// 0x1B4 is 436 bytes, which is the 109 four-byte DIF entries stored at the end of the
		/// header (0x6D × 4).
		/// </summary>
		internal const int DifEntries = 0x01b4;
		internal const uint ENDOFCHAIN = 0xfffffffe;

		internal long StartOfs;
		private readonly byte[] FileSignature = new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
		internal const uint DIFSECT = 0xfffffffc;
		internal const uint FATSECT = 0xfffffffd;
		internal const uint FREESECT = 0xffffffff;

		internal uint SectorSize;
		internal int uSectorShift;
		internal uint ulMiniSectorCutoff;

		/// <summary>
		/// Fails before reading anything if fewer than 512 bytes remain after the current position;
		/// StartOfs is recorded first so that every later sector offset is relative to where the
		/// document begins.
		/// </summary>
		internal TOle2Header(Stream aStream, bool AvoidExceptions)
		{		
			StartOfs = aStream.Position;			
			Data = new byte[HeaderSize];

			if (aStream.Length - StartOfs < Data.Length) 
			{
				if (AvoidExceptions) {NotOleDoc = true; return;}
				throw new IOException(XlsMessages.GetString(XlsErr.ErrOleInvalidFormat));
			}

			FlexCel.Core.Sh.Read(aStream, Data, 0, Data.Length, true);		
			// CompareArray returns true on the first byte that differs, so this branch is taken
			// when the signature does not match.
			if (CompareArray(Data, FileSignature, FileSignature.Length)) //Header says: Bytes 0-7 ............................................ D0CF11E0-A1B11AE1
			{
				if (AvoidExceptions) {NotOleDoc = true; return;}
				throw new IOException(XlsMessages.GetString(XlsErr.ErrOleInvalidFormat));
			}
			// Shifts 7 to 16 give sector sizes from 128 to 65536 bytes; values outside that range
			// would make the shifts below meaningless.
			if (FuSectorShift < 7 || FuSectorShift > 16)
			{
				if (AvoidExceptions) {NotOleDoc = true; return;}
				throw new IOException(XlsMessages.GetString(XlsErr.ErrOleInvalidFormat));
			}
			uSectorShift = FuSectorShift;
			SectorSize = FSectorSize;
			ulMiniSectorCutoff = FulMiniSectorCutoff;
		}

		internal void Save(Stream aStream)
		{
			FlexCel.Core.Sh.Write(aStream, Data, 0x00, Data.Length);
		}

		private static bool CompareArray(byte[] a1, byte[] a2, int length)
		{
			for (int i = 0; i < length; i++)
				if (a1[i] != a2[i]) return true;

			return false;
		}

		/// <summary>
		/// A sector holds SectorSize/4 four-byte entries, so the entry count is 2^(shift-2); a
		/// shift of 9 gives 512-byte sectors and 128 entries.
		/// </summary>
		internal int uDIFEntryShift()
		{
			return uSectorShift - 2;
		}

		/// <summary>
		/// Sector 0 begins right after the 512-byte header. With a shift of 9, sector 3 starts at
		/// 3×512 + 512 = 2048 bytes past StartOfs.
		/// </summary>
		internal long SectToStPos(long Sect)
		{
			return   (Sect << (int)uSectorShift) + HeaderSize + StartOfs; //Sector starts in 0
		}

		/// <summary>
		/// Uses the caller's Ofs as the base instead of StartOfs.
		/// </summary>
		internal long SectToStPos(long Sect, long Ofs)
		{
			return (Sect << (int)uSectorShift) + 512 + Ofs; //Sector starts in 0
		}


			#region Properties
		private int FuSectorShift //points to the size of a sector
		{
			get {return BitOps.GetWord(Data, 0x001e);}
		}

		private uint FSectorSize
		{
			get {return (uint)0x0001 << (FuSectorShift);}
		}

		/// <summary>
		/// Returns the Shift of the minisector. To get the real number 2 ^ uMiniSectorShift
		/// </summary>
		internal int uMiniSectorShift
		{
			get {return BitOps.GetWord(Data, 0x0020);}
		}

		internal uint MiniSectorSize
		{
			get {return (uint)0x0001 << (uMiniSectorShift);}
		}

		internal uint csectDir
		{
			get {return (uint)BitOps.GetCardinal(Data, 0x0028);}
			set {BitOps.SetCardinal(Data, 0x0028, value);}
		}

		internal uint csectFat
		{
			get {return (uint)BitOps.GetCardinal(Data, 0x002c);}
			set {BitOps.SetCardinal(Data, 0x002c, value);}
		}

		internal uint sectDirStart
		{
			get {return (uint)BitOps.GetCardinal(Data, 0x0030);}
			set {BitOps.SetCardinal(Data, 0x0030, value);}
		}
	
		internal uint FulMiniSectorCutoff
		{
			get {return (uint)BitOps.GetCardinal(Data, 0x0038);}
		}

		internal uint sectMiniFatStart
		{
			get {return (uint)BitOps.GetCardinal(Data, 0x003c);}
			set {BitOps.SetCardinal(Data, 0x003c, value);}
		}

		internal uint csectMiniFat
		{
			get {return (uint)BitOps.GetCardinal(Data, 0x0040);}
			set {BitOps.SetCardinal(Data, 0x0040, value);}
		}

		internal uint sectDifStart
		{
			get {return (uint)BitOps.GetCardinal(Data, 0x0044);}
			set {BitOps.SetCardinal(Data, 0x0044, value);}
		}

		internal uint csectDif
		{		
			get {return (uint)BitOps.GetCardinal(Data, 0x0048);}
			set {BitOps.SetCardinal(Data, 0x0048, value);}
		}
		#endregion
	}
	
	/// <summary>
	/// Holds one bit per sector, used while tables load to record which sectors are already taken.
	/// Poisoned sector numbers are collected separately.
	/// </summary>
	internal class TOleCycleDetector
	{
		readonly BitArray Sectors;
		readonly HashSet<int> PoisonedNodes; //This is important when loading damaged or malicious docs. We can't do anything about stray sectors in the middle, as the user could have deleted some files, or this could be a worksheet that had been edited with another program. But we can avoid loops, since then we don't have anything to recover.
		public TOleCycleDetector(int aLength, TOle2Header aHeader)
		{
			PoisonedNodes = new HashSet<int>();

			Sectors = new BitArray(aLength);
			if (aHeader != null)
			{
				// Only sectors inside the bitmap are marked. The casts to int in the next two
				// checks make very large values negative, and those values fail the > 0 test.
				if (aLength > 0 && aHeader.sectDirStart < (uint)aLength) Sectors[(int)aHeader.sectDirStart] = true; //Reserved for root dir.

				if ((int)aHeader.sectDifStart > 0 && (int)aHeader.sectDifStart < aLength) Sectors[(int)aHeader.sectDifStart] = true; //Reserved for Dif. We shouldn't follow this sector in any other chain.
				if ((int)aHeader.sectMiniFatStart > 0 && (int)aHeader.sectMiniFatStart < aLength) Sectors[(int)aHeader.sectMiniFatStart] = true;
			}
		}

		public bool this[int index]
		{
			get {return Sectors[index];}
			set {Sectors[index] = value;}
		}

		public int Length
		{
			get { return Sectors.Length; }
		}

		/// <summary>
		/// Returns null instead of an empty set, so callers can test for null to learn that no
		/// poisoned sectors were found.
		/// </summary>
		internal HashSet<int> GetPoisoned()
		{
			if (PoisonedNodes.Count == 0) return null;
			return PoisonedNodes;
		}
	}

	internal class TOle2FAT: UInt32List
	{
		[Borrower()]
		TOle2Header Header;
		HashSet<int> PoisonedNodes; //This is important when loading damaged or malicious docs. We can't do anything about stray sectors in the middle, as the user could have deleted some files, or this could be a worksheet that had been edited with another program. But we can avoid loops, since then we don't have anything to recover.

		private TOle2FAT()
		{}
		#region Read
		/// <summary>
		/// With a null stream, the FAT comes back empty and bound only to the header. Otherwise the
		/// FAT and DIF counts are checked against the stream length first, so a corrupt count
		/// cannot cause a huge allocation.
		/// </summary>
		internal static TOle2FAT Create(TOle2Header aHeader, Stream aStream)
		{
			TOle2FAT Fat = new TOle2FAT();
			Fat.Header = aHeader;

			if (aStream != null)
			{
				if ((long)aHeader.csectFat * aHeader.SectorSize > aStream.Length || (long)aHeader.csectDif * aHeader.SectorSize > aStream.Length)
					throw new IOException(XlsMessages.GetString(XlsErr.ErrOleInvalidFormat));
				// Capacity is the number of FAT sectors times the entries per sector, adjusted by
				// the unchecked NoDif constant plus one.
				int psize = (int)(aHeader.csectFat << (Fat.uFATEntryShift())) + unchecked((int)XlsConsts.NoDif) + 1;
				TOleCycleDetector UsedSectors = new TOleCycleDetector(psize, aHeader);
				Fat.Capacity = psize;

				byte[] b = new byte[TOle2Header.DifEntries];
                // The 436 bytes of header DIF entries end at the header's end, so reading starts
                // at StartOfs + 512 - 436, which is offset 0x4C.
                aStream.Seek(Fat.Header.StartOfs + TOle2Header.HeaderSize - TOle2Header.DifEntries, SeekOrigin.Begin); //Initial position

				FlexCel.Core.Sh.Read(aStream, b, 0, b.Length, true);
						
				Fat.LoadDifSector(b, 0, TOle2Header.DifEntries, aStream, UsedSectors);

				uint difpos = Fat.Header.sectDifStart;
				byte[] DifSector = new byte[Fat.Header.SectorSize];

				// Each extra DIF sector holds SectorSize-4 bytes of FAT pointers. Its last four
				// bytes give the next DIF sector. Reaching NoDif before csectDif sectors have been
				// read means the chain is truncated.
				for (uint i = 0; i < Fat.Header.csectDif; i++)
				{
					if (difpos == XlsConsts.NoDif) throw new IOException(XlsMessages.GetString(XlsErr.ErrOleInvalidFormat));
					aStream.Seek(Fat.Header.SectToStPos(difpos), SeekOrigin.Begin);
					FlexCel.Core.Sh.Read(aStream, DifSector, 0, DifSector.Length, true);
					Fat.LoadDifSector(DifSector, 0, Fat.Header.SectorSize - 4, aStream, UsedSectors);
					difpos = (uint)BitOps.GetCardinal(DifSector, (int)Fat.Header.SectorSize - 4);
				}

                Fat.PoisonedNodes = UsedSectors.GetPoisoned();
            }		
			return Fat;
		}

		internal int uFATEntryShift()
		{
			return Header.uSectorShift - 2;
		}

		long LastFindSectorOfs = -1;
		long LastFindSectorStart = -1;
		long LastFindSectorRes = -1;
		/// <summary>
		/// Walks SectOfs links from StartSect. The last call is cached, so for a later call with
		/// the same start and an equal or larger offset it resumes from the cached sector: asking
		/// for offset 3 and then offset 5 walks only 2 more links. Sequential reads of a stream
		/// depend on this.
		/// </summary>
		internal long FindSector(long StartSect, long SectOfs)
		{
			long res = StartSect;
			long ofs = SectOfs;
			if((LastFindSectorStart == StartSect && SectOfs >= LastFindSectorOfs))
			{
				res = LastFindSectorRes;
				ofs -= LastFindSectorOfs;				
			}

			for (int i = 0; i < ofs; i++)
			{
				res = this[(int)res];
			}

			LastFindSectorStart = StartSect;
			LastFindSectorOfs = SectOfs;
			LastFindSectorRes = res;

			return res;
		}

		/// <summary>
		/// Reads four-byte FAT sector pointers from data between inipos and endpos. It stops at the
		/// first NoDif entry. A free pointer adds a whole sector's worth of NoDif entries without
		/// touching the stream, which keeps later sector numbers at the right index.
		/// </summary>
		private void LoadDifSector(byte[] data, uint inipos, uint endpos, Stream aStream, TOleCycleDetector UsedSectors)
		{
			byte[] FatSector = new byte [Header.SectorSize];

			int NotInUsePointers = (0x0001 << (uFATEntryShift()));

			for (uint i = inipos; i < endpos; i += 4)
			{
				uint pointer = (uint)BitOps.GetCardinal(data, (int)i);
				if (pointer == XlsConsts.NoDif) return;
				if (pointer == XlsConsts.FatFreeSect)
				{
					for (int j = 0; j < NotInUsePointers; j++)
						Add (XlsConsts.NoDif);//free sector. Fill with an invalid value.

					continue;
				}

				long LoadedPos = aStream.Seek(Header.SectToStPos(pointer), SeekOrigin.Begin);
				FlexCel.Core.Sh.Read(aStream, FatSector, 0, FatSector.Length, true);

				LoadFatSector(FatSector, UsedSectors);
			}
			return;
		}

		/// <summary>
		/// Appends every four-byte entry of one FAT sector in order, so the list index of an entry
		/// is its sector number. Each entry and the new count are passed to UsedSectors.Check.
		/// </summary>
		private void LoadFatSector(byte[] data, TOleCycleDetector UsedSectors)
		{
			uint SLen = Header.SectorSize;
			for (int j = 0; j < SLen; j += 4)
			{
				uint fat = (uint)BitOps.GetCardinal(data, j);
				Add(fat);
				UsedSectors.Check(fat, this.Count);
			}
		}
		#endregion
	}

	internal class TOle2MiniFAT: UInt32List
	{
		[Borrower()]
		TOle2Header Header;
		HashSet<int> PoisonedNodes; //This is important when loading damaged or malicious docs. We can't do anything about stray sectors in the middle, as the user could have deleted some files, or this could be a worksheet that had been edited with another program. But we can avoid loops, since then we don't have anything to recover.


		private TOle2MiniFAT()
		{}

		#region Read
		/// <summary>
		/// Mini FAT sectors are ordinary sectors chained through the regular FAT, so aFAT must
		/// already be loaded. Capacity is csectMiniFat × entries per sector, plus one.
		/// </summary>
		internal static TOle2MiniFAT Create(TOle2Header aHeader, Stream aStream, TOle2FAT aFAT)
		{
			TOle2MiniFAT Fat = new TOle2MiniFAT();
			Fat.Header = aHeader;
			if (aStream != null && (long)aHeader.csectMiniFat * aHeader.SectorSize > aStream.Length)
				throw new IOException(XlsMessages.GetString(XlsErr.ErrOleInvalidFormat));
			int psize = (int)(aHeader.csectMiniFat << (aHeader.uSectorShift - 2)) + 1;
			TOleCycleDetector UsedSectors = new TOleCycleDetector(psize, null);
			Fat.Capacity = psize;
			
			if (aStream != null)
			{
				byte[] MiniFatSector = new byte[aHeader.SectorSize];
				long SectorPos = aHeader.sectMiniFatStart;

				for (uint i = 0; i < aHeader.csectMiniFat; i++)
				{
					if (SectorPos == (long)XlsConsts.NoDif) throw new IOException(XlsMessages.GetString(XlsErr.ErrOleInvalidFormat));
					aStream.Seek(aHeader.SectToStPos(SectorPos), SeekOrigin.Begin);
					FlexCel.Core.Sh.Read(aStream, MiniFatSector, 0, MiniFatSector.Length, true);
					Fat.LoadMiniFatSector(MiniFatSector, UsedSectors);
					SectorPos = aFAT.GetNextSector(SectorPos);
				}
			}
            Fat.PoisonedNodes = UsedSectors.GetPoisoned();
            return Fat;
		}

		/// <summary>
		/// Follows the mini FAT links step by step from the start sector each time, without the
		/// caching used by the regular FAT.
		/// </summary>
		internal long FindSector(long StartSect, long SectOfs)
		{
			long res = StartSect;
			for (int i = 0; i < SectOfs; i++)
			{
				res = this[(int)res];
			}

			return res;
		}

		private void LoadMiniFatSector(byte[] data, TOleCycleDetector UsedSectors)
		{
			for (int j = 0; j < Header.SectorSize; j += 4)
			{
				uint fat = (uint)BitOps.GetCardinal(data, j);
				Add(fat);
				UsedSectors.Check(fat, Count);
			}
		}
		#endregion
		
	}

	/// <summary>
	/// Wraps one 128-byte directory record. The static accessors take a StartPos so the same field
	/// offsets can be read straight from a buffer that holds many records.
	/// </summary>
	internal class TOle2Directory
	{
		internal const int DirectorySize = 0x0080;
		internal byte[] Data;
		/// <summary>
		/// Copied from the record's size field when the object is built and written back to the
		/// record only by Save, so changes to it stay pending until then.
		/// </summary>
		internal long ulSize;

		internal TOle2Directory(byte[] aData)
		{
			Data = aData;
			this.ulSize = xulSize;
		}
		
		#region Properties
		/// <summary>
		/// The byte at 0x40 stores the name's byte length plus two for the terminating character; a
		/// 10-character name is 20 bytes and is stored as 22.
		/// </summary>
		internal int NameSize
		{
			get {return GetNameSize(Data, 0x0000);}
			set 
			{
				if (value < 0 || value > 0x0040)
					XlsMessages.ThrowException(XlsErr.ErrOleInvalidNameSize, value, "64");

				Data[0x0040] = (byte)(value + 2);
			}
		}

		internal string Name
		{
			get {return GetName(Data, 0x0000);}
			set 
			{
				// Padding to 32 characters makes GetBytes write all 64 name bytes, clearing any
				// longer name left in the record.
				string name = value.PadRight(0x20, '\0');
				NameSize = value.Length * 2;				
				int bytes = System.Text.Encoding.Unicode.GetBytes(name, 0, name.Length, Data, 0);
			}
		}

		internal void Save(Stream aStream)
		{
			this.xulSize = this.ulSize;
			Sh.Write(aStream, Data, 0x00, Data.Length);
		}

		/// <summary>
		/// Any stored length below 2 or above 64 is read as 0, so a damaged record yields an empty
		/// name instead of reading past the name area.
		/// </summary>
		internal static int GetNameSize(byte[] Data, int StartPos)
		{
			int res = Data[0x0040 + StartPos];
			if (res < 2 || res > 0x0040) return 0;
			return res - 2; //Returns null string for invalid sizes.
		}

		internal static string GetName(byte[] Data, int StartPos)
		{
			return System.Text.Encoding.Unicode.GetString(Data, StartPos, GetNameSize(Data, StartPos));
		}
			
		internal static STGTY GetType (byte[] Data, int StartPos)
		{
			return (STGTY)Data[0x0042 + StartPos];
		}

		/// <summary>
		/// Assembles a little-endian 32-bit value. The uint cast keeps values with the top bit set
		/// positive, so bytes FE FF FF FF give 4294967294 and not -2.
		/// </summary>
		internal static long GetSectStart(byte[] Data, int StartPos) 
		{
			return (uint)(Data[0x0074 + StartPos] +
				(Data[0x0075 + StartPos] << 8) +
				(Data[0x0076 + StartPos] << 16) +
				(Data[0x0077 + StartPos] << 24));
		}

		/// <summary>
		/// Writes the low 32 bits of value in little-endian order; any higher bits are dropped.
		/// </summary>
		internal static void SetSectStart(byte[] Data, int StartPos, long value) 
		{
			int pos = 0x0074 + StartPos;
			Data[pos + 0] = (byte) value;
			Data[pos + 1] = (byte) (value >> 8);
			Data[pos + 2] = (byte) (value >> 16);
			Data[pos + 3] = (byte) (value >> 24);
		}

		internal static long GetSize(byte[] Data, int StartPos) 
		{
			return (uint)(Data[0x0078 + StartPos] +
				(Data[0x0079 + StartPos] << 8) +
				(Data[0x007A + StartPos] << 16) +
				(Data[0x007B + StartPos] << 24));
		}

		internal static void SetSize(byte[] Data, int StartPos, long value) 
		{
			int pos = 0x0078 + StartPos;
			Data[pos + 0] = (byte) value;
			Data[pos + 1] = (byte) (value >> 8);
			Data[pos + 2] = (byte) (value >> 16);
			Data[pos + 3] = (byte) (value >> 24);
		}

		/// <summary>
		/// Blanks the name area, sets the left, right and child links to -1, and zeroes the 14
		/// bytes from 0x66 up to the start sector field. The name size byte, type and colour are
		/// left as they are.
		/// </summary>
		internal static void Clear(byte[] Data, int StartPos)
		{
			Array.Clear(Data, StartPos, 0x40);
			BitOps.SetCardinal(Data, StartPos + 0x44, -1);
			BitOps.SetCardinal(Data, StartPos + 0x48, -1);
			BitOps.SetCardinal(Data, StartPos + 0x4C, -1);
			Array.Clear(Data, StartPos + 0x66, 0x0e);
		}

		internal static int GetLeftSid(byte[] Data, int StartPos) 
		{
			return BitOps.GetInt32(Data, 0x0044 + StartPos);					
		}

		internal static void SetLeftSid(byte[] Data, int StartPos, int value)
		{
			BitOps.SetCardinal(Data, 0x0044 + StartPos, value);
		}
		
		internal static int GetRightSid(byte[] Data, int StartPos) 
		{
			return BitOps.GetInt32(Data, 0x0048 + StartPos);
		}

		internal static void SetRightSid(byte[] Data, int StartPos, int value) 
		{
			BitOps.SetCardinal(Data, 0x0048 + StartPos, value);
		}

		internal static int GetChildSid(byte[] Data, int StartPos) 
		{
			return BitOps.GetInt32(Data, 0x004C + StartPos);
		}

		internal static void SetChildSid(byte[] Data, int StartPos, int value) 
		{
			BitOps.SetCardinal(Data, 0x004C + StartPos, value);
		}

		internal static DECOLOR GetColor(Byte[] Data, int StartPos) 
		{
			return (DECOLOR)Data[0x0043 + StartPos];
		}

		internal static void SetColor(Byte[] Data, int StartPos, DECOLOR value)
		{
			Data[0x0043 + StartPos] = (byte)value;
		}

		//In pascal this was a TObjType. We set it to type STGTY, since that class is really abstract.
		internal STGTY ObjType 
		{
			get {return GetType(Data, 0);}
			set {Data[0x0042] = (byte)value;}
		}

		internal long SectStart 
		{
			get {return GetSectStart(Data, 0);}
			set {SetSectStart (Data, 0, value);}
		}
		
		internal long xulSize  
		{		
			get {return GetSize(Data, 0);}
			set {SetSize(Data, 0, value);}
		}

		internal int LeftSid 
		{
			get {return GetLeftSid(Data, 0);}
			set {SetLeftSid(Data, 0, value);}
		}
	

		internal int RightSid 
		{
			get {return GetRightSid(Data, 0);}
			set {SetRightSid(Data, 0, value);}
		}
	
		internal int ChildSid 
		{		
			get {return GetChildSid(Data, 0);}
			set {SetChildSid(Data, 0, value);}
		}
		#endregion
	}

	/// <summary>
	/// Holds one sector in memory. Loading a different sector first writes the current one back if
	/// Modify has changed it, so at most one unsaved sector exists at any time.
	/// </summary>
	internal class TSectorBuffer
	{
		byte[] Data;
		bool Changed = false;
		long FSectorId = -1;
		[Borrower()] TOle2Header Header;
		[Borrower()] Stream DataStream;

		internal TSectorBuffer(TOle2Header aHeader, Stream aStream)
		{
			Header = aHeader;
			DataStream = aStream;
			Data = new byte[Header.SectorSize];
			Changed = false;
			FSectorId = -1;
		}

		internal long SectorId
		{
			get {return FSectorId;}
		}

		/// <summary>
		/// The id is reset to -1 before reading, so if the read throws, the buffer does not claim
		/// to hold either the old sector or the new one.
		/// </summary>
		internal void Load(long SectNo)
		{
			if (Changed) Save();

			if (SectNo == FSectorId) return;

			long load = DataStream.Seek(Header.SectToStPos(SectNo), SeekOrigin.Begin);
			FSectorId = -1;
			Sh.Read(DataStream, Data, 0, Data.Length, true);
			FSectorId = SectNo;
		}

		internal void Save()
		{
			if (Changed)
			{
				long save = DataStream.Seek(Header.SectToStPos(FSectorId), SeekOrigin.Begin);
				Sh.Write(DataStream, Data, 0, Data.Length);
				Changed = false;
			}
		}
		
		/// <summary>
		/// Copies no further than the end of the sector: with SectorSize 512, StartPos 500 and
		/// Count 100, nRead is 12. A null buffer only computes nRead, which lets a caller skip
		/// data.
		/// </summary>
		internal void Read(byte[] aBuffer, long BufferPos, ref long nRead, long StartPos, long Count, long SectorSize)
		{
			if (Count > SectorSize - StartPos) nRead = SectorSize - StartPos; 
			else nRead = Count;

			if (aBuffer!=null) Array.Copy(Data, (int)StartPos, aBuffer, (int)BufferPos, (int)nRead);
		}

		/// <summary>
		/// A block that would run past the end of the sector is ignored and leaves the buffer
		/// unchanged. Otherwise the whole Buffer is copied and the sector is marked for write-back.
		/// </summary>
		internal void Modify(long StartInBuffer, byte[] Buffer, int Length)
		{
			if (StartInBuffer + Buffer.Length > Data.Length) return;
			Array.Copy(Buffer, 0, Data, (int)StartInBuffer, Buffer.Length);
			Changed = true;
		}
	}

	internal class TDirEntryList: List<TOneDirEntry>
	{
		public TDirEntryList()
			: base()
		{
		}
	}

	/// <summary>
	/// Keeps a directory record's name, tree links, colour and type in fields that can be changed,
	/// together with the TOle2Directory it came from; Deleted always starts false.
	/// </summary>
	internal class TOneDirEntry
	{
		internal string Name;
		internal int LeftSid;
		internal int RightSid;
		internal int ChildSid;
		internal bool Deleted;
		internal DECOLOR Color;
		internal STGTY DirType;
		internal TOle2Directory Ole2Dir;

		internal TOneDirEntry(string aName, int aLeftSid, int aRightSid, int aChildSid, DECOLOR aColor, STGTY aDirType, TOle2Directory aOle2Dir)
		{
			Name = aName;
			LeftSid = aLeftSid;
			RightSid = aRightSid;
			ChildSid = aChildSid;
			Deleted = false;
			Color = aColor;
			DirType = aDirType;
			Ole2Dir = aOle2Dir;
		}		
	}
}
