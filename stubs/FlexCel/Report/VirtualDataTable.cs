// Stands in for FlexCel's VirtualDataTable and VirtualDataTableState, the bases of the program's report
// tables (ProfitLossGroup, DateHeaders, CashflowGroup): only the members the program overrides or calls.
// FlexCelReport (this folder) reads them row by row.
using System.Globalization;

namespace FlexCel.Report
{
	/// <summary>
	/// A table that a report reads through the states it creates.
	/// </summary>
	public abstract class VirtualDataTable
	{
		protected VirtualDataTable(string aTableName, VirtualDataTable aCreatedBy)
		{
			TableName = aTableName;
		}

		public string TableName { get; }
		public abstract CultureInfo Locale { get; }
		public abstract int ColumnCount { get; }
		public abstract int GetColumn(string columnName);
		public abstract string GetColumnName(int columnIndex);
		public abstract string GetColumnCaption(int columnIndex);
		public abstract VirtualDataTableState CreateState(string sort, TMasterDetailLink[] masterDetailLinks, TSplitLink splitLink);
	}

	/// <summary>
	/// One reading of a table: the report sets Position to the row it reads.
	/// </summary>
	public abstract class VirtualDataTableState
	{
		protected VirtualDataTableState(VirtualDataTable aTableData)
		{
			TableData = aTableData;
		}

		public VirtualDataTable TableData { get; }
		public int Position { get; internal set; }
		public abstract int RowCount { get; }
		public abstract object GetValue(int column);
		public abstract object GetValue(int row, int column);
		public abstract void MoveNext();
	}

	/// <summary>A master-detail relation; the reports here have none, so the array passed is empty.</summary>
	public class TMasterDetailLink
	{
	}

	/// <summary>A split of a table into blocks; the reports here have none, so null is passed.</summary>
	public class TSplitLink
	{
	}
}
