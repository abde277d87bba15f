using System;
using System.Security;
using System.IO;
using FlexCel.Core;

namespace FlexCel.Render
{
    /// <summary>
    /// Defines how the CSS information will be accessed.
    /// </summary>
    public class TCssInformation
    {
        /// <summary>
        /// The writer is given by the caller and is only kept here; the caller closes it at the end
        /// of export.
        /// </summary>
        [Borrower]
        private readonly TextWriter FData;
        private readonly string FUrl;
        private readonly bool FUrlNeedsEscaping;
        internal readonly TUsedFormatsCache UsedFormats;

        /// <summary>
        /// Creates a new instance of <see cref="TCssInformation"/>.
        /// </summary>
        /// <param name="aData">A <see cref="TextWriter"/> to collect the CSS information. <p/> <b>IMPORTANT</b>: To be able to retrieve all information, you need to close writer at the end of the export.</param>
        /// <param name="aUrl">Url where the css data will be accessed.<p>Note: You might need to escape any url before passing it to this method, eg. if you use an Url class. To allow
        /// FlexCel to do this for you, use <see cref="TCssInformation(System.IO.TextWriter,System.String,System.Boolean)"/>.</p></param>
		public TCssInformation(TextWriter aData, string aUrl)
        {
            FData = aData;
            FUrl = aUrl;
            // This overload expects the URL to be already escaped.
            FUrlNeedsEscaping = false;
            UsedFormats = new TUsedFormatsCache();
        }

        /// <summary>
        /// Creates a new instance of <see cref="TCssInformation"/>.
        /// </summary>
        /// <param name="aData">A <see cref="TextWriter"/> to collect the CSS information. <p/> <b>IMPORTANT</b>: To be able to retrieve all information, you need to close writer at the end of the export.</param>
        /// <param name="aUrl">Url where the css data will be accessed.</param>
        /// <param name="aUrlNeedsEscaping">If this is true, FlexCel will escape the Url as needed. If it is false, it won't escape it.</param>
		public TCssInformation(TextWriter aData, string aUrl, bool aUrlNeedsEscaping)
        {
            FData = aData;
            FUrl = aUrl;
            FUrlNeedsEscaping = aUrlNeedsEscaping;
            UsedFormats = new TUsedFormatsCache();
        }

        /// <summary>
        /// <see cref="TextWriter"/>  where CSS information will be written.
        /// </summary>
        public TextWriter Data
        {
            get { return FData; }
        }

        /// <summary>
        /// Url where the information will be accessed.
        /// </summary>
        public string Url
        {
            get { return FUrl; }
        }

        /// <summary>
        /// If this is true, the Url needs to be escaped as needed by FlexCel. False means it won't escape it.
        /// </summary>
        public bool UrlNeedsEscaping
        {
            get { return FUrlNeedsEscaping; }
        }
    }
}
