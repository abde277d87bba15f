/*
 * Bundles a font cache with an offscreen canvas at image DPI whose string format is created on
 * construction. Dispose destroys that format before the graphics, then the cache.
 */
using System;
using FlexCel.Core;

namespace FlexCel.Render
{
	internal class TGraphicCanvas: IDisposable
	{
		public readonly TFontCache FontCache;
		private readonly TUIGraphicsCreator Graph;
		public readonly IFlxGraphics Canvas;

		internal TGraphicCanvas()
		{
			FontCache = new TFontCache();
			Graph = TUIGraphicsCreator.Create(FlxConsts.DpiForImages, TUISmoothingMode.FlexCelDefault, true, TUIInterpolationMode.FlexCelDefault, TUIColor.Empty, false, 0);
			Canvas = Graph.GetCanvas();
			Canvas.CreateSFormat();
		}

		public void Dispose()
		{
			Canvas.DestroySFormat();
			Graph.Dispose();
			FontCache.Dispose();

			GC.SuppressFinalize(this);
		}
	}

}
