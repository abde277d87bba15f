/*
 * Maps each cell of a multi-cell array formula range, except the top-left anchor cell, to the
 * formula record shared by the range. Add fills the map for one range. Get looks up a single cell.
 * ClearSheet empties the map so that it can be reused for another sheet.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Used to track cells belonging to a multi cell array formula.
	/// </summary>
	internal class T2dCellList
	{
		private readonly Dictionary<TOneCellRef, TFormulaRecord> ArrayFmlas;

		#region Methods
		public void Add(TXlsCellRange Range, TFormulaRecord Fmla)
		{
			for (int r = Range.Top; r <= Range.Bottom; r++)
				for (int c = Range.Left; c <= Range.Right; c++)
				{
					// The anchor cell is skipped, so Get returns null for it. Dictionary.Add
					// throws if two added ranges share a non-anchor cell.
					if (r != Range.Top || c != Range.Left)
					{
						ArrayFmlas.Add(new TOneCellRef(r, c), Fmla);
					}
				}
		}

		public TFormulaRecord Get(int aRow, int aCol)
		{
			TFormulaRecord v;
			// A cell that no added range covers yields null rather than an exception.
			if (!ArrayFmlas.TryGetValue(new TOneCellRef(aRow, aCol), out v)) return null;
			return v;
		}
		#endregion

		internal void ClearSheet() 
		{
			ArrayFmlas.Clear();			
		}

		#region Constructor 

		public T2dCellList()
		{
			ArrayFmlas = new Dictionary<TOneCellRef, TFormulaRecord>();
		}
		#endregion
	}
}
