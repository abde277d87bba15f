/*
 * These methods read DrawingML shape properties for the xlsx drawing loader from the shared
 * DataStream reader and store the results on TObjectProperties. They cover shape size, preset or
 * custom geometry with adjust values, lines, effect lists, and the theme references in a style
 * element. Most readers take their attributes first, while DataStream is still on the element, and
 * then move past it. Element readers save the raw start name and loop until the matching end
 * element. Unknown children are skipped, so a single element never stops the read. ReadStyle and
 * ReadBlipFill switch DataStream to the drawing namespace and restore the previous one in a
 * finally block.
 */
using System;
using FlexCel.Core;
using FlexCel.Render;

namespace FlexCel.XlsAdapter
{
    internal partial class TXlsxDrawingLoader
    {
        #region ReadxlsxTwoCell
        #region DrawingLoader
        /// <summary>
        /// Builds the size from the cx and cy attributes of the current extents element; a missing
        /// attribute gives 0, so an extents element with no attributes yields a zero size.
        /// </summary>
        private TUISize ReadSize()
        {
            return new TUISize(DataStream.GetAttributeAsLong(XlsxPath.Extents_Cx, 0L), DataStream.GetAttributeAsLong(XlsxPath.Extents_Cy, 0L));
        }

        private void ReadCustGeom(TObjectProperties ObjProps)
        {
            // The reader shares DataStream and starts from its current position; null tells
            // ReadShapeDef there is no preset name.
            TXlsxShapeReader r = new TXlsxShapeReader(DataStream);
            ObjProps.ShapeOptions.ShapeGeom = r.ReadShapeDef(null);
        }

        private void ReadPrstGeom(TObjectProperties ObjProps)
        {
            // The prst attribute must be read before ReadShapeDef moves DataStream past this
            // element.
            string prst = DataStream.GetAttribute(XlsPath.Prst);
            // ShapeType has to be set before ReadGeomGuideList, because ReadGd passes it to
            // ConvertAdjustToBiff8 when it converts each adjust value.
            ObjProps.ShapeOptions.ShapeType = GetAutoShapeKind(prst);


            TXlsxShapeReader r = new TXlsxShapeReader(DataStream);

            // The preset name is passed even when GetAutoShapeKind did not recognize it, so the
            // geometry is still read.
            ObjProps.ShapeOptions.ShapeGeom = r.ReadShapeDef(prst);
            ReadGeomGuideList(ObjProps);
        }

        /// <summary>
        /// Looks the preset name up in TDrawingPresetGeom.FromString; any name not in that table
        /// maps to NotAPrimitiveAutoshape instead of failing.
        /// </summary>
        private TShapeType GetAutoShapeKind(string st)
        {
            TShapeType ret;
            if (TDrawingPresetGeom.FromString.TryGetValue(st, out ret))
                return ret;
            return TShapeType.NotAPrimitiveAutoshape;
        }


        /// <summary>
        /// Walks the AvList of the geometry that was just read, so ShapeGeom must already be set,
        /// as ReadPrstGeom does first.
        /// </summary>
        private void ReadGeomGuideList(TObjectProperties ObjProps)
        {
            foreach (TShapeGuide guide in ObjProps.ShapeOptions.ShapeGeom.AvList)
            {
                ReadGd(ObjProps.ShapeOptions, guide);
            }
        }

        /// <summary>
        /// Only guides whose names GetBiff8Adjust maps to a BIFF8 option are stored. Their formula
        /// must be a plain TShapeVal constant. A guide with any other formula returns without
        /// setting anything, so the option keeps its earlier value.
        /// </summary>
        private void ReadGd(TShapeProperties ShProps, TShapeGuide guide)
        {
            TShapeOption Opt;
            if (TShapePresets.GetBiff8Adjust(guide.Name, out Opt))
            {
                long Adjust = -10000;
                long Adjust2;
                TShapeVal Val = guide.Fmla as TShapeVal;
                if (Val != null)
                {
                    double v = Val.ConstantVal;
                    // The conversion depends on the shape type, and it can also output a second
                    // value in Adjust2, which SetLong stores next to the first.
                    Adjust = TShapePresets.ConvertAdjustToBiff8(Opt, ShProps.ShapeType, v, out Adjust2);
                }
                else return;

                ShProps.ShapeOptions.SetLong(Opt, Adjust, Adjust2);
            }
        }

        /// <summary>
        /// When a line object already exists, only its LineStyle and HasLine change, so theme style
        /// and color set by ReadLnRef stay. Otherwise a new line is built and returned to the
        /// caller's field through ref.
        /// </summary>
        private void ReadLn(ref TShapeLine shapeLine, bool hasLine)
        {
            TLineStyle ls = ReadLineStyle();
            if (shapeLine != null)
            {
                shapeLine.LineStyle = ls;
                shapeLine.HasLine = hasLine;
            }
            else shapeLine = new TShapeLine(hasLine, ls);
        }

        private TEffectList ReadEffectLst()
        {
            // An empty element has no effects, so the reader steps over it and returns null
            // instead of an empty list.
            if (DataStream.IsSimpleTag)
            {
                DataStream.NextTag();
                return null;
            }

            // The raw start name is kept so the loop below stops at this element's own end tag and
            // not at a nested one.
            string st = DataStream.RecordRawName();

            if (DataStream.NextTag() == false) return null;

            TEffectList ret = new TEffectList();

            // Each case reader consumes its child element. If an effect appears twice, the later
            // one replaces the earlier value on ret.
            while (!DataStream.AtEndElement(st))
            {
                string s = DataStream.RecordName();

                switch (s)
                {
                    case XlsPath.Blur:
                        ret.Blur = ReadBlur();
                        break;
                    case XlsPath.FillOverlay:
                        ret.FillOverlay = ReadFillOverlay();
                        break;
                    case XlsPath.Glow:
                        ret.Glow = ReadGlow();
                        break;
                    case XlsPath.InnerShdw:
                        ret.InnerShadow = ReadInnerShdw();
                        break;
                    case XlsPath.OuterShdw:
                        ret.OuterShadow = ReadOuterShdw();
                        break;
                    case XlsPath.PrstShdw:
                        ret.PresetShadow = ReadPrstShdw();
                        break;
                    case XlsPath.Refl:
                        ret.Reflection = ReadReflection();
                        break;
                    case XlsPath.SoftEdge:
                        ret.SoftEdges = ReadSoftEdge();
                        break;
                    default:
                        DataStream.FinishTagAndIgnoreChildren(); //other effects
                        break;
                }

            }

            return ret;
        }

        /// <summary>
        /// Reads the radius and grow flag, which default to 0 and false. It then skips any
        /// children, since a blur carries only attributes.
        /// </summary>
        private TBlurEffect ReadBlur()
        {
            long rad = DataStream.GetAttributeAsLong(XlsxPath.Radius, 0L);
            bool grow = DataStream.GetAttributeAsBool(XlsxPath.Grow, false);
            DataStream.FinishTagAndIgnoreChildren();
            return new TBlurEffect(rad, grow);
        }

        private TFillOverlayEffect ReadFillOverlay()
        {
            // The blend mode is taken before DataStream moves into the children, because it is an
            // attribute of the overlay element itself.
            TOverlayBlendMode bm = GetBlendMode(DataStream.GetAttribute(Xlsx.BlendMode));

            if (DataStream.IsSimpleTag)
            {
                DataStream.NextTag();
                return null;
            }

            string st = DataStream.RecordRawName();

            if (DataStream.NextTag() == false) return null;
            TFillStyle fs = null;


            // fs holds whatever the last ReadEG_Fill call put out. Children that are not fills are
            // skipped. If no fill is found, the whole overlay is dropped and null is returned.
            while (!DataStream.AtEndElement(st))
            {
                if (ReadEG_Fill(out fs))
                { }
                else DataStream.FinishTagAndIgnoreChildren();
            }
            if (fs == null) return null;
            return new TFillOverlayEffect(fs, bm);
        }

        /// <summary>
        /// A missing or unknown blend mode falls back to Overlay, the same as an explicit overlay
        /// value.
        /// </summary>
        private TOverlayBlendMode GetBlendMode(string v)
        {
            switch (v)
            {
                case Xlsx.Darken:
                    return TOverlayBlendMode.Darken;
                case Xlsx.Lighten:
                    return TOverlayBlendMode.Lighten;
                case Xlsx.Multiply:
                    return TOverlayBlendMode.Multiply;
                case Xlsx.Overlay:
                    return TOverlayBlendMode.Overlay;
                case Xlsx.Screen:
                    return TOverlayBlendMode.Screen;
                default:
                    return TOverlayBlendMode.Overlay;
            }
        }

        /// <summary>
        /// As in the shadow readers, the attributes are read before GetDrawingColor. That call
        /// comes last in each method, and no separate FinishTagAndIgnoreChildren is made.
        /// </summary>
        private TGlowEffect ReadGlow()
        {
            long s = DataStream.GetAttributeAsLong(XlsxPath.Radius, 0L);
            TDrawingColor dc = this.GetDrawingColor();
            return new TGlowEffect(dc, Convert.ToInt64(s));
        }

        private TInnerShadowEffect ReadInnerShdw()
        {
            long blur = DataStream.GetAttributeAsLong(XlsxPath.BlurRad, 0L);
            long dist = DataStream.GetAttributeAsLong(XlsxPath.Dist, 0L);
            double dir = DataStream.GetAttributeAsAngle(XlsxPath.Dir, 0);
            TDrawingColor dc = this.GetDrawingColor();
            return new TInnerShadowEffect(dc, blur, dist, dir);
        }

        /// <summary>
        /// The defaults for missing attributes are no blur, distance or skew, a scale of 1.0 on
        /// both axes, alignment B, and rotating with the shape.
        /// </summary>
        private TOuterShadowEffect ReadOuterShdw()
        {
            long blurRad = DataStream.GetAttributeAsLong(XlsxPath.BlurRad, 0L);
            long dist = DataStream.GetAttributeAsLong(XlsxPath.Dist, 0L);
            double dir = DataStream.GetAttributeAsAngle(XlsxPath.Dir, 0);
            double sx = DataStream.GetAttributeAsPercent(XlsxPath.Sx, 1.0);
            double sy = DataStream.GetAttributeAsPercent(XlsxPath.Sy, 1.0);
            double kx = DataStream.GetAttributeAsAngle(XlsxPath.KX, 0);
            double ky = DataStream.GetAttributeAsAngle(XlsxPath.KY, 0);
            TDrawingRectAlign a = GetDrawingRectAlign(DataStream.GetAttribute(XlsxPath.Algn), TDrawingRectAlign.B);
            bool rotWithShape = DataStream.GetAttributeAsBool(XlsxPath.RotWithShape, true);


            TDrawingColor dc = this.GetDrawingColor();

            return new TOuterShadowEffect(dc, blurRad, dist, dir, sx, sy, kx, ky, a, rotWithShape);
        }

        private TPresetShadowEffect ReadPrstShdw()
        {
            // The preset name must be read before GetDrawingColor, like the other attributes.
            TPresetShadowEffectType pe = GetPresetShadow(DataStream.GetAttribute(XlsPath.Prst));

            long dist = DataStream.GetAttributeAsLong(XlsxPath.Dist, 0L);
            double dir = DataStream.GetAttributeAsAngle(XlsxPath.Dir, 0);
            TDrawingColor dc = this.GetDrawingColor();

            return new TPresetShadowEffect(dc, pe, dist, dir);

        }

        /// <summary>
        /// Names shdw1 to shdw9 map to outer shadows and shdw10 to shdw18 to inner shadows, each
        /// running from top left to bottom right. shdw19 and shdw20 are the two perspective
        /// shadows. Any other name falls back to OuterShadowBottomRight, the same as shdw9.
        /// </summary>
        private TPresetShadowEffectType GetPresetShadow(string v)
        {
            switch (v)
            {
                case "shdw1":
                    return TPresetShadowEffectType.OuterShadowTopLeft;
                case "shdw2":
                    return TPresetShadowEffectType.OuterShadowTop;
                case "shdw3":
                    return TPresetShadowEffectType.OuterShadowTopRight;
                case "shdw4":
                    return TPresetShadowEffectType.OuterShadowLeft;
                case "shdw5":
                    return TPresetShadowEffectType.OuterShadowCenter;
                case "shdw6":
                    return TPresetShadowEffectType.OuterShadowRight;
                case "shdw7":
                    return TPresetShadowEffectType.OuterShadowBottomLeft;
                case "shdw8":
                    return TPresetShadowEffectType.OuterShadowBottom;
                case "shdw9":
                    return TPresetShadowEffectType.OuterShadowBottomRight;
                case "shdw10":
                    return TPresetShadowEffectType.InnerShadowTopLeft;
                case "shdw11":
                    return TPresetShadowEffectType.InnerShadowTop;
                case "shdw12":
                    return TPresetShadowEffectType.InnerShadowTopRight;
                case "shdw13":
                    return TPresetShadowEffectType.InnerShadowLeft;
                case "shdw14":
                    return TPresetShadowEffectType.InnerShadowCenter;
                case "shdw15":
                    return TPresetShadowEffectType.InnerShadowRight;
                case "shdw16":
                    return TPresetShadowEffectType.InnerShadowBottomLeft;
                case "shdw17":
                    return TPresetShadowEffectType.InnerShadowBottom;
                case "shdw18":
                    return TPresetShadowEffectType.InnerShadowBottomRight;
                case "shdw19":
                    return TPresetShadowEffectType.PerspectiveBelowShadow;
                case "shdw20":
                    return TPresetShadowEffectType.PerspectiveUpperLeftShadow;
                default:
                    return TPresetShadowEffectType.OuterShadowBottomRight;
            }
        }

        private TReflectionEffect ReadReflection()
        {
            // Each attribute is read with its own default value before FinishTagAndIgnoreChildren
            // moves past the element, because reflection has no color child.
            long blur = DataStream.GetAttributeAsLong(XlsxPath.BlurRad, 0L);
            double stA = DataStream.GetAttributeAsPercent(XlsxPath.StA, 1.0);
            double stPos = DataStream.GetAttributeAsPercent(XlsxPath.StPos, 0);
            double endA = DataStream.GetAttributeAsPercent(XlsxPath.EndA, 100000);
            double endPos = DataStream.GetAttributeAsPercent(XlsxPath.EndPos, 100000);
            long dist = DataStream.GetAttributeAsLong(XlsxPath.Dist, 0L);
            double dir = DataStream.GetAttributeAsAngle(XlsxPath.Dir, 0);
            double fadeDir = DataStream.GetAttributeAsAngle(XlsxPath.FadeDir, 0);
            double sx = DataStream.GetAttributeAsPercent(XlsxPath.Sx, 1.0);
            double sy = DataStream.GetAttributeAsPercent(XlsxPath.Sy, 1.0);
            double kx = DataStream.GetAttributeAsAngle(XlsxPath.KX, 0);
            double ky = DataStream.GetAttributeAsAngle(XlsxPath.KY, 0);
            TDrawingRectAlign a = GetDrawingRectAlign(DataStream.GetAttribute(XlsxPath.Algn), TDrawingRectAlign.B);
            bool rotWithShape = DataStream.GetAttributeAsBool(XlsxPath.RotWithShape, true);

            DataStream.FinishTagAndIgnoreChildren();

            return new TReflectionEffect(blur, stA, stPos, endA, endPos, dist, dir, fadeDir, sx, sy, kx, ky, a, rotWithShape);
        }

        /// <summary>
        /// Only the radius is kept, defaulting to 0, and any children are skipped.
        /// </summary>
        private TSoftEdgesEffect ReadSoftEdge()
        {
            long rad = DataStream.GetAttributeAsLong(XlsxPath.Radius, 0L);
            DataStream.FinishTagAndIgnoreChildren();

            return new TSoftEdgesEffect(rad);
        }

        /// <summary>
        /// Maps a black-and-white mode name to TBwMode. A missing or unrecognized name gives Auto,
        /// the same as the explicit auto value.
        /// </summary>
        private TBwMode GetBwMode(string tag)
        {
            switch (tag)
            {
                case Xlsx.Auto:
                    return TBwMode.Auto;
                case Xlsx.Black:
                    return TBwMode.Black;
                case Xlsx.BlackGray:
                    return TBwMode.BlackGray;
                case Xlsx.BlackWhite:
                    return TBwMode.BlackWhite;
                case Xlsx.Clr:
                    return TBwMode.Clr;
                case Xlsx.Gray:
                    return TBwMode.Gray;
                case Xlsx.GrayWhite:
                    return TBwMode.GrayWhite;
                case Xlsx.Hidden:
                    return TBwMode.Hidden;
                case Xlsx.InvGray:
                    return TBwMode.InvGray;
                case Xlsx.LtGray:
                    return TBwMode.LtGray;
                case Xlsx.White:
                    return TBwMode.White;
                default:
                    return TBwMode.Auto;
            }
        }

        private void ReadStyle(TObjectProperties ObjProps)
        {
            // The previous namespace is saved so the finally block restores it on every path,
            // including the early returns and any exception.
            string s = DataStream.DefaultNamespace;
            DataStream.DefaultNamespace = OpenXmlNamespaces.DrawingNamespace;
            try
            {
                if (DataStream.IsSimpleTag)
                {
                    DataStream.NextTag();
                    return;
                }

                string st = DataStream.RecordRawName();

                if (DataStream.NextTag() == false) return;

                while (!DataStream.AtEndElement(st))
                {
                    string tag = DataStream.RecordName();

                    // Each reference reader updates ObjProps directly. lnRef and fillRef merge
                    // with a line or fill that was already read, while effectRef and fontRef
                    // replace the earlier value.
                    switch (tag)
                    {
                        case XlsPath.LnRef:
                            ReadLnRef(ObjProps);
                            break;
                        case XlsPath.FillRef:
                            ReadFillRef(ObjProps);
                            break;
                        case XlsPath.EffectRef:
                            ReadEffectRef(ObjProps);
                            break;
                        case XlsPath.FontRef:
                            ReadFontRef(ObjProps);
                            break;
                        default:
                            string xml = DataStream.GetXml();
                            break;
                    }
                }
            }
            finally { DataStream.DefaultNamespace = s; }
        }

        /// <summary>
        /// Unlike the line and fill references, idx is cast to TFormattingType with no offset. idx
        /// 2 here gives (TFormattingType)2, while a fillRef with idx 2 gives (TFormattingType)1.
        /// </summary>
        private void ReadEffectRef(TObjectProperties ObjProps)
        {
            int idx = DataStream.GetAttributeAsInt(XlsPath.Idx, 0);
            TDrawingColor dc = this.GetDrawingColor();
            ObjProps.FShapeEffects = new TShapeEffects((TFormattingType)idx, dc);
        }

        private void ReadFontRef(TObjectProperties ObjProps)
        {
            // The idx attribute is passed as a string and GetFontScheme resolves it, rather than
            // being read as a number like the other references.
            TFontScheme fs = TXlsxFontReaderWriter.GetFontScheme(DataStream.GetAttribute(XlsPath.Idx));
            TDrawingColor dc = this.GetDrawingColor();

            ObjProps.ShapeOptions.ShapeThemeFont = new TShapeFont(fs, dc);
        }

        /// <summary>
        /// An idx of 1000 or more sets the black-and-white flag and has 1000 removed. For example,
        /// 1003 becomes 3 with the flag set, giving type (TFormattingType)2. Any fill style read
        /// earlier is kept. When the fill is hidden and counts as no fill, the style is cleared to
        /// null.
        /// </summary>
        private TShapeFill GetShapeFill(int idx, TDrawingColor dc, TShapeFill OldShapeFill, bool ForceNoFill, bool IsHiddenFill)
        {
            bool isBwMode = idx >= 1000;
            if (isBwMode) idx -= 1000;
            TFillStyle fs = OldShapeFill == null ? null : OldShapeFill.FillStyle;

            // idx 0 is cast as 0 instead of idx - 1, so both 0 and 1 give type 0. With idx 0, no
            // earlier fill style also counts as no fill.
            if (idx == 0)
            {
                bool forceNoFill = (ForceNoFill || fs == null || fs is TNoFill) ? true : false;
                if (IsHiddenFill && forceNoFill) fs = null;
                return new TShapeFill(fs, forceNoFill, (TFormattingType)idx, dc, isBwMode);
            }

            bool noFill = ForceNoFill || fs is TNoFill;
            if (IsHiddenFill && noFill) fs = null;
            return new TShapeFill(fs, noFill, (TFormattingType)(idx - 1), dc, isBwMode);
        }

        private void ReadLnRef(TObjectProperties ObjProps)
        {
            int idx = DataStream.GetAttributeAsInt(XlsPath.Idx, 0);
            TDrawingColor dc = this.GetDrawingColor();

            // With no line read so far, a new line is built from the theme reference alone; it
            // has a line unless the line is forced off or idx is 0 or 1000, which both mean no
            // theme line.
            if (ObjProps.FShapeLine == null)
            {
                ObjProps.FShapeLine = new TShapeLine((ObjProps.FForceNoLine || idx == 0 || idx == 1000) ? false : true, null, dc, GetFormattingType(idx));
                return;
            }

            // A forced-off line is switched off here; an explicit line that already has
            // HasLine true keeps it whatever idx says.
            if (ObjProps.FForceNoLine) ObjProps.FShapeLine.HasLine = false;
            else if (ObjProps.FShapeLine.HasLine == false)
            {
                ObjProps.FShapeLine.HasLine = (idx == 0 || idx == 1000) ? false : true;
            }

            // Theme style and color are always replaced by this reference, even when the line came
            // from an explicit ln element.
            ObjProps.FShapeLine.ThemeStyle = GetFormattingType(idx);
            ObjProps.FShapeLine.ThemeColor = dc;

        }

        /// <summary>
        /// This uses the same offsets as GetShapeFill. 1002 becomes 2 and then type 1. 1000 or 0
        /// become type -1. Negative inputs are clamped to 0 first, so they also give -1.
        /// </summary>
        private TFormattingType GetFormattingType(int Idx)
        {
            if (Idx >= 1000) Idx -= 1000;
            if (Idx < 0) Idx = 0;
            return (TFormattingType)(Idx - 1);
        }


        private void ReadFillRef(TObjectProperties ObjProps)
        {
            int idx = DataStream.GetAttributeAsInt(XlsPath.Idx, 0);
            TDrawingColor dc = this.GetDrawingColor();

            // The current fill is passed in so that an explicit fill read earlier is combined with
            // the theme reference instead of being lost.
            ObjProps.FShapeFill = GetShapeFill(idx, dc, ObjProps.FShapeFill, ObjProps.FForceNoFill, ObjProps.FIsHiddenFill);
        }

        private TBlipFill ReadBlipFill()
        {
            // The overload fills a fill style list, and only its Normal entry is used.
            TFillStyleList fl = new TFillStyleList();
            string s = DataStream.DefaultNamespace;
            DataStream.DefaultNamespace = OpenXmlNamespaces.DrawingNamespace;
            try
            {
                ReadBlipFill(fl);
            }
            finally { DataStream.DefaultNamespace = s; }
            if (fl.Count == 0) return null;
            // The as cast returns null when the Normal entry is not a TBlipFill, just as an empty
            // list does above.
            return fl[TFormattingType.Normal] as TBlipFill;
        }
        #endregion
        #endregion
    }
}
