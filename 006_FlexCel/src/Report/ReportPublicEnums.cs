using System;

namespace FlexCel.Report
{
	/// <summary>
	/// Kind of aggregation applied to a set of values.
	/// </summary>
	public enum TAggregateType
	{
		/// <summary>Sum of the values.</summary>
		Sum = 0,
		/// <summary>Average of the values.</summary>
		Average = 1,
		/// <summary>Maximum of the values.</summary>
		Max = 2,
		/// <summary>Minimum of the values.</summary>
		Min = 3,
		/// <summary>Count of the values.</summary>
		Count = 4,
	}

	/// <summary>
	/// What to do with a band that has no records.
	/// </summary>
	public enum TDeleteEmptyBands
	{
		/// <summary>The range is deleted and the cells below move up.</summary>
		MoveRangeUp = 0,
		/// <summary>Only the data is cleared.</summary>
		ClearDataOnly = 1,
		/// <summary>The data and the formats are cleared.</summary>
		ClearDataAndFormats = 2,
	}

	/// <summary>
	/// Whether objects are disposed after a report run.
	/// </summary>
	public enum TDisposeMode
	{
		/// <summary>Objects are not disposed.</summary>
		DoNotDispose = 0,
		/// <summary>Objects are disposed after the run.</summary>
		DisposeAfterRun = 1,
	}

	/// <summary>
	/// Conditions that raise errors.
	/// </summary>
	[Flags]
	public enum TErrorActions
	{
		/// <summary>No extra errors.</summary>
		None = 0,
		/// <summary>Raise an error when there are too many page breaks.</summary>
		ErrorOnTooManyPageBreaks = 1,
	}

	/// <summary>
	/// How parameters are passed to SQL queries.
	/// </summary>
	public enum TSqlParametersType
	{
		/// <summary>Detected automatically.</summary>
		Automatic = 0,
		/// <summary>Parameters are named.</summary>
		Named = 1,
		/// <summary>Parameters are positional.</summary>
		Positional = 2,
	}

	/// <summary>
	/// Kind of a value in a template tag.
	/// </summary>
	public enum TValueType
	{
		/// <summary>Const.</summary>
		Const = 0,
		/// <summary>DataSet.</summary>
		DataSet = 1,
		/// <summary>Property.</summary>
		Property = 2,
		/// <summary>FullDataSet.</summary>
		FullDataSet = 3,
		/// <summary>FullDataSetCaptions.</summary>
		FullDataSetCaptions = 4,
		/// <summary>IF.</summary>
		IF = 5,
		/// <summary>IFS.</summary>
		IFS = 6,
		/// <summary>SWITCH.</summary>
		SWITCH = 7,
		/// <summary>Include.</summary>
		Include = 8,
		/// <summary>Equal.</summary>
		Equal = 9,
		/// <summary>DeleteSheet.</summary>
		DeleteSheet = 10,
		/// <summary>SheetVisible.</summary>
		SheetVisible = 11,
		/// <summary>ConfigSheet.</summary>
		ConfigSheet = 12,
		/// <summary>DeleteRange.</summary>
		DeleteRange = 13,
		/// <summary>DeleteRow.</summary>
		DeleteRow = 14,
		/// <summary>DeleteCol.</summary>
		DeleteCol = 15,
		/// <summary>FormatCell.</summary>
		FormatCell = 16,
		/// <summary>FormatRow.</summary>
		FormatRow = 17,
		/// <summary>FormatCol.</summary>
		FormatCol = 18,
		/// <summary>FormatRange.</summary>
		FormatRange = 19,
		/// <summary>HPageBreak.</summary>
		HPageBreak = 20,
		/// <summary>VPageBreak.</summary>
		VPageBreak = 21,
		/// <summary>Comment.</summary>
		Comment = 22,
		/// <summary>Evaluate.</summary>
		Evaluate = 23,
		/// <summary>ImgSize.</summary>
		ImgSize = 24,
		/// <summary>ImgPos.</summary>
		ImgPos = 25,
		/// <summary>ImgFit.</summary>
		ImgFit = 26,
		/// <summary>ImgDelete.</summary>
		ImgDelete = 27,
		/// <summary>Lookup.</summary>
		Lookup = 28,
		/// <summary>Array.</summary>
		Array = 29,
		/// <summary>Regex.</summary>
		Regex = 30,
		/// <summary>MergeRange.</summary>
		MergeRange = 31,
		/// <summary>Formula.</summary>
		Formula = 32,
		/// <summary>ColumnWidth.</summary>
		ColumnWidth = 33,
		/// <summary>RowHeight.</summary>
		RowHeight = 34,
		/// <summary>Html.</summary>
		Html = 35,
		/// <summary>Ref.</summary>
		Ref = 36,
		/// <summary>AutofitSettings.</summary>
		AutofitSettings = 37,
		/// <summary>Defined.</summary>
		Defined = 38,
		/// <summary>DefinedFormat.</summary>
		DefinedFormat = 39,
		/// <summary>Preprocess.</summary>
		Preprocess = 40,
		/// <summary>AutoPageBreaks.</summary>
		AutoPageBreaks = 41,
		/// <summary>Aggregate.</summary>
		Aggregate = 42,
		/// <summary>List.</summary>
		List = 43,
		/// <summary>DbValue.</summary>
		DbValue = 44,
		/// <summary>Hyperlink.</summary>
		Hyperlink = 45,
		/// <summary>SwapChartSeries.</summary>
		SwapChartSeries = 46,
	}
}
