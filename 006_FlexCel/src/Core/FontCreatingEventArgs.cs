namespace FlexCel.Core
{
	/// <summary>
	/// Implements the method to raise a <see cref="FontCreatingEventHandler">FontCreatingEvent</see>.
	/// </summary>
	/// <remarks>This event is raised when a new font is about to be created.</remarks>
	/// <param name="e">A <see cref="FontCreatingEventArgs"/> containing the event data.</param>
	public delegate void FontCreatingEventHandler(FontCreatingEventArgs e);

}
