/*
 * Applies a row size tag to the evaluated cell's row, offset by RowOfs. It either shows or hides
 * the row, marks it for autofit with limits and adjustments, or sets a fixed height. The action
 * and each limit are read through the TSectionSize helpers at evaluation time, so dynamic
 * parameters can differ per cell. Nothing changes when the value carries no workbook.
 */
using System;
using FlexCel.Core;
using System.Collections.Generic;

namespace FlexCel.Report
{
    /// <summary>
    /// Specifies the height of a specific row in Twips. It may contain dynamic parameters with the limits of the autofit operation.
    /// </summary>
	internal class TSectionRowHeight: TSectionSize
	{
		internal TSectionRowHeight(string aTagText, TOneCellValue aParent, TRichString[] Params, ExcelFile Workbook, TStackData Stack, TBand CurrentBand, FlexCelReport fr): 
			base(aTagText, aParent, TValueType.RowHeight, Params, Workbook, Stack, CurrentBand, fr)
		{
		}

		protected override void EvaluateInternal(int RowAbs, int ColAbs, int RowOfs, int ColOfs, TValueAndXF val)
		{
            if (val.Workbook != null)
            {
                switch(RowColReportAction(RowAbs, ColAbs, RowOfs, ColOfs))
                {
                    case TRowColReportAction.Show: 
                        val.Workbook.SetRowHidden(RowAbs + 1 + RowOfs, false);
                        break;
                    case TRowColReportAction.Hide: 
                       val.Workbook.SetRowHidden(RowAbs + 1 + RowOfs, true);
                        break;
                    case TRowColReportAction.Autofit:
                        // The merge bounds are looked up once, at the cell without offsets, and
                        // cached for later evaluations. A merge spanning more than one row turns
                        // on merged-row fitting.
                        if (MergedRange == null) MergedRange = val.Workbook.CellMergedBounds(RowAbs + 1, ColAbs + 1);

                        bool fit_merged_rows = MergedRange.RowCount > 1;

                        double am, aM;
                        MaxMinSize(RowAbs, ColAbs, RowOfs, ColOfs, out am, out aM);

                        // The limits are multiplied by 20 and rounded before they reach the
                        // workbook. For example, a minimum of 12.5 becomes 250.
                        val.Workbook.MarkRowForAutofit(RowAbs + 1 + RowOfs, true, Adjustment(RowAbs, ColAbs, RowOfs, ColOfs), AdjustmentFixed(RowAbs, ColAbs, RowOfs, ColOfs),
                            (int)Math.Round(am * 20), (int)Math.Round(aM * 20), fit_merged_rows);
                        
                        // Sets Rows only when no autofit type has been recorded yet, so an earlier
                        // setting is kept.
                        if (val.AutofitInfo != null) {if (val.AutofitInfo.AutofitType == TAutofitType.None) val.AutofitInfo.AutofitType = TAutofitType.Rows;}
                        break;
                    default:	//Change Size.
                        val.Workbook.SetRowHeight(RowAbs + 1 + RowOfs, (int)Math.Round(RowColSize(RowAbs, ColAbs, RowOfs, ColOfs) * 20.0));
                        break;
                }
            }
 			base.EvaluateInternal (RowAbs, ColAbs, RowOfs, ColOfs, val);
		}
	}
}
