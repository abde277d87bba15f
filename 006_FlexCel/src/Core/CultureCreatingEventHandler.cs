namespace FlexCel.Core
{
	/// <summary>
	/// Implements the method to raise a <see cref="CultureCreatingEventHandler">CultureCreatingEvent</see>.
	/// </summary>
	/// <remarks>This event is raised when a new culture is about to be created.</remarks>
	/// <param name="e">A <see cref="CultureCreatingEventArgs"/> containing the event data.</param>
	public delegate void CultureCreatingEventHandler(CultureCreatingEventArgs e);
}
