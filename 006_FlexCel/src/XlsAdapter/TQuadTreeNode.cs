using System;
using System.Collections.Generic;
using A;




#if (XlsAdapter)


namespace FlexCel.XlsAdapter
#else
namespace FlexCel.Core
#endif
{
	
	internal class TQuadTreeNode<T> where T: TExcelRange
	{
		const int MaxTmpNodes = 10;
		private int Row1;
		private int Col1;
		private int Row2;
		private int Col2;

		private List<T> Nodes;                    
		private T[] TmpNodes;                    
		private int TmpCount;                    

		private TQuadTreeNode<T> NW;             
		private TQuadTreeNode<T> NE;             
		private TQuadTreeNode<T> SW;             
		private TQuadTreeNode<T> SE;             

		#region Constructors
		public TQuadTreeNode(T item)
			{


				TmpNodes = new T[MaxTmpNodes];
				TmpNodes[A.BPB.T(240)		] = item;
				TmpCount = A.BPB.T(244)		;
				Row1 = item.R1;
				Col1 = item.C1;
				Row2 = item.R2;
				Col2 = item.C2;
			}

		public TQuadTreeNode(T item, int r1, int c1, int r2, int c2)
		{
			TmpNodes = new T[MaxTmpNodes];
			TmpNodes[A.BPB.T(252)		] = item;
			TmpCount = A.BPB.T(256)		;
			Row1 = r1;
			Col1 = c1;
			Row2 = r2;
			Col2 = c2;
		}

		public TQuadTreeNode(T item, TQuadTreeNode<T> child)
		{
			Row1 = item.R1;
			Col1 = item.C1;
			Row2 = item.R2;
			Col2 = item.C2;
			FitInside(child);

			MakeBoxPowerOf2();
			Nodes = new List<T>();
			Nodes.Add(item);

			int rMid, cMid;
			CalcMidPoint(out rMid, out cMid);

			if (child.Col2 <= cMid)
			{
				if (child.Row2 <= rMid) { NW = child; return; }
				if (child.Row1 > rMid) { SW = child; return; }
			}
			else if (child.Col1 > cMid)
			{
				if (child.Row2 <= rMid) { NE = child; return; }
				if (child.Row1 > rMid) { SE = child; return; }
			}
			XlsMessages.ThrowException(XlsErr.ErrInternal);
		}
#endregion

#region Add
		/// <devdoc>
		/// Add an item to the node (and send it to child nodes if necessary)
		/// </devdoc>
		internal TQuadTreeNode<T> Add(T item)
		{
			if (TmpNodes != null)
			{
				TmpNodes[TmpCount] = item;
				TmpCount += A.BPB.T(32)		;
				if (item.R1 < Row1) Row1 = item.R1;
				if (item.C1 < Col1) Col1 = item.C1;
				if (item.R2 > Row2) Row2 = item.R2;
				if (item.C2 > Col2) Col2 = item.C2;
				if (TmpCount < MaxTmpNodes) return this;

				MakeBoxPowerOf2();
				SplitBox();
				TmpCount = A.BPB.T(40)		;
				TmpNodes = null;
				return this;
			}

			if (item.R1 >= Row1 && item.R2 <= Row2 && item.C1 >= Col1 && item.C2 <= Col2)
			{
				int rMid, cMid;
				CalcMidPoint(out rMid, out cMid);
				SendNodeToQuadrant(rMid, cMid, item);
				return this;
			}
			else 
			{
				return new TQuadTreeNode<T>(item, this);
			}
		}

		/// <devdoc>
		/// Sends each node contained in tmpNodes to an appropiate quad
		/// </devdoc>
		private void SplitBox()
		{
			int rMid, cMid;
			CalcMidPoint(out rMid, out cMid);

			for (int i = A.BPB.T(52)		; i < TmpCount; i += A.BPB.T(56)		)
			{
				T r = TmpNodes[i];
				SendNodeToQuadrant(rMid, cMid, r);
			}
		}

		/// <devdoc>
		/// Sends a node to an appropiate quad.
		/// </devdoc>
		private void SendNodeToQuadrant(int rMid, int cMid, T r)
		{
			if (Row2 > Row1 && Col2 > Col1)
			{
				if (r.C2 <= cMid)
				{
					if (r.R2 <= rMid) 
					{
						AddOrCreate(ref NW, r,Row1,Col1,rMid,cMid);
						return;
	
					}
					else if (r.R1 > rMid)
					{
						AddOrCreate(ref SW, r,rMid + A.BPB.T(72)		,Col1,Row2,cMid);
						return;
					}

				}
				else if (r.C1 > cMid)
				{
					if (r.R2 <= rMid) 
					{
						AddOrCreate(ref NE, r,Row1,cMid + A.BPB.T(80)		,rMid,Col2);
						return;
					}
					else if (r.R1 > rMid) 
					{
						AddOrCreate(ref SE, r,rMid + A.BPB.T(84)		,cMid + A.BPB.T(88)		,Row2,Col2);
						return;
					}
				}
			}
			if (Nodes == null) Nodes = new List<T>();
			Nodes.Add(r);
		}

		/// <devdoc>
		/// Creates the quad node if it don't exist. Else, adds the node to the quad.
		/// If the item isnt on the quad, it pushes it back to the main node.
		/// </devdoc>
		private void AddOrCreate(ref TQuadTreeNode<T> Node, T item, int r1, int c1, int r2, int c2)
		{
			if (Node == null)
				Node = new TQuadTreeNode<T>(item, r1,c1,r2,c2);
			else if (InBox(Node, item.R1, item.C1, item.R2, item.C2))
			{
				TQuadTreeNode<T> nd = Node.Add(item);
			}
			else 
				Node = new TQuadTreeNode<T>(item, Node);
		}
		#endregion

		/// <devdoc>
		/// Returns true if all the points are inside node, including boundary
		/// </devdoc>
		private bool InBox(TQuadTreeNode<T> node, int r1, int c1, int r2, int c2)
		{
			return r1 >= node.Row1 && r2 <= node.Row2 && c1 >= node.Col1 && c2 <= node.Col2;
		}

		/// <devdoc>
		/// Called to update the coords of this node if a lower child is bigger
		/// </devdoc>
		private  void FitInside(TQuadTreeNode<T> child)
		{
			if (Row1 > child.Row1) Row1 = child.Row1;
			if (Col1 > child.Col1) Col1 = child.Col1;
			if (Row2 < child.Row2) Row2 = child.Row2;
			if (Col2 < child.Col2) Col2 = child.Col2;
		}

		/// <devdoc>
		/// Grows the box of this node to a square whose side is a power of 2, aligned to that size.
		/// </devdoc>
		public void MakeBoxPowerOf2()
		{
			int Width = Math.Max(Col2 - Col1, Row2 - Row1) + A.BPB.T(100)		;  

			Width = RoundUpToPowerOf2(Width);
			
			int TempCol2 = Col1 / Width * Width + Width -   A.BPB.T(104)		;
			int TempRow2 = Row1 / Width * Width + Width  - A.BPB.T(108)		;

			while (TempRow2 < Row2 || TempCol2 < Col2)
			{
				Width = Width*  A.BPB.T(112)		;
				TempCol2 = Col1 / Width * Width + Width - A.BPB.T(116)		;
				TempRow2 = Row1 / Width * Width + Width - A.BPB.T(120)		;
			}

			Col2 =  TempCol2;
			Row2 =  TempRow2;
			Col1 = Col2 +  A.BPB.T(128)		 - Width;
			Row1 = Row2 +A.BPB.T(132)		 - Width;
		}

		private static int RoundUpToPowerOf2(int r)
		{
			r -=  A.BPB.T(136)		;
			r |= r >> A.BPB.T(140)		;
			r |= r >> A.BPB.T(144)		;
			r |= r >> A.BPB.T(148)		;
			r |= r >> A.BPB.T(152)		;
			r |= r >> A.BPB.T(156)		;
			r +=  A.BPB.T(160)		;
			return r;
		}
#region Find

		/// <devdoc>
		/// Finds all the items containing row and col. Also returns the coords of the quadrant containing those values.
		/// </devdoc>
		internal List<T> Find(int row, int col, out TExcelRange bigRange)
		{
			if (row < Row1 || row > Row2 || col < Col1 || col > Col2)
			{
				bigRange = null;
				return null;
			}

			bigRange = new TExcelRange(Row1,Col1,Row2,Col2);
			List<T> ResultList = new List<T>();
			FindNodes(row, col, bigRange, ResultList);
			return ResultList;
		}

		/// <devdoc>
		/// Recursive part of the Find method. Does not check boundaries.
		/// </devdoc>
		private void FindNodes(int row, int col, TExcelRange bigRange, List<T> ResultList)
		{
			if (Nodes != null)
				ResultList.AddRange(Nodes);

			if (TmpNodes != null)
			{
				ResultList.AddRange(TmpNodes);
				return;
			}

			TQuadTreeNode<T> TreeQuad = FindQuad(row, col, bigRange);
			if (TreeQuad != null)
			{
				TreeQuad.FindNodes(row, col, bigRange, ResultList);
			}
		}

		/// <devdoc>
		/// Given a point, finds the quadrant containing it, and returns the boundaries of that quadrant.
		/// It assumes the the point and node both exist. Else the method will fail.
		/// </devdoc>
		private TQuadTreeNode<T> FindQuad(int row, int col, TExcelRange bigRange)
		{
			int rMid, cMid;
			CalcMidPoint(out rMid, out cMid);

			if (row <= rMid)
			{
				bigRange.R2 = rMid;
				if (col <= cMid)
				{
					bigRange.C2 = cMid;
					return NW;
				}
				else
				{
					bigRange.C1 = cMid + A.BPB.T(176)		;
					return NE;
				}
			}
			else
			{
				bigRange.R1 = rMid + A.BPB.T(180)		;
				if (col <= cMid)
				{
					bigRange.C2 = cMid;
					return SW;
				}
				else
				{
					bigRange.C1 = cMid + A.BPB.T(188)		;
					return SE;
				}
			}
		}

		/// <devdoc>
		/// Calculates the mid points of the quad.
		/// </devdoc>
		private void CalcMidPoint(out int rMid, out int cMid)
		{   
			rMid = (Row2 + Row1 + A.BPB.T(192)	) / A.BPB.T(196)		 - A.BPB.T(200)		;
			cMid = (Col2 + Col1 + A.BPB.T(204)	) / A.BPB.T(208)		 - A.BPB.T(212)		;
		}

		#endregion

#region FindRectangle
		internal void FindRectangle(int arow1, int acol1, int arow2, int acol2, bool fullyInside, Action<T> method)
		{
			if (arow2 < Row1 || arow1 > Row2 ||acol2 < Col1|| acol1 > Col2) return;
			FindRectangleNodes(arow1, acol1, arow2, acol2, fullyInside, method);
		}

		private void FindRectangleNodes(int arow1, int acol1, int arow2, int acol2, bool fullyInside, Action<T> method)
		{
			if (Nodes != null)
			{
				for (int i = A.BPB.T(220)		; i < Nodes.Count; i += A.BPB.T(224)		)
				{
					if (Nodes[i].IntersectsOrContainedIn(arow1, acol1, arow2, acol2, fullyInside)) method(Nodes[i]);
				}
			}

			if (TmpNodes != null)
			{
				for (int i = A.BPB.T(228)		; i < TmpNodes.Length; i += A.BPB.T(232)		)
				{
					if (TmpNodes[i] == null) break;
					if (TmpNodes[i].IntersectsOrContainedIn(arow1, acol1, arow2, acol2, fullyInside)) method(TmpNodes[i]);
				}
				return;
			}

			if (NW != null) NW.FindRectangle(arow1, acol1, arow2, acol2, fullyInside, method);
			if (NE != null) NE.FindRectangle(arow1, acol1, arow2, acol2, fullyInside, method);
			if (SW != null) SW.FindRectangle(arow1, acol1, arow2, acol2, fullyInside, method);
			if (SE != null) SE.FindRectangle(arow1, acol1, arow2, acol2, fullyInside, method);
		}
#endregion
	}
}
