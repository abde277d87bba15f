namespace FlexCel.Core
{

	/// <summary>Specifies internal messages that can be customized for each application.</summary>
	/// <remarks>
	/// Together with <see cref="FlxParam"/> this allows applications to identify the messages used by the library.
	/// </remarks>
	public enum FlxMessage
	{
		///<summary>Format for user defined page size.</summary>
		CustomPageSize = 0,

		///<summary>Series name</summary>
		TxtSeries = 1,

		///<summary>Default string for the AM designator.</summary>
		TxtDefaultTimeAMString = 2,

		///<summary>Default string for the PM designator.</summary>
		TxtDefaultTimePMString = 3,
    }

	/// <summary>Specifies internal parameters that can be used inside messages.</summary>
	/// <remarks>
	/// For more information, see <see cref="FlxMessage"/>.
	/// </remarks>
	public enum FlxParam
	{
		///<summary>The active sheet.</summary>
		ActiveSheet = 0,

		///<summary>Sheet being copied from.</summary>
		SheetFrom = 1,

		///<summary>Sheet being copied to.</summary>
		SheetDest = 2,

		///<summary>When copying multiple sheets, the number of sheet copied</summary>
		SheetCount = 3,

		///<summary>Index of the 0 based merged cell range in the current sheet.</summary>
		CellMergedIndex = 4,

		///<summary>Index  of the 0 based named range in the workbook.</summary>
		NamedRangeIndex = 5,

		///<summary>Index  of the 0 based image in the workbook.</summary>
		ImageIndex = 6,

		///<summary>Index  of the 0 based embedded object in the workbook.</summary>
		ObjectIndex = 7,

		///<summary>Index of the 0 based cell annotation in the current sheet, relative to all other cell annotations.</summary>
		CommentIndex = 8,

		///<summary>Sheet being processed while building a Pivot Table cache.</summary>
		SourceSheet = 9,

		///<summary>Index of the 0 based hyperlink in the current sheet.</summary>
		HyperLinkIndex = 10,

		///<summary>Outline level while doing a group.</summary>
		OutlineLevel = 11,

		///<summary>Used in functions to ignore case in comparing characters.</summary>
		IgnoreCase = 12,

		///<summary>Index  of the 0 based shape in the workbook.</summary>
		AutoShapeIndex = 13,

		///<summary>Index of the 0 based chart inside a sheet (or any object) in the current workbook. If sheet is also specified, it is an index inside a particular sheet.</summary>
		ChartIndex = 14,

		///<summary>Index of the 0-based serie inside the chart in the current sheet. It doesn't limit the scope of the chart to a single sheet.</summary>
		SeriesIndex = 15,

		///<summary>Index of the 0 based ConditionalFormat in the current sheet, relative to all other Conditional formats in the same sheet.</summary>
		ConditionalFormatIndex = 16,

		///<summary>Percent of the used sheet range completed during an export.</summary>
		PercentOfUsedSheet = 17,

		///<summary>The level of a row or column group.</summary>
		Level = 18,

		///<summary>Percent to scale the page.</summary>
		PageScale = 19,

		///<summary>Index of the 0 based Data Validation in the current sheet, relative to all other Data Validations in the same sheet.</summary>
		DataValidationIndex = 20,

		///<summary>Index of the 0 based Format in the current workbook.</summary>
		FormatIndex = 21,

		///<summary>Number of threads to use for multithreading when refreshing formulas.</summary>
		NumberOfThreads = 22,

		///<summary>General purpose index (ie, when adding new fonts).</summary>
		Index = 23,

		///<summary>Number of the first visible sheet.</summary>
		FirstSheetVisible = 24,

		///<summary>Percent to scale font and address to graphics.</summary>
		ScreenScaling = 25,

		///<summary>Logical position inside a metafile where something is placed.</summary>
		Position = 26,

		///<summary>Logical position inside a subchart placed in a horizontal line.</summary>
		SubchartPos = 27,

		///<summary>Index of a 0-based axis (0 for x axis, 1 for y axis, 2 for z axis).</summary>
		AxisIndex = 28,

		///<summary>Index of the 0-based window in a Full Book View.</summary>
		Window = 29,

		///<summary>Index of the 0-based sheet in the Full Book View.</summary>
		SheetIndex = 30,
    }
}
