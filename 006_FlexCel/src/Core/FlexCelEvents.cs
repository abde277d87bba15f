namespace FlexCel.Core
{
	/// <summary>
	/// Implements the method to raise a <see cref="FlexCelErrorEventHandler">FlexCelErrorEvent</see>.
	/// </summary>
	/// <param name="e">A <see cref="TFlexCelErrorInfo"/> containing the event data.</param>
	public delegate void FlexCelErrorEventHandler(TFlexCelErrorInfo e);

	/// <summary>
	/// Specifies the framework to be used to render all graphics.
	/// </summary>
	public enum FlexCelGraphicFramework
	{
		/// <summary>
		/// Uses SkiaSharp to render graphics.
		/// </summary>
		SkiaSharp,

		/// <summary>
		/// Uses the native graphics framework of the platform to render graphics.
		/// </summary>
		Native
	}


}
