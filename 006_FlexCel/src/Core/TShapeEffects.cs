/*
 * Mutable pair of a theme formatting type and a theme color describing a shape's effects. Equals
 * and GetHashCode both use just these two values, and Clone builds a new instance from them.
 */
#region Using directives

using FlexCel.Render;
using FlexCel.Core;

#endregion

namespace FlexCel.Core
{
	/// <summary>
	/// Shape effects.
	/// </summary>
	public class TShapeEffects
	{
        private TFormattingType FThemeStyle;
        private TDrawingColor FThemeColor;

        public TShapeEffects(TFormattingType aThemeStyle, TDrawingColor aThemeColor)
        {
            ThemeStyle = aThemeStyle;
            ThemeColor = aThemeColor;
        }

        public TFormattingType ThemeStyle
        {
            get { return FThemeStyle; }
            set { FThemeStyle = value; }
        }

        public TDrawingColor ThemeColor
        {
            get { return FThemeColor; }
            set { FThemeColor = value; }
        }
        
        public override bool Equals(object obj)
        {
            TShapeEffects s2 = obj as TShapeEffects;
            if (s2 == null) return false;
            if (ThemeStyle != s2.ThemeStyle) return false;
            // Colors are compared with TDrawingColor's != operator.
            if (ThemeColor != s2.ThemeColor) return false;

            return true;
        }

        public override int GetHashCode()
        {
            return HashCoder.GetHashObj(ThemeStyle, ThemeColor);
        }

        public TShapeEffects Clone()
        {
            // Built from the current property values, so the copy starts equal to the original
            // under Equals.
            return new TShapeEffects(ThemeStyle, ThemeColor);
        }
    }
}
