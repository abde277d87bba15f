/*
 * Keeps name records sorted by name (ordinal) and then by sheet, so lookups by name, or by name
 * and sheet, are binary searches. A match on any sheet lands somewhere inside the run of equal
 * names, so callers walk outward from it in both directions. Positions in the owning name list
 * come from each record's NameIndex. Those values are refreshed lazily through the list's
 * UpdateIndexes after an insert or delete away from the end may have shifted them. The owner must
 * report every add and delete through OnAdd and OnDelete, and sheet changes through
 * AdaptSheetChanged, so the sort order stays right.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;
using System.Globalization;

namespace FlexCel.XlsAdapter
{
	internal class TNameCache
	{
		#region Private Fields
		/// <summary>
		/// False once a change not at the end may have shifted NameIndex values. The next position
		/// lookup refreshes them.
		/// </summary>
		bool ValidNameIndex;
		private readonly List<TNameRecord> FList;
		#endregion

		#region Constructors
		public TNameCache()
		{
			ValidNameIndex = false;
			FList = new List<TNameRecord>();
		}

		#endregion

		#region Methods, Indexers, Properties



		private int IndexOfInFList(string Name, int LocalSheet)
		{
			int p = FindNearest(Name, LocalSheet, false);
			if (p < 0)
				return -1;

			return p;
		}

		public bool HasName(string Name)
		{
			int p = FindNearest(Name, 0, true);
			if (p < 0)
				return false;

			return true;
		}

		private int IndexOfInFList(TNameRecord NameRecord)
		{			
			// Searches for the name on any sheet, then scans the run of equal names both ways for
			// this exact record instance, since several sheets can share a name.
			int p = FindNearest(NameRecord.Name, 0, true);
			if (p < 0)
				return -1;

			for (int i = p - 1; i >= 0; i--)
			{
				if (string.Equals(NameRecord.Name, FList[i].Name, StringComparison.Ordinal)== false) break;
				if (NameRecord == FList[i]) return i;
			}

			for (int i = p; i < FList.Count; i++)
			{
				if (string.Equals(NameRecord.Name, FList[i].Name, StringComparison.Ordinal) == false) break;
				if (NameRecord == FList[i]) return i;
			}
			
			return -1;
		}
		
		public int IndexOf(INameRecordList NameList, string Name, int LocalSheet)
		{
			int p = IndexOfInFList(Name, LocalSheet);
			if (p < 0)
				return -1;

			return GetNamePos(NameList, FList[p]);
		}

		private int GetNamePos(INameRecordList NameList, TNameRecord NameRecord)
		{
			// Refreshes all indexes once, then relies on them until an add or delete away from the
			// end clears the flag again.
			if (ValidNameIndex == false)
			{
				NameList.UpdateIndexes();
				ValidNameIndex = true;
			}
			return NameRecord.NameIndex;
		}

		public TNameRecord GetName(string Name, int LocalSheet)
		{
			int p = IndexOfInFList(Name, LocalSheet);
			if (p < 0)
				return null;
			
			return FList[p];
		}


		private bool NameAlreadyExistsInGlobal(TNameRecord rec, string name)
		{
			TNameRecord existing = GetName(name, rec.RangeSheet);
			return existing != null && existing != rec;
		}

		private void EnsureUniqueGlobalName(TNameRecord rec)
		{
			string originalName = rec.Name;
			string modifiedName= originalName;
			int i = 1;
			// Example: if another record already holds the global name "Total", this record tries
			// "_1_Total", then "_2_Total", and keeps the first free one. The name changes only
			// when the original collided.
			while (NameAlreadyExistsInGlobal(rec, modifiedName))
			{
				modifiedName = "_" + i.ToString(CultureInfo.InvariantCulture) + "_" + originalName;
				i++;
			}

			if (i > 1) rec.Name = modifiedName;

		}

		public void AdaptSheetChanged(TNameRecord NewNameRecord)
		{
			int p = IndexOfInFList(NewNameRecord);
			if (p < 0)
				return;

			// The record's sheet changed, so its sort key changed too. It is taken out and
			// reinserted at its new position.
			FList.RemoveAt(p);
			if (NewNameRecord.RangeSheet < 0) EnsureUniqueGlobalName(NewNameRecord);
			
			Add(NewNameRecord);
		}

		private void Add(TNameRecord NewNameRecord)
		{
			int i = FindNearest(NewNameRecord.Name, NewNameRecord.RangeSheet, false);
			// A miss returns the complement of the insert point. A hit on the same name and sheet
			// inserts at that spot, next to the existing record.
			if (i < 0) i = ~i;
            FList.Insert(i, NewNameRecord);
		}		
		
		
		public void Process(INameRecordList NameList, string aName, Func<int, bool> Action)
		{
			// Action gets the list position of each record with this name on any sheet, and
			// returning true stops the walk.
			int p = FindNearest(aName, 0, true);
			if (p < 0)
				return;

			for (int i = p - 1; i >= 0; i--)
			{
				if (string.Equals(aName, FList[i].Name, StringComparison.Ordinal) == false) break;
				if (Action(GetNamePos(NameList, FList[i]))) return;
			}

			for (int i = p; i < FList.Count; i++)
			{
				if (string.Equals(aName, FList[i].Name, StringComparison.Ordinal) == false) break;
				if (Action(GetNamePos(NameList, FList[i]))) return;
			}
		}

		/// <summary>
		/// Does a binary search on the cached list
		/// </summary>
		/// <returns>The index found, or the bitwise complement of the insert position if the item doesn't exist.</returns>
		private int FindNearest(string aName, int aNameSheet, bool AnySheet)
		{
			int lower = 0;
			int upper = FList.Count - 1;

			while (lower <= upper)
			{
				// Computing the midpoint this way keeps lower plus upper from overflowing.
				int middle = lower + (upper - lower) / 2;
				int comparisonResult = string.Compare(FList[middle].Name, aName, StringComparison.Ordinal);
				// The sheet only breaks ties between equal names, which matches the order Add
				// keeps.
				if (comparisonResult == 0 && AnySheet == false)
					comparisonResult = FList[middle].RangeSheet.CompareTo(aNameSheet);
				
				if (comparisonResult == 0)
				{
                    return middle;
				}
				if (comparisonResult < 0)
					lower = middle + 1;
				else
					upper = middle - 1;
			}

			// The complement is negative even for insert point 0, so callers can tell a miss from
			// a hit and still recover where to insert.
			return ~lower;
		}

		public void OnAdd(TNameRecord NameRecord, bool AtEnd)
		{
			Add(NameRecord);
			if (AtEnd)
			{
				// The new name's NameIndex is set to the last cache position and no other index
				// moves, so the flag stays valid.
				NameRecord.NameIndex = FList.Count - 1; //No need to clear the cache, as the new name will be added at the end
			}
			else
			{
				ValidNameIndex = false;
			}
		}

		public void OnDelete(TNameRecord NameRecord, bool AtEnd)
		{
			int p = IndexOfInFList(NameRecord);
			if (p < 0)
				return;
			FList.RemoveAt(p);
			// Removing the last name shifts no other index, so the cached NameIndex values stay
			// valid.
			if (AtEnd == false) ValidNameIndex = false;
		}

		#endregion
	}
}
