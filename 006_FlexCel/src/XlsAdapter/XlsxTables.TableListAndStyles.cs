/*
 * Keeps the data for worksheet tables and adjusts it when a sheet is edited. Each TXlsxTable
 * stores its cell range in the inherited R1..C2 fields, along with per-column data, style
 * references and filter state, and reshapes them when rows or columns are inserted, deleted or
 * copied. TXlsxTableList holds the tables of one sheet, finds the table that covers a cell, and
 * removes or renames tables while keeping a TXlsxTableCache in step. The cache is keyed
 * case-insensitively by display name, makes names unique and hands out ids. BuiltinTableStyles
 * loads preset styles once from a compressed embedded XML resource, and ModifyFormat looks up a
 * style among the workbook's own styles before those presets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using FlexCel.Core;

namespace FlexCel.XlsAdapter;

internal partial class TXlsxTable : TExcelRange
{
	internal string Comment;
	internal int Id;
	internal string DisplayName;
	internal string Name;
	/// <summary>
	/// Set to the source DisplayName in CloneTable before the cache can change it, so FindCopiedTo
	/// can map an old name to the copied name.
	/// </summary>
	public string OriginalName;
	internal TTableType TableType;
	internal int HeaderRowCount;
	internal bool InsertRow;
	internal bool InsertRowShift;
	/// <summary>
	/// Counts only while TotalsRowShown is true, as TotalsRowRealCount and InTotals show.
	/// </summary>
	internal int TotalsRowCount;
	internal bool TotalsRowShown;
	internal bool IsPublished;
	/// <summary>
	/// These DXF ids are indices into a DXF list, and CloneTable remaps them through
	/// SheetInfo.CopyDXF.
	/// </summary>
	internal int HeaderRowDxfId;
	internal int DataDxfId;
	internal int TotalsRowDxfId;
	internal int HeaderRowBorderDxfId;
	internal int TableBorderDxfId;
	internal int TotalsRowBorderDxfId;
	internal string HeaderRowCellStyle;
	internal string DataCellStyle;
	internal string TotalsRowCellStyle;
	internal int ConnectionId;
	internal TFutureStorage FutureStorage;
	internal TTableStyleInfo StyleInfo;
	internal TXlsxAutoFilter AutoFilter;
	internal TXlsxSortState SortState;
	internal TXlsxQueryTable QueryTable;
	internal TXlsxTableColumnList Columns = new();
		/// <summary>
		/// Guid of the sheet that owns the table; TXlsxTableCache.GetSheet returns it by table
		/// name.
		/// </summary>
		internal Guid SheetID;

// Methods
public TXlsxTable() {}

/// <summary>
/// Stores the range in the inherited corner fields, which GetRange turns back into a range.
/// </summary>
internal void SetRef(TXlsCellRange CellRange)
{
	base.R1 = CellRange.Top;
	base.C1 = CellRange.Left;
	base.R2 = CellRange.Bottom;
	base.C2 = CellRange.Right;
}

internal TXlsCellRange GetRange() => new(base.R1, base.C1, base.R2, base.C2);

internal void AddColumn(TXlsxTableColumn TableColumn) { Columns.Add(TableColumn); }

/// <summary>
/// For example, TotalsRowCount 1 with TotalsRowShown false gives 0.
/// </summary>
internal int TotalsRowRealCount => TotalsRowShown ? TotalsRowCount : 0;

/// <summary>
/// Copies the table shifted by the offsets into the destination workbook and registers it in that
/// workbook's cache. CopyTo follows this with AdaptCloneTable, which gives the clone its own column
/// list.
/// </summary>
public TXlsxTable CloneTable(TSheetInfo SheetInfo, int RowOffset, int ColOffset)
{
			TXlsxTableCache TableCache = SheetInfo.DestGlobals.TableCache;

	TXlsxTable xtable = (TXlsxTable)base.Clone();
	xtable.FutureStorage = TFutureStorage.Clone(FutureStorage);
	if (StyleInfo != null) xtable.StyleInfo = StyleInfo.Clone();
	if (AutoFilter != null) xtable.AutoFilter = AutoFilter.Clone(RowOffset, ColOffset);
	if (SortState != null) xtable.SortState = SortState.Clone();
	if (QueryTable != null) xtable.QueryTable = QueryTable.Clone();
	xtable.HeaderRowDxfId = SheetInfo.CopyDXF(this.HeaderRowDxfId);
	xtable.DataDxfId = SheetInfo.CopyDXF(this.DataDxfId);
	xtable.TotalsRowDxfId = SheetInfo.CopyDXF(this.TotalsRowDxfId);
	xtable.HeaderRowBorderDxfId = SheetInfo.CopyDXF(this.HeaderRowBorderDxfId);
	xtable.TableBorderDxfId = SheetInfo.CopyDXF(this.TableBorderDxfId);
	xtable.TotalsRowBorderDxfId = SheetInfo.CopyDXF(this.TotalsRowBorderDxfId);
	// The checked arithmetic makes an offset that overflows int throw OverflowException instead of
	// wrapping.
	xtable.C1 = checked(xtable.C1 + ColOffset);
	xtable.C2 = checked(xtable.C2 + ColOffset);
	xtable.R1 = checked(xtable.R1 + RowOffset);
	xtable.R2 = checked(xtable.R2 + RowOffset);
	xtable.SheetID = SheetInfo.DestSheet.SheetID;
	xtable.OriginalName = xtable.DisplayName;
	// Add may change DisplayName to a unique one when the name is already a table or defined name
	// in the destination.
	TableCache.Add(xtable, SheetInfo.DestGlobals.Names.HasName);
	xtable.Name = xtable.DisplayName;
	// The Id is assigned after Add, so Add first raises MaxId to the source Id and GetNextId then
	// returns one more than the highest id seen.
	xtable.Id = TableCache.GetNextId();
	return xtable;
}

/// <summary>
/// Replaces the column list with clones of SourceTable's columns, passing along the same offsets
/// and source range.
/// </summary>
public void AdaptCloneTable(TSheetInfo SheetInfo, int RowOffset, int ColOffset, TXlsCellRange SourceRange, TXlsxTable SourceTable)
{
	Columns = new TXlsxTableColumnList();
	for (int i = 0; i < SourceTable.Columns.Count; i++)
	{
		Columns.Add(SourceTable.Columns[i].Clone(SheetInfo, RowOffset, ColOffset, SourceRange, false));
	}
}

public void ArrangeInsert(TSheetInfo SheetInfo)
{
	for (int i = 0; i < Columns.Count; i++)
	{
		Columns[i].ArrangeInsert(SheetInfo);
	}
}


/// <summary>
/// When the deleted range covers the whole table, only IsEmpty is set and the caller removes the
/// table. Otherwise the deletion is handled as an insertion of negative size.
/// </summary>
public void DeleteRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo, out bool IsEmpty)
{
	if (R1 >= CellRange.Top && R2 <= CellRange.Bottom && C1 >= CellRange.Left && C2 <= CellRange.Right)
	{ IsEmpty = true; return;}
			// Negating int.MinValue inside this checked block throws instead of wrapping.
			checked
	{
		ArrangeInsertRange(CellRange, -aRowCount, -aColCount, SheetInfo);
	}
		IsEmpty = false;
}

/// <summary>
/// Moves or resizes the table and its autofilter for the insertion, then grows or shrinks Columns
/// to the new width before each column adjusts itself.
/// </summary>
public void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
{
	TXlsCellRange aRange = GetRange();
	TRangeManipulator.ArrangeInsertRange(aRange, CellRange, aRowCount, aColCount, true);
	SetRef(aRange);
	if (AutoFilter != null) TRangeManipulator.ArrangeInsertRange(AutoFilter.Ref, CellRange, aRowCount, aColCount, false);

	// The table lost columns; removes them starting at the first deleted column, counted from the
	// table's new left edge. A deletion starting left of C1 starts at the first column.
	if (aRange.ColCount < Columns.Count)
	{
		int ind0 = Math.Max(0, CellRange.Left - C1);
		// The number removed equals the lost width; for example, 5 columns shrunk to 3 removes 2
		// columns starting at ind0.
		int ind1 = checked(Columns.Count - aRange.ColCount);
		Columns.RemoveRange(ind0, ind1);
	}
	else if (aRange.ColCount > Columns.Count)
	{
		// ind0 is the insertion point relative to the table, and new columns are cloned from the
		// column just before it.
		int ind0 = CellRange.Left - C1;
		// The first new id comes from CalcNewId and is incremented for each added column, so the
		// added ids do not repeat.
		int id = Columns.CalcNewId();

		while(Columns.Count < aRange.ColCount)
		{
			TXlsxTableColumn tc = Columns[checked(ind0 - 1)].Clone(SheetInfo, 0,0, new TXlsCellRange(), true);
			tc.Name = Columns.UniqueName(id);
			tc.Id = id;
			id = checked(id + 1);
			// ind0 is advanced after each insert so the new columns keep their left-to-right
			// order.
			Columns.Insert(ind0, tc);
			ind0 = checked(ind0 + 1);
		}
	}

	for (int i = 0; i < Columns.Count; i++)
	{
		Columns[i].ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
	}
}

/// <summary>
/// Uses the same containment test as the whole-table case in DeleteRange.
/// </summary>
public bool Inside(TXlsCellRange SourceRange)
{
	return R1 >= SourceRange.Top && R2 <= SourceRange.Bottom && C1 >= SourceRange.Left && C2 <= SourceRange.Right;
}

public void UpdateDeletedRanges(TDeletedRanges DeletedRanges)
{
	for (int i = 0; i < Columns.Count; i++)
	{
		Columns[i].UpdateDeletedRanges(DeletedRanges);
	}
}

/// <summary>
/// Maps each member to its counterpart one to one, with Variance becoming Var. Any other value
/// throws ArgumentOutOfRangeException.
/// </summary>
private TTotalsRowFunction ToTableFunction(TTableTotalsRowFunction totalsRowFunction)
{
	switch (totalsRowFunction)
	{ 
		case TTableTotalsRowFunction.None:
			return TTotalsRowFunction.None;
		case TTableTotalsRowFunction.Sum:
			return TTotalsRowFunction.Sum;
		case TTableTotalsRowFunction.Min:
			return TTotalsRowFunction.Min;
		case TTableTotalsRowFunction.Max:
			return TTotalsRowFunction.Max;
		case TTableTotalsRowFunction.Average:
			return TTotalsRowFunction.Average;
		case TTableTotalsRowFunction.Count:
			return TTotalsRowFunction.Count;
		case TTableTotalsRowFunction.CountNums:
			return TTotalsRowFunction.CountNums;
		case TTableTotalsRowFunction.StdDev:
			return TTotalsRowFunction.StdDev;
		case TTableTotalsRowFunction.Variance:
			return TTotalsRowFunction.Var;
		case TTableTotalsRowFunction.Custom:
			return TTotalsRowFunction.Custom;
		default:
			throw new ArgumentOutOfRangeException("TXlsxTable.ToTableFunction:", totalsRowFunction, null);
	} 
}

private TTableFormula? ToTableFormula(TTableTotalFormula Formula, ICellList CellList)
{
	// Returns null when either argument is null; otherwise the formula text is rendered against
	// CellList.
	if (Formula == null || CellList == null) return null;

	return new TTableFormula(Formula.GetText(CellList), Formula.IsArray);
}

/// <summary>
/// Builds a new table from a public definition. The name is validated first, so an invalid name
/// throws before anything is created.
/// </summary>
public static TXlsxTable FromTableDefinition(ExcelFile xls, TTableDefinition Table, int aId, Guid aSheetID, TCellList Cells)
{
	TXlsxTable.ValidateTableName(Table.Name);
	TXlsCellRange aRange = Table.Range.Dec();
	TXlsxTable ret = new();
	ret.DisplayName = Table.Name;
	ret.Name = Table.Name;
	ret.SetRef(aRange);
	ret.Id = aId;
	ret.SheetID = aSheetID;
	ret.Comment = Table.Comment;
	ret.StyleInfo = TTableStyleInfo.FromTableStyle(Table.Style);
	// Header and totals counts are only ever 0 or 1 here.
	ret.HeaderRowCount = Table.HasHeaderRow ? 1 : 0;
	ret.TotalsRowCount = Table.HasTotalsRow ? 1 : 0;
	ret.TotalsRowShown = Table.HasTotalsRow;
	if (Table.HasAutofilter)
	{
		ret.AutoFilter = new TXlsxAutoFilter();
		// The filter leaves out the totals row; for example, a range over rows 0..10 with totals
		// gets a filter over rows 0..9.
		ret.AutoFilter.Ref = Table.HasTotalsRow? new TXlsCellRange(aRange.Top, aRange.Left, checked(aRange.Bottom - 1), aRange.Right) : (TXlsCellRange)aRange.Clone();
	}
	
	// All DXF ids start at 0.
	ret.ConnectionId = 0;
	ret.DataDxfId = 0;
	ret.HeaderRowBorderDxfId = 0;
	ret.HeaderRowDxfId = 0;
	ret.TableBorderDxfId = 0;
	ret.TotalsRowBorderDxfId = 0;
	ret.TotalsRowDxfId = 0;
	ret.Columns.UpdateColumns(xls, ret, Table, Cells, false);

	return ret;
}

/// <summary>
/// Rejects names that are not valid range names, and also valid names that would be read as a cell
/// reference.
/// </summary>
public static void ValidateTableName(string name)
{
	bool isCellReference;
	if (!TXlsNamedRange.IsValidRangeName(name, out isCellReference) || isCellReference)
		XlsMessages.ThrowException(XlsErr.ErrInvalidRangeName, name);
}

/// <summary>
/// Reapplies a definition to an existing table, keeping its Name, Id, SheetID and DXF ids.
/// AutoFilter is cleared first so that a definition without an autofilter removes it.
/// </summary>
public void SetFromTableDefinition(ExcelFile xls, TTableDefinition Table, TCellList Cells)
{
	TXlsCellRange aRange = Table.Range.Dec();
	SetRef(aRange);
	Comment = Table.Comment;
	StyleInfo = TTableStyleInfo.FromTableStyle(Table.Style);
	HeaderRowCount = Table.HasHeaderRow ? 1 : 0;
	TotalsRowCount = Table.HasTotalsRow ? 1 : 0;
	TotalsRowShown = Table.HasTotalsRow;
	AutoFilter = null;
	if (Table.HasAutofilter)
	{
		AutoFilter = new TXlsxAutoFilter();
		AutoFilter.Ref = Table.HasTotalsRow? new TXlsCellRange(aRange.Top, aRange.Left, checked(aRange.Bottom - 1), aRange.Right) : (TXlsCellRange)aRange.Clone();
	}

	Columns.UpdateColumns(xls, this, Table, Cells, false);
}

/// <summary>
/// Returns null when StyleInfo.Name is null, when no style has that name, or when ApplyTableStyle
/// leaves the result unset. StyleInfo itself must not be null.
/// </summary>
internal TFlxFormat ModifyFormat(ExcelFile xls, int row, int col, TFlxFormat format, TWorkbookGlobals globals)
{
	TXlsxTableStyleRecord tablestyle = null;
	TDXFRecordList DXFList = globals.DXF;
	if (StyleInfo.Name != null)
	{
		// Workbook styles are searched first, so a workbook style with the same name as a preset
		// wins.
		if (!globals.XlsxTableStyles.TryGetValue(StyleInfo.Name, out tablestyle))
		{
			// A preset brings its own DXF list in place of globals.DXF, because the DXF indices in
			// a preset's elements point into that list.
			if (!BuiltinTableStyles.TryGetValue(StyleInfo.Name, out tablestyle, out DXFList))
			{ 
				tablestyle = null;
			}
		}
	}

	// A null result means the format was left unchanged; EnsureResultFormat creates the copy only
	// when something is applied.
	TFlxFormat ResultFormat = null;

	if (tablestyle != null)
	{
		ApplyTableStyle(globals, row, col, ref ResultFormat, format, tablestyle, DXFList);
	}

	return ResultFormat;
}

private bool InTotals(int row)
{
	// With R2=10 and TotalsRowCount 1, only row 10 passes (10 > 9).
	return TotalsRowShown && row > R2 - TotalsRowCount;
}

private bool InHeader(int row)
{
		// With HeaderRowCount 0 this is false for every row inside the table.
		return row < R1 + HeaderRowCount;
}

/// <summary>
/// Finds where col falls in the repeating column-stripe pattern; a missing stripe element counts as
/// size 1. For example, C1=2 with sizes 1 and 2 gives col 6 a c of (6-2)%3 = 1.
/// </summary>
private void CalcRelativeCol(int col, TXlsxTableStyleRecord tablestyle, out int stripe1Size, out int stripe2Size, out int c)
{
	TXlsxTableStyleElementRecord  firstColumnStyle = tablestyle.Element(TTableStyleType.FirstColumnStripe);
	TXlsxTableStyleElementRecord  secondColumnStyle = tablestyle.Element(TTableStyleType.SecondColumnStripe);
	stripe1Size = firstColumnStyle != null ? firstColumnStyle.Size : 1;
	stripe2Size = secondColumnStyle != null ? secondColumnStyle.Size : 1;
	c = checked((col - C1) % (stripe1Size + stripe2Size));
}

private void CalcRelativeRow(int row, TXlsxTableStyleRecord tablestyle, out int stripe1Size, out int stripe2Size, out int r)
{
	TXlsxTableStyleElementRecord  firstRowStyle = tablestyle.Element(TTableStyleType.FirstRowStripe);
	TXlsxTableStyleElementRecord  secondRowStyle = tablestyle.Element(TTableStyleType.SecondRowStripe);
	stripe1Size = firstRowStyle != null ? firstRowStyle.Size : 1;
	stripe2Size = secondRowStyle != null ? secondRowStyle.Size : 1;
	// Header rows are skipped; with R1=0, one header row and sizes 1 and 1, row 3 gives (3-0-1)%2
	// = 0.
	r = checked((row - R1 - HeaderRowCount) % (stripe1Size + stripe2Size));
}

private void ApplyOneTableStyle(TTableCorners Corners, TWorkbookGlobals globals, TTableStyleType elem, ref TFlxFormat ResultFormat, TFlxFormat format, TXlsxTableStyleRecord tablestyle, TDXFRecordList DXFList)
{
	TXlsxTableStyleElementRecord TableStyle = tablestyle.Element(elem);

	// The element is skipped when it is missing or when its DXF index is outside DXFList.
	if (TableStyle != null && TableStyle.DXF >= 0 && TableStyle.DXF < DXFList.Count)
	{
		ApplyTableDxf(Corners, globals, ref ResultFormat, format, DXFList[TableStyle.DXF]);
	}
}

private static void EnsureResultFormat(ref TFlxFormat ResultFormat, TFlxFormat format)
{
	// The clone is made on the first change, so the caller's format is never modified.
	if (ResultFormat == null) ResultFormat = (TFlxFormat)format.Clone();
}

private static bool IsNormalFontColor(TWorkbookGlobals globals, TExcelColor color)
{
	// A color counts as normal when it equals the font color of the first cell XF.
	int FontIx = globals.CellXF[0].FontIndex;
	TFontRecord OrigFontRecord = globals.Fonts.GetFontRecord(FontIx);
	return OrigFontRecord.Color == color;
}

private static void ApplyOneBorder(ref TFlxOneBorder origBorder, ref TFlxOneBorder border, TFlxOneBorder dxfBorder)
{
	// A DXF border is used only where the original border has no style, so borders already in the
	// cell stay.
	if (origBorder.Style == TFlxBorderStyle.None)
	{ 
		border.Style = dxfBorder.Style;
		border.Color = dxfBorder.Color;
	}
}

/// <summary>
/// Passes the rename to every column so each can update whatever refers to oldName.
/// </summary>
public void ArrangeRenameTable(string oldName, string newName)
{
	for (int i = 0; i < Columns.Count; i++)
	{
		Columns[i].ArrangeRenameTable(oldName, newName);
	}
}

public void UpdateStructRefs(ExcelFile xls)
{
	for (int i = 0; i < Columns.Count; i++)
	{
		// Converts each column's temporary formulas, with this table given as context.
		Columns[i].ConvertTmpFormulas(xls, this);
	}
}}

/// <summary>
/// Holds one preset style together with the DXF list that its elements index into.
/// </summary>
internal class TBuiltinTableStyle
{
	internal readonly TXlsxTableStyleRecordList TableStyles = new();
	internal readonly TDXFRecordList DXFList = new();
}

internal class BuiltinTableStyles
{
	/// <summary>
	/// Filled by a static initializer on first use of the class, so a failure while reading
	/// surfaces as TypeInitializationException.
	/// </summary>
	internal static readonly Dictionary<string, TBuiltinTableStyle> TableStyleList = ReadTableStyles();

	private static Dictionary<string, TBuiltinTableStyle> ReadTableStyles()
	{
		Dictionary<string, TBuiltinTableStyle> Styles = new(StringComparer.OrdinalIgnoreCase);

		using Stream s = GetPresetStream();
		using TOpenXmlReader XlsxReader = TOpenXmlReader.CreateFromSimpleStream(s, true);
		TBaseXlsxRecordLoader LoaderInstance = TXlsxRecordLoaderFactory.Instance.CreateClass(XlsxReader, null);
		XlsxReader.DefaultNamespace = "";
		XlsxReader.NextTag();
		Debug.Assert(XlsxReader.RecordName() == "tableStyles", XlsxReader.RecordName());
		// The raw name of the root element marks where the loop over styles ends.
		string rnum0 = XlsxReader.RecordRawName();

		if (XlsxReader.NextTag() == false) FlxMessages.ThrowException(FlxErr.ErrBadXlsx);
		while (!XlsxReader.AtEndElement(rnum0))
		{
			// Each child element is named after its style and holds a dxfs block followed by a
			// tableStyles block containing exactly one style.
			string StyleName = XlsxReader.RecordRawName();
			if (XlsxReader.NextTag() == false) FlxMessages.ThrowException(FlxErr.ErrBadXlsx);

			Debug.Assert(XlsxReader.RecordName() == "dxfs", XlsxReader.RecordName());
			TBuiltinTableStyle TableStyle = new();
			// Dictionary.Add throws ArgumentException if two presets share a name, compared
			// case-insensitively.
			Styles.Add(StyleName, TableStyle);
			LoaderInstance.ReadDxfs(TableStyle.DXFList);

			Debug.Assert(XlsxReader.RecordName() == "tableStyles", XlsxReader.RecordName());

			LoaderInstance.ReadTableStyles(TableStyle.TableStyles, 1);
			Debug.Assert(TableStyle.TableStyles.Count == 1);

			if (XlsxReader.NextTag() == false) FlxMessages.ThrowException(FlxErr.ErrBadXlsx);
		}

		return Styles;
	}

	private static Stream GetPresetStream()
	{
		Stream s = AssemblyHelper.GetFlexCelAssembly().GetManifestResourceStream("FlexCel.Resources.presetTableStyles.xml.gzip");
		if (s == null) FlxMessages.ThrowException(FlxErr.ErrBadXlsx);
		// leaveOpen is false, so disposing the GZipStream also disposes the resource stream.
		return new GZipStream(s, CompressionMode.Decompress, false);
	}

//Searches only by name.
	internal static bool TryGetValue(string name, out TXlsxTableStyleRecord tablestyle, out TDXFRecordList dXFList)
	{
		TBuiltinTableStyle Style;
		if (!TableStyleList.TryGetValue(name, out Style))
		{
			tablestyle = null;
			dXFList = null;
			return false;
		}

		// Each preset holds a single style, so index 0 is that style.
		tablestyle = Style.TableStyles[0];
		dXFList = Style.DXFList;
		return true;
	}
}

internal class TXlsxTableList
{
private readonly List<TXlsxTable> FList = new();

internal void AddTable(TXlsxTable aTable) { FList.Add(aTable); }

public int Count => FList.Count;

public TXlsxTable this[int index] => FList[index];

internal void CopyTo(TXlsxTableList XlsxTables, TSheetInfo SheetInfo)
{
	for (int i = 0; i < Count; i++)
	{
		XlsxTables.AddTable(FList[i].CloneTable(SheetInfo, 0, 0));
		// Last is the clone just added, which now receives its own columns.
		XlsxTables.Last.AdaptCloneTable(SheetInfo, 0, 0, new TXlsCellRange(), FList[i]);
	}

	//This must be done after all tables are added
	for (int i = 0; i < Count; i++)
	{
		XlsxTables[i].ArrangeInsert(SheetInfo);
	}
}

public TXlsxTable Last => FList[FList.Count - 1];

internal string FindTableName(int aRow, int aCol)
{
	TXlsxTable aTable = FindTable(aRow, aCol);
	// Returns an empty string when no table covers the cell.
	if (aTable == null) return "";
	return aTable.Name;
}

internal TXlsxTable FindTable(int aRow, int aCol)
{
	// Returns the first table in list order whose range contains the cell.
	for (int i = 0; i < Count; i++)
		if (FList[i].Contains(aRow, aCol)) return FList[i];
	return null;
}

public void Clear(TXlsxTableCache TableCache)
{
	// Removes each name from the cache before the list is emptied, so the cache does not keep
	// entries for tables that are gone.
	for (int i = 0; i < Count; i++)
		TableCache.Remove(FList[i].DisplayName);
	FList.Clear();
}

/// <summary>
/// Returns OrigName unchanged when no table in this list was copied from it.
/// </summary>
public string FindCopiedTo(string OrigName)
{
	for (int i = 0; i < FList.Count; i++)
	{
		if (FList[i].OriginalName == OrigName) return FList[i].DisplayName;
	}
	return OrigName;
}

public void DeleteRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
{
	// The loop runs backwards so that removing a table does not shift the tables still to be
	// visited. Removals use the source workbook's cache.
	for (int i = Count - 1; i >= 0; i--)
	{
		bool IsEmpty;
		FList[i].DeleteRange(CellRange, aRowCount, aColCount, SheetInfo, out IsEmpty);
		if (IsEmpty)
		{
			RemoveTable(i, SheetInfo.SourceGlobals.TableCache);
		}
	}
}

private void RemoveTable(int index, TXlsxTableCache TableCache)
{
	TableCache.Remove(FList[index].DisplayName);
	FList.RemoveAt(index);
}

internal void RemoveTable(string aName, TXlsxTableCache TableCache)
{
	for (int i = 0; i < Count; i++)
	{
		// The name comparison here is an exact, case-sensitive ==; if nothing matches,
		// ErrTableNotFound is thrown.
		if (FList[i].DisplayName == aName) { RemoveTable(i, TableCache); return; }
	}
	FlxMessages.ThrowException(FlxErr.ErrTableNotFound, aName);
}

internal void RenameTable(string existingName, ref string newName, TXlsxTableCache TableCache, Func<string, bool> IsDefinedName)
{
	// Validation is skipped when the new name differs from the old one only in case.
	if (string.Equals(existingName, newName, StringComparison.OrdinalIgnoreCase) == false)
	{
		TXlsxTable.ValidateTableName(newName);
	}
	DoRenameTable(existingName, newName);
	// The cache may change newName to a unique name, and the ref parameter returns that final name
	// to the caller.
	TableCache.Rename(existingName, ref newName, IsDefinedName);
}

private void DoRenameTable(string existingName, string newName)
{
	for (int i = 0; i < Count; i++)
	{
		if (string.Equals(FList[i].DisplayName, existingName, StringComparison.OrdinalIgnoreCase))
		{
			FList[i].Name = newName;
			FList[i].DisplayName = FList[i].Name;
			return;
		}
	}
	FlxMessages.ThrowException(FlxErr.ErrTableNotFound, existingName);
}

public void UpdateDeletedRanges(TDeletedRanges DeletedRanges)
{
	int maxCount = FList.Count;
	for (int t = 0; t < maxCount; t++)
	{
		FList[t].UpdateDeletedRanges(DeletedRanges);
	}
}

internal TFlxFormat ModifyFormat(ExcelFile xls, TFlxFormat format, int aRow, int aCol, TWorkbookGlobals globals)
{
	TXlsxTable aTable = FindTable(aRow, aCol);
	// Returns null when no table covers the cell.
	if (aTable == null) return null;
	return  aTable.ModifyFormat(xls, aRow, aCol, format, globals);
}

public void ArrangeRenameTable(string oldName, string newName)
{
	for (int i = 0; i < FList.Count; i++)
	{
		FList[i].ArrangeRenameTable(oldName, newName);
	}
}

}

internal partial class TXlsxTableCache
{
	/// <summary>
	/// Highest table id seen so far; GetNextId returns one more than it.
	/// </summary>
	private int MaxId = 0;
	/// <summary>
	/// Sorted case-insensitively, so names that differ only in case collide, and names sharing a
	/// root can be found by scanning the keys next to each other.
	/// </summary>
	private readonly SortedList<string, TXlsxTable> FList = new(StringComparer.OrdinalIgnoreCase);


	public int Count => FList.Count;

	/// <summary>
	/// Returns DisplayName0 unchanged when it is neither a table in the cache nor a defined name.
	/// On a defined-name clash it tries DisplayName0 plus a number. On a clash with a table it
	/// splits the name into a root and an id, takes the highest id among the sorted neighbours with
	/// the same root, and returns root + (id+1).
	/// </summary>
	private string GetNewName(string DisplayName0, Func<string, bool> IsDefinedName)
	{
		string n = DisplayName0;
		int index;

		while(true)
		{
			index = FList.IndexOfKey(n);

			if (index >= 0)
			{
				// The name is already a table, so control leaves the loop for the numbered-suffix
				// path.
				break;
			}

			if (IsDefinedName == null || IsDefinedName(n) == false)
			{
				return n;
			}

			n = DisplayName0 + checked(GetMaxIdWithoutRepeatedName(IsDefinedName, DisplayName0, 0) + 1).ToString(CultureInfo.InvariantCulture);
		}


		string RootName;
		long id;
		SplitName(n, out RootName, out id);
		// Scans forward and then backward from the clashing key and stops at the first key whose
		// root differs.
		for (int i = index + 1; i < FList.Count; i++)
		{
			if (!CalcId(i, RootName, ref id)) break;
		}
		for (int i = index - 1; i >= 0; i--)
		{
			if (!CalcId(i, RootName, ref id)) break;
		}
		id = GetMaxIdWithoutRepeatedName(IsDefinedName, RootName, id);

		return RootName + checked(id + 1).ToString(CultureInfo.InvariantCulture);
	}

	private bool CalcId(int i, string root, ref long id)
	{
		string OtherRootName;
		long OtherId;

		SplitName(FList.Keys[i], out OtherRootName, out OtherId);
		// A different root returns false, which ends the scan in that direction.
		if (!string.Equals(OtherRootName, root, StringComparison.OrdinalIgnoreCase)) return false;
		if (OtherId > id) id = OtherId;
		return true;
	}
	
	/// <summary>
	/// Increments MaxId under checked arithmetic, so overflow throws OverflowException.
	/// </summary>
	public int GetNextId() { checked { MaxId = MaxId + 1; } return MaxId; }

	public void UpdateMaxId(int newMaxId)
	{
		if (newMaxId > MaxId) MaxId = newMaxId;
	}

	public void Add(TXlsxTable Table, Func<string, bool> IsDefinedName)
	{
		// The name is made unique first, so SortedList.Add does not receive a duplicate key.
		Table.DisplayName = GetNewName(Table.DisplayName, IsDefinedName);
		Table.Name = Table.DisplayName;
		FList.Add(Table.DisplayName, Table);
		if (Table.Id > MaxId) MaxId = Table.Id;
	}

	public void Remove(string DisplayName)
	{
		// A missing name is ignored.
		bool ret = FList.Remove(DisplayName);
	}

	public int GetId(string TableName)
	{
		// Returns the table's position in sorted order, or -1 when absent; the position changes as
		// tables are added or removed.
		return FList.IndexOfKey(TableName);
	}

	public bool Contains(string TableName)
	{
		return FList.ContainsKey(TableName);
	}

	public bool TryGetTable(string TableName, out TXlsxTable Table)
	{
		return FList.TryGetValue(TableName, out Table);
	}

	public Guid GetSheet(string TableName)
	{
		TXlsxTable tbl;
		// Throws ErrTableNotFound when no table has that name.
		if (!FList.TryGetValue(TableName, out tbl)) FlxMessages.ThrowException(FlxErr.ErrTableNotFound, TableName);
		return tbl.SheetID;
	}

	internal void Rename(string existingName, ref string newName, Func<string, bool> IsDefinedName)
	{
		TXlsxTable t;
		if (!FList.TryGetValue(existingName, out t)) FlxMessages.ThrowException(FlxErr.ErrTableNotFound, existingName);
		// The old key is removed before GetNewName runs, so a rename to the same name, or a change
		// of case only, does not collide with the table itself.
		bool Removed = FList.Remove(existingName);
		newName = GetNewName(newName, IsDefinedName);
		t.Name = newName;
		t.DisplayName = t.Name;
		FList.Add(t.Name, t);
	}
}
