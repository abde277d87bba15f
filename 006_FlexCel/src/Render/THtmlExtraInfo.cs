using FlexCel.Core;

namespace FlexCel.Render
{
    /// <summary>
    /// Used to add user defined entries to the HTML page, in the &lt;Head&gt; tags, or in the &lt;Body&gt; tags.
    /// </summary>
    /// <remarks>
    /// This object migt be used in many pages at once, so don't modify its contents while exporting.
    /// </remarks>
    public class THtmlExtraInfo
    {
        /// <summary>
        /// Any member may be null.
        /// </summary>
        private string FTitle;

        private string[] FMeta;

        private string[] FHeadStart;
        private string[] FHeadEnd;

        private string[] FBodyStart;
        private string[] FBodyEnd;

        /// <summary>
        /// Used only when the print range has more than one area.
        /// </summary>
        private string[] FPrintAreaSeparator;

        /// <summary>
        /// Title of this html page.
        /// </summary>
        /// <remarks>This will override the default title in the <see cref="FlexCelHtmlExport.Title"/> property.</remarks>
        public string Title
        {
            get {return FTitle;}
            set {FTitle = value;}
        }


        /// <summary>
        /// Meta data you want to include in the header, like &lt;meta ..../&gt;, &lt;link ...../> and &lt;script ...../&gt;.
        /// This is <b>different</b> from using the properties <see cref="HeadStart"/> and <see cref="HeadEnd"/>, as the "head" tag has already
        /// been defined, and therefore you need to put your tags on the other string lines.
        /// It is, however, better to use the ExtraInfo object if you need multiple entries in one page.
        /// </summary>
        /// <remarks>Each string in the array contains part of the entry (for example tag name and value) but no new lines. Example of use:
        /// <code>
        /// ExtraInfo.Meta = new string[]{"&lt;meta name="Google" .../&gt;", "Keywords", "advanced excel;spreadsheets", "/&gt;"};
        /// </code>
        /// </remarks>
        public string[] Meta
        {
            get {return FMeta;}
            set {FMeta = value;}
        }

        /// <summary>
        /// Html text you wish to include at the <b>start</b> of the <b>&lt;Head&gt;</b>  section of the html document.<p/>
        /// This is useful to include cascading style sheets, javascript references, html entities, or to set special codepages.
        /// </summary>
        /// <remarks>Each string in the array is a new line. You need to take in account indentation yourself if needed.</remarks>
        public string[] HeadStart
        {
            get {return FHeadStart;}
            set {FHeadStart = value;}
        }

        /// <summary>
        /// Html text you wish to include at the <b>end</b> of the <b>&lt;Head&gt;</b>  section of the html document.<p/>
        /// This is useful to include cascading style sheets, javascript references, html entities, or to set special codepages.
        /// </summary>
        /// <remarks>Each string in the array is a new line. You need to take in account indentation yourself if needed.</remarks>
        public string[] HeadEnd
        {
            get {return FHeadEnd;}
            set {FHeadEnd = value;}
        }

        /// <summary>
        /// Html text you wish to include at the <b>start</b> of the <b>&lt;Body&gt;</b>  section of the html document.<p/>
        /// </summary>
        /// <remarks>Each string in the array is a new line. You need to take in account indentation yourself if needed.</remarks>
        public string[] BodyStart
        {
            get {return FBodyStart;}
            set {FBodyStart = value;}
        }

        /// <summary>
        /// Html text you wish to include at the <b>end</b> of the <b>&lt;Body&gt;</b>  section of the html document.<p/>
        /// This is useful to include a javascript that will change the appearance of the document.
        /// </summary>
        /// <remarks>Each string in the array is a new line. You need to take in account indentation yourself if needed.</remarks>
        public string[] BodyEnd
        {
            get {return FBodyEnd;}
            set {FBodyEnd = value;}
        }

        /// <summary>
        /// Html text you wish to include <b>between</b> each print area (the top left and bottom right page breaks).<p/>
        /// </summary>
        /// <remarks>This is only used when the exported PrintRange contains more than one area. Each string in the array is a new line. You need to take in account indentation yourself if needed.</remarks>
        public string[] PrintAreaSeparator
        {
            get { return FPrintAreaSeparator; }
            set { FPrintAreaSeparator = value; }
        }
    }
}
