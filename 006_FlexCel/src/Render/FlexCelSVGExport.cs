using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using FlexCel.Core;
using System.ComponentModel;
using System.Text;

namespace FlexCel.Render
{
	internal class TRepeatingRange 
	{
		internal int FirstRow;
		internal int LastRow;
		internal int FirstCol;
		internal int LastCol;

		internal TRepeatingRange(int aFirstRow, int aLastRow, int aFirstCol, int aLastCol) 
		{
			FirstRow = aFirstRow;
			LastRow = aLastRow;
			FirstCol = aFirstCol;
			LastCol = aLastCol;
		}

		internal int MaxRow(int StartRow)
		{
			return Math.Min(LastRow, StartRow-1);
		}

		internal int MaxCol(int StartCol)
		{
			return Math.Min(LastCol, StartCol-1);
		}

		internal int RowCount(int TopRow)
		{
			int MaxR = MaxRow(TopRow);
			if (MaxR>=FirstRow) return MaxR-FirstRow+1;
			return 0;
		}

		internal int ColCount(int TopCol)
		{
			int MaxC = MaxCol(TopCol);
			if (MaxC >= FirstCol) return MaxC-FirstCol+1;
			return 0;
		}
	}

	internal class TPrintAreaSort: IComparer<TXlsCellRange>
	{
		private readonly bool LeftToRight;

		public TPrintAreaSort(bool aLeftToRight)
		{
			LeftToRight = aLeftToRight;
		}

		public int Compare(TXlsCellRange x, TXlsCellRange y)
		{
			if (x == null) 
			{
				if (y == null) return 0; else return -1;
			}
			if (y == null) return 1;

			if (LeftToRight)
			{
				int ret1 = x.Left.CompareTo(y.Left);
				if (ret1 != 0) return ret1;
			}

			int ret = x.Top.CompareTo(y.Top);
			return (ret != 0)? ret : x.Left.CompareTo(y.Left);
		}
	}

	internal class TTableRenderCache
	{
		internal TUIRectangle Rect;
		internal TXlsCellRange Range;
		public TTableRenderCache(TXlsCellRange aRange, TUIRectangle aRect)
		{
			Rect = aRect;
			Range = aRange;
		}
	}
 


	/// <summary>
	/// Use the FlexCelSVGExport component to export Excel spreadsheets to SVG images.
	/// </summary>
	/// <remarks>
	/// When printing, this component will only print the visible sheets.
	/// </remarks>
	public class FlexCelSVGExport: System.ComponentModel.Component
	{
		private bool FAllowOverwritingFiles;
		/// <summary>
		///Selects if the svg file will be compressed (svgz format) 
		/// </summary>
		protected bool FCompress;
		private readonly TXlsCellRange FPrintRange;
		private TPaperDimensions FPageSize;
		private TSVGExportType FExportType = TSVGExportType.Full;

		#region Constructor
		/// <summary>
		/// Creates a new FlexCelSVGExport component.
		/// </summary>
		public FlexCelSVGExport()
		{
			FPrintRange = new TXlsCellRange(0, 0, 0, 0);
			PageSize = null;
		}

		/// <summary>
		/// Creates a new FlexCelSVGExport component associated to a workbook.
		/// </summary>
		/// <param name="aWorkbook">The ExcelFile to associate this FlexCelSVGExport component.</param>
		/// <remarks>Associating the export component with a workbook, makes it not necessary to 
		/// assign it before exporting.
		/// </remarks>
		public FlexCelSVGExport(ExcelFile aWorkbook): this()
		{
			Workbook = aWorkbook;
		}

		/// <summary>
		/// Creates a new FlexCelSVGExport component associated to a workbook.
		/// </summary>
		/// <param name="aWorkbook">The ExcelFile to associate this FlexCelSVGExport component.</param>
		/// <param name="aAllowOverwritingFiles">Initial value for the <see cref="AllowOverwritingFiles"/> property.</param>
		/// <remarks>Associating the export component with a workbook, makes it not necessary to 
		/// assign it before exporting.
		/// </remarks>
		public FlexCelSVGExport(ExcelFile aWorkbook, bool aAllowOverwritingFiles): this()
		{
			Workbook = aWorkbook;
			FAllowOverwritingFiles = aAllowOverwritingFiles;
		}
		#endregion

		#region Properties

		[Borrower]
		private ExcelFile FWorkbook;
		/// <summary>
		/// Gets or sets the ExcelFile being printed.
		/// </summary>
		[Browsable(false)]
		public ExcelFile Workbook
		{
			get { return FWorkbook;}
			set { FWorkbook = value;}
		}

		/// <summary>
		/// When true, the svg file will be compressed (svgz format).
		/// </summary>
		[Category("Behavior")]
		[Description("When true, the svg file will be compressed (svgz format).")]
		[DefaultValue(false)]
		public bool Compress
		{
			get { return FCompress;}
			set { FCompress = value;}
		}


		private THidePrintObjects FHidePrintObjects;
		/// <summary>
		/// Select which kind of objects should not be printed or exported to the image.
		/// </summary>
		/// <remarks>Useful for objects that either clutter the image or are needed to produce the drawing, but should not be visible in the final document. 
		/// For example, you can select to print none of the graphic objects, none of the Chart preview "pictures" , none of the OLE objects, etc. 
		/// </remarks>
		[Category("Behavior")]
		[Description("Select which kind of objects should not be printed or exported to the image.")]
		[DefaultValue(THidePrintObjects.None)]
		public THidePrintObjects HidePrintObjects
		{
			get { return FHidePrintObjects;}
			set { FHidePrintObjects = value;}
		}

		private bool FExportSheetBackgroundImages;
		/// <summary>
		/// Select if the sheet background should be exported or not. Note that Excel doesn't print or export background images.
		/// </summary>
		[Category("Behavior")]
		[Description("Select if the sheet background should be exported or not. Note that Excel doesn't print or export background images.")]
		[DefaultValue(false)]
		public virtual bool ExportSheetBackgroundImages
		{
			get { return FExportSheetBackgroundImages;}
			set { FExportSheetBackgroundImages = value;}
		}

		private bool FRasterizeSVGImages;
		/// <summary>
		/// Select if the SVG images inside the Excel file will be rasterized to PNG before exporting them or not.
		/// </summary>
		[Category("Images")]
		[Description("Select if the SVG images inside the Excel file will be rasterized to PNG before exporting them or not.")]
		[DefaultValue(false)]
		public virtual bool RasterizeSVGImages
		{
			get { return FRasterizeSVGImages;}
			set { FRasterizeSVGImages = value;}
		}

		/// <summary>
		/// First column to print (1 based). if this or any other PrintRange property is 0, the range will be automatically calculated.
		/// </summary>
		[Category("PrintRange")]
		[Description("First column to print (1 based). if this or any other PrintRange property is 0, the range will be automatically calculated.")]
		[DefaultValue(0)]
		public int PrintRangeLeft
		{
			get 
			{
				return FPrintRange.Left;
			}
			set 
			{
				FPrintRange.Left = value;
			}
		}

		/// <summary>
		/// First row to print (1 based). if this or any other PrintRange property is 0, the range will be automatically calculated.
		/// </summary>
		[Category("PrintRange")]
		[Description("First row to print (1 based). if this or any other PrintRange property is 0, the range will be automatically calculated.")]
		[DefaultValue(0)]
		public int PrintRangeTop
		{
			get 
			{
				return FPrintRange.Top;
			}
			set 
			{
				FPrintRange.Top = value;
			}
		}

		/// <summary>
		/// Last column to print (1 based). if this or any other PrintRange property is 0, the range will be automatically calculated.
		/// </summary>
		[Category("PrintRange")]
		[Description("Last column to print (1 based). if this or any other PrintRange property is 0, the range will be automatically calculated.")]
		[DefaultValue(0)]
		public int PrintRangeRight
		{
			get 
			{
				return FPrintRange.Right;
			}
			set 
			{
				FPrintRange.Right = value;
			}
		}

		/// <summary>
		/// Last row to print (1 based). if this or any other PrintRange property is 0, the range will be automatically calculated.
		/// </summary>
		[Category("PrintRange")]
		[Description("Last row to print (1 based). if this or any other PrintRange property is 0, the range will be automatically calculated.")]
		[DefaultValue(0)]
		public int PrintRangeBottom
		{
			get 
			{
				return FPrintRange.Bottom;
			}
			set 
			{
				FPrintRange.Bottom = value;
			}
		}

		/// <summary>
		/// Page size. Set to null, to use the excel page size, or to custom size if you want to create an .svg with different size than the one actually used in the spreadsheet.
		/// </summary>
		public TPaperDimensions PageSize
		{
			get 
			{
				return FPageSize;
			}
			set 
			{
				FPageSize = value;
			}
		}

		/// <summary>
		/// Determines if FlexCel will automatically delete existing image files or not.
		/// </summary>
		[Category("Behavior")]
		[Description("Determines if FlexCel will automatically delete existing image files or not.")]
		[DefaultValue(false)]
		public bool AllowOverwritingFiles
		{
			get { return FAllowOverwritingFiles;}
			set { FAllowOverwritingFiles = value;}
		}

		private bool FAllVisibleSheets;
		/// <summary>
		/// If true, we will export all visible sheets. Otherwise we will export only the active one.
		/// </summary>
		public bool AllVisibleSheets
		{
			get {return FAllVisibleSheets;}
			set {FAllVisibleSheets = value; }
		}

		private bool FResetPageNumberOnEachSheet;
		/// <summary>
		/// When exporting all visible sheets, controls if the sheet page number will be reset or if it will be the same as the page number property.
		/// </summary>
		public bool ResetPageNumberOnEachSheet
		{
            get {return FResetPageNumberOnEachSheet;}
			set {FResetPageNumberOnEachSheet = value; }
        }

		/// <summary>
		/// Controls the export type.
		/// </summary>
		public TSVGExportType ExportType
		{
			get {return FExportType;}
			set {FExportType = value; }
		}

		private Encoding FEncoding;
		/// <summary>
		/// Controls the encoding of the output file.
		/// </summary>
		public Encoding Encoding
		{
			get {return FEncoding;}
			set {FEncoding = value; }
		}

		private string FIdPrefix;
		/// <summary>
		/// When set, will add a Unique prefix to ids in cell comments and URLs.
		/// </summary>
        /// <remarks>
        /// This can be useful to create repeated SVGS in the same page, in which case we need ids to be unique to reference comments or URLs inside the images. For example:
        /// <example>
        /// <code>
        /// 
        /// svgExport.SaveAsImage(delegate(SVGExportParameters prms)
        /// {
        ///     svgExport.IdPrefix = "my" + prms.PageNumber.ToString();
        ///     prms.FileName = "page" + prms.PageNumber.ToString() + ".svg";
        /// });
        /// 
        /// </code>
        /// </example>
        /// </remarks>
		public string IdPrefix
		{
			get {return FIdPrefix;}
			set {FIdPrefix = value; }
		}

        private bool FLinksInNewWindow;
        /// <summary>
        /// If true, links in SVG images will open in a new window or tab.
        /// </summary>
        public bool LinksInNewWindow
        {
            get { return FLinksInNewWindow; }
            set { FLinksInNewWindow = value; }
        }
        #endregion

		#region Exports
		/// <summary>
		/// Saves the contents of an Excel spreadsheet to Svg images.
		/// </summary>
		/// <remarks>
		/// To be able to export each image, we need to be able to create streams or file names for each output file. To do so, you need to pass a delegate, and assign which stream or which filename you want to use when the delegate is called. This delegate will be called once for each page in the printout.
		/// <example>
		/// This sample shows how to export the first sheet of a workbook to SVG images:
		/// <code>
		///			using (FlexCelSVGExport svg = new FlexCelSVGExport(Workbook, true))
		///             {
		///                 svg.AllVisibleSheets = false;
		///                 svg.RasterizeSVGImages = true;
		///                 svg.SaveAsImage(prms => prms.FileName = "page" + prms.PageNumber.ToString() + ".svg");
		///             }
		/// </code>
		/// </example>
		///</remarks>
		public void SaveAsImage(Action<SVGExportParameters> saveParameters)
		{
			if (Workbook == null) FlxMessages.ThrowException(FlxErr.ErrCantPrintNULLWorkbook);

			Workbook.Recalc(false);
			// Rendering works on a light clone, so changing the active sheet while exporting all
			// sheets never touches the caller's workbook; Recalc runs first so formula results are
			// current in the clone.
			var Work = Workbook.LightClone();
			var Renderer = new FlexCelRender(Work, HidePrintObjects, ExportSheetBackgroundImages, RasterizeSVGImages);

			// The font cache must be created before any measuring or drawing; the finally block
			// releases it even when the callback throws or cancels.
			Renderer.CreateFontCache();
			try
			{
				if (AllVisibleSheets) 
				{
					ExportAllSheets(Work, Renderer, saveParameters);
				}
				else
				{
					// Single-sheet export starts numbering at 1, and a TotalPages of 0 tells
					// ExportSheet to use the sheet's own page count.
					ExportSheet(Work, Renderer, saveParameters, 1, 0);
				}
			}
			finally
			{
				Renderer.DisposeFontCache();
			}
		}


		#endregion 

		private void ExportAllSheets(ExcelFile Work, FlexCelRender Renderer, Action<SVGExportParameters> saveParameters)
		{
			// With 0 total pages, each sheet reports its own page count as the total, which is
			// what resetting numbering per sheet needs.
			int ResetTotalPages = 0;
			if (!ResetPageNumberOnEachSheet)
			{
				ResetTotalPages = 0;
				// First pass: layout is computed for every visible sheet only to count pages, so
				// "page x of y" can cover the whole workbook before any file is written. This
				// doubles the layout work.
				for (int n = 1; n <= Work.SheetCount; n++)
				{
					Work.ActiveSheet = n;
					if (Work.SheetVisible == TSheetVisible.Visible)
					{
					} else continue;
					ResetTotalPages += TotalPagesInSheet(Renderer, Work);
				}
			}

			int PageNumber = 1;

			// Second pass writes the pages. Hidden sheets are skipped here exactly as in the
			// counting pass, so the counts match.
			for (int n = 1; n <= Work.SheetCount; n++)
			{
				Work.ActiveSheet = n;
				if (Work.SheetVisible == TSheetVisible.Visible)
				{
				} else continue;

                int pageNumberInSheet = 1;
				if (!ResetPageNumberOnEachSheet) 
				{
					pageNumberInSheet = PageNumber;
				}

				int ret = ExportSheet(Work, Renderer, saveParameters, pageNumberInSheet, ResetTotalPages);
				// A negative result means the callback set Canceled; no later sheet is exported.
				if (ret < 0) return;
				// PageNumber advances by the pages of this sheet, so with three pages on sheet 1,
				// sheet 2 starts at page 4.
				PageNumber += ret;
			}
		}

		/// <summary>
		/// Returns the number of pages in the active sheet, or -1 if the callback cancelled.
		/// StartPage is the absolute number of the sheet's first page.
		/// </summary>
		private int ExportSheet([FlexCel.Core.Keep] ExcelFile Work, [FlexCel.Core.Keep] FlexCelRender Renderer, [FlexCel.Core.Keep] Action<SVGExportParameters> saveParameters, [FlexCel.Core.Keep] int StartPage,  [FlexCel.Core.Keep] int TotalPages)
		{
			XmlWriterSettings ws = new XmlWriterSettings();
			// Fragment exports omit the XML declaration so they can be embedded in another
			// document. Only Full writes WriteStartDocument.
			ws.OmitXmlDeclaration = ExportType != TSVGExportType.Full;
			// The default is UTF-8 with a byte order mark, because the UTF8Encoding(true)
			// constructor emits the BOM.
			if (Encoding == null) ws.Encoding = new System.Text.UTF8Encoding(true); else  ws.Encoding = Encoding;

			// This canvas has no writer. It exists only so InitializePrint can measure and
			// paginate; each page later gets its own writer-backed canvas.
			SVGGraphics SVG = new SVGGraphics(null, IdPrefix, LinksInNewWindow);
			Renderer.SetCanvas(SVG);

			TXlsCellRange[] MyPrintRange = Renderer.InternalCalcPrintArea(FPrintRange); 
			TUIRectangle[] PaintClipRect;
			TXlsCellRange PagePrintRange;
			int PagesInSheet;

			// The same paper rectangle is passed as both size arguments. Pagination must use the
			// same GetSize result that ExportXmlWriter uses, or page breaks would not match the
			// drawn pages.
			Renderer.InitializePrint(SVG, GetSizeRect(Work), GetSizeRect(Work), MyPrintRange, out PaintClipRect, out PagesInSheet, out PagePrintRange);
			// A TotalPages below 1 means no workbook-wide total was supplied, so the total falls
			// back to the sheet's pages.
			if (TotalPages < 1) TotalPages = PagesInSheet;
			// PrintArea is shared by reference across all pages of the sheet. GenericPrint
			// advances it as print areas are consumed, so pages must be written in order and each
			// page exactly once.
			int PrintArea = 1;

			for (int Page = 0; Page < PagesInSheet; Page++)
			{
				// checked makes an overflowing page number throw instead of wrapping to a negative
				// number.
				SVGExportParameters exPar = new SVGExportParameters(Work, Page + 1, PagesInSheet, checked(StartPage + Page), TotalPages);
				// The callback runs once per page and must set FileStream, FileName or Canceled.
				// If it sets neither destination, the page is silently skipped, but PrintArea does
				// not advance for it.
				saveParameters(exPar);
				if (exPar.Canceled) return -1;

				if (exPar.FileStream != null)
				{
					// The XmlWriter is disposed, but XmlWriterSettings.CloseOutput defaults to
					// false, so the caller's stream stays open and remains the caller's to close.
					using (XmlWriter xml = XmlWriter.Create(exPar.FileStream, ws))
					{
						ExportXmlWriter(Work, Renderer, xml, exPar, MyPrintRange, PaintClipRect, PagesInSheet, PagePrintRange, checked(StartPage + Page), TotalPages, ref PrintArea);
					}
				}

				// When both a stream and a file name are set, the page is rendered twice. The
				// second render continues from the PrintArea already advanced by the first.
				if(String.IsNullOrEmpty(exPar.FileName) == false)
				{
					using (FileStream fs = new FileStream(exPar.FileName, AllowOverwritingFiles ? FileMode.Create : FileMode.CreateNew, FileAccess.Write, FileShare.Read))
					using (XmlWriter xml = XmlWriter.Create(fs, ws))
					{
						ExportXmlWriter(Work, Renderer, xml, exPar, MyPrintRange, PaintClipRect, PagesInSheet, PagePrintRange, checked(StartPage + Page), TotalPages, ref PrintArea);
					}
				}
			}
			return PagesInSheet;
		}

		[Keep]
		private void ExportXmlWriter(ExcelFile Work, FlexCelRender Renderer, XmlWriter xml, SVGExportParameters exPar, TXlsCellRange[] MyPrintRange, TUIRectangle[] PaintClipRect, int PagesInSheet, TXlsCellRange PagePrintRange, int CurrentPage, int TotalPages, ref int PrintArea)
		{
			if (ExportType == TSVGExportType.Full)
			{
				xml.WriteStartDocument(true);
			}

			SVGGraphics SVG = new SVGGraphics(xml, IdPrefix, LinksInNewWindow);

			// Each page file gets its own SVGGraphics bound to its writer. The document size comes
			// from the page size in points, not from the layout rectangle.
			SVG.BeginDoc(exPar.Title, exPar.Description, GetSizeInPoints(Work), exPar.ExtraSVGAttributes);
			Renderer.SetCanvas(SVG);
			Renderer.GenericPrint(SVG, GetSizeRect(Work), MyPrintRange, CurrentPage, PaintClipRect, TotalPages, true,  PagePrintRange, ref PrintArea);
			SVG.EndDoc();

			xml.WriteEndDocument();
		}

		private TPaperDimensions GetSize(ExcelFile Work)
		{
			// A user-set PageSize is used as given. Only the workbook's own paper is swapped for
			// landscape orientation.
			TPaperDimensions pd = PageSize;
			if (PageSize == null)
			{
				pd = Work.PrintPaperDimensions;
				if (Work.PrintLandscape)
				{
					// Landscape swaps width and height, so a 210 x 297 portrait page becomes 297 x
					// 210.
					double a = pd.Width;
					pd.Width = pd.Height;
					pd.Height = a;
				}
			}
			// A new instance is returned so later changes cannot alter PageSize or the workbook's
			// dimensions through a shared reference.
			return new TPaperDimensions(pd.PaperName, pd.Width, pd.Height);
		}
		private TUISize GetSizeInPoints(ExcelFile Work)
		{
			TPaperDimensions pd = GetSize(Work);
			return pd.SizeInPoints;
		}

		private TUIRectangle GetSizeRect(ExcelFile Work)
		{
			TPaperDimensions pd = GetSize(Work);
			return new TUIRectangle(0, 0, pd.Width, pd.Height);
		}

		/// <summary>
		/// Runs the same pagination as ExportSheet without writing anything. It must stay in step
		/// with ExportSheet's InitializePrint arguments, or the totals will be wrong.
		/// </summary>
		internal int TotalPagesInSheet(FlexCelRender Renderer, ExcelFile Work)
		{
			SVGGraphics SVG = new SVGGraphics(null, IdPrefix, LinksInNewWindow);
			Renderer.SetCanvas(SVG);

			TXlsCellRange[] MyPrintRange = Renderer.InternalCalcPrintArea(FPrintRange); 
			TUIRectangle[] PaintClipRect;
			TXlsCellRange PagePrintRange;
			int PagesInSheet;

			Renderer.InitializePrint(SVG, GetSizeRect(Work), GetSizeRect(Work), MyPrintRange, out PaintClipRect, out PagesInSheet, out PagePrintRange);

			return PagesInSheet;
		}
	}

	/// <summary>
	/// Contains the parameters used when exporting images to .svg.
	/// </summary>
	public class SVGExportParameters
	{
		[Borrower]
		private readonly ExcelFile FWorkbook;

		private readonly int FPageNumber;
		private readonly int FPageNumberInSheet;
		private readonly int FTotalPages;
		private readonly int FTotalPagesInSheet;
		[Borrower]
		private System.IO.Stream FFileStream;
		private string FFileName;
		private bool FCanceled;
		private string FTitle;
		private string FDescription;
		private IEnumerable<TSVGAttribute> FExtraSVGAttributes;

		/// <summary>
		/// PageNumber and TotalPages are absolute across the export, and the InSheet values are
		/// local to the current sheet; both numberings start at 1.
		/// </summary>
		internal SVGExportParameters(ExcelFile aWorkbook, int aPageNumberInSheet, int aTotalPagesInSheet, int aPageNumber, int aTotalPages)
		{
			FWorkbook = aWorkbook;
			FPageNumberInSheet = aPageNumberInSheet;
			FTotalPagesInSheet = aTotalPagesInSheet;
			FPageNumber = aPageNumber;
			FTotalPages = aTotalPages;
			FExtraSVGAttributes = null;
		}

		/// <summary>
		/// Excel File to export as an Image.
		/// </summary>
		public ExcelFile Workbook
		{
			get { return FWorkbook; }
		}

		/// <summary>
		/// Gets the absolute page index, when exporting multiple sheets.
		/// </summary>
		/// <remarks>
		/// This property is controlled by the <see cref="P:FlexCel.Render.FlexCelSVGExport.ResetPageNumberOnEachSheet">ResetPageNumberOnEachSheet</see> property.
		/// The first page of the export is 1.
		/// </remarks>
		public int PageNumber
		{
			get { return FPageNumber; }
		}

		/// <summary>
		/// Gets the page number in the sheet (when exporting multiple sheets).
		/// </summary>
		/// <remarks>Use this property when you need to show a "x of y" type message, as it is not affected by other sheets in the workbook.
		/// The first page of the sheet is 1.
		/// </remarks>
		public int SheetPageNumber
		{
			get { return FPageNumberInSheet; }
		}


		/// <summary>
		/// Gets the total number of pages which have been exported.
		/// </summary>
		/// <remarks>
		/// This property depends on the <see cref="P:FlexCel.Render.FlexCelSVGExport.ResetPageNumberOnEachSheet"/> property.
		/// If it is true, TotalPages is the number of pages in the current sheet. If it is false, TotalPages counts the pages of all visible sheets.
		/// </remarks>
		public int TotalPages
		{
			get { return FTotalPages; }
		}

		/// <summary>
		/// Gets the total number of pages which have been exported in the sheet.
		/// </summary>
		/// <remarks>
		/// This property will always be equal or less than <see cref="P:FlexCel.Render.SVGExportParameters.TotalPages"/>.
		/// </remarks>
		public int TotalPagesInSheet
		{
			get { return FTotalPagesInSheet; }
		}


		/// <summary>
		/// Assign to this property the <see cref="Stream"/> where you want to save the .svg data.
		/// </summary>
		public System.IO.Stream FileStream
		{
			get { return FFileStream; }
			set { FFileStream = value; }
		}

		/// <summary>
		/// Assign to this property the file name if you want to save the data to a file.
		/// </summary>
		/// <remarks>
		/// You need to either assign FileName or FileStream.
		/// </remarks>
		public string FileName
		{
			get { return FFileName; }
			set { FFileName = value; }
		}

		/// <summary>
		/// Assign this value to true to cancel the export process.
		/// </summary>
		public bool Canceled
		{
			get { return FCanceled; }
			set { FCanceled = value; }
		}

		/// <summary>
		/// Gets or sets the value of the svg title tag. This is a standard element that might be read by third party vector drawing tools.
		/// </summary>
		/// <remarks>
		/// As long as neither Title nor Description are null or blank, they will be added to the SVG drawing.
		/// <para>In order for this property to work, the <see cref="P:FlexCel.Render.FlexCelSVGExport.ExportType"/> should be set to Full.</para>
		/// </remarks>
		public string Title
		{
			get { return FTitle; }
			set { FTitle = value; }
		}

		/// <summary>
		/// Gets or sets the value of the svg description tag. This is a standard element that might be read by third party vector drawing tools.
		/// </summary>
		/// <remarks>
		/// As long as neither Title nor Description are null or empty, they will be added to the SVG drawing.
		/// <para>In order for this property to work, the <see cref="P:FlexCel.Render.FlexCelSVGExport.ExportType"/> should be set to Full.</para>
		/// </remarks>
		public string Description
		{
			get { return FDescription; }
			set { FDescription = value; }
		}

		/// <summary>
		/// Gets or sets a list of extra attributes to be exported to the resulting svg image. This is a list of text and text values.
		/// These values are custom values that might not be read by third party tools, although some tools might read it.
		/// </summary>
		public IEnumerable<TSVGAttribute> ExtraSVGAttributes
		{
			get { return FExtraSVGAttributes; }
			set { FExtraSVGAttributes = value; }
		}
	}
}
