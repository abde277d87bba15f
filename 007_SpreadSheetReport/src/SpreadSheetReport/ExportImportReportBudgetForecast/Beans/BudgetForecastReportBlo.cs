/*
 * Builds and saves a budget forecast document for one budget and financial year. InvokeStoredProc
 * first retrieves computed actuals from the start of the financial year up to the overlap month,
 * and writes them at once. It then stages a document that points to those actuals. Next it stages
 * data series: a company series, plus one per included department and, when divisions are enabled,
 * one per division for a cumulative budget. Each series has one interval record for every budget
 * interval from the overlap ordinate onward, with one storage row per summarized category. A final
 * SubmitChanges writes the staged graph, after which the document is exposed through Document and
 * its Id is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CuttingEdge.Conditions;
using DataAccessDB;
using SpreadSheetReport.Beans;

namespace SpreadSheetReport.ExportImportReportBudgetForecast.Beans
{
    /// <summary>
    /// All reads and writes go through DbContext, which is not declared here and is used with the
    /// coreDataModel handed to the ReportBlo base.
    /// </summary>
    public class BudgetForecastReportBlo : ReportBlo
    {
        //services
        private readonly Client _client;
        /// <summary>
        /// Null until InvokeStoredProc finishes. The public setter also lets callers assign it
        /// directly.
        /// </summary>
        private BudgetForecastDocument _document;
        
        //inputs
        private readonly BudgetForecastBlo _budgetForecastBlo;

        public BudgetForecastReportBlo(BudgetForecastBlo budgetForecastBlo, CoreDataModel coreDataModel, Client client)
            : base(coreDataModel)
        {
            _budgetForecastBlo = budgetForecastBlo;
            _client = client;
        }

        private Client Client
        {
            get { return _client; }
        }

        public BudgetForecastDocument Document
        {
            get { return _document; }
            set { _document = value; }
        }

        private BudgetForecastBlo BudgetForecastBlo
        {
            get { return _budgetForecastBlo; }
        }

        /// <summary>
        /// The order matters. Computed data is written first so the document can record its Id. The
        /// document is then staged, and its series, intervals and storages are attached to it. The
        /// closing SubmitChanges saves them all together.
        /// </summary>
        public override int InvokeStoredProc()
        {
            RetrieveComputedDataParameters retrieveComputedDataParameters = new RetrieveComputedDataParameters(BudgetForecastBlo.Budget.ReportChart);
            ComputedData computedData = RetrieveComputedData(retrieveComputedDataParameters);
            BudgetForecastDocument budgetForecastDocument = SaveBudgetForecastDocument(computedData);
            SaveBudgetForecastDataSeries(budgetForecastDocument);

            
            // The document's Id is read only after this call, once the staged rows have been
            // written.
            DbContext.SubmitChanges();
            Document = budgetForecastDocument;
            return budgetForecastDocument.Id;
        }

        private ComputedData RetrieveComputedData(RetrieveComputedDataParameters retrieveComputedDataParameters)
        {
            // Throws through CuttingEdge.Conditions if the ordinate is negative, before any date
            // is built or any query runs.
            Condition.Requires(BudgetForecastBlo.OverlapFromMonthOrdinate).IsGreaterThan(-1);
            // A cumulative budget uses the cumulative retriever and passes the budget itself.
            // Every other budget type takes the monthwise path below.
            if (BudgetForecastBlo.Budget.BudgetType == BudgetTypeEnum.Culmative)
            {
                ComputedData computedDataCumulative;
                // The actuals range starts on day 1 of the starting month. The end is day 1 of
                // the month the forecast starts in, shifted by
                // DateRangeConstants.MillisecondsToSubtract. Using day 1 keeps AddMonths clear
                // of month-length clamping, e.g. StartingMonth 4 with ordinate 2 gives 1 June as
                // the base.
                computedDataCumulative = ComputedDataRetriever.RetrieveCumulativeComputedData(DbContext,
                                              Client, retrieveComputedDataParameters,
                                              new DateTime(BudgetForecastBlo.FinancialYear.Year,
                                                  BudgetForecastBlo.FinancialYear.StartingMonth, 1),
                                              new DateTime(BudgetForecastBlo.FinancialYear.Year,
                                                  BudgetForecastBlo.FinancialYear.StartingMonth, 1)
                                                       .AddMonths(BudgetForecastBlo.OverlapFromMonthOrdinate)
                                                       .AddMilliseconds(DateRangeConstants.MillisecondsToSubtract),
                                              BudgetForecastBlo.Budget);
                // Submitted here rather than with the document, so the computed data row is
                // already saved when SaveBudgetForecastDocument copies its Id.
                DbContext.ComputedDatas.InsertOnSubmit(computedDataCumulative);
                DbContext.SubmitChanges();
                return computedDataCumulative;
            }
            // Uses the same date range as the cumulative branch, but passes
            // PeriodicityEnum.Monthwise instead of the budget.
            ComputedData computedData;
            computedData = ComputedDataRetriever.RetrieveComputedData(DbContext,
                                 Client, retrieveComputedDataParameters,
                                 new DateTime(BudgetForecastBlo.FinancialYear.Year,
                                     BudgetForecastBlo.FinancialYear.StartingMonth, 1),
                                 new DateTime(BudgetForecastBlo.FinancialYear.Year,
                                     BudgetForecastBlo.FinancialYear.StartingMonth, 1)
                                          .AddMonths(BudgetForecastBlo.OverlapFromMonthOrdinate)
                                          .AddMilliseconds(DateRangeConstants.MillisecondsToSubtract),
                                 PeriodicityEnum.Monthwise);
            DbContext.ComputedDatas.InsertOnSubmit(computedData);
            DbContext.SubmitChanges();
            return computedData;
        }

        private BudgetForecastDocument SaveBudgetForecastDocument(ComputedData computedData)
        {
            // RetrieveComputedData always returns an object here. The check guards against a null
            // result from the retrievers.
            Condition.Requires(computedData).IsNotNull();
            BudgetFinancialYear budgetFinancialYear = RetrieveBudgetFinancialYear();
            // DateFromBudget is the year's DateFrom shifted by the overlap ordinate. For example,
            // a DateFrom of 1 April with ordinate 3 gives 1 July. OrdinateFromBudget keeps the raw
            // ordinate alongside it.
            BudgetForecastDocument document = new BudgetForecastDocument()
            {
                Budget = BudgetForecastBlo.Budget,
                Client = Client,
                ReportChart = BudgetForecastBlo.Budget.ReportChart,
                IntervalType = budgetFinancialYear.IntervalType,
                DateFrom = budgetFinancialYear.DateFrom,
                DateTo = budgetFinancialYear.DateTo,
                OrdinateFromBudget = BudgetForecastBlo.OverlapFromMonthOrdinate,
                DateFromBudget = budgetFinancialYear.DateFrom.AddMonths(BudgetForecastBlo.OverlapFromMonthOrdinate),
                Created = System.DateTime.Now,
                ComputedDataId = computedData?.Id ?? 0
            };
            // Only staged here. The row is written by the SubmitChanges at the end of
            // InvokeStoredProc.
            DbContext.BudgetForecastDocuments.InsertOnSubmit(document);
            return document;
        }

        private BudgetFinancialYear RetrieveBudgetFinancialYear()
        {
            // Single throws unless exactly one BudgetFinancialYear of the budget matches the
            // financial year. Several methods call this again instead of keeping the result.
            BudgetFinancialYear budgetFinancialYear = BudgetForecastBlo.Budget.BudgetFinancialYears
                                                                       .Single(
                                                                           x =>
                                                                               x.FinancialYear == BudgetForecastBlo.FinancialYear);
            return budgetFinancialYear;
        }

        private void SaveBudgetForecastDataSeries(BudgetForecastDocument budgetForecastDocument)
        {
            // Only departments marked Included get a series. Their count also sets where the
            // division and company series start.
            List<BudgetDepartment> budgetDepartments = BudgetForecastBlo.Budget.BudgetDepartments.Where(x => x.Included)
                                                                        .ToList();
            // Keeps the intervals at or after the overlap ordinate and sorts them by Ordinate, so
            // First and Last in the series builders give the earliest start and the latest end. If
            // no interval qualifies, those calls throw.
            List<BudgetInterval> budgetIntervals =
                BudgetForecastBlo.Budget.BudgetFinancialYears.Single(x => x.FinancialYear == BudgetForecastBlo.FinancialYear)
                                 .BudgetIntervals
                                 .Where(
                                     x =>
                                         x.Ordinate >=
                                         BudgetForecastBlo.OverlapFromMonthOrdinate)
                                 .OrderBy(x => x.Ordinate)
                                 .ToList();

            // Only cumulative budgets get per-department and per-division series. Any other type
            // gets a single company series.
            if (BudgetForecastBlo.Budget.BudgetType == BudgetTypeEnum.Culmative)
            {
                AddBudgetForecastDataSeriesForEveryBudgetDepartment(budgetForecastDocument, budgetDepartments,
                    budgetIntervals, DbContext, RetrieveBudgetFinancialYear());
                // With divisions disabled, no division series is added, yet BudgetDivisions.Count
                // is still added to the company ordinate below.
                if (this.BudgetForecastBlo.Budget.EnableDivisions)
                {
                    AddBudgetForecastDataSeriesForEveryDivision(budgetForecastDocument,
                        BudgetForecastBlo.Budget.BudgetDivisions
                        .ToList(), budgetIntervals,
                        DbContext,
                        budgetDepartments.Count, RetrieveBudgetFinancialYear());
                }

                // For example, 3 included departments and 2 budget divisions place the company
                // series at ordinate 5.
                AddBudgetForecastDataSeriesCompany(budgetForecastDocument,
                    budgetIntervals,
                    DbContext,
                    budgetDepartments.Count + this.BudgetForecastBlo.Budget.BudgetDivisions.Count);
            }
            else
            {
                // The company series takes the fixed ordinate defined on BudgetForecastDataSeries.
                AddBudgetForecastDataSeriesCompany(budgetForecastDocument,
                    budgetIntervals,
                    DbContext,
                    BudgetForecastDataSeries.CompanyDataSeriesOrdinateInWorkbook);
            }
        }

        /// <summary>
        /// The argument i is used both as the workbook ordinate and as the data series ordinate.
        /// EntityId is null because the series covers the whole company.
        /// </summary>
        private void AddBudgetForecastDataSeriesCompany(BudgetForecastDocument budgetForecastDocument,
                                                        List<BudgetInterval>
                                                            budgetIntervals,
                                                        CoreDataModel dbContext,
                                                        int i)
        {
            BudgetForecastDataSeries companyBudgetForecastDataSeries = new BudgetForecastDataSeries()
            {
                BudgetForecastDocument = budgetForecastDocument,
                OrdinateInWorkBook = i,
                DateFrom = budgetIntervals.First().DateFrom,
                DateTo = budgetIntervals.Last().DateTo,
                DataSeriesOrdinate = i,
                ReportingEntity = ReportingEntityType.Company,
                EntityId = null,
                EntityName = "Company"
            };
            budgetForecastDocument.BudgetForecastDataSeries.Add(
                companyBudgetForecastDataSeries);
            // The company summary is fetched by the BudgetFinancialYear Id alone. ToList runs the
            // query once, before the rows are matched to intervals.
            List<BudgetSumResultSetForBudgetDepartmentId> companyBudgetSummarization =
                dbContext.BudgetSummarizationForCompany(RetrieveBudgetFinancialYear().Id).ToList();
            AddBudgetForecastData(budgetIntervals, companyBudgetForecastDataSeries,
                companyBudgetSummarization);
        }

        /// <summary>
        /// The first division takes departmentsCount as its ordinate. Each later division adds
        /// IntervalBetweenDataSeriesOrdinatesInWorkBook, so division k, counting from zero, sits at
        /// departmentsCount plus k times that step.
        /// </summary>
        private static void AddBudgetForecastDataSeriesForEveryDivision(BudgetForecastDocument
                                                                            budgetForecastDocument,
                                                                        List<BudgetDivision>
                                                                            budgetDivisions,
                                                                        List<BudgetInterval>
                                                                            budgetIntervals, CoreDataModel dbContext,
                                                                        int departmentsCount,
                                                                        BudgetFinancialYear
                                                                            budgetFinancialYear)
        {
            int divisionSeriesOrdinateInWorkBook = departmentsCount;
            foreach (BudgetDivision budgetDivision in budgetDivisions)
            {
                BudgetForecastDataSeries divisionBudgetForecastDataSeries = new BudgetForecastDataSeries()
                {
                    BudgetForecastDocument = budgetForecastDocument,
                    OrdinateInWorkBook = divisionSeriesOrdinateInWorkBook,
                    DateFrom = budgetIntervals.First().DateFrom,
                    DateTo = budgetIntervals.Last().DateTo,
                    DataSeriesOrdinate = divisionSeriesOrdinateInWorkBook,
                    ReportingEntity = ReportingEntityType.Division,
                    EntityId = budgetDivision.Id,
                    EntityName = budgetDivision.Name
                };
                budgetForecastDocument.BudgetForecastDataSeries.Add(
                    divisionBudgetForecastDataSeries);
                divisionSeriesOrdinateInWorkBook = divisionSeriesOrdinateInWorkBook +
                                                   BudgetForecastDataSeries.IntervalBetweenDataSeriesOrdinatesInWorkBook;
                // Each division's summary is queried on its own, by division Id and
                // BudgetFinancialYear Id.
                List<BudgetSumResultSetForBudgetDepartmentId> divisionBudgetSummarization =
                    dbContext.BudgetSummarizationForDivision(budgetDivision.Id, budgetFinancialYear.Id).ToList();
                AddBudgetForecastData(budgetIntervals, divisionBudgetForecastDataSeries,
                    divisionBudgetSummarization);
            }
        }

        /// <summary>
        /// The first department takes FirstDataOrdinateInWorkbook as its ordinate. Each following
        /// department adds IntervalBetweenDataSeriesOrdinatesInWorkBook, in the order the caller's
        /// list gives.
        /// </summary>
        private static void AddBudgetForecastDataSeriesForEveryBudgetDepartment(
            BudgetForecastDocument budgetForecastDocument,
            IEnumerable<BudgetDepartment> budgetDepartments,
            List<BudgetInterval> budgetIntervals,
            CoreDataModel dbContext, BudgetFinancialYear budgetFinancialYear)
        {
            int budgetDepartmentOrdinateInWorkbook =
                BudgetForecastDataSeries.FirstDataOrdinateInWorkbook;
            foreach (BudgetDepartment budgetDepartment in budgetDepartments)
            {
                // EntityId is the department's SageId, while the summary query below uses the
                // BudgetDepartment Id, so the two ids differ in kind.
                BudgetForecastDataSeries departmentBudgetForecastDataSeries =
                    new BudgetForecastDataSeries
                    {
                        BudgetForecastDocument = budgetForecastDocument,

                        OrdinateInWorkBook = budgetDepartmentOrdinateInWorkbook,
                        DateFrom = budgetIntervals.First().DateFrom,
                        DateTo =
                            budgetIntervals.Last()
                                           .DateTo,
                        DataSeriesOrdinate = budgetDepartmentOrdinateInWorkbook,
                        ReportingEntity = ReportingEntityType.Department,
                        EntityId = budgetDepartment.Department.SageId,
                        EntityName =
                            budgetDepartment.Department.Name
                    };

                budgetForecastDocument.BudgetForecastDataSeries.Add(
                    departmentBudgetForecastDataSeries);
                // The ordinate moves on before the data is added. The series already holds its own
                // ordinate, so the order of these two steps doesn't matter.
                budgetDepartmentOrdinateInWorkbook = budgetDepartmentOrdinateInWorkbook +
                                                     BudgetForecastDataSeries
                                                         .IntervalBetweenDataSeriesOrdinatesInWorkBook;
                // Keyed by the BudgetDepartment row's Id, not by the Department it refers to.
                List<BudgetSumResultSetForBudgetDepartmentId> departmentBudgetSummarization =
                    dbContext.BudgetSummarizationForDepartment(budgetDepartment.Id,
                                                               budgetFinancialYear.Id)
                             .ToList();
                AddBudgetForecastData(budgetIntervals, departmentBudgetForecastDataSeries,
                                      departmentBudgetSummarization);
            }
        }

        /// <summary>
        /// Adds one interval record per budget interval, in ordinate order. The record is added
        /// even when no summary row belongs to that interval, in which case it has no storages.
        /// </summary>
        private static void AddBudgetForecastData(List<BudgetInterval> budgetIntervals,
                                                  BudgetForecastDataSeries
                                                      departmentBudgetForecastDataSeries,
                                                  List<BudgetSumResultSetForBudgetDepartmentId>
                                                      departmentBudgetSummarization)
        {
            foreach (BudgetInterval budgetInterval in budgetIntervals)
            {
                BudgetForecastDataInterval budgetForecastIntervalData =
                    new BudgetForecastDataInterval
                    {
                        BudgetForecastDataSeries = departmentBudgetForecastDataSeries,
                        DateFrom = budgetInterval.DateFrom,
                        DateTo = budgetInterval.DateTo
                    };
                // The interval is linked to the series through both its property and the series
                // collection before its storages are filled.
                departmentBudgetForecastDataSeries.BudgetForecastDataIntervals.Add(
                    budgetForecastIntervalData);
                AddBudgetForecastDataForInterval(departmentBudgetSummarization, budgetInterval,
                                                 budgetForecastIntervalData);
            }
        }

        /// <summary>
        /// Matches summary rows to the interval by IntervalId. Each matching row becomes one
        /// storage, so duplicate rows give duplicate storages and a missing row gives none.
        /// </summary>
        private static void AddBudgetForecastDataForInterval(
            IEnumerable<BudgetSumResultSetForBudgetDepartmentId> budgetSummarization,
            BudgetInterval budgetInterval, BudgetForecastDataInterval budgetForecastIntervalData)
        {
            // The full summary list is filtered again for every interval, so the cost grows with
            // intervals times rows.
            List<BudgetSumResultSetForBudgetDepartmentId> budgetSumResultSetForBudgetDepartmentIds = budgetSummarization.Where(x => x.IntervalId == budgetInterval.Id)
                         .ToList();
            foreach (
                BudgetSumResultSetForBudgetDepartmentId budgetSumResultSetForBudgetDepartmentId in
                    budgetSumResultSetForBudgetDepartmentIds)
            {
                // The budgeted amount, the category id and the category name are copied from the
                // summary row. ReportCategoryTitleCategory is filled from ReportCategoryId.
                BudgetForecastDataStorage budgetForecastDataStorage =
                    new BudgetForecastDataStorage
                    {
                        Budget =
                            budgetSumResultSetForBudgetDepartmentId
                            .BudgetedAmount,
                        ReportCategoryId =
                            budgetSumResultSetForBudgetDepartmentId
                            .ReportCategoryId,
                        ReportCategoryName =
                            budgetSumResultSetForBudgetDepartmentId
                            .CategoryName,
                        ReportCategoryTitleCategory =
                            budgetSumResultSetForBudgetDepartmentId
                            .ReportCategoryId,
                        BudgetForecastDataInterval = budgetForecastIntervalData
                    };
                budgetForecastIntervalData.BudgetForecastDataStorages.Add(
                    budgetForecastDataStorage);
            }
        }
    }
}
