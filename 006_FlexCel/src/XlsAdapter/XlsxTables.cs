/*
 * Models the table definitions stored in xlsx files: each column's name, id, cell styles,
 * totals-row settings and formulas, plus the ordered list that builds those columns from worksheet
 * cells. UpdateColumns goes through each column of the table range. It reads header names from row
 * R1 and totals from row R2, and fills gaps from an optional template definition through
 * AddColumn. Formulas first arrive as text in the *Tmp fields, and ConvertTmpFormulas parses them
 * once the table's sheet can be resolved. After that, clone, sheet-insert, deleted-range and
 * rename operations pass the parsed tokens on to TTokenManipulator.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;
using FlexCel.XlsAdapter.MultipleStream;

namespace FlexCel.XlsAdapter
{
	#region TTableTotalFormula
	/// <summary>
	/// A parsed formula plus its array flag; Tokens may be null, and IsEmpty treats a null list and
	/// an empty list alike.
	/// </summary>
	internal class TTableTotalFormula
	{
		public readonly TParsedTokenList Tokens;
		public readonly bool IsArray;

		/// <param name="aTokens">Token list. Can be null</param>
		public TTableTotalFormula(TParsedTokenList aTokens, bool aIsArray)
		{
			Tokens = aTokens;
			IsArray = aIsArray;
		}

		public bool IsEmpty
		{
			get
			{
				return Tokens == null || Tokens.Count == 0;
			}
		}

		/// <summary>
		/// Builds a new formula whose references are shifted by RowOffset and ColOffset relative to
		/// SourceRange, with zero inserted rows and columns; a formula without tokens clones to one
		/// without tokens.
		/// </summary>
		public TTableTotalFormula Clone(TSheetInfo SheetInfo, int RowOffset, int ColOffset, TXlsCellRange SourceRange)
		{
			TParsedTokenList l = null;
			if (Tokens != null)
			{
				l = Tokens.Clone();
				// The shift is applied to l, the list handed to the new formula, not to this
				// formula's Tokens.
				TTokenManipulator.ArrangeInsertAndCopyRange(l, SourceRange, 0, 0, 0, 0, RowOffset, ColOffset, SheetInfo, true, null);
			}

			return new TTableTotalFormula(l, IsArray);
		}

		public void ArrangeInsert(TSheetInfo SheetInfo) 
		{
			TTokenManipulator.ArrangeInsertSheets(Tokens, SheetInfo);
		}

		public void UpdateDeletedRanges(TDeletedRanges DeletedRanges) 
		{
			TTokenManipulator.UpdateDeletedRanges(Tokens, DeletedRanges);
		}

		public void ArrangeRenameTable(string oldName, string newName)
		{
			if (Tokens != null) Tokens.ArrangeRenameTable(oldName, newName);
		}

		/// <summary>
		/// Returns "" when there are no tokens; otherwise renders the tokens relative to row 0,
		/// column 0, using the workbook globals reachable through CellList.
		/// </summary>
		public string GetText(ICellList CellList)
		{
			if (Tokens == null) return "";
			return TFormulaConvertInternalToText.AsString(Tokens, 0, 0, CellList, CellList.Globals, FlxConsts.Max_FormulaStringConstant, false, true, false, false, TWState.Empty);
		}
	}
	#endregion TTableTotalFormula

	#region TXlsxTableColumn
	/// <summary>
	/// One column of a table; the three DxfId fields use -1 as their default, and the two *Tmp
	/// fields keep formulas as text until ConvertTmpFormulas parses them.
	/// </summary>
	internal class TXlsxTableColumn
	{
		internal string DataCellStyle;
		internal int DataDxfId = -1;
		internal string HeaderRowCellStyle;
		internal int HeaderRowDxfId = -1;
		internal int Id;
		internal string Name;
		internal int QueryTableFieldId = -1;
		internal string TotalsRowCellStyle;
		internal int TotalsRowDxfId = -1;
		internal TTableTotalsRowFunction TotalsRowFunction;
		internal string TotalsRowLabel;
		internal string UniqueName;
		internal TTableTotalFormula TotalsRowFormula;
		internal TTableTotalFormula CalculatedColumnFormula;

		/// <summary>
		/// Pending text formulas; ConvertTmpFormulas sets them back to null after parsing so that a
		/// second call leaves the parsed formulas alone.
		/// </summary>
		internal TTableFormula? TotalsRowFormulaTmp;
		internal TTableFormula? CalculatedColumnFormulaTmp;


		internal TFutureStorage FutureStorage;
		internal TTableColumnXmlProp XmlProps;

		public TXlsxTableColumn()
		{

		}

		/// <summary>
		/// Copies the column for another place or sheet; without SheetInfo both formulas are
		/// dropped and the dxf ids are kept unchanged, and with it formulas are shifted and dxf ids
		/// go through SheetInfo.CopyDXF.
		/// </summary>
		public TXlsxTableColumn Clone(TSheetInfo SheetInfo, int RowOffset, int ColOffset, TXlsCellRange SourceRange, bool CloneTotalsRowFormula)
		{
			// MemberwiseClone copies references, so the following lines replace the formula,
			// FutureStorage and XmlProps references on the copy.
			TXlsxTableColumn tc = (TXlsxTableColumn)MemberwiseClone();
			if (SheetInfo == null)
			{
				tc.TotalsRowFormula = null;
				tc.CalculatedColumnFormula = null;
			}
			else
			{
				if (TotalsRowFormula != null) tc.TotalsRowFormula = TotalsRowFormula.Clone(SheetInfo, RowOffset, ColOffset, SourceRange);
				if (CalculatedColumnFormula != null) tc.CalculatedColumnFormula = CalculatedColumnFormula.Clone(SheetInfo, RowOffset, ColOffset, SourceRange);
			}
			tc.FutureStorage = TFutureStorage.Clone(FutureStorage);
			if (XmlProps != null) tc.XmlProps = XmlProps.Clone();

			if (SheetInfo != null)
			{
				tc.DataDxfId = SheetInfo.CopyDXF(DataDxfId);
				tc.HeaderRowDxfId = SheetInfo.CopyDXF(HeaderRowDxfId);
				tc.TotalsRowDxfId = SheetInfo.CopyDXF(TotalsRowDxfId);
			}
			return tc;
		}

		public void ArrangeInsert(TSheetInfo SheetInfo) 
		{
			if (TotalsRowFormula != null) TotalsRowFormula.ArrangeInsert(SheetInfo);
			if (CalculatedColumnFormula != null) CalculatedColumnFormula.ArrangeInsert(SheetInfo);
		}

		public void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo) 
		{
		}

		public void UpdateDeletedRanges(TDeletedRanges DeletedRanges) 
		{
			if (TotalsRowFormula != null) TotalsRowFormula.UpdateDeletedRanges(DeletedRanges);
			if (CalculatedColumnFormula != null) CalculatedColumnFormula.UpdateDeletedRanges(DeletedRanges);
		}

		public void ArrangeRenameTable(string oldName, string newName)
		{
			if (TotalsRowFormula != null) TotalsRowFormula.ArrangeRenameTable(oldName, newName);
			if (CalculatedColumnFormula != null) CalculatedColumnFormula.ArrangeRenameTable(oldName, newName);
		}

		/// <summary>
		/// Parses each pending formula against the sheet index looked up from Table.SheetID,
		/// keeping its IsArray flag, and clears the text version.
		/// </summary>
		public void ConvertTmpFormulas(ExcelFile xls, TXlsxTable Table)
		{
			if (CalculatedColumnFormulaTmp != null)
			{
				CalculatedColumnFormula = new TTableTotalFormula(GetTokens(xls, xls.GetSheetIndexFromID(Table.SheetID), CalculatedColumnFormulaTmp.Value.Formula), CalculatedColumnFormulaTmp.Value.IsArray);
				CalculatedColumnFormulaTmp = null;
			}
			if (TotalsRowFormulaTmp != null)
			{
				TotalsRowFormula = new TTableTotalFormula(GetTokens(xls, xls.GetSheetIndexFromID(Table.SheetID), TotalsRowFormulaTmp.Value.Formula), TotalsRowFormulaTmp.Value.IsArray);
				TotalsRowFormulaTmp = null;
			}
		}

		/// <summary>
		/// Runs the text-to-internal converter for WorkingSheet and returns the tokens it produced.
		/// </summary>
		private TParsedTokenList GetTokens(ExcelFile xls, int WorkingSheet, string valueFormula)
		{
			TFormulaConvertTextToInternal tfv = new TFormulaConvertTextToInternal(xls, WorkingSheet, false, valueFormula, true);
			tfv.Parse();
			return tfv.GetTokens();
		}
	}
	#endregion

	#region TTableStyleInfo
	/// <summary>
	/// Style name and stripe/first/last-column flags of a table, converted to and from the public
	/// TTableStyle.
	/// </summary>
	internal class TTableStyleInfo
	{
		internal string Name;
		internal bool ShowColumnStripes;
		internal bool ShowFirstColumn = false;
		internal bool ShowLastColumn = false;
		internal bool ShowRowStripes;

		public TTableStyleInfo()
		{
			
		}

		/// <summary>
		/// A shallow copy is enough here because every field is a bool or a string.
		/// </summary>
		public TTableStyleInfo Clone()
		{
			return (TTableStyleInfo)MemberwiseClone();
		}

		#region Conversions
		public TTableStyle ToTableStyle()
		{
			return new TTableStyle(Name, ShowColumnStripes, ShowFirstColumn, ShowLastColumn, ShowRowStripes);
		}

		public static TTableStyleInfo FromTableStyle(TTableStyle TableStyle)
		{
			TTableStyleInfo tsi = new TTableStyleInfo();
			tsi.Name = TableStyle.Name;
			tsi.ShowColumnStripes = TableStyle.ShowColumnStripes;
			tsi.ShowFirstColumn = TableStyle.ShowFirstColumn;
			tsi.ShowLastColumn = TableStyle.ShowLastColumn;
			tsi.ShowRowStripes = TableStyle.ShowRowStripes;

			return tsi;
		}
		#endregion Conversions
	}
	#endregion TTableStyleInfo

	#region TTableColumnXmlProp
	/// <summary>
	/// XML mapping data of a column; Clone copies FutureStorage separately so the copy gets its own
	/// storage object.
	/// </summary>
	internal class TTableColumnXmlProp
	{
		internal bool Denormalized;
		internal TFutureStorage FutureStorage;
		internal int MapId;
		internal string XmlDataType;
		internal string XPath;

		public TTableColumnXmlProp()
		{
		}

		public TTableColumnXmlProp Clone()
		{
			TTableColumnXmlProp a = (TTableColumnXmlProp)MemberwiseClone();
			a.FutureStorage = TFutureStorage.Clone(FutureStorage);
			return a;
		}

	}
	#endregion TTableColumnXmlProp

	#region TXlsxTableColumnList
	/// <summary>
	/// Ordered columns of one table; UpdateColumns keeps entry i paired with sheet column Table.C1
	/// + i.
	/// </summary>
	internal class TXlsxTableColumnList
	{
		private readonly List<TXlsxTableColumn> FList = new List<TXlsxTableColumn>();

        public TXlsxTableColumnList()
		{
		}

		public void Add(TXlsxTableColumn col)
		{
			FList.Add(col);
		}

		internal void Insert(int insCol, TXlsxTableColumn col)
		{
			FList.Insert(insCol, col);
		}

		internal void RemoveRange(int insCol, int aCount)
		{
			FList.RemoveRange(insCol, aCount);
		}

		public TXlsxTableColumn this[int index] 
		{
			get 
			{
				return FList[index];
			}
		}

		public int Count { get { return FList.Count; } }

		public void Clear()
		{
			FList.Clear();
		}

		/// <summary>
		/// With ClearExisting the list is rebuilt from scratch; otherwise it must already hold
		/// exactly C2 - C1 + 1 entries, which are updated in place, or ErrInvalidTableDefinition is
		/// thrown.
		/// </summary>
		public void UpdateColumns(ExcelFile xls, TXlsxTable Table, TTableDefinition OrigTable, TCellList Cells, bool ClearExisting)
		{
			if (ClearExisting)
			{
				Clear();
			}
			else
			{
				if (Count != Table.C2 - Table.C1 + 1) XlsMessages.ThrowException(XlsErr.ErrInvalidTableDefinition, Table.Name);
			}


			// Maps each header name, case-insensitively, to its cell reference so AddColumn
			// rejects duplicates such as "Sales" and "SALES".
			Dictionary<string, string> ColumnValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			if (Table != null)
			{
				for (int c = Table.C1; c <= Table.C2; c++)
				{
					TXlsxTableColumn col = null;
					if (Table.HeaderRowCount > 0)
					{
						object aValue; 
						int aXf; 
						TWState ws = new TWState();
						ws.IgnoreFormulaText = true;
						// Formula text is skipped; a rich string yields its plain Value, and any
						// non-string value yields a null name, which AddColumn rejects.
						Cells.GetValue(Table.R1, c, out aValue, out aXf, ref ws);
						string ColName = null;
						TRichString rs = aValue as TRichString;
						if (rs != null) ColName = rs.Value;
						else ColName = aValue as string;

						// A rebuilt list gets a fresh id; otherwise the id is the 1-based
						// position, e.g. C1 = 2 and c = 4 give 3. A template column overrides
						// either.
						int newId = ClearExisting ? CalcNewId() : c - Table.C1 + 1;
						TTableFormula? colCalcFormula = null;
						string dataCellStyle = "";
						TTableFormula? colTotalFormula = null;
						TTotalsRowFunction colTotalFunction = TTotalsRowFunction.None;
						string colTotalLabel = "";
						string colTotalCellStyle = "";

						// Template data is used only when the template has a column at this
						// position.
						if (OrigTable != null && c - Table.C1 < OrigTable.ColumnCount) //if they r diff, the actual fields will be corrected later.
						{
							TTableColumnDefinition ocol = OrigTable.ColumnFromPos(c - Table.C1);
							//recover data from template
							newId = ocol.Id;
							colCalcFormula = ocol.CalculatedColumnFormula;
							dataCellStyle = ocol.DataCellStyle;
							colTotalFormula = ocol.TotalsRowFormula;
							colTotalFunction = ocol.TotalsRowFunction;
							colTotalLabel = ocol.TotalsRowLabel;
							colTotalCellStyle = ocol.TotalsRowCellStyle;
						}

						col = AddColumn(Table, ClearExisting, ColumnValues, c, ColName, newId, colCalcFormula, dataCellStyle, colTotalFormula, colTotalFunction, colTotalLabel, colTotalCellStyle);
					}
					else
					{
						// Without a header row, columns come only from the template, which must
						// cover this position or ErrInvalidTableDefinition is thrown.
						if (OrigTable != null)
						{
							//get data from template
							if (c - Table.C1 >= OrigTable.ColumnCount) XlsMessages.ThrowException(XlsErr.ErrInvalidTableDefinition, Table.Name);
							TTableColumnDefinition ocol = OrigTable.ColumnFromPos(c - Table.C1);
							col = AddColumn(Table, ClearExisting, ColumnValues, c, ocol.Name, ocol.Id, ocol.CalculatedColumnFormula, ocol.DataCellStyle, ocol.TotalsRowFormula, ocol.TotalsRowFunction, ocol.TotalsRowLabel, ocol.TotalsRowCellStyle);
						}
						//If we have no headers and no template, we are creating a new table, there's no point to write
						//any column information... (or Excel will complain because it expects a header and the table will be corrupt.
					}

					// A non-formula total cell becomes the label with function None; a formula
					// goes to SetTotalFunction. The cell's parent style is kept unless it is empty
					// or the normal style.
					if (Table.TotalsRowRealCount > 0 && col != null)
					{
						int aXf;
						TWState ws = new TWState();
						ws.IgnoreFormulaText = true;
						object aValue;
						Cells.GetValue(Table.R2, c, out aValue, out aXf, ref ws);
						TFormula fv = aValue as TFormula;
						if (fv == null)
						{
							col.TotalsRowLabel = FlxConvert.ToString(aValue);
							col.TotalsRowFunction = TTableTotalsRowFunction.None;
						}
						else SetTotalFunction(Table, col, fv);
						TFlxFormat fmt = xls.GetFormat(aXf);

						if (!string.IsNullOrEmpty(fmt.ParentStyle) && !string.Equals(fmt.ParentStyle, TableStyleInfo.NormalStyleName, StringComparison.OrdinalIgnoreCase))
						{
							col.TotalsRowCellStyle = fmt.ParentStyle;
						}
					}
				}
			}
		}

		/// <summary>
		/// Name checks report the header cell with 1-based row and column built from the 0-based
		/// Table.R1 and c.
		/// </summary>
		private TXlsxTableColumn AddColumn(TXlsxTable Table, bool ClearExisting, Dictionary<string, string> ColumnValues, int c, string ColName, int ColId, TTableFormula? CalculatedColumnFormula, string DataCellStyle, TTableFormula? TotalsRowFormula, TTotalsRowFunction TotalsRowFunction, string TotalsRowLabel, string TotalsRowCellStyle)
		{
			if (string.IsNullOrEmpty(ColName)) XlsMessages.ThrowException(XlsErr.ErrMissingTableColumnName, new TCellAddress(Table.R1 + 1, c + 1).CellRef); //no headers present.

			string previousName;
			if (ColumnValues.TryGetValue(ColName, out previousName))
			{
                XlsMessages.ThrowException(XlsErr.ErrDuplicateTableColumnName, previousName, new TCellAddress(Table.R1 + 1, c + 1).CellRef);
			}
			ColumnValues.Add(ColName, new TCellAddress(Table.R1 + 1, c + 1).CellRef);

			TXlsxTableColumn tc;
			// A rebuilt list appends a new column; otherwise the existing entry at position c - C1
			// is updated.
			if (ClearExisting)
			{
				Add(new TXlsxTableColumn());
				tc = this[Count - 1];
			}
			else tc = this[c - Table.C1];
			tc.Name = ColName;
			// Ids below 1 leave the column's current Id untouched.
			if (ColId >= 1) tc.Id = ColId;
			if (CalculatedColumnFormula != null) tc.CalculatedColumnFormulaTmp = CalculatedColumnFormula;
			// Totals settings are copied only when the table has a totals row, and
			// AssignIfNotEmpty keeps existing labels and styles when the template value is null or
			// empty.
			if (Table.TotalsRowCount > 0)
			{
				if (TotalsRowFormula != null) tc.TotalsRowFormulaTmp = TotalsRowFormula;
				if (TotalsRowFunction > TTotalsRowFunction.None) tc.TotalsRowFunction = ToTableTotalRowsFunction(TotalsRowFunction);

				AssignIfNotEmpty(ref tc.TotalsRowLabel, TotalsRowLabel);
				AssignIfNotEmpty(ref tc.TotalsRowCellStyle, TotalsRowCellStyle);
			}
			AssignIfNotEmpty(ref tc.DataCellStyle, DataCellStyle);
			return tc;
		}

		private void AssignIfNotEmpty(ref string dest, string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				dest = value;
			}
		}

		/// <summary>
		/// Maps the public enum onto the file enum, where Variance becomes Var; any other value
		/// throws ArgumentOutOfRangeException.
		/// </summary>
		private TTableTotalsRowFunction ToTableTotalRowsFunction(TTotalsRowFunction totalsRowFunction)
		{
			switch (totalsRowFunction)
			{
				case TTotalsRowFunction.None: return TTableTotalsRowFunction.None;
				case TTotalsRowFunction.Sum: return TTableTotalsRowFunction.Sum;
				case TTotalsRowFunction.Min: return TTableTotalsRowFunction.Min;
				case TTotalsRowFunction.Max: return TTableTotalsRowFunction.Max;
				case TTotalsRowFunction.Average: return TTableTotalsRowFunction.Average;
				case TTotalsRowFunction.Count: return TTableTotalsRowFunction.Count;
				case TTotalsRowFunction.CountNums: return TTableTotalsRowFunction.CountNums;
				case TTotalsRowFunction.StdDev: return TTableTotalsRowFunction.StdDev;
				case TTotalsRowFunction.Variance: return TTableTotalsRowFunction.Var;
				case TTotalsRowFunction.Custom: return TTableTotalsRowFunction.Custom;
				default: throw new ArgumentOutOfRangeException("totalsRowFunction", totalsRowFunction, null);
			}
		}
	
		/// <summary>
		/// Recognises the standard totals shape of exactly three tokens: a subtotal token, a
		/// structured reference that IsStructRef accepts for this column's name, and an integer.
		/// Function numbers 1, 2, 3, 4, 5, 7, 9 and 10 map to built-in functions; 6, 8 and other
		/// values stay Custom.
		/// </summary>
		private void SetTotalFunction(TXlsxTable Table, TXlsxTableColumn col, TFormula fv)
		{
			col.TotalsRowFunction = TTableTotalsRowFunction.Custom;
			if (fv.Data.Count == 3 && fv.Data.GetToken(0) is TSubTotalToken && IsStructRef(Table, fv.Data.GetToken(1) as TStructRefToken, col.Name) && fv.Data.GetToken(2) is TIntDataToken)
			{
				double t = ((TIntDataToken)fv.Data.GetToken(2)).GetData();
				if (t >= 1 && t <= 10)
				{
					int intT = (int)t;
					switch (intT)
					{
						case 1:
							col.TotalsRowFunction = TTableTotalsRowFunction.Average;
							break;
						case 2:
							col.TotalsRowFunction = TTableTotalsRowFunction.CountNums;
							break;
						case 3:
							col.TotalsRowFunction = TTableTotalsRowFunction.Count;
							break;
						case 4:
							col.TotalsRowFunction = TTableTotalsRowFunction.Max;
							break;
						case 5:
							col.TotalsRowFunction = TTableTotalsRowFunction.Min;
							break;
						case 7:
							col.TotalsRowFunction = TTableTotalsRowFunction.StdDev;
							break;
						case 9:
							col.TotalsRowFunction = TTableTotalsRowFunction.Sum;
							break;
						case 10:
							col.TotalsRowFunction = TTableTotalsRowFunction.Var;
							break;
					}
				}
			}

			// Only a Custom function keeps a copy of the tokens and their array flag; e.g.
			// subtotal with 9 on the column's own reference becomes Sum with no stored formula.
			if (col.TotalsRowFunction == TTableTotalsRowFunction.Custom)
			{
				col.TotalsRowFormula = new TTableTotalFormula(fv.Data.Clone(), fv.Data.IsArrayFormula());
			}
			else
			{
				col.TotalsRowFormula = null;
			}
		}

		/// <summary>
		/// Builds "Table" followed by the id, e.g. 3 gives "Table3".
		/// </summary>
		internal string UniqueName(int aId) 
		{
			return "Table" + aId.ToString();
		}
		/// <summary>
		/// Starts at Count + 1 and raises the result above every existing Id and every name of the
		/// form "Table" plus a number. Example: two columns with Ids 1 and 5, the first named
		/// "Table7": 3 becomes 8 and stays 8, since 5 is lower.
		/// </summary>
		internal int CalcNewId() 
		{
			int newId = Count + 1;
			for (int i = 0; i < Count; i++)
			{
				if (this[i].Id >= newId) newId = this[i].Id + 1;

				if (this[i].Name.StartsWith("Table"))
				{
					int aName;
					if (int.TryParse(this[i].Name.Substring("Table".Length), out aName))
					{
						if (aName >= newId) newId = aName + 1;
					}
				}
			}
			return newId;
		}
	}
	#endregion TXlsxTableColumnList
}
