/*
 * Bundles three boolean settings, about 1904 dates, saving numbers as dates and converting indexed
 * colors to RGB, into one value set by its constructor.
 */
namespace FlexCel.XlsAdapter
{
	internal struct TXlsxSaveData
	{
		public bool Dates1904;
		public bool SaveNumbersAsDates;
		public bool ConvertIndexedColorsToRGB;

		public TXlsxSaveData(bool aDates1904, bool aSaveNumbersAsDates, bool aConvertIndexedColorsToRGB)
		{
			Dates1904 = aDates1904;
			SaveNumbersAsDates = aSaveNumbersAsDates;
			ConvertIndexedColorsToRGB = aConvertIndexedColorsToRGB;
		}
	}
}
