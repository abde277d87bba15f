/*
 * Static helpers translate formatting between WinForms drawing types and the spreadsheet,
 * fixed-document and streaming export models: alignment, text rotation, colors and font size. The
 * class holds no fields, so the methods share no state and can be called in any order. Many of
 * them split a nine-value ContentAlignment into separate horizontal and vertical values, or join
 * such a pair back into one, and fall to a fixed default when nothing matches. The color helpers
 * either copy channels between the color types of different libraries or reduce a gradient of up
 * to four colors to one averaged color. CheckSourceOfVisualSettings inspects where an element's
 * property values come from instead of converting anything.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.Windows.Documents.Spreadsheet.Model;
using Telerik.Documents.SpreadsheetStreaming;
using Telerik.Windows.Documents.Fixed.Model.ColorSpaces;


namespace Telerik.WinControls.Export
{
    /// <summary>
    /// Members carry explicit numbers and none of them is 5, so an integer 5 cast to this type
    /// matches no named member.
    /// </summary>
    public enum HorizontalAlignmentType
    {
        Automatic = 0,
        Left = 1,
        Center = 2,
        Right = 3,
        Fill = 4,
        CenterAcrossSelection = 6
    }

    /// <summary>
    /// Center is 3 and Bottom is 2 here, which differs from the numbering of
    /// HorizontalAlignmentType, so values of the two enums cannot be compared by number.
    /// </summary>
    public enum VerticalAlignmentType
    {
        Automatic = 0, 
        Top = 1, 
        Bottom = 2, 
        Center = 3
    }

    public class ExportUtils
    {
        /// <summary>
        /// Only exactly -90 or 90 count as vertical, and any other angle, including 270 or 45, maps
        /// to Horizontal. A round trip through ConvertTextOrientationToRotationDegrees turns 90
        /// into -90, because that method returns -90 for Vertical.
        /// </summary>
        public static System.Windows.Forms.Orientation ConvertRotationDegreesToTextOrientation(int degrees)
        {
            if (degrees == -90 || degrees == 90)
            {
                return System.Windows.Forms.Orientation.Vertical;
            }
            else
            {
                return System.Windows.Forms.Orientation.Horizontal;
            }
        }

        /// <summary>
        /// Vertical gives -90 and anything else gives 0, matching the two angles
        /// ConvertRotationDegreesToTextOrientation accepts.
        /// </summary>
        public static int ConvertTextOrientationToRotationDegrees(System.Windows.Forms.Orientation orientation)
        {
            if (orientation == System.Windows.Forms.Orientation.Vertical)
            {
                return -90;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Picks the row of the alignment as a lowercase word. A value outside the nine named
        /// members, such as a combination of flags, matches no case and returns the empty string.
        /// </summary>
        public static string GetVerticalAlignment(ContentAlignment alignment)
        {
            string align = string.Empty;
            switch (alignment)
            {
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    align = "middle";
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    align = "bottom";
                    break;
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    align = "top";
                    break;
            }
            return align;
        }

        /// <summary>
        /// Picks the column as left, center or right, while the row is ignored. Unmatched values
        /// return the empty string, as in GetVerticalAlignment.
        /// </summary>
        public static string GetHorizontalAligment(ContentAlignment alignment)
        {
            string align = string.Empty;
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    align = "left";
                    break;
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    align = "center";
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    align = "right";
                    break;
            }
            return align;
        }

        /// <summary>
        /// Left, Center and Right map by name, and any other value, such as an out-of-range cast,
        /// falls to Automatic.
        /// </summary>
        public static HorizontalAlignmentType ConvertHorizontalAlign(System.Windows.Forms.VisualStyles.HorizontalAlign horizontalAlign)
        {
            HorizontalAlignmentType type = HorizontalAlignmentType.Automatic;
            switch (horizontalAlign)
            {
                case System.Windows.Forms.VisualStyles.HorizontalAlign.Center:
                    type = HorizontalAlignmentType.Center;
                    break;
                case System.Windows.Forms.VisualStyles.HorizontalAlign.Left:
                    type = HorizontalAlignmentType.Left;
                    break;
                case System.Windows.Forms.VisualStyles.HorizontalAlign.Right:
                    type = HorizontalAlignmentType.Right;
                    break;
                default:
                    type = HorizontalAlignmentType.Automatic;
                    break;
            }
            return type;
        }

        /// <summary>
        /// The column of the alignment decides the result and the row is ignored, so TopLeft and
        /// BottomLeft both give Left. Unmatched values stay Automatic.
        /// </summary>
        public static HorizontalAlignmentType ConvertContentAligmentH(ContentAlignment alignment)
        {
            HorizontalAlignmentType type = HorizontalAlignmentType.Automatic;
            if (alignment == ContentAlignment.BottomCenter ||
                alignment == ContentAlignment.MiddleCenter ||
                alignment == ContentAlignment.TopCenter)
            {
                type = HorizontalAlignmentType.Center;
            }
            else if (alignment == ContentAlignment.BottomLeft ||
                alignment == ContentAlignment.MiddleLeft ||
                alignment == ContentAlignment.TopLeft)
            {
                type = HorizontalAlignmentType.Left;
            }
            else if (alignment == ContentAlignment.BottomRight ||
                alignment == ContentAlignment.MiddleRight ||
                alignment == ContentAlignment.TopRight)
            {
                type = HorizontalAlignmentType.Right;
            }
            return type;
        }

        /// <summary>
        /// The row decides the result: the Bottom, Middle and Top rows give Bottom, Center and Top,
        /// and unmatched values stay Automatic.
        /// </summary>
        public static VerticalAlignmentType ConvertContentAligmentV(ContentAlignment alignment)
        {
            VerticalAlignmentType type = VerticalAlignmentType.Automatic;
            if (alignment == ContentAlignment.BottomCenter ||
              alignment == ContentAlignment.BottomLeft ||
              alignment == ContentAlignment.BottomRight)
            {
                type = VerticalAlignmentType.Bottom;
            }
            else if (alignment == ContentAlignment.MiddleCenter ||
                alignment == ContentAlignment.MiddleLeft ||
                alignment == ContentAlignment.MiddleRight)
            {
                type = VerticalAlignmentType.Center;
            }
            else if (alignment == ContentAlignment.TopCenter ||
                alignment == ContentAlignment.TopLeft ||
                alignment == ContentAlignment.TopRight)
            {
                type = VerticalAlignmentType.Top;
            }
            return type;
        }

        /// <summary>
        /// Averages the red, green and blue channels with integer division, so each mean is
        /// truncated. Alpha is not read and the result is opaque. Example: (255,0,0) and (0,0,255)
        /// sum to (255,0,255) and divide by 2 to give (127,0,127). At least one color must be
        /// passed, because an empty array divides by a zero length and throws
        /// DivideByZeroException.
        /// </summary>
        public static Color ColorMixer(params Color[] colors)
        {
            int redSum = 0;
            int greenSum = 0;
            int blueSum = 0;
            for (int i = 0; i < colors.Length; i++)
            {
                redSum += colors[i].R;
                greenSum += colors[i].G;
                blueSum += colors[i].B;
            }
            redSum /= colors.Length;
            greenSum /= colors.Length;
            blueSum /= colors.Length;
            return Color.FromArgb(redSum, greenSum, blueSum);
        }

        /// <summary>
        /// Reduces a gradient to the single color it averages to. Each stretch between neighbouring
        /// stops adds the mean of its two end colors, weighted by the stretch's length. The stops
        /// sit at 0, gradientPercent, gradientPercent2 (four colors only) and 1. colors must hold
        /// at least numberOfColors entries, and Solid returns colors[0] whatever the count.
        /// </summary>
        public static Color ColorMixer(GradientStyles gradientSyle, int numberOfColors, float gradientPercent, float gradientPercent2, params Color[] colors)
        {
            // Counts outside 1 to 4 are rejected before the array is read.
            if (numberOfColors < 1 || numberOfColors > 4)
            {
                throw new ArgumentException("Invalid number of colors. Should be between 1 and 4");
            }
            Color color;
            if (gradientSyle == GradientStyles.Solid || numberOfColors == 1)
            {
                color = colors[0];
            }
            else if (numberOfColors == 2)
            {
                // Two colors reduce to the plain channel mean of the params overload, and both
                // gradient percentages are ignored.
                color = ColorMixer(colors[0], colors[1]);
            }
            else if (numberOfColors == 3)
            {
                // The three weights are gradientPercent/2, 1/2 and (1 - gradientPercent)/2, which
                // always sum to 1. Example with gradientPercent 0.5 and pure red, green and blue:
                // the red channel is 255 * 0.25 = 63.75, green is 255 / 2 = 127 and blue is 63.75,
                // so truncation gives (63,127,63).
                float currentColor = 0;
                float redSum = 0;
                float blueSum = 0;
                // sum collects the red channel, redSum the green channel and blueSum the blue
                // channel, which matches the argument order of Color.FromArgb below. currentColor
                // stays 0.
                float sum = currentColor + colors[0].R * gradientPercent / 2f;
                redSum += colors[0].G * gradientPercent / 2f;
                blueSum += colors[0].B * gradientPercent / 2f;
                // The middle color's channels are halved with integer division before they are
                // added, so an odd channel such as 255 contributes 127 rather than 127.5.
                sum += colors[1].R / 2;
                redSum += colors[1].G / 2;
                blueSum += colors[1].B / 2;
                sum += colors[2].R * ((1 - gradientPercent) / 2);
                redSum += colors[2].G * (((1 - gradientPercent) / 2));
                blueSum += colors[2].B * (((1 - gradientPercent) / 2));
                // A gradientPercent outside 0 to 1 makes one weight negative, which can push a
                // channel outside 0 to 255, and Color.FromArgb then throws ArgumentException. The
                // int casts truncate toward zero.
                color = Color.FromArgb((int)sum, (int)redSum, (int)blueSum);
            }
            else
            {
                // The four weights are gradientPercent/2, gradientPercent2/2, (1 -
                // gradientPercent)/2 and (1 - gradientPercent2)/2, which again sum to 1. With 0.25
                // and 0.75 they are 0.125, 0.375, 0.375 and 0.125. The weights stay non-negative
                // only while 0 <= gradientPercent <= gradientPercent2 <= 1.
                float currentColor = 0;
                float redSum = 0;
                float blueSum = 0;
                float sum = currentColor + colors[0].R * gradientPercent / 2f;
                redSum += colors[0].G * gradientPercent / 2f;
                blueSum += colors[0].B * gradientPercent / 2f;
                // The inner color's factor gradientPercent/2 + (gradientPercent2 -
                // gradientPercent)/2 simplifies to gradientPercent2/2, which is half of each of
                // its two neighbouring stretches.
                sum += colors[1].R * ((gradientPercent / 2) + (gradientPercent2 - gradientPercent) / 2);
                redSum += colors[1].G * ((gradientPercent / 2) + (gradientPercent2 - gradientPercent) / 2);
                blueSum += colors[1].B * ((gradientPercent / 2) + (gradientPercent2 - gradientPercent) / 2);
                // This factor simplifies to (1 - gradientPercent)/2: half of the middle stretch
                // plus half of the last stretch.
                sum += colors[2].R * (((gradientPercent2 - gradientPercent) / 2) + (1 - gradientPercent2) / 2);
                redSum += colors[2].G * (((gradientPercent2 - gradientPercent) / 2) + (1 - gradientPercent2) / 2);
                blueSum += colors[2].B * (((gradientPercent2 - gradientPercent) / 2) + (1 - gradientPercent2) / 2);
                sum += colors[3].R * (((1 - gradientPercent2) / 2));
                redSum += colors[3].G * (((1 - gradientPercent2) / 2));
                blueSum += colors[3].B * (((1 - gradientPercent2) / 2));
                color = Color.FromArgb((int)sum, (int)redSum, (int)blueSum);
            }
            return color;
        }

        /// <summary>
        /// ToArgb packs alpha, red, green and blue into one int. Formatting it as eight hex digits
        /// and keeping the last six drops alpha. Example: ARGB 255,16,32,48 formats as 0xFF102030
        /// and becomes #102030. Opaque colors give negative ints, but these still print as eight
        /// two's-complement digits, so the substring stays aligned.
        /// </summary>
        public static string ColorToHex(Color color)
        {
            string hex = string.Format("0x{0:X8}", color.ToArgb());
            hex = "#" + hex.Substring(hex.Length - 6, 6);
            return hex;
        }

        /// <summary>
        /// Checks the origin of Visual properties - BackColor and ForeColor. If one of this properties
        /// come from Local, the method will return FALSE because depending
        /// on the Application settings these properties may not be an actual value of the element.
        /// </summary>
        public static bool CheckSourceOfVisualSettings(RadElement element)
        {
            RadProperty backColorValue = element.GetRegisteredRadProperty("BackColor");
            RadProperty foreColorValue = element.GetRegisteredRadProperty("ForeColor");
            if (element.GetValueSource(backColorValue) != ValueSource.Local &&
                element.GetValueSource(foreColorValue) != ValueSource.Local)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts the Content Alignment to RadHorizontalAlignment.
        /// </summary>
        internal static Telerik.Windows.Documents.Spreadsheet.Model.RadHorizontalAlignment ConvertContentAligmentToRHA(ContentAlignment alignment)
        {
            // The column decides the result, as in ConvertContentAligmentH, but unmatched values
            // fall to General rather than Automatic.
            var type = Telerik.Windows.Documents.Spreadsheet.Model.RadHorizontalAlignment.General;
            if (alignment == ContentAlignment.BottomCenter ||
                alignment == ContentAlignment.MiddleCenter ||
                alignment == ContentAlignment.TopCenter)
            {
                type = Telerik.Windows.Documents.Spreadsheet.Model.RadHorizontalAlignment.Center;
            }
            else if (alignment == ContentAlignment.BottomLeft ||
                alignment == ContentAlignment.MiddleLeft ||
                alignment == ContentAlignment.TopLeft)
            {
                type = Telerik.Windows.Documents.Spreadsheet.Model.RadHorizontalAlignment.Left;
            }
            else if (alignment == ContentAlignment.BottomRight ||
                alignment == ContentAlignment.MiddleRight ||
                alignment == ContentAlignment.TopRight)
            {
                type = Telerik.Windows.Documents.Spreadsheet.Model.RadHorizontalAlignment.Right;
            }
            return type;
        }

        /// <summary>
        /// Converts the Content Alignment to RadVerticalAlignment.
        /// </summary>
        internal static Telerik.Windows.Documents.Spreadsheet.Model.RadVerticalAlignment ConvertContentAligmentToRVA(ContentAlignment alignment)
        {
            // Unmatched values keep this Center default, the same value the Middle row sets, so
            // only the Bottom and Top rows change the result.
            var type = Telerik.Windows.Documents.Spreadsheet.Model.RadVerticalAlignment.Center;
            if (alignment == ContentAlignment.BottomCenter ||
                alignment == ContentAlignment.BottomLeft ||
                alignment == ContentAlignment.BottomRight)
            {
                type = Telerik.Windows.Documents.Spreadsheet.Model.RadVerticalAlignment.Bottom;
            }
            else if (alignment == ContentAlignment.MiddleCenter ||
                alignment == ContentAlignment.MiddleLeft ||
                alignment == ContentAlignment.MiddleRight)
            {
                type = Telerik.Windows.Documents.Spreadsheet.Model.RadVerticalAlignment.Center;
            }
            else if (alignment == ContentAlignment.TopCenter ||
                alignment == ContentAlignment.TopLeft ||
                alignment == ContentAlignment.TopRight)
            {
                type = Telerik.Windows.Documents.Spreadsheet.Model.RadVerticalAlignment.Top;
            }
            return type;
        }

        /// <summary>
        ///  Converts the RadVerticalAlignment and RadHorizontalAlignment to Content Alignment.
        /// </summary>
        /// <param name="va">Source RadVerticalAlignment value.</param>
        /// <param name="ha">Source RadHorizontalAlignment value.</param>
        internal static System.Drawing.ContentAlignment ConvertRVAandRHAtoContentAlignment(Telerik.Windows.Documents.Spreadsheet.Model.RadVerticalAlignment va, Telerik.Windows.Documents.Spreadsheet.Model.RadHorizontalAlignment ha)
        {
            // MiddleCenter is kept whenever va or ha has no matching case, so for example Top with
            // General stays MiddleCenter. For any of the nine named alignments passed through
            // ConvertContentAligmentToRVA and ConvertContentAligmentToRHA, this restores the
            // original value.
            var type = System.Drawing.ContentAlignment.MiddleCenter;

            switch (va)
            {
                case Telerik.Windows.Documents.Spreadsheet.Model.RadVerticalAlignment.Bottom:
                    switch (ha)
                    {
                        case Telerik.Windows.Documents.Spreadsheet.Model.RadHorizontalAlignment.Center:
                            type = System.Drawing.ContentAlignment.BottomCenter;
                            break;
                        case Telerik.Windows.Documents.Spreadsheet.Model.RadHorizontalAlignment.Left:
                            type = System.Drawing.ContentAlignment.BottomLeft;
                            break;
                        case Telerik.Windows.Documents.Spreadsheet.Model.RadHorizontalAlignment.Right:
                            type = System.Drawing.ContentAlignment.BottomRight;
                            break;
                    }
                    break;
                case Telerik.Windows.Documents.Spreadsheet.Model.RadVerticalAlignment.Center:
                    switch (ha)
                    {
                        case Telerik.Windows.Documents.Spreadsheet.Model.RadHorizontalAlignment.Center:
                            type = System.Drawing.ContentAlignment.MiddleCenter;
                            break;
                        case Telerik.Windows.Documents.Spreadsheet.Model.RadHorizontalAlignment.Left:
                            type = System.Drawing.ContentAlignment.MiddleLeft;
                            break;
                        case Telerik.Windows.Documents.Spreadsheet.Model.RadHorizontalAlignment.Right:
                            type = System.Drawing.ContentAlignment.MiddleRight;
                            break;
                    }
                    break;
                case Telerik.Windows.Documents.Spreadsheet.Model.RadVerticalAlignment.Top:
                    switch (ha)
                    {
                        case Telerik.Windows.Documents.Spreadsheet.Model.RadHorizontalAlignment.Center:
                            type = System.Drawing.ContentAlignment.TopCenter;
                            break;
                        case Telerik.Windows.Documents.Spreadsheet.Model.RadHorizontalAlignment.Left:
                            type = System.Drawing.ContentAlignment.TopLeft;
                            break;
                        case Telerik.Windows.Documents.Spreadsheet.Model.RadHorizontalAlignment.Right:
                            type = System.Drawing.ContentAlignment.TopRight;
                            break;
                    }
                    break;
            }

            return type;
        }

        internal static Telerik.Windows.Documents.Spreadsheet.Model.ThemableColor ColorToThemableColor(System.Drawing.Color color)
        {
            // All four channels, alpha included, are copied into the spreadsheet model color.
            byte alpha = color.A;
            byte red = color.R;
            byte green = color.G;
            byte blue = color.B;
            return Telerik.Windows.Documents.Spreadsheet.Model.ThemableColor.FromArgb(alpha, red, green, blue);
        }

        internal static System.Drawing.Color ThemableColorToColor(Telerik.Windows.Documents.Spreadsheet.Model.ThemableColor color)
        {
            // Theme colors are not resolved here, and Color.Empty marks that case. Callers must
            // test IsEmpty before drawing with the result.
            if (color.IsFromTheme)
            {
                return Color.Empty;
            }
            return System.Drawing.Color.FromArgb(color.LocalValue.A, color.LocalValue.R, color.LocalValue.G, color.LocalValue.B);
        }

        internal static Telerik.Windows.Documents.Fixed.Model.ColorSpaces.RgbColor ColorToRgbColor(Color color)
        {
            // Alpha is passed along with the three channels, so transparency carries into the
            // fixed-document color.
            byte alpha = color.A;
            byte red = color.R;
            byte green = color.G;
            byte blue = color.B;
            return new RgbColor(alpha, red, green, blue);
        }

        internal static Color WpfColorToWinFormsColor(System.Windows.Media.Color color)
        {
            // The four channels copy one to one with no scaling, because both color types hold
            // byte channels.
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        internal static System.Drawing.ContentAlignment ConvertSVAandSHAtoContentAlignment(SpreadVerticalAlignment? va, SpreadHorizontalAlignment? ha)
        {
            // MiddleCenter is returned when va or ha is null or matches no case. With va Bottom
            // and ha null, the result is still MiddleCenter rather than a bottom alignment.
            var type = System.Drawing.ContentAlignment.MiddleCenter;

            if (va.HasValue)
            {
                switch (va.Value)
                {
                    case SpreadVerticalAlignment.Bottom:
                        if (ha.HasValue)
                        {
                            switch (ha.Value)
                            {
                                case SpreadHorizontalAlignment.Center:
                                    type = System.Drawing.ContentAlignment.BottomCenter;
                                    break;
                                case SpreadHorizontalAlignment.Left:
                                    type = System.Drawing.ContentAlignment.BottomLeft;
                                    break;
                                case SpreadHorizontalAlignment.Right:
                                    type = System.Drawing.ContentAlignment.BottomRight;
                                    break;
                            }
                        }
                        break;
                    case SpreadVerticalAlignment.Center:
                        if (ha.HasValue)
                        {
                            switch (ha.Value)
                            {
                                case SpreadHorizontalAlignment.Center:
                                    type = System.Drawing.ContentAlignment.MiddleCenter;
                                    break;
                                case SpreadHorizontalAlignment.Left:
                                    type = System.Drawing.ContentAlignment.MiddleLeft;
                                    break;
                                case SpreadHorizontalAlignment.Right:
                                    type = System.Drawing.ContentAlignment.MiddleRight;
                                    break;
                            }
                        }
                        break;
                    case SpreadVerticalAlignment.Top:
                        if (ha.HasValue)
                        {
                            switch (ha.Value)
                            {
                                case SpreadHorizontalAlignment.Center:
                                    type = System.Drawing.ContentAlignment.TopCenter;
                                    break;
                                case SpreadHorizontalAlignment.Left:
                                    type = System.Drawing.ContentAlignment.TopLeft;
                                    break;
                                case SpreadHorizontalAlignment.Right:
                                    type = System.Drawing.ContentAlignment.TopRight;
                                    break;
                            }
                        }
                        break;
                }
            }

            return type;
        }

        internal static Telerik.Documents.SpreadsheetStreaming.SpreadVerticalAlignment ConvertContentAligmentToSVA(ContentAlignment alignment)
        {
            // Only the Bottom and Top rows change this Center default, and unmatched values keep
            // Center, as in ConvertContentAligmentToRVA.
            var type = Telerik.Documents.SpreadsheetStreaming.SpreadVerticalAlignment.Center;
            if (alignment == ContentAlignment.BottomCenter ||
                alignment == ContentAlignment.BottomLeft ||
                alignment == ContentAlignment.BottomRight)
            {
                type = Telerik.Documents.SpreadsheetStreaming.SpreadVerticalAlignment.Bottom;
            }
            else if (alignment == ContentAlignment.MiddleCenter ||
                alignment == ContentAlignment.MiddleLeft ||
                alignment == ContentAlignment.MiddleRight)
            {
                type = Telerik.Documents.SpreadsheetStreaming.SpreadVerticalAlignment.Center;
            }
            else if (alignment == ContentAlignment.TopCenter ||
                alignment == ContentAlignment.TopLeft ||
                alignment == ContentAlignment.TopRight)
            {
                type = Telerik.Documents.SpreadsheetStreaming.SpreadVerticalAlignment.Top;
            }
            return type;
        }

        internal static Telerik.Documents.SpreadsheetStreaming.SpreadHorizontalAlignment ConvertContentAligmentToSHA(System.Drawing.ContentAlignment alignment)
        {
            // The column decides the result, and unmatched values fall to General.
            var type = Telerik.Documents.SpreadsheetStreaming.SpreadHorizontalAlignment.General;
            if (alignment == System.Drawing.ContentAlignment.BottomCenter ||
                alignment == System.Drawing.ContentAlignment.MiddleCenter ||
                alignment == System.Drawing.ContentAlignment.TopCenter)
            {
                type = Telerik.Documents.SpreadsheetStreaming.SpreadHorizontalAlignment.Center;
            }
            else if (alignment == System.Drawing.ContentAlignment.BottomLeft ||
                alignment == System.Drawing.ContentAlignment.MiddleLeft ||
                alignment == System.Drawing.ContentAlignment.TopLeft)
            {
                type = Telerik.Documents.SpreadsheetStreaming.SpreadHorizontalAlignment.Left;
            }
            else if (alignment == System.Drawing.ContentAlignment.BottomRight ||
                alignment == System.Drawing.ContentAlignment.MiddleRight ||
                alignment == System.Drawing.ContentAlignment.TopRight)
            {
                type = Telerik.Documents.SpreadsheetStreaming.SpreadHorizontalAlignment.Right;
            }
            return type;
        }

        internal static System.Drawing.Color SpreadThemableColorToColor(Telerik.Documents.SpreadsheetStreaming.SpreadThemableColor color)
        {
            // Only red, green and blue are read from the local value, and the three-channel
            // Color.FromArgb makes the result fully opaque.
            return System.Drawing.Color.FromArgb(color.LocalValue.R, color.LocalValue.G, color.LocalValue.B);
        }

        internal static Telerik.Documents.SpreadsheetStreaming.SpreadThemableColor ColorToSpreadThemableColor(System.Drawing.Color color)
        {
            // Alpha is dropped because FromRgb takes only three channels. A semi-transparent color
            // that round-trips through SpreadThemableColorToColor therefore comes back opaque.
            byte red = color.R;
            byte green = color.G;
            byte blue = color.B;
            return Telerik.Documents.SpreadsheetStreaming.SpreadThemableColor.FromRgb(red, green, blue);
        }

        /// <summary>
        /// Scales by 72/96 = 0.75, so a WPF size of 16 becomes 12 and a size of 10 becomes 7.5. The
        /// result stays a double and is not rounded.
        /// </summary>
        internal static double ConvertWpfFontSizeToWinFormsFontSize(double wpfFontSize)
        {
            //WPF dpi = 96, WinForms dpi = 72
            return wpfFontSize * 72d / 96d;
        }
    }
}
