using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.Core
{
    /// <summary>
    /// Represents an image used to fill a shape.
    /// </summary>
    public class TBlip: IComparable
    {
        /// <summary>
        /// Immutable: the constructors copy the picture bytes and clone the transforms, photo
        /// layer, SVG and extra strings, so changing the caller's arrays or lists later does not
        /// change this image.
        /// </summary>
        private readonly TBlipCompression FCompressionState;
        private readonly byte[] FPictureData;
        private readonly string FImageFileName;
        private readonly string FContentType;
        private readonly TBlipTransformList FBlipTransforms;
        private readonly TBlipPhotoLayer FPhotoLayer;
        private readonly TSVGBlip FSVGBlip;
        private readonly int FBStorePos;
        private readonly string[] FFutureStorage;

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="aCompressionState">Compression state of the image.</param>
        /// <param name="aPictureData">Bytes of the image.</param>
        /// <param name="aImageFileName">File name of the image.</param>
        /// <param name="aContentType">Content type of the image.</param>
        public TBlip(TBlipCompression aCompressionState, byte[] aPictureData, string aImageFileName, string aContentType)
            : this(aCompressionState, aPictureData, aImageFileName, aContentType, null, null, null, TSVGBlip.Empty)
        {
        }

        /// <summary>
        /// Passes -1 as the store position, so images built this way carry no position.
        /// </summary>
        internal TBlip(TBlipCompression aCompressionState, byte[] aPictureData, string aImageFileName, string aContentType,
            TBlipTransformList aBlipTransforms, TBlipPhotoLayer aPhotoLayer, string[] aFutureStorage, TSVGBlip aSVGBlip)
            : this(aCompressionState, aPictureData, aImageFileName, aContentType, aBlipTransforms, -1, aPhotoLayer, aFutureStorage, aSVGBlip)
        {
        }

        internal TBlip(TBlipCompression aCompressionState, byte[] aPictureData, string aImageFileName, string aContentType,
            TBlipTransformList aBlipTransforms, int aBStorePos, TBlipPhotoLayer aPhotoLayer, string[] aFutureStorage, TSVGBlip aSVGBlip)
        {
            FCompressionState = aCompressionState;
            // The picture bytes are copied so that the caller's array and this image never share
            // storage. A null array stays null.
            if (aPictureData != null) FPictureData = (byte[])aPictureData.Clone(); else FPictureData = null;
            FBStorePos = aBStorePos;
            FBlipTransforms = null;
            if (aBlipTransforms != null) FBlipTransforms = aBlipTransforms.Clone();
            FImageFileName = aImageFileName;
            FContentType = aContentType;
            FPhotoLayer = null;
            if (aPhotoLayer != null) FPhotoLayer = aPhotoLayer.Clone();
            // Unlike the other optional parts, the SVG is cloned with no null check, so callers
            // must pass an instance such as TSVGBlip.Empty and never null.
            FSVGBlip = aSVGBlip.Clone();
            FFutureStorage = null;
            // A null extra-strings array stays null instead of becoming an empty array, so readers
            // of FutureStorage must handle both cases.
            if (aFutureStorage != null)
            {
                FFutureStorage = new string[aFutureStorage.Length];
                aFutureStorage.CopyTo(FFutureStorage, 0);
            }
        }

        /// <summary>
        /// Compression state of the image.
        /// </summary>
        public TBlipCompression CompressionState { get { return FCompressionState; } }

        /// <summary>
        /// Bytes of the image.
        /// </summary>
        public byte[] PictureData { get { return FPictureData; } }

        internal TBlipTransformList BlipTransforms { get { return FBlipTransforms; } }

        /// <summary>
        /// File name of the image.
        /// </summary>
        public string ImageFileName { get { return FImageFileName; } }

        /// <summary>
        /// Content type of the image.
        /// </summary>
        public string ContentType { get { return FContentType; } }

        internal int BStorePos { get { return FBStorePos; } }

        internal TBlipPhotoLayer PhotoLayer { get { return FPhotoLayer; } }

        /// <summary>
        /// SVG version of the image.
        /// </summary>
        public TSVGBlip SVGBlip { get { return FSVGBlip; } }

        internal string[] FutureStorage { get { return FFutureStorage; } }

        /// <summary>
        /// Goes through the full constructor, so the copy gets fresh copies of the bytes and lists
        /// and keeps the same store position.
        /// </summary>
        internal TBlip Clone()
        {
            return new TBlip(CompressionState, PictureData, ImageFileName, ContentType, FBlipTransforms, BStorePos, FPhotoLayer, FFutureStorage, FSVGBlip);
        }

        /// <summary>
        /// Two null lists count as equal. A null list never equals a non-null one, even an empty
        /// one. Items are compared in order with Object.Equals.
        /// </summary>
        private static bool CompareTransforms(TBlipTransformList a1, TBlipTransformList a2)
        {
            if (a1 == null) return a2 == null;
            if (a2 == null) return false;
            if (a1.Length != a2.Length) return false;

            for (int i = 0; i < a1.Length; i++)
            {
                if (!Object.Equals(a1[i], a2[i])) return false;
            }

            return true;
        }

        /// <summary>
        /// <see cref="IComparable.CompareTo"/>
        /// </summary>
        public int CompareTo(object obj)
        {
            TBlip p = obj as TBlip;
            // Any object that is not a TBlip, null included, sorts before this one.
            if (p == null) return 1;

            // Orders by compression state, then by picture bytes, file name and content type,
            // compared ordinally, then by transforms. Photo layer, SVG, store position and extra
            // strings do not affect the order. Two images that differ only in those return 0.
            int ret = FCompressionState.CompareTo(p.FCompressionState);
            if (ret != 0) return ret;

            ret = FlxUtils.CompareArray(FPictureData, p.FPictureData);
            if (ret != 0) return ret;

            ret = String.Compare(FImageFileName, p.FImageFileName, StringComparison.Ordinal);
            if (ret != 0) return ret;

            ret = String.Compare(FContentType, p.FContentType, StringComparison.Ordinal);
            if (ret != 0) return ret;

            ret = TBlipTransformList.Compare(FBlipTransforms, p.FBlipTransforms);
            if (ret != 0) return ret;

            return 0;
        }

        /// <summary>
        /// <see cref="Object.GetHashCode"/>
        /// </summary>
        public override int GetHashCode()
        {
            // A null transform list hashes as 0. The hash uses the same fields as CompareTo, so
            // images that compare as 0 give the same hash.
            int transformsHash = BlipTransforms == null ? 0 : BlipTransforms.GetHashCode();
            return HashCoder.GetHashObj(CompressionState, PictureData, ImageFileName, ContentType, transformsHash);
        }
    }

    /// <summary>
    /// Specifies how a picture will fill a shape.
    /// </summary>
    public abstract class TBlipFillMode: IComparable
    {
        /// <summary>
        /// Constructor for derived classes.
        /// </summary>
        protected TBlipFillMode()
            :base()
        {
        }

        /// <summary>
        /// <see cref="IComparable.CompareTo"/>
        /// </summary>
        public virtual int CompareTo(object obj)
        {
            // The base holds no data, so it never decides the order. Derived classes compare their
            // own fields first and call this last.
            return 0;
        }

        /// <summary>
        /// <see cref="Object.Equals"/>
        /// </summary>
        public override bool Equals(object obj)
        {
            // The base holds no data, so any fill mode matches here. Derived classes check their own fields.
            return obj is TBlipFillMode;
        }

        /// <summary>
        /// <see cref="Object.GetHashCode"/>
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }
    }

    /// <summary>
    /// Represents an image stretched to fill an area.
    /// </summary>
    public class TBlipFillStretch: TBlipFillMode
    {
        private readonly TDrawingRelativeRect FFillRect;

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="aFillRect">A rectangle inside the image used to stretch to fill the shape.. </param>
        public TBlipFillStretch(TDrawingRelativeRect aFillRect)
            : base()
        {
            FFillRect = aFillRect;
        }

        /// <summary>
        /// A rectangle inside the image used to stretch to fill the shape.
        /// </summary>
        public TDrawingRelativeRect FillRect { get { return FFillRect; } }

        /// <summary>
        /// <see cref="Object.Equals"/>
        /// </summary>
        public override bool Equals(object obj)
        {
            if (base.Equals(obj) == false) return false;

            TBlipFillStretch p = obj as TBlipFillStretch;
            if (p == null) return false;

            return FFillRect == p.FFillRect;
        }

        /// <summary>
        /// <see cref="IComparable.CompareTo"/>
        /// </summary>

        public override int CompareTo(object obj)
        {
            // A non-stretch mode, or null, sorts before this one, so stretch and tile modes never
            // compare as 0 with each other.
            TBlipFillStretch p = obj as TBlipFillStretch;
            if (p == null) return 1;

            // Uses the property of the other instance, which returns the same field it would read
            // directly.
            int ret = FFillRect.CompareTo(p.FillRect);
            if (ret != 0) return ret;


            return base.CompareTo(obj);
        }

        /// <summary>
        /// <see cref="Object.GetHashCode"/>
        /// </summary>
        public override int GetHashCode()
        {
            // Combines the base hash so it matches the fields that Equals and CompareTo use.
            return HashCoder.GetHash(base.GetHashCode(), FFillRect.GetHashCode());
        }
    }

    /// <summary>
    /// Represents an image that tiles an area and is tranformed by the settings
    /// provided.
    /// </summary>
    public class TBlipFillTile: TBlipFillMode
    {
        private readonly TDrawingRectAlign FAlign;
        private readonly TFlipMode FFlip;
        private readonly TDrawingCoordinate FTx;
        private readonly TDrawingCoordinate FTy;
        private readonly double FScaleX;
        private readonly double FScaleY;

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="aAlign">Specifies where to align the source rectangle to the destination rectangle.</param>
        /// <param name="aFlip">Specifies if the source rectangle should be flipped as it is tiled within the destination rectangle.</param>
        /// <param name="aTx">Horizontal offset of origin of destination rectangle, in inches.</param>
        /// <param name="aTy">Vertical offset of origin of destination rectangle, in inches.</param>
        /// <param name="aScaleX">Specifies the amount to horizontally scale the source rectangle.</param>
        /// <param name="aScaleY">Specifies the amount to vertically scale the source rectangle.</param>
        public TBlipFillTile(TDrawingRectAlign aAlign, TFlipMode aFlip, TDrawingCoordinate aTx, TDrawingCoordinate aTy, double aScaleX, double aScaleY)
            : base()
        {
            FAlign = aAlign;
            FFlip = aFlip;
            FTx = aTx;
            FTy = aTy;
            FScaleX = aScaleX;
            FScaleY = aScaleY;
        }

        /// <summary>
        /// Specifies where to align the source rectangle to the destination rectangle.
        /// </summary>
        public TDrawingRectAlign Align { get { return FAlign; } }

        /// <summary>
        /// Specifies if the source rectangle should be flipped as it is tiled within the destination rectangle.
        /// </summary>
        public TFlipMode Flip { get { return FFlip; } }

        /// <summary>
        /// Horizontal offset of origin of destination rectangle, in inches.
        /// </summary>
        public TDrawingCoordinate Tx { get { return FTx; } }

        /// <summary>
        /// Vertical offset of origin of destination rectangle, in inches.
        /// </summary>
        public TDrawingCoordinate Ty { get { return FTy; } }

        /// <summary>
        /// Specifies the amount to horizontally scale the source rectangle.
        /// </summary>
        public double ScaleX { get { return FScaleX; } }

        /// <summary>
        /// Specifies the amount to vertically scale the source rectangle.
        /// </summary>
        public double ScaleY { get { return FScaleY; } }

        /// <summary>
        /// <see cref="Object.Equals"/>
        /// </summary>
        public override bool Equals(object obj)
        {
            if (base.Equals(obj) == false) return false;

            TBlipFillTile p = obj as TBlipFillTile;
            if (p == null) return false;

            // Scales are compared with exact double equality, so values that differ only by
            // rounding count as different.
            return (FAlign == p.FAlign && FFlip == p.FFlip && FTx == p.FTx && FTy == p.FTy && FScaleX == p.FScaleX && FScaleY == p.FScaleY);
        }

        /// <summary>
        /// <see cref="IComparable.CompareTo"/>
        /// </summary>
        public override int CompareTo(object obj)
        {
            TBlipFillTile p = obj as TBlipFillTile;
            if (p == null) return 1;
            
            // The fields are compared in the order they are declared: alignment, flip, the two
            // offsets, then the two scales. Reordering these lines changes how lists are sorted.
            int ret = FAlign.CompareTo(p.FAlign);
            if (ret != 0) return ret;

            ret = FFlip.CompareTo(p.FFlip);
            if (ret != 0) return ret;

            ret = FTx.CompareTo(p.FTx);
            if (ret != 0) return ret;

            ret = FTy.CompareTo(p.FTy);
            if (ret != 0) return ret;

            ret = FScaleX.CompareTo(p.FScaleX);
            if (ret != 0) return ret;

            ret = FScaleY.CompareTo(p.FScaleY);
            if (ret != 0) return ret;

            return base.CompareTo(obj);
        }

        /// <summary>
        /// <see cref="Object.GetHashCode"/>
        /// </summary>
        public override int GetHashCode()
        {
            // The enums are cast to int so they feed the same integer hash combiner as the other
            // fields.
            return HashCoder.GetHash(base.GetHashCode(), (int)FAlign, (int)FFlip, FTx.GetHashCode(), FTy.GetHashCode(), FScaleX.GetHashCode(), FScaleY.GetHashCode());
        }
    }

    /// <summary>
    /// Represents an image fill for a shape.
    /// </summary>
    public class TBlipFill: TFillStyle
    {
        private readonly int FDpi;
        private readonly bool FRotateWithShape;
        private readonly TBlip FBlip;
        private readonly TDrawingRelativeRect? FSourceRect;
        private readonly TBlipFillMode FFillMode;

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="aDpi">Resolution to use for image if no image resolution in picture, in pixels/inch.</param>
        /// <param name="aRotateWithShape">If true the image shape is rotated with the shape, if false the image is not rotated with the shape.</param>
        /// <param name="aBlip">Represents the image.</param>
        /// <param name="aSourceRect">A rectangle inside the image used to crop it before filling the shape. Can be null.</param>
        /// <param name="aFillMode">Specifies how the image fills the shape.</param>
        public TBlipFill(int aDpi, bool aRotateWithShape, TBlip aBlip, TDrawingRelativeRect? aSourceRect, TBlipFillMode aFillMode)
            : base(TFillStyleType.BlipFill)
        {
            FDpi = aDpi;
            FRotateWithShape = aRotateWithShape;
            // The blip is cloned, so this fill owns its own image and later changes to the
            // caller's TBlip cannot reach it. A null blip stays null.
            if (aBlip != null) FBlip = aBlip.Clone(); else FBlip = null;
            FSourceRect = aSourceRect;
            // The fill mode is stored by reference, without a copy.
            FFillMode = aFillMode;
        }

        /// <summary>
        /// Resolution to use for image if no image resolution in picture, in pixels/inch.
        /// </summary>
        public int Dpi {get {return FDpi;}}

        /// <summary>
        /// If true the image shape is rotated with the shape, if false the image is not rotated with the shape.
        /// </summary>
        public bool RotateWithShape {get {return FRotateWithShape;}}

        /// <summary>
        /// Represents the image.
        /// </summary>
        public TBlip Blip {get {return FBlip;}}

        /// <summary>
        /// A rectangle inside the image used to crop it before filling the shape. Can be null.
        /// </summary>
        public TDrawingRelativeRect? SourceRect {get {return FSourceRect;}}

        /// <summary>
        /// Specifies how the image fills the shape.
        /// </summary>
        public TBlipFillMode FillMode {get {return FFillMode;}}

        /// <summary>
        /// <see cref="IComparable.CompareTo"/>
        /// </summary>
        public override int CompareTo(object obj)
        {
            TBlipFill p = obj as TBlipFill;
            if (p == null) return 1;

            int ret = FDpi.CompareTo(p.FDpi);
            if (ret != 0) return ret;

            ret = FRotateWithShape.CompareTo(p.FRotateWithShape);
            if (ret != 0) return ret;

            // CompareObjects is used because the blip may be null.
            ret = FlxUtils.CompareObjects(FBlip, p.FBlip);
            if (ret != 0) return ret;

            // A missing source rectangle sorts before any rectangle. Two missing rectangles are
            // equal and comparison goes on to the fill mode.
            if (FSourceRect == null) { if (p.FSourceRect != null) return -1; }
            else
            {
                if (p.FSourceRect == null) return 1;
                ret = FSourceRect.Value.CompareTo(p.FSourceRect.Value);
                if (ret != 0) return ret;
            }

            // CompareObjects handles a null fill mode. The fill mode's own CompareTo gives 1 for a
            // mode of a different kind.
            ret = FlxUtils.CompareObjects(FFillMode, p.FFillMode);
            if (ret != 0) return ret;

            return base.CompareTo(obj);
        }


        /// <summary>
        /// <see cref="Object.GetHashCode"/>
        /// </summary>
        public override int GetHashCode()
        {
            // The nullable source rectangle and the possibly null blip and fill mode go to the
            // object-based hash combiner, which takes nulls.
            return HashCoder.GetHashObj(base.GetHashCode(), FDpi, FRotateWithShape, FBlip, FSourceRect, FFillMode);
        }

    }
    /// <summary>
    /// Represents a patterned fill for the shape.
    /// </summary>
    public class TPatternFill: TFillStyle
    {
        private readonly TDrawingColor FFgColor;
        private readonly TDrawingColor FBgColor;
        private readonly TDrawingPattern FPattern;

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="aFgColor">The foreground color of the pattern.</param>
        /// <param name="aBgColor">The background color of the pattern.</param>
        /// <param name="aPattern">The pattern used.</param>
        public TPatternFill(TDrawingColor aFgColor, TDrawingColor aBgColor, TDrawingPattern aPattern)
            :base(TFillStyleType.PatternFill)
        {
            FFgColor = aFgColor;
            FBgColor = aBgColor;
            FPattern = aPattern;
        }

        /// <summary>
        /// The foreground color of the pattern.
        /// </summary>
        public TDrawingColor FgColor { get { return FFgColor; } }

        /// <summary>
        /// The background color of the pattern.
        /// </summary>
        public TDrawingColor BgColor { get { return FBgColor; } }

        /// <summary>
        /// The pattern used.
        /// </summary>
        public TDrawingPattern Pattern { get { return FPattern; } }

        /// <summary>
        /// Returns a new fill with the placeholder color in both the foreground and the background
        /// replaced by basicColor. The pattern is kept, and this instance is not changed.
        /// </summary>
        internal override TFillStyle ReplacePhClr(TDrawingColor basicColor)
        {
            return new TPatternFill(FFgColor.ReplacePhClr(basicColor), FBgColor.ReplacePhClr(basicColor), FPattern);
        }

        /// <summary>
        /// <see cref="Object.Equals"/> 
        /// </summary>
        public override bool Equals(object obj)
        {
            if (base.Equals(obj) == false) return false;

            TPatternFill p = obj as TPatternFill;
            if (p == null) return false;

            // Colors are compared with ==, so equality follows TDrawingColor's operator, not
            // reference identity.
            return (FFgColor == p.FFgColor && FBgColor == p.FBgColor && FPattern == p.FPattern);
        }


        /// <summary>
        /// <see cref="IComparable.CompareTo"/>
        /// </summary>
        public override int CompareTo(object obj)
        {
            TPatternFill p = obj as TPatternFill;
            if (p == null) return 1;

            // Orders by foreground color, then background color, then pattern, and defers to the
            // base last.
            int ret = FFgColor.CompareTo(p.FFgColor);
            if (ret != 0) return ret;

            ret = FBgColor.CompareTo(p.FBgColor);
            if (ret != 0) return ret;

            ret = FPattern.CompareTo(p.FPattern);
            if (ret != 0) return ret;

            return base.CompareTo(obj);
        }


        /// <summary>
        /// <see cref="Object.GetHashCode"/>
        /// </summary>
        public override int GetHashCode()
        {
            return HashCoder.GetHash(base.GetHashCode(), FFgColor.GetHashCode(), FBgColor.GetHashCode(), FPattern.GetHashCode());
        }
    }

    /// <summary>
    /// Indicates that the fill for shapes should follow that of the group that the shape belongs to.
    /// Meaningless outside a group.
    /// </summary>
    public class TGroupFill: TFillStyle
    {
        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        public TGroupFill():base(TFillStyleType.GroupFill)
        {
        }

        /// <summary>
        /// <see cref="Object.Equals"/>
        /// </summary>
        public override bool Equals(object obj)
        {
            // A group fill holds no data, so any two that pass the base check and the type check
            // are equal.
            if (base.Equals(obj) == false) return false;

            TGroupFill p = obj as TGroupFill;
            if (p == null) return false;

            return true;
        }

        /// <summary>
        /// <see cref="IComparable.CompareTo"/>
        /// </summary>
        public override int CompareTo(object obj)
        {
            // Any non-group fill sorts before a group fill. Between two group fills, the base
            // comparison decides.
            TGroupFill p = obj as TGroupFill;
            if (p == null) return 1;

            return base.CompareTo(obj);
        }

        /// <summary>
        /// <see cref="Object.GetHashCode"/>
        /// </summary>
        public override int GetHashCode()
        {
            // With no fields of its own, the base hash alone is consistent with Equals.
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Stores a list of line styles.
    /// </summary>	
    public class TLineStyleList
    {
        private readonly List<TLineStyle> FLineCollection;
        /// <summary>
        /// Creates a new instance of this class
        /// </summary>
        public TLineStyleList()
        {
            FLineCollection = new List<TLineStyle>();
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        public TLineStyleList Clone()
        {
            // Deep copy: each style is cloned in its own slot and null slots stay null, so indices
            // keep matching TFormattingType values.
            TLineStyleList ret = new TLineStyleList();

            for (int i = 0; i < FLineCollection.Count; i++)
            {
                if (FLineCollection[i] == null) ret.FLineCollection.Add(null);
                else ret.FLineCollection.Add(FLineCollection[i].Clone());
            }

            return ret;
        }

        /// <summary>
        /// Returns the fill corresponding to the given index, using the given color.
        /// </summary>
        [Owner]
        public TFillStyle GetRealFillStyle(TFormattingType index, TDrawingColor basicColor)
        {
            // The formatting type is used directly as the list index. It must be below Count and
            // its slot must hold a style, or the call throws. The result is a new fill, and the
            // stored style is not changed.
            return FLineCollection[(int)index].ReplacePhClr(basicColor);
        }


        /// <summary>
        /// Number of elements on the list.
        /// </summary>
        public int Count { get { return FLineCollection.Count; } }

        /// <summary>
        /// Adds an item to the theme list.
        /// </summary>
        public void Add(TLineStyle aLineStyle)
        {
            FLineCollection.Add(aLineStyle);
        }

        /// <summary>
        /// Gets or sets a theme list item.
        /// </summary>
        public TLineStyle this[TFormattingType index]
        {
            get
            {
                // The indexer cannot grow the list. Setting an index at or beyond Count throws, so
                // slots must first be filled with Add.
                return FLineCollection[(int)index];
            }
            set
            {
                FLineCollection[(int)index] = value;
            }
        }

        /// <summary>
        /// Built-in outline styles by position. Widths are in EMU, at 12700 per point: 9525 is 0.75
        /// pt, 25400 is 2 pt and 38100 is 3 pt. Every index from 3 up gives a 0.75 pt line with no
        /// fill.
        /// </summary>
        internal static TLineStyle GetDefaultLineStyle(int i)
        {
            switch (i)
            {
                case 0:
                    // The placeholder color is later swapped for the real color through
                    // ReplacePhClr.
                    TDrawingColor phClr = TDrawingColor.FromTheme(TThemeColor.PhClr);
                    TColorTransform[] transforms = new TColorTransform[2];
                    // Shade 0.95 darkens the placeholder color slightly, and SatMod 1.05 raises
                    // its saturation by 5%.
                    transforms[0] = new TColorTransform(TColorTransformType.Shade, 0.95);
                    transforms[1] = new TColorTransform(TColorTransformType.SatMod, 1.05);
                    TFillStyle fill = new TSolidFill(TDrawingColor.AddTransform(phClr, transforms));

                    // Join, miter limit and arrows are left null, which means unspecified.
                    return new TLineStyle(fill, 9525, TPenAlignment.Center, TLineCap.Flat, TCompoundLineType.Single, TLineDashing.Solid, null, null, null, null);

                case 1:
                    TFillStyle fill2 = new TSolidFill(TDrawingColor.FromTheme(TThemeColor.PhClr));
                    return new TLineStyle(fill2, 25400, TPenAlignment.Center, TLineCap.Flat, TCompoundLineType.Single, TLineDashing.Solid, null, null, null, null);

                case 2:
                    TFillStyle fill3 = new TSolidFill(TDrawingColor.FromTheme(TThemeColor.PhClr));
                    return new TLineStyle(fill3, 38100, TPenAlignment.Center, TLineCap.Flat, TCompoundLineType.Single, TLineDashing.Solid, null, null, null, null);
                default:
                    return new TLineStyle(new TNoFill(), 9525);
            }

        }

        /// <summary>
        /// Clears the list.
        /// </summary>
        internal void Clear()
        {
            FLineCollection.Clear();
        }
    }

    /// <summary>
    /// Represents the style for a drawn line.
    /// </summary>
    public class TLineStyle: IComparable
    {

        #region Variables
        /// <summary>
        /// Every attribute except the fill is nullable. Null means "not set", which is different
        /// from any value, and in CompareTo it sorts as its own value through CompareObjects.
        /// </summary>
        private readonly TFillStyle FFill;
        private int? FWidth;
        private TPenAlignment? FPenAlign;
        private TLineCap? FLineCap;
        private TCompoundLineType? FCompoundLineType;
        private TLineDashing? FDashing;
        private TLineJoin? FJoin;
        private double? FMiterLim;
        private TLineArrow? FHeadArrow;
        private TLineArrow? FTailArrow;
        /// <summary>
        /// The extra strings are never null when the public constructor is used, because it sets an
        /// empty array. The internal constructor stores the given array as it is, without a copy.
        /// </summary>
        internal readonly string[] FExtra;

        /// <summary>
        /// The default line width in EMU units.
        /// </summary>
        public const int DefaultWidth = 9525;
        #endregion


        /// <summary>
        /// Not documented yet.
        /// </summary>
        public TLineStyle(TFillStyle aFill)
            :this(aFill, null, null, null, null, null, null, null, null, null, null)
        {}

        /// <summary>
        /// Not documented yet.
        /// </summary>
        public TLineStyle(TFillStyle aFill, int? aWidth)
            : this(aFill, aWidth, null, null, null, null, null, null, null, null)
        { }

        /// <summary>
        /// Not documented yet.
        /// </summary>
        public TLineStyle(TDrawingColor aColor, int? aWidth)
            : this(new TSolidFill(aColor), aWidth, null, null, null, null, null, null, null, null)
        { }

        /// <summary>
        /// Not documented yet.
        /// </summary>
        public TLineStyle(TFillStyle aFill, int? aWidth, TPenAlignment? aPenAlign, TLineCap? aLineCap, 
            TCompoundLineType? aCompoundLineType, TLineDashing? aDashing, TLineJoin? aJoin, double? aMiterLim, TLineArrow? aHeadArrow, TLineArrow? aTailArrow)
        {
            FFill = aFill;
            FWidth = aWidth;
            FPenAlign = aPenAlign;
            FLineCap = aLineCap;
            FCompoundLineType = aCompoundLineType;
            FDashing = aDashing;
            FJoin = aJoin;
            FMiterLim = aMiterLim;
            FHeadArrow = aHeadArrow;
            FTailArrow = aTailArrow;
            // Set here so the public constructors never leave it null. The internal constructor
            // then overwrites it.
            FExtra = ArrayHelper.Empty<string>();
        }

        internal TLineStyle(TFillStyle aFill, int? aWidth, TPenAlignment? aPenAlign, TLineCap? aLineCap,
            TCompoundLineType? aCompoundLineType, TLineDashing? aDashing, TLineJoin? aJoin, double? aMiterLim, TLineArrow? aHeadArrow, TLineArrow? aTailArrow,
            string[] aExtra)
            :this(aFill, aWidth, aPenAlign, aLineCap, aCompoundLineType, aDashing, aJoin, aMiterLim, aHeadArrow, aTailArrow)
        {
            // Runs after the chained constructor has set FExtra to an empty array, and replaces
            // that array with the one passed in.
            FExtra = aExtra;
        }


        /// <summary>
        /// Not documented yet.
        /// </summary>
        public TFillStyle Fill { get { return FFill; } }

        /// <summary>
        /// Not documented yet.
        /// </summary>
        public int? Width { get { return FWidth; } }

        /// <summary>
        /// Not documented yet.
        /// </summary>
        public TPenAlignment? PenAlign { get { return FPenAlign; } }

        /// <summary>
        /// Not documented yet.
        /// </summary>
        public TLineCap? LineCap { get { return FLineCap; } }

        /// <summary>
        /// Not documented yet.
        /// </summary>
        public TCompoundLineType? CompoundLineType { get { return FCompoundLineType; } }

        /// <summary>
        /// Not documented yet.
        /// </summary>
        public TLineDashing? Dashing { get { return FDashing; } }

        /// <summary>
        /// Not documented yet.
        /// </summary>
        public TLineJoin? Join { get { return FJoin; } }

        /// <summary>
        /// Not documented yet.
        /// </summary>
        public double? MiterLim { get { return FMiterLim; } }

        /// <summary>
        /// Not documented yet.
        /// </summary>
        public TLineArrow? HeadArrow { get { return FHeadArrow; } }

        /// <summary>
        /// Not documented yet.
        /// </summary>
        public TLineArrow? TailArrow { get { return FTailArrow; } }


        /// <summary>
        /// Creates a copy of this class
        /// </summary>
        public virtual TLineStyle Clone()
        {
            // Shallow copy: the copy shares the same fill object and the same extra-strings array
            // with the original.
            return (TLineStyle)MemberwiseClone();
        }


        /// <summary>
        /// Not documented yet.
        /// </summary>
        public override int GetHashCode()
        {
            // FExtra is not part of the hash, but CompareTo does use it. Styles that differ only
            // in extra strings hash the same and still compare as different, which is allowed.
            return HashCoder.GetHashObj(FWidth, FPenAlign, FLineCap, FCompoundLineType, FDashing, FJoin, FMiterLim, FHeadArrow, FTailArrow, FFill);
        }

        [Owner]
        internal TFillStyle ReplacePhClr(TDrawingColor basicColor)
        {
            // A line with no fill gives null and not a fill.
            if (FFill == null) return null;
            return FFill.ReplacePhClr(basicColor);
        }

        #region IComparable Members

        /// <summary>
        /// Not documented yet.
        /// </summary>
        public int CompareTo(object obj)
        {
            TLineStyle p = obj as TLineStyle;
            if (p == null) return 1;


            // Nullable values are compared with CompareObjects so that unset values are ordered
            // consistently. The fill and then the extra strings are compared last.
            int ret = FlxUtils.CompareObjects(FWidth, p.FWidth);
            if (ret != 0) return ret;

            ret = FlxUtils.CompareObjects(FPenAlign, p.FPenAlign);
            if (ret != 0) return ret;

            ret = FlxUtils.CompareObjects(FLineCap, p.FLineCap);
            if (ret != 0) return ret;

            ret = FlxUtils.CompareObjects(FCompoundLineType, p.FCompoundLineType);
            if (ret != 0) return ret;

            ret = FlxUtils.CompareObjects(FDashing, p.FDashing);
            if (ret != 0) return ret;

            ret = FlxUtils.CompareObjects(FJoin, p.FJoin);
            if (ret != 0) return ret;

            ret = FlxUtils.CompareObjects(FMiterLim, p.FMiterLim);
            if (ret != 0) return ret;

            ret = FlxUtils.CompareObjects(HeadArrow, p.HeadArrow);
            if (ret != 0) return ret;

            ret = FlxUtils.CompareObjects(TailArrow, p.TailArrow);
            if (ret != 0) return ret;

            ret = FlxUtils.CompareObjects(FFill, p.FFill);
            if (ret != 0) return ret;

            ret = FlxUtils.CompareArray(FExtra, p.FExtra);
            if (ret != 0) return ret;
            
            return 0;
        }
        #endregion
    }

    /// <summary>
    /// Represents the base class for an effect of a shape.
    /// </summary>
    public class TDrawingEffect
    {
        /// <summary>
        /// Holds no data. Derived effects define their own comparison and hashing.
        /// </summary>
        public TDrawingEffect()
        {
        }
    }

    /// <summary>
    /// Specifies that a Gaussian blur shall be applied to the parent object.
    /// </summary>
    public class TBlurEffect: TDrawingEffect, IComparable, IComparable<TBlurEffect>
    {
        private readonly long FRadius;
        private readonly bool FGrow;

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="aRadius">Specifies the standard derivation in EMUs of the Gaussian bell curve used to apply the effect.</param>
        /// <param name="aGrow">If true, the blurring effect applied shall continue past the boundaries of the parent object in which to allow the effect to continue.</param>
        public TBlurEffect(long aRadius, bool aGrow)
            : base()
        {
            FRadius = aRadius;
            FGrow = aGrow;
        }

        /// <summary>
        /// Specifies the standard derivation in EMUs of the Gaussian bell curve used to apply the effect.
        /// </summary>
        public long Radius { get { return FRadius; } }

        /// <summary>
        /// If true, the blurring effect applied shall continue past the boundaries of the parent object in which to allow the effect to continue.
        /// </summary>
        public bool Grow { get { return FGrow; } }


        /// <summary>
        /// Creates a copy of this class.
        /// </summary>
        public TBlurEffect Clone()
        {
            return new TBlurEffect(Radius, Grow);
        }

        /// <summary>See Overloads. Compares the current instance with another object of the same type.</summary>
        /// <param name="obj">An object to compare with this instance.</param>
        /// <returns>A 32-bit signed integer that indicates the relative order of the objects being compared.
        /// The return value has the following meanings:
        ///        Value
        ///        Meaning
        ///        Less than zero
        ///        This instance precedes <paramref name="obj" /> in the sort order.
        ///        Zero
        ///        This instance occurs in the same position in the sort order as <paramref name="obj" />.
        ///        Greater than zero
        ///        This instance follows <paramref name="obj" /> in the sort order.</returns>
        public int CompareTo(object other)
        {
            // A non-blur object becomes null here, so it sorts before this effect and Equals
            // returns false for it.
            return CompareTo(other as TBlurEffect);
        }

        /// <summary> Compares the current instance with another object of the same type.</summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>A 32-bit signed integer that indicates the relative order of the objects being compared.
        /// The return value has the following meanings:
        ///        Value
        ///        Meaning
        ///        Less than zero
        ///        This instance precedes <paramref name="other" /> in the sort order.
        ///        Zero
        ///        This instance occurs in the same position in the sort order as <paramref name="other" />.
        ///        Greater than zero
        ///        This instance follows <paramref name="other" /> in the sort order.</returns>
        public int CompareTo(TBlurEffect other)
        {
            // The same reference is checked first, so comparing an effect with itself returns 0
            // without reading any fields.
            if (ReferenceEquals (this, other)) return 0;
            if (other == null) return 1;

            // Orders by radius first, then by grow, where false sorts before true.
            var ret = Radius.CompareTo(other.Radius);
            if (ret != 0) return ret;

            ret = Grow.CompareTo(other.Grow);
            if (ret != 0) return ret;
            
            return 0;
        }

        /// <summary>
        /// Determines whether this instance and another specified object have the same value.
        /// </summary>
        /// <param name="other">The object to compare to this instance.</param>
        /// <returns>true if other is a TBlurEffect object and its value is the same as this instance; otherwise, false. If other is null, the method returns false.</returns>
        protected bool Equals(TBlurEffect other)
        {
            return CompareTo(other) == 0;
        }

        /// <summary>
        /// Determines whether this instance and another specified object have the same value.
        /// </summary>
        /// <param name="other">An object to compare to this instance.</param>
        /// <returns>true if obj is an instance of TBlurEffect and equals the value of this instance; otherwise, false. If obj is null, the method returns false.</returns>
        public override bool Equals(object other)
        {
            // Equality is defined as a comparison result of 0, so it always agrees with CompareTo.
            return CompareTo(other) == 0;
        }

        /// <summary>See System.Object.GetHashCode.</summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // Uses the same two fields as CompareTo, so equal effects hash the same.
            return HashCoder.GetHash(Radius.GetHashCode(), Grow.GetHashCode());
        }
    }

    /// <summary>
    /// Specifies that the parent shape shall have a fill overlayed on top of it.
    /// </summary>
    public class TFillOverlayEffect: TDrawingEffect, IComparable, IComparable<TFillOverlayEffect>
    {
        private readonly TFillStyle FFill;
        private readonly TOverlayBlendMode FBlend;

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="aFill">Specifies the fill style to overlaid with the parent object.</param>
        /// <param name="aBlend">Specifies the mode that is to be used when overlaying the fill on top of the parent shape.</param>
        public TFillOverlayEffect(TFillStyle aFill, TOverlayBlendMode aBlend)
            : base()
        {
            // The fill is stored by reference. Clone is the method that makes an independent copy.
            FFill = aFill;
            FBlend = aBlend;
        }

        /// <summary>
        /// Specifies the fill style to overlaid with the parent object.
        /// </summary>
        public TFillStyle Fill { get { return FFill; } }

        /// <summary>
        /// Specifies the mode that is to be used when overlaying the fill on top of the parent shape
        /// </summary>
        public TOverlayBlendMode Blend { get { return FBlend; } }

        /// <summary>
        /// Creates a copy of this class.
        /// </summary>
        public TFillOverlayEffect Clone()
        {
            // Deep copy of the fill. A null fill stays null.
            TFillStyle aFill = Fill == null ? null : Fill.Clone();
            return new TFillOverlayEffect(aFill, Blend);
        }

        /// <summary>See Overloads. Compares the current instance with another object of the same type.</summary>
        /// <param name="obj">An object to compare with this instance.</param>
        /// <returns>A 32-bit signed integer that indicates the relative order of the objects being compared.
        /// The return value has the following meanings:
        ///        Value
        ///        Meaning
        ///        Less than zero
        ///        This instance precedes <paramref name="obj" /> in the sort order.
        ///        Zero
        ///        This instance occurs in the same position in the sort order as <paramref name="obj" />.
        ///        Greater than zero
        ///        This instance follows <paramref name="obj" /> in the sort order.</returns>
        public int CompareTo(object other)
        {
            return CompareTo(other as TFillOverlayEffect);
        }

        /// <summary> Compares the current instance with another object of the same type.</summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>A 32-bit signed integer that indicates the relative order of the objects being compared.
        /// The return value has the following meanings:
        ///        Value
        ///        Meaning
        ///        Less than zero
        ///        This instance precedes <paramref name="other" /> in the sort order.
        ///        Zero
        ///        This instance occurs in the same position in the sort order as <paramref name="other" />.
        ///        Greater than zero
        ///        This instance follows <paramref name="other" /> in the sort order.</returns>
        public int CompareTo(TFillOverlayEffect other)
        {
            if (ReferenceEquals (this, other)) return 0;
            if (other == null) return 1;

            // CompareObjects allows either fill to be null.
            var ret = FlxUtils.CompareObjects(Fill, other.Fill);
            if (ret != 0) return ret;

            ret = Blend.CompareTo(other.Blend);
            if (ret != 0) return ret;
            
            return 0;
        }

        /// <summary>
        /// Determines whether this instance and another specified object have the same value.
        /// </summary>
        /// <param name="other">The object to compare to this instance.</param>
        /// <returns>true if other is a TFillOverlayEffect object and its value is the same as this instance; otherwise, false. If other is null, the method returns false.</returns>
        protected bool Equals(TFillOverlayEffect other)
        {
            return CompareTo(other) == 0;
        }

        /// <summary>
        /// Determines whether this instance and another specified object have the same value.
        /// </summary>
        /// <param name="other">An object to compare to this instance.</param>
        /// <returns>true if obj is an instance of TFillOverlayEffect and equals the value of this instance; otherwise, false. If obj is null, the method returns false.</returns>
        public override bool Equals(object other)
        {
            return CompareTo(other) == 0;
        }

        /// <summary>See System.Object.GetHashCode.</summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // A null fill hashes as 0. The blend mode is cast to int for the combiner.
            var hash = Fill == null ? 0 : Fill.GetHashCode();
            return HashCoder.GetHash(hash, (int) Blend);
        }
    }
}
