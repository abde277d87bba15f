namespace FlexCel.Report
{
	/// <summary>
	/// Handles Band definition event.<br/>
	/// </summary>
	/// <param name="sender">The object sending the event.</param>
	/// <param name="e">Additional information about the event.</param>
	/// <remarks>The BandDefinition event occurs when a band starts. This event is fired
	/// after the value or DefinedFormat tags are processed, and before the band is filled in the report</remarks>
	public delegate void BandDefinitionEventHandler(object sender, BandEventArgs e);
}
