using System;
using System.Runtime.CompilerServices;
using FlexCel.Core;



namespace FlexCel.Core
{
    /// <summary>
    /// Represents a hyperlink in a cell.
    /// </summary>
    public class THyperLink: ICloneable
    {
        /// <summary>
        /// A parameterless instance leaves every string null and the link type at its enum default.
        /// Nothing here replaces null with empty strings.
        /// </summary>
        private THyperLinkType FLinkType;
        private string FDescription;
        private string FTargetFrame;
        private string FTextMark;
        private string FText;
        private string FHint;
        private string FBaseUrl;


        /// <summary>
        /// Creates a new instance of THyperLink.
        /// </summary>
        public THyperLink()
        {
        }

        /// <summary>
        /// Creates a new instance of THyperLink.
        /// </summary>
        /// <param name="aLinkType">Link type.</param>
        /// <param name="aText">Link Text.</param>
        /// <param name="aDescription">Link description.</param>
        /// <param name="aTargetFrame">Link Target frame.</param>
        /// <param name="aTextMark">Link text mark</param>
        public THyperLink(THyperLinkType aLinkType, string aText, string aDescription, string aTargetFrame, string aTextMark)
        {
            // Each setter only stores its value, so assigning through the properties here is the
            // same as writing the fields.
            LinkType = aLinkType;
            Text = aText;
            Description = aDescription;
            TargetFrame = aTargetFrame;
            TextMark = aTextMark;
        }

        /// <summary>
        /// Creates a new instance of THyperLink.
        /// </summary>
        /// <param name="aLinkType">Link type.</param>
        /// <param name="aText">Link Text.</param>
        /// <param name="aDescription">Link description.</param>
        /// <param name="aTargetFrame">Link Target frame.</param>
        /// <param name="aTextMark">Link text mark</param>
        /// <param name="aHint">Hint of the hyperlink</param>
        public THyperLink(THyperLinkType aLinkType, string aText, string aDescription, string aTargetFrame, string aTextMark, string aHint)
            : this(aLinkType, aText, aDescription, aTargetFrame, aTextMark)
        {
            // The shorter constructors leave the hint null. Only this one and the longer one below
            // set it.
            FHint = aHint;
        }

        /// <summary>
        /// Creates a new instance of THyperLink.
        /// </summary>
        /// <param name="aLinkType">Link type.</param>
        /// <param name="aText">Link Text.</param>
        /// <param name="aBaseUrl">Link Base URL.</param>
        /// <param name="aDescription">Link description.</param>
        /// <param name="aTargetFrame">Link Target frame.</param>
        /// <param name="aTextMark">Link text mark</param>
        /// <param name="aHint">Hint of the hyperlink</param>
        public THyperLink(THyperLinkType aLinkType, string aText, string aBaseUrl, string aDescription, string aTargetFrame, string aTextMark, string aHint)
            : this(aLinkType, aText, aDescription, aTargetFrame, aTextMark, aHint)
        {
            FBaseUrl = aBaseUrl;
        }


        /// <summary>
        /// Creates a new instance of THyperLink.
        /// </summary>
        /// <param name="aUrl">Url.</param>
        /// <param name="aDescription">Link description.</param>
        /// <param name="aTargetFrame">Link Target frame.</param>
        /// <param name="aHint">Hint of the hyperlint</param>
        public THyperLink(string aUrl, string aDescription, string aTargetFrame, string aHint)
            : this(THyperLinkType.Url, "", aDescription, aTargetFrame, "", aHint)
        {
            // The URL is split at the first '#', not the last: "ab#cd#ef" gives Text "ab" and
            // TextMark "cd#ef". A null URL throws here.
            int lastPos = aUrl.IndexOf('#');

            if (lastPos < 0)
            {
                // With no '#', the whole string is the target. TextMark keeps the empty string
                // passed to the chained constructor.
                Text = aUrl;
            }
            else
            {
                Text = aUrl.Substring(0, lastPos);
                // A trailing '#' leaves TextMark empty, and a leading '#' leaves Text empty.
                TextMark =  aUrl.Substring(lastPos+1);
            }
        }

        /// <summary>
        /// Returns the type of link that this THyperLink instance represents.
        /// </summary>
        public THyperLinkType LinkType
        {
            get { return FLinkType; }
            set { FLinkType = value; }
        }

        /// <summary>
        /// The Url or pathname of the page that contains the target of the hyperlink.
        /// </summary>
        public string Text
        {
            get { return FText; }
            set { FText = value; }
        }

        /// <summary>
        /// The base Url where all links defined by "Text" resolve.
        /// </summary>
        public string BaseUrl
        {
            get { return FBaseUrl; }
            set { FBaseUrl = value; }
        }

        /// <summary>
        /// Returns the full URL of the text ("BaseUrl" + "Text")
        /// </summary>
        public string FullUrl
        {
            get
            {
                // This is computed on every read, so it always reflects the current BaseUrl and
                // Text. Nothing is cached.
                return FlxUtils.JoinHyperlinks(BaseUrl, Text);
            }
        }

        /// <summary>
        /// Returns the long form description that is provided in accordance with MS Office Accessibility 
        /// feature requirements.
        /// </summary>
        public string Description
        {
            get { return FDescription; }
            set { FDescription = value; }
        }

        /// <summary>
        /// The name of the frame that will display the object specified in the other properties.
        /// </summary>
        public string TargetFrame
        {
            get { return FTargetFrame; }
            set { FTargetFrame = value; }
        }

        /// <summary>
        /// Returns or sets the bookmark name, QueryString, or relative pathname of the hyperlink. 
        /// </summary>
        public string TextMark
        {
            get { return FTextMark; }
            set { FTextMark = value; }
        }

        /// <summary>
        /// Returns the ScreenTip message displayed when a mouse pauses over the object
        /// </summary>
        public string Hint
        {
            get { return FHint; }
            set { FHint = value; }
        }

        public override string ToString()
        {
            // A null Text or Description concatenates as empty text, so this does not throw.
            return "Hyperlink: " + Text + " anchor " + Description;
        }

        /// <summary>
        /// Returns a copy of this instance.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public object Clone()
        {
            // A shallow copy is enough because every field is a string or the link-type enum.
            // Setting a property on the copy never changes the original.
            return MemberwiseClone();
        }

    }
}
