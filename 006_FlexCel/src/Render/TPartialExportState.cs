using System.Collections.Generic;
using System.IO;
using FlexCel.Core;

namespace FlexCel.Render
{
    /// <summary>
    /// Represents the state of a rendering. For internal use only.
    /// </summary>
    public class TPartialExportState
    {
        /// <summary>
        /// One entry per AddSheet call; BodyCount and the 1-based indexes in SaveBody and GetImage
        /// refer to this list.
        /// </summary>
        private readonly List<TSheetState> Sheets;

        internal TCssInformation CssInfo;

        internal TMimeWriter MimeWriter;
        internal THtmlEngine Engine;
        [Borrower]
        internal THtmlExtraInfo ExtraInfo;

        [Borrower]
        private FlexCelHtmlExportProgress Progress;

        /// <summary>
        /// Creates a new instance of <see cref="TPartialExportState"/>.
        /// </summary>
        /// <param name="aCssData">Where CSS will be written.</param>
        /// <param name="aCssUrl">Url on the headers for the new page.</param>
        public TPartialExportState(TextWriter aCssData, string aCssUrl)
        {
            CssInfo = new TCssInformation(aCssData, aCssUrl);
            Sheets = new List<TSheetState>();
        }

        /// <summary>
        /// Only the first call builds the engine, progress and extra info, so later calls cannot
        /// change those settings.
        /// </summary>
        internal void AddSheet(
            FlexCelHtmlExport htmlExport, 
            ExcelFile aXls, 
            string aHtmlFileName, 
            int aActiveSheet, 
            TXlsCellRange[] aCellRange,  
            TExportHtmlCache aCache, 
            TImageInformation aImageInfo, 
            FlexCelHtmlExportProgress aProgress, 
            THtmlExtraInfo aExtraInfo,
            FlexCelHtmlExport aParent,
            bool aSaveImagesToDisk)
        {
            if (Engine == null)
            {
                // Only the MHtml format gets a MIME writer; other formats leave it null and skip
                // all MIME parts.
                MimeWriter = htmlExport.HtmlFileFormat != THtmlFileFormat.MHtml ? null : new TMimeWriter();
                Engine = new THtmlEngine(htmlExport.ClassPrefix, htmlExport.HtmlVersion,
                    htmlExport.HtmlFileFormat, MimeWriter, htmlExport.HidePrintObjects, htmlExport.FHtmlFixes,
                    htmlExport.VerticalTextAsImages, aImageInfo, htmlExport.HeadingWidth, htmlExport.HeadingStyle,
                    htmlExport.UseContentId, htmlExport.ExportNamedRanges, htmlExport.LinksInNewWindow,
                    htmlExport.BackgroundColor, htmlExport.EmbedImages, htmlExport.UsePrintScale, htmlExport.SpreadView, aParent);
                Progress = aProgress;
				// Progress must not be null on the first call, since it is cleared right away.
				Progress.Clear(aXls.ActiveSheet);
                ExtraInfo = aExtraInfo;
            }

            Sheets.Add(new TSheetState(aXls, aHtmlFileName, aActiveSheet, aCellRange, aCache, aSaveImagesToDisk));            
        }

        private TSheetState Sheet(int index)
        {
            return Sheets[index];
        }

        /// <summary>
        /// Saves the CSS styles that will be written for the page.
        /// </summary>
        /// <param name="writer"><see cref="TextWriter"/> where the styles will be written.</param>
        public void SaveCss(TextWriter writer)
        {
            Engine.WriteCss(writer, CssInfo, null, false);
        }

        /// <summary>
        /// Writes CSS tags.
        /// </summary>
        /// <param name="writer"><see cref="TextWriter"/> where the styles will be written.</param>
        /// <param name="includeStyleDefinition">If true, a &lt;style&gt; tag will be written surronding the CSS style sheets. Otherwise only the actual sheet will be written.</param>
        public void SaveCss(TextWriter writer, bool includeStyleDefinition)
        {
            Engine.WriteCss(writer, CssInfo, null, includeStyleDefinition);
        }

        /// <summary>
        /// Writes the css and other relevant headers.
        /// </summary>
        public void SaveRelevantHeaders(TextWriter writer)
        {
			Engine.WriteCss(writer, CssInfo, null, false);

            bool IE6Pngfix = false;

            // One sheet with images is enough to ask for the PNG fix.
            foreach (TSheetState sheet in Sheets)
            {
                if (sheet.Cache.Images.Count > 0)
                {
                    IE6Pngfix = true;
                    break;
                }
            }

            if (Engine.HtmlFixes.IE6TransparentPngSupport) Engine.AddIe6TransparentPngFix(writer, IE6Pngfix);
        }

		/// <summary>
		/// Write the HTML output headers. This includes the menu, and any tags within the &lt;Head&gt; section of the html file.
		/// </summary>
		/// <param name="writer">The TextWriter object into which this method writes text.</param>
		/// <param name="htmlFileName">Name of the file we are starting to write.</param>
		public void SaveFullHeaders(TextWriter writer, string htmlFileName)
        {
            // For MHtml the page is wrapped in a multipart message; this must come before the
            // header so the HTML part sits inside it.
            if (MimeWriter != null)
			{
				// A missing or blank file name becomes "index.html" so the main part always has a
				// location.
				if (htmlFileName == null || htmlFileName.Trim().Length == 0) htmlFileName = "index.html";
				MimeWriter.CreateMultiPartMessage(writer, TMultipartType.Related, "Exported from Excel", FlexCelHtmlExport.GetMimeMainLocation(htmlFileName));
			
				string charset = writer.Encoding.HeaderName;
				MimeWriter.AddPartHeader(writer, "text/html; charset=" + charset, TContentTransferEncoding.QuotedPrintable, FlexCelHtmlExport.GetMimeLocation(htmlFileName), null, charset);
			}

            bool IE6Pngfix = false;

            foreach (TSheetState sheet in Sheets)
            {
                if (sheet.Cache.Images.Count > 0)
                {
                    IE6Pngfix = true;
                    break;
                }

            }

				Engine.WriteHeader(null, new HtmlTextWriter(writer, htmlFileName), ExtraInfo, CssInfo, IE6Pngfix, null);
        }

        /// <summary>
        /// Amount of sheets that have been added to the state.
        /// This amount is the same than the one on <see cref="FlexCelImgExport.PageCount"/>. You can use it to determine what 
        /// sheet corresponds to each call to <see cref="SaveBody(System.IO.TextWriter, int, string)"/>.
        /// </summary>
        public int BodyCount
        {
            get
            {
                return Sheets.Count;
            }
        }

         /// <summary>
        /// This method is used to start HTML body tag.
        /// </summary>
        /// <param name="writer"><see cref="TextWriter"/> where the styles will be written.</param>
     
        public void StartBody(TextWriter writer)
        {
		    // Progress is set together with the engine, so a null here means no sheet was ever
		    // added and nothing is written.
		    if (Progress == null) return; //If we hit this before this method, Progress would be null. We can't export to this state anymore.
            Engine.StartBody(writer, ExtraInfo);
        }

        /// <summary>
        /// This method is used to end HTML body and document tags.
        /// </summary>
        public void EndHtmlFile(TextWriter writer)
        {
            // Images are written after the HTML part is closed and before the message ends, in the
            // order sheets were added.
            if (Engine == null) return; //If we hit this before this method, Engine would be null, so there is nothing to render.

            Engine.EndBody(writer, ExtraInfo);
            Engine.WriteEndDoc(writer);

			if (MimeWriter != null)
			{
				MimeWriter.EndPart(writer);

				foreach(TSheetState sheet in Sheets)
				{
					// Each sheet uses its own clone so setting the active sheet does not change
					// the shared file.
					ExcelFile aXls = sheet.Xls.LightClone();
					aXls.ActiveSheet = sheet.ActiveSheet;
					Engine.SaveMHTMLImages(aXls, writer, sheet.Cache, MimeWriter);
				}
	
				MimeWriter.EndMultiPartMessage(writer);
			}
        }

        /// <summary>
        /// This method writes the body to the specified <see cref="TextWriter"/>.
        /// </summary>
        /// <param name="writer">Where to write the HTML information.</param>
        /// <param name="index">Index of the sheet in the new excel file that will be saved.</param>
        /// <param name="relativeImagePath">Relative path to the root directory of all html images.</param>
        public void SaveBody(TextWriter writer, int index, string relativeImagePath)
        {
            if (Engine == null) return; //If we hit this before this method, Engine would be null, so there is nothing to render.

            // The index is 1-based; 0 or a value above BodyCount throws.
            TSheetState sheet = Sheet(index - 1);
            // Progress is reset for each body, so Row counts from zero per sheet; the total is the
            // sum of rows over all ranges.
            Progress.Clear(sheet.ActiveSheet);
            Progress.SetTotalRows(GetRowsInRange(sheet.CellRange));

            ExcelFile aXls = sheet.Xls.LightClone();
            aXls.ActiveSheet = sheet.ActiveSheet;
            Engine.Init(aXls);
            Engine.WriteBody(aXls, sheet.GetHtmlWriter(writer), sheet.CellRange, sheet.Cache, Progress, relativeImagePath, sheet.SaveImagesToDisk, ExtraInfo);
        }

		/// <summary>
		/// Sums rows over all ranges, for example ranges of 10 and 5 rows give 15; an empty array
		/// gives 0.
		/// </summary>
		internal static int GetRowsInRange(TXlsCellRange[] ranges)
		{
			int ret = 0;
			foreach(TXlsCellRange range in ranges)
			{
				ret += range.RowCount;
			}

			return ret;
		}

        /// <summary>
        /// Exports one image as an UImage object (FlexCel Multiplataform, not the native one).
        /// </summary>
        /// <param name="bodyIndex">Body index (sheet number in this state). You can get how many sheets are on the state with <see cref="BodyCount"/>.</param>
        /// <param name="imageIndex">Index to this image.</param>
        /// <returns>The rendered image. May return null if the image is not printable or has been excluded from export.</returns>
        public TUIImage GetImage(int bodyIndex, int imageIndex)
        {
            // The body index is 1-based, like in SaveBody.
            TSheetState sheet = Sheet(bodyIndex - 1);

            TShapeProperties sp = sheet.Xls.GetObjectProperties(imageIndex, false);
            // Objects that are not printed, hidden, or are comments when comments are not printed
            // give null.
            if (!sp.IsPrintable || !sp.Visible || (sp.ObjectType == TObjectType.Comment && sheet.Xls.PrintComments == TPrintComments.NoComments)) return null;

            TImageProps ip = Engine.Images.Props;

            TUIRectangle bounds;
            TPointF ShapeLocation;
            TUISize ShapeSize;
            return sheet.Xls.RenderObject(imageIndex, ip.ImageResolution, sp, ip.SmoothingMode, ip.InterpolationMode, ip.AntiAliased, false, ip.ImageBackground, Engine.PageScale, out ShapeLocation, out bounds, out ShapeSize);
        }
    }
}
