/*
 * Holds the data sources behind xlsx chart series: a formula record with parsed tokens, and
 * string, multi-level string and numeric references that pair such a formula with a cached copy of
 * the values. When cells, sheets or tables are edited, the reference base class passes each
 * operation on to its formula, but only if one is set. The formula skips the work when its token
 * list is empty. Each type's Clone builds a new object and clones its nested point arrays one
 * element at a time, and unparsed extra content in FutureStorage is copied along with it.
 */
using System;
using FlexCel.Core;
using System.Collections.Generic;

namespace FlexCel.XlsAdapter
{
	#region References
	internal partial class TXlsxChartFormulaRecord
	{
		public TParsedTokenList Tokens;
		/// <summary>
		/// Reused scratch area that the move operation fills. It is reset before each move, and
		/// Clone does not copy it.
		/// </summary>
		private TFormulaBounds Bounds;
		internal TXlsxChartFormulaRecord() { }

		internal TXlsxChartFormulaRecord(TParsedTokenList aTokens)
		{
			Tokens = aTokens;
		}

		/// <summary>
		/// Only the tokens are copied, so the clone starts with null Bounds. It gets fresh ones on
		/// its first move.
		/// </summary>
		internal TXlsxChartFormulaRecord Clone()
		{
			TXlsxChartFormulaRecord result = new TXlsxChartFormulaRecord();
			result.Tokens = Tokens.Clone();
			return result;
		}

		/// <summary>
		/// Bounds are created or cleared first so the manipulator records only this move. A token
		/// error is raised again as an ErrFormulaW error carrying the offending token.
		/// </summary>
		private void ArrangeTokensMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
		{
			try
			{
				if (Bounds == null) Bounds = new TFormulaBounds(); else Bounds.Clear();
				TTokenManipulator.ArrangeMoveRange(Tokens, CellRange, 0, 0, NewRow, NewCol, SheetInfo, Bounds);
			}
			catch (ETokenException ex)
			{
				XlsMessages.ThrowException(XlsErr.ErrFormulaW, ex.Token);
			}
		}
		internal void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
		{
			// An empty token list has no references to shift, so the insert is skipped.
			if (Tokens.Count > 0) ArrangeTokensInsertRange(CellRange, aRowCount, aColCount, 0, 0, SheetInfo);
		}

		internal void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
		{
			if (Tokens.Count > 0) ArrangeTokensMoveRange(CellRange, NewRow, NewCol, SheetInfo);
		}

		internal void ArrangeRenameTable(string oldName, string newName)
		{
			if (Tokens.Count > 0) Tokens.ArrangeRenameTable(oldName, newName);
		}

		/// <summary>
		/// Copying a sheet reuses the sheet-insert rewrite on the tokens. Token errors are reported
		/// the same way as in a move.
		/// </summary>
		internal void ArrangeCopySheet(TSheetInfo SheetInfo)
		{
			if (Tokens.Count == 0) return;
			try
			{
				TTokenManipulator.ArrangeInsertSheets(Tokens, SheetInfo);
			}
			catch (ETokenException ex)
			{
				XlsMessages.ThrowException(XlsErr.ErrFormulaW, ex.Token);
			}
		}

		/// <summary>
		/// The bounds are kept only while Sheet1 is 0 and Sheet2 is -1. Any other pair drops them,
		/// and the next move builds new ones.
		/// </summary>
		internal void ClearBoundsToExternalSheets()
		{
			if (Bounds != null && (Bounds.Sheet1 != 0 || Bounds.Sheet2 != -1)) Bounds = null;
		}

		/// <summary>
		/// A copy goes through the insert path with an empty 0,0,0,0 range and zero row and column
		/// counts, so only the two offsets change the references.
		/// </summary>
		internal void ArrangeCopyRange(int RowOffset, int ColOffset, TSheetInfo SheetInfo)
		{
			if (Tokens.Count > 0) ArrangeTokensInsertRange(new TXlsCellRange(0, 0, 0, 0), 0, 0, RowOffset, ColOffset, SheetInfo);
		}

		internal bool HasExternRefs()
		{
			try
			{
				return TTokenManipulator.HasExternRefs(Tokens, false);
			}
			catch (ETokenException ex)
			{
				// Unlike the other methods, this one builds and throws the exception directly
				// rather than going through XlsMessages.
				throw new ExcelFileException(XlsErr.ErrFormulaW, ex.Token);
			}
		}

	}


	/// <summary>
	/// Base for chart value references. f may be null, and then every Arrange call does nothing.
	/// </summary>
	internal abstract class TXlsxChartRef
	{
		internal TXlsxChartFormulaRecord f;

		public TFutureStorage FutureStorage;

		/// <summary>
		/// Lets code that holds only the base type get a copy of the concrete subclass.
		/// </summary>
		internal abstract TXlsxChartRef CloneBase();

		protected TXlsxChartRef()
		{
		}

		/// <summary>
		/// The formula is cloned only when present. A freshly built target keeps a null f in that
		/// case.
		/// </summary>
		internal void CopyTo(TXlsxChartRef other)
		{
			if (f != null) other.f = f.Clone();
			other.FutureStorage = TFutureStorage.Clone(FutureStorage);
		}

		internal void AddFutureStorage(TFutureStorageRecord R)
		{
			TFutureStorage.Add(ref FutureStorage, R);
		}

		internal void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
		{
			if (f != null) f.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo); //Count may be 0.
		}

		internal void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
		{
			if (f != null) f.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);//Count may be 0.
		}

		internal void ArrangeRenameTable(string oldName, string newName)
		{
			if (f != null) f.ArrangeRenameTable(oldName, newName);
		}

		internal void ArrangeCopySheet(TSheetInfo SheetInfo)
		{
			if (f != null) f.ArrangeCopySheet(SheetInfo);
		}

		internal void ClearBoundsToExternalSheets()
		{
			if (f != null) f.ClearBoundsToExternalSheets();
		}
		internal void ArrangeCopyRange(int RowOffset, int ColOffset, TSheetInfo SheetInfo)
		{
			if (f != null) f.ArrangeCopyRange(RowOffset, ColOffset, SheetInfo);
		}


	}

	internal class TXlsxChartStrRef : TXlsxChartRef
	{
		/// <summary>
		/// Cached string values for the reference. When null, Clone leaves the copy's cache null.
		/// </summary>
		internal TXlsxChartStrData StrCache;

		public TXlsxChartStrRef() { }
		internal TXlsxChartStrRef Clone()
		{
			TXlsxChartStrRef result = new TXlsxChartStrRef();
			CopyTo(result);

			if (StrCache != null) result.StrCache = StrCache.Clone();
			return result;
		}

		internal override TXlsxChartRef CloneBase()
		{
			return Clone();
		}
	}

	internal class TXlsxChartStrData
	{
		/// <summary>
		/// One entry per cached point. Each entry carries its own idx.
		/// </summary>
		internal TXlsxChartStrVal[] Pt;
		
		public TFutureStorage FutureStorage;
		public TXlsxChartStrData() { }

		internal void AddFutureStorage(TFutureStorageRecord R)
		{
			TFutureStorage.Add(ref FutureStorage, R);
		}

		internal TXlsxChartStrData Clone()
		{
			TXlsxChartStrData result = new TXlsxChartStrData();
			result.FutureStorage = TFutureStorage.Clone(FutureStorage);
			if (Pt != null)
			{
				result.Pt = new TXlsxChartStrVal[Pt.Length];
				for (int i = 0; i < Pt.Length; i++)
				{
					result.Pt[i] = Pt[i].Clone();
				}
			}

			return result;
		}
	}

	internal class TXlsxChartStrVal
	{
		internal string Value;
		/// <summary>
		/// Point position stored as a long. Clone copies it unchanged.
		/// </summary>
		internal long idx;

		public TXlsxChartStrVal() { }
		internal TXlsxChartStrVal Clone()
		{
			TXlsxChartStrVal result = new TXlsxChartStrVal();
			result.Value = Value;
			result.idx = idx;
			return result;
		}
	}

	internal class TXlsxChartMultiLvlStrRef : TXlsxChartRef
	{
		internal TXlsxChartMultiLvlStrData MultiLvlStrCache;

		public TXlsxChartMultiLvlStrRef() { }
		internal TXlsxChartMultiLvlStrRef Clone()
		{
			TXlsxChartMultiLvlStrRef result = new TXlsxChartMultiLvlStrRef();
			CopyTo(result);

			if (MultiLvlStrCache != null) result.MultiLvlStrCache = MultiLvlStrCache.Clone();
			return result;
		}

		internal override TXlsxChartRef CloneBase()
		{
			return Clone();
		}
	}

	internal class TXlsxChartMultiLvlStrData
	{
		/// <summary>
		/// Each level holds its own point array, and Clone deep-copies every level and its points.
		/// </summary>
		internal TXlsxChartLvl[] Lvl;

		public TFutureStorage FutureStorage;
		public TXlsxChartMultiLvlStrData() { }

		internal void AddFutureStorage(TFutureStorageRecord R)
		{
			TFutureStorage.Add(ref FutureStorage, R);
		}

		internal TXlsxChartMultiLvlStrData Clone()
		{
			TXlsxChartMultiLvlStrData result = new TXlsxChartMultiLvlStrData();
			result.FutureStorage = TFutureStorage.Clone(FutureStorage);
			if (Lvl != null)
			{
				result.Lvl = new TXlsxChartLvl[Lvl.Length];
				for (int i = 0; i < Lvl.Length; i++)
				{
					result.Lvl[i] = Lvl[i].Clone();
				}
			}

			return result;
		}
	}

	internal class TXlsxChartLvl
	{
		internal TXlsxChartStrVal[] Pt;

		public TXlsxChartLvl() { }
		internal TXlsxChartLvl Clone()
		{
			TXlsxChartLvl result = new TXlsxChartLvl();
			if (Pt != null)
			{
				result.Pt = new TXlsxChartStrVal[Pt.Length];
				for (int i = 0; i < Pt.Length; i++)
				{
					result.Pt[i] = Pt[i].Clone();
				}
			}

			return result;
		}
	}

	internal class TXlsxChartNumRef : TXlsxChartRef
	{
		internal TXlsxChartNumData NumCache;

		public TXlsxChartNumRef() { }
		internal TXlsxChartNumRef Clone()
		{
			TXlsxChartNumRef result = new TXlsxChartNumRef();
			CopyTo(result);

			if (NumCache != null) result.NumCache = NumCache.Clone();
			return result;
		}

		internal override TXlsxChartRef CloneBase()
		{
			return Clone();
		}
	}

	internal class TXlsxChartNumData
	{
		/// <summary>
		/// Format for the whole cache. Each point also has its own FormatCode, and Clone copies
		/// both.
		/// </summary>
		internal string FormatCode;
		internal TXlsxChartNumVal[] Pt;

		public TFutureStorage FutureStorage;
		public TXlsxChartNumData()
		{
		}

		internal void AddFutureStorage(TFutureStorageRecord R)
		{
			TFutureStorage.Add(ref FutureStorage, R);
		}

		internal TXlsxChartNumData Clone()
		{
			TXlsxChartNumData result = new TXlsxChartNumData();
			result.FormatCode = FormatCode;
			result.FutureStorage = TFutureStorage.Clone(FutureStorage);
			if (Pt != null)
			{
				result.Pt = new TXlsxChartNumVal[Pt.Length];
				for (int i = 0; i < Pt.Length; i++)
				{
					result.Pt[i] = Pt[i].Clone();
				}
			}

			return result;
		}
	}

	class TXlsxChartNumValIdxComparer : IComparer<TXlsxChartNumVal>
	{
		/// <summary>
		/// Orders points by idx, with null placed before any point: two nulls compare equal, and
		/// idx 5 against idx 2 returns a positive value.
		/// </summary>
		public int Compare(TXlsxChartNumVal x, TXlsxChartNumVal y)
		{
			if (x == null)
			{
				if (y == null) return 0;
				return -1;
			}

			if (y == null) return 1;

			return x.idx.CompareTo(y.idx);
		}

	}

	internal class TXlsxChartNumVal
	{
		internal string FormatCode;
		/// <summary>
		/// Held as an object, and Clone assigns the same reference to the copy.
		/// </summary>
		internal object Value;
		internal long idx;

		public TXlsxChartNumVal() { }

		internal TXlsxChartNumVal Clone()
		{
			TXlsxChartNumVal result = new TXlsxChartNumVal();
			result.FormatCode = FormatCode;
			result.Value = Value;
			result.idx = idx;
			return result;
		}
	}


	#endregion
}
