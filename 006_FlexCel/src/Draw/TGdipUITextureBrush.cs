/*
 * Adapts a GDI+ texture brush, keeping a separate copy of its image for the Image property and
 * exposing the brush's transform as doubles.
 */
using System.Drawing.Drawing2D;
using System.Drawing;
using FlexCel.Core;
using System.Runtime.Versioning;

namespace FlexCel.Draw
{
	[SupportedOSPlatform("windows")]
	public class TGdipUITextureBrush: TUITextureBrush, IGdipUIBrush
	{
		#region Private Variables
        private readonly TextureBrush FBrush;
        private readonly bool NeedsDispose;
        private readonly TUIImage FImage;
        #endregion

		#region Constructors
        internal TGdipUITextureBrush(TUIImage img, double[] atm)
        {
            FImage = ((TGdipUIImage)img).Clone();
            FBrush = new TextureBrush(((TGdipUIImage)img).Handle);
            // atm must hold at least six values, in Matrix order m11, m12, m21, m22, dx, dy; the
            // temporary matrix is disposed once it is assigned.
            using (Matrix m = new Matrix((float)atm[0], (float)atm[1], (float)atm[2], (float)atm[3], (float)atm[4], (float)atm[5]))
            {
                FBrush.Transform = m;
            }
            NeedsDispose = true;
        }


        public TGdipUITextureBrush(TextureBrush aBrush, bool aNeedsDispose)
        {
            FBrush = aBrush;
            NeedsDispose = aNeedsDispose;

            // The brush's image is cloned into a new TGdipUIImage rather than shared.
            FImage = new TGdipUIImage((Image)aBrush.Image.Clone(), true);
        }
		#endregion

        public override TUIImage Image
        {
            get { return FImage; }
        }

        public override double[] TransformElements
        {
            get { using (Matrix m = FBrush.Transform) return GdipTransform.FloatToDouble(m.Elements); }
        }

        #region Internal
        public System.Drawing.Brush Handle
        {
            get { return FBrush; }
        }
        #endregion
	}
}
