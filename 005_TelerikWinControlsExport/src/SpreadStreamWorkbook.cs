/*
 * Declares the handler signature: a sender object plus SpreadStreamWorkbookEventArgs.
 */
namespace Telerik.WinControls.Export
{
    public delegate void SpreadStreamWorkbookEventHandler(object sender, SpreadStreamWorkbookEventArgs e);
}
