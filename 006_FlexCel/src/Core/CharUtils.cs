using System;


namespace FlexCel.Core
{
	internal static class CharUtils
	{

		/// <summary>
		/// Fixes index and len so they don't cut in the middle of a surrogate pair
		/// If len is 0, and it lands in the middle of a surrogate pair, it will be moved  
		/// to a valid index lower than "index + len - 1"
		/// </summary>
		public static void SameOrLess(string s, int start, ref int len)
		{
			// index is the last character inside the range. If it is the high half of a pair, len
			// shrinks by one so the pair is not split.
			int index = start + len - 1;
			if (s == null || index < 0 || index >= s.Length) return;
			if (IsSurrogatePair(s, index)) len --; 
		}

		/// <summary>
		/// Fixes len so it doesn't cut in the middle of a surrogate pair
		/// </summary>
		public static void SameOrMore(string s, int start, ref int len)
		{
			int index = start + len - 1;
			// The range grows only when a low surrogate exists after index.
			if (s == null || index < 0 || index + 1 >= s.Length) return;
			
			if (IsSurrogatePair(s, index)) len ++;
		}

		/// <summary>
		/// Returns true if "index" is the low surrogate of a pair and index does no surpass start.
		/// </summary>
		public static bool PreviousIsSurrogatePair(string s, int index, int start)
		{
			// index must be at least start + 1, so the pair cannot begin before start.
			if (s == null || index < start + 1 || index >= s.Length) return false;
			
			return IsSurrogatePair(s, index - 1);
		}
		/// <summary>
		/// returns true if index is the high surrogate of a pair.
		/// </summary>
		public static bool IsSurrogatePair(string s, int index)
		{
			if (index < 0 || index >= s.Length) return false;
			return char.IsSurrogatePair(s, index);
		}

		/// <summary>
		/// Cuts a string at a space just where it exceeds max len.
		/// </summary>
		/// <param name="s">String to cut.</param>
		/// <param name="Start">Token to start at</param>
		/// <param name="Len">Lenght of string.</param>
		/// <param name="MaxStringLen">Maximum token size</param>
		/// <returns></returns>
		public static int CutStringAtMaxLen(string s, int Start, int Len, int MaxStringLen)
		{
			// Len is the end position, not the length from Start. So Len - Start is the number of
			// characters left.
			if (Len - Start <= MaxStringLen) return Len - Start;

			// The search for whitespace scans back from the limit. With MaxStringLen = 1000, the
			// loop covers i from 999 down to 5 (Math.Min(5, 500) = 5). Breaking after the space
			// keeps it on the first piece.
			for (int i = MaxStringLen - 1; i >= Math.Max(0, Math.Min(5, MaxStringLen - 500)); i--)
			{
				if (Char.IsWhiteSpace(s[Start + i])) return i + 1;
			}

			// With no whitespace, the cut is made at the limit, moved back by one if it would
			// split a surrogate pair.
			int ret = MaxStringLen;
			SameOrLess(s, Start, ref ret);
			
			return ret;
		}

		/// <summary>
		/// returns utf32 of the surrogate pair "index, index + 1"
		/// </summary>
		public static int GetUTF32(string s, int index)
		{
			if (char.IsSurrogatePair(s, index))
			{
				return char.ConvertToUtf32(s, index);
			}
			return s[index];
		}

        /// <summary>
        /// Converts a UTF32 code point to a string, returning "\0" if the code point is not valid.
        /// </summary>
		internal static string ConvertFromUtf32(int utf32)
		{
			// Values out of Unicode range and lone surrogate values would make
			// char.ConvertFromUtf32 throw, so they map to "\0" instead.
			if (utf32 < UTF16Utils.MIN_CODE_POINT || utf32 > UTF16Utils.MAX_CODE_POINT ||
				(utf32 >= UTF16Utils.MIN_SURROGATE && utf32 <= UTF16Utils.MAX_SURROGATE)) return "\0";

			return char.ConvertFromUtf32(utf32);
		}

		private const int LastUTF16 = 0x10ffff;

		internal const int FirstHighSurrogate = 0xD800;
		internal const int FirstLowSurrogate = 0xDC00;
		internal const int LastLowSurrogate = 0xDFFF;

		private const byte undef = 32;

		#region Win1252
		/// <summary>
		/// Returns true if a character is representable in win1252.
		/// </summary>
		public static bool IsWin1252(int chuni)
		{
			// Characters below space are treated as not representable, even though the code page
			// defines them.
			if (chuni < 0x0020) return false; //The code points 0 to 0x20 are not specified. Not efficient on Asian cultures, but in general for western languages it is not useful.
			if (chuni > 0xffff) return false;
			// In win1252, 0x80 and 0x9F hold other glyphs. So these code points are excluded here,
			// and only the Unicode values listed below map into that byte range.
			if (chuni >= 0x81 && chuni <= 0x9F) return false;
			switch (chuni)
			{
				case 0x152:
				case 0x153:
				case 0x160:
				case 0x161:
				case 0x17e:
				case 0x178:
				case 0x192:
				case 0x2c6:
				case 0x2dc:
				case 0x2013:
				case 0x2014:
				case 0x2018:
				case 0x2019:
				case 0x201a:
				case 0x201c:
				case 0x201d:
				case 0x201e:
				case 0x2020:
				case 0x2021:
				case 0x2022:
				case 0x2026:
				case 0x2030:
				case 0x2039:
				case 0x203a:
				case 0x20ac:
				case 0x2122:
					return true;
			}

            if ((chuni >= 0x20 && chuni <= 0x7e) || //Note that 7f-80 are 3 control characters, plus 3 chars that only exist in win-1252 (EURO SIGN, SINGLE LOW-9 QUOTATION MARK, Latin capital letter Y with diaeresis)
                (chuni >= 0xa0 && chuni <= 0xff)) return true;
			
			return false;
		}
		
		/// <summary>
		/// Indexed by byte - 0x80, for bytes 0x80 to 0x9F. Undefined slots give a space, and bytes
		/// past the table are returned unchanged.
		/// </summary>
		private static readonly int[] W1252ToUni = {
					0x20AC,       0x20, 0x201A, 0x0192, 0x201E, 0x2026, 0x2020, 0x2021,
                        0x02C6, 0x2030, 0x0160, 0x2039,   0x0152,   0x20, 0x017D,   0x20,
                          0x20, 0x2018, 0x2019, 0x201C, 0x201D, 0x2022, 0x2013, 0x2014,
                        0x02DC, 0x2122, 0x0161, 0x203A, 0x0153,   0x20, 0x017E, 0x0178};

		/// <summary>
		/// Same entries as W1252ToUni.
		/// </summary>
		private static readonly int[] W1252ToUniPDF = {
					0x20AC,       0x20, 0x201A, 0x0192, 0x201E, 0x2026, 0x2020, 0x2021,
                        0x02C6, 0x2030, 0x0160, 0x2039,   0x0152,   0x20, 0x017D,   0x20,
                          0x20, 0x2018, 0x2019, 0x201C, 0x201D, 0x2022, 0x2013, 0x2014,
                        0x02DC, 0x2122, 0x0161, 0x203A, 0x0153,   0x20, 0x017E, 0x0178};

		/// <summary>
		/// Returns the win1252 characters of a character.
		/// </summary>
		/// <param name="c">Character to convert.</param>
		public static byte GetWin1252Bytes_PDF(int c)
		{
			switch(c)
			{
				case 0x20ac: return 0x80;
				case 0x81: return undef; //undefined
				case 0x201a: return 0x82;
				case 0x192: return 0x83;
				case 0x201e: return 0x84;
				case 0x2026: return 0x85;
				case 0x2020: return 0x86;
				case 0x2021: return 0x87;
				case 0x2c6: return 0x88;
				case 0x2030: return 0x89;
				case 0x160: return 0x8a;
				case 0x2039: return 0x8b;
				case 0x152: return 0x8c;
				case 0x8d: return undef; //undefined
				case 0x17d: return 0x8e;
				case 0x8f: return undef; //undefined
				case 0x90: return undef; //undefined
				case 0x2018: return 0x91;
				case 0x2019: return 0x92;
				case 0x201c: return 0x93;
				case 0x201d: return 0x94;
				case 0x2022: return 0x95;
				case 0x2013: return 0x96;
				case 0x2014: return 0x97;
				case 0x2dc: return 0x98;
				case 0x2122: return 0x99;
				case 0x161: return 0x9a;
				case 0x203a: return 0x9b;
				case 0x153: return 0x9c;
				case 0x9d: return undef; //undefined
				case 0x17e: return 0x9e;
				case 0x178: return 0x9f;
			}
			// Anything not mapped above, including control characters and characters outside
			// win1252, becomes a space.
			if (c > 0x20 && c <= 0xff) return (byte)(c);
			return 0x20;
		}

		/// <summary>
		/// Returns the byte corresponding to the windows-1252 character.
		/// </summary>
		public static byte[] GetWin1252Bytes_PDF(string s, int sStart, int sLen)
		{
			byte[] ret = new byte[sLen];
			// sStart + sLen must not exceed s.Length. Each UTF-16 unit maps to exactly one byte,
			// so surrogates become spaces.
			for (int i = sStart; i < sStart + sLen; i++)
			{
				int c = s[i];
				ret[i - sStart] = GetWin1252Bytes_PDF(c);
			}
			return ret;
		}

		
		/// <summary>
		/// Converts a win 1252 character into a unicode one.
		/// </summary>
		public static char GetUniFromWin1252(byte b)
		{
			if (b >= 0x80 && (b - 0x80) < W1252ToUni.Length) return (char)W1252ToUni[b  - 0x80];
			return (char)b;
		}

		/// <summary>
		/// Converts a win 1252 character into a unicode one.
		/// </summary>
		public static char GetUniFromWin1252_PDF(byte b)
		{
			// Control bytes are shown as spaces in PDF output.
			if (b < 0x20) return (char)0x20;
			if (b >= 0x80 && (b - 0x80) < W1252ToUniPDF.Length) return (char)W1252ToUniPDF[b  - 0x80];

			return (char)b;
		}
		#endregion
	}
}
