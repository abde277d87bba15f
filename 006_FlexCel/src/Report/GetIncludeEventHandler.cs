namespace FlexCel.Report
{
    /// <summary>
    /// Handles the GetIncludeStr event.
    /// </summary>
    /// <param name="sender">The object sending the event.</param>
    /// <param name="e">Additional information about the event.</param>
    /// <remarks>The GetInclude event occurs when a value or DefinedFormat tag with Include instruction
    /// is found.
    /// </remarks>
    public delegate void GetIncludeEventHandler(object sender, GetIncludeEventArgs e);
}
