/*
 * Checks charts read from Sage ODBC stage tables against the current client's non-archived charts
 * in the local model. A duplicate check groups each chart's category rows by category and
 * mnemonic, and throws one exception that collects every chart with duplicates. The change check
 * runs four comparisons per chart in a fixed order: list row, category titles, categories, ledger.
 * It stops at the first result other than DataAreSame. The first step confirms the local chart
 * exists, so the later Single lookups can find it.
 */
using CuttingEdge.Conditions;
using DataAccessDB;
using DataPipe;
using Wintellect.PowerCollections;
using System;
using System.Collections.Generic;
using System.Linq;
using DataProviderSage.OdbcStage;
using Common.Logging;

namespace DataPipe
{
    public partial class ChartEqualityAnalyzer
    {
        /// <summary>
        /// Settable; every comparison reads charts from whatever client is held here, which is
        /// first taken from the import.
        /// </summary>
        public Client CurrentClient { get; set; }

        public CoreDataModel DatabaseContext { get; }

        public Import CurrentImport { get; }

        public ChartEqualityAnalyzer(CoreDataModel coreDataModel, Import import)
        {
            DatabaseContext=coreDataModel;
            CurrentImport=import;
            CurrentClient=import.Client;
        }



        public void AnalyzeThatChartsHaveNotDuplicatedCategoryNames(NominalCodeOdbcStageLoader loader)
        {
            // Keyed by chart SERIAL; a chart appears only if it has at least one duplicate group.
            var broken = new Dictionary<int, IEnumerable<CategoryDuplicate>>();

            foreach (var chartListRow in    loader.CHARTLIST)
            {
                var lst = loader.CATEGORY.ToList();
                var lstFiltered = lst.Where(p=>p.CHARTID==chartListRow.SERIAL).ToList();
               

                var errors= CheckWhetherCategoriesDoNotContainDuplicates(lstFiltered);
                if (errors != null)
                {
                    broken[chartListRow.SERIAL]=errors;
                }                
            }

            // The throw comes only after all charts are scanned, so the exception lists every
            // broken chart at once.
            if(broken.Keys.Count>0)
            {
                throw new DuplicateChartCategoryNamesException(broken);
            }                       
        }

       

        public List<CHARTLISTRow> AnalyzeChartAreUnchanged(NominalCodeOdbcStageLoader loader)
        {
            // Throws if CurrentImport is null before any chart is compared.
            var importNotNull = Condition.Requires(CurrentImport).IsNotNull(nameof(CurrentImport));

            // Collects the charts that differ, not the unchanged ones, so an empty list means
            // every Sage chart matched.
            var result = new List<CHARTLISTRow>();

            foreach (var chart in loader.CHARTLIST)
            {
                bool unchanged = IsChartUnchanged(loader,chart);
                if (!unchanged)
                {
                    result.Add(chart);
                }
            }

            return result;
        }

       
        public bool IsChartUnchanged(NominalCodeOdbcStageLoader loader,CHARTLISTRow chartListRow)
        {
            // Runs first because it returns early when no non-archived local chart has this
            // SageId; the later Single calls need exactly one such chart.
            ChartCompareResult compareChartListRowResult=CompareChartListRow(chartListRow);

            if(compareChartListRowResult!=ChartCompareResult.DataAreSame)
            {
                return false;
            }
             
            int chartId = chartListRow.SERIAL;

            var compareCategoryTitleRowsRresult= CompareCategoryTitleRows(loader.CAT_TITLE,chartId);

            if(compareCategoryTitleRowsRresult!=ChartCompareResult.DataAreSame)
            {
                return false;
            }

            var compareChartCategoriesResult= CompareChartCategories(chartId,loader.CATEGORY);

            if(compareChartCategoriesResult!=ChartCompareResult.DataAreSame)
            {
                return false;
            }


            // A duplicate non-archived chart would have thrown already in the SingleOrDefault of
            // CompareChartListRow.
            var chart=CurrentClient.Charts.Single(p=>p.SageId==chartId&& p.Archived==false);

            var compareChartLedgerResult = CompareChartLedger(chart,loader.CHARTDEFN);
            if(compareChartLedgerResult!=ChartCompareResult.DataAreSame)
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Walks the local chart's titles and pairs categories by name with the Sage rows of the
        /// same category number, by low and high bounds. Returns the first mismatch, or an
        /// unused-item result when a row or category finds no partner.
        /// </summary>
        public ChartCompareResult CompareChartCategories(int chartId,CATEGORYDataTable categoryDataTable)
        {
            // both have same category titles, now, let's compare individual categories


            var catTableFiltered=categoryDataTable.Where(p=>p.CHARTID==chartId).ToList();

            var chart=CurrentClient.Charts.Where(c=>c.SageId==chartId && c.Archived==false).Single();

            // Sage titles missing locally are caught earlier by CompareCategoryTitleRows, so
            // looping over local titles covers both sides.
            var categoryTitles= chart.CategoryTitles.ToList();

            foreach (var categoryTitle in categoryTitles)
            {
                var categories=categoryTitle.Categories.ToList();


                // The true argument allows duplicate values, so several local categories sharing
                // one name are each kept and tracked.
                MultiDictionary<string,UsageTracker<Category>> categoryDictionary= new MultiDictionary<string, UsageTracker<Category>>(true);
                foreach (var category in categories)
                {
                    categoryDictionary.Add(category.Name,new UsageTracker<Category>(category));
                    
                }
  
                // Only Sage rows whose CATEGORY equals this title's number belong to this pass.
                var categoryRows = catTableFiltered.Where(p=>p.CATEGORY==categoryTitle.Category).Select(p=>new UsageTracker<CATEGORYRow>(p)).ToList();

                foreach (var categoryRow in categoryRows)
                {
                    var result = CompareCategoryRow(categoryRow,categoryDictionary);
                    if (result!=ChartCompareResult.DataAreSame)
                    {
                        return result;
                    }
                }

                // True when at least one Sage row in this title found no local category.
                bool allAreUsed = categoryRows.Any(p=>p.IsUsed==false);
                //find unused
                if (allAreUsed)
                {
                    return ChartCompareResult.DbChartHasUnusedCategoryRows;
                }

                // Values spans every tracker under every name, so one unmatched local category
                // makes the chart differ.
                bool allCategoriesAreUsed = categoryDictionary.Values.Any(p=> p.IsUsed ==false);
                if (allCategoriesAreUsed)
                {
                    return ChartCompareResult.CategoryDictionaryHasUnusedValues;
                }


            }

            return ChartCompareResult.DataAreSame;


        }

        ChartCompareResult CompareChartListRow(CHARTLISTRow chartListRow)
        {
            int chartId = chartListRow.SERIAL;


            //check whether chart with chartId is in local database and when yes, has the name identical

            var chartLocal = CurrentClient.Charts.Where(c=>c.SageId==chartId &&c.Archived==false).SingleOrDefault();

            if(chartLocal==null)
            {
                // No local non-archived chart with this SageId; this also stops IsChartUnchanged
                // before any Single lookup can throw.
                return ChartCompareResult.DbChartOnlyContainsNominalCode;
            }

            if (chartLocal.Name != chartListRow.NAME)
            {
                return ChartCompareResult.DachboardChartHasDifferentName;
            }

            return ChartCompareResult.DataAreSame;
        }

        /// <summary>
        /// Looks up local categories by the row's MNEMONIC and takes the first with equal low and
        /// high bounds. It marks that category and the row as used. Example: name "A" holds ranges
        /// (1,10) and (11,20); a row "A" with 11..20 matches the second. A row "A" with 5..9
        /// returns DbChartMatchesNominalCodes, and a row "B" returns
        /// CategoryDictionaryDoesNotContainsCodeName.
        /// </summary>
        ChartCompareResult CompareCategoryRow(UsageTracker<CATEGORYRow> categoryRow,MultiDictionary<string, UsageTracker<Category>> categoryDictionary)
        {         
            string codeName = categoryRow.Item.MNEMONIC;
            if(categoryDictionary.ContainsKey(codeName))
            {
               var categories=categoryDictionary[codeName];
                foreach (var category in categories)
                {
                    if(category.Item.Low==categoryRow.Item.CATLOW )
                    {
                        if(category.Item.High==categoryRow.Item.CATHIGH)
                        {
                            category.SetUsed();
                            categoryRow.SetUsed();

                            return ChartCompareResult.DataAreSame;
                        }
                        
                    }
                }

                // category with codeName, low and high has not been found

                return ChartCompareResult.DbChartMatchesNominalCodes;
            }


            return ChartCompareResult.CategoryDictionaryDoesNotContainsCodeName;

        }

        ChartCompareResult CompareCategoryTitleRows(CAT_TITLEDataTable table,int chartId)
        {
            var chart=CurrentClient.Charts.Where(c=>c.SageId==chartId &&c.Archived==false).Single();

            foreach (var catTitleRow in table)
            {
                // The table holds titles of all charts, so rows of other charts are skipped.
                if(catTitleRow.CHARTID==chartId)
                {
                    var result = CompareCategoryTitleRow(catTitleRow,chart);
                    if (result != ChartCompareResult.DataAreSame)
                    {
                        return result;
                    }


                }
            }
            return ChartCompareResult.DataAreSame;
        }

        /// <summary>
        /// Requires exactly one local title with the row's category number and the same title text;
        /// zero and several give different results.
        /// </summary>
        ChartCompareResult CompareCategoryTitleRow(CAT_TITLERow catTitleRow, Chart chart)
        {
            int categoryTitleId = catTitleRow.CATEGORY;

            var categoryTitles= chart.CategoryTitles.Where(p=>p.Category==categoryTitleId).ToList();

            if(!categoryTitles.Any() )
            {
                return ChartCompareResult.DbChartDoesNotContainCategory;
            }

            if(categoryTitles.Count()>1)
            {
                return ChartCompareResult.DbChartHasMultipleCategories;
            }

           

            if(categoryTitles.First().Title !=catTitleRow.TITLE )
            {
                return ChartCompareResult.CategoryNameisDifferentThanInSage;
            }


            return ChartCompareResult.DataAreSame;

        }




        #region helper methods



        /// <summary>
        /// try to group success of the category
        /// in case of success, the method returns null
        /// in case the category has some duplicates, returns them
        /// </summary>
        IEnumerable<CategoryDuplicate> CheckWhetherCategoriesDoNotContainDuplicates(IEnumerable<CATEGORYRow> lstFiltered)
        {
            // Example: three rows with CATEGORY 2 and MNEMONIC "X" plus one row "Y" give one
            // CategoryDuplicate(2, "X", 3); "Y" is dropped as a single.
            var q = lstFiltered.GroupBy(x => new { x.CATEGORY, x.MNEMONIC })
                            .Where(g => g.Count() > 1)
                            .Select(y => new CategoryDuplicate ( y.Key.CATEGORY, y.Key.MNEMONIC, y.Count() )  )
                            .ToList();

            if (q.Count > 0)
            {
                return q;
            }
            else
            {
                // Null, not an empty list, is what the caller tests to skip a chart.
                return null;
            }
            
        }




        #endregion
    }
}
