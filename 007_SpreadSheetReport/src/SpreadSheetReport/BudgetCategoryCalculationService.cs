/*
 * Splits a selected block of report cells into actual and budgeted category beans, cut at the
 * interval index held in BudgetOrdinateMonth. BuildBeans maps the columns to interval indexes
 * through TryGetActualRange and TryGetBudgetedRange. Actual takes the indexes below the budget
 * month, and budgeted takes the month onward. Each side merges its span into one DateRange and
 * builds one YRZ per category row, with department and reporting-entity settings from
 * EntityCategoryCalculationService. SetBudget has to run first so the cut point and BudgetId are
 * in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpreadSheetReport.Beans;
using FlexCel.LiveTable;
using CuttingEdge.Conditions;

namespace SpreadSheetReport {
    public class BudgetCategoryCalculationService : EntityCategoryCalculationService {
        /// <summary>
        /// Index into Intervals of the first budgeted interval; lower indexes are actual, and this
        /// one and higher ones are budgeted.
        /// </summary>
        private int budgetOrdinateMonth;
        private int budgetId;

        public BudgetCategoryCalculationService() : base() {
        }

        public int BudgetOrdinateMonth {
            get {
                return this.budgetOrdinateMonth;
            }
            set {
                this.budgetOrdinateMonth = value;
            }
        }

        public int BudgetId {
            get {
                return this.budgetId;
            }
            set {
                this.budgetId = value;
            }
        }

        /// <summary>
        /// Hides rather than overrides the base BuildBeans, so only calls through a
        /// BudgetCategoryCalculationService reference reach it. Actual lines come first, then
        /// budgeted ones: with budget month 6, columns 3..10 and three category rows, it returns
        /// three actual lines for intervals 1..5 and then three budgeted lines for intervals 6..8.
        /// </summary>
        public new List<YRZ> BuildBeans(LiveDataTable table, int columnLeft, int rowTop, int columnRight, int rowBottom) {
            List<YRZ> lines = this.GetActualLines(table, columnLeft, rowTop, columnRight, rowBottom);
            lines.AddRange(this.GetBudgetedLines(table, columnLeft, rowTop, columnRight, rowBottom));
            return lines;
        }

        private List<YRZ> GetActualLines(LiveDataTable table, int columnLeft, int rowTop, int columnRight, int rowBottom) {
            (int, int) range;
            if (this.TryGetActualRange(columnLeft, columnRight, out range)) {
                int first = range.Item1;
                int last = range.Item2;
                // Intervals are indexed by the range from TryGetActualRange; the result spans from
                // the first interval's DateFrom to the last interval's DateTo.
                DateTime start = base.Intervals[first].DateFrom;
                DateTime end = base.Intervals[last].DateTo;
                DateRange interval = new DateRange(start, end);
                // Rows become offsets from the table's top row, which index Categories; GetRange
                // throws if the selection runs past the last category.
                int firstRow = rowTop - table.Top;
                int lastRow = rowBottom - table.Top;

                List<YRZ> lines = (from category in this.Categories.GetRange(firstRow, lastRow - firstRow + 1) select new YRZ { BeanCategory = category, Interval = interval, IsDepartmental = base.IsDepartmental, DepartmentId = base.DepartmentId, ReportingEntity = base.ReportingEntity }).ToList();
                // Department entities keep only the single DepartmentId; other entity types also
                // get the full DepartmentIds array, shared by reference across all lines.
                if (base.ReportingEntity != DataAccessDB.ReportingEntityType.Department) {
                    foreach (YRZ line in lines) {
                        line.ReportingEntity = base.ReportingEntity;
                        line.DepartmentIds = base.DepartmentIds;
                    }
                }

                return lines;
            } else {
                return new List<YRZ>();
            }
        }

        private List<YRZ> GetBudgetedLines(LiveDataTable table, int columnLeft, int rowTop, int columnRight, int rowBottom) {
            (int, int) range;
            if (this.TryGetBudgetedRange(columnLeft, columnRight, out range)) {
                int first = range.Item1;
                int last = range.Item2;
                DateTime start = base.Intervals[first].DateFrom;
                DateTime end = base.Intervals[last].DateTo;
                DateRange interval = new DateRange(start, end);
                int firstRow = rowTop - table.Top;
                int lastRow = rowBottom - table.Top;

                // Budgeted lines differ from actual ones by carrying BudgetId, EntityType and
                // IsBudgeted = true.
                List<YRZ> lines = (from category in this.Categories.GetRange(firstRow, lastRow - firstRow + 1) select new YRZ { BeanCategory = category, Interval = interval, IsDepartmental = base.IsDepartmental, DepartmentId = base.DepartmentId, BudgetId = this.BudgetId, EntityType = base.ReportingEntity, IsBudgeted = true}).ToList();
                if (base.ReportingEntity != DataAccessDB.ReportingEntityType.Department) {
                    foreach (YRZ line in lines) {
                        line.ReportingEntity = base.ReportingEntity;
                        line.DepartmentIds = base.DepartmentIds;
                    }
                }

                return lines;
            } else {
                return new List<YRZ>();
            }
        }

        private bool TryGetActualRange(int columnLeft, int columnRight, out (int, int) range) {
            Condition.Requires<int>(columnLeft).IsGreaterOrEqual(0);
            Condition.Requires<int>(columnRight).IsGreaterOrEqual(0);

            // Actual and budgeted ranges map a column to the same interval, subtracting 2 on
            // both sides.
            int first = columnLeft - 2 - 0;
            int last = columnRight - 1 - 1;
            // A selection that starts at or after the budget month has no actual part.
            if (first >= this.BudgetOrdinateMonth) {
                range = default;
                return false;
            }
            // Clamp so the actual part stops just before the budget month: with month 6 and last
            // 8, last becomes 5.
            if (last >= this.BudgetOrdinateMonth) {
                last = this.BudgetOrdinateMonth - 1;
            }

            range = (first, last);
            return true;
        }

        private bool TryGetBudgetedRange(int columnLeft, int columnRight, out (int, int) range) {
            Condition.Requires<int>(columnLeft).IsGreaterOrEqual(0);
            Condition.Requires<int>(columnRight).IsGreaterOrEqual(0);

            int first = columnLeft - 2 - 0;
            int last = columnRight - 1 - 1;

            // A selection that ends before the budget month has no budgeted part.
            if (last < this.BudgetOrdinateMonth) {
                range = default;
                return false;
            }
            // Move the start up to the budget month: with month 6 and first 1, the budgeted part
            // becomes 6..last.
            if (first <= this.BudgetOrdinateMonth) {
                first = this.BudgetOrdinateMonth;
            }

            range = (first, last);
            return true;
        }

        /// <summary>
        /// Must be called before BuildBeans, since a budget month of 0 leaves every column to the budgeted
        /// part.
        /// </summary>
        public void SetBudget(int ordinateMonth, int budgetId) {
            this.BudgetOrdinateMonth = ordinateMonth;
            this.BudgetId = budgetId;
        }
    }
}
