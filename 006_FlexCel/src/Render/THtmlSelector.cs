using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using FlexCel.Core;

namespace FlexCel.Render
{
    /// <summary>
    /// Holds a writer and engine pair so a selector can switch to another output and later return
    /// to the one it had.
    /// </summary>
    internal class TEngineState
    {
        internal THtmlEngine Engine;
        internal TextWriter html;

        internal TEngineState(THtmlEngine aEngine, TextWriter aHtml)
        {
            Engine = aEngine;
            html = aHtml;
        }
    }

    /// <summary>
    /// Represents one HTML selection  (a word that sends the user to an Excel Worksheet.
    /// </summary>
    public class TSheetSelectorLink
    {
        private readonly string FExcelSheetName;
        private readonly string FHtmlSheetName;

        /// <summary>
        /// Constructs a <see cref="TSheetSelectorLink"/> with the specified <paramref name="aExcelSheetName"/> and <paramref name="aHtmlSheetName"/>.
        /// </summary>
        /// <param name="aExcelSheetName">Sheet to be accessed from the link.</param>
        /// <param name="aHtmlSheetName">File name where the sheet is stored.</param>
        public TSheetSelectorLink(string aExcelSheetName, string aHtmlSheetName)
        {
            FExcelSheetName = aExcelSheetName;
            FHtmlSheetName = aHtmlSheetName;
        }

        /// <summary>
        /// Excel sheet being accessed by the link.
        /// </summary>
        public string ExcelSheetName
        {
            get { return FExcelSheetName; }
        }

        /// <summary>
        /// Html sheet name, including extension. This matches what will be returned on THtmlExportEventArgs.HtmlFileName.
        /// </summary>
        public string HtmlSheetName
        {
            get { return FHtmlSheetName; }
        }
    }

    /// <summary>
    /// Base class for all sheet selectors.
    /// </summary>
    public abstract class TSheetSelector
    {
        /// <summary>
        /// Set by SetInternals or AddInternals; WriteLn and EncodeAsHtml throw if called while this
        /// is null.
        /// </summary>
        [Borrower]
        private THtmlEngine Engine;
        [Borrower]
        private TextWriter html;

		[ValueBorrower]
        private readonly Stack<TEngineState> EngineState;
		[Keep]
		private readonly List<TSheetSelectorLink> FLinks;
        private readonly TSheetSelectorPosition FSheetSelectorPosition;
        /// <summary>
        /// Lookup from sheet name to page name; sheet names compare without regard to case, so
        /// "Sheet1" and "SHEET1" share one entry.
        /// </summary>
        private readonly Dictionary<string, string> FSheetCache;

        /// <summary>
        /// This virtual method is called after a selector is drawn.
        /// It can be used to write closing elements to the output.
        /// </summary>
        /// <param name="Reference">Whether the sheet being drawn is on the top,left,right or bottom of the viewport.</param>
        public abstract void AfterDrawOneSheetSelector(TSheetSelectorPosition Reference);

        /// <summary>
        /// This virtual method is called when drawing a sheet selector.
        /// It can be used to write headers to the HTML output.
        /// </summary>
        /// <param name="Reference">Whether the sheet being drawn is on the top,left,right or bottom of the viewport.</param>
        public abstract void BeforeDrawOneSheetSelector(TSheetSelectorPosition Reference);

        /// <summary>
        /// This abstract  methods puts the HTML output for an individual TabSelector.
        /// </summary>
        /// <param name="xls">Excel file	to output.</param>
        /// <param name="Position">Sheet selector being drawn. (top,bottom,left,right)</param>
        public abstract void DrawOneSheetSelector(ExcelFile xls, TSheetSelectorPosition Position);

        /// <summary>
        /// This abstract method should write all the needed CSS classes to use on the output.
        /// </summary>
        public abstract void WriteCssClasses();

        /// <summary>
        /// Creates a new instance of <see cref="TSheetSelector"/>.
        /// </summary>
        protected TSheetSelector(TSheetSelectorPosition position)
        {
            FSheetSelectorPosition = position;
			FLinks = new List<TSheetSelectorLink>();
            FSheetCache = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            EngineState = new Stack<TEngineState>(4);
        }

        /// <summary>
        /// Describes where in the HTML page to put the selectors.
        /// </summary>
        protected TSheetSelectorPosition SheetSelectorPosition
        {
            get { return FSheetSelectorPosition; }
        }

        /// <summary>
        /// Units that were just written to the HTML output.
        /// This will be the same units that were passed to <see cref="FlexCelHtmlExport.FileCreated"/>.
        /// It is initialized each time we start writing a new output file.
        /// </summary>
        public IList<TSheetSelectorLink> Links
        {
            get { return FLinks; }
        }

        /// <summary>
        /// Returns the name of the Html page where the excel sheet name is stored. If the page is not found on Links, it returns an empty string.
        /// </summary>
        /// <param name="excelSheetName">Name of the sheet in the excel file.</param>
        /// <returns>The page name where the sheet is stored.</returns>
        public virtual string GetHtmlSheetNameFromExcel(string excelSheetName)
        {
            // A sheet with no link gives an empty string rather than null.
            if (FSheetCache.TryGetValue(excelSheetName, out string result))
            {
                return result;
            }
            return "";
        }

        /// <summary>
        /// Replaces the current pair without saving it; use AddInternals when the previous pair
        /// must come back.
        /// </summary>
        internal void SetInternals(THtmlEngine aEngine, TextWriter aHtml)
        {
            Engine = aEngine;
            html = aHtml;
        }
        
        internal void ClearInternals()
        {
            Engine = null;
            html = null;
        }

        /// <summary>
        /// Must be paired with RestoreInternals; pushing first keeps the outer engine and writer so
        /// nested output can go elsewhere.
        /// </summary>
        internal void AddInternals(THtmlEngine aEngine, TextWriter aHtml)
        {
            EngineState.Push(new TEngineState(Engine, html));
            Engine = aEngine;
            html = aHtml;
        }

        /// <summary>
        /// Pop throws if no AddInternals came before it.
        /// </summary>
        internal void RestoreInternals()
        {
            TEngineState aEngine = EngineState.Pop();
            Engine = aEngine.Engine;
            html = aEngine.html;
        }

        /// <summary>
        /// The list keeps every call, duplicates included, while the lookup keeps only the last
        /// page name given for a sheet.
        /// </summary>
        internal void AddLink(string ExcelName, string HtmlName)
        {
            FLinks.Add(new TSheetSelectorLink(ExcelName, HtmlName));
            // The list and the lookup are filled and cleared together so both describe the same
            // links.
            FSheetCache[ExcelName] = HtmlName;
        }

        internal void ClearLinks()
        {
            FLinks.Clear();
            FSheetCache.Clear();
        }

        /// <summary>
        /// Before and After run for every position, so layout tags stay balanced; only the tab list
        /// itself depends on the configured position.
        /// </summary>
        internal void DrawSelector(ExcelFile xls, TSheetSelectorPosition Reference)
        {
            BeforeDrawOneSheetSelector(Reference);

            // Position is used as a set of flags, so one selector can be drawn at several
            // positions.
            if ((SheetSelectorPosition & Reference) != 0)
            {
                // The selector draws from a light clone, so changing its active sheet does not
                // move the caller's file.
                ExcelFile aXls = xls.LightClone();
                DrawOneSheetSelector(aXls, Reference);
            }

            AfterDrawOneSheetSelector(Reference);
        }

        /// <summary>
        /// Writes a convinient way to write lines to the HTML output. It will add a linebreak at the end of <paramref name="s"/>.
        /// </summary>
        /// <param name="s">String to write.</param>
        public void WriteLn(string s)
        {
            Engine.WriteLn(html, s);
        }

        /// <summary>
        /// Converts a text string into an html compatible format, with all the html entities.
        /// </summary>
        /// <param name="s">String to convert.</param>
        /// <returns></returns>
        public string EncodeAsHtml(string s)
        {
            return THtmlEntities.EncodeAsHtml(s, Engine.HtmlVersion, html.Encoding);
        }
    }
}
