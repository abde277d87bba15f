/*
 * Represents one sheet's structure element, which may own a table. Pages add object id ranges and
 * rows to it. Save writes the table first, if there is one. It then writes the sheet element,
 * whose K lists the table ids followed by every recorded range, tagged by sheet type.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using FlexCel.Core;

namespace FlexCel.Pdf
{
	internal struct TObjIdRange
	{
		public readonly int FirstObjId;
		public readonly int Count;
		public TObjIdRange(int aFirstObjId, int aCount)
		{
			FirstObjId = aFirstObjId;
			Count = aCount;
		}
	}

	internal class TTaggedWorksheet
	{
		public readonly int ObjId;

        public List<TObjIdRange> Ids = new List<TObjIdRange>();

		private readonly TTaggedTable Table;
		private readonly TSheetType SheetType;

		internal TTaggedWorksheet(int aObjId, int aTableId, int aTableCount, int RowId, int RowCount, bool aLimitArrays, TSheetType aSheetType)
		{
			ObjId = aObjId;
			SheetType = aSheetType;
			// Table exists only for a positive table id. RowObjId reads Table, and TTaggedPage
			// calls it only after checking IsTable.
			if (aTableId > 0) Table = new TTaggedTable(aTableId, aTableCount, RowId, RowCount, aLimitArrays);
		}

		internal void AddObjIdRange(TObjIdRange rng)
		{
			Ids.Add(rng);
		}

		internal void Save(int WorkbookId, IPdfTagger tagger)
		{
			if (Table != null) Table.Save(ObjId, tagger);
			tagger.AddStructTag(ObjId, WorkbookId, ObjIdList(), GetSheetTag(), null);
		}

		private string GetSheetTag()
		{
			switch (SheetType)
			{
				case TSheetType.Worksheet:
					return "Part";
				case TSheetType.Chart:
					return "Sect";
				case TSheetType.DialogSheet:
					return "Form";
				case TSheetType.MacroSheet:
				default:
					return "NonStruct";
			}
		}

		/// <summary>
		/// Yields the table ids first, then each range in the order it was added.
		/// </summary>
		IEnumerable<int> ObjIdList()
		{
			if (Table != null)
			{
				for (int i = 0; i < Table.TableCount; i++)
				{
					yield return Table.FirstTableId + i;
				}
			}
			foreach (TObjIdRange rng in Ids)
			{
				for (int j = 0; j < rng.Count; j++)
				{
					yield return rng.FirstObjId + j;
				}
			}
		}

		internal int RowObjId()
		{
			return Table.RowId;
		}

		internal void AddRow(int FirstCellId, int row, int cellsInRow)
		{
			// Rows with no cells, and rows on sheets without a table, are ignored.
			if (cellsInRow == 0 || Table == null)
            { }
			else Table.AddRow(FirstCellId, row, cellsInRow);
		}

		public bool IsTable
		{
			get { return Table != null; }
		}
	}
}
