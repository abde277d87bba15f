using System;
using FlexCel.Core;
using System.Collections.Generic;
using FlexCel.XlsAdapter;
using System.Drawing.Imaging;
using System.IO;
using System.Globalization;

namespace FlexCel.Core
{
    //****************************************
    //External interface
    /// <summary>
    /// Represents a shape contained in an Excel spreadsheet.  
    /// </summary>
    /// <remarks><para>
    /// FlexCel does not destinguish between normal shapes, pictures, controls, OLE, comments, etc.
    /// The ObjectType property denotes what the shape is.
    /// </para>
    /// <para>
    /// FlexCel will try to return a dumb base shape even if a complex shape does not have a known structure. 
    /// For example, the AlternateContent record in xlsx that is used to embed ActiveX controls in shapes (and that
    /// does not specifiy a fallback) is returned as a Content type shape by FlexCel. To ensure your shape is a control, try to
    /// cast the shape.Data property to a TActiveXControl.  
    /// </para>
    /// </remarks>
    public partial class TShapeProperties
    {
        //External properties
        private long FShapeId;
        private TDrawingRichString FText;
        private int FTextFlags;
        private int FTextRotation;
        private bool FRotateTextWithShape;
        private TTextVertOverflow FTextVerticalOverflow;
        private TTextHorzOverflow FTextHorizontalOverflow;
        private bool FFlipH;
        private bool FFlipV;
        private bool FIsConnector;
        private TShapeConnector FStartShapeConnection;
        private TShapeConnector FEndShapeConnection;
        private TClientAnchor FAnchor;
        private TChildAnchor FXlsxChartAnchor;
        private TShapePropertiesList FChildren; //Used only by group shapes.
        private TShapeType FShapeType;
        private TObjectType FObjectType;
        private string FShapeName;
        private string FObjectPathAbsolute;
        private TShapeOptionList FShapeOptions;
        private bool FPrint;
        private bool FIsLocked;
        private bool FVisible;
        internal bool FIsActiveX;
        internal bool FIsOleObject;
        internal bool FIsInternal;
        private TShapeGeom FShapeGeom;
        private TShapeFont FShapeThemeFont;

        internal TShapeFill FShapeFill;
        internal TShapeLine FShapeLine;
        internal TEffectStyle FShapeEffects;
        internal TShapeEffects FShapeThemeEffects;
        private string FShapeGeometry;

        //internal properties
        internal int zOrder;
        internal int ObjId;

        /// <summary>
        /// Creates a new instance of the TShapeProperties class.
        /// </summary>
        public TShapeProperties()
        {
            FPrint = A.BPB.T(292428) != 0;
            FIsLocked = A.BPB.T(292432) != 0;
            FVisible = A.BPB.T(292436) != 0;
            ObjId = A.BPB.T(292440);
            FChildren = new TShapePropertiesList();
            FObjectType = (TObjectType)A.BPB.T(292444);
            FShapeOptions = new TShapeOptionList();
            FShapeEffects = new TEffectStyle();
        }

        /// <summary>
        /// The type of the shape in the spreadsheet. For shapes that do not come from Escher drawing records
        /// (AlternateContent AutoFilter and such), shapes are returned with TShapeType.Unknown.
        /// </summary>
        public TShapeType ShapeType
        {
            get { return FShapeType; }
            set { FShapeType = value; }
        }

        /// <summary>
        /// The object type of the shape.
        /// </summary>
        public TObjectType ObjectType
        {
            get { return FObjectType; }
            set { FObjectType = value; }
        }

        /// <summary>
        /// Shape Name.
        /// </summary>
        public string ShapeName
        {
            get { return FShapeName; }
            set { FShapeName = value; }
        }

        /// <summary>
        /// A numeric id, usually unique for each shape.
        /// </summary>
        public long ShapeId
        {
            get { return FShapeId; }
            set { FShapeId = value; }
        }

        /// <summary>
        /// Path where a chart or ole object was read from.
        /// </summary>
        public string ObjectPath
        {
            get
            {
                if (FObjectPathAbsolute == null) return null;
                // The getter returns the part after the second slash of a path that begins with
                // "/". For example, "/a/b/c" gives "b/c". If there is no leading slash, or no
                // second slash after the first segment, the result is null.
                if (!FObjectPathAbsolute.StartsWith("/", (StringComparison)A.BPB.T(291952))) return  null;
                String s = FObjectPathAbsolute.Substring(A.BPB.T(291960));
                int i = s.IndexOf("/", (StringComparison)A.BPB.T(291964));
                // A slash found too close to the start, meaning an empty first segment such as
                // "//x", also gives null.
                if (i <= A.BPB.T(291968)) return null;
                return s.Substring(checked(i + A.BPB.T(291976)));
            }
        }

        /// <summary>
        /// Path where a chart or oleobject was read from. Use this property when setting FlexCelObjectPath (older versions).
        /// </summary>
        public string ObjectPathAbsolute
        {
            get { return FObjectPathAbsolute; }
            set { FObjectPathAbsolute = value; }
        }

        /// <summary>
        /// Path where a chart or oleobject was read from. Use this property when setting UseShapeIDAsFlexCelObjectPath (newer versions).
        /// </summary>
        public string ObjectPathShapeId
        {
            get
            {
                // This builds the path from the numeric id with the invariant culture, so the text
                // does not depend on the current locale. For example, id 12 gives "/12".
                return "/" + ShapeId.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Text that appears inside the shape, if any
        /// </summary>
        public TDrawingRichString Text
        {
            get { return FText; }
            set { FText = value; }
        }

        /// <summary>
        /// Returns a cell text that contains the text for this shape or null if there is no text.
        /// </summary>
        public TRichString TextAsRichString(ExcelFile xls)
        {
            if (FText == null) return null;
            return FText.ToRichString(xls, ShapeThemeFont);
        }

        /// <summary>
        /// Flags describing the text layout of the shape.
        /// </summary>
        public int TextFlags
        {
            get { return FTextFlags; }
            set { FTextFlags = value; }
        }

        /// <summary>
        /// Horizontal Alignment of the text in the shape.
        /// </summary>
        public THFlxAlignment TextHorizontalAlignment
        {
            get
            {
                // Horizontal alignment is a bit field inside TextFlags. It is masked, shifted down
                // and offset so that the codes 0, 1 and 2 map to center, right and fill. Any other
                // code reads back as general.
                switch (((TextFlags & A.BPB.T(291980)) >> A.BPB.T(291984)) - A.BPB.T(291988))
                {
                    case 0:
                        return THFlxAlignment.center;
                    case 1:
                        return THFlxAlignment.right;
                    case 2:
                        return THFlxAlignment.fill;//This means to autosize.
                    default:
                        return THFlxAlignment.general;
                }
            }

            set
            {
                // The alignment bits are cleared before the new code is or-ed in, so a setter
                // never combines two alignments. Several values share one code, so they do not
                // round-trip: center_across_selection reads back as center, and justify or
                // distributed read back as fill.
                TextFlags &= A.BPB.T(292008);
                switch (value)
                {
                    case THFlxAlignment.center:
                    case THFlxAlignment.center_across_selection:
                        TextFlags |= A.BPB.T(292012);
                        break;
                    case THFlxAlignment.right:
                        TextFlags |= A.BPB.T(292016);
                        break;
                    case THFlxAlignment.fill:
                    case THFlxAlignment.justify:
                    case THFlxAlignment.distributed:
                        TextFlags |= A.BPB.T(292020);
                        break;
                    default:
                        TextFlags |= A.BPB.T(292024);
                        break;
                }
            }
        }

        /// <summary>
        /// Vertical Alignment of the text in the shape.
        /// </summary>
        public TVFlxAlignment TextVerticalAlignment
        {
            get
            {
                // The same decoding applies to the vertical bit field. The codes 0, 1 and 2 give
                // center, bottom and justify, and any other code gives top.
                switch (((TextFlags & A.BPB.T(292028)) >> A.BPB.T(292032)) - A.BPB.T(292036))
                {
                    case 0:
                        return TVFlxAlignment.center;
                    case 1:
                        return TVFlxAlignment.bottom;
                    case 2:
                        return TVFlxAlignment.justify; //Means auto-size!
                    default:
                        return TVFlxAlignment.top;
                }
            }

            set
            {
                // The vertical bits are cleared first. Both justify and distributed store one
                // code, so distributed reads back as justify.
                TextFlags &= A.BPB.T(292056);
                switch (value)
                {
                    case TVFlxAlignment.center:
                        TextFlags |= A.BPB.T(292060);
                        break;
                    case TVFlxAlignment.bottom:
                        TextFlags |= A.BPB.T(292064);
                        break;
                    case TVFlxAlignment.justify:
                    case TVFlxAlignment.distributed:
                        TextFlags |= A.BPB.T(292068);
                        break;
                    default:
                        TextFlags |= A.BPB.T(292072);
                        break;
                }
            }
        }

        /// <summary>
        /// Is true, text cannot be edited
        /// </summary>
        public bool LockText
        {
            get
            {
                // The lock bit is tested through an unsigned comparison, so any bit set under the
                // mask counts as locked, even when that bit is the sign bit.
                return (uint)(FTextFlags & A.BPB.T(292076)) > (uint)A.BPB.T(292080);
            }
            set
            {

                // Only the lock bit is set or cleared here; the alignment bits in FTextFlags stay
                // as they are.
                if (value)
                    FTextFlags |= A.BPB.T(292084);
                else
                    FTextFlags &= A.BPB.T(292088);
            }
        }

        /// <summary>
        /// Angle of the text in degrees (from -180° to 180°).
        /// </summary>
        public int TextRotation
        {
            get
            { 
                return FTextRotation; 
            }
            set 
            { 
                FTextRotation = value; 
            }
        }

        /// <summary>
        /// A predefined angle for the text to be rotated.
        /// </summary>
        public TTextRotation TextRotated
        {
            get
            {
                // The getter treats TextRotation as the small code written by the setter and not
                // as degrees. Values other than 0 to 3, including real angles, read back as
                // Rotated270Degrees.
                switch (TextRotation)
                {
                    case 0:
                        return TTextRotation.Normal;
                    case 1:
                        return TTextRotation.Rotated90Degrees;
                    case 3:
                        return TTextRotation.RotatedMinus90Degrees;
                    case 2:
                        return TTextRotation.Vertical;
                    default:
                        return TTextRotation.Rotated270Degrees;
                }
            }

            set
            {
                switch (value)
                {
                    case TTextRotation.Normal:
                        FTextRotation = A.BPB.T(292112);
                        break;
                    case TTextRotation.Rotated90Degrees:
                        FTextRotation = A.BPB.T(292116);
                        break;
                    case TTextRotation.RotatedMinus90Degrees:
                        FTextRotation = A.BPB.T(292120);
                        break;
                    case TTextRotation.Vertical:
                        FTextRotation = A.BPB.T(292124);
                        break;
                    default:
                        FTextRotation = A.BPB.T(292128);
                        break;
                }
            }
        }

        /// <summary>
        /// If true, the text will remain upright.
        /// </summary>
        public bool RotateTextWithShape
        {
            get
            {
                return FRotateTextWithShape; 
            }
            set
            {
                FRotateTextWithShape = value;
            }
        }

        /// <summary>
        /// Specifies how to behave when the shape text does not fit vertically.
        /// </summary>        
        public TTextVertOverflow TextVerticalOverflow
        {
            get
            {
                return FTextVerticalOverflow;
            }
            set
            {
                FTextVerticalOverflow = value;
            }
        }

        /// <summary>
        /// Specifies how to behave when the shape text does not fit horizontally.
        /// </summary>
        public TTextHorzOverflow TextHorizontalOverflow
        {
            get
            {
                return FTextHorizontalOverflow;
            }
            set
            {
                FTextHorizontalOverflow = value;
            }
        }



        /// <summary>
        /// A List of options that describe more properties of the shape.
        /// </summary>
        public TShapeOptionList ShapeOptions
        {
            get
            {
                return FShapeOptions;
            }
            set
            {
                FShapeOptions = value;
            }
        }



        /// <summary>
        /// Position anchor of the shape. To nest one shape anchor inside another's shape child
        /// anchor, use the NestedAnchor method in the container shape.
        /// </summary>
        public TClientAnchor Anchor
        {
            get
            {
                return FAnchor;
            }
            set
            {
                FAnchor = value;
            }
        }

        /// <summary>
        /// Position anchor of the shape in xlsx charts. To nest one shape anchor inside another's shape child
        /// anchor, use the NestedAnchor method in the container shape.
        /// </summary>
        internal TChildAnchor XlsxChartAnchor
        {
            get
            {
                return FXlsxChartAnchor;
            }
            set
            {
                FXlsxChartAnchor = value;
            }
        }

        internal TShapeGeom ShapeGeom
        {
            get
            {
                return FShapeGeom;
            }
            set
            {
                FShapeGeom = value;
            }
        }

        /// <summary>
        /// If not null, this is a string describing the shape path info for DocumentFormat.OpenXml.Presentation.CustomGeometry2D.
        /// This is only used in Excel 2007, and it is used instead of the ShapeGeom parameter. 
        /// Please consult the OpenXml documentation if you need to change it.
        /// </summary>
        public string ShapeGeometry
        {
            get
            {
                return FShapeGeometry;
            }
            set
            {
                FShapeGeometry = value;
            }
        }

        public TShapeFill ShapeFill
        {
            get
            {
                return FShapeFill;
            }
            set
            {
                FShapeFill = value;
            }
        }

        public TShapeLine ShapeLine
        {
            get
            {
                return FShapeLine;
            }
            set
            {
                FShapeLine = value;
            }
        }

        public TEffectStyle ShapeEffects
        {
            get
            {
                return FShapeEffects;
            }
        }

        public TShapeEffects ShapeThemeEffects
        {
            get
            {
                return FShapeThemeEffects;
            }
        }

        public TShapeFont ShapeThemeFont
        {
            get
            {
                return FShapeThemeFont;
            }
            set
            {
                FShapeThemeFont = value;
            }
        }



        /// <summary>
        /// Returns the shape option list for the most deeply nested container shape.
        /// </summary>
        public TShapeOptionList NestedOptions
        {
            get
            {
                return GetNestedOptions(this);
            }
        }

        /// <summary>
        /// When a shape has no anchor of its own, this follows the first child downward until it
        /// reaches a shape that has one, or a shape with no children. The options returned belong
        /// to that shape.
        /// </summary>
        private static TShapeOptionList GetNestedOptions(TShapeProperties ShapeProps)
        {
            TClientAnchor a = ShapeProps.Anchor;
            // An anchored shape is the one whose options apply, so the recursion stops here even
            // when it has children.
            if (a != null) return ShapeProps.ShapeOptions;
            if (ShapeProps.ChildrenCount > A.BPB.T(292132)) return GetNestedOptions(ShapeProps.Children(A.BPB.T(292136)));
            return ShapeProps.ShapeOptions;
        }

        /// <summary>
        /// Returns the most deeply nested client anchor for the shape.
        /// </summary>
        public TClientAnchor NestedAnchor
        {
            get
            {
                return GetNestedAnchor(this);
            }
        }

        /// <summary>
        /// This descends one level only, unlike GetNestedOptions. The first child's anchor is used
        /// only when this shape has no anchor and that child is a group shape; in every other case
        /// the own anchor is returned, which may be null.
        /// </summary>
        private static TClientAnchor GetNestedAnchor(TShapeProperties ShapeProps)
        {
            TClientAnchor a = ShapeProps.Anchor;
            if (a == null)
            {
                if (!(ShapeProps.ChildrenCount <= A.BPB.T(292140) ||
                    ShapeProps.Children(A.BPB.T(292144)).ShapeType != TShapeType.GroupShape)) 
                {
                    a = ShapeProps.Children(A.BPB.T(292156)).Anchor;
                }
            }
            return a;
            
        }

        /// <summary>
        /// If true, the shape is flipped in its inner X axis.
        /// </summary>
        public bool FlipH
        {
            get
            {
                return FFlipH;
            }
            set
            {
                FFlipH = value;
            }
        }

        /// <summary>
        /// If true, the shape is flipped in its inner Y axis.
        /// </summary>
        public bool FlipV
        {
            get
            {
                return FFlipV;
            }
            set
            {
                FFlipV = value;
            }
        }

        /// <summary>
        /// If true, the shape can act as a connector.
        /// </summary>
        public bool IsConnector
        {
            get { return FIsConnector; }
            set { FIsConnector = value; }
        }

        /// <summary>
        /// If the shape is a connector, this property returns the start point of the connection.
        /// </summary>
        public TShapeConnector StartShapeConnection
        {
            get
            {
                return FStartShapeConnection;
            }
            set
            {
                FStartShapeConnection = value;
            }
        }

        /// <summary>
        /// If the shape is a connector, this property returns the end point of the connection.
        /// </summary>
        public TShapeConnector EndShapeConnection
        {
            get
            {
                return FEndShapeConnection;
            }
            set
            {
                FEndShapeConnection = value;
            }
        }
        /// <summary>
        /// Will be used to know if the shape can be printed or not. For group shapes, use NestedPrint.
        /// </summary>
        public bool Print
        {
            get { return FPrint; }
            set { FPrint = value; }
        }


        /// <summary>
        /// Returns true if this shape is printable. For group shapes, it returns true if at least one member 
        /// of the group is printable.
        /// </summary>
        public bool IsPrintable
        {
            get
            {
                // For a group container the print flag comes from its first child, and only when
                // that child's ObjectType is GroupShape. Any other shape uses its own flag.
                if (ChildrenCount > A.BPB.T(292160) && Children(A.BPB.T(292164)).ObjectType == TObjectType.GroupShape) return Children(A.BPB.T(292176)).Print;
                return FPrint;
            }
        }

        /// <summary>
        /// If true, the shape is locked for editing.
        /// </summary>
        public bool IsLocked
        {
            get { return FIsLocked; }
            set { FIsLocked = value; }
        }

        /// <summary>
        /// If true, this is a shape that can be seen in Excel, otherwise it is hidden.
        /// </summary>
        public bool Visible
        {
            get { return FVisible; }
            set { FVisible = value; }
        }

        /// <summary>
        /// Returns true if this shape is an ActiveX control embedded in a OLE Native stream. Note that ActiveX controls in a
        /// xlsx file will return false, since the control is embedded in normal xml text in the file.
        /// </summary>
        public bool IsActiveX
        {
            get { return FIsActiveX; }
        }

        /// <summary>
        /// Returns true if this shape is an OLE control (that has a pointer to the oleobject.bin file)
        /// </summary>
        public bool IsOleObject
        {
            get { return FIsOleObject; }
        }

        /// <summary>
        /// Returns true if this shape can be saved by FlexCel (ex: OLE does not create an oleobject.bin file
        /// but it already has it, so it is flagged as internal)
        /// </summary>
        public bool IsInternal
        {
            get { return FIsInternal; }
        }

        /// <summary>
        /// How many child shapes this shape has. This is always 0 for a non-drawing shape.
        /// </summary>
        public int ChildrenCount
        {
            get
            {
                return FChildren.Count;
            }
        }

        /// <summary>
        /// Use ChildrenCount and this to get the properties for each children shape.
        /// </summary>

        public TShapeProperties Children(int index)
        {
            // An offset is subtracted from the index before it is used. An index outside the list
            // range throws from the underlying list.
            return FChildren[checked(index - A.BPB.T(292180))];
        }

        /// <summary>
        /// This is to be used ONLY on shapes created in the constructor. TShapeProperties that have been created
        /// from a file should be considered read-only.
        /// </summary>
        public void AddChild(TShapeProperties sp)
        {
            FChildren.Add(sp);
        }


        /// <summary>
        /// Returns a deep clone of the ShapeProperties. Internal parts of the data parameter are not cloned.
        /// </summary>
        public TShapeProperties Clone()
        {
            // MemberwiseClone copies every field shallowly first, and the lines below replace the
            // reference fields that need their own copy. Anything not replaced here, such as the
            // connectors, XlsxChartAnchor and FShapeThemeEffects, stays shared with the source.
            TShapeProperties Res = (TShapeProperties)MemberwiseClone();
            // This assignment keeps the same text instance, so the clone and the source share one
            // FText object.
            if (FText != null) Res.FText = FText;
            if (FAnchor != null) Res.FAnchor = (TClientAnchor)FAnchor.Clone();
            // Children are cloned through the list's Clone, which calls Clone on every child, so a
            // group shape is copied recursively down the whole tree.
            if (FChildren != null) Res.FChildren = FChildren.Clone();
            if (FShapeOptions != null) Res.FShapeOptions = (TShapeOptionList)FShapeOptions.Clone();
            if (FShapeGeom != null) Res.FShapeGeom = FShapeGeom.Clone();
            if (FShapeFill != null) Res.FShapeFill = FShapeFill.Clone();
            if (FShapeLine != null) Res.FShapeLine = FShapeLine.Clone();
            // The constructor always sets FShapeEffects, and the clone keeps that rule by never
            // leaving it null, even when the source's field is null.
            if (FShapeEffects != null) Res.FShapeEffects = FShapeEffects.Clone(); else Res.FShapeEffects = new TEffectStyle(); //effect styles is not allow to be null
            if (FShapeThemeFont != null) Res.FShapeThemeFont = FShapeThemeFont.Clone();
            return Res;
        }

        /// <summary>
        /// Returns the alternative text for a shape using these steps:
        /// 1) the option LITxbxHT, if present. This is used in shapes with text.
        /// 2) the option wzDescription if present. This is called the alt text.
        /// 3) the shape name as defined in Excel.
        /// </summary>
        /// <returns>Alternate description. Null if none of the above steps is found.</returns>
        public string GetAlternateText()
        {
            TShapeOptionList nested = NestedOptions;
            if (nested != null)
            {
                // The three sources are tried in order and the first one that is not null wins.
                // The shape name is used only as the fallback value of the wzName lookup.
                String tmp = nested.AsUnicodeString(TShapeOption.LITxbxHT, null);
                if (tmp != null) return tmp;
                tmp = nested.AsUnicodeString(TShapeOption.wzDescription, null);
                if (tmp != null) return tmp;
                tmp = nested.AsUnicodeString(TShapeOption.wzName, ShapeName);
                if (tmp != null) return tmp;
            }
            return null;
        }






        /// <summary>
        /// How to connect the shape. If the shape is not a connector, this will always
        /// return TEscherConnectorType.Straight.
        /// </summary>
        /// <returns>Type of shape. If it is not a connector type, it will always return Straight.</returns>
        public static TEscherConnectorType GetConnectorType(TShapeType shapeType)
        {
            // Each shape family maps to a connector type. Shape types outside these families,
            // including ones that are not connectors, fall back to Straight.
            switch (shapeType)
            {
                case TShapeType.StraightConnector1:
                    return TEscherConnectorType.Straight;

                case TShapeType.BentConnector2:
                case TShapeType.BentConnector3:
                case TShapeType.BentConnector4:
                case TShapeType.BentConnector5:
                    return TEscherConnectorType.BentConnector3;


                case TShapeType.CurvedConnector2:
                case TShapeType.CurvedConnector3:
                case TShapeType.CurvedConnector4:
                case TShapeType.CurvedConnector5:
                    return TEscherConnectorType.CurvedConnector3;

                default:
                    return TEscherConnectorType.Straight;

            }
        }

        internal static TXlsImgType GetEmbeddedBlip(ExcelFile Workbook, byte[] Data, Stream Ms)
        {
            TXlsImgType ImgType = TXlsImgType.Unsupported;
            // Data too short to hold the header is reported as a metafile without reading it,
            // which keeps BitConverter.ToUInt16 from reading past the end of the array.
            if (Data.Length < A.BPB.T(292220)) return TXlsImgType.MetaFile;

            // The record instance is taken from the high bits of a 16-bit header field; the shift
            // drops the low bits, which carry something other than the instance.
            int RecInstance = BitConverter.ToUInt16(Data, A.BPB.T(292228)) >> A.BPB.T(292232);
            if (RecInstance == A.BPB.T(292240)) ImgType = TXlsImgType.Emf;
            else if (RecInstance == A.BPB.T(292244)) ImgType = TXlsImgType.Wmf;
            else if (RecInstance == A.BPB.T(292248)) ImgType = TXlsImgType.Pict;
            else if (RecInstance == A.BPB.T(292252)) ImgType = TXlsImgType.Jpeg;
            else if (RecInstance == A.BPB.T(292256)) ImgType = TXlsImgType.Png;

            // The stream is written only for a recognised format, so callers must check the
            // returned type before reading it, because an Unsupported result leaves it untouched.
            if (ImgType != TXlsImgType.Unsupported)
            {
                Workbook.SaveGraphicToStream(Data, A.BPB.T(292288), Ms, ImgType);
            }
            return ImgType;
        }

        internal MemoryStream GetTextureImageStream(ExcelFile Workbook, TFillType FillType, bool alternateImage, out TUIImageAttributes Attr, out double w, out double h)
        {

            MemoryStream Ms = null;
            MemoryStream ms = new MemoryStream();
            try
            {
                // Attr, w and h are assigned only by this call. If it throws, the finally block
                // still disposes the buffer, and the exception propagates.
                Ms = GetTextureImageStream(ms, Workbook, FillType, alternateImage, out Attr, out w, out h);
            }
            finally
            {
                // The inner overload may return the buffer it was given or a different stream. The
                // buffer is disposed only when it is not the one returned, so the caller always
                // receives an open stream and no other stream is left undisposed.
                if (ms != Ms) ms.Dispose();
            }
            return Ms;
        }
    }

    internal class TShapePropertiesList
    {
        readonly List<TShapeProperties> FList = new List<TShapeProperties>();
        
        public TShapePropertiesList()
        {
        }

        /// <summary>
        /// Number of elements in the list.
        /// </summary>
        public int Count
        {
            get
            {
                return FList.Count;
            }
        }

        /// <summary>
        /// Returns the shape at the given position.
        /// </summary>
        public TShapeProperties this[int index]
        {
            get
            {
                return FList[index];
            }
            set
            {
                FList[index] = value;
            }
        }

        /// <summary>
        /// Returns a deep copy of this ShapeProperties list.
        /// </summary>
        public TShapePropertiesList Clone()
        {
            TShapePropertiesList Result = new TShapePropertiesList();
            foreach (TShapeProperties sp in FList)
            {
                Result.Add(sp.Clone());
            }
            return Result;
        }
        
        /// <summary>
        /// Adds a new shape properties object to this list.
        /// </summary>
        /// <param name="sp">Object to add.</param>
        public void Add(TShapeProperties sp)
        {
            FList.Add(sp);
        }

        public int BinarySearch(TShapeProperties Value, IComparer<TShapeProperties> aComparer)
        {
            // The whole list is searched, so it must already be sorted in the order the comparer
            // defines. A negative result is the bitwise complement of the insertion point.
            return FList.BinarySearch(A.BPB.T(292448), FList.Count, Value, aComparer);
        }

        /// <summary>
        /// Inserts a shape at a given position.
        /// </summary>
        public void Insert(int index, TShapeProperties value)
        {
            FList.Insert(index, value);
        }
    }

    /// <summary>
    /// Defines the default value for each option.
    /// </summary>
    public static class TDefaultShapeOptions
    {
        /// <summary>
        /// If the option is a boolean option that defaults to true. 
        /// </summary>
        public static bool DefaultsToTrue(TShapeOption so)
        {
            // The options listed here are the boolean options whose default is true; every other
            // option defaults to the value in the default branch.
            switch (so)
            {
                case TShapeOption.fFitTextToShape:
                case TShapeOption.fFilled:
                case TShapeOption.fLine:
                case TShapeOption.fInitiator:
                case TShapeOption.fTerminator:
                case TShapeOption.fAllowOverlap:
                case TShapeOption.fSetShapeVisible:
                case TShapeOption.fEditedWrap:
                case TShapeOption.fHidden:
                case TShapeOption.fShadowObscured:
                case TShapeOption.fUsefArrowheadsOK:
                case TShapeOption.f3DOK:
                case TShapeOption.fLayoutInCell:
                    return A.BPB.T(292536) != 0;
                default:
                    return A.BPB.T(292540) != 0;
            }
        }


    }

    internal class TShapeOptionValue
    {
        private readonly TShapeOptionValueType FValueType;
        private readonly long FNumber;
        private readonly byte[] FByteArray;
        private readonly bool FIsBSE;

        public TShapeOptionValue(long a)
        {
            this.FValueType = TShapeOptionValueType.Number;
            this.FNumber = a;
        }

        public TShapeOptionValue(bool aIsBSE, long a)
        {
            this.FValueType = TShapeOptionValueType.Number;
            this.FIsBSE = aIsBSE;
            this.FNumber = a;
        }

        public TShapeOptionValue(byte[] a)
        {
            this.FValueType = TShapeOptionValueType.ByteArray;
            this.FByteArray = a;
        }

        public TShapeOptionValue(byte[] a, bool IsImage)
        {
            // Image data is kept as a separate value type so that IsByteArray is false for it,
            // even though AsByteArray still returns its bytes.
            if (IsImage) this.FValueType = TShapeOptionValueType.ImageByteArray; else this.FValueType = TShapeOptionValueType.ByteArray;
            this.FByteArray = a;
        }

        public TShapeOptionValue(TShapeOptionValue v)
        {
            this.FValueType = v.FValueType;
            // The copy shares the same byte array as the source, so the arrays in Clone results
            // are not independent.
            this.FByteArray = v.FByteArray;
            this.FNumber = v.FNumber;
            this.FIsBSE = v.FIsBSE;
        }


        private void CheckValueType(TShapeOptionValueType vt)
        {
            // Reading a value as a type other than the stored one throws, and the message names
            // both the requested type and the actual type. This covers numbers read from arrays
            // and the reverse.
            if (FValueType != vt) FlxMessages.ThrowException(FlxErr.ErrShapeOptionWrongRead, PlatformSpecific.EnumGetName<TShapeOptionValueType>(vt), PlatformSpecific.EnumGetName<TShapeOptionValueType>(this.FValueType));
        }

        public bool IsByteArray
        {
            get
            {
                return FValueType == TShapeOptionValueType.ByteArray;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return FValueType == TShapeOptionValueType.Empty;
            }
        }

        public bool IsHyperlink
        {
            get
            {
                return FValueType == TShapeOptionValueType.Hyperlink;
            }
        }
        public bool IsNumber
        {
            get
            {
                return FValueType == TShapeOptionValueType.Number;
            }
        }
        public bool IsImageByteArray
        {
            get
            {
                return FValueType == TShapeOptionValueType.ImageByteArray;
            }
        }

        public bool IsBSE
        {
            get { return FIsBSE; }
        }

        public byte[] AsByteArray
        {
            get
            {
                // Empty and number values return null instead of throwing, which is unlike
                // AsNumber. Hyperlink and image values return their raw bytes.
                if (FValueType == TShapeOptionValueType.Empty || FValueType == TShapeOptionValueType.Number) return null;
                return FByteArray;
            }
        }
        public long AsNumber
        {
            get
            {
                CheckValueType(TShapeOptionValueType.Number);
                return FNumber;
            }
        }

        public THyperLink AsHyperlink(String LinkBase)
        {
            CheckValueType(TShapeOptionValueType.Hyperlink);
            // The stored bytes are copied into a larger buffer at an offset, so that the BIFF8
            // hyperlink parser receives the layout it reads from.
            byte[] hlink = new byte[checked(unchecked(FByteArray.Length) + A.BPB.T(292608))];
            Array.Copy(FByteArray, A.BPB.T(292612), hlink, A.BPB.T(292616), FByteArray.Length);
            THLinkRecord Res = THLinkRecord.CreateFromBiff8(A.BPB.T(292620), hlink);
            return Res.GetProperties(LinkBase);
        }

        internal TShapeOptionValue Clone()
        {
            return new TShapeOptionValue(this);
        }

        public override bool Equals(object obj)
        {
            TShapeOptionValue tobj = obj as TShapeOptionValue;
            if (tobj == null) return A.BPB.T(292624) != 0;
            if ((tobj.FValueType != this.FValueType)) return A.BPB.T(292632) != 0;
            switch (FValueType)
            {
                case TShapeOptionValueType.Empty:
                    return tobj.IsEmpty;
                case TShapeOptionValueType.Number:
                    return (tobj.FNumber == this.FNumber);
                case TShapeOptionValueType.ByteArray:
                case TShapeOptionValueType.ImageByteArray:
                    // Byte arrays are compared by reference and not by content, so two separate
                    // arrays with the same bytes are not equal.
                    return tobj.FByteArray == this.FByteArray;
            }
            // A value type not listed above is never equal to another value, even when both
            // objects hold the same type.
            return A.BPB.T(292636) != 0;
        }

        public override int GetHashCode()
        {
            // The hash uses only the type and the number. Values holding arrays therefore hash by
            // type alone, which stays consistent with the reference equality used in Equals.
            return HashCoder.GetHash((int)FValueType, FNumber.GetHashCode());
        }
    }
}
