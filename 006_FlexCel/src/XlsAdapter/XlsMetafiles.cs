using System;
using System.IO;
using FlexCel.Core;


namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Handles conversions of metafiles between XLS and standard formats.
	/// </summary>
	internal static class XlsMetafiles
	{
		internal static void ToXls(byte[] ImgData, Stream OutStream, bool IsEMF)
		{
			int Offset = 0;
			
			// A placeable header starts with this key. The 22 bytes skipped are the same size
			// WmfHeader builds in ToWMF, so a round trip drops and restores the same amount.
			if (!IsEMF && ImgData.Length > 4 && unchecked((uint)BitOps.GetCardinal(ImgData, 0)) == 0x9AC6CDD7)
			{
				//Windows placeable, need to skip header that XLS does not understand.
				Offset = 22;
			}

			using (TCompressor Compressor = new TCompressor())
			{
				// Everything from Offset to the end of the array is deflated.
				Compressor.Deflate(ImgData, Offset, OutStream);
			}
		}

		internal static ushort ComputeAldusCheckSum(byte[] Data)
		{
			ushort Result = 0;
			// XOR of 16-bit words; an odd last byte is ignored. On a 22-byte header, 11 words are
			// XORed, and the checksum word is still zero when this runs.
			for (int i = 0; i < Data.Length - 1; i += 2) Result = unchecked((ushort)(Result ^ BitConverter.ToUInt16(Data, i)));

			return Result;
		}

		internal static void ToWMF(byte[] XlsData, int Offset, Stream OutStream, bool IsEMF)
		{
			if (IsEMF == false)
			{
				//Add Windows placeable header. For compatibility with Word and others
				WmfHeader hwmf = new WmfHeader();     //32 

				hwmf.Key = 0x9AC6CDD7;
				try
				{
					// The bounds are read as four 32-bit values starting at Offset+16 of the
					// record.
					hwmf.Left = checked((short)BitConverter.ToInt32(XlsData, Offset + 16)); //20
				}
				catch (OverflowException)
				{
					hwmf.Left = short.MaxValue;
				}

				try
				{
					hwmf.Top = checked((short)BitConverter.ToInt32(XlsData, Offset + 16 + 4)); //22
				}
				catch (OverflowException)
				{
					hwmf.Top = short.MaxValue;
				}

				try
				{
					hwmf.Right = checked((short)BitConverter.ToInt32(XlsData, Offset + 16 + 8)); //24
				}
				catch (OverflowException)
				{
					hwmf.Right = short.MaxValue;
				}

				try
				{
					hwmf.Bottom = checked((short)BitConverter.ToInt32(XlsData, Offset + 16 + 12)); //26
				}
				catch (OverflowException)
				{
					hwmf.Bottom = short.MaxValue;
				}

				// Declares 96 metafile units per inch in the header.
				hwmf.Inch = 96; //28
				hwmf.CheckSum = ComputeAldusCheckSum(hwmf.Data);

				OutStream.Write(hwmf.Data, 0, hwmf.Data.Length);
			}

			//Decompress
			// can be 0 or 2. 2 seems to be old format. Not sure what it does different
			int IsCompressed = XlsData[Offset + 44];
			// The byte at Offset+44 selects the path. In both cases the picture data starts at
			// Offset+46.
			if (IsCompressed == 0)
			{
				using (TCompressor Decompressor = new TCompressor())
				{
					Decompressor.Inflate(XlsData, Offset + 46, OutStream);
				}
			}
			else
			{
				//This should never happen. Can't find a sample, anyway it should work as in DecompressAdd
				OutStream.Write(XlsData, Offset + 46, XlsData.Length - Offset - 46);
			}
		}

	
	}
}
