/*
 * Builds ProfitLossGroup objects for one header category: CreateAccount fills lines from
 * pre-loaded ProfitLossData with one value per period list, while CreateMonthLines fetches one
 * value per date interval through DataRetrieval. Each constructor loads the header rows (C_list1)
 * and the raw-category-to-nominal rows (C_list2) up front, and both methods then take the header
 * rows whose CategoryId equals the requested index. Header rows with ExpandAccountsFlag 'Y' become
 * one line per account or nominal code; other rows become a single line covering all their nominal
 * codes. Which method has what it needs depends on the constructor used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Logging;
using CuttingEdge.Conditions;
using DataAccessDB;

namespace SpreadSheetReport.Beans
{
    public class CreateProfitLossGroup : Create
    {
        #region Constructors

        /// <summary>
        /// Filters ComputedDataSeries in CreateMonthLines and, through its integer value, picks the
        /// computation method when method is 0; only the DataRange constructor assigns it.
        /// </summary>
        private DataRange C_checkHeaders;
        /// <summary>
        /// Header rows, possibly several per CategoryId, each carrying the title, raw category id,
        /// title id and expand flag used to build lines.
        /// </summary>
        private List<ChartCategoriesResultSet0> C_list1;
        /// <summary>
        /// Links raw category ids to nominal codes; used to list the codes a line covers.
        /// </summary>
        private CategoryNominal[] C_list2;
        private ProfitLossData _profitLossData;
        private ILog log = LogManager.GetLogger(typeof(Startup));
        /// <summary>
        /// Computation method passed to LoadComputationSeries; a non-zero value overrides the one
        /// derived from C_checkHeaders.
        /// </summary>
        int method = 0;

        /// <summary>
        /// Sets up month-line building with an explicit computation method; DataRetrieval is bound
        /// to the computed data's Id before any series is loaded.
        /// </summary>
        public CreateProfitLossGroup(CoreDataModel coreDataModel, ComputedData computedData, int thisMethod)
        {
            _cd = computedData;
            DataRetrieval = new DataRetrieval(coreDataModel);
            DataRetrieval.set_article(_cd.Id);
            method = thisMethod;
            C_list1 = ChartQueries.select_header(coreDataModel, _cd);
            C_list2 = ChartQueries.select_category(coreDataModel, _cd);
        }

        /// <summary>
        /// Sets up month-line building where the computation method is derived from the given
        /// range, see GetComputationMethod.
        /// </summary>
        public CreateProfitLossGroup(CoreDataModel coreDataModel, ComputedData computedData, DataRange thisRange)
        {
            log = LogManager.GetLogger(typeof(Startup));
            method = 0;
            _cd = computedData;
            DataRetrieval = new DataRetrieval(coreDataModel);
            DataRetrieval.set_article(_cd.Id);
            C_checkHeaders = thisRange;
            C_list1 = ChartQueries.select_header(coreDataModel, _cd);
            C_list2 = ChartQueries.select_category(coreDataModel, _cd);
        }

        /// <summary>
        /// Sets up account building from pre-computed ProfitLossData; this constructor creates no
        /// DataRetrieval, which CreateMonthLines relies on.
        /// </summary>
        public CreateProfitLossGroup(CoreDataModel coreDataModel, ProfitLossData profitLossData, ComputedData computedData)
        {
            log = LogManager.GetLogger(typeof(Startup));
            method = 1;
            _profitLossData = profitLossData;
            _cd = computedData;
            C_list1 = ChartQueries.select_header(coreDataModel, _cd);
            C_list2 = ChartQueries.select_category(coreDataModel, computedData);
        }

        /// <summary>
        /// Like the previous constructor, but the header rows come from the nominals selected by
        /// article.
        /// </summary>
        public CreateProfitLossGroup(CoreDataModel coreDataModel, ProfitLossData profitLossData, ComputedDataWithNominals computedDataWithNominals)
        {
            log = LogManager.GetLogger(typeof(Startup));
            method = 1;
            _profitLossData = profitLossData;
            C_list1 = ChartQueries.select_NominalsbyArticle(coreDataModel, computedDataWithNominals);
            C_list2 = ChartQueries.select_category(coreDataModel, computedDataWithNominals);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the group for header CategoryId index, which must lie in 1 to 18 or the
        /// precondition throws, and returns null when no header row has that id; the group takes
        /// its title from the first matching row.
        /// </summary>
        public ProfitLossGroup CreateAccount(int index)
        {
            Condition.Requires(index).IsInRange(1, 18);
            var categoriesWithMatchingCategory = (from ChartCategoriesResultSet0 category
                                                  in C_list1
                                                  where category.CategoryId == index
                                                  select category).
                    ToList();
            if (!categoriesWithMatchingCategory.Any())
                return null;
            string title = categoriesWithMatchingCategory.First().Title;
            ProfitLossGroup profitLossGroup = new ProfitLossGroup(title, null, index);
            foreach (ChartCategoriesResultSet0 chartCategory in categoriesWithMatchingCategory)
            {
                ChartCategoriesResultSet0 category = chartCategory;
                // Expanded category: one line per account in the before-period data, each tagged
                // with that account's single nominal code.
                if (category.ExpandAccountsFlag == 'Y')
                {
                    List<ProfitLossLine> profitLossLineList = new List<ProfitLossLine>();
                    // Single throws if the title or raw category is missing or duplicated in the
                    // before-period list; this branch has no catch, so such a mismatch stops the
                    // whole build.
                    CategoryBean categoryBeforePeriod = _profitLossData.CategoriesBeforePeriodList
                        .Single(titleBean => titleBean.CategoryTitleId == category.CategoryTitleId)
                        .Categories()
                        .Single(categoryBean => categoryBean.CategoryRawId == category.CategoryRawId);
                    foreach (AccountBean account in categoryBeforePeriod.Accounts)
                    {
                        ProfitLossLine profitLossLine = profitLossGroup.CreateLine();
                        int categoryRawId = category.CategoryRawId;
                        string name = account.Name;
                        string[] strArray = new string[] { account.NominalCode };
                        int categoryId = category.CategoryId;
                        BeanCategory beanCategory = new BeanCategory(categoryRawId, name, strArray, categoryId);
                        profitLossLine.Category = beanCategory;
                        profitLossLineList.Add(profitLossLine);
                    }
                    // Period lists are walked in order and each adds one value to every account
                    // line, so with 3 period lists and 2 accounts each line ends with 3 values in
                    // period order.
                    foreach (List<CategoryTitleBean> current4 in _profitLossData.CategoriesList)
                    {
                        foreach (ProfitLossLine profitLossLine2 in profitLossLineList)
                        {
                            decimal? nullable = current4
                                .Single(titleBean => titleBean.CategoryTitleId == category.CategoryTitleId)
                                .Categories()
                                .Single(categoryBean => categoryBean.CategoryRawId == category.CategoryRawId)
                                .Accounts
                                .Single(account => account.NominalCode == profitLossLine2.NominalCodeLow)
                                .CumulativeBalance;
                            List<decimal?> data = profitLossLine2.Data;
                            data.Add(nullable.HasValue ? nullable : new decimal?());
                        }
                    }
                    // Skips the single summary line built below for non-expanded categories.
                    continue;
                }
                // Non-expanded category: one line carrying every nominal code that C_list2 links
                // to this raw category id.
                string[] strArray1 = C_list2.Where(nominal => nominal.CategoryRawId == category.CategoryRawId)
                    .Select(nominal => nominal.NominalCode).ToArray();
                ProfitLossLine profitLossLine3 = profitLossGroup.CreateLine();
                int categoryRawId1 = category.CategoryRawId;
                string name1 = category.Name;
                int categoryId1 = category.CategoryId;
                string[] strArray2 = strArray1;
                BeanCategory beanCategory1 = new BeanCategory(categoryRawId1, name1, strArray2, categoryId1);
                profitLossLine3.Category = beanCategory1;
                foreach (List<CategoryTitleBean> allAccountBeanList in _profitLossData.CategoriesList)
                {
                    decimal? nullable = new decimal?();
                    // A missing or duplicated title or category in a period list makes Single
                    // throw; it is logged and a null value is still appended, so the line keeps
                    // one value per period.
                    try
                    {
                        nullable = allAccountBeanList
                            .Single(titleBean => titleBean.CategoryTitleId == category.CategoryTitleId)
                            .Categories()
                            .Single(categoryBean => categoryBean.CategoryRawId == category.CategoryRawId)
                            .CumulativeBalance;
                    }
                    catch (Exception ex)
                    {
                        log.Error($"Mismatch between database information {category.Name}");
                        log.Error(ex.StackTrace);
                    }
                    List<decimal?> data = profitLossLine3.Data;
                    data.Add(nullable.HasValue ? nullable : new decimal?());
                }
            }
            return profitLossGroup;
        }

        /// <summary>
        /// Builds the group for header CategoryId index, 1 to 6, from retrieved data with one value
        /// per date interval; returns null when no header row matches. Needs DataRetrieval, which
        /// only the first two constructors create.
        /// </summary>
        public ProfitLossGroup CreateMonthLines(int index)
        {
            Condition.Requires(index).IsInRange(1, 6);
            var list = (from ChartCategoriesResultSet0 category
                        in C_list1
                        where category.CategoryId == index
                        select category).ToList();
            if (!list.Any())
                return null;
            string title = list.First().Title;
            ProfitLossGroup profitLossGroup = new ProfitLossGroup(title, null, index);
            foreach (ChartCategoriesResultSet0 chartCategory in list)
            {
                ChartCategoriesResultSet0 category = chartCategory;
                int index1 = category.CategoryRawId;
                // Nominal codes of this raw category, sorted so expanded lines appear in code
                // order.
                CategoryNominal[] nominals = C_list2.Where(nominal => nominal.CategoryRawId == index1)
                    .OrderBy(nominal => nominal.NominalCode).ToArray();
                List<ComputedDataSeries> computedDataSeries = (from ComputedDataSeries series
                                                               in _cd.ComputedDataSeries
                                                               where series.ComputationType == (int)C_checkHeaders
                                                               select series).ToList();
                // Loads series 0 with the chosen computation method; the intervals read next come
                // from what this load leaves in ComputationSeries.
                DataRetrieval.LoadComputationSeries(0, GetComputationMethod());
                // Only intervals flagged 'N' for PreIntervalFlag, ordered by start date, become
                // columns, so each line gets one value per such interval.
                List<ComputedDataInterval> lC4 = DataRetrieval.ComputationSeries.ComputedDataIntervals
                    .Where(interval => interval.PreIntervalFlag == 'N')
                    .ToList()
                    .OrderBy(interval => interval.DateFrom)
                    .ToList();
                // Expanded: one line per nominal code, each value fetched by RetrieveNominal for
                // that line's code and interval.
                if (category.ExpandAccountsFlag == 'Y')
                {
                    List<ProfitLossLine> profitLossLineList = new List<ProfitLossLine>();
                    foreach (CategoryNominal nominal in nominals)
                    {
                        ProfitLossLine profitLossLine1 = profitLossGroup.CreateLine();
                        profitLossLine1.Category = new BeanCategory(nominal.Name, nominal.NominalCode, nominal.NominalCode, category.CategoryId, new string[] { nominal.NominalCode });
                        profitLossLineList.Add(profitLossLine1);
                    }
                    foreach (ComputedDataInterval computedData in lC4)
                    {
                        foreach (ProfitLossLine ap in profitLossLineList)
                        {
                            decimal? valueNominal2 = DataRetrieval.RetrieveNominal(computedData, ap.NominalCodeLow);
                            List<decimal?> data = ap.Data;
                            data.Add(valueNominal2.HasValue ? valueNominal2 : new decimal?());
                        }
                    }
                    continue;
                }
                // Non-expanded: one line whose value per interval comes from RetrieveDataRange
                // over all the category's codes; a category with no codes still gets a line.
                ProfitLossLine profitLossLine = profitLossGroup.CreateLine();
                profitLossLine.Category = new BeanCategory(index1, category.Name, nominals.Select(nominal => nominal.NominalCode).ToArray(), category.CategoryId);
                string[] array2 = nominals.Select(nominal => nominal.NominalCode).ToArray();
                foreach (ComputedDataInterval computedDataInterval in lC4)
                {
                    ComputedDataInterval investDirComb = computedDataInterval;
                    decimal? valueNominal1 = DataRetrieval.RetrieveDataRange(investDirComb, array2);
                    profitLossLine.Data
                        .Add(valueNominal1.HasValue ? valueNominal1 : new decimal?());
                }
            }
            return profitLossGroup;
        }

        /// <summary>
        /// Returns method when non-zero; otherwise 1 if C_checkHeaders has a non-zero integer value
        /// and 0 if not. For example, method 0 with a range whose value is 2 gives 1.
        /// </summary>
        private int GetComputationMethod()
        {
            if (method != 0)
                return method;
            return (int)C_checkHeaders != 0 ? 1 : 0;
        }
        #endregion

    }
}
