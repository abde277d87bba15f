/*
 * Builds budget-versus-actual report data from a budget accounts document and a data model. Each
 * public Build method selects the document's budget analyses of one reporting entity kind and
 * loads the period and year-to-date actuals. It also loads the stored chart grouped by report
 * category and hands these to BuildLines. BuildLines turns each stored budget row into a
 * ProfitLossBudgetLine: its actual figures are summed over the nominal codes the chart maps to its
 * category, and the sign is flipped for LIAB categories. The builder holds only its two
 * constructor references, and every Build call reloads its data through DbContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccessDB;
using DataAccessDB.Database;
using SpreadSheetReport.Beans;
using A;

namespace SpreadSheetReport
{
    public class BudgetAnalysisReportBuilder
    {
        private readonly BudgetAccountsDocument _budgetAccountsDocument;
        private readonly CoreDataModel _coreDataModel;

        /// <summary>
        /// Both references are stored as given; every query in the Build methods runs against this
        /// model and document.
        /// </summary>
        public BudgetAnalysisReportBuilder(CoreDataModel coreDataModel, BudgetAccountsDocument budget)
        {
            _coreDataModel = coreDataModel;
            _budgetAccountsDocument = budget;
        }

        public CoreDataModel DbContext => _coreDataModel;


        /// <summary>
        /// Produces one entry per Branch analysis, keyed by the SageId of its first department. If
        /// two branches share that first department id, the later one overwrites the earlier.
        /// </summary>
        public Dictionary<int, BudgetForecastDataBlo> BuildBranch()
        {
            var retVal = new Dictionary<int, BudgetForecastDataBlo>();

            // ReportingEntity is compared as an int, so the enum value is cast before matching.
            var branches = _budgetAccountsDocument.BudgetAnalyses.Where(x => x.ReportingEntity == (int)ReportingEntityType.Branch).ToList();

            // Actuals for all departments are fetched once per call and then filtered in memory
            // for each branch inside the loop.
            var actuals = DbContext.ManagementAccountActuals( _budgetAccountsDocument.ComputedDataId).ToList();
            var ytdActuals = DbContext.ManagementAccountActuals(_budgetAccountsDocument.ComputedDataIdYearToDate).ToList();

            // Grouping by ReportCategoryId gives one list of nominal-code mappings per category,
            // which both SumActuals and BuildLines look up by key.
            var storedChart = DbContext
                .BudgetStoredChart(_budgetAccountsDocument.Id)
                .GroupBy(x => x.ReportCategoryId).ToDictionary(x => x.Key, y => y.ToList());

            // ToDictionary throws if two report category titles share the same Category value.
            var reportCategoryTitles =
                _budgetAccountsDocument.Budget.ReportChart.ReportCategoryTitles
                    .Select(x => new KeyValuePair<int, string>(x.Category, x.Title))
                    .ToDictionary(x=>x.Key, y => y.Value);

                foreach (var entityBudget in branches)
                {
                    // First throws when a branch analysis has no departments; both the key and the
                    // display name come from that first department.
                    var departmentId = entityBudget.BudgetAnalysisDepartments.First().SageId;
                    string name = entityBudget.BudgetAnalysisDepartments.First().Name;

                    var storages = entityBudget.BudgetAnalysisDataStorages.ToList();

                    // Only actuals whose DepartmentId equals this branch's department reach the
                    // line sums.
                    var lines =
                        BuildLines(storages, storedChart, actuals.Where(x=>x.DepartmentId == departmentId).ToList(), ytdActuals.Where(x=>x.DepartmentId == departmentId).ToList());

                    retVal[departmentId] = new BudgetForecastDataBlo(lines, departmentId, name,
                        reportCategoryTitles,
                        new DateRange(_budgetAccountsDocument.ComputedData(DbContext).DateFrom, _budgetAccountsDocument.ComputedData(DbContext).DateTo),
                        new DateRange(_budgetAccountsDocument.ComputedDataYearToDate(DbContext).DateFrom, _budgetAccountsDocument.ComputedDataYearToDate(DbContext).DateTo),
                        ReportingEntityType.Branch);
                }

                return retVal;
        }

        /// <summary>
        /// Produces one entry per Area analysis, keyed by the analysis Id as text, so each area
        /// keeps its own entry even when areas share departments.
        /// </summary>
        public Dictionary<string, BudgetForecastDataBlo> BuildArea()
        {
            var retVal = new Dictionary<string, BudgetForecastDataBlo>();

            var entities = _budgetAccountsDocument.BudgetAnalyses.Where(x => x.ReportingEntity == (int)ReportingEntityType.Area).ToList();

            var actuals = DbContext.ManagementAccountActuals(_budgetAccountsDocument.ComputedDataId).ToList();
            var ytdActuals = DbContext.ManagementAccountActuals(_budgetAccountsDocument.ComputedDataIdYearToDate).ToList();

            var storedChart = DbContext
                .BudgetStoredChart(_budgetAccountsDocument.Id)
                .GroupBy(x => x.ReportCategoryId).ToDictionary(x => x.Key, y => y.ToList());

            var reportCategoryTitles =
                _budgetAccountsDocument.Budget.ReportChart.ReportCategoryTitles
                    .Select(x => new KeyValuePair<int, string>(x.Category, x.Title))
                    .ToDictionary(x => x.Key, y => y.Value);

            foreach (var entityBudget in entities)
            {

                // The projection is used only to pull out the SageIds of every department
                // belonging to the area.
                var branches = entityBudget.BudgetAnalysisDepartments.Select(x => new BmtEntity { SageId = x.SageId, Name = x.Name }).ToArray();
                var departments = branches.Select(x => x.SageId).ToArray();

                var storages = entityBudget.BudgetAnalysisDataStorages.ToList();


                // An actual counts toward the area when its DepartmentId is any of the area's
                // departments.
                var lines =
                    BuildLines(storages, storedChart, actuals.Where(x => departments.Contains(x.DepartmentId)).ToList(), ytdActuals.Where(x => departments.Contains(x.DepartmentId)).ToList());

                // A null EntityId becomes 0, and the department list is passed along with the Area
                // type.
                retVal[entityBudget.Id.ToString()] = new BudgetForecastDataBlo(lines, entityBudget.EntityId.GetValueOrDefault(), entityBudget.EntityName,
                    reportCategoryTitles,
                    new DateRange(_budgetAccountsDocument.ComputedData(DbContext).DateFrom, _budgetAccountsDocument.ComputedData(DbContext).DateTo),
                    new DateRange(_budgetAccountsDocument.ComputedDataYearToDate(DbContext).DateFrom, _budgetAccountsDocument.ComputedDataYearToDate(DbContext).DateTo),
                    ReportingEntityType.Area, departments);
            }

            return retVal;
        }


        /// <summary>
        /// Returns null when the document has no Department analysis; SingleOrDefault throws when
        /// there is more than one.
        /// </summary>
        public BudgetForecastDataBlo BuildDepartment()
        {
            
            var branch = _budgetAccountsDocument.BudgetAnalyses.Where(x => x.ReportingEntity == (int)ReportingEntityType.Department).SingleOrDefault();


            if (branch == null)
                return null;


            var actuals = DbContext.ManagementAccountActuals(_budgetAccountsDocument.ComputedDataId).ToList();
            var ytdActuals = DbContext.ManagementAccountActuals(_budgetAccountsDocument.ComputedDataIdYearToDate).ToList();

            var storedChart = DbContext
                .BudgetStoredChart(_budgetAccountsDocument.Id)
                .GroupBy(x => x.ReportCategoryId).ToDictionary(x => x.Key, y => y.ToList());

            var reportCategoryTitles =
                _budgetAccountsDocument.Budget.ReportChart.ReportCategoryTitles
                    .Select(x => new KeyValuePair<int, string>(x.Category, x.Title))
                    .ToDictionary(x => x.Key, y => y.Value);


            var departments = branch.BudgetAnalysisDepartments.Select(x => new BmtEntity { SageId = x.SageId, Name = x.Name }).ToArray();

            var departmentsArray = departments.Select(x => x.SageId).ToArray();

            var storages = branch.BudgetAnalysisDataStorages.ToList();

            // For an evenly apportioned budget, actuals are restricted to the analysis's
            // departments and the result is typed Company, carrying those department ids.
            if (_budgetAccountsDocument.Budget.BudgetType == (int)BudgetType.EvenlyApportioned)
            {
                var lines1 =
                BuildLines(storages, storedChart, actuals.Where(x => departmentsArray.Contains(x.DepartmentId)).ToList(), ytdActuals.Where(x => departmentsArray.Contains(x.DepartmentId)).ToList());


                return
                    new BudgetForecastDataBlo(lines1, branch.EntityId.GetValueOrDefault(), AppState.AppSession.Instance.CurrentClient.Company,
                        reportCategoryTitles,
                        new DateRange(_budgetAccountsDocument.ComputedData(DbContext).DateFrom, _budgetAccountsDocument.ComputedData(DbContext).DateTo),
                        new DateRange(_budgetAccountsDocument.ComputedDataYearToDate(DbContext).DateFrom, _budgetAccountsDocument.ComputedDataYearToDate(DbContext).DateTo),
                        ReportingEntityType.Company, departmentsArray);
            }

            // Otherwise no department filter is applied, so every department's actuals count, and
            // the result is typed BudgetAnalysis with an empty department list.
            var lines =
                BuildLines(storages, storedChart, actuals.ToList(), ytdActuals.ToList());


            return new BudgetForecastDataBlo(lines, branch.EntityId.GetValueOrDefault(),  AppState.AppSession.Instance.CurrentClient.Company, reportCategoryTitles,
                new DateRange(_budgetAccountsDocument.ComputedData(DbContext).DateFrom, _budgetAccountsDocument.ComputedData(DbContext).DateTo),
                new DateRange(_budgetAccountsDocument.ComputedDataYearToDate(DbContext).DateFrom, _budgetAccountsDocument.ComputedDataYearToDate(DbContext).DateTo),
                ReportingEntityType.BudgetAnalysis, Array.Empty<int>());
        }

        /// <summary>
        /// Creates one line per storage row, in storage order, with the list capacity preset to the
        /// row count.
        /// </summary>
        private List<ProfitLossBudgetLine> BuildLines(List<BudgetAnalysisDataStorage> storages, Dictionary<int, List<BudgetAnalysisStoredChart>> chart, List<BudgetActualsManagementAccountSet> actuals, List<BudgetActualsManagementAccountSet> ytdActuals)
        {
            var lines = new List<ProfitLossBudgetLine>(storages.Count);


            foreach (var storage in storages)
            {
                // The period and year-to-date actuals are summed and then sign-adjusted, while the
                // budget, year-to-date budget and full-year budget come unchanged from the storage
                // row.
                var line = new ProfitLossBudgetLine(storage.ReportCategoryId, storage.ReportCategoryName, ApplyReverse(SumActuals(actuals, storage.ReportCategoryId, chart), storage.ReportCategoryTitleCategory),
                    storage.Budget, ApplyReverse(SumActuals(ytdActuals, storage.ReportCategoryId, chart), storage.ReportCategoryTitleCategory), storage.BudgetYearToDate, storage.BudgetYear, storage.ReportCategoryTitleCategory);

                lines.Add(line);

                // A category with no chart entries gets an empty nominal list and, through
                // SumActuals, zero actuals.
                var entries = chart.TryGetValue(storage.ReportCategoryId, out var val) ? val : null;

                var nominals = entries == null ? Array.Empty<string>() : entries.Select(x => x.NominalCode).ToArray();

                // The bean records the category name, its nominal codes and its title category,
                // with an empty first argument.
                var category = new BeanCategory("", storage.ReportCategoryName, nominals, storage.ReportCategoryTitleCategory);
                line.Bean = category;
            }

            return lines;
        }

        /// <summary>
        /// Negates the value only for the LIAB category, for example 1500 becomes -1500; any other
        /// category returns the value unchanged.
        /// </summary>
        private decimal ApplyReverse(decimal value, int category)
        {
            if (category == ChangeFromDto.LIAB)
            {
                return value * -1;
            }

            return value;
        }

        /// <summary>
        /// Adds up MonetaryValue for the actuals matching each nominal code mapped to the category.
        /// For example, with nominals 4000 and 4010 and actuals of 100 and 50 on 4000 and 25 on
        /// 4010, the result is 175. A code listed twice in the chart is counted twice.
        /// </summary>
        private decimal SumActuals(List<BudgetActualsManagementAccountSet> actuals, int reportCategoryId, Dictionary<int, List<BudgetAnalysisStoredChart>> chart)
        {
            decimal retval = 0.00m;

            // A category missing from the chart, or one with no matching actuals, yields 0.00.
            if (chart.TryGetValue(reportCategoryId, out var val))
            {
                foreach (var nominal in val.Select(x => x.NominalCode))
                {
                    retval += actuals.Where(x => x.NominalCode == nominal).Sum(x => x.MonetaryValue);
                }

            }

            return retval;
        }

        /// <summary>
        /// A small holder pairing a department's SageId with its Name, built in BuildArea and
        /// BuildDepartment.
        /// </summary>
        internal class BmtEntity
        {
            public int SageId { get; set; }
            public string Name { get; set; }
        }
    }
}
