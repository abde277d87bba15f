using System.Drawing;
using FlexCel.Core;
using System.Drawing.Drawing2D;

namespace FlexCel.Draw
{
	#region Interfaces
	#region IGdipUIBrush
	/// <summary>
	/// A brush that uses .NET as drawing primitives.
	/// </summary>
	public interface IGdipUIBrush
	{

		/// <summary>
		/// The .NET brush used as drawing primitive.
		/// </summary>
		[System.Runtime.Versioning.SupportedOSPlatform("windows")]
		Brush Handle { get; }
		
	}
	#endregion
	#endregion
}
