namespace FlexCel.Core
{
	/// <summary>
	/// Specifies an error that can happen when adding conditional formats.
	/// </summary>
	public enum CondFmtError
	{
		/// <summary>
		/// No error happened.
		/// </summary>
		NoError,
		/// <summary>
		/// NullRange was used.
		/// </summary>
		NullRange,
		/// <summary>
		/// NullRules was used.
		/// </summary>
		NullRules,
		/// <summary>
		/// Top row cant be less than 0.
		/// </summary>
		TopLessThan0,
		/// <summary>
		/// Bottom row cant be bigger than 65535 in .xls or 1048576 in .xlsx.
		/// </summary>
		BottomMoreThanMax,
		/// <summary>
		/// Bottom row cant be less than Top row.
		/// </summary>
		BottomLessThanTop,
		/// <summary>
		/// Left column cant be less than 0.
		/// </summary>
		LeftLessThan0,
		/// <summary>
		/// Right column cant be bigger than 255 in .xls or 16383 in .xlsx.
		/// </summary>
		RightMoreThanMax,
		/// <summary>
		/// Right column cant be less than Left column.
		/// </summary>
		RightLessThanLeft,
		/// <summary>
		/// Priority must be bigger than 0.
		/// </summary>
		PriorityMustBeBiggerThanZero,
		/// <summary>
		/// The IconSet must have exactly getIconCount() - 1 values.
		/// </summary>
		IconSetMustHaveIconCountLess1Values,
		/// <summary>
		/// Iconset.None must not have a value.
		/// </summary>
		IconSetCantBeNone,
		/// <summary>
		/// TheColorSCale must have at least 2 colors.
		/// </summary>
		ColorScalesMustHaveAtLeast2Values,
		/// <summary>
		/// The number of colors and values in a ColorScale must be the same. 
		/// </summary>
		ColorScalesMustHaveTheSameNumberOfValuesAndColors,
	}
}
