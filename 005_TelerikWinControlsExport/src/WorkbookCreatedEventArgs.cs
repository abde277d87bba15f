/*
 * Declares the handler signature: a sender object plus WorkbookCreatedEventArgs.
 */
namespace Telerik.WinControls.Export
{
    public delegate void WorkbookCreatedEventHandler(object sender, WorkbookCreatedEventArgs e);
}
