/*
 * Reads DrawingML color elements from an Open XML reader and turns them into drawing color values:
 * HSL colors come from hue, saturation and luminance attributes, while system and scheme colors
 * come from the "val" attribute. ReadSystemColor and GetThemeColor map tag strings to enum
 * members, and the Read*Clr methods wrap those results with the matching TDrawingColor factory.
 * GetPrimaryThemeColor narrows a theme color name to the four text and background entries. Names
 * that match no tag fall back to a default value instead of raising an error.
 */
using FlexCel.Core;
using System.Runtime.CompilerServices;

namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// This class has the serialization methods of drawing common types.
    /// </summary>
    internal partial class TXlsxDrawingLoader
    {
        /// <summary>
        /// Reads all three attributes from the element the reader is on now. Hue is read as an
        /// angle and saturation and luminance as percentages, then they are combined into one
        /// THSLColor.
        /// </summary>
        static TDrawingColor ReadHslClr(TOpenXmlReader DataStream)
        {
            return TDrawingColor.FromHSL(new THSLColor(DataStream.GetAttributeAsAngle(XlsxTags.Hue), DataStream.GetAttributeAsPercent(XlsxTags.Sat), DataStream.GetAttributeAsPercent(XlsxTags.Lum)));
        }

        /// <summary>
        /// Maps the "val" attribute to a system color enum member, one case per known tag.
        /// </summary>
        static TSystemColor ReadSystemColor(TOpenXmlReader DataStream)
        {
            var val = DataStream.GetAttribute(XlsxTags.Val);
            switch (val)
            {
                case XlsxTags.ScrollBar: return TSystemColor.ScrollBar;
                case XlsxTags.Background: return TSystemColor.Background;
                case XlsxTags.ActiveCaption: return TSystemColor.ActiveCaption;
                case XlsxTags.InactiveCaption: return TSystemColor.InactiveCaption;
                case XlsxTags.Menu: return TSystemColor.Menu;
                case XlsxTags.Window: return TSystemColor.Window;
                case XlsxTags.WindowFrame: return TSystemColor.WindowFrame;
                case XlsxTags.MenuText: return TSystemColor.MenuText;
                case XlsxTags.WindowText: return TSystemColor.WindowText;
                case XlsxTags.CaptionText: return TSystemColor.CaptionText;
                case XlsxTags.ActiveBorder: return TSystemColor.ActiveBorder;
                case XlsxTags.InactiveBorder: return TSystemColor.InactiveBorder;
                case XlsxTags.AppWorkspace: return TSystemColor.AppWorkspace;
                case XlsxTags.Highlight: return TSystemColor.Highlight;
                case XlsxTags.HighlightText: return TSystemColor.HighlightText;
                case XlsxTags.BtnFace: return TSystemColor.BtnFace;
                case XlsxTags.BtnShadow: return TSystemColor.BtnShadow;
                case XlsxTags.GrayText: return TSystemColor.GrayText;
                case XlsxTags.BtnText: return TSystemColor.BtnText;
                case XlsxTags.InactiveCaptionText: return TSystemColor.InactiveCaptionText;
                case XlsxTags.BtnHighlight: return TSystemColor.BtnHighlight;
                case XlsxTags.DkShadow3d: return TSystemColor.DkShadow3d;
                case XlsxTags.Light3d: return TSystemColor.Light3d;
                case XlsxTags.InfoText: return TSystemColor.InfoText;
                case XlsxTags.InfoBk: return TSystemColor.InfoBk;
                case XlsxTags.HotLight: return TSystemColor.HotLight;
                case XlsxTags.GradientActiveCaption: return TSystemColor.GradientActiveCaption;
                case XlsxTags.GradientInactiveCaption: return TSystemColor.GradientInactiveCaption;
                case XlsxTags.MenuHighlight: return TSystemColor.MenuHighlight;
                case XlsxTags.MenuBar: return TSystemColor.MenuBar;
                // Any value not listed, including a null string, gives None rather than an
                // exception.
                default: return TSystemColor.None;
            }
        }

        static TDrawingColor ReadSysClr(TOpenXmlReader DataStream)
        {
            return TDrawingColor.FromSystem(ReadSystemColor(DataStream));
        }

        /// <summary>
        /// Shares the tag-to-enum mapping with GetPrimaryThemeColor through GetThemeColor.
        /// </summary>
        static TThemeColor ReadThemeColor(TOpenXmlReader DataStream)
        {
            return GetThemeColor(DataStream.GetAttribute(XlsxTags.Val));
        }

        /// <summary>
        /// Only Text1, Background1, Text2 and Background2 pass through. They are cast by numeric
        /// value, so TPrimaryThemeColor needs members with the same numbers. For example, the
        /// accent1 tag gives Accent1 and so NotSet. An unknown string first becomes Background1 in
        /// GetThemeColor and so returns Background1, not NotSet.
        /// </summary>
        public static TPrimaryThemeColor GetPrimaryThemeColor(string val)
        {
            var tc = GetThemeColor(val);
            switch (tc)
            {
                case TThemeColor.Text1:
                case TThemeColor.Background1:
                case TThemeColor.Text2:
                case TThemeColor.Background2:
                    return (TPrimaryThemeColor)tc;
            }
            return TPrimaryThemeColor.NotSet;
        }
        /// <summary>
        /// Turns a scheme color name, from a "val" attribute or a caller's string, into a
        /// TThemeColor.
        /// </summary>
        public static TThemeColor GetThemeColor(string val)
        {
            switch (val)
            {
                case XlsxTags.Background1: return TThemeColor.Background1;
                case XlsxTags.Text1: return TThemeColor.Text1;
                case XlsxTags.Background2: return TThemeColor.Background2;
                case XlsxTags.Text2: return TThemeColor.Text2;
                case XlsxTags.Accent1: return TThemeColor.Accent1;
                case XlsxTags.Accent2: return TThemeColor.Accent2;
                case XlsxTags.Accent3: return TThemeColor.Accent3;
                case XlsxTags.Accent4: return TThemeColor.Accent4;
                case XlsxTags.Accent5: return TThemeColor.Accent5;
                case XlsxTags.Accent6: return TThemeColor.Accent6;
                case XlsxTags.Hyperlink: return TThemeColor.Hyperlink;
                case XlsxTags.Folow: return TThemeColor.Folow;
                // The placeholder color tag has no fixed theme slot, so it maps to None.
                case XlsxTags.PhClr: return TThemeColor.None;
                case XlsxTags.Dk1: return TThemeColor.Dk1;
                case XlsxTags.Lt1: return TThemeColor.Lt1;
                case XlsxTags.Dk2: return TThemeColor.Dk2;
                case XlsxTags.Lt2: return TThemeColor.Lt2;
                // Unrecognized names, null included, are treated as Background1.
                default: return TThemeColor.Background1;
            }
        }

        /// <summary>
        /// Wraps the parsed theme color so it can be used wherever a TDrawingColor is expected.
        /// </summary>
        static TDrawingColor ReadSchemeClr(TOpenXmlReader DataStream)
        {
            return TDrawingColor.FromTheme(ReadThemeColor(DataStream));
        }
    }
}
