using FlexCel.Core;


namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Contains information on sizes of XLS objects (cells and rows). It also has information on the screen resolution used for sizing, because font size depends on this.
	/// </summary>
	internal class RowColSize: IRowColSize
	{
		/// <summary>
		/// The sheet is borrowed, not owned. Defaults, sizes and window settings are read from and
		/// written to it directly, with no copy kept here.
		/// </summary>
		[Borrower]
		private readonly TSheet Sheet;

		private double FHeightCorrection;
		private double FWidthCorrection;
		private int FScreenScaling;

		/// <summary>
		/// Corrections and screen scaling live in this object, while default sizes live in the
		/// sheet.
		/// </summary>
		public RowColSize(double aHeightCorrection, double aWidthCorrection, int aScreenScaling, TSheet aSheet)
		{
			FHeightCorrection = aHeightCorrection;
			FWidthCorrection = aWidthCorrection;
			FScreenScaling = aScreenScaling;

			Sheet = aSheet;
		}

		#region IRowColSize Members

		/// <summary>
		/// Default column width. 
		/// </summary>
		public int DefaultColWidth
		{
			get
			{
				return Sheet.Columns.DefColWidth;
			}
			set
			{
				Sheet.Columns.DefColWidth = value;
			}
		}

		/// <summary>
		/// Default row height.
		/// </summary>
		public int DefaultRowHeight
		{
			get
			{
				return  Sheet.DefRowHeight;
			}
			set
			{
				Sheet.DefRowHeight = value;
			}
		}

		public int DefaultRowHeightVisual(bool useDefaultRowHeightAutomatic)
		{
			return Sheet.VisualDefRowHeight(useDefaultRowHeightAutomatic);
		}

		public bool IsEmptyRow(int row)
		{
			// The row is 1-based and the cell store is 0-based, so row 1 checks index 0.
			return !Sheet.Cells.HasRow(row-1);
		}

		/// <summary>Returns the row height. 
		///</summary>
        /// <param name="row">The 1 based index of the row. Use 0 for all cells.</param>
		/// <param name="HiddenIsZero">If a row is hidden, true will return 0, false will return it's height.</param>
		public int GetRowHeight(int row, bool HiddenIsZero)
		{
			// Turns the 1-based row into the sheet's 0-based index, so row 0 is passed on as -1.
			return Sheet.GetRowHeight(row - 1, HiddenIsZero);
		}

		/// <summary>Returns the col width. 
		///</summary>
        /// <param name="col">The 1 based index of the column. Use 0 for all columns.</param>
		/// <param name="HiddenIsZero">If a column is hidden, true will return 0, false will return it's width.</param>
		public int GetColWidth(int col, bool HiddenIsZero)
		{
			// Same 1-based to 0-based shift as for rows, so column 0 is passed on as -1.
			return Sheet.GetColWidth(col - 1, HiddenIsZero);

		}

	    public bool ShowFormulaText
	    {
	        get {
                // Reads only the first window. If the window list or its settings are null, this
                // returns false instead of throwing.
                if (Sheet.Window == null || Sheet.Window[0].Window2 == null) return false;
                return Sheet.Window[0].Window2.ShowFormulaText;
            }
	        set
	        {
                // Writes only to the first window's settings.
                Sheet.Window[0].Window2.ShowFormulaText = value;
	        }
	    }


        /// <summary>
		/// Returns the current default font in the file.
		/// </summary>
		public TFlxFont GetDefaultFont
		{
			get
			{
				// The default font is the font of cell format 0.
				int FontIndex = Sheet.FWorkbookGlobals.CellXF[0].FontIndex;
				return Sheet.FWorkbookGlobals.Fonts.GetFont(FontIndex);
			}
		}

		/// <summary>
		/// If the heights and widths obtained changes characters widths, they can be compensated using these properties.
		/// The default value is 1.2 for Height and 1.125 for width.
		/// </summary>
		public double WidthCorrection
		{ 
			get 
			{
				return FWidthCorrection;
			} 
			set 
			{
				FWidthCorrection = value;
			}
		}
		
		/// <summary>
		/// If the heights and widths obtained changes characters widths, they can be compensated using these properties.
		/// The default value is 1.2 for Height and 1.125 for width.
		/// </summary>
		public double HeightCorrection 
		{ 
			get 
			{
				return FHeightCorrection;
			} 
			set 
			{
				FHeightCorrection = value;
			} 
		}
		
		/// <summary>
		/// A font size will look bigger on a PC display than a printer at the same DPI. (A 95DPI monitor will look like a 600 DPI printer at the same logical dpi).
		/// This value will instruct FlexCell on which scaling to use to properly scale fonts when they appear on the screen. (usually 100, 125, 150, 200 or 300).
		/// </summary>
		public int ScreenScaling 
		{
			get 
			{
				return FScreenScaling;
			}
			set 
			{
				FScreenScaling = value;
			}
		}

	    public TCachedFontWidth GetCachedFont0()
	    {
	        // The font width cache is kept in the workbook globals, so every sheet of the workbook
	        // shares it.
	        return Sheet.FWorkbookGlobals.CachedFont;
	    }

	    public void SetCachedFont0(TCachedFontWidth cachedFont)
	    {
            Sheet.FWorkbookGlobals.CachedFont = cachedFont;
	    }
	    #endregion
	}
}
