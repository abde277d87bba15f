/*
 * Exports a workbook to a PDF file that the user picks, after pushing document options and
 * per-sheet print settings onto the wrapped XlsFile and its FlexCelPdfExport. PdfOptions,
 * PdfSheetOptions and the three nested margin and fit classes only hold values. Their DisplayName
 * and Description attributes, plus ExpandableObjectConverter on the nested classes, let them be
 * edited as expandable properties. Export runs the steps in order: file dialog, then ApplyOptions,
 * then ApplySheetOptions for each sheet, then BeginExport, rendering and EndExport. The settings
 * change the XlsFile itself (active sheet, headers, footers, visibility) and are not undone
 * afterwards.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using System.Windows.Forms;

namespace A
{
    /// <summary>
    /// Adobe Portable document file report
    /// </summary>
    public class PdfExport
    {
        /// <summary>
        /// Shared with pdfExport, which renders from this same instance. Active sheet, print
        /// settings and visibility set here are what end up in the PDF.
        /// </summary>
        private readonly XlsFile xls;
        private readonly FlexCelPdfExport pdfExport;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="xls">flex cell instance</param>
        public PdfExport(XlsFile xls)
        {
            this.xls = xls;
            // Bound to the same XlsFile, so settings applied to xls after construction still
            // affect the output.
            pdfExport = new FlexCelPdfExport(this.xls);
        }

        /// <summary>
        /// Generate report and save into file
        /// </summary>
        /// <param name="options">pdf parameters</param>
        /// <param name="sheetOptions">pdf sheet parameters</param>
        public void Export(PdfOptions options, PdfSheetOptions[] sheetOptions)
        {
            var dialog = new SaveFileDialog
            {
                Filter = "Portable Document File (*.pdf)|*.pdf",
                AddExtension = true,
                DefaultExt = "pdf",
            };
            // Cancelling returns before any option is applied, so the workbook is left unchanged.
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // Any error inside ApplyOptions is only shown in a message box, so the export still
            // goes ahead with whatever settings were applied before the failure.
            ApplyOptions(options);
            // FileMode.Create truncates an existing file of the same name.
            using (var stream = new FileStream(dialog.FileName, FileMode.Create))
            {
                // FlexCel sheets are numbered from 1 while sheetOptions is indexed from 0. Sheet 1
                // uses sheetOptions[0], so the array needs at least SheetCount entries. A shorter
                // array throws IndexOutOfRangeException here, outside the try block below.
                for (int sheet = 1; sheet <= xls.SheetCount; sheet += 1)
                {
                    xls.ActiveSheet = sheet;
                    // ApplySheetOptions writes to whichever sheet is active, which is why
                    // ActiveSheet is set first.
                    ApplySheetOptions(sheetOptions[sheet - 1]);
                }
                try
                {
                    // BeginExport and EndExport must bracket the rendering calls on the open
                    // stream.
                    pdfExport.BeginExport(stream);
                    pdfExport.PageLayout = TPageLayout.SinglePage;
                    // Sheets hidden through PrintSheet = false are left out because only visible
                    // sheets are exported. The second argument comes from the chosen path, so
                    // "C:\out\Report.pdf" gives "Report".
                    pdfExport.ExportAllVisibleSheets(options.ResetPageNumbers, Path.GetFileNameWithoutExtension(dialog.FileName));
                    pdfExport.EndExport();
                }
                catch (Exception ex)
                {
                    // Returning here skips the open prompt. The using block still disposes the
                    // stream.
                    MessageBox.Show("Error occured!\n" + ex.Message);
                    return;
                }
                // Closing before Process.Start flushes and releases the file for the viewer. The
                // later dispose by using on an already closed stream does nothing more.
                stream.Close();
                if (MessageBox.Show("Do you want to open exported PDF?", "PDF report",
                    MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Opens the file with whatever program is associated with .pdf.
                    Process.Start(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// Copies document properties and font and format settings onto pdfExport, then writes
        /// header and footer text to every sheet. An exception stops the remaining assignments and
        /// is reported in a message box rather than thrown to Export.
        /// </summary>
        private void ApplyOptions(PdfOptions options)
        {
            try
            {
                pdfExport.Properties.Author = options.Author;
                pdfExport.Properties.Title = options.Title;
                pdfExport.Properties.Subject = options.Subject;
                pdfExport.Properties.Language = options.Language;
                // A fixed keyword string is written regardless of the options passed in.
                pdfExport.Properties.Keywords = "grade,keywords,go,here";
                pdfExport.FontEmbed = options.FontEmbed;
                pdfExport.FontMapping = options.FontMapping;
                pdfExport.FontSubset = options.FontSubset;
                pdfExport.Kerning = options.Kerning;
                pdfExport.PdfType = options.PdfType;
                pdfExport.PdfVersion = options.PdfVersion;
                pdfExport.TagMode = options.TagMode;

                // A null Header or Footer leaves each sheet's existing text in place. An empty
                // string would replace it.
                for (int sheet = 1; sheet <= xls.SheetCount; sheet += 1)
                {
                    xls.ActiveSheet = sheet;
                    if (options.Header != null)
                    {
                        xls.PageHeader = options.Header;
                    }

                    if (options.Footer != null)
                    {
                        xls.PageFooter = options.Footer;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error occured!\n" + ex.Message);
            }
        }

        /// <summary>
        /// Applies one PdfSheetOptions entry to the currently active sheet only. A null Margins,
        /// HeaderAndFooter or FitToPage throws inside the try block and is only reported in a
        /// message box.
        /// </summary>
        private void ApplySheetOptions(PdfSheetOptions sheetOptions)
        {
            try
            {
                xls.PrintGridLines = sheetOptions.GridLines;
                xls.PrintToFit = sheetOptions.FitToPage.PrintToFit;
                xls.PrintNumberOfHorizontalPages = sheetOptions.FitToPage.HorizontalPages;
                xls.PrintNumberOfVerticalPages = sheetOptions.FitToPage.VerticalPages;
                // The double is truncated by the cast, so a ZoomFactor of 87.9 becomes a print
                // scale of 87.
                xls.PrintScale = (int)sheetOptions.ZoomFactor;
                xls.PrintLandscape = sheetOptions.OrientationLandscape;
                // Page margins come from Margins. The header and footer distances come from the
                // separate HeaderAndFooter object.
                var margins = new TXlsMargins
                {
                    Left = sheetOptions.Margins.Left,
                    Top = sheetOptions.Margins.Top,
                    Right = sheetOptions.Margins.Right,
                    Bottom = sheetOptions.Margins.Bottom,
                    Footer = sheetOptions.HeaderAndFooter.Footer,
                    Header = sheetOptions.HeaderAndFooter.Header
                };
                xls.SetPrintMargins(margins);
                // Hiding the sheet is how PrintSheet = false keeps it out of
                // ExportAllVisibleSheets. The sheet stays hidden in xls after the export.
                xls.SheetVisible = sheetOptions.PrintSheet ? TXlsSheetVisible.Visible : TXlsSheetVisible.Hidden;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error occured!\n" + ex.Message);
            }
        }
    }

    /// <summary>
    /// PDF main options
    /// </summary>
    public class PdfOptions
    {
        private TFontEmbed fontEmbed;
        private TFontSubset fontSubset;
        private bool kerning;
        private TFontMapping fontMapping;
        private TPdfType pdfType;
        private TTagMode tagMode;
        private TPdfVersion pdfVersion;
        private string author;
        private string title;
        private string subject;
        private string language;
        private bool resetPageNumbers;
        private string header;
        private string footer;

        /// <summary>
        /// Constructor
        /// </summary>
        public PdfOptions()
        {
            // Author, Title, Subject, Header and Footer stay null by default, so ApplyOptions
            // keeps existing sheet headers and footers unless the caller sets them.
            // ResetPageNumbers defaults to false.
            kerning = true;
            fontEmbed = TFontEmbed.Automatic;
            fontSubset = TFontSubset.Subset;
            fontMapping = TFontMapping.Adaptive;
            pdfType = TPdfType.Pdf;
            tagMode = TTagMode.None;
            pdfVersion = TPdfVersion.Pdf16;
            language = "en-us";
        }

        /// <summary>
        /// Header
        /// </summary>
        [DisplayName("Header")]
        [Description("Header text.")]
        public string Header
        {
            get { return header; }
            set { header = value; }
        }

        /// <summary>
        /// Footer
        /// </summary>
        [Description("Footer text.")]
        [DisplayName("Footer")]
        public string Footer
        {
            get { return footer; }
            set { footer = value; }
        }

        /// <summary>
        /// resets page number on each sheet to page 1
        /// </summary>
        [DisplayName("Reset page sheet")]
        [Description("Each sheet page number will be reset (starting from pg. 1)")]
        public bool ResetPageNumbers
        {
            get { return resetPageNumbers; }
            set { resetPageNumbers = value; }
        }

        /// <summary>
        /// Document properties
        /// </summary>
        [Description("Electronically stored in the file.")]
        [DisplayName("Author")]
        public string Author
        {
            get { return author; }
            set { author = value; }
        }

        /// <summary>
        /// Document properties
        /// </summary>
        [Description("Electronically stored in the file.")]
        [DisplayName("Title")]
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// Document properties
        /// </summary>
        [Description("Electronically stored in the file.")]
        [DisplayName("Subject")]
        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        /// <summary>
        /// Language identifier for the document.
        /// </summary>
        [Description("Electronically stored in the file.")]
        [DisplayName("Language")]
        public string Language
        {
            get { return language; }
            set { language = value; }
        }

        /// <summary>
        /// Pdf version compatibility
        /// </summary>
        [Description("Current compatible minimal version of PDF Reader.")]
        [DisplayName("Pdf version")]
        public TPdfVersion PdfVersion
        {
            get { return pdfVersion; }
            set { pdfVersion = value; }
        }

        /// <summary>
        /// Pdf Type: Normal pdf, or pdf-a (for archiving)
        /// </summary>
        [Description("Used for archiving purposes.")]
        [DisplayName("Pdf type")]
        public TPdfType PdfType
        {
            get { return pdfType; }
            set { pdfType = value; }
        }

        /// <summary>
        /// Tagged pdf for accesibility?
        /// </summary>
        [Description("Tagging mode - full or none.")]
        [DisplayName("Tagging mode")]
        public TTagMode TagMode
        {
            get { return tagMode; }
            set { tagMode = value; }
        }

        /// <summary>
        /// Use kerning to improve appearance.
        /// </summary>
        /// <value>
        ///     <c>true</c> if value; otherwise, <c>false</c>.
        /// </value>
        [DisplayName("Kerning")]
        [Description("Improves font readability.")]
        public bool Kerning
        {
            get { return kerning; }
            set { kerning = value; }
        }

        /// <summary>
        /// Gets or sets the font embed.
        /// </summary>
        /// <value>
        /// The font embed.
        /// </value>
        [Description("Embedding font within PDF File.")]
        [DisplayName("Font embedding")]
        public TFontEmbed FontEmbed
        {
            get { return fontEmbed; }
            set { fontEmbed = value; }
        }

        /// <summary>
        /// Gets or sets the font subset.
        /// </summary>
        /// <value>
        /// The font subset.
        /// </value>
        [Description("Determines if full fonts will be embedded in the generated pdf files, or only the characters being used.")]
        [DisplayName("Font subset")]
        public TFontSubset FontSubset
        {
            get { return fontSubset; }
            set { fontSubset = value; }
        }

        /// <summary>
        /// Gets or sets the font mapping.
        /// </summary>
        /// <value>
        /// The font mapping.
        /// </value>
        [Description("How fonts are substituted in the generated PDF File")]
        [DisplayName("Font mapping")]
        public TFontMapping FontMapping
        {
            get { return fontMapping; }
            set { fontMapping = value; }
        }
    }

    /// <summary>
    /// PDF sheet options
    /// </summary>
    public class PdfSheetOptions
    {
        private bool printSheet;
        private bool orientationLandscape;
        private bool gridLines;
        private PageMargins margins;
        private HeaderFooterMargins headerAndFooter;
        private FitToPageOptions fitToPage;
        /// <summary>
        /// Kept as a double for editing, but ApplySheetOptions truncates it to an int print scale.
        /// </summary>
        private double zoomFactor;

        /// <summary>
        /// Constructor
        /// </summary>
        public PdfSheetOptions()
        {
            // The nested option objects are created here so that ApplySheetOptions can read their
            // members without null checks.
            Margins = new PageMargins();
            HeaderAndFooter = new HeaderFooterMargins();
            FitToPage = new FitToPageOptions();
            // 100 means 100 percent. With PrintSheet true, every sheet is included unless the
            // caller turns it off. Landscape and gridlines default to false.
            ZoomFactor = 100;
            PrintSheet = true;
        }

        /// <summary>
        /// Print sheet?
        /// </summary>
        [DisplayName("Include in report")]
        [Description("Include sheet in PDF report.")]
        public bool PrintSheet
        {
            get { return printSheet; }
            set { printSheet = value; }
        }

        /// <summary>
        /// Orientation: landscape (true) or portrait (false)
        /// </summary>
        [Description("Check for printing sheet in Landscape orientation.")]
        [DisplayName("Print Landscape")]
        public bool OrientationLandscape
        {
            get { return orientationLandscape; }
            set { orientationLandscape = value; }
        }

        /// <summary>
        /// GridLines
        /// </summary>
        [DisplayName("Print Gridlines")]
        [Description("Check for printing gridlines.")]
        public bool GridLines
        {
            get { return gridLines; }
            set { gridLines = value; }
        }

        /// <summary>
        /// Margins
        /// </summary>
        [Description("Set margins in inches for selected sheet.")]
        public PageMargins Margins
        {
            get { return margins; }
            set { margins = value; }
        }

        /// <summary>
        /// Header and footer margins
        /// </summary>
        [Description("Set header and footer space in inches for selected sheet.")]
        public HeaderFooterMargins HeaderAndFooter
        {
            get { return headerAndFooter; }
            set { headerAndFooter = value; }
        }

        /// <summary>
        /// Optimization
        /// </summary>
        [Description("Fit sheet to page or number of pages")]
        public FitToPageOptions FitToPage
        {
            get { return fitToPage; }
            set { fitToPage = value; }
        }

        /// <summary>
        /// Zoom factor
        /// </summary>
        [Description("Zoom factor in %")]
        public double ZoomFactor
        {
            get { return zoomFactor; }
            set { zoomFactor = value; }
        }
    }

    /// <summary>
    /// Page margins
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PageMargins
    {
        private double left;
        private double top;
        private double right;
        private double bottom;

        /// <summary>
        /// Constructor
        /// </summary>
        public PageMargins()
        {
            // Defaults are in inches, matching the unit named in the Margins description.
            Left = 0.75;
            Top = 0.98425;
            Right = 0.7;
            Bottom = 0.98425;
        }

        public double Left
        {
            get { return left; }
            set { left = value; }
        }

        public double Top
        {
            get { return top; }
            set { top = value; }
        }

        public double Right
        {
            get { return right; }
            set { right = value; }
        }

        public double Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }

        /// <summary>
        /// Returns a string representation of the options.
        /// </summary>
        public override string ToString()
        {
            // With the defaults this gives "L: 0.75, T: 0.98425, R: 0.7, B: 0.98425". The decimal
            // separator follows the current culture.
            string format = "L: {0}, T: {1}, R: {2}, B: {3}";
            var values = new object[5];
            values[0] = Left;
            values[1] = Top;
            values[2] = Right;
            values[3] = Bottom;
            return String.Format(format, values);
        }
    }

    /// <summary>
    /// Header and footer positioning
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class HeaderFooterMargins
    {
        private double header;
        private double footer;

        /// <summary>
        /// Constructors
        /// </summary>
        public HeaderFooterMargins()
        {
            Header = 0.2;
            Footer = 0.4;
        }

        public double Header
        {
            get { return header; }
            set { header = value; }
        }

        public double Footer
        {
            get { return footer; }
            set { footer = value; }
        }

        /// <summary>
        /// Returns a string representation of the options.
        /// </summary>
        public override string ToString()
        {
            // With the defaults this gives "Header: 0.2, Footer: 0.4".
            return String.Format("Header: {0}, Footer: {1}", Header, Footer);
        }
    }

    /// <summary>
    /// Page optimization
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class FitToPageOptions
    {
        private bool printToFit;
        private int horizontalPages;
        private int verticalPages;

        /// <summary>
        /// Constructor
        /// </summary>
        public FitToPageOptions()
        {
            // By default a sheet is fitted onto one page across and one page down.
            PrintToFit = true;
            HorizontalPages = 1;
            VerticalPages = 1;
        }

        [Description("Fit the sheet to one page (or number of pages)")]
        public bool PrintToFit
        {
            get { return printToFit; }
            set { printToFit = value; }
        }

        [Description("Number of pages fitted document will be print on horizontally")]
        public int HorizontalPages
        {
            get { return horizontalPages; }
            set { horizontalPages = value; }
        }

        [Description("Number of pages fitted document will be print on vertically")]
        public int VerticalPages
        {
            get { return verticalPages; }
            set { verticalPages = value; }
        }


        /// <summary>
        /// Returns a string representation of the options.
        /// </summary>
        public override string ToString()
        {
            // With the defaults this gives "PrintToFit: True, HorizontalPages: 1, VerticalPages:
            // 1".
            return String.Format("PrintToFit: {0}, HorizontalPages: {1}, VerticalPages: {2}", PrintToFit, HorizontalPages, VerticalPages);
        }
    }
}
