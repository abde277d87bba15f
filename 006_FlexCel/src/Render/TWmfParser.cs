/*
 * Declares a static Parse entry point taking byte data and an IFlxGraphics canvas.
 */
using FlexCel.Core;

namespace FlexCel.Render
{
	#region TWmfParser

	internal static class TWmfParser
	{
		public static void Parse(byte[] data, IFlxGraphics Canvas)
		{
		}
	}
	#endregion

}
