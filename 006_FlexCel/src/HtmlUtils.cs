/*
 * Helpers for HTML export. They turn cell formats into CSS declarations, kept with an id and
 * ordered by that CSS text. They group merged cell ranges by column so any cell can be mapped to
 * its merged block. They hold image settings and the list of files written. They save images and
 * SVG output to files, ignoring sharing-violation errors on request. Callers build
 * TMergedCellsInColumn with Add before any GetRange lookup, because overlapping ranges are merged
 * as they are added.
 */
using System;
using FlexCel.Core;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Globalization; namespace FlexCel.Render{




#region TCachedFormat
	/// <summary>
	/// Pairs a numeric id with CSS rule text; CompareTo orders by that text alone, ignoring Id.
	/// </summary>
	internal struct TCachedFormat:IComparable
		{
		internal int Id;
		internal string Fmt;

		public TCachedFormat(ExcelFile xls, TFlxFormat aFmt, int aId, string fontStr, TUIColor BackgroundColor, double PageScale)
			{
			Id = aId;
			// GetCss emits only declarations with no braces, so the closing brace is appended here
			// and the selector and opening brace must precede Fmt when written. Passing true means
			// general alignment emits no text-align.
			Fmt = GetCss(xls, aFmt, fontStr, BackgroundColor, PageScale, true) + "}" + Environment.NewLine;
			}

		public TCachedFormat(int aId, string aFmt)
			{
			Id = aId;
			Fmt = aFmt;
			}

		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "float")]
		internal static string GetCss(ExcelFile xls, TFlxFormat fmt, string FontFamily, TUIColor BackgroundColor, double PageScale, bool SkipGeneralAlign)
		{
			StringBuilder css = new StringBuilder();

			// Gradient fills become background-image and solid fills use the foreground color.
			// With no fill, a background is written only when no BackgroundColor was given. Any
			// other pattern is drawn as its plain background color.
			if (fmt.FillPattern.Pattern == TFlxPattern.Gradient)
				WriteBkgGradient(xls, fmt.FillPattern.Gradient, css, BackgroundColor);
			else if (fmt.FillPattern.Pattern == TFlxPattern.Solid)
				WriteBkg(xls, fmt.FillPattern.FgColor, css, BackgroundColor);
			else if (fmt.FillPattern.Pattern == TFlxPattern.None)
			{
				if (BackgroundColor.IsEmpty) WriteBkg(xls, TExcelColor.Automatic, css, BackgroundColor);
			}
			else
				WriteBkg(xls, fmt.FillPattern.BgColor, css, BackgroundColor);

			WriteLn(css, "color:" + THtmlEngine.GetColor(xls, fmt.Font.Color, Colors.Black) + ";");

			// Size20 is in twentieths of a point, so 220 * 0.05 = 11pt, and a PageScale of 1.5
			// gives 16.5pt. G9 with the invariant culture keeps a dot as the decimal separator.
			css.Append("font-size:");css.Append((fmt.Font.Size20 * .05 * PageScale).ToString("G9", CultureInfo.InvariantCulture));WriteLn(css, "pt;");
			string fontWeight = (fmt.Font.Style & TFlxFontStyles.Bold) != 0? "bold": "normal";
			WriteLn(css, "font-weight:" + fontWeight + ";");
			string fontStyle = (fmt.Font.Style & TFlxFontStyles.Italic) != 0? "italic": "normal";
			WriteLn(css, "font-style:" + fontStyle + ";");

			WriteLn(css, "font-family:" + FontFamily + ";");
			string align = GetAlignFromFormat(fmt, false);
			// Skipping general alignment lets the browser align it; otherwise GetAlignFromFormat
			// would map general to left.
			if (!SkipGeneralAlign || fmt.HAlignment != THFlxAlignment.general)
				WriteLn(css, "text-align:" + align + ";");
			// Any vertical alignment other than top, center or bottom falls back to top.
			string valign = "top";
			switch (fmt.VAlignment)
			{
				case  TVFlxAlignment.top : valign = "top"; break;
				case  TVFlxAlignment.center : valign = "middle"; break;
				case TVFlxAlignment.bottom : valign = "bottom"; break;
			}
			WriteLn(css, "vertical-align:" + valign + ";");
			string nowrap = fmt.WillWrap? "normal": "nowrap";
			WriteLn(css, "white-space:" + nowrap + ";");

			return css.ToString();
		}


		/// <summary>
		/// Fill, justify and distributed give "justify" except for text formats; text formats, and
		/// general, give "left".
		/// </summary>
		public static string GetAlignFromFormat(TFlxFormat fmt, bool IsTextFormat)
		{
			string align = "left";
			switch (fmt.HAlignment)
			{
				case THFlxAlignment.general: break;
				case  THFlxAlignment.left: align = "left"; break;
				case THFlxAlignment.center : 
				case THFlxAlignment.center_across_selection : align = "center"; break;
				case THFlxAlignment.right: align = "right"; break;
				case  THFlxAlignment.fill: 
				case THFlxAlignment.justify : 
				case THFlxAlignment.distributed : 
					// The break runs whether or not the if matched, so text formats keep "left".
					if (!IsTextFormat) align = "justify" ; break; //No justify for text formats.
			}
			return align;
		}

		private static void WriteBkg(ExcelFile xls, TExcelColor CellColor, StringBuilder css, TUIColor BackgroundColor)
		{
			// ToColor resolves automatic colors against BackgroundColor; an empty result writes no
			// declaration.
			TUIColor cellColor = CellColor.ToColor(xls, BackgroundColor);

			if (cellColor.IsEmpty) return;
			WriteLn(css, "background-color:" + THtmlColors.GetColor(cellColor) + ";");
		}

		private static string GetStops(ExcelFile xls, TGradientStop[] lgStops, TUIColor BackgroundColor)
		{
			string ret = "";
			if (lgStops == null) return ret;

			foreach (TGradientStop stop in lgStops)
			{
				TUIColor stopColor = stop.Color.ToColor(xls, BackgroundColor);
				// Each stop starts with ", " so it can follow the angle or position directly.
				// Position is a fraction, so 0.25 becomes "25%". A null stop array yields an empty
				// string.
				ret = ret + ", " + THtmlColors.GetColor(stopColor) + " " + (stop.Position * 100).ToString(CultureInfo.InvariantCulture) + "%";
			}
			return ret;
		}


		public static string GetBkgGradient(ExcelFile xls, TExcelGradient Gradient, TUIColor BackgroundColor)
		{
			if (Gradient == null) return "";
			if (Gradient.GradientType == TGradientType.Linear)
			{
				TExcelLinearGradient ln = (TExcelLinearGradient)Gradient;
				// Adding 90 maps a rotation of 0 to CSS 90deg, which runs left to right; 45
				// becomes 135deg.
				return "linear-gradient(" + (90 + ln.RotationAngle).ToString(CultureInfo.InvariantCulture) + "deg" + GetStops(xls, ln.Stops, BackgroundColor) + ");";
			}
			else if (Gradient.GradientType == TGradientType.Rectangular)
			{
				TExcelRectangularGradient rg = (TExcelRectangularGradient)Gradient;
				// Left and Top are fractions turned into percentages, so 0.5 and 0.5 give "50%
				// 50%".
				return "radial-gradient(" + (rg.Left * 100).ToString(CultureInfo.InvariantCulture) + "% " + (rg.Top * 100).ToString(CultureInfo.InvariantCulture) + "%" + GetStops(xls, rg.Stops, BackgroundColor) + ");";
			}
			//super, super simplified	

			return "";
		}
		private static void WriteBkgGradient(ExcelFile xls, TExcelGradient Gradient, StringBuilder css, TUIColor BackgroundColor)
		{
			string fillFormat = GetBkgGradient(xls, Gradient, BackgroundColor);
			if (string.IsNullOrEmpty(fillFormat)) return;

			WriteLn(css, "background-image:" + fillFormat + ";");
		}


		private static void WriteLn(StringBuilder css, string s)
		{
			css.Append(s);
			css.Append(Environment.NewLine);
		}

		#region IComparable Members

		public int CompareTo(object obj)
		{
			TCachedFormat other;
			if (!FlxUtils.IsValType(obj, out other)) return 1;

			// Ordinal comparison of the CSS text; an object that is not a TCachedFormat sorts
			// before this one.
			return string.Compare(this.Fmt, other.Fmt, StringComparison.Ordinal);
		}

		#endregion

	}
#endregion


	#region TMergedRange


	/// <summary>
	/// Indexes merged ranges under every column they span. Each column keeps its ranges merged so
	/// they don't overlap by rows.
	/// </summary>
	internal class TMergedCellsInColumn
	{
		internal Dictionary<int, TColumnRangeData> Columns;

		internal TMergedCellsInColumn()
		{
			Columns = new Dictionary<int, TColumnRangeData>();
		}

		internal void Add(int r1, int c1, int r2, int c2)
		{
			if (r2 < r1 || c2 < c1)
				return; //should never happen, but let's not break due to bad values

			// Single cells are ignored, so GetRange returns them as one-cell ranges by default.
			if (r1 == r2 && c1 == c2) return; //only interested in merged ranges.

			TOneRangeData RangeToAdd = new TOneRangeData(r1, c1, r2, c2);
			MixAndAddRange(RangeToAdd);
		}

		private bool TryGetValue(int c, out TColumnRangeData col)
		{
			return Columns.TryGetValue(c, out col);
		}

		/// <summary>
		/// Adding to one column can enlarge RangeToAdd through the ref, including its columns. The
		/// pass repeats over the new column span until the range stops changing. Example: with
		/// A1:B2 stored, adding B2:C3 grows to A1:C3 in column B and is stored in C. A second pass
		/// merges column A, and a third pass finds no change.
		/// </summary>
		private void MixAndAddRange(TOneRangeData RangeToAdd)
		{
			TOneRangeData oldrange;
			do
			{
				oldrange = RangeToAdd;

				//No need to handle it as a matrix, all cells in a single column are adjacent.
				for (int i = RangeToAdd.c1; i <= RangeToAdd.c2; i++)
				{
					TColumnRangeData col;
					if (!TryGetValue(i, out col))
					{
						col = new TColumnRangeData();
						Columns.Add(i, col);
					}
					col.MixAndAddRanges(ref RangeToAdd);
				}
			} while (oldrange != RangeToAdd); //after adding to each column some rows will be mixed up and we need to start again.
		}

		/// <summary>
		/// A column with no stored ranges means the cell is not merged.
		/// </summary>
		internal TXlsCellRange GetRange(int r, int c)
		{
			TColumnRangeData col;
			if (!TryGetValue(c, out col)) return new TXlsCellRange(r, c, r, c);
			return col.GetRange(r, c);
		}


	}

	/// <summary>
	/// Ranges for one column, sorted by r1 (TOneRangeData compares only r1), with no two entries
	/// sharing a row.
	/// </summary>
	internal class TColumnRangeData
	{
		private readonly List<TOneRangeData> FList;

		internal TColumnRangeData()
		{
			FList = new List<TOneRangeData>();
		}

		/// <summary>
		/// Grows range to the union of every stored entry whose rows overlap it. The caller sees
		/// that growth through the ref.
		/// </summary>
		internal void MixAndAddRanges(ref TOneRangeData range)
		{

			if (FList.Count == 0)
			{
				FList.Add(range);
				return;
			}

			int NewItemIndex = 0;
			// When r1 is not found, ~index is the insertion point, and scanning starts one entry
			// before it because that entry may reach down into the new rows. When r1 is found,
			// that entry always overlaps, so NewItemIndex 0 is never used for an insert.
			int index = FList.BinarySearch(range);
			//We could also use the Lower and Upper bound as this is sorted,
			//but this is fairly quick to do, and we need to test for overlap, so we need to check from lower-1 to upper+1 anyway.
			if (index < 0)
			{
				NewItemIndex = ~index;
				index = NewItemIndex - 1;
				if (index < 0) index = 0;
			}
			int indexToUseForReplace = -1;
			int i = index;
			while (i < FList.Count)
			{
				TOneRangeData elem = FList[i];
				// On row overlap the union replaces the first overlapping slot. Later overlapping
				// entries are removed, and i stays put because the next entry shifts into it.
				if (elem.r1 <= range.r2 && elem.r2 >= range.r1)
				{
					range.r1 = Math.Min(elem.r1, range.r1);
					range.r2 = Math.Max(elem.r2, range.r2);
					range.c1 = Math.Min(elem.c1, range.c1);
					range.c2 = Math.Max(elem.c2, range.c2);
					if (indexToUseForReplace < 0) indexToUseForReplace = i;
					FList[indexToUseForReplace] = range;
					if (indexToUseForReplace == i) i++; else
						FList.RemoveAt(i);
				}
				else
				{
					// The entry before the start point may miss without ending the search. Any
					// later miss means no further entry can overlap, so the range is inserted
					// unless it was already merged.
					if (i != index) //we compared one before this.
					{
						if (indexToUseForReplace < 0)
							FList.Insert(NewItemIndex, range);
						return;
					}
					i++;
				}
			}

			// The end of the list was reached; insert only if nothing was merged.
			if (indexToUseForReplace < 0)
				FList.Insert(NewItemIndex, range);
			return;
		}

		/// <summary>
		/// Finds the last entry whose r1 is at or before r, then checks it and the next two for a
		/// row match. The column is taken as covered because the list belongs to one column.
		/// </summary>
		internal TXlsCellRange GetRange(int r, int c)
		{
			// The column value is irrelevant because CompareTo looks only at r1.
			TOneRangeData cellRange = new TOneRangeData(r, 0, r, 0); //Only the row is used in the search.

			int index = FList.BinarySearch(cellRange);
			if (index < 0)
			{
				index = ~index - 1;
				if (index < 0) index = 0;
			}

			for (int i = index; i <= index + 2; i++)
			{
				TXlsCellRange res = CheckRangeAt(r, i);
				if (res != null) return res;
			}
			return new TXlsCellRange(r, c, r, c);

		}

		private TXlsCellRange CheckRangeAt(int r, int index)
		{
			if (index >= FList.Count) return null;
			TOneRangeData rowData = FList[index];
			if (rowData.r1 <= r && rowData.r2 >= r) return new TXlsCellRange(rowData.r1, rowData.c1, rowData.r2, rowData.c2);
			return null;
		}
	}

	/// <summary>
	/// Row and column bounds of one merged range. Ordering uses r1 only, while Equals and ==
	/// compare all four bounds, as the merge loop's stop test needs.
	/// </summary>
	internal struct TOneRangeData: IComparable
	{
		internal int r1;
		internal int r2;
		internal int c1;
		internal int c2;

		public TOneRangeData(int aR1, int aC1, int aR2, int aC2)
		{
			r1 = aR1;
			c1 = aC1;
			r2 = aR2;
			c2 = aC2;
		}

		public int CompareTo(object obj)
		{
			TOneRangeData o;
			if (!FlxUtils.IsValType(obj, out o)) return 1;

			//comparing rows first allow to find the element by searching only the rows.
			return r1.CompareTo(o.r1);
		}

		public override bool Equals(object obj)
		{
			TOneRangeData o;
			if (!FlxUtils.IsValType(obj, out o)) return false;
			return this == o;
		}

		public override int GetHashCode()
		{
			return HashCoder.GetHash(r1, c1, r2, c2);
		}

		public static bool operator == (TOneRangeData o1, TOneRangeData o2)
		{
			return o1.r1 == o2.r1 && o1.r2 == o2.r2 && o1.c1 == o2.c1 && o1.c2 == o2.c2;
		}

		public static bool operator != (TOneRangeData o1, TOneRangeData o2)
		{
			return !(o1 == o2);
		}

	}


	#endregion

	#region TImageProps


	/// <summary>
	/// Image output settings; Clone copies each field into a new instance, and ImageBackground
	/// starts empty.
	/// </summary>
	internal class TImageProps
		{
		internal double ImageResolution;
		internal TUISmoothingMode SmoothingMode;
		internal TUIInterpolationMode InterpolationMode;
		internal bool AntiAliased;
		internal TImageNaming ImageNaming;
		internal TUIColor ImageBackground;
		internal bool RasterizeSVGImages;
		internal bool EmbedImages;

		internal TImageProps()
			{
			ImageBackground = TUIColor.Empty;
			}

		public object Clone()
			{
			TImageProps img = new TImageProps();
			img.ImageResolution = this.ImageResolution;
			img.SmoothingMode = this.SmoothingMode;
			img.InterpolationMode = this.InterpolationMode;
			img.AntiAliased = this.AntiAliased;
			img.ImageNaming = this.ImageNaming;
			img.ImageBackground = this.ImageBackground;
			img.RasterizeSVGImages = this.RasterizeSVGImages;
			img.EmbedImages = this.EmbedImages;
			return img;
			}
		}

	internal class TImageInformation
		{
		[Borrower]
		internal TImageProps Props;
		internal THtmlImageFormat SavedImagesFormat;

		/// <summary>
		/// Stores the given props reference together with the image format.
		/// </summary>
		internal TImageInformation(TImageProps aProps, THtmlImageFormat aSavedImagesFormat)
			{
			Props = aProps;
			SavedImagesFormat = aSavedImagesFormat;
			}
		}
	#endregion

	#region TGeneratedFiles

	///<summary>
	/// Lists all the files generated when rendering a html page.
	///</summary>
	public class TGeneratedFiles
	{
		/// <summary>
		/// GetHtmlFiles, GetImageFiles and GetCssFiles return copies made with ToArray, so callers
		/// cannot alter these lists.
		/// </summary>
		private List<string> FHtmlFiles;
		private List<string> FImageFiles;
		private List<string> FCssFiles;

		internal TGeneratedFiles()
		{
			Clear();
		}

		///<summary>
		/// Returns a list of the html files generated when saving a xls to multiple html pages.
		///</summary>
		public string[] GetHtmlFiles()
		{
			return FHtmlFiles.ToArray();
		}

		///<summary>
		/// Returns a list of the image files generated when saving a xls to a multiple file formats.
		///</summary>
		public string[] GetImageFiles()
		{
			return FImageFiles.ToArray();
		}

		///<summary>
		/// Returns a list of the css files generated when saving a xls to multiple file formats.
		///</summary>
		public string[] GetCssFiles()
		{
			return FCssFiles.ToArray();
		}

		public void Clear()
		{
			FHtmlFiles = new List<string>();
			FImageFiles = new List<string>();
			FCssFiles = new List<string>(1);
		}

		internal void AddHtml(string FileName)
		{
			FHtmlFiles.Add(FileName);
		}

		internal void AddImage(string Image)
		{
			FImageFiles.Add(Image);
		}

		internal void AddCss(string Css)
		{
			FCssFiles.Add(Css);
		}

		/// <summary>
		/// File types other than Html, Css and Image are not recorded.
		/// </summary>
		internal void Add(string FileName, THtmlFileType FileType)
		{
			switch (FileType)
			{
				case THtmlFileType.Html:
					AddHtml(FileName);
					break;
				case THtmlFileType.Css:
					AddCss(FileName);
					break;
				case THtmlFileType.Image:
					AddImage(FileName);
					break;
			}
		}
	}
	#endregion

	#region ImageContainer
	/// <summary>
	/// Disposes Img only when created with aNeedsDispose. Dispose then clears Img, so a second call
	/// does nothing.
	/// </summary>
	internal class ImageContainer : IDisposable
	{
		private readonly bool NeedsDispose;
		internal TUIImage Img;

		internal ImageContainer(TUIImage aImg, bool aNeedsDispose)
		{
			Img = aImg;
			NeedsDispose = aNeedsDispose;
		}

		public void Dispose()
		{
			if (NeedsDispose && Img != null) Img.Dispose();
			Img = null;
			GC.SuppressFinalize(this);
		}

	}
	#endregion

	#region TSaveSV
	/// <summary>
	/// Opens the target file and lets a subclass write to it through InternalSave. Sharing
	/// violations during opening can be logged instead of thrown.
	/// </summary>
	internal abstract class TSaveAndHandleSharingViolation
	{

		protected abstract void InternalSave(Stream f);

		internal void Save(bool IgnoreSharingViolations, bool AllowOverwritingFiles, string FileName)
		{
			bool NoRethrow = false;
			try
			{

				// Without overwriting, CreateNew throws if the file exists. That error is not a
				// sharing violation, so CheckRethrow makes it rethrow.
				FileMode fileMode = FileMode.CreateNew;
				if (AllowOverwritingFiles)
				{
					fileMode = FileMode.Create;
				}

				using (var f = new System.IO.FileStream(FileName, fileMode, FileAccess.Write, FileShare.Read))
				{
					// Set once the file is open, so an IOException raised while writing is always
					// rethrown; only failures to open can be ignored.
					NoRethrow = true;
					InternalSave(f);
				}
			}
			catch (IOException ex)
			{
				// Sharing violations are only ignored when the caller asked for it.
				if (!IgnoreSharingViolations) throw;
				if (NoRethrow) throw;

				// The HRESULT can't be examined without unmanaged permissions, so the error is
				// rethrown.
				if (!FlxUtils.HasUnmanagedPermissions()) throw;

				if (CheckRethrow(ex)) throw;

				// An ignored violation leaves the file unwritten and is only reported through the
				// trace.
				if (FlexCelTrace.HasListeners) FlexCelTrace.Write(new THtmlSaveSharingViolationError(ex.Message, FileName));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SecuritySafeCritical]
		internal static bool CheckRethrow(IOException ex)
		{
			// Stays 0 if reading the HRESULT throws SecurityException. Since 0 is not the
			// sharing-violation code, the method returns true and the caller rethrows.
			int HResult = 0;
			try
			{
				HResult = System.Runtime.InteropServices.Marshal.GetHRForException(ex);
			}
			catch (SecurityException)
			{
			}


			const int ERROR_SHARING_VIOLATION = unchecked((int)0x80070020);
			if (HResult != ERROR_SHARING_VIOLATION) return true;
			return false;
		}
	}

	/// <summary>
	/// Saves an image it does not own or dispose, in the format mapped from ImgFormat.
	/// </summary>
	internal class TSaveImageSV : TSaveAndHandleSharingViolation
		{
			[Borrower]
			private readonly TUIImage Img;
			private readonly THtmlImageFormat ImgFormat;

			internal TSaveImageSV(TUIImage aImg, THtmlImageFormat aImgFormat)
				: base()
			{
				Img = aImg;
				ImgFormat = aImgFormat;
			}

			protected override void InternalSave(Stream f)
			{
				Img.Save(f, THtmlEngine.GetImageFormat(ImgFormat));
			}

		}

		/// <summary>
		/// Delegates the writing of SVG content to the supplied action.
		/// </summary>
		internal class TSaveSVGSV : TSaveAndHandleSharingViolation
		{
			private readonly Action<Stream> SVGSave;

			internal TSaveSVGSV(Action<Stream> aSVGSave)
				: base()
			{
				SVGSave = aSVGSave;
			}

			protected override void InternalSave(Stream f)
			{
				SVGSave(f);
			}

		}
	#endregion
}
