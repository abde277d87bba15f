/*
 * Builds and saves a budget forecast report. BudgetForecastBlo holds the chosen financial year,
 * budget, overlap month ordinate and unposted-journal flag, and BudgetForecastReportBlo turns them
 * into database rows. InvokeStoredProc works in a fixed order: it computes and submits a
 * ComputedData row, creates a BudgetForecastDocument that refers to that row's Id, attaches data
 * series with their intervals and storages, submits again, and returns the document's Id. Each
 * series is built from the kept intervals of the budget's matching financial year and from budget
 * summary rows fetched per department, per division or for the company.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccessDB;
using System.Data;
using Devart.Data.Linq;
using CuttingEdge.Conditions;

namespace A
{   public class BudgetForecastBlo    {
        private readonly FinancialYear financialYear;
        private readonly Budget budget;
        /// <summary>
        /// Month offset from the financial year's start. CreateComputedData requires it to be
        /// greater than a ResourceNumbers value, and it is added as months to the actuals end date
        /// and to the document's DateFromBudget.
        /// </summary>
        private readonly int overlapFromMonthOrdinate;
        private readonly bool includeUnpostedAdjustingJournal;

        /// <summary>
        /// Stores the values as given; the overlap ordinate is checked only later, when
        /// CreateComputedData runs.
        /// </summary>
        public BudgetForecastBlo(FinancialYear financialYear, Budget budget, int overlapFromMonthOrdinate, bool includeUnpostedAdjustingJournal)
        {
            this.financialYear = financialYear;
            this.budget = budget;
            this.overlapFromMonthOrdinate = overlapFromMonthOrdinate;
            this.includeUnpostedAdjustingJournal = includeUnpostedAdjustingJournal;
        }

        public FinancialYear FinancialYear
        {
            get
            {
                return financialYear;
            }
        }

        public Budget Budget
        {
            get
            {
                return budget;
            }
        }

        public int OverlapFromMonthOrdinate
        {
            get
            {
                return overlapFromMonthOrdinate;
            }
        }

        public bool IncludeUnpostedAdjustingJournal
        {
            get
            {
                return includeUnpostedAdjustingJournal;
            }
        }
    }

    public class BudgetForecastReportBlo : ReportBlo
    {        
        private readonly Client client;
        /// <summary>
        /// Null until InvokeStoredProc finishes its final submit; the public setter lets callers
        /// replace it.
        /// </summary>
        private BudgetForecastDocument document;        
        private readonly BudgetForecastBlo budgetForecastBlo; 
                    
                   
        public BudgetForecastReportBlo(BudgetForecastBlo budgetForecastBlo, CoreDataModel dbContext, Client client)
            : base(dbContext){
                this.budgetForecastBlo = budgetForecastBlo;
                this.client = client;
        }                         

        private Client Client
        {
            get
            {
                return client;
            }
        }

        public BudgetForecastDocument Document
        {
            get
            {
                return document;
            }
            set
            {
                document = value;
            }
        }

        private BudgetForecastBlo BudgetForecastBlo
        {
            get
            {
                return budgetForecastBlo;
            }
        }

        /// <summary>
        /// CreateComputedData submits its row before the document is built, so the Id copied into
        /// ComputedDataId is read after that row has been saved.
        /// </summary>
        public override int InvokeStoredProc()
        {
            ChartValueBo reportChart = new ChartValueBo(BudgetForecastBlo.Budget.ReportChart);
            ComputedData computedData = CreateComputedData(reportChart);
            BudgetForecastDocument budgetForecastDocument = CreateBudgetForecastDocument(computedData);                        
            CreateBudgetForecastDataSeries(budgetForecastDocument);            
            // This one submit saves the document inserted by CreateBudgetForecastDocument together
            // with every series, interval and storage added to its collections.
            DbContext.SubmitChanges();
            Document = budgetForecastDocument;

            return budgetForecastDocument.Id;
        }

        private ComputedData CreateComputedData(ChartValueBo reportChart)
        {
            // Throws a CuttingEdge.Conditions exception before any database work when the ordinate
            // is not above the threshold.
            Condition.Requires<int>(BudgetForecastBlo.OverlapFromMonthOrdinate)
                        .IsGreaterThan(ResourceNumbers.GetInt32(476));
            ComputedData computedData;

            // The budget type picks which ComputedDataRetriever method computes actuals; only the first branch passes
            // the budget itself.
            if ((int)BudgetForecastBlo.Budget.BudgetType == ResourceNumbers.GetInt32(480))
            {
                // Both bounds start in the financial year's StartingMonth of Year, with the day
                // taken from ResourceNumbers; the end bound then moves forward by the ordinate in
                // months and by a millisecond offset. For example, StartingMonth 10 with ordinate
                // 3 gives an end date in month 1 of Year + 1, because AddMonths rolls the year
                // over.
                computedData = ComputedDataRetriever.RetrieveCumulativeComputedData(DbContext, Client, reportChart, new DateTime(BudgetForecastBlo.FinancialYear.Year, BudgetForecastBlo.FinancialYear.StartingMonth, ResourceNumbers.GetInt32(484)),
                     new DateTime(BudgetForecastBlo.FinancialYear.Year, BudgetForecastBlo.FinancialYear.StartingMonth, ResourceNumbers.GetInt32(488))
                     .AddMonths(BudgetForecastBlo.OverlapFromMonthOrdinate).AddMilliseconds(ResourceNumbers.GetDouble(492)), 
                    BudgetForecastBlo.Budget, BudgetForecastBlo.IncludeUnpostedAdjustingJournal);
            }
            else
            {
                // Uses the same date pattern as the first branch, but passes a periodicity cast
                // from a ResourceNumbers value instead of the budget.
                computedData = ComputedDataRetriever.RetrieveComputedData(DbContext, Client, reportChart, new DateTime(BudgetForecastBlo.FinancialYear.Year, BudgetForecastBlo.FinancialYear.StartingMonth, ResourceNumbers.GetInt32(500)),
                   new DateTime(BudgetForecastBlo.FinancialYear.Year, BudgetForecastBlo.FinancialYear.StartingMonth, ResourceNumbers.GetInt32(504))
                   .AddMonths(BudgetForecastBlo.OverlapFromMonthOrdinate).AddMilliseconds(ResourceNumbers.GetDouble(508)),
                    (PeriodicityEnum)ResourceNumbers.GetInt32(516), BudgetForecastBlo.IncludeUnpostedAdjustingJournal);
            }

            // Submitted at once, on its own, so this row is already stored if a later step throws.
            this.DbContext.ComputedDatas.InsertOnSubmit(computedData);
            DbContext.SubmitChanges();

            return computedData;
        }

        /// <summary>
        /// Adds the document to the context without submitting it; InvokeStoredProc submits it together with its
        /// data series.
        /// </summary>
        private BudgetForecastDocument CreateBudgetForecastDocument(ComputedData computedData) 
        {
            // Throws before any document is created when computedData is null.
            Condition.Requires<ComputedData>(computedData).IsNotNull();                        
            BudgetFinancialYear current_budget_financial_year = CurrentBudgetFinancialYear();

            // DateFromBudget is the year's DateFrom moved forward by the overlap ordinate, so
            // DateFrom in month 1 with ordinate 4 gives month 5. Created uses local time.
            BudgetForecastDocument document = new BudgetForecastDocument
            {
                Budget = BudgetForecastBlo.Budget,
                Client = Client,
                ReportChart = BudgetForecastBlo.Budget.ReportChart,
                IntervalType = current_budget_financial_year.IntervalType,
                DateFrom= current_budget_financial_year.DateFrom,
                DateTo = current_budget_financial_year.DateTo,
                OrdinateFromBudget = BudgetForecastBlo.OverlapFromMonthOrdinate,
                DateFromBudget = current_budget_financial_year.DateFrom.AddMonths(BudgetForecastBlo.OverlapFromMonthOrdinate),
                Created = System.DateTime.Now,
                ComputedDataId = computedData == null ? ResourceNumbers.GetInt32(520) : computedData.Id,
            };            

            DbContext.BudgetForecastDocuments.InsertOnSubmit(document);

            return document;
        }

        private BudgetFinancialYear CurrentBudgetFinancialYear()
        { 
            // Single throws unless the budget has exactly one BudgetFinancialYear for the chosen
            // FinancialYear; the same lookup is repeated inline in CreateBudgetForecastDataSeries.
            return BudgetForecastBlo.Budget.BudgetFinancialYears.Single(year => year.FinancialYear == BudgetForecastBlo.FinancialYear);
        }
        
        private void CreateBudgetForecastDataSeries(BudgetForecastDocument budgetForecastDocument) 
        {            
            // Only departments flagged Included get a series, and their count sets where the
            // division and company ordinates begin.
            List<BudgetDepartment> budget_departments = BudgetForecastBlo.Budget.BudgetDepartments.Where(x => x.Included).ToList();            
            // Intervals are kept or dropped by comparing the flag "Ordinate below the overlap
            // ordinate" with an ResourceNumbers value, then sorted by Ordinate. If none are kept, the First
            // and Last calls in the series builders throw.
            List<BudgetInterval> overlap_budget_financial_year_intervals = BudgetForecastBlo.Budget.BudgetFinancialYears.Single(x => x.FinancialYear == BudgetForecastBlo.FinancialYear).BudgetIntervals.Where(h => (h.Ordinate < BudgetForecastBlo.OverlapFromMonthOrdinate ? 1 : 0) == ResourceNumbers.GetInt32(556)).OrderBy(x => x.Ordinate).ToList();
         
            // Ordinates follow in sequence: departments first, divisions starting at the
            // department count, then the company at departments plus BudgetDivisions.Count. With 3
            // included departments and 2 divisions, the first division series gets 3 and the
            // company gets 5. The company ordinate adds the division count even when
            // EnableDivisions is false.
            if((int)BudgetForecastBlo.Budget.BudgetType == ResourceNumbers.GetInt32(524))
            {               
                CreateBudgetForecastDataSeriesForDepartment(budgetForecastDocument, budget_departments, overlap_budget_financial_year_intervals, DbContext, CurrentBudgetFinancialYear());
                
                if (BudgetForecastBlo.Budget.EnableDivisions)
                { 
                    CreateBudgetForecastDataSeriesForEachDivision(budgetForecastDocument, BudgetForecastBlo.Budget.BudgetDivisions.ToList(), overlap_budget_financial_year_intervals, DbContext, budget_departments.Count, CurrentBudgetFinancialYear());
                }

                CreateForecastDataSeriesForCompany(budgetForecastDocument, overlap_budget_financial_year_intervals, DbContext, budget_departments.Count + BudgetForecastBlo.Budget.BudgetDivisions.Count);
            }
            else
            {
                CreateForecastDataSeriesForCompany(budgetForecastDocument, overlap_budget_financial_year_intervals, DbContext, ResourceNumbers.GetInt32(528));
            }            
        }

        private void CreateForecastDataSeriesForCompany(BudgetForecastDocument budgetForecastDocument, List<BudgetInterval> overlap_budget_financial_year_intervals, CoreDataModel DbContext, int ordinate)
        {            
            // companyEntityId starts as null and is passed by reference to BAZ.Z; whatever it
            // holds after that call becomes the series EntityId.
            int? companyEntityId = null;
            BAZ.Z(ref companyEntityId);
            // DateFrom and DateTo run from the first kept interval to the last one, which depends
            // on the list being sorted by Ordinate.
            BudgetForecastDataSeries dataSeries = new BudgetForecastDataSeries
            {
                BudgetForecastDocument = budgetForecastDocument,
                OrdinateInWorkBook = ordinate,                
                DateFrom = overlap_budget_financial_year_intervals.First().DateFrom,
                DateTo = overlap_budget_financial_year_intervals.Last().DateTo,
                DataSeriesOrdinate = ordinate,
                ReportingEntity = (ReportingEntityType)ResourceNumbers.GetInt32(532),
                EntityId = companyEntityId,
                EntityName = ResourceStrings.GetString(930),
            };

            budgetForecastDocument.BudgetForecastDataSeries.Add(dataSeries);
            // ToList runs the company summary query once, so the filtering per interval below
            // works on memory only.
            List<BudgetSumResultSetForBudgetDepartmentId> current_financial_year_budgeted_information_for_one_month = DbContext.BudgetSummarizationForCompany(CurrentBudgetFinancialYear().Id).ToList();
            AddBudgetForecastDataIntervals(overlap_budget_financial_year_intervals, dataSeries, current_financial_year_budgeted_information_for_one_month);            
        }
        
        /// <summary>
        /// Creates one series per included department. The ordinate begins at an ResourceNumbers value and
        /// steps by another ResourceNumbers value for each department.
        /// </summary>
        private static void CreateBudgetForecastDataSeriesForDepartment(BudgetForecastDocument budgetForecastDocument, IEnumerable<BudgetDepartment> budget_departments, List<BudgetInterval> overlap_budget_financial_year_intervals, CoreDataModel DbContext, BudgetFinancialYear budgetFinancialYear)
        {                
            int ordinate = ResourceNumbers.GetInt32(544);
            // Each department runs its own summary query, so n included departments cause n
            // database calls.
            foreach (BudgetDepartment budgetDepartment in budget_departments)
            {
                // EntityId takes the department's SageId, while the summary query below is keyed
                // by the BudgetDepartment Id.
                BudgetForecastDataSeries dataSeries = new BudgetForecastDataSeries
                {
                    BudgetForecastDocument = budgetForecastDocument,
                    OrdinateInWorkBook = ordinate,
                    DateFrom = overlap_budget_financial_year_intervals.First().DateFrom,
                    DateTo = overlap_budget_financial_year_intervals.Last().DateTo,
                    DataSeriesOrdinate = ordinate,
                    ReportingEntity = (ReportingEntityType)ResourceNumbers.GetInt32(548),
                    EntityId = budgetDepartment.Department.SageId,
                    EntityName = budgetDepartment.Department.Name,
                };
                budgetForecastDocument.BudgetForecastDataSeries.Add(dataSeries);
                ordinate = ordinate + ResourceNumbers.GetInt32(552);
                List<BudgetSumResultSetForBudgetDepartmentId> current_financial_year_budgeted_information_for_one_month = DbContext.BudgetSummarizationForDepartment(budgetDepartment.Id, budgetFinancialYear.Id).ToList();
                AddBudgetForecastDataIntervals(overlap_budget_financial_year_intervals, dataSeries, current_financial_year_budgeted_information_for_one_month);
            }   
        }

        /// <summary>
        /// Works like the department method, but numbering starts at the firstOrdinate passed in,
        /// and EntityId is the division's own Id.
        /// </summary>
        private static void CreateBudgetForecastDataSeriesForEachDivision(BudgetForecastDocument budgetForecastDocument, List<BudgetDivision> budget_divisions, List<BudgetInterval> overlap_budget_financial_year_intervals, CoreDataModel DbContext, int firstOrdinate, BudgetFinancialYear budgetFinancialYear)
        {
            int ordinate = firstOrdinate;
            foreach (BudgetDivision budgetDivision in budget_divisions)
            {
                BudgetForecastDataSeries dataSeries = new BudgetForecastDataSeries
                {
                    BudgetForecastDocument = budgetForecastDocument,
                    OrdinateInWorkBook = ordinate,
                    DateFrom = overlap_budget_financial_year_intervals.First().DateFrom,
                    DateTo = overlap_budget_financial_year_intervals.Last().DateTo,
                    DataSeriesOrdinate = ordinate,
                    ReportingEntity = (ReportingEntityType)ResourceNumbers.GetInt32(536),
                    EntityId = budgetDivision.Id,
                    EntityName = budgetDivision.Name,
                };
                budgetForecastDocument.BudgetForecastDataSeries.Add(dataSeries);
                ordinate = ordinate + ResourceNumbers.GetInt32(540);
                List<BudgetSumResultSetForBudgetDepartmentId> current_financial_year_budgeted_information_for_one_month = DbContext.BudgetSummarizationForDivision(budgetDivision.Id, budgetFinancialYear.Id).ToList();
                AddBudgetForecastDataIntervals(overlap_budget_financial_year_intervals, dataSeries, current_financial_year_budgeted_information_for_one_month);
            }
        }
                
        /// <summary>
        /// Adds one data interval per kept budget interval, in list order, copying its dates; the
        /// whole summary list goes to each interval so each one can pick out its own rows.
        /// </summary>
        private static void AddBudgetForecastDataIntervals(List<BudgetInterval> overlap_budget_financial_year_intervals, BudgetForecastDataSeries dataSeries, List<BudgetSumResultSetForBudgetDepartmentId> budgetSummary)
        {
            foreach (BudgetInterval interval_monthradio in overlap_budget_financial_year_intervals)
            {
                BudgetForecastDataInterval dataInterval = new BudgetForecastDataInterval
                {
                    BudgetForecastDataSeries = dataSeries,
                    DateFrom = interval_monthradio.DateFrom,
                    DateTo = interval_monthradio.DateTo,
                };

                dataSeries.BudgetForecastDataIntervals.Add(dataInterval);
                AddBudgetForecastDataStoages(budgetSummary, interval_monthradio, dataInterval);  
            }            
        }

        /// <summary>
        /// Filters the whole summary list by IntervalId on every call; rows whose IntervalId
        /// matches no kept interval are never stored.
        /// </summary>
        private static void AddBudgetForecastDataStoages(IEnumerable<BudgetSumResultSetForBudgetDepartmentId> budgetSummary, BudgetInterval interval_monthradio, BudgetForecastDataInterval dataInterval)
        {
            List<BudgetSumResultSetForBudgetDepartmentId> currentFinancialYearBudgetedInformationForOneMonth = budgetSummary.Where(summaryResult => summaryResult.IntervalId == interval_monthradio.Id).ToList();
            
            // An interval with no matching rows keeps an empty storage collection.
            foreach (BudgetSumResultSetForBudgetDepartmentId summaryResult in currentFinancialYearBudgetedInformationForOneMonth)
            {               
                BudgetForecastDataStorage dataStora = new BudgetForecastDataStorage
                {
                    Budget = summaryResult.BudgetedAmount,
                    ReportCategoryId = summaryResult.ReportCategoryId,
                    ReportCategoryName = summaryResult.CategoryName,
                    ReportCategoryTitleCategory = summaryResult.ReportCategoryId,
                    BudgetForecastDataInterval = dataInterval,
                };

                dataInterval.BudgetForecastDataStorages.Add(dataStora);
            }
        }                 
    }        
}
