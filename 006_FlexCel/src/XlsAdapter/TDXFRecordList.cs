using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Stores TDXFRecords, and takes care of avoiding duplicates when reading file, in O(1).
	/// </summary>
	/// <remarks>Avoiding duplicates in Biff8 doesn't have a very big impact in memory or disk usage, but in Biff12 (2007 version) it has a huge impact.
	/// This custom record avoids the duplicate records detection, that would take O(n(n+1)/2), to the O(1) complexity if we compare only hashes.</remarks>
	internal class TDXFRecordList: TBaseRecordList<TDXFRecord>
	{
		private readonly TSortedDXFCache FSortedDXFCache = new TSortedDXFCache();

		public TDXFRecordList(): base()
		{

		}

		/// <summary>
		/// Adds a DXF record, avoiding duplicates. MUST be used when loading the list.
		/// </summary>
		/// <param name="dxfrec">DXF Record to add.</param>
		/// <param name="Exists">True if the record already exists in the list, false if it has been added.</param>
		/// <returns>Position where record has been placed.</returns>
		internal int AddIfNotExists(TDXFRecord dxfrec, out bool Exists)
		{
			Exists = true;
			int index = 0;
			// An equal record already in the cache returns its index and nothing is added.
			if (FSortedDXFCache.TryGetValue(dxfrec, out index)) return index;

			Add(dxfrec);
			Exists = false;
			return this.Count - 1;
		}

		internal override void OnAdd(TDXFRecord r, int index)
		{
			base.OnAdd(r, index);
			// An insert before the end shifts later indexes up by one, so cached positions are
			// moved first to keep the cache matching the list.
			if (index < this.Count - 1) UpgradeCache(index, 1);
			
			// For equal records the last one added wins the cache entry.
			FSortedDXFCache[r] = index;
		}

		internal override void OnDelete(TDXFRecord r, int index)
		{
			base.OnDelete(r, index);
			if (FSortedDXFCache.Count == 0) return;
			TDXFRecord Temp = r;
			// Entries after the removed slot move down one.
			if (index <= this.Count) UpgradeCache(index +1, -1);

			int found;
			if (FSortedDXFCache.TryGetValue(Temp, out found))
			{
				// The entry is removed only if it still points to this slot, because an equal
				// record at another index may own it.
				if (found == index) FSortedDXFCache.Remove(Temp, this, index);
			}

		}

		private void UpgradeCache(int Pos, int ofs)
		{

			// The keys are copied first because values are changed while looping.
			foreach (TDXFRecord r in new List<TDXFRecord>(FSortedDXFCache.Keys))
			{
				if (FSortedDXFCache[r] >= Pos)
				{
					FSortedDXFCache[r] += ofs;
				}
			}
		}
	}
}
