/*
 * Builds dash and gap length arrays for a pen, each a multiple of the pen width, returned as
 * doubles or converted to floats for APIs that need them.
 */
using System;

namespace FlexCel.Core
{
	/// <summary>
	/// Calculates the DashStyle Depending on LineWidth
	/// </summary>
	/// <remarks>
	/// If DashStyle is set to TDashStyle.Dash, it will calculate the correct array based on the LineWidth</remarks>
	[Keep]
	internal static class DashCalculator
	{
		public static double[] GetDashStyle(TUIDashStyle ds, double penWidth, TLineCap lineCap, bool reduceByLineCap)
		{
			double lcWidth = Math.Max(1F, penWidth);
			// The width unit is at least 1. When reducing for a non-flat cap, each dash shrinks
			// and each gap grows by one unit, so the pattern length stays the same; Dash at width
			// 2 gives {8, 8} instead of {10, 6}.
			double portion = reduceByLineCap && lineCap != TLineCap.Flat? lcWidth: 0;
			switch (ds)
			{
				case TUIDashStyle.Dash:
					return new[] { 5F * lcWidth - portion, 3F * lcWidth + portion};
				case TUIDashStyle.DashDot:
					return new[] { 5F * lcWidth - portion, 2F *lcWidth + portion, lcWidth - portion, 2F *lcWidth + portion};
				case TUIDashStyle.Dot:
					// With reduction the dot length becomes 0.
					return new[] { lcWidth - portion, 2F *lcWidth + portion};
				case TUIDashStyle.LongDash:
					return new[] { 8F * lcWidth - portion, 3F * lcWidth + portion};
				case TUIDashStyle.LongDashDot:
					return new[] { 8F * lcWidth - portion, 3F *lcWidth + portion, lcWidth - portion, 3F *lcWidth + portion};
				case TUIDashStyle.LongDashDotDot:
					return new[] { 8F * lcWidth - portion, 3F *lcWidth + portion, lcWidth - portion, 2F *lcWidth + portion, lcWidth - portion, 3F *lcWidth + portion};
				case TUIDashStyle.SquareDot:
					return new[] { lcWidth - portion, lcWidth + portion};
			}
			// Any style not listed returns null, and ToFloats passes that null through unchanged.
			return null;
		}

		internal static float[] GetDashStyleFloat(TUIDashStyle value, double penWidth, TLineCap lineCap, bool reduceByLineCap)
		{
			return ToFloats(GetDashStyle(value, penWidth, lineCap, reduceByLineCap));
		}

		private static float[] ToFloats(double[] v)
		{
			if (v == null) return null;
			float[] ret = new float[v.Length];
			for (int i = 0; i < ret.Length; i++)
			{
				ret[i] = (float)v[i];
			}
			return ret;
		}
	}
}
