/*
 * Keeps client anchor records in list order and lets callers swap any two entries; its visible
 * count, item and index methods map straight onto the full list.
 */
namespace FlexCel.XlsAdapter
{
	#region TEscherAnchorCache
	internal	class TEscherAnchorCache : TEscherRecordCache<TEscherBaseClientAnchorRecord>
	{
		internal TEscherAnchorCache()
			:base()
		{
		}

		internal void Swap(int Index1, int Index2)
		{
			TEscherBaseClientAnchorRecord rc = FList[Index1];
			FList[Index1] = FList[Index2];
			FList[Index2] = rc;

			// A swap can break the cache's sort order, so the list is marked unsorted.
			FSorted = false;
		}

		internal int VisibleCount()
		{
			return FList.Count;
		}

		internal TEscherBaseClientAnchorRecord VisibleItem(int index)
		{
			return this[index];
		}

		/// <summary>
		/// Visible index.
		/// </summary>
		internal int VisibleIndex(int index)
		{
			return index;
		}
	}
	#endregion
}
