/*
 * Builds and stores a budget accounts document for one budget interval of a client, combining
 * computed ledger data with budget summaries from the database. InvokeStoredProc drives
 * everything: it computes and saves two ComputedData sets, one for the interval and one
 * year-to-date, then creates the document. It then attaches report categories and nominal codes,
 * and one or more BudgetAnalysis records built by the private Add* helpers. Those helpers write
 * into the shared budgetDocument field, so they only work after InvokeStoredProc has assigned it.
 * Two SubmitChanges calls split the work: the computed data is saved first, and the document with
 * its children last.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DataAccessDB;
using A;

namespace SpreadSheetReport
{
	/// <summary>
	/// Report object whose constructor only captures parameters; all database reads and writes
	/// happen in InvokeStoredProc.
	/// </summary>
	public class BudgetAccountsReportBlo : ReportBlo
	{
		/// <summary>
		/// Null until InvokeStoredProc assigns it; the Add* helpers attach their analyses to this
		/// instance.
		/// </summary>
		private BudgetAccountsDocument budgetDocument;
		private readonly Client client;
		private readonly int intervalId;
		private readonly bool includeUnpostedAdjustingJournal;

		public BudgetAccountsReportBlo(CoreDataModel dbContext, Client client, int intervalId, bool includeUnpostedAdjustingJournal) : base(dbContext)
		{
			this.client = client;
			this.intervalId = intervalId;
			this.includeUnpostedAdjustingJournal = includeUnpostedAdjustingJournal;
		}

		public Client Client { get { return client; } }
		public int IntervalId { get { return intervalId; } }
		public bool IncludeUnpostedAdjustingJournal { get { return includeUnpostedAdjustingJournal; } }
		/// <summary>
		/// Returns null before InvokeStoredProc has run.
		/// </summary>
		public BudgetAccountsDocument Document { get { return budgetDocument; } }

		/// <summary>
		/// Creates the budget report. Extracting the budget summary and computing the year to date totals 
		/// </summary>
		/// <returns>Id of the budget accounts document</returns>
		public override int InvokeStoredProc()
		{
			// Single throws if no interval, or more than one, has this Id.
			BudgetInterval budgetInterval = DbContext.BudgetIntervals.Single(BudgetInterval => BudgetInterval.Id == IntervalId);

			Budget budget = budgetInterval.BudgetFinancialYear.Budget;
			// These are the departments' SageId values, not their Ids; later filters match them
			// against SageDepartmentId in the summary rows.
			var enabledDepartmentIds = budget.BudgetDepartments.Where(budgetDepartment => budgetDepartment.Included).Select(budgetDepartment => budgetDepartment.Department.SageId).ToArray();
			// Start of the year-to-date range: the DateFrom of the interval in the same financial
			// year whose Ordinate equals ReportBlo.FirstMonth, which must exist exactly once.
			var firstInterval = budgetInterval.BudgetFinancialYear
											.BudgetIntervals
											.Single(BudgetInterval => BudgetInterval.Ordinate == ReportBlo.FirstMonth)
											.DateFrom
											;

			ReportChart reportChart = new ReportChart(budget.ReportChart);
			ComputedData computedData;
			ComputedData computedDataYearToDate;
			// Financials budgets are computed without a department filter, and their series are
			// relabelled afterwards as a single department named "All".
			if (budget.BudgetType == BudgetType.Financials)
            {
				computedData = CalculateDebtors.CalculateComputedDataForFinancials(DbContext, Client, reportChart, budgetInterval.DateFrom, budgetInterval.DateTo, IncludeUnpostedAdjustingJournal);
				ComputedDataSource(computedData);
				// Same calculation over a wider range, from the start of the first-month interval
				// through the end of the selected interval.
				computedDataYearToDate = CalculateDebtors.CalculateComputedDataForFinancials(DbContext, Client, reportChart, firstInterval, budgetInterval.DateTo, IncludeUnpostedAdjustingJournal);
				ComputedDataSource(computedDataYearToDate);
			}
			else
            {
				computedData = CalculateDebtors.CalculateComputedData(DbContext, Client, reportChart, budgetInterval.DateFrom, budgetInterval.DateTo, enabledDepartmentIds, IncludeUnpostedAdjustingJournal);
				computedDataYearToDate = CalculateDebtors.CalculateComputedData(DbContext, Client, reportChart, firstInterval, budgetInterval.DateTo, enabledDepartmentIds, IncludeUnpostedAdjustingJournal);
			}
				

			// Saving here lets the generated Ids of both ComputedData rows be copied into the
			// document below; these rows stay stored even if a later step throws.
			DbContext.ComputedDatas.InsertOnSubmit(computedData);
			DbContext.ComputedDatas.InsertOnSubmit(computedDataYearToDate);
			DbContext.SubmitChanges();
			// DateTime.Now records local server time.
			budgetDocument = new BudgetAccountsDocument()
			{
				Client = Client,
				Budget = budget,
				Created = DateTime.Now,
				BudgetIntervalId = IntervalId,
				ComputedDataId = computedData.Id,
				ComputedDataIdYearToDate = computedDataYearToDate.Id
			};
			AddBudgetNominalCodesFromReportChart(budgetDocument, budget.ReportChartId);
			// Three summary sets: the selected interval, the financial year passed the interval's
			// Ordinate, and the financial year passed FirstMonth; the helpers read BudgetYear from
			// the last and BudgetYearToDate from the second.
			var summationInterval = DbContext.BudgetSummarizationForInterval(budgetInterval.Id).ToList();
			var yearlySummationInterval = DbContext.BudgetSummarizationForFinancialYear(budgetInterval.BudgetFinancialYearId, budgetInterval.Ordinate).ToList();
			var yearlySummationByInterval = DbContext.BudgetSummarizationForFinancialYear(budgetInterval.BudgetFinancialYearId, ReportBlo.FirstMonth).ToList();


			// Financials budgets get only the pooled analysis; others get one analysis per
			// included department, one per division when divisions are enabled, and then the
			// pooled analysis as well.
			if (budget.BudgetType == BudgetType.Financials)
			{
				AddBudgetReportFinancials(budget, summationInterval, yearlySummationInterval, yearlySummationByInterval);
			}
			else
            {
				AddBudgetReport(enabledDepartmentIds, budget, summationInterval, yearlySummationInterval, yearlySummationByInterval);

				if (budget.EnableDivisions)
					AddDivisionalBudgetReport(budget, summationInterval, yearlySummationInterval, yearlySummationByInterval);

				AddBudgetReportFinancials(budget, summationInterval, yearlySummationInterval, yearlySummationByInterval);
			}
				
			// Inserting the document also submits the analyses, categories and nominal codes
			// attached to it.
			DbContext.BudgetAccountsDocuments.InsertOnSubmit(budgetDocument);
			DbContext.SubmitChanges();
			return budgetDocument.Id;
		}

		/// <summary>
		/// Marks every series as a department-level series named "All", so that unfiltered
		/// Financials data carries the same labels as department data.
		/// </summary>
		private static void ComputedDataSource(ComputedData computedData)
		{
			foreach (var series in computedData.ComputedDataSeries)
			{
				series.ReportingEntity = ReportingEntityType.Department;
				series.EntityName = "All";
			}
		}

		/// <summary>
		/// Keeps rows for the given SageIds and sums BudgetedAmount per ReportCategoryId; for
		/// example rows (dept 1, cat 5, 100), (dept 2, cat 5, 50) and (dept 3, cat 5, 20) with ids
		/// {1, 2} give {5: 150}, and an empty id array gives an empty dictionary.
		/// </summary>
		private static Dictionary<int, BudgetCategoryAmount> CreateBudgetTotalForDepartments(List<BudgetSumResultSet> summationInterval, int[] enabledDepartmentIds)
		{
			return summationInterval.Where(x => enabledDepartmentIds.Contains(x.SageDepartmentId))
								.GroupBy(x => x.ReportCategoryId)
								.Select(x => new
								{
									g = x,
									total = x.Sum(y => y.BudgetedAmount)
								})
								.Select(x => new BudgetCategoryAmount()
								{
									ReportCategoryId = x.g.Key,
									BudgetedAmount = x.total

								})
								.ToDictionary(x => x.ReportCategoryId, x => x);
		}

		/// <summary>
		/// Adds one Department analysis per included department, each with its own per-category
		/// budget rows.
		/// </summary>
		private void AddBudgetReport(int[] enabledDepartmentIds, Budget budget, List<BudgetSumResultSet> summationInterval, List<BudgetSumResultSet> yearlySummationInterval, List<BudgetSumResultSet> yearlySummationByInterval)
		{
			foreach (var departmentNominalCode in enabledDepartmentIds)
			{
				// Maps the SageId back to the budget department; Single throws if two budget
				// departments share a SageId or none matches.
				var departmentId = budget.BudgetDepartments.Single(x => x.Department.SageId == departmentNominalCode).DepartmentId;
				var analysis = new BudgetAnalysis()
				{
					BudgetAccountsDocument = budgetDocument,
					ReportingEntity = ReportingEntityType.Department
				};

				// The department name is read by a separate database query per department.
				var department = new BudgetAnalysisDepartment()
				{
					DepartmentId = departmentId,
					SageId = departmentNominalCode,
					BudgetAnalysis = analysis,
					Name = DbContext.Departments.Single(Department => Department.Id == departmentId).Name
				};
				analysis.BudgetAnalysisDepartments.Add(department);

				budgetDocument.BudgetAnalyses.Add(analysis);

				// Each dictionary requires at most one row per ReportCategoryId for this
				// department, otherwise ToDictionary throws.
				var filteredSummarisation = summationInterval.Where( x => x.SageDepartmentId == departmentNominalCode ).ToDictionary(x => x.ReportCategoryId, x => x);
				var filteredSummarisationYtD = yearlySummationByInterval.Where(x => x.SageDepartmentId == departmentNominalCode).ToDictionary(x => x.ReportCategoryId, x => x);
				var filteredSummarisationYearly = yearlySummationInterval.Where( x => x.SageDepartmentId == departmentNominalCode).ToDictionary(x => x.ReportCategoryId, x => x);

				// Rows are driven by the interval's categories; a category absent from either
				// yearly set makes the indexer throw KeyNotFoundException, and categories found
				// only in the yearly sets produce no row.
				foreach (var key in filteredSummarisation.Keys)
				{
					var analysisData = new BudgetAnalysisDataStorage()
					{
						BudgetAnalysis = analysis,
						Budget = filteredSummarisation[key].BudgetedAmount,
						ReportCategoryId = filteredSummarisation[key].ReportCategoryId,
						ReportCategoryName = filteredSummarisation[key].CategoryName,
						ReportCategoryTitleCategory = filteredSummarisation[key].CategoryMain,
						BudgetYear = filteredSummarisationYtD[key].BudgetedAmount,
						BudgetYearToDate = filteredSummarisationYearly[key].BudgetedAmount

					};
					analysis.BudgetAnalysisDataStorages.Add(analysisData);
				}
			}
		}

		/// <summary>
		/// Adds one Divisional analysis per budget division, totalling the budgets of the
		/// division's included departments.
		/// </summary>
		private void AddDivisionalBudgetReport(Budget budget, List<BudgetSumResultSet> summationInterval, List<BudgetSumResultSet> yearlySummationInterval, List<BudgetSumResultSet> yearlySummationByInterval)
		{
			foreach (var budgetDivision in budget.BudgetDivisions)
			{
				// A division with no included departments still gets an analysis, but it has no
				// departments and no data rows.
				var divisionalDepartmentArray = budget.BudgetDepartments.Where( x => x.DivisionId == budgetDivision.Id && x.Included).Select(x => x.Department).ToArray();
				var analysis = new BudgetAnalysis()
				{
					BudgetAccountsDocument = budgetDocument,
					ReportingEntity = ReportingEntityType.Divisional,
					EntityId = budgetDivision.Id,
					EntityName = budgetDivision.Name
				};

				foreach (var department in divisionalDepartmentArray)
				{
					var analysisDepartment = new BudgetAnalysisDepartment()
					{
						DepartmentId = department.Id,
						SageId = department.SageId,
						BudgetAnalysis = analysis,
						Name = department.Name
					};
					analysis.BudgetAnalysisDepartments.Add(analysisDepartment);
				}

				budgetDocument.BudgetAnalyses.Add(analysis);
				var enabledDepartmentIds = divisionalDepartmentArray.Select(x => x.SageId).ToArray();

				// Grouping also uses the category names so they can be carried into the row, but
				// the dictionary is keyed by id alone, so one id with two different names makes
				// ToDictionary throw.
				var filteredSummarisation = summationInterval.Where(x => enabledDepartmentIds.Contains(x.SageDepartmentId))
								.GroupBy(x => new { x.ReportCategoryId, x.CategoryMain, x.CategoryName })
								.Select(x => new
								{
									g = x,
									total = x.Sum(y => y.BudgetedAmount)
								})
								.Select(x => new
								{
									x.g.Key.ReportCategoryId,
									x.g.Key.CategoryMain,
									x.g.Key.CategoryName,
									BudgetedAmount = x.total
								})
								.ToDictionary(x => x.ReportCategoryId, x => x);
				// Yearly totals summed over the same departments, keyed by category for the
				// lookups below.
				var yearlySummationByIntervalFiltered = CreateBudgetTotalForDepartments(yearlySummationByInterval, enabledDepartmentIds);
				var yearlySummationIntervalFiltered = CreateBudgetTotalForDepartments(yearlySummationInterval, enabledDepartmentIds);

				// As in the department report, every interval category must also appear in both
				// yearly totals.
				foreach (var key in filteredSummarisation.Keys)
				{
					var analysisData = new BudgetAnalysisDataStorage()
					{
						BudgetAnalysis = analysis,
						Budget = filteredSummarisation[key].BudgetedAmount,
						ReportCategoryId = filteredSummarisation[key].ReportCategoryId,
						ReportCategoryName = filteredSummarisation[key].CategoryName,
						ReportCategoryTitleCategory = filteredSummarisation[key].CategoryMain,
						BudgetYear = yearlySummationByIntervalFiltered[key].BudgetedAmount,
						BudgetYearToDate = yearlySummationIntervalFiltered[key].BudgetedAmount
					};
					analysis.BudgetAnalysisDataStorages.Add(analysisData);
				}
			}
		}

		/// <summary>
		/// Adds one FinancialReport analysis named "All" that pools every included department,
		/// whatever the budget type.
		/// </summary>
		private void AddBudgetReportFinancials(Budget budget, List<BudgetSumResultSet> summationInterval, List<BudgetSumResultSet> yearlySummationInterval, List<BudgetSumResultSet> yearlySummationByInterval)
		{
			// Division membership is ignored here; only the Included flag decides.
			var departmentArray = budget.BudgetDepartments.Where(x => x.Included).Select(x => x.Department).ToArray();

			var analysis = new BudgetAnalysis()
			{
				BudgetAccountsDocument = budgetDocument,
				ReportingEntity = ReportingEntityType.FinancialReport,
				EntityName = "All"
			};

			foreach (var department in departmentArray)
			{
				var analysisDepartment = new BudgetAnalysisDepartment()
				{
					DepartmentId = department.Id,
					SageId = department.SageId,
					BudgetAnalysis = analysis,
					Name = department.Name
				};
				analysis.BudgetAnalysisDepartments.Add(analysisDepartment);
			}

			budgetDocument.BudgetAnalyses.Add(analysis);
			var enabledDepartmentIds = departmentArray.Select(x => x.SageId).ToArray();

			// Same aggregation as the divisional report, with the same rule that one category id
			// must have only one pair of names.
			var filteredSummarisation = summationInterval.Where(x => enabledDepartmentIds.Contains(x.SageDepartmentId))
							.GroupBy(x => new { x.ReportCategoryId, x.CategoryMain, x.CategoryName })
							.Select(x => new
							{
								g = x,
								total = x.Sum(y => y.BudgetedAmount)
							})
							.Select(x => new
							{
								x.g.Key.ReportCategoryId,
								x.g.Key.CategoryMain,
								x.g.Key.CategoryName,
								BudgetedAmount = x.total
							})
							.ToDictionary(x => x.ReportCategoryId, x => x);
			var yearlySummationByIntervalFiltered = CreateBudgetTotalForDepartments(yearlySummationByInterval, enabledDepartmentIds);
			var yearlySummationIntervalFiltered = CreateBudgetTotalForDepartments(yearlySummationInterval, enabledDepartmentIds);

			// Yearly totals are indexed by the interval categories, so each of them must exist in
			// both yearly sets.
			foreach (var key in filteredSummarisation.Keys)
			{
				var analysisData = new BudgetAnalysisDataStorage()
				{
					BudgetAnalysis = analysis,
					Budget = filteredSummarisation[key].BudgetedAmount,
					ReportCategoryId = filteredSummarisation[key].ReportCategoryId,
					ReportCategoryName = filteredSummarisation[key].CategoryName,
					ReportCategoryTitleCategory = filteredSummarisation[key].CategoryMain,
					BudgetYear = yearlySummationByIntervalFiltered[key].BudgetedAmount,
					BudgetYearToDate = yearlySummationIntervalFiltered[key].BudgetedAmount
				};
				analysis.BudgetAnalysisDataStorages.Add(analysisData);
			}
		}

		/// <summary>
		/// Copies the report chart's category-to-nominal-code layout into the document, giving one
		/// BudgetAnalysisReportCategory per category with its nominal codes beneath it.
		/// </summary>
		private void AddBudgetNominalCodesFromReportChart(BudgetAccountsDocument iBudget, int reportTemplateId)
		{
			var sageReportTemplates = DbContext.ReportChartAccounts(reportTemplateId);

			// Groups the chart's account rows by CategoryId, so each category is created once
			// however many nominal codes it holds.
			var sageReportTemplateNominalCodes = sageReportTemplates.GroupBy(x => x.CategoryId).ToDictionary(x => x.Key, x => x.ToList());

			foreach (var reportCategoryKey in sageReportTemplateNominalCodes.Keys)
			{
				var analysisReportCategory = new BudgetAnalysisReportCategory();
				analysisReportCategory.ReportCategoryId = reportCategoryKey;
				analysisReportCategory.BudgetAccountsDocument = iBudget;
				iBudget.BudgetAnalysisReportCategories.Add(analysisReportCategory);
				// Each nominal code is linked to its category, and the category is linked to the
				// document, so all are inserted with the document.
				foreach (var analysisNominalCode in sageReportTemplateNominalCodes[reportCategoryKey])
				{
					BudgetAnalysisNominalCodes analysisNominalCodes = new BudgetAnalysisNominalCodes();
					analysisNominalCodes.NominalCode = analysisNominalCode.NominalCode;
					analysisNominalCodes.BudgetAnalysisReportCategory = analysisReportCategory;
					analysisNominalCodes.NominalCodeName = analysisNominalCode.NominalCodeName;

					analysisReportCategory.BudgetAnalysisNominalCodes.Add(analysisNominalCodes);
				}
			}
		}
	}
}
