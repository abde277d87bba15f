/*
 * Builds a multi-sheet management-accounts workbook inside a SpreadsheetGear WorkbookView. Each
 * report generator returns workbook bytes and a BandOrganizer. MergeWorkbook opens the bytes in a
 * separate workbook set and copies one worksheet in after the view's active worksheet. BuildSheets
 * then renames the active sheet and records it with its organizer in the shared SheetBandRegistry.
 * Drill-down handlers are registered on that registry during the matching Create call, before
 * AddSheet for that sheet. The call order in BuildSheets sets the tab order, and callers read the
 * finished registry through GetOrganizers or SheetBands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CuttingEdge.Conditions;
using DataAccessDB;
using FlexCel.LiveTable;
using SpreadSheetReport.Beans;
using SpreadSheetReport.FinancialStatements;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using SpreadSheetReport.Sheets;
using SpreadSheetReport;

namespace A;

public partial class ManagementAccountsSheetBuilder {
    /// <summary>
    /// The drill-down report and the debtor and creditor sheet creators read this through DbContext
    /// each time BuildSheets runs, so replacing it changes only later builds.
    /// </summary>
    private CoreDataModel dbContext;
    /// <summary>
    /// Collects every generated sheet with its organizer, plus the handlers registered while that
    /// sheet's report is being produced; it is created once per builder and never reassigned.
    /// </summary>
    private SheetBandRegistry sheetBands = new();
    private readonly ManagementAccountsDocument document;
    private Client client;
    private Dictionary<int, BandOrganizer> liveTables;

    /// <summary>
    /// Stores the inputs without checking them. The document is fixed for the builder's life, while
    /// the context and client can be swapped through their properties before the next build.
    /// </summary>
    public ManagementAccountsSheetBuilder(CoreDataModel dbContext, ManagementAccountsDocument document, Client client) {
        DbContext = dbContext;
        this.document = document;
        Client = client;
    }

    public CoreDataModel DbContext {
        get => dbContext;
        set => dbContext = value;
    }

    public Client Client {
        get => client;
        set => client = value;
    }

    /// <summary>
    /// Holds the view's workbook-set lock for the whole build, and the finally releases it even if
    /// a generator throws. MergeWorkbook takes and releases the same lock again inside this outer
    /// hold for each sheet.
    /// </summary>
    public void BuildSheets(WorkbookView view) {
        view.ActiveWorkbookSet.GetLock();

        try {
            BandOrganizer bandOrganizer;
            // One bandOrganizer variable is reused for every sheet, so each AddSheet must run
            // right after its own Create and MergeWorkbook calls, before the next Create call
            // overwrites it.
            byte[] statementData = this.CreateStatementReport(out bandOrganizer);
            this.MergeWorkbook(statementData, view);
            view.ActiveSheet.Name = ResourceStrings.GetString(4840);
            this.sheetBands.AddSheet(view.ActiveSheet, bandOrganizer);

            byte[] periodData = this.CreatePeriodReport(out bandOrganizer);
            this.MergeWorkbook(periodData, view);
            view.ActiveSheet.Name = ResourceStrings.GetString(4851);
            this.sheetBands.AddSheet(view.ActiveSheet, bandOrganizer);

            // ProfitLoss Report
            byte[] profitLossData = this.CreateProfitLossReport(out bandOrganizer);
            this.MergeWorkbook(profitLossData, view);
            view.ActiveSheet.Name = ResourceStrings.GetString(4878);
            // Only the profit-and-loss, previous-period, drill-down and average sheets get
            // auto-fitted columns; the statement, period, debtor and creditor sheets keep the
            // widths of their generated workbooks.
            WorkbookSheetCopier.AutoFitColumns(view);
            this.sheetBands.AddSheet(view.ActiveSheet, bandOrganizer);

            // ProfitLoss Report - Previous period
            if (document.ComputedData.ComputedDataSeries.Count > ResourceNumbers.GetInt32(2368)) {
                byte[] previousProfitLossData = this.CreatePreviousProfitLossReport(out bandOrganizer);
                this.MergeWorkbook(previousProfitLossData, view);
                view.ActiveSheet.Name = ResourceStrings.GetString(4891);
                WorkbookSheetCopier.AutoFitColumns(view);
                this.sheetBands.AddSheet(view.ActiveSheet, bandOrganizer);
            }

            // DrillDown Sheet
            byte[] drillDownData = this.CreateDrillDownReport(out bandOrganizer);
            this.MergeWorkbook(drillDownData, view);
            view.ActiveSheet.Name = ResourceStrings.GetString(4906);
            // Kept so that this sheet can be made active again after the other sheets are added
            // and a worksheet is deleted.
            ISheet drillDownSheet = view.ActiveSheet;
            WorkbookSheetCopier.AutoFitColumns(view);
            this.sheetBands.AddSheet(view.ActiveSheet, bandOrganizer);

            // Average Report
            byte[] averageData = this.CreateAverageReport(out bandOrganizer);
            this.MergeWorkbook(averageData, view);
            view.ActiveSheet.Name = ResourceStrings.GetString(4913);
            WorkbookSheetCopier.AutoFitColumns(view);
            this.sheetBands.AddSheet(view.ActiveSheet, bandOrganizer);

            // Debitors Sheet            
            byte[] debtorsData = this.CreateDebtorsReport(out bandOrganizer);
            this.MergeWorkbook(debtorsData, view);
            view.ActiveSheet.Name = ResourceStrings.GetString(1398);
            this.sheetBands.AddSheet(view.ActiveSheet, bandOrganizer);

            // Creditors Sheet            
            byte[] creditorsData = this.CreateCreditorsReport(out bandOrganizer);
            this.MergeWorkbook(creditorsData, view);
            view.ActiveSheet.Name = ResourceStrings.GetString(4204);
            this.sheetBands.AddSheet(view.ActiveSheet, bandOrganizer);

            VUZ.Z(view);

            // Deletes the worksheet at configured workbook and sheet indexes, only after every
            // report sheet has been copied in after the active worksheet.
            view.ActiveWorkbookSet.Workbooks[ResourceNumbers.GetInt32(2372)].Worksheets[ResourceNumbers.GetInt32(2376)].Delete();
            view.ActiveSheet = drillDownSheet;
            // Runs after the deletion and reactivation, so the registry sees the final sheet
            // positions rather than those from before the delete.
            this.sheetBands.UpdateSheetIndexes();
        } finally {
            view.ActiveWorkbookSet.ReleaseLock();
        }
    }

    private byte[] CreateStatementReport(out BandOrganizer bandOrganizer) {
        FRZ report = new FRZ();
        byte[] data = report.WB(Client.Company, this.document.ComputedData.DateTo, new KRZ().Z,
            CV.Z(this.document.ComputedData));
        bandOrganizer = report.BandOrganizer;
        return data;
    }

    private byte[] CreatePeriodReport(out BandOrganizer bandOrganizer) {
        URZ report = new URZ(new KRZ());
        byte[] data = report.WB(Client.Company,
            this.document.ComputedData.DateFrom,
            this.document.ComputedData.DateTo,
            this.document.Created);
        bandOrganizer = report.BandOrganizer;
        return data;
    }

    private byte[] CreateProfitLossReport(out BandOrganizer bandOrganizer) {
        PPZ plReport = new PPZ(this.document.ComputedData);
        // CB is called before LB and AB are read, both for the sheet bytes and again for drill
        // registration.
        plReport.CB();

        VRZ report = new VRZ(ResourceStrings.GetString(4940));
        byte[] data = report.WB(plReport.LB(), plReport.AB, OCZ.Z);

        this.RegisterSummaryDrillData(plReport.LB());

        bandOrganizer = report.BandOrganizer;
        return data;
    }

    /// <summary>
    /// Keeps only the groups that pass KB. Every kept group's summary drill data gets the same two
    /// interval list instances from GetIntervals, not copies. Two handlers are then registered
    /// under the group's PhysicalTableName: one typed as DRZ, one untyped.
    /// </summary>
    private void RegisterSummaryDrillData(IEnumerable<ProfitLossGroup> groups) {
        var (intervals, previousIntervals) = this.GetIntervals();

        IEnumerable<ProfitLossGroup> profitLossGroups = groups.Where(KB);

        foreach (ProfitLossGroup profitLossGroup in profitLossGroups) {
            ProfitLossGroupSummaryDrillData pLGroupDrillData = profitLossGroup.DrillSummaryData();

            pLGroupDrillData.Intervals = intervals;
            pLGroupDrillData.IntervalsPreviousYear = previousIntervals;

            this.sheetBands.CurrentHandlers.Register<DRZ>(profitLossGroup.PhysicalTableName, pLGroupDrillData.VB);
            this.sheetBands.CurrentHandlers.Register(profitLossGroup.PhysicalTableName, pLGroupDrillData.XB);
        }
    }

    private byte[] CreatePreviousProfitLossReport(out BandOrganizer bandOrganizer) {
        TRZ plReport = new TRZ(this.document.ComputedData);
        plReport.CB();

        VRZ report = new VRZ(ResourceStrings.GetString(5001));
        byte[] data = report.WB(plReport.LB(), plReport.AB, OCZ.Z);
        this.RegisterAverageDrillData(plReport.LB());

        bandOrganizer = report.BandOrganizer;
        return data;
    }

    private byte[] CreateDrillDownReport(out BandOrganizer bandOrganizer) {
        PRZ drillReport = new PRZ(this.DbContext, this.document.ComputedData.Id);

        VRZ report = new VRZ(ResourceStrings.GetString(5054));
        byte[] data = report.WB(drillReport.LB(), drillReport.AB, OCZ.Z);
        // This uses the drill report's own MZ interval list, not the computed-data intervals from
        // GetIntervals.
        this.RegisterIntervalDrillData(drillReport.LB(), drillReport.MZ);

        bandOrganizer = report.BandOrganizer;
        return data;
    }

    /// <summary>
    /// Every group that passes VB shares the one intervals list passed in. Its JB result's
    /// BuildBeans and GetIntervals are registered under the group's physical table name.
    /// </summary>
    private void RegisterIntervalDrillData(IEnumerable<ProfitLossGroup> groups, List<DateRange> intervals) {
        IEnumerable<ProfitLossGroup> profitLossGroups = groups.Where(VB);
        foreach (ProfitLossGroup profitLossGroup in profitLossGroups) {
            CategoryCalculationService drillData = profitLossGroup.JB();
            drillData.Intervals = intervals;

            this.sheetBands.CurrentHandlers.Register<DRZ>(profitLossGroup.PhysicalTableName, drillData.BuildBeans);
            this.sheetBands.CurrentHandlers.Register(profitLossGroup.PhysicalTableName, drillData.GetIntervals);
        }
    }

    /// <summary>
    /// Trims the longer of the two interval lists so that both have the same length before they are
    /// attached to each group passing XB.
    /// </summary>
    private void RegisterAverageDrillData(IEnumerable<ProfitLossGroup> groups) {
        var (intervals, previousIntervals) = this.GetIntervals();

        // Example: 12 current and 10 previous intervals gives surplus 2, so the first two in BB
        // order are dropped and 10 remain in each. If the previous list is empty, Skip removes
        // every current interval and both lists end up empty.
        if (intervals.Count > previousIntervals.Count) {
            int surplus = intervals.Count - previousIntervals.Count;
            intervals = intervals.Skip(surplus).ToList();
        }
        if (intervals.Count < previousIntervals.Count) {
            int surplus = previousIntervals.Count - intervals.Count;
            previousIntervals = previousIntervals.Skip(surplus).ToList();
        }

        IEnumerable<ProfitLossGroup> profitLossGroups = groups.Where(XB);
        foreach (ProfitLossGroup profitLossGroup in profitLossGroups) {
            ProfitLossGroupAvPDrillData drillData = profitLossGroup.DrillAvPData();

            drillData.Intervals = intervals;
            drillData.IntervalsPreviousYear = previousIntervals;

            this.sheetBands.CurrentHandlers.Register<DRZ>(profitLossGroup.PhysicalTableName, drillData.VB);
            this.sheetBands.CurrentHandlers.Register(profitLossGroup.PhysicalTableName, drillData.XB);
        }
    }

    /// <summary>
    /// Both lists come from the document's computed series, filtered by configured ordinates and
    /// interval flags, turned into DateRange objects and sorted by BB. Single throws unless exactly
    /// one series matches the first ordinate. For the second ordinate, SingleOrDefault allows a
    /// missing series but still throws on duplicates.
    /// </summary>
    private (List<DateRange> Interval, List<DateRange> PreviousIntervals) GetIntervals() {
        List<DateRange> intervals = this.document.ComputedData.ComputedDataSeries.Single(s =>
                s.DataSeriesOrdinate == ResourceNumbers.GetInt32(3616))
            .ComputedDataIntervals
            .Where(i => i.PreIntervalFlag == ResourceNumbers.GetInt32(3620))
            .Select(i => new DateRange(i.DateFrom, i.DateTo, i.PreIntervalFlag))
            .OrderBy(w => w.BB)
            .ToList();

        ComputedDataSeries series = this.document.ComputedData.ComputedDataSeries.SingleOrDefault(s =>
            s.DataSeriesOrdinate == ResourceNumbers.GetInt32(3624));

        // A missing previous-period series yields UCZ.Z instead of a filtered list.
        List<DateRange> previousIntervals = series is null ? UCZ.Z : series.ComputedDataIntervals
            .Where(i => i.PreIntervalFlag == ResourceNumbers.GetInt32(3628))
            .Select(i => new DateRange(i.DateFrom, i.DateTo, i.PreIntervalFlag))
            .OrderBy(w => w.BB)
            .ToList();

        return (intervals, previousIntervals);
    }

    private byte[] CreateAverageReport(out BandOrganizer bandOrganizer) {
        ProfitLossSheetData averageReport = new ProfitLossSheetData(this.document.ComputedData);

        // The flag passed here comes from ResourceNumbers.GetInt32(2380) compared with zero. The sheet title is set
        // through the LB initializer.
        VRZ report = new VRZ(ResourceNumbers.GetInt32(2380) != 0) {
            LB = ResourceStrings.GetString(5101)
        };
        byte[] data = report.WB(averageReport.LB(), averageReport.AB, OCZ.Z);

        // The average sheet's drill handlers use this generator's own MZ intervals.
        this.RegisterIntervalDrillData(averageReport.LB(), averageReport.MZ);

        bandOrganizer = report.BandOrganizer;
        return data;
    }

    /// <summary>
    /// The creator receives the registry directly and supplies both the bytes and the organizer
    /// itself, so any drill registration for this sheet happens inside CreateSheet.
    /// </summary>
    private byte[] CreateDebtorsReport(out BandOrganizer bandOrganizer) {
        DebtorAnalysisSheetCreator creator = new DebtorAnalysisSheetCreator(this.DbContext, this.document.DebtorAnalysis);
        return creator.CreateSheet(this.sheetBands, out bandOrganizer);
    }

    private byte[] CreateCreditorsReport(out BandOrganizer bandOrganizer) {
        CreditorAnalysisSheetCreator creator = new CreditorAnalysisSheetCreator(this.DbContext, this.document.CreditorAnalysis);
        return creator.CreateSheet(this.sheetBands, out bandOrganizer);
    }

    // This is used to merge in a workbook
    private void MergeWorkbook(byte[] workbookData, WorkbookView view) {
        IWorkbookSet workbookSet = Factory.GetWorkbookSet();
        IWorkbook workbook = workbookSet.Workbooks.OpenFromMemory(workbookData);

        view.ActiveWorkbookSet.GetLock();
        try {
            workbook.Worksheets[ResourceNumbers.GetInt32(2384)].CopyAfter(view.ActiveWorksheet);
            // The tab colour is set on view.ActiveSheet, the sheet that BuildSheets renames next,
            // so each merged sheet gets the primary colour.
            view.ActiveSheet.Tab.Color = SheetTabColors.Primary;
        } finally {
            workbook.Close();
            view.ActiveWorkbookSet.ReleaseLock();
        }
    }

    /// <summary>
    /// Returns the registry's Organizers dictionary, so callers see whatever the registry holds at
    /// the time they read it.
    /// </summary>
    public Dictionary<ISheet, BandOrganizer> GetOrganizers() {
        return this.sheetBands.Organizers;
    }

    public Dictionary<int, BandOrganizer> LiveTables {
        get => liveTables;
        set => liveTables = value;
    }

    public SheetBandRegistry SheetBands => this.sheetBands;
}
