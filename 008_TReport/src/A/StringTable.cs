/*
 * Loads string data once from an embedded resource, then decodes length-prefixed UTF-16 strings
 * from it by offset. It uses the same one-, two- or four-byte length prefix as
 * ConstantTable.CopyArray.
 */
using System;
using System.Reflection;

namespace A {
	internal class StringTable
	{
		internal static readonly byte[] Data;

		internal readonly int Origin = 0;

		static StringTable() {
			if (Data == null)
			{
				string strData = "VFJlcG9ydCQ=";
				var somebytes = Convert.FromBase64String(strData);
				var strResult = System.Text.Encoding.UTF8.GetString(somebytes, 0, somebytes.Length);
				System.IO.Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(strResult);
				Data = YEZ.JB(97, manifestResourceStream);
			}
		}

		internal static string ReadString(int offset)
		{
			int length = 0;
			if ((StringTable.Data[offset] & 128) == 0)
			{
				length = StringTable.Data[offset];
				offset++;
			}
			else
			{
				if ((StringTable.Data[offset] & 64) == 0)
				{
					length = (StringTable.Data[offset] & 0x7F) << 8;
					length |= StringTable.Data[offset + 1];
					offset = offset + 2;
				}
				else
				{
					length = (StringTable.Data[offset] & 0x3F) << 24;
					length |= StringTable.Data[offset + 1] << 16;
					length |= StringTable.Data[offset + 2] << 8;
					length |= StringTable.Data[offset + 3];
					offset = offset + 4;
				}
			}
			// A zero length returns the empty string without decoding anything.
			if (length < 1)
			{
				return string.Empty;
			}
			// The length counts bytes, not characters. Encoding.Unicode is UTF-16 little-endian,
			// so a length of 10 gives 5 characters. Interning makes equal strings read from
			// different offsets share one instance.
			string result = System.Text.Encoding.Unicode.GetString(StringTable.Data, offset, length);
			return string.Intern(result);
		}
	}

}
