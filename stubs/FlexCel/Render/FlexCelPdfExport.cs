// Stands in for FlexCel's PDF export (FlexCelPdfExport, TPdfProperties and the PDF option enums, with the
// members A.PdfExport calls), a renderer, as a plain writer over PDFsharp: each visible sheet's cells as
// text at their column and row, on pages of the sheet's orientation and margins, in DejaVu Sans
// (Debian's fonts-dejavu-core). The font, layout and PDF options are kept but not applied.
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using FlexCel.Pdf;
using FlexCel.XlsAdapter;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace FlexCel.Render
{
	public class FlexCelPdfExport
	{
		private const string FontFolder = "/usr/share/fonts/truetype/dejavu";
		private readonly XlsFile workbook;
		private PdfDocument document;
		private Stream output;

		static FlexCelPdfExport()
		{
			GlobalFontSettings.FontResolver = new DejaVuFontResolver();
		}

		public FlexCelPdfExport(XlsFile aWorkbook)
		{
			workbook = aWorkbook;
		}

		public TPdfProperties Properties { get; } = new TPdfProperties();
		public TFontEmbed FontEmbed { get; set; }
		public TFontMapping FontMapping { get; set; }
		public TFontSubset FontSubset { get; set; }
		public bool Kerning { get; set; }
		public TPdfType PdfType { get; set; }
		public TPdfVersion PdfVersion { get; set; }
		public TTagMode TagMode { get; set; }
		public TPageLayout PageLayout { get; set; }

		public void BeginExport(Stream outStream)
		{
			output = outStream;
			document = new PdfDocument();
		}

		/// <summary>
		/// Writes every visible sheet, under a bookmark named bookmarkName with one child per sheet. The
		/// plain pages carry no page numbers, so resetPageNumbers changes nothing.
		/// </summary>
		public void ExportAllVisibleSheets(bool resetPageNumbers, string bookmarkName)
		{
			PdfOutline bookmark = null;
			foreach (IXLWorksheet sheet in workbook.Workbook.Worksheets.Where(s => s.Visibility == XLWorksheetVisibility.Visible))
			{
				PdfPage first = ExportSheet(sheet);
				if (bookmark == null) bookmark = document.Outlines.Add(bookmarkName, first, true);
				bookmark.Outlines.Add(sheet.Name, first);
			}
		}

		public void EndExport()
		{
			document.Info.Author = Properties.Author;
			document.Info.Title = Properties.Title;
			document.Info.Subject = Properties.Subject;
			document.Info.Keywords = Properties.Keywords;
			document.Language = Properties.Language;
			document.Save(output, false);
		}

		private PdfPage ExportSheet(IXLWorksheet sheet)
		{
			XFont font = new XFont("DejaVu Sans", 9);
			IXLMargins margins = sheet.PageSetup.Margins;
			PdfPage first = null;
			XGraphics page = null;
			double y = 0;
			IXLRange used = sheet.RangeUsed();
			int lastRow = used == null ? 0 : used.RangeAddress.LastAddress.RowNumber;
			int lastColumn = used == null ? 0 : used.RangeAddress.LastAddress.ColumnNumber;
			for (int row = 1; row <= lastRow || first == null; row++)
			{
				double height = row <= lastRow ? sheet.Row(row).Height : 0;
				if (page == null || y + height > page.PageSize.Height - margins.Bottom * 72)
				{
					page?.Dispose();
					PdfPage pdfPage = document.AddPage();
					pdfPage.Orientation = sheet.PageSetup.PageOrientation == XLPageOrientation.Landscape ? PageOrientation.Landscape : PageOrientation.Portrait;
					page = XGraphics.FromPdfPage(pdfPage);
					first = first ?? pdfPage;
					y = margins.Top * 72;
				}
				double x = margins.Left * 72;
				for (int column = 1; column <= lastColumn; column++)
				{
					IXLCell cell = sheet.Cell(row, column);
					if (!cell.IsEmpty()) page.DrawString(cell.GetFormattedString(), font, XBrushes.Black, x, y, XStringFormats.TopLeft);
					x += sheet.Column(column).Width * 5.25;
				}
				y += height;
			}
			page.Dispose();
			return first;
		}

		/// <summary>
		/// Finds the DejaVu faces in Debian's font folder, whatever family is asked for.
		/// </summary>
		private sealed class DejaVuFontResolver : IFontResolver
		{
			public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
			{
				string face = bold && italic ? "DejaVuSans-BoldOblique" : bold ? "DejaVuSans-Bold" : italic ? "DejaVuSans-Oblique" : "DejaVuSans";
				return File.Exists(Path.Combine(FontFolder, face + ".ttf")) ? new FontResolverInfo(face) : new FontResolverInfo("DejaVuSans", bold, italic);
			}

			public byte[] GetFont(string faceName)
			{
				return File.ReadAllBytes(Path.Combine(FontFolder, faceName + ".ttf"));
			}
		}
	}
}

namespace FlexCel.Pdf
{
	/// <summary>
	/// The document's properties.
	/// </summary>
	public class TPdfProperties
	{
		public string Author { get; set; }
		public string Title { get; set; }
		public string Subject { get; set; }
		public string Language { get; set; }
		public string Keywords { get; set; }
	}

	public enum TFontEmbed { Automatic }
	public enum TFontSubset { Subset }
	public enum TFontMapping { Adaptive }
	public enum TPdfType { Pdf }
	public enum TTagMode { None }
	public enum TPdfVersion { Pdf16 }
	public enum TPageLayout { SinglePage }
}
