using System;


namespace FlexCel.Core
{
	/// <summary>
	/// Holds the delegates used to turn fonts and colors into cross-platform drawing objects.
	/// </summary>
	[Keep]
	internal class TUIInfo
	{
		///<summary>Delegate to turn a font into a cross-platform font.</summary>
		public Func<TFlxFont, TUIFont> GetUIFont;

		///<summary>Delegate to turn an Underline option into a cross-platform TextDecoration option.</summary>
		public Func<TFlxFont, TUITextDecoration> GetUITextDecoration;

		///<summary>Delegate to do fixes to the font output position and styles. It may be used for example
		///to do faux bold or italic</summary>
		public Func<TUIFont, TFlxFontStyles, double> GetY;

		///<summary>Delegate to return a cross-platform color from an ExcelColor.</summary>
		public Func<TExcelColor, TUIColor> GetUIColor;

		///<summary>Creates an instance of <see cref="TUIInfo"/></summary>
		public TUIInfo(Func<TFlxFont, TUIFont> aGetUIFont, Func<TFlxFont, TUITextDecoration> aGetUITextDecoration, Func<TUIFont, TFlxFontStyles, double> aGetY, Func<TExcelColor, TUIColor> aGetUIColor)
		{
			// The delegates are stored as given, with no null check. A null one only fails, with a
			// NullReferenceException, when that field is invoked.
			GetUIFont = aGetUIFont;
			GetUITextDecoration = aGetUITextDecoration;
			GetY = aGetY;
			GetUIColor = aGetUIColor;
		}
	}
}
