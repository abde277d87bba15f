/*
 * Caches font character sets per XF index and the encoding for the last character set used.
 * GetCharSetFromXF sizes its array from the XF map on first call and resolves misses through the
 * workbook's style or format.
 */
using System.Diagnostics;
using System;
using FlexCel.Core;
using System.Text;

namespace FlexCel.XlsAdapter 
{
	internal class TFontCodepageCache
	{
		private Encoding LastEncoding;
		/// <summary>
		/// 1258 lies outside the byte range, so IsCached fails until Cache runs.
		/// </summary>
		private int LastCharSet = 1258;
		private int[] XFCache;
		[Borrower]private readonly TBiff8XFMap XFMap;

		public TFontCodepageCache(TBiff8XFMap aXFMap) 
		{
			XFMap = aXFMap;
		}

		internal void Cache(byte CharSet, Encoding Enc)
		{
			LastCharSet = CharSet;
			LastEncoding = Enc;
		}

		internal bool IsCached(byte CharSet, out Encoding Result)
		{
			if (LastCharSet == CharSet)
			{
				Result = LastEncoding;
				return true;
			}

			Result = null;
			return false;
		}

		internal byte GetCharSetFromXF(ExcelFile Workbook, int XF97)
		{
			if (XFCache == null) 
				XFCache = new int[XFMap.Count];

			if (XF97 < ExcelConsts.FirstXF97Index || XF97 >= XFCache.Length) return TShortXF.CharSetByte;
			// Entries store charset plus one, so zero means unfilled; charset 0 is stored as 1.
			if (XFCache[XF97] > 0) return (byte)(XFCache[XF97] - 1);

			bool is2007;
			int mappedIndex = XFMap.GetXF2007(XF97, out is2007);
			TFlxFormat flxFormat = is2007? Workbook.GetStyle(mappedIndex + 1): Workbook.GetFormat(mappedIndex);
			Debug.Assert(flxFormat.Index == XF97);

			XFCache[XF97] = flxFormat.Font.CharSet + 1;
			return (byte) (XFCache[XF97] - 1);
		}
	}
}
