namespace FlexCel.Report
{
	/// <summary>
	/// Handles LoadTable events events.<br/>
	/// </summary>
	/// <param name="sender">The object sending the event.</param>
	/// <param name="e">Additional information about the event.</param>
	/// <remarks>The LoadTable event occurs a <see cref="FlexCelReport"/> is looking
	/// for a dataset in the report and it can't find it. By setting LoadTableEventArgs.Table you can
	/// create a new DataSet without having to pass it on to the FlexCelReport.
	/// </remarks>
	public delegate void LoadTableEventHandler(object sender, LoadTableEventArgs e);

}
