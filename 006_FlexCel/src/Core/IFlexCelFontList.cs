using System.Drawing.Imaging;


namespace FlexCel.Core
{
	#region IFlexCelFontList

	/// <summary>Provides access to the fonts of a generic drawing engine.</summary>
	public interface IFlexCelFontList
	{

		/// <summary>Returns the font that has the specified index as a <see cref="TFlxFont"/>.</summary>
		/// <param name="fontIndex">The index of the font in the list.</param>
		/// <returns>The font.</returns>
		TFlxFont GetFont(int fontIndex);

		/// <summary>Returns the number of fonts in the list.</summary>
		int FontCount{get;}

		/// <summary>
		/// Adds a font to the list of fonts.
		/// </summary>
		/// <param name="aFont">The font to add.</param>
		/// <returns>The font index.</returns>
		int AddFont(TFlxFont aFont);
	}
	#endregion
}
