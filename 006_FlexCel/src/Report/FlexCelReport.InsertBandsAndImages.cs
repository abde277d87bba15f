/*
 * Expands report bands and fills in tagged pictures and shapes for each record. InsertAndCopyBand
 * resets the band's per-pass counters, finds the band's current range with GetBandOffsetRange,
 * then deletes an empty band or inserts copies of its range. ProcessXDataSets and DeleteColBand
 * later remove the extra last row or column of cross-ref bands. BalanceBand pads child areas that
 * grew less than their siblings. These steps share the band's Tmp counters, child expansion lists
 * and CrossRefCount. ReplaceAutoShapes walks the copied objects: images are resized, fitted and
 * positioned, then shape texts, properties and hyperlinks are replaced.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using FlexCel.Core;

namespace FlexCel.Report
{
	#region FlexCelReport 

		public partial class FlexCelReport : System.ComponentModel.Component, IDataTableFinder
		{
			#region Private sections

            #region Insert Bands
            /// <summary>
            /// Runs once per band instance. An empty band (RecordCount 0) is deleted first, then
            /// the range is copied once per record beyond the first. The range is collected into
            /// ObjectsInBand only when the band has a single record, or is empty and
            /// GetDeleteEmptyBands returns 0.
            /// </summary>
            private void InsertAndCopyBand(TBand Band, int RowOfs, int ColOfs, TExcelObjectList ObjectsInBand)
            {
                // Later steps read and adjust these counters. ProcessXDataSets finds the row or
                // column to delete from TmpExpandedRows and TmpExpandedCols, so values left over
                // from an earlier instance would move that target.
                Band.TmpExpandedRows = 0;
                Band.TmpExpandedCols = 0;
                Band.TmpPartialRows = 0;
                Band.TmpPartialCols = 0;
                Band.LastDeletedRow = 0;

                // Each new list starts at the band's offset left column (for rows) or offset top
                // row (for columns). BalanceBand later takes its Max from these lists, so they
                // must be fresh for each instance.
                Band.ChildTmpExpandedRows = new TAddedRowColList(Band.CellRange.Left + ColOfs);
                Band.ChildTmpExpandedCols = new TAddedRowColList(Band.CellRange.Top + RowOfs);

                TXlsCellRange CellRange = GetBandOffsetRange(Band, RowOfs, ColOfs);

                // The empty-band path depends on GetDeleteEmptyBands. With 0, a row band is
                // deleted only under a cross-ref parent, and the removal is recorded as negative
                // expansion. Any other value uses the sheet-level DeleteRange overload, whose last
                // flag is true only for 2.
                if (Band.RecordCount == 0)
                {
                    if (IsRowRange(Band.BandType))
                    {
                        if (GetDeleteEmptyBands(Band) == 0)
                        {
                            if (Band.ParentIsCrossRef) //if master band does not show at least one record, crossref wont be deleted.
                            {
                                Workbook.DeleteRange(CellRange, (TFlxInsertMode)Band.BandType);
                                Band.AddTmpExpandedRows((-CellRange.RowCount), CellRange.Left, CellRange.Right, ColOfs);
                            }
                        }
                        else
                        {
                            Workbook.DeleteRange(Workbook.ActiveSheet, Workbook.ActiveSheet, CellRange, (TFlxInsertMode)Band.BandType, (int)GetDeleteEmptyBands(Band) == 2);
                        }
                    }
                    else
                        DeleteColBand(Band, RowOfs, CellRange);
                }

                // Formulas alone are copied unless the band holds objects. In that case everything
                // is copied, so pictures and shapes are duplicated with each record.
                TRangeCopyMode Rcm = TRangeCopyMode.OnlyFormulas;

                if (Band.HasObjects == true) Rcm = TRangeCopyMode.All;

                // Copies follow RealRecordCount, while the delete decision above and the object
                // collection below use RecordCount.
                int MaxRow = Band.RealRecordCount;

                if (IsRowRange(Band.BandType)) //Copy rows (or all)
                {
                    // The destination row skips the band copies already made under a cross-ref
                    // parent. Example: band rows 10..12, CrossRefCount 0, MaxRow 4: copies go to
                    // row 13 with count 3, so rows 10..21 hold four instances. On a later pass
                    // with CrossRefCount 3, the destination is row 22 and the count is 0.
                    if (MaxRow - Band.CrossRefCount > 0)
                    {
                        Workbook.InsertAndCopyRange(CellRange, CellRange.Bottom + Band.CrossRefCount * CellRange.RowCount + 1, CellRange.Left, MaxRow - Band.CrossRefCount - 1,
                            (TFlxInsertMode)Band.BandType, Rcm, null, 0, ObjectsInBand);//Do not count crossref in the recordcount

                        // Only band types ordered after TBandType.Rows in the enum record the
                        // added rows in the band's expansion counters.
                        if (Band.BandType > TBandType.Rows)
                        {
                            Band.AddTmpExpandedRows(((MaxRow - Band.CrossRefCount - 1) * CellRange.RowCount), CellRange.Left, CellRange.Right, ColOfs);
                        }
                        // Under a cross-ref parent, CrossRefCount becomes the number of copies made
                        // so far, so a later pass copies only what is still missing.
                        // Example: 4 records give 3, whatever the rows of the band.
                        if (Band.ParentIsCrossRef) Band.CrossRefCount = MaxRow - 1;
                    }
                }
                else //Columns
                {
                    if (IsColRange(Band.BandType))
                    {
                        // Column copies need at least two records and must not exceed what an
                        // earlier cross-ref pass already made. When CrossRefCount is non-zero,
                        // Extra is 1: the copy starts one column earlier and is one copy longer.
                        // Example: CrossRefCount 2, ColCount 2, Right 4 gives a destination column
                        // of 4 + 4 - 1 = 7 and a count of MaxRow - 1.
                        if (MaxRow > 1 && MaxRow > Band.CrossRefCount)//Do not try to copy range if it has already been copied...
                        {
                            int Extra = Band.CrossRefCount == 0 ? 0 : 1;

                            Workbook.InsertAndCopyRange(CellRange, CellRange.Top, CellRange.Right + (Band.CrossRefCount * CellRange.ColCount - Extra),
                            MaxRow - Band.CrossRefCount + Extra, (TFlxInsertMode)Band.BandType, Rcm, null, 0, ObjectsInBand);//Do not count crossref in the recordcount

                            if (Band.BandType == TBandType.RowCols)
                            {
                                Band.AddTmpExpandedCols(((MaxRow - Band.CrossRefCount + Extra) * CellRange.ColCount), CellRange.Top, CellRange.Bottom, RowOfs);
                            }
                            // Unlike the row case (MaxRow - 1), column bands store MaxRow as the
                            // count already copied. The MaxRow > CrossRefCount test above then
                            // stops a second copy.
                            if (Band.ParentIsCrossRef) Band.CrossRefCount = MaxRow;

                        }
                    }
                }

                // The band's objects are gathered after the copies, so ObjectsInBand reflects the
                // range as it now stands.
                if (Band.RecordCount == 1 || (Band.RecordCount == 0 && GetDeleteEmptyBands(Band) == 0))
                {
                    Workbook.GetObjectsInRange(CellRange,ObjectsInBand);
                }
            }

            /// <summary>
            /// Removes the extra row or column that cross-ref data sets leave after the band. This
            /// happens only when DeleteLastRow is set and CrossRefX holds. The target lies just
            /// past the expanded band. Example: Bottom 12 with TmpExpandedRows 6 deletes row 19.
            /// </summary>
            private void ProcessXDataSets(TBand Band, int RowOfs, int ColOfs)
            {
                TXlsCellRange CellRange = GetBandOffsetRange(Band, RowOfs, ColOfs);
                if (Band.DeleteLastRow)
                {
                    if (IsRowRange(Band.BandType))
                    {
                        if (CrossRefX(Band))
                        {
                            Workbook.DeleteRange(new TXlsCellRange(
                                CellRange.Bottom + Band.TmpExpandedRows + 1,
                                CellRange.Left,
                                CellRange.Bottom + Band.TmpExpandedRows + 1,
                                CellRange.Right), TFlxInsertMode.ShiftRangeDown);
                            Band.AddTmpExpandedRows(-1, CellRange.Left, CellRange.Right, ColOfs);
                            // Computed after AddTmpExpandedRows(-1), so it uses the counter as
                            // adjusted by that call.
                            Band.LastDeletedRow = CellRange.Bottom + Band.TmpExpandedRows + 1;
                        }
                    }
                    else
                    {
                        if (CrossRefX(Band))
                        {
                            // Under a cross-ref parent with several copies, the deleted column
                            // moves past all but one copy. Example: CrossRefCount 3, ColCount 2
                            // gives Extra = 1 + 4 = 5, so the column Right + TmpExpandedCols + 5
                            // is removed.
                            int Extra = 1;
                            if (Band.ParentIsCrossRef && Band.CrossRefCount > 1)
                                Extra += (Band.CrossRefCount - 1) * CellRange.ColCount;

                            Workbook.DeleteRange(new TXlsCellRange(
                                CellRange.Top,
                                CellRange.Right + Band.TmpExpandedCols + Extra,
                                CellRange.Bottom,
                                CellRange.Right + Band.TmpExpandedCols + Extra), TFlxInsertMode.ShiftRangeRight);
                            Band.AddTmpExpandedCols(-1, CellRange.Top, CellRange.Bottom, RowOfs);
                        }
                    }
                }
            }

            /// <summary>
            /// Has no effect for bands that are not column ranges. With GetDeleteEmptyBands 0, the
            /// range is removed only when ColBandNeedsDeleting agrees, and the removed width is
            /// recorded as negative column expansion. Otherwise the sheet-level overload deletes
            /// it, passing true when the setting is 2.
            /// </summary>
            private void DeleteColBand(TBand Band, int RowOfs, TXlsCellRange cr)
            {
                if (IsColRange(Band.BandType))
                {
                    if (GetDeleteEmptyBands(Band) == 0)
                    {
                        if (ColBandNeedsDeleting(Band))
                        {
                            Workbook.DeleteRange(cr, TFlxInsertMode.ShiftRangeRight);
                            Band.AddTmpExpandedCols(-cr.ColCount, cr.Top, cr.Bottom, RowOfs);
                        }
                    }
                    else
                    {
                        Workbook.DeleteRange(Workbook.ActiveSheet, Workbook.ActiveSheet, cr, TFlxInsertMode.ShiftRangeRight, (int)GetDeleteEmptyBands(Band) == 2);
                    }
                }
            }

            /// <summary>
            /// Offset receives the new top-left corner: the band's own corner plus RowOfs and
            /// ColOfs, minus Top and Left. Example without a cross-ref parent: band at row 5, col
            /// 2, RowOfs 10, ColOfs 0 gives a corner at row 15, col 2. Under a cross-ref parent, a
            /// column band cancels RowOfs and moves right by its cross-ref X offset. A row band
            /// moves down by its Y offset and left by the master's current position.
            /// </summary>
            private static TXlsCellRange GetBandOffsetRange(TBand Band, int RowOfs, int ColOfs)
            {
                int Top = 0;
                int Left = 0;
                if (Band.ParentIsCrossRef)
                {
                    if (IsColRange(Band.BandType))
                    {
                        Top = RowOfs;
                        Left = -Band.CalcCrossRefXOffset(Band.Left);
                    }
                    else
                    {
                        Left = Band.MasterBand.DataSource.Position;
                        Top = -Band.CalcCrossRefYOffset(Band.Top);
                    }
                }

                TXlsCellRange CellRange = Band.CellRange.Offset(Band.CellRange.Top + RowOfs - Top, Band.CellRange.Left + ColOfs - Left);
                return CellRange;
            }

            /// <summary>
            /// True only when CrossRefX holds and the band is either outside a cross-ref parent or
            /// on its first cross-ref copy (CrossRefCount 1).
            /// </summary>
            private static bool ColBandNeedsDeleting(TBand Band)
            {
                if (CrossRefX(Band))
                {
                    if (!Band.ParentIsCrossRef || Band.CrossRefCount == 1) //Last row already deleted by previous crossref
                        return true;
                }

                return false;
            }

            /// <summary>
            /// Bands under a cross-ref parent always qualify. Other bands qualify only when no
            /// enclosing master has more records to come.
            /// </summary>
            private static bool CrossRefX(TBand Band)
            {
                if (Band.ParentIsCrossRef == false) return AllParentsInLastRecord(Band);
                else return true;
            }

            /// <summary>
            /// Walks the MasterBand chain up to the root; a band with no master returns true. A
            /// master with no DataSource stops the walk with false. So does a master that still has
            /// records left and vertically encloses this band. Masters that do not enclose the band
            /// are ignored even when they are mid-way.
            /// </summary>
            private static bool AllParentsInLastRecord(TBand Band)
            {
                for (TBand mBand = Band.MasterBand; mBand != null; mBand = mBand.MasterBand)
                {
                    if (mBand.DataSource == null || (!AtLastRecord(mBand) && (IsInsideBand(Band, mBand) == true)))
                        return false;
                }

                return true;
            }

            private static bool AtLastRecord(TBand MBand)
            {
                // A single-record master counts as at its last record whatever its Position
                // reports.
                return MBand.DataSource.Position == MBand.RecordCount - 1 || MBand.RecordCount == 1;
            }


            private static bool IsInsideBand(TBand band, TBand mBand)
            {
                // Compares rows only, with inclusive bounds; column extents are not checked.
                return !(band.Top < mBand.Top || band.Bottom > mBand.Bottom);
            }

            private void RemoveCrossRefLinks(TBand Band, int RowOfs, int ColOfs)
            {
                if (AllParentsInLastRecord(Band)) return; //If parent bands are empty, do not update crossref links or we will have trouble updating crossref counts again.
                // Only column-type details are affected, since DeleteColBand ignores other band
                // types.
                RemoveCrossRefLinksRec(Band, RowOfs, ColOfs);
            }

            /// <summary>
            /// Passes through Section and Break bands to reach their details. Each other detail
            /// under a cross-ref parent with CrossRefCount 1 has its column range removed, at the
            /// offset range for the current RowOfs and ColOfs.
            /// </summary>
            private void RemoveCrossRefLinksRec(TBand Band, int RowOfs, int ColOfs)
            {
                for (int i = 0; i < Band.DetailBands.Count; i++)
                {
                    if (Band.DetailBands[i].BandType == TBandType.Section || Band.DetailBands[i].BandType == TBandType.Break)
                    {
                        RemoveCrossRefLinksRec(Band.DetailBands[i], RowOfs, ColOfs);
                    }
                    else if ((Band.DetailBands[i].ParentIsCrossRef && Band.DetailBands[i].CrossRefCount == 1))
                    {
                        TXlsCellRange CellRange = GetBandOffsetRange(Band.DetailBands[i], RowOfs, ColOfs);
                        DeleteColBand(Band.DetailBands[i], RowOfs, CellRange);
                    }
                }
            }


            /// <summary>
            /// Takes the largest child expansion inside the band, bounded by the offset right
            /// column for rows and the offset bottom row for columns. The band's own partial and
            /// expanded counters grow by that amount. BalanceOneBand then pads every child segment
            /// that grew less, so columns side by side end at the same row.
            /// </summary>
            private void BalanceBand(TBand Band, int ro, int co)
            {
                int Rows = Band.ChildTmpExpandedRows.Max(Band.CellRange.Right + co);
                int Cols = Band.ChildTmpExpandedCols.Max(Band.CellRange.Bottom + ro);
                Band.TmpPartialRows += Rows;
                Band.TmpPartialCols += Cols;

                Band.AddTmpExpandedRows(Rows, Band.CellRange.Left + co, Band.CellRange.Right + co, co);
                Band.AddTmpExpandedCols(Cols, Band.CellRange.Top + ro, Band.CellRange.Bottom + ro, ro);

                BalanceOneBand(true, Rows, Band.ChildTmpExpandedRows, ro, Band.CellRange.Right, Band.CellRange.Bottom, FlxConsts.Max_Rows);
                // For columns the roles swap: Bottom is passed as the limit, Right as the edge to
                // copy from, and co arrives in the parameter named ro.
                BalanceOneBand(false, Cols, Band.ChildTmpExpandedCols, co, Band.CellRange.Bottom, Band.CellRange.Right, FlxConsts.Max_Columns);
            }

            /// <summary>
            /// ChildExpanded holds segments that start at Cells(i), each with its own inserted
            /// count. Segments past Right end the loop. Each segment that inserted fewer than
            /// InsRows gets Diff copies of the format of its last row. Example: InsRows 5, segment
            /// inserted 2, Bottom 20, ro 0: Diff 3, source row 22, copies start at row 23.
            /// </summary>
            private void BalanceOneBand(bool IsRow, int InsRows, TAddedRowColList ChildExpanded, int ro, int Right, int Bottom, int MaxRows)
            {
                for (int i = 0; i < ChildExpanded.Count; i++)
                {
                    if (ChildExpanded.Cells(i) > Right) return;
                    int InserChildRows = ChildExpanded.InsertedCount(i);
                    if (InserChildRows < InsRows)
                    {
                        int Diff = InsRows - InserChildRows;
                        // A segment ends where the next one starts, or at the band edge for the
                        // last one, and is clamped to that edge.
                        int Right2 = (i + 1) < ChildExpanded.Count ? ChildExpanded.Cells(i + 1) - 1 : Right;
                        Right2 = Math.Min(Right2, Right);
                        // The source row is the segment's last row, which is already pushed down
                        // by its own insertions.
                        int Rofs = ro + InserChildRows; //we have inserted in other levels.
                        // Skips segments whose rows would fall beyond the sheet limit, so
                        // InsertAndCopyRange is never asked to go past MaxRows.
                        if (Bottom + Rofs < MaxRows && Bottom + ro < MaxRows)
                        {
                            if (IsRow)
                            {
                                Workbook.InsertAndCopyRange(
                                    new TXlsCellRange(Bottom + Rofs, ChildExpanded.Cells(i), Bottom + Rofs, Right2),
                                    //Do our best not to overwrite destination.
                                    //Do not begin at Bottom + 1 because we could have step 1 (to align right for example) 
                                    Bottom + Rofs + 1,
                                    ChildExpanded.Cells(i),
                                    Diff,
                                    TFlxInsertMode.ShiftRangeDown,
                                    TRangeCopyMode.OnlyRowFormat);
                            }
                            else
                            {
                                // Same padding along columns: the source is the segment's last
                                // column, spanning rows Cells(i)..Right2. Only column format is
                                // copied to the right.
                                Workbook.InsertAndCopyRange(
                                    new TXlsCellRange(ChildExpanded.Cells(i), Bottom + Rofs, Right2, Bottom + Rofs),
                                    ChildExpanded.Cells(i),
                                    Bottom + Rofs + 1,
                                    Diff,
                                    TFlxInsertMode.ShiftRangeRight,
                                    TRangeCopyMode.OnlyColFormat);
                            }
                        }
                    }
                }
            }

            #endregion

            #region Images
        /// <summary>
        /// Sizes are in pixels: points are scaled by 96/72, so a 72-point side becomes 96 pixels.
        /// BoundImage disables zoom and picks the side to keep so the image fits the current box.
        /// Example: box 100x100, image 200x100: 100*200 &gt; 100*100 keeps the width, and the
        /// height becomes 100*100/200 = 50.
        /// </summary>
        private static void CalcImageSize(byte[] imgData, double Zoom, double AspectRatio, bool BoundImage, GetImageDataEventArgs ev)
                {
                    byte[] arr = ImageUtils.StripOLEHeader(imgData);
                    using (System.IO.MemoryStream stream = new System.IO.MemoryStream(arr))
                    {
                        using (TUIImage img = FlexCel.Core.TUIImage.FromStream(stream))
                        {
                            int h1 = (int)(img.HeightInPoints * 96.0 / 72.0);
                            int w1 = (int)(img.WidthInPoints * 96.0 / 72.0);
                            if (BoundImage)
                            {
                                Zoom = 0;
                                if (ev.Height * w1 > ev.Width * h1) AspectRatio = 1; else AspectRatio = -1;
                            }
                            // Zoom is a percentage of the natural pixel size. Example: 50 on a
                            // 200x100 image gives 100x50. Aspect correction below then runs on
                            // those values.
                            if (Zoom > 0)
                            {
                                ev.Height = ((double)h1) * Zoom / 100;
                                ev.Width = ((double)w1) * Zoom / 100;
                            }
                            if (AspectRatio > 0) //more than 0 keeps the width and adjusts the height
                            {
                                // Zero-sized images skip the ratio step to avoid dividing by zero.
                                if (w1 > 0)
                                    ev.Height = ((double)h1) * ev.Width / w1;
                            }
                            else if (AspectRatio < 0) //0 ignored, less than 0 keeps the height and adjusts the width
                            {
                                if (h1 > 0)
                                    ev.Width = ((double)w1) * ev.Height / h1;
                            }
                        }
                    }
                }

                /// <summary>
                /// Only the anchor's first row and first column are resized. Row heights are in
                /// twentieths of a point. Example: Height 30 with margin 2 gives 640. All always
                /// sets the size, DontShrink only enlarges, DontGrow only reduces, and Disable
                /// skips that axis. Widths use ExcelMetrics.ColMult for the file.
                /// </summary>
                private static void CalcImageFit(ExcelFile Workbook, TShapeProperties ImgProps, TImageFitParams p, GetImageDataEventArgs ev)
                {
                    if (p.FitInRows != TAutofitGrow.Disable)
                    {
                        double Margin = TImageFitParams.Eval(Workbook, p.RowMargin);
                        int RowHeight = Convert.ToInt32((ev.Height + Margin) * 20.0);
                        switch (p.FitInRows)
                        {
                            case TAutofitGrow.All:
                                ev.File.SetRowHeight(ImgProps.Anchor.Row1, RowHeight);

                                break;

                            case TAutofitGrow.DontShrink:
                                int rh = ev.File.GetRowHeight(ImgProps.Anchor.Row1);
                                if (RowHeight > rh) ev.File.SetRowHeight(ImgProps.Anchor.Row1, RowHeight);
                                break;

                            case TAutofitGrow.DontGrow:
                                int rh2 = ev.File.GetRowHeight(ImgProps.Anchor.Row1);
                                if (RowHeight < rh2) ev.File.SetRowHeight(ImgProps.Anchor.Row1, RowHeight);
                                break;
                        }
                    }
                    if (p.FitInCols != TAutofitGrow.Disable)
                    {
                        double Margin = TImageFitParams.Eval(Workbook, p.ColMargin);
                        int ColWidth = Convert.ToInt32((ev.Width + Margin) * ExcelMetrics.ColMult(ev.File));
                        switch (p.FitInCols)
                        {
                            case TAutofitGrow.All:
                                ev.File.SetColWidth(ImgProps.Anchor.Col1, ColWidth);

                                break;

                            case TAutofitGrow.DontShrink:
                                int cw = ev.File.GetColWidth(ImgProps.Anchor.Col1);

                                if (ColWidth > cw)
                                {
                                    ev.File.SetColWidth(ImgProps.Anchor.Col1, ColWidth);
                                }
                                break;

                            case TAutofitGrow.DontGrow:
                                int cw2 = ev.File.GetColWidth(ImgProps.Anchor.Col1);
                                if (ColWidth < cw2)
                                {
                                    ev.File.SetColWidth(ImgProps.Anchor.Col1, ColWidth);
                                }
                                break;
                        }
                    }
                }

                /// <summary>
                /// Changes Dy1Pix or Dx1Pix only for a chosen alignment; None keeps the caller's
                /// value. Center and Bottom read the current row height and column width, so any
                /// fit done earlier is taken into account. Example: a row of 600 twentieths (30)
                /// with an image of height 20 gives 5 when centered and 10 at the bottom, plus the
                /// offset. A large image yields negative values.
                /// </summary>
                private static void CalcImagePos(ExcelFile Workbook, TShapeProperties ImgProps, TImagePosParams p, GetImageDataEventArgs ev, ref int Dy1Pix, ref int Dx1Pix)
                {
                    double RowOffsT = TImagePosParams.Eval(Workbook, p.RowOffs);
                    double ColOffsT = TImagePosParams.Eval(Workbook, p.ColOffs);

                    switch (p.RowAlign)
                    {
                        case TImageVAlign.None:
                            break;
                        case TImageVAlign.Top:
                            Dy1Pix = Convert.ToInt32(RowOffsT);
                            break;
                        case TImageVAlign.Center:
                            double rh = ev.File.GetRowHeight(ImgProps.Anchor.Row1) / 20.0;
                            Dy1Pix = Convert.ToInt32((rh - ev.Height) / 2 + RowOffsT);
                            break;
                        case TImageVAlign.Bottom:
                            double rh2 = ev.File.GetRowHeight(ImgProps.Anchor.Row1) / 20.0;
                            Dy1Pix = Convert.ToInt32(rh2 - ev.Height + RowOffsT);
                            break;
                    }

                    switch (p.ColAlign)
                    {
                        case TImageHAlign.None:
                            break;
                        case TImageHAlign.Left:
                            Dx1Pix = Convert.ToInt32(ColOffsT);
                            break;
                        case TImageHAlign.Center:
                            double cw = ev.File.GetColWidth(ImgProps.Anchor.Col1) / ExcelMetrics.ColMult(ev.File);
                            Dx1Pix = Convert.ToInt32((cw - ev.Width) / 2 + ColOffsT);
                            break;
                        case TImageHAlign.Right:
                            double cw2 = ev.File.GetColWidth(ImgProps.Anchor.Col1) / ExcelMetrics.ColMult(ev.File);
                            Dx1Pix = Convert.ToInt32(cw2 - ev.Width + ColOffsT);
                            break;
                    }
                }

                /// <summary>
                /// Only names that begin with the report open tag are processed. In the
                /// EmptyTurnedOne case the shape is removed without evaluation. The name must match
                /// a key in ParentBand.Images. A value flagged ImageDelete removes the shape, and
                /// only Picture objects get new image data. ImageDeleted tells the caller to stop
                /// working on the shape.
                /// </summary>
                private void ProcessShapeName(string ShapeName, TShapeProperties ShProp, TBand ParentBand, int RowOfs, int ColOfs, bool EmptyTurnedOne, out bool ImageDeleted)
                {
                    ImageDeleted = false;
                    if (ShapeName == null || ShapeName.IndexOf(ReportTag.StrOpen, StringComparison.Ordinal) != 0) return;
                    if (EmptyTurnedOne)
                    {
                        Workbook.DeleteObject(-1, ShProp.ObjectPathShapeId);
                        ImageDeleted = true;
                        return;
                    }

                    TOneCellValue Img;
                    if (!ParentBand.Images.TryGetValue(new TRichString(ShapeName), out Img)) return;

                    TValueAndXF cvxf = new TValueAndXF();
                    Img.Evaluate(0, 0, RowOfs, ColOfs, cvxf);

                    if (cvxf.ImageDelete)
                    {
                        Workbook.DeleteObject(-1, ShProp.ObjectPathShapeId);
                        ImageDeleted = true;
                    }
                    else if (ShProp.ObjectType == TObjectType.Picture)
                        ReplaceOneImage(ParentBand, ShapeName, cvxf, ShProp);
                }

                /// <summary>
                /// Only byte-array values replace the picture. The order matters: the box starts
                /// from the anchor, then CalcImageSize runs, then OnGetImageData may change the
                /// data and the size. CalcImageFit then resizes the row and column, and
                /// CalcImagePos reads those new sizes.
                /// </summary>
                private void ReplaceOneImage(TBand ParentBand, string ImageName, TValueAndXF Cvxf, TShapeProperties ShProp)
                {
                    byte[] imgData = Cvxf.Value as byte[];
                    if (imgData == null) return;

                    double Height = 0;
                    double Width = 0;

                    ShProp.Anchor.CalcImageCoords(ref Width, ref Height, Workbook);

                    GetImageDataEventArgs ev = new GetImageDataEventArgs(Workbook, ImageName, imgData, Width, Height);

                    if (Cvxf.ImageSize != null)
                    {
                        CalcImageSize(imgData, Cvxf.ImageSize.Zoom, Cvxf.ImageSize.AspectRatio, Cvxf.ImageSize.BoundImage, ev);
                    }

                    OnGetImageData(ev);
                    imgData = ev.ImageData;

                    if (Cvxf.ImageFit != null)
                    {
                        CalcImageFit(Workbook, ShProp, Cvxf.ImageFit, ev);
                    }


                    int Dy1Pix = ShProp.Anchor.Dy1Pix(Workbook); //this returns y offset of this instance of the image! and it is in different metric	depending on the method used (think in rows)
                    int Dx1Pix = ShProp.Anchor.Dx1Pix(Workbook);

                    int OrigDy1 = Dy1Pix;
                    int OrigDx1 = Dx1Pix;
                    if (Cvxf.ImagePos != null)
                    {
                        CalcImagePos(Workbook, ShProp, Cvxf.ImagePos, ev, ref Dy1Pix, ref Dx1Pix);
                    }
                    // The anchor is rebuilt only when size or offset changed, with sizes rounded
                    // to whole numbers; otherwise the existing anchor is kept.
                    if (ev.Height != Height || ev.Width != Width || Dy1Pix != OrigDy1 || Dx1Pix != OrigDx1)//if ev.Height, Width change, we need a new anchor
                    {
                        ShProp.Anchor = new TClientAnchor(ShProp.Anchor.AnchorType, ShProp.Anchor.Row1, Dy1Pix, ShProp.Anchor.Col1, Dx1Pix, (int)Math.Round(ev.Height), (int)Math.Round(ev.Width), Workbook);
                        Workbook.SetObjectAnchor(-1, ShProp.ObjectPathShapeId, ShProp.Anchor);
                    }

                    // Image data is written even when nothing else changed, since OnGetImageData
                    // may have swapped it.
                    Workbook.SetImage(-1, imgData, false, ShProp.ObjectPathShapeId);
                }
                #endregion

                /// <summary>
                /// Unlike shape names, text may contain the tag anywhere, but the whole text must
                /// be a key in ParentBand.Images. EmptyTurnedOne clears the value through ClearVXF
                /// instead of evaluating it. HTML is parsed when IncludeHtml is Yes, or Auto while
                /// HtmlMode is on. The result is then a TRichString; otherwise it is the raw value.
                /// Returns false, with an empty string, when nothing matched.
                /// </summary>
                private bool ReplaceShapeText(TRichString Text, int RowOfs, int ColOfs, TBand ParentBand, bool EmptyTurnedOne, out object ReplacedText)
                {
                    ReplacedText = string.Empty;

                    if (Text == null || Text.ToString().IndexOf(ReportTag.StrOpen, StringComparison.Ordinal) < 0) return false;

                    TOneCellValue Img;
                    if (!ParentBand.Images.TryGetValue(Text, out Img)) return false;

                    TValueAndXF cvxf = new TValueAndXF();

                    if (EmptyTurnedOne)
                        ClearVXF(ParentBand, cvxf, 0, 0, 0);
                    else
                        Img.Evaluate(0, 0, RowOfs, ColOfs, cvxf, false);

                    if (cvxf.IncludeHtml == TRVIncludeHtmlStatus.Yes || (cvxf.IncludeHtml == TRVIncludeHtmlStatus.Auto && HtmlMode))
                    {
                        ReplacedText = TRichString.FromHtml(Convert.ToString(cvxf.Value, System.Globalization.CultureInfo.CurrentCulture), Workbook.GetDefaultFormat, Workbook);
                    }
                    else
                    {
                        ReplacedText = cvxf.Value;
                    }
                    return true;
                }

                /// <summary>
                /// Handles child shapes first, then each object inside a chart host, passing the
                /// chart as the object to receive text. After that come the shape's name or image,
                /// its text, its string options and its hyperlink. A deleted image ends the work
                /// for the shape, because the shape no longer exists.
                /// </summary>
                private void ReplaceOneAutoShape(TShapeProperties ShProp, int RowOfs, int ColOfs, TBand ParentBand, IEmbeddedObjects EmbeddedObj, bool EmptyTurnedOne)
                {
                    for (int i = 1; i <= ShProp.ChildrenCount; i++)
                        ReplaceOneAutoShape(ShProp.Children(i), RowOfs, ColOfs, ParentBand, EmbeddedObj, EmptyTurnedOne);

                    if (ShProp.ShapeType == TShapeType.HostControl && ShProp.ObjectType == TObjectType.Chart)
                    {
                        ExcelChart ch = Workbook.GetChart(-1, ShProp.ObjectPathShapeId);
                        if (ch != null)
                        {
                            for (int i = 1; i <= ch.ObjectCount; i++)
                            {
                                ReplaceOneAutoShape(ch.GetObjectProperties(i, true), RowOfs, ColOfs, ParentBand, ch, EmptyTurnedOne);
                            }
                        }
                    }
                    bool ImageDeleted;
                    //first try to replace the image
                    ProcessShapeName(ShProp.ShapeName, ShProp, ParentBand, RowOfs, ColOfs, EmptyTurnedOne, out ImageDeleted);
                    if (ImageDeleted) return;

                    //then the text
                    object v;
                    // Rich text is set as it is; any other value is converted with the current
                    // culture.
                    if (ReplaceShapeText(ShProp.TextAsRichString(Workbook), RowOfs, ColOfs, ParentBand, EmptyTurnedOne, out v))
                    {
                        TRichString rs = v as TRichString;
                        if (rs != null)
                            EmbeddedObj.SetObjectText(-1, ShProp.ObjectPathShapeId, rs);
                        else
                            EmbeddedObj.SetObjectText(-1, ShProp.ObjectPathShapeId, new TRichString(Convert.ToString(v, System.Globalization.CultureInfo.CurrentCulture)));
                    }

                    //then each property...
                    if (ShProp.ShapeOptions != null) //if fill by picture, the Image proprty wont load with ShProp, so it is not in the list of options
                    {
                        ReplaceStringProp(ShProp, RowOfs, ColOfs, ParentBand, TShapeOption.TextboxText, EmptyTurnedOne);
                        ReplaceStringProp(ShProp, RowOfs, ColOfs, ParentBand, TShapeOption.WrapText, EmptyTurnedOne);
                        ReplaceStringProp(ShProp, RowOfs, ColOfs, ParentBand, TShapeOption.AltText, EmptyTurnedOne);

                        // The hyperlink is rewritten only when its text or hint holds a tag;
                        // otherwise the method returns here. When EmptyTurnedOne is set or the
                        // replaced text is empty, the link is written back as null and the textbox
                        // text is cleared.
                        THyperLink h = (THyperLink)ShProp.ShapeOptions.AsHyperLink(Workbook, TShapeOption.Hyperlink, null);
                        if (h != null && h.Text != null && h.Text.Length > 0)
                        {
                            string tag = GetHLinkTag(h.Text);
                            string tag2 = GetHLinkTag(h.Hint);

                            if (tag.IndexOf(ReportTag.StrOpen, StringComparison.Ordinal) < 0 &&
                                tag2.IndexOf(ReportTag.StrOpen, StringComparison.Ordinal) < 0)
                                return;

                            if (!EmptyTurnedOne)
                            {
                                ReplaceHLinkText(ParentBand, RowOfs, ColOfs, h, tag, 0, 0);
                                ReplaceHLinkHint(ParentBand, RowOfs, ColOfs, h, tag2, 0, 0);
                            }

                            if (h.Text == null || h.Text.Length == 0 || EmptyTurnedOne)
                            {
                                h = null;
                                Workbook.SetObjectProperty(-1, ShProp.ObjectPathShapeId, TShapeOption.TextboxText, "", false);
                            }

                            Workbook.SetObjectProperty(-1, ShProp.ObjectPathShapeId, TShapeOption.Hyperlink, h);
                        }
                    }
                }

                /// <summary>
                /// Does nothing for bands without tagged images. The object list is read before
                /// RecordPos is incremented, so each call advances the shared CopiedImageData
                /// position by exactly one.
                /// </summary>
                private void ReplaceAutoShapes(TBand ParentBand, int RowOfs, int ColOfs, ref TCopiedImageData CopiedImageData, bool EmptyTurnedOne)
                {
                    if (ParentBand.Images == null || ParentBand.Images.Count == 0) return;

                    TXlsCellRange BandRange = ParentBand.CellRange.Offset(ParentBand.CellRange.Top + RowOfs, ParentBand.CellRange.Left + ColOfs);

                    long[] objects = CopiedImageData.GetObjects();
                    CopiedImageData.RecordPos++;
                    foreach (long objectId in objects)
                    {
                        TShapeProperties ShProp = Workbook.GetObjectPropertiesByShapeId(objectId, false);

                        if (ShProp == null)
                        {
                            continue; //ShProp will be null if it's a hidden object, not an image or we can't can the position for some other reason (no anchor for example, or future types we dont know).
                        }

                        ProcessAutoShape(ParentBand, RowOfs, ColOfs, BandRange, ShProp, EmptyTurnedOne);

                    } //for
                }

                /// <summary>
                /// Shapes are written through the workbook itself; chart sub-objects come in
                /// through their chart in ReplaceOneAutoShape instead.
                /// </summary>
                private void ProcessAutoShape(TBand ParentBand, int RowOfs, int ColOfs, TXlsCellRange BandRange, TShapeProperties ShProp, bool EmptyTurnedOne)
                {
                    if (ShProp.ObjectType == TObjectType.ChartObject) return; //will be processed by the chart object it belongs to.

                    ReplaceOneAutoShape(ShProp, RowOfs, ColOfs, ParentBand, Workbook, EmptyTurnedOne);
                }

                /// <summary>
                /// Returns false when the text has no open tag, or when a '?' appears anywhere
                /// after the first open tag; otherwise returns true.
                /// </summary>
                private static bool IsUrlEmpty(string s)
                {
                    int OpenIdx = s.IndexOf(ReportTag.StrOpen, StringComparison.Ordinal);
                    if (OpenIdx < 0) return false;

                    for (int i = OpenIdx + ReportTag.StrOpen.Length; i < s.Length; i += 1)
                        if (s[i] == '?') return false;

                    return true;
                }
       #endregion
		}
        
		#endregion
}
