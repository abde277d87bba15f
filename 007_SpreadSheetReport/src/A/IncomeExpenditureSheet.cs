/*
 * Produces the income and expenditure sheet by filling a FlexCel template and placing the result
 * into a SpreadsheetGear view. WB opens the template stream from HPZ.Z(AB()), sets named values
 * and the STableValues table, hooks XB to sheet band generation and runs the report into memory.
 * GB opens those bytes as a separate workbook and copies its first sheet after the view's active
 * sheet, then removes the view's first sheet. It then unhides a column and renames the sheet, and
 * for consolidated clients it strips summary rows and charts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DataAccessDB;
using FlexCel.Report;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Windows.Forms;
using SpreadsheetGear.Shapes;

namespace A
{

	public class IncomeExpenditureSheet : VRZ
	{
		private List<TU> rows;

		private readonly IncomeExpenditureRowBuilder.ReportInfo reportInfo;

		private readonly string intervalText;

		private readonly AppState.ClientSummary clientInfo;

		public IncomeExpenditureSheet(List<TU> rows, IncomeExpenditureRowBuilder.ReportInfo reportInfo, System.ValueTuple<CoreDataModel, Client> context) : base("Income and expenditure")
		{
			this.rows = rows;
			this.reportInfo = reportInfo;
			this.intervalText = reportInfo.Interval.ToString();
			this.clientInfo = AppState.ClientSummary.GetSummary(context.Item1, context.Item2.Id);
		}

		public byte[] WB()
		{
			using (Stream stream = HPZ.Z(this.AB()))
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					using (FlexCelReport flexCelReport = new FlexCelReport(true))
					{
						flexCelReport.SetValue("Country", this.intervalText);
						// Each BookTypes lookup throws KeyNotFoundException if ReportInfo lacks
						// that entry, so every key used here must be present.
						flexCelReport.SetValue("Company", this.reportInfo.BookTypes[BX.Company]);
						flexCelReport.SetValue("IncomeAccu", this.reportInfo.BookTypes[BX.IncomeAccu]);
						flexCelReport.SetValue("ExpenditureAccu", this.reportInfo.BookTypes[BX.ExpenditureAccu]);
						flexCelReport.SetValue("TotalAccu", this.reportInfo.BookTypes[BX.TotalAccu]);
						flexCelReport.SetValue("LimitedFor", this.reportInfo.BookTypes[BX.LimitedFor]);
						flexCelReport.SetValue("UnrestrictedOfficeDepartments", this.reportInfo.BookTypes[BX.UnrestrictedOfficeDepartments]);
						flexCelReport.SetValue("UnrestrictedAdministrativeSupport", this.reportInfo.BookTypes[BX.UnrestrictedAdministrativeSupport]);
						flexCelReport.SetValue("PermanentReserve", this.reportInfo.BookTypes[BX.PermanentReserve]);
						flexCelReport.SetValue("ExcessOfIncomeOverExpenditure", this.reportInfo.BookTypes[BX.ExcessOfIncomeOverExpenditure]);
						flexCelReport.AddTable<TU>("STableValues", this.rows);
						flexCelReport.SetValue("ChargityName", AppState.AppSession.Instance.GetLastImportPeriodEnd());
						BalanceSheetReportValues reportValues = new BalanceSheetReportValues(this.clientInfo);
						reportValues.SetValues(flexCelReport);
						// XB is attached before Run, so it is in place for the bands generated
						// during the run.
						flexCelReport.AfterGenerateSheetBand += this.XB;

						flexCelReport.Run(stream, memoryStream);
					}
					return memoryStream.ToArray();
				}
			}
		}

		public void GB(WorkbookView view)
		{
			view.GetLock();
			view.BeginUpdate();
			try
			{
				IWorkbookSet workbookSet = Factory.GetWorkbookSet();
				IWorkbook workbook = workbookSet.Workbooks.OpenFromMemory(this.WB());
				((ISheet)workbook.Worksheets[0]).CopyAfter((ISheet)view.ActiveWorksheet);
				((ISheet)view.ActiveWorkbookSet.Workbooks[0].Worksheets[0]).Delete();
				// This end-and-restart keeps the calls paired, because the finally block's
				// EndUpdate closes the second BeginUpdate.
				view.EndUpdate();
				view.BeginUpdate();
				view.ActiveWorkbookSet.ReferenceStyle = ReferenceStyle.A1;
				// The row follows the table size: 12 rows give $L$18. A null result is skipped.
				IRange range = ((ISheet)view.ActiveWorksheet).EvaluateRange(string.Format("'STableValues'!$L${0}", this.rows.Count + 6));
				if (range != null)
				{
					range.Columns.Hidden = false;
				}
				((ISheet)view.ActiveWorksheet).Name = "I&E Overview";
				if (this.clientInfo.IsConsolidated)
				{
					// Each call deletes whatever row sits at 31 at that moment, and the rows below
					// move up. Three calls therefore remove the original rows 31, 32 and 33.
					IncomeExpenditureSheet.DeleteSummaryRow(view);
					IncomeExpenditureSheet.DeleteSummaryRow(view);
					IncomeExpenditureSheet.DeleteSummaryRow(view);

					ShapesToDelete(view);
				}
			}
			finally
			{
				view.EndUpdate();
				view.ReleaseLock();
			}
		}

		private static void ShapesToDelete(WorkbookView view)
		{
			IShapes shapes = view.ActiveWorksheet.Shapes;
			// Walking from the last shape down means a deletion never shifts a shape not yet
			// visited.
			for (int i = shapes.Count - 1; i >= 0; i--)
			{
				IShape shape = shapes[i];
				IChart chart = shape.Chart;
				if (chart != null)
				{
					if (chart.ChartTitle.Text.StartsWith("Management Accounts:"))
					{
						shape.Delete();
					}
				}
			}
		}


		private static void DeleteSummaryRow(WorkbookView view)
		{
			IRange range = ((ISheet)view.ActiveWorksheet).EvaluateRange("StableValues!$B$31");
			if (range != null)
			{
				range.EntireRow.Delete();
			}
		}
	}
}
