/*
 * Describes a pen through stored settings and builds the System.Drawing Pen lazily in Handle from
 * those settings. Each setter stores its value and calls FreePen, and Handle creates a pen only
 * when none is held. A pen given to the public constructor is returned as it is until then. Its
 * settings are read back through converters that map GDI+ enums to the drawing layer's enums.
 */
using System.Drawing.Drawing2D;
using FlexCel.Core;
using System.Drawing;
using System.Runtime.Versioning;

namespace FlexCel.Draw
{
	[SupportedOSPlatform("windows")]
	public partial class TGdipUIPen: TUIPen
	{
        #region Private Variables

        private System.Drawing.Pen FPen;

		private double FWidth;

		private TUIDashStyle FDashStyle ;
		private TUIColor FPenColor;
		
        private TLineCap FLineCap;
		private TLineJoin FLineJoin;
		private double FMiterLimit;
		private TLineArrow FHeadArrow;
		private TLineArrow FTailArrow;
        private bool NeedsDispose;
        #endregion


        #region Constructors
        /// <summary>
        /// No native pen is made here. The defaults are solid, square caps, and miter joins with a
        /// limit of 10.
        /// </summary>
        internal TGdipUIPen(TUIColor aColor, double aWidth) : base()
		{
			FPenColor= aColor;
			FWidth= aWidth;
			FDashStyle = TUIDashStyle.Solid;
			FLineCap = TLineCap.Square;
			FLineJoin = TLineJoin.Miter;
			FMiterLimit = 10.0f;
            NeedsDispose = true;
		}

        public TGdipUIPen(Pen aPen, bool aNeedsDispose) : base()
		{
			FPen = aPen;

			FPenColor = aPen.Color;
			FWidth = aPen.Width;
			// GetStyle maps every GDI+ dash style to Custom, so a wrapped pen always reports
			// Custom. Only StartCap is read, because one cap value covers both ends.
			FDashStyle = GetStyle(aPen.DashStyle);
			FLineCap = GetLineCap(aPen.StartCap);
			FLineJoin = GetLineJoin(aPen.LineJoin);
			FMiterLimit = aPen.MiterLimit;
            NeedsDispose = aNeedsDispose;
		}

        #endregion

        #region Properties
		public override TUIColor Color 
		{
			get {return  FPenColor;}
			set {FPenColor = value; FreePen();}
		}

		public override double Width
		{
			get {return  FWidth;}
			// The value is rounded to float precision before it is stored, so Width reads back
			// that float value.
			set {FWidth = (float)value; FreePen();}
		}

		public override TUIDashStyle DashStyle
		{
			get {return  FDashStyle;}
			set {FDashStyle = value; FreePen();}
		}
		
		public override TLineCap LineCap
		{
			get {return  FLineCap;}
            set {FLineCap = value; FreePen();}
		}

		public override TLineJoin LineJoin
		{
			get {return  FLineJoin;}
			set {FLineJoin = value; FreePen();}
		}
		
		public override double MiterLimit
		{
			get {return  FMiterLimit;}
			set {FMiterLimit = value; FreePen();}
		}
        #endregion

        #region Internal

        public Pen Handle
        {
            get
            {
                if (FPen == null)
                {
                    // A pen built here belongs to this object, so NeedsDispose is set even if the
                    // constructor was given a borrowed pen.
                    NeedsDispose = true;
                    FPen = new Pen(FPenColor, (float)(FWidth));
                    // Non-solid styles use a custom dash pattern computed for the cap. A null
                    // pattern leaves the pen's default pattern, and the dash ends get a matching
                    // dash cap.
                    if (FDashStyle != TUIDashStyle.Solid)
                    {
                        FPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                        float[] pattern = GetDashPattern(FDashStyle, FLineCap);
                        if (pattern != null) FPen.DashPattern = pattern;
                        FPen.DashCap = GetDashCap(FLineCap);
                    }
                    // The same cap is applied at both ends.
                    FPen.EndCap = GetLineCap(FLineCap);
                    FPen.StartCap = GetLineCap(FLineCap);
                    FPen.LineJoin = GetLineJoin(FLineJoin);
                    FPen.MiterLimit = (float)(FMiterLimit);
                }
                return FPen;
            }
        }
        #region Converters
        private static System.Drawing.Drawing2D.LineJoin GetLineJoin(TLineJoin join)
		{
			switch (join)
			{
				case TLineJoin.Miter: return System.Drawing.Drawing2D.LineJoin.Miter;
				case TLineJoin.Round: return System.Drawing.Drawing2D.LineJoin.Round;
				case TLineJoin.Bevel: return System.Drawing.Drawing2D.LineJoin.Bevel;
			}
            return System.Drawing.Drawing2D.LineJoin.Miter;
		}
		
		/// <summary>
		/// Any cap other than Round or Square, ArrowAnchor included, becomes Flat.
		/// </summary>
		private static System.Drawing.Drawing2D.LineCap GetLineCap(TLineCap cap)
		{
			switch (cap)
			{
				case TLineCap.Round: return System.Drawing.Drawing2D.LineCap.Round;
				case TLineCap.Square: return System.Drawing.Drawing2D.LineCap.Square;
			}
			return System.Drawing.Drawing2D.LineCap.Flat;
		}

		/// <summary>
		/// Flat and ArrowAnchor give flat dash ends; every other cap, Square included, gives round
		/// ones.
		/// </summary>
		private static System.Drawing.Drawing2D.DashCap GetDashCap(TLineCap fLineCap)
		{
			switch (fLineCap)
			{
				case TLineCap.Flat:
				case TLineCap.ArrowAnchor:
					return System.Drawing.Drawing2D.DashCap.Flat;
				
			}
			return System.Drawing.Drawing2D.DashCap.Round;
		}

		#region Conversion from Gdip Types
		private static FlexCel.Core.TLineJoin GetLineJoin(System.Drawing.Drawing2D.LineJoin join)
		{
			switch (join)
			{
				case System.Drawing.Drawing2D.LineJoin.Miter:
                // MiterClipped folds into Miter, and unknown joins also become Miter.
                case System.Drawing.Drawing2D.LineJoin.MiterClipped: return FlexCel.Core.TLineJoin.Miter;
				case System.Drawing.Drawing2D.LineJoin.Round: return FlexCel.Core.TLineJoin.Round;
				case System.Drawing.Drawing2D.LineJoin.Bevel: return FlexCel.Core.TLineJoin.Bevel;
			}
            return FlexCel.Core.TLineJoin.Miter;
		}


		private static FlexCel.Core.TLineCap GetLineCap(System.Drawing.Drawing2D.LineCap cap)
		{
			switch (cap)
			{
				case System.Drawing.Drawing2D.LineCap.Round: return FlexCel.Core.TLineCap.Round;
				case System.Drawing.Drawing2D.LineCap.Square: return FlexCel.Core.TLineCap.Square;
			}
			return FlexCel.Core.TLineCap.Flat;
		}

        #endregion
        #endregion
        #endregion

        #region Pattern
        public static float[] GetDashPattern(TUIDashStyle value, TLineCap lineCap)
        {
            return DashCalculator.GetDashStyleFloat(value, 0, lineCap, true);
		}
        #endregion

		#region Arrows (not implemented)
		/// <summary>
		/// Arrow settings are only stored and returned; Handle does not read them.
		/// </summary>
		public override TLineArrow HeadArrow 
		{
			get {return  FHeadArrow;}
			set
			{
				FHeadArrow = value;
			}
		}

		public override TLineArrow TailArrow 
		{
			get {return  FTailArrow;}
			set
			{
				FTailArrow = value;
			}
		}

        #endregion

        public static TUIDashStyle GetStyle(System.Drawing.Drawing2D.DashStyle value)
        {
            return TUIDashStyle.Custom;
        }
	}
}
