/*
 * Keeps external sheet data in a list indexed by sheet id, creating each sheet's entry only when
 * it is first requested.
 */
using System.Collections.Generic;

namespace FlexCel.XlsAdapter
{
	

	#region TSheetDataSet
	internal class TSheetDataSet
	{
		private readonly List<TExternalSheetData> Sheets = new List<TExternalSheetData>();

		public TSheetDataSet()
		{
		}

		internal TExternalSheetData GetSheet(int sheetId)
		{
			// Ids outside 0 to 0x7FFF return null. Otherwise the list grows with null slots up to
			// the id, so GetSheet(3) on an empty list adds four slots and fills slot 3.
			if (sheetId < 0 || sheetId > 0x7FFF) return null;

			for (int i = Sheets.Count; i <= sheetId; i++)
				{
					Sheets.Add(null);
				}
			if (Sheets[sheetId] == null) Sheets[sheetId] = new TExternalSheetData();
			return Sheets[sheetId];
		}

		public TSheetDataSet Clone(TSheetInfo SheetInfo)
		{
			TSheetDataSet sheetData = new TSheetDataSet();
			for (int i = 0; i < Sheets.Count; i++)
				{
					// Null slots stay null, so sheet ids keep the same positions in the copy.
					sheetData.Sheets.Add(Sheets[i] == null ? null : Sheets[i].Clone(SheetInfo));
				}
			return sheetData;
		}
	}
	#endregion
}
