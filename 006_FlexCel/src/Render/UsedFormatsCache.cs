/*
 * Collects each distinct format, font, conditional-format icon, table border and table hot-track
 * used during HTML export so each can be written once as CSS. Formats are grouped by page scale,
 * and within a scale TUsedFormatComparer treats formats as equal when their fill, font and
 * alignment match. The CSS text produced by TCachedFormat gets its id from UniqueFormats, so
 * different formats with identical CSS share an id. The TryAdd methods return true only the first
 * time a value is seen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FlexCel.Core;
using FlexCel.Render;

namespace FlexCel.Render
{
	internal struct TTableColHotTrack
	{
		public readonly int StartCol;
		public readonly int EndCol;

		public TTableColHotTrack(int aStartCol, int aEndCol)
		{
			StartCol = aStartCol;
			EndCol = aEndCol;
		}

	}

	internal class TUsedFormatsCache
	{
		/// <summary>
		/// Page scale (compared exactly as a double) to source format to cached CSS.
		/// </summary>
		private readonly Dictionary<double, Dictionary<TFlxFormat, TCachedFormat>> Formats;
		/// <summary>
		/// Font to the family string returned by the font event, shared across all page scales.
		/// </summary>
		private readonly Dictionary<TFlxFont, string> Fonts;
		/// <summary>
		/// CSS text to id. New ids are the count at insertion time, so they run 0, 1, 2 and so on.
		/// </summary>
		private readonly Dictionary<string, int> UniqueFormats;
		private readonly Dictionary<TConditionalFormatCustomIconDef, bool> ConditionalFormats;
		private readonly Dictionary<string, string> TableBorders;
		private readonly HashSet<string> TableCellHotTrack;
		/// <summary>
		/// Bit c-1 set means column c already has column hot-track. The array is grown in
		/// TryAddTableColHotTrack.
		/// </summary>
		private readonly BitArray TableColHotTrack = new BitArray(16384);

		internal TUsedFormatsCache()
		{
			Formats = new Dictionary<double, Dictionary<TFlxFormat, TCachedFormat>>();
			Fonts = new Dictionary<TFlxFont, string>();
			UniqueFormats = new Dictionary<string, int>();
			ConditionalFormats = new Dictionary<TConditionalFormatCustomIconDef, bool>();
			TableBorders = new Dictionary<string, string>();
			TableCellHotTrack = new HashSet<string>();
		}

		public void Add(ExcelFile xls, IHtmlFontEvent OnHtmlFont, TFlxFormat cfmt, TUIColor BackgroundColor, double PageScale)
		{
			Dictionary<TFlxFormat, TCachedFormat> dic;
			if (!Formats.TryGetValue(PageScale, out dic))
			{
				dic = new Dictionary<TFlxFormat, TCachedFormat>(new TUsedFormatComparer());
				Formats.Add(PageScale, dic);
			}


			// A format equal under the comparer is kept as first added.
			if (dic.ContainsKey(cfmt)) return;

			string FontFamily;
			TFlxFormat fmt = cfmt;
			// The font event runs once per font. Names containing a space are quoted before the
			// event sees them.
			if (!Fonts.TryGetValue(cfmt.Font, out FontFamily))
			{
				string FontName = cfmt.Font.Name;
				string InnerFontName = FontName;
				//This is not actually valid html, as font names must be quoted, but ok, reaccess later if we do report that people need this.
				if (FontName != null && (FontName.IndexOf(' ') >= 0)) InnerFontName = "\"" + FontName +  "\"";  

				// The event gets the clone's font, not cfmt's. cfmt is still the key stored below.
				fmt = (TFlxFormat)cfmt.Clone();
				HtmlFontEventArgs args = new HtmlFontEventArgs(xls, fmt.Font, InnerFontName);
				if (OnHtmlFont != null) OnHtmlFont.DoHtmlFont(args);

				FontFamily = args.FontFamily;
				Fonts.Add(cfmt.Font, FontFamily);
			}

			// The id is tentatively the current count. Example: with 3 unique CSS strings, cf gets
			// 3, but if its CSS text already exists with id 1, it takes 1 and the count stays 3.
			TCachedFormat cf = new TCachedFormat(xls, fmt, UniqueFormats.Count, FontFamily, BackgroundColor, PageScale);

			int tmp;
			if (UniqueFormats.TryGetValue(cf.Fmt, out tmp))
			{
				cf.Id = tmp;
			}
			else
			{
				UniqueFormats.Add(cf.Fmt, cf.Id);
			}
			dic.Add(cfmt, cf);
		}

		public TCachedFormat this[TFlxFormat fmt, double PageScale]
		{
			get
			{
				// Throws KeyNotFoundException for an unknown scale or format. TryGetValue is the
				// non-throwing form.
				return Formats[PageScale][fmt];
			}
		}

		internal bool TryGetValue(TFlxFormat fmt, double PageScale, out TCachedFormat cfmt)
		{
			Dictionary<TFlxFormat, TCachedFormat> dic;
			if (!Formats.TryGetValue(PageScale, out dic))
			{
				cfmt = default(TCachedFormat);
				return false;
			}
			return dic.TryGetValue(fmt, out cfmt);
		}

		internal int UniqueCount
		{
			get
			{
				return UniqueFormats.Count;
			}
		}

		public bool TryAddConditionalFormat(TConditionalFormatCustomIconDef Icon)
		{
			if (ConditionalFormats.ContainsKey(Icon)) return false;
			ConditionalFormats[Icon] = true;
			return true;
		}

		public bool TryAddTableBorder(string Border)
		{
			if (TableBorders.ContainsKey(Border)) return false;
			TableBorders[Border] = Border; //We want to add the right current case.
			return true;
		}

		public bool TryAddTableCellHotTrack(string TableClassName)
		{
			if (TableCellHotTrack.Contains(TableClassName)) return false;
			TableCellHotTrack.Add(TableClassName);
			return true;
		}

		/// <summary>
		/// Left and Right are 1-based columns. The bit array is grown so that index Right-1 exists.
		/// Example: with Left 2 and Right 4, column 3 hidden and column 2 already set, only column
		/// 4 is passed to SetValue.
		/// </summary>
		public void TryAddTableColHotTrack(ExcelFile xls, int Left, int Right, Action<int> SetValue)
		{
			if (TableColHotTrack.Length < Right)
			{
				TableColHotTrack.Length = Right;
			}
			for (int c = Left; c <= Right; c++)
			{
				int cw = xls.GetColWidth(c, true);
				if (cw <= 0) continue; //We don't make table col hottrack for hidden columns.
				if (TableColHotTrack[c - 1]) continue; //if it has already been added, no need to treat it again. 
				TableColHotTrack.Set(c - 1, true);
				if (SetValue != null) SetValue(c);
			}
		}

		public IEnumerable<string> Values
		{
			get
			{
				return UniqueFormats.Keys;
			}
		}

		public IEnumerable<TConditionalFormatCustomIconDef> ConditionalFormatValues
		{
			get
			{
				return ConditionalFormats.Keys;
			}
		}

		public IEnumerable<string> TableBorderColors
		{
			get
			{
				// A sorted copy is returned so the CSS comes out in a stable order.
				string[] results = TableBorders.Keys.ToArray();
				Array.Sort(results);
				return results;
			}
		}

		public IEnumerable<string> TableCellHotTracks
		{
			get
			{
				string[] results = TableCellHotTrack.ToArray();
				Array.Sort(results);
				return results;
			}
		}

		public BitArray TableColHotTracks
		{
			get { 
				// The live array is returned, not a copy.
				return TableColHotTrack;
			}
		}


		internal int GetId(string fmt)
		{
			// Throws if fmt was never added.
			return UniqueFormats[fmt];
		}
	}

	internal class TUsedFormatComparer : IEqualityComparer<TFlxFormat>
	{
		public TUsedFormatComparer()
		{
		}

		#region IEqualityComparer<TFlxFormat> Members

		/// <summary>
		/// For gradient fills the Gradient is compared, for solid fills only FgColor, and for other
		/// patterns only BgColor. Borders and number formats are not compared, so cells differing
		/// only in those share a cached entry.
		/// </summary>
		public bool Equals(TFlxFormat x, TFlxFormat y)
		{
			if (x == y) return true;
			if (x == null) return false;
			if (y == null) return false;

			if (x.FillPattern.Pattern == TFlxFillPattern.LinearGradient)
			{
				if (y.FillPattern.Pattern != TFlxFillPattern.LinearGradient) return false;
				if (!object.Equals(x.FillPattern.Gradient, y.FillPattern.Gradient)) return false;
			}
			else if (x.FillPattern.Pattern == TFlxFillPattern.Solid)
			{
				if (y.FillPattern.Pattern != TFlxFillPattern.Solid) return false;
				if (x.FillPattern.FgColor != y.FillPattern.FgColor) return false;
			}
			else
			{
				if (y.FillPattern.Pattern == TFlxFillPattern.LinearGradient) return false;
				if (x.FillPattern.BgColor != y.FillPattern.BgColor) return false;
			}
			if (x.Font.Color != y.Font.Color) return false;
			if (x.Font.Size20 != y.Font.Size20) return false;
			if (x.Font.Style != y.Font.Style) return false;
			if (x.Font.Name != y.Font.Name) return false;
			if (x.HAlignment != y.HAlignment) return false;
			if (x.VAlignment != y.VAlignment) return false;
			if (x.WillWrap != y.WillWrap) return false;

			return true;
		}

		/// <summary>
		/// Hashes the same fields Equals compares, choosing the fill value by the same branch. The
		/// two must stay in step or equal formats could land in different buckets.
		/// </summary>
		public int GetHashCode(TFlxFormat x)
		{
			object[] arr = new object[8];
			arr[0] = FillPatternHash(x);
			arr[1] = x.Font.Color;
			arr[2] = x.Font.Size20;
			arr[3] = (int)x.Font.Style;
			arr[4] = x.Font.Name;
			arr[5] = (int)x.HAlignment;
			arr[6] = (int)x.VAlignment;
			arr[7] = x.WillWrap;
			return HashCoder.GetHashObj(arr);
		}

		private static int FillPatternHash(TFlxFormat x)
		{
			if (x.FillPattern.Pattern == TFlxFillPattern.LinearGradient) return x.FillPattern.Gradient.GetHashCode();
			if (x.FillPattern.Pattern == TFlxFillPattern.Solid) return x.FillPattern.FgColor.GetHashCode();
			return x.FillPattern.BgColor.GetHashCode();
		}

		#endregion
	}
}
