/*
 * Generic report contract that builds date-range headers and typed lines from a live data table,
 * using an interval, a row count, a starting row and a column.
 */
using System.Collections.Generic;
using A;
using FlexCel.LiveTable;

namespace SpreadSheetReport.Beans {
  public interface IReport<T> where T : class {
    List<DateRange> GetHeaders(int Interval, int RowCount, int InitialRow);
    List<T> GetLines(LiveDataTable Row, int Interval, int RowCount, int InitialRow, int Column);
  }
}
