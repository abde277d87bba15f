/*
 * Stores per-column properties as runs covering FirstCol..LastCol, kept in a list ordered by
 * FirstCol. A lookup binary-searches FirstCol and then checks whether the preceding run covers the
 * column. The editing methods split, trim, shift or remove runs, and add trimmed clones, so that
 * each column is described by at most one run.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal abstract class TRleItem
	{
		internal int FirstCol;
		internal int LastCol;
		public abstract bool IsEqual(TRleItem b);
		public abstract TRleItem Clone();

		protected TRleItem(int aFirstCol, int aLastCol)
		{
			FirstCol = aFirstCol;
			LastCol =  aLastCol;
		}
	}

	/// <summary>
	/// This class should NEVER have a finalizer. It is embeded in the TFormatRun class and if it has a finalizer,
	/// then TFormatRun also has one, which slows down garbage collection a lot.
	/// </summary>
	internal partial class TRleList<T> where T: TRleItem, new()
	{
		private readonly List<T> FColumns;
		/// <summary>
		/// GetItem and CopyCol ignore columns outside 0..MaxColumns.
		/// </summary>
		private readonly int MaxColumns;

		public TRleList(int aMaxColumns)
		{
			MaxColumns = aMaxColumns;
			FColumns = new List<T>();
		}

		private int ColBinarySearch(int Column)
		{

			int min = 0;
			int max = FColumns.Count - 1;
			while (min <= max)
			{
				int i = (min + max) / 2;
				int c = FColumns[i].FirstCol;
				if (c < Column)
				{
					min = i + 1;
				}
				else if (c > Column)
				{
					max = i - 1;
				}
				else
				{
					return i;
				}
			}
			// Returns the run index on an exact FirstCol match and ~insertionPoint otherwise. With
			// runs starting at 0, 5 and 9, a search for 7 ends with min=2 and returns -3.
			return -(min + 1);
		}


		internal T GetItem(int Column, out int idx) 
		{
			idx = 0;
			if (Column < 0 || Column > MaxColumns) return null;
			idx = ColBinarySearch(Column);
			if (idx >= 0)
				return FColumns[idx];

			// ~(-3)-1 = 1 selects the run starting at 5, which is returned only if its LastCol is
			// at least 7. If it is not, idx still points at that preceding run, so idx+1 is the
			// next run for callers.
			idx = ~idx - 1;
			if (idx >= 0 && idx < FColumns.Count)
			{				
				if (FColumns[idx].FirstCol <= Column && FColumns[idx].LastCol >= Column)
					return FColumns[idx];
			}

			return null;
		}

		internal T AtCol(int aCol)
		{
			int idx;
			return GetItem(aCol, out idx);
		}

		internal T AtPos(int aIndex)
		{
			// Indexes by position in the list, not by column.
			return (T)FColumns[aIndex];
		}

		internal void Clear()
		{
			FColumns.Clear();		
		}

		#region Column Manipulations
		/// <summary>
		/// If a run straddles FirstCol, it is split so that only its right part moves. Every later
		/// run is then shifted by ColCount. For example, a run 2-8 with 2 columns inserted at 5
		/// becomes 2-4 and 7-10.
		/// </summary>
		internal void InsertRange(int FirstCol, int ColCount)
		{
			int idx;
			TRleItem Col = GetItem(FirstCol, out idx);
			if (Col != null)
			{
				if (Col.FirstCol < FirstCol)
				{
					TRleItem newItem = (TRleItem)Col.Clone();
					newItem.FirstCol = FirstCol;
					FColumns.Insert(idx + 1, (T)newItem);
					Col.LastCol = FirstCol - 1;
				}
				else
				{
					// A run that starts exactly at FirstCol moves as a whole, so the shift loop
					// must include it.
					idx--;
				}
			}

			for (int i = FColumns.Count - 1; i > idx; i--)
			{
				TRleItem p = (TRleItem)FColumns[i];
				p.FirstCol += ColCount;

				p = (TRleItem)FColumns[i];
				p.LastCol += ColCount;
			}
		}
		#endregion

		#region xClasses
		internal int Count
		{
			get
			{
				return FColumns.Count;
			}
		}
		#endregion

		/// <summary>
		/// Appends clones of the other list's runs without clearing the existing ones.
		/// </summary>
		internal void CopyFrom(TRleList<T> otherList)
		{
			for (int i = 0; i < otherList.Count; i++)
			{
				FColumns.Add((T)otherList.AtPos(i).Clone());
			}
		}

		/// <summary>
		/// Walks Col1..Col2 piece by piece. A gap becomes a new item from PropCreator, and a
		/// covered part becomes a clone of its run trimmed to the range. Each piece goes through
		/// PropSetter and is then passed to Add.
		/// </summary>
		internal void SetProp(int Col1, int Col2, Action<T> PropSetter, Func<int, int, T> PropCreator)
		{
			int idx;
			T item = GetItem(Col1, out idx);
			int col = Col1;

			while (col <= Col2)
			{
				int firstCol;
				int lastCol;
				T newitem = null;
				if (item == null)
				{
					// A gap ends just before the next run or at Col2. With runs 0-2 and 6-9,
					// SetProp(4,8) creates 4-5 and then clones 6-8 from the run 6-9.
					if (idx + 1 < Count) lastCol = Math.Min(FColumns[idx + 1].FirstCol - 1, Col2);
					else lastCol = Col2;
					newitem = PropCreator(col, lastCol);
				}
				else
				{
					firstCol = col;
					lastCol = Math.Min(item.LastCol, Col2);
					
					newitem = (T)item.Clone();
					newitem.FirstCol = firstCol;
					newitem.LastCol = lastCol;
				}
				if (newitem != null)
				{
					PropSetter(newitem);
					Add(newitem);
					//Returns the correct idx in case there were overlapping runs in the original array, like 0-2 3-4 2-4				
					if (idx >= FColumns.Count) idx = FColumns.Count - 1;
					// Add can change the list, so idx is moved back to the last run whose FirstCol
					// is at most col.
					for (; (idx >= 0) && FColumns[idx].FirstCol > col; idx--) {};
					for (; (idx + 1 < FColumns.Count) && FColumns[idx + 1].FirstCol <= col; idx++) {};
				}
				col = lastCol + 1;
				// The next piece reuses the following run only if that run starts exactly at col;
				// otherwise it is a gap.
				if (idx + 1 >= FColumns.Count || col < FColumns[idx + 1].FirstCol) item = null;
				else
				{
					idx += 1;
					item = FColumns[idx];
				}
			}
		}

		/// <summary>
		/// Clears aCol1..aCol2 in three steps: it splits the run covering aCol1, removes the runs
		/// that lie wholly inside the range, and moves the start of the next run past aCol2. For
		/// example, a run 0-9 with SetNull(3,5) becomes 0-2 and 6-9.
		/// </summary>
		internal void SetNull(int aCol1, int aCol2)
		{
			int idx;
			T item = GetItem(aCol1, out idx);
			if (item != null)
			{
				SplitColumn(item, ref idx, aCol1, aCol2);
			}
			// idx now points to the first run after the part kept on the left.
			idx += 1;
			//remove all the items in between.

			int count = 0;
			for (int i = idx; i < FColumns.Count; i++)
			{
				if (FColumns[i].LastCol <= aCol2)
					count++;
				else
					break;
			}
			if (count > 0) FColumns.RemoveRange(idx, count);
			if (idx >= FColumns.Count) return;
			item = FColumns[idx];
			// A run that starts inside the range but extends beyond it keeps only its part after
			// aCol2.
			if (item.FirstCol < aCol2 + 1)
				item.FirstCol = aCol2 + 1;

		}

		/// <summary>
		/// A run that starts before aCol1 keeps its left part, plus a clone starting at aCol2+1 if
		/// it reaches past aCol2. Otherwise its start is moved past aCol2, or it is removed, and
		/// idx is decremented so that idx+1 stays the next run to examine.
		/// </summary>
		private void SplitColumn(T FCol, ref int idx, int aCol1, int aCol2)
		{
			if (FCol.FirstCol < aCol1)
			{
				if (FCol.LastCol > aCol2)
				{
					T newitem = (T)FCol.Clone();
					newitem.FirstCol = aCol2 + 1;
					FColumns.Insert(idx + 1, newitem);
				}
				FCol.LastCol = aCol1 - 1;
			}
			else
			{
				if (FCol.LastCol > aCol2)
					FCol.FirstCol = aCol2 + 1;
				else FColumns.RemoveAt(idx);
				idx--;
			}
		}

		/// <summary>
		/// Copies org's run to dest as a single-column item, or clears dest if org has no run, and
		/// then clears org.
		/// </summary>
		internal void MoveCol(int org, int dest)
		{
			T item = AtCol(org);
			if (item == null)
				SetNull(dest, dest);
			else
			{
				T newitem = (T) item.Clone();
				newitem.FirstCol = dest;
				newitem.LastCol = dest;
				Add(newitem);
			}
			SetNull(org, org);
		}

		internal void CopyCol(int org, int dest)
		{
			T item = AtCol(org);
			// A destination outside 0..MaxColumns leaves the list unchanged.
			if (dest >=0 && dest <= MaxColumns)
			{
				if (item != null)
				{
					T newitem = (T)item.Clone();
					newitem.FirstCol = dest;
					newitem.LastCol = dest;
					Add(newitem);
				}
				else
				{
					SetNull(dest, dest);
				}
			}
		}
	}
}
