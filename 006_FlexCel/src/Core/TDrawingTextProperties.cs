using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
namespace FlexCel.Core
{
	/// <summary>
	/// All properties for a run. A Color or style for the text.
	/// </summary>
	public struct TDrawingTextProperties : IComparable
	{
		/// <summary>
		/// How this text is filled.
		/// </summary>
		private readonly TFillStyle FFill;
		/// <summary>
		/// Line of the outside of the text.
		/// </summary>
		private readonly TLineStyle FLine;

		/// <summary>
		/// Effects applied to this text, like shadow or glow.
		/// </summary>
		private readonly TEffectProperties FEffects;

		/// <summary>
		/// The background color of the run.
		/// </summary>
		[ShouldBeReadOnly]
		private TDrawingColor? FHighlight;

		/// <summary>
		/// Underline of this text. Specially important is the underline fill.
		/// </summary>
		private readonly TDrawingUnderline FUnderline;

		/// <summary>
		/// Fonts for latin text.
		/// </summary>
		[ShouldBeReadOnly]
		private TThemeTextFont? FLatin;

		/// <summary>
		/// Fonts for East asian text.
		/// </summary>
		[ShouldBeReadOnly]
		private TThemeTextFont? FEastAsian;

		/// <summary>
		/// Fonts for complex script text.
		/// </summary>
		[ShouldBeReadOnly]
		private TThemeTextFont? FComplexScript;

		/// <summary>
		/// Fonts for symbol text.
		/// </summary>
		[ShouldBeReadOnly]
		private TThemeTextFont? FSymbol;

		/// <summary>
		/// Link to go when clicking this text.
		/// </summary>
		private readonly TDrawingHyperlink FHyperlinkClick;

		/// <summary>
		/// Link to go when hovering over this text.
		/// </summary>
		private readonly TDrawingHyperlink FHyperlinkMouseOver;
		private readonly bool FRightToLeft;

		/// <summary>
		/// Rest of text attributes.
		/// </summary>
		private readonly TDrawingTextAttributes FAttributes;

		/// <summary>
		///  Initializes a new instance of the TDrawingTextProperties struct.
		/// </summary>
		/// <param name="aFill">Fill for the text.</param>
		/// <param name="aAttributes">Rest of text attributes.</param>
		public TDrawingTextProperties(TFillStyle aFill, TDrawingTextAttributes aAttributes)
		{
			// Every field except the fill and attributes starts null or false, as in Empty.
			FFill = aFill;
			FLine = null;
			FEffects = null;
			FHighlight = null;
			FUnderline = null;
			FLatin = null;
			FEastAsian = null;
			FComplexScript = null;
			FSymbol = null;
			FHyperlinkClick = null;
			FHyperlinkMouseOver = null;
			FRightToLeft = false;
			FAttributes = aAttributes;
		}

		/// <summary>
		///  Initializes a new instance of the TDrawingTextProperties struct.
		/// </summary>
		/// <param name="aFill">Fill for the text.</param>
		/// <param name="aLine">Outline of the text.</param>
		/// <param name="aEffects">Effects for the text.</param>
		/// <param name="aHighlight">Highlight for the text.</param>
		/// <param name="aUnderline">Underline for the text.</param>
		/// <param name="aLatin">Font to use for latin text.</param>
		/// <param name="aEastAssian">Font to use for East Asian text.</param>
		/// <param name="aComplexScript">Font to use for complex scripts text.</param>
		/// <param name="aSymbol">Font to use for symbols.</param>
		/// <param name="aHyperlinkClick">Link to go when clicking the text.</param>
		/// <param name="aHyperlinkMouseOver">Link to go when hovering over the text.</param>
		/// <param name="aRightToLeft">If text is right to left (arabic).</param>
		/// <param name="aAttributes">Rest of text attributes.</param>
		public TDrawingTextProperties(TFillStyle aFill, TLineStyle aLine, TEffectProperties aEffects, TDrawingColor? aHighlight, TDrawingUnderline aUnderline, TThemeTextFont? aLatin, TThemeTextFont? aEastAssian, TThemeTextFont? aComplexScript, TThemeTextFont? aSymbol, TDrawingHyperlink aHyperlinkClick, TDrawingHyperlink aHyperlinkMouseOver, bool aRightToLeft, TDrawingTextAttributes aAttributes)
		{
			FFill = aFill;
			FLine = aLine;
			FEffects = aEffects;
			FHighlight = aHighlight;
			FUnderline = aUnderline;
			FLatin = aLatin;
			FEastAsian = aEastAssian;
			FComplexScript = aComplexScript;
			FSymbol = aSymbol;
			FHyperlinkClick = aHyperlinkClick;
			FHyperlinkMouseOver = aHyperlinkMouseOver;
			FRightToLeft = aRightToLeft;
			FAttributes = aAttributes;
		}

		/// <summary>
		/// Empty text properties.
		/// </summary>
		private static readonly TDrawingTextProperties FEmpty = new TDrawingTextProperties();
		/// <summary>
		/// Empty text properties.
		/// </summary>
		public static TDrawingTextProperties Empty
		{
			get { return FEmpty; }
		}

		/// <summary>
        /// How this text is filled.
		/// </summary>
		public TFillStyle Fill
		{
			get { return FFill; }
		}

		/// <summary>
		/// Outline of the text.
		/// </summary>
		public TLineStyle Line
		{
			get { return FLine; }
		}

		/// <summary>
		/// Effects for the text.
		/// </summary>
		public TEffectProperties Effects
		{
			get { return FEffects; }
		}

		/// <summary>
		/// Background color of the run.
		/// </summary>
		public TDrawingColor? Highlight
		{
			get { return FHighlight; }
		}

		/// <summary>
		/// Underline for this text.
		/// </summary>
		public TDrawingUnderline Underline
		{
			get { return FUnderline; }
		}

		/// <summary>
		/// Fonts for latin text.
		/// </summary>
		public TThemeTextFont? Latin
		{
			get { return FLatin; }
		}

		/// <summary>
		/// Fonts for East asian text.
		/// </summary>
		public TThemeTextFont? EastAsian
		{
			get { return FEastAsian; }
		}

		/// <summary>
		/// Fonts for complex script text.
		/// </summary>
		public TThemeTextFont? ComplexScript
		{
			get { return FComplexScript; }
		}

		/// <summary>
		/// Fonts for symbol text.
		/// </summary>
		public TThemeTextFont? Symbol
		{
			get { return FSymbol; }
		}

		/// <summary>
		/// Link to go when clicking this text.
		/// </summary>
		public TDrawingHyperlink HyperlinkClick
		{
			get { return FHyperlinkClick; }
		}

		/// <summary>
		/// Link to go when hovering over this text.
		/// </summary>
		public TDrawingHyperlink HyperlinkMouseOver
		{
			get { return FHyperlinkMouseOver; }
		}

		/// <summary>
		/// If text is right to left (arabic).
		/// </summary>
		public bool RightToLeft
		{
			get { return FRightToLeft; }
		}

		/// <summary>
		/// Rest of text attributes.
		/// </summary>
		public TDrawingTextAttributes Attributes
		{
			get { return FAttributes; }
		}

		#region Comparer
		/// <summary>
		/// Compare two structs.
		/// </summary>
		/// <param name="obj">Object to compare to.</param>
		/// <returns>-1 0 or 1.</returns>
		public int CompareTo(object obj)
		{
			// Any other type, including null, sorts before this value. Equals relies on this to
			// return false.
			if (!(obj is TDrawingTextProperties)) return -1;
			TDrawingTextProperties o = (TDrawingTextProperties)obj;

			// Fields are compared in declaration order and the first difference decides.
			// Reordering these steps changes sort order, but not equality.
			int result = FlxUtils.CompareObjects(FFill, o.FFill);
			if (result != 0) return result;

			result = FlxUtils.CompareObjects(FLine, o.FLine);
			if (result != 0) return result;

			result = FlxUtils.CompareObjects(FEffects, o.FEffects);
			if (result != 0) return result;

			result = FlxUtils.CompareObjects(FHighlight, o.FHighlight);
			if (result != 0) return result;

			result = FlxUtils.CompareObjects(FUnderline, o.FUnderline);
			if (result != 0) return result;

			result = FlxUtils.CompareObjects(FLatin, o.FLatin);
			if (result != 0) return result;

			result = FlxUtils.CompareObjects(FEastAsian, o.FEastAsian);
			if (result != 0) return result;

			result = FlxUtils.CompareObjects(FComplexScript, o.FComplexScript);
			if (result != 0) return result;

			result = FlxUtils.CompareObjects(FSymbol, o.FSymbol);
			if (result != 0) return result;

			result = FlxUtils.CompareObjects(FHyperlinkClick, o.FHyperlinkClick);
			if (result != 0) return result;

			result = FlxUtils.CompareObjects(FHyperlinkMouseOver, o.FHyperlinkMouseOver);
			if (result != 0) return result;

			// Booleans sort false before true.
			result = FlxUtils.CompareObjects(FRightToLeft, o.FRightToLeft);
			if (result != 0) return result;

			result = FlxUtils.CompareObjects(FAttributes, o.FAttributes);
			if (result != 0) return result;

			return 0;
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>Hashcode.</returns>
		public override int GetHashCode()
		{
			// Only the fill goes into the hash. This stays consistent with equality because values
			// that compare equal always have equal fills, but values that differ only in other
			// fields all share a bucket.
			return HashCoder.GetHashObj
				(
				FFill);
		}

		/// <summary>
		///  Determines whether the specified Object is equal to this instance.
		/// </summary>
		/// <param name="obj">He Object to compare to this instance.</param>
		/// <returns>True if the objects are equal</returns>
		public override bool Equals(object obj)
		{
			if (!(obj is TDrawingTextProperties)) return false;
			// Equality is defined through CompareTo, so every field takes part even though the
			// hash uses only the fill.
			return ((TDrawingTextProperties)obj) == this;
		}

		/// <summary>
		/// Comparer operator.
		/// </summary>
		/// <param name="o1">An objecte to compare.</param>
		/// <param name="o2">An objecte to compare.</param>
		/// <returns>True if the objects are equal.</returns>
		public static bool operator ==(TDrawingTextProperties o1, TDrawingTextProperties o2)
		{
			return o1.CompareTo(o2) == 0;
		}

		/// <summary>
		/// Comparer operator.
		/// </summary>
		/// <param name="o1">An objecte to compare.</param>
		/// <param name="o2">An objecte to compare.</param>
		/// <returns>True if the objects are not equal.</returns>
		public static bool operator !=(TDrawingTextProperties o1, TDrawingTextProperties o2)
		{
			return !(o1 == o2);
		}

		/// <summary>
		/// Comparer operator.
		/// </summary>
		/// <param name="o1">An objecte to compare.</param>
		/// <param name="o2">An objecte to compare.</param>
		/// <returns>True if o1 is less than o2.</returns>
		public static bool operator <(TDrawingTextProperties o1, TDrawingTextProperties o2)
		{
			return o1.CompareTo(o2) < 0;
		}

		/// <summary>
		/// Comparer operator.
		/// </summary>
		/// <param name="o1">An objecte to compare.</param>
		/// <param name="o2">An objecte to compare.</param>
		/// <returns>True if o1 is greater than o2.</returns>
		public static bool operator >(TDrawingTextProperties o1, TDrawingTextProperties o2)
		{
			return o1.CompareTo(o2) > 0;
		}
		#endregion

	}

	/// <summary>
	/// Attributes for a run.
	/// </summary>
	public struct TDrawingTextAttributes : IComparable
	{
		/// <summary>
		/// If East Asian typography applies to this run.
		/// </summary>
		[ShouldBeReadOnly]
		private bool? FKumimoji;

		/// <summary>
		/// Language for spell checking.
		/// </summary>
		private readonly string FLang;

		/// <summary>
		/// Alternate language, like language of original document that was translated.
		/// </summary>
		private readonly string FAltLang;

		/// <summary>
		/// Summary size in pt.
		/// </summary>
		[ShouldBeReadOnly]
		private int? FSize;

		/// <summary>
		/// If text is bold
		/// </summary>
		[ShouldBeReadOnly]
		private bool? FBold;

		/// <summary>
		/// If text is italic.
		/// </summary>
		[ShouldBeReadOnly]
		private bool? FItalic;

		/// <summary>
		/// Underline of the text.
		/// </summary>
		[ShouldBeReadOnly]
		private TDrawingUnderlineStyle? FUnderline;

		/// <summary>
		/// Strike of the text.
		/// </summary>
		[ShouldBeReadOnly]
		private TDrawingTextStrike? FStrike;

		/// <summary>
		/// Size over which this text will be "kerned".
		/// </summary>
		[ShouldBeReadOnly]
		private int? FKern;

		/// <summary>
		/// All caps, small caps or none.
		/// </summary>
		[ShouldBeReadOnly]
		private TDrawingTextCapitalization? FCapitalization;

		/// <summary>
		/// Spacing added between characters in this run.
		/// </summary>
		[ShouldBeReadOnly]
		private TDrawingCoordinate? FSpacing;

		/// <summary>
		/// If characters in this run are to be normalized height wise. That is, to always take at the most the same height for all numbers and especial characters.
		/// </summary>
		[ShouldBeReadOnly]
		private bool? FNormalizeH;

		/// <summary>
		/// Baseline of this text, this affects superscript or subscript.
		/// </summary>
		[ShouldBeReadOnly]
		private double? FBaseline;

		/// <summary>
		/// A hint to the application not to use proof checking for this run.
		/// </summary>
		[ShouldBeReadOnly]
		private bool? FNoProof;

		/// <summary>
		/// For SmartTags.
		/// </summary>
		private readonly bool FDirty;

		/// <summary>
		/// For SmartTags.
		/// </summary>
		private readonly bool FErr;

		/// <summary>
		/// For SmartTags.
		/// </summary>
		private readonly bool FSmartTagClean;

		/// <summary>
		/// For SmartTags.
		/// </summary>
		private readonly int FSmartTagId;

		/// <summary>
		/// Internal bookmark target for an internal link.
		/// </summary>
		private readonly string FBookmarkLinkTarget;


		/// <summary>
		///  Initializes a new instance of the TDrawingTextAttributes struct.
		/// </summary>
		/// <param name="aLang">Language for spell check.</param>
		/// <param name="aBaseline">Baseline. Positive for superscript, negative for subscript.</param>
		public TDrawingTextAttributes(
			string aLang,
			double? aBaseline)
		{
			// Only the language and baseline are given. Everything else is left at the same values
			// as Empty, so a call with null and null produces a value equal to Empty.
			FKumimoji = null;
			FLang = aLang;
			FAltLang = null;
			FSize = null;
			FBold = null;
			FItalic = null;
			FUnderline = null;
			FStrike = null;
			FKern = null;
			FCapitalization = null;
			FSpacing = null;
			FNormalizeH = null;
			FBaseline = aBaseline;
			FNoProof = null;
			FDirty = false;
			FErr = false;
			FSmartTagClean = false;
			FSmartTagId = 0;
			FBookmarkLinkTarget = null;
		}

		/// <summary>
		///  Initializes a new instance of the TDrawingTextAttributes struct.
		/// </summary>
		/// <param name="aKumimoji">Kumimoji.</param>
		/// <param name="aLang">Language for spell check.</param>
		/// <param name="aAltLang">Alt Language, like language of original doc that was translated.</param>
		/// <param name="aSize">Size, in points.</param>
		/// <param name="aBold">Bold. True, false or null for default.</param>
		/// <param name="aItalic">Italic. True, false or null for default.</param>
		/// <param name="aUnderline">Underline.</param>
		/// <param name="aStrike">Strike.</param>
		/// <param name="aKern">Kern.</param>
		/// <param name="aCapitalization">Capitalization.</param>
		/// <param name="aSpacing">Spacing between characters in this run.</param>
		/// <param name="aNormalizeH">If characters should be normalized height wise.</param>
		/// <param name="aBaseline">Baseline. Positive for superscript, negative for subscript, null for 0.</param>
		/// <param name="aNoProof">No proof.</param>
		/// <param name="aDirty">For Smart tags.</param>
		/// <param name="aErr">For Smart tags.</param>
		/// <param name="aSmartTagClean">For Smart tags.</param>
		/// <param name="aSmartTagId">For Smart tags.</param>
		/// <param name="aBookmarkLinkTarget">A hyperlink can target a bookmark in the file. The app needs to search for the bookmark and transform this to another control to target.</param>
		public TDrawingTextAttributes(
			bool? aKumimoji,
			string aLang,
			string aAltLang,
			int? aSize,
			bool? aBold,
			bool? aItalic,
			TDrawingUnderlineStyle? aUnderline,
			TDrawingTextStrike? aStrike,
			int? aKern,
			TDrawingTextCapitalization? aCapitalization,
			TDrawingCoordinate? aSpacing,
			bool? aNormalizeH,
			double? aBaseline,
			bool? aNoProof,
			bool aDirty,
			bool aErr,
			bool aSmartTagClean,
			int aSmartTagId,
			string aBookmarkLinkTarget
			)
		{
			FKumimoji = aKumimoji;
			FLang = aLang;
			FAltLang = aAltLang;
			FSize = aSize;
			FBold = aBold;
			FItalic = aItalic;
			FUnderline = aUnderline;
			FStrike = aStrike;
			FKern = aKern;
			FCapitalization = aCapitalization;
			FSpacing = aSpacing;
			FNormalizeH = aNormalizeH;
			FBaseline = aBaseline;
			FNoProof = aNoProof;
			FDirty = aDirty;
			FErr = aErr;
			FSmartTagClean = aSmartTagClean;
			FSmartTagId = aSmartTagId;
			FBookmarkLinkTarget = aBookmarkLinkTarget;
		}

		/// <summary>
		/// An empty instance.
		/// </summary>
		private static readonly TDrawingTextAttributes FEmpty = new TDrawingTextAttributes(null,null,null,null,null,null,null,null,null,null,null,null,null,null,false, false, false,0,null);
		/// <summary>
		/// Empty text properties.
		/// </summary>
		public static TDrawingTextAttributes Empty
		{
			get { return FEmpty; }
		}

		#region Properties
		/// <summary>
		/// Specifies whether East Asian typography shall be applied to this run, disabling any non East Asian typography such as Latin or Complex Script characters
		/// </summary>
		public bool? Kumimoji
		{
			get { return FKumimoji; }
		}

		/// <summary>
		/// Language for spell checking.
		/// </summary>
		public string Lang
		{
			get { return FLang; }
		}

		/// <summary>
		/// Alternate language, like language of original document that was translated.
		/// </summary>
		public string AltLang
		{
			get { return FAltLang; }
		}

		/// <summary>
		/// Size in pt.
		/// </summary>
		public int? Size
		{
			get { return FSize; }
		}

		/// <summary>
		/// If text is bold
		/// </summary>
		public bool? Bold
		{
			get { return FBold; }
		}

		/// <summary>
		/// If text is italic.
		/// </summary>
		public bool? Italic
		{
			get { return FItalic; }
		}

		/// <summary>
		/// Underline of the text.
		/// </summary>
		public TDrawingUnderlineStyle? Underline
		{
			get { return FUnderline; }
		}

		/// <summary>
		/// Strike of the text.
		/// </summary>
		public TDrawingTextStrike? Strike
		{
			get { return FStrike; }
		}

		/// <summary>
		/// Size over which this text will be "kerned".
		/// </summary>
		public int? Kern
		{
			get { return FKern; }
		}

		/// <summary>
		/// All caps, small caps or none.
		/// </summary>
		public TDrawingTextCapitalization? Capitalization
		{
			get { return FCapitalization; }
		}

		/// <summary>
		/// Spacing added between characters in this run.
		/// </summary>
		public TDrawingCoordinate? Spacing
		{
			get { return FSpacing; }
		}

		/// <summary>
		/// If characters in this run are to be normalized height wise. That is, to always take at the most the same height for all numbers and especial characters.
		/// </summary>
		public bool? NormalizeH
		{
			get { return FNormalizeH; }
		}

		/// <summary>
		/// Baseline of this text, this affects superscript or subscript.
		/// </summary>
		public double? Baseline
		{
			get { return FBaseline; }
		}

		/// <summary>
		/// A hint to the application not to use proof checking for this run.
		/// </summary>
		public bool? NoProof
		{
			get { return FNoProof; }
		}

		/// <summary>
		/// For SmartTags.
		/// </summary>
		public bool Dirty
		{
			get { return FDirty; }
		}

		/// <summary>
		/// For SmartTags.
		/// </summary>
		public bool Err
		{
			get { return FErr; }
		}

		/// <summary>
		/// For SmartTags.
		/// </summary>
		public bool SmartTagClean
		{
			get { return FSmartTagClean; }
		}

		/// <summary>
		/// For SmartTags.
		/// </summary>
		public int SmartTagId
		{
			get { return FSmartTagId; }
		}

		/// <summary>
		/// Internal bookmark target for an internal link.
		/// </summary>
		public string BookmarkLinkTarget
		{
			get { return FBookmarkLinkTarget; }
		}

		#endregion

		#region Comparer
		/// <summary>
		/// Compare two structs.
		/// </summary>
		/// <param name="obj">Object to compare to.</param>
		/// <returns>-1 0 or 1.</returns>
		public int CompareTo(object obj)
		{
			// Any other type, including null, sorts first and is never equal.
			if (!(obj is TDrawingTextAttributes)) return -1;
			TDrawingTextAttributes o = (TDrawingTextAttributes)obj;

			// Nullable.Compare puts null before any value, so an unset attribute sorts before one
			// explicitly set, even to false or zero.
			int result = Nullable.Compare(FKumimoji, o.FKumimoji);
			if (result != 0) return result;

			// Lang and AltLang use culture-sensitive comparison, while the bookmark target below
			// uses ordinal comparison. Changing either alters the ordering, and with culture rules
			// also which strings count as equal.
			result = string.Compare(FLang, o.FLang);
			if (result != 0) return result;

			result = string.Compare(FAltLang, o.FAltLang);
			if (result != 0) return result;

			result = Nullable.Compare(FSize, o.FSize);
			if (result != 0) return result;

			result = Nullable.Compare(FBold, o.FBold);
			if (result != 0) return result;

			result = Nullable.Compare(FItalic, o.FItalic);
			if (result != 0) return result;

			result = Nullable.Compare(FUnderline, o.FUnderline);
			if (result != 0) return result;

			result = Nullable.Compare(FStrike, o.FStrike);
			if (result != 0) return result;

			result = Nullable.Compare(FKern, o.FKern);
			if (result != 0) return result;

			result = Nullable.Compare(FCapitalization, o.FCapitalization);
			if (result != 0) return result;

			result = Nullable.Compare(FSpacing, o.FSpacing);
			if (result != 0) return result;

			result = Nullable.Compare(FNormalizeH, o.FNormalizeH);
			if (result != 0) return result;
			
			result = Nullable.Compare(FBaseline, o.FBaseline);
			if (result != 0) return result;

			result = Nullable.Compare(FNoProof, o.FNoProof);
			if (result != 0) return result;

			result = FDirty.CompareTo(o.FDirty);
			if (result != 0) return result;

			result = FErr.CompareTo(o.FErr);
			if (result != 0) return result;

			result = FSmartTagClean.CompareTo(o.FSmartTagClean);
			if (result != 0) return result;

			result = FSmartTagId.CompareTo(o.FSmartTagId);
			if (result != 0) return result;

			result = string.CompareOrdinal(FBookmarkLinkTarget, o.FBookmarkLinkTarget);
			if (result != 0) return result;

			return 0;
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>Hashcode.</returns>
		public override int GetHashCode()
		{
			// Every field that CompareTo checks is hashed, so equal attributes always hash alike.
			return HashCoder.GetHashObj(
				FKumimoji,
				FLang,
				FAltLang,
				FSize,
				FBold,
				FItalic,
				FUnderline,
				FStrike,
				FKern,
				FCapitalization,
				FSpacing,
				FNormalizeH,
				FBaseline,
				FNoProof,
				FDirty,
				FErr,
				FSmartTagClean,
				FSmartTagId,
				FBookmarkLinkTarget);
		}

		/// <summary>
		///  Determines whether the specified Object is equal to this instance.
		/// </summary>
		/// <param name="obj">He Object to compare to this instance.</param>
		/// <returns>True if the objects are equal</returns>
		public override bool Equals(object obj)
		{
			if (!(obj is TDrawingTextAttributes)) return false;
			return ((TDrawingTextAttributes)obj) == this;
		}

		/// <summary>
		/// Comparer operator.
		/// </summary>
		/// <param name="o1">An objecte to compare.</param>
		/// <param name="o2">An objecte to compare.</param>
		/// <returns>True if the objects are equal.</returns>
		public static bool operator ==(TDrawingTextAttributes o1, TDrawingTextAttributes o2)
		{
			return o1.CompareTo(o2) == 0;
		}

		/// <summary>
		/// Comparer operator.
		/// </summary>
		/// <param name="o1">An objecte to compare.</param>
		/// <param name="o2">An objecte to compare.</param>
		/// <returns>True if the objects are not equal.</returns>
		public static bool operator !=(TDrawingTextAttributes o1, TDrawingTextAttributes o2)
		{
			return !(o1 == o2);
		}

		/// <summary>
		/// Comparer operator.
		/// </summary>
		/// <param name="o1">An objecte to compare.</param>
		/// <param name="o2">An objecte to compare.</param>
		/// <returns>True if o1 is less than o2.</returns>
		public static bool operator <(TDrawingTextAttributes o1, TDrawingTextAttributes o2)
		{
			return o1.CompareTo(o2) < 0;
		}

		/// <summary>
		/// Comparer operator.
		/// </summary>
		/// <param name="o1">An objecte to compare.</param>
		/// <param name="o2">An objecte to compare.</param>
		/// <returns>True if o1 is greater than o2.</returns>
		public static bool operator >(TDrawingTextAttributes o1, TDrawingTextAttributes o2)
		{
			return o1.CompareTo(o2) > 0;
		}
		#endregion

		/// <summary>
		/// If this is an empty struct.
		/// </summary>
		/// <returns>True if is empty.</returns>
		public bool IsEmpty()
		{
			// True only when every field matches Empty. A single field set even to its
			// default-looking value, such as Bold = false, makes this false.
			return this == Empty;
		}
	}

	/// <summary>
	/// Underline of a text.
	/// </summary>
	public sealed class TDrawingUnderline : IComparable
	{
		/// <summary>
		/// A drawingML xml fragment that defines the line of the underline.
		/// </summary>
		internal readonly string xmlLine;

		/// <summary>
		/// A DrawingML xml fragment that defines the fill of the underline.
		/// </summary>
		internal readonly string xmlFill;

		/// <summary>
		///  Initializes a new instance of the TDrawingUnderline class.
		/// </summary>
		/// <param name="aXmlLine">A drawingML xml fragment that defines the line of the underline.</param>
		/// <param name="aXmlFill">A DrawingML xml fragment that defines the fill of the underline.</param>
		internal TDrawingUnderline(
			string aXmlLine,
			string aXmlFill)
		{
			xmlLine = aXmlLine;
			xmlFill = aXmlFill;
		}

		#region Comparer
		/// <summary>
		/// Compare two structs.
		/// </summary>
		/// <param name="obj">Object to compare to.</param>
        /// <returns>-1 0 or 1.</returns>
		public int CompareTo(object obj)
		{
			// Non-underline objects and null sort first and are never equal.
			TDrawingUnderline o = obj as TDrawingUnderline;
			if ((object)o == null) return -1;

			// Ordinal comparison of the raw xml fragments. Fragments that differ only in
			// formatting or attribute order count as different.
			int result = string.CompareOrdinal(xmlLine, o.xmlLine);
			if (result != 0) return result;

			result = string.CompareOrdinal(xmlFill, o.xmlFill);
			if (result != 0) return result;

			return 0;
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>Hashcode.</returns>
		public override int GetHashCode()
		{
			return HashCoder.GetHashObj
				(
				xmlLine, xmlFill);
		}

		/// <summary>
		///  Determines whether the specified Object is equal to this instance.
		/// </summary>
		/// <param name="obj">He Object to compare to this instance.</param>
		/// <returns>True if the objects are equal</returns>
		public override bool Equals(object obj)
		{
			// Equals(null) is false through the same -1 path.
			return CompareTo(obj) == 0;
		}

		/// <summary>
		/// Comparer operator.
		/// </summary>
		/// <param name="o1">An objecte to compare.</param>
		/// <param name="o2">An objecte to compare.</param>
		/// <returns>True if the objects are equal.</returns>
		public static bool operator ==(TDrawingUnderline o1, TDrawingUnderline o2)
		{
			// A null on the left equals only a null on the right. A null on the right is caught by
			// CompareTo returning -1.
			if ((object)o1 == null) return (object)o2 == null;
			return o1.CompareTo(o2) == 0;
		}

		/// <summary>
		/// Comparer operator.
		/// </summary>
		/// <param name="o1">An objecte to compare.</param>
		/// <param name="o2">An objecte to compare.</param>
		/// <returns>True if the objects are not equal.</returns>
		public static bool operator !=(TDrawingUnderline o1, TDrawingUnderline o2)
		{
			return !(o1 == o2);
		}
		#endregion
	}

    /// <summary>
    /// Drawing hyperlink.
    /// </summary>
    public sealed partial class TDrawingHyperlink : IComparable
    {
        /// <summary>
        /// These fields are mutable through the setters, and CompareTo and GetHashCode read them. A
        /// link changed after being used as a key will no longer be found by its hash.
        /// </summary>
        private string FUrl;
        private string FBaseUrl;
        private string FTargetFrame;
        private bool FAddToHistory;
        private bool FHighlightClick;
        private bool FEndsSounds;
        private string FHint;
        private string FAction;

        /// <summary>
        /// Initializes a new instance of the <see cref="TDrawingHyperlink"/> class.
        /// </summary>
        public TDrawingHyperlink()
        {
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="TDrawingHyperlink"/> class where there is no Base Url.
		/// </summary>
		/// <param name="aUrl">The url this hyperlink points at.</param>
		/// <param name="aTargetFrame">The Frame to link to.</param>
		/// <param name="aHint">Tooltip text for the URL.</param>
		/// <param name="aAction">The action to display for a hyperlink being processed within the same document.</param>
		/// <param name="aHighlightClick">If the link should be highlighted when clicked.</param>
		/// <param name="aAddToHistory">Determines if the link should be added to the history when visited.</param>
		/// <param name="aEndsSounds">Determines if sound should end before the linked resource is visited.</param>
		public TDrawingHyperlink(
            string aUrl,
            string aTargetFrame,
            string aHint,
            string aAction,
            bool aHighlightClick,
            bool aAddToHistory,
            bool aEndsSounds)
        {
            // BaseUrl is not set here and stays null.
            FUrl = aUrl;
            FTargetFrame = aTargetFrame;
            FHint = aHint;
            FAction = aAction;
            FHighlightClick = aHighlightClick;
            FAddToHistory = aAddToHistory;
            FEndsSounds = aEndsSounds;
        }

	    /// <summary>
	    /// Initializes a new instance of the <see cref="TDrawingHyperlink"/> class where there is a Base Url.
	    /// </summary>
	    /// <param name="aUrl">The url this hyperlink points at, it does not have to be the full Url.</param>
	    /// <param name="aBaseUrl">The base url that is combined with this object's Url.</param>
	    /// <param name="aTargetFrame">The Frame to link to.</param>
	    /// <param name="aHint">Tooltip text for the URL.</param>
	    /// <param name="aAction">The action to display for a hyperlink being processed within the same document.</param>
	    /// <param name="aHighlightClick">If the link should be highlighted when clicked.</param>
	    /// <param name="aAddToHistory">Determines if the link should be added to the history when visited.</param>
	    /// <param name="aEndsSounds">Determines if sound should end before the linked resource is visited.</param>
	    public TDrawingHyperlink(
		    string aUrl,
		    string aBaseUrl,
		    string aTargetFrame,
		    string aHint,
		    string aAction,
		    bool aHighlightClick,
		    bool aAddToHistory,
		    bool aEndsSounds)
	    {
		    FUrl = aUrl;
		    FBaseUrl = aBaseUrl;
		    FTargetFrame = aTargetFrame;
		    FHint = aHint;
		    FAction = aAction;
		    FHighlightClick = aHighlightClick;
		    FAddToHistory = aAddToHistory;
		    FEndsSounds = aEndsSounds;
	    }

		/// <summary>
		/// The url this hyperlink points at, it does not have to be the full Url.
		/// </summary>
		public string Url
        {
            get { return FUrl; }
            set { FUrl = value; }
        }

		/// <summary>
		/// The base url that is combined with this object's Url.
		/// </summary>
		public string BaseUrl
	    {
		    get { return FBaseUrl; }
		    set { FBaseUrl = value; }
	    }

	    /// <summary>
	    /// The url this hyperlink points at, this returns both the base url and the <see cref="Url"/>.
	    /// </summary>
	    public string FullUrl
	    {
		    // The join is delegated to FlxUtils. The stored Url and BaseUrl stay apart, and only
		    // this getter combines them.
		    get { return FlxUtils.JoinHyperlinks(BaseUrl, Url); }
	    }

		/// <summary>
		/// The Frame to link to.
		/// </summary>
		public string TargetFrame
        {
            get { return FTargetFrame; }
            set { FTargetFrame = value; }
        }

		/// <summary>
		/// Tooltip text for the URL.
		/// </summary>
		public string Hint
        {
            get { return FHint; }
            set { FHint = value; }
        }
		
		/// <summary>
		/// The action to display for a hyperlink being processed within the same document.
		/// </summary>
		public string Action
        {
            get { return FAction; }
            set { FAction = value; }
        }

		/// <summary>
		/// If the link should be highlighted when clicked.
		/// </summary>
		public bool HighlightClick
        {
            get { return FHighlightClick; }
            set { FHighlightClick = value; }
        }

		/// <summary>
		/// Determines if the link should be added to the history when visited.
		/// </summary>
		public bool AddToHistory
        {
            get { return FAddToHistory; }
            set { FAddToHistory = value; }
        }

		/// <summary>
		/// Determines if sound should end before the linked resource is visited.
		/// </summary>
		public bool EndsSounds
        {
            get { return FEndsSounds; }
            set { FEndsSounds = value; }
        }

		#region Comparer
		/// <summary>
		/// Compare two structs.
		/// </summary>
		/// <param name="obj">Object to compare to.</param>
		/// <returns>-1 0 or 1.</returns>
		public int CompareTo(object obj)
		{
			TDrawingHyperlink o = obj as TDrawingHyperlink;
			// Null and other types sort before any link.
			if ((object)o == null) return -1;

			// The url and base url are compared separately, so two links with the same FullUrl but
			// split differently are not equal.
			int result = string.Compare(FUrl, o.FUrl);
			if (result != 0) return result;

			result = string.Compare(FBaseUrl, o.FBaseUrl);
			if (result != 0) return result;

			result = string.Compare(FTargetFrame, o.FTargetFrame);
			if (result != 0) return result;

			result = string.Compare(FHint, o.FHint);
			if (result != 0) return result;

			result = string.Compare(FAction, o.FAction);
			if (result != 0) return result;

			result = FHighlightClick.CompareTo(o.FHighlightClick);
			if (result != 0) return result;

			result = FAddToHistory.CompareTo(o.FAddToHistory);
			if (result != 0) return result;

			result = FEndsSounds.CompareTo(o.FEndsSounds);
			if (result != 0) return result;

			return 0;
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>Hashcode.</returns>
		public override int GetHashCode()
		{
			// The hash covers the same eight fields that CompareTo checks, keeping equal links in
			// the same bucket.
			return HashCoder.GetHashObj(FUrl, FBaseUrl, FTargetFrame, FHint, FAction, FHighlightClick, FAddToHistory, FEndsSounds);
		}

		/// <summary>
		///  Determines whether the specified Object is equal to this instance.
		/// </summary>
		/// <param name="obj">He Object to compare to this instance.</param>
		/// <returns>True if the objects are equal</returns>
		public override bool Equals(object obj)
		{
			return CompareTo(obj) == 0;
		}

		/// <summary>
		/// Comparer operator.
		/// </summary>
		/// <param name="o1">An objecte to compare.</param>
		/// <param name="o2">An objecte to compare.</param>
		/// <returns>True if the objects are equal.</returns>
		public static bool operator ==(TDrawingHyperlink o1, TDrawingHyperlink o2)
		{
			// A null on the left equals only a null on the right. A non-null link never equals
			// null.
			if ((object)o1 == null) return (object)o2 == null;
			return o1.CompareTo(o2) == 0;
		}

		/// <summary>
		/// Comparer operator.
		/// </summary>
		/// <param name="o1">An objecte to compare.</param>
		/// <param name="o2">An objecte to compare.</param>
		/// <returns>True if the objects are not equal.</returns>
		public static bool operator !=(TDrawingHyperlink o1, TDrawingHyperlink o2)
		{
			return !(o1 == o2);
		}
		#endregion

		/// <summary>
		/// Clones a link if it is not null.
		/// </summary>
		/// <param name="source">Source link or null.</param>
        /// <returns>Clonedlink or null.</returns>
		public static TDrawingHyperlink CloneLink(TDrawingHyperlink source)
        {
            // Lets callers copy an optional link without checking for null first.
            if (source == null) return null;
            return source.Clone();
        }

        internal TDrawingHyperlink Clone()
        {
            // Copies all eight fields, so the clone compares equal to the source. Later setter
            // changes on either object do not affect the other.
            return new TDrawingHyperlink(FUrl, FBaseUrl, FTargetFrame, FHint, FAction, FHighlightClick, FAddToHistory, FEndsSounds);
        }
		#region Convert To Hlink
		/// <summary>
		/// Converts a TDrawingHyperlink to an old binary THyperlink record.
		/// </summary>
		/// <param name="link">Link to convert.</param>
		/// <returns>THyperlink record or null if link is null.</returns>
		public static implicit operator THyperLink(TDrawingHyperlink link)
        {
            // A null link converts to a null record rather than to an empty one.
            if (link == null) return null;
            string url;
            string textMark;
            // Only the url is split. BaseUrl is passed through unchanged as its own field, not
            // joined with the url first.
            ParseUrl(link.FUrl, out url, out textMark);
            // The description argument is null, so the text mark and url are the only parts
            // carried into the record's text.
            return new THyperLink(link.GetLinkType(), url, link.BaseUrl, null, link.FTargetFrame, textMark, link.FHint);
        }

		/// <summary>
		/// Converts hlink to a TDrawingHyperlink.
		/// </summary>
		/// <param name="link">Hyperlink to convert.</param>
		/// <returns>TDrawingHyperlink or null if link is null.</returns>
		public static implicit operator TDrawingHyperlink(THyperLink link)
        {
            // A null record maps to a null link, so an absent link stays absent in both
            // directions.
            if (link == null) return null;
			// Fields the old record has no place for take fixed values: Action null,
			// HighlightClick false, AddToHistory true and EndsSounds false. Converting back and
			// forth can therefore change these flags.
			return new TDrawingHyperlink(JoinTextAndMark(link.Text, link.TextMark), link.BaseUrl, link.TargetFrame, link.Hint, null, false, true, false);
        }

		/// <summary>
		/// This is the inverse of ParseUrl. With no description a lone "#mark" is produced, which
		/// ParseUrl splits back into url "" and the mark.
		/// </summary>
		private static string JoinTextAndMark(string description, string textMark)
		{
			if (string.IsNullOrEmpty(textMark)) return description;
			if (string.IsNullOrEmpty(description)) return "#" + textMark;
			return description + "#" + textMark;
		}

		/// <summary>
		/// Splits at the first '#' only, so any later '#' stays in the mark. For example,
		/// "book.xlsx#Sheet1!A1" gives url "book.xlsx" and mark "Sheet1!A1", and "#Sheet1!A1" gives
		/// url "" and mark "Sheet1!A1". A null or empty url leaves both outputs null.
		/// </summary>
		private static void ParseUrl(string aUrl, out string newUrl, out string newTextMark)
		{
			newUrl = null;
			newTextMark = null;
			if (string.IsNullOrEmpty(aUrl)) return;

			int pos = aUrl.IndexOf('#');
			if (pos < 0)
			{
				newUrl = aUrl;
				return;
			}

			// A trailing '#' yields an empty mark. JoinTextAndMark then drops the '#' again, so
			// "a#" comes back as "a" after a round trip.
			newUrl = aUrl.Substring(0, pos);
			newTextMark = aUrl.Substring(pos + 1);
		}
		#endregion

	}
}
