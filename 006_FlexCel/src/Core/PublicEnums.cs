using System;

namespace FlexCel.Core
{
	#region TShapeOptionType
	/// <summary>
	/// Type of the value stored in a shape option.
	/// </summary>
	public enum TShapeOptionType
	{
		/// <summary>
		/// A fixed point number.
		/// </summary>
		FixedPoint = 0,

		/// <summary>
		/// A signed integer.
		/// </summary>
		SignedInt = 1,

		/// <summary>
		/// An unsigned integer.
		/// </summary>
		UnsignedInt = 2,

		/// <summary>
		/// A hyperlink.
		/// </summary>
		Hyperlink = 3,

		/// <summary>
		/// A boolean value.
		/// </summary>
		Bool = 4,

		/// <summary>
		/// A string.
		/// </summary>
		String = 5,

		/// <summary>
		/// An array of bytes.
		/// </summary>
		ByteArray = 6,

		/// <summary>
		/// An image.
		/// </summary>
		Image = 7,

		/// <summary>
		/// An unknown type.
		/// </summary>
		Unknown = 8,
	}
	#endregion

	#region TShapeOptionValueType
	/// <summary>
	/// Kind of payload a shape option value holds; only Empty, numeric, raw bytes and image bytes
	/// are distinguished here, unlike the wider public TShapeOptionType.
	/// </summary>
	internal enum TShapeOptionValueType
	{
		/// <summary>
		/// No value stored.
		/// </summary>
		Empty = 0,
		Number = 1,
		ByteArray = 2,
		/// <summary>
		/// Bytes kept separately from ByteArray so image data can be told apart from other raw
		/// bytes.
		/// </summary>
		ImageByteArray = 3,
	}
	#endregion

	#region TShapePresetGuideType
	/// <summary>
	/// Predefined guides that can be used in the geometry of a shape.
	/// </summary>
	public enum TShapePresetGuideType
	{
		/// <summary>
		/// Values are stored as numbers, so reordering or renumbering these members changes how
		/// saved guides are read back.
		/// </summary>
		Pr_cd = 0,
		Pr_b = 1,
		Pr_h = 2,
		Pr_hc = 3,
		Pr_hd = 4,
		Pr_l = 5,
		Pr_ls = 6,
		Pr_r = 7,
		Pr_ss = 8,
		Pr_ssd = 9,
		Pr_t = 10,
		Pr_vc = 11,
		Pr_w = 12,
		Pr_wd = 13,
	}
	#endregion

	#region TSheetCalcMode

	/// <summary>
	/// Determines when Excel will recalculate itself, and what workbook elements it recalculates
	/// </summary>
	public enum TSheetCalcMode
	{
		/// <summary>Indicates that Excel will manually recalculate all sheets</summary>
		Manual = 0,

		/// <summary>Indicates that while the calculation state is dirty, all formulae on </summary>
		/// <remarks>worksheets will be recalculated. A workbook is considered 'dirty' if any</remarks>
		/// <remarks>changes are made to it since it last recalculated</remarks>
		Automatic = 1,

		/// <summary>Indicates that while the calculation state is dirty, all formulae on </summary>
		/// <remarks>worksheets will be recalculated, with the exception of tables. A workbook</remarks>
		/// <remarks>is considered 'dirty' if any changes are made to it since it last recalculated</remarks>
		AutomaticExceptTables = 2
	};
	#endregion

	#region TSheetOptions
	/// <summary>
	/// Some posible options in a sheet.
	/// </summary>
	[Flags]
	public enum TSheetOptions
	{
		/// <summary>
		/// None option is defined for the sheet.
		/// </summary>
		None = 0,

		/// <summary>
		/// Show grid lines in the sheet.
		/// </summary>
		ShowGridLines = 0x2,

		/// <summary>
		/// Show row and columns headers in the sheet.
		/// </summary>
		ShowRowAndColumnHeaders = 0x4,

		/// <summary>
		/// Show zero values.
		/// </summary>
		ZeroValues = 0x10,

		/// <summary>
		/// Show users automatic grid line colors.
		/// </summary>
		AutomaticGridLineColors = 0x20,

		/// <summary>
		/// The worksheet is displayed from right to left instead of from left to right.
		/// </summary>
		RightToLeft = 0x40,

		/// <summary>
		/// Show outline symbols.
		/// </summary>
		OutlineSymbols = 0x80,

		/// <summary>
		/// The worksheet is displayed in page  break view.
		/// </summary>
		PageBreakView = 0x800,

		/// <summary>
		/// Show formula text in the sheet.
		/// </summary>
		ShowFormulaText = 0x1,
	}
	#endregion

	#region TSheetType
	/// <summary>
	/// Type of worksheet.
	/// </summary>
	public enum TSheetType
	{
		/// <summary>
		/// A plain worksheet.
		/// </summary>
		Worksheet = 0,

		/// <summary>
		/// A chart worksheet.
		/// </summary>
		Chart = 1,

		/// <summary>
		/// A dialog worksheet.
		/// </summary>
		Dialog = 2,

		/// <summary>
		/// A macro worksheet.
		/// </summary>
		Macro = 3,

		/// <summary>
		/// Other type of worksheet.
		/// </summary>
		Other = 4,
	}
	#endregion

	#region TSheetViewType
	/// <summary>
	/// Specifies how data is displayed in a sheet.
	/// </summary>
	public enum TSheetViewType
	{
		/// <summary>
		/// Normal view, no headers or footers.
		/// </summary>
		Normal = 0,

		/// <summary>
		/// Page layout mode.
		/// </summary>
		PageLayout = 1,

		/// <summary>
		/// Page Break view.
		/// </summary>
		PageBreakPreview = 2,
	}
	#endregion

	#region TSheetWindowOptions
	/// <summary>
	/// Options for displaying a sheet window.
	/// </summary>
	[Flags]
	public enum TSheetWindowOptions
	{
		/// <summary>
		/// None option is defined for the sheet window.
		/// </summary>
		None = 0,

		/// <summary>
		/// Hide window.
		/// </summary>
		HideWindow = 0x1,

		/// <summary>
		/// Minimize a window.
		/// </summary>
		MinimizeWindow = 0x2,

		/// <summary>
		/// Show horizontal scroll bar.
		/// </summary>
		ShowHorizontalScrollBar = 0x8,
		/// <summary>
		/// Values are bit flags that combine with the others in this enum; 0x4 is not assigned
		/// here, so a new member must not reuse an existing bit.
		/// </summary>
		ShowVerticalScrollBar = 0x10,
		/// <summary>
		/// Tab bar flag; like the others it is tested by bit, so any combination of these flags is
		/// valid.
		/// </summary>
		ShowSheetTabBar		 = 0x20,
	}
	#endregion

	#region TSmoothingMode
	/// <summary>
	/// Internal mirror of a drawing smoothing mode, kept as plain numbers so core code does not
	/// depend on the drawing library.
	/// </summary>
	internal enum TSmoothingMode
	{
		/// <summary>
		/// The only negative member, so code that treats values as non-negative indexes must check
		/// for it first.
		/// </summary>
		Invalid = -1,
		Default = 0,
		HighSpeed = 1,
		HighQuality = 2,
		None = 3,
		AntiAlias = 4,
	}
	#endregion

	#region TSortFormulaMode
	/// <summary>
	/// Determines how formulas will be modified when moving them while sorting.
	/// </summary>
	public enum TSortFormulaMode
	{
		/// <summary>
		/// Formulas will be moved from its location like in MoveCell, FlexCelEvaluate will keep the right reference to the formula while sorting.
		/// </summary>
		MoveFormulas = 0,

		/// <summary>
		/// Formulas will be evaluated and sorted as a fixed value.
		/// </summary>
		ExcelLike = 1,
	}
	#endregion

	#region TSortOrder
	/// <summary>
	/// Used to determine the direction of a sort.
	/// </summary>
	public enum TSortOrder
	{
		/// <summary>
		/// Sorts by ascending order.
		/// </summary>
		Ascending = 0,

		/// <summary>
		/// Sorts by descending order.
		/// </summary>
		Descending = 1,
	}
	#endregion

	#region TStackedMode
	/// <summary>
	/// Indicates how categories are stacked within a series axis.
	/// </summary>
	public enum TStackedMode
	{
		/// <summary>
		/// Categories are grouped clustered only if the chart group type is set to Bar.
		/// In this case, the setting is the same as for ChartGroupType.BarCompare.
		/// </summary>
		Standard = 0,

		/// <summary>
		/// Values in each series are compared by category.
		/// </summary>
		Clustered = 1,

		/// <summary>
		/// Values are stacked on top of each other in back-to-front order.	
		/// </summary>
		Stacked = 2,

		/// <summary>
		/// Values are stacked and scaled to fill the value axis.
		/// </summary>
		Stacked100 = 3,
	}
	#endregion

	#region TStructRefArgs
	/// <summary>
	/// Parsed pieces of a structured table reference. The numeric ids and the string names of the
	/// first and last columns are kept side by side so the reference can be resolved by id and
	/// written back with its original text.
	/// </summary>
	internal struct TStructRefArgs
	{
		internal int FirstColId;
		internal int LastColId;
		/// <summary>
		/// Holds TStructRefSection flags, so several sections may be combined in one reference.
		/// </summary>
		internal TStructRefSection Section;
		internal string FirstColStr;
		internal string LastColStr;
		/// <summary>
		/// Spacing flags record how the reference was written, so it can be written back with the
		/// same spacing.
		/// </summary>
		internal bool SpacedComma;
		internal bool SpacedBrackets;
	}
	#endregion

	#region TStructRefSection
	/// <summary>
	/// Sections of a table that a structured reference can point to.
	/// </summary>
	[Flags]
	public enum TStructRefSection
	{
		/// <summary>
		/// No section.
		/// </summary>
		None = 0,

		/// <summary>
		/// The whole table.
		/// </summary>
		All = 1,

		/// <summary>
		/// The headers of the table.
		/// </summary>
		Headers = 2,

		/// <summary>
		/// The data of the table.
		/// </summary>
		Data = 4,

		/// <summary>
		/// The totals row of the table.
		/// </summary>
		Totals = 8,

		/// <summary>
		/// The current row of the table.
		/// </summary>
		ThisRow = 16,
	}
	#endregion

	#region TStyleCategory
	/// <summary>
	/// Category for a built-in xf style.
	/// </summary>
	public enum TStyleCategory
	{
		/// <summary>
		/// Built-in custom styles category.
		/// </summary>
		Custom = 0,

		/// <summary>
		/// Good, bad, and neutral category.
		/// </summary>
		GoodBadNeutral = 1,

		/// <summary>
		/// Category representing data and model values.
		/// </summary>
		DataModel = 2,

		/// <summary>
		/// Styles for title, headings, and totals.
		/// </summary>
		TitleHeading = 3,

		/// <summary>
		/// Styles for cells using theme colors.
		/// </summary>
		ThemedCell = 4,

		/// <summary>
		/// Styles category for number formats.
		/// </summary>
		NumberFormat = 5,
	}
	#endregion

	#region TSystemColor

	/// <summary>
	/// Colors defined by the operating system.
	/// </summary>
	public enum TSystemColor
	{
		/// <summary>
		/// No color.
		/// </summary>
		None = 0,

		/// <summary>
		/// Dark shadow for 3-D display elements.
		/// </summary>
		DkShadow3d = 0x1,

		/// <summary>
		/// Light color for 3-D display elements.
		/// </summary>
		Light3d = 0x2,

		/// <summary>
		/// Active window border.
		/// </summary>
		ActiveBorder = 0x3,

		/// <summary>
		/// Active window title bar.
		/// </summary>
		ActiveCaption = 0x4,

		/// <summary>
		/// Background color of multiple document interface applications.
		/// </summary>
		AppWorkspace = 0x5,

		/// <summary>
		/// Desktop color.
		/// </summary>
		Background = 0x6,

		/// <summary>
		/// Specifies face shading on push buttons.
		/// </summary>
		BtnFace = 0x7,

		/// <summary>
		/// Specifies highlight color for 3-D display elements.
		/// </summary>
		BtnHighlight = 0x8,

		/// <summary>
		/// Specifies shading color for 3-D display elements.
		/// </summary>
		BtnShadow = 0x9,

		/// <summary>
		/// Text on push buttons.
		/// </summary>
		BtnText = 0xa,

		/// <summary>
		/// Color of text in caption, size box, and scroll bar arrow box.
		/// </summary>
		CaptionText = 0xb,

		/// <summary>
		/// Right side color in the color gradient of an active window's title bar.
		/// </summary>
		GradientActiveCaption = 0xc,
		
		/// <summary>
		/// Right side color in the color gradient of an inactive window's title bar.
		/// </summary>
		GradientInactiveCaption = 0xd,

		/// <summary>
		/// Grayed (disabled) text.
		/// </summary>
		GrayText = 0xe,

		/// <summary>
		/// Item(s) selected in a control.
		/// </summary>
		Highlight = 0xf,

		/// <summary>
		/// Text of item(s) selected in a control.
		/// </summary>
		HighlightText = 0x10,

		/// <summary>
		/// Color for a hyperlink or hot-tracked item.
		/// </summary>
		HotLight = 0x11,

		/// <summary>
		/// Inactive window border.
		/// </summary>
		InactiveBorder = 0x12,

		/// <summary>
		/// Inactive window caption.
		/// </summary>
		InactiveCaption = 0x13,

		/// <summary>
		/// Color of text in an inactive caption.
		/// </summary>
		InactiveCaptionText = 0x14,

		/// <summary>
		/// Background color for tooltip controls.
		/// </summary>
		InfoBk = 0x15,

		/// <summary>
		/// Text color for tooltip controls.
		/// </summary>
		InfoText = 0x16,

		/// <summary>
		/// Menu background color.
		/// </summary>
		Menu = 0x17,

		/// <summary>
		/// Background color for the menu bar when menus appear flat.
		/// </summary>
		MenuBar = 0x18,

		/// <summary>
		/// Highlight color for menu items when the menu appears as a flat menu.
		/// </summary>
		MenuHighlight = 0x19,

		/// <summary>
		/// Text color on menus.
		/// </summary>
		MenuText = 0x1A,

		/// <summary>
		/// Color of scroll bar gray area.
		/// </summary>
		ScrollBar = 0x1B,

		/// <summary>
		/// Window background.
		/// </summary>
		Window = 0x1C,

		/// <summary>
		/// Window frame.
		/// </summary>
		WindowFrame = 0x1D,

		/// <summary>
		/// Color of text in windows.
		/// </summary>
		WindowText = 0x1E,
	}
	#endregion

	#region TTableStyleType
	/// <summary>
	/// Specifies the type of table cell to set the specified table style element on.<br/>
	/// </summary>
	public enum TTableStyleType
	{
		/// <summary>The entire table.</summary>
		WholeTable = 0,

		/// <summary>The header row.</summary>
		HeaderRow = 1,

		/// <summary>The total row.</summary>
		TotalRow = 2,

		/// <summary>The first column of the table.</summary>
		FirstColumn = 3,

		/// <summary>The last column of the table.</summary>
		LastColumn = 4,

		/// <summary>First row stripe in the table.</summary>
		FirstRowStripe = 5,

		/// <summary>Second row stripe in the table.</summary>
		SecondRowStripe = 6,

		/// <summary>First column stripe in the table.</summary>
		FirstColumnStripe = 7,

		/// <summary>Second column stripe in the table.</summary>
		SecondColumnStripe = 8,

		/// <summary>First column in the table header row.</summary>
		FirstHeaderCell = 9,

		/// <summary>Last column in the table header row.</summary>
		LastHeaderCell = 10,

		/// <summary>First column in the table total row.</summary>
		FirstTotalCell = 11,

		/// <summary>Last column in the table total row.</summary>
		LastTotalCell = 12,

		/// <summary>First subtotal column in the table.</summary>
		FirstSubtotalColumn = 13,

		/// <summary>Second subtotal column in the table.</summary>
		SecondSubtotalColumn = 14,

		/// <summary>Third subtotal column in the table.</summary>
		ThirdSubtotalColumn = 15,

		/// <summary>First subtotal row in the table.</summary>
		FirstSubtotalRow = 16,

		/// <summary>Second subtotal row in the table.</summary>
		SecondSubtotalRow = 17,

		/// <summary>Third subtotal row in the table.</summary>
		ThirdSubtotalRow = 18,

		/// <summary>Row containing blank cells in the table.</summary>
		BlankRow = 19,

		/// <summary>First column in the table that contains column headings.</summary>
		FirstColumnSubheading = 20,

		/// <summary>Second column in the table that contains column headings.</summary>
		SecondColumnSubheading = 21,

		/// <summary>Third column in the table that contains column headings.</summary>
		ThirdColumnSubheading = 22,

		/// <summary>First row in the table that contains row headings.</summary>
		FirstRowSubheading = 23,

		/// <summary>Second row in the table that contains row headings.</summary>
		SecondRowSubheading = 24,

		/// <summary>Third row in the table that contains row headings.</summary>
		ThirdRowSubheading = 25,

		/// <summary>First row in the summary block of the table that contains labels for the corresponding Text pages.</summary>
		PageFieldLabels = 26,

		/// <summary>First row in the summary block of the table that contains values for the corresponding Text pages.</summary>
		PageFieldValues = 27,
	}
	#endregion

	#region TTagType
	/// <summary>
	/// Kind of element being tagged when PDF output is tagged for accessibility. Values are
	/// compared by number, so the order must stay as it is.
	/// </summary>
	internal enum TTagType
	{
		Figure = 0,
		Header = 1,
		Footer = 2,
		ShapeText = 3,
		Chart = 4,
		/// <summary>
		/// Three header variants: rows only, columns only, or both at once.
		/// </summary>
		HeaderRows = 5,
		HeaderCols = 6,
		HeaderRowsAndCols = 7,
	}
	#endregion

	#region TTargetMode
	/// <summary>
	/// Whether a link target lies inside the package or outside it.
	/// </summary>
	internal enum TTargetMode
	{
		Internal = 0,
		External = 1,
	}
	#endregion

	#region TTextHorzOverflow
	/// <summary>
	/// Determines how text will behave when it is wider than its cell.
	/// </summary>
	public enum TTextHorzOverflow
	{
		/// <summary>
		/// Text is overflown to the neighbouring cells.
		/// </summary>
		Overflow = 0,

		/// <summary>
		/// Text is clipped on the cell.
		/// </summary>
		Clip = 1,
	}
	#endregion

	#region TTextRotation
	/// <summary>
	/// Determines the rotation of the text in a cell.
	/// </summary>
	public enum TTextRotation
	{
		/// <summary>
		/// Text is drawn normally, left to right.
		/// </summary>
		Normal = 0,

		/// <summary>
		/// Text is rotated 90 degrees.
		/// </summary>
		Rotated90Degrees = 1,

		/// <summary>
		/// Text is rotated -90 degrees.
		/// </summary>
		RotatedMinus90Degrees = 2,

		/// <summary>
		/// Text is rotated and stacked letter by letter.
		/// </summary>
		Vertical = 3,
	}
	#endregion


	#region TTotalsRowFunction
	/// <summary>
	/// Function used to aggregate the values in the totals row of a table.
	/// </summary>
	public enum TTotalsRowFunction
	{
		/// <summary>No function</summary>
		None = 0,

		/// <summary>Totals aggregated as a sum of values.</summary>
		Sum = 1,

		/// <summary>Totals aggregated as the minimum value.</summary>
		Min	= 2,

		/// <summary>Totals aggregated as the maximum value.</summary>
		Max = 3,

		/// <summary>Totals aggregated as the average of values.</summary>
		Average = 4,

		/// <summary>Totals aggregated as the count of values.</summary>
		Count = 5,

		/// <summary>Totals aggregated as the count of values that are numbers.</summary>
		CountNums = 6,

		/// <summary>Totals aggregated by the standard deviation function.</summary>
		StdDev = 7,

		/// <summary>Totals aggregated by the variance function.</summary>
		Variance = 8,

		/// <summary>Totals not aggregated by any function and displaying a custom function in the cell.</summary>
		Custom = 9,
	}
	#endregion

	#region TTimePeriod
	/// <summary>
	/// Indicates the rule to apply to a dynamic filter.
	/// </summary>
	public enum TTimePeriod
	{
		/// <summary>
		/// Specifies that filter rows that are dated today.
		/// </summary>
		Today = 0,

		/// <summary>
		/// Specifies that filter rows that are dated yesterday.
		/// </summary>
		Yesterday = 1,

		/// <summary>
		/// Specifies that filter rows that are dated tomorrow.
		/// </summary>
		Tomorrow = 2,

		/// <summary>
		/// Specifies that filter rows that are dated within the last 7 days.
		/// </summary>
		Last7Days = 3,

		/// <summary>
		/// Specifies that filter rows that are dated within this month.
		/// </summary>
		ThisMonth = 4,

		/// <summary>
		/// Specifies that filter rows that are dated last month.
		/// </summary>
		LastMonth = 5,

		/// <summary>
		/// Specifies that filter rows that are dated next month.
		/// </summary>
		NextMonth = 6,

		/// <summary>
		/// Specifies that filter rows that are dated this week.
		/// </summary>
		ThisWeek = 7,

		/// <summary>
		/// Specifies that filter rows that are dated last week.
		/// </summary>
		LastWeek = 8,

		/// <summary>
		/// Specifies that filter rows that are dated next week.
		/// </summary>
		NextWeek = 9,
	}
	#endregion

	#region TTextVertOverflow
	/// <summary>
	/// Determines how text that is rotated vertically will behave when not entirely visible on a cell.
	/// </summary>
	public enum TTextVertOverflow
	{
		/// <summary>
		/// Text is overflown to the top or bottom cells.
		/// </summary>
		Overflow = 0,

		/// <summary>
		/// Text is clipped on the column.
		/// </summary>
		Clip = 1,

		/// <summary>
		/// The end of the text is shown as "...".
		/// </summary>
		Ellipsis = 2,
	}
	#endregion

	#region TTextVerticalType
	/// <summary>
	/// Vertical text layouts for shape text, kept as internal numbers; the numeric order must stay
	/// fixed wherever values are cast to and from int.
	/// </summary>
	internal enum TTextVerticalType
	{
		Horz = 0,
		Vert = 1,
		Vert270 = 2,
		WordArtVert = 3,
		EaVert = 4,
		MongolianVert = 5,
		WordArtVertRtl = 6,
	}
	#endregion

	#region TTickType
	/// <summary>
	/// Specifies how the tick should be placed.
	/// </summary>
	public enum TTickType
	{
		/// <summary>
		/// No tick.
		/// </summary>
		None = 0x0,

		/// <summary>
		/// The tick should be inside the plot area.
		/// </summary>
		Inside = 0x1,

		/// <summary>
		/// The tick should be outside the plot area.
		/// </summary>
		Outside = 0x2,

		/// <summary>
		/// The tick should cross the plot area.
		/// </summary>
		Cross = 0x3,
	}
	#endregion

	#region TTokenType
	/// <summary>
	/// Type of a token in a formula.
	/// </summary>
	public enum TTokenType
	{
		/// <summary>
		/// Public token kinds; callers may switch on these numbers, so existing values must not
		/// change.
		/// </summary>
		CellAddress	 = 0,
		RelativeCellAddress = 1,
		CellRange	 = 2,
		RelativeCellRange = 3,
		FunctionToken = 4,
		OperatorToken = 5,
		RangeOp = 6,
		Whitespace = 7,
		Parenthesis = 8,
		Name	= 9,
		Data = 10,
		DataArray = 11,
		MissingArgument = 12,
		ReferenceError = 13,
		StructuredReference = 14,
		LambdaCallName = 15,
		LambdaParameterReference = 16,
		LambdaParameterDefinition = 17,
		/// <summary>
		/// Has no explicit value, so the compiler makes it 18, one more than the member above.
		/// Adding a member before it would shift this number.
		/// </summary>
		Unsupported,
	}
	#endregion

	#region TTokenWhitespace
	/// <summary>
	/// Character used as whitespace in a formula token.
	/// </summary>
	public enum TTokenWhitespaceCharacter
	{
		/// <summary>
		/// 0x20
		/// </summary>
		Space = 0X0,

		/// <summary>
		/// 0x0a
		/// </summary>
		LineFeed = 0X1,
	}
	#endregion

	#region TTokenWhitespacePosition
	/// <summary>
	/// Position of the whitespace in a formula token.
	/// </summary>
	public enum TTokenWhitespacePosition
	{
		/// <summary>
		/// Whitespace appears before the token.
		/// </summary>
		BeforeToken = 0x0,

		/// <summary>
		/// Whitespace appears before an open parenthesis.
		/// </summary>
		BeforeOpenParenthesis = 0x1,

		/// <summary>
		/// Whitespace appears before a closing parenthesis.
		/// </summary>
		BeforeClosingParenthesis = 0x2,
	}
	#endregion

	#region TUIDashStyle
	/// <summary>
	/// Types of lines, based on .NET DashStyle enum.
	/// </summary>
	public enum TUIDashStyle
	{
		/// <summary>
		/// Members are numbered to match the order used when mapping to the platform dash style;
		/// renumbering breaks that mapping.
		/// </summary>
		Solid = 0,
		Dot = 1,
		SmallDash = 2,
		Dash = 3,
		DashDot = 4,
		LongDash = 5,
		LongDashDot = 6,
		LongDashDotDot = 7
	}
	#endregion

	#region UIFontStyle
	/// <summary>
	/// UI independent style of font.
	/// </summary>
	[Flags]
	public enum TUIFontStyle
	{
		/// <summary>
		/// Not bold, not italic.
		/// </summary>
		Regular = 0,
		/// <summary>
		/// Font is bold.
		/// </summary>
		Bold = 1,
		/// <summary>
		/// Font is italic
		/// </summary>
		Italic = 2,
	}
	#endregion

	#region TUIHatchAction
	/// <summary>
	/// Attribute keeps this internal enum from being removed or renamed by build tools that strip
	/// unused members.
	/// </summary>
	[Keep]
	internal enum TUIHatchAction
	{
		/// <summary>
		/// Hatch drawing step: fill a rectangle or draw a line.
		/// </summary>
		Rectangle = 0,
		Line = 1,
	}
	#endregion
	
	#region UIStrikeout
	/// <summary>
	/// Determines striketrough.
	/// </summary>
	public enum TUIStrikeout
	{
		/// <summary>
		/// No strikethrough.
		/// </summary>
		None = 0,
		/// <summary>
		/// Single strikethrough.
		/// </summary>
		Single = 1
	}
	#endregion

	#region UIUnderline
	/// <summary>
	/// Styles for underlined text based on .NET GraphicsUnderlineStyle.
	/// </summary>
	public enum TUIUnderline
	{
		/// <summary>
		/// Same numbering as the underline style used when drawing; Double is the only value above
		/// Single.
		/// </summary>
		None = 0,
		Single = 1,
		Double = 2
	}
	#endregion

	#region TUnsupportedFormulaErrorType
	/// <summary>
	/// Type of unsupported and error formulas in a file.
	/// </summary>
	public enum TUnsupportedFormulaErrorType
	{
		/// <summary>
		/// The formula is too complex to be evaluated.
		/// </summary>
		FormulaTooComplex,

		/// <summary>
		/// The formula uses a function that is not defined.
		/// </summary>
		MissingFunction,

		/// <summary>
		/// Token is a function that is valid in Excel, but the parser has not implemented it yet.
		/// </summary>
		FunctionalityNotImplemented,

		/// <summary>
		/// Error because of Circular Reference.
		/// </summary>
		CircularReference,

		/// <summary>
		/// External reference.
		/// </summary>
		ExternalReference,
	}
	#endregion

	#region TUserDefinedFunctionScope
	/// <summary>
	/// Used to know the scope of a user defined function. <seealso cref="TUserDefinedFunctionLocation"/>
	/// </summary>
	public enum TUserDefinedFunctionScope
	{
		/// <summary>
		/// The function is global for the workbook.
		/// </summary>
		Global,

		/// <summary>
		/// The function is local for a worksheet. This is the case of functions prefixed with the worksheet name (ie. Sheet1!Function1()).
		/// </summary>
		Local,
	}
	#endregion

	#region TUserDefinedFunctionLocation
	/// <summary>
	/// Used to know the location of a user defined function. <seealso cref="TUserDefinedFunctionScope"/>
	/// </summary>
	public enum TUserDefinedFunctionLocation
	{
		/// <summary>
		/// The function is defined outside the current file.
		/// </summary>
		External,

		/// <summary>
		/// The function is defined in the current file.
		/// </summary>
		Internal,
	}
	#endregion

	#region TVFlxAlignment
	/// <summary>
	/// Vertical cell alignment. The lower-case member names are used as they are, and the numbers 0
	/// to 4 must stay stable for stored values.
	/// </summary>
	public enum TVFlxAlignment
	{
		top = 0,
		center = 1,
		bottom = 2,
		justify = 3,
		distributed = 4
	}
	#endregion

	#region TValueAxisOptions
	/// <summary>
	/// Represent the properties of a value axis diferent than its coordinates.
	/// </summary>
	[Flags]
	public enum TValueAxisOptions
	{
		/// <summary>
		/// None of the options is selected.
		/// </summary>
		None = 0x00,

		/// <summary>
		/// The axis min its automatically calculated.
		/// </summary>
		AutoMin = 1,

		/// <summary>
		/// The axis max its automatically calculated.
		/// </summary>
		AutoMax = 2,

		/// <summary>
		/// The axis major unit its automatically calculated.
		/// </summary>
		AutoMajor = 4,

		/// <summary>
		/// The axis minor unit its automatically calculated.
		/// </summary>
		AutoMinor = 8,

		/// <summary>
		/// The axis cross is automatically calculated out of the axis x.
		/// </summary>
		AutoCross = 16,

		/// <summary>
		/// The values in the axis are shown in logarithmic scale.
		/// </summary>
		LogScale = 32,

		/// <summary>
		/// The axis is reversed.
		/// </summary>
		Reverse = 64,

		/// <summary>
		/// The axis crosses at the maximum value.
		/// </summary>
		MaxCross = 128
	}
	#endregion

	#region TValueSign
	/// <summary>
	/// Which values a rule applies to: below zero, above zero, or all values, with All set between
	/// the two.
	/// </summary>
	internal enum TValueSign
	{
		Negative = 0,
		All = 1,
		Positive = 2,
	}
	#endregion

	#region TValuesAndAddress
	/// <summary>
	/// A block of values together with the two corner addresses of the range it came from. Values
	/// is expected to match the size of that range.
	/// </summary>
	internal struct TValuesAndAddress
	{
		public object[,] Values;
		public TAddress Adr1;
		public TAddress Adr2;
	}
	#endregion

	#region TXlsBiffVersion
	/// <summary>
	/// Wich BIFF version will be used to save the file.<br/>
	/// Only available for <see cref="XlsFile">XlsFile</see>.
	/// </summary>
	public enum TXlsBiffVersion
	{
		/// <summary>
		/// Excel 1997-2007 format. After this version Excel started using new Excel 2007 file format.
		/// </summary>
		Excel2007,
		
		/// <summary>
		/// Excel 1997-2003 format.
		/// </summary>
		Excel2003, 
	};

	#endregion

	#region TXlsImgType
	/// <summary>
	/// One of the supported types of images in a xlsx file.
	/// </summary>
	public enum TXlsImgType
	{
		/// <summary>
		/// An EMF image.
		/// </summary>
		Emf, 
		
		/// <summary>
		/// A WMF image.
		/// </summary>
		Wmf, 

		/// <summary>
		/// A JPEG image.
		/// </summary>
		Jpeg, 

		/// <summary>
		/// A PNG image.
		/// </summary>
		Png, 

		/// <summary>
		/// A BMP image.
		/// </summary>
		Bmp, 
		
		/// <summary>
		/// Macintosh picture format.
		/// </summary>
		Pict,

		/// <summary>
		/// TIFF Image. 
		/// </summary>
		Tiff,

		/// <summary>
		/// GIF Image.
		/// </summary>
		Gif,

		/// <summary>
		/// SVG (Scalable vector graphics) image.
		/// </summary>
		Svg,

		/// <summary>
		/// An unknown image format.
		/// </summary>
		Unknown
	}
	#endregion

	#region TZip64ExtraField
	/// <summary>
	/// 64-bit sizes and offset read from or written to a ZIP64 extra field, used when a 32-bit
	/// field cannot hold the value.
	/// </summary>
	internal struct TZip64ExtraField
	{
		public long UncompressedSize;
		public long CompressedSize;
		public long RelativeOffsetOfLocalHeader;
	}
	#endregion

	#region TZippyFileInfo
	/// <summary>
	/// Stores information about compression of a file in a Zippy stream.
	/// </summary>
	public struct TZippyFileInfo
	{
		/// <summary>
		/// The name of the file in the package.
		/// </summary>
		public string FileName;

		/// <summary>
		/// The compression mode used to store the file.
		/// </summary>
		public TCompressionMode CompressionMode;

		/// <summary>
		/// The date in the Zippy header.
		/// </summary>
		public DateTime FileDateTime;

		/// <summary>
		/// The uncompressed size of the file.
		/// </summary>
		public long UncompressedSize;

		/// <summary>
		/// The compressed size in the Zippy container.
		/// </summary>
		public long CompressedSize;

		/// <summary>
		/// Checksum of the uncompressed data; internal only, so public callers see sizes and names
		/// but not the CRC.
		/// </summary>
		internal uint CRC;
	};
	#endregion

	#region Virtual cell delegates
	/// <summary>
	/// A method that receives a <see cref="VirtualCellEndReadingEventArgs"/> event.
	/// </summary>
	public delegate void VirtualCellEndReadingEventHandler(object sender, VirtualCellEndReadingEventArgs e);

	/// <summary>
	/// A method that receives a <see cref="VirtualCellReadEventArgs"/> event.
	/// </summary>
	public delegate void VirtualCellReadEventHandler(object sender, VirtualCellReadEventArgs e);

	/// <summary>
	/// A method that receives a <see cref="VirtualCellStartReadingEventArgs"/> event.
	/// </summary>
	public delegate void VirtualCellStartReadingEventHandler(object sender, VirtualCellStartReadingEventArgs e);
	#endregion
}
