using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using FlexCel.Core.IndexExtenders;

namespace FlexCel.Core
{
    /// <summary>
    /// Represents a set of ShapeOptions in a shapegroup.
    /// </summary>
    public partial class TShapeOptionList: IEnumerable, ICloneable, IEnumerable<TShapeOption>
    {
        readonly Dictionary<TShapeOption, TShapeOptionValue> FList = new Dictionary<TShapeOption, TShapeOptionValue>();
        private TDrawingHyperlink DrawingHLink = null;
        private byte[] GradientStopAlpha = null;

        /// <summary>
        /// Creates a new object of TShapeOption type.
        /// </summary>
        public TShapeOptionList()
        {
        }

        /// <summary>
        /// Returns null instead of throwing when the key is absent. Every reader relies on this to
        /// fall back to its Default.
        /// </summary>
        internal TShapeOptionValue this[TShapeOption key]
        {
            get
            {
                TShapeOptionValue Res = null;
                if (FList.TryGetValue(key, out Res))
                    return Res;
                return null;
            }
        }

        /// <summary>
        /// Overwrites any existing value for the key, so duplicates never accumulate.
        /// </summary>
        internal void Add(TShapeOption key, TShapeOptionValue value)
        {
            FList[key] = value;
        }

        /// <summary>
        /// Options whose text is stored as ASCII. Reader and writer both use this list.
        /// </summary>
        internal static bool IsASCII(TShapeOption Id)
        {
            switch (Id)
            {
                case TShapeOption.wzDescription:
                case TShapeOption.pihlShape:
                case TShapeOption.hlinkTooltip:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Options whose text is stored as UTF-8. All other string options use UTF-16.
        /// </summary>
        internal static bool IsUTF8(TShapeOption Id)
        {
            switch (Id)
            {
                case TShapeOption.wzName_:
                case TShapeOption.iwzTitle:
                case TShapeOption.iwzGroupAttr:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a shape option value casted to an int64.
        /// </summary>
        /// <param name="key">Key of the shape option.</param>
        /// <param name="Default">Value to return if the option is not set.</param>
        /// <returns></returns>
        public Int64 AsLong(TShapeOption key, Int64 Default)
        {
            TShapeOptionValue value = this[key];
            // A value stored as a byte array is not a number, so it also returns Default.
            if (value == null || !value.IsNumber) return Default;
            return value.AsNumber;
        }

        internal void SetLong(TShapeOption key, Int64 value, Int64 Default)
        {
            // Storing a value equal to its default removes the entry instead, which keeps the list
            // free of redundant options. It also makes Equals treat "set to default" and "never
            // set" as the same.
            if (value == Default)
            {
                FList.Remove(key);
                return;
            }
            FList[key] = new TShapeOptionValue(value);
        }

        internal void SetString(TShapeOption key, string value)
        {
            // Null and empty strings both remove the option, so reading it back returns the
            // reader's Default, not an empty string.
            if (string.IsNullOrEmpty(value))
            {
                bool result = FList.Remove(key);
            }
            else
            {
                // The encoding is picked by key: UTF-8 and ASCII for the listed keys, UTF-16 for
                // all others. AsUnicodeString checks the same lists, so a string round-trips only
                // if both methods keep the same key sets. A terminating '\0' is always appended.
                byte[] b;
                if (IsUTF8(key))
                {
                    b = UnicodeEncoding.UTF8.GetBytes(value + '\0');
                }
                else if (IsASCII(key))
                {
                    b = EncodingHelper.ASCII.GetBytes(value + '\0');
                }
                else
                {
                    b = UnicodeEncoding.Unicode.GetBytes(value + '\0');
                }
                FList[key] = new TShapeOptionValue(b);
            }
        }

        internal void SetByteArray(TShapeOption key, byte[] value, bool IsImage)
        {
            // Null or zero-length data removes the option rather than storing an empty value.
            if (value == null || value.Length == 0)
            {
                FList.Remove(key);
                return;
            }
            FList[key] = new TShapeOptionValue(value, IsImage);
        }

        /// <summary>
        /// Returns a shape option value casted to an int32.
        /// </summary>
        /// <param name="key">Key of the shape option.</param>
        /// <param name="Default">Value to return if the option is not set.</param>
        /// <returns></returns>
        public Int64 AsSignedLong(TShapeOption key, Int64 Default)
        {
            // Truncates to the low 32 bits and sign-extends. For example, a stored 0xFFFFFFFF is
            // returned as -1.
            return (Int32)AsLong(key, Default);
        }

        /// <summary>
        /// Returns a shape option value casted to an int32.
        /// </summary>
        /// <param name="key">Key of the shape option.</param>
        /// <param name="Default">Value to return if the option is not set.</param>
        /// <returns></returns>
        public int AsInt32(TShapeOption key, int Default)
        {
            // Values outside the Int32 range are truncated to their low 32 bits and are not
            // rejected.
            return (Int32)AsLong(key, Default);
        }

        internal UInt32 AsUInt32(TShapeOption key, UInt32 Default)
        {
            // Reinterprets the low 32 bits as unsigned. A stored -1 comes back as 0xFFFFFFFF.
            return (UInt32)AsLong(key, Default);
        }

        /// <summary>
        /// Returns a shape option value in fixed point format.
        /// </summary>
        /// <param name="key">Key of the shape option.</param>
        /// <param name="Default">Value to return if the option is not set.</param>
        /// <returns></returns>
        public double As1616(TShapeOption key, double Default)
        {
            TShapeOptionValue value = this[key];
            if (value == null || !value.IsNumber) return Default;
            return Get1616(value.AsNumber);
        }

        internal static double Get1616(Int64 value)
        {
            // The high 16 bits are the signed integer part and the low 16 bits are the fraction in
            // units of 1/65536. For example, 0x00028000 gives 2 + 0x8000/0x10000 = 2.5. The cast
            // to Int16 makes a high word of 0xFFFF count as -1, so 0xFFFF8000 gives -1 + 0.5 =
            // -0.5.
            return (Int16)(value >> 16) + (value & 0xFFFF)/(double)0x10000;
        }

        internal void Set1616(TShapeOption key, double value, double Default)
        {
            // A value equal to Default is never stored, so the option is removed and later reads
            // fall back to whatever default the reader passes.
            if (value == Default)
            {
                bool b = FList.Remove(key);
                return;
            }

            // Builds the 16.16 value. The integer part goes into the high word and the fraction,
            // masked to 16 bits, into the low word.
            double d = System.Math.Floor(value);
            Int64 l = (Int64)d << 16;
            l += ((long)0xFFFF) & (long)((value - l) * 0x10000);
            FList[key] = new TShapeOptionValue(l);
        }

        /// <summary>
        /// Returns the type corresponding to a given shape option key. Useful to do a proper cast in AsBool , As1616 , etc.
        /// </summary>
        /// <param name="op"></param>
        /// <returns></returns>
        public static TShapeOptionType ShapeOptionType(TShapeOption op)
        {
            // Maps each option to its storage type. SetValue uses it to reject writes of the wrong
            // kind, and options not listed return Unknown.
            switch (op)
            {
                case TShapeOption.rotation:
                    return TShapeOptionType.FixedPoint;

                case TShapeOption.lTxid:
                case TShapeOption.dxTextLeft:
                case TShapeOption.dyTextTop:
                case TShapeOption.dxTextRight:
                case TShapeOption.dyTextBottom:
                case TShapeOption.WrapText:
                case TShapeOption.scaleText:
                case TShapeOption.anchorText:
                case TShapeOption.txflTextFlow:
                case TShapeOption.cdirFont:
                case TShapeOption.hspNext:
                case TShapeOption.txdir:
                case TShapeOption.SelectShape:
                case TShapeOption.ClickableShape:
                case TShapeOption.ShowShape:
                case TShapeOption.boolean_PheightRel:
                case TShapeOption.boolean_PWidthRel:
                case TShapeOption.LOCKAGAINSTSELECT:
                    return TShapeOptionType.SignedInt;

                case TShapeOption.posh:
                case TShapeOption.posrelh:

                case TShapeOption.posv:
                case TShapeOption.posrelv:
                case TShapeOption.pctHoriz:
                case TShapeOption.pctVert:
                case TShapeOption.sizerelh:
                case TShapeOption.sizerelv:
                    return TShapeOptionType.UnsignedInt;

                case TShapeOption.pFormula:
                case TShapeOption.pictureId:

                case TShapeOption.adjustValue:
                case TShapeOption.adjust2Value:
                case TShapeOption.adjust3Value:
                case TShapeOption.adjust4Value:
                case TShapeOption.adjust5Value:
                case TShapeOption.adjust6Value:
                case TShapeOption.adjust7Value:
                case TShapeOption.adjust8Value:
                case TShapeOption.adjust9Value:
                case TShapeOption.adjust10Value:
                case TShapeOption.xLimo:
                case TShapeOption.yLimo:
                case TShapeOption.pxWrapDistLeft:
                case TShapeOption.pyWrapDistTop:
                case TShapeOption.pxWrapDistRight:
                case TShapeOption.pyWrapDistBottom:
                case TShapeOption.scalefont:
                case TShapeOption.dxWrapDistLeft:
                case TShapeOption.dyWrapDistTop:
                case TShapeOption.dxWrapDistRight:
                case TShapeOption.dyWrapDistBottom:
                case TShapeOption.hspMax:
                case TShapeOption.hspMin:
                case TShapeOption.aFormulas:
                case TShapeOption.TextEffectAttributes:
                case TShapeOption.f3DRenderAttributesStyle:
                case TShapeOption.ShapePath:
                case TShapeOption.VertexCount:
                case TShapeOption.SegmentAttributes:
                case TShapeOption.VertexAttributes:
                case TShapeOption.GuideAttributes:
                case TShapeOption.InscribeAttributes:
                case TShapeOption.CXkConnectorAttributes:
                case TShapeOption.XLabelAttributes:
                case TShapeOption.XSubLabelAttributes:
                case TShapeOption.XDataAttributes:
                case TShapeOption.YLabelAttributes:
                case TShapeOption.YSubLabelAttributes:
                case TShapeOption.YDataAttributes:
                case TShapeOption.ZLabelAttributes:
                case TShapeOption.ZSubLabelAttributes:
                case TShapeOption.ZDataAttributes:
                case TShapeOption.TextPathFormat:
                    return TShapeOptionType.Defined;

                case TShapeOption.TextIdRotation:
                case TShapeOption.TransparencyProgression:
                    return TShapeOptionType.FixedPoint;

                case TShapeOption.wzDescription:
                case TShapeOption.wzName_:
                case TShapeOption.iwzText:
                case TShapeOption.wzLinkTarget_:
                case TShapeOption.pwrArtId:
                case TShapeOption.wzEquationWzXMLDV:
                case TShapeOption.pictureTransparent:
                case TShapeOption.pictureRecolor:
                case TShapeOption.pictureGray:
                case TShapeOption.pictureBiLevel:
                case TShapeOption.pictureActive:
                case TShapeOption.pictureId_2:
                case TShapeOption.hlinkTooltip:
                case TShapeOption.configureString:
                case TShapeOption.wzPolygonIdOffsets:
                case TShapeOption.IconName:
                case TShapeOption.wzXML:
                case TShapeOption.AlpahTreshold:
                    return TShapeOptionType.ComplexVariableLength;

                case TShapeOption.fillRectLeft:
                case TShapeOption.fillRectTop:
                case TShapeOption.fillRectRight:
                case TShapeOption.fillRectBottom:
                case TShapeOption.geoLeft:
                case TShapeOption.geoTop:
                case TShapeOption.geoRight:
                case TShapeOption.geoBottom:
                case TShapeOption.shadowColor:
                case TShapeOption.fillColor:
                case TShapeOption.fillBackColor:
                case TShapeOption.fillOpacity:
                case TShapeOption.fillBackOpacity:
                case TShapeOption.lineColor:
                case TShapeOption.lineOpacity:
                case TShapeOption.lineBackColor:
                case TShapeOption.lineWidth:
                case TShapeOption.lineMiterLimit:
                case TShapeOption.lineDashing:
                case TShapeOption.lineJoinStyle:
                case TShapeOption.lineEndCapStyle:
                case TShapeOption.shadowType:
                case TShapeOption.shadowColorOriginal:
                case TShapeOption.shadowOpacity:
                case TShapeOption.shadowOffsetX:
                case TShapeOption.shadowOffsetY:
                case TShapeOption.shadowOffsetXOriginal:
                case TShapeOption.shadowOffsetYOriginal:
                case TShapeOption.shadowSecondOffsetX:
                case TShapeOption.shadowSecondOffsetY:
                case TShapeOption.shadowScaleXToX:
                case TShapeOption.shadowScaleYToX:
                case TShapeOption.shadowScaleXToY:
                case TShapeOption.shadowScaleYToY:
                case TShapeOption.shadowPerspectiveX:
                case TShapeOption.shadowPerspectiveY:
                case TShapeOption.shadowWeight:
                case TShapeOption.shadowDepth:
                case TShapeOption.shadowAngle:
                case TShapeOption.shadowFadeDistance:
                case TShapeOption.shadowFadeAngle:
                case TShapeOption.shadowFadeDirection:
                case TShapeOption.shadowOriginX:
                case TShapeOption.shadowOriginY:
                case TShapeOption.THREE_D_StereoMode:
                case TShapeOption.THREE_D_KeyXRotationAngle:
                case TShapeOption.THREE_D_KeyYRotationAngle:
                case TShapeOption.THREE_D_KeyXRevolution:
                case TShapeOption.THREE_D_KeyXRotationDirection:
                case TShapeOption.THREE_D_KeyYRevolution:
                case TShapeOption.THREE_D_KeyYRotationDirection:
                case TShapeOption.THREE_D_FillAngle:
                case TShapeOption.THREE_D_FillFocus:
                case TShapeOption.THREE_D_FillToLeft:
                case TShapeOption.THREE_D_FillToTop:
                case TShapeOption.THREE_D_FillToRight:
                case TShapeOption.THREE_D_FillToBottom:
                case TShapeOption.THREE_D_FilltoZ:
                case TShapeOption.THREE_D_ShininessLevel:
                case TShapeOption.THREE_D_SpecularAmount:
                case TShapeOption.THREE_D_DiffuseAmount:
                case TShapeOption.THREE_D_EmissionAmount:
                case TShapeOption.THREE_D_AmbientIntensity:
                case TShapeOption.THREE_D_TextureAlphaCutoff:
                case TShapeOption.THREE_D_WarpAngle:
                case TShapeOption.THREE_D_Kedge:
                case TShapeOption.THREE_D_Skew_Amount:
                case TShapeOption.THREE_D_Perspective_Amount:
                case TShapeOption.THREE_D_Perspective:
                case TShapeOption.SHADOW_SPREAD:
                case TShapeOption.SHADOW_OFFSET_1616:
                case TShapeOption.LINE_WIDTH_FLOAT:
                case TShapeOption.SDA_BLUR_RADIUS:
                case TShapeOption.THREE_D_PARALLAX:
                case TShapeOption.THREE_D_CHISEL_DEPTH:
                case TShapeOption.THREE_D_CHISEL_LEVEL:
                case TShapeOption.THREE_D_PRIMARY_FIXED_DISTANCE:
                case TShapeOption.THREE_D_PRIMARY_FIXED_ORIGIN_X:
                case TShapeOption.THREE_D_PRIMARY_FIXED_ORIGIN_Y:
                case TShapeOption.STROKE_DASH_OFFSET:
                case TShapeOption.THREE_D_OFFSET_DEPTH:
                case TShapeOption.fillShadeColors:
                case TShapeOption.fillOriginX:
                case TShapeOption.THREE_D_PRIMARY_FIXED_DIR_X:
                case TShapeOption.SDA_FOCUS_POSITION:
                case TShapeOption.fillOriginY:
                case TShapeOption.THREE_D_PRIMARY_FIXED_DIR_Y:
                    return TShapeOptionType.FixedPoint;

                case TShapeOption.geoleft:
                case TShapeOption.geotop:
                case TShapeOption.georight:
                case TShapeOption.geobottom:
                case TShapeOption.shadowStyleBooleanProperties:
                case TShapeOption.lineDashStyle:
                case TShapeOption.lineStartArrowhead:
                case TShapeOption.lineDeadCenter:
                case TShapeOption.lineAlignInset:
                case TShapeOption.lineArrowheadsOK:
                case TShapeOption.arrowheadsOK:
                case TShapeOption.lineEndArrowhead:
                case TShapeOption.lineStartArrowWidth:
                case TShapeOption.lineStartArrowLength:
                case TShapeOption.lineEndArrowWidth:
                case TShapeOption.lineEndArrowLength:
                case TShapeOption.shadowPriority:
                case TShapeOption.wzRelLeftTREF:
                case TShapeOption.wzRelRightTREF:
                case TShapeOption.UseShapeAnchor:
                case TShapeOption.UseRectangle:
                case TShapeOption.ThreeDObjectType:
                case TShapeOption.ThreeD:
                case TShapeOption.SHADOW_TRANSPARENCY_ORIGINALLY_SHARED:
                case TShapeOption.THREE_D_CONTOUR_COLOR:
                case TShapeOption.THREE_D_EXTRUSION_COLOR:
                case TShapeOption.THREE_D_EXTRUSION_MCREASED:
                case TShapeOption.THREE_D_EXTRUSION_USER_EXTRUSION_COLOR:
                case TShapeOption.THREE_D_METALLIC:
                case TShapeOption.THREE_D_USE_EXTRUSION_COLOR:
                case TShapeOption.THREE_D_LIGHTFACE:
                case TShapeOption.shadowObscured:
                case TShapeOption.PerspectiveOn:
                case TShapeOption.THREE_D_SKEW_ON:
                case TShapeOption.THREE_D_PRIMARY_BRIGHTNESS_SHARE:
                case TShapeOption.THREE_D_PRIMARY_USE_COLOR:
                case TShapeOption.THREE_D_PRIMARY_USE_FIXED_DISTANCE:
                case TShapeOption.THREE_D_PRIMARY_USE_FIXED_ORIGIN_X:
                case TShapeOption.THREE_D_PRIMARY_USE_FIXED_ORIGIN_Y:
                case TShapeOption.THREE_D_PRIMARY_USE_FIXED_DIR_X:
                case TShapeOption.THREE_D_PRIMARY_USE_FIXED_DIR_Y:
                case TShapeOption.THREE_D_SECONDARY_BRIGHTNESS_SHARE:
                case TShapeOption.THREE_D_SECONDARY_USE_COLOR:
                case TShapeOption.THREE_D_SECONDARY_USE_FIXED_DISTANCE:
                case TShapeOption.THREE_D_SECONDARY_USE_FIXED_ORIGIN_X:
                case TShapeOption.THREE_D_SECONDARY_USE_FIXED_ORIGIN_Y:
                case TShapeOption.THREE_D_SECONDARY_USE_FIXED_DIR_X:
                case TShapeOption.THREE_D_SECONDARY_USE_FIXED_DIR_Y:
                case TShapeOption.THREE_D_SPECULAR:
                case TShapeOption.THREE_D_CONSTRAIN_ROTATION:
                case TShapeOption.THREE_D_ROTATION_CENTER_AUTO:
                case TShapeOption.THREE_D_PARALLEL:
                case TShapeOption.THREE_D_KEYFORCELIMIT:
                case TShapeOption.THREE_D_XROTATIONLIMIT:
                case TShapeOption.THREE_D_YROTATIONLIMIT:
                case TShapeOption.THREE_D_XVIEW:
                case TShapeOption.THREE_D_YVIEW:
                case TShapeOption.THREE_D_FILLCOLORMRU:
                case TShapeOption.THREE_D_EDGECOLORMRU:
                case TShapeOption.THREE_D_CHISEL_ANGLE:
                case TShapeOption.THREE_D_SCHEMELIGHTING:
                case TShapeOption.shapeoptions3DFaceted:
                case TShapeOption.THREE_D_DoExtrusionRender:
                case TShapeOption.SHADOWOBSCUREDORIGINALL:
                case TShapeOption.THREE_D_ORTHOGRAPHIC:
                case TShapeOption.shapeoptionsF3DUsesDefaultExtrusionColor:
                case TShapeOption.SDA_COLOR:
                case TShapeOption.SDA_SOLID_DIFFUSE_COLOR:
                case TShapeOption.SDA_SPOT_COLOR:
                case TShapeOption.SDA_PATH_COLOR:
                case TShapeOption.STROKE_DASH_CAP:
                case TShapeOption.SDA_INVERTED_FILL:
                case TShapeOption.HyperlinkColor:
                case TShapeOption.MasterID:
                case TShapeOption.HyperlinkColor2:
                case TShapeOption.XRuleID:
                case TShapeOption.YRuleID:
                case TShapeOption.ZRuleID:                
                case TShapeOption.XSmartTagId:
                case TShapeOption.YSmartTagID:
                case TShapeOption.ZSmartTagID:
                case TShapeOption.fillColorExt:
                case TShapeOption.lineColorExt:
                case TShapeOption.shadowColorExt:
                case TShapeOption.PathNew:
                case TShapeOption.LockShapeType:
                case TShapeOption.THREE_D_EXTRUSION_BACKWARD:
                case TShapeOption.boolean_PheightRel_2:
                case TShapeOption.boolean_PWidthRel_2:
                case TShapeOption.hspSector:
                case TShapeOption.DEF_SHADOW_OPACITY:
                case TShapeOption.GroupAlignment:
                case TShapeOption.hspWrap:
                case TShapeOption.m_fPseudoInline:
                case TShapeOption.m_fLayoutInCell:
                case TShapeOption.shapefpisSpID:
                case TShapeOption.FillShadePreset:
                case TShapeOption.fillFocus:
                case TShapeOption.SHADOW_OFFSETX_DEFAULT:
                case TShapeOption.SHADOW_OFFSETY_DEFAULT:
                case TShapeOption.fillAngle:
                case TShapeOption.CPermissions:
                    return TShapeOptionType.UnsignedInt;

                case TShapeOption.sdataLength:
                case TShapeOption.sdata2Length:
                case TShapeOption.scriptLangId:
                    // These options carry no value of their own.
                    return TShapeOptionType.Empty;
            }
            return TShapeOptionType.Unknown;
        }

        /// <summary>
        /// Returns a shape option value casted to a boolean in the designated bit.
        /// </summary>
        /// <param name="key">Key of the shape option.</param>
        /// <param name="Default">Value to return if the option is not set.</param>
        /// <param name="PositionInSet">Precalculated position in the bit set. Use CalcBoolKey to get the KeyValue..</param>
        /// <returns></returns>
        public bool AsBool(TShapeOption key, bool Default, int PositionInSet)
        {
            TShapeOptionValue value = this[key];
            if (value == null || !value.IsNumber) return Default;
            Int64 longValue = value.AsNumber;
            // Bit 16 + PositionInSet of the stored number must be set, or the option counts as
            // unset and Default is returned. The "& 31" keeps the shift count between 0 and 31, so
            // an out-of-range PositionInSet wraps instead of shifting past the word.
            if ((longValue & (0x1 << ((0x10 + PositionInSet) & 31))) == 0) return Default; //If this bit is not set, the value is not used.

            // Reads the flag at bit PositionInSet through an unsigned mask. With
            // PositionInSet 0 the mask is 0x1; with 3 it is 0x8.
            return ((((UInt64)longValue) & (((UInt64)0x1L) << (PositionInSet & 31))) > 0);
        }

        /// <summary>
        /// Returns a shape option value casted to a boolean.
        /// </summary>
        /// <param name="key">Key of the shape option.</param>
        /// <param name="Default">Value to return if the option is not set.</param>
        /// <returns></returns>
        public bool AsBool(TShapeOption key, bool Default)
        {
            int PositionInSet;
            TShapeOption newKey = CalcBoolKey(key, out PositionInSet);
            return AsBool(newKey, Default, PositionInSet);
        }

        /// <summary>
        /// Calculates the key to use for a boolean.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="PositionInSet"></param>
        /// <returns></returns>
        public static TShapeOption CalcBoolKey(TShapeOption key, out int PositionInSet)
        {
            TShapeOption rkey = key;
            TShapeOption hKey = key;
            // The position starts at 28 and is clamped at 0 below, so it always stays inside the
            // 32-bit range that AsBool masks with.
            PositionInSet = 28;

            // Walks downward in steps of 0x8000 while the key is still a boolean option, moving
            // the bit position 4 down each step. The last boolean key reached is the one that
            // holds the bits.
            while (ShapeOptionType(rkey) == TShapeOptionType.Boolean)
            {
                hKey = rkey;
                PositionInSet -= 4;
                rkey = (TShapeOption)((int)rkey - 0x8000);
            }
            if (PositionInSet < 0)
                PositionInSet = 0;
            return hKey;
        }

        internal void SetBool(TShapeOption key, bool value)
        {
            int pos;
            TShapeOption newKey = CalcBoolKey(key, out pos);
            SetBool(newKey, value, pos);
        }

        /// <summary>
        /// Returns a shape option value casted to an Unicode string.
        /// </summary>
        /// <param name="key">Key of the shape option.</param>
        /// <param name="Default">Value to return if the option is not set.</param>
        /// <returns></returns>
        public string AsUnicodeString(TShapeOption key, string Default)
        {
            TShapeOptionValue value = this[key];
            if (value == null || !value.IsByteArray) return Default;
            string s;
            // ASCII is checked before UTF-8 here, while SetString checks UTF-8 first. This is
            // harmless only while no key is in both lists.
            if (IsASCII(key)) s = EncodingHelper.ASCII.GetString(value.AsByteArray, 0, value.AsByteArray.Length);
            else if (IsUTF8(key)) s = UnicodeEncoding.UTF8.GetString(value.AsByteArray, 0, value.AsByteArray.Length);
            else s = UnicodeEncoding.Unicode.GetString(value.AsByteArray, 0, value.AsByteArray.Length);

            // Strips every trailing '\0', including the terminator that SetString appends. An
            // all-null value therefore yields an empty string.
            int i = s.Length - 1;
            while (i >= 0 && s[i] == '\0') i--;
            return s.Substring(0, i + 1);
        }

        internal void SetDrawingHyperLink(TDrawingHyperlink hlink)
        {
            DrawingHLink = hlink;
        }

        internal void SetGradientStopAlpha(byte[] data)
        {
            // Stores its own copy, so later changes to the caller's array do not affect this list.
            if (data == null) GradientStopAlpha = null;
            else
            {
                GradientStopAlpha = new byte[data.Length];
                Array.Copy(data, 0, GradientStopAlpha, 0, data.Length);
            }
        }

        /// <summary>
        /// Returns a copy of the gradient stop alpha data.
        /// </summary>
        /// <returns></returns>
        public byte[] GetGradientStopAlpha()
        {
            // Returns a fresh copy each call. Changing the result does not alter the list.
            if (GradientStopAlpha == null) return null;
            byte[] b = new byte[GradientStopAlpha.Length];
            Array.Copy(GradientStopAlpha, 0, b, 0, GradientStopAlpha.Length);
            return b;
        }

        /// <summary>
        /// Returns a shape option value casted to a DrawingHyperlink object type.
        /// </summary>
        /// <param name="key">Key of the shape option.</param>
        /// <param name="Default">Value to return if the option is not set.</param>
        /// <returns></returns>
        public TDrawingHyperlink AsHyperLink(TShapeOption key, TDrawingHyperlink Default)
        {
            // Passes a null file, so any lookup that depends on the workbook cannot take place.
            return AsHyperLink((ExcelFile)null, key, Default);
        }

        /// <summary>
        /// Returns shape option value as a byte array (if the value corresponds to an image).
        /// </summary>
        /// <param name="key">Key of the shape option.</param>
        /// <returns></returns>
        public byte[] AsByteArray(TShapeOption key)
        {
            TShapeOptionValue value = this[key];
            if (value == null) return null;
            if (value.IsByteArray) return value.AsByteArray;
            return null;
        }

        /// <summary>
        /// Returns a shape option image in a byte array.
        /// </summary>
        /// <param name="xls">Excel file object that has the resources.</param>
        /// <param name="objectPath">The path of the object inside xlsx file. Only needed in Xls format.</param>
        /// <param name="key">Key of the option.</param>
        /// <returns>The image on the option or null if no image was found.</returns>
        public byte[] AsImage(ExcelFile xls, string objectPath, TShapeOption key)
        {
            return AsImage(xls, objectPath, key, false);
        }

        /// <summary>
        /// Returns a shape option image in a byte array. Gets the alternate image (if any), usually set to a blip not marked as primary.
        /// </summary>
        /// <param name="xls">Excel file object that has the resources.</param>
        /// <param name="objectPath">The path of the object inside xlsx file. Only needed in Xls format.</param>
        /// <param name="key">Key of the option.</param>
        /// <returns>The image on the option or null if no image was found.</returns>
        public byte[] AsImageAlternate(ExcelFile xls, string objectPath, TShapeOption key)
        {
            return AsImage(xls, objectPath, key, true);
        }

        private byte[] AsImage(ExcelFile xls, string objectPath, TShapeOption key, bool alternateImage)
        {
            TShapeOptionValue value = this[key];
            if (value == null) return null;
            // Inline image bytes are returned directly and not copied, so callers share the stored
            // array.
            if (value.IsByteArray) return value.AsByteArray;
            if (value.IsBSE)
            {
                int index = 0;
                // For a blip reference, the stored number is the image index. An index of zero or
                // less means there is no image, and the method returns null without touching xls.
                if (value.IsNumber) index = (int)value.AsNumber;
                if (index <= 0) return null;

                using (MemoryStream sr = new MemoryStream())
                {
                    // GetImageInternal needs a ref argument, but the returned type is not used
                    // here.
                    TXlsImgType ImgType = TXlsImgType.Jpeg; //Just to get a value.
                    // xls is dereferenced only on this path, so a null xls works as long as the
                    // value is inline bytes or has no valid index.
                    xls.GetImageInternal(index, objectPath, ref ImgType, sr, false, key == TShapeOption.hspSector, false, alternateImage);
                    return sr.ToArray();
                }
            }
            return null;
        }

        #region ValueIndexers
        /// <summary>
        /// Allows to set one value in the shape option. The expected type depends on the shapeoption type.
        /// It will cast the value to the expected type.
        /// The expected type can be discovered by calling ShapeOptionType.
        /// Since this indexer allows to perform an implicit cast, it may fail if the value
        /// is not in the correct range.
        /// </summary>
        /// <param name="option"></param>
        /// <param name="value"></param>
        public void SetValue(TShapeOption option, double value)
        {
            switch (ShapeOptionType(option))
            {
                case TShapeOptionType.SignedInt:
                    // Signed integers use 0 as their default, so setting 0 removes the option.
                    // Fractions are truncated toward zero by the cast.
                    SetLong(option, (Int64)value, 0);
                    break;
                case TShapeOptionType.UnsignedInt:
                    // Unsigned integers use 0xFFFF as their default, so setting 65535 removes the
                    // option instead of storing it.
                    SetLong(option, (Int64)value, 0xFFFF);
                    break;
                case TShapeOptionType.FixedPoint:
                    // Fixed-point values are compared against 65535.0 as the default. Only that
                    // exact value removes the option.
                    Set1616(option, value, 0xFFFF);
                    break;
                default:
                    // Options of any other type are rejected with an exception rather than being
                    // stored with a wrong encoding.
                    FlxMessages.ThrowException(FlxErr.ErrCantSetShapeOption, PlatformSpecific.EnumGetName<TShapeOption>(option));
                    break;
            }
        }

        /// <summary>
        /// Allows to set one value in the shape option. The expected type depends on the shapeoption type.
        /// It will cast the value to the expected type.
        /// The expected type can be discovered by calling ShapeOptionType.
        /// Since this indexer allows to perform an implicit cast, it may fail if the value
        /// is not in the correct range.
        /// </summary>
        /// <param name="option"></param>
        /// <param name="value"></param>
        public void SetValue(TShapeOption option, bool value)
        {
            switch (ShapeOptionType(option))
            {
                case TShapeOptionType.Boolean:
                    SetBool(option, value);
                    break;
                default:
                    FlxMessages.ThrowException(FlxErr.ErrCantSetShapeOption, PlatformSpecific.EnumGetName<TShapeOption>(option));
                    break;
            }
        }

        /// <summary>
        /// Allows to set one value in the shape option. The expected type depends on the shapeoption type.
        /// It will cast the value to the expected type.
        /// The expected type can be discovered by calling ShapeOptionType.
        /// Since this indexer allows to perform an implicit cast, it may fail if the value
        /// is not in the correct range.
        /// </summary>
        /// <param name="option"></param>
        /// <param name="value"></param>
        public void SetValue(TShapeOption option, TDrawingHyperlink value)
        {
            switch (ShapeOptionType(option))
            {
                case TShapeOptionType.Hyperlink:
                    SetDrawingHyperLink(value);
                    break;
                default:
                    FlxMessages.ThrowException(FlxErr.ErrCantSetShapeOption, PlatformSpecific.EnumGetName<TShapeOption>(option));
                    break;
            }
        }

        /// <summary>
        /// Allows to set one value in the shape option. The expected type depends on the shapeoption type.
        /// It will cast the value to the expected type.
        /// The expected type can be discovered by calling ShapeOptionType.
        /// Since this indexer allows to perform an implicit cast, it may fail if the value
        /// is not in the correct range.
        /// </summary>
        /// <param name="option"></param>
        /// <param name="value"></param>
        public void SetValue(TShapeOption option, string value)
        {
            switch (ShapeOptionType(option))
            {
                case TShapeOptionType.UnicodeString:
                    SetString(option, value);
                    break;
                default:
                    FlxMessages.ThrowException(FlxErr.ErrCantSetShapeOption, PlatformSpecific.EnumGetName<TShapeOption>(option));
                    break;
            }
        }

        /// <summary>
        /// Allows to set one value in the shape option. The expected type depends on the shapeoption type.
        /// It will cast the value to the expected type.
        /// The expected type can be discovered by calling ShapeOptionType.
        /// Since this indexer allows to perform an implicit cast, it may fail if the value
        /// is not in the correct range.
        /// </summary>
        /// <param name="option"></param>
        /// <param name="value"></param>
        public void SetImage(TShapeOption option, byte[] value)
        {
            switch (ShapeOptionType(option))
            {
                case TShapeOptionType.Image:
                    // The bytes are flagged as an image, unlike SetBytes.
                    SetByteArray(option, value, true);
                    break;
                default:
                    FlxMessages.ThrowException(FlxErr.ErrCantSetShapeOption, PlatformSpecific.EnumGetName<TShapeOption>(option));
                    break;
            }
        }

        /// <summary>
        /// Allows to set one value in the shape option. The expected type depends on the shapeoption type.
        /// It will cast the value to the expected type.
        /// The expected type can be discovered by calling ShapeOptionType.
        /// Since this indexer allows to perform an implicit cast, it may fail if the value
        /// is not in the correct range.
        /// </summary>
        /// <param name="option"></param>
        /// <param name="value"></param>
        public void SetBytes(TShapeOption option, byte[] value)
        {
            switch (ShapeOptionType(option))
            {
                case TShapeOptionType.Complex:
                case TShapeOptionType.ComplexVariableLength:
                case TShapeOptionType.Defined:
                    // These types all store raw bytes without a flag marking them as images. Null
                    // or empty input removes the option.
                    SetByteArray(option, value, false);
                    break;
                default:
                    FlxMessages.ThrowException(FlxErr.ErrCantSetShapeOption, PlatformSpecific.EnumGetName<TShapeOption>(option));
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Checks for equality.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            TShapeOptionList tol = obj as TShapeOptionList;
            if (tol == null) return false;
            // A quick count check. After it passes, matching every key of this list is enough to
            // prove that both lists have the same key set.
            if (FList.Count != tol.FList.Count) return false;

            foreach (TShapeOption k in FList.Keys)
            {
                TShapeOption ko = k;
                TShapeOptionValue tsov = FList[ko];
                TShapeOptionValue otsov;
                if (!tol.FList.TryGetValue(ko, out otsov)) return false;
                // Values are compared with their own Equals, so the result depends on how the
                // value type defines equality.
                if (!object.Equals(tsov, otsov)) return false;
            }

            if (!object.Equals(DrawingHLink, tol.DrawingHLink)) return false;
            // The gradient alpha data is compared by content, not by reference.
            if (!FlxUtils.CompareMem(GradientStopAlpha, tol.GradientStopAlpha)) return false;
            return true;
        }

        /// <summary>
        /// Required by compiler when Equals is overloaded.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Uses reference identity, so two lists that compare equal can still give different
            // hash codes.
            return base.GetHashCode();
        }

        /// <summary>
        /// The collection of keys.
        /// </summary>
        public IEnumerable<TShapeOption> Keys
        {
            get { return FList.Keys; }
        }

        #region IEnumerator<TShapeOption> Members

        /// <summary>
        /// Enumerating as IEnumerable&lt;TShapeOption&gt; yields only the keys. The non-generic
        /// GetEnumerator yields key/value pairs.
        /// </summary>
        IEnumerator<TShapeOption> IEnumerable<TShapeOption>.GetEnumerator()
        {
            return FList.Keys.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator to iterate through the shape options and their values.
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            // Yields KeyValuePair<TShapeOption, TShapeOptionValue> items boxed as object.
            return FList.GetEnumerator() ;
        }

        #endregion

        /// <summary>
        /// Returns a copy of this object.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The hyperlink reference is shared with the clone.
            TShapeOptionList Res = new TShapeOptionList();
            Res.DrawingHLink = DrawingHLink;
            foreach (TShapeOption k in FList.Keys)
            {
                // Each value is cloned, so editing the copy's values does not affect this list.
                Res.Add(k, FList[k].Clone());
            }

            // The alpha array is copied, not shared. A null array stays null in the clone.
            if (GradientStopAlpha != null)
            {
                Res.GradientStopAlpha = new byte[GradientStopAlpha.Length];
                Array.Copy(GradientStopAlpha, 0, Res.GradientStopAlpha, 0, GradientStopAlpha.Length);
            }
            return Res;
        }
    }
}
