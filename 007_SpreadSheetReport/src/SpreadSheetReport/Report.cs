/*
 * Builds a spreadsheet report from a named template in stages passed as byte arrays.
 * SpreadsheetGear first caches and removes the KEYMODULESLOT names. FlexCel then fills the
 * template with the tag rows of the chosen Phase. SpreadsheetGear finally renders the cached rows
 * and trims unselected names and rows. Export fixes this order. ExportAccountingRows fills
 * mlstReportUIRows, which FlexCelPostProcess later reads, so the first call must come before the
 * second. Company selection rules decide which section rows on worksheets 1 to 4 are deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using CuttingEdge.Conditions;
using FlexCel.Report;
using SpreadsheetGear;

namespace SpreadSheetReport {
	
	/// Entry point to work with a spreadsheet report.
	public class Report {

        #region Fields
        /// <summary>
        /// Used directly as the file name under the Templates folder by XlsxTemplateFilePath, so it
        /// must name the file exactly.
        /// </summary>
        public string Type;                                 // Spreadsheet identifier name, has to match template and spreadsheet filesnames.
        private readonly ReportBaseCurrency mobjBaseCurrency;     // the report base currency settings.
        /// <summary>
        /// Filled by ExportAccountingRows and read by FlexCelPostProcess, so it carries state
        /// between those stages of one Export.
        /// </summary>
        private List<ReportUIRow> mlstReportUIRows = new List<ReportUIRow>();      // report UI rows, and cached intermediary range information.
        /// <summary>
        /// Chooses the row type, the labels and the "Columns" table that RunFlexCelReport supplies
        /// to FlexCel.
        /// </summary>
        private readonly Phase mPhase;                      // Selects which rows and labels are rendered into the report.

        /// <summary>
        /// Compared case-insensitively through IsKeyModuleSlot, and ExportAccountingRows expects
        /// exactly one name that matches.
        /// </summary>
        private string keyModuleSlotName = "KEYMODULESLOT";      // A predefined workbook name in the spreadsheet document.

        #endregion

        #region Properties

		public Report(string strType, Phase paramPhase, ReportBaseCurrency paramBaseCurrency) {
			this.mobjBaseCurrency = paramBaseCurrency;
			this.mPhase = paramPhase;
            this.Type = strType;
		}

        // Appended to the date placeholders.
        internal static string MeasurementTypePlaceholder {
            // Ends the date tag text built by ComparativeBalanceSheetRow, so each date cell also
            // holds this tag.
            get {
                return "<#DateFormat>";
            }
        }

		#endregion

		#region Functions
		
		/// Run output code.
        public byte[] Export(int numRows, List<string> selectedWorksheets, Stream xmlFile = null) {
            
			// With no stream, the template is read from disk next to the executing assembly.
			// Otherwise the stream is opened in a new workbook set.
			IWorkbook workbook;
			
			if (xmlFile == null) {
				// get the source SpreadSheetGear Workbook
				workbook = Factory.GetWorkbook(this.XlsxTemplateFilePath());
			} else {
				IWorkbookSet workbookSet = Factory.GetWorkbookSet();
            	workbook = workbookSet.Workbooks.OpenFromStream(xmlFile);
			}
			
			// The used range is remediated here and again after post-processing, because FindCells
			// and the row searches work only within UsedRange.
			UsedRangeHelper.RemediateUsedRange(workbook);

            // data the backing data and where it resides on the spreadsheet
            byte[] template = ExportAccountingRows(workbook);

            // write out the data to the output stream              
            template = RunFlexCelReport(template, numRows);

            // custom post template report code
            byte[] final = FlexCelPostProcess(template, numRows, selectedWorksheets);

            return final;
        }
		
		public byte[] ExportAccountingRows(IWorkbook paramWorkbook) {
            // Searching for the workbook name
            INames wbNames = paramWorkbook.Names;
            // Single() throws if the workbook has no KEYMODULESLOT name or more than one.
            IName wbName = (from IName n in wbNames where this.IsKeyModuleSlot(n) select n).Single();
            foreach (IName name in wbNames) {
				if (name.Name.ToUpper() == ("KEYMODULESLOT")) {
					var keyModuleSlot = new ReportUIRow(name);
					// The range is cached before the name is deleted, because the name's reference
					// cannot be read once it is gone.
					keyModuleSlot.CacheIntermediaryRange(paramWorkbook.ActiveWorksheet, name, wbName);
					mlstReportUIRows.Add(keyModuleSlot);
					name.Delete();
				}
			}

            // Re-reads the names after the deletions and writes each one's name and R1C1 reference
            // to the console.
            wbNames = paramWorkbook.Names;
            foreach (IName name in wbNames) {
                Console.WriteLine(string.Format("{0} = {1};", name.Name, name.RefersToR1C1));
            }
			
			var result = paramWorkbook.SaveToMemory(FileFormat.OpenXMLWorkbook);

            // The workbook is closed after saving, so later stages work only on the returned
            // bytes.
            paramWorkbook.Close();
			
            return result;
        }
		
		public byte[] FlexCelPostProcess(byte[] paramSpreadsheetbuffer, int numRows, List<string> selectedWorksheets) {
            // Works on the output of RunFlexCelReport. Each cached row looks up its render name on
            // the first worksheet, sized by numRows.
            IWorkbook workbook = Factory.GetWorkbookSet().Workbooks.OpenFromStream(new MemoryStream(paramSpreadsheetbuffer));

            IWorksheet worksheet = workbook.Worksheets[0];

            foreach (ReportUIRow reportUIRow in this.mlstReportUIRows) {
                IName neededName = reportUIRow.GetRenderName(worksheet, numRows);
                reportUIRow.RenderValues(neededName.RefersToRange);
            }

            // Deletes any KEYMODULESLOT names still present in the FlexCel output, so they do not
            // reach the final file.
            foreach (IName name in worksheet.Workbook.Names) {
                if (name.Name.ToUpper() == "KEYMODULESLOT") {
                    name.Delete();
                }
            }

            // Names and their rows are removed before the company rows and before formula
            // translation, so those later searches see the trimmed sheets.
            Report.RemoveUnselectedNames(selectedWorksheets, workbook);
            this.RemoveUnselectedRows(selectedWorksheets, workbook);
            this.TranslateFormulas(workbook);
            UsedRangeHelper.RemediateUsedRange(workbook);

            byte[] result = workbook.SaveToMemory(FileFormat.OpenXMLWorkbook);
            workbook.Close();
            // Throws if the saved workbook is empty.
            Condition.Ensures(result).IsNotShorterThan(1);
			return result;
		}
		
		/// Translates the formulas of the matching cells, clearing those that cannot be translated.
        public void TranslateFormulas(IWorkbook workbook) {
            // LookAt.Whole limits the matches to cells whose entire formula text is "Description"
            // on the first worksheet. A cell whose translation throws ArgumentException is cleared
            // rather than stopping the export.
            List<IRange> range = Report.FindCells("Description", workbook.Worksheets[0].UsedRange, FindLookIn.Formulas);
			foreach (var r in range) {
				try {
					r.Formula = FormulaTranslator.TranslateUK(r.Formula);
				} catch (ArgumentException) {
                    r.Formula = string.Empty;                                                                               
                }
			}
		}

        /// Removes the rows of the company sections that were not selected.
        private void RemoveUnselectedRows(List<string> selectedWorksheets, IWorkbook workbook) {
            // Worksheets 1 to 3 lose their section rows unless the company is specified. Worksheet
            // 4 loses its "Variance" row unless company details are selected. A search result of
            // -1 means the text was not found, and that sheet is left alone.
            bool hasCompanySpecified = Report.HasCompanySpecified(selectedWorksheets);
            bool hasCompanyDetails = Report.HasCompanyDetails(selectedWorksheets);

            if (!hasCompanySpecified) {
                int intGroup1Row = Report.GetGroupLogoAssetRow(workbook.Worksheets[1], "Logo No.1");
                if (intGroup1Row != -1) {
                    Report.Remove1DRange(workbook.Worksheets[1], intGroup1Row);
                }

                int intGroupSummaryRow = Report.GetGroupLogoAssetRow(workbook.Worksheets[2], "Summary No.1");
                if (intGroupSummaryRow != -1) {
                    Report.Remove1DRange(workbook.Worksheets[2], intGroupSummaryRow);
                }

                int intGroupDetails = Report.GetGroupLogoAssetRow(workbook.Worksheets[3], "Details No.1");
                if (intGroupDetails != -1) {
                    Report.Remove1DRange(workbook.Worksheets[3], intGroupDetails);
                }
            }

            if (!hasCompanyDetails) {
                int intSetup = Report.GetGroupLogoAssetRow(workbook.Worksheets[4], "Variance");
                if (intSetup != -1) {
                    Report.Remove1DRange(workbook.Worksheets[4], intSetup);
                }
            }
        }

        /// Removes the cell in column A of the given row, shifting the cells below up.
        private static void Remove1DRange(IWorksheet wsCashflow, int row) {
            // Only the single cell in column A is deleted. Cells in other columns of that row stay
            // where they are.
            IRange rangeStart = wsCashflow.Cells[string.Format("A{0}", row)];
            rangeStart.Delete(DeleteShiftDirection.Up);
        }

        /// Deletes the names, and the rows they refer to, of the worksheets that were not selected.
        private static void RemoveUnselectedNames(List<string> selectedWorksheets, IWorkbook workbook) {
            // A name is kept only if it equals "LIST" plus the upper-cased name of a selected
            // sheet, for example "Sales" keeps "LISTSALES". "_FilterDatabase" is always kept.
            List<string> listNames = selectedWorksheets.Select(x => string.Format("LIST{0}", x.ToUpper())).ToList();
            List<IRange> rangesToDelete = new List<IRange>();
            foreach (IName name in workbook.Names) {
                if (!listNames.Contains(name.Name.ToUpper())) {
                    if (!string.Equals(name.Name, "_FilterDatabase", StringComparison.OrdinalIgnoreCase)) {
                        rangesToDelete.AddRange(NamedRanges.GetRows(workbook.Worksheets[0], name));
                        name.Delete();
                    }
                }
            }

            if (rangesToDelete.Any()) {
                // Rows are deleted from the bottom up, so each deletion leaves the rows above it
                // in place. For example, with rows 5 and 10, deleting row 5 first would move row
                // 10 up to row 9 before its turn came.
                rangesToDelete = rangesToDelete.OrderByDescending(r => Report.GetRowIndexOfRange(r)).ToList();
                foreach (IRange range in rangesToDelete) {
                    range.Delete(DeleteShiftDirection.Up);
                }
            }
        }

        /// Returns the row number of a range in column A.
        private static int GetRowIndexOfRange(IRange range) {
            // A relative A1 address with no "$" signs is requested, so "A12" gives 12. For a
            // multi-cell address such as "A3:A5", the regex reads only the first row, 3. Any range
            // that does not start in column A fails the Requires check.
            string address = range.GetAddress(false, false, ReferenceStyle.A1, false, null);
            Condition.Requires(address[0]).IsEqualTo('A');
            Regex regex = new Regex(@"^A(\d+)", RegexOptions.None);
            Match match = regex.Match(address);
            string rowNumber = match.Groups[1].Value;
            return int.Parse(rowNumber);
        }

        protected Stream OpenTemplate() {
            Stream stream = File.OpenRead(this.XlsxTemplateFilePath());
            return stream;
        }

        private string XlsxTemplateFilePath() {
            // For example, with Type "Balances.xlsx" the path is {assembly
            // folder}\Templates\Balances.xlsx.
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Templates", this.Type);
        }

        /// Runs the FlexCel report over the template with the rows of the current phase.
        public byte[] RunFlexCelReport(byte[] paramTemplate, int numRows) {
            using (Stream templateStream = new MemoryStream(paramTemplate)) {
                using (MemoryStream outputStream = new MemoryStream()) {
                    // Base currency values are set for every phase. Each phase case registers its
                    // own row list as the "Columns" table, along with its labels and the logo. A
                    // phase not listed runs the template with only the currency values.
                    using (FlexCelReport flexCelReport = new FlexCelReport(true)) {
                        this.SetBaseCurrencyValues(flexCelReport);
                        switch (this.mPhase) {
                            case Phase.Balances:
                                List<ReportRow> reportRows = new ReportRow().GetData(numRows);
                                flexCelReport.AddTable<ReportRow>("Columns", reportRows);
                                Report.SetBalanceLabels(flexCelReport);
                                flexCelReport.SetValue("Logo", Imaging.ReportLogo.GetImage());
                                break;
                            case Phase.Accounts:
                                List<AccountRow> accountRows = new AccountRow().GetData(numRows);
                                flexCelReport.AddTable<AccountRow>("Columns", accountRows);
                                Report.SetAccountLabels(flexCelReport);
                                flexCelReport.SetValue("Logo", Imaging.ReportLogo.GetImage());
                                break;
                            case Phase.ComparativeBalances:
                                List<ComparativeBalanceSheetRow> comparativeRows = new ComparativeBalanceSheetRow().GetComparativeBalanceSheetRows(numRows);
                                flexCelReport.AddTable<ComparativeBalanceSheetRow>("Columns", comparativeRows);
                                Report.SetBalanceLabels(flexCelReport);
                                flexCelReport.SetValue("Logo", Imaging.ReportLogo.GetImage());
                                break;
                            case Phase.Categories:
                                List<CategoryRow> categoryRows = new CategoryRow().GetData(numRows);
                                flexCelReport.AddTable<CategoryRow>("Columns", categoryRows);
                                Report.SetCategoryLabels(flexCelReport);
                                flexCelReport.SetValue("Logo", Imaging.ReportLogo.GetImage());
                                break;
                            case Phase.CashAccounts:
                                List<SheetUIBalance> sheetUIBalances = new SheetUIBalance().GetSheetUIBalances(numRows);
                                flexCelReport.AddTable<SheetUIBalance>("Columns", sheetUIBalances);
                                Report.SetCashAccountLabels(flexCelReport);
                                flexCelReport.SetValue("Logo", Imaging.ReportLogo.GetImage());
                                break;
                        }
                        // FlexCel replaces the template tags with the registered tables and
                        // values, and the filled workbook is returned as bytes.
                        flexCelReport.Run(templateStream, outputStream);
                        return outputStream.ToArray();
                    }
                }
            }
        }

        // let the user know which company is reporting, and in which currency
        public void SetBaseCurrencyValues(FlexCelReport paramReport) {
            // The keys are the value names the template tags refer to, so they must match the
            // template text exactly.
            paramReport.SetValue("5d014e7c-556e-4aa5-ab75-28b71e4a19ea", this.mobjBaseCurrency.Name);
            paramReport.SetValue("d4d23143-324a-40d2-9874-640b492693b7", this.mobjBaseCurrency.Currency);
        }

        // column headers of the balance rows
        private static void SetBalanceLabels(FlexCelReport paramReport) {
            // Each key must match a tag in the template. The phases that call this method share
            // these labels.
            paramReport.SetValue("73a14366-3094-4ce1-bc5d-1697d84feca3", "Sales");
            paramReport.SetValue("91cad287-2e28-4d1e-a894-3fb0f52ea1ab", "Purchases");
            paramReport.SetValue("1d1e71c4-eb4c-4f70-a015-90f79013f66d", "Direct Expenses");
            paramReport.SetValue("adb249a8-afaf-4c48-8d5d-c151a750957c", "Overheads");
            paramReport.SetValue("89a7fa8c-a5c4-4160-a61b-2f0c08c004bf", "Prior");
            paramReport.SetValue("331d060d-06ee-4ab4-aae4-386cd28bc021", "Sales");
            paramReport.SetValue("fc04836f-1be9-40b0-8be9-73f179ed25f7", "Purchases");
        }

        private static void SetAccountLabels(FlexCelReport paramReport) {
            paramReport.SetValue("AccountsHeading1", "Account");
            paramReport.SetValue("AccountsHeading2", "Debit");
            paramReport.SetValue("AccountsHeading3", "Credit");
            paramReport.SetValue("AccountsHeading4", "Balance");
            paramReport.SetValue("AccountsHeading5", "Total");
        }

        private static void SetCashAccountLabels(FlexCelReport paramReport) {
            paramReport.SetValue("CashAccountsHeading", "Cash Accounts");
        }

        private static void SetCategoryLabels(FlexCelReport paramReport) {
            paramReport.SetValue("CategoriesHeading1", "Category");
            paramReport.SetValue("CategoriesHeading2", "Current");
            paramReport.SetValue("CategoriesHeading3", "Prior");
        }
		
		/// Whether the Company sheet is selected together with the reports and other sheets.
		public static bool HasCompanySpecified(List<string> selectedWorksheets) {
            // Works on an upper-cased copy, so the caller's list is unchanged and the match
            // ignores case. List.Remove drops only the first "COMPANY". The result is true only
            // when "COMPANY REPORTS" remains with at least one other entry. For example, ["Company
            // Reports","Company"] gives false, while ["Company Reports","Sales"] gives true.
            var listChange = new List<string>(selectedWorksheets);
            listChange = listChange.Select(x => x.ToUpper()).ToList();

            if (listChange.Contains("COMPANY")) {
                bool isRemoved = listChange.Remove("COMPANY"); }

            if (listChange.Contains("COMPANY REPORTS")) {
                if (listChange.Count > 1) {
					return true; } }

            return false;
		}
		
		/// Whether the Company details are selected as well.
		public static bool HasCompanyDetails(List<string> selectedWorksheets) {
            var listChange = new List<string>(selectedWorksheets);
            listChange = listChange.Select(x => x.ToUpper()).ToList();

            // True only when HasCompanySpecified is true and the selection also contains
            // "COMPANY", compared without regard to case.
            if (HasCompanySpecified(selectedWorksheets)) {
                if (listChange.Contains("COMPANY")) {
					return true; } }

            return false;
		}

        /// Returns the row number of the single cell matching the search text, or -1.
        public static int GetGroupLogoAssetRow(IWorksheet ws, string strSearch) {
            List<IRange> sr = Report.FindCells(strSearch, ws.UsedRange, FindLookIn.Formulas);
            // Throws if the search text matches more than one cell. Zero matches return -1, and
            // one match returns that cell's row number.
            Condition.Ensures(sr).IsNotLongerThan(1);
            if (sr.Count == 1) {
                return Report.GetRowIndexOfRange(sr[0]); 
            }

            return -1;
        }

        /// Searches a worksheet for a string match
        public static List<IRange> FindCells(string searchString, IRange usedRange, FindLookIn rangeType) {
            List<IRange> matchedRanges = new List<IRange>();
            IRange rangeMatch = null, foundRange = null;
            // Find is given the previous match as the starting cell, so each search moves on.
            // Because it wraps around, the loop stops when it comes back to the first match's
            // address. The result is in row order and has no duplicates.
            rangeMatch = usedRange.Find(searchString, null, rangeType, LookAt.Whole, SearchOrder.ByRows, SearchDirection.Next, false);
            if (rangeMatch != null) {
                foundRange = rangeMatch;
                do {
                    matchedRanges.Add(rangeMatch);
                    rangeMatch = usedRange.Find(searchString, rangeMatch, rangeType, LookAt.Whole, SearchOrder.ByRows, SearchDirection.Next, false);
                }
                while (!Equals(rangeMatch.Address, foundRange.Address));
            }
            return matchedRanges;
        }

        private bool IsKeyModuleSlot(IName name) => (name.Name.ToUpper() == this.keyModuleSlotName);

		#endregion
	}
}
