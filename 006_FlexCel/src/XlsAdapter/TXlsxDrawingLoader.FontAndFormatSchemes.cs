/*
 * Reads DrawingML parts of an xlsx package into FlexCel objects: a control's cell anchor, lists of
 * color transforms, and a theme's font scheme and format scheme with its fill styles. Every reader
 * moves the shared DataStream cursor in the same way. A self-closing tag is consumed with NextTag
 * and yields defaults. Otherwise the parent's raw name is saved, NextTag steps into the children,
 * and a switch on each child name runs until AtEndElement of that parent. Each child branch must
 * leave the cursor past its own element, through FinishTag, a nested reader, or GetXml for
 * unrecognized elements; otherwise the loop would not advance.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    internal partial class TXlsxDrawingLoader
    {
#region ClientAnchor
        /// <summary>
        /// Reads an anchor element's attributes and its from/to markers, and stores the result in
        /// ControlProps.Anchor. The cursor must be on the anchor element when this is called, and
        /// the whole element is consumed even when no anchor is stored.
        /// </summary>
        internal void ReadObjectAnchor(TSheet Sheet, TControlProperties ControlProps)
        {
            // MoveAndResize is kept only when editAs is read as false.
            var Anchor = TFlxAnchorType.MoveAndResize;
            // editAs defaults to true, so an element without it still enters the branch below. For
            // example, with editAs absent and fLocksWithSheet="1" the result is MoveDontResize;
            // with both absent it is DontMoveDontResize.
            bool editAs = DataStream.GetAttributeAsBool("editAs", true);
            bool twoCellAnchor = DataStream.GetAttributeAsBool("fLocksWithSheet", false);
            if(editAs)
            {
                if (twoCellAnchor) Anchor = TFlxAnchorType.MoveDontResize;
                else Anchor = TFlxAnchorType.DontMoveDontResize;
            }


            // A self-closing anchor has no markers, so ControlProps is left untouched.
            if (DataStream.IsSimpleTag)
            {
                DataStream.NextTag();
                return;
            }
            string ParentTag = DataStream.RecordRawName();
            // A stream that ends right after the opening tag also leaves ControlProps untouched.
            if (DataStream.NextTag() == false) return;


            // Markers that are missing stay at cell 0 with zero offset, so a lone "from" yields an
            // anchor whose end is cell 0,0.
            int colStart = 0;
            int rowStart = 0;
            TDrawingCoordinate colOffsetStart = new TDrawingCoordinate(0);
            TDrawingCoordinate rowOffsetStart = new TDrawingCoordinate(0);
            int colEnd = 0;
            int rowEnd = 0;
            TDrawingCoordinate colOffsetEnd = new TDrawingCoordinate(0);
            TDrawingCoordinate rowOffsetEnd = new TDrawingCoordinate(0);
            while (!DataStream.AtEndElement(ParentTag))
            {
                switch (DataStream.RecordName())
                {
                    case "from":
                        ReadMarker(ref colStart, ref rowStart, ref colOffsetStart, ref rowOffsetStart);
                        break;

                    case "to":
                        ReadMarker(ref colEnd, ref rowEnd, ref colOffsetEnd, ref rowOffsetEnd);
                        break;
                    // Other children are read whole with GetXml, which moves the cursor past them,
                    // and their content is discarded.
                    default:
                        string temp = DataStream.GetXml();
                        break;
                }
            }

            // The markers are read before this check so that the stream is always consumed past
            // the element; without a sheet, no size calculator can be built and no anchor is
            // assigned.
            if (Sheet == null) return;
            IRowColSize sizeCalc = new RowColSize(xls.HeightCorrection, xls.WidthCorrection, xls.ScreenScaling, Sheet);
            // Only columns are limited here: a start or end column above 0x3FF (1023) drops the
            // anchor, while rows are not checked.
            if (colStart > 0x3FF || colEnd > 0x3FF) return;
            // Offsets are converted to pixels and rounded with Math.Round, whose default midpoint
            // rule rounds to even (2.5 becomes 2, 3.5 becomes 4). The checked cast throws
            // OverflowException when a pixel value does not fit in an int.
            ControlProps.Anchor = new TClientAnchor(Anchor,
                colStart, checked((int)Math.Round(colOffsetStart.Pixels)), rowStart, checked((int)Math.Round(rowOffsetStart.Pixels)),
                colEnd, checked((int)Math.Round(colOffsetEnd.Pixels)), rowEnd, checked((int)Math.Round(rowOffsetEnd.Pixels)),
                sizeCalc, false);
        }
#endregion

#region ReadBorder

        /// <summary>
        /// Converts the preset color name under the cursor into a TDrawingColor.
        /// </summary>
        private static TDrawingColor ReadPrstClr(TOpenXmlReader DataStream)
        {
            return TDrawingColor.FromPreset(ReadPresetColor(DataStream));
        }

        /// <summary>
        /// Collects the transform children of a color element in document order, one
        /// TColorTransform per recognized child. An empty array is returned for a self-closing or
        /// truncated element.
        /// </summary>
        private static TColorTransform[] ReadColorTransform(TOpenXmlReader DataStream)
        {
            TColorTransform[] colTransform = ArrayHelper.Empty<TColorTransform>();
            if (DataStream.IsSimpleTag)
            {
                DataStream.NextTag();
                return colTransform;
            }

            string ParentTag = DataStream.RecordRawName();
            if (DataStream.NextTag() == false) return colTransform;

            List<TColorTransform> temp = new List<TColorTransform>();
            while (!DataStream.AtEndElement(ParentTag))
            {
				// Recognized transforms read only attributes, so FinishTag must close them. The
				// default branch has already consumed its element through GetXml, so calling
				// FinishTag again would move the cursor further.
				bool finishTag = true;
                switch (DataStream.RecordName())
                {
                    // Multiplicative and absolute-percent kinds (alpha, the mods, tint, shade,
                    // sat) default to 100% when val is missing; offsets and absolute channel
                    // values default to 0.
                    case "alpha":
                        temp.Add(new TColorTransform(TColorTransformType.Alpha, DataStream.GetAttributeAsPercent("val", 100)));
                        break;

                    case "alphaMod":
                        temp.Add(new TColorTransform(TColorTransformType.AlphaMod, DataStream.GetAttributeAsPercent("val", 100)));
                        break;

                    case "lumMod":
                        temp.Add(new TColorTransform(TColorTransformType.LumMod, DataStream.GetAttributeAsPercent("val", 100)));
                        break;

                    case "tint":
                        temp.Add(new TColorTransform(TColorTransformType.Tint, DataStream.GetAttributeAsPercent("val", 100)));
                        break;

                    case "shade":
                        temp.Add(new TColorTransform(TColorTransformType.Shade, DataStream.GetAttributeAsPercent("val", 100)));
                        break;

                    case "gamma":
                        // gamma, inv, comp, gray and invGamma take no val attribute, so 0 is
                        // passed as the value.
                        temp.Add(new TColorTransform(TColorTransformType.Gamma, 0));
                        break;

                    case "sat":
                        temp.Add(new TColorTransform(TColorTransformType.Sat, DataStream.GetAttributeAsPercent("val", 100)));
                        break;

                    case "satOff":
                        temp.Add(new TColorTransform(TColorTransformType.SatOff, DataStream.GetAttributeAsPercent("val", 0)));
                        break;

                    case "inv":
                        temp.Add(new TColorTransform(TColorTransformType.Inv, 0));
                        break;

                    case "satMod":
                        temp.Add(new TColorTransform(TColorTransformType.SatMod, DataStream.GetAttributeAsPercent("val", 100)));
                        break;

                    case "hueMod":
                        temp.Add(new TColorTransform(TColorTransformType.HueMod, DataStream.GetAttributeAsPercent("val", 100)));
                        break;

                    case "hue":
                        // hue and hueOff are read as angles, not percentages.
                        temp.Add(new TColorTransform(TColorTransformType.Hue, DataStream.GetAttributeAsAngle("val", 0)));
                        break;

                    case "hueOff":
                        temp.Add(new TColorTransform(TColorTransformType.HueOff, DataStream.GetAttributeAsAngle("val", 0)));
                        break;

                    case "lumOff":
                        temp.Add(new TColorTransform(TColorTransformType.LumOff, DataStream.GetAttributeAsPercent("val", 0)));
                        break;

                    case "comp":
                        temp.Add(new TColorTransform(TColorTransformType.Comp, 0));
                        break;

                    case "gray":
                        temp.Add(new TColorTransform(TColorTransformType.Gray, 0));
                        break;

                    case "alphaOff":
                        temp.Add(new TColorTransform(TColorTransformType.AlphaOff, DataStream.GetAttributeAsPercent("val", 0)));
                        break;

                    case "lum":
                        temp.Add(new TColorTransform(TColorTransformType.Lum, DataStream.GetAttributeAsPercent("val", 0)));
                        break;

                    case "red":
                        temp.Add(new TColorTransform(TColorTransformType.Red, DataStream.GetAttributeAsPercent("val", 0)));
                        break;

                    case "redOff":
                        temp.Add(new TColorTransform(TColorTransformType.RedOff, DataStream.GetAttributeAsPercent("val", 0)));
                        break;

                    case "redMod":
                        temp.Add(new TColorTransform(TColorTransformType.RedMod, DataStream.GetAttributeAsPercent("val", 100)));
                        break;

                    case "green":
                        temp.Add(new TColorTransform(TColorTransformType.Green, DataStream.GetAttributeAsPercent("val", 0)));
                        break;

                    case "greenOff":
                        temp.Add(new TColorTransform(TColorTransformType.GreenOff, DataStream.GetAttributeAsPercent("val", 0)));
                        break;

                    case "greenMod":
                        temp.Add(new TColorTransform(TColorTransformType.GreenMod, DataStream.GetAttributeAsPercent("val", 100)));
                        break;

                    case "blue":
                        temp.Add(new TColorTransform(TColorTransformType.Blue, DataStream.GetAttributeAsPercent("val", 0)));
                        break;

                    case "blueOff":
                        temp.Add(new TColorTransform(TColorTransformType.BlueOff, DataStream.GetAttributeAsPercent("val", 0)));
                        break;

                    case "blueMod":
                        temp.Add(new TColorTransform(TColorTransformType.BlueMod, DataStream.GetAttributeAsPercent("val", 100)));
                        break;

                    case "invGamma":
                        temp.Add(new TColorTransform(TColorTransformType.InvGamma, 0));
                        break;

                    default:
                        string adj = DataStream.GetXml();
                        finishTag = false;
                        break;
                }
                if (finishTag) DataStream.FinishTag();

            }
            return temp.ToArray();
        }


#endregion

#region Theme

        /// <summary>
        /// Fills FontScheme from a fontScheme element. The name is read before the self-closing
        /// check, so even an empty element sets it. Unrecognized children are kept as font
        /// future-storage records on ThemeRecord instead of being dropped.
        /// </summary>
        private void ReadFontScheme(TThemeRecord ThemeRecord, TThemeFontScheme FontScheme)
        {
            FontScheme.Name = DataStream.GetAttribute("name");
            if (DataStream.IsSimpleTag)
            {
                DataStream.NextTag();
                return;
            }

            var ParentTag = DataStream.RecordRawName();
            if (DataStream.NextTag() == false) return;


            while (!DataStream.AtEndElement(ParentTag))
            {
                switch (DataStream.RecordName())
                {
                    // A self-closing or truncated majorFont or minorFont makes ReadThemedFont
                    // return null, which is assigned here.
                    case "majorFont":
                        FontScheme.MajorFont = ReadThemedFont(ThemeRecord);
                        break;

                    case "minorFont":
                        FontScheme.MinorFont = ReadThemedFont(ThemeRecord);
                        break;

                    default:
                        ThemeRecord.AddFontFutureStorage(new TFutureStorageRecord(DataStream));
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a TThemeFont from the latin, ea and cs text fonts and any number of per-script
        /// font entries. It returns null when the element has no children or the stream ends, and
        /// the callers store that null as is.
        /// </summary>
        private TThemeFont ReadThemedFont(TThemeRecord ThemeRecord)
        {
            if (DataStream.IsSimpleTag)
            {
                DataStream.NextTag();
                return null;
            }

            string ParentTag = DataStream.RecordRawName();
            if (DataStream.NextTag() == false) return null;

            TThemeFont ThemeFont = new TThemeFont();

            while (!DataStream.AtEndElement(ParentTag))
            {
                switch (DataStream.RecordName())
                {
                    case "latin":
                        ThemeFont.Latin = ReadThemeTextFont();
                        break;
                    case "ea":
                        ThemeFont.EastAsian = ReadThemeTextFont();
                        break;

                    case "cs":
                        ThemeFont.ComplexScript = ReadThemeTextFont();
                        break;

                    // Each font element adds one script/typeface pair, so repeated entries
                    // accumulate on the same ThemeFont.
                    case "font":
                        ReadFont(ThemeFont);
                        break;

                    default:
                        // Unknown children are attached to this particular ThemeFont, not to the
                        // theme as a whole.
                        ThemeRecord.AddMajorMinorFontFutureStorage(ThemeFont, new TFutureStorageRecord(DataStream));
                        break;
                }
            }

            return ThemeFont;
        }

        /// <summary>
        /// Reads typeface, panose, pitchFamily and charset from attributes. pitchFamily defaults to
        /// 0 and charset to 1 before the casts to their enums.
        /// </summary>
        private TThemeTextFont ReadThemeTextFont()
        {
            TThemeTextFont res = new TThemeTextFont(
                DataStream.GetAttribute("typeface"),
                DataStream.GetAttribute("panose"),
                (TPitchFamily)DataStream.GetAttributeAsInt("pitchFamily", 0),
                (TFontCharSet)DataStream.GetAttributeAsInt("charset", 1));

            // Only attributes are used, so FinishTag closes the element and moves past it.
            DataStream.FinishTag();
            return res;
        }

        /// <summary>
        /// Reads one script-to-typeface pair from the current element's attributes and closes the
        /// element.
        /// </summary>
        private void ReadFont(TThemeFont ThemeFont)
        {
            ThemeFont.AddFont(DataStream.GetAttribute("script"), DataStream.GetAttribute("typeface"));
            DataStream.FinishTag();
        }

        /// <summary>
        /// Fills FormatScheme from a fmtScheme element. fillStyleLst and bgFillStyleLst share
        /// ReadFillStyleLst but go into different lists, and any other child is read and discarded.
        /// </summary>
        private void ReadFmtScheme(TThemeRecord ThemeRecord, TThemeFormatScheme FormatScheme)
        {
            // Clearing first means that reading into an existing scheme replaces its lists rather
            // than appending to them, even when the element turns out to be self-closing.
            FormatScheme.Clear();
            FormatScheme.Name = DataStream.GetAttribute("name");
            if (DataStream.IsSimpleTag)
            {
                DataStream.NextTag();
                return;
            }

            var ParentTag = DataStream.RecordRawName();           
            if (DataStream.NextTag() == false) return;

            while (!DataStream.AtEndElement(ParentTag))
            {
                switch (DataStream.RecordName())
                {
                    case "fillStyleLst":
                        ReadFillStyleLst(FormatScheme.FillStyleList);
                        break;

                    case "lnStyleLst":
                        ReadLnStyleLst(FormatScheme.LineStyleList);
                        break;

                    case "effectStyleLst":
                        ReadEffectStyleLst(FormatScheme.EffectStyleList);
                        break;

                    case "bgFillStyleLst":
                        ReadFillStyleLst(FormatScheme.BkFillStyleList);
                        break;

                    default:
                        string t = DataStream.GetXml();
                        break;
                }
            }
        }

        /// <summary>
        /// Adds each fill child to FillStyleList in document order. Children that are not fills are
        /// consumed with GetXml, and fills read as null are skipped.
        /// </summary>
        private void ReadFillStyleLst(TFillStyleList FillStyleList)
        {
            if (DataStream.IsSimpleTag)
            {
                DataStream.NextTag();
                return;
            }

            var ParentTag = DataStream.RecordRawName();
            if (DataStream.NextTag() == false) return;

            while (!DataStream.AtEndElement(ParentTag))
            {
                if (ReadEG_Fill(out TFillStyle fill)) 
				{
					if (fill != null) FillStyleList.Add(fill);
                } 
				else 
				{
					DataStream.GetXml();
                }
            }
        }

        /// <summary>
        /// Returns true when the current element is one of the six fill kinds, and then the element
        /// has been consumed. On false the cursor is left unmoved, so the caller must consume the
        /// element. Fill can be null even on true, because ReadGradFill returns null for a
        /// truncated stream.
        /// </summary>
        internal bool ReadEG_Fill(out TFillStyle Fill)
        {
            Fill = null;
            switch (DataStream.RecordName())
            {
                case "noFill":
                    Fill = new TNoFill();
                    DataStream.FinishTag();
                    break;

                case "solidFill":
                    Fill = ReadSolidFill();
                    break;

                case "gradFill":
                    Fill = ReadGradFill();
                    break;

                case "blipFill":
                    Fill = ReadBlipFill();
                    break;

                case "pattFill":
                    Fill = ReadPattFill();
                    break;

                case "grpFill":
                    Fill = new TGroupFill();
                    DataStream.FinishTag();
                    break;

                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The flip and rotWithShape attributes are read before NextTag, because afterwards the
        /// cursor is on a child. A self-closing gradFill gives a fill whose stops, definition and
        /// tile rectangle are all null.
        /// </summary>
        private TFillStyle ReadGradFill()
        {
            var flip = GetFlip(DataStream.GetAttribute("flip"));
            bool rotWithShape = DataStream.GetAttributeAsBool("rotWithShape", false);
            TDrawingGradientStop[] gsStop = null;
            TDrawingGradientDef gradDef = null;
            TDrawingRelativeRect? tileRect = null;
            if (DataStream.IsSimpleTag)
            {
                DataStream.NextTag();
                return new TGradientFill(tileRect, rotWithShape, flip, gsStop, gradDef);
            }

            string ParentTag = DataStream.RecordRawName();
            // A truncated stream returns null here instead of a fill, and ReadFillStyleLst then
            // skips it.
            if (DataStream.NextTag() == false) return null;

            while (!DataStream.AtEndElement(ParentTag))
            {
                switch (DataStream.RecordName())
                {
                    case "gsLst":
                        gsStop = ReadGradientStops();
                        break;

                    // lin and path both write gradDef, so if both are present the later one in the
                    // document wins.
                    case "lin":
                        gradDef = ReadLinearGrad();
                        break;

                    case "path":
                        gradDef = ReadPathGrad();
                        break;

                    case "tileRect":
                        tileRect = ReadDrawingRelativeRect();
                        break;

                    default:
                        string t = DataStream.GetXml();
                        break;
                }
            }

            return new TGradientFill(tileRect, rotWithShape, flip, gsStop, gradDef);
        }

        /// <summary>
        /// Unlike the other readers here, an empty or truncated gsLst is treated as a malformed
        /// file and raises InvalidXlsxFile instead of yielding defaults.
        /// </summary>
        private TDrawingGradientStop[] ReadGradientStops()
        {
            List<TDrawingGradientStop> stops = new List<TDrawingGradientStop>();

            if (DataStream.IsSimpleTag)
            {
                XlsMessages.ThrowException(XlsErr.InvalidXlsxFile);
            }

            string ParentTag = DataStream.RecordRawName();
            if (DataStream.NextTag() == false) XlsMessages.ThrowException(XlsErr.InvalidXlsxFile);

            while (!DataStream.AtEndElement(ParentTag))
            {
                switch (DataStream.RecordName())
                {
                    case "gs":
                        stops.Add(ReadOneGradientStop());
                        break;
                    default:
                        string t = DataStream.GetXml();
                        break;
                }
            }

            return stops.ToArray();
        }

        /// <summary>
        /// The position is a percentage that defaults to 0 when pos is missing; the color comes
        /// from GetDrawingColor on the same gs element.
        /// </summary>
        private TDrawingGradientStop ReadOneGradientStop()
        {
            var pos = DataStream.GetAttributeAsPercent("pos", 0);
            return new TDrawingGradientStop(pos, GetDrawingColor());
        }

        /// <summary>
        /// Reads the angle (default 0) and the scaled flag (default false) from attributes, then
        /// closes the element.
        /// </summary>
        private TDrawingLinearGradient ReadLinearGrad()
        {
            var res = new TDrawingLinearGradient(DataStream.GetAttributeAsAngle("ang", 0), DataStream.GetAttributeAsBool("scaled", false));
            DataStream.FinishTag();
            return res;
        }

        /// <summary>
        /// Reads a path gradient's shade type and optional fillToRect. Unlike ReadGradFill, a
        /// truncated stream still returns a gradient, with a null rectangle.
        /// </summary>
        private TDrawingPathGradient ReadPathGrad()
        {
            TPathShadeType shadeType = ReadPathShadeType(DataStream.GetAttribute("path"));
            TDrawingRelativeRect? fillToRect = null;
            if (DataStream.IsSimpleTag)
            {
                DataStream.NextTag();
                return new TDrawingPathGradient(fillToRect, shadeType);
            }

            string ParentTag = DataStream.RecordRawName();
            if (DataStream.NextTag() == false) return new TDrawingPathGradient(fillToRect, shadeType);

            while (!DataStream.AtEndElement(ParentTag))
            {
                switch (DataStream.RecordName())
                {
                    case "fillToRect":
                        fillToRect = ReadDrawingRelativeRect();
                        break;

                    default:
                        string t = DataStream.GetXml();
                        break;
                }
            }

            return new TDrawingPathGradient(fillToRect, shadeType);
        }

        /// <summary>
        /// Maps the path attribute to a shade type. For example "circle" gives Circle, while a
        /// missing attribute or an unknown value gives None.
        /// </summary>
        private TPathShadeType ReadPathShadeType(string p)
        {
            switch (p)
            {
                case "shape":
                    return TPathShadeType.Shape;
                case "circle":
                    return TPathShadeType.Circle;
                case "rect":
                    return TPathShadeType.Rect;

                default:
                    return TPathShadeType.None;
            }
        }
        #endregion

    }
}
