namespace FlexCel.Report
{
	/// <summary>
	/// Handles the GetImageData event.
	/// </summary>
	/// <param name="sender">The object sending the event.</param>
	/// <param name="e">Additional information about the event.</param>
	/// <remarks>The GetImageData event occurs when a value tag with name "SetImage" is found.
	/// </remarks>
	public delegate void GetImageDataEventHandler(object sender, GetImageDataEventArgs e);
}
