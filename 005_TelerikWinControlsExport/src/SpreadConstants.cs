using Telerik.Windows.Documents.Spreadsheet.Model;
using Telerik.Windows.Documents.Spreadsheet.Utilities;

namespace Telerik.WinControls.Export
{
    /// <summary>
    /// Spread Constants
    /// </summary>
    public static class SpreadConstants
    {
        /// <summary>
        /// The maximum row height in points.
        /// </summary>
        public static readonly double MaxRowHeight = 409;

        /// <summary>
        /// The maximum column width.
        /// </summary>
        public static readonly double MaxColumnWidth = 255;
    }
}
