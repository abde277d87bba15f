/*
 * Loads an embedded resource once, in the static constructor, and serves typed values from the
 * resulting bytes. The resource name is a base64 literal decoded as UTF-8, and the stream passes
 * through KLZ.JB before being stored in Data.
 */
using System;
using System.Reflection;
using System.IO;

namespace A
{
	/// <summary>
	/// Class to access resources as bytes.
	/// </summary>
	class ResourceNumbers
	{
		internal static readonly byte[] Data   = null;

		readonly internal int reserved0	= 0;
		readonly internal int reserved1	= 0;
	  
		static ResourceNumbers()
		{
			if (Data == null)
			{
				string data	= "U3ByZWFkU2hlZXRSZXBvcnQl";
				byte[] bytes= Convert.FromBase64String(data); 
				data		= System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
				Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(data);
				Data		= KLZ.JB(97L, resourceStream);
			}
		}

		public ResourceNumbers()
		{
		}

		/// <summary>
		/// Reads four bytes at the byte offset in machine byte order; GetInt64 and GetDouble read
		/// eight bytes, GetSingle four.
		/// </summary>
		internal static Int32 GetInt32(int offset)
		{
			return BitConverter.ToInt32(ResourceNumbers.Data, offset);
		}
		
		internal static Int64 GetInt64(int offset)
		{
			return BitConverter.ToInt64(ResourceNumbers.Data, offset);
		}
		
		internal static Single GetSingle(int offset)
		{
			return BitConverter.ToSingle(ResourceNumbers.Data, offset);
		}
		
		internal static Double GetDouble(int offset)
		{
			return BitConverter.ToDouble(ResourceNumbers.Data, offset);
		}
		
		/// <summary>
		/// High bit clear gives a one-byte length (0x05 is 5), bits 10 give two bytes (0x81 0x2C is
		/// 300), bits 11 give four; that many bytes go to target from index 0, and zero copies
		/// nothing.
		/// </summary>
		internal static void CopyBytes(System.Array target, int offset)
		{
			int asciiLength = 0;

			if ((ResourceNumbers.Data[offset] & 0x80) == 0)
			{
				asciiLength				= ResourceNumbers.Data[offset];
				offset++;
			}
			else if ((ResourceNumbers.Data[offset] & 0x40) == 0)
			{
				asciiLength				= (ResourceNumbers.Data[offset] & 0x7f) << 8;
				asciiLength				|= ResourceNumbers.Data[offset+1];																
				offset					+= 2;
			}
			else
			{
				asciiLength				= (ResourceNumbers.Data[offset] & 0x3f) << 24;
				asciiLength				|= ResourceNumbers.Data[offset+1] << 16;
				asciiLength				|= ResourceNumbers.Data[offset+2] << 8;
				asciiLength				|= ResourceNumbers.Data[offset+3];
				offset					+= 4;
			}

			if (asciiLength < 1)
				return;

			Buffer.BlockCopy(ResourceNumbers.Data, offset, target, 0, asciiLength);
		}
	}
}
