using System;
using FlexCel.Image;

using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace FlexCel.Core
{
    /// <summary>
    /// A platform independent representation of a System.Drawing.Imaging.ImageAttributes.
    /// </summary>
    /// <since>6.1.1</since>
    public abstract class TUIImageAttributes : IDisposable
    {
        /// <summary>
        /// Protected, so instances are made through Create.
        /// </summary>
        protected TUIImageAttributes()
        {
        }

        #region IDisposable Members

        /// <summary>
        /// Releases all resources used by this UIImageAttributes.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Creates a new  TUIImageAttributes.
        /// </summary>
        public static TUIImageAttributes Create()
        {
            return new FlexCel.Draw.TGdipUIImageAttributes();
        }

        /// <summary>
        /// Transform the colors of aImg to make a set of transparent colors.
        /// </summary>
        /// <param name="imgAtt">Image Attributes to transform. If null, a new one will be created.</param>
        /// <param name="Opacity">Opacity of the image.</param>
        public static void MakeTransparent(ref TUIImageAttributes imgAtt, double Opacity)
        {
            // A null imgAtt is replaced through ref, so the caller owns the new object and must
            // dispose it.
            if (imgAtt == null) imgAtt = new FlexCel.Draw.TGdipUIImageAttributes();
            // The cast fails unless imgAtt is the GDI+ implementation.
            ImageAttributes ImageAtt = ((FlexCel.Draw.TGdipUIImageAttributes)imgAtt).Handle;
            // The handle local is passed by ref, so if the callee replaces it, the wrapper does
            // not see the new object.
            FlexCel.Draw.TGdipUIImage.MakeTransparent(ref ImageAtt, Opacity);
        }

        /// <summary>
        /// Transform the colors of aImg to make a set of transparent colors.
        /// </summary>
        /// <param name="imgAtt">Image Attributes to transform. If null, a new one will be created.</param>
        /// <param name="bgColor">Color for transformation of image background.</param>
        /// <param name="fgColor">Color for transformation of image foreground.</param>
        public static void ColorImage(ref TUIImageAttributes imgAtt, TUIColor bgColor, TUIColor fgColor)
        {
            // Same as MakeTransparent: a null imgAtt is replaced through ref, and the caller owns
            // the new object.
            if (imgAtt == null) imgAtt = new FlexCel.Draw.TGdipUIImageAttributes();
            ImageAttributes ImageAtt = ((FlexCel.Draw.TGdipUIImageAttributes)imgAtt).Handle;
            // Only the local handle is passed by ref, so a replacement does not reach the wrapper.
            FlexCel.Draw.TGdipUIImage.ColorImage(ref ImageAtt, bgColor, fgColor);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="TUIImageAttributes"/> and optionally releases the managed resources. 
        /// </summary>
        /// <param name="disposing">If true, releases the managed resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            //To be overriden by descendants.
        }
    }

    /// <summary>
    /// A platform independent representation of a System.Drawing.Image.
    /// </summary>
    /// <remarks>
    /// To create a new UIImage, use one of the static methods. If you are coming from an System.Drawing.Image, you can use the implicit conversion.
    /// </remarks>
    /// <since>6.1.1</since>
    public abstract class TUIImage : IDisposable
    {
        /// <summary>
        /// Width in pixels of the <see cref="TUIImage">Image</see>.
        /// </summary>
        /// <seealso cref="System.Drawing.Image" id="1"/>
        public abstract double Width
        {
            get;
        }

        /// <summary>
        /// Height in pixels of the <see cref="TUIImage">Image</see>.
        /// </summary>
        /// <seealso cref="System.Drawing.Image" id="1"/>
        public abstract double Height
        {
            get;
        }


        /// <summary>
        /// Width in points of the <see cref="TUIImage">Image</see>.
        /// </summary>
        public abstract double WidthInPoints
        {
            get;
        }

        /// <summary>
        /// Height in points of the <see cref="TUIImage">Image</see>.
        /// </summary>
        public abstract double HeightInPoints
        {
            get;
        }

        /// <summary>
        /// Type of encoding used to save the image.
        /// </summary>
        public abstract TXlsImgType RawFormat
        {
            get;
        }

        /// <summary>
        /// Internal drawing helper that gives an image with crop, transparency, brightness,
        /// contrast, gamma and shadow applied.
        /// </summary>
        [Keep]
        internal abstract TUIImage GetImageWithAtts(TUIRectangle srcRect, long transparentColor, int brightness, int contrast, int gamma, TUIColor shadowColor, bool ChangedParams);
        [Keep]
        internal abstract TUIImage GetTextureBitmap(TUIImageAttributes Attr);        

        /// <summary>Convert this image to Black and White format using Floyd/Steinberg dithering. Only the UI version can do this, it will thrown an exeption on the base (non UI) version.</summary>
        [System.Security.SecurityCritical]
        public abstract TUIImage ConvertToBWDither();

        /// <summary>Convert this image to Black and White format. Only the UI version can do this, it will thrown an exeption on the base (non UI) version.</summary>
        public abstract TUIImage ConvertToBiLevel();

        /// <summary>Convert this image to Gray Scale. Only the native version can do this, it will thrown an exeption on the base (non native) version.</summary>
        public abstract TUIImage ConvertToGrayscale();

        /// <summary>Convert this image to 256 color indexed. Only the native version can do this, it will thrown an exeption on the base (non native) version.</summary>
        [System.Security.SecurityCritical]
        public abstract TUIImage ConvertTo256Colors(); 

        /// <summary>Saves this image to a stream</summary>
        public abstract TXlsImgType Save(System.IO.Stream outMs, TXlsImgType ImgType);
        
        /// <summary>
        /// Return true if the image is a metafile.
        /// </summary>
        public abstract bool IsMetafile { get; }

        /// <summary>
        /// Converts a metafile to a bitmap. Only the native version can do this, it will thrown an exeption on the base (non native) version.
        /// </summary>
        /// <param name="Coords">Size in points for the current metafile.</param>
        public abstract TUIImage RasterMetafile(TUIRectangle Coords);

        /// <summary>
        /// Returns true if the image is a Grayscale image.
        /// </summary>
        public abstract bool Is8bitGrayscale { get; }

        /// <summary>
        /// Returns a new UIMultiPageSaver.
        /// </summary>
        /// <param name="outStream">Stream where the encoded image will be saved. <b>DO NOT</b> close this stream while saving multiple images using the returned UIMultiPageSaver.</param>
        /// <param name="ExportType">Encoding to use to save the image.</param>
        /// <param name="totalPages">Total amount of images that will be saved using this UIMultiPageSaver.</param>
        public abstract TUIMultiPageSaver SaveStart(System.IO.Stream outStream, ImageExportType ExportType, int totalPages);

 
		/// <summary>
		/// Gets the UI representation of an image.
		/// </summary>
		/// <param name="aFileName">File where the image is saved.</param>
        public static TUIImage FromFile(string aFileName)
        {
            // FileShare.Read lets other readers open the file at the same time. The stream is
            // closed when this returns, so FromStream must finish reading before then.
            using (System.IO.FileStream msSave = new System.IO.FileStream(aFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                return FromStream(msSave);
            }
        }

		/// <summary>
		/// Gets the UI representation of an image.
		/// </summary>
		/// <param name="aStream">Stream where the image is.</param>
		public static TUIImage FromStream(System.IO.Stream aStream)
		{
            // Always gives the GDI+ implementation.
            return new FlexCel.Draw.TGdipUIImage(aStream);
        }


        /// <summary>
        /// Creates an image that will be used as drawing surface.
        /// </summary>
        /// <param name="width">Width in pixels of the image.</param>
        /// <param name="height">Height in pixels of the image.</param>
        /// <param name="aPixelFormat">Pixel format of the image.</param>
        /// <param name="hres">Horizontal resolution of the created image, in points.</param>
        /// <param name="vres">Vertical resolution of the created image, in points.</param>
        public static TUIImage CreateBitmap(int width, int height, ImageColorDepth aPixelFormat, double hres, double vres)
        {
            // Converts the neutral colour depth to the GDI+ pixel format before the bitmap is
            // made.
            return FlexCel.Draw.GdipBitmapConstructor.CreateBitmap(width, height, FlexCel.Draw.TGdipUIImage.ConvertImageDepth(aPixelFormat), hres, vres);
        }

		/// <summary>
		/// Returns a UIImage from a System.Drawing.Image.
		/// </summary>
		/// <param name="img">Image to copy.</param>
		public static implicit operator TUIImage (System.Drawing.Image img)
		{
			// The false flag is passed to the wrapper, which indicates that it does not take
			// ownership; the caller still owns img.
			return new FlexCel.Draw.TGdipUIImage(img, false);
		}

		/// <summary>
		/// Returns a System.Drawing.Image from a FlexCel.Core.TUIImage.
		/// </summary>
		/// <param name="img">Image to copy.</param>
		public static implicit operator System.Drawing.Image ([Keep] TUIImage img)
		{
            // The cast fails unless img is the GDI+ implementation.
            return ((FlexCel.Draw.TGdipUIImage)img).HandleForImplicit;
        }

        #region IDisposable Members

        /// <summary>
        /// Releases all resources used by this UIImage.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="TUIImage"/> and optionally releases the managed resources. 
        /// </summary>
        /// <param name="disposing">If true, releases the managed resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            //To be overriden by descendants.
        }

        /// <summary>
        /// Saves this image to a file.
        /// </summary>
        /// <param name="fileName">The name of the file to save to.</param>
        /// <param name="ImgType">Format to be used when saving the image.</param>
        /// <returns>The format in which the image was saved.</returns>
        public TXlsImgType Save(string fileName, TXlsImgType ImgType)
        {
            // FileMode.Create replaces an existing file. The stream closes after Save returns.
            using (System.IO.FileStream msSave = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
            {
                return Save(msSave, ImgType);
            }
        }

        /// <summary>
        /// Return true if the current platform supports multi page saving of images, false otherwise.
        /// </summary>
        public static bool SupportsMultiPage()
        {
            // This build always supports multi-page saving.
            return true;
        }
    }

    /// <summary>
    /// Multipage savers are used to save more than one UIImage to the same output stream. As an example, this is useful to create multiple pages TIFF files, but even single TIFF images may hold more than one image.
    /// Saving images using a different format as the one used to create the UIMultipageSaver won't have an effect.
    /// </summary>
    /// <since>6.1.1</since>
    public abstract class TUIMultiPageSaver : IDisposable
    {

        /// <summary>Adds an image to this <see cref="TUIMultiPageSaver"/>.</summary>
        /// <param name="imageToAdd">Image to add to this saver.</param>
        public abstract void SaveAdd(TUIImage imageToAdd);

        /// <summary>Saves and frees resources used by the <see cref="TUIMultiPageSaver"/>. Saving images after calling this method won't have an effect.</summary>
        public abstract void SaveEnd();

        protected TUIMultiPageSaver()
        {
        }

        #region IDisposable Members

        /// <summary>
        /// Releases all resources used by this UIMultiPageSaver.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="TUIMultiPageSaver"/> and optionally releases the managed resources. 
        /// </summary>
        /// <param name="disposing">If true, releases the managed resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            //To be overriden by descendants.
        }
    }
	
	/// <summary>
	/// Specifies the quality of the <see cref="System.Drawing.Graphics">GDI+ drawing surface</see> when rendering images.
	/// </summary>
	public struct TUIInterpolationMode
	{
		private readonly TInterpolationMode FValue;
		/// <summary>
		/// The default used by FromImage. It is a mutable static shared by the whole process.
		/// </summary>
		private static TUIInterpolationMode FFlexCelDefault = new TUIInterpolationMode(TInterpolationMode.Low);
        internal TUIInterpolationMode(TInterpolationMode aValue)
        {
            FValue = aValue;
         }

		/// <summary>
		/// Returns a <b>System.Drawing.Drawing2D.InterpolationMode</b> from a TUIInterpolationMode.
		/// </summary>
		/// <param name="im">Interpolation mode to convert.</param>
		[System.Runtime.Versioning.SupportedOSPlatform("windows")]
		public static implicit operator System.Drawing.Drawing2D.InterpolationMode(TUIInterpolationMode im)
		{
			// Maps each neutral mode to the GDI+ mode of the same name. Any value that is not
			// listed maps to Invalid.
			switch (im.FValue)
			{
				case TInterpolationMode.Bicubic:
					return System.Drawing.Drawing2D.InterpolationMode.Bicubic;

				case TInterpolationMode.Bilinear:
					return System.Drawing.Drawing2D.InterpolationMode.Bilinear;

				case TInterpolationMode.Default:
					return System.Drawing.Drawing2D.InterpolationMode.Default;

				case TInterpolationMode.High:
					return System.Drawing.Drawing2D.InterpolationMode.High;

				case TInterpolationMode.HighQualityBicubic:
					return System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

				case TInterpolationMode.HighQualityBilinear:
					return System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;

				case TInterpolationMode.Invalid:
					return System.Drawing.Drawing2D.InterpolationMode.Invalid;

				case TInterpolationMode.Low:
					return System.Drawing.Drawing2D.InterpolationMode.Low;

				case TInterpolationMode.NearestNeighbor:
					return System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;

				default:
					// Invalid must not be passed to a Graphics object, so the caller has to avoid
					// it.
					return System.Drawing.Drawing2D.InterpolationMode.Invalid;
			}
		}

		/// <summary>
		/// Returns a TUIInterpolationMode from a <b>System.Drawing.Drawing2D.InterpolationMode</b>
		/// </summary>
		/// <param name="im">Interpolation mode to copy.</param>
		[System.Runtime.Versioning.SupportedOSPlatform("windows")]
		public static implicit operator TUIInterpolationMode (System.Drawing.Drawing2D.InterpolationMode im)
		{
			// The reverse mapping; GDI+ values that are not listed also map to Invalid.
			switch (im)
			{
				case System.Drawing.Drawing2D.InterpolationMode.Bicubic:
					return TUIInterpolationMode.Bicubic;

				case System.Drawing.Drawing2D.InterpolationMode.Bilinear:
					return TUIInterpolationMode.Bilinear;

				case System.Drawing.Drawing2D.InterpolationMode.Default:
					return TUIInterpolationMode.Default;

				case System.Drawing.Drawing2D.InterpolationMode.High:
					return TUIInterpolationMode.High;

				case System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic:
					return TUIInterpolationMode.HighQualityBicubic;

				case System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear:
					return TUIInterpolationMode.HighQualityBilinear;

				case System.Drawing.Drawing2D.InterpolationMode.Invalid:
					return TUIInterpolationMode.Invalid;

				case System.Drawing.Drawing2D.InterpolationMode.Low:
					return TUIInterpolationMode.Low;

				case System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor:
					return TUIInterpolationMode.NearestNeighbor;

				default:
					return TUIInterpolationMode.Invalid;
			}
		}

		/// <summary>High-quality, bicubic interpolation. This is not as good as HighQuality Bicubic, but is faster.</summary>
		/// <seealso cref="System.Drawing.Drawing2D.InterpolationMode.Bicubic" id="1"/>
		public static TUIInterpolationMode Bicubic
		{ get { return new TUIInterpolationMode(TInterpolationMode.  Bicubic); } }


		/// <summary>Bilinear interpolation. No prerendering is done. This mode is not suitable for shrinking an image below 50 percent of its original size.</summary>
		/// <seealso cref="System.Drawing.Drawing2D.InterpolationMode.Bilinear" id="1"/>
		public static TUIInterpolationMode Bilinear
		{ get { return new TUIInterpolationMode(TInterpolationMode.  Bilinear); } }


		/// <summary>Specifies default mode. Only available with GDI+. For other rendering engines it is the equivalent of TUISmoothingMode.Low</summary>
		/// <seealso cref="System.Drawing.Drawing2D.InterpolationMode.Default" id="1"/>
		public static TUIInterpolationMode Default
		{ get { return new TUIInterpolationMode(TInterpolationMode.  Default); } }

		/// <summary>High quality interpolation.</summary>
		/// <seealso cref="System.Drawing.Drawing2D.InterpolationMode.High" id="1"/>
		public static TUIInterpolationMode High
		{ get { return new TUIInterpolationMode(TInterpolationMode.  High); } }

		/// <summary>High-quality, bicubic interpolation. Prerendering is done to ensure high quality.</summary>
		/// <seealso cref="System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic" id="1"/>
		public static TUIInterpolationMode HighQualityBicubic
		{ get { return new TUIInterpolationMode(TInterpolationMode.  HighQualityBicubic); } }

		/// <summary>High-quality, high-speed, bilinear interpolation. This is not available with GDI.</summary>
		/// <seealso cref="System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear" id="1"/>
		public static TUIInterpolationMode HighQualityBilinear
		{ get { return new TUIInterpolationMode(TInterpolationMode.  HighQualityBilinear); } }


		/// <summary>Specifies Invalid mode. For all rendering engines to be used with FlexCel, Invalid mode can not be passed to the graphics object.</summary>
		/// <seealso cref="System.Drawing.Drawing2D.InterpolationMode.Invalid" id="1"/>
		public static TUIInterpolationMode Invalid
		{ get { return new TUIInterpolationMode(TInterpolationMode.  Invalid); } }


		/// <summary>Low-quality, low-speed interpolation.</summary>
		/// <seealso cref="System.Drawing.Drawing2D.InterpolationMode.Low" id="1"/>
		public static TUIInterpolationMode Low
		{ get { return new TUIInterpolationMode(TInterpolationMode.  Low); } }
		
		
		/// <summary>Specifies that display is done using nearest-neighbor interpolation. This is faster, but less accurate than bilinear or bicubic mode.</summary>
		/// <seealso cref="System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor" id="1"/>
		public static TUIInterpolationMode NearestNeighbor
		{ get { return new TUIInterpolationMode(TInterpolationMode.  NearestNeighbor); } }

        /// <summary>
        /// InterpolationMode to use when it has not been set by the user. Initialized to Low.
        /// </summary>
        /// <since>6.27.3</since>
        public static TUIInterpolationMode FlexCelDefault
        {
            // Changing this affects every later FromImage call in the process.
            get { return FFlexCelDefault; }
            set { FFlexCelDefault = value; }
        }


        ///<summary>Returns whether two structures are equal.</summary>
        public static bool operator == (TUIInterpolationMode a1, TUIInterpolationMode a2)
		{
			return a1.FValue == a2.FValue;
		}

		///<summary>Returns whether two structures are different.</summary>
		public static bool operator != (TUIInterpolationMode a1, TUIInterpolationMode a2)
		{
			// Defined as the negation of ==, so the two always agree.
			return (a1.FValue == a2.FValue) != true;
		}

		/// <summary>Returns whatever two objects are equal.</summary>
		/// <param name="obj">The object to compare to.</param>
		public override bool Equals(object obj)
		{

			// A null or any other type is never equal.
			if (!(obj is TUIInterpolationMode)) return false;

			return ((TUIInterpolationMode)obj) == this; 
		}

		/// <summary>Returns a hash code.</summary>
		public override int GetHashCode()
		{
			// Uses the enum value, so equal modes give equal hashes, in line with ==.
			return ((int)FValue).GetHashCode();
		}

	}

	/// <summary>
	/// Specifies the rendering quality.
	/// </summary>
	public struct TUISmoothingMode
	{
		private readonly TSmoothingMode FValue;
		/// <summary>
		/// The default used by FromImage. It is a mutable static shared by the whole process.
		/// </summary>
		private static TUISmoothingMode FFlexCelDefault = new TUISmoothingMode(TSmoothingMode.None);
        internal TUISmoothingMode(TSmoothingMode aValue)
        {
            FValue = aValue;
        }

		/// <summary>
		/// Returns a <b>System.Drawing.Drawing2D.SmoothingMode</b> from a TUISmoothingMode.
		/// </summary>
		/// <param name="sm">Smoothing mode to convert.</param>
		[System.Runtime.Versioning.SupportedOSPlatform("windows")]
		public static implicit operator System.Drawing.Drawing2D.SmoothingMode(TUISmoothingMode sm)
		{
			// Maps each neutral mode to the GDI+ mode of the same name. Any value that is not
			// listed maps to Invalid.
			switch (sm.FValue)
			{
				case TSmoothingMode.AntiAlias:
					return System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

				case TSmoothingMode.Default:
					return System.Drawing.Drawing2D.SmoothingMode.Default;

				case TSmoothingMode.HighQuality:
					return System.Drawing.Drawing2D.SmoothingMode.HighQuality;

				case TSmoothingMode.HighSpeed:
					return System.Drawing.Drawing2D.SmoothingMode.HighSpeed;

				case TSmoothingMode.Invalid:
					return System.Drawing.Drawing2D.SmoothingMode.Invalid;

				case TSmoothingMode.None:
					return System.Drawing.Drawing2D.SmoothingMode.None;

				default:
					return System.Drawing.Drawing2D.SmoothingMode.Invalid;
			}
		}

		/// <summary>
		/// Returns a TUISmoothingMode from a <b>System.Drawing.Drawing2D.SmoothingMode</b>
		/// </summary>
		/// <param name="sm">Smoothingmode to copy.</param>
		[System.Runtime.Versioning.SupportedOSPlatform("windows")]
		public static implicit operator TUISmoothingMode(System.Drawing.Drawing2D.SmoothingMode sm)
		{
			// The reverse mapping; GDI+ values that are not listed also map to Invalid.
			switch (sm)
			{
				case System.Drawing.Drawing2D.SmoothingMode.AntiAlias:
					return TUISmoothingMode.AntiAlias;

				case System.Drawing.Drawing2D.SmoothingMode.Default:
					return TUISmoothingMode.Default;

				case System.Drawing.Drawing2D.SmoothingMode.HighQuality:
					return TUISmoothingMode.HighQuality;

				case System.Drawing.Drawing2D.SmoothingMode.HighSpeed:
					return TUISmoothingMode.HighSpeed;

				case System.Drawing.Drawing2D.SmoothingMode.Invalid:
					return TUISmoothingMode.Invalid;

				case System.Drawing.Drawing2D.SmoothingMode.None:
					return TUISmoothingMode.None;

				default:
					return TUISmoothingMode.Invalid;
			}
		}

		/// <summary>Specifies antialiased rendering.</summary>
		/// <seealso cref="System.Drawing.Drawing2D.SmoothingMode.AntiAlias" id="1"/>
		public static TUISmoothingMode AntiAlias
		{ get { return new TUISmoothingMode(TSmoothingMode.AntiAlias); } }

		/// <summary>Specifies the default mode.</summary>
		/// <seealso cref="System.Drawing.Drawing2D.SmoothingMode.Default" id="1"/>
		public static TUISmoothingMode Default
		{ get { return new TUISmoothingMode(TSmoothingMode.Default); } }

		/// <summary>Specifies high quality, low speed rendering.</summary>
		/// <seealso cref="System.Drawing.Drawing2D.SmoothingMode.HighQuality" id="1"/>
		public static TUISmoothingMode HighQuality
		{ get { return new TUISmoothingMode(TSmoothingMode.HighQuality); } }

		/// <summary>Specifies high speed, low quality rendering.</summary>
		/// <seealso cref="System.Drawing.Drawing2D.SmoothingMode.HighSpeed" id="1"/>
		public static TUISmoothingMode HighSpeed
		{ get { return new TUISmoothingMode(TSmoothingMode.HighSpeed); } }

		/// <summary>Specifies an invalid mode.</summary>
		/// <seealso cref="System.Drawing.Drawing2D.SmoothingMode.Invalid" id="1"/>
		public static TUISmoothingMode Invalid
		{ get { return new TUISmoothingMode(TSmoothingMode.Invalid); } }

		/// <summary>Specifies no antialiasing.</summary>
		/// <seealso cref="System.Drawing.Drawing2D.SmoothingMode.None" id="1"/>
		public static TUISmoothingMode None
		{ get { return new TUISmoothingMode(TSmoothingMode.None); } }

        /// <summary>
        /// SmoothingMode to use when it has not been set by the user. Initialized to None.
        /// </summary>
        /// <since>6.27.3</since>
        public static TUISmoothingMode FlexCelDefault
        {
            // Changing this affects every later FromImage call in the process.
            get { return FFlexCelDefault; }
            set { FFlexCelDefault = value; }
        }

		///<summary>Returns whether two structures are equal.</summary>
		public static bool operator == (TUISmoothingMode a1, TUISmoothingMode a2)
		{
			return a1.FValue == a2.FValue;
		}

		///<summary>Returns whether two structures are different.</summary>
		public static bool operator != (TUISmoothingMode a1, TUISmoothingMode a2)
		{
			// Defined as the negation of ==, so the two always agree.
			return (a1.FValue == a2.FValue) != true;
		}

		/// <summary>Returns whatever two objects are equal.</summary>
		/// <param name="obj">The object to compare to.</param>
		public override bool Equals(object obj)
		{

			// A null or any other type is never equal.
			if (!(obj is TUISmoothingMode)) return false;

			return ((TUISmoothingMode)obj) == this; 
		}

		/// <summary>Returns a hash code.</summary>
		public override int GetHashCode()
		{
			// Uses the enum value, so equal modes give equal hashes, in line with ==.
			return ((int)FValue).GetHashCode();
		}

	}

	/// <summary>
	/// The TUIGraphics class provides common rendering methods on TUIImages and other drawing surfaces without replicating overloads.
	/// </summary>
	public abstract class TUIGraphics : IDisposable
	{
		/// <summary>
		/// Clears the entire surface of this UIGraphics object and fills it with the specified background color.
		/// </summary>
		public abstract void Clear(TUIColor aColor);

        /// <summary>
        /// The name indicates it saves the current page unit and switches drawing to points; it is
        /// meant to be paired with RestorePageUnit.
        /// </summary>
        [Keep]
        internal abstract void PushPageUnitAndSetPoints();

        [Keep]
        internal abstract void RestorePageUnit();

        /// <summary>Sets the rendering quality of this TUIGraphics.</summary>
        /// <param name="aInterpolationMode">Interpolation (bilinear, bicubic) quality.</param>
        /// <param name="aSmoothingMode">Smoothing (antialias).</param>
        public abstract void SetMode(TUIInterpolationMode aInterpolationMode, TUISmoothingMode aSmoothingMode);

		protected TUIGraphics()
		{
		}

		/// <summary>
		/// Returns a wrapper of System.Drawing.Graphics.
		/// </summary>
		/// <param name="gr">Graphics to wrap.</param>
		public static implicit operator TUIGraphics (System.Drawing.Graphics gr)
		{
			// The false flag is passed to the wrapper, which indicates that it does not take
			// ownership; the caller still owns gr.
			return new FlexCel.Draw.TGdipUIGraphics(gr, false);
		}

		#region IDisposable Members

		/// <summary>
		/// Releases all resources used by this UIGraphics.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="TUIGraphics"/> and optionally releases the managed resources. 
		/// </summary>
		/// <param name="disposing">Whatever to also dispose managed objects.</param>
		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Returns a new <see cref="FlexCel.Core.TUIGraphics"/> from the given image. Uses the FlexCelDefault values of <see cref="FlexCel.Core.TUISmoothingMode"/> and <see cref="FlexCel.Core.TUIInterpolationMode"/>.
		/// </summary>
		/// <param name="Img">Image that will be drawed with this graphics. If this image is not a metafile, the Dpi of this graphics is the same as the bitmap. Changing the Dpi has undefined behavior.</param>
		public static TUIGraphics FromImage(TUIImage Img)
		{
			// Applies the process-wide FlexCelDefault modes, so a caller that needs other modes
			// must call SetMode afterwards.
			TUIGraphics rr = FromImageOnly(Img);
			rr.SetMode(TUIInterpolationMode.FlexCelDefault, TUISmoothingMode.FlexCelDefault);
			return rr;
		}

		private static TUIGraphics FromImageOnly([Keep] TUIImage Img)
		{
            // The cast fails unless Img is the GDI+ implementation. The new Graphics is passed
            // with the true flag, so the wrapper owns and disposes it.
            return new FlexCel.Draw.TGdipUIGraphics(System.Drawing.Graphics.FromImage(((FlexCel.Draw.TGdipUIImage)Img).Handle), true);
        }
	}
}
