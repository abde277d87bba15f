/*
 * Builds and saves one budget accounts document for a client and a budget interval.
 * InvokeStoredProc loads the interval, its budget and the budget's included departments, saves two
 * computed data records (one for the interval, one from the financial year's first interval to the
 * interval's end), then creates the document pointing at both. It attaches the report chart's
 * categories and nominal codes, then adds analyses built from three stored budget summaries: one
 * consolidated analysis for a global budget, or per-department, optional per-division and one
 * consolidated analysis otherwise. The helper methods all add to the accountsDocument field, so
 * they must run after InvokeStoredProc has assigned it. The document and everything attached to it
 * is inserted and saved at the end, and its Id is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
    public class BudgetAccountsReportBlo : ReportBlo
    {
        /// <summary>
        /// Stays null until InvokeStoredProc creates the document; the Add helpers attach their
        /// analyses to it, so it must be set before they are called.
        /// </summary>
        private DataAccessDB.BudgetAccountsDocument accountsDocument;

        private readonly DataAccessDB.Client client;

        private readonly int intervalId;

        public BudgetAccountsReportBlo(DataAccessDB.CoreDataModel dbContext, DataAccessDB.Client client, int intervalId) : base(dbContext)
        {
            this.client = client;
            this.intervalId = intervalId;
        }

        public DataAccessDB.Client Client
        {
            get
            {
                return client;
            }
        }

        public int IntervalId
        {
            get
            {
                return intervalId;
            }
        }

        /// <summary>
        /// Null until InvokeStoredProc has run; afterwards it holds the document that call saved.
        /// </summary>
        public DataAccessDB.BudgetAccountsDocument Document
        {
            get
            {
                return accountsDocument;
            }
        }

        /// <summary>
        /// Returns the saved document's Id. Single calls throw if the interval id, or the ordinate
        /// 0 interval of its financial year, does not match exactly one row.
        /// </summary>
        public override int InvokeStoredProc()
        {
            DataAccessDB.BudgetInterval interval = default(DataAccessDB.BudgetInterval);
            DataAccessDB.Budget budget = default(DataAccessDB.Budget);
            int[] costCentreId = default(int[]);
            DateTime startYearOrdinate = default(DateTime);
            ChartValueBo reportChart = default(ChartValueBo);
            DataAccessDB.ComputedData computedData = default(DataAccessDB.ComputedData);
            DataAccessDB.ComputedData computedDataYearToDate = default(DataAccessDB.ComputedData);
            List<DataAccessDB.BudgetSumResultSet> budgetSumOfMonthlyAccounts = default(List<DataAccessDB.BudgetSumResultSet>);
            List<DataAccessDB.BudgetSumResultSet> budgetSumFullYear = default(List<DataAccessDB.BudgetSumResultSet>);
            List<DataAccessDB.BudgetSumResultSet> budgetSumFullYearYearToDate = default(List<DataAccessDB.BudgetSumResultSet>);

            interval = base.DbContext.BudgetIntervals.Single((DataAccessDB.BudgetInterval bi) => bi.Id == this.IntervalId);
            budget = interval.BudgetFinancialYear.Budget;
            // Sage department ids of the budget's included departments only, in BudgetDepartments
            // order; these filter the computed data for non-global budgets and give one department
            // analysis each.
            costCentreId = budget.BudgetDepartments.Where((DataAccessDB.BudgetDepartment bd) => bd.Included).Select((DataAccessDB.BudgetDepartment bd) => bd.Department.SageId).ToArray<int>();
            // The year-to-date range starts at the DateFrom of the financial year's interval with
            // ordinate 0, so for ordinate 0 itself both computed records cover the same dates.
            startYearOrdinate = interval.BudgetFinancialYear.BudgetIntervals.Single((DataAccessDB.BudgetInterval bi) => bi.Ordinate == 0).DateFrom;
            reportChart = new ChartValueBo(budget.ReportChart);

            // A global budget computes data without the cost centre filter and then marks every
            // series as global; other budgets pass costCentreId and leave the series as returned.
            if (budget.BudgetType == DataAccessDB.BudgetType.Global)
            {
                computedData = MW.Z(this.DbContext, this.Client, reportChart, interval.DateFrom, interval.DateTo);
                BudgetAccountsReportBlo.SetGlobalReportingEntity(computedData);
                computedDataYearToDate = MW.Z(this.DbContext, this.Client, reportChart, startYearOrdinate, interval.DateTo);
                BudgetAccountsReportBlo.SetGlobalReportingEntity(computedDataYearToDate);
            }
            else
            {
                computedData = MW.O(this.DbContext, this.Client, reportChart, interval.DateFrom, interval.DateTo, costCentreId);
                computedDataYearToDate = MW.O(this.DbContext, this.Client, reportChart, startYearOrdinate, interval.DateTo, costCentreId);
            }

            // Both computed records are saved here, before the document is built, so the Id values
            // copied into it below are read from saved rows.
            this.DbContext.ComputedDatas.InsertOnSubmit(computedData);
            this.DbContext.ComputedDatas.InsertOnSubmit(computedDataYearToDate);
            this.DbContext.SubmitChanges();
            // The document links the interval computed record and the year-to-date computed record
            // by id, not by object.
            this.accountsDocument = new DataAccessDB.BudgetAccountsDocument
            {
                Client = this.Client,
                Budget = budget,
                Created = DateTime.Now,
                BudgetIntervalId = this.IntervalId,
                ComputedDataId = computedData.Id,
                ComputedDataIdYearToDate = computedDataYearToDate.Id
            };
            // Categories come from the budget's report chart and are attached to the document
            // before any analysis is added.
            this.AddReportCategories(this.accountsDocument, budget.ReportChartId);
            budgetSumOfMonthlyAccounts = this.DbContext.BudgetSummarizationForInterval(interval.Id).ToList<DataAccessDB.BudgetSumResultSet>();
            // The second summary is requested with the interval's own ordinate and the third with
            // ordinate 0; the helpers below receive them as their third and fourth lists in that
            // order.
            budgetSumFullYear = this.DbContext.BudgetSummarizationForFinancialYear(interval.BudgetFinancialYearId, interval.Ordinate).ToList<DataAccessDB.BudgetSumResultSet>();
            budgetSumFullYearYearToDate = this.DbContext.BudgetSummarizationForFinancialYear(interval.BudgetFinancialYearId, 0).ToList<DataAccessDB.BudgetSumResultSet>();

            //Create Global (single simple case) budget
            if (budget.BudgetType == DataAccessDB.BudgetType.Global)
            {
                AddConsolidatedAnalysis(budget, budgetSumOfMonthlyAccounts, budgetSumFullYear, budgetSumFullYearYearToDate);
            }
            else //Create department centric budget
            {
                // The department and division analyses are added before the consolidated one, so
                // BudgetAnalyses ends in that order for non-global budgets.
                AddDepartmentAnalyses(costCentreId, budget, budgetSumOfMonthlyAccounts, budgetSumFullYear, budgetSumFullYearYearToDate);

                //Create division centric budget
                if (budget.EnableDivisions)
                {
                    AddDivisionAnalyses(budget, budgetSumOfMonthlyAccounts, budgetSumFullYear, budgetSumFullYearYearToDate);
                }

                //Create department consolidation sheets
                AddConsolidatedAnalysis(budget, budgetSumOfMonthlyAccounts, budgetSumFullYear, budgetSumFullYearYearToDate);
            }

            // Inserting the document also saves the analyses, departments, data rows and
            // categories attached to it through its collections, in one SubmitChanges.
            this.DbContext.BudgetAccountsDocuments.InsertOnSubmit(this.accountsDocument);
            this.DbContext.SubmitChanges();
            return this.accountsDocument.Id;
        }

        /// <summary>
        /// Sets every series to the global reporting entity and blanks its EntityName, so a global
        /// report has no per-entity series names.
        /// </summary>
        private static void SetGlobalReportingEntity(DataAccessDB.ComputedData computedData)
        {
            foreach (DataAccessDB.ComputedDataSeries srd in computedData.ComputedDataSeries)
            {
                srd.ReportingEntity = DataAccessDB.ReportingEntityType.Global;
                srd.EntityName = "";
            }
        }

        /// <summary>
        /// Keeps only rows whose SageDepartmentId is in costCentres, then totals BudgetedAmount per
        /// ReportCategoryId. Example: rows (dept 5, cat 1, 100), (dept 6, cat 1, 50), (dept 7, cat
        /// 1, 30), (dept 5, cat 2, 20) with costCentres {5, 6} give {1: 150, 2: 20}. An empty
        /// costCentres or empty list gives an empty dictionary.
        /// </summary>
        private static Dictionary<int, BudgetCategoryAmount> SumBudgetByCategory(List<DataAccessDB.BudgetSumResultSet> sums, int[] costCentres)
        {
            IEnumerable<DataAccessDB.BudgetSumResultSet> centreSums = sums.Where((DataAccessDB.BudgetSumResultSet x) => costCentres.Contains(x.SageDepartmentId));
            Func<DataAccessDB.BudgetSumResultSet, int> keySelector;

            keySelector = (DataAccessDB.BudgetSumResultSet x) => x.ReportCategoryId;

            // Grouping by category makes the keys unique, so ToDictionary cannot meet a duplicate
            // here.
            return centreSums.GroupBy(keySelector).Select(delegate (System.Linq.IGrouping<int, DataAccessDB.BudgetSumResultSet> g)
            {
                Func<DataAccessDB.BudgetSumResultSet, decimal> selector;

                selector = (DataAccessDB.BudgetSumResultSet x) => x.BudgetedAmount;

                return new LNR<System.Linq.IGrouping<int, DataAccessDB.BudgetSumResultSet>, decimal>(g, g.Sum(selector));
            }).Select(delegate (LNR<System.Linq.IGrouping<int, DataAccessDB.BudgetSumResultSet>, decimal> x)
            {
                return new BudgetCategoryAmount
                {
                    ReportCategoryId = x.g.Key,
                    BudgetedAmount = x.total
                };
            }).ToDictionary(delegate (BudgetCategoryAmount x)
            {
                return x.ReportCategoryId;
            }, delegate (BudgetCategoryAmount x)
            {
                return x;
            });
        }

        /// <summary>
        /// Adds one analysis per Sage id, each naming a single department, with one data row per
        /// report category in that department's interval summary.
        /// </summary>
        private void AddDepartmentAnalyses(int[] sageIds, DataAccessDB.Budget budget, List<DataAccessDB.BudgetSumResultSet> intervalSums, List<DataAccessDB.BudgetSumResultSet> yearToDateSums, List<DataAccessDB.BudgetSumResultSet> fullYearSums)
        {
            for (int i = 0; i < sageIds.Length; i++)
            {
                int sageId = sageIds[i];
                // Looks across all budget departments, included or not, so two budget departments
                // with the same Sage id would make Single throw.
                int departmentId = budget.BudgetDepartments.Single((DataAccessDB.BudgetDepartment bd) => bd.Department.SageId == sageId).DepartmentId;
                DataAccessDB.BudgetAnalysis budgetAnalysis = new DataAccessDB.BudgetAnalysis
                {
                    BudgetAccountsDocument = this.accountsDocument,
                    ReportingEntity = DataAccessDB.ReportingEntityType.Department
                };
                DataAccessDB.BudgetAnalysisDepartment analysisDepartment = new DataAccessDB.BudgetAnalysisDepartment
                {
                    DepartmentId = departmentId,
                    SageId = sageId,
                    BudgetAnalysis = budgetAnalysis,
                    Name = this.DbContext.Departments.Single((DataAccessDB.Department d) => d.Id == departmentId).Name
                };
                budgetAnalysis.BudgetAnalysisDepartments.Add(analysisDepartment);
                this.accountsDocument.BudgetAnalyses.Add(budgetAnalysis);
                // ToDictionary throws if the interval summary has two rows for the same department
                // and category; the department's rows are used as they are, with no summing.
                Dictionary<int, DataAccessDB.BudgetSumResultSet> intervalByCategory = intervalSums.Where((DataAccessDB.BudgetSumResultSet x) => x.SageDepartmentId == sageId).ToDictionary((DataAccessDB.BudgetSumResultSet x) => x.ReportCategoryId, (DataAccessDB.BudgetSumResultSet x) => x);
                Dictionary<int, DataAccessDB.BudgetSumResultSet> yearToDateByCategory = yearToDateSums.Where((DataAccessDB.BudgetSumResultSet x) => x.SageDepartmentId == sageId).ToDictionary((DataAccessDB.BudgetSumResultSet x) => x.ReportCategoryId, (DataAccessDB.BudgetSumResultSet x) => x);
                Dictionary<int, DataAccessDB.BudgetSumResultSet> fullYearByCategory = fullYearSums.Where((DataAccessDB.BudgetSumResultSet x) => x.SageDepartmentId == sageId).ToDictionary((DataAccessDB.BudgetSumResultSet x) => x.ReportCategoryId, (DataAccessDB.BudgetSumResultSet x) => x);
                // Rows are driven by the interval summary: a category missing from it gets no row,
                // while a category present in it but missing from either year summary makes the
                // indexer throw KeyNotFoundException.
                foreach (int key in intervalByCategory.Keys)
                {
                    DataAccessDB.BudgetAnalysisDataStorage item = new DataAccessDB.BudgetAnalysisDataStorage
                    {
                        BudgetAnalysis = budgetAnalysis,
                        Budget = intervalByCategory[key].BudgetedAmount,
                        ReportCategoryId = intervalByCategory[key].ReportCategoryId,
                        ReportCategoryName = intervalByCategory[key].CategoryName,
                        ReportCategoryTitleCategory = intervalByCategory[key].CategoryMain,
                        BudgetYear = fullYearByCategory[key].BudgetedAmount,
                        BudgetYearToDate = yearToDateByCategory[key].BudgetedAmount
                    };
                    budgetAnalysis.BudgetAnalysisDataStorages.Add(item);
                }
            }
        }

        /// <summary>
        /// Adds one analysis per budget division, covering that division's included departments,
        /// with interval, year and year-to-date amounts summed over those departments per category.
        /// </summary>
        private void AddDivisionAnalyses(DataAccessDB.Budget budget, List<DataAccessDB.BudgetSumResultSet> intervalSums, List<DataAccessDB.BudgetSumResultSet> yearToDateSums, List<DataAccessDB.BudgetSumResultSet> fullYearSums)
        {
            using (IEnumerator<DataAccessDB.BudgetDivision> enumerator = budget.BudgetDivisions.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    DataAccessDB.BudgetDivision division = enumerator.Current;
                    // A division with no included departments still gets an analysis, but with no
                    // departments, an empty costCentres array and therefore no data rows.
                    DataAccessDB.Department[] departments = budget.BudgetDepartments.Where((DataAccessDB.BudgetDepartment bd) => bd.DivisionId == division.Id && bd.Included).Select((DataAccessDB.BudgetDepartment bd) => bd.Department).ToArray<DataAccessDB.Department>();
                    DataAccessDB.BudgetAnalysis budgetAnalysis = new DataAccessDB.BudgetAnalysis
                    {
                        BudgetAccountsDocument = this.accountsDocument,
                        ReportingEntity = DataAccessDB.ReportingEntityType.Division,
                        EntityId = new int?(division.Id),
                        EntityName = division.Name
                    };
                    for (int i = 0; i < departments.Length; i++)
                    {
                        DataAccessDB.Department department = departments[i];
                        DataAccessDB.BudgetAnalysisDepartment item = new DataAccessDB.BudgetAnalysisDepartment
                        {
                            DepartmentId = department.Id,
                            SageId = department.SageId,
                            BudgetAnalysis = budgetAnalysis,
                            Name = department.Name
                        };
                        budgetAnalysis.BudgetAnalysisDepartments.Add(item);
                    }
                    this.accountsDocument.BudgetAnalyses.Add(budgetAnalysis);
                    int[] costCentres = departments.Select((DataAccessDB.Department d) => d.SageId).ToArray<int>();
                    // Interval rows are grouped by category id, main category and name together,
                    // then keyed by category id alone; two rows with the same id but a different
                    // main category or name would form two groups and make ToDictionary throw.
                    Dictionary<int, MNR<int, int, string, decimal>> intervalByCategory = intervalSums.Where((DataAccessDB.BudgetSumResultSet x) => costCentres.Contains(x.SageDepartmentId)).GroupBy(delegate (DataAccessDB.BudgetSumResultSet x)
                    {
                        return new KNR<int, int, string>(x.ReportCategoryId, x.CategoryMain, x.CategoryName);
                    }).Select(delegate (System.Linq.IGrouping<KNR<int, int, string>, DataAccessDB.BudgetSumResultSet> g)
                    {
                        Func<DataAccessDB.BudgetSumResultSet, decimal> selector;

                        selector = (DataAccessDB.BudgetSumResultSet x) => x.BudgetedAmount;
                        return new LNR<System.Linq.IGrouping<KNR<int, int, string>, DataAccessDB.BudgetSumResultSet>, decimal>(g, g.Sum(selector));
                    }).Select(delegate (LNR<System.Linq.IGrouping<KNR<int, int, string>, DataAccessDB.BudgetSumResultSet>, decimal> x)
                    {
                        // Example: Sage ids 5 and 6 with interval rows of 40 and 60 for category 3
                        // give one entry for category 3 with BudgetedAmount 100.
                        return new MNR<int, int, string, decimal>(x.g.Key.ReportCategoryId, x.g.Key.CategoryMain, x.g.Key.CategoryName, x.total);
                    }).ToDictionary(delegate (MNR<int, int, string, decimal> x)
                    {
                        return x.ReportCategoryId;
                    }, delegate (MNR<int, int, string, decimal> x)
                    {
                        return x;
                    });
                    // The year summaries are totalled over the same cost centres as the interval,
                    // so all three amounts on a row cover the same departments.
                    Dictionary<int, BudgetCategoryAmount> yearToDateByCategory = SumBudgetByCategory(yearToDateSums, costCentres);
                    Dictionary<int, BudgetCategoryAmount> fullYearByCategory = SumBudgetByCategory(fullYearSums, costCentres);
                    // As for departments, only categories in the interval totals get a row, and a
                    // category missing from either year total throws KeyNotFoundException.
                    using (Dictionary<int, MNR<int, int, string, decimal>>.KeyCollection.Enumerator enumerator2 = intervalByCategory.Keys.GetEnumerator())
                    {
                        while (enumerator2.MoveNext())
                        {
                            int key = enumerator2.Current;
                            DataAccessDB.BudgetAnalysisDataStorage item;
                            item = new DataAccessDB.BudgetAnalysisDataStorage
                            {
                                BudgetAnalysis = budgetAnalysis,
                                Budget = intervalByCategory[key].BudgetedAmount,
                                ReportCategoryId = intervalByCategory[key].ReportCategoryId,
                                ReportCategoryName = intervalByCategory[key].CategoryName,
                                ReportCategoryTitleCategory = intervalByCategory[key].CategoryMain,
                                BudgetYear = fullYearByCategory[key].BudgetedAmount,
                                BudgetYearToDate = yearToDateByCategory[key].BudgetedAmount
                            };

                            budgetAnalysis.BudgetAnalysisDataStorages.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a single analysis holding every included department, with EntityName blank and no
        /// EntityId, and per-category totals over all of them; it is the only analysis for a global
        /// budget and the last one for other budgets.
        /// </summary>
        private void AddConsolidatedAnalysis(DataAccessDB.Budget budget, List<DataAccessDB.BudgetSumResultSet> intervalSums, List<DataAccessDB.BudgetSumResultSet> yearToDateSums, List<DataAccessDB.BudgetSumResultSet> fullYearSums)
        {
            DataAccessDB.Department[] departments;
            departments = budget.BudgetDepartments.Where((DataAccessDB.BudgetDepartment bd) => bd.Included).Select((DataAccessDB.BudgetDepartment bd) => bd.Department).ToArray<DataAccessDB.Department>();
            DataAccessDB.BudgetAnalysis budgetAnalysis = new DataAccessDB.BudgetAnalysis
            {
                BudgetAccountsDocument = this.accountsDocument,
                ReportingEntity = DataAccessDB.ReportingEntityType.Department,
                EntityName = ""
            };
            for (int i = 0; i < departments.Length; i++)
            {
                DataAccessDB.Department department = departments[i];
                DataAccessDB.BudgetAnalysisDepartment item = new DataAccessDB.BudgetAnalysisDepartment
                {
                    DepartmentId = department.Id,
                    SageId = department.SageId,
                    BudgetAnalysis = budgetAnalysis,
                    Name = department.Name
                };
                budgetAnalysis.BudgetAnalysisDepartments.Add(item);
            }
            this.accountsDocument.BudgetAnalyses.Add(budgetAnalysis);
            int[] costCentres;
            costCentres = departments.Select((DataAccessDB.Department x) => x.SageId).ToArray<int>();
            // Same grouping and summing as the division analysis, but over every included
            // department's Sage id; the same duplicate-key rule on category id applies.
            Dictionary<int, MNR<int, int, string, decimal>> intervalByCategory = intervalSums.Where((DataAccessDB.BudgetSumResultSet x) => costCentres.Contains(x.SageDepartmentId)).GroupBy(delegate (DataAccessDB.BudgetSumResultSet x)
            {
                return new KNR<int, int, string>(x.ReportCategoryId, x.CategoryMain, x.CategoryName);
            }).Select(delegate (System.Linq.IGrouping<KNR<int, int, string>, DataAccessDB.BudgetSumResultSet> g)
            {
                return new LNR<System.Linq.IGrouping<KNR<int, int, string>, DataAccessDB.BudgetSumResultSet>, decimal>(g, g.Sum(delegate (DataAccessDB.BudgetSumResultSet bsrs)
                {
                    return bsrs.BudgetedAmount;
                }));
            }).Select(delegate (LNR<System.Linq.IGrouping<KNR<int, int, string>, DataAccessDB.BudgetSumResultSet>, decimal> x)
            {
                return new MNR<int, int, string, decimal>(x.g.Key.ReportCategoryId, x.g.Key.CategoryMain, x.g.Key.CategoryName, x.total);
            }).ToDictionary(delegate (MNR<int, int, string, decimal> x)
            {
                return x.ReportCategoryId;
            }, delegate (MNR<int, int, string, decimal> x)
            {
                return x;
            });
            Dictionary<int, BudgetCategoryAmount> yearToDateByCategory = SumBudgetByCategory(yearToDateSums, costCentres);
            Dictionary<int, BudgetCategoryAmount> fullYearByCategory = SumBudgetByCategory(fullYearSums, costCentres);
            // Data rows are created only for categories in the consolidated interval totals; each
            // must also be present in both year totals or the lookup throws.
            using (Dictionary<int, MNR<int, int, string, decimal>>.KeyCollection.Enumerator enumerator = intervalByCategory.Keys.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    int key = enumerator.Current;
                    DataAccessDB.BudgetAnalysisDataStorage item2;
                    item2 = new DataAccessDB.BudgetAnalysisDataStorage
                    {
                        BudgetAnalysis = budgetAnalysis,
                        Budget = intervalByCategory[key].BudgetedAmount,
                        ReportCategoryId = intervalByCategory[key].ReportCategoryId,
                        ReportCategoryName = intervalByCategory[key].CategoryName,
                        ReportCategoryTitleCategory = intervalByCategory[key].CategoryMain,
                        BudgetYear = fullYearByCategory[key].BudgetedAmount,
                        BudgetYearToDate = yearToDateByCategory[key].BudgetedAmount
                    };
                    budgetAnalysis.BudgetAnalysisDataStorages.Add(item2);
                }
            }
        }

        /// <summary>
        /// Groups the report chart's accounts by CategoryId and adds one report category per group
        /// to the document, each holding the nominal code and name of every account in its group.
        /// </summary>
        private void AddReportCategories(DataAccessDB.BudgetAccountsDocument document, int reportChartId)
        {
            IEnumerable<DataAccessDB.ReportChartAccountsResultSet> accounts;
            accounts = this.DbContext.ReportChartAccounts(reportChartId);
            Dictionary<int, List<DataAccessDB.ReportChartAccountsResultSet>> accountsByCategory;
            // Grouping first makes each category id appear once, so ToDictionary cannot meet a
            // duplicate; a chart with no accounts adds no categories.
            accountsByCategory = accounts.GroupBy(delegate (DataAccessDB.ReportChartAccountsResultSet x)
            {
                return x.CategoryId;
            }).ToDictionary(delegate (System.Linq.IGrouping<int, DataAccessDB.ReportChartAccountsResultSet> x)
            {
                return x.Key;
            }, delegate (System.Linq.IGrouping<int, DataAccessDB.ReportChartAccountsResultSet> x)
            {
                return x.ToList<DataAccessDB.ReportChartAccountsResultSet>();
            });
            using (Dictionary<int, List<DataAccessDB.ReportChartAccountsResultSet>>.KeyCollection.Enumerator enumerator = accountsByCategory.Keys.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    int key = enumerator.Current;
                    DataAccessDB.BudgetAnalysisReportCategory item = new DataAccessDB.BudgetAnalysisReportCategory
                    {
                        ReportCategoryId = key,
                        BudgetAccountsDocument = document
                    };
                    document.BudgetAnalysisReportCategories.Add(item);
                    using (List<DataAccessDB.ReportChartAccountsResultSet>.Enumerator enumerator2 = accountsByCategory[key].GetEnumerator())
                    {
                        while (enumerator2.MoveNext())
                        {
                            DataAccessDB.ReportChartAccountsResultSet reportChartAccountsResultSet = enumerator2.Current;
                            DataAccessDB.BudgetAnalysisNominalCodes item2 = new DataAccessDB.BudgetAnalysisNominalCodes
                            {
                                NominalCode = reportChartAccountsResultSet.NominalCode,
                                BudgetAnalysisReportCategory = item,
                                NominalCodeName = reportChartAccountsResultSet.NominalCodeName
                            };
                            // Each nominal code points back to its category and is added to that
                            // category's collection, so it is saved through the document with
                            // everything else.
                            item.BudgetAnalysisNominalCodes.Add(item2);
                        }
                    }
                }
            }
        }
    }
}
