/*
 * Loads a second embedded resource the same way as ResourceNumbers and decodes length-prefixed
 * strings stored in it at caller-given byte offsets.
 */
using System;
using System.Reflection;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;

namespace A
{
	/// <summary>
	/// Class to access resources as plain text strings.
	/// </summary>
	class ResourceStrings
	{
		internal static readonly byte[] Data   = null;
		
		readonly internal int reserved	= 0;
	  
		static ResourceStrings()
		{
			if (Data == null)
			{
				string data			= "U3ByZWFkU2hlZXRSZXBvcnQk";
				byte[] bytes		= Convert.FromBase64String(data); 
				data				= System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
				Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(data);
				Data				= KLZ.JB(97L, resourceStream);
			}
		}

		public ResourceStrings()
		{
		}
		
		/// <summary>
		/// Uses the same one-, two- or four-byte length prefix as ResourceNumbers.CopyBytes; the
		/// length counts bytes of UTF-16 text, so 10 yields five characters.
		/// </summary>
		internal static string GetString(int offset)
		{
			int 			asciiLength	= 0;

			if ((ResourceStrings.Data[offset] & 0x80) == 0)
			{
				asciiLength				= ResourceStrings.Data[offset];					
				offset					++;
			}
			else if ((ResourceStrings.Data[offset] & 0x40) == 0)
			{
				asciiLength				= (ResourceStrings.Data[offset] & 0x7f) << 8;
				asciiLength				|= ResourceStrings.Data[offset+1];
				offset					+= 2;
			}
			else 
			{
				asciiLength				= (ResourceStrings.Data[offset] & 0x3f) << 24;
				asciiLength				|= ResourceStrings.Data[offset+1] << 16;
				asciiLength				|= ResourceStrings.Data[offset+2] << 8;
				asciiLength				|= ResourceStrings.Data[offset+3];
				offset					+= 4;
			}
																  
			if (asciiLength < 1)
				return string.Empty;
			else
			{
				string buf	= Encoding.Unicode.GetString(ResourceStrings.Data, offset, asciiLength);
				// Interning makes repeated lookups of equal text return the same pooled instance.
				return string.Intern(buf);
			}
		}
	}
}
