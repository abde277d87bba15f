/*
 * Declares the handler signature: a sender object plus SpreadStreamWorksheetEventArgs.
 */
namespace Telerik.WinControls.Export
{
    public delegate void SpreadStreamWorksheetEventHandler(object sender, SpreadStreamWorksheetEventArgs e);
}
