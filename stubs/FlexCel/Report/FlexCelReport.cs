// Stands in for the public part of FlexCel's FlexCelReport (the template report engine; part 006 holds only
// internal fragments of it), over ClosedXML, with the members the program calls: value tags <#Name> take the
// values of SetValue; a row band (a defined name __Table__ over whole rows, or _Table_ over a range) is
// repeated once per row of the table added under that name, its tags <#Table.Field> filled; rows are
// inserted below the band, so cells and formulas below shift. After a sheet's bands,
// AfterGenerateSheetBand hands on a BandOrganizer (006) holding them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using ClosedXML.Excel;
using FlexCel.Core;
using FlexCel.LiveTable;

namespace FlexCel.Report
{
	public class FlexCelReport : Component
	{
		private static readonly Regex BandName = new Regex("^(__|_)(.+?)\\1$");
		private static readonly Regex Tag = new Regex("<#([^<>]*)>");

		private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, Func<TTable>> tables = new Dictionary<string, Func<TTable>>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Raised after the bands of a sheet are filled, with the sheet's BandOrganizer.
		/// </summary>
		public event BandDefinitionEventHandler AfterGenerateSheetBand;

		/// <param name="aAllowOverwritingFiles">Kept for the callers; the report writes to the stream it is given.</param>
		public FlexCelReport(bool aAllowOverwritingFiles)
		{
		}

		public void SetValue(string name, object value)
		{
			values[name] = value;
		}

		public void AddTable<T>(string tableName, IEnumerable<T> table)
		{
			tables[tableName] = () =>
			{
				List<T> rows = table.ToList();
				return new TTable(rows.Count, row => field =>
					(typeof(T).GetProperty(field, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)
					?? throw new ArgumentException("Table " + tableName + " has no field " + field)).GetValue(rows[row]));
			};
		}

		public void AddTable(string tableName, VirtualDataTable table)
		{
			tables[tableName] = () =>
			{
				VirtualDataTableState state = table.CreateState(null, new TMasterDetailLink[0], null);
				return new TTable(state.RowCount, row =>
				{
					if (row > 0) state.MoveNext();
					state.Position = row;
					return field =>
					{
						int column = table.GetColumn(field);
						if (column < 0) throw new ArgumentException("Table " + tableName + " has no field " + field);
						return state.GetValue(column);
					};
				});
			};
		}

		public void ClearTables()
		{
			tables.Clear();
		}

		public void Run(Stream templateStream, Stream outStream)
		{
			using (XLWorkbook workbook = new XLWorkbook(templateStream))
			{
				List<IXLDefinedName> names = workbook.DefinedNames.Concat(workbook.Worksheets.SelectMany(s => s.DefinedNames)).ToList();
				foreach (IXLWorksheet sheet in workbook.Worksheets)
				{
					TXlsCellRange original = UsedRange(sheet);
					List<LiveTable.LiveTable> liveTables = names
						.Where(n => BandName.IsMatch(n.Name) && n.Ranges.Any(r => r.Worksheet == sheet))
						.Select(n => new { Name = n, Template = BandRange(sheet, n) }).OrderBy(b => b.Template.Top).ToList()
						.Select(b => FillBand(sheet, b.Name, b.Template)).ToList();
					foreach (IXLCell cell in sheet.CellsUsed()) FillTags(cell, null, null);
					if (liveTables.Count == 0) continue;
					BandOrganizer organizer = new BandOrganizer(original, UsedRange(sheet), sheet.Position);
					liveTables.ForEach(organizer.AddTable);
					AfterGenerateSheetBand?.Invoke(this, new BandEventArgs(organizer));
				}
				workbook.SaveAs(outStream);
			}
		}

		/// <summary>
		/// Repeats the band's rows once per row of its table (none when the table is empty) and fills them.
		/// </summary>
		private LiveTable.LiveTable FillBand(IXLWorksheet sheet, IXLDefinedName name, TXlsCellRange template)
		{
			string tableName = BandName.Match(name.Name).Groups[2].Value;
			if (!tables.TryGetValue(tableName, out Func<TTable> createTable))
				throw new ArgumentException("The template's band " + name.Name + " names no table added to the report.");
			TTable table = createTable();
			TXlsCellRange band = BandRange(sheet, name);
			int top = band.Top, left = band.Left, bottom = band.Bottom, right = band.Right, height = band.RowCount;
			bool fullRows = name.Name.StartsWith("__");
			if (table.Count == 0)
			{
				if (fullRows) sheet.Rows(top, bottom).Delete();
				else sheet.Range(top, left, bottom, right).Delete(XLShiftDeletedCells.ShiftCellsUp);
			}
			else if (table.Count > 1)
			{
				if (fullRows) sheet.Row(bottom).InsertRowsBelow((table.Count - 1) * height);
				else sheet.Range(top, left, bottom, right).InsertRowsBelow((table.Count - 1) * height);
				for (int row = 1; row < table.Count; row++) sheet.Range(top, left, bottom, right).CopyTo(sheet.Cell(top + row * height, left));
			}
			for (int row = 0; row < table.Count; row++)
			{
				Func<string, object> record = table.Record(row);
				int rowTop = top + row * height;
				foreach (IXLCell cell in sheet.Range(rowTop, left, rowTop + height - 1, right).CellsUsed()) FillTags(cell, tableName, record);
			}
			LiveTable.LiveTable liveTable = new LiveTable.LiveTable(template,
				new TXlsCellRange(top, left, top + table.Count * height - 1, right));
			liveTable.SetDataTableData(table.Count * height, right - left + 1, fullRows ? BandType.FullRowType : BandType.Other, tableName);
			return liveTable;
		}

		/// <summary>
		/// A cell that is one tag takes the value itself (a number stays a number); tags within text are
		/// replaced by the value's text.
		/// </summary>
		private void FillTags(IXLCell cell, string tableName, Func<string, object> record)
		{
			if (cell.HasFormula || !cell.Value.IsText) return;
			string text = cell.GetText();
			MatchCollection tags = Tag.Matches(text);
			if (tags.Count == 0) return;
			if (tags.Count == 1 && tags[0].Length == text.Length)
				SetCell(cell, TagValue(tags[0].Groups[1].Value, tableName, record));
			else
				cell.Value = Tag.Replace(text, m => Convert.ToString(TagValue(m.Groups[1].Value, tableName, record), CultureInfo.CurrentCulture));
		}

		private object TagValue(string tag, string tableName, Func<string, object> record)
		{
			int dot = tag.IndexOf('.');
			if (record != null && dot > 0 && string.Equals(tag.Substring(0, dot), tableName, StringComparison.OrdinalIgnoreCase))
				return record(tag.Substring(dot + 1));
			if (values.TryGetValue(tag, out object value)) return value;
			throw new ArgumentException("The template's tag <#" + tag + "> names no value set and no table of its band.");
		}

		private static void SetCell(IXLCell cell, object value)
		{
			if (value is Image image)
			{
				MemoryStream picture = new MemoryStream();
				image.Save(picture, ImageFormat.Png);
				picture.Position = 0;
				cell.Worksheet.AddPicture(picture).MoveTo(cell);
				value = null;
			}
			cell.Value = XLCellValue.FromObject(value, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Where a band stands now: the rows of its name, over the sheet's used columns for a __Table__ band.
		/// </summary>
		private static TXlsCellRange BandRange(IXLWorksheet sheet, IXLDefinedName name)
		{
			IXLRangeAddress address = name.Ranges.First(r => r.Worksheet == sheet).RangeAddress;
			bool fullRows = name.Name.StartsWith("__");
			return new TXlsCellRange(address.FirstAddress.RowNumber, fullRows ? 1 : address.FirstAddress.ColumnNumber,
				address.LastAddress.RowNumber, fullRows ? (sheet.LastColumnUsed()?.ColumnNumber() ?? 1) : address.LastAddress.ColumnNumber);
		}

		private static TXlsCellRange UsedRange(IXLWorksheet sheet)
		{
			IXLRange used = sheet.RangeUsed();
			if (used == null) return new TXlsCellRange();
			return new TXlsCellRange(used.RangeAddress.FirstAddress.RowNumber, used.RangeAddress.FirstAddress.ColumnNumber,
				used.RangeAddress.LastAddress.RowNumber, used.RangeAddress.LastAddress.ColumnNumber);
		}

		/// <summary>
		/// A table as the report reads it: its row count, and a row's field values by name.
		/// </summary>
		private sealed class TTable
		{
			internal readonly int Count;
			internal readonly Func<int, Func<string, object>> Record;

			internal TTable(int count, Func<int, Func<string, object>> record)
			{
				Count = count;
				Record = record;
			}
		}
	}
}
