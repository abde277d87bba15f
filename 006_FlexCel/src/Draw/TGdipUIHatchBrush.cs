/*
 * Adapts a GDI+ hatch brush to the drawing layer's hatch brush, exposing its colors and style, and
 * the native brush through Handle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using FlexCel.Core;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;


namespace FlexCel.Draw 
{
	[SupportedOSPlatform("windows")]
	public class TGdipUIHatchBrush: TUIHatchBrush, IGdipUIBrush
	{
		#region Private Variables
        private readonly HatchBrush FBrush;
        private readonly bool NeedsDispose;
		#endregion

		#region Constructors
        internal TGdipUIHatchBrush(TUIHatchStyle aHatchStyle, TUIColor aColorFg, TUIColor aColorBg) : base()
		{
            FBrush = new HatchBrush(GetHatchStyle(aHatchStyle), aColorFg, aColorBg);
            NeedsDispose = true;
		}


        /// <summary>
        /// Wraps a brush made elsewhere; aNeedsDispose says whether this object owns it, while the
        /// internal constructor always owns the brush it creates.
        /// </summary>
        public TGdipUIHatchBrush(HatchBrush aBrush, bool aNeedsDispose) : base()
		{
            FBrush = aBrush;
            NeedsDispose = aNeedsDispose;
		}
		#endregion

		#region Properties
		public override TUIColor ForegroundColor 
		{
            get { return FBrush.ForegroundColor; }
		}

		public override TUIColor BackgroundColor 
		{
            get { return FBrush.BackgroundColor; }
		}


		public override TUIHatchStyle HatchStyle 
		{
            get { return GetHatchStyle(FBrush.HatchStyle); }
		}
		#endregion

        #region Converters
        /// <summary>
        /// Both converters are direct enum casts, so TUIHatchStyle values must match HatchStyle's
        /// numbering one for one.
        /// </summary>
        public System.Drawing.Drawing2D.HatchStyle GetHatchStyle(TUIHatchStyle hs)
        {
            return (System.Drawing.Drawing2D.HatchStyle)hs;
        }

        public TUIHatchStyle GetHatchStyle(System.Drawing.Drawing2D.HatchStyle hs)
        {
            return (TUIHatchStyle)hs;
        }

        #endregion

        public Brush Handle
        {
            get { return FBrush; }
        }
	}
}
