/*
 * Holds one drawing object's anchor as two cell corners, each a row and column plus an offset
 * inside that cell, and converts it to and from the binary anchor record. LoadBiff8 and
 * GetBiff8Data read and write the record. SetAnchor and GetAnchor exchange the same values with
 * the public TClientAnchor. When rows or columns change or the object is copied to another sheet,
 * SaveObjectCoords first captures a sheet-independent rectangle in SaveRect, and
 * RestoreObjectCoords later rebuilds the corners from it with the destination sheet's sizes.
 * Chart-coordinate anchors skip all of this cell-based recalculation.
 */
using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	///<summary>
	///Same as Anchor, but it know where it is in the workbook.
	///</summary>
	internal class TEscherImageAnchorRecord: TEscherBaseClientAnchorRecord
	{
		/// <summary>
		/// Option bits of the record; only the bits under Biff8Utils.AnchorOptionsAllow decide how
		/// the object moves and resizes.
		/// </summary>
		private int Flag;
		/// <summary>
		/// Bottom-right corner. Row1 and Col1, the top-left corner, come from the base class;
		/// EnsureRowCol2BiggerThan1 keeps this corner from lying before the top-left one.
		/// </summary>
		internal int Row2; 
		internal int Col2;
		/// <summary>
		/// Offsets inside the anchor cells. CalcAbsCol and CalcAbsRow multiply them by the cell
		/// width or height, so they are fractions of the cell scaled by ColFactor and RowFactor.
		/// </summary>
		internal int Dx1;
		internal int Dy1;
		internal int Dx2;
		internal int Dy2;

		/// <summary>
		/// When true the coordinates are not sheet cells: there is no range check on save, no sheet
		/// recalculation, and LoadBiff8 reads them as signed 16-bit values.
		/// </summary>
		private bool ChartCoords;

		private TCellAnchorType CellAnchorType = TCellAnchorType.DontMoveOrResize;

		/// <summary>
		/// A linked object may always be copied and deleted, whatever its position or flags.
		/// </summary>
		internal bool Linked;

		/// <summary>
		/// Rectangle captured by SaveObjectCoords and consumed by RestoreObjectCoords; it stays
		/// null until coordinates are saved.
		/// </summary>
		private TAbsoluteAnchorRect SaveRect;
		

		internal TEscherImageAnchorRecord(TEscherRecordHeader aEscherHeader, TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent, bool aChartCoords)
			: base(aEscherHeader, aDwgGroupCache, aDwgCache, aParent)
		{
			ChartCoords = aChartCoords;
		}

		/// <summary>
		/// Passes a null sheet to SetAnchor so no coordinates are captured there; they are captured
		/// only at the end, and only when DoSaveCoords is set.
		/// </summary>
		internal static TEscherImageAnchorRecord CreateFromData(TClientAnchor aAnchor, TEscherRecordHeader aEscherHeader, TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent, TSheet sSheet, bool DoSaveCoords, bool aChartCoords) 
		{
			TEscherImageAnchorRecord anchor = new TEscherImageAnchorRecord(aEscherHeader, aDwgGroupCache, aDwgCache, aParent, aChartCoords);
            anchor.SetAnchor(aAnchor, null);
			anchor.CellAnchorType = aAnchor.CellAnchorType;
			// The new record counts as already fully loaded at its current size.
			anchor.LoadedDataSize = anchor.TotalDataSize;
			if(DoSaveCoords) anchor.SaveObjectCoords(sSheet);
			return anchor;
		}

		/// <summary>
		///  We cannot use Clone because copy in a different sheet will fail (Clone requires that both records come from the same sheet)
		///SaveObjectCoords will fail because being in another sheet, the handle will not be present.
		///That's why we have to create and copy manually.
		/// </summary>
		protected override TEscherRecord DoCopyTo(int RowOfs, int ColOfs, TEscherDwgCache NewDwgCache, TEscherDwgGroupCache NewDwgGroupCache,  TSheetInfo SheetInfo)
		{
			// The base copy gives a record of this class, which then gets its own state and is
			// registered as the client anchor of the copied shape container.
			TEscherImageAnchorRecord anchor =  (TEscherImageAnchorRecord)base.DoCopyTo(RowOfs, ColOfs, NewDwgCache, NewDwgGroupCache,SheetInfo);
	
			anchor.Init();
			((TEscherSpContainerRecord)anchor.FParent).ClientAnchor = anchor;
			// Only cell coordinates follow the copy offset; chart coordinates stay as they are.
			if(ChartCoords == false)
			{
				anchor.Row1 += RowOfs;
				anchor.Col1 += ColOfs;

				anchor.Row2 += RowOfs;
				anchor.Col2 += ColOfs;
			}
			if(SaveRect != null)
			{
				// Cloned so the source and the copy never share one rectangle, which
				// RestoreObjectCoords and SaveObjectCoords on either record would otherwise change
				// for both.
				anchor.SaveRect = (TAbsoluteAnchorRect)SaveRect.Clone();
			}

			// Comments are placed again on the destination sheet, because its row heights and
			// column widths can differ from the source.
			if(IsThisComment())
			{
				anchor.RestoreObjectCoords(SheetInfo.DestSheet);
				
			}

			return anchor;
		}

		public override bool IsThisComment()
		{
            // The anchor belongs to a comment only when its parent is a shape container whose
            // options hold an object of type CmObj; any other parent gives false.
            if (Parent is TEscherSpContainerRecord parent && parent.Opt != null) return parent.Opt.GetObj().ObjType == TFlxObjTypes.CmObj;
			return false;
		}

		internal override byte[] GetBiff8Data(TSheet aSheet)
		{
			// Writes local copies of the fields, so validating or moving the corners for output
			// never changes the record itself.
			byte[] Data = new byte[Biff8Utils.FlxAnchorRecLen];

			BitOps.SetWord(Data, Biff8Utils.AnchorOptions, Flag);

			int Row1Bis = Row1;
			int Row2Bis = Row2;
			int Col1Bis = Col1;
			int Col2Bis = Col2;
			int Dx1Bis = Dx1;
			int Dy1Bis = Dy1;
			int Dx2Bis = Dx2;
			int Dy2Bis = Dy2;

			if (ChartCoords)
			{
				// CheckChart gets each coordinate together with its offset by reference and may
				// change both.
				Biff8Utils.CheckChart(ref Row1Bis, ref Dy1Bis);
				Biff8Utils.CheckChart(ref Col1Bis, ref Dx1Bis);
				Biff8Utils.CheckChart(ref Row2Bis, ref Dy2Bis);
				Biff8Utils.CheckChart(ref Col2Bis, ref Dx2Bis);
			}
			else
			{
				Biff8Utils.CheckRow(Row1Bis);
				int tCol1Bis = Col1Bis;
				// Col1 may equal Max_Columns, so the check uses the column before it; Col2 is
				// checked only after MoveImageToBottomRight has had a chance to pull it back into
				// range.
				if (tCol1Bis == FlxConsts.Max_Columns) tCol1Bis -= 1; //an anchor at the column after the last one is allowed here.
				Biff8Utils.CheckCol(tCol1Bis);

				MoveImageToBottomRight(aSheet, ref Row1Bis, ref Row2Bis, ref Col1Bis, ref Col2Bis, ref Dx1Bis, ref Dy1Bis, ref Dx2Bis, ref Dy2Bis);

				Biff8Utils.CheckRow(Row2Bis);
				Biff8Utils.CheckCol(Col2Bis);
			}
				
			BitOps.SetWord(Data, Biff8Utils.AnchorCol1, Col1Bis);
			BitOps.SetWord(Data, Biff8Utils.AnchorDx1, Dx1Bis);
			BitOps.SetWord(Data, Biff8Utils.AnchorRow1, Row1Bis);
			BitOps.SetWord(Data, Biff8Utils.AnchorDy1, Dy1Bis);
			BitOps.SetWord(Data, Biff8Utils.AnchorCol2, Col2Bis);
			BitOps.SetWord(Data, Biff8Utils.AnchorDx2, Dx2Bis);
			BitOps.SetWord(Data, Biff8Utils.AnchorRow2, Row2Bis);
			BitOps.SetWord(Data, Biff8Utils.AnchorDy2, Dy2Bis);

			return Data;
		}

		///<summary>
		/// Adjusts worksheet coordinates based on aSheet.
		/// Sheet Argument:
		/// null: Force bottom right corner to be on row FlxConsts.Max_Rows, col FlxConsts.Max_Columns
		/// Not Null: Adjust invalid cordinates to a valid corrdinate
		///</summary>
		private void MoveImageToBottomRight(TSheet aSheet, ref int Row1Bis, ref int Row2Bis, ref int Col1Bis, ref int Col2Bis, ref int Dx1Bis, ref int Dy1Bis, ref int Dx2Bis, ref int Dy2Bis)
		{
			// Only an object whose bottom row lies beyond Max_Rows is changed; its height is kept
			// by moving the top corner up. acumy1 - acumy2 is the negative height measured from
			// the top of Row1, so CalcRowAndDy walks upward from Max_Rows until it has covered
			// that height. With a null sheet only the bottom corner is clamped and the top corner
			// is not moved.
			if (Row2Bis > FlxConsts.Max_Rows) //Force Height out of range to be anchored at the last row.
			{
				if(aSheet != null)
				{
					long acumy1;
					long acumy2;
					CalcAbsRow(aSheet, Row1, Row1, Dy1, out acumy1);
					CalcAbsRow(aSheet, Row1, Row2, Dy2, out acumy2);
					long FinalAcumy;
					CalcRowAndDy(aSheet, FlxConsts.Max_Rows, false, acumy1-acumy2, out Row1Bis, out Dy1Bis, out FinalAcumy);
				}

				Row2Bis = FlxConsts.Max_Rows;
				Dy2Bis = 0;
			}

			// Same treatment for width: the right edge is pinned to Max_Columns and the left
			// corner is moved left by the object's width, measured on aSheet.
			if (Col2Bis > FlxConsts.Max_Columns) //Force width out of range to be anchored at the last Colunm.
			{
				if(aSheet != null)
				{
					long acumx1;
					long acumx2;
					CalcAbsCol(aSheet, Col1, Col1, Dx1, out acumx1);
					CalcAbsCol(aSheet, Col1, Col2, Dx2, out acumx2);
					long FinalAcumx;
					CalcColAndDx(aSheet, FlxConsts.Max_Columns, false, acumx1-acumx2, out Col1Bis, out Dx1Bis, out FinalAcumx);
				}

				Col2Bis = FlxConsts.Max_Columns;
				Dx2Bis = 0;
			}
		}

		private TFlxAnchorType AnchorType
		{
			get
			{
				// Any masked value other than the two move options, including undocumented ones,
				// is treated as not moving and not resizing.
				switch (Flag & Biff8Utils.AnchorOptionsAllow)
				{
					case Biff8Utils.AnchorOptionsMoveAndSize:
						return TFlxAnchorType.MoveAndResize;

					case Biff8Utils.AnchorOptionsMoveNoSize:
						return TFlxAnchorType.MoveAndDontResize;

					default:
						return TFlxAnchorType.DontMoveAndDontResize;
				}
			}
		}

		#region Confort
		///<summary>
		///Just a comfort method that calculates the absolute X coordinate, given a column and a dx out of it.
		///</summary>
        private void CalcAbsCol(TSheet Workbook, int StartCol, int Col, int Deltax, out long x)
		{
			// x is the distance from the left edge of StartCol to the point that lies Deltax into
			// Col, and it is negative when Col is before StartCol. Example: StartCol 2, Col 4,
			// every width w: x = 2·w·ColFactor + w·Deltax.
			System.Diagnostics.Debug.Assert(ChartCoords == false);
			x = 0;
			for(int i = StartCol; i < Col; i++) x += Workbook.GetColWidth(i, false) * TSheetInfo.ColFactor;
			for(int i = StartCol; i > Col; i--) x -= Workbook.GetColWidth(i - 1, false) * TSheetInfo.ColFactor;
			x += Workbook.GetColWidth(Col, false) * Deltax;
		}

		///<summary>
		///Just a comfort method that calculates the absolute Y coordinate, given a row and a dy out of it.
		///</summary>
        private void CalcAbsRow(TSheet Workbook, int StartRow, int Row, int Deltay, out long y)
		{
			System.Diagnostics.Debug.Assert(ChartCoords == false);
			// Same as CalcAbsCol for rows, with the distance between the rows taken from the
			// sheet's CalcHeight.
			y = Workbook.CalcHeight(StartRow, Row);
			y += Workbook.GetRowHeight(Row, false) * Deltay;
		}

		private void CalcColAndDx(TSheet Workbook, int StartCol, bool FixedCol, long RectX, out int Column, out int Deltax, out long Acumx)
		{
			System.Diagnostics.Debug.Assert(ChartCoords == false);

			//Calculates an anchor to a cell, when we only know an absolute position for that anchor.
			int CurCol = StartCol;
			long AcumPosx = 0;
			long LastAcumPosx = 0;

			if(!FixedCol)
			{
				// A negative position walks left, subtracting the width of each column before
				// CurCol until the running edge is at or before RectX or column 0 is reached.
				if (RectX < AcumPosx)
				{
					while (CurCol > 0 && AcumPosx > RectX)
					{
						AcumPosx -= Workbook.GetColWidth(CurCol  - 1, false) * TSheetInfo.ColFactor;
						LastAcumPosx = AcumPosx;
						CurCol --;
					}
					Column = CurCol;
				}
				else
				{
					// A position of zero or more walks right. LastAcumPosx keeps the left edge of
					// the column that contains RectX, and the walk stops at Max_Columns.
					while (CurCol <= FlxConsts.Max_Columns && AcumPosx <= RectX)
					{
						LastAcumPosx = AcumPosx;
						AcumPosx += Workbook.GetColWidth(CurCol, false) * TSheetInfo.ColFactor;
						CurCol ++;
					}
					Column = CurCol - 1;
				}
			}
			else
			{
				// With FixedCol the column stays StartCol and only the offset is computed from
				// RectX.
				Column = StartCol;
			}

			// Acumx returns the left edge of the chosen column, measured from StartCol.
			Acumx = LastAcumPosx;

			if (Column < 0)
			{
				Column = 0;
				Deltax = 0;
			}
			else
			{
				double cw = Workbook.GetColWidth(Column, false);
				// A zero-width (hidden) column gives offset 0 and so avoids a division by zero;
				// the result is then clamped to the offset range.
				if (Workbook.GetColWidth(Column, false) > 0)
					Deltax = (int)Math.Round((RectX - LastAcumPosx) / cw);
				else
					Deltax = 0;

				if (Deltax > TSheetInfo.ColFactor) Deltax = TSheetInfo.ColFactor-1;
				if (Deltax < 0) Deltax = 0;
			}
		}

		private void CalcRowAndDy(TSheet Workbook, int StartRow, bool FixedRow, long RectY, out int RowFinal, out int Deltay, out long Acumy)
		{
			System.Diagnostics.Debug.Assert(ChartCoords == false);

			//Calculates an anchor to a cell, when we only know an absolute position for that anchor.
			int CurRow = StartRow;
			long AcumPosy = 0;
			long LastAcumPosy = 0;

			if (!FixedRow)
			{
				if(RectY < AcumPosy)
				{
					while (CurRow > 0 && AcumPosy > RectY)
					{
						AcumPosy -= Workbook.GetRowHeight(CurRow  - 1, false) * TSheetInfo.RowFactor;
						LastAcumPosy = AcumPosy;
						CurRow --;
					}
					RowFinal = CurRow;
				}
				else
				{
					while (CurRow <= FlxConsts.Max_Rows && AcumPosy <= RectY)
					{
						LastAcumPosy = AcumPosy;
						AcumPosy += Workbook.GetRowHeight(CurRow, false) * TSheetInfo.RowFactor;
						CurRow ++;
					}
					RowFinal = CurRow - 1;
				}
			}
			else
			{
				RowFinal = StartRow;
			}

			Acumy = LastAcumPosy;

			if (RowFinal < 0)
			{
				RowFinal = 0;
				Deltay = 0;
			}
			else
			{
				double rh = Workbook.GetRowHeight(RowFinal, false);
				if (Workbook.GetRowHeight(RowFinal, false) > 0)
					Deltay = (int)Math.Round((RectY - LastAcumPosy) / rh);
				else
					Deltay = 0; 

				if (Deltay > TSheetInfo.RowFactor) Deltay = TSheetInfo.RowFactor-1;
				if (Deltay < 0) Deltay = 0;
				
			}
		}
		#endregion
		
		internal override void SaveObjectCoords(TSheet sSheet)
		{
			// Nothing is saved without a sheet or for chart coordinates. MoveAndDontResize records
			// only reach base.SaveObjectCoords, so their SaveRect is left as it was.
			if (ChartCoords) return;
			if (sSheet == null) return;

			base.SaveObjectCoords(sSheet);
			switch (AnchorType)
			{
				case TFlxAnchorType.MoveAndResize:
					long anchor1x;
					long anchor1y;
					long anchor2x;
					long anchor2y;
					// Both corners are measured from the top-left cell edge of Row1 and Col1, so
					// restoring can place the object again from wherever that cell ends up.
					CalcAbsCol(sSheet, Col1, Col1, Dx1, out anchor1x);
					CalcAbsRow(sSheet, Row1, Row1, Dy1, out anchor1y);
					CalcAbsCol(sSheet, Col1, Col2, Dx2, out anchor2x);
					CalcAbsRow(sSheet, Row1, Row2, Dy2, out anchor2y);
					SaveRect = new TAbsoluteAnchorRect(AnchorType, anchor1x, anchor1y, anchor2x, anchor2y);
					break;

				case TFlxAnchorType.DontMoveAndDontResize:
					//we will save this as a relative anchor to where the anchor 1 is in the sheet.

					//We will calculate the difference between where the object would be measured from column 0
					//and where is it now. This way, later we can restore it relative to column 0.
					long bnchor1x;
					long bnchor2x;
					long bnchor1y;
					long bnchor2y;
					CalcAbsCol(sSheet, 0, Col1, Dx1, out bnchor1x); //how much does the object ofset from the left border of column 0?
					CalcAbsRow(sSheet, 0, Row1, Dy1, out bnchor1y); 
					long bnchor1xabs;
					CalcAbsCol(sSheet, Col1, Col1, Dx1, out bnchor1xabs);
					long bnchor1yabs;
					CalcAbsRow(sSheet, Row1, Row1, Dy1, out bnchor1yabs);
					CalcAbsCol(sSheet, Col1, Col2, Dx2, out bnchor2x);
					// bnchor1x - bnchor1xabs is the width of the columns from 0 up to Col1, so the
					// far corner is measured from column 0 as well.
					bnchor2x += (bnchor1x - bnchor1xabs);
					CalcAbsRow(sSheet, Row1, Row2, Dy2, out bnchor2y);
					bnchor2y += (bnchor1y - bnchor1yabs);

					SaveRect = new TAbsoluteAnchorRect(AnchorType, bnchor1x, bnchor1y, bnchor2x, bnchor2y);

					break;
			}
		}

		internal override void RestoreObjectCoords(TSheet dSheet)
		{
			if (ChartCoords) return;
			if (dSheet == null) return;
			// Without a saved rectangle there is nothing to restore, and the current corners are
			// kept.
			if (SaveRect == null) return;

			long Dummy;
			switch (AnchorType)
			{
				case TFlxAnchorType.MoveAndResize:
				case TFlxAnchorType.MoveAndDontResize:
					int NewCol1;
					int NewDx1;
					int NewRow1;
					int NewDy1;
					int NewCol2;
					int NewDx2;
					int NewRow2;
					int NewDy2;

					// Size of the object as it was saved; it is kept while the top-left corner is
					// placed again.
					long RectX = SaveRect.x2 - SaveRect.x1;
					long RectY = SaveRect.y2 - SaveRect.y1;

					if (dSheet.GetColWidth(Col1, false) > 0)
					{
						// FixedCol is false, so Col1 and Dx1 are searched again starting at Col1.
						// A hidden column, with width 0, is skipped so that its anchor is not
						// reset to offset 0.
						CalcColAndDx(dSheet, Col1, false, SaveRect.x1, out NewCol1, out NewDx1, out Dummy);
						Col1 = NewCol1;
						Dx1 = NewDx1;
					}

					// As with the column, the row search is skipped for a hidden row of zero
					// height, keeping Row1 and Dy1.
					if(dSheet.GetRowHeight(Row1, false) > 0)
					{
						CalcRowAndDy(dSheet, Row1, false, SaveRect.y1, out NewRow1, out NewDy1, out Dummy);
						Row1 = NewRow1;
						Dy1 = NewDy1;
					}

					long NewAcumX1;
					long NewAcumY1;
					// The new top-left position measured from its own cell edge. Adding the saved
					// size to it keeps the original width and height even when the destination's
					// column widths differ.
					CalcAbsCol(dSheet, Col1, Col1, Dx1, out NewAcumX1);
					CalcAbsRow(dSheet, Row1, Row1, Dy1, out NewAcumY1);

					CalcColAndDx(dSheet, Col1, false, (long)(RectX + NewAcumX1), out NewCol2, out NewDx2, out Dummy);
					Col2 = NewCol2;
					Dx2 = NewDx2;

					CalcRowAndDy(dSheet, Row1, false,(long) (RectY + NewAcumY1), out NewRow2, out NewDy2, out Dummy);
					Row2 = NewRow2;
					Dy2 = NewDy2;

					// Captures the rectangle again from the new corners, so a later restore starts
					// from this placement.
					SaveObjectCoords(dSheet); //save the anchor with the new coordinates.
					break;

				case TFlxAnchorType.DontMoveAndDontResize:
					int NewColD1;
					int NewDxD1;
					int NewRowD1;
					int NewDyD1;
					int NewColD2;
					int NewDxD2;
					int NewRowD2;
					int NewDyD2;

					//first of all, we have to calc the top rectangle to know our final size.
					CalcColAndDx(dSheet, 0, false, SaveRect.x1, out NewColD1, out NewDxD1, out Dummy);
					Col1 = NewColD1;
					Dx1 = NewDxD1;
									
					long AcumRightBottom;
					CalcColAndDx(dSheet, NewColD1, false, SaveRect.x2, out NewColD2, out NewDxD2, out AcumRightBottom);
					Col2 = NewColD2;
					Dx2 = NewDxD2;

					CalcRowAndDy(dSheet, 0, false, SaveRect.y1, out NewRowD1, out NewDyD1, out Dummy);
					Row1 = NewRowD1;
					Dy1 = NewDyD1;

					CalcRowAndDy(dSheet, NewRowD1, false, SaveRect.y2, out NewRowD2, out NewDyD2, out Dummy);
					Row2 = NewRowD2;
					Dy2 = NewDyD2;

					break;
			}
		}

		internal TAbsoluteAnchorRect SaveCommentCoords(TSheet sSheet, int aRow, int aCol)
		{
			// For chart coordinates the corner cells are returned unchanged, in column, row order.
			if (ChartCoords) return new TAbsoluteAnchorRect(AnchorType, Col1, Row1, Col2, Row2);

			//we will save this as a relative anchor to the column after the commented cell and to the commented row.
			
			long anchor1x;
			long anchor2x;
			long anchor1y;
			long anchor2y;
			// When Col1 is at or before aCol + 1, CalcAbsCol subtracts widths, so these distances
			// can be negative, placing the comment left of that column.
			CalcAbsCol(sSheet, aCol + 1, Col1, Dx1, out anchor1x); //how much does the comment ofset from the left border of the column after the cell?
			CalcAbsCol(sSheet, aCol + 1, Col2, Dx2, out anchor2x);
			CalcAbsRow(sSheet, aRow, Row1, Dy1, out anchor1y);
			CalcAbsRow(sSheet, aRow, Row2, Dy2, out anchor2y);

			return new TAbsoluteAnchorRect(AnchorType, anchor1x, anchor1y, anchor2x, anchor2y);
		}

		/// <summary>
		/// Inverse of SaveCommentCoords: every corner is searched from column aCol + 1 and row
		/// aRow, so a comment keeps its offset from its cell when that cell moves.
		/// </summary>
		internal void RestoreCommentCoords(TAbsoluteAnchorRect aSaveRect, TSheet dSheet, int aRow, int aCol)
        {
            if (ChartCoords) return;

            CalcColAndDx(dSheet, aCol + 1, false, aSaveRect.x1, out int col1, out int dx1, out _);
            Col1 = col1;
            Dx1 = dx1;

            CalcRowAndDy(dSheet, aRow, false, aSaveRect.y1, out int row1, out int dy1, out _);
            Row1 = row1;
            Dy1 = dy1;

            CalcColAndDx(dSheet, aCol + 1, false, aSaveRect.x2, out int col2, out int dx2, out _);
            Col2 = col2;
            Dx2 = dx2;

            CalcRowAndDy(dSheet, aRow, false, aSaveRect.y2, out int row2, out int dy2, out _);
            Row2 = row2;
            Dy2 = dy2;
        }

        internal TClientAnchor GetAnchor()
        {
			// Flag is cast directly to the anchor type, so the public anchor carries all of the
			// option bits.
			TClientAnchor Tmp = new TClientAnchor(ChartCoords, (TFlxAnchorType)Flag, Row1, Dy1, Col1, Dx1, Row2, Dy2, Col2, Dx2);
			Tmp.CellAnchorType = CellAnchorType;
			return Tmp;
		}

        internal void SetAnchor(TClientAnchor aAnchor, TSheet sSheet)
		{
            CellAnchorType = aAnchor.CellAnchorType;
            Flag = (int)aAnchor.AnchorType;

            Row1 = aAnchor.Row1;
			Dy1 = aAnchor.Dy1;
			Row2 = aAnchor.Row2;
			Dy2 = aAnchor.Dy2;
			Col1 = aAnchor.Col1;
			Dx1 = aAnchor.Dx1;
			Col2 = aAnchor.Col2;
			Dx2 = aAnchor.Dx2;
            ChartCoords = aAnchor.ChartCoords;

            // For a comment, EnsureRowCol2BiggerThan1 is skipped too, because the method returns
            // before it.
            if (sSheet != null)
            {
				if (IsThisComment()) return;
                SaveObjectCoords(sSheet);
            }

			// Fixes an end corner before the start corner. Example: Row1 5, Dy1 10, Row2 5, Dy2 3
			// becomes Row2 5, Dy2 10.
			EnsureRowCol2BiggerThan1();
		}

        internal override void ArrangeInsertRange(TXlsCellRange CellRange, int aRowCount, int aColCount, TSheetInfo SheetInfo, bool Forced)
		{
			if (ChartCoords) return;

			// An object that ends above the inserted range or left of it is not touched.
			if (Row2 < CellRange.Top || Col2 < CellRange.Left) return;
			base.ArrangeInsertRange(CellRange, aRowCount, aColCount, SheetInfo, Forced);
			
			// After the base class has arranged its data, anchors whose SourceFormulaSheet is the
			// same as InsSheet are not changed here.
			if (SheetInfo.SourceFormulaSheet == SheetInfo.InsSheet) return;
			int ThisAnchorType = Flag;

			//if we are forced to translate the insertion
			if (Forced) ThisAnchorType = Biff8Utils.AnchorOptionsMoveAndSize;

			switch (ThisAnchorType & Biff8Utils.AnchorOptionsAllow)
			{
					//if it is anchored in the top,right or bottom corner, it should move with the range when possible.
				case 0:
					//dy and dx are NOT moved.
					if (!(Row1 >= CellRange.Top && Col1 >= CellRange.Left && Col1 <= CellRange.Right))
					{
						int newRow1 = Row1 + aRowCount * CellRange.RowCount;
						Row1 = BitOps.GetIncMaxMin(Row1, newRow1 - Row1, FlxConsts.Max_Rows, CellRange.Top);
						if (newRow1 < CellRange.Top) Dy1 = 0;
					}
					
					if (!(Col1 >= CellRange.Left && Col1 <= CellRange.Right))
					{
						int newRow2 = Row2 + aRowCount * CellRange.RowCount;
						Row2 = BitOps.GetIncMaxMin(Row2, newRow2 - Row2, FlxConsts.Max_Rows, CellRange.Top);
						if (newRow2 < CellRange.Top) Dy2 = 0;
					}

					if (!(Col1 >= CellRange.Left && Row1 >= CellRange.Top && Row1 <= CellRange.Bottom))
					{
						int newCol1 = Col1 + aColCount * CellRange.ColCount;
						Col1 = BitOps.GetIncMaxMin(Col1, newCol1 - Col1, FlxConsts.Max_Columns, CellRange.Left);
						if (newCol1 < CellRange.Left) Dx1 = 0;
					}
					
					if(Row1 < CellRange.Top || Row1 > CellRange.Bottom)
					{

						int newCol2 = Col2 + aColCount * CellRange.ColCount;
						Col2 = BitOps.GetIncMaxMin(Col2, newCol2 - Col2, FlxConsts.Max_Columns, CellRange.Left);
						if (newCol2 < CellRange.Left) Dx2 = 0;
					}

					return;

					//if it is contained in the range, or it is forced, it should move with the range and resize.
				case 1:
				case 2:
					if (!(Row1 >= CellRange.Top && Col1 >= CellRange.Left && Col1 <= CellRange.Right) || Forced)
					{
						int ini = Row1;
						// Row2 moves by the distance Row1 actually moved, after the limits of
						// GetIncMaxMin, so the height in rows is kept. Example: Row1 5, Row2 8,
						// inserting 3 rows before row 5 gives Row1 8 and Row2 11.
						Row1 = BitOps.GetIncMaxMin(Row1, aRowCount * CellRange.RowCount, FlxConsts.Max_Rows, CellRange.Top);
						Row2 = BitOps.GetIncMaxMin(Row2, Row1 - ini, FlxConsts.Max_Rows, Row1);
					}
					if (!(Col1 >= CellRange.Left && Row1 >= CellRange.Top && Row1 <= CellRange.Bottom) || Forced)
					{
						int ini = Col1;
						Col1 = BitOps.GetIncMaxMin(Col1, aColCount * CellRange.ColCount, FlxConsts.Max_Columns, CellRange.Left);
						Col2 = BitOps.GetIncMaxMin(Col2, Col1 - ini, FlxConsts.Max_Columns, Col1);
					}

					bool RowsInserted = aRowCount != 0;

                    bool CellIsAtLeastAnSheet = (CellRange.Left <= 0 && CellRange.Right >= FlxConsts.Max_Columns)
                        || (CellRange.Top <= 0 && CellRange.Bottom >= FlxConsts.Max_Rows);

                    bool RangeCoveringObject = Row1 >= CellRange.Top && Row2 <= CellRange.Bottom && Col1 >= CellRange.Left && Col2 <= CellRange.Right;

                    bool FinalRowInObjectBounds = Row1 <= CellRange.Bottom || Row2 < FlxConsts.Max_Rows;
                    bool FinalColInObjectBounds = Col1 <= CellRange.Right || Col2 < FlxConsts.Max_Columns;

					// Comments are restored from SaveRect only when none of the checks shows the
					// object still in bounds after a whole-sheet or a partial insertion.
					if (CellIsAtLeastAnSheet && (RangeCoveringObject || FinalColInObjectBounds || FinalRowInObjectBounds)) return;
					if (RowsInserted ? FinalColInObjectBounds : FinalRowInObjectBounds) return;

					if (IsThisComment()) RestoreObjectCoords(SheetInfo.DestSheet);
					return;

				case 3:
					// For flag value 3 a comment is always placed again from its saved rectangle.
					if (IsThisComment()) RestoreObjectCoords(SheetInfo.DestSheet);
					return;

				default:
					return;
			}
		}

		internal void ArrangeMoveRange(int RowOfs, int ColOfs, TSheetInfo SheetInfo)
		{
			if (ChartCoords) return;
			if (SheetInfo.SourceFormulaSheet == SheetInfo.InsSheet) return;

			switch (AnchorType)
			{
				//if it is anchored in the top,right or bottom corner, it should move with the range when possible.
				case TFlxAnchorType.MoveAndResize:
				case TFlxAnchorType.MoveAndDontResize:
					// All four corners move by the same offset, limited to 0 and the sheet
					// maximum. The cell offsets stay unchanged, so the size in cells is kept
					// unless a corner hits a limit.
					Row1 = BitOps.GetIncMaxMin(Row1, RowOfs, FlxConsts.Max_Rows, 0);
					Row2 = BitOps.GetIncMaxMin(Row2, RowOfs, FlxConsts.Max_Rows, 0);
					Col1 = BitOps.GetIncMaxMin(Col1, ColOfs, FlxConsts.Max_Columns, 0);
					Col2 = BitOps.GetIncMaxMin(Col2, ColOfs, FlxConsts.Max_Columns, 0);
					break;
				case TFlxAnchorType.DontMoveAndDontResize:
					return;
			}
		}

		

		internal override int CompareRec(TEscherRecord aRecord)
		{
			TEscherImageAnchorRecord D = aRecord as TEscherImageAnchorRecord;
			// Any record that is not an image anchor sorts after this one.
			if (D == null) return 1;

			int Ret = base.CompareRec(aRecord);
			if (Ret != 0) return Ret;


			// Records are ordered by the base fields, then by flag, then by corner cells, then by
			// offsets and last by coordinate mode.
			Ret = Flag.CompareTo(D.Flag);
			if (Ret != 0) return Ret;

			Ret = Row1.CompareTo(D.Row1);
			if (Ret != 0) return Ret;

			Ret = Col1.CompareTo(D.Col1);
			if (Ret != 0) return Ret;

			Ret = Row2.CompareTo(D.Row2);
			if (Ret != 0) return Ret;

			Ret = Col2.CompareTo(D.Col2);
			if (Ret != 0) return Ret;

			Ret = Dx1.CompareTo(D.Dx1);
			if (Ret != 0) return Ret;

			Ret = Dy1.CompareTo(D.Dy1);
			if (Ret != 0) return Ret;

			Ret = Dx2.CompareTo(D.Dx2);
			if (Ret != 0) return Ret;

			Ret = Dy2.CompareTo(D.Dy2);
			if (Ret != 0) return Ret;

			Ret = ChartCoords.CompareTo(D.ChartCoords);
			if (Ret != 0) return Ret;

			return 0;
		}

		internal override void LoadBiff8(byte[] aData)
		{
			int max = aData.Length;

			// Each field is read at its own record offset with its own byte size, bounded by the
			// length of the data.
			SetVar(ref Flag, aData, Biff8Utils.AnchorOptions, Biff8Utils.AnchorOptionsSize, max);
			SetVar(ref Col1, aData, Biff8Utils.AnchorCol1, Biff8Utils.AnchorColSize, max);
			SetVar(ref Dx1, aData, Biff8Utils.AnchorDx1, Biff8Utils.AnchorDxSize, max);
			SetVar(ref Row1, aData, Biff8Utils.AnchorRow1, Biff8Utils.AnchorRowSize, max);
			SetVar(ref Dy1, aData, Biff8Utils.AnchorDy1, Biff8Utils.AnchorDySize, max);
			SetVar(ref Col2, aData, Biff8Utils.AnchorCol2, Biff8Utils.AnchorColSize, max);
			SetVar(ref Dx2, aData, Biff8Utils.AnchorDx2, Biff8Utils.AnchorDxSize, max);
			SetVar(ref Row2, aData, Biff8Utils.AnchorRow2, Biff8Utils.AnchorRowSize, max);
			SetVar(ref Dy2, aData, Biff8Utils.AnchorDy2, Biff8Utils.AnchorDySize, max);

			if(ChartCoords)
			{
				// Chart coordinates are signed 16-bit values. The cast sign-extends them, so a
				// stored 0xFFFF becomes -1 rather than 65535.
				Row1 = (short)Row1;
				Col1 = (short)Col1;
				Row2 = (short)Row2;
				Col2 = (short)Col2;
			}

			// Loaded data can hold an end corner before the start corner, so it is collapsed to
			// the start corner.
			EnsureRowCol2BiggerThan1();
		}

		private void EnsureRowCol2BiggerThan1()
		{
			// Corners are compared by cell first and by offset only when the cells are equal; rows
			// and columns are fixed independently.
			if (Row2 < Row1 || Row2 == Row1 && Dy2 < Dy1)
			{
				Row2 = Row1;
				Dy2 = Dy1;
			}

            if (Col2 < Col1 || Col2 == Col1 && Dx2 < Dx1)
			{
				Col2 = Col1;
				Dx2 = Dx1;
			}
		}

        internal override bool AllowCopy(bool IncludeDontMoveAndResize, int FirstRow, int LastRow, int FirstCol, int LastCol, out bool IsInRange)
		{
			if (ChartCoords)
			{
				IsInRange = true;
				return true;	
			}
			else
			{
				// IsInRange is set before the Linked shortcut, so callers receive it for linked
				// objects too.
				IsInRange = (Row1 >=FirstRow && Row2 <= LastRow && Col1 >=FirstCol && Col2 <= LastCol);
				if (Linked) return true;
				// Objects with the undocumented option are never copied. Objects that neither move
				// nor resize are copied only when IncludeDontMoveAndResize is set.
				return 
					(IsInRange &&
					((Flag & Biff8Utils.AnchorOptionsAllow)!= Biff8Utils.AnchorOptionsUndocumented) &&
					(IncludeDontMoveAndResize || (Flag & Biff8Utils.AnchorOptionsAllow) != Biff8Utils.AnchorOptionsDontMoveDontSize));
			}
		}

		internal override bool AllowDelete(int FirstRow, int LastRow, int FirstCol, int LastCol)
		{
			if (ChartCoords) return true;
			if (Linked) return true;

			// Deletion is allowed for objects of the non-moving type, or for any object not fully
			// inside the given range.
			return
				((int)AnchorType == Biff8Utils.AnchorOptionsDontMoveDontSize) ||!(Row1 >=FirstRow && Row2 <= LastRow && Col1 >=FirstCol && Col2 <= LastCol);
		}
	}
}
