#region Uses
#endregion

namespace FlexCel.Core
{
	/// <summary>Implements the method to raise a <see cref="FontCreatedEventHandler">FontCreatedEvent</see>.</summary>
	/// <remarks>This event is raised when a new font is created.</remarks>
	/// <param name="e">A <see cref="FontCreatedEventArgs"/> containing the event data.</param>
	public delegate void FontCreatedEventHandler(FontCreatedEventArgs e);
}
