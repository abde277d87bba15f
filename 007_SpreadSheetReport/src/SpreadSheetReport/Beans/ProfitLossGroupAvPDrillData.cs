/*
 * Builds drill-down data for an actual-versus-prior sheet. The category list inherited from
 * AllStatutoryData is paired with the current intervals and with IntervalsPreviousYear, which must
 * be assigned before either method runs because it starts out null.
 */
using System.Collections.Generic;
using System.Linq;
using BespokeFusion;
using FlexCel.Report;
using FlexCel.LiveTable;

namespace SpreadSheetReport.Beans
{
    public class ProfitLossGroupAvPDrillData : AllStatutoryData
    {
        private List<Interval> _intervalsPreviousYear;
   
        public ProfitLossGroupAvPDrillData()
        {
           
        }


        public List<Interval> IntervalsPreviousYear
        {
            get { return _intervalsPreviousYear; }
            set { _intervalsPreviousYear = value; }
        }

        public override List<DrillData> CreateDrillData(LiveDataTable dataTable, int headColumn, int topRow, int column, int row)
        {
            // Three fixed columns are removed from headColumn and five from column. A negative
            // result means the position is outside the figures, and an empty list comes back.
            int actualColumn = headColumn - 3;
            int actualRow = column - 5;

            if (actualColumn < 0 || actualRow < 0)
            {
                return new List<DrillData>();
            }

            // An even offset shares its interval with the odd offset after it, so that a current
            // and prior pair share an index. For example, offsets 4 and 5 both give interval 2.
            int intervalIndex = actualColumn / 2;

            // Sheet rows become table positions by subtracting the table's top. With Top 10,
            // topRow 12 and row 14, three categories starting at position 2 are taken.
            int actualTopRow = topRow - dataTable.Top;
            int actualBottomRow = row - dataTable.Top;

            var retVal = (from s 
                          in this.GetRange(actualTopRow, actualBottomRow - actualTopRow + 1)
                          select new DrillData
                              {
                                  BeanCategory = s, 
                                  Interval = this.Intervals[intervalIndex],
                                  IntervalPreviousYear = this.IntervalsPreviousYear[intervalIndex],
                                  IsDepartmental = IsDepartmental,
                                  DepartmentId = DepartmentId
                              }).ToList();

            return retVal;
        }

        public override List<Interval> GetIntervals(int row, int col, int createSummaryDrillData)
        {
            int actualRow = row - 5;

            List<Interval> retVal = new List<Interval>();

            if (actualRow < 0)
            {
                return retVal;
            }

            // Two previous-year intervals and then two current ones are returned, starting at
            // index actualRow / 2. Row 9 gives index 2, so the result is prior 2, prior 3, current
            // 2, current 3.
            retVal.AddRange(_intervalsPreviousYear.GetRange(actualRow / 2, 2));
            retVal.AddRange(Intervals.GetRange(actualRow / 2, 2));

            return retVal;
        }
    }
}
