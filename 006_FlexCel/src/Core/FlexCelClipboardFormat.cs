namespace FlexCel.Core
{
	/// <summary>
	/// Specifies a format used when copying to or pasting from the clipboard.
	/// </summary>
	public enum FlexCelClipboardFormat
	{
		/// <summary>
		/// Plain text.
		/// </summary>
		Text = 0,

		/// <summary>
		/// Native spreadsheet format.
		/// </summary>
		Xls = 1,

		/// <summary>
		/// Html.
		/// </summary>
		Html = 2,
	}
}
