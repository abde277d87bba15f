/*
 * Loads a byte table Z once, in the static constructor, from an embedded resource passed through
 * VZB.JB. The static readers decode values at an offset in Z with BitConverter, and SB copies a
 * length-prefixed block out of it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace A
{
	internal class PZB
	{
		internal static readonly byte[] Z;

		internal readonly int O;

		internal readonly int J;

		internal static int T(int offset)
		{
			return BitConverter.ToInt32(Z, offset);
		}

		internal static long MB(int offset)
		{
			return BitConverter.ToInt64(Z, offset);
		}

		internal static float BB(int offset)
		{
			return BitConverter.ToSingle(Z, offset);
		}

		internal static double ZB(int offset)
		{
			return BitConverter.ToDouble(Z, offset);
		}

		/// <summary>
		/// The prefix is 1, 2 or 4 bytes, chosen by the top bits of the first byte: 0x81 then 0x02
		/// gives (0x01&lt;&lt;8)|0x02 = 258 bytes, copied from two bytes further on.
		/// </summary>
		internal static void SB(Array destination, int offset)
		{
			int length = 0;
			if ((Z[offset] & 0x80) == 0)
			{
				length = Z[offset];
				offset++;
			}
			else if ((Z[offset] & 0x40) == 0)
			{
				length = (Z[offset] & 0x7F) << 8;
				length |= Z[offset + 1];
				offset += 2;
			}
			else
			{
				length = (Z[offset] & 0x3F) << 24;
				length |= Z[offset + 1] << 16;
				length |= Z[offset + 2] << 8;
				length |= Z[offset + 3];
				offset += 4;
			}
			if (length >= 1)
			{
				Buffer.BlockCopy(Z, offset, destination, 0, length);
			}
		}

		static PZB()
		{
			if (Z == null)
			{
				string s = "RGF0YVBpcGUl";
				byte[] bytes = Convert.FromBase64String(s);
				s = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
				Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(s);
				Z = VZB.JB(97L, manifestResourceStream);
			}
		}

		public PZB()
		{
		}
	}
}
