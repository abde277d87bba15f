/*
 * Stores the cells of one external sheet keyed by row and column. Add overwrites any cell already
 * at that position, and Clone copies each cell through TBaseRecord.Clone using the given sheet
 * info.
 */
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	

	#region TExternalSheetData
	internal class TExternalSheetData
	{
		private readonly Dictionary<TCellRowAndCol, TCellRecord> Data = new Dictionary<TCellRowAndCol, TCellRecord>();

		public TExternalSheetData()
		{
		}

		internal void Add(int row, int col, TCellRecord Cell)
		{
			Data[new TCellRowAndCol(row, col)] = Cell;
		}

		public TExternalSheetData Clone(TSheetInfo SheetInfo)
		{
			var externSheet = new TExternalSheetData();
			foreach (var rc in Data.Keys)
			{
				externSheet.Add(rc.Row, rc.Col, (TCellRecord)TBaseRecord.Clone(Data[rc], SheetInfo));
			}
			return externSheet;
		}
	}
	#endregion
}
