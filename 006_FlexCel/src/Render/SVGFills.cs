/*
 * Turns brush descriptions (linear gradients, path gradients, textures and hatches) into small SVG
 * element trees and returns an id for each, so the definitions can be written once and referenced
 * by name. Each internal Add overload builds a TSVGFill. Its MainElement is the gradient or
 * pattern, and its Children are the stops or the tile contents. The overload then passes the fill
 * to the private Add, which removes duplicates through a dictionary keyed on value equality.
 * Numbering is shared state: the first distinct fill is numbered 1, the next 2, and a repeated
 * fill gets its earlier name back. The structs at the end supply the equality, hashing and string
 * conversion that the dictionary and the SVG writer rely on.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace FlexCel.Render
{
    /// <summary>
    /// Keeps the distinct fills in the order they were first seen; Count and the indexer let them
    /// be walked when the definitions are written out.
    /// </summary>
    internal class TSVGFillList
		{
        /// <summary>
        /// Goes in front of every generated id; a null prefix is stored as an empty string.
        /// </summary>
        private readonly string IdPrefix;

        /// <summary>
        /// Maps each fill to its 1-based number. It relies on TSVGFill equality and hashing, so two
        /// fills built from identical brushes share one entry.
        /// </summary>
        private readonly Dictionary<TSVGFill, int> FillFinder = new Dictionary<TSVGFill, int>();
        /// <summary>
        /// Holds the fills in insertion order; a fill's list position is one less than the number
        /// in its name.
        /// </summary>
        private readonly List<TSVGFill> Fills = new List<TSVGFill>();

        internal TSVGFillList(string aIdPrefix)
        {
            IdPrefix = aIdPrefix ?? "";
        }

        public int Count => Fills.Count;

        /// <summary>
        /// Returns the stored name when an equal fill already exists. Otherwise the fill is
        /// appended and numbered with the new count, so the first fill with prefix "a" is named
        /// "afill1" and sits at indexer position 0.
        /// </summary>
        private string Add(TSVGFill fill)
				{
            if (FillFinder.TryGetValue(fill, out var index)) return FillName(index);

            Fills.Add(fill);
            FillFinder[fill] = Fills.Count;
            return FillName(Fills.Count);
        }

        /// <summary>
        /// Builds one stop per blend entry, each with an offset, a stop-color and a stop-opacity of
        /// alpha/255. With Reverse, entry i goes to the mirrored slot and its offset becomes 1 -
        /// position, so the array still reads in ascending offset order. For example, positions 0,
        /// 0.3 and 1 become offsets 1, 0.7 and 0 stored at slots 2, 1 and 0, which read 0, 0.7, 1.
        /// </summary>
        private static TSVGFillElement[] GetGradientStops(FlexCel.Core.TUIColorBlend blend, bool Reverse)
        {
            var result = new TSVGFillElement[blend.Count];
            for (int i = 0; i < result.Length; i++)
            {
                int j = Reverse ? (result.Length - i - 1) : i;
                result[j] = new TSVGFillElement
                {
                    ElementName = "stop",
                    Attributes = new TSVGFillAttribute[3]
                };

                double offset = Reverse ? 1 - blend[i].Position : blend[i].Position;
                result[j].Attributes[0] = new TSVGFillAttribute(TSVGAttributeName.offset, offset);
                result[j].Attributes[1] = new TSVGFillAttribute(TSVGAttributeName.stop_color, blend[i].Color);
                result[j].Attributes[2] = new TSVGFillAttribute(TSVGAttributeName.stop_opacity, blend[i].Color.A / 255.0);
            }
            return result;
        }

        /// <summary>
        /// Returns false only for the exact identity matrix 1 0 0 1 0 0; any other value, even one
        /// off by rounding, counts as a transform. It reads the first six entries, so the array
        /// must hold at least six.
        /// </summary>
        private static bool HasTransform(double[] p)
		{
			return p[0] == 1 && p[1] == 0 && p[2] == 0 && p[3] == 1 && p[4] == 0 && p[5] == 0 ? false : true;
		}

        /// <summary>
        /// Writes every entry, space-separated and formatted by SVGGraphics.GetFloat, inside
        /// matrix(...). For six entries a to f the result is matrix(a b c d e f).
        /// </summary>
        private static string GetTransform(double[] m)
        {
            var sb = new StringBuilder("matrix(");

            for (int i = 0; i < m.Length; i++)
            {
                if (i > 0) sb.Append(' ');
                sb.Append(SVGGraphics.GetFloat(m[i]));
            }
            sb.Append(")");

            return sb.ToString();
        }

        /// <summary>
        /// With a transform, the gradient runs horizontally in user space from the rectangle's left
        /// edge to its right edge, along its vertical middle, and the brush matrix is applied on
        /// top. Without one, no attributes are written and the SVG defaults apply: a left-to-right
        /// gradient across the painted shape's bounding box. The stops keep the blend's order.
        /// </summary>
        internal string Add(FlexCel.Core.TUILinearGradientBrush lgb)
				{
            var fill = new TSVGFill
            {
                MainElement = new TSVGFillElement()
            };
            fill.MainElement.ElementName = "linearGradient";
            if (HasTransform(lgb.TransformElements))
            {
                fill.MainElement.Attributes = new TSVGFillAttribute[6];
                // For example, Top 10 and Bottom 30 give 20 for both y1 and y2, which keeps the
                // gradient vector horizontal.
                double midy = (lgb.Rectangle.Top + lgb.Rectangle.Bottom) / 2;
                fill.MainElement.Attributes[0] = new TSVGFillAttribute(TSVGAttributeName.x1, lgb.Rectangle.Left);
                fill.MainElement.Attributes[1] = new TSVGFillAttribute(TSVGAttributeName.y1, midy);
                fill.MainElement.Attributes[2] = new TSVGFillAttribute(TSVGAttributeName.x2, lgb.Rectangle.Right);
                fill.MainElement.Attributes[3] = new TSVGFillAttribute(TSVGAttributeName.y2, midy);

                fill.MainElement.Attributes[4] = new TSVGFillAttribute(TSVGAttributeName.gradientTransform, GetTransform(lgb.TransformElements));
                fill.MainElement.Attributes[5] = new TSVGFillAttribute(TSVGAttributeName.gradientUnits, "userSpaceOnUse");
            }
            else
            {
                fill.MainElement.Attributes = FlexCel.Core.ArrayHelper.Empty<TSVGFillAttribute>();
            }

            fill.Children = GetGradientStops(lgb.InterpolationColors, false);
            return Add(fill);
        }

        /// <summary>
        /// Emits a radialGradient in user space, centred on the brush's CenterPoint, with a radius
        /// that reaches the farthest rectangle corner. The stops are reversed, and since SVG puts
        /// offset 0 at the centre, blend position 0 lands on the circle's edge and position 1 at
        /// the centre.
        /// </summary>
        internal string Add(FlexCel.Core.TUIPathGradientBrush pgb)
		{
            var fill = new TSVGFill
            {
                MainElement = new TSVGFillElement()
            };

            fill.MainElement.ElementName = "radialGradient";
            if (HasTransform(pgb.TransformElements))
            {
                // The fifth slot is allocated when a transform exists and holds the transform.
                fill.MainElement.Attributes = new TSVGFillAttribute[5];
                fill.MainElement.Attributes[4] = new TSVGFillAttribute(TSVGAttributeName.gradientTransform, GetTransform(pgb.TransformElements));
            }
            else
            {
                fill.MainElement.Attributes = new TSVGFillAttribute[4];
            }

            // Slots 0 to 3 are filled after the array size has been chosen, so the transform, when
            // present, stays in the last slot.
            fill.MainElement.Attributes[0] = new TSVGFillAttribute(TSVGAttributeName.gradientUnits, "userSpaceOnUse");
            fill.MainElement.Attributes[1] = new TSVGFillAttribute(TSVGAttributeName.cx, pgb.CenterPoint.X);
            fill.MainElement.Attributes[2] = new TSVGFillAttribute(TSVGAttributeName.cy, pgb.CenterPoint.Y);
            double r = CalcGradientRadius(pgb);
            fill.MainElement.Attributes[3] = new TSVGFillAttribute(TSVGAttributeName.r, r);

            fill.Children = GetGradientStops(pgb.InterpolationColors, true);
            return Add(fill);
        }

        /// <summary>
        /// Returns the distance from CenterPoint to the rectangle corner farthest from it. On each
        /// axis, half the size plus the centre's offset from the middle gives the distance to the
        /// farther side. Example: a 100x50 rect at 0,0 with centre (30,25) has its middle at
        /// (50,25), so dx = 50+20 = 70, dy = 25+0 = 25, and r = sqrt(4900+625) ≈ 74.3, which covers
        /// the whole rectangle.
        /// </summary>
        private static double CalcGradientRadius(FlexCel.Core.TUIPathGradientBrush pgb)
		{
            var rect = pgb.Rectangle;
            var gradientSuggestedCenterPoint = new FlexCel.Core.TPointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);

            double distance1X = rect.Width / 2 + Math.Abs(gradientSuggestedCenterPoint.X - pgb.CenterPoint.X);
            double distance1Y = rect.Height / 2 + Math.Abs(gradientSuggestedCenterPoint.Y - pgb.CenterPoint.Y);

            double distance = Math.Sqrt(Math.Pow(distance1X, 2) + Math.Pow(distance1Y, 2));
            return distance;
        }

        /// <summary>
        /// Makes a pattern tile the size of the image, anchored at the user-space origin and
        /// optionally moved by patternTransform. Its single child is an image element of the same
        /// size, so each tile shows one full copy of the image.
        /// </summary>
        internal string Add(FlexCel.Core.TUITextureBrush tgb)
		{
            var fill = new TSVGFill
            {
                MainElement = new TSVGFillElement()
            };
            fill.MainElement.ElementName = "pattern";
            if (HasTransform(tgb.TransformElements))
            {
                fill.MainElement.Attributes = new TSVGFillAttribute[7];
                fill.MainElement.Attributes[6] = new TSVGFillAttribute(TSVGAttributeName.patternTransform, GetTransform(tgb.TransformElements));
            }
            else
            {
                fill.MainElement.Attributes = new TSVGFillAttribute[6];
            }

            fill.MainElement.Attributes[0] = new TSVGFillAttribute(TSVGAttributeName.x, 0);
            fill.MainElement.Attributes[1] = new TSVGFillAttribute(TSVGAttributeName.y, 0);
            fill.MainElement.Attributes[2] = new TSVGFillAttribute(TSVGAttributeName.width, (double)tgb.Image.Width);
            fill.MainElement.Attributes[3] = new TSVGFillAttribute(TSVGAttributeName.height, (double)tgb.Image.Height);
            fill.MainElement.Attributes[4] = new TSVGFillAttribute(TSVGAttributeName.patternUnits, "userSpaceOnUse");

            fill.Children = new TSVGFillElement[1];
            fill.Children[0] = new TSVGFillElement();
            // The child is filled in only when image data comes back; when the data is null, the
            // child is left as a default element with no name or attributes.
            string imageData = SVGGraphics.GetImageData(false, tgb.Image, null, 0, false);
            if (imageData != null)
            {
                fill.Children[0].ElementName = "image";
                fill.Children[0].Attributes = new TSVGFillAttribute[5];
                fill.Children[0].Attributes[0] = new TSVGFillAttribute(TSVGAttributeName.x, 0);
                fill.Children[0].Attributes[1] = new TSVGFillAttribute(TSVGAttributeName.y, 0);
                fill.Children[0].Attributes[2] = new TSVGFillAttribute(TSVGAttributeName.width, (double)tgb.Image.Width);
                fill.Children[0].Attributes[3] = new TSVGFillAttribute(TSVGAttributeName.height, (double)tgb.Image.Height);
                fill.Children[0].Attributes[4] = new TSVGFillAttribute(TSVGAttributeName.href, imageData);
            }

            return Add(fill);
        }

        /// <summary>
        /// The pattern tile takes its position and size from the background rect that
        /// GetHatchPattern puts first, so one tile is exactly one hatch cell of MatrixSize times 10
        /// units. No transform is written for hatches.
        /// </summary>
        internal string Add(FlexCel.Core.TUIHatchBrush hgb)
		{
            var fill = new TSVGFill
            {
                MainElement = new TSVGFillElement()
            };
            fill.MainElement.ElementName = "pattern";

            fill.Children = GetHatchPattern(hgb.HatchStyle, hgb.ForegroundColor, hgb.BackgroundColor);

            fill.MainElement.Attributes = new TSVGFillAttribute[5];
            fill.MainElement.Attributes[0] = new TSVGFillAttribute(TSVGAttributeName.patternUnits, "userSpaceOnUse");

            var imageE = fill.Children[0];
            // Copies attributes 0 to 3 of that rect (x, y, width and height) into slots 1 to 4;
            // the rect's fill and fill-opacity are not copied.
            for (int i = 0; i < 4; i++)
                fill.MainElement.Attributes[1 + i] = imageE.Attributes[i];

            return Add(fill);
        }

        private static void AddHatchRect(List<TSVGFillElement> R, FlexCel.Core.TUIColor FgColor, FlexCel.Core.TUIRectangle rect)
		{
            var e = GetHatchRect(FgColor, rect);
            R.Add(e);
        }

        /// <summary>
        /// Builds a solid rect in the given color. Its fill-opacity carries the alpha as alpha/255,
        /// so a color with alpha 128 gives about 0.502.
        /// </summary>
        private static TSVGFillElement GetHatchRect(FlexCel.Core.TUIColor FgColor, FlexCel.Core.TUIRectangle rect)
		{
            var e = new TSVGFillElement
            {
                ElementName = "rect",
                Attributes = new TSVGFillAttribute[6]
            };
            e.Attributes[0] = new TSVGFillAttribute(TSVGAttributeName.x, rect.X);
            e.Attributes[1] = new TSVGFillAttribute(TSVGAttributeName.y, rect.Y);
            e.Attributes[2] = new TSVGFillAttribute(TSVGAttributeName.width, rect.Width);
            e.Attributes[3] = new TSVGFillAttribute(TSVGAttributeName.height, rect.Height);
            e.Attributes[4] = new TSVGFillAttribute(TSVGAttributeName.fill, FgColor);
            e.Attributes[5] = new TSVGFillAttribute(TSVGAttributeName.fill_opacity, FgColor.A / 255.0);
            return e;
        }

        private static void AddHatchLine(List<TSVGFillElement> R, FlexCel.Core.TUIColor FgColor, double strokeWidth, double x1, double y1, double x2, double y2)
		{
            var e = GetHatchLine(FgColor, strokeWidth, x1, y1, x2, y2);
            R.Add(e);
        }

        /// <summary>
        /// Builds a line from (x1,y1) to (x2,y2), stroked in the given color at the given width.
        /// Its stroke-opacity is alpha/255, as with the rect's fill-opacity.
        /// </summary>
        private static TSVGFillElement GetHatchLine(FlexCel.Core.TUIColor FgColor, double strokeWidth, double x1, double y1, double x2, double y2)
		{
            var e = new TSVGFillElement
            {
                ElementName = "line",
                Attributes = new TSVGFillAttribute[7]
            };

            e.Attributes[0] = new TSVGFillAttribute(TSVGAttributeName.x1, x1);
            e.Attributes[1] = new TSVGFillAttribute(TSVGAttributeName.y1, y1);
            e.Attributes[2] = new TSVGFillAttribute(TSVGAttributeName.x2, x2);
            e.Attributes[3] = new TSVGFillAttribute(TSVGAttributeName.y2, y2);
            e.Attributes[4] = new TSVGFillAttribute(TSVGAttributeName.stroke_width, strokeWidth);
            e.Attributes[5] = new TSVGFillAttribute(TSVGAttributeName.stroke, FgColor);
            e.Attributes[6] = new TSVGFillAttribute(TSVGAttributeName.stroke_opacity, FgColor.A / 255.0);
            return e;
        }

        ///<summary>Gets the svg definition of the hatch pattern.</summary>
        /// <remarks>We return in [0] The first element of the pattern, so we can copy its attributes to the pattern.
        /// [1] to [end] has the rest of items in the pattern.</remarks>
        /// <param name="HatchStyle">Style of the hatch.</param>
        /// <param name="FgColor">Foreground color of the hatch.</param>
        /// <param name="BgColor">Background color of the hatch.</param>
        /// <returns>An array containing the elements that conform the hatch.</returns>
        private static TSVGFillElement[] GetHatchPattern(FlexCel.Core.TUIHatchStyle HatchStyle, FlexCel.Core.TUIColor FgColor, FlexCel.Core.TUIColor BgColor)
		{
            // Elements are collected in drawing order, since SVG paints later children over
            // earlier ones.
            var R = new List<TSVGFillElement>();

            var HatchDef = FlexCel.Core.TUIHatchFactory.GetHatch(HatchStyle);
            // Every hatch coordinate is scaled by this factor, so a cell with MatrixSize 8 becomes
            // an 80 by 80 tile.
            const double unit = 10;

            double size = HatchDef.MatrixSize * unit;
            for (int i = 0; i < HatchDef.Command.Length; i++)
            {
                var cmd = HatchDef.Command[i];
                switch (cmd.Action)
                {
                    case FlexCel.Core.TUIHatchAction.Rect:
                        // The y value is mirrored vertically within the cell as MatrixSize - Y -
                        // Height. For example, MatrixSize 8, Y 2 and Height 1 give (8-2-1)*10 =
                        // 50.
                        AddHatchRect(R, FgColor, new FlexCel.Core.TUIRectangle(cmd.Rect.X * unit, (HatchDef.MatrixSize - cmd.Rect.Y - cmd.Rect.Height) * unit, cmd.Rect.Width * unit, cmd.Rect.Height * unit));
                        break;

                    case FlexCel.Core.TUIHatchAction.DiagLine:
                        // Here the command's Rect holds two endpoints rather than a size: (Left,
                        // Top) is the start and (Width, Height) the end, with each y mirrored as
                        // MatrixSize minus y. For example, MatrixSize 8 with Rect 0,0,8,8 gives a
                        // line from (0,80) to (80,0). The line width is scaled too, and actions
                        // other than Rect and DiagLine add nothing.
                        AddHatchLine(R, FgColor, cmd.LineWidth * unit, cmd.Rect.Left * unit, (HatchDef.MatrixSize - cmd.Rect.Top) * unit, cmd.Rect.Width * unit, (HatchDef.MatrixSize - cmd.Rect.Height) * unit);
                        break;
                }
            }
            // The background is inserted at index 0 after the loop, so it is drawn beneath every
            // foreground mark. It is also the element that Add(TUIHatchBrush) reads the tile size
            // from.
            R.Insert(0, GetHatchRect(BgColor, new FlexCel.Core.TUIRectangle(0, 0, size, size)));

            return R.ToArray();
        }

        /// <summary>
        /// Takes the 1-based fill number, not the list position, and writes it with the invariant
        /// culture so ids look the same under any locale.
        /// </summary>
        internal string FillName(int index)
		{
            return IdPrefix + "fill" + index.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Takes a zero-based position in insertion order; the fill at position p is named
        /// FillName(p + 1).
        /// </summary>
        public TSVGFill this[int index] => Fills[index];
	}

    #region Internal SVG types
    ///<summary>A fill has a main element which will be the linearGradient, gradient or pattern. The children are the gradient stops or the image
    /// and other elements drawn for the pattern.</summary>
    internal struct TSVGFill
    {
        public TSVGFillElement MainElement;
        public TSVGFillElement[] Children;

        /// <summary>
        /// Two fills are equal when their main elements match and their children match one by one
        /// in order. This value equality is what lets FillFinder merge fills built separately from
        /// identical brushes.
        /// </summary>
        public static bool operator ==(TSVGFill a, TSVGFill b)
        {
            if (a.MainElement != b.MainElement) return false;
            if (a.Children.Length != b.Children.Length) return false;
            for (int i = 0; i < a.Children.Length; i++)
            {
                if (a.Children[i] != b.Children[i]) return false;
            }
            return true;
        }

        public static bool operator !=(TSVGFill a, TSVGFill b)
        {
            return a == b ? false : true;
        }

        /// <summary>
        /// Defers to ==, so Equals stays consistent with the operator for dictionary lookups.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is TSVGFill fill ? fill == this : false;
        }

        /// <summary>
        /// Combines the main element's hash with HashCoder's value for the children array. Equal
        /// fills must hash alike, or FillFinder would store duplicates.
        /// </summary>
        public override int GetHashCode()
        {
            int cHash = MainElement.GetHashCode();
            object[] aArrOb = { Children };
            int aHashCodeObj = FlexCel.Core.HashCoder.GetHashObj(aArrOb);
            return FlexCel.Core.HashCoder.GetHash(cHash, aHashCodeObj);
        }
    }

    internal partial struct TSVGFillAttribute
    {
        /// <summary>
        /// Only one of Color, Value and StrValue carries meaning, chosen by Name; ValueString
        /// decides which one to read.
        /// </summary>
        public readonly TSVGAttributeName Name;
        public readonly FlexCel.Core.TUIColor Color;
        public readonly double Value;
        public readonly string StrValue;
        /// <summary>
        /// Each constructor fills the unused fields with fixed defaults (Color.Empty, 0, empty
        /// string), so attributes built the same way compare and hash equal.
        /// </summary>
        public TSVGFillAttribute(TSVGAttributeName aName, FlexCel.Core.TUIColor aColor)
        {
            Name = aName;
            Color = aColor;
            Value = 0;
            StrValue = "";
        }

        public TSVGFillAttribute(TSVGAttributeName aName, double aValue)
        {
            Name = aName;
            Color = FlexCel.Core.TUIColor.Empty;
            Value = aValue;
            StrValue = "";
        }

        public TSVGFillAttribute(TSVGAttributeName aName, string aStrValue)
        {
            Name = aName;
            Color = FlexCel.Core.TUIColor.Empty;
            Value = 0;
            StrValue = aStrValue;
        }

        public static bool operator !=(TSVGFillAttribute a, TSVGFillAttribute b)
        {
            return a == b ? false : true;
        }

        public override bool Equals(object obj)
        {
            return obj is TSVGFillAttribute attribute ? attribute == this : false;
        }

        /// <summary>
        /// Hashes all four fields; a null StrValue, as in a default-initialized attribute, hashes
        /// as 0.
        /// </summary>
        public override int GetHashCode()
        {
            int bHash = ((int)Name).GetHashCode();
            int cHash = Color.GetHashCode();
            int dHash = Value.GetHashCode();
            int eHash = StrValue == null ? 0 : StrValue.GetHashCode();
            return FlexCel.Core.HashCoder.GetHash(bHash, cHash, dHash, eHash);
        }

        /// <summary>
        /// Maps each name to its SVG attribute spelling, turning underscores into hyphens and href
        /// into the prefixed xlink:href, which NamespaceString pairs with the xlink namespace.
        /// Names not listed are passed to ThrowException with ErrInternal.
        /// </summary>
        internal string NameString()
		{
            switch (Name)
            {
                case TSVGAttributeName.offset: return "offset";      //0 to 1

                case TSVGAttributeName.stop_color: return "stop-color";//Color
                case TSVGAttributeName.stop_opacity: return "stop-opacity";//0 to 1
                case TSVGAttributeName.x: return "x";
                case TSVGAttributeName.y: return "y";
                case TSVGAttributeName.x1: return "x1";
                case TSVGAttributeName.y1: return "y1";
                case TSVGAttributeName.x2: return "x2";
                case TSVGAttributeName.y2: return "y2";
                case TSVGAttributeName.gradientTransform: return "gradientTransform";
                case TSVGAttributeName.gradientUnits: return "gradientUnits";//userSpaceOnUse or objectBoundingBox

                case TSVGAttributeName.patternTransform: return "patternTransform";
                case TSVGAttributeName.width: return "width";
                case TSVGAttributeName.height: return "height";
                case TSVGAttributeName.patternUnits: return "patternUnits";//userSpaceOnUse or objectBoundingBox
                case TSVGAttributeName.href: return "xlink:href";

                case TSVGAttributeName.fill: return "fill";
                case TSVGAttributeName.fill_opacity: return "fill-opacity";
                case TSVGAttributeName.stroke_width: return "stroke-width";
                case TSVGAttributeName.stroke: return "stroke";
                case TSVGAttributeName.stroke_opacity: return "stroke-opacity";

                case TSVGAttributeName.cx: return "cx";
                case TSVGAttributeName.cy: return "cy";
                case TSVGAttributeName.r: return "r";

                default: FlexCel.Core.FlxMessages.ThrowException(FlexCel.Core.FlxErr.ErrInternal); return "";
            }
		}

        /// <summary>
        /// Only href lies outside the default namespace; every other name returns an empty string.
        /// </summary>
        internal string NamespaceString()
        {
            switch (Name)
            {
                case TSVGAttributeName.href: return "http://www.w3.org/1999/xlink";

                default: return "";
            }
        }

        /// <summary>
        /// Picks the field by Name, so an attribute must be built with the constructor that matches
        /// its group. Numeric names read Value through GetFloat, color names read Color through
        /// GetPaint, and transform, unit and href names return StrValue as is. For example, a
        /// stop_color built from a double would print the paint of Color.Empty.
        /// </summary>
        internal string ValueString()
        {
            switch (Name)
            {
                case TSVGAttributeName.offset:    //0 to 1
                case TSVGAttributeName.stop_opacity://0 to 1
                case TSVGAttributeName.x:
                case TSVGAttributeName.y:
                case TSVGAttributeName.x1:
                case TSVGAttributeName.y1:
                case TSVGAttributeName.x2:
                case TSVGAttributeName.y2:
                case TSVGAttributeName.width:
                case TSVGAttributeName.height:
                case TSVGAttributeName.fill_opacity:
                case TSVGAttributeName.stroke_width:
                case TSVGAttributeName.stroke_opacity:
                case TSVGAttributeName.cx:
                case TSVGAttributeName.cy:
                case TSVGAttributeName.r:
                    return SVGGraphics.GetFloat(Value);

                case TSVGAttributeName.stop_color:
                case TSVGAttributeName.fill:
                case TSVGAttributeName.stroke:
                    return SVGGraphics.GetPaint(Color); //Color

                case TSVGAttributeName.gradientTransform:
                case TSVGAttributeName.gradientUnits:
                case TSVGAttributeName.patternTransform:
                case TSVGAttributeName.patternUnits:
                case TSVGAttributeName.href:
                    return StrValue;

                default: FlexCel.Core.FlxMessages.ThrowException(FlexCel.Core.FlxErr.ErrInternal); return "";
            }
        }
    }

    /// <summary>
    /// Holds one SVG element: its tag name and its ordered attribute list.
    /// </summary>
    internal struct TSVGFillElement
    {
        public string ElementName;
        public TSVGFillAttribute[] Attributes;

        /// <summary>
        /// Two elements are equal when their tag names match and their attributes match pairwise in
        /// order. The same attributes in a different order compare unequal, so builders must keep a
        /// fixed slot order.
        /// </summary>
        public static bool operator ==(TSVGFillElement a, TSVGFillElement b)
        {
            if (a.ElementName != b.ElementName) return false;
            if (a.Attributes.Length != b.Attributes.Length) return false;
            for (int i = 0; i < a.Attributes.Length; i++)
            {
                if (a.Attributes[i] != b.Attributes[i]) return false;
            }
            return true;
        }

        public static bool operator !=(TSVGFillElement a, TSVGFillElement b)
        {
            return a == b ? false : true;
        }

        public override bool Equals(object obj)
        {
            return obj is TSVGFillElement element ? element == this : false;
        }

        /// <summary>
        /// Combines the tag name's hash with HashCoder's value for the attribute array, and feeds
        /// into the TSVGFill hash.
        /// </summary>
        public override int GetHashCode()
        {
            int cHash = ElementName.GetHashCode();
            object[] aArrOb = { Attributes };
            int aHashCodeObj = FlexCel.Core.HashCoder.GetHashObj(aArrOb);
            return FlexCel.Core.HashCoder.GetHash(cHash, aHashCodeObj);
        }
    }
    #endregion
}
