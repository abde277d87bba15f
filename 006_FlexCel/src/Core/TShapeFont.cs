/*
 * Mutable pair of a theme font scheme and a theme color describing a shape's font. Equals and
 * GetHashCode both use only these two values, and Clone builds a new instance from them.
 */
#region Using directives

using FlexCel.Render;
using FlexCel.Core;

#endregion

namespace FlexCel.Core
{
	/// <summary>
	/// Shape Font. For embedding objects.
	/// </summary>
	public class TShapeFont
	{
        private TFontScheme FThemeScheme;
        private TDrawingColor FThemeColor;

        public TShapeFont(TFontScheme aThemeScheme, TDrawingColor aThemeColor)
        {
            ThemeScheme = aThemeScheme;
            ThemeColor = aThemeColor;
        }

        public TFontScheme ThemeScheme
        {
            get { return FThemeScheme; }
            set { FThemeScheme = value; }
        }

        public TDrawingColor ThemeColor
        {
            get { return FThemeColor; }
            set { FThemeColor = value; }
        }
        
        public override bool Equals(object obj)
        {
            TShapeFont s2 = obj as TShapeFont;
            if (s2 == null) return false;
            if (ThemeScheme != s2.ThemeScheme) return false;
            // Colors are compared with TDrawingColor's != operator.
            if (ThemeColor != s2.ThemeColor) return false;

            return true;
        }

        public override int GetHashCode()
        {
            return HashCoder.GetHashObj(ThemeScheme, ThemeColor);
        }

        public TShapeFont Clone()
        {
            // Built from the current property values, so the copy starts equal to the original
            // under Equals.
            return new TShapeFont(ThemeScheme, ThemeColor);
        }
    }
}
