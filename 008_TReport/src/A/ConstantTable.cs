/*
 * Loads a byte block once from an embedded resource, then reads typed values and length-prefixed
 * byte runs from it at offsets the caller gives. Every reader uses the shared static Data, which
 * the static constructor fills before any read.
 */
using System;
using System.Reflection;

namespace A {
	internal class ConstantTable
	{
		internal static readonly byte[] Data;

		internal readonly int Origin = 0;
		internal readonly int Reserved;
		
		static ConstantTable() {
			if (Data == null)
			{
				string strData = "VFJlcG9ydCU=";
				var somebytes = Convert.FromBase64String(strData);
				var strResult = System.Text.Encoding.UTF8.GetString(somebytes, 0, somebytes.Length);
				System.IO.Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(strResult);
				// The resource stream and 97 go to YEZ.JB, and the array it returns becomes the
				// table all readers use.
				Data = YEZ.JB(97, manifestResourceStream);
			}
		}

		//Type :int 
		internal static int ReadInt32(int offset)
		{
			// BitConverter uses the machine's byte order, and offset plus the value's size must
			// fit inside Data.
			return BitConverter.ToInt32(ConstantTable.Data, offset);
		}

		//Type :Int64 
		internal static long ReadInt64(int offset)
		{
			return BitConverter.ToInt64(ConstantTable.Data, offset);
		}
		
		//Type :float 
		internal static float ReadSingle(int offset)
		{
			return BitConverter.ToSingle(ConstantTable.Data, offset);
		}

		//Type :double 
		internal static double ReadDouble(int offset)
		{
			return BitConverter.ToDouble(ConstantTable.Data, offset);
		}

		internal static void CopyArray(Array target, int offset)
		{
			int length = 0;
			// When the top bit is clear, the prefix byte is itself the length, from 0 to 127.
			if ((ConstantTable.Data[offset] & 128) == 0)
			{
				length = ConstantTable.Data[offset];
				offset++;
			}
			else
			{
				// Top bits 10 mean a two-byte length, so 0x81 0x02 gives (0x01 << 8) | 0x02 = 258.
				// Top bits 11 mean a four-byte length.
				if ((ConstantTable.Data[offset] & 64) == 0)
				{
					length = (ConstantTable.Data[offset] & 0x7F) << 8;
					length |= ConstantTable.Data[offset + 1];
					offset = offset + 2;
				}
				else
				{
					length = (ConstantTable.Data[offset] & 0x3F) << 24;
					length |= ConstantTable.Data[offset + 1] << 16;
					length |= ConstantTable.Data[offset + 2] << 8;
					length |= ConstantTable.Data[offset + 3];
					offset = offset + 4;
				}
			}
			if (length < 1)
			{
				return;
			};
			// Copies length bytes to the start of target, which must be a primitive array holding
			// at least that many bytes.
			Buffer.BlockCopy(ConstantTable.Data, offset, target, 0, length);
		}
	}

}
