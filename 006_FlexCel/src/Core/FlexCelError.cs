namespace FlexCel.Core
{
	/// <summary>
	/// Specifies an error number that can be risen through the <see cref="FlexCelErrorEventHandler">FlexCelError</see> Event.
	/// </summary>
	public enum FlexCelError
	{
		/// <summary>
		/// Undefined.
		/// </summary>
		Undefined = 0,

		/// <summary>
		/// Too many page breaks.
		/// </summary>
		XlsTooManyPageBreaks = 0x0100, 

		/// <summary>
		/// Row Height too big
		/// </summary>
		RowHeightTooBig = 0x0101,

		/// <summary>
		/// The name of a named range is not valid
		/// </summary>
		XlsxInvalidName = 0x0102,

		/// <summary>
		/// The .xlsx file is missing a needed component
		/// </summary>
		XlsxMissingPart = 0x0103,


		/// <summary>Error rendering a meta file.</summary>
		RenderMetafile = 0x0200,

		/// <summary>Image in the Excel file is corrupt.</summary>
		RenderCorruptImage = 0x0201,

		/// <summary>Error drawing an image.</summary>
		RenderErrorDrawingImage = 0x0202,

		/// <summary>Error rendering the Excel file to the printer or a pdf file.</summary>
		RenderGenericPreview = 0x0203,


		/// <summary>Font wasn't found anywhere, so default font was used instead.</summary>
		PdfFontNotFound = 0x0300,

		/// <summary>A character was not found in the font.</summary>
		PdfGlyphNotInFont = 0x0301,

		/// <summary>A fallback font was used to render a character.</summary>
		PdfUsedFallbackFont = 0x0302,

		/// <summary>Bold or italics were simulated because the font doesn't have them.</summary>
		PdfFauxBoldOrItalics = 0x0303,

		/// <summary>Font in the font folder is corrupt, so default font was used instead.</summary>
		PdfCorruptFontInFontFolder = 0x0304,

		/// <summary>Font doesn't have license to be embedded, so default font was used instead.</summary>
		PdfFontLicenseDoesntAllowEmbedding = 0x0305,


		/// <summary>Can not save a Html file because of a sharing violation.</summary>
		HtmlSaveSharingViolation = 0x0400,

		/// <summary>Can not download an Url.</summary>
		MalformedUrl = 0x0500,

		/// <summary>The name of a named range is not valid, and it can not be fixed.</summary>
		RecoveryInvalidName = 0x600,

		/// <summary>The tokens in a formula are not valid, and it can not be fixed.</summary>
		RecoveryInvalidFormulaTokens = 0x0601,

		/// <summary>The file format is not valid, and it can not be fixed.</summary>
		RecoveryInvalidFormat = 0x0602,
	}
}
