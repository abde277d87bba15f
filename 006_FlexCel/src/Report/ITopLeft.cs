namespace FlexCel.Report
{
	/// <summary>
	/// An object with a top and left position.
	/// </summary>
	internal interface ITopLeft
	{
		/// <summary>
		/// Read-only position, so callers can compare items without knowing their concrete type.
		/// </summary>
		int Top { get; }
		int Left { get; }
	}
}
