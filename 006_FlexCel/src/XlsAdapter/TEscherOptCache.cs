/*
 * Orders OPT records by row, so the cache can sort lazily and binary-search by row. The blip cache
 * keeps two such caches, one with every blip record and one with only those that hold an image
 * blip.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace FlexCel.XlsAdapter
{
	#region Comparer
	internal class OPTComparer: IComparer<TEscherOPTRecord>
	{
		#region IComparer Members

		public int Compare(TEscherOPTRecord x, TEscherOPTRecord y)
		{
			// Nulls sort before any record, and two nulls compare equal.
			if (x == null)
				if (y == null) return 0;
				else return -1;
			if (y == null)
				return 1;

			return x.Row.CompareTo(y.Row);
		}

		#endregion
	}

	#endregion

	#region TEscherOptCache

	/// <summary>
	/// Stores OPT records sorted by Row
	/// </summary>
	internal	class TEscherOPTCache: TEscherRecordCache<TEscherOPTRecord>
	{
		internal TEscherOPTCache()
			:base()
		{
			CacheComparer = StaticOPTComparer;
		}

		private static readonly OPTComparer StaticOPTComparer = new OPTComparer();

		internal bool Find(int aRow, ref int Index)
		{
			if (FSorted == false) Sort();
			// Probes with a throwaway record that carries only the row; on a miss Index becomes
			// the position where that row would be inserted.
			Index = FList.BinarySearch(0, FList.Count, new TEscherOPTRecord(aRow), CacheComparer);
			bool Result = Index >= 0;
			if (Index < 0) Index = ~Index;
			return Result;
		}
	
	
		internal void FixOPTPositions()
		{
			// Renumbers each record's PosInList to its list index, but only when the list changed
			// since the last renumbering.
			if (!ListModified)
				//if we know that the list was not modified, we don't need to recalculate the OPTs.
				return;

			for (int i = 0; i < Count; i++)
				FList[i].PosInList = i;
			
			ListModified = false;

		}
	}

	#endregion  

	#region TEscherBlipCache
	/// <summary>
	/// Stores a cache of all blips in a sst.
	/// </summary>
	internal	class TEscherBlipCache
	{
		private readonly TEscherOPTCache AllBlips = new TEscherOPTCache();
		private readonly TEscherOPTCache ImgBlips = new TEscherOPTCache();
		public TEscherBlipCache()
		{
		}

		public void Remove(TEscherOPTRecord opt)
		{
			AllBlips.Remove(opt);
			// The image subset is chosen here by the record's own HasImgBlip, while Add takes the
			// choice as an argument.
			if (opt.HasImgBlip())
			{
				ImgBlips.Remove(opt);
			}
		}

		public void Add(TEscherOPTRecord opt, bool HasImgBlip)
		{
			AllBlips.Add(opt);
			if (HasImgBlip)
			{
				ImgBlips.Add(opt);
			}
		}

		public int AllCount
		{
			get
			{
				return AllBlips.Count;
			}
		}

		public int ImageCount
		{
			get
			{
				return ImgBlips.Count;
			}
		}

		public TEscherOPTRecord Image(int index)
		{
			return ImgBlips[index];
		}
		
		public TEscherOPTRecord All(int index)
		{
			return AllBlips[index];
		}

		public void FixOPTPositions()
		{
			// Only entries of the full list are renumbered.
			AllBlips.FixOPTPositions();
		}
	}
	#endregion  
}
