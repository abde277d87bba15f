/*
 * Parses the DrawingML fill elements of an xlsx drawing part (picture or blip fills, pattern fills
 * and solid fills) and line style lists into fill, blip and line-style objects, all read through
 * the shared DataStream cursor. The element readers are entered positioned on their start tag. A
 * self-closing tag is consumed with one NextTag. Otherwise the reader records the element's raw
 * name, steps inside, and loops until AtEndElement for that name, sending known children to
 * sub-readers and skipping the rest with GetXml. Small string-to-enum mappers turn attribute
 * values into enums, falling back to defaults when a value is missing or unrecognized.
 */
using System.Collections.Generic;
using System.Linq;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// Reads Xlsx Drawing parts.
    /// </summary>
    internal partial class TXlsxDrawingLoader
    {
        #region DrawingML
        #region Fill
        /// <summary>
        /// Builds one TBlipFill from the blipFill attributes and children and appends it to
        /// FillStyleList. If NextTag reports true right after the start tag, it returns without
        /// adding anything. Repeated children overwrite earlier ones, and because tile and stretch
        /// both write fillMode, whichever comes last decides the fill mode.
        /// </summary>
        private void ReadBlipFill(TFillStyleList FillStyleList)
        {

            // A dpi of -1 marks the attribute as absent, while rotWithShape is taken as true
            // unless the attribute says otherwise.
            int dpi = DataStream.GetAttributeAsInt("dpi", -1);
            bool rotWithShape = DataStream.GetAttributeAsBool("rotWithShape", true);
            TBlip theBlip = null;
            TDrawingRelativeRect? srcRect = null;
            TBlipFillMode fillMode = null;

            // With a self-closing element only the attribute values are known, so the fill is
            // added with a null blip, source rectangle and fill mode before stepping past the tag.
            if (DataStream.IsSimpleTag)
            {
                FillStyleList.Add(new TBlipFill(dpi, rotWithShape, theBlip, srcRect, fillMode));
                DataStream.NextTag();
                return;
            };

            // The name is captured before stepping inside so the loop stops at this element's own
            // end tag rather than at a child's.
            string name = DataStream.RecordRawName();
            if (DataStream.NextTag()) return;

            while (!DataStream.AtEndElement(name))
            {
                switch (DataStream.RecordName())
                {
                    case "blip":
                        theBlip = ReadBlip(xls, DataStream);
                        break;

                    case "srcRect":
                        srcRect = this.ReadDrawingRelativeRect();
                        break;

                    case "tile":
                        fillMode = this.ReadTile();
                        break;

                    case "stretch":
                        fillMode = this.ReadStretch();
                        break;

                    default:
                        // Unrecognized children are consumed whole so the loop keeps advancing
                        // instead of stopping on the same tag.
                        DataStream.GetXml();
                        break;
                }
            }

            FillStyleList.Add(new TBlipFill(dpi, rotWithShape, theBlip, srcRect, fillMode));
        }

        /// <summary>
        /// Reads the compression state from cstate and loads the image bytes through the "embed"
        /// relationship, which also yields the relationship id and file name. Child elements then
        /// supply transforms, a photo layer, an SVG blip and extra strings. It is static and takes
        /// the palette and reader as parameters rather than using instance state. fileExtension is
        /// null on every return path.
        /// </summary>
        public static TBlip ReadBlip(IFlexCelPalette xls, TOpenXmlReader DataStream)
        {
            TBlipCompression cmpr = GetBlipCompression(DataStream.GetAttribute("cstate"));

            string rId;
            string filename;
            byte[] blipData = DataStream.GetRelationshipData("embed", CellXls.MimeImage, false, out rId, out filename);

            string fileExtension = null;
            // A self-closing blip has no children, so it is returned without transforms, layer,
            // extra data or SVG.
            if (DataStream.IsSimpleTag)
            {
                DataStream.NextTag();
                return new TBlip(cmpr, blipData, fileExtension, rId, null, null, null, TSVGBlip.Empty);
            };

            List<string> extraStorage = new List<string>();
            TBlipPhotoLayer theLayer = null;
            TSVGBlip theSVG = TSVGBlip.Empty;
            List<TBlipTransform> transforms = null;
            // When the child read stops early, anything already collected is discarded and a blip
            // with only the compression, data and relationship id is returned.
            if (!ReadBlipTransforms(xls, DataStream, extraStorage, ref transforms, ref theLayer, ref theSVG)) return new TBlip(cmpr, blipData, fileExtension, rId, null, null, null, TSVGBlip.Empty);
            string[] extra = extraStorage.ToArray();

            // transforms stays null unless some child created it, so a blip without transforms
            // gets a null list rather than an empty one.
            TBlipTransformList blipTransforms = transforms == null? null : new TBlipTransformList(transforms.ToArray(), false);

            return new TBlip(cmpr, blipData, fileExtension, rId, blipTransforms, theLayer, extra, theSVG);
        }

        /// <summary>
        /// Returns false only when NextTag reports true immediately after the start tag. Otherwise
        /// it hands every child to ProcessTransform until the end tag, which fills the ref outputs
        /// and FutureStorage. ProcessTransform has to move the cursor forward on each call, or this
        /// loop would never reach the end element.
        /// </summary>
        private static bool ReadBlipTransforms(IFlexCelPalette xls, TOpenXmlReader DataStream, List<string> FutureStorage, ref List<TBlipTransform> BlipTransforms, ref TBlipPhotoLayer PhotoLayer, ref TSVGBlip SVGBlip)
        {
            string name = DataStream.RecordRawName();
            if (DataStream.NextTag()) return false;
            while (!DataStream.AtEndElement(name))
            {
                ProcessTransform(xls, DataStream, ref BlipTransforms, ref PhotoLayer, ref SVGBlip, FutureStorage);
            }
            return true;
        }

        /// <summary>
        /// Maps the cstate attribute. Null and any unlisted value both give TBlipCompression.None,
        /// so a missing attribute and an unknown one cannot be told apart afterwards.
        /// </summary>
        private static TBlipCompression GetBlipCompression(string bc)
        {
            switch (bc)
            {
                case "email":
                    return TBlipCompression.Email;
                case "hqprint":
                    return TBlipCompression.HiResPrint;
                case "print":
                    return TBlipCompression.Print;
                case "screen":
                    return TBlipCompression.Screen;
                default:
                    return TBlipCompression.None;
            }
        }

        /// <summary>
        /// Reads the b, l, r and t edges as percentages, with 0 for any missing edge, and passes
        /// them to the constructor in that b, l, r, t order. FinishTag then moves past the element.
        /// </summary>
        private TDrawingRelativeRect ReadDrawingRelativeRect()
        {
            TDrawingRelativeRect result = new TDrawingRelativeRect(DataStream.GetAttributeAsPercent("b", 0), DataStream.GetAttributeAsPercent("l", 0), DataStream.GetAttributeAsPercent("r", 0), DataStream.GetAttributeAsPercent("t", 0));
            DataStream.FinishTag();
            return result;
        }

        private TBlipFillMode ReadTile()
        {
            // Missing tile attributes default to TopLeft alignment, no flip, zero horizontal and
            // vertical offsets, and a scale of 1 on both axes.
            var r = new TBlipFillTile(GetDrawingRectAlign(DataStream.GetAttribute("algn"), TDrawingRectAlign.TopLeft), GetFlip(DataStream.GetAttribute("flip")),
                DataStream.GetAttributeAsDrawingCoord("hsh", new TDrawingCoordinate(0)), DataStream.GetAttributeAsDrawingCoord("vsh", new TDrawingCoordinate(0)),
                DataStream.GetAttributeAsPercent("sx", 1), DataStream.GetAttributeAsPercent("sy", 1));
            DataStream.FinishTag();
            return r;
        }

        /// <summary>
        /// Null or unlisted alignment codes return the caller-supplied default instead of a fixed
        /// value.
        /// </summary>
        private TDrawingRectAlign GetDrawingRectAlign(string p, TDrawingRectAlign defaultValue)
        {
            switch (p)
            {
                case "b":
                    return TDrawingRectAlign.Bottom;
                case "bl":
                    return TDrawingRectAlign.BottomLeft;
                case "br":
                    return TDrawingRectAlign.BottomRight;
                case "ctr":
                    return TDrawingRectAlign.Center;
                case "l":
                    return TDrawingRectAlign.Left;
                case "r":
                    return TDrawingRectAlign.Right;
                case "t":
                    return TDrawingRectAlign.Top;
                case "tl":
                    return TDrawingRectAlign.TopLeft;
                case "tr":
                    return TDrawingRectAlign.TopRight;
				default:
					return defaultValue;
            }
        }

        /// <summary>
        /// A missing or unknown flip value gives TFlipMode.None, the same result as an explicit
        /// "none".
        /// </summary>
        private TFlipMode GetFlip(string p)
        {
            switch (p)
            {
                case "none":
                    return TFlipMode.None;
                case "x":
                    return TFlipMode.X;
                case "xy":
                    return TFlipMode.XY;
                case "y":
                    return TFlipMode.Y;
                default:
                    return TFlipMode.None;
            }
        }

        /// <summary>
        /// Returns null for a self-closing stretch or for one with no fillRect child, so the
        /// caller's fill mode ends up null just as if no stretch were present. If several fillRect
        /// children appear, the last one wins.
        /// </summary>
        private TBlipFillMode ReadStretch()
        {
            TBlipFillStretch r = null;

            if (DataStream.IsSimpleTag)
            {
                DataStream.NextTag();
                return null;
            };

            // The raw name is kept so the loop can recognize this stretch element's closing tag.
            string name = DataStream.RecordRawName();
            if (DataStream.NextTag()) return null;

            while (!DataStream.AtEndElement(name))
            {
                switch (DataStream.RecordName())
                {
                    case "fillRect":
                        r = new TBlipFillStretch(this.ReadDrawingRelativeRect());
                        break;

                    default:
                        DataStream.GetXml();
                        break;
                }
            }

            return r;
        }

        /// <summary>
        /// Builds a TPatternFill from the prst preset and the fgClr and bgClr children. Foreground
        /// defaults to black and background to white, so an empty or self-closing pattFill still
        /// returns a usable fill.
        /// </summary>
        private TFillStyle ReadPattFill()
        {
            TDrawingPattern pattern = GetDrawingPattern(DataStream.GetAttribute("prst"));
            TDrawingColor foreColor = Colors.Black;
            TDrawingColor backColor = Colors.White;

            if (DataStream.IsSimpleTag)
            {
                DataStream.NextTag();
                return new TPatternFill(foreColor, backColor, pattern);
            };

            string name = DataStream.RecordRawName();
            // If NextTag reports true after the start tag, the fill is returned with the default
            // colors.
            if (DataStream.NextTag()) return new TPatternFill(foreColor, backColor, pattern);

            while (!DataStream.AtEndElement(name))
            {
                switch (DataStream.RecordName())
                {
                    case "bgClr":
                        backColor = this.GetDrawingColor();
                        break;

                    case "fgClr":
                        foreColor = this.GetDrawingColor();
                        break;

                    default:
                        DataStream.GetXml();
                        break;
                }
            }

            return new TPatternFill(foreColor, backColor, pattern);
        }

        /// <summary>
        /// Maps the prst preset name to TDrawingPattern. A missing or unrecognized name falls back
        /// to Percent50. For example, "pct5" gives Percent5 while "pct15" is not listed and gives
        /// Percent50.
        /// </summary>
        private TDrawingPattern GetDrawingPattern(string p)
        {
            switch (p)
            {
                case "dkDnDiag":
                    return TDrawingPattern.DarkDownwardDiagonal;
                case "dkHorz":
                    return TDrawingPattern.DarkHorizontal;
                case "dkUpDiag":
                    return TDrawingPattern.DarkUpwardDiagonal;
                case "dkVert":
                    return TDrawingPattern.DarkVertical;
                case "cross":
                    return TDrawingPattern.DashedGrid;
                case "dashDnDiag":
                    return TDrawingPattern.DashedDownwardDiagonal;
                case "dashHorz":
                    return TDrawingPattern.DashedHorizontal;
                case "dashUpDiag":
                    return TDrawingPattern.DashedUpwardDiagonal;
                case "dashVert":
                    return TDrawingPattern.DashedVertical;
                case "diagBrick":
                    return TDrawingPattern.DiagonalBrick;
                case "diagCross":
                    return TDrawingPattern.DiagonalCross;
                case "divot":
                    return TDrawingPattern.Divot;
                case "dnDiag":
                    return TDrawingPattern.DownwardDiagonal;
                case "dotDmnd":
                    return TDrawingPattern.DottedDiamond;
                case "dotGrid":
                    return TDrawingPattern.DottedGrid;
                case "horz":
                    return TDrawingPattern.Horizontal;
                case "horzBrick":
                    return TDrawingPattern.HorizontalBrick;
                case "lgCheck":
                    return TDrawingPattern.LargeCheckerBoard;
                case "lgConfetti":
                    return TDrawingPattern.LargeConfetti;
                case "lgGrid":
                    return TDrawingPattern.LargeGrid;
                case "ltDnDiag":
                    return TDrawingPattern.LightDownwardDiagonal;
                case "ltHorz":
                    return TDrawingPattern.LightHorizontal;
                case "ltUpDiag":
                    return TDrawingPattern.LightUpwardDiagonal;
                case "ltVert":
                    return TDrawingPattern.LightVertical;
                case "narHorz":
                    return TDrawingPattern.NarrowHorizontal;
                case "narVert":
                    return TDrawingPattern.NarrowVertical;
                case "openDmnd":
                    return TDrawingPattern.OpenDiamond;
                case "pct10":
                    return TDrawingPattern.Percent10;
                case "pct20":
                    return TDrawingPattern.Percent20;
                case "pct25":
                    return TDrawingPattern.Percent25;
                case "pct30":
                    return TDrawingPattern.Percent30;
                case "pct40":
                    return TDrawingPattern.Percent40;
                case "pct5":
                    return TDrawingPattern.Percent5;
                case "pct50":
                    return TDrawingPattern.Percent50;
                case "pct60":
                    return TDrawingPattern.Percent60;
                case "pct70":
                    return TDrawingPattern.Percent70;
                case "pct75":
                    return TDrawingPattern.Percent75;
                case "pct80":
                    return TDrawingPattern.Percent80;
                case "pct90":
                    return TDrawingPattern.Percent90;
                case "plaid":
                    return TDrawingPattern.Plaid;
                case "shingle":
                    return TDrawingPattern.Shingle;
                case "smCheck":
                    return TDrawingPattern.SmallCheckerBoard;
                case "smConfetti":
                    return TDrawingPattern.SmallConfetti;
                case "smGrid":
                    return TDrawingPattern.SmallGrid;
                case "solidDmnd":
                    return TDrawingPattern.SolidDiamond;
                case "sphere":
                    return TDrawingPattern.Sphere;
                case "trellis":
                    return TDrawingPattern.Trellis;
                case "upDiag":
                    return TDrawingPattern.UpwardDiagonal;
                case "vert":
                    return TDrawingPattern.Vertical;
                case "wave":
                    return TDrawingPattern.Wave;
                case "wdDnDiag":
                    return TDrawingPattern.WideDownwardDiagonal;
                case "wdUpDiag":                    
                    return TDrawingPattern.WideUpwardDiagonal;
                case "weave":
                    return TDrawingPattern.Weave;
                case "zigZag":
                    return TDrawingPattern.ZigZag;
                default:
                    return TDrawingPattern.Percent50;
            }
        }

        /// <summary>
        /// Returns null instead of a fill when GetDrawingColor reports that no color was found, so
        /// callers must be ready for a null fill.
        /// </summary>
        private TFillStyle ReadSolidFill()
        {
            bool colorFound;
            TDrawingColor fillColor = this.GetDrawingColor(out colorFound);
            if (!colorFound) return null;
            return new TSolidFill(fillColor);
        }
        #endregion
        #region Lines
        /// <summary>
        /// Appends the style read from each ln child to LineStyleList and drops null results. A
        /// self-closing list or an early NextTag leaves the list unchanged, and all other children
        /// are skipped.
        /// </summary>
        private void ReadLnStyleLst(TLineStyleList LineStyleList)
        {
            if (DataStream.IsSimpleTag)
            {
                DataStream.NextTag();
                return;
            };

            string name = DataStream.RecordRawName();
            if (DataStream.NextTag()) return;

            while (!DataStream.AtEndElement(name))
            {
                switch (DataStream.RecordName())
                {
                    case "ln":
                        TLineStyle style = ReadLineStyle();
                        if (style != null) LineStyleList.Add(style);
                        break;

                    default:
                        DataStream.GetXml();
                        break;
                }
            }
        }
        #endregion
        #endregion

    }
}
