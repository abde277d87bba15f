using FlexCel.Core;

namespace FlexCel.Core
{
	/// <summary>
	/// A range of cells, defined by its top left and bottom right cell addresses.
	/// </summary>
	public class TCellAddressRange
		{
		
		#region Variables
		private TCellAddress FTopLeft;
		private TCellAddress FBottomRight;
		#endregion

		#region Public Constructors
        public TCellAddressRange(TCellAddress aTopLeft, TCellAddress aBottomRight)
        {
            TopLeft = aTopLeft;
            BottomRight = aBottomRight;
        }
		#endregion

		#region Public Properties

		public TCellAddress TopLeft
		{
			get{return FTopLeft;}
			set
            {
                // Setters reject null, so after construction both corners are always set and other
                // members can read Row and Col without null checks.
                if (value == null) FlxMessages.ThrowException(FlxErr.ErrInternal, "TopLeft cannot be null.");
            	FTopLeft = value;
            }
		}

		public TCellAddress BottomRight
		{
			get{return FBottomRight;}
			set
            {
                if (value == null) FlxMessages.ThrowException(FlxErr.ErrInternal, "BottomRight cannot be null.");
            	FBottomRight = value;
            }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Built from both corners, so two ranges covering the same cells give the same hash.
		/// </summary>
		public override int GetHashCode()
		{
			return HashCoder.GetHashObj(TopLeft, BottomRight);
		}

        /// <summary>
        /// Rows and columns are 1-based, and the range must not be inverted. For example, A1:C3
        /// (1,1 to 3,3) is valid, and C3:A1 is not. Only the bottom right corner is checked against
        /// the sheet limits, since the top left can be no larger than it.
        /// </summary>
        public bool HasValidAddress()
        {
            return TopLeft.Row > 0
                && TopLeft.Col > 0
                && BottomRight.Row >= TopLeft.Row
                && BottomRight.Col >= TopLeft.Col
                && BottomRight.Row <= FlxConsts.MaxRowCount
                && BottomRight.Col <= FlxConsts.MaxColCount;
        }
		#endregion
	}

	/// <summary>
	/// Properties of an image placed in a sheet.
	/// </summary>
	public class TImageProperties: TBaseImageProperties
		{
		#region Variables
		private TClientAnchor FAnchor;
		private string FShapeName;

        internal TShapeProperties ShapeOptions = null;

        private string FAltText;
        private string FTitle;
        private bool FIsCameraObject;

		#endregion

        #region Public Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public TImageProperties()
		{
			// The anchor stays null here, so Inc, Dec and their NoCopy forms will fail until
			// Anchor is assigned.
			CropArea = null;
        }

		/// <summary>
        /// Constructor using an anchor and a filename.
        /// </summary>
        /// <param name="aAnchor">Anchor.</param>
		/// <param name="aFileName">Filename of the image.</param>
        public TImageProperties(TClientAnchor aAnchor, string aFileName)
        {
            ShapeOptions = null;
            // The anchor is cloned so that later changes made by the caller to its own anchor
            // don't move this image.
            FAnchor = (TClientAnchor)aAnchor.Clone();
            FileName = aFileName;
			CropArea = null;
            // Pictures made through the public constructors default to a locked aspect ratio.
            FDefaultsToLockedAspectRatio = true;
		}


		/// <summary>
        /// Constructor using an anchor, a filename and a shape name.
        /// </summary>
		/// <param name="aAnchor">Anchor.</param>
		/// <param name="aFileName">Filename of the file to load the image from.</param>
		/// <param name="aShapeName">Shape Name.</param>
        public TImageProperties(TClientAnchor aAnchor, string aFileName, string aShapeName)
		{
            ShapeOptions = null;
            FAnchor = (TClientAnchor)aAnchor.Clone();
            FileName = aFileName;
			FShapeName = aShapeName;
			CropArea = null;
            FDefaultsToLockedAspectRatio = true;
		}

		/// <summary>
		/// Constructor using an anchor, a filename, a shape name and a crop area.
		/// </summary>
		/// <param name="aAnchor">Anchor.</param>
        /// <param name="aFileName">Filename of the file to load the image from.</param>
        /// <param name="aShapeName">Shape Name.</param>
        /// <param name="aCropArea">Crop area.</param>
        public TImageProperties(TClientAnchor aAnchor, string aFileName, string aShapeName, TCropArea aCropArea)
		{
            ShapeOptions = null;
            FAnchor = (TClientAnchor)aAnchor.Clone();
            FileName = aFileName;
			FShapeName = aShapeName;
            CropArea = aCropArea;
            FDefaultsToLockedAspectRatio = true;
		}
		
		
		/// <summary>
		/// Constructor setting all properties.
		/// </summary>
		/// <param name="aAnchor">Anchor.</param>
		/// <param name="aFileName">Filename of the file to load the image from.</param>
		/// <param name="aShapeName">Shape Name.</param>
		/// <param name="aCropArea">Crop area.</param>
		/// <param name="aTransparentColor">Transparent color.</param>
		/// <param name="aBrightness">Brightness.</param>
		/// <param name="aContrast">Contrast.</param>
		/// <param name="aGamma">Gamma.</param>
		/// <param name="aLock">Lock.</param>
		/// <param name="aPrint">Print.</param>
		/// <param name="aPublished">Published.</param>
		/// <param name="aDisabled">Disabled.</param>
		/// <param name="aDefaultSize">Default size.</param>
		/// <param name="aAutoFill">Autofill.</param>
 		/// <param name="aAutoLine">AutoLine.</param>
		/// <param name="aAutoPic">Autopic.</param>
        /// <param name="aTitle">Title</param>
        /// <param name="aAltText">Alt Text</param>
		/// <param name="aMacro">Macro.</param>
		/// <param name="aPreferRelativeSize">Prefer relative size.</param>
		/// <param name="aLockAspectRatio">Lock aspect ratio.</param>
		/// <param name="aBiLevel">BiLevel.</param>
		/// <param name="aGrayscale">Grayscale.</param>
		/// <param name="DontCopyAnchor">If true, the Anchor and CropArea will not be cloned, just assigned, so the references to them will be shared with the caller.
		/// If false, a clone of the anchor and crop area is created.</param>
		/// <param name="aIsCameraObject">Is a camera.</param>
	    internal TImageProperties(TClientAnchor aAnchor, string aFileName, string aShapeName, TCropArea aCropArea, long aTransparentColor, int aBrightness, int aContrast, int aGamma, bool aLock, bool aPrint, bool aPublished, bool aDisabled, bool aDefaultSize, bool aAutoFill,
			bool aAutoLine, bool aAutoPic, string aTitle, string aAltText, string aMacro, bool aPreferRelativeSize, bool aLockAspectRatio, bool aBiLevel, bool aGrayscale, bool DontCopyAnchor, bool aIsCameraObject)
        {
            ShapeOptions = null;
            FDefaultsToLockedAspectRatio = true;
			// When DontCopyAnchor is true, the anchor and crop area are shared with the caller,
			// and changes on either side are seen by both. This avoids a copy when the caller
			// already owns fresh objects.
			if (DontCopyAnchor)
			{
                FAnchor = aAnchor;
                // SetCropArea is used instead of the CropArea property, because the documented
                // behaviour for this path is to assign the crop area without cloning it.
                SetCropArea(aCropArea);
			}
			else
			{
                FAnchor = (TClientAnchor)aAnchor.Clone();
                CropArea = aCropArea;
			}

            FileName = aFileName;
			FShapeName = aShapeName;
  	        TransparentColor = aTransparentColor;
			Brightness = aBrightness;
			Contrast = aContrast;    
			Gamma = aGamma;   
  			Lock = aLock;
            Print = aPrint;
            Published = aPublished;
            Disabled = aDisabled;
            DefaultSize = aDefaultSize;
            AutoFill = aAutoFill;
            AutoLine = aAutoLine;
            AutoPic = aAutoPic;
            Title = aTitle;
            AltText = aAltText;
            Macro = aMacro;
            PreferRelativeSize = aPreferRelativeSize;
            LockAspectRatio = aLockAspectRatio;
            BiLevel = aBiLevel;
            Grayscale = aGrayscale;
			FIsCameraObject = aIsCameraObject;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Anchor where the image is at.
		/// </summary>
		public TClientAnchor Anchor
		{
			get{return FAnchor;}
            set
            {
                // The setter stores a clone of any non-null value, so editing the passed object
                // afterwards has no effect on this image. Null is allowed and clears the anchor.
                if (value == null) FAnchor = null;
                else FAnchor = (TClientAnchor)value.Clone();
            }
		}

		/// <summary>
		/// Shape Name of the image.
		/// </summary>
		public string ShapeName
		{
			get{return FShapeName;}
			set{FShapeName = value;}
        }

        /// <summary>Alternative Text of the image. Defaults to null</summary>
        public string AltText
        {
            get { return FAltText; }
            set { FAltText = value; }
        }

        /// <summary>Title of the image. Defaults to null</summary>
        public string Title
        {
            get { return FTitle; }
            set { FTitle = value; }
        }
		#endregion

		#region Methods

        /// <summary>
        /// Returns a copy of this objec, incremented in 1 col/row
        /// </summary>
        /// <returns></returns>
		public virtual TImageProperties Inc()
		{
            // Only the clone is shifted, and this object keeps its position. Clone gives the copy
            // its own anchor, so the original is not changed.
            TImageProperties si = (TImageProperties)Clone();
            // All four corners move by one, so the picture keeps its size and shifts one row down
            // and one column right. No bounds check is made here.
            si.Anchor.Row1++;
            si.Anchor.Col1++;
            si.Anchor.Row2++;
            si.Anchor.Col2++;

            return si;
		}

        /// <summary>
        /// Ranges are incremented in 1 col/row
        /// </summary>
        /// <returns>self</returns>
        public virtual TImageProperties IncNoCopy()
        {
            // Unlike Inc, this shifts the anchor in place, so any caller holding this object or
            // its anchor sees the move.
            Anchor.Row1++;
            Anchor.Col1++;
            Anchor.Row2++;
            Anchor.Col2++;
            return this;
        }

        /// <summary>
        /// Returns a copy of this objec, decremented in 1 col/row
        /// </summary>
        /// <returns></returns>
		public virtual TImageProperties Dec()
		{
            TImageProperties si = (TImageProperties)Clone();
            // With no lower-bound check, an anchor already in row or column 1 can end up with a
            // zero row or column.
            si.Anchor.Row1--;
            si.Anchor.Col1--;
            si.Anchor.Row2--;
            si.Anchor.Col2--;

            return si;
		}

        /// <summary>
        /// Self is decremented in 1 col/row
        /// </summary>
        /// <returns>self</returns>
        public virtual TImageProperties DecNoCopy()
        {
            // Shifts in place, so it reverses IncNoCopy exactly.
            Anchor.Row1--;
            Anchor.Col1--;
            Anchor.Row2--;
            Anchor.Col2--;
            return this;
        }

        /// <summary>
        /// Defines if the picture is a camera object.
        /// </summary>
        public bool IsCameraObject
        {
            get {return FIsCameraObject;}
            set {FIsCameraObject = value;}
        }

        /// <summary>
        /// Creates a clone of this image.
        /// </summary>
        /// <returns>A Clone of the original object.</returns>
        public override TBaseImageProperties Clone()
        {
        	TImageProperties Result = (TImageProperties)base.Clone();
            // The anchor and shape options are cloned again so the copy shares no mutable state
            // with the original. Inc and Dec rely on this to leave the original unchanged.
            if (FAnchor != null) Result.FAnchor = (TClientAnchor)FAnchor.Clone();
            if (ShapeOptions != null) Result.ShapeOptions = ShapeOptions.Clone();
        	return Result;
        }
		#endregion
	}
}
