namespace FlexCel.Core
{
    /// <summary>
    /// Represents a platform independent path gradient brush.
    /// </summary>
    /// <seealso cref="System.Drawing.Drawing2D.PathGradientBrush" id="1"/>
    /// <since>6.1.1</since>
    public abstract class TUIPathGradientBrush: TUIBrush
    {

        /// <summary>
        /// The bounding rectangle of the brush.
        /// </summary>
        /// <seealso cref="System.Drawing.Drawing2D.PathGradientBrush.Rectangle" id="1"/>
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
        /// Gets a value indicating whether the path-gradient brush is rectangular.
        /// </summary>
        public abstract bool IsRectangular
        {
            get;
        }

        /// <summary>
        /// Defines interpolation colors for customized blends along the gradient.
        /// </summary>
        /// <seealso cref="TUIColorBlend"/>
        public abstract TUIColorBlend InterpolationColors { get; set; }

        /// <summary>
        /// Expected to flip the blend positions, as TUIColorBlend.InvertColorBlend does.
        /// </summary>
        public abstract void InvertBlend();

        /// <summary>
        /// Gets the center point of the path gradient.
        /// </summary>
        public abstract TPointF CenterPoint
        {
            get;
        }

        protected TUIPathGradientBrush()
        {
        }

        /// <summary>
        /// Gets or sets the color at the center of the path gradient.
        /// </summary>
        public abstract TUIColor CenterColor { get; set; }

        /// <summary>
        /// Gets or sets the color that corresponds to the points in the path that this brush surrounds.
        /// </summary>
        public abstract TUIColor SurroundColor { get; set; }

        /// <summary>
        /// Always gives the GDI+ implementation.
        /// </summary>
        internal static TUIPathGradientBrush Create([Keep] bool aIsRectangular, [Keep] TUIRectangle aRect,  [Keep] TPointF aCenterPoint)
        {
            return new FlexCel.Draw.TGdipUIPathGradientBrush(aIsRectangular, aRect, aCenterPoint);
        }

        /// <summary>
        /// Wraps a GDI+ brush. The false flag is passed to the wrapper, which indicates that it
        /// does not take ownership.
        /// </summary>
        public static implicit operator TUIPathGradientBrush(System.Drawing.Drawing2D.PathGradientBrush br)
        {
            return new FlexCel.Draw.TGdipUIPathGradientBrush(br, false);
        }

    }

}
