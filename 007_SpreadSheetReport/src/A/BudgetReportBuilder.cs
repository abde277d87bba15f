/*
 * Builds a budget report inside the supplied WorkbookView, adding one worksheet for each slice
 * from BudgetAnalysisReportBuilder. Branch slices come first, then area slices when divisions are
 * enabled, then one total slice. Each slice is rendered to workbook bytes by its own UUZ and
 * copied in by AppendSheet. The sheet is then registered in both registries through
 * WorkbookView.ActiveSheet, so WorkbookView must be set before Build, and each AddSheet call must
 * follow its AppendSheet.
 */
using System.Linq;
using System.Text;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using DataAccessDB;
using SpreadSheetReport.Options;
using SpreadSheetReport.Sheets;
using SpreadSheetReport;

namespace A
{
	public class BudgetReportBuilder
	{
		private BudgetAccountsDocument	document;
		private WorkbookView			workbookView;

		private readonly CoreDataModel	dbContext;

		public BudgetReportBuilder(CoreDataModel dbContext, BudgetAccountsDocument document)
		{
			this.dbContext	= dbContext;
			this.document	= document;
		}

		public WorkbookView WorkbookView
		{
			get { return this.workbookView; }
			set { this.workbookView = value; }
		}

		public CoreDataModel DbContext
		{
			get { return dbContext; }
		}

		/// <summary>
		/// Both registries are created before any branching, so callers get whatever sheets were
		/// registered, even on the early return below.
		/// </summary>
		public byte[] Build(out SheetBandRegistry bandTracker, out ReportSheetRegistry filterTracker)
		{
			bandTracker		= new SheetBandRegistry();
			filterTracker	= new ReportSheetRegistry();
			BudgetAnalysisReportBuilder analysisBuilder			= new BudgetAnalysisReportBuilder(DbContext, this.document);

			//	1) Departmental summary (if divisions are enabled).
			//	2) Divisional summaries (one for each division - if (entity type == division) && (divisions enabled).
			//	3) Grand total.
					
			//	Get department breakdown slices.
			bool enableDivisions = this.document.Budget.EnableDivisions;
			// Branch and area sheets are added only when the budget type matches a value read from
			// the resource table; otherwise only the total sheet is added.
			if ((int)this.document.Budget.BudgetType == ResourceNumbers.GetInt32(380))
			{
				var slices = analysisBuilder.BuildBranch();

				//	Append department reports.
				foreach (int slice in slices.Keys.OrderBy(i => i))
				{
					// Keys are visited in ascending order, so sheets appear sorted by key, and the
					// same key goes into the filter info below.
					UUZ uuz			= new UUZ(DbContext, this.document.ClientId);
					byte[] bytes	= uuz.WB(slices[slice], bandTracker);
					AppendSheet(bytes, WorkbookView, slice, slices[slice].EntityName, (ReportingEntityType)ResourceNumbers.GetInt32(384));

					bandTracker.AddSheet(WorkbookView.ActiveSheet, uuz.BandOrganizer);

					SheetReportingInfo sheetInfo			= new SheetReportingInfo((ReportingEntityType)ResourceNumbers.GetInt32(388), slice);
					filterTracker.AddSheet(WorkbookView.ActiveSheet, sheetInfo);
				}

				//	Append division summaries.
				if (enableDivisions)
				{
					// Area slices are sorted by string key with the default comparer, and their
					// filter info carries department ids and a name instead of a single id.
					var divisionSlices	= analysisBuilder.BuildArea();
					foreach (string key in divisionSlices.Keys.OrderBy(i => i))
					{
						UUZ uuz			= new UUZ(DbContext, this.document.ClientId);
						byte[] bytes	= uuz.WB(divisionSlices[key], bandTracker);
						AppendSheet(bytes, WorkbookView, divisionSlices[key].EntityId, divisionSlices[key].EntityName, (ReportingEntityType)ResourceNumbers.GetInt32(392));

						bandTracker.AddSheet(WorkbookView.ActiveSheet, uuz.BandOrganizer);

						SheetReportingInfo sheetInfo			= new SheetReportingInfo((ReportingEntityType)ResourceNumbers.GetInt32(396), divisionSlices[key].DepartmentIds , divisionSlices[key].EntityName);
						filterTracker.AddSheet(WorkbookView.ActiveSheet, sheetInfo);
					}
				}
			}

			//	Append "total" sheet.
			UUZ uuzTotal		= null;
			byte[] bytesTotal	= null;
			BudgetForecastDataBlo sliceTotal		= analysisBuilder.BuildDepartment();
		
			// With no total slice the method stops here, leaving any branch and area sheets
			// already appended and registered.
			if (sliceTotal == null)
				return null;

			uuzTotal			= new UUZ(DbContext, this.document.ClientId);
			bytesTotal			= uuzTotal.WB(sliceTotal, bandTracker);

			AppendSheet(bytesTotal, WorkbookView, sliceTotal.EntityId, sliceTotal.EntityName, (ReportingEntityType)ResourceNumbers.GetInt32(400));

			bandTracker.AddSheet(WorkbookView.ActiveSheet, uuzTotal.BandOrganizer);

			SheetReportingInfo totalSheetInfo		= new SheetReportingInfo((ReportingEntityType)ResourceNumbers.GetInt32(404));
			filterTracker.AddSheet(WorkbookView.ActiveSheet, totalSheetInfo);

			return null;
		}

		/// <summary>
		/// Opens the bytes in a separate workbook set and copies one worksheet after the view's
		/// active worksheet, holding the view's lock while the sheet is named and coloured.
		/// </summary>
		void AppendSheet(byte[] workbookBytes, WorkbookView view, int entityId, string entityName, ReportingEntityType entityType)
		{
			IWorkbookSet wbs	= Factory.GetWorkbookSet();
			IWorkbook wb		= wbs.Workbooks.OpenFromMemory(workbookBytes);

			view.ActiveWorkbookSet.GetLock();

			try
			{
				var worksheet	= wb.Worksheets[ResourceNumbers.GetInt32(408)].CopyAfter(view.ActiveWorksheet);

				// A sheet whose name passes QLZ.Z against a resource string is deleted once the
				// copy is in place.
				if (QLZ.Z(view.ActiveWorkbook.Worksheets[ResourceNumbers.GetInt32(412)].Name, ResourceStrings.GetString(945)))
				{
					view.ActiveWorkbook.Worksheets[ResourceNumbers.GetInt32(416)].Delete();
				}

				// The type is shifted by a resource offset so the cases are 0, 1 and 3; any other
				// value keeps the copied sheet's name and tab colour.
				switch ((int)entityType - ResourceNumbers.GetInt32(420))
				{
					case 0:
					{
						view.ActiveSheet.Tab.Color	= SheetTabColors.Primary;
						view.ActiveSheet.Name		= TextTruncation.Truncate(string.Format(ResourceStrings.GetString(958), entityId, entityName), ResourceNumbers.GetInt32(424)).AddCommaSpace();
						break;								
					}
												   
					case 1:
					{
						view.ActiveSheet.Tab.Color	= SheetTabColors.Secondary;
						view.ActiveSheet.Name		= TextTruncation.Truncate(NameFormat.Apply(ResourceStrings.GetString(977), entityName), ResourceNumbers.GetInt32(428)).AddCommaSpace();
						break;
					}
												  
					case 3:
					{
						view.ActiveSheet.Tab.Color	= SheetTabColors.Neutral;
						view.ActiveSheet.Name		= ResourceStrings.GetString(930);
						break;
					}
				}
			}
			finally 
			{
				// Runs on every exit from the try, so the temporary workbook is closed and the
				// lock released even when copying or naming throws.
				wb.Close();
				view.ActiveWorkbookSet.ReleaseLock();
			}
		}

	}
}
