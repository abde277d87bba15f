/*
 * Small internal enums and one struct for the report engine. In most of these enums the first
 * member is 0, so a new field of that type starts at that member.
 */
namespace FlexCel.Report
{
	internal enum TAutofitGrow
	{
		All = 0,
		DontShrink = 1,
		DontGrow = 2,
		None = 3,
	}

	internal enum TAutofitType
	{
		None = 0,
		Sheet = 1,
		OnlyMarked = 2,
	}

	internal enum TBandMoveType
	{
		Alone = 0,
		DirectChildren = 1,
		AllChildren = 2,
	}

	/// <summary>
	/// Row kinds have even values (FixedRow 0, RowFull 2, RowRange 4) and column kinds have odd
	/// ones (FixedCol 1, ColFull 3, ColRange 5). Static and Ignore sit apart at 1000 and 1001.
	/// </summary>
	internal enum TBandType
	{
		Static = 1000,
		RowFull = 2,
		RowRange = 4,
		ColFull = 3,
		ColRange = 5,
		FixedRow = 0,
		FixedCol = 1,
		Ignore = 1001,
	}

	internal struct TExpressionAndResult
	{
		public string ConditionText;
		public TRPNExpression IfCondition;
		public TOneCellValue IfTrue;
	}

	internal enum TImageHAlign
	{
		None = 0,
		Left = 1,
		Center = 2,
		Right = 3,
	}

	internal enum TImageVAlign
	{
		None = 0,
		Top = 1,
		Center = 2,
		Bottom = 3,
	}

	internal enum TIncludeHtml
	{
		Undefined = 0,
		Yes = 1,
		No = 2,
	}

	/// <summary>
	/// Both values are negative, so neither can equal a zero-based or positive column index.
	/// </summary>
	internal enum TPseudoColumn
	{
		RowCount = -1,
		RowPos = -2,
	}

	internal enum TRandomAccessType
	{
		ElementAt = 0,
		Skip = 1,
		Manual = 2,
	}

	internal enum TRectPos
	{
		Inside = 0,
		Outside = 1,
		Intersect = 2,
		Separated = 3,
		Equal = 4,
	}

	internal enum TRowColReportAction
	{
		Show = 0,
		Hide = 1,
		Autofit = 2,
		Size = 3,
	}
}
