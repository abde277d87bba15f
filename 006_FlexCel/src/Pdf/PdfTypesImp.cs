using System;
using System.IO;
using System.IO.Compression;
using System.Drawing.Imaging;
using FlexCel.Core;
using System.Runtime.CompilerServices;
using FlexCel.Render;

namespace FlexCel.Pdf
{
	/// <summary>
	/// Header values of a PNG, kept together with its image stream and any palette, transparency or
	/// mask bytes.
	/// </summary>
	internal sealed class TPdfPngData
	{
		/// <summary>
		/// Int64 holds the full unsigned 32-bit width and height a PNG header allows without going
		/// negative.
		/// </summary>
		internal Int64 Height;
		internal Int64 Width;
		internal byte BitDepth;
		internal byte ColorType;
		internal byte CompressionMethod;
		internal byte FilterMethod;
		internal byte InterlaceMethod;

		internal double HorizontalResolution;
		internal double VerticalResolution;

		internal MemoryStream Data;
		/// <summary>
		/// These stay null unless filled in later, so check for null before using them.
		/// </summary>
		internal byte[] PLTE = null;
		internal byte[] tRNS = null;
		internal byte[] SMask = null;
		internal byte[] OneBitMask = null;

		internal TPdfPngData(MemoryStream aData)
		{
			// The caller's stream is kept, not copied, so later changes to it show through here.
			this.Data = aData;
		}

	}

	/// <summary>
	/// Provides information about a png file, needed to render it on a pdf.
	/// </summary>
	public sealed class TPngInformation
	{

		internal Int64 FHeight;
		internal Int64 FWidth;
		internal byte FBitDepth;
		internal byte FColorType;
		internal double FHorizontalResolution;
		internal double FVerticalResolution;
		internal byte FCompressionMethod;
		internal byte FFilterMethod;
		internal byte FInterlaceMethod;

		/// <summary>
		/// Creates a new instance of TPngInformation.
		/// </summary>
		public TPngInformation()
		{
		}

		/// <summary>
		/// Only header fields are copied, so this public object never holds the image stream,
		/// palette or mask bytes.
		/// </summary>
		internal TPngInformation(TPdfPngData Data)
		{
			FHeight = Data.Height;
			FWidth = Data.Width;
			FBitDepth = Data.BitDepth;
			FColorType = Data.ColorType;
			FHorizontalResolution = Data.HorizontalResolution;
			FVerticalResolution = Data.VerticalResolution;
			FCompressionMethod = Data.CompressionMethod;
			FFilterMethod = Data.FilterMethod;
			FInterlaceMethod = Data.InterlaceMethod;
		}

		/// <summary>
		/// Height in pixels.
		/// </summary>
		public Int64 Height{
			get{return FHeight;}
			set {FHeight = value;}
		}

		/// <summary>
		/// Width in pixels.
		/// </summary>
		public Int64 Width
		{
			get{return FWidth;}
			set {FWidth = value;}
		}

		/// <summary>
		/// Bit depth.
		/// </summary>
		public byte BitDepth
		{
			get{return FBitDepth;}
			set {FBitDepth = value;}
		}

		/// <summary>
		/// Pixel format
		/// </summary>
		public byte ColorType
		{
			get{return FColorType;}
			set {FColorType = value;}
		}



		/// <summary>
		/// Compression method.
		/// </summary>
		public byte CompressionMethod
		{
			get {return FCompressionMethod;}
			set {FCompressionMethod = value;}
		}




		/// <summary>
		/// Horizontal Resolution in pixels/inch.
		/// </summary>
		public double HorizontalResolution
		{
			get{return FHorizontalResolution;}
			set {FHorizontalResolution = value;}
		}

		/// <summary>
		/// Vertical Resolution in pixels/inch.
		/// </summary>
		public double VerticalResolution
		{
			get{return FVerticalResolution;}
			set {FVerticalResolution = value;}
		}
	}
}
