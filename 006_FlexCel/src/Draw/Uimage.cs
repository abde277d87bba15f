using System;
using System.IO;

#region usings

using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Security;
using System.Runtime.Versioning;
using FlexCel.Core;

#endregion

namespace FlexCel.Draw
{
	/// <summary>
	/// Represents adjustments that can be done on a TGdipUIImage.
	/// </summary>
	/// <remarks>For more information about TUIImageAttributes and backend specific TUIImage manipulation, please read the <b>TUIImage Class</b> topic.</remarks>
	[SupportedOSPlatform("windows")]
	public class TGdipUIImageAttributes : TUIImageAttributes
	{
		private readonly ImageAttributes FAtts;
		internal TGdipUIImageAttributes()
		{
			FAtts = new ImageAttributes();
		}

		/// <summary>
		/// Handle to the underlying object.
		/// </summary>
		public ImageAttributes Handle {get {return FAtts;}}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (FAtts != null) FAtts.Dispose();
			}
			base.Dispose (disposing);
		}
	}

	/// <summary>
	/// Represents an GDI+ image, in a way that it can be used by FlexCel.
	/// </summary>
	/// <remarks>For more information about various image formats support and a list of classes in FlexCel that use images, please read the <b>Supported image formats</b> topic.</remarks>
	[SupportedOSPlatform("windows")]
	public class TGdipUIImage: TUIImage
	{

		private readonly Image FImage;
		private readonly Stream BackingStream;
		private bool NeedsDispose;
		#region ---------------Constructors------------------
		/// <summary>
		/// Creates a new instance of this class using the specified image.
		/// </summary>
		/// <param name="aImage">Image to create the TGdipUIImage.</param>
		/// <param name="aNeedsDispose">If true, the underlying image will be disposed when TGdipUIImage.Dispose is called.
		/// Set to false to reuse the same image in different TGdipUIImage instances.</param>
		public TGdipUIImage(Image aImage, bool aNeedsDispose)
		{
			FImage = aImage;
			NeedsDispose = aNeedsDispose;
		}

		/// <summary>
		/// Creates a new instance of this class using a stream that has the supported image format.
		/// </summary>
		/// <param name="aStream">Stream to create the TGdipUIImage.</param>
		public TGdipUIImage(Stream aStream)
		{
			// The image is read from a private in-memory copy because GDI+ requires the stream
			// passed to Image.FromStream to stay open for the image's whole lifetime. The copy
			// lets the caller close or reuse aStream. A stream longer than int.MaxValue bytes
			// throws OverflowException here.
			BackingStream = new MemoryStream(checked((int)aStream.Length));
			
			// Copying starts at position 0 whatever the caller's stream position was, so aStream
			// must be seekable.
			aStream.Position = 0;
			Sh.CopyStream(aStream, BackingStream);
			
			// The position is rewound after the copy left it at the end; otherwise FromStream
			// would see no data.
			BackingStream.Position = 0;
			FImage = Image.FromStream(BackingStream);
			// This instance made the image, so Dispose releases it before BackingStream.
			NeedsDispose = true;
		}
		#endregion

		#region ---------------Size------------------

		/// <summary>
		/// Returns the width of the image in pixels.
		/// </summary>
		public override double Width
		{get {return FImage.Width;}}
	
		/// <summary>
		/// Returns the height of the image in pixels.
		/// </summary>
		public override double Height
		{get {return FImage.Height;}}
	
		/// <summary>
		/// Width of this image in points (1/72 inched).
		/// </summary>
		public override double WidthInPoints
		{
			get 
			{ 
				if (FlexCelConfig.DpiForReadingImages != 0) 
				{
                    // When a global DPI is configured, it overrides the resolution stored in the
                    // file. Width and DpiForReadingImages are both integers here, so the division
                    // truncates. For example, 100 px at 96 dpi gives 7200/96 = 75 points.
                    return FImage.Width * 72 / FlexCelConfig.DpiForReadingImages;
				}
				else 
				if (FImage.HorizontalResolution == 0)
				{
					// Used when the file carries no resolution; dpiForNoResolution stands in for
					// the missing value.
					return FImage.Width * 72/dpiForNoResolution;
				}
				else
				{
					// Example: a 300 px wide image stored at 150 dpi is 300*72/150 = 144 points.
					return FImage.Width * 72.0/ FImage.HorizontalResolution;
				}
			}
		}
	
		/// <summary>
		/// Height of this image in points (1/72 inched).
		/// </summary>
		public override double HeightInPoints
		{
			get 
			{ 
				// Same precedence as WidthInPoints: configured DPI first, then the DPI fallback
				// for a zero resolution, then the file's own resolution.
				if (FlexCelConfig.DpiForReadingImages != 0) return FImage.Height * 72 / FlexCelConfig.DpiForReadingImages;
				if (FImage.VerticalResolution == 0)
				{
					return FImage.Height * 72/dpiForNoResolution;
				}
				else
				{
					return FImage.Height* 72.0/ FImage.VerticalResolution;
				}
			}
		}
		#endregion
	
		#region ---------------ImageSaving------------------
		/// <summary>
		/// Returns the image type of original image.
		/// </summary>
		public override TXlsImgType RawFormat 
		{
			get 
			{
				if (FImage.RawFormat.Equals(ImageFormat.Emf)) return TXlsImgType.Emf;
				if (FImage.RawFormat.Equals(ImageFormat.Wmf)) return TXlsImgType.Wmf;
				if (FImage.RawFormat.Equals(ImageFormat.Jpeg)) return TXlsImgType.Jpeg;
				if (FImage.RawFormat.Equals(ImageFormat.Png)) return TXlsImgType.Png;
				if (FImage.RawFormat.Equals(ImageFormat.Bmp)) return TXlsImgType.Bmp;
				if (FImage.RawFormat.Equals(ImageFormat.Tiff)) return TXlsImgType.Tiff;
				if (FImage.RawFormat.Equals(ImageFormat.Gif)) return TXlsImgType.Gif;
				return TXlsImgType.Unknown;
			}
		}

		/// <summary>
		/// Saves the image to a Stream.
		/// </summary>
		/// <param name="outMs">Stream that will be used to save the image.</param>
		/// <param name="ImgType">Type of save wanted. WMF are only supported if running on MS-Windows.</param>
		/// <returns>Image format used. As some image can be saved in different formats, the image format could be different than the requested type.</returns>
		/// <remarks>For more information about various image formats support and a list of classes in FlexCel that use images, please read the <b>Supported image formats</b> topic.</remarks>
		public override TXlsImgType Save(Stream outMs, TXlsImgType ImgType)
		{
			if (ImgType == TXlsImgType.Bmp)
			{
				// BMP is routed through SaveAsBMPNot32, which may re-encode to 32bpp PArgb. The
				// returned type stays Bmp.
				SaveAsBMPNot32(outMs);
				return ImgType;
			}

			// For any other type, the returned value is always the requested ImgType.
			// GetImageFormat throws for a type it does not map, including Unknown.
			FImage.Save(outMs, GetImageFormat(ImgType));
            return ImgType;
		}

		private void SaveAsBMPNot32(Stream outStream)
		{
			// Any format listed in IsLessThan32 is redrawn into a new 32bpp PArgb bitmap before
			// saving. All other formats, including 32bpp Argb/PArgb, are saved unchanged.
			if (IsLessThan32(FImage.PixelFormat))
			{
				PixelFormat AlternatePixelFormat = PixelFormat.Format32bppPArgb;
				using (Bitmap Img = new Bitmap(FImage.Width, FImage.Height, AlternatePixelFormat)) 
				{
					// The new bitmap gets the source's DPI so the saved BMP keeps the same
					// physical size.
					Img.SetResolution(FImage.HorizontalResolution, FImage.VerticalResolution); //Dpi Might have changed on the new resized image when drawing.		
					using (Graphics g = Graphics.FromImage(Img))
					{
						// The canvas is cleared to white first, so any area the source does not
						// cover comes out white.
						g.Clear(System.Drawing.Color.White);
						g.DrawImageUnscaled(FImage, 0,0);
					}
					Img.Save(outStream, ImageFormat.Bmp);
				}
			}
			else
				FImage.Save(outStream, ImageFormat.Bmp);
		}


		private static bool IsLessThan32(PixelFormat pf)
		{
			switch (pf)
			{
				// Despite the method's name, this list includes formats of 32, 48 and 64 bits
				// (32bppRgb, 48bppRgb, 64bppArgb, 64bppPArgb) as well as Extended. Every listed
				// format is re-encoded.
				case PixelFormat.Extended:
				case PixelFormat.Format16bppArgb1555:
				case PixelFormat.Format16bppGrayScale:
				case PixelFormat.Format16bppRgb555:
				case PixelFormat.Format16bppRgb565:
				case PixelFormat.Format1bppIndexed:
				case PixelFormat.Format24bppRgb:
				case PixelFormat.Format32bppRgb:
				case PixelFormat.Format4bppIndexed:
				case PixelFormat.Format48bppRgb:
				case PixelFormat.Format64bppArgb:
				case PixelFormat.Format64bppPArgb:
				case PixelFormat.Format8bppIndexed:
					return true;
			}
			return false;
		}

		private static ImageFormat GetImageFormat(TXlsImgType ImgType)
		{
			switch (ImgType)
			{
				case TXlsImgType.Emf:
					return ImageFormat.Emf;

				case TXlsImgType.Wmf:
					return ImageFormat.Wmf;

				case TXlsImgType.Jpeg:
					return ImageFormat.Jpeg;

				case TXlsImgType.Png:
					return ImageFormat.Png;

				case TXlsImgType.Bmp:
					return ImageFormat.Bmp;

				case TXlsImgType.Tiff:
					return ImageFormat.Tiff;

				case TXlsImgType.Gif:
					return ImageFormat.Gif;

				default:
					// ThrowException throws, so the return after the switch is only there to
					// satisfy the compiler.
					FlxMessages.ThrowException(FlxErr.ErrInvalidImageType);
					break;
			}
			return null;
		}
		#endregion

		#region RasterizeWMF
		/// <summary>
		/// Rasterizes an image if it is a WMF. Does nothing otherwise.
		/// </summary>
		/// <param name="Source">Image to be rasterized.</param>
		/// <returns>A new image (or the old one if it is not a WMF).</returns>
		public static Image RasterizeWMF(Image Source)
		{
			// new Bitmap(Image) rasterizes any image, not only a WMF, and always returns a new
			// object that the caller owns.
			Bitmap bmp = new Bitmap(Source);

			// The DPI is forced to the library-wide image DPI so later point-size calculations use
			// a known resolution.
			bmp.SetResolution(FlxConsts.DpiForImages, FlxConsts.DpiForImages);
			return bmp;
		}
		#endregion

		#region Grayscale, dothered, etc.
		/// <summary>
		/// Floyd Steinberg Dither to convert a 24bit color image to 8bit black and white.
		/// </summary>
		/// <returns>A black and white image.</returns>
		[SecurityCritical]
		public override TUIImage ConvertToBWDither()
		{
			// The cast throws InvalidCastException if FImage is a Metafile or anything else that
			// is not a Bitmap.
			return FloydSteinbergDither.ConvertToBlackAndWhite((Bitmap)FImage);
		}

		/// <summary>
		/// Converts a 24bit color image to 1bit black and white.
		/// </summary>
		/// <returns>A black and white image.</returns>
		public override TUIImage ConvertToBiLevel()
		{
			using (new ImageAttributes())
			{
				float Threshold = (.5F);
				float GrayScale = 0.33F;
				// Every output channel gets the same gray, 0.33 of each input channel, plus the
				// offset 0.33*0.5 = 0.165; the threshold then turns each pixel black or white, so
				// a gray above 0.5 (an input average above about 0.34) comes out white. Alpha
				// passes through unchanged.
				float ResAdjusted = (GrayScale * Threshold);

				float[][] ptsArray = {
										 new float[] {GrayScale, GrayScale, GrayScale, 0, 0}, // Red
										 new float[] {GrayScale, GrayScale, GrayScale, 0, 0}, // Green
										 new float[] {GrayScale, GrayScale, GrayScale, 0, 0}, // Blue
										 new float[] {0, 0, 0, 1.0F, 0}, // Alpha
										 new float[] {ResAdjusted, ResAdjusted, ResAdjusted, 0, 1.0F}};

				ColorMatrix clrMatrix = new ColorMatrix(ptsArray);
				return ConvertImage(clrMatrix, Threshold);
			}
		}

		/// <summary>
		/// Converts a color image to a grayscale one.
		/// </summary>
		/// <returns>A gray image.</returns>
		public override TUIImage ConvertToGrayscale()
		{
			// GDI+ color matrices are row-vector form: row i says how input channel i feeds each
			// output. Each column therefore holds the luma weights 0.299/0.587/0.114, and each
			// output channel gets the same gray value. Alpha passes through.
			float[][] CMatrix = {
									new float[] { 0.299F, 0.299F, 0.299F, 0, 0 },
									new float[] { 0.587F, 0.587F, 0.587F, 0, 0 },
									new float[] { 0.114F, 0.114F, 0.114F, 0, 0 },
									new float[] { 0, 0, 0, 1, 0 },
									new float[] { 0, 0, 0, 0, 1 }};
			ColorMatrix clrMatrix = new ColorMatrix(CMatrix);	
			return ConvertImage(clrMatrix);
		}

		private TUIImage ConvertImage(ColorMatrix cm, float Threshold = -1)
		{

			using (ImageAttributes ia = new ImageAttributes())
			{
				ia.SetColorMatrix(cm);
				// A threshold of 0 to 1 sets each channel to 0 or 1 after the matrix; -1 sets none.
				if (Threshold >= 0) ia.SetThreshold(Threshold);

				// The target is always 32bpp Argb so alpha survives the matrix. Its DPI is reset
				// to the library-wide image DPI, not the source's.
				Bitmap bmp = new Bitmap(FImage.Width, FImage.Height, PixelFormat.Format32bppArgb);
				try
				{
					bmp.SetResolution(FlxConsts.DpiForImages, FlxConsts.DpiForImages); 
				
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        g.DrawImage(FImage,
                            new Rectangle(0, 0, FImage.Width, FImage.Height),
                            0, 0, FImage.Width, FImage.Height,
                            GraphicsUnit.Pixel, ia);
                    }
                }
				catch 
				{
					// The bitmap is disposed only on failure; on success the caller owns the
					// returned bitmap.
					bmp.Dispose();
					throw;
				}
				return bmp;
			}

		}


		#endregion

		#region Color256
		/// <summary>
		/// Converts a 24bit image to a 8 bit image with 256 colors.
		/// </summary>
		/// <returns>A 8 bit depth image with 256 colors stored in the palette.</returns>
		[SecurityCritical]
		public override TUIImage ConvertTo256Colors()
		{			
			return OctreeQuantizer.ConvertTo256Colors(FImage);
		}

		#endregion

		/// <summary>
		/// Returns true if the image is a metafile.
		/// </summary>
		public override bool IsMetafile
		{
			get {return FImage is Metafile;}
		}

		/// <summary>
		/// Creates a bitmap image from a metafile. Returns null if Image is not a metafile.
		/// </summary>
		/// <param name="Coords">Size in TWIPS of the resulting image. The image will be scaled to match those coordinates.</param>
		/// <returns>A new image with all the text and vectors of the original image as bitmaps.</returns>
		public override TUIImage RasterMetafile(TUIRectangle Coords)
		{
			// Coords is in twips, at 1440 per inch. Example: 2880 twips wide at 96 dpi gives
			// 2880*96/1440 = 192 px. A result above int.MaxValue throws OverflowException.
			int Width = checked((int)(Coords.Width * FlxConsts.DpiForImages / 1440));
			int Height = checked((int)(Coords.Height * FlxConsts.DpiForImages / 1440));

			// A size that truncates below 1 pixel is raised to 1 before both are scaled by 50, so a
			// tiny metafile gives a small bitmap and never a zero-size one, which would throw.
			if (Width < 1 || Height < 1)
			{
				Width = checked(Math.Max(Width, 1) * 50);
				Height = checked(Math.Max(Height, 1) * 50);
			}

			Bitmap bmp = GdipBitmapConstructor.CreateBitmap(Width, Height);

			try
			{
				Graphics g = Graphics.FromImage(bmp);
				try
				{
					// The TUI enum values are cast straight to the GDI+ enums, so their numeric
					// values must stay aligned.
					g.InterpolationMode = (InterpolationMode)TUIInterpolationMode.HighQualityBicubic;
					g.SmoothingMode = (SmoothingMode)TUISmoothingMode.AntiAlias;
					g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
					g.DrawImage(FImage, 0, 0, bmp.Width, bmp.Height);
				}
				finally
				{
					g.Dispose();
				}
			}
			catch (Exception)
			{
				bmp.Dispose();
				throw;
			}

			return bmp;
		}

        internal override TUIImage GetTextureBitmap(TUIImageAttributes Attr)
        {
            // This copy is made even when Attr is null. In that case the copy itself is returned,
            // and the caller owns it.
            Bitmap Img = new Bitmap(FImage);
            try
            {
                Img.SetResolution(FImage.HorizontalResolution, FImage.VerticalResolution);//copying image loses the res.
                if (Attr == null) return Img;

                // The attributed bitmap has the source's pixel size. It does not get the
                // resolution set on Img above.
                Bitmap AttImage = GdipBitmapConstructor.CreateBitmap(FImage.Width, FImage.Height);
                try
                {
                    using (Graphics g = Graphics.FromImage(AttImage))
                    {
                        Rectangle fromRect = new Rectangle(0, 0, Img.Width, Img.Height);
                        // Attr must be a TGdipUIImageAttributes; any other TUIImageAttributes
                        // throws InvalidCastException.
                        g.DrawImage(Img, fromRect, 0, 0, Img.Width, Img.Height, GraphicsUnit.Pixel, ((TGdipUIImageAttributes)Attr).Handle);
                        Img.Dispose();
                        // Img is set to null so the outer catch does not dispose it a second time
                        // if a later step throws.
                        Img = null;
                        return AttImage;
                    }
                }
                catch
                {
                    AttImage.Dispose();
                    throw;
                }
            }
            catch
            {
                if (Img != null) Img.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Image is 8 bits per pixel grayscale.
        /// </summary>
        public override bool Is8bitGrayscale
		{
			get
			{
				// This only checks for 8bpp indexed. The palette is not inspected, so an 8bpp
				// colour palette also reports true.
				return FImage.PixelFormat == PixelFormat.Format8bppIndexed;
			}
		}

        #region Internal
        internal static PixelFormat ConvertImageDepth(ImageColorDepth id)
        {
            switch (id)
            {
                // Any depth not listed falls back to 24bpp.
                default:
                    return PixelFormat.Format24bppRgb;
                // Both 8-bit variants map to the same indexed pixel format. Any difference between
                // them has to come from the palette.
                case ImageColorDepth._8bppGrayscale:
                    return PixelFormat.Format8bppIndexed;
                case ImageColorDepth._8bplIndexed:
                    return PixelFormat.Format8bppIndexed;
                case ImageColorDepth._24bpp:
                    return PixelFormat.Format24bppRgb;

            }
        }

        /// <summary>
		/// Handle to the underlying Gdi+ image.
		/// </summary>
		public Image Handle
		{
			get { return FImage; }
		}

		/// <summary>
		/// Returns the image and clears NeedsDispose, so the image is no longer disposed by this instance. Only for internal use.
		/// </summary>
		internal Image HandleForImplicit
		{get 
			 {
				 // Ownership passes to the caller: after this, Dispose leaves the image alive, and
				 // the flag is never set back.
				 NeedsDispose = false; 
				 return FImage;
			 }
		}
		#endregion

		#region Image Adjustments
		/// <summary>
		/// Adjusts an image attribute for a brightness and contrast.
		/// </summary>
		/// <param name="imgAtt">Image attribute to adjust. If null, a new ImageAttributes will be created.</param>
		/// <param name="brightness">Brightness from 0 to 255. With 255 all colors will be white, with 0 all colors will be black.</param>
		/// <param name="contrast">Contrast from 0 to 100. With 0 the image will be gray.</param>
		public static void AdjustImage(ref ImageAttributes imgAtt, int brightness, int contrast)
		{
			// Passing null creates a new ImageAttributes, which the caller must then dispose. An
			// existing instance has its colour matrix replaced.
			if (imgAtt == null) imgAtt = new ImageAttributes();

			double ca = contrast / 100.0;
			double b = brightness/255.0;

			
			// Colour matrix channels run 0..1: contrast scales around mid-gray (S) and brightness
			// moves the level (C). Brightness 128 and contrast 100 give c1≈0.004, nearly unchanged;
			// up to contrast 100, brightness 0 gives black and 255 white.
			double S = -1.0/2;
			double C = 2 * b - 1.0/2;
			double c1 = ca*S + C;

			float[][] ptsArray = {new float[] {(float)ca, 0, 0, 0, 0}, // Red
									 new float[] {0, (float)ca,  0, 0, 0}, // Green
				                     new float[] {0, 0, (float)ca,  0, 0}, // Blue
									 new float[] {0, 0,  0,  1.0f, 0}, // Alpha
									 new float[] {(float)c1,(float) c1, (float)c1, 0, 1.0f}};

			ColorMatrix clrMatrix = new ColorMatrix(ptsArray);
			imgAtt.SetColorMatrix(clrMatrix);
		}

		/// <summary>
		/// Adjusts an image attribute to gray it while preserving transparency.
		/// </summary>
		/// <param name="imgAtt">Image attribute to adjust. If null, a new ImageAttributes will be created.</param>
		/// <param name="shadowColor">Color to what the image will be adjusted to. Original image opacity will be multiplied by shadowColor opacity to get the final image opacity.</param>
		public static void MakeImageGray(ref ImageAttributes imgAtt, TUIColor shadowColor)
		{
			if (imgAtt == null) imgAtt = new ImageAttributes();

			// All RGB inputs are zeroed, so every pixel becomes shadowColor's RGB. Source alpha is
			// scaled by shadowColor.A/255, so the shape is kept.
			float[][] ptsArray = {new float[] {0, 0, 0,  0, 0}, // Red
									 new float[] {0, 0,  0, 0, 0}, // Green
									 new float[] {0, 0, 0,  0, 0}, // Blue
									 new float[] {0, 0, 0,  shadowColor.A/255.0f, 0}, // Alpha
									 new float[] {shadowColor.R /255.0f, shadowColor.G /255.0f, shadowColor.B /255.0f, 0, 1}};

			ColorMatrix clrMatrix = new ColorMatrix(ptsArray);
			imgAtt.SetColorMatrix(clrMatrix);
		}

		/// <summary>
		/// Adjusts an image attribute to make it transparent.
		/// </summary>
		/// <param name="imgAtt">Image attribute to adjust. If null, a new ImageAttributes will be created.</param>
		/// <param name="Opacity">Image attribute to adjust. If 1, the image will be fully opaque, if 0 it will be fully transparent.</param>
		public static void MakeTransparent(ref ImageAttributes imgAtt, double Opacity)
		{
			if (imgAtt == null) imgAtt = new ImageAttributes();

			float[][] ptsArray = {new float[] {1, 0, 0,  0, 0}, // Red
									 new float[] {0, 1,  0, 0, 0}, // Green
									 new float[] {0, 0, 1,  0, 0}, // Blue
									 new float[] {0, 0, 0,  (float)Opacity, 0}, // Alpha
									 new float[] {0, 0, 0,  0,  1}};

			ColorMatrix clrMatrix = new ColorMatrix(ptsArray);
			imgAtt.SetColorMatrix(clrMatrix);
		}

		/// <summary>
		/// Color an image with bgColor as the transparent color and fgColor as the base line color.
		/// </summary>
		public static void ColorImage(ref ImageAttributes imgAtt, TUIColor bgColor, TUIColor fgColor)
		{
			if (imgAtt == null) imgAtt = new ImageAttributes();

			float rFg = fgColor.R / 255.0f;
			float rBg = bgColor.R / 255.0f;
			float gFg = fgColor.G / 255.0f;
			float gBg = bgColor.G / 255.0f;
			float bFg = fgColor.B / 255.0f;
			float bBg = bgColor.B / 255.0f;
			float aFg = fgColor.A / 255.0f;
			float aBg = bgColor.A / 255.0f;

			// Each channel is mapped linearly as out = bg + v*(fg - bg). An input of 0 yields
			// bgColor and an input of 1 yields fgColor; alpha is mapped the same way.
			float[][] ptsArray = {
									 new float[] {rFg - rBg, 0, 0,  0, 0}, // Red
									 new float[] {0, gFg - gBg,  0, 0, 0}, // Green
									 new float[] {0, 0, bFg - bBg,  0, 0}, // Blue
									 new float[] {0, 0, 0,  aFg - aBg, 0}, // Alpha
									 new float[] {rBg, gBg, bBg, aBg, 1}};

			ColorMatrix clrMatrix = new ColorMatrix(ptsArray);
			imgAtt.SetColorMatrix(clrMatrix);
		}

        #endregion

        #region TIFF
        /// <summary>
        /// Prepares amultipage image to be saved. Write each page with <see cref="TUIMultiPageSaver.SaveAdd"/> method and end the process with <see cref="TUIMultiPageSaver.SaveEnd"/> method.
        /// </summary>
        /// <param name="outStream">Stream where the image is saved. </param>
        /// <param name="ExportType">Export type of the file. Use <see cref="ImageExportType.Tiff"/> to create a standard Tiff file, and <see cref="ImageExportType.TiffCompressed"/> to create a compressed file that is also supported by fax machines.</param>
        /// <param name="totalPages">Total number of pages in the file.</param>
        /// <returns>A TUIMultiPageSaver descendant used to save an animation.</returns>
        public override TUIMultiPageSaver SaveStart(Stream outStream, ImageExportType ExportType, int totalPages)
        {
            int ParamCount = 1;
            // Tiff and TiffCompressed need a second slot for the compression parameter. Any other
            // ExportType leaves Param[1] unset, and the constructor then fails when it disposes
            // Param[1].
            if (ExportType == ImageExportType.Tiff || ExportType == ImageExportType.TiffCompressed) ParamCount++;

            return new TGdipUIMultiPageParameters(outStream, ParamCount, ExportType, FImage);
        }

        /// <summary>
        /// Creates an exact copy of this instance.
        /// </summary>
        public TUIImage Clone()
        {
            // An image loaded from a stream is cloned by decoding its buffered bytes again. Other
            // images are cloned with Image.Clone; either way the new instance owns its image and
            // disposes it.
            if (BackingStream != null) return new TGdipUIImage(BackingStream);
            if (FImage != null) return new TGdipUIImage((Image)FImage.Clone(), true);
            return null;
        }
        #endregion
        #region IDisposable Members

        /// <summary>
		/// Releases the resources used by this Object.
		/// </summary>
		/// <param name="disposing">True if Calling IDisposable.Dispose. False if called by the Finalizer.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The stream is disposed after the image, because a stream-backed image may still
				// read from it until the image is gone.
				if (FImage != null && NeedsDispose) FImage.Dispose();
                if (BackingStream != null) BackingStream.Dispose();
            }

			base.Dispose (disposing);
		}
		#endregion	
	}

	#region Multipage
    /// <summary>
    /// A class to save animations in TIFF/FAX
    /// </summary>
    [SupportedOSPlatform("windows")]
    public class TGdipUIMultiPageParameters : TUIMultiPageSaver
	{
		private EncoderParameters EncoderParam;
		[Borrower]
		private readonly ImageCodecInfo Info;
		[Borrower]
        private readonly Image FImage;

		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		/// <param name="outStream">Stream to include the image.</param>
		/// <param name="ParamCount">Max number of params that will be used on <see cref="TGdipUIMultiPageParameters.SaveAdd"/></param>
		/// <param name="ExportType">Type of export wanted.</param>
		/// <param name="aImage">First frame of the image to be saved.</param>
		public TGdipUIMultiPageParameters(Stream outStream, int ParamCount, ImageExportType ExportType, Image aImage)
		{
			EncoderParam = new EncoderParameters(ParamCount);
			// Param[0] stays SaveFlag for the whole save. Param[1] is reused, first for
			// compression and later for the page and flush flags.
			EncoderParam.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.MultiFrame);

			switch (ExportType)
			{
				case ImageExportType.Tiff:
					EncoderParam.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)EncoderValue.CompressionLZW);
					break;
				case ImageExportType.TiffCompressed:
					EncoderParam.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)EncoderValue.CompressionCCITT4);
					break;
			}

			Info = GetTiffEncoder();
			FImage = aImage;
			// The first Save writes the first frame and starts the multi-frame stream. Every
			// SaveAdd must be called on this same image object.
			FImage.Save(outStream, Info, EncoderParam);
			
			// The compression parameter is only needed for the first frame. From here on, Param[1]
			// marks each added frame as a new page.
			EncoderParam.Param[1].Dispose();
			EncoderParam.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
		}

		private static ImageCodecInfo GetTiffEncoder()
		{
			ImageCodecInfo[] ici = ImageCodecInfo.GetImageEncoders();
			for (int i = 0; i < ici.Length; i++)
			{
				ImageCodecInfo codecInfo = ici[i];
				// The first encoder whose MIME type is image/tiff is used. If none is found,
				// ThrowException throws.
				if (codecInfo.MimeType == "image/tiff") return codecInfo;
			}

			FlxMessages.ThrowException(FlxErr.ErrSaveImageTiffEncoderNotFound);
			return null;
		}

		/// <summary>
		/// Adds another image to the Multipage file.
		/// </summary>
		/// <param name="imageToAdd">Image to add.</param>
		public override void SaveAdd(TUIImage imageToAdd)
		{
			TGdipUIImage img = (TGdipUIImage)imageToAdd;
			// The added image must be a TGdipUIImage; its handle is written as a new page using
			// the page flag set in the constructor.
			FImage.SaveAdd(img.Handle, EncoderParam);
		}

		/// <summary>
		/// Must be called after all the images are added and before closing the stream.
		/// </summary>
		public override void SaveEnd()
		{
			// This replaces the page parameter without disposing it, and writes the Flush flag
			// that closes the multi-frame file. Pages added after this are not part of the file.
			EncoderParam.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.Flush);

			FImage.SaveAdd(EncoderParam);
		}


		/// <summary>
		/// Releases all resources used by this instance.
		/// </summary>
		/// <param name="disposing">True when called by the user explicitly. False when called by the finalizer.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (EncoderParam != null)
				{
					EncoderParam.Dispose();
				}
				EncoderParam = null;
			}
			base.Dispose (disposing);
		}

	}

	#endregion
}
