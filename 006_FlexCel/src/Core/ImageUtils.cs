/*
 * Identifies image formats from their leading signature bytes, converts between bare
 * device-independent bitmaps and BMP files, and reads the Exif orientation of JPEG data. Every
 * signature test goes through CompareHeader, so a null or too-short buffer simply fails to match.
 * StripOLEHeader relies on GetImageType to find where an embedded picture begins. The bitmap
 * converters share the header-size and bits-per-pixel readers. The JPEG path walks segment markers
 * with AdvanceToNextMarker, then ReadExifOrientation parses the TIFF structure with the
 * endian-aware Read16 and ReadU32 helpers.
 */
using System;
using System.IO;
using System.Data;
using A=FlexCel.XlsAdapter;
#pragma warning disable 162, 168, 219, 1587, 1591


namespace FlexCel.Core
{
	/// <summary>
	/// Methods to deal with images inside ole objects or alternative contents.
	/// </summary>
	public static class ImageUtils
	{
		#region Image related methods
		private static bool CompareHeader(byte[] data, byte[] header, int dataStartPos)
		{
			// The match needs strictly more bytes after dataStartPos than the header holds: a
			// 2-byte header at position 0 needs at least 3 bytes of data. A null buffer is a plain
			// mismatch, not an exception.
			if (data == null || data.Length - dataStartPos <= header.Length) return false;
			for (int i = 0; i < header.Length; i++)
			if (data[i + dataStartPos] != header[i]) return false;

			return true;
		}

		/// <summary>
		/// Removes the Ole header if present.
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static byte[] StripOLEHeader(byte[] data)
		{	
			byte[] OleHeader = new byte[] { 0x01, 0x05 };
			// Data shorter than 10 bytes, or without the bytes 0x01 0x05 at offset 6, is taken as
			// having no Ole header and comes back as the same array.
			if (data == null || data.Length < 10 || !CompareHeader(data, OleHeader, 6)) return data;

			// The first two bytes, read as a little-endian ushort, less 2 give where the search
			// starts; for example 0x14 0x00 gives 20, so the search begins at offset 18.
			int ofs = System.BitConverter.ToUInt16(data, 0) - 2;
			int start = -1;
			int l = Math.Min(20, data.Length - ofs);
			// Up to 20 offsets are tried. GetImageType answers Bmp both for BM and for
			// unrecognised bytes, so only Png, Jpeg, Gif, Tiff or Wmf signatures stop the search,
			// and a bitmap payload is never stripped. If ofs lies beyond the end, l is negative
			// and nothing is tried.
			for (int i = 0; i < l; i++)
			{
				if (GetImageType(data, ofs + i) != TXlsImgType.Bmp)
				{
					start = i;
					break;
				}
				
			}
			// If nothing is recognised, the data is returned as it came.
			if (start < 0) return data;

			// Continuing the example, a PNG signature at offset 21 gives start 3, and the result
			// is everything from offset 21 to the end, copied from the tail of data.
			byte[] Result = new byte[data.Length - ofs - start];
			Array.Copy(data, data.Length - Result.Length, Result, 0, Result.Length);
			return Result;
		}

		/// <summary>
		/// Gets the type of an image in a bytearray.
		/// </summary>
		/// <param name="data">The image data.</param>
		/// <param name="position">Position of the start of the image inside data.</param>
		/// <returns></returns>
		public static TXlsImgType GetImageType(byte[] data, int position)
		{	
			// The PNG signature is looked for at position.
			byte[] PngHeader = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
			// Signatures are tried in a fixed order and the first match wins.
			if (CompareHeader(data, PngHeader, position)) return TXlsImgType.Png;

			byte[] JPegHeader = new byte[] { 0xff, 0xd8 };
			if (CompareHeader(data, JPegHeader, position)) return TXlsImgType.Jpeg;

			byte[] GifHeader1 = new byte[] { (byte)'G', (byte)'I', (byte)'F', (byte)'8', (byte)'7', (byte)'a' };
			byte[] GifHeader2 = new byte[] { (byte)'G', (byte)'I', (byte)'F', (byte)'8', (byte)'9', (byte)'a' };

			if (CompareHeader(data, GifHeader1, position)) return TXlsImgType.Gif;
			if (CompareHeader(data, GifHeader2, position)) return TXlsImgType.Gif;

			byte[] TiffHeader1 = new byte[] { (byte)'I', (byte)'I', 42, 0 };
			if (CompareHeader(data, TiffHeader1, position)) return TXlsImgType.Tiff;

			byte[] TiffHeader2 = new byte[] { (byte)'M', (byte)'M', 0, 42 };
			if (CompareHeader(data, TiffHeader2, position)) return TXlsImgType.Tiff;

			byte[] MetafileHeader1 = new byte[] { 0xd7, 0xcd, 0xc6, 0x9a };
			if (CompareHeader(data, MetafileHeader1, position)) return TXlsImgType.Wmf;		

			byte[] BmpHeader1 = new byte[] { (byte)'B', (byte)'M' };
			if (CompareHeader(data, BmpHeader1, position)) return TXlsImgType.Bmp;

			// Anything unrecognised, including null or too-short data, falls back to Bmp, so this
			// result does not prove that a BM signature is present.
			return TXlsImgType.Bmp;
		}

		/// <summary>
		/// Gets the type of an image in a bytearray. This overload is for backwards compatibility, use GetImageType(Data, position) instead.
		/// </summary>
		/// <param name="data">The image data.</param>
		/// <returns></returns>
        public static TXlsImgType  GetImageType(byte[] data)
		{
			return GetImageType(data, 0);
		}

		/// <summary>
		/// Gets the type of an image in a stream, at the current position.
		/// </summary>
		/// <param name="st"></param>
		/// <returns></returns>
		public static TXlsImgType GetImageType(Stream st)
		{
			// At most 16 bytes are read, enough for the longest signature (8 bytes) plus the extra
			// byte that CompareHeader requires.
			byte[] data = new byte[(int)Math.Min(16, st.Length)];
			long oldPos = st.Position;
			try
			{
				Sh.Read(st, data, 0, data.Length);
			}
			finally
			{
				// The stream is put back where it was even if the read throws, so callers can read
				// the image from the same position afterwards.
				st.Position = oldPos;
			}

			return GetImageType(data, 0);

		}


		internal static bool Is32BitBitmap(byte[] data, int OrigOfs)
		{
			int ofs = OrigOfs;
			// When the data starts with 0x07 0x00, the bitmap header is taken to begin 4 bytes
			// further on.
			if (data[ofs] == 0x07 && data[ofs +1] == 0x00) ofs += 4;

			int ImgBitsPerPixel = CalcBitsPerPixel(data, ofs);
			return ImgBitsPerPixel == 32;
		}

		private static int CalcBitsPerPixel(byte[] data, int Ofs)
		{
			int ColorTableType = CalcBitOfs(data, Ofs);

			int ImgBitsPerPixel;
			// A 12-byte header is the BITMAPCOREHEADER layout, where the bit count sits at offset
			// 10 after 16-bit width and height. Larger headers use the BITMAPINFOHEADER layout
			// with 32-bit width and height, which puts the bit count at offset 14.
			if (ColorTableType > 12)
			{
				ImgBitsPerPixel = data[Ofs + 14] + ((data[Ofs + 15] << 8));
			}
			else
			{
				ImgBitsPerPixel = data[Ofs + 10] + ((data[Ofs + 11] << 8));
			}
			return ImgBitsPerPixel;
		}

		private static int CalcBitOfs(byte[] data, int Ofs)
		{
			// Only the low 16 bits of the 32-bit header-size field are read, as a little-endian
			// value; callers use it as the header size.
			int ht = data[Ofs] + ((data[Ofs + 1] << 8));
			return ht;
		}

		internal static byte[] DibToBmp(byte[] Data, int DataStart)
		{
			// The output is a 14-byte BMP file header followed by the whole DIB; the reserved
			// bytes 6 to 9 stay zero from the array allocation.
			byte[] FileImg = new byte[Data.Length - DataStart + 14];
			Array.Copy(Data, DataStart, FileImg, 14, Data.Length - DataStart);
			FileImg[0] = (byte)'B';
			FileImg[1] = (byte)'M';
			byte[] Size = BitConverter.GetBytes(FileImg.Length);
			Array.Copy(Size, 0, FileImg, 2, Size.Length);

			// The pixel offset is the file header plus the DIB header size plus a full color table
			// whose size comes only from the bit count. At 8 bits per pixel, a 40-byte header
			// gives 14 + 40 + 256 * 4 = 1078, and a 12-byte core header gives 14 + 12 + 256 * 3 =
			// 794. Above 8 bits no table is counted.
			int Bits_Start = 14 + BitConverter.ToInt32(Data, DataStart);

			int ImgBitsPerPixel = CalcBitsPerPixel(Data, DataStart);

			int NumColors = 0;
			if (ImgBitsPerPixel <= 8) NumColors = 1 << ImgBitsPerPixel;

			int ColorTableType = CalcBitOfs(Data, DataStart);

			int NumChannels = (ColorTableType <= 12) ? 3 : 4;
			Bits_Start += NumColors * NumChannels;

			byte[] OfsBits = BitConverter.GetBytes(Bits_Start);
			Array.Copy( OfsBits, 0, FileImg, 10, OfsBits.Length);
			return FileImg;
		}

		internal static bool BmpToDibCoreHeader(byte[] Data, MemoryStream outMs)
		{		
			// Data is a complete BMP file, so the DIB header size is read just after the 14-byte
			// file header.
			int ColorTableType = CalcBitOfs(Data, 14);
			if (ColorTableType < 0) return false;
			// A 40-byte header is already in the wanted form, and everything after the file header
			// is copied unchanged.
			if (ColorTableType == 40)
			{
				outMs.Write(Data, 14, Data.Length - 14);
				return true;
			}
			// Any other header is rewritten as a 12-byte core header: size, 16-bit width, 16-bit
			// height, then planes and bit count. Once these size bytes are written, a later false
			// return leaves them in outMs.
			outMs.WriteByte(12);
			outMs.WriteByte(0);
			outMs.WriteByte(0);
			outMs.WriteByte(0);

			int width = BitConverter.ToInt32(Data, 18);
			int height = BitConverter.ToInt32(Data, 22);
			// Width and height are read as 32-bit values from the info-header layout and must fit
			// a positive Int16, so a negative height is rejected as well.
			if (width <= 0	|| width > Int16.MaxValue) return false;
			if (height <= 0	|| height > Int16.MaxValue) return false;

			byte[] w = BitConverter.GetBytes((Int16)width);
			byte[] h = BitConverter.GetBytes((Int16)height);

			outMs.Write(w, 0, w.Length);
			outMs.Write(h, 0, h.Length);
			// The 4 bytes at offset 26 are the planes and bit count of the source header, copied
			// as they are.
			outMs.Write(Data, 26, 4);
			// Everything after the source header, meaning the color table and the pixels, is
			// appended unchanged.
			outMs.Write(Data, 14 + ColorTableType, Data.Length - 14 - ColorTableType);
			return true;
		}

		#endregion 

		#region Jpeg orientation
		/// <summary>
		/// Gets the orientation of how the image should be printed.
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>

        public static TJpegOrientation GetJPEGOrientation(byte[] data)
        {
            byte[] JPegHeader = new byte[] { 0xff, 0xd8 };
            // Null, short or non-JPEG data reports TopLeft.
            if (!CompareHeader(data, JPegHeader, 0)) return TJpegOrientation.TopLeft;

            byte[] ExifHeader = new byte[] { (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0 };

            // pos walks the segment chain: each pass expects 0xFF at pos, steps to the marker
            // byte, and then either reads Exif or skips the segment.
            int pos = 2;
            while(pos < data.Length - 1 && data[pos] == 0xff)
            {
                pos +=1;
                if (data[pos] == 0xe1)
                {
                    // The two bytes after the marker are the segment length, so the Exif
                    // identifier starts at pos + 3; an APP1 segment without it is skipped.
                    if (!CompareHeader(data, ExifHeader, pos + 3))
                    {
                        pos = AdvanceToNextMarker(data, pos);
                        continue;
                    }

                    return ReadExifOrientation(data, pos + 3 + ExifHeader.Length);
                }

                // A marker below 0xE0 ends the search, so Exif is only found in APPn segments that
                // come before any other segment.
                if (data[pos] < 0xe0)
                {
                    return TJpegOrientation.TopLeft;   //It is an invalid image
                }
                pos = AdvanceToNextMarker(data, pos);
            }
		    return TJpegOrientation.TopLeft;
		}


		private static TJpegOrientation ReadExifOrientation(byte[] data, int pos)
		{
			// pos is the start of the TIFF header inside the Exif segment. Its 8 bytes (byte
			// order, the value 42, first IFD offset) must be present, which covers the unchecked
			// Read16 and ReadU32 calls that follow.
			if (pos < 0 || pos + 8 > data.Length) return TJpegOrientation.TopLeft;
			bool isLittleEndian;
			// MM means big-endian and II means little-endian; any other byte order mark gives
			// TopLeft.
			if (data[pos] == 0x4d && data[pos + 1] == 0x4d) isLittleEndian = false;
			else if (data[pos] == 0x49 && data[pos + 1] == 0x49) isLittleEndian = true;
			else return TJpegOrientation.TopLeft;

			pos += 2;
			int v = Read16(data, ref pos, isLittleEndian);
			if (v != 0x2a) return TJpegOrientation.TopLeft;

			uint firstImageIfd = ReadU32(data, ref pos, isLittleEndian);
			// The IFD offset counts from the TIFF header start, which is 8 bytes back from pos
			// here. With the header at 12 and an offset of 8, the IFD is at 20, and the two count
			// bytes there must lie inside data.
			long ifdPos = (long)pos + firstImageIfd - 8;
			if (ifdPos < 0 || ifdPos + 2 >= data.Length) return TJpegOrientation.TopLeft;
			pos = (int)ifdPos;

			// Each directory entry is 12 bytes: tag, type, count and a 4-byte value field, and
			// each one is bounds-checked before it is read.
			int num_comps = Read16(data, ref pos, isLittleEndian);
			for (int i = 0; i < num_comps; i++)
			{
				if (pos + 12 > data.Length) return TJpegOrientation.TopLeft;
				int tag = Read16(data, ref pos, isLittleEndian);
				// Tag 0x112 is the Exif orientation tag, which must be of type 3, a 16-bit
				// unsigned value.
				if (tag == 0x112)
				{
					int datatype = Read16(data, ref pos, isLittleEndian);
					if (datatype != 3) return TJpegOrientation.TopLeft;

					uint numvalues = ReadU32(data, ref pos, isLittleEndian);
					return GetJPEGOrientationFromExif(data, pos, numvalues, isLittleEndian);
				}

				// After the 2-byte tag, the other 10 bytes of the entry are skipped.
				pos += 10;
			}

			return TJpegOrientation.TopLeft;
		}

		private static TJpegOrientation GetJPEGOrientationFromExif(byte[] data, int pos, uint numComps, bool isLitteEndian)
		{
			if (numComps != 1)
				return TJpegOrientation.TopLeft;

			// A single 16-bit value is stored at the start of the entry's value field in either
			// byte order, so it is read from there directly.
			int orientation = Read16(data, ref pos, isLitteEndian);
			return JpegOrientationFromInt(orientation);
		}

		private static TJpegOrientation JpegOrientationFromInt(int v)
		{
			// Values are matched against the enum's numeric values; numbers that match none of
			// these cases give TopLeft.
			switch (v)
			{
				case (int)TJpegOrientation.TopRight: return TJpegOrientation.TopRight;
				case (int)TJpegOrientation.BottomRight: return TJpegOrientation.BottomRight;
				case (int)TJpegOrientation.BottomLeft: return TJpegOrientation.BottomLeft;
				case (int)TJpegOrientation.LeftTop: return TJpegOrientation.LeftTop;
				case (int)TJpegOrientation.RightTop: return TJpegOrientation.RightTop;
				case (int)TJpegOrientation.RightBottom: return TJpegOrientation.RightBottom;
				case (int)TJpegOrientation.LeftBottom: return TJpegOrientation.LeftBottom;
				default: return TJpegOrientation.TopLeft;
			}
		}

		private static uint ReadU32(byte[] data, ref int pos, bool isLittleEndian)
		{
			// pos is advanced first and the bytes are read back from behind it. There is no bounds
			// check here, so callers verify the length beforehand.
			pos += 4;
			if (isLittleEndian)
				return (uint)data[pos - 4] + (((uint)data[pos - 3]) << 8) + (((uint)data[pos - 2]) << 16) + (((uint)data[pos - 1]) << 24);
			else
				return (uint)data[pos - 1] + (((uint)data[pos - 2]) << 8) + (((uint)data[pos - 3]) << 16) + (((uint)data[pos - 4]) << 24);
		}

		private static int Read16(byte[] data, ref int pos, bool isLittleEndian)
		{
			pos += 2;
			// Big-endian reverses the byte weights: with isLittleEndian false, the bytes 0x00 0x2A
			// give 42.
			if (isLittleEndian)
				return (int)data[pos - 2] + (((int)data[pos - 1]) << 8);
			else
				return (int)data[pos - 1] + (((int)data[pos - 2]) << 8);
		}

		private static int AdvanceToNextMarker(byte[] data, int pos)
		{
			pos++;
			// With fewer than two length bytes left, data.Length is returned, which ends the
			// caller's loop.
			if (pos + 1 >= data.Length) return data.Length;

			//marker length to skip
			int offset = (data[pos] << 8) + data[pos + 1];
			// The big-endian segment length counts its own two bytes, so adding it lands on the
			// next marker's 0xFF: a marker byte at 3 with length 0x0010 moves pos to 20.
			pos += offset;  //skip marker
			return pos;
		}

		#endregion
	}
}
