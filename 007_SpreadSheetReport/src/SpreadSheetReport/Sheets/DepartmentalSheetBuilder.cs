/*
 * Builds a departmental profit and loss workbook inside a WorkbookView from the document's
 * computed series whose DataSeriesOrdinate is 0. It makes one sheet per department, then one per
 * project, then at most one company sheet. Each sheet is rendered to bytes, copied after the
 * active sheet by the shared WorkbookSheetCopier, auto-fitted and added to the SheetBandRegistry
 * with its band organizer. During rendering, a calculation handler for each non-empty group is
 * registered on the registry's current handlers under the group's table name. Registry sheet
 * indexes are refreshed after the departments and again after the final sheet deletion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using A;
using CuttingEdge.Conditions;
using DataAccessDB;
using FlexCel.LiveTable;
using FlexCel.Report;
using SpreadSheetReport.Beans;


namespace SpreadSheetReport.Sheets
{
    public class DepartmentalSheetBuilder
    {
        private readonly DataAccessDB.DepartmentalAccountsDocument document;

        private readonly WorkbookSheetCopier sheetCopier;

        private const string TemplateFileName = "PandLTemplateDepartmentalShort.xlsx";

        private DataAccessDB.CoreDataModel dbContext;

        private DataAccessDB.Client client;

        /// <summary>
        /// Holds each generated sheet with its band organizer, plus the handler set that
        /// AddDepartmentTables and AddEntityTables register into; exposed read-only through
        /// LiveTables.
        /// </summary>
        private readonly SheetBandRegistry liveTables = new SheetBandRegistry();
        public DepartmentalSheetBuilder(DataAccessDB.CoreDataModel dbContext, DataAccessDB.DepartmentalAccountsDocument document, DataAccessDB.Client client)
        {
            this.DbContext = dbContext;
            this.document = document;
            this.Client = client;
            this.sheetCopier = new WorkbookSheetCopier();
        }
        public DataAccessDB.CoreDataModel DbContext
        {
            get
            {
                return this.dbContext;
            }
            set
            {
                this.dbContext = value;
            }
        }
        public DataAccessDB.Client Client
        {
            get
            {
                return this.client;
            }
            set
            {
                this.client = value;
            }
        }
        public SheetBandRegistry LiveTables
        {
            get
            {
                return this.liveTables;
            }
        }
        /// <summary>
        /// Sheets go in a fixed order: departments, then projects, then the company. Each copy is
        /// placed after the current active sheet, and the ActiveSheet right after copying is what
        /// gets auto-fitted and registered.
        /// </summary>
        public void BuildSheets(SpreadsheetGear.Windows.Forms.WorkbookView workbookView)
        {
            // One shared pair used as the third header on every sheet built below.
            Tuple<string, string> reportHeader = new Tuple<string, string>(ResourceStrings.GetString(2896), ResourceStrings.GetString(3995));
            // The filter is materialised with ToList and then sorted by OrdinateInWorkBook, so
            // departments at ordinates 5, 2 and 9 are built in the order 2, 5, 9.
            IEnumerable<LVZ<int?, int>> departmentSeries = from x in (from x in this.document.ComputedData.ComputedDataSeries
                                                                where x.DataSeriesOrdinate == 0 && x.ReportingEntity == ReportingEntityType.Department
                                                                select new LVZ<int?, int>(x.DepartmentId, x.OrdinateInWorkBook)).ToList<LVZ<int?, int>>()
                                                     orderby x.OrdinateInWorkBook
                                                     select x;
            foreach (LVZ<int?, int> series in departmentSeries)
            {
                // Looked up before the null check below. GetDepartmentName returns null for a null
                // id instead of failing.
                string departmentName = this.GetDepartmentName(series.DepartmentId);
                Tuple<string, string> sheetTitle = new Tuple<string, string>(ResourceStrings.GetString(2864), ResourceStrings.GetString(3674));
                // Throws when a department series has no DepartmentId, because the sheet name and
                // the copy below both read its Value.
                Condition.Ensures(series.DepartmentId).IsNotNull(ResourceStrings.GetString(4026));
                Tuple<string, string> sheetName = new Tuple<string, string>(ResourceStrings.GetString(2816), string.Format(ResourceStrings.GetString(958), series.DepartmentId.Value, departmentName));
                BandOrganizer bandOrganizer;
                byte[] workbookData = this.CreateDepartmentSheet(series.OrdinateInWorkBook, series.DepartmentId.Value, out bandOrganizer, new List<Tuple<string, string>>
                {
                    sheetTitle,
                    sheetName,
                    reportHeader
                });
                // The id and name are passed on so the copier can format and truncate the tab name
                // itself.
                this.sheetCopier.CopySheet(workbookData, workbookView, series.DepartmentId.Value, departmentName, ReportingEntityType.Department);
                WorkbookSheetCopier.AutoFitColumns(workbookView);
                this.liveTables.AddSheet(workbookView.ActiveSheet, bandOrganizer);
            }
            this.liveTables.UpdateSheetIndexes();
            IEnumerable<FVZ<string, int>> projectSeries = from x in (from x in this.document.ComputedData.ComputedDataSeries
                                                                   where x.DataSeriesOrdinate == 0 && x.ReportingEntity == ReportingEntityType.Project
                                                                   select new FVZ<string, int>(x.EntityName, x.OrdinateInWorkBook)).ToList<FVZ<string, int>>()
                                                        orderby x.OrdinateInWorkBook
                                                        select x;
            using (IEnumerator<FVZ<string, int>> enumerator = projectSeries.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    FVZ<string, int> project = enumerator.Current;
                    BandOrganizer projectBandOrganizer;
                    Tuple<string, string> projectTitle = new Tuple<string, string>(ResourceStrings.GetString(2864), ResourceStrings.GetString(3695));
                    // A null EntityName becomes an empty header value. The raw, possibly null,
                    // name still goes to the copier.
                    Tuple<string, string> projectName = new Tuple<string, string>(ResourceStrings.GetString(2816), project.EntityName ?? "");
                    byte[] projectData = this.CreateEntitySheet(project.OrdinateInWorkBook, ReportingEntityType.Project, out projectBandOrganizer, new List<Tuple<string, string>>
                    {
                        projectTitle,
                        projectName,
                        reportHeader
                    });
                    this.sheetCopier.CopySheet(projectData, workbookView, null, project.EntityName, ReportingEntityType.Project);
                    WorkbookSheetCopier.AutoFitColumns(workbookView);
                    this.liveTables.AddSheet(workbookView.ActiveSheet, projectBandOrganizer);
                }
            }
            // With no company series the company sheet is skipped; more than one matching series
            // makes SingleOrDefault throw.
            ComputedDataSeries companySeries = this.document.ComputedData.ComputedDataSeries.SingleOrDefault(x => x.DataSeriesOrdinate == 0 && x.ReportingEntity == ReportingEntityType.Company);
            if (companySeries != null)
            {
                BandOrganizer companyBandOrganizer;
                Tuple<string, string> companyTitle = new Tuple<string, string>(ResourceStrings.GetString(2864), ResourceStrings.GetString(930));
                Tuple<string, string> companyName = new Tuple<string, string>(ResourceStrings.GetString(2816), companySeries.EntityName ?? "");
                byte[] companyData = this.CreateEntitySheet(companySeries.OrdinateInWorkBook, ReportingEntityType.Company, out companyBandOrganizer, new List<Tuple<string, string>>
                {
                    companyTitle,
                    companyName,
                    reportHeader
                });
                this.sheetCopier.CopySheet(companyData, workbookView, null, companySeries.EntityName, ReportingEntityType.Company);
                WorkbookSheetCopier.AutoFitColumns(workbookView);
                this.liveTables.AddSheet(workbookView.ActiveSheet, companyBandOrganizer);
            }
            // The removal and re-selection happen under the workbook set lock, which is released
            // in finally even if the delete throws.
            workbookView.ActiveWorkbookSet.GetLock();
            try
            {
                // Deleting a sheet shifts the positions of the sheets after it, which is why
                // UpdateSheetIndexes runs again below.
                workbookView.ActiveWorkbookSet.Workbooks[ResourceNumbers.GetInt32(1996)].Worksheets[ResourceNumbers.GetInt32(2000)].Delete();
                workbookView.ActiveSheet = workbookView.ActiveWorkbookSet.Workbooks[ResourceNumbers.GetInt32(2004)].Worksheets[ResourceNumbers.GetInt32(2008)];
                this.liveTables.UpdateSheetIndexes();
            }
            finally
            {
                workbookView.ActiveWorkbookSet.ReleaseLock();
            }
        }

        /// <summary>
        /// Matches on SageId among the current session client's departments, not this builder's
        /// Client property. It returns null for a null id or when nothing matches; string.Format
        /// renders that null as empty text. SingleOrDefault throws if two departments share the
        /// SageId.
        /// </summary>
        private string GetDepartmentName(int? departmentId)
        {
            bool hasDepartment = departmentId != null;
            DataAccessDB.Department department;
            if (hasDepartment)
            {
                department = AppState.AppSession.Instance.CurrentClient.Departments.SingleOrDefault((DataAccessDB.Department c) => c.SageId == departmentId.Value);
                bool found = department != null;
                if (found)
                {
                    return department.Name;
                }
            }
            return null;
        }
        /// <summary>
        /// Renders the series at the given ordinate to bytes and registers its group tables for one
        /// department. bandOrganizer comes from the same VRZ instance that produced the bytes.
        /// </summary>
        private byte[] CreateDepartmentSheet(int ordinate, int departmentId, out BandOrganizer bandOrganizer, List<Tuple<string, string>> headers = null)
        {
            PRZ sheetData = new PRZ(this.document.ComputedData, ordinate);
            VRZ sheetDocument = new VRZ(ResourceStrings.GetString(3712));
            byte[] result = sheetDocument.WB(sheetData.LB(), sheetData.AB, headers);
            this.AddDepartmentTables(sheetData.LB(), sheetData.MZ, departmentId);
            bandOrganizer = sheetDocument.BandOrganizer;
            return result;
        }
        private byte[] CreateEntitySheet(int ordinate, ReportingEntityType reportingEntity, out BandOrganizer bandOrganizer, List<Tuple<string, string>> headers = null)
        {
            PRZ sheetData = new PRZ(this.document.ComputedData, ordinate);
            VRZ sheetDocument = new VRZ(ResourceStrings.GetString(3712));
            byte[] result = sheetDocument.WB(sheetData.LB(), sheetData.AB, headers);
            // Single throws unless exactly one series has this OrdinateInWorkBook. The SageIds of
            // that series' departments are handed, with the entity type, to each table source.
            this.AddEntityTables(sheetData.LB(), sheetData.MZ, this.document.ComputedData.ComputedDataSeries.Single((ComputedDataSeries x) => x.OrdinateInWorkBook == ordinate).ComputedDataSeriesDepartments.Select((ComputedDataSeriesDepartment x) => x.SageId).ToArray<int>(), reportingEntity);
            bandOrganizer = sheetDocument.BandOrganizer;
            return result;
        }
        /// <summary>
        /// Only groups with at least one record get a handler. Each handler is the BuildBeans
        /// delegate of a table source already set to this department and the sheet's intervals,
        /// registered under the group's PhysicalTableName. The calculation itself is not run here;
        /// it runs only when the delegate is invoked.
        /// </summary>
        private void AddDepartmentTables(IEnumerable<ProfitLossGroup> groups, List<DateRange> intervals, int departmentId)
        {
            foreach (ProfitLossGroup group in from x in groups
                                                where x.Records.Any<ComputedDataSeriesDepartment>()
                                                select x)
            {
                SpreadSheetReport.CategoryCalculationService tableSource = group.JB();
                tableSource.SetDepartment(departmentId);
                tableSource.Intervals = intervals;
                this.liveTables.CurrentHandlers.Register<DRZ>(group.PhysicalTableName, new CalculationService.TableCalculation<DRZ>(tableSource.BuildBeans));

            }
        }
        /// <summary>
        /// Works like AddDepartmentTables, but each table source comes from the group's LB() and is
        /// scoped by entity type and a set of department SageIds rather than one department.
        /// </summary>
        private void AddEntityTables(IEnumerable<ProfitLossGroup> groups, List<DateRange> intervals, int[] departmentIds, ReportingEntityType reportingEntity)
        {
            foreach (ProfitLossGroup group in from x in groups
                                                where x.Records.Any<ComputedDataSeriesDepartment>()
                                                select x)
            {
                EntityCategoryCalculationService tableSource = group.LB();
                tableSource.SetReportingEntity(reportingEntity, departmentIds);
                tableSource.Intervals = intervals;
                this.liveTables.CurrentHandlers.Register<DRZ>(group.PhysicalTableName, new CalculationService.TableCalculation<DRZ>(tableSource.BuildBeans));
            }
        }
    }
}
