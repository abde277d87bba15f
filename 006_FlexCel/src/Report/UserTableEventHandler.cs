namespace FlexCel.Report
{
	/// <summary>
	/// Handles the fill in user defined DataSet events.<br/>
	/// </summary>
	/// <param name="sender">The object sending the event.</param>
	/// <param name="e">Additional information about the event.</param>
	/// <remarks>The UserTable event occurs when a user defined RowIterator,
	/// or another user defined tag is processed in a <see cref="FlexCelReport"/>.</remarks>
	public delegate void UserTableEventHandler(object sender, UserTableEventArgs e);
}
