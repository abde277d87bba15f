namespace FlexCel.Report
{
	/// <summary>
	/// Handles the CustomizeChart event.<br/>
	/// </summary>
	/// <param name="sender">The object sending the event.</param>
	/// <param name="e">Additional information about the event.</param>
	/// <remarks>The CustomizeChart event occurs in a FlexCelReport object just after a chart cell is found in the
	/// workbook. <br/>This event is useful to do any changes that must be done to the chart before it is read into
	/// the FlexCelReport.<br/>For example, you can use
	/// the event to set an Aggregate formula to consolidate the chart or to add or remove series.
	/// </remarks>
	public delegate void CustomizeChartEventHandler(object sender, CustomizeChartEventArgs e);
}
