using System;
using System.Collections.Generic;

namespace FlexCel.Pdf
{
	/// <summary>
	/// A list of TBookmark.
	/// </summary>
	public class TBookmarkList:ICloneable, System.Collections.Generic.IEnumerable<TBookmark>
	{
		private readonly List<TBookmark> FList;

		/// <summary>
		/// Creates a new TBookmarkList object.
		/// </summary>
		public TBookmarkList()
		{
			FList = new List<TBookmark>();
		}

		#region Public Methods
		/// <summary>
		/// Adds a new bookmark to the list.
		/// </summary>
		/// <param name="bookmark">The TBookmark object do add.</param>
		/// <returns>The TBookmark object added.</returns>
		public TBookmark Add(TBookmark bookmark)
		{
			// Null and duplicate entries are accepted as given; the same object is returned.
			FList.Add(bookmark);
			return bookmark;
		}

		/// <summary>
		/// Removes all existing bookmarks.
		/// </summary>
		public void Clear()
		{
			FList.Clear();
		}

		/// <summary>
		/// Gets or Sets the TBookmark in position i (zero based) in the list. You can use this 
		/// to modify a bookmark already in the list.
		/// </summary>
		public TBookmark this[int index]
		{
			get
			{
				return FList[index];
			}
			set
			{
				// The object is stored as given, not copied, so later changes to it show in the
				// list.
				FList[index] = value;
			}
		}
		/// <summary>
		/// The total number of bookmarks in the list.
		/// </summary>
		public int Count
		{
			get
			{
				return FList.Count;
			}
		}

		/// <summary>
		/// Removes the item at position i (zero based);
		/// </summary>
		/// <param name="index">Index of the item to remove.</param>
		public void RemoveAt(int index)
		{
			FList.RemoveAt(index);
		}

		#endregion

		#region Open Count
		/// <summary>
		/// Returns the sum of the open counts of all bookmarks in the list.
		/// </summary>
		public int AllOpenCount()
		{
			int Result = 0;
			
			// Each bookmark reports its own AllOpenCount; the order of the sum does not change the
			// total. An empty list gives 0.
			for (int i = FList.Count - 1; i >= 0; i--)
			{
				Result += this[i].AllOpenCount();
			}
		
			return Result;
		}

		#endregion

		#region ICloneable Members
		///<inheritdoc/>
		public System.Collections.IEnumerator GetEnumerator()
		{
			return FList.GetEnumerator();
		}

		/// <summary>
		/// Creates a clone of this object.
		/// </summary>
		/// <returns>A clone of this object.</returns>
		public object Clone()
		{
			TBookmarkList Result = new TBookmarkList();
			for (int i = 0; i < Count; i++)
			{
				// Each bookmark is cloned so the new list shares no TBookmark objects with this
				// one.
				TBookmark bm = Result.Add((TBookmark)this[i].Clone());
			}

			return Result;
		}
		#endregion

		#region IEnumerable Members
		IEnumerator<TBookmark> IEnumerable<TBookmark>.GetEnumerator()
		{
			return FList.GetEnumerator();
		}

		#endregion
	}
}
