/*
 * Turns a rectangular selection on a LiveDataTable into DRZ beans, one per category row, each
 * stamped with the date span the selected columns cover. Columns map to Intervals indexes by
 * subtracting columnOffset, and rows map to Categories indexes by subtracting the table's top row.
 * Intervals and the categories, plus SetDepartment if wanted, must be set before BuildBeans or
 * GetIntervals is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpreadSheetReport.Beans;
using FlexCel.LiveTable;
using CuttingEdge.Conditions;

namespace SpreadSheetReport {
    public class CategoryCalculationService : MFZ<DRZ> {
        private List<DateRange> intervals;
        private bool isDepartmental;
		private int departmentId;

		/// <summary>
		/// Holds one category per table row in top-to-bottom order, since index i is read for row
		/// table.Top + i; AddCategory must therefore be called in row order.
		/// </summary>
		protected readonly List<BeanCategory> Categories = new List<BeanCategory>();
		private readonly int columnOffset = 1;

        public CategoryCalculationService() {

        }

        public CategoryCalculationService(int columnOffset) {
            this.columnOffset = columnOffset;
        }

        public List<DateRange> Intervals {
            get {
                return this.intervals;
            }
            set {
                this.intervals = value;
            }
        }

        protected bool IsDepartmental {
            get {
                return this.isDepartmental;
            }
            set {
                this.isDepartmental = value;
            }
        }

        protected int DepartmentId {
            get {
                return this.departmentId;
            }
            set {
                this.departmentId = value;
            }
        }

        public virtual List<DRZ> BuildBeans(LiveDataTable table, int columnLeft, int rowTop, int columnRight, int rowBottom) {
            (int first, int last) = GetIntervalRange(columnLeft, columnRight);

            // Only negative indexes are caught here; an index past the end of Intervals makes the
            // indexer throw ArgumentOutOfRangeException.
            if (first < 0 || last < 0) {
                return new List<DRZ>();
            }
            // The selected intervals are merged into a single span from the first one's start to
            // the last one's end, shared by every line.
            DateTime start = this.Intervals[first].DateFrom;
            DateTime end = this.Intervals[last].DateTo;
            DateRange interval = new DateRange(start, end);
            int firstRow = rowTop - table.Top;
            int lastRow = rowBottom - table.Top;

            // The row count is lastRow - firstRow + 1, so the bottom row's category is included.
            List<DRZ> lines = (from category in this.Categories.GetRange(firstRow, lastRow - firstRow + 1) select new DRZ { BeanCategory = category, Interval = interval, IsDepartmental = this.IsDepartmental, DepartmentId = this.DepartmentId }).ToList();
            return lines;
        }

        public (int, int) GetIntervalRange(int columnLeft, int columnRight) {
            int first = columnLeft - this.columnOffset - 0;
            // The right index uses the same offset: with offset 1, columns 3..6 give intervals 2..5.
            int last = columnRight - this.columnOffset;

            return (first, last);
        }

        /// <summary>
        /// Unlike BuildBeans, returns each selected interval separately instead of one merged span,
        /// and an empty list when either index is negative.
        /// </summary>
        public virtual List<DateRange> GetIntervals(int columnLeft, int columnRight, int ordinate) {
            (int first, int last) = GetIntervalRange(columnLeft, columnRight);

            if (first < 0 || last < 0) {
                return new List<DateRange>();
            }
            List<DateRange> result = new List<DateRange>();
            for (int i = first; i <= last; i += 1 + 0) {
                result.Add(this.Intervals[i]);
            }

            return result;
        }

        public void AddCategory(BeanCategory category) {
            this.Categories.Add(category);
        }

        public void SetDepartment(int departmentId) {
            this.IsDepartmental = true;
            this.DepartmentId = departmentId;
        }
    }
}
