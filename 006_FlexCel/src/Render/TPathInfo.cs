/*
 * Carries a path's draw and fill flags with per-figure point arrays and close flags, both left
 * null by the constructor.
 */
using FlexCel.Core;

namespace FlexCel.Render
{
	internal struct TPathInfo
	{
		internal bool DrawPath;
		internal bool FillPath;
		internal bool[] Close;
		internal TPointF[][] Points;

		internal TPathInfo(bool aDrawPath, bool aFillPath)
		{
			Close = null;
			DrawPath = aDrawPath;
			FillPath = aFillPath;
			Points = null;
		}

		internal bool HasPoints()
		{
			if (Points == null) return false;
			for (int i = 0; i < Points.Length; i++)
			{
				// Null or empty figures are skipped.
				if (Points[i] != null && Points[i].Length > 0) return true;
			}
			return false;
		}
	}
}
