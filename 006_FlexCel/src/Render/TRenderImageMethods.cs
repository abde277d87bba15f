/*
 * Answers drawing queries for image rendering with fixed results: every anchor gets the same
 * zoomed rectangle, no comment indicator is placed, and cell spawning does nothing.
 */
using FlexCel.Core;

namespace FlexCel.Render
{
	#region TRenderImageMethods
	class TRenderImageMethods: IDrawObjectMethods
	{
		readonly TUIRectangle ImageSize;

		public TRenderImageMethods(TUIRectangle aImageSize, double aZoom100)
		{
			// Zoom 2 turns a 100x50 rectangle into 200x100 at the same X and Y.
			if (aZoom100 == 1) ImageSize = aImageSize;
			else ImageSize = new TUIRectangle(aImageSize.X, aImageSize.Y, aImageSize.Width * aZoom100, aImageSize.Height * aZoom100);
		}


		#region IDrawObjectMethods Members

		public TUIRectangle GetImageRectangle(TXlsCellRange PagePrintRange, TUIRectangle PaintClipRect, TClientAnchor A)
		{
            return ImageSize;
		}

		public TPointF? GetCommentIndicator(TXlsCellRange PagePrintRange, TUIRectangle PaintClipRect, int Row, int Col)
		{
			return null;
		}

		public void SpawnCell(int aCol, int aRow, TSpawnedCellList SpawnedCells, THAlign HAlign, ref TUIRectangle TextRect, ref TUIRectangle ContainingRect)
		{
		}

		#endregion
	}
	#endregion
}
