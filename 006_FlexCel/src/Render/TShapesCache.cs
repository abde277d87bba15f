/*
 * Sorts printable, visible shapes into a grid of fixed-size blocks of cells, so drawing a region
 * only has to check the blocks that overlap it. Fill must run first: it places each shape in every
 * block its anchor touches and stamps its object index into zOrder. GetShapes then gathers the
 * shapes from the blocks a region overlaps. It drops any whose anchor misses the region and
 * returns each shape once, sorted by ascending zOrder.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.Render
{
	/// <summary>
	/// Caches all the shapes according to their position for fast printing / rendering.
	/// </summary>
	internal class TShapesCache
	{
		private readonly int RowsPerPage;
		private readonly int ColsPerPage;
		private readonly int Top;
		private readonly int Left;

		private readonly TShapePropertiesList[,] Pages;

		internal TShapesCache(int aRowsPerPage, int aColsPerPage, TXlsCellRange CellRange)
		{
			// Clamping to 1 avoids division by zero when computing block indices.
			RowsPerPage = Math.Max(aRowsPerPage, 1);
			ColsPerPage = Math.Max(aColsPerPage, 1);
			// This is a ceiling division, so 120 rows in blocks of 50 give 119 / 50 + 1 = 3 block
			// rows.
			Pages = new TShapePropertiesList[(CellRange.RowCount - 1)/RowsPerPage + 1, (CellRange.ColCount-1)/ColsPerPage + 1];

            Top = CellRange.Top;
            Left = CellRange.Left;
			
		}

		private static readonly ZOrderComparer ZOrderComparerMethod = new ZOrderComparer();
		
		internal void Fill(ExcelFile Workbook)
		{
			for (int i = Workbook.ObjectCount; i >= 1; i--)
			{
                TShapeProperties sp = Workbook.GetObjectProperties(i, false);
				// Comments are skipped only when the workbook is set to not print them.
				if (!sp.IsPrintable || !sp.Visible || sp.ObjectType == TObjectType.Comment && Workbook.PrintComments == TPrintCommentsType.NoPrinting) continue;
				
				TClientAnchor ca = sp.NestedAnchor;
				if (ca == null) continue;

				// The index is clamped to the grid only on the side it can overflow, so anchors
				// starting above or left of the range go into the first block.
				int r1 = (ca.Row1 - Top)/RowsPerPage;
				if (r1 < 0) r1 = 0;

                int r2 = (ca.Row2 - Top)/RowsPerPage;
                if (r2 >= Pages.GetLength(0)) r2 = Pages.GetLength(0) - 1;

                int c1 = (ca.Col1 - Left)/ColsPerPage;
                if (c1 < 0) c1 = 0;

                int c2 = (ca.Col2 - Left)/ColsPerPage;
                if (c2 >= Pages.GetLength(1)) c2 = Pages.GetLength(1) - 1;


				for (int r = r1; r <= r2; r++)
				{
					for (int c = c1; c <= c2; c++)
					{
						// The object index becomes the z-order that GetShapes sorts and removes
						// duplicates by.
						sp.zOrder = i;
						if (Pages[r, c] == null) Pages[r, c] = new TShapePropertiesList();
						Pages[r, c].Add(sp);
					}
				}
			}
		}

		internal TShapePropertiesList GetShapes(int Row1, int Col1, int Row2, int Col2)
		{
			int r1 = (Row1 - Top)/RowsPerPage;
			if (r1 < 0) r1 = 0;

			int r2 = (Row2 - Top)/RowsPerPage;
			if (r2 >= Pages.GetLength(0)) r2 = Pages.GetLength(0) - 1;

			int c1 = (Col1 - Left)/ColsPerPage;
			if (c1 < 0) c1 = 0;

			int c2 = (Col2 - Left)/ColsPerPage;
			if (c2 >= Pages.GetLength(1)) c2 = Pages.GetLength(1) - 1;

            TShapePropertiesList toReturn = new TShapePropertiesList();
			for (int r = r1; r <= r2; r++)
			{
				for (int c = c1; c <= c2; c++)
				{
					TShapePropertiesList pg = Pages[r, c];
					if (pg == null) continue;

					for (int i = pg.Count - 1; i >= 0; i--)
					{
						TShapeProperties v = pg[i];
			
						TClientAnchor ca = v.NestedAnchor;
						// A block can hold shapes that extend beyond the requested region, so the
						// real anchor is checked again.
						if (ca.Row1 > Row2 || ca.Row2 < Row1 || ca.Col1 > Col2 || ca.Col2 < Col1) continue; //Anchor must still be visible.

						// A shape stored in several blocks has the same zOrder each time, so a hit
						// here means it is already in the list and it is not added again.
						int where = toReturn.BinarySearch(v, ZOrderComparerMethod);
						if (where < 0)
						{
							where = ~where;
							toReturn.Insert(where, v);
						}
					}
				}
			}

			return toReturn;
		}
	}

	/// <summary>
	/// Orders shapes by zOrder, with null sorting before any shape.
	/// </summary>
	internal class ZOrderComparer: IComparer<TShapeProperties>
	{

        #region IComparer Members

        public int Compare(TShapeProperties x, TShapeProperties y)
		{
			if (x == null)
			{
				if (y == null) return 0;
				return -1;
			}
			if (y == null) return 1;

			return x.zOrder.CompareTo(y.zOrder);
		}

		#endregion
	}
	
}
