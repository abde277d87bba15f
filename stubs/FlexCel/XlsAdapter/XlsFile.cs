// Stands in for FlexCel's XlsFile (a workbook in memory) and TXlsMargins, over ClosedXML, with the members
// that A.PdfExport calls. The active sheet's orientation, margins and visibility go into the workbook,
// where FlexCelPdfExport (Render) reads them; the other print settings are only kept.
using ClosedXML.Excel;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	public class XlsFile : ExcelFile
	{
		private int activeSheet = 1;

		/// <summary>
		/// Opens an xlsx workbook; the first sheet is active.
		/// </summary>
		public XlsFile(string fileName)
		{
			Workbook = new XLWorkbook(fileName);
		}

		internal XLWorkbook Workbook { get; }
		private IXLPageSetup PageSetup => Workbook.Worksheet(activeSheet).PageSetup;

		public override int ActiveSheet
		{
			get { return activeSheet; }
			set { activeSheet = value; }
		}

		public int SheetCount => Workbook.Worksheets.Count;

		/// <summary>Print settings that the plain pages of FlexCelPdfExport do not apply; kept as set.</summary>
		public string PageHeader { get; set; }
		public string PageFooter { get; set; }
		public bool PrintGridLines { get; set; }
		public bool PrintToFit { get; set; }
		public int PrintNumberOfHorizontalPages { get; set; }
		public int PrintNumberOfVerticalPages { get; set; }
		public int PrintScale { get; set; }

		public bool PrintLandscape
		{
			set { PageSetup.PageOrientation = value ? XLPageOrientation.Landscape : XLPageOrientation.Portrait; }
		}

		public void SetPrintMargins(TXlsMargins margins)
		{
			IXLMargins m = PageSetup.Margins;
			m.Left = margins.Left; m.Top = margins.Top; m.Right = margins.Right; m.Bottom = margins.Bottom;
			m.Header = margins.Header; m.Footer = margins.Footer;
		}

		public TXlsSheetVisible SheetVisible
		{
			set
			{
				Workbook.Worksheet(activeSheet).Visibility = value == TXlsSheetVisible.Visible ? XLWorksheetVisibility.Visible
					: value == TXlsSheetVisible.Hidden ? XLWorksheetVisibility.Hidden : XLWorksheetVisibility.VeryHidden;
			}
		}
	}
}

namespace FlexCel.Core
{
	/// <summary>
	/// Page margins in inches.
	/// </summary>
	public class TXlsMargins
	{
		public double Left { get; set; }
		public double Top { get; set; }
		public double Right { get; set; }
		public double Bottom { get; set; }
		public double Header { get; set; }
		public double Footer { get; set; }
	}
}
