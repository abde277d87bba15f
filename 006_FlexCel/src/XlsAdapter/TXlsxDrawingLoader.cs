/*
 * Reads the DrawingML parts of an xlsx package and turns their anchors and shapes into sheet
 * drawing objects, comments, chart definitions or chart user shapes. ReadDrawing and
 * ReadChartDrawing select a related part by relId, walk its root elements and pop the part when
 * done. ReadObjProps turns two-cell, one-cell and absolute anchors into a TClientAnchor, and
 * ReadCellAnchor then decides where the object goes. All readers share the one DataStream cursor.
 * Each one skips a self-closing tag, saves the element's raw name, advances, and dispatches on
 * every child until AtEndElement(name) stops the loop, so each branch must move the cursor past
 * the child it handles.
 */
using System;
using System.Linq;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    #region Tools
    internal partial class TXlsxDrawingLoader
    {
        /// <summary>
        /// Borrowed shared cursor: every reader in this class advances this same stream, so the
        /// order of calls decides which element each one sees.
        /// </summary>
        [Borrower]
        private readonly TOpenXmlReader DataStream;
        [Borrower]
        private readonly ExcelFile xls;
        [WeakRef, Borrower]
        private readonly TBaseXlsxRecordLoader RecordLoader;
        /// <summary>
        /// Handed to every linked-formula parser through SetReadingXlsx before Parse is called.
        /// </summary>
        [Borrower]
        private readonly TPendingStructRefList StructRefs;
        [Borrower]
        private readonly TOpenXmlNamespaces OpenXmlNamespaces;

        internal TXlsxDrawingLoader(TOpenXmlReader aDataStream, ExcelFile axls, TBaseXlsxRecordLoader aRecordLoader, TPendingStructRefList aStructRefs)
        {
            DataStream = aDataStream;
            xls = axls; 
            RecordLoader = aRecordLoader;
            StructRefs = aStructRefs;
            // Cached once because ReadDrawing, ReadChartDrawing and ReadChartUserShapes all need
            // namespaces from it to select parts or switch the default namespace.
            OpenXmlNamespaces = DataStream.OpenXmlNamespaces;
        }

        /// <summary>
        /// Walks the XML chosen by SelectShapeXml. Anchor elements fill ObjProps directly. User
        /// shapes go into a temporary list, and only when that list holds exactly one shape and
        /// ObjProps already has ShapeOptions do that shape's chart coordinates become the
        /// XlsxChartAnchor.
        /// </summary>
        internal void ReadDownRevDrawing(TSheet Sheet, TWorkbookGlobals Globals, TObjectProperties ObjProps)
        {
            DataStream.SelectShapeXml();
            while (DataStream.NextTag())
            {
                switch (DataStream.RecordName())
                {
                    case "anchor":    
                        ReadDownRevAnchor(Sheet, Globals, ObjProps); 
                        break;

                    case "userShapes": 
                    case "userShapes2006": 
                        {
                            TChartShapePropsList UserShapes = new TChartShapePropsList();
                            // -1 is passed as the working sheet for these user shapes.
                            ReadChartUserShapes(Sheet, -1,  UserShapes);
                            // With zero or two or more user shapes, no chart anchor is set.
                            if (UserShapes.Count == 1 && ObjProps.ShapeOptions != null)
                            {
                                ObjProps.ShapeOptions.XlsxChartAnchor = GetChildAnchor(UserShapes[0]);
                            }
                        }
                        break;

                    default:
                        string s = DataStream.GetXml();
                        break;
                }
            }
        }

        private TChildAnchor GetChildAnchor(TChartShapeProps objProps)
        {
            // Copies the from and to chart coordinates in x1, y1, x2, y2 order.
            return new TChildAnchor(objProps.px1, objProps.py1, objProps.px2, objProps.py2);
        }

        /// <summary>
        /// Maps the anchor kind to the cell count that ReadObjProps expects: 2 for twoCellAnchor, 1
        /// for oneCellAnchor and 0 for absoluteAnchor.
        /// </summary>
        private void ReadDownRevAnchor(TSheet Sheet, TWorkbookGlobals Globals, TObjectProperties ObjProps)
        {
            // A self-closing tag has no children, so the reader only steps past it; the same guard
            // opens most readers below.
            if (DataStream.IsSimpleTag) { DataStream.NextTag(); return; }
            string name = DataStream.RecordRawName();


            // No further tag means the stream ended inside this element, so there is nothing to
            // read.
            if (!DataStream.NextTag()) return;
            while (DataStream.AtEndElement(name))
            {
                switch (DataStream.RecordName())
                {
                    case "twoCellAnchor":
                        ReadObjProps(Sheet, Globals, 2, ObjProps); break;

                    case "oneCellAnchor":
                        ReadObjProps(Sheet, Globals, 1, ObjProps); break;

                    case "absoluteAnchor":
                        ReadObjProps(Sheet, Globals, 0, ObjProps); break;

                    default:
                        string s = DataStream.GetXml();
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Pushes the part named by relId and reads its wsDr root. PopPart restores the previous
        /// part, so every push here is matched by the pop at the end.
        /// </summary>
        internal void ReadDrawing(string relId, TSheet Sheet, int WorkingSheet, TLegacyInfo Legacy, TCommentLocator CommentProperties, TXlsxIdToShapeDictionary XlsxIds)
        {
            DataStream.SelectFromCurrentPartAndPush(relId, OpenXmlNamespaces.SpreadsheetDrawingNamespace, true);
            while (DataStream.NextTag())
            {
                switch (DataStream.RecordName())
                {
                    case "wsDr":
                        ReadWsDr(Sheet, WorkingSheet, Legacy, CommentProperties, XlsxIds);
                        break;
                    default:
                        string s = DataStream.GetXml();
                        break;
                }
            }
            DataStream.PopPart();
        }

        #region Readers


        /// <summary>
        /// Same part handling as ReadDrawing, but the root holds chart user shapes, which are
        /// appended to ObjProps.
        /// </summary>
        internal void ReadChartDrawing(TSheet Sheet, int WorkingSheet, string relId, TChartShapePropsList ObjProps)
        {
            DataStream.SelectFromCurrentPartAndPush(relId, OpenXmlNamespaces.SpreadsheetDrawingNamespace, true);
            while (DataStream.NextTag())
            {
                switch (DataStream.RecordName())
                {
                    case "userShapes":
                    case "userShapes2006":
                        ReadChartUserShapes(Sheet, WorkingSheet, ObjProps);
                        break;
                    default:
                        string s = DataStream.GetXml();
                        break;
                }
            }
            DataStream.PopPart();
        }

        /// <summary>
        /// Reads relSizeAnchor and absSizeAnchor children, which differ only in the abs flag passed
        /// on. Each anchor gets new shape and object properties, is converted to an absolute client
        /// anchor, is offered to the sheet's drawing and is appended to ObjProps.
        /// </summary>
        public void ReadChartUserShapes(TSheet Sheet, int WorkingSheet, TChartShapePropsList ObjProps)
        {
            if (DataStream.IsSimpleTag) { DataStream.NextTag(); return; }
            string name = DataStream.RecordRawName();

            
            if (!DataStream.NextTag()) return;
            string defNs = DataStream.DefaultNamespace;
            // Child names are matched under the chart drawing namespace. The previous default is
            // restored in finally, so it comes back even if reading throws.
            DataStream.DefaultNamespace = OpenXmlNamespaces.ChartDrawingNamespace;
            try
            {
                while (DataStream.AtEndElement(name))
                {
                    // A null Sheet gives null globals; AddObjectToChart then adds nothing to a
                    // drawing, and the shape only lands in ObjProps.
                    TWorkbookGlobals Globals = Sheet == null ? null : Sheet.FWorkbookGlobals;
                    switch (DataStream.RecordName())
                    {
                        case "relSizeAnchor":
                            {
                                TChartShapeProps c = new TChartShapeProps();
                                TObjectProperties objProps = new TObjectProperties();
                                ReadChartAnchor(c, objProps, false, Globals);
                                objProps.Anchor = GetAnchor(c);
                                AddObjectToChart(Sheet, WorkingSheet, objProps, c);

                                ObjProps.Add(c);
                            }
                            break;

                        case "absSizeAnchor":
                            {
                                TChartShapeProps c = new TChartShapeProps();
                                TObjectProperties objProps = new TObjectProperties();
                                ReadChartAnchor(c, objProps, true, Globals);
                                objProps.Anchor = GetAnchor(c);
                                AddObjectToChart(Sheet, WorkingSheet, objProps, c);

                                ObjProps.Add(c);
                            }
                            break;

                        default:
                            string s = DataStream.GetXml();
                            break;
                    }
                }
            }
            finally
            {
                DataStream.DefaultNamespace = defNs;
            }
        }

        /// <summary>
        /// Adds the chart shape to the sheet's drawing and stores the drawing cache's patriarch on
        /// the shape properties. With no sheet, it does nothing.
        /// </summary>
        private void AddObjectToChart(TSheet Sheet, int WorkingSheet, TObjectProperties opObjProps, TChartShapeProps op)
        {
            if (Sheet == null) return;

            TEscherClientDataRecord eRec = Sheet.Drawing.AddObject(xls, Sheet, WorkingSheet, opObjProps, null, false, null);
            op.Patriarch = Sheet.Drawing.DwgCache.Patriarch;

            // A cell link is parsed only when the object was really added, a linked formula is
            // present and the object has no LegacyId.
            if (eRec != null && !string.IsNullOrEmpty(opObjProps.FLinkedFmla) && opObjProps.LegacyId == null)
            {
                // The formula text is prefixed with the token string of fEqual, so the parser
                // receives it as a complete formula.
                TFormulaConvertTextToInternal fmla = new TFormulaConvertTextToInternal(xls, WorkingSheet, false, TFormulaMessages.TokenString(TFormulaToken.fEqual) + opObjProps.FLinkedFmla, false, false, false, null, TFmReturnType.Value, false);
                fmla.SetReadingXlsx(StructRefs);
                fmla.Parse();
                Sheet.Drawing.SetShapeLink(eRec.Parent, fmla.GetTokens());
            }
        }

        /// <summary>
        /// Scales each chart coordinate by FontSizeCorrection and builds an absolute client anchor.
        /// The y values are passed before the x values, each followed by a zero. The checked casts
        /// throw OverflowException when a scaled value does not fit in an int.
        /// </summary>
        private static TClientAnchor GetAnchor(TChartShapeProps ShProps)
        {
            return new TClientAnchor(false, TFlxAnchorType.Absolute, checked((int)(ShProps.py1 * FontSizeCorrection)), 0, checked((int)(ShProps.px1 * FontSizeCorrection)), 0,
                checked((int)(ShProps.py2 * FontSizeCorrection)), 0, checked((int)(ShProps.px2 * FontSizeCorrection)), 0);
        }

        /// <summary>
        /// Fills one chart anchor. ShapeOptions is created only after the self-closing check, so an
        /// empty anchor element leaves it unset. The from, to and ext children set the chart
        /// coordinates, other children are tried as shape elements, and anything else is skipped.
        /// </summary>
        private void ReadChartAnchor(TChartShapeProps ChrtProps, TObjectProperties ChrtPropsObj, bool abs, TWorkbookGlobals aGlobals)
        {
            if (DataStream.IsSimpleTag) { DataStream.NextTag(); return; }
            string name = DataStream.RecordRawName();

            if (!DataStream.NextTag()) return;

            ChrtPropsObj.ShapeOptions = new TShapeProperties();
            ChrtPropsObj.ShapeOptions.ShapeOptions = new TShapeOptionList();

            ChrtProps.Absolute = abs;
            while (DataStream.AtEndElement(name))
            {
                switch (DataStream.RecordName())
                {
                    case "from":
                        ReadCTMarker(out ChrtProps.px1, out ChrtProps.py1);
                        break;

                    case "to":
                        ReadCTMarker(out ChrtProps.px2, out ChrtProps.py2);
                        break;

                    case "ext":
                        ReadCTExt(out ChrtProps.cx, out ChrtProps.cy);
                        break;

                    default:
                        if (!ReadEG_ObjectChoices(ChrtPropsObj, aGlobals, null))
                        {
                            string s = DataStream.GetXml();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Enables alternate-content handling for the 2007 format for the whole wsDr element. Each
        /// exit pops it again: both early returns pop it directly, and the loop test pops it when
        /// the element ends.
        /// </summary>
        private void ReadWsDr(TSheet Sheet, int WorkingSheet, TLegacyInfo Legacy, TCommentLocator CommentProperties, TXlsxIdToShapeDictionary XlsxIds)
        {
            DataStream.PushAlternateContent(TExcelFileFormat.v2007);

            if (DataStream.IsSimpleTag) { DataStream.NextTag(); DataStream.PopAlternateContent(); return; }
            string name = DataStream.RecordRawName();


            if (!DataStream.NextTag()) { DataStream.PopAlternateContent(); return; }
            while (DataStream.AtEndElementAndPopAlternateContent(name))
            {
                switch (DataStream.RecordName())
                {
                    case "twoCellAnchor":
                        ReadCellAnchor(Sheet, WorkingSheet, 2, Legacy, CommentProperties, XlsxIds);
                        break;

                    case "oneCellAnchor":
                        ReadCellAnchor(Sheet, WorkingSheet, 1, Legacy, CommentProperties, XlsxIds);
                        break;

                    case "absoluteAnchor":
                        ReadCellAnchor(Sheet, WorkingSheet, 0, Legacy, CommentProperties, XlsxIds);
                        break;

                    default:
                        string s = DataStream.GetXml();
                        break;
                }
            }
        }

        /// <summary>
        /// Reads one anchor and then routes it. A shape whose XlsxId matches a comment becomes a
        /// note. A chart sheet's chart-space extension becomes the sheet's chart. Anything else is
        /// added as a drawing object. Sheet must not be null here, because its globals are read at
        /// once.
        /// </summary>
        private void ReadCellAnchor(TSheet Sheet, int WorkingSheet, int CellCount, TLegacyInfo Legacy, TCommentLocator CommentProperties, TXlsxIdToShapeDictionary XlsxIds)
        {
            TObjectProperties objProps = new TObjectProperties();
            objProps.ShapeOptions = new TShapeProperties();
            objProps.ShapeOptions.ShapeOptions = new TShapeOptionList();
            ReadObjProps(Sheet, Sheet.FWorkbookGlobals, CellCount, objProps);

            TXlsxCommentInfo cmtInfo;

            if (CommentProperties.ShapesById.TryGetValue(objProps.XlsxId, out cmtInfo))
            {
                // Comment cell references are 1-based and notes take 0-based indexes, so row 3,
                // column 2 becomes row 2, column 1.
                Sheet.Notes.AddNewComment(checked(cmtInfo.CellRef.Row - 1), checked(cmtInfo.CellRef.Col - 1), cmtInfo.CommentText, cmtInfo.Author, Sheet.Drawing, objProps,
                        xls, Sheet, true);
            }
            else if (Sheet.SheetType == TSheetType.Chart && (objProps.XlsxExtension != null && objProps.XlsxExtension.ExtensionType == TXlsxChartExtension.ChartSpace)) 
            {
                Sheet.Chart = new TChartDef(Sheet.FWorkbookGlobals, (TXlsxChartSpace)objProps.XlsxExtension, objProps);
                // The extension now lives in the new chart definition and is detached from
                // objProps.
                objProps.XlsxExtension = null;
            }
            else
            {
                TEscherClientDataRecord eRec = Sheet.Drawing.AddObject(xls, Sheet, WorkingSheet, objProps, null, false, Legacy);
                // Registers the shape's parent record under its xlsx id. A repeated id overwrites
                // the earlier entry.
                if (XlsxIds != null && eRec != null) XlsxIds[objProps.XlsxId] = eRec.Parent;

                if (eRec != null && !string.IsNullOrEmpty(objProps.FLinkedFmla) && objProps.LegacyId == null)
                {
                    TFormulaConvertTextToInternal fmla = new TFormulaConvertTextToInternal(xls, WorkingSheet, false, TFormulaMessages.TokenString(TFormulaToken.fEqual) + objProps.FLinkedFmla, false, false, false, null, TFmReturnType.Value, false);
                    fmla.SetReadingXlsx(StructRefs);
                    fmla.Parse();
                    Sheet.Drawing.SetShapeLink(eRec.Parent, fmla.GetTokens());
                }
            }
        }

        /// <summary>
        /// Collects the anchor position from its children and then builds ObjProps.Anchor. A cell
        /// count of 2 uses from and to, 1 uses from and ext, and 0 uses pos and ext. Children that
        /// don't belong to the given count are ignored. The editAs attribute is read first, while
        /// the cursor is still on the anchor element itself.
        /// </summary>
        private void ReadObjProps(TSheet Sheet, TWorkbookGlobals Globals, int CellCount, TObjectProperties ObjProps)
        {
            TFlxAnchorType flxAnchor = GetFlxAnchor(DataStream.GetAttribute("editAs"));
            if (DataStream.IsSimpleTag) { DataStream.NextTag(); return; }
            string name = DataStream.RecordRawName();


            if (!DataStream.NextTag()) return;

            // Rows and columns are 1-based after ReadMarker, so 0 means the marker was never read.
            int row = 0; int col = 0;
            TDrawingCoordinate rowOffs = new TDrawingCoordinate();
            TDrawingCoordinate colOffs = new TDrawingCoordinate();

            int row2 = 0; int col2 = 0;
            TDrawingCoordinate row2Offs = new TDrawingCoordinate();
            TDrawingCoordinate col2Offs = new TDrawingCoordinate();

            TDrawingCoordinate ex = new TDrawingCoordinate();
            TDrawingCoordinate ey = new TDrawingCoordinate();

            TDrawingCoordinate px = new TDrawingCoordinate();
            TDrawingCoordinate py = new TDrawingCoordinate();

            DataStream.PushAlternateContent(TExcelFileFormat.v2007);
            // For the duration of this anchor, alternate content from the sketchy-shapes namespace
            // is read as client data. The callback is cleared once the loop ends.
            DataStream.ProcessAlternates = ((string alt) =>
            {
                switch (alt)
                {
                    case "http://schemas.microsoft.com/office/drawing/2018/sketchyshapes":
                        ReadClientData(ObjProps);
                        break;
                }
            });
            while (DataStream.AtEndElementAndPopAlternateContent(name))
            {
                switch (DataStream.RecordName())
                {
                    case "from":
                        if (CellCount >= 1) ReadMarker(ref row, ref col, ref rowOffs, ref colOffs);
                        break;

                    case "to":
                        if (CellCount >= 2) ReadMarker(ref row2, ref col2, ref row2Offs, ref col2Offs);
                        break;

                    case "ext":
                        if (CellCount <= 1) ReadExt(out ex, out ey);
                        break;

                    case "pos":
                        if (CellCount <= 0) ReadPos(out px, out py);
                        break;

                    case  "clientData":
                        ReadClientData(ObjProps);
                        break;

                    default:
                        if (!ReadEG_ObjectChoices(ObjProps, Globals, Sheet as TFlxChart))
                        {
                            string s = DataStream.GetXml();
                        }
                        break;
                }
            }
            DataStream.ProcessAlternates = null;
            // Without a sheet there are no row and column sizes, so the anchor is left unset even
            // though the children were read.
            if (Sheet == null) return;

            // Pixel sizes come from the workbook's height and width corrections, its screen
            // scaling and the sheet's own rows and columns.
            IRowColSize sz = new RowColSize(xls.HeightCorrection, xls.WidthCorrection, xls.ScreenScaling, Sheet);

            // Turns an absolute pixel position into a cell position. A temporary anchor starts at
            // row 1, column 1 with no offset and is py pixels tall and px pixels wide. Its end
            // cell and end offsets become the start of the real anchor.
            if (CellCount == 0)
            {
                TClientAnchor anchor = new TClientAnchor(flxAnchor, 1, 0, 1, 0, checked((int)Math.Round(py.Pixels)), checked((int)Math.Round(px.Pixels)), sz);
                row = anchor.Row2;
                rowOffs = TDrawingCoordinate.FromPixels(anchor.Dy2Pix(sz));
                col = anchor.Col2;
                colOffs = TDrawingCoordinate.FromPixels(anchor.Dx2Pix(sz));
            }

            // For one-cell and absolute anchors, the anchor type is fixed by the kind of anchor,
            // and editAs is ignored.
            if (CellCount <= 1)
            {
                switch (CellCount)
                {
                    case 0: flxAnchor = TFlxAnchorType.Absolute; break;
                    case 1: flxAnchor = TFlxAnchorType.MoveOnly; break;
                }

                // A missing or non-positive extent leaves ObjProps.Anchor unchanged.
                if (ex.Emu <= 0 || ey.Emu <= 0) return;
                ObjProps.Anchor = new TClientAnchor(flxAnchor, row, checked((int)Math.Round(rowOffs.Pixels)), col, checked((int)Math.Round(colOffs.Pixels)), checked((int)Math.Round(ey.Pixels)), checked((int)Math.Round(ex.Pixels)), sz).Dec();
            }
            else
            {
                // Both the from row and the to row must have been read; a 0 means either marker
                // was missing.
                if (row <= 0 || row2 <= 0) return;

                ObjProps.Anchor = new TClientAnchor(flxAnchor, row, checked((int)Math.Round(rowOffs.Pixels)), col, checked((int)Math.Round(colOffs.Pixels)),
                    row2, checked((int)Math.Round(row2Offs.Pixels)), col2, checked((int)Math.Round(col2Offs.Pixels)), sz, false).Dec();
            }
            // The numeric cell count 0, 1 or 2 is cast straight to the cell anchor type.
            ObjProps.Anchor.ChartCoords = Sheet is TFlxChart;
            ObjProps.Anchor.CellAnchorType = (TCellAnchorType)CellCount;
        }

        /// <summary>
        /// A missing x or y attribute gives a coordinate of 0.
        /// </summary>
        private void ReadPos(out TDrawingCoordinate px, out TDrawingCoordinate py)
        {
            px = DataStream.GetAttributeAsDrawingCoord("x", new TDrawingCoordinate(0));
            py = DataStream.GetAttributeAsDrawingCoord("y", new TDrawingCoordinate(0));
            DataStream.FinishTag();
        }

        private void ReadExt(out TDrawingCoordinate cx, out TDrawingCoordinate cy)
        {
            cx = DataStream.GetAttributeAsDrawingCoord("cx", new TDrawingCoordinate(0));
            cy = DataStream.GetAttributeAsDrawingCoord("cy", new TDrawingCoordinate(0));
            DataStream.FinishTag();
        }

        /// <summary>
        /// Chart extents are plain doubles, not drawing coordinates, and default to 0.
        /// </summary>
        private void ReadCTExt(out double cx, out double cy)
        {
            cx = DataStream.GetAttributeAsDouble("cx", 0);
            cy = DataStream.GetAttributeAsDouble("cy", 0);
            DataStream.FinishTag();
        }

        /// <summary>
        /// Reads a cell marker by local name, so the element prefix does not matter. The file
        /// stores 0-based rows and columns and the method stores them 1-based. Offsets are parsed
        /// from the element text as drawing coordinates.
        /// </summary>
        private void ReadMarker(ref int Row, ref int Col, ref TDrawingCoordinate RowOffs, ref TDrawingCoordinate ColOffs)
        {
            if (DataStream.IsSimpleTag) { DataStream.NextTag(); return; }
            string name = DataStream.RecordRawName();


            if (!DataStream.NextTag()) return;
            while (DataStream.AtEndElement(name))
            {
                switch (DataStream.RecordLocalName())
                {
                    case "col":
                        // A file value of 0 becomes column 1. The checked add throws when the
                        // value is int.MaxValue.
                        Col = checked(DataStream.ReadValueAsInt() + 1);
                        break;

                    case "colOff":
                        ColOffs = DataStream.GetAttributeAsDrawingCoord(DataStream.ReadValueAsString());
                        break;

                    case "row":
                        Row = checked(DataStream.ReadValueAsInt() + 1);
                        break;

                    case "rowOff":
                        RowOffs = DataStream.GetAttributeAsDrawingCoord(DataStream.ReadValueAsString());
                        break;

                    default:
                        string s = DataStream.GetXml();
                        break;
                }
            }
        }

        /// <summary>
        /// Both outputs start at 0, so any early return leaves the coordinate at 0.
        /// </summary>
        private void ReadCTMarker(out double px, out double py)
        {
            px = 0; py = 0;
            if (DataStream.IsSimpleTag) { DataStream.NextTag(); return; }
            string name = DataStream.RecordRawName();


            if (!DataStream.NextTag()) return;
            while (DataStream.AtEndElement(name))
            {
                // Names are matched with RecordName, which works here under the default namespace
                // that ReadChartUserShapes sets.
                switch (DataStream.RecordName())
                {
                    case "x": px = DataStream.ReadValueAsDouble(); break;
                    case "y": py = DataStream.ReadValueAsDouble(); break;
                    default:
                        string s = DataStream.GetXml();
                        break;
                }
            }
        }


        /// <summary>
        /// Any value other than oneCell or absolute, including a missing attribute, gives Both.
        /// </summary>
        private TFlxAnchorType GetFlxAnchor(string anchorType)
        {
            switch (anchorType)
            {
                case "oneCell":
                    return TFlxAnchorType.MoveOnly;

                case "absolute":
                    return TFlxAnchorType.Absolute;

                default: //Both
                    return TFlxAnchorType.Both;
            }
        }

        /// <summary>
        /// Locking and printing both default to true when the attribute is absent.
        /// </summary>
        private void ReadClientData(TImageProperties ImgProps)
        {
            ImgProps.Lock = DataStream.GetAttributeAsBool("fLocksWithSheet", true);
            ImgProps.Print = DataStream.GetAttributeAsBool("fPrintsWithSheet", true);
            DataStream.FinishTag();
        }

        /// <summary>
        /// Published and Macro are reset before the element name is checked, even when the result
        /// is false. True means a sub-reader consumed the element; false leaves it for the caller
        /// to skip.
        /// </summary>
        private bool ReadEG_ObjectChoices(TObjectProperties ObjProps, TWorkbookGlobals Globals, TFlxChart Chart)
        {
            ObjProps.Published = false;
            ObjProps.Macro = null;

            switch (DataStream.RecordName())
            {
                case "sp":
                    ReadSp(ObjProps);
                    return true;

                case "grpSp":
                    ReadGrpSp(ObjProps, Globals, Chart);
                    return true;

                case "graphicFrame":
                    ReadGraphicFrame(ObjProps, Globals, Chart);
                    return true;

                case "cxnSp":
                    ReadCxnSp(ObjProps);
                    return true;

                case "pic":
                    ReadPic(ObjProps);
                    return true;

                default: return false;
            }

        }

        /// <summary>
        /// The connector flag is set before the self-closing check, so an empty cxnSp is still
        /// marked as a connector. ShapeOptions must already exist, as ReadCellAnchor and
        /// ReadChartAnchor ensure.
        /// </summary>
        private void ReadCxnSp(TObjectProperties ObjProps)
        {
            ObjProps.ShapeOptions.IsConnector = true;
            if (DataStream.IsSimpleTag) { DataStream.NextTag(); return; }
            string name = DataStream.RecordRawName();


            if (!DataStream.NextTag()) return;
            while (DataStream.AtEndElement(name))
            {
                switch (DataStream.RecordName())
                {
                    case "nvCxnSpPr":
                        ReadNvCxnSpPr(ObjProps);
                        break;

                    case "spPr":
                        ReadSpPr(ObjProps, TSpPrType.Cxn);
                        break;

                    case "style":
                        ReadStyle(ObjProps);
                        break;

                    default:
                        DataStream.GetXml();
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the non-visual part of a connector: the common properties and its start and end
        /// connections.
        /// </summary>
        private void ReadNvCxnSpPr(TObjectProperties ObjProps)
        {
            if (DataStream.IsSimpleTag) { DataStream.NextTag(); return; }
            string name = DataStream.RecordRawName();


            if (!DataStream.NextTag()) return;
            while (DataStream.AtEndElement(name))
            {
                switch (DataStream.RecordName())
                {
                    case "cNvPr":
                        ReadCNvPr(ObjProps);
                        break;

                    case "cNvCxnSpPr":
                        ReadCNvCxnSpPr(ObjProps);
                        break;

                    default:
                        DataStream.GetXml();
                        break;
                }
            }
        }

        /// <summary>
        /// Matches by local name. stCxn and endCxn take their data from attributes and have their
        /// children skipped. A nested cNvCxnSpPr is skipped whole.
        /// </summary>
        private void ReadCNvCxnSpPr(TObjectProperties ObjProps)
        {
            if (DataStream.IsSimpleTag) { DataStream.NextTag(); return; }
            string name = DataStream.RecordRawName();


            if (!DataStream.NextTag()) return;
            while (DataStream.AtEndElement(name))
            {
                switch (DataStream.RecordLocalName())
                {
                    case "cNvCxnSpPr":
                        string s = DataStream.GetXml();
                        break;

                    case "stCxn":
                        ObjProps.ShapeOptions.StartShapeConnection = ReadConnection();
                        DataStream.FinishTagAndIgnoreChildren();
                        break;

                    case "endCxn":
                        ObjProps.ShapeOptions.EndShapeConnection = ReadConnection();
                        DataStream.FinishTagAndIgnoreChildren();
                        break;

                    default:
                        string x = DataStream.GetXml();
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a connection from the target shape id and the connection site index, each
        /// defaulting to 0 when the attribute is missing.
        /// </summary>
        private TShapeConnector ReadConnection()
        {
            return new TShapeConnector(DataStream.GetAttributeAsInt("id", 0), DataStream.GetAttributeAsInt("idx", 0));
        }
        #endregion
    }
}
