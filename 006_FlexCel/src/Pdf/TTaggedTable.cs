using System.Collections.Generic;

#if FullyManaged
using FlexCel.Export.PdfTagger;
#else
using FlexCel.Core;
#endif


namespace FlexCel.Pdf
{
	#region TTaggedTable
	internal class TTaggedTable
	{
		public readonly int FirstTableId;
		public readonly int TableCount;
		public readonly int RowId;
		readonly private List<TObjIdRange>[] Rows;
		public readonly int MaxRowsInTable;


		public TTaggedTable(int aFirstTableId, int aTableCount, int aRowId, int aRowCount, bool aLimitArrays)
		{
			FirstTableId = aFirstTableId;
			TableCount = aTableCount;
			RowId = aRowId;
			Rows = new List<TObjIdRange>[aRowCount];
			MaxRowsInTable = GetMaxRowsInTable(aLimitArrays);
		}

		internal void Save(int WorksheetObjId, IPdfTagger tagger)
		{
            int RowCount = CalcRowCount();
            for (int i = 0; i < RowCount; i++)
            {
                tagger.AddStructTag(RowId + i, FirstTableId + i / MaxRowsInTable, GetCells(i), "TR", null);
            }
			
            for (int table = 0; table < TableCount; table++)
            {
                tagger.AddStructTag(FirstTableId + table, WorksheetObjId, GetRows(RowCount, table), "Table", null);
            }
		}

		private int CalcRowCount()
		{
			return Rows.Length;
		}

		private IEnumerable<int> GetCells(int row)
		{
			List<TObjIdRange> rr = Rows[row];
            if (rr == null) yield break;
			foreach (TObjIdRange r in rr)
			{
				for (int i = 0; i < r.Count; i++)
				{
					yield return r.FirstObjId + i;
				}
			}
		}

        private IEnumerable<int> GetRows(int RowCount, int table)
        {
            int MaxRow = (table + 1) * MaxRowsInTable;
            if (MaxRow > RowCount) MaxRow = RowCount;

            for (int i = table * MaxRowsInTable; i < MaxRow; i++)
            {
                yield return RowId + i;
            }
        }


		internal void AddRow(int FirstCellId, int row, int cellsInRow)
		{
			if (Rows[row - 1] == null) Rows[row - 1] = new List<TObjIdRange>();
			Rows[row - 1].Add(new TObjIdRange(FirstCellId, cellsInRow));
		}

		/// <summary>
		/// Gets the maximum number of rows that will be in every table.
		/// </summary>
		/// <param name="LimitArrays">Set to true to limit the size of arrays.</param>
		/// <returns>MaxRowsInTable.</returns>
		internal static int GetMaxRowsInTable(bool LimitArrays)
		{
			if (LimitArrays) return 8191; //Most elements a PDF array may hold.
			return int.MaxValue; //Infinite
		}
	}
	#endregion
}
