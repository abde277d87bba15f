/*
 * Reads the report's configuration sheet and applies it: each row can define a named format, a
 * named expression and a data source or relationship, stored in FormatList, ExpressionList,
 * ConfigDataSourceList and ExtraRelations. LoadConfigSheet walks the rows and hands each one to
 * CreateConfigDataSets, which sends it either to CreateRelationship or to CreateConfigDataSet; the
 * latter builds a derived table from a wrapper tag or falls back to an existing data source.
 * FillSheetBands turns the user and config data sources into a chain of bands in which each band's
 * parent is the one before it. InsertSheets walks every sheet, evaluates its name, and loads the
 * config sheet when it finds one. It also drops sheets whose dataset is empty or whose name asks
 * for removal, and copies a sheet once per record. GetStaticConfigSheet looks for a sheet with the
 * fixed config name first, and FindAndLoadConfigSheet loads the configuration without inserting
 * any sheets.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;
using FlexCel.Render;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing.Printing;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Globalization;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Linq;

namespace FlexCel.Report
{	
	//***************************************
	public partial class FlexCelReport : Component, IDataTableFinder
	{
		//***************************************
		private void CreateConfigDataSet(string TableName, string SourceName, string RowFilter, string Sort, string CellAddress) 
		{
			// Table stays null and Isnew stays false unless a wrapper tag builds a new table;
			// Isnew is passed twice to TDataSourceInfo at the end.
			VirtualDataTable Table = null;
			bool Isnew = false;
			string LocalSort = null;
		
			SourceName = SourceName.Trim();
			// A source written as "Tag(args)" gives Tag as the text before the first open paren.
			// Because i must be above 0, a name starting with a paren or having none is treated as
			// a plain data source name.
			int i = SourceName.IndexOf(ReportTag.StrOpenParen);
			if (i > 0)
			{
				string Tag = SourceName.Substring(0, i).Trim();
				if (string.Equals(Tag, ReportTag.ConfigTag(ConfigTagEnum.SqlData), StringComparison.OrdinalIgnoreCase))
				{
					// The source must end with a close paren, and Substring(i + 1, Length - i - 2)
					// drops both parens: for "X(ab)", Length is 5 and i is 1, which gives
					// Substring(2, 2) = "ab".
					if (SourceName[SourceName.Length - 1] != ReportTag.StrCloseParen)
						FlxMessages.ThrowException(FlxErr.ErrSqlDataBadParen, SourceName);
					Table = new TAdoDotNetDataTable(TableName, null, CreateSQLDataSet(TableName, SourceName.Substring(i + 1, SourceName.Length - i - 2)), true);
					Isnew = true;
				}
				else if (string.Equals(Tag, ReportTag.ConfigTag(ConfigTagEnum.Split), StringComparison.OrdinalIgnoreCase))
				{
					if (SourceName[SourceName.Length - 1] != ReportTag.StrCloseParen)
						FlxMessages.ThrowException(FlxErr.ErrSplitBadParen, SourceName);
					// Split, TopN and Min also return a sort through LocalSort, which is used only
					// when the row's own sort is empty.
					Table = CreateDataSetFromSplit(TableName, SourceName.Substring(i + 1, SourceName.Length - i - 2), CellAddress, out LocalSort);
					Isnew = true;
				}
				else if (string.Equals(Tag, ReportTag.ConfigTag(ConfigTagEnum.TopN), StringComparison.OrdinalIgnoreCase))
				{
					if (SourceName[SourceName.Length - 1] != ReportTag.StrCloseParen)
						FlxMessages.ThrowException(FlxErr.ErrTopNBadParen, SourceName);
					Table = CreateDataSetFromTopN(TableName, SourceName.Substring(i + 1, SourceName.Length - i - 2), CellAddress, out LocalSort);
					Isnew = true;
				}
				else if (string.Equals(Tag, ReportTag.ConfigTag(ConfigTagEnum.Min), StringComparison.OrdinalIgnoreCase))
				{
					if (SourceName[SourceName.Length - 1] != ReportTag.StrCloseParen)
						FlxMessages.ThrowException(FlxErr.ErrMinBadParen, SourceName);
					Table = CreateDataSetFromMin(TableName, SourceName.Substring(i + 1, SourceName.Length - i - 2), CellAddress, out LocalSort);
					Isnew = true;
				}
				else if (string.Equals(Tag, ReportTag.ConfigTag(ConfigTagEnum.Table), StringComparison.OrdinalIgnoreCase))
				{
					if (SourceName[SourceName.Length - 1] != ReportTag.StrCloseParen)
						FlxMessages.ThrowException(FlxErr.ErrTableBadParen, SourceName);

					// The table argument is resolved as a report expression and evaluated with no
					// cell (all -1), and the result is handed to OnUserTable. This branch returns
					// without registering anything in ConfigDataSourceList.
					string TableRef = SourceName.Substring(i + 1, SourceName.Length - i - 2);
					TExcelString TableString = ResolveStringNoCell(TableRef, 1, null);
					TValueAndXF Result = new TValueAndXF();
					TableString.Evaluate(-1, -1, -1, -1, Result);
					TableRef = FlxConvert.ToString(Result.Value);
					
					OnUserTable(new UserTableEventArgs(TableName, TableRef));
					return;
				}
				else if (string.Equals(Tag, ReportTag.ConfigTag(ConfigTagEnum.NRows), StringComparison.OrdinalIgnoreCase))
				{
					if (SourceName[SourceName.Length - 1] != ReportTag.StrCloseParen)
						FlxMessages.ThrowException(FlxErr.ErrNRowsBadParen, SourceName);
					Table = CreateDataSetFromNRows(TableName, SourceName.Substring(i + 1, SourceName.Length - i - 2));
					Isnew = true;
				}
				else if (string.Equals(Tag, ReportTag.ConfigTag(ConfigTagEnum.NColumns), StringComparison.OrdinalIgnoreCase))
				{
					if (SourceName[SourceName.Length - 1] != ReportTag.StrCloseParen)
						FlxMessages.ThrowException(FlxErr.ErrNColumnsBadParen, SourceName);
					Table = CreateDataSetFromColumns(TableName, SourceName.Substring(i + 1, SourceName.Length - i - 2));
					Isnew = true;
				}
				else if (string.Equals(Tag, ReportTag.ConfigTag(ConfigTagEnum.Join), StringComparison.OrdinalIgnoreCase))
				{
					if (SourceName[SourceName.Length - 1] != ReportTag.StrCloseParen)
						FlxMessages.ThrowException(FlxErr.ErrJoinBadParen, SourceName);
					Table = CreateDataSetFromJoin(TableName, SourceName.Substring(i + 1, SourceName.Length - i - 2), CellAddress);
					Isnew = true;
				}
				else if (string.Equals(Tag, ReportTag.ConfigTag(ConfigTagEnum.Concat), StringComparison.OrdinalIgnoreCase))
				{
					if (SourceName[SourceName.Length - 1] != ReportTag.StrCloseParen)
						FlxMessages.ThrowException(FlxErr.ErrConcatBadParen, SourceName);
					Table = CreateDataSetFromUnion(TableName, SourceName.Substring(i + 1, SourceName.Length - i - 2), CellAddress);
					Isnew = true;
				}

			}

			// A plain name reuses an existing source and its sort; if FindDataSource returns null
			// the row is silently ignored.
			if (!Isnew)
			{
				TDataSourceInfo ds = FindDataSource(SourceName, true, CellAddress);

				if (ds == null)
					return;

				Table = ds.Table;
				LocalSort = ds.Sort;
			}

			// The sort column of the config row wins when it is non-empty; otherwise the sort that
			// came from the wrapper tag or the found source is kept.
			string SortToUse = string.IsNullOrEmpty(Sort) ? LocalSort : Sort;

			ConfigDataSourceList.Add(TableName, new TDataSourceInfo(TableName, Table, RowFilter, SortToUse, Sort, Isnew, Isnew, this));
		}

		//***************************************
		private void CreateRelationship(string RelatedTables, string RelatedFields, string CellAddress)
		{
			// Both the table pair and the field list must be non-empty, otherwise the error names
			// the config cell.
			if (string.IsNullOrEmpty(RelatedTables) || string.IsNullOrEmpty(RelatedFields) || RelatedFields.Length == 0)
				FlxMessages.ThrowException(FlxErr.ErrBadRelationship, CellAddress);

            //Table Relationship

			string[] Tables = StrUtils.Split(RelatedTables, ReportTag.RelationshipSeparator);

			// Exactly two table names are required: the master first, then the detail.
			if (Tables.Length != 2)
				FlxMessages.ThrowException(FlxErr.ErrBadRelationshipTables, CellAddress, RelatedTables);

			// Each entry is a master/detail field pair, itself split on RelationshipSeparator
			// below.
			string[] Fields = RelatedFields.Split(ReportTag.ParamDelim);
			if (Fields.Length == 0)
				FlxMessages.ThrowException(FlxErr.ErrBadRelationShipFields, CellAddress, RelatedFields);

			// If either table cannot be found the method returns and no relationship is added.
			TDataSourceInfo Master = FindDataSource(Tables[0], true, CellAddress);
			if (Master == null)
				return;
			TDataSourceInfo Detail = FindDataSource(Tables[1], true, CellAddress);
			if (Detail == null)
				return;
			
            if (Master.Table == null)
                FlxMessages.ThrowException(FlxErr.ErrEmptySource, CellAddress, Tables[0]);
            if (Detail.Table == null)
                FlxMessages.ThrowException(FlxErr.ErrEmptySource, CellAddress, Tables[1]);

            //Field relationship
			string[] MasterFields = new string[Fields.Length];
			string[] DetailFields = new string[Fields.Length];
			for (int i = 0; i < Fields.Length; i++)
			{
				string[] pair = StrUtils.Split(Fields[i], ReportTag.RelationshipSeparator);
				if (pair.Length != 2)
					FlxMessages.ThrowException(FlxErr.ErrBadRelationShipFieldSyntax, CellAddress, Fields[i]);

				// Columns are checked to exist in each table, but the relationship stores the
				// field names as written, not the column indexes.
				int MasterCol = Master.Table.GetColumn(pair[0]);
				if (MasterCol < 0)
					FlxMessages.ThrowException(FlxErr.ErrColumnNotFoundInTable, pair[0], Master.Name);
				
				int DetailCol = Detail.Table.GetColumn(pair[1]);
				if (DetailCol < 0)
					FlxMessages.ThrowException(FlxErr.ErrColumnNotFoundInTable, pair[1], Detail.Name);

				MasterFields[i] = pair[0];
				DetailFields[i] = pair[1];
			}

			// ExtraRelations is passed into every CreateDataSource call in FillSheetBands, so the
			// relation applies to the bands built afterwards.
			ExtraRelations.Add(new TDataRelationship(Master.Name, Detail.Name, MasterFields, DetailFields));
		}
	
		//***************************************
		private void CreateConfigDataSets(int Row)
		{
			// A row with an empty tag column defines no data source or relationship.
			string Tag = Convert.ToString(Workbook.GetCellValue(Row, ReportTag.ColTag), CultureInfo.CurrentCulture);
			if (Tag.Length <= 0) return;
	
			try
			{
				string SourceName = Convert.ToString(Workbook.GetCellValue(Row, ReportTag.ColName), CultureInfo.CurrentCulture);

				//Note: We should send RelativeCell to the cells, but doing so will force the
				//		function to use absolute references when the rest of the report uses
				//		relative ones, so will use false. The reason it is better to pass the
				//		cell is that any replaces inside it take into account relative rows and columns.
				TValueAndXF Res = new TValueAndXF();
				// The filter and sort cells are resolved as report expressions and evaluated with
				// no cell. For relation rows the name column holds the table pair and the filter
				// column holds the field pairs.
				ResolveStringNoCell(Convert.ToString(Workbook.GetCellValue(Row, ReportTag.ColRowFilter), CultureInfo.CurrentCulture), 1, null).Evaluate(-1, -1, -1, -1, Res);

				string RowFilter = Convert.ToString(Res.Value, CultureInfo.CurrentCulture);
				// Res is cleared so the sort evaluation does not start from the filter's result.
				Res.Clear();

				ResolveStringNoCell(Convert.ToString(Workbook.GetCellValue(Row, ReportTag.ColSort), CultureInfo.CurrentCulture), 1, null).Evaluate(-1, -1, -1, -1, Res);
				string Sort = Convert.ToString(Res.Value, CultureInfo.CurrentCulture);

				if (string.Equals(Tag, ReportTag.ConfigTag(ConfigTagEnum.Relation), StringComparison.OrdinalIgnoreCase))
				{
					CreateRelationship(SourceName, RowFilter, new TCellAddress(Row, ReportTag.ColName).CellRef);
				}
				else
				{
					// The text of the tag column becomes the new table's name, and errors point at
					// that tag cell.
					CreateConfigDataSet(Tag, SourceName, RowFilter, Sort, new TCellAddress(Row, ReportTag.ColTag).CellRef);
				}

			}
			catch (IOException e)
			{
				// Only an IOException is rewrapped with the row number; any other exception
				// propagates unchanged.
				FlxMessages.ThrowException(FlxErr.ErrSqlReadingConfigSheet, Row, e.Message);
			}
		}

		//***************************************
		private bool CheckExpressionTag(string Tag)
		{
			// Each bracketed switch is matched case-insensitively, and a true return stops the
			// caller from reading the cell as an expression. Rows apply in order, so a later
			// ErrorsInResultFile row re-enables what a Debug row turned off, and the last
			// absolute/semi-absolute row wins.
			Tag = Tag.Trim();
			if (string.Equals(Tag, ReportTag.StrOpen + ReportTag.StrDebug + ReportTag.StrClose, StringComparison.OrdinalIgnoreCase))
			{
				IntDebugExpressions = true;
				IntErrorsInResultFile = false;
				return true;
			}
			
			if (string.Equals(Tag, ReportTag.StrOpen + ReportTag.StrErrorsInResultFile + ReportTag.StrClose, StringComparison.OrdinalIgnoreCase))
			{
				IntErrorsInResultFile = true;
				return true;
			}

			if (string.Equals(Tag, ReportTag.StrOpen + ReportTag.StrDebugIntelligentPageBreaks + ReportTag.StrClose, StringComparison.OrdinalIgnoreCase))
			{
				IntDebugIntelligentPageBreaks = true;
				return true;
			}

            if (string.Equals(Tag, ReportTag.StrOpen + ReportTag.StrSemiAbsoluteReferences + ReportTag.StrClose, StringComparison.OrdinalIgnoreCase))
            {
                Workbook.SemiAbsoluteReferences = true;
                return true;
            }

			if (string.Equals(Tag, ReportTag.StrOpen + ReportTag.StrAbsoluteReferences + ReportTag.StrClose, StringComparison.OrdinalIgnoreCase))
			{
				Workbook.SemiAbsoluteReferences = false;
				return true;
			}

			return false;
		}

		//***************************************
		internal void LoadConfigSheet()
		{
			// Static expressions are copied in first, so sheet rows that reuse one of their names
			// are checked against them below.
			if (StaticExpressionList != null)
			{
				foreach (KeyValuePair<string, TExpression> kvp in StaticExpressionList)
				{
					ExpressionList.Add(kvp.Key, kvp.Value);
				}
			}


			// Every row of the active sheet is read, and a single row can contribute a format, an
			// expression and a data source independently.
			for (int iRow = 1; iRow <= Workbook.RowCount; iRow++)
			{
				string Tag = Convert.ToString(Workbook.GetCellValue(iRow, ReportTag.ColTag), CultureInfo.CurrentCulture);
				if (!string.IsNullOrEmpty(Tag))
				{
					TRichString TagString = new TRichString(Tag);
					string TagFormat;
					TRichString TagEnd;

					// ParseTag separates the format name from the rest of the tag, and ParseParams
					// collects the parameters that follow it.
					TCellParser.ParseTag(TagString, out TagFormat, out TagEnd);
	
					List<TRichString> @params = new List<TRichString>();
					TCellParser.ParseParams(TagString, TagEnd, @params);

					TFlxApplyFormat f = null;
					bool ExactCol = true;
					foreach (TRichString p in @params)
					{
						if (p == ((TRichString)null)) continue;

						string s = Convert.ToString((string)p, CultureInfo.CurrentCulture);
						if (s.Trim().Length <= 0) continue;

						// f is created only on the first non-blank parameter, so a format without
						// parameters is stored with a null f. ExactCol is passed by ref so any
						// parameter can change it.
						if (f == null) f = new TFlxApplyFormat();
						ReportTag.ApplyFormatTag(s, Tag, f, ref ExactCol);
					}

					TConfigFormat OldVal;
					// A repeated format name is an error unless the earlier entry came from an
					// including report, in which case it is overwritten.
					if (FormatList.TryGetValue(TagFormat, out OldVal))
					{
						if (OldVal == null || !OldVal.ComesFromIncludingReport)
							FlxMessages.ThrowException(FlxErr.ErrNameAlreadyFound, TagFormat);
					}
					// The stored format is the visible format of the type-column cell on the same
					// row.
					FormatList[TagFormat] = new TConfigFormat(Workbook.GetCellVisibleFormat(iRow, ReportTag.ColType), f, ExactCol);
				}

				string Expr = Convert.ToString(Workbook.GetCellValue(iRow, ReportTag.ColExpression), CultureInfo.CurrentCulture);
				if (Expr.Length > 0)
				{
					// Rows holding a bracketed switch were already consumed by CheckExpressionTag
					// and define no expression.
					if (!CheckExpressionTag(Expr))
					{
						string ExpressionName = Expr;
						string[] parms = null;

						// "F(x)" gives ExpressionName "F" and parms split on ParamDelim; without a
						// paren, parms stays null. The name is not trimmed.
						int i = ExpressionName.IndexOf(ReportTag.StrOpenParen);
						if (i > 0)
						{
							if (!Expr.EndsWith(ReportTag.StrCloseParen.ToString(), StringComparison.OrdinalIgnoreCase))
								FlxMessages.ThrowException(FlxErr.ErrBadExpression, Expr);

							ExpressionName = Expr.Substring(0, i);

							string ParameterString = Expr.Substring(i + 1, Expr.Length - i - 2);
							parms = ParameterString.Split(ReportTag.ParamDelim);
						}

						TExpression OldVal;
                        // The same duplicate rule as for formats: only names coming from an
                        // including report may be redefined.
                        if (ExpressionList.TryGetValue(ExpressionName, out OldVal))
                        {
                            if (OldVal == null || !OldVal.ComesFromIncludingReport)
                                FlxMessages.ThrowException(FlxErr.ErrNameAlreadyFound, ExpressionName);
                        }
                        // The expression body is the raw value of the value-column cell, not
                        // evaluated here.
                        ExpressionList[ExpressionName] = new TExpression(parms, Workbook.GetCellValue(iRow, ReportTag.ColValue));
					}
				}

				// This runs after the row's format and expression have been registered.
				CreateConfigDataSets(iRow);
			}
		}

		//***************************************
		private void FillSheetBands(ref TBand[] SheetBands)
		{
		
			// The method is called repeatedly, so the previous bands are freed through BandManager
			// before the array is rebuilt.
			if (SheetBands != null)
				foreach (TBand band in SheetBands)
				{
					if (band != null) band.TryFree(BandManager);
				}

			// Slot 0 is reserved, and each band's parent is the previous slot. For 2 user sources
			// and 1 config source the length is 4: slots 1–2 are Groups bands, slot 3 is a Config
			// band, and slot 0 stays null.
			int NumDataSets = DataSourceList.Count + ConfigDataSourceList.Count + 1;
			SheetBands = new TBand[NumDataSets];

            int DataIndex = 1;

            foreach (TDataSourceInfo info in DataSourceList.Values)
            {
                SheetBands[DataIndex] = new TBand(BandManager, info.CreateDataSource(null, ExtraRelations, StaticRelations), null, SheetBands[DataIndex - 1], TXlsCellRange.FullRange(), info.Name, TBandType.Groups, true, info.Name, false);
                DataIndex++;
            }

            foreach (TDataSourceInfo info in ConfigDataSourceList.Values)
            {
                SheetBands[DataIndex] = new TBand(BandManager, info.CreateDataSource(null, ExtraRelations, StaticRelations), null, SheetBands[DataIndex - 1], TXlsCellRange.FullRange(), info.Name, TBandType.Config, true, info.Name, false);
                DataIndex++;
            }

			// Only when there are no data sources at all does slot 0 get a Terminal band, so
			// callers can still use SheetBands[Length - 1].
			if (SheetBands.Length == 1)
			{
				SheetBands[0] = new TBand(BandManager, null, null, null, null, TBandType.Terminal, false, null, false);
			}
		}

		//***************************************
		internal void InsertSheets(TBandSheetList DataSheetList, TBoolArray UsePreviousTemplate, ref int ConfigSheet)
		{
			TBand[] SheetBands = null;
			try
			{
				// Bands are built before any config is loaded; GetStaticConfigSheet loads the
				// fixed-name config sheet and rebuilds them.
				FillSheetBands(ref SheetBands);
				bool IsStatic = GetStaticConfigSheet(ref SheetBands);

				int i = 1;
				// i is advanced in the finally block, so every continue still moves on. When
				// RemoveSheet returns true, i-- makes the next pass look at the sheet that slid
				// into the same index.
				while (i <= Workbook.SheetCount)
				{
					try
					{
						Workbook.ActiveSheet = i;
						
						using (TOneCellValue TheName = ResolveString(Workbook.SheetName, 1, SheetBands[SheetBands.Length - 1]))
						{
							if (TheName.Count == 2 && TheName[0].Value == TFlxFormulaErrorValue.ErrRef)
							{
								continue;
							}

							// EnsureMasterForSplit is called before RecordCount is read.
							TBand DataSet = FindSheetDataSet(TheName);
							if (DataSet != null) DataSet.EnsureMasterForSplit(SheetBands);

							//dataset with no records, delete the sheet
							if (DataSet != null && DataSet.RecordCount == 0) 
							{
								if (RemoveSheet(i)) i--;
								continue;
							}

							TValueAndXF Res = new TValueAndXF();
							TheName.Evaluate(-1, -1, -1, -1, Res);

							// A config sheet is loaded here only if no static one was. Bands are
							// rebuilt only when sheets remain after it, so later sheet names can
							// use the new sources, and its index is reported to the caller.
							if (Res.Action == TValueAndXFAction.Config)
							{
								if (!IsStatic)
								{
									LoadConfigSheet();
									if (i < Workbook.SheetCount) FillSheetBands(ref SheetBands);
								}
								ConfigSheet = i;
							}
							else if (Res.Action == TValueAndXFAction.RemoveSheet)
							{
								if (RemoveSheet(i)) i--;
							}
							else
							{
								// A sheet with a dataset is copied RecordCount - 1 times after
								// itself: with 3 records, 2 copies go to i+1 and i+2, and the loop
								// runs j = 0..2.
								int SheetsToInsert = 0;
								if (DataSet != null)
									SheetsToInsert = DataSet.RecordCount - 1;

								if (SheetsToInsert > 0)
									Workbook.InsertAndCopySheets(i, i + 1, SheetsToInsert);

								if (DataSet != null) DataSet.MoveFirst(TBandMoveType.InSheet);
								for (int j = 0; j < SheetsToInsert + 1; j++)
								{
									Workbook.ActiveSheet = i + j;
									TValueAndXF ret = new TValueAndXF();
									TheName.Evaluate(-1, -1, -1, -1, ret);
									// SwapSeries appends the bracketed swap-series tag to the
									// evaluated name.
									if (ret.SwapSeries)
									{
										Workbook.SheetName = Convert.ToString(ret.Value, CultureInfo.CurrentCulture) + ReportTag.StrOpen + ReportTag.SwapSeries + ReportTag.StrClose;
									}
									else
									{
										Workbook.SheetName = Convert.ToString(ret.Value, CultureInfo.CurrentCulture);
									}
									// DataSheetList maps each sheet index to its band, Refs counts
									// the sheets using it, and only the copies are marked to use
									// the previous template.
									DataSheetList[i + j] = DataSet;
									if (DataSet != null) DataSet.Refs++;
									if (j > 0) UsePreviousTemplate[i + j] = true;
									if (DataSet != null) DataSet.MoveNext(TBandMoveType.InSheet);
								}
								// i skips past the copies, and the finally block then moves to the
								// sheet after the last copy.
								i += SheetsToInsert;
								Workbook.ActiveSheet = i;
							}
						}
					}
					finally
					{
						i++;
					}
				}
			}
			finally
			{
				// Even on an exception, every band has SearchBand cleared and is freed through
				// BandManager.
				if (SheetBands != null)
				{
					foreach (TBand Band in SheetBands)
					{
						if (Band != null)
						{
							Band.SearchBand = null;
							Band.TryFree(BandManager);
						}
					}
				}
			}
		}
		//***************************************
		private bool GetStaticConfigSheet(ref TBand[] SheetBands)
		{
			// An index below 1 means no sheet has the fixed config name. On success the config
			// sheet is left active.
			int ConfigSheet = Workbook.GetSheetIndex(ReportTag.StrOpen + ReportTag.StrConfigSheet + ReportTag.StrClose, false);
			if (ConfigSheet < 1) return false;
			
			Workbook.ActiveSheet = ConfigSheet;
			LoadConfigSheet();
			FillSheetBands(ref SheetBands);
			return true;
		}

		//***************************************
		private void FindAndLoadConfigSheet(TBandManager CfgBandManager)
		{
			TBand[] SheetBands = null;
			try
			{
				FillSheetBands(ref SheetBands);
				// Without a fixed-name sheet, the first sheet whose evaluated name has the Config
				// action is loaded, and the search stops there. The bands are freed through
				// CfgBandManager.
				if (GetStaticConfigSheet(ref SheetBands)) return;

				for (int i = 1; i <= Workbook.SheetCount; i++)
				{
					Workbook.ActiveSheet = i;
			
					using (TOneCellValue TheName = ResolveStringNoCell(Workbook.SheetName, 1, SheetBands[SheetBands.Length - 1]))
					{
						TValueAndXF Res = new TValueAndXF();
						TheName.Evaluate(-1, -1, -1, -1, Res);

						if (Res.Action == TValueAndXFAction.Config)
						{
							LoadConfigSheet();
							return;
						}
					}
				}
			}
			finally
			{
				if (SheetBands != null)
				{
					foreach (TBand Band in SheetBands)
						if (Band != null) Band.TryFree(CfgBandManager);
				}
			}
		}
	}

}
