/*
 * Holds the state shared across one HTML export: images keyed by the cells they are anchored to,
 * lists of cell and header images, hyperlink positions and the anchors that in-workbook links
 * point at, column-width bookkeeping, and named ranges grouped by their top-left cell.
 * TExportHtmlCache bundles these, and its constructor creates the image, hyperlink, format and
 * column caches. UsedFormats is taken from the CSS information object, so formats gathered there
 * are shared with whoever supplied that object. CacheHyperLinks has to run before HasAnchor or
 * HasName can report anything, and CacheNames fills the name lookup in the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FlexCel.Core;
using System.Globalization;

namespace FlexCel.Render
{
	internal class TExportHtmlCache
	{
		internal THtmlImageCacheList Images;
		internal THtmlCellImageCacheList CellImages;
		internal THtmlHeaderImageCacheList HeaderImages; 
		internal THyperLinkCache Hyperlinks; 
		internal TXFFormatCache Formats;
		/// <summary>
		/// Not created here; the constructor points it at CssInfo.UsedFormats.
		/// </summary>
		[Borrower]
		internal TUsedFormatsCache UsedFormats; 
		internal TCssInformation CssInfo;
		[Borrower]
		internal TSheetSelector SheetSelector;
		internal IHtmlFontEvent OnHtmlFont;
		internal TUIColor BackgroundColor; 
		internal TCellWidthCache Columns;
		internal TMergedCellsInColumn MergedCellsInColumn;
		internal TNamedRangeCache Names;

		public TExportHtmlCache(TCssInformation aCssInfo, TSheetSelector aSheetSelector, IHtmlFontEvent aOnHtmlFont, TUIColor aBackgroundColor)
		{
			SheetSelector = aSheetSelector;
			Images  = new THtmlImageCacheList();
			CellImages  = new THtmlCellImageCacheList();
			HeaderImages = new THtmlHeaderImageCacheList();
			Hyperlinks = new THyperLinkCache();
			Formats = new TXFFormatCache();
			OnHtmlFont = aOnHtmlFont;
			// A null CssInfo is replaced with a fresh one, so reading CssInfo.UsedFormats below
			// needs no null check.
			if (aCssInfo == null)
			{
				CssInfo = new TCssInformation(null, null);
			}
			else
			{
				CssInfo = aCssInfo;
			}

			UsedFormats = CssInfo.UsedFormats;
			BackgroundColor = aBackgroundColor;
			Columns = new TCellWidthCache();
		}
	}

	internal class THtmlImageCache
	{
		internal readonly int r1;
		internal readonly int c1;
		internal readonly int r2;
		internal readonly int c2;
		internal readonly string Url;
		internal readonly bool UrlIsAbsolute;
		internal readonly bool EmbeddedUrl;
		internal readonly int ZOrder;
		internal readonly TUISize SizePixels;
		internal readonly TUIRectangle Dimensions;
		internal readonly TPointF Origin;
		internal readonly string AltText;
		internal readonly string HyperLink;
		internal readonly string HyperLinkTitle;
		internal readonly int PictureId;
		internal readonly THtmlImageFormat SavedImageFormat;
		internal readonly string UniqueId;

		internal THtmlImageCache(int ar1, int ac1, int ar2, int ac2, string aUrl, bool aUrlIsAbsolute, bool aEmbeddedUrl, int aZOrder, TUISize aSizePixels, TPointF aOrigin, TUIRectangle aDimensions, string aAltText, string aHyperLink, string aHyperLinkTitle, int aPictureId, THtmlImageFormat aSavedImageFormat, string aUniqueId)
		{
			r1 = ar1;
			c1 = ac1;
			r2 = ar2;
			c2 = ac2;
			Url = aUrl;
			UrlIsAbsolute = aUrlIsAbsolute;
			EmbeddedUrl = aEmbeddedUrl;
			ZOrder = aZOrder;
			SizePixels = aSizePixels;
			Dimensions = aDimensions;
			Origin = aOrigin;
			AltText = aAltText;
			HyperLink = aHyperLink;
			HyperLinkTitle = aHyperLinkTitle;
			PictureId = aPictureId;
			SavedImageFormat = aSavedImageFormat;
			UniqueId = aUniqueId;
		}
	}

	/// <summary>
	/// Maps FlxHash.MakeHash(row, col) to every image anchored at that cell. Add copies the
	/// existing array into one that is one element longer, so a second image at (3, 4) leaves an
	/// array of length 2 in the order the images were added.
	/// </summary>
	internal class THtmlImageCacheList : Dictionary<long, THtmlImageCache[]>
	{
		public THtmlImageCacheList(): base()
		{
		}
		
		public void Add(int r, int c, THtmlImageCache ImgData)
		{
			long key = FlxHash.MakeHash(r, c);
			THtmlImageCache[] arr;
			if (TryGetValue(key, out arr))
			{
				THtmlImageCache[] arr2 = new THtmlImageCache[arr.Length + 1];
				Array.Copy(arr, 0, arr2, 0, arr.Length);
				arr2[arr.Length] = ImgData;
				arr = arr2;
			}
			else
			{
				arr = new THtmlImageCache[1];
				arr[0] = ImgData;
			}
			this[key] = arr;
		}

		/// <summary>
		/// Looks up every cell in the RowSpan x ColSpan block that starts at (row, col). The 2D
		/// result is allocated only on the first hit, and cells without images stay null. For
		/// example, row 5, col 2 with a span of 2x1 and an image only at (6, 2) fills
		/// ResultValue[1, 0] only. If no cell has images, or a span is zero or negative, it returns
		/// false and the output stays null.
		/// </summary>
		public bool TryGetValue(int row, int col, int RowSpan, int ColSpan, out THtmlImageCache[,][] ResultValue)
		{
			ResultValue = null;
			for (int r = 0; r < RowSpan; r++)
				for (int c = 0; c < ColSpan; c++)
				{
					THtmlImageCache[] arr;
					if (TryGetValue((long)FlxHash.MakeHash(row + r, col + c), out arr))
					{
						if (ResultValue == null) ResultValue = new THtmlImageCache[RowSpan, ColSpan][]; 
						ResultValue[r, c] = arr;
					}
				}
			return ResultValue != null;
		}
	}

	internal class TCellWidthCache
	{
		private readonly Dictionary<int, bool> WidthsWritten = new Dictionary<int, bool>();
		
		public TCellWidthCache()
		{
		}
	
		/// <summary>
		/// Returns true only when every column from c to c+span-1 is already recorded. It stops at
		/// the first missing column and returns false. It records column c only when span is 1, so
		/// multi-column calls never mark anything. Example: span 1 on a new column 7 records 7 and
		/// returns false, and the next call for 7 returns true. A span of 0 returns true.
		/// </summary>
		internal bool AlreadyHasIt(int c, int span)
		{
			for (int i = 0; i < span; i++)
			{
				if (WidthsWritten.ContainsKey(c + i) == false)
				{
					if (span == 1) WidthsWritten.Add(c, true);
					return false;
				}
			}
			return true;
		}

	}


	internal class THtmlCellImageCache
	{
		internal int Row;
		internal int Col;
		internal string Url;
		internal string UniqueId;
		internal bool UrlIsAbsolute;
		internal THtmlImageFormat SavedImageFormat;
		
		internal THtmlCellImageCache(int aRow, int aCol, string aUrl, bool aUrlIsAbsolute, THtmlImageFormat aSavedImageFormat, string aUniqueId)
		{
			Row = aRow;
			Col = aCol;
			Url = aUrl;
			UrlIsAbsolute = aUrlIsAbsolute;
			SavedImageFormat = aSavedImageFormat;
			UniqueId = aUniqueId;
		}
	}

	internal class THtmlCellImageCacheList : List<THtmlCellImageCache>
	{
		public THtmlCellImageCacheList(): base()
		{
		}
	}


	internal class THtmlHeaderImageCache
	{
		internal THeaderAndFooterPos Section;
		internal string Url;
		internal string UniqueId;
		internal bool UrlIsAbsolute;
		internal THtmlImageFormat SavedImageFormat;

		internal THtmlHeaderImageCache(THeaderAndFooterPos aSection, string aUrl, bool aUrlIsAbsolute, THtmlImageFormat aSavedImageFormat, string aUniqueId)
		{
			Section = aSection;
			Url = aUrl;
			UrlIsAbsolute = aUrlIsAbsolute;
			SavedImageFormat = aSavedImageFormat;
			UniqueId = aUniqueId;
		}
	}
	
	internal class THtmlHeaderImageCacheList : List<THtmlHeaderImageCache>
	{
		public THtmlHeaderImageCacheList(): base()
		{
		}
	}

	/// <summary>
	/// Maps the hashed top-left cell of each link inside the print range to its hyperlink index.
	/// The two sets hold the cell and name targets of in-workbook links.
	/// </summary>
	internal class THyperLinkCache : Dictionary<long, int>
	{
		private readonly HashSet<TCellAddress> CellAnchors = new HashSet<TCellAddress>();
		private readonly HashSet<string> NameAnchors = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		public THyperLinkCache()
		{
		}

		internal void CacheHyperLinks(ExcelFile xls, TXlsCellRange PrintRange)
		{
			string ActiveSheet = xls.SheetName;

			// Walks from the last link to the first, so when links 2 and 5 share a top-left cell,
			// the entry left behind is 2.
			for (int i = xls.HyperLinkCount; i > 0; i--)
			{
				TXlsCellRange cr = xls.GetHyperLinkCellRange(i);
				// Only the top-left corner is tested, so a link range that starts outside the
				// print range but overlaps it is not mapped.
				if (cr.Top >= PrintRange.Top && cr.Top <= PrintRange.Bottom && cr.Left >= PrintRange.Left && cr.Left <= PrintRange.Right)
				{
					this[FlxHash.MakeHash(cr.Top, cr.Left)] = i;
				}

				// Anchors are collected from every link on the sheet, whether or not it is inside
				// the print range.
				CacheLinkAnchor(xls, i, ActiveSheet);
			}

			// Other sheets are visited by switching ActiveSheet on the clone, not on xls. Their
			// link targets are still compared with the name of the sheet being exported.
			var xls2 = xls.LightClone();
			for (int s = 1; s <= xls2.SheetCount; s++)
			{
				if (s == xls.ActiveSheet) continue;
				xls2.ActiveSheet = s;
				for (int i = xls2.HyperLinkCount; i > 0; i--)
				{
					CacheLinkAnchor(xls2, i, ActiveSheet);
				}

			}
		}

		private void CacheLinkAnchor(ExcelFile xls, int i, string ActiveSheet)
		{
			THyperLink hl = xls.GetHyperLink(i);
			// Only links into the current workbook that have a non-empty text mark can produce an
			// anchor.
			if (hl.LinkType != THyperLinkType.CurrentWorkbook || string.IsNullOrEmpty(hl.TextMark)) return;
			TCellAddress addr = new TCellAddress();
			// If the text mark parses as a cell reference, the name lookup is never tried, even
			// when the cell is on another sheet.
			if (addr.TrySetCellRef(hl.TextMark))
			{
				//We always cache the anchor from the current sheet only. Links in different sheets do not change and will just link to the full page.
				if (string.Equals(addr.Sheet, ActiveSheet, StringComparison.OrdinalIgnoreCase))
				{
					// Stored with an upper-cased sheet name and both absolute flags false.
					// HasAnchor callers must build their address the same way for Contains to
					// match.
					bool added = CellAnchors.Add(new TCellAddress(addr.Sheet.ToUpperInvariant(), addr.Row, addr.Col, false, false));
				}
				return;
			}

			string nm, sheet;
			if (TryGetLinkedName(xls, hl.TextMark, out nm, out sheet))
			{
				// The stored value is the escaped id from IdFromName, and the set compares
				// ignoring case.
				bool added = NameAnchors.Add(nm);
			}
		}

		internal bool HasAnchor(TCellAddress addr)
		{
			return CellAnchors.Contains(addr);
		}

		/// <summary>
		/// DO NOT CHANGE THIS FUNCTION UNLESS CHANGING Export also.
		/// </summary>
		private static string EscapeId(string Id)
		{
			// Letters and digits pass through unchanged. '!' becomes "!x!", and any other UTF-16
			// unit becomes '!' + four lowercase hex digits + '!'. For example, "My Sheet" becomes
			// "My!0020!Sheet". Hex digits never include 'x', so the two escape forms cannot be
			// confused.
			StringBuilder sb = new StringBuilder();

			foreach (char c in Id)
			{
				if (c >= 'A' && c <= 'Z' || c >= 'a' && c <= 'z' || c >= '0' && c <= '9')
				{
					sb.Append(c);
					continue;
				}
				if (c == '!')
				{
					sb.Append("!x!");
					continue;
				}
				sb.Append('!');
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0:x4}", (ushort)c);
				sb.Append('!');
			}

			return sb.ToString();
		}

		/// <summary>
		/// DO NOT CHANGE THIS FUNCTION UNLESS CHANGING Import also.
		/// </summary>
		internal static string IdFromName(string SheetName, string Name)
		{
			// '_' is itself escaped by EscapeId, so the separator always marks where the sheet
			// part ends.
			return EscapeId(SheetName) + "_" + EscapeId(Name);
		}

		/// <summary>
		/// DO NOT CHANGE THIS FUNCTION UNLESS CHANGING Import also.
		/// </summary>
		internal static string IdFromCell(string SheetName, int r, int c)
		{
			// The column letters come from EncodeColumn and the row is written with invariant
			// digits, so the id does not depend on the current culture.
			return EscapeId(SheetName) + "_" + TCellAddress.EncodeColumn(c) + r.ToString(CultureInfo.InvariantCulture);
		}

		internal bool HasName(string SheetName, string Name)
		{
			// Name is the raw base name. Running it through IdFromName gives the same form that
			// TryGetLinkedName stored.
			return NameAnchors.Contains(IdFromName(SheetName, Name));
		}

		/// <summary>
		/// DO NOT CHANGE THIS FUNCTION UNLESS CHANGING Export also.
		/// </summary>
		internal bool TryGetLinkedName(ExcelFile xls, string textMark, out string nm, out string sheet)
		{
			sheet = "";
			nm = null;
			string baseName;
			// The text mark is split into an optional sheet and a base name, and a mark that fails
			// to parse yields false.
			if (!TCellAddress.TryParseSheet(textMark, out sheet, out baseName)) return false;

			TXlsNamedRange nr;
			if (string.IsNullOrEmpty(sheet))
			{
				// With no sheet prefix, the active sheet's local name is tried first and then the
				// workbook-level name under sheet index 0.
				nr = xls.GetNamedRange(baseName, 0, xls.ActiveSheet);
				if (nr == null) nr = xls.GetNamedRange(baseName, 0, 0); //Defined Names also consider workbook level defined names.
			}
			else
			{
				// With a sheet prefix, the sheet must exist and only that sheet's local names are
				// searched.
				int si = xls.GetSheetIndex(sheet, false);
				if (si < 1 || si > xls.SheetCount) return false;
				nr = xls.GetNamedRange(baseName, 0, si);
			}

			if (nr == null) return false;
			// Rejects names whose SheetIndex lies outside 1..SheetCount, so a name that refers to
			// no sheet gives no anchor.
			if (nr.SheetIndex < 1 || nr.SheetIndex > xls.SheetCount) return false;

			// The output sheet is the sheet the range lives on, which can differ from the prefix
			// or the active sheet.
			sheet = xls.GetSheetName(nr.SheetIndex);
			nm = IdFromName(sheet, baseName);
			return true;
		}
	}

	/// <summary>
	/// This Dictionary is a collection of tuples (SHEET, ROW, COL) -> Named Ranges associated to that place.
	/// </summary>
	internal class TNamedRangeCache : Dictionary<TOne3DCellRef, TXlsNamedRange[]>
	{
		public TNamedRangeCache()
		{
		}

		/// <summary>
		/// Builtin names and names with no sheet (SheetIndex &lt;= 0) are skipped. The rest are
		/// grouped by (sheet, top, left). Because the loop runs backwards, each cell's array lists
		/// names from higher to lower index.
		/// </summary>
		internal void CacheNames(ExcelFile xls)
		{
			for (int i = xls.NamedRangeCount; i > 0; i--)
			{
				var nr = xls.GetNamedRange(i);
				if (nr.BuiltIn || nr.SheetIndex <= 0) continue;

				var n = new TOne3DCellRef(nr.SheetIndex, nr.Top, nr.Left);
				TXlsNamedRange[] nra;
				if (TryGetValue(n, out nra))
				{
					Array.Resize(ref nra, nra.Length + 1);
					nra[nra.Length - 1] = nr;
					// Array.Resize makes a new array, so it must be stored back or the dictionary
					// keeps the old one.
					this[n] = nra;
				}
				else
				{
					this[n] = new TXlsNamedRange[1] { nr };
				}
			}
		}
	}
}
