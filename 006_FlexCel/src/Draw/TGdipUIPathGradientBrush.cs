/*
 * Adapts a GDI+ path gradient brush whose boundary is either the given rectangle or a circle
 * around the center point that is large enough to cover it. The center point and bounds passed in
 * are stored and returned as they are, so Rectangle reports the requested area even when the path
 * is a larger circle. Color stops are cached in a TUIColorBlend and written to the brush on every
 * change. InvertBlend also resets the center and surround colors from the reversed stops.
 */
using System.Drawing.Drawing2D;
using System.Drawing;
using FlexCel.Core;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System;

namespace FlexCel.Draw
{
	[SupportedOSPlatform("windows")]
	public class TGdipUIPathGradientBrush: TUIPathGradientBrush, IGdipUIBrush
	{
        #region Private Variables
        private readonly PathGradientBrush FBrush;
        private readonly GraphicsPath FPath;
        private TUIColorBlend FInterpolationColors;
        private readonly bool NeedsDispose;

        private readonly bool FIsRectangular;
        private readonly TPointF FCenterPoint;
        private readonly TUIRectangle FBounds;
		#endregion

		#region Constructors
        internal TGdipUIPathGradientBrush(bool aIsRectangular, TUIRectangle aRect, TPointF aCenterPoint)
		{
			FCenterPoint = aCenterPoint;
			FBounds = aRect;

            if (aIsRectangular)
			{
                // Corners run clockwise from the top-left, so the path traces the rectangle
                // outline.
                PointF[] BoundaryPoints = new PointF[4];
                BoundaryPoints[0] = aRect.Location;
                BoundaryPoints[1] = new PointF((float)aRect.Right, (float)aRect.Top);
                BoundaryPoints[2] = new PointF((float)aRect.Right, (float)aRect.Bottom);
                BoundaryPoints[3] = new PointF((float)aRect.Left, (float)aRect.Bottom);

                FBrush = new PathGradientBrush(BoundaryPoints);
			}
			else
			{
				// dx and dy reach from the center point to the farthest vertical and horizontal
				// edges, so radius r reaches the farthest corner and the circle covers the whole
				// rectangle. Example: rect (0,0,100,50) with center (20,10) gives dx 80, dy 40 and
				// r about 89.4.
				double x = (float)FBounds.X + (float)FBounds.Width / 2;
				double dx = Math.Abs(x - aCenterPoint.X) + aRect.Width / 2;
				
				double y = (float)FBounds.Y + (float)FBounds.Height / 2;
				double dy = Math.Abs(y - aCenterPoint.Y) + aRect.Height / 2;
				
				double r = Math.Sqrt(dx * dx + dy * dy);
                RectangleF ar = new RectangleF((float)(aCenterPoint.X - r), (float)(aCenterPoint.Y - r), (float)( 2 * r), (float)( 2 * r));
                FPath = new GraphicsPath();
				FPath.AddEllipse(ar);
                FBrush = new PathGradientBrush(FPath);
				
            }

            // Set for both shapes, so the gradient focus is at aCenterPoint rather than at the
            // path's default center.
            FBrush.CenterPoint = aCenterPoint;
            NeedsDispose = true;
            FBrush.WrapMode = WrapMode.TileFlipXY;
			FIsRectangular = aIsRectangular;
		}

        /// <summary>
        /// IsRectangular stays false for wrapped brushes, because this constructor never sets the
        /// flag.
        /// </summary>
        public TGdipUIPathGradientBrush(PathGradientBrush aBrush, bool aNeedsDispose)
		{
			FBrush = aBrush;
            NeedsDispose = aNeedsDispose;
			ReadInterpolationColors();
			FCenterPoint = FBrush.CenterPoint;
			FBounds = FBrush.Rectangle;
		}
		#endregion
		public override bool IsRectangular 
		{
			get {return FIsRectangular;}
		}

		#region Properties
		#region Non Settable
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

			// Fallback stops put the first surround color at 0 and the center color at 1, because
			// GDI+ path stops run from the boundary to the center.
			if (FInterpolationColors == null)
			{
				FInterpolationColors = new TUIColorBlend(2);
				FInterpolationColors[0] = new TUIGradientStop(0, FBrush.SurroundColors[0]);
				FInterpolationColors[1] = new TUIGradientStop(1, FBrush.CenterColor);
			}
		}

        public override TUIRectangle Rectangle 
		{
            get { return FBounds; }
		}

        public override double[] TransformElements
        {
            get 
            {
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

			FInterpolationColors.InvertColorBlend();
			FBrush.InterpolationColors = GdipTransform.GetBlend(FInterpolationColors);
			// The guard keeps an empty blend from being indexed; otherwise the first stop becomes
			// the center color and the last stop the surround color.
			if (FInterpolationColors.Count > 0)
			{
				CenterColor = FInterpolationColors[0].Color;
				SurroundColor = FInterpolationColors[FInterpolationColors.Count - 1].Color;
			}
		}

		public override TPointF CenterPoint 
		{
			get {return FCenterPoint;}
		}

        public override TUIColor CenterColor 
        {
            get { return FBrush.CenterColor; }
            set { FBrush.CenterColor = value; }
        }

        public override TUIColor SurroundColor 
        {
            get 
            {
                // Returns Empty unless the brush has exactly one surround color, since a single
                // value can't describe several.
                if (FBrush.SurroundColors == null || FBrush.SurroundColors.Length != 1) return TUIColor.Empty;
                return FBrush.SurroundColors[0];
            }
            set
            {
                FBrush.SurroundColors = GdipTransform.ColorArray(value);
            }
        }


        #endregion

        public Brush Handle
        {
            get { return FBrush; }
        }
	}
}
