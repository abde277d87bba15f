// Stands in for the members of FlexCel's absent core that the kept files of this part call
// (TCellRange.cs): ExcelFile, FlxConsts, FlxErr, FlxMessages, HashCoder, TFlxInsertMode and the
// A1 address bits of TCellAddress/TCellAddressHelper. Written from those callers; the full
// TCellAddress.cs and TCellAddressHelper.cs need the formula-token core and stay out.
using System;
using System.Text.RegularExpressions;

namespace FlexCel.Core
{
	/// <summary>
	/// A workbook; XlsFile (stubs/FlexCel) is the one the program opens.
	/// </summary>
	public abstract class ExcelFile
	{
		/// <summary>
		/// The sheet that reading and printing settings apply to, 1 based.
		/// </summary>
		public abstract int ActiveSheet { get; set; }
	}

	internal static class FlxConsts
	{
		/// <summary>Last row of an xlsx sheet, 0 based.</summary>
		internal const int Max_Rows = 1048575;
		/// <summary>Last column of an xlsx sheet, 0 based.</summary>
		internal const int Max_Columns = 16383;
	}

	internal enum FlxErr
	{
		ErrInvalidCellAddress
	}

	internal static class FlxMessages
	{
		internal static void ThrowException(FlxErr err, params object[] args)
		{
			throw new ArgumentException(err + ": " + string.Join(", ", args));
		}
	}

	internal static class HashCoder
	{
		internal static int GetHash(params int[] values)
		{
			int hash = 17;
			foreach (int v in values) hash = unchecked(hash * 31 + v);
			return hash;
		}
	}

	/// <summary>
	/// How cells move when a range is inserted.
	/// </summary>
	public enum TFlxInsertMode
	{
		ShiftDown,
		ShiftRight
	}

	/// <summary>
	/// A cell address, 1 based.
	/// </summary>
	public partial class TCellAddress
	{
		public int Row;
		public int Col;

		public TCellAddress(int aRow, int aCol)
		{
			Row = aRow;
			Col = aCol;
		}

		/// <summary>
		/// The address in A1 form, e.g. column 28 row 3 is "AB3".
		/// </summary>
		public string CellRef
		{
			get
			{
				string letters = "";
				for (int c = Col; c > 0; c = (c - 1) / 26) letters = (char)('A' + (c - 1) % 26) + letters;
				return letters + Row;
			}
		}
	}

	internal static partial class TCellAddressHelper
	{
		internal static void ParseAddress(ExcelFile Xls, string s, int activeSheet, out ExcelFile LocalXls, out string LocalXlsName,
			out int sheet1, out int sheet2, out int row1, out int col1, out int row2, out int col2)
		{
			if (!TryParseAddress(Xls, s, activeSheet, out LocalXls, out LocalXlsName, out sheet1, out sheet2, out row1, out col1, out row2, out col2))
				FlxMessages.ThrowException(FlxErr.ErrInvalidCellAddress, s);
		}

		/// <summary>
		/// Parses "A1" or "A1:C3" ($ allowed). A range without a sheet gives sheet1 = activeSheet
		/// and sheet2 = -1; a sheet part ("Sheet1!A1") is not read here and gives false.
		/// </summary>
		internal static bool TryParseAddress(ExcelFile Xls, string s, int activeSheet, out ExcelFile LocalXls, out string LocalXlsName,
			out int sheet1, out int sheet2, out int row1, out int col1, out int row2, out int col2)
		{
			LocalXls = Xls; LocalXlsName = null;
			sheet1 = activeSheet; sheet2 = -1;
			row2 = -1; col2 = -1;
			string[] cells = s.Split(':');
			if (!TryParseCell(cells[0], out row1, out col1) || cells.Length > 2) return false;
			if (cells.Length == 1) { row2 = row1; col2 = col1; return true; }
			return TryParseCell(cells[1], out row2, out col2);
		}

		private static bool TryParseCell(string s, out int row, out int col)
		{
			row = 0; col = 0;
			Match m = Regex.Match(s, @"^\$?([A-Za-z]{1,3})\$?([0-9]{1,7})$");
			if (!m.Success) return false;
			foreach (char c in m.Groups[1].Value.ToUpperInvariant()) col = col * 26 + c - 'A' + 1;
			row = int.Parse(m.Groups[2].Value);
			return row >= 1 && row <= FlxConsts.Max_Rows + 1 && col <= FlxConsts.Max_Columns + 1;
		}
	}
}
