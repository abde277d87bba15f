/*
 * Keeps chart cells grouped in one record list per row, creating empty row lists on demand, and
 * can remove one series from every row.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// For Charts.
	/// </summary>
	internal class TChartCellList: TBaseRowColList
	{
		public TChartCellList():base()
		{
		}

		protected override TBaseRowColRecordList CreateRecord(int Capacity)
		{
			return new TChartCellRecordList();
		}

		internal void AddRecord(TCell aCell, int aRow)
		{
			// Missing rows up to aRow get empty lists first; with Count 2 and aRow 4, lists for
			// rows 2, 3 and 4 are added.
			for (int i = Count; i <= aRow; i++)
			{
				FList.Add(CreateRecord(LastRowCapacity(i)));
			}

			FList[aRow].Add(aCell);
		}

		internal void DeleteSeries(int index)
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				TBaseRowColRecordList rl = this[i];

				int count;
				if (rl.Find(index, out count))
				{
					rl.RemoveAt(count);
				}

				// Each entry from the position Find reported onward goes through DecCol.
				for (int j = rl.Count - 1; j >= count; j--)
				{
					rl.DecCol(j);
				}
			}
		}

	}
}
