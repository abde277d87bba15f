/*
 * Gives byte access to font data, either held wholly in memory or read from a stream through a 64
 * KB window. The parameterless constructor plus Reset selects window mode. In that mode every read
 * first calls GoToSector, which refills FontData's first sector from the stream and moves Start,
 * so offsets into FontData are index minus Start. WalkFromTo splits a range into window-sized
 * chunks for WriteInto and GetSubset.
 */
using System;
using System.IO;
using FlexCel.Core;

namespace FlexCel.Pdf
{
    [Keep]
	internal class TFontDataReader
	{
		private const int SectorSize = 64 * 1024;

		private readonly TChunkByteArray FontData;
		private readonly bool IsFullData;

		private long Start;
		private long DataLength;
		private int BytesInSector;

		private Stream Reader;

		public TFontDataReader(TChunkByteArray aFontData)
		{
			FontData = aFontData;
			DataLength = aFontData.Length;
			IsFullData = true;
			Start = 0;
		}

		public TFontDataReader()
		{
			FontData = new TChunkByteArray(0);
			IsFullData = false;
			Start = 0;
			BytesInSector = 0;
		}

		public void Reset(Stream aReader)
		{
			Reader = aReader;
			DataLength = Reader.Length;
			Start = 0;
			BytesInSector = 0;
		}

		public int Length
		{get{return checked((int)DataLength);}}

		public TChunkByteArray FullFont
		{
			get
			{
				if (IsFullData == false) FlxMessages.ThrowException(FlxErr.ErrInternal);
				return FontData;
			}
		}

		/// <summary>
		/// Reloads when index lies before the window or too few loaded bytes remain past it.
		/// Example: Start 0, 65536 bytes loaded, index 65000, len 1000 leaves 536 bytes, so the
		/// window is reloaded starting at 65000.
		/// </summary>
		private void GoToSector(long index, int len)
		{
			if (Start > index || BytesInSector - (index - Start) <= len)
			{
				long s = Reader.Seek(index, SeekOrigin.Begin);
				BytesInSector = checked((int)Math.Min(SectorSize, DataLength - index));
				FontData.FillFirstSector(Reader, BytesInSector);
				Start = index;
				// A request longer than the bytes left before the end of the stream throws.
				if (len > BytesInSector) FlxMessages.ThrowException(FlxErr.ErrInternal);
			}
		}

		public byte this[long index]
		{
			get
			{
				if (IsFullData == false) GoToSector(index, 1);
				return FontData[index - Start];
			}
		}

		internal string GetUnicodeString(long Start0, int Size)
		{
            if (IsFullData == false) GoToSector(Start0, Size);
			return FontData.GetUnicodeString(checked((int)(Start0 - Start)), Size);
		}

		internal void WriteInto(Stream Target, int offs, int Size)
		{
        	WalkFromTo(offs, Size, (pos, i) => FontData.WriteTo(Target, pos, i));
		}

    	private void WalkFromTo(int offs, int Size, Action<int, int> chunk)
    	{
    		int Len = Size;
    		int o = offs;
    		while (Len > 0)
    		{
    			// In memory one chunk covers the whole range. In window mode each chunk is capped
    			// at SectorSize so it fits after GoToSector.
    			int SizeToCopy = IsFullData ? Len : Math.Min(Len, SectorSize);
    			if (IsFullData == false) GoToSector(o, SizeToCopy);

    			chunk(checked((int) (o - Start)), SizeToCopy);
    			Len -= SizeToCopy;
    			o += SizeToCopy;
    		}

    	}

    	internal void GetSubset(TChunkByteArray NewData, int offs)
    	{
            WalkFromTo(offs, checked((int) NewData.Length), (pos, i) => NewData.CopyFrom(FontData, pos, i));
    	}
    }
}
