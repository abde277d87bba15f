using System;
using System.Collections.Generic;
using A;




#if (XlsAdapter)


namespace FlexCel.XlsAdapter
#else
namespace FlexCel.Core
#endif
{
	internal class TQuadTree<T>
		where T: TExcelRange
	{
		TQuadTreeNode<T> MainNode;
		public TQuadTree()
		{
		}

		public void Add(T item)
		{
			if (MainNode == null)
			{
				MainNode = new TQuadTreeNode<T>(item);
			}
			else
				MainNode = MainNode.Add(item);
		}

		public List<T> Find(int row, int col, out TExcelRange bigRange)
		{
			if (MainNode == null)
			{
				bigRange = null;
				return null;
			}
			return MainNode.Find(row, col, out bigRange);
		}

		internal void Clear()
		{
			MainNode = null;
		}

		internal void Loop(int top, int left, int bottom, int right, bool fullyInside, Action<T> method)
		{
			if (MainNode == null) return;
			MainNode.FindRectangle(top, left, bottom, right, fullyInside, method);
		}
	}
}
