/*
 * Builds the P&L sheets of a WorkbookView from a budget forecast document. Forecast budgets get
 * one sheet per hand-keyed series in workbook order, then one per division when divisions are
 * enabled, then a client-wide total sheet if a total-sales series exists, and finally the sheet
 * named "__SecretWorkSheet" is removed under the workbook set lock. Other budget types get one
 * actuals sheet. Each sheet follows the same sequence: a GetPandL...ForPeriod method merges the
 * template into bytes and registers live tables in the shared ColourSemanticsLogic. The bytes are
 * then highlighted, copied into the view and column-fitted, and irregular category ranges are
 * found using that merge's band organizer.
 */
using BeldeTro.CommonJulyTwo;
using DataAccessDB;
using FlexCel.LiveTable;
using SpreadSheetReport.Beans;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Security.Policy;
using System.Windows.Forms;
using Devart.Data.Linq;
using SpreadSheetReport.BusinessLogic;

namespace StatutoryReports
{
  /// <summary>Class that produces Profit and Loss reports, sometimes referenced instead as Projections.</summary>
  public class PandLTemplateDepartmentalShort
  {
    private const string TemplateName = "PandLTemplateDepartmentalShort.xlsx";


    private readonly BudgetForecastDocument _budgetForecastDocument;

    /// <summary>
    /// Shared by every sheet: HighlightCell may replace the merged bytes through its ref parameter,
    /// and CopySheet puts the result into the view.
    /// </summary>
    private readonly SpreadSheetReport.Sheets.WorkbookSheetCopier dataStringMergeLogic;

    private CoreDataModel dbContext;

    private Client client;

    /// <summary>
    /// The same instance serves every sheet. Each period's SetLiveColumnsOmittingItemsLessThanLimit
    /// call adds or replaces its LiveTables entries, keyed by physical table name, so a later
    /// period overwrites an earlier period's table of the same name.
    /// </summary>
    private readonly ColourSemanticsLogic _colourSemanticsLogic = new ColourSemanticsLogic();

    /// <summary>Constructor for the PandLTemplateDepartmentalShort class.</summary>
    public PandLTemplateDepartmentalShort(CoreDataModel dbContext, BudgetForecastDocument budgetForecastDocument, Client client)
    {
      this.DbContext = dbContext;
      this._budgetForecastDocument = budgetForecastDocument;
      this.Client = client;
      this.dataStringMergeLogic = new SpreadSheetReport.Sheets.WorkbookSheetCopier();
    }

    /// <summary>
    /// Every query in the class goes through this context, and Single calls on ComputedDatas throw
    /// unless exactly one row matches ComputedDataId.
    /// </summary>
    public CoreDataModel DbContext { get => dbContext; set => dbContext = value; }

    public Client Client { get => client; set => client = value; }

    public ColourSemanticsLogic ColourSemanticsLogic
    {
      get => _colourSemanticsLogic;
    }

    /// <summary>Entry point for populating the Projections PandL Report.<br />
    /// Sets up the details in the workbook that will be displayed by the user.</summary>
    /// <param name="workbookView"></param>
    public void PopulatePandLForecastReport(WorkbookView workbookView)
    {
      // Sent as the third merge value for every sheet, both forecast and actuals.
      var departmentalDetails = new Tuple<string, string>("Departmental", "1");
      // ToList runs the filter and projection first, so the ordering by OrdinateInWorkBook happens
      // in memory and fixes the order in which the sheets are added.
      var monthsInForecastFields = _budgetForecastDocument.BudgetForecastDataSeries.Where(x => x.ReportingEntity == ReportingEntityType.HandKeyed)
      .Select(x => new { x.EntityId, x.OrdinateInWorkBook, x.EntityName }).ToList()
      .OrderBy(x => x.OrdinateInWorkBook);

      if (_budgetForecastDocument.Budget.BudgetType == BudgetType.Forecast)
      {
        foreach (var budgetForecastSeriesField in monthsInForecastFields)
        {
          var entityName = budgetForecastSeriesField.EntityName;

          var budgetAddress = new Tuple<string, string>("BudgetAddress", "NONE");
          var budgetPeriodDetails = new Tuple<string, string>("Period", $"{budgetForecastSeriesField.EntityId.Value} : {entityName}");

          // Each hand-keyed series is merged at its own ordinate with its entity id, and .Value
          // throws if that id has no value.
          var workBook = GetPandLForecastReportForPeriod(budgetForecastSeriesField.OrdinateInWorkBook, budgetForecastSeriesField.EntityId.Value,
            out BandOrganizer bandOrganizer,
            new List<Tuple<string, string>> { budgetAddress, budgetPeriodDetails, departmentalDetails });

          bool isFirstColumn = dataStringMergeLogic.HighlightCell(ref workBook, _budgetForecastDocument.OrdinateFromBudget);

          dataStringMergeLogic.CopySheet(workBook, workbookView, budgetForecastSeriesField.EntityId.Value, entityName, ReportingEntityType.HandKeyed);

          SpreadSheetReport.Sheets.WorkbookSheetCopier.AutoFitColumns(workbookView);

          // Receives whatever sheet is active after the copy, together with the band organizer
          // produced by this period's merge.
          _colourSemanticsLogic.FindIrregularCategoriesRanges(workbookView.ActiveSheet, bandOrganizer);
        }

        // Selects the division rows of data series ordinate 0 and sorts them by workbook ordinate
        // in memory. The query runs even when divisions are disabled.
        var computedDataSeriesOutputRows = DbContext.ComputedDatas.Single(x => x.Id == _budgetForecastDocument.ComputedDataId).ComputedDataSeries.Where(
          x => x.DataSeriesOrdinate == 0 && x.ReportingEntity == ReportingEntityType.Division)
          .Select(cds => new
          {
            entityName = cds.EntityName,
            ordinate = cds.OrdinateInWorkBook
          }).ToList().OrderBy(
          x => x.ordinate);

        if (_budgetForecastDocument.Budget.EnableDivisions)
        {
          foreach (var computedDataSeriesOutputRow in computedDataSeriesOutputRows)
          {
            var budgetAddress = new Tuple<string, string>("BudgetAddress", "NONE");
            var budgetDivisionDetails = new Tuple<string, string>("Period", computedDataSeriesOutputRow.entityName ?? "");

            // The ReportingEntityType overload is used here, so departments come from the computed
            // series whose OrdinateInWorkBook equals this row's ordinate.
            var workBook = GetPandLForecastReportForPeriod(computedDataSeriesOutputRow.ordinate, ReportingEntityType.Division,
              out var bandOrganizer,
              new List<Tuple<string, string>> { budgetAddress, budgetDivisionDetails, departmentalDetails });

            bool isFirstColumn = dataStringMergeLogic.HighlightCell(ref workBook, _budgetForecastDocument.OrdinateFromBudget);

            // The null is cast to object to pick a CopySheet overload, because a division sheet
            // has no entity id.
            dataStringMergeLogic.CopySheet(workBook, workbookView, (object)null, computedDataSeriesOutputRow.entityName, ReportingEntityType.Division);

            SpreadSheetReport.Sheets.WorkbookSheetCopier.AutoFitColumns(workbookView);

            _colourSemanticsLogic.FindIrregularCategoriesRanges(workbookView.ActiveSheet, bandOrganizer);
          }
        }

        // SingleOrDefault gives null when there is no total-sales series at ordinate 0, which
        // skips the client sheet, and throws if there is more than one.
        var totalSales = DbContext.ComputedDatas.Single(x => x.Id == _budgetForecastDocument.ComputedDataId)
          .ComputedDataSeries.SingleOrDefault(x => x.DataSeriesOrdinate == 0 && x.ReportingEntity == ReportingEntityType.CashFlowTotalSales);
        if (totalSales != null)
        {
          var budgetAddress = new Tuple<string, string>("BudgetAddress", "NONE");
          // The client record is read again by Id so its Name can label the sheet. A null name
          // becomes an empty string.
          var client2 = ClientLookup.GetClient(DbContext, Client.Id);
          var budgetClientName = new Tuple<string, string>("Period", client2.Name ?? "");

          var workBook = GetPandLForecastReportForPeriod(totalSales.OrdinateInWorkBook, ReportingEntityType.CashFlowTotalSales,
            out var bandOrganizer,
            new List<Tuple<string, string>> { budgetAddress, budgetClientName, departmentalDetails });

          bool isFirstColumn = dataStringMergeLogic.HighlightCell(ref workBook, _budgetForecastDocument.OrdinateFromBudget);

          dataStringMergeLogic.CopySheet(workBook, workbookView, (object)null, totalSales.EntityName, ReportingEntityType.CashFlowTotalSales);

          SpreadSheetReport.Sheets.WorkbookSheetCopier.AutoFitColumns(workbookView);

          _colourSemanticsLogic.FindIrregularCategoriesRanges(workbookView.ActiveSheet, bandOrganizer);
        }

        // The deletion is done while holding the workbook set lock, and finally releases the lock
        // even if Delete throws. The ?. skips Delete when the indexer gives null.
        try
        {
          workbookView.ActiveWorkbookSet.GetLock();

          var sheetName = "__SecretWorkSheet";
          var templateSheetToDelete = workbookView.ActiveWorkbook.Sheets[sheetName];
          templateSheetToDelete?.Delete();
        }
        finally
        {
          workbookView.ActiveWorkbookSet.ReleaseLock();
        }
      }
      else
      {
        // Any budget type other than Forecast takes the single-sheet actuals path.
        PopulatePandLActualsReport(workbookView, departmentalDetails);
      }
    }

    /// <summary>Populates the single actuals sheet of the report.</summary>
    private void PopulatePandLActualsReport(WorkbookView workbookView, Tuple<string, string> departmentalDetails)
    {
      // Uses the same total-sales lookup as the forecast path. When it finds nothing, no sheet is
      // added.
      var actuals = DbContext.ComputedDatas.Single(x => x.Id == _budgetForecastDocument.ComputedDataId)
        .ComputedDataSeries.SingleOrDefault(x => x.DataSeriesOrdinate == 0 && x.ReportingEntity == ReportingEntityType.CashFlowTotalSales);
      if (actuals != null)
      {
        var budgetAddress = new Tuple<string, string>("BudgetAddress", "NONE");
        var clientRecord = ClientLookup.GetClient(DbContext, Client.Id);
        var budgetClientName = new Tuple<string, string>("Period", clientRecord.Name ?? "");

        // The ordinate is fixed at 0, and the actuals overload applies no department filter.
        var workBook = GetPandLActualsReportForPeriod(0, ReportingEntityType.CashFlowTotalSales,
          out var bandOrganizer,
          new List<Tuple<string, string>> { budgetAddress, budgetClientName, departmentalDetails });

        bool isFirstColumn = dataStringMergeLogic.HighlightCell(ref workBook, _budgetForecastDocument.OrdinateFromBudget);

        // Uses the CopySheet overload that takes a flag and a name but no reporting entity type.
        dataStringMergeLogic.CopySheet(workBook, workbookView, true, actuals.EntityName);

        SpreadSheetReport.Sheets.WorkbookSheetCopier.AutoFitColumns(workbookView);

        _colourSemanticsLogic.FindIrregularCategoriesRanges(workbookView.ActiveSheet, bandOrganizer);
      }
    }

    /// <summary>Constructs a Profit and Loss for a single ordinate (year-period) in a budget forecast.</summary>
    /// <param name="ordinate"></param>
    /// <param name="entityId"></param>
    /// <param name="bandOrganizerOut">outputs the BandOrganizer identified during the band analysis of the template.</param>
    /// <param name="enhancedBudgetAddressAndPeriodReportObjects"></param>
    /// <returns>The merged workbook</returns>
    private byte[] GetPandLForecastReportForPeriod(int ordinate, int entityId, out BandOrganizer bandOrganizerOut, List<Tuple<string, string>> enhancedBudgetAddressAndPeriodReportObjects = null)
    {
      // The template is merged before the live tables are set, and the band organizer is read only
      // after GetWord has run, so the order of these steps matters.
      var computedData = DbContext.ComputedDatas.Single(x => x.Id == _budgetForecastDocument.ComputedDataId);

      var hemisphere = new HemisphericalDetailsForPeriod(_budgetForecastDocument, computedData, ordinate);

      var templateMergeLogic = new TemplateMergeLogic("PLACEHOLDER_MERGE_TEMPLATE");

      var subject = templateMergeLogic.GetWord(hemisphere.GenerateCombinedWordList(), hemisphere.WordFields, enhancedBudgetAddressAndPeriodReportObjects);

      SetLiveColumnsOmittingItemsLessThanLimit(hemisphere.GenerateCombinedWordList(), hemisphere.CategoryRanges, entityId);

      bandOrganizerOut = templateMergeLogic.BandOrganizer;

      return subject;
    }

    private byte[] GetPandLForecastReportForPeriod(int ordinate, ReportingEntityType reportingEntityType, out BandOrganizer bandOrganizerOut, List<Tuple<string, string>> enhancedBudgetAddressAndPeriodReportObjects = null)
    {
      // Keeps the ordinate for the department lookup below, which runs inside a query lambda.
      var ordinateNinetySix = ordinate;
      var computedData = DbContext.ComputedDatas.Single(x => x.Id == _budgetForecastDocument.ComputedDataId);

      var hemisphere = new HemisphericalDetailsForPeriod(_budgetForecastDocument, computedData, ordinateNinetySix);

      var templateMergeLogic = new TemplateMergeLogic("PLACEHOLDER_MERGE_TEMPLATE");

      var subject = templateMergeLogic.GetWord(hemisphere.GenerateCombinedWordList(), hemisphere.WordFields, enhancedBudgetAddressAndPeriodReportObjects);

      // Department ids are the SageIds of the single series at this workbook ordinate. Single
      // throws if no series, or more than one, has that ordinate.
      SetLiveColumnsOmittingItemsLessThanLimit(hemisphere.GenerateCombinedWordList(), hemisphere.CategoryRanges, DbContext.ComputedDatas.Single(x => x.Id == _budgetForecastDocument.ComputedDataId).ComputedDataSeries.Single(x => x.OrdinateInWorkBook == ordinateNinetySix).ComputedDataSeriesDepartments.Select(x => x.SageId).ToArray(), reportingEntityType);

      bandOrganizerOut = templateMergeLogic.BandOrganizer;

      return subject;
    }

    private byte[] GetPandLActualsReportForPeriod(int ordinate, ReportingEntityType reportingEntityType, out BandOrganizer bandOrganizerOut, List<Tuple<string, string>> enhancedBudgetAddressAndPeriodReportObjects = null)
    {
      var computedData = DbContext.ComputedDatas.Single(x => x.Id == _budgetForecastDocument.ComputedDataId);

      var hemisphere = new HemisphericalDetailsForPeriod(_budgetForecastDocument, computedData, ordinate);

      var templateMergeLogic = new TemplateMergeLogic("PLACEHOLDER_MERGE_TEMPLATE");

      var subject = templateMergeLogic.GetWord(hemisphere.GenerateCombinedWordList(), hemisphere.WordFields, enhancedBudgetAddressAndPeriodReportObjects);

      // An empty department array is passed, so WorkoutDepartments gets no department ids for
      // actuals.
      SetLiveColumnsOmittingItemsLessThanLimit(hemisphere.GenerateCombinedWordList(), hemisphere.CategoryRanges, new int[0], reportingEntityType);

      bandOrganizerOut = templateMergeLogic.BandOrganizer;

      return subject;
    }

    private void SetLiveColumnsOmittingItemsLessThanLimit(IEnumerable<ProfitLossGroup> yearItemTable,
      List<CategoryRange> bandCategoriesToKeep, int entityId)
    {
      // Groups whose ExcludeFromCutoffBehaviour returns true get no live table.
      foreach (var table in yearItemTable.Where(t => !t.ExcludeFromCutoffBehaviour()))
      {
        var workingTable = table.GetCompoundedProfitLossTable();
        workingTable.SetEntity(entityId);
        workingTable.Intervals = bandCategoriesToKeep;
        // Every period uses the same budget ordinate and budget Id. The period itself comes in
        // only through the hemisphere's word list and category ranges.
        workingTable.YearOrdinate(_budgetForecastDocument.OrdinateFromBudget, _budgetForecastDocument.Budget.Id);
        _colourSemanticsLogic.LiveTables.AddOrUpdate(table.PhysicalTableName, workingTable.GetLiveTable);
      }
    }

    private void SetLiveColumnsOmittingItemsLessThanLimit(IEnumerable<ProfitLossGroup> yearItemTable,
      List<CategoryRange> bandCategoriesToKeep, int[] departmentIds, ReportingEntityType reportingEntityType)
    {
      // Unlike the entity-id overload, this one filters by type: physical assets, balances and
      // ratios groups are skipped.
      foreach (var table in yearItemTable.Where(t => t.ProfitLossType != (int)BudgetReportLineType.PhysicalAssets && t.ProfitLossType != (int)BudgetReportLineType.Balances && t.ProfitLossType != (int)BudgetReportLineType.Ratios))
      {
        var workingTable = table.GetCompoundedProfitLossTable();
        // The department filter is set from the entity type and the given ids, so an empty array
        // reaches it for actuals.
        workingTable.WorkoutDepartments(reportingEntityType, departmentIds);
        workingTable.Intervals = bandCategoriesToKeep;
        workingTable.YearOrdinate(_budgetForecastDocument.OrdinateFromBudget, _budgetForecastDocument.Budget.Id);
        _colourSemanticsLogic.LiveTables.AddOrUpdate(table.PhysicalTableName, workingTable.GetLiveTable);
      }
    }
  }
}
