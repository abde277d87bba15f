/*
 * Loads the PDF token strings once from an embedded resource table, indexed by enum value, and
 * defines small helpers for writing PDF fonts. The helpers include a map from character codes to
 * UTF-16 hex strings, TrueType table records that sort by character or by header position, a
 * bounding box scaled to 1000 units per em, and a byte store split into 64 KB sectors. Every
 * ranged copy, read and write in TChunkByteArray goes through one sector walker, which hands each
 * contiguous piece to a callback.
 */
using System;
using System.Resources;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using FlexCel.Core;
using System.Globalization;

namespace FlexCel.Pdf
	{
	/// <summary>
	/// Defines pdf tokens.
	/// </summary>
    [Keep]
	internal static class TPdfTokens
	{
		/// <summary>
		/// Filled during type initialization, so GetString never sees an empty table; the array is
		/// sized by the count of enum values, which assumes the values run from 0 to count-1.
		/// </summary>
		private static readonly string[] Tokens = InitTokens();

        /// <summary>
        /// Defines the ascii code which defines a new line.
        /// </summary>
        internal static readonly string NewLine = ((char)13).ToString();


		/// <summary>
		/// Gets a pdf token.
		/// </summary>
		/// <param name="Code">Token to retrieve.</param>
		/// <returns>Token for that code.</returns>
		public static string GetString(TPdfToken Code)
		{
			return Tokens[(int)Code];
		}

		private static string[] InitTokens()
		{
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("FlexCel.Pdf.PdfTokens", AssemblyHelper.GetFlexCelAssembly());
            TPdfToken[] tt= PlatformSpecific.EnumGetValues<TPdfToken>();
			string[] s = new string[tt.Length];

			foreach (TPdfToken token in tt)
			{
                // The enum member's name is the resource key, so renaming a TPdfToken member needs
                // a matching resource entry, or GetString returns null for it.
                string Name = rm.GetString(token.ToString());
				s[(int)token] = Name;
			}
			return s;
        }

    }
	#region TIntKeyList
	internal class TIntKeyList: List<int> 
	{
		internal TIntKeyList(ICollection<int> c)
			: base(c)
		{
		}
	}
	#endregion

	#region struct UncodeList
	/// <summary>
	/// Holds one code point in First, plus any extra code points in Rest when a single character
	/// code stands for a sequence.
	/// </summary>
	internal struct UnicodeList
	{
		public readonly int First;
		public readonly int[] Rest;

		public UnicodeList(int aFirst)
		{
			First = aFirst;
			Rest = null;
		}

		public UnicodeList(int aFirst, int[] aRest)
		{
			First = aFirst;
			Rest = aRest;
		}

		public int UnicodeCount
		{
			get
			{
				if (Rest == null) return 1;
				return 1 + Rest.Length;
			}
		}

        /// <summary>
        /// Index 0 is First; index i reads Rest[i - 1], so valid indexes run from 0 to UnicodeCount
        /// - 1.
        /// </summary>
        internal int UnicodeChar(int i)
        {
            if (i == 0) return First; 
            return Rest[i - 1];
		}
	}
	#endregion
		
	#region TToUnicode
	/// <summary>
	/// Maps character codes to the Unicode sequences they stand for; U16s renders a sequence as a
	/// PDF hex string.
	/// </summary>
	internal class TToUnicode
	{
		private readonly Dictionary<int, UnicodeList> FList;

		public TToUnicode()
		{
			FList=new Dictionary<int, UnicodeList>();
		}

		/// <summary>
		/// Code 0 ignores cUnicode and instead writes a space (32 to 32), overwriting any earlier
		/// entry for 32. Other codes keep the first mapping added, so later duplicates are dropped.
		/// </summary>
		public void Add(int ccode, UnicodeList cUnicode)
		{
			if (ccode == 0)
			{
				FList[32] = new UnicodeList(32);
			}
			else
			{
				if (FList.ContainsKey(ccode)) return;
				FList[ccode] = cUnicode;
			}
		}

		/// <summary>
		/// Uppercase hex with at least four digits, so 65 gives "&lt;0041&gt;".
		/// </summary>
		private static string IntToHexBracket(int n)
		{
            return String.Format(CultureInfo.InvariantCulture, "<{0:X4}>", n);
		}

		/// <summary>
		/// Code points below 65536 pass through unchanged. Higher ones become a surrogate pair
		/// packed into one int, with the high surrogate in the upper 16 bits. Example: 0x1F600
		/// gives p = 0xF600, high = 0xD800 + 61 = 0xD83D, low = 0xDC00 + 0x200 = 0xDE00, which
		/// prints as D83DDE00.
		/// </summary>
		private static int U16(int p)
		{
			if (p < 65536) return p;
			p -= 65536;

			int w1 = 0xD800 + p / 1024 << 16;
			w1 += 0xDC00 + p % 1024;
			return w1;
		}

		/// <summary>
		/// A single code point gives "&lt;XXXX&gt;", and a sequence is joined inside one bracket.
		/// More than 14 extra code points raise an invalid-argument error.
		/// </summary>
		private static string U16s(UnicodeList ch)
		{
			if (ch.Rest == null) return IntToHexBracket(U16(ch.First));
			if (ch.Rest.Length > 14) PdfMessages.ThrowException( PdfErr.ecInvalidArgument);
			StringBuilder stb = new StringBuilder(String.Format(CultureInfo.InvariantCulture, "<{0:X4}", U16(ch.First)));
			for (int i = 0; i < ch.Rest.Length; i++)
				stb.Append(String.Format(CultureInfo.InvariantCulture, "{0:X4}", U16(ch.Rest[i])));

			stb.Append('>');
			return stb.ToString();
		}

		internal bool ContainsKey(int key)
		{
			return FList.ContainsKey(key);
		}
    }
    #endregion

	#region TPdfMask
	internal struct TPdfMask
	{
		public readonly string Mask;
		public readonly Func<TPdfStream, TXRefSection, string> Resources;

		public TPdfMask(string aMask, Func<TPdfStream,TXRefSection, string> aResources)
		{
			Mask = aMask;
			Resources = aResources;
		}
	}
	#endregion

	#region TTrueTypeInfo
	
	internal struct TTrueTypeInfo
	{
		#region Variables
		public string[] FamilyNames;
		public int FontFlags;
		#endregion

        public TTrueTypeInfo(string[] aFamilyNames, int aFontFlags)
		{
			FamilyNames = aFamilyNames;
			FontFlags = aFontFlags;
		}

		#region Public Methods
		/// <summary>
		/// Only two flag bits are read: value 1 adds Bold and value 64 adds Italic; every other bit
		/// is ignored.
		/// </summary>
		internal static TUIFontStyle GetStyle(int FontFlags)
		{
			TUIFontStyle Result = TUIFontStyle.Regular;
			if ( (FontFlags & 1) != 0) Result |= TUIFontStyle.Bold;
			if ( (FontFlags & 64) != 0) Result |= TUIFontStyle.Italic;
			
			return Result;
		}

		#endregion
	}
	#endregion


	#region TCharAndGlyph
	/// <summary>
	/// Sorts by Character only, so entries with equal characters but different glyphs compare as
	/// equal.
	/// </summary>
	internal class TCharAndGlyph: IComparable
	{
		internal int Character;
		internal int Glyph;

		internal TCharAndGlyph(int aCharacter, int aGlyph)
		{
			Character = aCharacter;
			Glyph = aGlyph;
		}

		#region IComparable Members

		public int CompareTo(object obj)
		{
			TCharAndGlyph b = obj as TCharAndGlyph;
			if (b == null) return 1;

			return Character.CompareTo(b.Character);
		}

		#endregion
	}
	#endregion

	#region TTableInfo
	internal struct TTableInfo
	{
		internal uint HeadOffset;
		internal uint DataOffset;

		internal TTableInfo(uint aHeadOffset, uint aDataOffset)
		{
			HeadOffset = aHeadOffset;
			DataOffset = aDataOffset;
		}
	}
	#endregion

	#region THeadTable
	/// <summary>
	/// Sorts by SortedHeadPos; OrigHeadPos keeps the position the table had before sorting.
	/// </summary>
	internal class THeadTable: IComparable
	{
		internal uint OrigHeadPos;
		internal uint SortedHeadPos;
		internal uint CheckSum;
		internal uint Offset;
		internal uint DataLength;

		internal THeadTable(uint aOrigHeadPos, uint aSortedHeadPos, uint aCheckSum, uint aOffset, uint aDataLength)
		{
			OrigHeadPos = aOrigHeadPos;
			SortedHeadPos = aSortedHeadPos;
			CheckSum = aCheckSum;
			Offset = aOffset;
			DataLength = aDataLength;
		}

		#region IComparable Members

		public int CompareTo(object obj)
		{
			THeadTable b = obj as THeadTable;
			if (b == null) return 1;

			return SortedHeadPos.CompareTo(b.SortedHeadPos);
		}

		#endregion
	}
	#endregion

	#region TTableList
	internal sealed class TTableList: Dictionary<string, TTableInfo>
	{
	}
	#endregion

	#region THeadTableList
	internal sealed class THeadTableList: List<THeadTable>
	{
	}
	#endregion

	#region TCMap
	internal sealed class TCMap: Dictionary<int, int>
	{
        internal TCMap(int capacity)
            : base(capacity)
        {
		}
	}
	#endregion

	#region TKerningTable
	internal sealed class TKerningTable: Dictionary<uint, int>
	{
	}
	#endregion

	#region PdfRectangle
	internal struct PdfRectangle
	{
		internal int x1;
		internal int y1;
		internal int x2;
		internal int y2;

		internal PdfRectangle(int ax1, int ay1, int ax2, int ay2)
		{
			x1 = ax1;
			x2 = ax2;
			y1 = ay1;
			y2 = ay2;
		}

		/// <summary>
		/// Scales font units to 1000 per em, multiplying in long to avoid overflow and truncating
		/// toward zero. Example: x1 = -200 with UnitsPerEm 2048 gives -97. The four values are
		/// joined with spaces.
		/// </summary>
		internal string GetBBox(int UnitsPerEm)
		{
			return string.Concat(
				((int)(x1 * 1000L / UnitsPerEm)).ToString(CultureInfo.InvariantCulture), " ",
				((int)(y1 * 1000L / UnitsPerEm)).ToString(CultureInfo.InvariantCulture), " ",
				((int)(x2 * 1000L / UnitsPerEm)).ToString(CultureInfo.InvariantCulture),  " ",
				((int)(y2 * 1000L / UnitsPerEm)).ToString(CultureInfo.InvariantCulture));
		}
	}
	#endregion

	#region TChunkByteArray
	
	[Keep]
	internal struct TChunkByteArray
	{
		#region Variables
		public const int SectorSize = 64*1024;
		private readonly int DataSize;
        private readonly byte[][] Data;
		#endregion

		#region Constructors
		/// <summary>
		/// Every sector except the last is a full 64 KB, and the last holds the remainder. Example:
		/// 150000 bytes gives 3 sectors, the last holding 149999 % 65536 + 1 = 18928 bytes. A size
		/// of 0 gives one empty sector.
		/// </summary>
		public TChunkByteArray(int aDataSize)
		{
			DataSize = aDataSize;
			int Sectors = SectorCount(aDataSize);
			Data = new byte[Sectors][];
			for (int i = 0; i < Data.Length - 1; i++)
			{
				Data[i] = new byte[SectorSize];
			}
			Data[Data.Length - 1] = new byte[(aDataSize - 1) % SectorSize + 1];
		}

		/// <summary>
		/// Copies the full sectors first, then the shorter tail sector.
		/// </summary>
		public TChunkByteArray(byte[] aData)
			: this(aData.Length)
		{

			for (int i = 0; i < Data.Length- 1; i++)
			{
				Array.Copy(aData, SectorSize*i, Data[i], 0, SectorSize);
			}
			Array.Copy(aData, SectorSize * (Data.Length - 1), Data[Data.Length - 1], 0, Data[Data.Length - 1].Length);
		}
		#endregion

		#region Static Methods
		private static int SectorCount(int aDataSize)
		{
			return (aDataSize - 1) / SectorSize + 1;
		}
		#endregion

		#region Public Methods
		public long Length { get { return DataSize; } }

		/// <summary>
		/// Splits the index into a sector number and an offset within that sector; this indexer is
		/// read-only.
		/// </summary>
		public byte this[long index] 
		{ 
			get 
			{ 
				return Data[index / SectorSize][index % SectorSize]; 
			} 
		} 

        /// <summary>
        /// Fills only the first SectorSize bytes, designed for compressed indicators.
        /// </summary>
        internal void FillFirstSector(Stream reader, int BytesToRead)
        {
            // Writes only into sector 0, so BytesToRead must not exceed that sector's length.
            Sh.Read(reader, Data[0], 0, BytesToRead);
        }

		internal bool StartsWith(byte[] signature)
		{
            // Looks only at the start of sector 0.
            return FlxUtils.CompareMem(signature, Data[0], 0);
		}

		/// <summary>
		/// Start and Size are byte counts of big-endian UTF-16 text. A range that fits in one
		/// sector is decoded in place; a range that crosses a sector boundary is first gathered
		/// into a temporary buffer.
		/// </summary>
		public string GetUnicodeString(int Start, int Size)
		{
			int cStart = Start / SectorSize;
			int cPos = Start % SectorSize;

			if ((cPos + Size) <= Data[cStart].Length)
			{
				return Encoding.BigEndianUnicode.GetString(Data[cStart], cPos, Size);
			}
			byte[] b = new byte[Size];
			CopyTo(b, Start, 0, Size);

			return Encoding.BigEndianUnicode.GetString(b, 0, b.Length);
		}

		private void CopyTo(byte[] target, int StartSource, int StartTarget, int Size)
		{
            WalkFromTo(StartSource, Size, (byte[] chk, int pos2, int ResultPos, int SizeToCopy) => Array.Copy(chk, pos2, target, StartTarget + ResultPos, SizeToCopy));
		}

		internal void CopyFrom(TChunkByteArray orig, int StartOrig, int Size)
		{
			// Fills this array from offset 0, pulling the matching bytes from orig starting at
			// StartOrig.
			WalkFromTo(0, Size, (byte[] chk, int pos2, int ResultPos, int SizeToCopy) => orig.CopyTo(chk, StartOrig + ResultPos, pos2, SizeToCopy));
		}

		internal void CopyFrom(Stream source, int startSource, int Size)
		{
			// startSource is the position in this array; the stream is read sequentially from its
			// current position.
			WalkFromTo(startSource, Size, (byte[] chk, int pos2, int ResultPos, int SizeToCopy) => Sh.Read(source, chk, pos2, SizeToCopy));
		}

		internal void WriteTo(Stream target, int Start, int Size)
		{
			WalkFromTo(Start, Size, (byte[] chk, int pos2, int ResultPos, int SizeToCopy) => target.Write(chk, pos2, SizeToCopy));
		}

		/// <summary>
		/// For each piece, the callback receives the sector, the offset within it, the bytes
		/// already handled and the piece length. Example: Start 65000 with Size 1000 gives sector 0
		/// at offset 65000 for 536 bytes, then sector 1 at offset 0 for 464 bytes with ResultPos
		/// 536. Size 0 makes no call.
		/// </summary>
		private void WalkFromTo(int Start, int Size, Action<byte[],int,int,int> chunk)
		{
			int SizeLeft = Size;
			int SourceSector = Start / SectorSize;
			int NextPos = Start % SectorSize;
			int ResultPos = 0;
			while (SizeLeft > 0)
			{
				int SizeForSourceChunk = Math.Min(SizeLeft, Data[SourceSector].Length - NextPos);

				chunk(Data[SourceSector], NextPos, ResultPos, SizeForSourceChunk);

				ResultPos += SizeForSourceChunk;
				NextPos = 0;
				SourceSector++;
				SizeLeft -= SizeForSourceChunk;
			}
		}

        /// <summary>
        /// Passes every sector in order; the last one may be shorter than SectorSize.
        /// </summary>
        internal void Walk(Action<byte[]> chunk)
		{
			for (int i = 0; i < Data.Length; i++)
                chunk(Data[i]);
        }
		#endregion
	}
	#endregion
}
