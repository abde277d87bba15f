/*
 * Declares the handler signature: a sender object plus PageExportedEventArgs.
 */
namespace Telerik.WinControls.Export
{
    public delegate void PageExportedEventHandler(object sender, PageExportedEventArgs e);
}
