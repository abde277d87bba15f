using System;
using System.IO.Compression;

namespace FlexCel.Core
{
	/// <summary>
	/// Compression level.
	/// </summary>
	[Serializable]
	public enum CompressionLevel : int
	{
		/// <summary>
		/// Use the default compression method.
		/// </summary>
		Optimal = 0,
	}
}
