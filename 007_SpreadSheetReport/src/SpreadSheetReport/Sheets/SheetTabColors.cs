/*
 * Fixed RGB tab colours: Primary for department and default tabs, Secondary for project tabs and
 * Neutral for the company tab; each getter builds a new Color.
 */
using SpreadsheetGear;

namespace SpreadSheetReport.Sheets
{
    public static class SheetTabColors
    {
        public static Color Primary
        {
            get
            {
                return Color.FromArgb(65, 87, 107);
            }
        }

        public static Color Secondary
        {
            get
            {
                return Color.FromArgb(247, 253, 237);
            }
        }

        public static Color Neutral
        {
            get
            {
                return Color.FromArgb(242, 242, 242);
            }
        }
    }
}
