using System;

namespace FlexCel.Core
{
	/// <summary>Represents an interface that can handle colors on a format.</summary>
	public interface IFlexCelPalette
	{
		#region Theme
		/// <summary>Finds the nearest theme color for a UIColor, a given value and retrieves the tint in tint (but not lum mod and lum off).</summary>
		/// <param name="value">The UIColor to search.</param>
		/// <param name="tint">A <see cref="double"/> containing the tint of the cell. The tint can be used to change the output color to display a lighter or darker colors.</param>
		/// <returns>A Theme Color.</returns>
		TThemeColor NearestColorTheme(TUIColor value, out double tint);

		/// <summary>Returns the nearest XF index for a particular color.</summary>
		/// <param name="value">Color to search for.</param>
		/// <returns>XF Index nearest to color.</returns>
		int NearestColorIndex(TUIColor value);

		/// <summary>
		/// Returns the color of a particular theme color. 
		/// </summary>
		/// <param name="themeColor">The theme color to retrieve.</param>
		/// <returns>The color assigned to the theme color.</returns>
		TDrawingColor GetColorTheme(TThemeColor themeColor);

		#endregion


		/// <summary>Returns the TUIColor at the specified index.</summary>
		/// <param name="index">The color index</param>
		/// <returns>Color at index</returns>
		TUIColor GetColorPalette(int index);

		/// <summary>
		/// Checks if the palette contains some color, and tries to add it otherwise.
		/// </summary>
		/// <param name="value">Color to search</param>
		/// <returns>True if color added or found on the palette.</returns>
		bool PaletteContainsColor(TExcelColor value);

		/// <summary>Number of colors in the palette.</summary>
		int ColorPaletteCount {get;}

		/// <summary>
		/// A deep copy of the Theme on this file. Only used in XLSX.
		/// </summary>
		/// <returns>A deep copy of Theme1.</returns>
		[Owner]
		TTheme GetTheme();

		/// <summary>
		/// The Theme on this file, without copying it. Only used in XLSX.
		/// </summary>
		/// <returns>The theme of the file.</returns>
		[ConstReturn]
		TTheme GetThemeNoClone();

		/// <summary>Used to check if a saved color in a InSheetColor index is still valid.</summary>
		/// <returns>The current version of the palette.</returns>
		int GetColorPaletteVersion();

	}
}
