using System;

namespace FlexCel.Core
{
    /// <summary>
    /// Represents a platform independent linear gradient brush.
    /// </summary>
    /// <seealso cref="System.Drawing.Drawing2D.LinearGradientBrush" id="1"/>
    /// <since>6.1.1</since>
    public abstract class TUILinearGradientBrush: TUIBrush
    {        
        /// <summary>
        /// The bounding rectangle of the brush.
        /// </summary>
        /// <seealso cref="System.Drawing.Drawing2D.LinearGradientBrush.Rectangle" id="1"/>
        public abstract TUIRectangle Rectangle
        {
            get;
        }

        /// <summary>
        /// Gets a value representing the elements of the transformation matrix that defines the local geometric transformation for the brush.
        /// </summary>
        public abstract double[] TransformElements
        {
            get;
        }

        /// <summary>
        /// Defines interpolation colors for customized blends along the gradient.
        /// </summary>
        /// <seealso cref="TUIColorBlend"/>
        public abstract TUIColorBlend InterpolationColors { get; set; }

        public abstract void InvertBlend();

        protected TUILinearGradientBrush()
        {
        }

        /// <summary>Creates a new TUILinearGradientBrush or its descendants.</summary>
        /// <since>6.27.3</since>
        public static TUILinearGradientBrush Create(TUIRectangle CellRect, TUIColor Color1, TUIColor Color2, double Rotation, bool IsAngleScalable)
        {
            // Always gives the GDI+ implementation.
            return new FlexCel.Draw.TGdipUILinearGradientBrush(CellRect, Color1, Color2, Rotation, IsAngleScalable);
        }

        /// <summary>
        /// Builds a 2x3 affine matrix in the order m11, m12, m21, m22, dx, dy. It rotates by
        /// Rotation degrees around the centre of Rect and scales so that the rotated gradient still
        /// covers the rectangle.
        /// </summary>
        protected static double[] CalculateTransformElements(TUIRectangle Rect, double Rotation, bool Scale)
        {
            // A zero width would divide by zero below, so the identity matrix is returned instead.
            if (Rect.Width == 0) return new double[]{1, 0, 0, 1, 0, 0};

            // With Scale set, the y axis is stretched by height over width, so the angle follows
            // the shape of the rectangle. For example, a 100x50 rectangle gives 0.5.
            double wh = Scale?Rect.Height / Rect.Width : 1;
            // Degrees to radians. For example, 90 gives pi/2.
            double radians = Rotation * 2 * Math.PI / 360;
            double cos = Math.Cos(radians);
            double sin = Math.Sin(radians);

            // The sum of |cos| and |sin| stretches the gradient so that it reaches the rectangle
            // corners. For example, at 45 degrees it is about 1.414, and at 0 degrees it is 1.
            double sf = Scale?(Math.Abs(cos) + Math.Abs(sin)):(Math.Abs(cos) + Math.Abs(sin) * Rect.Height / Rect.Width);

            // The translation terms below keep this centre point fixed under the transform.
            double xc = Rect.X + Rect.Width / 2;
            double yc = Rect.Y + Rect.Height / 2;

            return new double[]{
                cos * sf, wh * sin * sf,
                - sin, wh * cos, 
                xc - (xc * (cos * sf) + yc * (-sin)), yc - (xc * (wh * sin * sf) + yc * (wh * cos))};
        }

        /// <summary>
        /// Maps the vertical centre line of aBrushCoords through the matrix. It then gives a
        /// rectangle whose two opposite corners are the ends of the gradient vector, grown so that
        /// it covers the box.
        /// </summary>
        public static TUIRectangle CalcRotatedCoords(double[] aPatternMatrix, TUIRectangle aBrushCoords)
        {
            // Half extents of the brush box.
            double wx = aBrushCoords.Width / 2;
            double wy = aBrushCoords.Height / 2;

            double midX = aBrushCoords.Left + wx;

            //Rotated top, X
            double rxt = midX * aPatternMatrix[0] + aBrushCoords.Y * aPatternMatrix[2] + aPatternMatrix[4];
            //Rotated top, Y
            double ryt = midX * aPatternMatrix[1] + aBrushCoords.Y * aPatternMatrix[3] + aPatternMatrix[5];
            //Rotated bottom, X
            double rxb = midX * aPatternMatrix[0] + aBrushCoords.Bottom * aPatternMatrix[2] + aPatternMatrix[4];
            //Rotated bottom, Y
            double ryb = midX * aPatternMatrix[1] + aBrushCoords.Bottom * aPatternMatrix[3] + aPatternMatrix[5];

            //build vector of above points
            double wvx = Math.Abs(rxb - rxt) / 2;
            // Half of the rotated centre line, kept as absolute values; the sign is put back by
            // the flips further down.
            double wvy = Math.Abs(ryb - ryt) / 2;

            double wvxSq = wvx * wvx;
            double wvySq = wvy * wvy;
            double wvxy = wvx * wvy;
            double wvSq = wvxSq + wvySq;

            // If the rotated line has zero length, the divisions below would fail, so a tiny value
            // is used instead.
            if (wvSq == 0) wvSq = Single.Epsilon;

            //extend vector by scale
            //with origin vector
            double extendFactor = (wx * wvySq + wy * wvxy) / wvSq;
            // Projects the half box onto the line direction, so that the gradient ends reach the
            // box corners.
            double extendFactorY = (wx * wvxy + wy * wvxSq) / wvSq;

            double midRotX = (rxt + rxb) / 2;
            double midRotY = (ryt + ryb) / 2;

            //flip extended vector if origin ends above/before rotated original
            if (ryb < ryt)
                extendFactor = -extendFactor;
            // Puts the sign back so that the result points the same way as the rotated line.
            if (rxb < rxt)
                extendFactorY = -extendFactorY;

            return TUIRectangle.FromLTRB(midRotX + extendFactor, midRotY + extendFactorY,
                midRotX - extendFactor, midRotY - extendFactorY);
        }

        /// <summary>
        /// Wraps a GDI+ brush. The false flag is passed to the wrapper, which indicates that it
        /// does not take ownership.
        /// </summary>
        public static implicit operator TUILinearGradientBrush(System.Drawing.Drawing2D.LinearGradientBrush br)
        {
            return new FlexCel.Draw.TGdipUILinearGradientBrush(br, false);
        }

    }
    
}
