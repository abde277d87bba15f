using FlexCel.Core;
using FlexCel.XlsAdapter;

namespace FlexCel.Report
{
	/// <summary>
	/// Defines what properties will be considered when auto formatting a range.
	/// </summary>
	/// <remarks>
	/// Only apply format one property at a time if you want to use just that property, otherwise the other
	/// values may be reset.
	/// </remarks>
	public enum ApplyFormatTagEnum
	{
		/// <summary>
		/// All properties will be considered from source range.
		/// </summary>
		All,

		/// <summary>
		/// Apply Format will format the border of the range.
		/// </summary>
		Border,

		/// <summary>
		/// Apply Format will format the border of the range.
		/// </summary>
		BorderLeft,

		/// <summary>
		/// Apply Format will format the border of the range.
		/// </summary>
		BorderRight,

		/// <summary>
		/// Apply Format will format the border of the range.
		/// </summary>
		BorderTop,

		/// <summary>
		/// Apply Format will format the border of the range.
		/// </summary>
		BorderBottom,

		/// <summary>
		/// Apply Format will format the exterior border of the range.
		/// </summary>
		BorderExterior,

		/// <summary>
		/// Apply Format will format the font of the range.
		/// </summary>
		Font,

		/// <summary>
		/// Apply Format will format the font family of the font in the range.
		/// </summary>
		FontFamily,

		/// <summary>
		/// Apply Format will format the size of the font in the range.
		/// </summary>
		FontSize,

		/// <summary>
		/// Apply Format will format the font color of the range.
		/// </summary>
		FontColor,

		/// <summary>
		/// Apply Format will format the font style of the range (bold, italic).
		/// </summary>
		FontStyle,

		/// <summary>
		/// Apply Format will format the font underline of the range.
		/// </summary>
		FontUnderline,

		/// <summary>
		/// Apply Format will format the numeric format of the range.
		/// </summary>
		NumericFormat,

		/// <summary>
		/// Apply Format will format the backgrounds of the range.
		/// </summary>
		Background,

		/// <summary>
		/// Apply Format will format the patterns of the range. A pattern is a graphic that acompanies the background.
		/// </summary>
		BackgroundPattern,

		/// <summary>
		/// Apply Format will format the colors of the range. Both colors of a BackgroundFill will be interpolated
		/// as the get to the target range.
		/// </summary>
		BackgroundColor,

		/// <summary>
		/// Apply Format will format the align of the range (left, center, etc).
		/// </summary>
		TextAlign,

		/// <summary>
		/// Apply Format will format the horizontal align of the text in the range (left, center, right, etc).
		/// </summary>
		TextAlignHoriz,

		/// <summary>
		/// Apply Format will format the vertical align of the text in the range (top, center, bottom).
		/// </summary>
		TextAlignVert,

		/// <summary>
		/// Apply Format will format the locked flag of the range.
		/// </summary>
		Locked,

		/// <summary>
		/// Apply Format will format the hidden flag of the range.
		/// </summary>
		Hidden,

		/// <summary>
		/// Apply Format will wrap text to multiple lines if there is not enough space in the cell to hold it.
		/// </summary>
		TextWrap,

		/// <summary>
		/// Apply Format will shrink the text if it does not fit in the cell.
		/// </summary>
		ShrinkToFit,

		/// <summary>
		/// Apply Format will rotate the text in the range.
		/// </summary>
		Rotation,

        /// <summary>
        /// Apply Format will indent the text in the range.
        /// </summary>
        TextIndent,
    }
   
}
