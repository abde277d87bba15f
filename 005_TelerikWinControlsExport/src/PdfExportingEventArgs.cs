/*
 * Declares the handler signature: a sender object plus PdfExportingEventArgs.
 */
namespace Telerik.WinControls.Export
{
    public delegate void PdfExportingEventHandler(object sender, PdfExportingEventArgs e);
}
