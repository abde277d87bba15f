/*
 * Reads drawing shapes, shape groups and their text bodies from the forward-only reader DataStream
 * into TObjectProperties, TTxPr and paragraph/run structures. Most readers share one pattern: a
 * self-closing element is stepped over, otherwise the raw tag name is remembered, the reader steps
 * into the children, dispatches on the local name until the matching end element, and swallows
 * unknown children whole with GetXml so the stream stays aligned. Groups recurse, giving each
 * nested object its own fresh properties. Text readers switch DefaultNamespace to the drawing
 * namespace and restore it in finally. Alignment is set in stages: bodyPr sets it first, the first
 * paragraph then overrides the horizontal part, and ReadSp finally swaps the axes for rotated
 * text.
 */
using FlexCel.Core;
using System.Collections.Generic;

namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// internal use only.
    /// </summary>
    partial class TXlsxDrawingLoader
    {
        #region Shape
        /// <summary>
        /// Marks the object as a group, then fills the group's own name and transform from
        /// nvGrpSpPr and grpSpPr. Every other child is tried as a nested object; only those
        /// ReadEG_ObjectChoices accepts are added to FGroupedShapes, and the rest are skipped.
        /// </summary>
        private void ReadGrpSp(TObjectProperties ObjProps, TWorkbookGlobals Globals, TFlxChart Chart)
        {
            ObjProps.ShapeOptions.ObjectType = TObjectType.Group;

            // A self-closing group has no children, so it stays a Group with no members.
            if (DataStream.IsSimpleTag) DataStream.NextTag();
            else
            {
                // The raw name is kept to find the matching end element, while dispatch uses
                // RecordName.
                string TagName = DataStream.RecordRawName();

                // NextTag returning false means the stream ended, so there are no children to
                // read.
                if (!DataStream.NextTag()) return;
                while (!DataStream.AtEndElement(TagName))
                {
                    switch (DataStream.RecordName())
                    {
                        case "nvGrpSpPr":
                            ReadNvGrpSpPr(ObjProps);
                            break;
                        case "grpSpPr":
                            ReadGrpSpPr(ObjProps);
                            break;
                        default:
                            // Each nested child gets a new properties object with ShapeOptions and
                            // its option list already allocated, so the nested reader can write
                            // into them and nothing is shared with the group or with sibling
                            // children.
                            TObjectProperties InnerProps = new TObjectProperties();
                            InnerProps.ShapeOptions = new TShapeProperties();
                            InnerProps.ShapeOptions.ShapeOptions = new TShapeOptionList();
                            if (ReadEG_ObjectChoices(InnerProps, Globals, Chart)) ObjProps.FGroupedShapes.Add(InnerProps);
                            else DataStream.GetXml(); //Unknown child element.
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Only xfrm is read from the group shape properties; all other children are skipped.
        /// </summary>
        private void ReadGrpSpPr(TObjectProperties ObjProps)
        {
            string oldNmsp = DataStream.DefaultNamespace;
            // Child names are matched in the drawing namespace for the rest of this element. The
            // finally block puts the previous namespace back on every exit, including the early
            // returns below.
            DataStream.DefaultNamespace = OpenXmlNamespaces.DrawingNamespace;

            try
            {
                if (DataStream.IsSimpleTag)
                {
                    // The NextTag result is not needed; returning from inside try still runs the
                    // finally block.
                    bool r = DataStream.NextTag();
                    return;
                }

                string TagName = DataStream.RecordRawName();

                if (!DataStream.NextTag()) return;
                while (!DataStream.AtEndElement(TagName))
                {
                    switch (DataStream.RecordName())
                    {
                        case "xfrm":
                            ReadXfrm(ObjProps);
                            break;

                        default:
                            DataStream.GetXml(); //unknown child.
                            break;
                    }
                }
            }
            finally
            {
                DataStream.DefaultNamespace = oldNmsp;
            }
        }

        /// <summary>
        /// Reads the group's non-visual properties. cNvPr goes through the same ReadCNvPr that
        /// ReadNvSpPr uses, and cNvGrpSpPr is discarded.
        /// </summary>
        private void ReadNvGrpSpPr(TObjectProperties ObjProps)
        {
            if (DataStream.IsSimpleTag) DataStream.NextTag();
            else
            {
                string TagName = DataStream.RecordRawName();

                if (!DataStream.NextTag()) return;
                while (!DataStream.AtEndElement(TagName))
                {
                    switch (DataStream.RecordName())
                    {
                        case "cNvPr":
                            ReadCNvPr(ObjProps);
                            break;

                        case "cNvGrpSpPr":
                            ReadCNvGrpSpPr(ObjProps);
                            break;

                        default:
                            DataStream.GetXml(); //unknown child.
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Consumes the whole element without keeping anything; ObjProps is not touched.
        /// </summary>
        private void ReadCNvGrpSpPr(TObjectProperties ObjProps)
        {
            DataStream.GetXml(); //unknown child.
        }

        /// <summary>
        /// Attributes must be read before NextTag, because afterwards the current record is a child
        /// element. The children fill names, shape properties (as TSpPrType.Normal), style and
        /// text. txBody writes into ObjProps.FText and ObjProps.FTextProperties.
        /// </summary>
        private void ReadSp(TObjectProperties ObjProps)
        {
            ObjProps.Macro = DataStream.GetAttribute("fMacro");
			ObjProps.Published = DataStream.GetAttributeAsBool("fPublished", false);
			ObjProps.FTextProperties.LockText = DataStream.GetAttributeAsBool("fLockText", false);
			ObjProps.FLinkedFmla = DataStream.GetAttribute("fLinkedTxbx");

            if (DataStream.IsSimpleTag) DataStream.NextTag();
            else
            {
                string TagName = DataStream.RecordRawName();
                if (!DataStream.NextTag()) return;
                while (!DataStream.AtEndElement(TagName))
                {
                    switch (DataStream.RecordName())
                    {
                        case "nvSpPr":
                            ReadNvSpPr(ObjProps);
                            break;

                        case "spPr":
                            ReadSpPr(ObjProps, TSpPrType.Normal);
                            break;

                        case "style":
                            ReadStyle(ObjProps);
                            break;

                        case "txBody":
                            ReadTxBody(ref ObjProps.FText, ObjProps.FTextProperties);
                            break;

                        default:
                            string Xml = DataStream.GetXml(); //unknown child.
                            break;
                    }
                }

                // For rotations whose numeric value is above 1, the horizontal and vertical
                // alignments trade places through the TTXO converters, with the Deg90 flag passed
                // to both. Both old values are captured first because each assignment would
                // otherwise feed the other.
                if ((byte)ObjProps.FTextProperties.TextRotation > 1)
                {
                    TVFlxAlignment vAlign = ObjProps.FTextProperties.VAlignment;
                    THFlxAlignment hAlign = ObjProps.FTextProperties.HAlignment;

                    ObjProps.FTextProperties.HAlignment = TTXO.HAlignFromVAlign(vAlign, ObjProps.FTextProperties.TextRotation == TTextRotation.Deg90);
                    ObjProps.FTextProperties.VAlignment = TTXO.VAlignFromHAlign(hAlign, ObjProps.FTextProperties.TextRotation == TTextRotation.Deg90);
                }

                // When no style supplied a theme font, the shape gets the minor scheme font in the
                // WindowText system colour. This default is applied only in this branch, so a
                // self-closing sp element gets none.
                if (ObjProps.ShapeOptions.ShapeThemeFont == null)
                {
                    ObjProps.ShapeOptions.ShapeThemeFont = new TShapeFont(TFontScheme.Minor, TDrawingColor.FromSystem(TSystemColor.WindowText));
                }
            }
        }

        /// <summary>
        /// Reads cNvPr, cNvSpPr and nvPr; any other child is skipped.
        /// </summary>
        private void ReadNvSpPr(TObjectProperties ObjProps)
        {
            if (DataStream.IsSimpleTag) DataStream.NextTag();
            else
            {
                string TagName = DataStream.RecordRawName();
                if (!DataStream.NextTag()) return;
                while (!DataStream.AtEndElement(TagName))
                {
                    switch (DataStream.RecordName())
                    {
                        case "cNvPr":
                            ReadCNvPr(ObjProps);
                            break;

                        case "cNvSpPr":
                            ReadCNvSpPr(ObjProps);
                            break;

                        case "nvPr":
                            ReadNvPr(ObjProps);
                            break;

                        default:
                            DataStream.GetXml(); //unknown child.
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Consumes the whole element without keeping anything.
        /// </summary>
        private void ReadCNvSpPr(TObjectProperties ObjProps)
        {
            DataStream.GetXml(); //unknown child.
        }
        #endregion

        #region TextBox
        /// <summary>
        /// Fills BodyPr, LstStyle and TextExt of TxPr in place. TextProps may be null, in which
        /// case only TxPr is filled; otherwise ReadBodyPr and the first paragraph set its alignment
        /// and rotation.
        /// </summary>
        public void ReadTxBody(ref TTxPr TxPr, TObjectTextProperties TextProps)
        {
            string oldNmsp = DataStream.DefaultNamespace;
            DataStream.DefaultNamespace = OpenXmlNamespaces.DrawingNamespace;

            try
            {
                List<TDrawingTextParagraph> paragraphs = new List<TDrawingTextParagraph>();
                // Returning here, or at the next early return, leaves TxPr.TextExt unassigned by
                // this call, so it keeps any earlier value.
                if (DataStream.IsSimpleTag)
                {
                    bool r = DataStream.NextTag();
                    return;
                }

                string TagName = DataStream.RecordRawName();
                if (!DataStream.NextTag()) return;
                while (!DataStream.AtEndElement(TagName))
                {
                    switch (DataStream.RecordName())
                    {
                        case "bodyPr":
                            ReadBodyPr(ref TxPr.BodyPr, TextProps);
                            break;

                        case "lstStyle":
                            ReadLstStyle(out TxPr.LstStyle);
                            break;

                        case "p":
                            ReadP(paragraphs);
                            break;

                        default:
                            string Xml = DataStream.GetXml(); //unknown child.
                            break;
                    }
                }

                // This runs after every child, so the first paragraph's algn overrides the
                // horizontal alignment ReadBodyPr chose. For example, anchorCtr="1" gives Center,
                // but a first paragraph with algn="l" makes it Left, and one with no algn makes it
                // Default.
                if (paragraphs.Count > 0 && TextProps != null) TextProps.HAlignment = GetHAlign(paragraphs[0].Properties.Algn);
                // With zero paragraphs this stores a rich string built from an empty array.
                TxPr.TextExt = new TDrawingRichString(paragraphs.ToArray());
            }
            finally
            {
                DataStream.DefaultNamespace = oldNmsp;
            }
        }

        /// <summary>
        /// Missing alignment maps to Default. JustLow collapses into Justified, while ThaiDist and
        /// any unlisted value give None.
        /// </summary>
        private THFlxAlignment GetHAlign(TDrawingAlignment? da)
        {
            if (!da.HasValue) return THFlxAlignment.Default;
            switch (da.Value)
            {
                case TDrawingAlignment.Left: return THFlxAlignment.Left;
                case TDrawingAlignment.Center: return THFlxAlignment.Center;
                case TDrawingAlignment.Right: return THFlxAlignment.Right;
                case TDrawingAlignment.Justified: return THFlxAlignment.Justified;
                case TDrawingAlignment.JustLow: return THFlxAlignment.Justified;
                case TDrawingAlignment.Distributed: return THFlxAlignment.Distributed;
                case TDrawingAlignment.ThaiDist:
                default: return THFlxAlignment.None;
            }
        }

        /// <summary>
        /// The list style is not parsed; its whole XML is kept as a string and the element is
        /// consumed.
        /// </summary>
        private void ReadLstStyle(out string LstStyle)
        {
            LstStyle = DataStream.GetXml();
        }

        /// <summary>
        /// Reads every attribute first, then captures the element's full XML, which also consumes
        /// it. The XML is stored in TBodyPr and scanned for autofit. Missing insets default to
        /// 91440 on the left and right and 45720 on the top and bottom.
        /// </summary>
        private void ReadBodyPr(ref TBodyPr BodyPr, TObjectTextProperties TextProps)
        {
            TDrawingCoordinate LIns = DataStream.GetAttributeAsDrawingCoord("lIns", new TDrawingCoordinate(91440));
			TDrawingCoordinate TIns = DataStream.GetAttributeAsDrawingCoord("tIns", new TDrawingCoordinate(45720));
			TDrawingCoordinate RIns = DataStream.GetAttributeAsDrawingCoord("rIns", new TDrawingCoordinate(91440));
			TDrawingCoordinate BIns = DataStream.GetAttributeAsDrawingCoord("bIns", new TDrawingCoordinate(45720));
			TVFlxAlignment VAlign = GetVAlign(DataStream.GetAttribute("anchor"));
			bool Centered = DataStream.GetAttributeAsBool("anchorCtr", false);
			bool EndOfParagraph = DataStream.GetAttributeAsBool("forceAA", false);
			double? rotation = null;
			// rotation stays null when rot is absent, so a missing rot is kept distinct from
			// rot="0".
			if (DataStream.HasAttribute("rot")) rotation = DataStream.GetAttributeAsAngle("rot", 0);
			TTextVertOverflow vert = GetTextVertOverflow(DataStream.GetAttribute("vertOverflow"));
			TTextHorzOverflow horz = GetTextHorzOverflow(DataStream.GetAttribute("horzOverflow"));
			TTextVerticalType vert2 = GetVerticalText(DataStream.GetAttribute("vert"));
			bool wrap = GetWrapText(DataStream.GetAttribute("wrap"));

			// GetXml advances the stream, so every attribute read has to come before it.
			string xml = DataStream.GetXml();
            BodyPr = new TBodyPr(LIns, TIns, RIns, BIns, VAlign, Centered, EndOfParagraph, vert2,
                rotation, xml, GetAutofit(xml), wrap, vert, horz);

            if (TextProps != null)
            {
                // HAlignment becomes Center only when anchorCtr is true and None otherwise;
                // ReadTxBody may still override it from the first paragraph.
                TextProps.TextRotation = GetFromVertical(vert2);
                TextProps.VAlignment = VAlign;
                if (Centered) TextProps.HAlignment = THFlxAlignment.Center;
                else TextProps.HAlignment = THFlxAlignment.None;
            }
        }

        /// <summary>
        /// eaVert and vert both map to Vert. A missing or unknown value gives Invalid.
        /// </summary>
        private TTextVerticalType GetVerticalText(string att)
        {
            switch (att)
            {
                case "eaVert": return TTextVerticalType.Vert;
                case "horz": return TTextVerticalType.Horz;
                case "mongolianVert": return TTextVerticalType.MongolianVert;
                case "vert": return TTextVerticalType.Vert;
                case "vert270": return TTextVerticalType.Vert270;
                case "wordArtVert": return TTextVerticalType.WordArtVert;
                case "wordArtVertRtl": return TTextVerticalType.WordArtVertRtl;
                default: return TTextVerticalType.Invalid;

            }
        }

        /// <summary>
        /// Invalid, MongolianVert and WordArtVertRtl all fall to Horz, as does Horz itself.
        /// </summary>
        private TTextRotation GetFromVertical(TTextVerticalType vert)
        {
            switch (vert)
            {
                case TTextVerticalType.Horz:
                    return TTextRotation.Horz;
                case TTextVerticalType.Vert:
                    return TTextRotation.Deg90;
                case TTextVerticalType.Vert270:
                    return TTextRotation.Deg270;
                case TTextVerticalType.WordArtVert:
                    return TTextRotation.Left;
                default:
                    return TTextRotation.Horz;
            }
        }

        /// <summary>
        /// A missing or unknown value is treated as Clip.
        /// </summary>
        private TTextVertOverflow GetTextVertOverflow(string att)
        {
            switch (att)
            {
                case "clip": return TTextVertOverflow.Clip;
                case "ellipsis": return TTextVertOverflow.Ellipsis;
                case "overflow": return TTextVertOverflow.Overflow;
                default: return TTextVertOverflow.Clip;
            }
        }

        /// <summary>
        /// A missing or unknown value is treated as Overflow.
        /// </summary>
        private TTextHorzOverflow GetTextHorzOverflow(string att)
        {
            switch (att)
            {
                case "clip": return TTextHorzOverflow.Clip;
                case "overflow": return TTextHorzOverflow.Overflow;
                default: return TTextHorzOverflow.Overflow;
            }
        }

        private bool GetWrapText(string att)
        {
            switch (att)
            {
                case "none": return false;
                // Only the exact value "none" turns wrapping off. A missing attribute or "square"
                // both mean wrapping.
                default: return true;
            }
        }

        /// <summary>
        /// Parses the captured bodyPr XML with a separate XmlReader and walks every node until one
        /// has the local name normAutofit. The prefix and namespace are ignored. For example,
        /// bodyPr containing a:normAutofit returns true, while one containing only spAutoFit
        /// reaches EOF and returns false.
        /// </summary>
        private bool GetAutofit(string xml)
        {
            using (System.Xml.XmlReader chartReader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml)))
            {
                // MoveToContent skips any declaration or whitespace so the walk starts at the root
                // element.
                System.Xml.XmlNodeType n = chartReader.MoveToContent();
                while (!chartReader.EOF)
                {
                    if (chartReader.LocalName == "normAutofit") return true;
                    chartReader.Read();
                }
            }
            return false;
        }

        /// <summary>
        /// A missing value, "t" and any unknown value all give Top.
        /// </summary>
        private TVFlxAlignment GetVAlign(string p)
        {
            switch (p)
            {
                case "b":
                    return TVFlxAlignment.Bottom;
                case "ctr":
                    return TVFlxAlignment.Center;
                case "dist":
                    return TVFlxAlignment.Distributed;
                case "just":
                    return TVFlxAlignment.Justified;
            }
            return TVFlxAlignment.Top;
        }

        /// <summary>
        /// Appends exactly one paragraph per p element, keeping paragraph counts in line with the
        /// source even for empty ones. Runs, breaks and fields are added to the run list in
        /// document order.
        /// </summary>
        private void ReadP(List<TDrawingTextParagraph> paragraphs)
        {
            if (DataStream.IsSimpleTag)
            {
                bool r = DataStream.NextTag();
                // A self-closing p becomes an empty paragraph with null text and empty properties.
                AddEmptyParagraph(paragraphs);
                return;
            }

            string TagName = DataStream.RecordRawName();
            if (!DataStream.NextTag()) { AddEmptyParagraph(paragraphs); return; }
            TDrawingParagraphProperties paragraphProps = TDrawingParagraphProperties.Empty;
            TDrawingTextProperties paragraphRunProps = TDrawingTextProperties.Empty;
            List<TDrawingTextRun> runs = new List<TDrawingTextRun>();
            // Holds the raw XML of an unrecognised child, passed on with the paragraph.
            string EndProps = null;

            while (!DataStream.AtEndElement(TagName))
            {
                switch (DataStream.RecordName())
                {
                    case "pPr":
                        paragraphProps = ReadPPr();
                        break;

                    case "r":
                        runs.Add(ReadR());
                        break;

                    case "br":
                        runs.Add(ReadBr());
                        break;

                    case "fld":
                        runs.Add(ReadFld());
                        break;

                    case "endParaRPr":
                        paragraphRunProps = ReadRPr();
                        break;

                    default:
                        // Each unknown child overwrites EndProps, so when there are several, only
                        // the last one is kept.
                        EndProps = DataStream.GetXml(); //unknown child.
                        break;
                }
            }

            paragraphs.Add(new TDrawingTextParagraph(runs.ToArray(), paragraphProps, paragraphRunProps, EndProps));
        }

        /// <summary>
        /// The cast on null selects the constructor overload that takes a string.
        /// </summary>
        private static void AddEmptyParagraph(List<TDrawingTextParagraph> paragraphs)
        {
            paragraphs.Add(new TDrawingTextParagraph((string)null, TDrawingParagraphProperties.Empty, TDrawingTextProperties.Empty));
        }

        /// <summary>
        /// Starts from the attributes, using the defaults of TDrawingParagraphProperties.Empty when
        /// one is missing. rtl stays nullable, and a missing algn becomes null. A defRPr child then
        /// replaces the default run properties via WithDefaultTextRunProperties; when there are
        /// several, the last one wins.
        /// </summary>
        private TDrawingParagraphProperties ReadPPr()
        {
            TDrawingParagraphProperties Def = TDrawingParagraphProperties.Empty;

            TDrawingParagraphProperties paragraphProps = new TDrawingParagraphProperties(
                DataStream.GetAttributeAsInt("marL", Def.MarL),
                DataStream.GetAttributeAsInt("marR", Def.MarR),
                DataStream.GetAttributeAsInt("lvl", Def.Lvl),
                DataStream.GetAttributeAsDrawingCoord("indent", Def.Indent),
                GetDrawingAlign(DataStream.GetAttribute("algn")),
                DataStream.GetAttributeAsDrawingCoord("defTabSz", Def.DefTabSz),
                DataStream.GetAttributeAsNullableBool("rtl"),
                DataStream.GetAttributeAsBool("eaLnBrk", Def.EaLnBrk),
                GetDrawingFontAlign(DataStream.GetAttribute("fontAlgn"), Def.FontAlgn),
                DataStream.GetAttributeAsBool("latinLnBrk", Def.LatinLnBrk),
                DataStream.GetAttributeAsBool("hangingPunct", Def.HangingPunct),
                TDrawingTextProperties.Empty,
                false);

            if (DataStream.IsSimpleTag)
            {
                bool r = DataStream.NextTag();
                return paragraphProps;
            }

            string TagName = DataStream.RecordRawName();
            if (!DataStream.NextTag()) return paragraphProps;
            while (!DataStream.AtEndElement(TagName))
            {
                switch (DataStream.RecordName())
                {
                    case "defRPr":
                        paragraphProps = paragraphProps.WithDefaultTextRunProperties(ReadRPr());
                        break;

                    default:
                        string Xml = DataStream.GetXml(); //unknown child.
                        break;
                }
            }
            return paragraphProps;
        }
        /// <summary>
        /// An unknown or missing value returns null, which GetHAlign turns into Default.
        /// </summary>
        private TDrawingAlignment? GetDrawingAlign(string p)
        {
            switch (p)
            {
                case "ctr": return TDrawingAlignment.Center;
                case "just": return TDrawingAlignment.Justified;
                case "justLow": return TDrawingAlignment.JustLow;
                case "l": return TDrawingAlignment.Left;
                case "dist": return TDrawingAlignment.Distributed;
                case "r": return TDrawingAlignment.Right;
                case "thaiDist": return TDrawingAlignment.ThaiDist;
            }
            return null;
        }

        /// <summary>
        /// An unknown or missing value falls back to the caller's default instead of a fixed one.
        /// </summary>
        private TDrawingFontAlign GetDrawingFontAlign(string p, TDrawingFontAlign def)
        {
            switch (p)
            {
                case "auto": return TDrawingFontAlign.Auto;
                case "b": return TDrawingFontAlign.Bottom;
                case "base": return TDrawingFontAlign.Base;
                case "ctr": return TDrawingFontAlign.Center;
                case "t": return TDrawingFontAlign.Top;
                default: return def;
            }
        }

        /// <summary>
        /// Reads id and type before ReadRProps moves the stream. The empty-string default means a
        /// field without a t child has empty text rather than null.
        /// </summary>
        private TDrawingTextRun ReadFld()
        {
            string FieldId = DataStream.GetAttribute("id");
            string FieldType = DataStream.GetAttribute("type");

            TDrawingTextProperties props;
            string txt1;
            ReadRProps(out txt1, out props, "");
            return TDrawingTextRun.CreateField(FieldId, FieldType, txt1, props);
        }

        private TDrawingTextRun ReadR()
        {
            return ReadR(null);
        }

        /// <summary>
        /// Only an explicit t child replaces DefaultText; ReadR() passes null, so a run without t
        /// has null text.
        /// </summary>
        private TDrawingTextRun ReadR(string DefaultText)
        {
            TDrawingTextProperties props;
            string txt;
            ReadRProps(out txt, out props, DefaultText);
            return new TDrawingTextRun(txt, props);
        }

        /// <summary>
        /// Both outputs are assigned before any return, as out parameters require, so a
        /// self-closing element yields empty properties and DefaultText. A later rPr or t replaces
        /// an earlier one.
        /// </summary>
        private void ReadRProps(out string Text, out TDrawingTextProperties Props, string DefaultText)
        {
            Props = TDrawingTextProperties.Empty;
            Text = DefaultText;

            if (DataStream.IsSimpleTag)
            {
                bool r = DataStream.NextTag();
                return;
            }

            string TagName = DataStream.RecordRawName();
            if (!DataStream.NextTag()) { return; }
            while (!DataStream.AtEndElement(TagName))
            {
                switch (DataStream.RecordName())
                {
                    case "rPr":
                        Props = ReadRPr();
                        break;

                    case "t":
                        Text = ReadT();
                        break;

                    default:
                        DataStream.GetXml(); //unknown child.
                        break;
                }
            }

        }

        /// <summary>
        /// A line break becomes a run whose text defaults to a single vertical tab character. Any
        /// rPr inside br becomes its properties, and a t child would replace the text.
        /// </summary>
        private TDrawingTextRun ReadBr()
        {
            return ReadR("\x0b");
        }



        #endregion

	}
}
