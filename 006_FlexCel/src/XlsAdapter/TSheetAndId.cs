/*
 * Holds a TSheet together with an integer sheet id as a single value.
 */
namespace FlexCel.XlsAdapter
{
	internal struct TSheetAndId
	{
		public TSheet Sheet;
		public int SheetId;

		/// <summary>
		/// Stores both arguments unchanged, with no null or range checks.
		/// </summary>
		public TSheetAndId(TSheet aSheet, int aSheetId)
		{
			Sheet = aSheet;
			SheetId = aSheetId;
		}
	}

}
