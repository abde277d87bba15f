using System;

namespace FlexCel.Core
{
	/// <summary>
	/// A structure defining an anchor for a picture or a chart in excel.
	/// </summary>
	public partial class TClientAnchor: ICloneable 
	{

		private bool FChartCoords;
		private TFlxAnchorType FAnchorType;
		
		internal TCellAnchorType CellAnchorType;
		private int FCol1;
		private int FDx1;

		private int FRow1;
		private int FDy1;
		private int FCol2;
		
		private int FDx2;
		private int FRow2;
		private int FDy2;

		private TChildAnchor FChildAnchor;
		

		/// <summary>
		/// Default constructor
		/// </summary>
		public TClientAnchor()
		{
			CellAnchorType = TCellAnchorType.TwoCell;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TClientAnchor"/> structure.  
		/// </summary>
		/// <param name="aAnchorType">Anchor type.</param>
		/// <param name="aCol1">Column where the top-left point of the image is.</param>
		/// <param name="aDx1">Horizintal distance of the top-left corner of the image from <i>aCol1<i>, in 1/1024 columns.</param>
		/// <param name="aRow1">Row where the top-left point of the image is.</param>
		/// <param name="aDy1">Vertical distance of the top-left corner of the image from <i>aRow1<i>, in 1/256 rows.</param>
		/// <param name="aCol2">Column where the bottom-right point of the image is.</param>
		/// <param name="aDx2">Horizintal distance of the bottom-right corner of the image from <i>aCol2<i>, in 1/1024 columns.</param>
		/// <param name="aRow2">Row where the bottom-right point of the image is.</param>
		/// <param name="aDy2">Vertical distance of the bottom-right corner of the image from <i>aRow2<i>, in 1/256 rows.</param>
		public TClientAnchor(TFlxAnchorType aAnchorType, int aRow1, int aDy1, int aCol1, int aDx1, 
			int aRow2, int aDy2, int aCol2, int aDx2) : this(false, aAnchorType, aRow1, aDy1, aCol1, aDx1,  aRow2, aDy2, aCol2, aDx2)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="TClientAnchor"/> structure.
		/// This structure will position the top-left corner of the extended rectangle at the beginning of the cell (aCol1, aRow1),
		/// and the bottom-right corner of the extended rectangle at the beginning of cell (aCol2, aRow2).
		/// </summary>
		/// <param name="aChartCoords">If set to <c>true</c>, the client anchor is assumed to be in chart coords. 
		/// That is, coordinates are row and col values in 100ths of the cell height and width of each rows/cols.</param>
		/// <param name="aAnchorType">Anchor type.</param>
		/// <param name="aCol1">Column where the top-left point of the image is.</param>
		/// <param name="aDx1">Horizintal distance of the top-left corner of the image from <i>aCol1<i>, in 1/1024 columns.</param>
		/// <param name="aRow1">Row where the top-left point of the image is.</param>
		/// <param name="aDy1">Vertical distance of the top-left corner of the image from <i>aRow1<i>, in 1/256 rows.</param>
		/// <param name="aCol2">Column where the bottom-right point of the image is.</param>
		/// <param name="aDx2">Horizintal distance of the bottom-right corner of the image from <i>aCol2<i>, in 1/1024 columns.</param>
		/// <param name="aRow2">Row where the bottom-right point of the image is.</param>
		/// <param name="aDy2">Vertical distance of the bottom-right corner of the image from <i>aRow2<i>, in 1/256 rows.</param>
		public TClientAnchor(bool aChartCoords, TFlxAnchorType aAnchorType, int aRow1, int aDy1, int aCol1, int aDx1, 
			int aRow2, int aDy2, int aCol2, int aDx2)
			: this()
		{
			if (aChartCoords == false)
			{
				if (aRow1<1 || aRow1 > FlxConsts.Max_Rows + 1) 
					throw new ArgumentOutOfRangeException(FlxMessages.GetString(FlxErr.ErrInvalidRowIndex, aRow1));
				if (aRow2<1 || aRow2 > FlxConsts.Max_Rows + 1) 
					throw new ArgumentOutOfRangeException(FlxMessages.GetString(FlxErr.ErrInvalidRowIndex, aRow2));
				if (aCol1<1 || aCol1 > FlxConsts.Max_Columns + 1) 
					throw new ArgumentOutOfRangeException(FlxMessages.GetString(FlxErr.ErrInvalidColumnIndex, aCol1));
				if (aCol2<1 || aCol2 > FlxConsts.Max_Columns + 1) 
					throw new ArgumentOutOfRangeException(FlxMessages.GetString(FlxErr.ErrInvalidColumnIndex, aCol2));
			}


			FChartCoords = aChartCoords;
			AnchorType = aAnchorType;

			Col1 = aCol1;
			Dx1 = aDx1;
			
			Row1 = aRow1;			
			Dy1 = aDy1;

			Col2 = aCol2;

			Dx2 = aDx2;

			Row2 = aRow2;			
			Dy2 = aDy2;


		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TClientAnchor"/> structure, 
		/// this structure is useful to add images to a file. This structure will posiition the
		/// top left corner of the image on aPixDy1, aPixDx1, and will calculcate width, height and dy1, dy2 coords so that the image size is the same as in your screen.
		/// If you are using <see cref="TClientAnchor"/> to add comments, use the constructor with height in pixels instead.
		/// </summary>
		/// <param name="aAnchorType">Anchor type.</param>
		/// <param name="aCol1">Col where the top-left point of this image will fall. (using 1024 as base.)</param>
		/// <param name="aDx1">Number of pixels from the left margin of the beginning of aCol1. (using the current resolution.)</param>
		/// <param name="aRow1">Rows where the top-left point of this image will fall. (using 256 as base.)</param>
		/// <param name="aDy1">Number of pixels from the top margin of the beginning of aRow1.(using the current resolution.)</param>
		/// <param name="height">height of this image in pixels.(using the current resolution.)</param>
		/// <param name="width">width of this image in pixels.(using the current resolution.)</param>
		/// <param name="Workbook">Needed to get row heights and column widths.</param>
		public TClientAnchor(TFlxAnchorType aAnchorType, int aRow1, int aPixDy1, int aCol1, int aPixDx1,
			int height, int width, IRowColSize Workbook):
			this()
		{
			AnchorType = aAnchorType;
			if (Workbook == null) FlxMessages.ThrowException(FlxErr.ErrNameIsNotDefined);

			double ddx1, ddy1;
			CalcFromPixels(aRow1, aPixDy1, aCol1, aPixDx1, Workbook, out ddx1, out ddy1, out FRow1, out FCol1, out FDy1,  out FDx1, true);
			
			int ddy2, ddx2;
			CalcRowsPix(height, Workbook, Row1, ddy1, out ddy2, out ddx2);
			Row2 = ddy2;
			Dy2 = ddx2;

			int ddy3, ddx3;
			CalcColsPix(width, Workbook, Col1, ddx1, out ddy3, out ddx3);
			Col2 = ddy3;
			Dx2 = ddx3;

			// When the picture would run past the last row, it is pinned to end exactly at the
			// last row boundary and its top is recomputed by walking rows upward by the full
			// height, so the height is kept and the top moves up instead.
			if (Row2 > FlxConsts.Max_Rows + 1)
			{
				Row1 = FlxConsts.Max_Rows + 1;
				ddy1 = height;
				// Walks up from the row past the last one, subtracting each row height until the
				// height is used up or row 0 is reached; afterwards ddy1 is zero or negative, and
				// its negative part is the leftover offset inside the row where the top lands.
				while (Row1 > 0 && ddy1 > 0)
				{
					ddy1 -= Rh(Workbook, Row1);
					Row1--;
				}
				// The loop decrements once past the row that consumed the last of the height, so
				// one row is added back to land on it.
				Row1++;
				double dz1 = Rh(Workbook, Row1);
				// A positive remainder means the sheet is shorter than the picture; a zero height
				// row gives no usable fraction. Both start at the top of the row.
				if (dz1 == 0 || ddy1 > 0) Dy1 = 0;
				else Dy1 = (int)Math.Round(256.0 * ddy1 / dz1);

				Row2 = FlxConsts.Max_Rows + 1;
				Dy2 = 0;
			}

			// Same handling as rows, in 1/1024 column units, so a picture wider than the space
			// left is slid left to end at the last column.
			if (Col2 >  FlxConsts.Max_Columns + 1)
			{
				Col1 = FlxConsts.Max_Columns + 1;
				ddx1 = width;
				while (Col1 > 0 && ddx1 > 0)
				{
					ddx1 -= Cw(Workbook, Col1);
					Col1--;
				}
				Col1++;
				double dz2 = Cw(Workbook, Col1);
				if (dz2 == 0 || ddx1 > 0) Dx1 = 0;	
				else Dx1 = (int)Math.Round(1024.0 * ddx1 / dz2);


				Col2 = FlxConsts.Max_Columns + 1;
				Dx2 = 0;
			}			

			// Applied after both clamps because walking back from the end can reach 0 when the
			// picture is larger than the whole sheet.
			if (Col1 <1) Col1 = 1;
			if (Row1 <1) Row1 = 1;

		}


		/// <summary>
		/// Initializes a new instance of the <see cref="TClientAnchor"/> structure, 
		/// this structure is useful to add images to a file. This structure will position the
		/// top left corner of the image on aRow1, aCol1, aPixDy1, aPixDx1 and the bottom right corner on aRow2, aCol2,  aPixDy2, aPixDx2
		/// </summary>
		/// <param name="aAnchorType">Anchor type.</param>
		/// <param name="aCol1">Col where the top-left point of this image will fall. (using 1024 as base.)</param>
		/// <param name="aDx1">Number of pixels from the left margin of the beginning of aCol1. (using the current resolution.)</param>
		/// <param name="aRow1">Rows where the top-left point of this image will fall. (using 256 as base.)</param>
		/// <param name="aDy1">Number of pixels from the top margin of the beginning of aRow1.(using the current resolution.)</param>
		/// <param name="aCol2">Col where the bottom-right point of this image will fall. (using 1024 as base.)</param>
		/// <param name="aDx2">Number of pixels from the left margin of the beginning of aCol2. (using the current resolution.)</param>
		/// <param name="aRow2">Rows where the bottom-right point of this image will fall. (using 256 as base.)</param>
		/// <param name="aDy2">Number of pixels from the top margin of the beginning of aRow2.(using the current resolution.)</param>
		/// <param name="Workbook">Needed to get row heights and column widths.</param>
		public TClientAnchor(TFlxAnchorType aAnchorType, int aRow1, int aPixDy1, int aCol1, int aPixDx1,
			int aRow2, int aPixDy2, int aCol2, int aPixDx2, IRowColSize Workbook):
			this(aAnchorType, aRow1, aPixDy1, aCol1, aPixDx1, aRow2, aPixDy2, aCol2, aPixDx2, Workbook, true)
		{

		}

		internal TClientAnchor(TFlxAnchorType aAnchorType, int aRow1, int aPixDy1, int aCol1, int aPixDx1,
			int aRow2, int aPixDy2, int aCol2, int aPixDx2, IRowColSize Workbook, bool SpanCellsForward):
			this()
		{
			AnchorType = aAnchorType;
			if (Workbook == null) FlxMessages.ThrowException(FlxErr.ErrNameIsNotDefined);

			double ddx1, ddy1;
			CalcFromPixels(aRow1, aPixDy1, aCol1, aPixDx1, Workbook, out ddx1, out ddy1, out FRow1, out FCol1, out FDy1, out FDx1, SpanCellsForward);	
			// The ddx1/ddy1 results of the first call are overwritten and not used; only the cell
			// and offset outputs of each call matter.
			CalcFromPixels(aRow2, aPixDy2, aCol2, aPixDx2, Workbook, out ddx1, out ddy1, out FRow2, out FCol2, out FDy2, out FDx2, SpanCellsForward);
			
			// CalcFromPixels already forces row and column 1 for values below 1, so these only
			// repeat that rule. The end corner is clamped to the last row or column boundary, but
			// the start is not moved.
			if (Col1 <1) Col1 = 1;
			if (Row1 <1) Row1 = 1;

			if (Row2 > FlxConsts.Max_Rows + 1) 
			{
				Row2 = FlxConsts.Max_Rows + 1;
				Dy2 = 0;
			}
			if (Col2 > FlxConsts.Max_Columns + 1)
			{
				Col2 = FlxConsts.Max_Columns + 1;
				Dx2 = 0;
			}
		}
		
		/// <summary>
		/// Indicates if this ClientAnchor is in Chart Coords.
		/// </summary>
		public bool ChartCoords
		{
			get
			{
				return FChartCoords;
			}
			set
			{
				FChartCoords = value;
			}
		}

		/// <summary>
		/// Anchor type.
		/// </summary>
		public TFlxAnchorType AnchorType
		{
			get
			{
				return FAnchorType;
			}
			set
			{
				FAnchorType = value;
			}
		}

		/// <summary>
		/// First column of the anchor.
		/// </summary>
		public int Col1
		{
			get
			{
				return FCol1;
			}
			set
			{
				FCol1 = value;
			}
		}
		
		/// <summary>
		/// Offset from the left margin of the beginning of Col1, in 1/1024 of the column width.
		/// </summary>
		public int Dx1
		{
			get 
			{
				// The offset is clamped in both the getter and the setter, so a field set directly
				// by CalcFromPixels through out parameters still reads back within 0..1024.
				return FDx1 < 0? 0: FDx1 > 1024 ? 1024: FDx1;
			}
			set
			{
				FDx1 = value < 0 ? 0: (value > 1024)? 1024: value;
			}
		}

		/// <summary>
		/// First row of the anchor.
		/// </summary>
		public int Row1
		{
			get
			{
				return FRow1;
			}
			set
			{
				FRow1 = value;
			}
		}

		/// <summary>
		/// Offset from the top margin of the beginning of Row1, in 1/256 of the row height.
		/// </summary>
		public int Dy1
		{
			get
			{
				// Rows use 1/256 steps, so the valid range is 0..256, not 0..1024 as for columns.
				return FDy1 < 0? 0: FDy1 > 256 ? 256: FDy1;
			}
			set
			{
				FDy1 = value < 0 ? 0: (value > 256)? 256: value;
			}
		}
		
		/// <summary>
		/// Last column of the anchor.
		/// </summary>
		public int Col2
		{
			get
			{
				return FCol2;
			}
			set
			{
				FCol2 = value;
			}
		}
		
		/// <summary>
		/// Offset from the left margin of the beginning of Col2, in 1/1024 of the column width.
		/// </summary>
		public int Dx2
		{
			get 
			{
				return FDx2 < 0? 0: FDx2 > 1024 ? 1024: FDx2;
			}
			set
			{
				FDx2 = value < 0 ? 0: (value > 1024)? 1024: value;
			}
		}

		/// <summary>
		/// Last row of the Anchor.
		/// </summary>
		public int Row2
		{
			get
			{
				return FRow2;
			}
			set
			{
				FRow2 = value;
			}
		}

		/// <summary>
		/// Offset from the top margin of the beginning of Row2, in 1/256 of the row height.
		/// </summary>
		public int Dy2
		{
			get
			{
				return FDy2 < 0? 0: FDy2 > 256 ? 256: FDy2;
			}
			set
			{
				FDy2 = value < 0 ? 0: (value > 256)? 256: value;
			}
		}

        /// <summary>
        /// For AnchorType object only. Defines the relative position of the child object. If not set, the objects wil have
        /// the same size and position as the parent.
        /// </summary>
        public TChildAnchor ChildAnchor
		{
            get { return FChildAnchor; }
            set { FChildAnchor = value; }
		}


		#region Privates and Internals

		/// <summary>
		/// Creates a new ClientAnchor using the URect value given, and then adjusting the size
		/// to mantain the aspect ratio of the image given.
		/// </summary>
		/// <param name="Image">Image with the original aspect ratio.</param>
		/// <param name="aAnchorType"></param>
		/// <param name="aRow1"></param>
		/// <param name="aDy1"></param>
		/// <param name="aCol1"></param>
		/// <param name="aDx1"></param>
		/// <param name="aRow2"></param>
		/// <param name="aDy2"></param>
		/// <param name="aCol2"></param>
		/// <param name="aDx2"></param>
		/// <param name="Workbook"></param>
		/// <param name="aVAlign"></param>
		/// <param name="aHAlign"></param>
		/// <returns></returns>
		public static TClientAnchor CreateKeepingAspectRatio(TUIImage Image, TFlxAnchorType aAnchorType, int aRow1, int aDy1, int aCol1, int aDx1, 
			int aRow2, int aDy2, int aCol2, int aDx2, TFlexCelImageVertAlign aVAlign, TFlexCelImageHorizAlign aHAlign, IRowColSize Workbook)
		{
			double height, width;
			CalcImageCoordsInternal(aRow1, aDy1, aCol1, aDx1, aRow2, aDy2, aCol2, aDx2, out height, out width, Workbook);

			// Height and width are scaled by the inverse ratio of the two image resolutions, so
			// only their ratio changes, not their sum. This keeps the aspect ratio in the same
			// units that the anchor sizes use.
			double IH = Image.HeightInPoints * FlxConvert.ImageTwipsWidthRes / FlxConvert.ImageTwipsHeightRes; //Excel men calculates height and width with different resolutions.
			double IW = Image.WidthInPoints * FlxConvert.ImageTwipsHeightRes / FlxConvert.ImageTwipsWidthRes;  // This corrects that error.
			// With no usable image size there is no ratio to keep, so the given rectangle is
			// returned unchanged.
			if (IW <= 0 || IH <= 0) return new TClientAnchor(aAnchorType, aRow1, aDy1, aCol1, aDx1, aRow2, aDy2, aCol2, aDx2);

			double destHeight, destWidth;
			// A zero or negative target dimension means "free": the image keeps its own size if
			// both are free, or is scaled from the single fixed side.
			if (width <= 0)
			{
				if (height <= 0)
				{
					destHeight = IH;
					destWidth = IW;
				}
				else
				{
					destWidth = IW * height / IH;
					destHeight = height;
				}
			}
			else
			{
				if (height <= 0)
				{
					destWidth = width;
					destHeight = IH * width/IW;
				}
				else
				{
					// Try filling the full height. If the resulting width fits, the height limits
					// the size; otherwise the width does. Example: a 100x50 image in a 150x100 box
					// gives TmpW = 200 > 150, so the size becomes 150x75.
					double TmpW = IW * height / IH; 
					if (TmpW < width)
					{
						destWidth = TmpW;
						destHeight = height;
					}
					else 
					{
						destWidth = width;
						destHeight = IH * width / IW;
					}
				}
			}

			// Free dimensions take the image size, so the alignment slack below becomes zero for
			// them.
			if (width <= 0) width = destWidth;
			if (height <= 0) height = destHeight;

			int dRow1 = aRow1, dDy1 = aDy1, dCol1 = aCol1, dDx1 = aDx1;
			switch (aHAlign)
			{
				case TFlexCelImageHorizAlign.Left: break;
				case TFlexCelImageHorizAlign.Center:
					// Centering moves the start by half the unused width; Right moves it by all of
					// it. The end corner is then measured from the moved start.
					CalcCols((width - destWidth) / 2, Workbook, aCol1, aDx1, out dCol1, out dDx1);
					break;
				case TFlexCelImageHorizAlign.Right:
					CalcCols((width - destWidth), Workbook, aCol1, aDx1, out dCol1, out dDx1);
					break;
			}

			switch (aVAlign)
			{
				case TFlexCelImageVertAlign.Top: break;
				case TFlexCelImageVertAlign.Center:
					CalcRows((height - destHeight) / 2, Workbook, aRow1, aDy1, out dRow1, out dDy1);
					break;
				case TFlexCelImageVertAlign.Bottom:
					CalcRows((height - destHeight), Workbook, aRow1, aDy1, out dRow1, out dDy1);
					break;
			}

			int ddRow2, ddDy2;
			int ddCol2, ddDx2;
			CalcRows(destHeight, Workbook, dRow1, dDy1, out ddRow2, out ddDy2);
			CalcCols(destWidth, Workbook, dCol1, dDx1, out ddCol2, out ddDx2);

			return new TClientAnchor(aAnchorType, dRow1, dDy1, dCol1, dDx1, ddRow2, ddDy2, ddCol2, ddDx2);
		}

		/// <summary>
		/// Row height in the units the anchor uses for row offsets. Rows outside the sheet, or rows
		/// with no record, count as the default height, so loops that run one row past the last
		/// never fail.
		/// </summary>
		private static double Rh(IRowColSize Workbook, int Row)
		{
			if (!(Row > FlxConsts.Max_Rows + 1 || Row <= 0 || Workbook.IsEmptyRow(Row))) 
			{
				return Workbook.GetRowHeight(Row, true) / FlxConvert.ToPoints;
			}
			else
			{
				return Workbook.DefaultRowHeightVisual(true) / FlxConvert.ToPoints;

			}
		}


		/// <summary>
		/// Same as Rh but in the raw units returned by GetRowHeight, without conversion.
		/// </summary>
		private static double Rhi(IRowColSize Workbook, int Row)
		{
			if (!(Row > FlxConsts.Max_Rows + 1 || Row <= 0 || Workbook.IsEmptyRow(Row)))
			{
				return Workbook.GetRowHeight(Row, true);
			}
			else
			{
				return Workbook.DefaultRowHeightVisual(true);
			}
		}

		/// <summary>
		/// Column width in the same units as Rh uses for rows. Columns out of range use the default
		/// width.
		/// </summary>
		private static double Cw(IRowColSize Workbook, int Col)
		{
			if (!(Col<=0 || Col > FlxConsts.Max_Columns + 1)) return Workbook.GetColWidth(Col, true) / ExcelMetrics.ColMult(Workbook);
			else return Workbook.DefaultColWidth / ExcelMetrics.ColMult(Workbook);
		}

		/// <summary>
		/// Point versions use the display multipliers, so they can differ from the sizes used to
		/// build anchors.
		/// </summary>
		private static double Rhp(IRowColSize Workbook, int Row)
		{
			double mult = ExcelMetrics.RowMultDisplay(Workbook) * 20.0 / FlxConvert.ToPoints;
			if (!(Row > FlxConsts.Max_Rows + 1 || Row <= 0 || Workbook.IsEmptyRow(Row)))
			{
				return Workbook.GetRowHeight(Row, true) / mult;
			}
			else
			{
				return Workbook.DefaultRowHeightVisual(true) / mult;
			}
		}

		private static double Cwp(IRowColSize Workbook, int Col)
		{
			double mult = ExcelMetrics.ColMultDisplay(Workbook) * 20.0 / FlxConvert.ToPoints;
			if (!(Col <=0 || Col > FlxConsts.Max_Columns + 1)) 
				return Workbook.GetColWidth(Col, true) / mult;
			else return Workbook.DefaultColWidth / mult;
		}

		private static void CalcCols(double width, IRowColSize Workbook, int Col1, double Dx1, out int Col2, out int Dx2)
		{
			// Converts the 1/1024 start offset to a length that is rounded to a whole number, so
			// fractions are lost before the walk.
			int ddx1InPoints = (int)Math.Round(Cw(Workbook, Col1) * Dx1 / 1024.0);
			CalcColsPix(width, Workbook, Col1, ddx1InPoints, out Col2, out Dx2);
		}

		/// <summary>
		/// Walks columns to the right from Col1, adding widths until the covered span reaches
		/// width. The end offset is then the width of the last column minus the overshoot, as a
		/// fraction of 1024. Example: with columns 64 wide, no start offset and width 100, it ends
		/// at Col1+1 with offset round((64-28)/64*1024) = 576. The walk can go past the last
		/// column, so callers clamp the result.
		/// </summary>
		private static void CalcColsPix(double width, IRowColSize Workbook, int Col1, double ddx1InPoints, out int Col2, out int Dx2)
		{
			int dx = Col1;
			double w1 = Cw(Workbook, Col1) - ddx1InPoints;
			while (w1 < width && dx <= FlxConsts.Max_Columns + 1)
			{
				dx++;
				w1 += Cw(Workbook, dx);
			}
			Col2 = dx;

			double Cw1 = Cw(Workbook, dx);
			if (Cw1 == 0) Dx2 = 0;
			else Dx2 = (int)Math.Round((Cw(Workbook, dx) - (w1 - width))/ Cw1 * 1024.0);
		}

        private static void CalcRows(double height, IRowColSize Workbook, int Row1, double Dy1, out int Row2, out int Dy2)
        {
			int ddy1InPoints = (int)Math.Round(Rh(Workbook, Row1) * Dy1 / 256.0);
			CalcRowsPix(height, Workbook, Row1, ddy1InPoints, out Row2, out Dy2);
		}

        /// <summary>
        /// Row version of CalcColsPix, in 1/256 units; callers clamp the result the same way.
        /// </summary>
        private static void CalcRowsPix(double height, IRowColSize Workbook, int Row1, double ddy1InPoints, out int Row2, out int Dy2)
        {
			int dy = Row1;
			double h1 = Rh(Workbook, Row1) - ddy1InPoints;
			while (h1 < height && dy <= FlxConsts.Max_Rows + 1)
			{
				dy++;
				h1 += Rh(Workbook, dy);
			}
			Row2 = dy;

			double Rh1 = Rh(Workbook, dy);
			if (Rh1 == 0) Dy2 = 0;
			else Dy2 = (int)Math.Round((Rh(Workbook, dy) - (h1 - height)) / Rh1 * 256.0);
        }

		private static void CalcFromPixels(int aRow1, int aPixDy1, int aCol1, int aPixDx1, IRowColSize Workbook, 
			out double ddx1, out double ddy1, out int Row1, out int Col1, out int Dy1, out int Dx1, bool SpanCellsForward)
		{
			Row1 = aRow1;
			Col1 = aCol1;
			ddx1 = aPixDx1;
			ddy1 = aPixDy1;

			// Spans are walked whenever SpanCellsForward is set or an offset is negative. Without
			// forward spanning, a positive offset larger than the cell is only clamped to the cell
			// edge further down.
			if((!SpanCellsForward && (ddx1 >= 0 && ddy1 >= 0))==false)
			{
				SpanCellsToNext(Workbook, ref ddx1, ref ddy1, ref Row1, ref Col1, SpanCellsForward);
			}

			// A negative offset left after the backward walk means the point lies before row 1, so
			// it is pinned to the very start.
			if (Row1<1 || ddy1 < 0)
			{
				Row1 = 1;
				ddy1 = 0;
			}
			if (Col1<1 || ddx1 < 0)
			{
				Col1 = 1;
				ddx1 = 0;
			}

			double dzc = Cw(Workbook, Col1);
			// Offsets are capped at the size of the cell, so the fraction never goes over 1024 or
			// 256.
			if (ddx1 > dzc) ddx1 = dzc;
			if (dzc == 0) Dx1 = 0; 
			else Dx1 = (int) Math.Round(1024.0 * ddx1 / dzc);
	
		
			double dzr = Rh(Workbook, Row1);
			if (ddy1 > dzr) ddy1 = dzr;
			if (dzr == 0) Dy1 = 0; 
			else Dy1 = (int) Math.Round(256.0 * ddy1 / dzr);
		}

		/// <summary>
		/// Moves the origin cell so the offset falls inside it. Forward mode moves right or down
		/// while the offset is larger than the current cell; negative offsets always move back, and
		/// can stop at cell 0 with the offset still negative.
		/// </summary>
		private static void SpanCellsToNext(IRowColSize Workbook, ref double ddx1, ref double ddy1, ref int Row1, ref int Col1, bool SpanCellsForward)
		{
			if (SpanCellsForward)
			{
				while (ddx1 > Cw(Workbook, Col1) && Col1 <= FlxConsts.Max_Columns + 1)
				{
					ddx1 -= Cw(Workbook, Col1);
					Col1++;
				} 
			}
			while (Col1 > 0 && ddx1 < 0)
			{
				Col1--;
				ddx1 += Cw(Workbook, Col1);
			}

			if (SpanCellsForward)
			{
				while (ddy1 > Rh(Workbook, Row1) && Row1 <= FlxConsts.Max_Rows + 1)
				{
					ddy1 -= Rh(Workbook, Row1);
					Row1++;
				}
			}
			while (Row1 > 0 && ddy1 < 0)
			{
				Row1--;
				ddy1 += Rh(Workbook, Row1);
			}
		}


		/// <summary>
		/// Returns a new <see cref="TClientAnchor"/> whith the row1/col1 and row2/col2 incremented in 1.
		/// </summary>
		public TClientAnchor Inc()
		{
			TClientAnchor ClientAnchor= (TClientAnchor) Clone();

			ClientAnchor.Row1++;
			ClientAnchor.Col1++;
			ClientAnchor.Row2++;
			ClientAnchor.Col2++;

			return ClientAnchor;
		}

		/// <summary>
		/// Returns a new <see cref="TClientAnchor"/> whith the row1/col1 and row2/col2 decremented in 1.
		/// </summary>
		public TClientAnchor Dec()
		{
			TClientAnchor ClientAnchor= (TClientAnchor) Clone();

			ClientAnchor.Row1--;
			ClientAnchor.Col1--;
			ClientAnchor.Row2--;
			ClientAnchor.Col2--;

			return ClientAnchor;
		}

		internal static byte Biff8Length {get{return 18;}}	
		#endregion

		/// <summary>
		/// Gets the size of this ClientAnchor in pixels.
		/// </summary>
		public void CalcImageCoords(out double top, out double left, out double height, out double width, IRowColSize Workbook)
		{
			//returns height and width so that the image fits the client anchor.

			top = 0;
			// The sum starts at index 0, which Rh and Cw treat as default size, so the origin
			// includes one default-sized row and one default-sized column.
			for (int i = 0; i < Row1; i++)
				top += Rh(Workbook, i);
			top += Rh(Workbook, Row1) * Dy1 / 256.0;
			
			left = 0;
			for (int i = 0; i < Col1; i++)
				left += Cw(Workbook, i);
			left += Cw(Workbook, Col1) * Dx1 / 1024.0;
			
			width = 0;
			height = 0;
			CalcImageCoords(ref height, ref width, Workbook);
		}


		/// <summary>
		/// Calculates the image coords not counting from the origin, but from the anchor position (see <see cref="TClientAnchor.CalcImageCoords(out double, out double, out double, out double, IRowColSize)"/>
		/// for the calculation.
		/// </summary>
		public void CalcImageCoords(ref double height, ref double width, IRowColSize Workbook)
		{
			CalcImageCoordsInternal(Row1, Dy1, Col1, Dx1, Row2, Dy2, Col2, Dx2, out height, out width, Workbook);			
		}

		/// <summary>
		/// A range whose end comes before its start gives zero size in that direction. When start
		/// and end are in the same cell, the size is the gap between the two offsets.
		/// </summary>
		private static void CalcImageCoordsInternal(int Row1, int Dy1, int Col1, int Dx1, int Row2, int Dy2, int Col2, int Dx2, out double height, out double width, IRowColSize Workbook)
		{
			height = 0;
			if (Row2 >= Row1) 
			{
				for (int i = Row1 + 1; i < Row2; i++)
					height += Rh(Workbook, i);
				height += Rh(Workbook, Row1) * (256 - Dy1) / 256.0;
				if (Row2 == Row1)
					height -= Rh(Workbook, Row2) * (256 - Dy2) / 256.0;
				else
					height += Rh(Workbook, Row2) * Dy2 / 256.0;
			}

			width = 0;
			if (Col2 >= Col1)
			{
				for (int i = Col1 + 1; i < Col2; i++)
					width += Cw(Workbook, i);
				width += Cw(Workbook, Col1) * (1024 - Dx1) / 1024.0;
				if (Col2 == Col1)
					width -= Cw(Workbook, Col2) * (1024 - Dx2) / 1024.0;
				else
					width += Cw(Workbook, Col2) * Dx2 / 1024.0;
			}

		}

		/// <summary>
		/// Calculates the image coords not counting from the origin, but from the anchor position (see <see cref="TClientAnchor.CalcImageCoords(out double, out double, out double, out double, IRowColSize)"/>
		/// for the calculation.
		/// </summary>
		public void CalcImageCoordsInPoints(ref double height, ref double width, IRowColSize Workbook)
		{
			// Unlike CalcImageCoordsInternal there is no Row2 >= Row1 check, so an inverted anchor
			// can give a negative size here.
			height = 0;
			for (int i = Row1 + 1; i < Row2; i++)
				height += Rhp(Workbook, i);
			height += Rhp(Workbook, Row1) * (256 - Dy1) / 256.0;
			if (Row2 == Row1)
				height -= Rhp(Workbook, Row2) * (256 - Dy2) / 256.0;
			else
				height += Rhp(Workbook, Row2) * Dy2 / 256.0;
			
			width = 0;
			for (int i = Col1 + 1; i < Col2; i++)
				width += Cwp(Workbook, i);
			width += Cwp(Workbook, Col1) * (1024 - Dx1) / 1024.0;
			if (Col2 == Col1)
				width -= Cwp(Workbook, Col2) * (1024 - Dx2) / 1024.0;
			else
				width += Cwp(Workbook, Col2) * Dx2 / 1024.0;
		}
		

		internal double CalcImageHeightInternal(IRowColSize Workbook)
		{
			double height = 0;
			for (int i = Row1 + 1; i < Row2; i++)
				height += Rhi(Workbook, i);
			height += Rhi(Workbook, Row1) * (256 - Dy1) / 256.0;
			if (Row2 == Row1)
				height -= Rhi(Workbook, Row2) * (256 - Dy2) / 256.0;
			else
				height += Rhi(Workbook, Row2) * Dy2 / 256.0;

			return height;
		}

		/// <summary>
		/// Number of pixels from the left margin of the beginning of Col1.
		/// </summary>
		public int Dx1Pix(IRowColSize Workbook)
		{
			return (int)Math.Round(Dx1 * Cw(Workbook, Col1) / 1024.0);
		}

		/// <summary>
		/// Number of pixels from the top margin of the beginning of Row1.
		/// </summary>
		public int Dy1Pix(IRowColSize Workbook)
		{
			return (int)Math.Round(Dy1 * Rh(Workbook, Row1) / 256.0);
		}

		/// <summary>
		/// Number of pixels from the left margin of the beginning of Col2.
		/// </summary>
		public int Dx2Pix(IRowColSize Workbook)
		{
			return (int)Math.Round(Dx2 * Cw(Workbook, Col2) / 1024.0);
		}

		/// <summary>
		/// Number of pixels from the top margin of the beginning of Row2.
		/// </summary>
		public int Dy2Pix(IRowColSize Workbook)
		{
			return (int)Math.Round(Dy2 * Rh(Workbook, Row2)/ 256.0);
		}

		/// <summary>
		/// Number of points from the left margin of the beginning of Col1.
		/// </summary>
		public double Dx1Points(IRowColSize Workbook)
		{
			return Dx1 * Cwp(Workbook, Col1) / 1024.0;
		}

		/// <summary>
		/// Number of points from the top margin of the beginning of Row1.
		/// </summary>
		public double Dy1Points(IRowColSize Workbook)
		{
			return Dy1 * Rhp(Workbook, Row1) / 256.0;
		}

		/// <summary>
		/// Number of points from the left margin of the beginning of Col2.
		/// </summary>
		public double Dx2Points(IRowColSize Workbook)
		{
			return Dx2 * Cwp(Workbook, Col2) / 1024.0;
		}

		/// <summary>
		/// Number of points from the top margin of the beginning of Row2.
		/// </summary>
		public double Dy2Points(IRowColSize Workbook)
		{
			return Dy2 * Rhp(Workbook, Row2) / 256.0;
		}


		/// <summary>
		/// Creates a clone of this structure.
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// MemberwiseClone shares the reference to ChildAnchor, so it is cloned separately to
			// keep the copies independent.
			TClientAnchor res = (TClientAnchor)MemberwiseClone();

            if (ChildAnchor != null) res.ChildAnchor = (TChildAnchor)ChildAnchor.Clone();
            
            return res;
		}

		/// <summary>
		/// Returns true if the value of both ClientAnchors are the same.
		/// </summary>
		/// <param name="obj">The ClientAnchor to compare to current instance</param>
        /// <returns>True if the ClientAnchors are the same; False otherwise.</returns>
        public override bool Equals(object obj)
        {
            return EqualValues(this, obj as TClientAnchor);
        }

        /// <summary>
        /// HashCode implementation for the <see cref="TClientAnchor"/> class.
        /// Equal objects have equal hashcodes, and non equal objects have a different one (but that is not guaranteed).
        /// </summary>
        public override int GetHashCode()
        {
            // The hash is built from the raw fields, not the clamped property values, while Equals
            // goes through EqualValues.
            return HashCoder.GetHashObj(FChartCoords, FAnchorType, FCol1, FDx1, FRow1, FDy1, FCol2, FDx2, FRow2, FDy2, ChildAnchor);
        }

		/// <summary>
		/// Checks if the cell rage defined by targetAnchor is contained completely in the cell range represented by this instance.
		/// </summary>
		public bool Contains(TClientAnchor targetAnchor)
		{
			if (targetAnchor.Row1 < Row1 || targetAnchor.Col1 < Col1) return false;
			if (targetAnchor.Row2 > Row2 || targetAnchor.Col2 > Col2) return false;

            // On a shared boundary row or column, the offsets decide whether the target sticks
            // out.
            if (targetAnchor.Row1 == Row1 && targetAnchor.Dy1 < Dy1) return false;
            if (targetAnchor.Row2 == Row2 && targetAnchor.Dy2 > Dy2) return false;
            if (targetAnchor.Col1 == Col1 && targetAnchor.Dx1 < Dx1) return false;
            if (targetAnchor.Col2 == Col2 && targetAnchor.Dx2 > Dx2) return false;

            return true;
		}

        /// <summary>
        /// Calculates the rectangle of the picture from a rectangle containing only the anchor.
        /// This operation will not work if <see cref="ChildAnchor"/> is not defined.
        /// </summary>
        /// <param name="ParentRect">Rectangle of the parent (containing only the anchor with no offset).</param>
        /// <returns>The rectangle taking the <see cref="ChildAnchor"/> into account.</returns>
        public TUIRectangle CalcChildRect(TUIRectangle ParentRect)
        {
            // Without ChildAnchor the parent rectangle is returned unchanged.
            TUIRectangle res = ParentRect;
            if (ChildAnchor != null)
            {
                // The child offsets are used as fractions of the parent size; for example, Dx1 =
                // 0.25 on a parent 200 wide starts the child 50 to the right of the parent's left
                // edge.
                double dx1Prop = ChildAnchor.Dx1;
                double dy1Prop = ChildAnchor.Dy1;
                double dx2Prop = ChildAnchor.Dx2;
                double dy2Prop = ChildAnchor.Dy2;
                double pWidth = ParentRect.Width;
                double pHeight = ParentRect.Height;

                res.X = ParentRect.Left + pWidth * dx1Prop;
                res.Y = ParentRect.Top + pHeight * dy1Prop;
                res.Width = pWidth * (dx2Prop - dx1Prop);
                res.Height = pHeight * (dy2Prop - dy1Prop);
            }

            return res;
        }
	}
}
