/*
 * Keeps a sheet's merged ranges in FList, with a quadtree built from it only when needed. Each
 * method that changes FList sets NeedsToRebuildIndex, and spatial queries call RebuildIndex first,
 * which refills the tree and resets each entry's PosInList. Entries found through the tree are
 * deleted afterwards by position, highest first. Saving splits ranges into records of at most
 * MaxRangesPerRecord entries, either for the whole list or only for the ranges reported inside a
 * given range.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;


namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Stores a group of cells.
	/// </summary>
	internal class TMergedCell : TExcelRange
	{
		/// <summary>
		/// Index of this range in FList as of the last tree fill or merge; used to delete entries
		/// found through the tree.
		/// </summary>
		internal int PosInList;
		
	
	}

	/// <summary>
	/// Stores a list of merged cells.
	/// </summary>
	internal class TMergedCellList
	{
		public TMergedCellList()
		{
			SpatialIndex = new TQuadTree<TMergedCell>();
			FList = new TRangeValuesList(TExcelRange.Length, false, false, false, false);
			NeedsToRebuildIndex = true;
		}

		internal void AddFromFile(TMergedCell a)
		{
			FList.AddForced(a);
			NeedsToRebuildIndex = true;
		}

		internal void AddFromXlsxFile(TXlsCellRange range)
		{
			// Inverted ranges and ranges past the sheet limits are ignored, and so are single-cell
			// ranges.
			if (range.Top < 0 || range.Bottom < range.Top || range.Bottom > FlxConsts.Max_Rows 
				|| range.Left < 0 || range.Right < range.Left || range.Right > FlxConsts.Max_Columns)  return;
			if (range.Top == range.Bottom && range.Left == range.Right) return; 
			
			TMergedCell a = new TMergedCell();
			a.R1 = range.Top;
			a.R2 = range.Bottom;
			a.C1 = range.Left;
			a.C2 = range.Right;
			AddFromFile(a);
		}

		/// <summary>
		/// The tree is refilled only when the flag is set, so queries with no edit between them
		/// reuse the same tree.
		/// </summary>
		internal void RebuildIndex()
		{
			if (NeedsToRebuildIndex)
			{
				FillQuadtree();
				NeedsToRebuildIndex = false;
			}
		}

		internal void FillQuadtree()
		{
			SpatialIndex.Clear();
			for (int i = 0; i < FList.Count; i++) 
			{
				TMergedCell mc = (TMergedCell) FList[i];
				mc.PosInList = i;
				SpatialIndex.Add(mc);
			}
		}

		/// <summary>
		/// Widens CellRange to cover every merged range, storing columns one past C2 but rows at
		/// R2. With Left Null, Right 3 and a range over columns 2 to 5, the result is Left 2, Right
		/// 6.
		/// </summary>
		internal void CalcUsedMerged(TXlsCellRange CellRange)
		{
			for (int i = FList.Count, Count = 0; Count < i; Count++)
			{
				TExcelRange range = FList[Count];
				int iColStart = range.C1;
				int iColEnd = range.C2 + 1;

				if (CellRange.Left == FlxConsts.Null || iColStart < CellRange.Left)
					CellRange.Left = iColStart;
				if (iColEnd > CellRange.Right)
					CellRange.Right = iColEnd;

				int iRowStart = range.R1;
				int iRowEnd = range.R2;

				if (iRowStart < CellRange.Top)
					CellRange.Top = iRowStart;
				if (iRowEnd > CellRange.Bottom)
					CellRange.Bottom = iRowEnd;
			}
		}

		internal TXlsCellRange CellMergedBounds(int aRow, int aCol)
		{
			RebuildIndex();
			// With no merged cell reported, the result is the cell itself; if several are
			// reported, the last one wins.
			TXlsCellRange Result = new TXlsCellRange();

			Result.Left = aCol;
			Result.Right = aCol;
			Result.Top = aRow;
			Result.Bottom = aRow;

			SpatialIndex.Loop(aRow, aCol, aRow, aCol, true, 
				delegate(TMergedCell mc)
				{
					Result.Top = mc.R1;
					Result.Bottom = mc.R2;
					Result.Left = mc.C1;
					Result.Right = mc.C2;
				});
			return Result;
		}

		internal TXlsCellRange CellMergedList(int index)
		{
			TExcelRange mc = FList[index];
			return new TXlsCellRange(mc.R1-0, mc.C1-0, mc.R2-0, mc.C2-0);
		}

		internal int CellMergedListCount()
		{
			return FList.Count;
		}

		/// <summary>
		/// Steps through FList with state.Position and returns null after the last range.
		/// </summary>
		internal TXlsCellRange CellMergedNext(ref TCellMergedState state)
		{
			if (state.Position >= FList.Count) return null;
			state.Position++;
			return CellMergedList(state.Position - 1);
		}

		internal void Clear()
		{
			FList.Clear();
			NeedsToRebuildIndex = true;
		}

		internal void CopyFrom(TMergedCellList mergedCells, TSheetInfo SheetInfo)
		{
			// Copying a list into itself is refused; the loop rereads the count, so appending to
			// the same list would never end.
			if (mergedCells.FList == FList)
				XlsMessages.ThrowException(XlsErr.ErrDoubleSourceCopy);

			for (int i = 0; i < mergedCells.CellMergedListCount(); i++)
			{
				// Existing entries are kept, and the clones are appended.
				FList.AddForced((TMergedCell)mergedCells.FList[i].Clone());
			}
			NeedsToRebuildIndex = true;
		}

		/// <summary>
		/// With checkOtherCells, the rectangle keeps growing until no merged cell the tree reports
		/// for it reaches past its edges. Each reported cell is queued for removal. If rows 1-2 are
		/// merged and an existing merge over rows 2-4 is reported, the range becomes rows 1-4 and
		/// another pass runs.
		/// </summary>
		internal void MergeCells(int r1, int c1, int r2, int c2, bool checkOtherCells)
		{
			RebuildIndex();
			int ar1 = r1;
			int ar2 = r2;
			int ac1 = c1;
			int ac2 = c2;
			bool Expanded = true;
			List<int> ToRemove = null;
			if (checkOtherCells)
			{
				while (Expanded)
				{
					Expanded = false;
					SpatialIndex.Loop(ar1, ac1, ar2, ac2, true, 
						delegate(TMergedCell mc)
						{
							if (mc.R1 < ar1)
							{
								ar1 = mc.R1;
								Expanded = true;
							}
							if (mc.R2 > ar2)
							{
								ar2 = mc.R2;
								Expanded = true;
							}
							if (mc.C1 < ac1)
							{
								ac1 = mc.C1;
								Expanded = true;
							}
							if (mc.C2 > ac2)
							{
								ac2 = mc.C2;
								Expanded = true;
							}
							// The same cell can be reported on several passes; RemoveToRemove
							// skips the repeated positions.
							AddToRemove(ref ToRemove, mc.PosInList);
						});
				}
			}
			TMergedCell toMerge = new TMergedCell();
			toMerge.R1 = ar1;
			toMerge.R2 = ar2;
			toMerge.C1 = ac1;
			toMerge.C2 = ac2;
			// The new range goes after every queued position, so deleting those entries does not
			// remove it.
			toMerge.PosInList = FList.Count;
			FList.AddForced(toMerge);
			// If nothing was absorbed, adding one entry keeps the tree valid. Otherwise positions
			// shift, so the tree is cleared and rebuilt on next use.
			if (ToRemove == null)
			{
				SpatialIndex.Add(toMerge);
			}
			else
			{
				SpatialIndex.Clear();
				NeedsToRebuildIndex = true;
				RemoveToRemove(ToRemove);
			}
		}

		/// <summary>
		/// Deleting from the highest position down keeps the lower positions correct while the list
		/// shrinks.
		/// </summary>
		private void RemoveToRemove(List<int> ToRemove)
		{
			NeedsToRebuildIndex = true;
			ToRemove.Sort();
			int max = int.MaxValue;
			for (int i = ToRemove.Count - 1; i >= 0; i--)
			{
				if (max == ToRemove[i])
					continue;
				max = ToRemove[i];
				FList.Delete(max);
			}
		}

		private void AddToRemove(ref List<int> toRemove, int posInList)
		{
			if (toRemove == null)
				toRemove = new List<int>();
			toRemove.Add(posInList);
		}


		private readonly TQuadTree<TMergedCell> SpatialIndex;
		private readonly TRangeValuesList FList;
		private bool NeedsToRebuildIndex;
		private const int MaxRangesPerRecord = 513;

		/// <summary>
		/// Only ranges with all four bounds equal are removed; looping backward keeps the remaining
		/// indexes valid after each delete.
		/// </summary>
		internal void UnmergeCells(int r1, int c1, int r2, int c2)
		{
			for (int count = FList.Count - 1; count >= 0; count--)
			{
				if (FList[count].R1 == r1
					&& FList[count].R2 == r2
					&& FList[count].C1 == c1
					&& FList[count].C2 == c2)
				{
					FList.Delete(count);
					NeedsToRebuildIndex = true;
				}
			}
		}

		/// <summary>
		/// Positions are gathered during the loop and deleted afterwards, so the tree is not
		/// changed while it is walked.
		/// </summary>
		internal void UnmergeAllInRange(int r1, int c1, int r2, int c2, bool fullyInside)
		{
			RebuildIndex();
			List<int> ToRemove = null;
			SpatialIndex.Loop(r1, c1, r2, c2, fullyInside, delegate(TMergedCell mc)
				{
					AddToRemove(ref ToRemove, mc.PosInList);
				});
			if (ToRemove != null)
			{
				RemoveToRemove(ToRemove);
			}
		}

		internal void DeleteRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
		{
			//Delete range
			FList.ArrangeInsertRange(CellRange, -aRowCount, -aColCount, SheetInfo);
			NeedsToRebuildIndex = true;
		}

		/// <summary>
		/// Shifting insert modes first move existing ranges to make room at the destination. Ranges
		/// are copied only in ExcludeDest mode.
		/// </summary>
		internal void InsertAndCopyRange(TXlsCellRange SourceRange, int DestRow, int DestCol, int aRowCount, int aColCount, TRangeCopyMode CopyMode, TFlxInsertMode InsertMode, TSheetInfo SheetInfo)	
		{
			//Insert cells to make room for Range.
			if (InsertMode == TFlxInsertMode.ShiftRangeDown || InsertMode == TFlxInsertMode.ShiftRangeRight)
			{
				FList.ArrangeInsertRange(SourceRange.OffsetForIns(DestRow, DestCol, InsertMode), aRowCount, aColCount, SheetInfo);
			}

			//Copy Range
			if (CopyMode == TRangeCopyMode.ExcludeDest) FList.CopyRangeExclusive(SourceRange, DestRow, DestCol, aRowCount, aColCount);
			NeedsToRebuildIndex = true;
		}

		internal void MoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)	
		{
			FList.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
			NeedsToRebuildIndex = true;
		}

		/// <summary>
		/// A null range saves every merged cell; otherwise only the ranges the tree reports for
		/// that range are saved.
		/// </summary>
		internal void SaveToStream(IDataStream DataStream, TSaveData SaveData, TXlsCellRange CellRange)
		{
			if (CellRange == null) SaveAllToStream(DataStream, SaveData);
			else SaveRangeToStream(DataStream, SaveData, CellRange);
		}

		private void SaveRangeToStream(IDataStream DataStream, TSaveData SaveData, TXlsCellRange CellRange)
		{
			RebuildIndex();
			int Rc = CountRangeRecords(CellRange);
			if (Rc == 0) return;

			int Line = 0;
			// pos starts at the limit, so the first range writes a header, and each later run of
			// MaxRangesPerRecord ranges starts a new one. For example, 600 ranges give records of
			// 513 and 87.
			int pos = MaxRangesPerRecord;
			SpatialIndex.Loop(CellRange.Top, CellRange.Left, CellRange.Bottom, CellRange.Right, true,
				delegate(TMergedCell mc)
				{
					if (pos == MaxRangesPerRecord)
					{
						// The checked casts throw OverflowException rather than writing a wrapped
						// size or count.
						DataStream.WriteHeader((ushort)TBaseRecord.MergedRecordId, checked((ushort)FList.RecordSizeR(Line, Rc, MaxRangesPerRecord)));
						ushort aRec;
						aRec = checked((ushort)FList.RecordCountR(Line, Rc));
						DataStream.Write16(aRec);
						Line++;
						pos = 0;
					}
					pos++;
					if (pos > MaxRangesPerRecord) 
					{
						pos = 0;
					}
					DataStream.Write((byte[])mc.Data(false), TExcelRange.Length);
				});
		}

		private int CountRangeRecords(TXlsCellRange CellRange)
		{
			int Result = 0;
			RebuildIndex();

			SpatialIndex.Loop(CellRange.Top, CellRange.Left, CellRange.Bottom, CellRange.Right, true,
				delegate(TMergedCell mc) {Result++;});

			return Result;
		}

		private void SaveAllToStream(IDataStream DataStream, TSaveData SaveData)
		{
			if (FList.Count == 0) return;

			int RepeatCount = FList.RepeatCountR(FList.Count);

			for (int i = 0; i < RepeatCount; i++)
			{
				DataStream.WriteHeader((ushort)TBaseRecord.MergedRecordId, checked((ushort)FList.RecordSizeR(i, FList.Count, MaxRangesPerRecord)));
				FList.SaveToStreamR(DataStream, SaveData, i);
			}
		}

		internal long TotalSize(TXlsCellRange CellRange)
		{
			// Sizes use the same split as saving: the whole list for a null range, otherwise only
			// the ranges counted inside it.
			if (CellRange == null) return TotalSizeAll();
			return TotalRangeSize(CellRange);
		}

		private long TotalRangeSize(TXlsCellRange CellRange)
		{
			if (FList.Count == 0) return 0;

			return FList.TotalSizeR(CountRangeRecords(CellRange), MaxRangesPerRecord);
		}

		private long TotalSizeAll()
		{
			if (FList.Count == 0) return 0;

			return FList.TotalSizeR(FList.Count, MaxRangesPerRecord);
		}

		internal bool IsEmpty()
		{
			return FList.Count == 0;
		}

		/// <summary>
		/// Each merged cell reported for sourceRange is clipped to it, skipped if it shrinks to one
		/// cell, and shifted to the destination. With source top-left (10, 2), destination (20, 5),
		/// a merge over rows 9-12 and columns 3-4 becomes rows 20-22, columns 6-7.
		/// </summary>
		internal void MergeRange(TMergedCellList SourceMergedCells, TXlsCellRange sourceRange, int destRow0, int destCol0)
		{
			SourceMergedCells.RebuildIndex();
			bool SameList = SourceMergedCells == this;
			// Within one list, merges wait until the loop ends, because MergeCells changes the
			// list and tree being walked.
			List<TExcelRange> DelayedMerge = SameList ? new List<TExcelRange>() : null;
			SourceMergedCells.SpatialIndex.Loop(sourceRange.Top, sourceRange.Left, sourceRange.Bottom, sourceRange.Right, true,
				delegate(TMergedCell mc)
				{
					int top = mc.R1;
					int bottom = mc.R2;
					int left = mc.C1;
					int right = mc.C2;
					if (top < sourceRange.Top) top = sourceRange.Top;
					if (left < sourceRange.Left) left = sourceRange.Left;
					if (right > sourceRange.Right) right = sourceRange.Right;
					if (bottom > sourceRange.Bottom) bottom = sourceRange.Bottom;
					if (bottom > top || right > left)
					{
						if (SameList)
						{
							DelayedMerge.Add(new TExcelRange(
								top + destRow0 - sourceRange.Top,
								left + destCol0 - sourceRange.Left,
								bottom + destRow0 - sourceRange.Top,
								right + destCol0 - sourceRange.Left));
						}
						else
						{
							MergeCells(top + destRow0 - sourceRange.Top,
								left + destCol0 - sourceRange.Left,
								bottom + destRow0 - sourceRange.Top,
								right + destCol0 - sourceRange.Left,
								true);
						}
					}
				});

			if (SameList)
			{
				for (int i = 0; i < DelayedMerge.Count; i++)
				{
					TExcelRange rng = DelayedMerge[i];
					MergeCells(rng.R1, rng.C1, rng.R2, rng.C2, true);
				}
			}
		}
	}
}
