/*
 * Renders a provisional profit and loss budget variance workbook from a prepared
 * SpreadSheetReportModel. GenerateFor loads the template named by the base class and binds four
 * line lists as FlexCel tables. It fills the title and table-name values through a range resolver.
 * It then registers one variance band per line list on the caller's ProfitAndLossReport under the
 * same table names. The band organizer raised during the run is stored on the base class for
 * callers.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using ApplicationServices;
using DataAccessDB;
using FlexCel.Report;
using FlexCel.Core;
using SpreadSheetReport.Beans;

namespace SpreadSheetReport.Generator
{
    public class ProfitLossBudgetVarianceSpreadsheetGenerator : AbstractSpreadsheetGenerator
    {

        /// <summary>
        /// Stays null when the debug constructor is used, and is then passed as null to
        /// BandCoordinator.
        /// </summary>
        readonly ProfitAndLossChartResolver chartResolver = null;

        /// <summary>
        /// Builds the chart resolver from the comparison id and hands the template resource to the
        /// base class.
        /// </summary>
        public ProfitLossBudgetVarianceSpreadsheetGenerator(DataAccessDB.CoreDataModel coreDataModel, int pAndLComparisonId) : base(Resources.ProvisionalProfitLossTemplate)
        {
            this.chartResolver = ProfitAndLossChartResolver.Create(coreDataModel, pAndLComparisonId);
        }

        public ProfitLossBudgetVarianceSpreadsheetGenerator(bool isDebug) : base(isDebug)
        { }

        /// <summary>
        /// Bands are added to the caller-supplied profitAndLossReport, not to flexCelReport, so the
        /// caller owns that object and what it holds after the call.
        /// </summary>
        public byte[] GenerateFor(SpreadSheetReportModel model, ProfitAndLossReport profitAndLossReport)
        {
            using (Stream spreadSheetStream = ResourceAllocation.GetStream(excelTemplatePath))
            {
                using (MemoryStream excelTempStream = new MemoryStream())
                {
                    using (FlexCelReport flexCelReport = new FlexCelReport(true))
                    {
                        SpreadSheetRangeResolver rangeResolver = new SpreadSheetRangeResolver(flexCelReport, spreadSheetStream.PDF2CSV().ToList());

                        // Create tables
                        flexCelReport.AddTable<ProfitLossBudgetLine>(Templates.ProvisionalProfitAndLossLine, model.ExpensesProfitLossBudgetLines);
                        flexCelReport.AddTable<ProfitLossBudgetLine>(Templates.ProvisionalPurchasesProfitAndLossLine, model.DirectExpensesProfitLossBudgetLines);
                        flexCelReport.AddTable<ProfitLossBudgetLine>(Templates.ProvisionalMonthlyLine, model.SalesProfitLossBudgetLines);
                        flexCelReport.AddTable<ProfitLossBudgetLine>(Templates.ProvisionalOverheadsProfitAndLossLine, model.OverheadsProfitLossBudgetLines);

                        // Values
                        rangeResolver.SetValue(Templates.ProvisionalSales, model.SalesTableName);
                        rangeResolver.SetValue(Templates.ProvisionalDirectExpensesTableName, model.DirectExpensesTableName);
                        rangeResolver.SetValue(Templates.ProvisionalPurchasesTableName, model.PurchasesTableName);
                        rangeResolver.SetValue(Templates.ProvisionalOverheadsTableName, model.OverheadsTableName);
                        rangeResolver.SetValue(Templates.ReportingEntityType, model.ReportingEntityName.GetDescription());
                        rangeResolver.SetValue(Templates.EntityName, model.EntityName);
                        rangeResolver.SetValue(Templates.DocumentDateTitle, Templates.DocumentDateLabel);
                        // The document date shows the interval's start date, formatted with the
                        // template's date pattern.
                        rangeResolver.SetValue(Templates.DocumentDate, model.Interval.DateFrom.ToString(Templates.IntervalDatePatternDate));

                        // Values are resolved before the bands are set and before Run, in the same
                        // order the cashflow generator uses.
                        rangeResolver.Resolve();
                        rangeResolver.Dispose();

                        BandCoordinator bandCoordinator = new BandCoordinator(chartResolver);
                        bandCoordinator.SetBands(flexCelReport);

                        // Each list is registered under the same template table name used for its
                        // AddTable call, so its band lines up with the bound rows.
                        ProfitLossBudgetVarianceBand ExpensesBandList = CreateEntityBand(model.ExpensesProfitLossBudgetLines, model.Interval, model.EntityId, model.ReportingEntityName, model.DepartmentIds);
                        profitAndLossReport.FixedRows.AddBand(Templates.ProvisionalProfitAndLossLine, ExpensesBandList.ReportBands);

                        ProfitLossBudgetVarianceBand DirectExpensesBandList = CreateEntityBand(model.DirectExpensesProfitLossBudgetLines, model.Interval, model.EntityId, model.ReportingEntityName, model.DepartmentIds);
                        profitAndLossReport.FixedRows.AddBand(Templates.ProvisionalPurchasesProfitAndLossLine, DirectExpensesBandList.ReportBands);

                        ProfitLossBudgetVarianceBand SalesBandList = CreateEntityBand(model.SalesProfitLossBudgetLines, model.Interval, model.EntityId, model.ReportingEntityName, model.DepartmentIds);
                        profitAndLossReport.FixedRows.AddBand(Templates.ProvisionalMonthlyLine, SalesBandList.ReportBands);

                        ProfitLossBudgetVarianceBand OverheadsBandList = CreateEntityBand(model.OverheadsProfitLossBudgetLines, model.Interval, model.EntityId, model.ReportingEntityName, model.DepartmentIds);
                        profitAndLossReport.FixedRows.AddBand(Templates.ProvisionalOverheadsProfitAndLossLine, OverheadsBandList.ReportBands);

                        flexCelReport.AfterGenerateSheetBand += this.ExposeBandOrganizer;

                        // Rewinds the template stream so Run reads it from the start.
                        spreadSheetStream.Position = 0;
                        flexCelReport.Run(spreadSheetStream, excelTempStream);
                    }
                    return excelTempStream.ToArray();
                }
            }
        }

        /// <summary>
        /// Each band event overwrites the organizer stored on the base class, so only the last one
        /// remains.
        /// </summary>
        protected void ExposeBandOrganizer(Object sender, BandEventArgs args)
        {
            this.BandOrganizer = args.BandOrganizer;
        }

        /// <summary>
        /// Division reports use the single entity id; every other reporting type uses the
        /// department ids together with the type. Each line's Bean is then added in list order, and
        /// an empty list gives a band with no budgets.
        /// </summary>
        private ProfitLossBudgetVarianceBand CreateEntityBand(IEnumerable<SpreadSheetReport.Beans.ProfitLossBudgetLine> profitLossBudgetLines, 
            DateInterval wireInterval, int entityId, DataAccessDB.ReportingEntityType isDepartment, int[] departmentIds)
        {
            ProfitLossBudgetVarianceBand profitLossBudgetVarianceBand;

            if ((int)isDepartment == (int)DataAccessDB.ReportingEntityType.Division)
                profitLossBudgetVarianceBand = new ProfitLossBudgetVarianceBand(wireInterval, entityId);
            else
                profitLossBudgetVarianceBand = new ProfitLossBudgetVarianceBand(wireInterval, departmentIds, isDepartment);

            foreach (var profitLossBudgetLine in profitLossBudgetLines)
            {
                profitLossBudgetVarianceBand.AddProfitLossMonthlyBudget(profitLossBudgetLine.Bean);
            }
            return profitLossBudgetVarianceBand;
        }

    }
}
