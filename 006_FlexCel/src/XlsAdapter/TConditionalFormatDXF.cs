/*
 * Holds one conditional-format block: a list of cell ranges, the rules applied to them, and a
 * cached bounding box (AllRange) of those ranges. Insert, delete, copy and move operations shift
 * the ranges first, then let each rule adjust itself relative to the old box, and finally rebuild
 * the box. Recalc gathers the sheet statistics the rules need, such as min/max, a sorted value
 * list, duplicates or a standard deviation, computing only what some rule asks for, and hands them
 * to every rule. It also converts to and from the public TConditionalFormat.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// A dxf conditional format record. Contains one or more conditional
    /// formatting rules to apply on the given ranges.
    /// </summary>
    internal class TConditionalFormatDXF
    {
        /// <summary>
        /// Maximum ranges per record, passed to TRangeValuesList.FromXlsCellRange when building
        /// from a public format.
        /// </summary>
        internal const int MaxEntriesXls = 513;

        private TConditionalFormatRuleDXF[] FRules;

        private bool FIsPivot;

        private TRangeValuesList FRanges;

        /// <summary>
        /// Bounding box of every range in FRanges, rebuilt by FixAllRange. Rules receive its
        /// top-left corner as their reference cell when shifted, and overlap tests use it as a
        /// quick filter.
        /// </summary>
        internal TExcelRange AllRange;

        /// <summary>
        /// Cells Recalc found to be duplicated, filled only when a DuplicateValues or UniqueValues
        /// rule exists; null otherwise.
        /// </summary>
        internal HashSet<TCellRowAndCol> Duplicates = null;

            #region construct

        /// <summary>
        /// Computes AllRange from the ranges, so aRanges must be non-null here.
        /// </summary>
        internal TConditionalFormatDXF(bool aIsPivot, TConditionalFormatRuleDXF[] aRules, TRangeValuesList aRanges)
            :this(aIsPivot, aRules, aRanges, null)
        {
            FixAllRange();
        }

        /// <summary>
        /// Takes AllRange as given without recomputing it; Clone uses this to copy an already
        /// computed box.
        /// </summary>
        public TConditionalFormatDXF(bool aIsPivot, TConditionalFormatRuleDXF[] aRules, TRangeValuesList aRanges, TExcelRange aAllRange)
        {
                FIsPivot = aIsPivot;
                FRules = aRules;
                FRanges = aRanges;
                AllRange = aAllRange;
        }
            #endregion
			#region Properties

            public TConditionalFormatRuleDXF[] Rules
            {
                get { return FRules; }
                set
                {
                    FRules = value;
                }
            }

            public bool IsPivot
            {
                get {return FIsPivot; }
                set { FIsPivot = value; }
            }

            public TRangeValuesList Ranges
            {
                get
                {
                    return FRanges;
                }
                set
                {
                    FRanges = value;
                }
            }
			#endregion
            #region Insert/Delete/Move cols & rows

            internal void UpdateDeletedRanges(TDeletedRanges DeletedRanges)
            {
                for (int i = 0; i < Rules.Length; i++)
                {
                    Rules[i].UpdateDeletedRanges(DeletedRanges);
                }
            }

            /// <summary>
            /// Example: ranges rows 1-2/cols 1-2 and rows 5-6/cols 3-4 give AllRange rows 1-6, cols
            /// 1-4. An empty list gives a default TExcelRange.
            /// </summary>
            internal void FixAllRange()
            {
                if (FRanges.Count > 0)
                {
                    // Cloned so that widening the box does not change the first stored range.
                    AllRange = (TExcelRange)FRanges[0].Clone();
                    for (int i = FRanges.Count - 1; i >= 1; i--)
                    {
                        TExcelRange r = FRanges[i];
                        if (r.C1 < AllRange.C1) AllRange.C1 = r.C1;
                        if (r.C2 > AllRange.C2) AllRange.C2 = r.C2;
                        if (r.R1 < AllRange.R1) AllRange.R1 = r.R1;
                        if (r.R2 > AllRange.R2) AllRange.R2 = r.R2;
                    }
                }
                else AllRange = new TExcelRange();
            }

            /// <summary>
            /// The ranges shift first, but rules still get the pre-shift AllRange corner because
            /// FixAllRange runs only at the end; moving FixAllRange earlier would give rules the
            /// wrong reference cell.
            /// </summary>
            internal void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo)
            {
                FRanges.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo);
                for (int i = 0; i < FRules.Length; i++)
                {
                    FRules[i].ArrangeInsertRange(CellRange, AllRange.R1, AllRange.C1, aRowCount, aColCount, SheetInfo);
                }
                FixAllRange();
            }

            internal void InsertAndCopyRange(TXlsCellRange SourceRange, int DestRow, int DestCol, int aRowCount, int aColCount, TRangeCopyMode CopyMode, TFlxInsertMode InsertMode, TSheetInfo SheetInfo)
            {
                // True when AllRange overlaps SourceRange, computed from the bounds before the
                // insert below shifts them.
                bool CopiedOutsideRange = !(AllRange.R1 > SourceRange.Bottom || AllRange.R2 < SourceRange.Top || AllRange.C1 > SourceRange.Right || AllRange.C2 < SourceRange.Left);

                if (InsertMode == TFlxInsertMode.ShiftCellsDown ||
                   InsertMode == TFlxInsertMode.ShiftCellsRight)
                {
                    ArrangeInsertRange(SourceRange.OffsetForIns(DestRow, DestCol, InsertMode),  aRowCount, aColCount, SheetInfo);
                }

                // The copy is skipped only when the box overlaps the source and CopyMode is Merge.
                // CopyRangeInclusive widens AllRange through the ref arguments instead of a full
                // FixAllRange.
                if (!CopiedOutsideRange || CopyMode != TRangeCopyMode.Merge)
                FRanges.CopyRangeInclusive(SourceRange, DestRow, DestCol,  aRowCount, aColCount, ref AllRange.R1, ref AllRange.R2, ref AllRange.C1, ref AllRange.C2);
            }

            internal void ReplaceCopiedRanges(TXlsCellRange SourceRange, int DestRow, int DestCol, int aRowCount, int aColCount)
            {
                // The ref arguments are updated during the copy, then FixAllRange recomputes the
                // box from the final list.
                FRanges.CopyRangeInclusiveWithoutMerge(SourceRange, DestRow, DestCol, aRowCount, aColCount, ref AllRange.R1, ref AllRange.R2, ref AllRange.C1, ref AllRange.C2);
                FixAllRange();
            }


            /// <summary>
            /// A delete is an insert with negated counts. IsEmpty tells the caller that no range is
            /// left, so the block can be dropped.
            /// </summary>
            internal void DeleteRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo, out bool IsEmpty)
            {
                ArrangeInsertRange(CellRange, -aRowCount,  -aColCount, SheetInfo);
                IsEmpty = Ranges.Count == 0;
            }

            internal void ArrangeMoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
            {
                FRanges.ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
                for (int i = 0; i < FRules.Length; i++)
                {
                    FRules[i].ArrangeMoveRange(CellRange, AllRange.R1, AllRange.C1, NewRow, NewCol, SheetInfo);
                }
                FixAllRange();
            }

            internal void MoveRange(TXlsCellRange CellRange, int NewRow, int NewCol, TSheetInfo SheetInfo)
            {
                ArrangeMoveRange(CellRange, NewRow, NewCol, SheetInfo);
            }
            #endregion

            /// <summary>
            /// Deep copy: a new range list with the same settings, each rule cloned for SheetInfo,
            /// and AllRange cloned rather than recomputed.
            /// </summary>
            internal TConditionalFormatDXF Clone(TSheetInfo SheetInfo)
            {
                TRangeValuesList NewRanges = new TRangeValuesList(FRanges.MaxRangesPerRecord, FRanges.Allow1Cell, FRanges.ExpandRanges, FRanges.AllowToMerge, FRanges.CanCopyPartial);
                NewRanges.CopyFrom(FRanges);
                TConditionalFormatRuleDXF[] NewRules = new TConditionalFormatRuleDXF[FRules.Length];
                for (int i = 0; i < NewRules.Length; i++)
                {
                    NewRules[i] = FRules[i].Clone(SheetInfo);
                }
                return new TConditionalFormatDXF(IsPivot, NewRules, NewRanges, (TExcelRange)(AllRange.Clone()));
            }

            

            internal TConditionalFormat ToConditionalFormat(ICellList CellList)
            {
                TXlsCellRange[] xlsRanges = Ranges.GetXlsCellRanges(IsPivot);
                TConditionalFormatRule[] pubRules = new TConditionalFormatRule[FRules.Length];
                for (int i = 0; i < pubRules.Length; i++)
                {
                    pubRules[i] = FRules[i].ToPublicRule(CellList);
                }
                return new TConditionalFormat(xlsRanges, pubRules, IsPivot);
            }

            /// <summary>
            /// A null or invalid format throws before anything is built; rules keep their order.
            /// </summary>
            internal static TConditionalFormatDXF FromConditionalFormat(ExcelFile xls, TWorkbookGlobals Globals, TConditionalFormat formatCondition)
            {
                if (formatCondition == null) FlxMessages.ThrowException(FlxErr.ErrNullConditionalFormat);
                CondFmtError error = formatCondition.CheckIsValid();
                if (error != CondFmtError.NoError) FlxMessages.ThrowException(error);
                TRangeValuesList ranges = TRangeValuesList.FromXlsCellRange(MaxEntriesXls, true, false, true, false, formatCondition.Ranges, formatCondition.IsPivot);

                TConditionalFormatRuleDXF[] formats = new TConditionalFormatRuleDXF[formatCondition.Rules.Length];
                for (int i = 0; i < formats.Length; i++)
                {
                    formats[i] = TConditionalFormatRuleDXF.FromPublicRule(formatCondition.Rules[i], xls, Globals);
                }

                return new TConditionalFormatDXF(formatCondition.IsPivot, formats, ranges);
            }

            internal bool NeedsToBeCopied()
            {
                for (int i = 0; i < Rules.Length; i++)
                {
                    if (Rules[i].NeedsToBeCopied()) return true;
                }
                return false;
            }

        internal bool IncludesCellsFromRange(TXlsCellRange SourceRange)
        {
			// Bounding-box test. Example: AllRange rows 3-5 against source rows 6-8 fails because
			// R2 (5) < Top (6). Overlap with the box alone gives true even if no single range
			// touches the source.
			return !(AllRange.R1 > SourceRange.Bottom || AllRange.R2 < SourceRange.Top || AllRange.C1 > SourceRange.Right || AllRange.C2 < SourceRange.Left);
		}

		internal void Recalc(ExcelFile xls, int SheetIndex)
		{
			// Cleared first so rules never see duplicates left over from an earlier calculation.
			Duplicates = null;

			//Initialize, we are going to set to true the ones needed.
			bool ValNeedsMaxMin = false;
			bool ValNeedsFullSort = false;
			bool ValNeedsDupsList = false;
			// Defaults seen by rules when a statistic is not gathered: int limits for min/max and
			// NaN for Sum and StdDev.
			double Min = int.MinValue;
			double Max = int.MaxValue;
			long Count = 0;
			double Sum = double.NaN;

            bool NeedsStdDev = false;
			double StdDev = double.NaN;

			for (int i = 0; i < Rules.Length; i++)
			{
				// Once both a full sort and a duplicates list are required, later rules are not
				// inspected.
				if (ValNeedsFullSort && ValNeedsDupsList)
				{
					break;
				}

				switch (Rules[i].Kind)
				{
					case TConditionalFormatKind.ColorScale:
						CalcCFVORequirements(this.Rules[i].ColorScaleFormat.ValuesAndColors.Values, ref ValNeedsMaxMin, ref ValNeedsFullSort);
						break;
					case TConditionalFormatKind.DataBar:
						CalcCFVORequirements(this.Rules[i].DataBarFormat.Values, ref ValNeedsMaxMin, ref ValNeedsFullSort);
						break;
					case TConditionalFormatKind.IconSet:
						CalcCFVORequirements(this.Rules[i].IconSetFormat.Values, ref ValNeedsMaxMin, ref ValNeedsFullSort);
						break;
					case TConditionalFormatKind.Top10:
						ValNeedsFullSort = true;
						ValNeedsMaxMin = true;
						break;
					case TConditionalFormatKind.DuplicateValues:
					case TConditionalFormatKind.UniqueValues:
						ValNeedsDupsList = true;
						break;
					case TConditionalFormatKind.AverageOrStdDev:
						ValNeedsMaxMin = true;
						// Only this kind sets NeedsStdDev, and it also sets ValNeedsMaxMin, so the
						// values list exists whenever a standard deviation is computed.
						if (Rules[i].StdDev != 0) NeedsStdDev = true;
						break;
				}
			}

			List<double> values = null;
			if (ValNeedsFullSort || ValNeedsDupsList || NeedsStdDev)
			{
				// With only a duplicates requirement, values stays null and GetListOfValues
				// receives null for it.
				if (ValNeedsFullSort || ValNeedsMaxMin) values = new List<double>();
				if (ValNeedsDupsList) Duplicates = new HashSet<TCellRowAndCol>();
				xls.GetListOfValues(this.Ranges.GetXlsCellRanges(IsPivot), values, Duplicates, out Sum);

				if (values != null)
				{
					// After sorting, the first and last items are the extremes. Example: {3,1,2}
					// becomes {1,2,3}, giving Min 1, Max 3, Count 3 and, with Sum 6, an average of
					// 2.
					values.Sort();
					if (values.Count > 0)
					{
						Min = values[0];
						Max = values[values.Count - 1];
						Count = values.Count;

						if (NeedsStdDev) StdDev = CalcStdDev(values, Sum / Count);
					}
				}
			}
			else if (ValNeedsMaxMin)
			{
				// When no rule needs individual values, the cheaper aggregate call supplies min,
				// max, count and sum directly.
				xls.GetRangeStatistics(this.Ranges.GetXlsCellRanges(IsPivot), out Min, out Max, out Count, out Sum);
			}

			for (int i = 0; i < Rules.Length; i++)
			{
				// Every rule gets the same statistics; values and Duplicates may be null.
				Rules[i].Recalc(xls, SheetIndex, values, Duplicates, Min, Max, Count, Sum, StdDev);
			}
        }

        /// <summary>
        /// Population standard deviation (divides by n, not n-1). Example: {1,2,3} with avg 2 gives
        /// squares 1+0+1=2, 2/3, sqrt ≈ 0.816.
        /// </summary>
        private double CalcStdDev(List<double> values, double avg)
        {
            if (values.Count == 0) return 0;

            double sum = 0;
            for (int i = 0; i < values.Count; i++)
            {
                double v = values[i] - avg;
                sum += v * v;
            }

            return Math.Sqrt(sum / values.Count);
        }

        /// <summary>
        /// Sets the flags by value type. Percentile needs every value sorted; Min, Max, Automatic,
        /// Percent and the formula types need min/max.
        /// </summary>
        private void CalcCFVORequirements(TConditionalFormatValueListDXF Values, ref bool NeedsMaxMin, ref bool NeedsFullSort)
        {
            // Flags are only ever set, never cleared, so requirements accumulate across all rules'
            // value lists; other value types change nothing.
            for (int i = 0; i < Values.Count; i++)
            {
                switch (Values[i].VoType)
                {
                    case TCfvoType.Max:
                    case TCfvoType.Min:
                    case TCfvoType.Automatic:
                        NeedsMaxMin = true;
                        break;
                    case TCfvoType.Percent:
                        NeedsMaxMin = true;
                        break;
                    case TCfvoType.Percentile:
                        NeedsFullSort = true;
                        break;
                    case TCfvoType.FormulaErr:
                    case TCfvoType.FormulaTrue:
                        NeedsMaxMin = true;
                        break;
                }
            }
        }

    }
}
