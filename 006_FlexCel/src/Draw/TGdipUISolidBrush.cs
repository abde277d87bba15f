/*
 * Adapts a GDI+ solid brush to the drawing layer, exposing its color and the native brush through
 * Handle.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing;
using System.Security;
using FlexCel.Core;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace FlexCel.Draw
{
	[SupportedOSPlatform("windows")]
	public class TGdipUISolidBrush: TUISolidBrush, IGdipUIBrush
	{
		#region Private Variables
        private readonly SolidBrush FBrush;
        private readonly bool NeedsDispose;
		#endregion


        #region Constructors
        internal TGdipUISolidBrush(TUIColor aColor) : base()
		{
            FBrush = new SolidBrush(aColor);
            NeedsDispose = true;
		}

        /// <summary>
        /// Wraps a brush made elsewhere; aNeedsDispose says whether this object owns it, while the
        /// internal constructor always owns the brush it creates.
        /// </summary>
        public TGdipUISolidBrush(SolidBrush aBrush, bool aNeedsDispose) : base()
		{
            FBrush = aBrush;
            NeedsDispose = aNeedsDispose;
		}
		#endregion

        public override TUIColor Color 
		{
            get { return FBrush.Color; }
		}

        public Brush Handle
        {
            get { return FBrush; }
        }
	}
}
