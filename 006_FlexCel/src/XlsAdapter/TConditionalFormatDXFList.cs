/*
 * Keeps a sheet's conditional-format blocks and builds, on demand, everything needed to format one
 * cell. Edits set dirty flags instead of doing work. The next ConditionallyModifyFormat renumbers
 * priorities, recalculates each block and fills a quad tree of ranges, or only recalculates when
 * values are merely stale. Cell lookups cache the quad-tree region last found and its sorted
 * rules, so nearby cells reuse them until a cell falls outside that region.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;
using System.Diagnostics;
using System.Linq;

namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// This class is a list of TConditionalFormatDXF.
    /// It fixes the priorities of the rules and uses a spatial index (quad tree)
    /// to find the conditional formats that apply to a given cell.
    /// </summary>
    internal partial class TConditionalFormatDXFList
    {
        private readonly List<TConditionalFormatDXF> FList;
        /// <summary>
        /// Rules by ID, compared ignoring case, created on the first AddIds and dropped by
        /// ClearIds.
        /// </summary>
        private Dictionary<string, TConditionalFormatRuleDXF> RulesByID;
        /// <summary>
        /// Set by Add and CopyFrom; cleared by FixPriorities and Clear.
        /// </summary>
        private bool NeedsToFixPriorities;
        private bool NeedsToRebuildIndex;
        /// <summary>
        /// Values changed but ranges did not, so only a recalculation is needed, not a new index.
        /// </summary>
        private bool NeedsToRecalc;
        private readonly TQuadTree<TExcelRangeAndRules> SpatialIndex;
        /// <summary>
        /// Region returned by the last quad-tree lookup; any cell inside it shares
        /// SortedRulesToApply.
        /// </summary>
        private TExcelRange SpatialIndexRange;
        private List<TRuleAndExcelRange> SortedRulesToApply;

        public TConditionalFormatDXFList()
        {
            FList = new List<TConditionalFormatDXF>();
            // Starts dirty so the first lookup builds the index.
            NeedsToRebuildIndex = true;
            NeedsToRecalc = true;
            SpatialIndex = new TQuadTree<TExcelRangeAndRules>();
            SpatialIndexRange = null;
        }

        public int Count
        {
            get
            {
                return FList.Count;
            }
        }

        internal void RemoveAt(int index)
        {
            FList.RemoveAt(index);
            NeedsToRebuildIndex = true;
        }

        internal void Clear()
        {
            FList.Clear();
            NeedsToFixPriorities = false;
            NeedsToRebuildIndex = true;
        }

        internal void Add(TConditionalFormatDXF Item)
        {
            FList.Add(Item);
            NeedsToFixPriorities = true;
            NeedsToRebuildIndex = true;
        }

        public TConditionalFormatDXF this[int index]
        {
            get
            {
                return FList[index];
            }
        }
        #region Biff12

        internal bool Has2010Entries()
        {
            for (int i = FList.Count - 1; i >= 0; i--)
            {
                if (CFNeeds2010(i)) return true;
            }

            return false;
        }

        internal bool CFNeeds2010(int index)
        {
            TConditionalFormatDXF dxf = FList[index];
            for (int j = 0; j < dxf.Rules.Length; j++)
            {
                if (dxf.Rules[j].RuleNeeds2010()) return true;
            }
            return false;
        }

        internal bool NeedsToBeSaved(int index, bool Is2010)
        {
            TConditionalFormatDXF dxf = FList[index];
            for (int j = 0; j < dxf.Rules.Length; j++)
            {
                if (dxf.Rules[j].NeedsToBeSaved(Is2010)) return true;
            }
            return false;
        }

        internal void AddIds(List<TConditionalFormatRuleDXF> rules)
        {
            for (int i = 0; i < rules.Count; i++)
            {
                // Null or empty IDs are skipped; a later rule with the same ID replaces the
                // earlier one.
                if (!string.IsNullOrEmpty(rules[i].ID))
                {
                    if (RulesByID == null) RulesByID = new Dictionary<string, TConditionalFormatRuleDXF>(StringComparer.OrdinalIgnoreCase);
                    RulesByID[rules[i].ID] = rules[i];
                }
            }
        }

        internal void Add2010(bool IsPivot, List<TConditionalFormatRuleDXF> rules, TRangeValuesList ranges)
        {
            // Uses the constructor that computes AllRange from the ranges.
            Add(new TConditionalFormatDXF(IsPivot, rules.ToArray(), ranges));
        }

        internal void ClearIds()
        {
            RulesByID = null;
        }
        #endregion

        internal void CopyFrom(TConditionalFormatDXFList aXlsxConditionalFormats, TSheetInfo SheetInfo)
        {
            // Copying into itself is refused: Add appends to the list the loop reads, and the loop
            // bound is re-read each pass.
            if (aXlsxConditionalFormats == this) XlsMessages.ThrowException(XlsErr.ErrInternal);

            for (int i = 0; i < aXlsxConditionalFormats.Count; i++)
            {
                Add(aXlsxConditionalFormats[i].Clone(SheetInfo));
            }

            // Taken from the source after Add has set it, so a source whose priorities are already
            // fixed does not force another renumbering.
            NeedsToFixPriorities = aXlsxConditionalFormats.NeedsToFixPriorities;
            NeedsToRebuildIndex = true;
        }

        /// <summary>
        /// Collects every rule from every block, sorts them with their own comparison, and makes
        /// priorities strictly increasing and at least 1. Example: 0,2,2,5 becomes 1,2,3,5; only a
        /// value not above its predecessor changes.
        /// </summary>
        internal void FixPriorities()
        {
            if (!NeedsToFixPriorities) return;
            NeedsToFixPriorities = false;

            List<TConditionalFormatRuleDXF> rules = new List<TConditionalFormatRuleDXF>(FList.Count);
            for (int i = 0; i < FList.Count; i++)
            {
                TConditionalFormatRuleDXF[] dxfRules = FList[i].Rules;
                if (dxfRules == null) continue;
                for (int j = 0; j < dxfRules.Length; j++)
                {
                    rules.Add(dxfRules[j]);
                }
            }

            MergeSort.Sort(rules);
            if (rules.Count == 0) return;

            if (rules.Count > 0 && rules[0].Priority < 1) rules[0].Priority = 1;
            for (int i = 1; i < rules.Count; i++)
            {
                if (rules[i - 1].Priority >= rules[i].Priority)
                {
                    rules[i].Priority = rules[i - 1].Priority + 1; //Use 1 based priority
                }
            }
        }

        internal void SetEntry(int index, TConditionalFormatDXF conditionalFormatDXF)
        {
            FList[index] = conditionalFormatDXF;
            NeedsToRebuildIndex = true;
        }

		internal void UpdateDeletedRanges(TDeletedRanges DeletedRanges)
		{
			int n = FList.Count;
			for (int i = 0; i < n; i++)
			{
				FList[i].UpdateDeletedRanges(DeletedRanges);
			}
		}

        private bool CopiedOutsideRange(TXlsCellRange SourceRange, int DestRow, int DestCol, TFlxInsertMode InsertMode)
        {
            // For row or column deleting modes, the first source row or column counts as outside.
            // Example: source rows 5-10 with DestRow 5 gives true under ShiftCellsUp, but false
            // under other modes.
            int Rdel = (InsertMode == TFlxInsertMode.ShiftCellsUp || InsertMode == TFlxInsertMode.ShiftEntireRows) ? 1 : 0;
            int Cdel = (InsertMode == TFlxInsertMode.ShiftCellsLeft || InsertMode == TFlxInsertMode.ShiftEntireColumns) ? 1 : 0;

            if (SourceRange.Top + Rdel > DestRow || SourceRange.Bottom < DestRow || SourceRange.Left + Cdel > DestCol || SourceRange.Right < DestCol)
                return true;

            return false;
        }

        internal void DeleteRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
        {
            NeedsToRebuildIndex = true;

            // The index advances only when nothing is removed, so the block shifted into slot i is
            // still processed; Count is re-read each pass.
            int i = 0;
            while (i < Count)
            {
                bool IsEmpty;
                FList[i].DeleteRange(CellRange, aRowCount, aColCount, SheetInfo, out IsEmpty);
                if (IsEmpty) RemoveAt(i);
                else i++;
            }
        }

        internal void MoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
        {
            NeedsToRebuildIndex = true;

            int n = Count;
            for (int i = 0; i < n; i++)
            {
                FList[i].MoveRange(CellRange, NewRow, NewCol, SheetInfo);
            }
        }

		internal void InvalidateRecalc()
		{
			NeedsToRecalc = true;
		}

        /// <summary>
        /// Recalculates each block, then adds one quad-tree item per range. Each item carries its
        /// block's whole rule array.
        /// </summary>
        internal void FillQuadtree(ExcelFile xls, int SheetIndex)
        {
            SpatialIndex.Clear();
            for (int i = 0; i < FList.Count; i++)
            {
                FList[i].Recalc(xls, SheetIndex);
                for (int j = 0; j < FList[i].Ranges.Count; j++)
                {
                    TExcelRange tr = FList[i].Ranges[j];
                    SpatialIndex.Add(new TExcelRangeAndRules(tr.R1, tr.C1, tr.R2, tr.C2, FList[i].Rules));
                }
            }
        }

        private void Recalc(ExcelFile xls, int SheetIndex)
        {
            for (int i = 0; i < FList.Count; i++)
            {
                FList[i].Recalc(xls, SheetIndex);
            }
        }

		internal TFlxFormat ConditionallyModifyFormat(ExcelFile xls, TWorkbookGlobals Globals, int SheetIndex, TFlxFormat Format, int aRow, int aCol, out TDrawingConditionalFormat ExtraInfo)
		{
			ExtraInfo = null;
			// Null means no conditional formatting changes this cell.
			if (Count == 0) return null;

			if (NeedsToRebuildIndex)
			{
				//Very important! When we start recalculating, any value in the file could have changed,
				//so we need to clear the lookup and aggregate caches.
				xls.LookupCache = new TLookupCache();
				xls.AggregateCache.Start();
				// A rebuild also recalculates every block in FillQuadtree, so NeedsToRecalc is
				// cleared with it, and the cached region is dropped because the tree changed.
				FixPriorities();
				FillQuadtree(xls, SheetIndex);
				NeedsToRebuildIndex = false;
				NeedsToRecalc = false;
				SpatialIndexRange = null;
				SortedRulesToApply = null;
			}
			else
			{
				if (NeedsToRecalc)
				{
					xls.LookupCache = new TLookupCache();
					xls.AggregateCache.Start();
					Recalc(xls, SheetIndex);
				}
				NeedsToRecalc = false;
			}

			// A cell inside the cached region reuses the sorted rules. Otherwise the tree is
			// queried, and the region it returns becomes the new cache.
			if (SpatialIndexRange == null || !SpatialIndexRange.Contains(aRow, aCol))
			{
				SortedRulesToApply = null;
				var cf = SpatialIndex.Find(aRow, aCol, out SpatialIndexRange);
				if (SpatialIndexRange == null) return null;
				// A region with no formats stays cached, so later cells inside it stop at the null
				// check below without a new query.
				if (cf == null) return null;
				Debug.Assert(SpatialIndexRange.Contains(aRow, aCol), "Spatial index did not return correct cached range");
				SortedRulesToApply = CalcSortedRulesToApply(cf);
			}

			if (SortedRulesToApply == null) return null;

            var result = ApplyFormatRules(Globals, Format, xls, SheetIndex, aRow, aCol, out ExtraInfo);
            return result;
		}

        private List<TRuleAndExcelRange> CalcSortedRulesToApply(List<TExcelRangeAndRules> RulesToApply)
        {
            var toSort = new List<TRuleAndExcelRange>();
            for (int j = 0; j < RulesToApply.Count; j++)
            {
                // Each rule of each block becomes its own entry carrying the block's range. Null
                // entries are skipped, and so are blocks whose range misses the cached region.
                if (RulesToApply[j] == null || RulesToApply[j].Rules == null) continue;
                int n = RulesToApply[j].Rules.Length;
                for (int i = 0; i < n; i++)
                {
                    if (!SpatialIndexRange.Intersects(RulesToApply[j])) continue; //this entire formatting does not apply.

                    TRuleAndExcelRange toAdd = new TRuleAndExcelRange(RulesToApply[j].R1, RulesToApply[j].C1, RulesToApply[j].R2, RulesToApply[j].C2, RulesToApply[j].Rules[i]);
                    toSort.Add(toAdd);
                }
            }

            // Order comes from TRuleAndExcelRange's comparison.
            toSort.Sort();
            return toSort;
        }
    }
}
