/*
 * Keeps shape records sorted by shape id and finds them by binary search. The comparer puts nulls
 * first, and the cache sorts itself on demand before each search.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace FlexCel.XlsAdapter
{
	#region TEscherSpRecord
	internal	class ShapeComparer: IComparer<TEscherSpRecord>
	{
		#region IComparer Members

		public int Compare(TEscherSpRecord x, TEscherSpRecord y)
		{
			if (x == null)
				if (y == null) return 0;
				else return -1;
			if (y == null)
				return 1;

			if (x.ShapeId < y.ShapeId)
				return -1;
			if (x.ShapeId > y.ShapeId)
				return 1;
			return 0;
		}

		#endregion
	}
	#endregion

	#region TEscherShapeCache
	internal	class TEscherShapeCache : TEscherRecordCache<TEscherSpRecord>
	{
		/// <summary>
		/// One probe record shared across calls; Find overwrites its ShapeId each time instead of
		/// allocating a new one.
		/// </summary>
		private readonly TEscherSpRecord SearchRecord = new TEscherSpRecord(0L);

		internal TEscherShapeCache()
			:base()
		{
			CacheComparer = StaticShapeComparer;
		}

		private static readonly ShapeComparer StaticShapeComparer = new ShapeComparer();

		internal bool Find(long aShapeId, out int Index)
		{
			if (FSorted == false) Sort();
			SearchRecord.ShapeId = aShapeId;
			Index = FList.BinarySearch(0, FList.Count, SearchRecord, CacheComparer);
			bool Result = Index >= 0;
			// On a miss, Index is the insertion point that keeps the list ordered by id.
			if (Index < 0) Index = ~Index;
			return Result;
		}
	}
	#endregion

}
