using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Data.Common;

using FlexCel.Core;

namespace FlexCel.Core
{
    #region FlexCelImgExport
    /// <summary>
    /// Contains configuration options for changing the behavior of the library.
    /// <seealso cref="GraphicFramework"/>
    /// <seealso cref="FlexCelGraphicFramework"/>
    /// </summary>
    static public class FlexCelConfig
    {
        /// <summary>
        /// Global, static settings shared by every workbook in the process. Changing them affects
        /// all later operations.
        /// </summary>
        static private FlexCelGraphicFramework FGraphicFramework = FlexCelGraphicFramework.GdiPlus;

        /// <summary>
        /// Gets or sets how images are drawn.
        /// </summary>
        static public FlexCelGraphicFramework GraphicFramework
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            get
            {
                return FGraphicFramework;
            }
            set
            {
                FGraphicFramework = value;
            }
        }

        static private bool FForcePdfFontsFromDisk;
		/// <summary>
        /// If true, fonts will be read from disk on every paint operation. Does not apply to FlexCelReport.NET.
		/// </summary>
        /// <remarks>
		/// If false (default), fonts will be loaded from disk only if they are referenced in a PDF document or in a report template,
		/// which is probably ok, so don't change this value from false unless you need to pre-load fonts and measure strings using GDI+ after pdf is created.
		/// </remarks>
        static public bool ForcePdfFontsFromDisk
        {
            get { return FForcePdfFontsFromDisk; }
            set { FForcePdfFontsFromDisk = value; }
        }

        
		 /// <summary>
		 /// Default cache size; values set here are stored without any check.
		 /// </summary>
		 static int FMaxFontsToCache = 1025;
		 /// <summary>
		/// Maximum number of fonts to keep on the font Manager.
		/// </summary>
		 static public int MaxFontsToCache
		{
			get { return FMaxFontsToCache; }
			set { FMaxFontsToCache = value; }
		}

        /// <summary>
        /// Resolution used when rendering images.
        /// </summary>
        static public double DpiForImages
        {
            // These properties forward to shared FlxConsts fields, so the setting is global rather
            // than per instance.
            get { return FlxConsts.DpiForImages; }
            set { FlxConsts.DpiForImages = value; }
        }

        /// <summary>
        /// Resolution used when reading images.
        /// </summary>
        static public double DpiForReadingImages
        {
            get { return FlxConsts.DpiForReadingImages; }
            set { FlxConsts.DpiForReadingImages = value; }
        }

        /// <summary>
        /// Compression level used when saving xlsx files.
        /// </summary>
        static public CompressionLevel XlsxCompressionLevel
        {
            get { return FlxConsts.XlsxCompressionLevel; }
            set { FlxConsts.XlsxCompressionLevel = value; }
        }

        /// <summary>
        /// Compression level used for png images inside pdf files.
        /// </summary>
        static public CompressionLevel PdfPngCompressionLevel
        {
            get { return FlxConsts.PdfPngCompressionLevel; }
            set { FlxConsts.PdfPngCompressionLevel = value; }
        }

        /// <summary>
        /// Starts at 0 unless set, since there is no initializer.
        /// </summary>
        static int FMaxLambdaRecursion;
        /// <summary>
        /// Maximum recursion depth allowed when evaluating lambda functions.
        /// </summary>
        static public int MaxLambdaRecursion
        {
            get { return FMaxLambdaRecursion; }
            set { FMaxLambdaRecursion = value; }
        }

        static bool FLocalizedTEXTFunction;
        /// <summary>
        /// Sets if the TEXT function uses localized format strings.
        /// </summary>
        static public bool LocalizedTEXTFunction
        {
            get { return FLocalizedTEXTFunction; }
            set { FLocalizedTEXTFunction = value; }
        }
	}

    #endregion

	#region OnSheetNameEventArgs
	/// <summary>
	/// Arguments passed on the ProcessSheetName Event. Can be used to prettify the sheet name before it gets to the report.
	/// </summary>
	public class OnSheetNameEventArgs: System.EventArgs
    {
        /// <summary>
        /// The workbook is referenced here, not owned.
        /// </summary>
        [Borrower]
        private readonly ExcelFile FWorkbook;
        private readonly int FActiveSheet;
        private string FSheetName;

        /// <summary>
        /// Creates a new OnSheetNameEventArgs object.
        /// </summary>
        /// <param name="aWorkbook">Excel File containing this sheet.</param>
        /// <param name="aActiveSheet">Number of the relevant sheet.</param>
        /// <param name="aSheetName">Actual name of the sheet.</param>
        public OnSheetNameEventArgs(ExcelFile aWorkbook, int aActiveSheet, string aSheetName)
		{
			FWorkbook = aWorkbook;
			FActiveSheet = aActiveSheet;
			FSheetName = aSheetName;
		}

		/// <summary>
		/// Excel File containing this sheet.
		/// </summary>
        public ExcelFile Workbook {get {return FWorkbook;}}

		/// <summary>
		/// Number of the relevant sheet.
		/// </summary>
		public int ActiveSheet {get {return FActiveSheet;}}

		/// <summary>
		/// Actual name of the sheet. Can be modified to the desired output.
		/// </summary>
		public string SheetName {get {return FSheetName;} set {FSheetName = value;}}
	}
	#endregion

	#region THtmlFixes
	/// <summary>
	/// Special instructions that need to be supplied when generating output for specific browsers or mail readers.
	/// Note that Microsoft Outlook 2007 Beta and Final have two different HTML Engines.
	/// The first uses Word to generate mail, and needs special instructions.
	/// The second one is a general HTML Rendering engine that also requires special instructions that differ from
	/// both those used in the first engine and those ones used for a regular IE6/7 browser.
	/// </summary>
	public struct THtmlFixes
	{
        private bool FIe6TransparentPngSupport;
		/// <summary>
		/// Sets if FlexCel should generate support code to allow IE6 to show transparent portions of the image correctly.
		/// </summary>
		public bool IE6TransparentPngSupport{get {return FIe6TransparentPngSupport;} set {FIe6TransparentPngSupport = value;}}

        private bool FOutlook2007CssSupport;
		/// <summary>
		/// Avoids creating css classes since Outlook 2007 does not support them.
		/// </summary>
		public bool Outlook2007CssSupport{get {return FOutlook2007CssSupport;} set {FOutlook2007CssSupport = value;}}

        private bool FWordWrapSupport;
		/// <summary>
		/// Outputs additional markup that enables proper word wrapping on Microsoft Outlook if the cell contains text with more than one consecutive space.
		/// </summary>
		public bool WordWrapSupport {get {return FWordWrapSupport;} set {FWordWrapSupport = value;}}

		#region Equals and HashCode
        /// <summary>
        /// For internal use.
        /// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is THtmlFixes)) return false;

			// Equality compares the three flags, through the == operator.
			return (THtmlFixes)obj == this;
		}

        /// <summary>
        /// For internal use.
        /// </summary>
		public static bool operator==(THtmlFixes b1, THtmlFixes b2)
		{
			return b1.FIe6TransparentPngSupport == b2.FIe6TransparentPngSupport
				&& b1.FOutlook2007CssSupport == b2.FOutlook2007CssSupport
				&& b1.FWordWrapSupport == b2.FWordWrapSupport;
		}

        /// <summary>
        /// For internal use.
        /// </summary>
		public static bool operator!=(THtmlFixes b1, THtmlFixes b2)
		{
			return !(b1 == b2);
		}

        /// <summary>
        /// For internal use.
        /// </summary>
		public override int GetHashCode()
		{
			// The hash combines the same three flags that == compares, so equal values hash the
			// same.
			return HashCoder.GetHash(FIe6TransparentPngSupport.GetHashCode(),
				FOutlook2007CssSupport.GetHashCode(),
				FWordWrapSupport.GetHashCode());
		}
		#endregion
	}
	#endregion

	#region HtmlBulletInfo
	/// <summary>
	/// for internal use
	/// </summary>
	internal struct THtmlBulletInfo
	{
		public int Position;
		public THtmlBulletType BulletType;
		public int LocalIndent;

		public THtmlBulletInfo(int aPosition, THtmlBulletType aBulletType, int aLocalIndent)
		{
			Position = aPosition;
			BulletType = aBulletType;
			LocalIndent = aLocalIndent;
		}

    }

    // for internal use
    internal sealed class THtmlBulletInfoList: List<THtmlBulletInfo>
    {
		public THtmlBulletInfoList(): base()
		{
		}

        /// <summary>
        /// The indent grows by 27 for each nesting level, plus the last bullet's own indent. For
        /// example, two levels with a last LocalIndent of 10 give 10 + 54 = 64. An empty list gives
        /// 0.
        /// </summary>
        public int Indent
        {
            get
            {
                if (Count > 0)
                {
                    THtmlBulletInfo hbi = this[Count - 1];
					return hbi.LocalIndent + 27 * Count;
                }
                return 0;
            }
        }
    }

    internal sealed class TPositionTags: List<THtmlTag>
    {
        public TPositionTags() : base()
        {
        }

        internal THtmlTag[] ConvertToArray()
        {
            return this.ToArray();
        }

        /// <summary>
        /// These record what kind of tag was added last, for the code that consumes this list.
        /// </summary>
        internal bool LastIsBlock;
        internal bool LastIsParagraph;
	}


	#endregion

	#region HtmlFontEventArgs
	/// <summary>
	/// Arguments passed on the HtmlFont Event. This event occurs before the value is used in style css, so you can set the FontFamily property and it will be used in the output file.
	/// </summary>
	public class HtmlFontEventArgs: EventArgs
    {
        /// <summary>
        /// The workbook and font are references owned by the caller.
        /// </summary>
        [Borrower]
        private readonly ExcelFile FWorkbook;
        [Borrower]
        private readonly TFlxFont FCellFont;
        /// <summary>
        /// The family can be replaced by event handlers; null means the default family is used.
        /// </summary>
        private string FFontFamily;

		/// <summary>
        /// Creates a new HtmlFontEventArgs object.
        /// </summary>
        public HtmlFontEventArgs(ExcelFile aWorkbook, TFlxFont aCellFont, string aFontFamily)
		{
			FWorkbook = aWorkbook;
			FCellFont = aCellFont;
			FFontFamily = aFontFamily;
		}

		/// <summary>
		/// Excel File containing this sheet.
		/// </summary>
		public ExcelFile Workbook {get {return FWorkbook;}}

		/// <summary>
		/// How excel is using this font.
		/// </summary>
		public TFlxFont CellFont {get {return FCellFont;}}

        /// <summary>
        /// The family of the font. If null, a default will be used. Set it to another value to change the default.
        /// </summary>
        public string FontFamily { get { return FFontFamily; } set { FFontFamily = value; } }

    }
	#endregion



}
