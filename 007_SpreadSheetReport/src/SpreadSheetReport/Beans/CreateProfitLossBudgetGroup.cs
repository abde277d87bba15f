/*
 * Builds the profit-and-loss rows for one category group, with computed values followed by budget
 * values. The constructor loads the computation into _c and fetches the report categories and the
 * category-to-key mapping once. Create takes each report category in the group and reads the keys
 * mapped to it, ordered by O. It gets one value from _c.YS per computed interval in date order,
 * then calls AddBudgetValues. That method appends one budget figure per budget interval, negated
 * for one category type.
 */
using CuttingEdge.Conditions;
using DataAccessDB;
using System;
using System.Collections.Generic;
using System.Linq;
using SpreadSheetReport;
using static A.ResourceNumbers;

namespace SpreadSheetReport.Beans
{
    public class CreateProfitLossBudgetGroup
    {
        private readonly ComputedData _computedData;
        private readonly int _budgetId;
        private readonly BudgetForecastDocument _budgetSentencesData;
        private readonly List<ChartCategoriesResultSet0> _reportCategories;
        /// <summary>
        /// Mapping entries that link a report category raw id (Z) to the keys (O) passed to _c.YS.
        /// </summary>
        private readonly A.HA[] _budgetCategories;
        private readonly A.ZF _c;

        public CreateProfitLossBudgetGroup(CoreDataModel context, ComputedData dataset, int budgetId, BudgetForecastDocument budgetSentencesData)
        {
            _computedData = dataset;

            _c = new A.ZF(context);
            _c.SO(_computedData.Id);
            _budgetId = budgetId;
            _budgetSentencesData = budgetSentencesData;
            _reportCategories = A.ZP.J(context, _computedData);
            _budgetCategories = A.ZP.T(context, _computedData);

        }
        /// <summary>
        /// Create a single instance of profit and loss report with the given group id
        /// </summary>
        public ProfitLossGroup Create(int groupId)
        {
            // CuttingEdge.Conditions throws an argument exception when groupId is outside the
            // range given by resource numbers 2944 and 2948.
            Condition.Requires<int>(groupId).IsInRange(GetInt32(2944), GetInt32(2948));

            var godata = _reportCategories
                .Where(x => x.CategoryId == groupId).ToList();

            // A group with no matching categories returns null instead of an empty group, so
            // callers must check for null.
            if (!godata.Any())
            {
                return null;
            }
            var gtitle = godata.First().Title;
            var data = new ProfitLossGroup(gtitle, null, groupId);
            foreach (var item in godata)
            {
                var id = item.CategoryRawId;

                var categoryMapItems = _budgetCategories.Where(x => x.Z == id).OrderBy(x => x.O).ToList();
                var comsers = _computedData.ComputedDataSeries.Where(x => x.ComputationType == A.ResourceNumbers.GetInt32(3712)).ToList();

                // Runs before _c.ComputationSeries is read below, on every category with the same
                // arguments.
                _c.QS(A.ResourceNumbers.GetInt32(2952), _budgetId);
                var detsers
                    = _c.ComputationSeries.ComputedDataIntervals.
                        Where(x => x.PreIntervalFlag == GetInt32(3716))
                        .OrderBy(y => y.DateFrom)
                        .ToList();

                var pline = data.CreateTableRow();
                pline.Category
                    = new BeanCategory(id, item.Name,
                        categoryMapItems.Select(x => x.O).ToArray(),
                        groupId);

                var keys = categoryMapItems.Select(x => x.O).ToArray();

                // One value per interval, in DateFrom order, so Data holds the computed values
                // first and the budget values after them.
                foreach (var item2 in detsers)
                {
                    var value2 = _c.YS(item2, keys);
                    pline.Data.Add(value2);
                }

                // When the category type matches resource number 2956, AddBudgetValues flips the
                // budget sign, so a budget of 500 is added as -500.
                var isrevexp
                    = pline.Category.T == A.ResourceNumbers.GetInt32(2956);

                AddBudgetValues(pline, id, isrevexp);
            }
            return data;
        }

        private void AddBudgetValues
            (ProfitLossLine line,
            int id, bool isrevexp)
        {
            // Single throws if no series, or more than one series, has OrdinateInWorkBook equal to
            // _budgetId.
            var bdxdata
                = _budgetSentencesData.BudgetForecastDataSeries.Single(
                x => x.OrdinateInWorkBook == _budgetId).BudgetForecastDataIntervals;

            var bisetdata
                = bdxdata
                .OrderBy(x => x.DateFrom)
                .ToList();

            foreach (var item in bisetdata)
            {
                // ToDictionary throws if an interval holds two storages with the same
                // ReportCategoryId.
                var dictdata
                    = item.BudgetForecastDataStorages.ToDictionary(
                        x => x.ReportCategoryId);

                if (dictdata.TryGetValue(id, out var sentence))
                {
                    line.Data.Add
                        (isrevexp ? -1 * sentence.Budget : sentence.Budget);
                }
                else
                {
                    // A category with no storage in this interval still gets a zero, so every
                    // budget interval adds exactly one entry and the columns stay aligned.
                    line.Data.Add(0);
                }
            }
        }
    }
}
