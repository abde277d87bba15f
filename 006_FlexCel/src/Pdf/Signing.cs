using System.Security.Cryptography.Pkcs;
using FlexCel.Core;

namespace FlexCel.Pdf
{
    /// <summary>
    /// Snapshot of the drawing state, so it can be restored later as one unit.
    /// </summary>
    internal class TGState
    {
        internal readonly TUIColor LastBrushColor;
        internal readonly TBrushStyle LastBrushStyle;
        internal readonly TUIHatchStyle LastHatchStyle;
		internal readonly TUIColor LastPenColor;
        internal readonly double LastPenWidth;
        internal readonly TUIDashStyle LastPenStyle;
        internal readonly TLineCap LastPenCap;
        internal readonly TLineJoin LastPenJoin;
        internal readonly double LastMiterLimit;
        /// <summary>
        /// The only field left writable. The constructor still gives each snapshot its own copy of
        /// the matrix.
        /// </summary>
        internal double[] DrawingMatrix;

        internal TGState(TUIColor aLastBrushColor, TBrushStyle aLastBrushStyle, TUIHatchStyle aLastHatchStyle, TUIColor aLastPenColor, double aLastPenWidth, TUIDashStyle aLastPenStyle,
			TLineCap aLastPenCap, TLineJoin aLastPenJoin, double aLastMiterLimit, double[] aDrawingMatrix)
        {
            LastBrushColor = aLastBrushColor;
            LastHatchStyle = aLastHatchStyle;
            LastPenColor = aLastPenColor;
            LastPenWidth = aLastPenWidth;
            LastBrushStyle = aLastBrushStyle;
            LastPenStyle = aLastPenStyle;
            LastPenCap = aLastPenCap;
            LastPenJoin = aLastPenJoin;
            LastMiterLimit = aLastMiterLimit;
            // Cloned so that later changes to the caller's array do not alter this snapshot. A
            // null matrix throws here.
            DrawingMatrix = (double[])aDrawingMatrix.Clone();
        }

    }

	///<summary>
	///A signature that will show as part of the page.
	///</summary>
	public class TPdfVisibleSignature: TPdfSignature
	{
		/// <summary>
		/// Page, rectangle and image are stored exactly as given. Nothing here checks them.
		/// </summary>
		private int FPage;
		private TUIRectangle FRect;
		private byte[] FImageData;

		/// <summary>
		/// Creates and instance of <see cref="TPdfVisibleSignature"/>.
		/// </summary>
		/// <param name="aSignerFactory">The signer factory that stores the private key, the certificate and the certificate chain to sign the document.</param>
		/// <param name="aName">The name of the person signing the file.</param>
		/// <param name="aReason">The reason for signing the document.</param>
		/// <param name="aLocation">The document location.</param>
		/// <param name="aContactInfo">Contact information for the person signing the page.</param>
		/// <param name="aPage">The page where the signature will appear.</param>
		/// <param name="aRect">The rectangle where the signature will appear.</param>
		/// <param name="aImageData">The image to show as the signature. Can be null or empty.</param>
		public TPdfVisibleSignature(TPdfSignerFactory aSignerFactory, string aName, string aReason, string aLocation, string aContactInfo, int aPage, 
			TUIRectangle aRect, byte[] aImageData): base(aSignerFactory, aName, aReason, aLocation, aContactInfo)
		{
			FPage = aPage;
			FRect = aRect;
			// Kept as the same array reference, not copied. Changes the caller makes to the bytes
			// afterwards will show in the signature image.
			FImageData = aImageData;
		}

		/// <summary>
		/// The page where the signature will appear.
		/// </summary>
		public int Page
		{
			get {   return FPage;    }
			set {   FPage = value;   }
		}

		/// <summary>
		/// The rectangle where the signature will appear.
		/// </summary>
		public TUIRectangle Rect
		{
			get {   return FRect;   }
			set {   FRect = value;  }
		}

		///<summary>
		///The image shown for the signature. Can be null or empty.
		///</summary>
		public byte[] ImageData
		{
			get { return FImageData; }
			set { FImageData = value; }
		}
	}
}
