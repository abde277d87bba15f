/*
 * Interprets the raw external-sheet strings stored in a file. Each entry classifies its string as
 * a local sheet, an add-in or a file reference, and extracts a file name and a sheet name from it.
 * The list wraps these checks with an index test: an out-of-range index counts as a local
 * reference, not an add-in, and gives empty names.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace FlexCel.XlsAdapter
{
	internal class TExternSheetInFileEntry
	{
		private readonly string FSheetName;
		internal TExternSheetInFileEntry(string aSheetName)
		{
			FSheetName = aSheetName;
		}

		/// <summary>
		/// Checks if this entry points to a sheet in this document.
		/// </summary>
		internal bool IsRefToLocalSheet()
		{
			// Null, empty and one-character strings count as local. A longer string is local only
			// if it starts with "[]", so "[]" gives true and "[x" gives false.
			if (FSheetName == null || FSheetName.Length == 0 || FSheetName.Length == 1) return true;
			return (FSheetName[0] == '[' && FSheetName[1] == ']');
		}

		internal bool IsAddin()
		{
			if (FSheetName == null || FSheetName.Length < 2) return false;
			// The string must start with "[[" and contain "]]" at index 2 or later. For example,
			// "[[x]]" gives true and "[[" gives false.
			return (FSheetName[0] == '[' && FSheetName[1] == '[' && FSheetName.IndexOf("]]") >= 2);
		}

		/// <summary>
        /// Gets the filename that points to this stream.
		/// </summary>
		internal string FileName()
		{
            if (string.IsNullOrEmpty(FSheetName)) return "";
			if (FSheetName[0] < 128) 
				return FSheetName.Substring(1);
			return FSheetName;
		}

		/// <summary>
        /// Gets the sheetname that points to this stream
		/// </summary>
		internal string SheetName()
		{
			if (FSheetName == null || FSheetName.Length <= 1) return "";
			// Strips the directory and the extension from the file name, so a prefix followed by
			// "dir/Book.xls" gives "Book".
			return Path.GetFileNameWithoutExtension(FileName());
		}
	}

	internal class TExternSheetInFileList: List<TExternSheetInFileEntry>
	{
		private bool InBounds(int ExternalSheetIndex) {return ExternalSheetIndex >= 0 && ExternalSheetIndex < Count;}
		internal bool IsAddin(int ExternalSheetIndex)
		{
			if (!InBounds(ExternalSheetIndex)) return false;
			return this[ExternalSheetIndex].IsAddin();
		}

		internal bool IsRefToLocalSheet(int ExternalSheetIndex)
		{
			if (!InBounds(ExternalSheetIndex)) return true;
			return this[ExternalSheetIndex].IsRefToLocalSheet();
		}

		internal string FileName(int ExternalSheetIndex)
		{
			if (!InBounds(ExternalSheetIndex)) return "";
			return this[ExternalSheetIndex].FileName();
		}

		internal string SheetName(int ExternalSheetIndex)
		{
			if (!InBounds(ExternalSheetIndex)) return "";
			return this[ExternalSheetIndex].SheetName();
		}

       public TExternSheetInFileList()
        {
        }
    }
}
