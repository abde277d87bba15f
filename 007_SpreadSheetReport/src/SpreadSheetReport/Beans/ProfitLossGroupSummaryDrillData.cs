/*
 * Drill-down for a summary sheet. Instead of choosing one interval from the clicked column, it
 * returns every flagged current and prior interval, and GetIntervals picks the whole current or
 * previous-year list by a flag.
 */
using System.Collections.Generic;
using System.Linq;
using FlexCel.LiveTable;
using FlexCel.Report;


namespace SpreadSheetReport.Beans
{
    public class ProfitLossGroupSummaryDrillData : ProfitLossGroupAvPDrillData
    {
        public ProfitLossGroupSummaryDrillData()
        {
        }

        public override List<Interval> GetIntervals(int row, int col, int createSummaryDrillData)
        {
            // Zero selects the current intervals. Any other value gives IntervalsPreviousYear,
            // which is null if never assigned.
            if (createSummaryDrillData == 0)
            {
                return this.Intervals;
            }
            return this.IntervalsPreviousYear;
        }

        public override List<DrillData> CreateDrillData(LiveDataTable dataTable, int headColumn, int topRow, int column, int row)
        {
            // These work out to headColumn - 3 and column - 5, the same guards as the base class.
            int actualColumn = headColumn - 1 - 2;
            int actualRow = column - 1 - 4;

            if (actualColumn < 0 || actualRow < 0)
            {
                return new List<DrillData>();
            }

            int actualTopRow = topRow - dataTable.Top;
            int actualBottomRow = row - dataTable.Top;

            var retVal = new List<DrillData>();

            // Each current interval flagged CurrentInterval gets one item per selected category,
            // while the prior entries carry only IntervalPreviousYear. With 3 categories, 2
            // flagged current and 2 flagged prior intervals, 12 items come back, grouped by
            // interval.
            foreach (var interval in this.Intervals.Where( i => i.FlagSummariesCol == "CurrentInterval"))
            {
                var temp = (from s
                           in this.GetRange(actualTopRow, actualBottomRow - actualTopRow + 1)
                            select new DrillData
                                {
                                    BeanCategory = s,
                                    Interval = interval,
                                    IsDepartmental = IsDepartmental,
                                    DepartmentId = DepartmentId
                                }).ToList();

                retVal.AddRange(temp);
            }

            // Prior entries are skipped when IntervalsPreviousYear was never assigned, unlike the
            // base class, which needs it.
            if (IntervalsPreviousYear != null)
            {
                foreach (var intervalPre in this.IntervalsPreviousYear.Where( i => i.FlagSummariesCol == "PriorInterval"))
                {
                    var temp2 = (from s
                                 in this.GetRange(actualTopRow, actualBottomRow - actualTopRow + 1)
                                 select new DrillData
                                     {
                                         BeanCategory = s,
                                         IntervalPreviousYear = intervalPre,
                                         IsDepartmental = IsDepartmental,
                                         DepartmentId = DepartmentId
                                     }).ToList();

                    retVal.AddRange(temp2);
                }
            }

            return retVal;
        }
    }
}
