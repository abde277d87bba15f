using System;
using System.CodeDom.Compiler;

namespace FlexCel.Core
{
	/// <summary>
	/// Internal. It may be changed or removed in future versions.
	/// </summary>
    public class TXlsTooManyPageBreaksError : TFlexCelErrorInfo
    {
        /// <summary>
        /// Null when the error does not come from a named workbook, so listeners must handle a
        /// missing file name.
        /// </summary>
        private readonly string FFileName;
        /// <summary>
        /// Creates a new TXlsTooManyPageBreaksError class.
        /// </summary>
        /// <param name="aMessage">Error Message</param>
        /// <param name="aFileName">Workbook that generated the error. Null if none.</param>
        public TXlsTooManyPageBreaksError(string aMessage, string aFileName)
            : base(FlexCelError.XlsTooManyPageBreaks, aMessage)
        {
            // The file name is stored as given and never checked, so null or an empty string
            // passes through unchanged.
            FFileName = aFileName;
        }

        /// <summary>
        ///Workbook that generated the error.
        /// </summary>
        public string FileName
        {
            get
            {
                return FFileName;
            }
        }
    }

	/// <summary>
	/// Internal. It may be changed or removed in future versions.
	/// </summary>
    public class TRecoveryInvalidNameError : TFlexCelErrorInfo
    {
        /// <summary>
        /// The three fields are fixed at construction and read-only, so one record describes a
        /// single failed name and cannot be reused for another.
        /// </summary>
        private readonly string FFileName;
        /// <summary>
        /// The index is stored as received and never range-checked here, so it is only meaningful
        /// against the names of the workbook in FileName.
        /// </summary>
        private readonly int FNameIndex;
        /// <summary>
        /// This keeps only the message text of the underlying exception, not the exception itself,
        /// so its type and inner exceptions are not available to listeners.
        /// </summary>
        private readonly string FExceptionMsg;
        /// <summary>
        /// Creates a new TRecoveryInvalidNameError class.
        /// </summary>
        /// <param name="aMessage">Error Message</param>
        /// <param name="aFileName">Workbook that generated the error. Null if none.</param>
        /// <param name="aNameIndex">Index of the name with invalid formula tokens.</param>
        /// <param name="aExceptionMsg">Original exception message.</param>
        public TRecoveryInvalidNameError(string aMessage, string aFileName, int aNameIndex, string aExceptionMsg)
            : base(FlexCelError.RecoveryInvalidName, aMessage)
        {
            FFileName = aFileName;
            FNameIndex = aNameIndex;
            FExceptionMsg = aExceptionMsg;
        }

        /// <summary>
        /// Workbook that generated the error.
        /// </summary>
        public string FileName
        {
            get
            {
                return FFileName;
            }
        }

        /// <summary>
        /// Index in the NAMES workbook vector with invalid formula tokens.
        /// </summary>
        public int NameIndex
        {
            get
            {
                return FNameIndex;
            }
        }

        /// <summary>
        /// Original exception message that generated this error.
        /// </summary>
        public string ExceptionMsg
        {
            get
            {
                return FExceptionMsg;
            }
        }
    }

	/// <summary>
	/// Internal. It may be changed or removed in future versions.
	/// </summary>
    public class TRecoveryInvalidFormulaTokens : TFlexCelErrorInfo
    {
        /// <summary>
        /// Null when the workbook has no file name, as with the other recovery errors.
        /// </summary>
        private readonly string FFileName;
        /// <summary>
        /// Creates a new TRecoveryInvalidFormulaTokens class.
        /// </summary>
        /// <param name="aMessage">Error Message</param>
        /// <param name="aFileName">Workbook that generated the error. Null if none.</param>
        public TRecoveryInvalidFormulaTokens(string aMessage, string aFileName)
            : base(FlexCelError.RecoveryInvalidFormulaTokens, aMessage)
        {
            FFileName = aFileName;
        }

        /// <summary>
        ///Workbook that generated the error.
        /// </summary>
        public string FileName
        {
            get
            {
                return FFileName;
            }
        }
    }

	/// <summary>
	/// Internal. It may be changed or removed in future versions.
	/// </summary>
    public class TRecoveryInvalidFormat : TFlexCelErrorInfo
    {
        /// <summary>
        /// Null when there is no file name; the invalid format sits in its own field so the message
        /// text need not be parsed.
        /// </summary>
        private readonly string FFileName;
        private readonly string FInvalidFormat;
        /// <summary>
        /// Creates a new TRecoveryInvalidFormat class.
        /// </summary>
        /// <param name="aMessage">Error Message</param>
        /// <param name="aFileName">Workbook that generated the error. Null if none.</param>
        /// <param name="aInvalidFormat">The invalid format.</param>
        public TRecoveryInvalidFormat(string aMessage, string aFileName, string aInvalidFormat)
            : base(FlexCelError.RecoveryInvalidFormat, aMessage)
        {
            FFileName = aFileName;
            // The offending format string is kept exactly as read, so listeners can log or replace
            // it.
            FInvalidFormat = aInvalidFormat;
        }

        /// <summary>
        ///Workbook that generated the error.
        /// </summary>
        public string FileName
        {
            get
            {
                return FFileName;
            }
        }

        /// <summary>
        /// The invalid format.
        /// </summary>
        public string InvalidFormat
        {
            get
            {
                return FInvalidFormat;
            }
        }
    }

	/// <summary>
	/// Internal. It may be changed or removed in future versions.
	/// </summary>
    public class TRenderMetafileError : TFlexCelErrorInfo
    {
        /// <summary>
        /// Creates a new TRenderMetafileError class.
        /// </summary>
        /// <param name="aMessage">Error Message</param>
        public TRenderMetafileError(string aMessage)
            : base(FlexCelError.RenderMetafile, aMessage)
        {
        }
    }

    /// <summary>
    /// Internal. It may be changed or removed in future versions.
    /// It is raised when a corrupt image is found in a Spreadsheet.
    /// </summary>
    public class TRenderCorruptImageError : TFlexCelErrorInfo
    {
        /// <summary>
        /// Creates a new TRenderCorruptImageError class.
        /// </summary>
        /// <param name="aMessage">Error Message</param>
        public TRenderCorruptImageError(string aMessage)
            : base(FlexCelError.RenderCorruptImage, aMessage)
        {
        }
    }

    /// <summary>
    /// Internal. It may be changed or removed in future versions.
    /// It is raised when there is a problem while trying to draw an image. 
    /// </summary>
    public class TRenderErrorDrawingImageError : TFlexCelErrorInfo
    {
        /// <summary>
        /// Creates a new TRenderErrorDrawingImageError class.
        /// </summary>
        /// <param name="aMessage">Error Message</param>
        public TRenderErrorDrawingImageError(string aMessage)
            : base(FlexCelError.RenderErrorDrawingImage, aMessage)
        {
        }
    }

    /// <summary>
    /// Internal. It may be changed or removed in future versions.
    /// It is raised when a generic error was produced during pdf generation.
    /// </summary>
    public class TRenderGenericPreviewError : TFlexCelErrorInfo
    {
        /// <summary>
        /// Stored as plain text rather than as an exception, so the record keeps no reference to
        /// the failing objects.
        /// </summary>
        private readonly string FStackTrace;
        /// <summary>
        /// Creates a new TRenderGenericPreviewError class.
        /// </summary>
        /// <param name="aMessage">Error Message</param>
        /// <param name="aStackTrace">StackTrace.</param>
        public TRenderGenericPreviewError(string aMessage, string aStackTrace)
            : base(FlexCelError.RenderGenericPreview, aMessage)
        {
            // The stack trace is stored as given, and null passes through unchanged.
            FStackTrace = aStackTrace;
        }

        /// <summary>
        /// StackTrace.
        /// </summary>
        public string StackTrace
        {
            get
            {
                return FStackTrace;
            }
        }
    }

    /// <summary>
    /// Internal. It may be changed or removed in future versions.
    /// It is raised when a corrupt font is found in the FlexCel.Fonts folder. It won't be raised when the corrupt font
    /// is explicitly set in a pdf file, only when looking for a suitable replacement.
    /// </summary>
    public class TPdfCorruptFontInFontFolderError : TFlexCelErrorInfo
    {
        /// <summary>
        /// This holds the path of the corrupt font file found in the font folder, not a workbook
        /// name, unlike FileName in the recovery errors.
        /// </summary>
        private readonly string FFileName;
        /// <summary>
        /// Creates a new TPdfCorruptFontInFontFolderError class.
        /// </summary>
        /// <param name="aMessage">Error Message</param>
        /// <param name="aFileName">Name of the corrupt file found.</param>
        public TPdfCorruptFontInFontFolderError(string aMessage, string aFileName)
            : base(FlexCelError.PdfCorruptFontInFontFolder, aMessage)
        {
            FFileName = aFileName;
        }

        /// <summary>
        /// Name of the file that contains the corrupt font.
        /// </summary>
        public string FileName
        {
            get
            {
                return FFileName;
            }
        }
    }

    /// <summary>
    /// Internal. It may be changed or removed in future versions.
    /// It is raised when a font can't be embedded in a Pdf document due to the font vendor.
    /// </summary>
    public class TPdfFontLicenseDoesntAllowEmbeddingError : TFlexCelErrorInfo
    {
        /// <summary>
        /// Holds the name of the font that was refused for embedding, not a file path, so it cannot
        /// be used to locate the font on disk.
        /// </summary>
        private readonly string FFontName;
        /// <summary>
        /// Creates a new TPdfFontLicenseDoesntAllowEmbeddingError class.
        /// </summary>
        /// <param name="aMessage">Error Message</param>
        /// <param name="aFontName">Name of the font that can't be embedded.</param>
        public TPdfFontLicenseDoesntAllowEmbeddingError(string aMessage, string aFontName)
            : base(FlexCelError.PdfFontLicenseDoesntAllowEmbedding, aMessage)
        {
            FFontName = aFontName;
        }

        /// <summary>
        /// Name of the font that can't be embedded.
        /// </summary>
        public string FontName
        {
            get
            {
                return FFontName;
            }
        }
    }

	/// <summary>
	/// Internal. It may be changed or removed in future versions.
	/// </summary>
    public class THtmlSaveSharingViolationError : TFlexCelErrorInfo
    {
        /// <summary>
        /// Null when the workbook has no file name; it names the workbook being saved, not the file
        /// whose access failed.
        /// </summary>
        private readonly string FFileName;
        /// <summary>
        /// Creates a new THtmlSaveSharingViolationError class.
        /// </summary>
        /// <param name="aMessage">Error Message</param>
        /// <param name="aFileName">Workbook that generated the error. Null if none.</param>
        public THtmlSaveSharingViolationError(string aMessage, string aFileName)
            : base(FlexCelError.HtmlSaveSharingViolation, aMessage)
        {
            FFileName = aFileName;
        }

        /// <summary>
        ///Workbook that generated the error.
        /// </summary>
        public string FileName
        {
            get
            {
                return FFileName;
            }
        }

    }

    
    /// <summary>
    /// Internal. It may be changed or removed in future versions.
    /// </summary>
    public class TMalformedUrlError : TFlexCelErrorInfo
    {
        /// <summary>
        /// Kept exactly as found in the workbook, so it may not parse as a valid Uri.
        /// </summary>
        private readonly string FUrl;

        /// <summary>
        /// Creates a new TMalformedUrlError class.
        /// </summary>
        /// <param name="aMessage">Error Message</param>
        /// <param name="aUrl">Malformed Url</param>
        public TMalformedUrlError(string aMessage, string aUrl)
            : base(FlexCelError.MalformedUrl, aMessage)
        {
            FUrl = aUrl;
        }

        /// <summary>
        /// Malformed Url found in a workbook.
        /// </summary>
        public string Url
        {
            get
            {
                return FUrl;
            }
        }
    }
}
