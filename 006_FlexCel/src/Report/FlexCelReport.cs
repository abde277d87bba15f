/*
 * Part of the report engine that prepares chart ranges, runs a preloaded template and builds data
 * tables from tag parameters. ProcessSubchart and ProcessOneCatOrVal walk a chart's series
 * formulas to find the sheet they sit on and the bounding box of every referenced cell. PreLoad
 * reads the template and may save a preprocessed workbook, after which RunPreloaded exports data
 * into the workbook. The CreateDataSetFrom* methods split a parameter string, evaluate each part
 * through ResolveStringNoCell, and wrap source tables in virtual tables. CreateSQLDataSet runs a
 * checked SELECT through a registered adapter or command.
 */
using System;
using System.Globalization; 
using System.Collections.Generic;
using FlexCel.Core;
using System.Data;
using System.Data.OleDb;
using System.Data.Odbc;
using System.ComponentModel;
using System.Security;
using System.IO;

namespace FlexCel.Report
{
    public partial class FlexCelReport : Component, IDataTableFinder
	{
        #region Load Chart Definition
        /// <summary>
        /// Looks at each series of one subchart in order: data, then categories, then title. It
        /// returns true as soon as any definition points to a sheet other than the first series'
        /// data range. AllRange grows to cover every range seen. HasCat and HasTitle are
        /// overwritten for each series, so they describe the last series processed. With zero
        /// series it returns false, and Sheet1 and Sheet2 keep their incoming values.
        /// </summary>
        private bool ProcessSubchart(ExcelChart chart, int subchart, ref string Sheet1, ref string Sheet2, TXlsCellRange AllRange,
            out bool SeriesInRows, out bool HasTitle, out bool HasCat)
		{
			SeriesInRows = false;
			HasCat = false;
			HasTitle = false;

			for (int i = 0; i < chart.SeriesInSubchart(subchart); i++)
			{
				ChartSeries s = chart.GetSeriesInSubchart(subchart, i, false, false, false);
				
				// Only the first series' data definition (i == 0) fixes the sheets and orientation
				// that every later definition is compared against.
				if (ProcessOneCatOrVal(ref Sheet1, ref Sheet2, AllRange, ref SeriesInRows,  s.DataDefinition, i == 0)) return true;
				string cat = s.CategoriesDefinition;
				HasCat = !string.IsNullOrEmpty(cat);
				if (ProcessOneCatOrVal(ref Sheet1, ref Sheet2, AllRange, ref SeriesInRows, cat, false)) return true;
				string tit = s.TitleDefinition;
				HasTitle = !string.IsNullOrEmpty(tit);
				if (ProcessOneCatOrVal(ref Sheet1, ref Sheet2, AllRange, ref SeriesInRows, tit, false)) return true;
			}

			return false;
		}

        private bool ProcessOneCatOrVal(ref string Sheet1, ref string Sheet2, TXlsCellRange AllRange,
            ref bool SeriesInRows, string dataDefinition, bool First)
		{
			// An empty categories or title definition contributes nothing and is not treated as a
			// sheet mismatch.
			if (string.IsNullOrEmpty(dataDefinition)) return false;
			TTokenList tokens = Workbook.GetTokens(Workbook.ActiveSheet, dataDefinition);

			// Only a formula made of exactly one cell-range token is considered. Formulas with
			// several tokens or other token types are skipped without error.
			if (tokens != null && tokens.Count == 1 && tokens[0].TokenType == TTokenType.CellRange)
			{
                TTokenCellRange rg = (TTokenCellRange)tokens[0];
				if (First)
				{
                    // A range on a single row means the series runs along rows. For example, B3:F3
                    // has Row1 = Row2 = 3, giving true. A one-cell range such as B3:B3 also gives
                    // true.
                    SeriesInRows = rg.Row1 == rg.Row2;
					Sheet1 = rg.Sheet1;
					Sheet2 = rg.Sheet2;
				}
				else
				{
                    // Plain string comparison of sheet names. Any difference makes the caller stop
                    // processing the chart.
                    if (Sheet1 != rg.Sheet1) return true;
                    if (Sheet2 != rg.Sheet2) return true;
				}

				GetAllRange(AllRange, rg);
			}

			// A single cell reference widens AllRange but is never checked against the sheets. It
			// also does not set SeriesInRows, even for the first series.
			if (tokens != null && tokens.Count == 1 && tokens[0].TokenType == TTokenType.CellAddress)
			{
                TTokenCellAddress rg = (TTokenCellAddress)tokens[0];
				GetAllRange(AllRange, rg);
			}
			return false;
		}

		/// <summary>
		/// Widens each side of AllRange on its own. A negative side counts as still unset and is
		/// replaced outright. For example, starting from all -1, a range with rows 2..5 and columns
		/// 2..4 sets the box to exactly that. A later range with rows 1..3 only lowers Top to 1.
		/// </summary>
		private static void GetAllRange(TXlsCellRange AllRange, TTokenCellRange range)
		{
            if (AllRange.Left < 0 || range.Col1 < AllRange.Left)  {AllRange.Left = range.Col1;}
            if (AllRange.Right < 0 || range.Col2 > AllRange.Right) { AllRange.Right = range.Col2; }
            if (AllRange.Top < 0 || range.Row1 < AllRange.Top) { AllRange.Top = range.Row1; }
			if (AllRange.Bottom < 0 || range.Row2 > AllRange.Bottom) {AllRange.Bottom = range.Row2;}
		}

        /// <summary>
        /// Same widening for one cell, whose column serves as both left and right and whose row
        /// serves as both top and bottom.
        /// </summary>
        private static void GetAllRange(TXlsCellRange AllRange, TTokenCellAddress addr)
		{
            if (AllRange.Left < 0 || addr.Address.Col < AllRange.Left) { AllRange.Left = addr.Address.Col; }
            if (AllRange.Right < 0 || addr.Address.Col > AllRange.Right) { AllRange.Right = addr.Address.Col; }
            if (AllRange.Top < 0 || addr.Address.Row < AllRange.Top) { AllRange.Top = addr.Address.Row; }
            if (AllRange.Bottom < 0 || addr.Address.Row > AllRange.Bottom) { AllRange.Bottom = addr.Address.Row; }
		}
		#endregion

        #region Run
        /// <summary>
        /// Loads the config sheet first and only then switches ActiveSheet to sheetToLoad, so the
        /// template is read from the requested sheet. KeepRows and KeepCols start empty and are
        /// filled while reading. ReportData is written only when the band was preprocessed;
        /// otherwise the caller's array is left as passed.
        /// </summary>
        internal void PreLoad(ExcelFile aWorkbook, ref TBand startingBand, int sheetToLoad, ref byte[] ReportData, out List<TKeepTogether> KeepRows, out List<TKeepTogether> KeepCols)
		{
			Workbook = aWorkbook;
            ConfigDataSourceList = new TDataSourceInfoList(false, this);
            FindAndLoadConfigSheet(BandManager);
			Workbook.ActiveSheet = sheetToLoad;

            KeepRows = new List<TKeepTogether>();
            KeepCols = new List<TKeepTogether>();

			//Read Template
			ReadTemplate(ref startingBand, true, KeepRows, KeepCols);

            if (startingBand.Preprocessed)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // The whole workbook is serialized to memory so the preprocessed template can
                    // be reloaded later as bytes.
                    Workbook.Save(ms);
                    ReportData = ms.ToArray();
                }
            }
		}

        /// <summary>
        /// Second half of the PreLoad pair: it expects the band and keep lists that PreLoad
        /// produced. The keep-together settings are applied before any data is exported.
        /// </summary>
        internal void RunPreloaded(ExcelFile aWorkbook, TBand mainBand, List<TKeepTogether> KeepRows, List<TKeepTogether> KeepCols)
        {
            Workbook = aWorkbook;
            KeepRowsAndCols(KeepRows, KeepCols);

			TReportSheetState rss = new TReportSheetState();
			ExportData(mainBand, rss);
			// A canceled run skips the after-export step entirely.
			if (Canceled) return;

            // The two flags tell the after-export step whether any keep-together rows or columns
            // were collected.
            AfterExportData(rss, KeepRows.Count > 0, KeepCols.Count > 0);
		}
		#endregion

        #region ResolveString
        internal TOneCellValue ResolveString(object s, int XF, TBand CurrentBand, int Row, int Col)
        {
            return ResolveString(s, XF, CurrentBand, true, Row, Col);
        }

        /// <summary>
        /// Used for values not tied to a cell: data sets cannot be added, and position 0,0 is
        /// passed.
        /// </summary>
        internal TOneCellValue ResolveStringNoCell(object s, int XF, TBand CurrentBand)
        {
            return ResolveString(s, XF, CurrentBand, false, 0, 0);
        }

        internal TOneCellValue ResolveString(object s, int XF, TBand CurrentBand, bool CanAddDataSets, int Top, int Left)
        {
            // Each resolution starts from a fresh stack, so nesting state is not carried between
            // calls.
            return TCellParser.GetCellValue(s, Workbook, new TStackData(0, null), XF, CurrentBand, this, CanAddDataSets, Top, Left);
        }
        #endregion

        #region FindSheetDataSet

        /// <summary>
        /// Depth-first search through a parsed value and the first used data set of each part. It
        /// returns the band of the first sheet data set met, or null when the value is null or none
        /// is found.
        /// </summary>
        private static TBand FindSheetDataSet(TOneCellValue sourceValue)
        {
            if (sourceValue == null) return null;
            for (int i = 0; i < sourceValue.Count; i++)
            {
                if (sourceValue[i].ValueType == TOneCellValueType.SheetDataSet)
                {
                    return sourceValue[i].DataBand();
                }
                TBand res = FindSheetDataSet(sourceValue[i].GetFirstUsedDataSet());
                if (res != null) return res;
            }
            return null;
        }
        #endregion

        #region SQL
        /// <summary>
        /// Works on a trimmed local copy. Any ';' or '--' anywhere is rejected, even inside quoted
        /// text. The text must begin with "Select " including the space, compared
        /// case-insensitively. For example, "select * from T" passes, while "Select\t*" fails
        /// because a tab is not a space.
        /// </summary>
        private static void ValidateSQL(string sql)
        {
            sql = sql.Trim();
            if (sql.IndexOf(";", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                FlxMessages.ThrowException(FlxErr.ErrSQLCannotContainSemiColon, sql);
            }
            if (sql.IndexOf("--", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                FlxMessages.ThrowException(FlxErr.ErrSQLCannotContainDashDash, sql);
            }

            const string Select = "Select ";
            if (sql.Length < Select.Length || String.Compare(sql, 0, Select, 0, Select.Length, StringComparison.OrdinalIgnoreCase) != 0)
            {
                FlxMessages.ThrowException(FlxErr.ErrSQLMustStartWithSelect, sql);
            }
        }

        private string GetParamStr([Keep]IDbCommand SelectCommand, string ParamName)
        {
            if ((SqlParameterReplace != null && SqlParameterReplace.Trim().Length > 0))
            {
                return string.Format(CultureInfo.InvariantCulture, SqlParameterReplace, ParamName);
            }
            else if (SelectCommand is OdbcCommand || SelectCommand is OleDbCommand)
            {
                return "?";
            }
            else
            {
                return ":" + ParamName;
            }
        }

        /// <summary>
        /// Default mode is positional only for ODBC and OLE DB parameters. Positional mode is
        /// always positional. Any other setting is treated as named.
        /// </summary>
        private bool SqlParamsPositional([Keep] IDbDataParameter Param)
        {
            if (SqlParametersType == TSqlParametersType.Default)
            {
                return (Param is OdbcParameter || Param is OleDbParameter);
            }

            else if (SqlParametersType == TSqlParametersType.Positional)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region Params Functions
        /// <summary>
        /// Expects exactly two parts: the source data source name and an expression for the split
        /// size. The size is evaluated, turned to text and parsed as a number. ParentSort is taken
        /// from the source so the caller can sort the master the same way.
        /// </summary>
        private VirtualDataTable CreateDataSetFromSplit(string TableName, string Params, string CellAddress, out string ParentSort)
        {
            string[] tokens = Params.Split(ReportTag.ParamDelim);
            if (tokens.Length != 2) FlxMessages.ThrowException(FlxErr.ErrSplitNotEnoughParams, Params);
            TDataSourceInfo SourceTable = FindDataSource(tokens[0], false, CellAddress);
            TValueAndXF v = new TValueAndXF();
            v.Workbook = Workbook;
            ResolveStringNoCell(tokens[1], 0, null).Evaluate(0, 0, 0, 0, v);
            string ss = (Convert.ToString(v.Value, CultureInfo.CurrentCulture));
            double res;
            if (!PlatformSpecific.ConvertToNumber(ss, CultureInfo.InvariantCulture, out res))
            {
                FlxMessages.ThrowException(FlxErr.ErrWrongSplitParameter, tokens[1]);
            }
            // Splits below 2 are rejected. Values above int.MaxValue would overflow the cast
            // below.
            if (res < 2 || res > int.MaxValue)
            {
                FlxMessages.ThrowException(FlxErr.ErrWrongSplitNumber, tokens[1]);
            }
            // The cast truncates, so 3.7 becomes 3.
            int SplitNumber = (int)res;

            ParentSort = SourceTable.Sort;
            VirtualDataTable virtualTable = new TMasterSplitDataTable(TableName, null, SourceTable.Name, SplitNumber);
            return virtualTable;
        }

        /// <summary>
        /// Two parts: the source name and a row count evaluated like the split size. Zero is
        /// allowed here, unlike the split.
        /// </summary>
        private VirtualDataTable CreateDataSetFromTopN(string TableName, string Params, string CellAddress, out string ParentSort)
        {
            string[] tokens = Params.Split(ReportTag.ParamDelim);
            if (tokens.Length != 2) { FlxMessages.ThrowException(FlxErr.ErrCannotLessEqual, Params);}
            TDataSourceInfo SourceTable = FindDataSource(tokens[0], false, CellAddress);
            TValueAndXF v = new TValueAndXF();
            v.Workbook = Workbook;
            ResolveStringNoCell(tokens[1], 0, null).Evaluate(0, 0, 0, 0, v);
            string ss = (Convert.ToString(v.Value, CultureInfo.InvariantCulture));
            double res;
            if (!PlatformSpecific.ConvertToNumber(ss, CultureInfo.InvariantCulture, out res))
            {
                FlxMessages.ThrowException(FlxErr.ErrWrongRowsParameter, tokens[1]);
            }
            if (res < 0 || res > int.MaxValue)
            {
                FlxMessages.ThrowException(FlxErr.ErrWrongRowsParameter, tokens[1]);
            }
            int NumberOfRows = (int)res;
            ParentSort = SourceTable.Sort;
            VirtualDataTable virtualTable = new TTopDataTable(TableName, SourceTable.Table, SourceTable.Table, NumberOfRows);
            return virtualTable;
        }

        /// <summary>
        /// Two to four parts: source, row count, an optional distinct-count value and an optional
        /// per-group maximum. The third part's evaluated value is passed on as is, without numeric
        /// parsing.
        /// </summary>
        private VirtualDataTable CreateDataSetFromMin(string TableName, string Params, string CellAddress, out string ParentSort)
        {
            string[] tokens = Params.Split(ReportTag.ParamDelim);
            if (tokens.Length < 2 || tokens.Length > 4) { FlxMessages.ThrowException(FlxErr.ErrEmptyOrNull, Params); }
            TDataSourceInfo SourceTable = FindDataSource(tokens[0], false, CellAddress);
            TValueAndXF v = new TValueAndXF();
            v.Workbook = Workbook;
            ResolveStringNoCell(tokens[1], 0, null).Evaluate(0, 0, 0, 0, v);
            string ss = (Convert.ToString(v.Value, CultureInfo.InvariantCulture));
            double res;
            if (!PlatformSpecific.ConvertToNumber(ss, CultureInfo.InvariantCulture, out res))
            {
                FlxMessages.ThrowException(FlxErr.ErrWrongRowsParameter, tokens[1]);
            }
            if (res < 0 || res > int.MaxValue)
            {
                FlxMessages.ThrowException(FlxErr.ErrWrongRowsParameter, tokens[1]);
            }
            int NumberOfRows = (int)res;

            object countDistinct = null;
            // The same TValueAndXF is reused, so v.Value now holds the third part's result,
            // replacing the row count.
            if (tokens.Length > 2) { ResolveStringNoCell(tokens[2], 0, null).Evaluate(0, 0, 0, 0, v); countDistinct = v.Value; }

            // When no fourth part is given, 0 is passed as the per-group maximum.
            int MaxItemsPerGroup = 0;
            if (tokens.Length > 3)
            {
                ResolveStringNoCell(tokens[3], 0, null).Evaluate(0, 0, 0, 0, v);
                string ss1 = (Convert.ToString(v.Value, CultureInfo.InvariantCulture));
                double dMax = Int32.MaxValue;
                if (!PlatformSpecific.ConvertToNumber(ss1, CultureInfo.InvariantCulture, out dMax))
                {
                    FlxMessages.ThrowException(FlxErr.ErrWrongRowsParameter, tokens[3]);
                }
                if (dMax < 0 || dMax > int.MaxValue)
                {
                    FlxMessages.ThrowException(FlxErr.ErrWrongRowsParameter, tokens[3]);
                }

                MaxItemsPerGroup = (int)dMax;
            }


            ParentSort = SourceTable.Sort;
            VirtualDataTable virtualTable = new TMinDataTable(TableName, SourceTable.Table, SourceTable.Table, NumberOfRows, MaxItemsPerGroup, countDistinct);
            return virtualTable;
        }

        /// <summary>
        /// Builds a table of a fixed number of rows from the second part, with no source data table
        /// involved. The count must lie between 0 and int.MaxValue.
        /// </summary>
        private VirtualDataTable CreateDataSetFromNRows(string TableName, string Params)
        {
            string[] tokens = Params.Split(ReportTag.ParamDelim);
            if (tokens.Length != 2) { FlxMessages.ThrowException(FlxErr.ErrCannotLessEqual, Params); }
            TValueAndXF v = new TValueAndXF();
            v.Workbook = Workbook;
            ResolveStringNoCell(tokens[1], 0, null).Evaluate(0, 0, 0, 0, v);
            string ss = (Convert.ToString(v.Value, CultureInfo.InvariantCulture));
            double res;
            if (!PlatformSpecific.ConvertToNumber(ss, CultureInfo.InvariantCulture, out res))
            {
                FlxMessages.ThrowException(FlxErr.ErrWrongRowsParameter, tokens[1]);
            }
            if (res < 0 || res > int.MaxValue)
            {
                FlxMessages.ThrowException(FlxErr.ErrWrongRowsParameter, tokens[1]);
            }
            int NumberOfRows = (int)res;
            VirtualDataTable virtualTable = new TNRowsDataTable(TableName, null, NumberOfRows);
            return virtualTable;
        }

        /// <summary>
        /// The second part is evaluated to a table name, and GetTable supplies the table whose
        /// columns the new table exposes.
        /// </summary>
        private VirtualDataTable CreateDataSetFromColumns(string TableName, string Params)
        {
            string[] tokens = Params.Split(ReportTag.ParamDelim);
            if (tokens.Length != 2) { FlxMessages.ThrowException(FlxErr.ErrCannotLessEqual, Params); }
            TValueAndXF v = new TValueAndXF();
            v.Workbook = Workbook;
            ResolveStringNoCell(tokens[1], 0, null).Evaluate(0, 0, 0, 0, v);
            string ss = (Convert.ToString(v.Value, CultureInfo.InvariantCulture));
            VirtualDataTable virtualTable = new TColumnsDataTable(TableName, null, GetTable(ss));
            return virtualTable;
        }
        #endregion

        #region CreateDataSet
        /// <summary>
        /// Every part (at least two) is evaluated, trimmed and looked up as a data source. The
        /// tables come back in the same order as the parts, so three parts give an array of three.
        /// An unknown name throws.
        /// </summary>
        private VirtualDataTable[] AggregateTables(string Params, FlxErr ErrMessage, string CellAddress)
        {
            string[] tokens = Params.Split(ReportTag.ParamDelim);
            if (tokens.Length < 2) { FlxMessages.ThrowException(ErrMessage, Params); }
            VirtualDataTable[] Mtables = new VirtualDataTable[tokens.Length];
            for (int i = 0; i < tokens.Length; i++)
            {
                TValueAndXF v = new TValueAndXF();
                v.Workbook = Workbook;
                ResolveStringNoCell(tokens[i], 0, null).Evaluate(0, 0, 0, 0, v);
                string TableName = (Convert.ToString(v.Value, CultureInfo.InvariantCulture).Trim());

                TDataSourceInfo SourceTable = FindDataSource(TableName, false, CellAddress);
                if (SourceTable == null)
                {
                    FlxMessages.ThrowException(FlxErr.ErrMasterDetailTableNotFound, TableName);
                }

                Mtables[i] = SourceTable.Table;
            }
            return Mtables;
        }

        /// <summary>
        /// Combines the listed tables side by side into one join table.
        /// </summary>
        private VirtualDataTable CreateDataSetFromJoin(string TableName, string Params, string CellAddress)
        {
            VirtualDataTable[] Mtables = AggregateTables(Params, FlxErr.ErrJoinNotEnoughParams, CellAddress);
            VirtualDataTable virtualTable = new TJoinDataTable(TableName, null, Mtables);
            return virtualTable;
        }

        /// <summary>
        /// Stacks the listed tables into one union table, keeping the order in which they were
        /// given.
        /// </summary>
        private VirtualDataTable CreateDataSetFromUnion(string TableName, string Params, string CellAddress)
        {
            VirtualDataTable[] Mtables = AggregateTables(Params, FlxErr.ErrUnionNotEnoughParams, CellAddress);
            VirtualDataTable virtualTable = new TUnionDataTable(TableName, null, Mtables);
            return virtualTable;
        }
        
        /// <summary>
        /// Two parts: an adapter name expression and the SQL text. The named entry supplies either
        /// a data adapter, whose SelectCommand is used, or a bare command. Both paths need a
        /// connection.
        /// </summary>
        private DataTable CreateSQLDataSet(string TableName, string Params)
        {
            string[] tokens = Params.Split(ReportTag.ParamDelim);
            if (tokens.Length!=2) {FlxMessages.ThrowException(FlxErr.ErrSelectNotEnoughParams, Params);}

            string AdapterName = (tokens[0]).Trim();

            TValueAndXF v = new TValueAndXF();
            ResolveStringNoCell(AdapterName, 0, null).Evaluate(0, 0, 0, 0, v);
            // The adapter name is evaluated, so it may itself be an expression and not only
            // literal text.
            AdapterName = (Convert.ToString(v.Value, CultureInfo.CurrentCulture).Trim());

            TAdapterData adapt = AdapterList[AdapterName];
            if (adapt == null)
            {
                FlxMessages.ThrowException(FlxErr.ErrDataAdapterNotFound, AdapterName);
            }
            IDbDataAdapter SQLAdapter = adapt.Adapter;
            // A registered adapter takes priority; its own command is used only when no adapter is
            // set.
            IDbCommand SelectCommand = (SQLAdapter == null) ? adapt.Command : SQLAdapter.SelectCommand;
            if (SelectCommand == null)
            {
                if (SQLAdapter != null) { FlxMessages.ThrowException(FlxErr.ErrAdapterHasNoCommand, AdapterName, Params);}
                else { FlxMessages.ThrowException(FlxErr.ErrCommandHasNoSQL, AdapterName, Params); }
            }

            if (SelectCommand.Connection == null) { FlxMessages.ThrowException(FlxErr.ErrNoConnection); }


            string sql = (tokens[1]).Trim();
            // DisableSQLValidation allows SQL that does not start with "Select " or that contains
            // ';' or '--'.
            if (!DisableSQLValidation)
            {
                ValidateSQL(sql);
            }

            AssignSQLCommand(SelectCommand,sql); 
            DataTable dataTable = new DataTable();
            try
            {
                // Locale and case sensitivity come from the adapter entry and are set before
                // filling, so loaded rows compare under those settings.
                dataTable.Locale = adapt.Locale;
                dataTable.CaseSensitive = adapt.CaseSensitive;
                if (SQLAdapter != null)
                {
                    // The adapter must derive from DbDataAdapter. Otherwise the cast throws and
                    // the catch below disposes the table.
                    int read = ((DbDataAdapter)SQLAdapter).Fill(dataTable);
                }
                else
                {
                    // The connection is opened only if closed, and this method does not close it
                    // afterwards.
                    if (SelectCommand.Connection.State == ConnectionState.Closed) SelectCommand.Connection.Open();
                    dataTable.Load(SelectCommand.ExecuteReader());
                }

                dataTable.TableName = TableName;

                return dataTable;
            }
            catch
            {
                // The partly filled table is disposed before the original exception is rethrown
                // unchanged.
                dataTable.Dispose();
                throw;
            }
        }
        #endregion
    }
}
