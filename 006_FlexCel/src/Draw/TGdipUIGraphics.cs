using System.Runtime.Versioning;
using FlexCel.Core;

namespace FlexCel.Draw
{
    /// <summary>
	/// This class can encapsulate System.Drawing.Graphics for drawings.
	/// </summary>
	[SupportedOSPlatform("windows")]
	public class TGdipUIGraphics: TUIGraphics
	{
		private System.Drawing.Graphics FGraphics;
		private readonly bool NeedsDispose;

		/// <summary>
		/// Creates a new instance of a Wrapper of a System.Drawing.Graphics.
		/// </summary>
		/// <param name="aGraphics">Graphics to create the TGdipUIGraphics.</param>
		/// <param name="aNeedsDispose">If true, the graphics will be disposed when TGdipUIGraphics is disposed.
		/// Set to false to manually dispose aGraphics later.</param>
		public TGdipUIGraphics(System.Drawing.Graphics aGraphics, bool aNeedsDispose)
		{
			FGraphics = aGraphics;
			NeedsDispose = aNeedsDispose;
		}

		/// <summary>
		/// Fills the Graphics with the desired color.
		/// </summary>
		/// <param name="aColor">Color used to clear the graphics.</param>
		public override void Clear(TUIColor aColor)
		{
			FGraphics.Clear((System.Drawing.Color)aColor);
		}

		/// <summary>
		/// Set the interpolationmode and the smoothing mode.
		/// </summary>
		/// <param name="aInterpolationMode">InterpolationMode of Graphics.</param>
		/// <param name="aSmoothingMode">Smoothing mode of graphics</param>
		public override void SetMode(TUIInterpolationMode aInterpolationMode, TUISmoothingMode aSmoothingMode)
		{
			FGraphics.InterpolationMode = (System.Drawing.Drawing2D.InterpolationMode)aInterpolationMode;
		    FGraphics.SmoothingMode = (System.Drawing.Drawing2D.SmoothingMode)aSmoothingMode;
		    // Text antialiasing is only switched on and is never reset. Setting None later leaves
		    // the previous text hint in place.
		    if (aSmoothingMode != TUISmoothingMode.None)
            {
                FGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            }
		
		}

		/// <summary>
		/// Handle to graphics
		/// </summary>
		public System.Drawing.Graphics Handle {get {return FGraphics;}}

	    /// <summary>
	    /// This stores a single saved unit, so Push/Restore calls cannot be nested.
	    /// </summary>
	    System.Drawing.GraphicsUnit OriginalPageUnits;

		internal override void PushPageUnitAndSetPoints()
		{
			OriginalPageUnits = FGraphics.PageUnit;
			// Coordinates are then interpreted as points (1/72 inch) until RestorePageUnit is
			// called.
			FGraphics.PageUnit = System.Drawing.GraphicsUnit.Point;
		}

		internal override void RestorePageUnit()
		{
			FGraphics.PageUnit = OriginalPageUnits;
		}

		/// <summary>
		/// Disposes the wrapped Graphics only when this wrapper owns it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (FGraphics != null && NeedsDispose) FGraphics.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
