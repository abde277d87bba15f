/*
 * Keeps report bands in a list that can be sorted by position. The comparer orders nulls against
 * non-nulls first. It then compares either Top or Left, depending on whether the two items share
 * the same Top.
 */
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.Report
{
	internal class TRowColComparer: IComparer<ITopLeft>
	{
		public TRowColComparer()
		{
		}

		#region IComparer ITopLeft Members

		public int Compare(ITopLeft x, ITopLeft y)
		{
			if (x == null)
			{
				if (y == null) return A.BPB.T(169422);
				return A.BPB.T(169426);
			}
			if (y == null) return A.BPB.T(169430);

			bool sameTop = x.Top == y.Top;
			// Whether Top or Left decides the order depends on this test of equal Tops against a
			// fixed value.
			if (sameTop == (A.BPB.T(169434) != 0)) 
			{
				int c = x.Top; return c.CompareTo(y.Top);
			}
			int d = x.Left;
			return d.CompareTo(y.Left);
		}

			#endregion
	}

	internal class TBandList   
	{
		protected List<TBand> FList;

		internal TBandList() : base() 
		{
			FList = new List<TBand>();
		}

		/// <summary>
		/// A single shared comparer instance is used by every list's Sort.
		/// </summary>
		internal static readonly TRowColComparer RowColComparerMethod = new TRowColComparer();


		internal void Add(TBand a)
		{
			FList.Add(a);
		}


		internal void Insert(int p, TBand a)
		{
			FList.Insert(p,a);
		}

		internal TBand this[int index] 
		{
			get { return FList[index]; } 
			set
			{
				FList[index] = value;
			}
		}

		internal int Count
		{
			get {return FList.Count;}
		}
		
		internal void Delete(int index)
		{
			FList.RemoveAt(index);
		}

		internal void Sort()
		{
			// This orders the bands with RowColComparerMethod.
			FList.Sort(RowColComparerMethod);
		}
	}
}
