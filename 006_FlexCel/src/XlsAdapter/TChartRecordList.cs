/*
 * Keeps a TChartCache of AI and series records in step with the list's contents. OnAdd registers
 * those records and OnDelete unregisters them. The Arrange, Clear and Update methods only pass
 * range, sheet and table changes on to that cache. The parameterless constructor creates a new
 * cache; the other constructor shares a master cache, and CreateNewInstance uses it so nested
 * lists feed one cache.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal class TChartRecordList: TChartBaseRecordList
	{
		private readonly TChartCache Cache;
		internal TChartRecordList()
		{
			Cache = new TChartCache(new TChartAIRecordCache(), new TChartSeriesRecordCache());
		}

		internal TChartRecordList(TBaseChartCache MasterCache)
		{
			// MasterCache must actually be a TChartCache, or this cast throws
			// InvalidCastException.
			Cache = (TChartCache) MasterCache;
		}

		internal override TChartBaseRecordList CreateNewInstance(TBaseChartCache MasterCache)
		{
			return new TChartRecordList((TChartCache)MasterCache);
		}

		internal TChartCache GetCache()
		{
			return Cache;
		}

		internal override void OnAdd(TBaseRecord r, int index)
		{
			base.OnAdd(r, index);
			// A record is checked first as an AI record, then as a series record. Anything else
			// does not touch the cache.
			TChartAIRecord rAI = r as TChartAIRecord;
			if (rAI != null)
			{
				Cache.AI.Add(rAI);
			}
			else
			{
				TChartSeriesRecord rS = r as TChartSeriesRecord;
				if (rS != null)
				{
					Cache.Series.Add(rS);
				}
			}
		}

		internal override void OnDelete(TBaseRecord r, int index)
		{
			base.OnDelete(r, index);
			TChartAIRecord rAI = r as TChartAIRecord;
			if (rAI != null)
			{
				Cache.AI.Remove(rAI);
			}
			else
			{
				TChartSeriesRecord rS = r as TChartSeriesRecord;
				if (rS != null)
				{
					Cache.Series.Remove(rS);
				}

				// Deleting a parent record calls OnDelete of its Children list for every child, so
				// records nested under it get the same cleanup.
				TChartBaseRecord rC = r as TChartBaseRecord;
				if (rC != null && rC.Children != null)
				{
					for (int i = 0; i < rC.Children.Count; i++)
					{
						rC.Children.OnDelete(rC.Children[i], i);
					}
				}
			}
		}

		internal void ClearBoundsToExternalSheets()
		{
			Cache.ClearBoundsToExternalSheets();
		}

		internal void ArrangeCopyRange(int RowOffset, int ColOffset, TSheetInfo SheetInfo)
		{
			Cache.ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);
		}

		internal void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
		{
			Cache.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
		}
		internal void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
		{
			Cache.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
		}

		internal void ArrangeRenameTable(string oldName, string newName)
		{
			Cache.ArrangeRenameTable(oldName, newName);
		}

		internal void ArrangeCopySheet(TSheetInfo SheetInfo)
		{
			Cache.ArrangeCopySheet(SheetInfo);
		}
		internal bool HasExternRefs()
		{
			return Cache.HasExternRefs();
		}

		internal void UpdateDeletedRanges(TDeletedRanges DeletedRanges)
		{
			Cache.UpdateDeletedRanges(DeletedRanges);
		}

		protected override TBaseRecord CloneRecord(TBaseRecord br, TSheetInfo SheetInfo)
		{
			TChartBaseRecord rc = br as TChartBaseRecord;
			if (rc != null)
			{
				// Chart records copy themselves against this list's cache, which lets them remap
				// indices. Other records are cloned without the cache.
				return rc.CopyTo(Cache, SheetInfo);
			}
			else
			{
				return TBaseRecord.Clone(br, SheetInfo);
			}
		}
	}
}
