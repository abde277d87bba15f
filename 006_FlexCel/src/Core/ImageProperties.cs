using System;
using System.Collections.Generic;
using FlexCel.Render;
using FlexCel.Pdf;

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

namespace FlexCel.Core
{
    /// <summary>
    /// Contains properties for an Excel Drawing object.
    /// </summary>
	public class TObjectProperties: TImageProperties
	{
        /// <summary>
        /// Default constructor.
        /// </summary>
		public TObjectProperties()
		{
            XlsxId = 0;
			FDefaultsToLockedAspectRatio = false;
			LockAspectRatio = true;
            FTextProperties = new TObjectTextProperties();
            FGroupedShapes = new List<TObjectProperties>();
            FAutoSize = false;
            this.FShapeFill = null; 
            this.FInvertedFill = null; 
            this.FEffectStyle = new TEffectStyle();
		}

        /// <summary>
        /// Constructs an emty object given an anchor position.
        /// </summary>
        /// <param name="aAnchor">Anchor in screen coordinates.</param>
		public TObjectProperties(TClientAnchor aAnchor): base(aAnchor, null)
		{
            XlsxId = 0;
			FDefaultsToLockedAspectRatio = false;
			LockAspectRatio = true;
            FTextProperties = new TObjectTextProperties();
            FGroupedShapes = new List<TObjectProperties>();
            FAutoSize = false;
            this.FShapeFill = null;
            this.FInvertedFill = null;
            this.FEffectStyle = new TEffectStyle();
		}

        /// <summary>
        /// Constructs an emty object given an anchor position.
        /// </summary>
        /// <param name="aAnchor">Anchor in screen coordinates.</param>
        /// <param name="aShapeName">The name of the shape.</param>
        public TObjectProperties(TClientAnchor aAnchor, string aShapeName) : base(aAnchor, null, aShapeName)
        {
            // Like the other public constructors, this overload creates an empty FTextProperties.
            XlsxId = 0;
            FDefaultsToLockedAspectRatio = false;
            LockAspectRatio = true;
            FTextProperties = new TObjectTextProperties();
            FGroupedShapes = new List<TObjectProperties>();
            FAutoSize = false;
            this.FShapeFill = null;
            this.FInvertedFill = null;
            this.FEffectStyle = new TEffectStyle();
        }

        /// <summary>
        /// Constructs an object given an anchor position.
        /// </summary>
        /// <param name="aAnchor">Anchor in screen coordinates.</param>
        /// <param name="aShapeName">The name of the shape in the spreadsheet.</param>
        /// <param name="aTextProperties">Properties of the text in the shape.</param>
        /// <param name="aLock">If true the object cannot be moved or anchored.</param>
        /// <param name="aAutoSize">If true the size of the object automatically adapts to its content.</param>
		public TObjectProperties(TClientAnchor aAnchor, string aShapeName, TObjectTextProperties aTextProperties, bool aLock, bool aAutoSize)
			: base(aAnchor, null, aShapeName)
		{
            XlsxId = 0;
			FDefaultsToLockedAspectRatio = false;
			LockAspectRatio = true;
			this.Lock = aLock; 
			// The caller's text properties are cloned, so later changes to the argument do not
			// reach this shape.
			if (aTextProperties != null) this.FTextProperties = (TObjectTextProperties)aTextProperties.Clone(); else this.FTextProperties = new TObjectTextProperties();
            FGroupedShapes = new List<TObjectProperties>();
            FAutoSize = aAutoSize;
            FInvertedFill = null;
            this.FShapeFill = null;
            this.FEffectStyle = new TEffectStyle();
        }

        /// <summary>
        /// Loader constructor. The text properties object passed in is kept as it is, not cloned,
        /// unlike the public constructor that clones it. A null argument gets a fresh default
        /// instead.
        /// </summary>
        internal TObjectProperties(TClientAnchor aAnchor, string aFileName, string aShapeName, TCropArea aCropArea, long aTransparentColor, int aBrightness, int aContrast, int aGamma, 
            bool aLock, bool aPrint, bool aPublished, bool aDisabled, bool aDefaultSize, bool aAutoFill, bool aAutoLine, bool aAutoPic, 
            string aTitle, string aAltText, string aMacro, bool aLockAspectRatio, TObjectTextProperties aTextProperties, bool aAutoSize, TShapeFill aShapeFill, TShapeLine aShapeLine, bool aHidden, bool aIs3D, bool DontCopyAnchor, bool aIsCameraObject, 
            TTextHorzOverflow aHorzOverflow, TTextVertOverflow aVertOverlow)
            : base(aAnchor, aFileName, aShapeName, aCropArea, aTransparentColor, aBrightness, aContrast, aGamma, 
            aLock, aPrint, aPublished, aDisabled, aDefaultSize, aAutoFill, aAutoLine, aAutoPic, aTitle, aAltText, aMacro, 
            false, aLockAspectRatio, false, false, DontCopyAnchor, aIsCameraObject)
        {
			FDefaultsToLockedAspectRatio = false;
			if (aTextProperties == null) this.FTextProperties = new TObjectTextProperties(); else this.FTextProperties = aTextProperties;
            FGroupedShapes = new List<TObjectProperties>();
            FAutoSize = aAutoSize;
			FHidden = aHidden;
            FShapeFill = aShapeFill;
            FShapeLine = aShapeLine;
			FIs3D = aIs3D;
            FEffectStyle = new TEffectStyle();
            FTextHorizontalOverflow = aHorzOverflow;
            FTextVerticalOverflow = aVertOverlow;
        }


        /// <summary>
        /// Compares two objects and returns true if they are equal in content.
        /// </summary>
        /// <param name="a1"></param>
        /// <param name="a2"></param>
        /// <returns></returns>
		public static bool EqualValues(TObjectProperties a1, TObjectProperties a2)
		{
			// Two nulls are equal, and null against an object is not.
			if (a1 == null) return a2 == null;
			if (a2 == null) return false;
            // FShapeEffects and the fills are compared with Object.Equals, so two distinct
            // instances count as equal only if their types override Equals.
            return TImageProperties.EqualValues(a1, a2) && TObjectTextProperties.EqualValues(a1.FTextProperties, a2.FTextProperties) &&
                a1.FAutoSize == a2.FAutoSize && Object.Equals(a1.FShapeFill, a2.FShapeFill) && Object.Equals(a1.FInvertedFill, a2.FInvertedFill) && Object.Equals(a1.FShapeLine, a2.FShapeLine) && Object.Equals(a1.FShapeEffects, a2.FShapeEffects) && Object.Equals(a1.FEffectStyle, a2.FEffectStyle) &&
                Object.Equals(a1.FEffectStyle, a2.FEffectStyle) && Object.Equals(a1.HLinkClick, a2.HLinkClick) && Object.Equals(a1.HLinkHover, a2.HLinkHover) && a1.FText == a2.FText && 
                a1.FTextVerticalOverflow == a2.FTextVerticalOverflow && a1.FTextHorizontalOverflow == a2.FTextHorizontalOverflow && a1.FHidden == a2.FHidden &&  a1.FIs3D == a2.FIs3D;
		}

        /// <summary>
        /// Deep copy. Fills, line, text, hyperlinks, effects and control data are cloned, so
        /// changes to the copy never reach this object.
        /// </summary>
        public override TBaseImageProperties Clone()
		{
			TObjectProperties Result = (TObjectProperties)base.Clone();

			if (FTextProperties != null) Result.FTextProperties = (TObjectTextProperties)FTextProperties.Clone();
            if (FShapeFill != null) Result.FShapeFill = FShapeFill.Clone();
            if (FInvertedFill != null) Result.FInvertedFill = FInvertedFill.Clone();
            if (FShapeLine != null) Result.FShapeLine = FShapeLine.Clone();
            // FText is cloned with no null check, so Clone expects FText to be set.
            Result.FText = FText.Clone();
            if (this.HLinkClick != null) Result.HLinkClick = this.HLinkClick.Clone();
            if (this.HLinkHover != null) Result.HLinkHover = this.HLinkHover.Clone();
            if (FEffectStyle != null) Result.FEffectStyle = FEffectStyle.Clone();
            if (FShapeEffects != null) Result.FShapeEffects = FShapeEffects.Clone();
            if (this.FComboBoxProperties != null) Result.FComboBoxProperties = this.FComboBoxProperties.Clone();
            if (this.FSpinProperties != null) Result.FSpinProperties = this.FSpinProperties.Clone();
            // Each grouped shape is cloned in turn, so the whole nested group tree is duplicated.
            if (this.FGroupedShapes != null)
            {
                Result.FGroupedShapes = new List<TObjectProperties>();
                foreach (TObjectProperties Shape in this.FGroupedShapes)
                {
                    Result.FGroupedShapes.Add((TObjectProperties)Shape.Clone());
                }
            }
			return Result;
		}

        /// <summary>
        /// Gets or sets the Background color of the object. 
        /// </summary>
        public TShapeFill ShapeFill
        {
            get { return FShapeFill; }
            set { FShapeFill = value; }
        }

        /// <summary>
        /// Gets or sets the colors of the object when inverted. 
        /// </summary>
        public TShapeFill InvertedFill
        {
            get { return FInvertedFill; }
            set { FInvertedFill = value; }
        }

        /// <summary>
        /// Gets or sets the Border of the object. 
        /// </summary>
        public TShapeLine ShapeBorder
        {
            get { return FShapeLine; }
            set { FShapeLine = value; }
        }

        /// <summary>
        /// Effects for the whole shape (3d settings, preset effects, etc.)
        /// </summary>
        public TEffectStyle EffectStyle
        {
            get { return FEffectStyle; }
        }

        /// <summary>
        /// Returns true if this is not a true Excel image, but an Office app object. 
        /// Web addins are loaded by a web page inside Excel, and behave differently than normal images in Excel.
        /// </summary>
        public bool IsWebAddin
        {
            get
            {
                // A null extension means this is not a web add-in.
                return XlsxExtension == null? false: XlsxExtension.ExtensionType == TXlsxObjectExtensionType.WebExtension;
            }
        }

        internal TDrawingPoint GetChOffs()
        {
            // When there is no separate child offset, the shape's own offset is used.
            if (ChOffs.HasValue) return ChOffs.Value;
            return Offs;
        }

        internal TUISize GetChExt()
        {
            // When there is no separate child extent, the shape's own extent is used.
            if (ChExt.HasValue) return ChExt.Value;
            return Ext;
        }

        internal TRichString GetRichText(ExcelFile xls)
        {
            // No extended text gives null, not an empty rich string.
            if (FText.TextExt == null) return null;
            // Missing ShapeOptions means no theme font is passed on.
            TShapeFont ShapeThemeFont = ShapeOptions == null ? null : ShapeOptions.ShapeThemeFont;
            return FText.TextExt.ToRichString(xls, ShapeThemeFont);
        }

        /// <summary>
        /// Creates combo properties only when absent, so values already set survive repeated calls.
        /// </summary>
        internal void EnsureComboBoxProperties()
        {
            if (this.FComboBoxProperties == null) this.FComboBoxProperties = new TComboBoxProperties();
        }

        /// <summary>
        /// Preferences set by the user regarding text properties, different than the defaults for the object.
        /// </summary>
        protected internal TObjectTextProperties FTextProperties;

        /// <summary>
        /// True if object will resize to contain its text.
        /// </summary>
        protected internal bool FAutoSize;

        /// <summary>
        /// True if the object is hidden.
        /// </summary>
        protected internal bool FHidden;
        internal int XlsxId;
        internal bool FForceNoFill;
        internal bool FIsHiddenFill;
        internal bool FForceNoLine;
        internal bool FIsHiddenLine;
        internal TShapeFill FShapeFill;
        internal TShapeFill FInvertedFill;
        internal TShapeLine FShapeLine;
        internal bool OleIcon;
        internal string OleProgId;
        internal string OleLink;
        internal string OleUpdate;
        internal bool OleAutoLoad;
        internal bool OleDDE;
        internal bool FForceAutoMargins;
        internal TTxPr FText;

        internal TTextVertOverflow? FTextVerticalOverflow;
        internal TTextHorzOverflow? FTextHorizontalOverflow;

        internal TDrawingHyperlink HLinkClick;

        internal TDrawingHyperlink HLinkHover;
        internal TEffectStyle FEffectStyle;
        internal TShapeEffects FShapeEffects;
        protected internal TCheckboxState FCheckboxState;  
        protected internal string FLinkedFmla;
        protected internal bool FIs3D;
        internal TXlsxObjectExtension XlsxExtension;

        /// <summary>
        /// Holds data in the nvPr ext element,  used to recreate it when writing.
        /// </summary>
        internal string _XlsxNvPrExt;


        internal TComboBoxProperties FComboBoxProperties;
        internal TSpinProperties FSpinProperties;
        internal List<TObjectProperties> FGroupedShapes;


        internal TDrawingPoint Offs;

        internal TUISize Ext;

        internal TDrawingPoint? ChOffs;
        internal TUISize? ChExt;
		
		internal string LegacyId;


        internal bool Loaded;
	}

    /// <summary>
    /// Contains info of an inserted excel comment.
    /// </summary>
	public class TCommentProperties: TObjectProperties
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public TCommentProperties()
		{
            ObjId = 0;
			FShapeLine = new TShapeLine(true, null);
            FHidden = false;
			LockAspectRatio = false;
			PreferRelativeSize = false;
            FForceAutoMargins = false;
		}

        /// <summary>
        /// Constructs an emty comment given an anchor position.
        /// </summary>
        /// <param name="aAnchor">Anchor in screen coordinates.</param>
		public TCommentProperties(TClientAnchor aAnchor): base(aAnchor)
		{
            ObjId = 0;
			FShapeLine = new TShapeLine(true, null);
            FHidden = false;
			LockAspectRatio = false;
			PreferRelativeSize = false;
            FForceAutoMargins = false;
		}

        /// <summary>
        /// Constructs an emty comment given an anchor position.
        /// </summary>
        /// <param name="aAnchor">Anchor in screen coordinates.</param>
        /// <param name="aShapeName">The name of the shape.</param>
        public TCommentProperties(TClientAnchor aAnchor, string aShapeName)
            : base(aAnchor, aShapeName)
        {
            ObjId = 0;
            FShapeLine = new TShapeLine(true, null);
            FHidden = false;
            LockAspectRatio = false;
            PreferRelativeSize = false;
            FForceAutoMargins = false;
        }

        /// <summary>
        /// Constructs a comment given an anchor position.
        /// </summary>
        /// <param name="aAnchor">Anchor in screen coordinates.</param>
        /// <param name="aShapeName">The name of the shape in the spreadsheet.</param>
        /// <param name="aTextProperties">Properties of the text in the comment.</param>
        /// <param name="aLock">If true the object cannot be moved or anchored.</param>
        /// <param name="aAutoSize">If true the size of the comment automatically adapts to its content.</param>
        public TCommentProperties(TClientAnchor aAnchor, string aShapeName, TObjectTextProperties aTextProperties, bool aLock, bool aAutoSize)
            : base(aAnchor, aShapeName, aTextProperties, aLock, aAutoSize)
		{
            ObjId = 0;
            FShapeLine = new TShapeLine(true, null);
            FHidden = false;
            LockAspectRatio = false;
            PreferRelativeSize = false;
            FForceAutoMargins = false;
		}



		internal TCommentProperties(TClientAnchor aAnchor, string aFileName, string aShapeName, TCropArea aCropArea, long aTransparentColor, int aBrightness, int aContrast, int aGamma,
			bool aLock, bool aPrint, bool aPublished, bool aDisabled, bool aDefaultSize, bool aAutoFill, bool aAutoLine, bool aAutoPic,
			string aTitle, string aAltText, string aMacro, bool aLockAspectRatio, TObjectTextProperties aTextProperties, bool aAutoSize, TShapeFill aShapeFill, TShapeLine aShapeLine, bool aHidden, bool aIs3D,
            TEffectStyle aEffects, bool DontCopyAnchor, bool aAutoMargins, int aObjId)
            : base(aAnchor, aFileName, aShapeName, aCropArea, aTransparentColor, aBrightness, aContrast, aGamma, 
			aLock, aPrint, aPublished, aDisabled, aDefaultSize, aAutoFill, aAutoLine, aAutoPic, aTitle, 
            aAltText, aMacro, aLockAspectRatio, aTextProperties, aAutoSize, aShapeFill, aShapeLine, aHidden, aIs3D, DontCopyAnchor, false, 
            TTextHorzOverflow.Overflow, TTextVertOverflow.Overflow)
		{
            // Effects are cloned, so the caller's object is not shared. With no effects given, the
            // default from the base constructor stays.
            ObjId = aObjId;
			if (aEffects != null)
			{
				FEffectStyle = aEffects.Clone();
			}
            FForceAutoMargins = aAutoMargins;
		}

        /// <summary>
        /// Creates a comment with default properties in a specified location.
        /// Useful to avoid hardcoding comment properties that might change in future versions of FlexCel.
        /// </summary>
        /// <param name="row">Target row.</param>
        /// <param name="col">Target column.</param>
        /// <param name="Workbook"><b>ExcelFile</b> containing the comment.</param>
        public static TCommentProperties CreateStandard(int row, int col, ExcelFile Workbook)
        {
            TXlsCellRange Merged;
            // With no active sheet (ActiveSheet -1), merge bounds cannot be read, so the cell is
            // treated as a one-cell range.
            if (Workbook.ActiveSheet > -1) Merged = Workbook.CellMergedBounds(row, col); else Merged = new TXlsCellRange(row, col, row, col);
            // The comment starts one column to the right of the cell's merged width. For example,
            // col 3 in a merge spanning columns 3 to 5 gives 3 + 5 - 3 + 1 = 6. Its top row is row
            // - 1.
            return new TCommentProperties(new TClientAnchor(TFlxAnchorType.MoveAndDontResize, row - 1, 8, col + Merged.Right - Merged.Left + 1, 50, 3, 10, Workbook),
				string.Empty, null, new TCropArea(), 0x0, -100, 100, 0, true, true, false, false, false, true, true, false, null, null, null, false, null, false,
				new TShapeFill(true, new TSolidFill(TDrawingColor.FromSystem(TSystemColor.InfoBk))), new TShapeLine(true, new TLineStyle(null)), false, false, 
                null, false, false, 1024);
        }

        public override TBaseImageProperties Clone()
		{
			return base.Clone();
		}

		/// <summary>
		/// Preferences set by the user regarding text properties, different than the defaults for the comment.
		/// </summary>
		public TObjectTextProperties TextProperties
		{
			get { return FTextProperties; }
			// Null is replaced with an empty object, so the getter never returns null after a set.
			set { if (value == null) FTextProperties = new TObjectTextProperties(); else FTextProperties = value; }
		}


		/// <summary>
		/// True if comment will resize to contain its text.
		/// </summary>
		public bool AutoSize
		{
			get { return FAutoSize; }
			set { FAutoSize = value; }
		}

		/// <summary>
		/// True if the comment is hidden.
		/// </summary>
		public bool Hidden
		{
			get { return FHidden; }
			set { FHidden = value; }
		}

        /// <summary>
        /// True if the comment text area should be automatically resized.
        /// </summary>
        public bool AutoTextMargins
        {
            get { return FForceAutoMargins; }
            set { FForceAutoMargins = value; }
        }

        /// <summary>
        /// unchecked is needed because 0xFFFFFFE1 is above int.MaxValue. The cast keeps the bit
        /// pattern as a negative int.
        /// </summary>
        public const int DefaultFillColorRGB = unchecked((int)0xFFFFFFE1);
        public const TSystemColor DefaultFillColorSystem = TSystemColor.InfoBk;
        public const TSystemColor DefaultLineColorSystem = TSystemColor.None;

        public readonly int ObjId;
	}


	#region Private classes
	internal class TXlsxCommentInfo
	{
		public TCellAddress CellRef;

		public TRichString CommentText;

        public string Author;

        public TXlsxCommentInfo(TCellAddress aCellRef, TRichString aCommentText, string aAuthor)
		{
			CellRef = aCellRef;
			CommentText = aCommentText;
            Author = aAuthor;
		}
	}


	/// <summary>
	/// Allows to locate a comment from a cell, taking into account that the cell might be merged.
	/// </summary>
	internal class TCommentLocator: Dictionary<TOneCellRef, TObjectProperties>
	{
		public Dictionary<int, TXlsxCommentInfo> ShapesById = new Dictionary<int, TXlsxCommentInfo>();
	}

    public class TSpinProperties
    {
		public TSpinProperties()
		{
		}
		
		public TSpinProperties(int aMin, int aMax, int aIncr, int aPage):this(aMin, aMax, aIncr, aPage, 0)
		{
		}

		public TSpinProperties(int aMin, int aMax, int aIncr, int aPage, int aDx)
		{
			FMin = aMin;
			FMax = aMax;
			FIncr = aIncr;
			FPage = aPage;
			FDx = aDx;
			FIsHorizontal = false;
		}

		public TSpinProperties(int aMin, int aMax, int aIncr, int aPage, int aDx, bool aHorizontal)
		{
			FMin = aMin;
			FMax = aMax;
			FIncr = aIncr;
			FPage = aPage;
			FDx = aDx;
			FIsHorizontal = aHorizontal;
		}



		public int Min
		{
			get {return FMin;}
			set {FMin = value;}
		}

		public int Max
		{
			get {return FMax;}
			set {FMax = value;}
		}

		public int Incr
		{
			get {return FIncr;}
			set {FIncr = value;}
		}

		public int Page
		{
			get {return FPage;}
			set {FPage = value;}
		}

		public int Dx
		{
			get {return FDx;}
			set {FDx = value;}
		}

		public bool IsHorizontal
		{
			get {return FIsHorizontal;}
			set {FIsHorizontal = value;}
		}

		public override bool Equals(object obj)
		{
			TSpinProperties OtherProps = obj as TSpinProperties;
			if (OtherProps == null) return false;

			return OtherProps.Min == Min
				&& OtherProps.Max == Max
				&& OtherProps.Incr == Incr
				&& OtherProps.Page == Page
				&& OtherProps.Dx == Dx
				&& OtherProps.IsHorizontal == IsHorizontal;
		}

		public override int GetHashCode()
		{
			return HashCoder.GetHash(Min, Max, Incr, Page, Dx, IsHorizontal.GetHashCode());
		}

		public TSpinProperties Clone()
		{
			return new TSpinProperties(FMin, FMax, FIncr, FPage, FDx, FIsHorizontal);
		}

		private int FMin;
		private int FMax;
		private int FIncr;
		private int FPage;
		/// <summary>
		/// The initializer gives 16 only for the parameterless constructor. The other constructors
		/// overwrite it with their argument.
		/// </summary>
		private int FDx = 16;
		private bool FIsHorizontal;


		internal int FVal;
    }

    internal class TComboBoxProperties
    {
		public TComboBoxProperties()
		{
		}
		
		public TComboBoxProperties(int aDropLines, string aFormulaRange, int aSel, bool[] aMultiSel, TListBoxSelectionType aSelectionType)
		{
			FDropLines = aDropLines;
			FFormulaRange = aFormulaRange;
			FSel = aSel;
			FMultiSel = aMultiSel;
			FSelectionType = aSelectionType;
		}

		public int DropLines
		{
			get {return FDropLines;}
			set {FDropLines = value;}
		}

		internal string FormulaRange
		{
			get {return FFormulaRange;}
			set {FFormulaRange = value;}
		}

		internal int Sel
		{
			get {return FSel;}
			set {FSel = value;}
		}

		internal bool[] MultiSel
		{
			get {return FMultiSel;}
			set {FMultiSel = value;}
		}

		internal TListBoxSelectionType SelectionType
		{
			get {return FSelectionType;}
			set {FSelectionType = value;}
		}


		internal TComboBoxProperties Clone()
		{
			// The selection array is copied, so the clone and the original never share it.
			bool[] FMultiSelClone = FMultiSel == null? null: new bool[FMultiSel.Length];
			if (FMultiSelClone != null)
				Array.Copy(FMultiSel, FMultiSelClone, FMultiSelClone.Length);

			return new TComboBoxProperties(FDropLines, FFormulaRange, FSel, FMultiSelClone, FSelectionType);
		}

		/// <summary>
		/// A new combo starts with 8 drop lines, the same default as in TFormControlProperties.
		/// </summary>
		private int FDropLines = 8;
		private string FFormulaRange;
		private int FSel;
		internal bool[] FMultiSel;
		private TListBoxSelectionType FSelectionType;
    }


	internal class TControlDefinition
	{
		public readonly bool IsControl;
		public int ShapeId;
		public TPartsAndRelationships RelatedParts;
		public string Name;

		public string OleProgId;
		public string OleLink;
		public string OleUpdate;

		public bool OleAutoLoad;
		public bool OleIcon;

		public TControlProperties ControlProps;
		public TFormControlProperties FormControlProps;

		public TControlDefinition(bool aIsControl)
		{
			IsControl = aIsControl;
		}

		/// <summary>
		/// Merges a loaded control definition into a shape. The shape keeps a name it already has,
		/// and only a blank one takes the definition's name.
		/// </summary>
		internal void MixProps(TObjectProperties ObjProps)
		{
			if (string.IsNullOrEmpty(ObjProps.ShapeName)) ObjProps.ShapeName = Name;
			// Control properties go in first and form-control properties after them, so where both
			// write FLinkedFmla or FormulaRange, the form-control value wins when it is not null.
			if (ControlProps != null) ControlProps.Mix(ObjProps);
			if (FormControlProps != null)
			{
				FormControlProps.Mix(ObjProps);
			}
			else
			{
				// Without form-control data, a shape typed as Group is reset to Undefined.
				if (ObjProps.ShapeOptions.ObjectType == TObjectType.Group) ObjProps.ShapeOptions.ObjectType = TObjectType.Undefined;
			}
			// The Ole fields are copied only for controls, and they replace whatever the shape
			// held, null values included.
			if (IsControl) //Extern ole objects might have this properties set.
			{
				ObjProps.OleProgId = OleProgId;
				ObjProps.OleLink = OleLink;
				ObjProps.OleUpdate = OleUpdate;
				ObjProps.OleAutoLoad = OleAutoLoad;
				ObjProps.OleIcon = OleIcon;
			}
		}
	}


	internal class TPartsAndRelationships
	{
		internal List<TPartsAndRelationships> RelatedParts = new List<TPartsAndRelationships>();
		internal byte[] Data;
		internal string ContentType;
		internal TRelationship ParentRelation;

		public TPartsAndRelationships()
		{
		}

		internal TPartsAndRelationships Clone()
		{
			TPartsAndRelationships Result = new TPartsAndRelationships();

			if (this.Data != null)
			{
				// The data bytes are copied, but ParentRelation is shared between the original and
				// the clone.
				Result.Data = new byte[this.Data.Length];
				Array.Copy(this.Data, Result.Data, Result.Data.Length);
			}
			Result.ContentType = this.ContentType;
			Result.ParentRelation = this.ParentRelation;

			if (this.RelatedParts != null)
			{
				// The related parts are cloned recursively, so a cycle among the parts would not
				// end.
				for (int i = 0; i < this.RelatedParts.Count; i = checked(i+1))
				{
					Result.RelatedParts.Add(this.RelatedParts[i].Clone());
				}
			}

			return Result;
		}
	}


    internal class TControlProperties: TBaseImageProperties
    {
        public TControlProperties()
        {
        }

		/// <summary>
		/// Copies control settings onto the shape. Lock, Print, Macro, AltText, FLinkedFmla and the
		/// other flags are overwritten unconditionally, so null values replace the shape's own
		/// values.
		/// </summary>
		internal void Mix(TObjectProperties ObjProps)
		{
			ObjProps.OleDDE = OleDDE;
			if (ImageData != null)
			{
                // An image in the control data replaces the shape's BlipFill with an uncompressed
                // blip holding ImageData. ImageData is not copied.
                ObjProps.BlipFill = new TBlipFill(0, true, new TBlip(TBlipCompression.None, ImageData, null, ImageContentType), null, null);
			}
			ObjProps.Lock = Locked;
			ObjProps.DefaultSize = DefaultSize;
			ObjProps.Print = Print;
			ObjProps.Disabled = Disabled;
			ObjProps.AutoFill = AutoFill;
			ObjProps.AutoLine = AutoLine;
			ObjProps.AutoPic = AutoPic;
			ObjProps.Macro = Macro;
			ObjProps.AltText = AltText ;
			ObjProps.FLinkedFmla = LinkedCell;
			// FormulaRange is set only when the shape already has combo properties. Mix never
			// creates them.
			if (ObjProps.FComboBoxProperties != null)
			{
				ObjProps.FComboBoxProperties.FormulaRange = ListFillRange;
			}
			// The anchor is replaced only when both sides have one. A shape with no anchor stays
			// without one.
			if (Anchor != null && ObjProps.Anchor != null) //Anchor is readonly, so we don't want to overwrite it when in memory. We could remove this, and create a new object if we want to write them all with the definition.
			{
				ObjProps.Anchor = Anchor;
			}
		}

        internal byte[] ImageData;
		internal string ImageFileName;
		internal string ImageContentType;

        internal string AltText;
        internal string CF;
        internal string ListFillRange;
        internal bool Locked;
        internal bool RecalcAlways;
        internal bool UIObject;
        internal bool OleDDE;
        public string LinkedCell;
        public TClientAnchor Anchor;
    }

    internal class TFormControlProperties
    {
		internal TObjectType ObjectType;
		internal int DropLines;
		internal int Checked;
		internal int SpinDx;
		internal bool SpinIsHorizontal;
		internal int SpinIncr;
		internal bool LockText;
		internal int SpinMax;
		internal int SpinMin;
		internal bool[] MultiSel;
		internal bool FIs3d;
		internal int SpinPage;
		internal int ComboSel;
		internal int SpinVal;
        internal string LinkedCell;
        internal string ListFillRange;
        internal TListBoxSelectionType ComboSelType;

        /// <summary>
        /// Defaults: 8 drop lines, spin step 1, page 10 and width 16. Zero values count as set and
        /// are written by Mix.
        /// </summary>
        public TFormControlProperties()
        {
			ObjectType = TObjectType.Undefined;
			DropLines = 8;
			Checked = 0;
			SpinDx = 16;
			SpinIsHorizontal = false;
			SpinIncr = 1;
			SpinPage = 10;
			ComboSel = 0;
			SpinVal = 0;
        }

		public void Mix(TObjectProperties ObjProps)
		{
			// Only a shape still typed as Motif takes the control's type; a shape that already has
			// a concrete type keeps it.
			if (ObjProps.ShapeOptions.ObjectType == TObjectType.Motif) ObjProps.ShapeOptions.ObjectType = ObjectType;
			// Mix writes into the spin, text and combo objects below without null checks, so all
			// three are created here before any of them is touched.
			if (ObjProps.FSpinProperties == null) ObjProps.FSpinProperties = new TSpinProperties();
			if (ObjProps.FTextProperties == null) ObjProps.FTextProperties = new TObjectTextProperties();
			ObjProps.EnsureComboBoxProperties();

			// A negative value in DropLines, Checked, SpinDx, SpinPage, ComboSel or SpinVal means
			// "not set" and leaves the shape's current value in place. Zero is a real value and is
			// copied.
			if (DropLines >= 0) ObjProps.FComboBoxProperties.DropLines = DropLines;
				
			// The int is cast straight to the enum, so any value of zero or more is stored, even
			// one with no named member.
			if (Checked >= 0) ObjProps.FCheckboxState = (TCheckboxState)Checked;
			if (LinkedCell != null) ObjProps.FLinkedFmla = LinkedCell;

			// This check is always true here, because EnsureComboBoxProperties ran above.
			if (ObjProps.FComboBoxProperties != null)
			{
				if (ListFillRange != null) ObjProps.FComboBoxProperties.FormulaRange = ListFillRange;
			}

			if (SpinDx >= 0) ObjProps.FSpinProperties.Dx = SpinDx;
			// This only ever turns IsHorizontal on. A definition with SpinIsHorizontal false never
			// clears a flag that was already set.
			if (SpinIsHorizontal) ObjProps.FSpinProperties.IsHorizontal = true;


			// Incr, LockText, Min, Max, MultiSel, Is3D and SelectionType have no "not set" value
			// and always overwrite the shape. SpinMin and SpinMax start at 0 unless the loader
			// sets them.
			ObjProps.FSpinProperties.Incr = SpinIncr;
			ObjProps.FTextProperties.LockText = LockText;
			ObjProps.FSpinProperties.Min = SpinMin;
			ObjProps.FSpinProperties.Max = SpinMax;
			// The array is shared with the definition, not copied, so a later change to one shows
			// in the other.
			ObjProps.FComboBoxProperties.MultiSel = MultiSel;
			ObjProps.FIs3D = FIs3d;
			if (SpinPage >= 0)
			{
				ObjProps.FSpinProperties.Page = SpinPage;
			}
			if (ComboSel >= 0)
			{
				ObjProps.FComboBoxProperties.Sel = ComboSel;
			}

			ObjProps.FComboBoxProperties.SelectionType = ComboSelType;

			if (SpinVal >= 0)
			{
				ObjProps.FSpinProperties.FVal = SpinVal;
			}
		}
    }



    internal class TLegacyInfo
    {
        public List<string> LegDrawingRels = new List<string>(); //for each draw of the legacy drawings part. If has rel, content is the rid, if not, it's ''.
        public List<string> DrawingHFRels = new List<string>(); //for each draw of the legacy drawings part. If has rel, content is the rid, if not, it's ''.,
        public List<string> OXmlDrawingRels = new List<string>(); //Is usually vmlDrawind0.vml, but not always.
        public Dictionary<int, TControlDefinition> Controls = new Dictionary<int, TControlDefinition>();

		internal TObjPropLoader ObjProps = new TObjPropLoader();
	}

#endregion

#region Structs

	
	internal struct TLegacyShapeType
	{
		public bool Filled;
		public bool Stroked;
		public bool LockAspectRatio;
	
		internal static TLegacyShapeType CreateDefault()
		{
			TLegacyShapeType Result = new TLegacyShapeType();
			// A default legacy shape is stroked but neither filled nor aspect-locked.
			Result.Filled = false;
			Result.Stroked = true;
			Result.LockAspectRatio = false;

			return Result;
		}

	}

	/// <summary>
	/// Two lists. The first one contains all the shapes found in the row/col band, and the rids that relate them to this band. Id for the object is the index in the list
	/// The second one contains all the object properties and an id so we can relate it without having a full cascade of calls. Also, if anchoring points to an object,
	/// This object is easier than the chain, and can use the id to relate itself to a shape.
	/// Both lists may not be identical. We might add or delete objects not in the file, in that case, we might have objects pointing to shapes with wrong index. 
	/// Since iterating over all objects is slower than a dictionary, we use that one to relate objects
	/// </summary>
	internal class TObjPropLoader
	{
		readonly List<TObjectProperties> ObjPropList = new List<TObjectProperties>();
		readonly Dictionary<int, TObjectProperties> ObjPropLocator = new Dictionary<int, TObjectProperties>();

        public TObjPropLoader()
        {
        }

        public int Count { get { return ObjPropList.Count; } }

		/// <summary>
		/// Counts down as objects are marked loaded. HasRemaining turns false once it reaches zero
		/// or below.
		/// </summary>
		int UsedCount = 0; //How many objects are loaded. Deleted objects count also, but nice for stopping early if we found all the objects.
		internal bool HasRemaining() {return UsedCount > 0;}

		/// <summary>
		/// GetFromList and AlreadyLoaded index by list position, while TryGetValue and
		/// MarkAlreadyLoaded use the id key, and the two need not match.
		/// </summary>
		internal TObjectProperties GetFromList(int i)
		{
			return ObjPropList[i];
		}

		internal bool AlreadyLoaded(int i)
		{
			return ObjPropList[i].Loaded;
		}

		/// <summary>
		/// Throws KeyNotFoundException when the id is not in the locator.
		/// </summary>
		internal void MarkAlreadyLoaded(int id)
		{
			UsedCount--;
			ObjPropLocator[id].Loaded = true;
		}

		internal bool TryGetValue(int id, out TObjectProperties lp)
		{
			return ObjPropLocator.TryGetValue(id, out lp);
		}

	}
#endregion
}
#pragma warning restore 1591 // Missing XML comment for publicly visible type or member
