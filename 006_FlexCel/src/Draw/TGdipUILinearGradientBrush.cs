/*
 * Adapts a GDI+ linear gradient brush and keeps a TUIColorBlend copy of its color stops next to
 * the native brush. When an existing brush is wrapped, the stops are read back from it. Changes
 * made through InterpolationColors or InvertBlend are written to both the copy and the brush.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using FlexCel.Core;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace FlexCel.Draw
{
	[SupportedOSPlatform("windows")]
	public class TGdipUILinearGradientBrush: TUILinearGradientBrush, IGdipUIBrush
	{
        #region Private Variables
        private readonly LinearGradientBrush FBrush;
		private TUIColorBlend FInterpolationColors;
        private readonly bool NeedsDispose;
        private readonly bool FIsAngleScalable; 
		#endregion

		#region Constructors
        internal TGdipUILinearGradientBrush(TUIRectangle CellRect, TUIColor Color1, TUIColor Color2, double Rotation, bool aIsAngleScalable) : base()
		{
			FBrush = new LinearGradientBrush((System.Drawing.RectangleF)CellRect, Color1, Color2, (float)Rotation, aIsAngleScalable);
            NeedsDispose = true;
            FIsAngleScalable = aIsAngleScalable;
			
			// TileFlipXY mirrors the gradient beyond the rectangle instead of restarting it from
			// Color1.
			FBrush.WrapMode = WrapMode.TileFlipXY;
			
			// The cached blend starts as two stops, Color1 at 0 and Color2 at 1, matching the
			// brush's two-color gradient.
			FInterpolationColors = new TUIColorBlend(2);
			FInterpolationColors[0] = new TUIGradientStop(0, Color1);
			FInterpolationColors[1] = new TUIGradientStop(1, Color2);
		}


        public TGdipUILinearGradientBrush(LinearGradientBrush aBrush, bool aNeedsDispose) : base()
		{
			FBrush = aBrush;
            NeedsDispose = aNeedsDispose;
			ReadInterpolationColors();
		}
		#endregion

		#region Properties
        #region Non Settable
        /// <summary>
        /// Stops are read only when the brush has no Blend. An ArgumentException is ignored, and if
        /// nothing was read, the two LinearColors become stops at 0 and 1.
        /// </summary>
        private void ReadInterpolationColors()
		{
			try
			{
                if (FBrush.Blend == null)
                    FInterpolationColors = GdipTransform.GetBlend(FBrush.InterpolationColors);
			}
            catch (ArgumentException)
			{
			}

			if (FInterpolationColors == null)
			{
				FInterpolationColors = new TUIColorBlend(2);
				FInterpolationColors[0] = new TUIGradientStop(0, FBrush.LinearColors[0]);
				FInterpolationColors[1] = new TUIGradientStop(1, FBrush.LinearColors[1]);
			}
		}

		public override TUIRectangle Rectangle 
		{
			get {return FBrush.Rectangle;}
		}

        public override double[] TransformElements
        {
            get 
            {
                // The Transform getter hands back a Matrix, which the using block disposes after
                // its elements are copied to doubles.
                using (Matrix matrix = FBrush.Transform)
                {
                    return GdipTransform.FloatToDouble(matrix.Elements); 
                }
            }
		}
		#endregion
		public override TUIColorBlend InterpolationColors 
		{
            get { if (FInterpolationColors == null) ReadInterpolationColors(); return FInterpolationColors; }
			set 
			{
				FInterpolationColors = value;
				FBrush.InterpolationColors = GdipTransform.GetBlend(value);
			}
		}
		public override void InvertBlend()
		{
			if (FInterpolationColors == null)
			{
				ReadInterpolationColors();
			}

			// The cached stops are reversed in place, then the reversed set is pushed to the
			// brush.
			FInterpolationColors.InvertColorBlend();
			FBrush.InterpolationColors = GdipTransform.GetBlend(FInterpolationColors);
		}


        #endregion

        public Brush Handle
        {
            get { return FBrush; }
        }
    }
}
