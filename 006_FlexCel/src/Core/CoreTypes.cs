using System;

using FlexCel.Core;
using System.Collections.Generic;

using System.Runtime.Serialization;

#if (WPF)
using System.Windows.Media;
#else
using System.Drawing;
#endif
 
namespace FlexCel.Core
{
    /// <summary>
    /// Specifies which cells of a range will be updated when using TFlxFormat.
    /// </summary>
    public class TFlxApplyFont : System.ICloneable
    {
        private const TFlxFontStyles AllStyles = 
			TFlxFontStyles.Bold|
			TFlxFontStyles.Italic| 
			TFlxFontStyles.StrikeOut|
			TFlxFontStyles.Superscript|
			TFlxFontStyles.Subscript|
			TFlxFontStyles.Outline|
			TFlxFontStyles.Shadow|
			TFlxFontStyles.Condense|
			TFlxFontStyles.Extend;

        #region Variables
		private bool FName;
		private bool FSize20;
		private bool FColor;
		private TFlxFontStyles FStyleEx;
		private bool FUnderline;
		private bool FFamily;
		private bool FCharSet;
		private bool FScheme;
        #endregion

        /// <summary>
        /// Creates a new object of type.
        /// </summary>
        public TFlxApplyFont()
        {
        }

        /// <summary>
        /// Determines if the font Name must be updated.
        /// </summary>
        public bool Name
        {
            get {return FName;}
            set {FName = value;}
        }


		/// <summary>
		/// Determines if the font size must be updated.
		/// </summary>
		public bool Size20
		{
            get {return FSize20;}
            set {FSize20 = value;}
		}

		/// <summary>
		/// Determines if the font Color must be updated.
		/// </summary>
		public bool Color
		{
            get {return FColor;}
            set {FColor = value;}
		}

		/// <summary>
		/// Determines if the complete font.Style must be updated.
		/// </summary>
		public bool Style
		{
            get { return GetFullStyle(); }
            set { SetFullStyle(value);}
		}

		/// <summary>
		/// The font Style that you are using. This value is only relevant when you set individual styles on the Bold, Italic, StrikeOut, SubSuperscript, Underline and Shadow properties.
		/// </summary>
		public TFlxFontStyles StyleEx
		{
			get {return FStyleEx;}
			set {FStyleEx = value;}
		}

		/// <summary>
		/// Determines if the font Underline must be updated.
		/// </summary>
		public bool Underline
		{
            get { return FUnderline; }
            set { FUnderline = value; }
		}

		/// <summary>
		/// Determines if the font family must be updated.
		/// </summary>
		public bool Family
		{
			get {return FFamily;}
			set {FFamily = value;}
		}

		/// <summary>
		/// Determines if the font character set must be updated.
		/// </summary>
		public bool CharSet
		{
			get {return FCharSet;}
			set {FCharSet = value;}
		}

		/// <summary>
		/// Determines if the font theme must be updated.
		/// </summary>
        public bool Scheme
        {
            get { return FScheme; }
            set { FScheme = value; }
        }

        /// <summary>
        /// Sets all members to value.
        /// </summary>
        public void SetAllMembers(bool Value)
        {
            FName = Value;
            FSize20 = Value;
            FColor = Value;
            SetFullStyle(Value); 
            FUnderline = Value;
            FFamily = Value;
            FCharSet = Value;
            FScheme = Value;
        }

        private void SetFullStyle(bool value)
        {
            if (value)
			{
				FStyleEx = (TFlxFontStyles)A.BPB.T(316619);
			}
			else
			{
				FStyleEx = (TFlxFontStyles)A.BPB.T(316623);
			}
        }

        private bool GetFullStyle()
        {
            return (int)FStyleEx == A.BPB.T(316627);
        }


        /// <summary>
        /// True if all members are false.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (FName || FSize20 || FColor || FStyleEx != 0 || FUnderline || FFamily || FCharSet) return A.BPB.T(316635) != 0;
                return (FScheme ? 1 : 0) == A.BPB.T(316631);
            }
        }


        private void CheckStyle(TFlxFont existingFormat, TFlxFont newFormat, TFlxFontStyles SingleStyle, ref bool Result)
        {
            bool StyleChanged = (FStyleEx & SingleStyle) == 0
                ? A.BPB.T(316763) != 0
                : ((existingFormat.Style & SingleStyle) == (newFormat.Style & SingleStyle) ? 1 : 0) == A.BPB.T(316759);
            if (StyleChanged)
            {
                Result = A.BPB.T(316767) != 0;
                if ((uint)(newFormat.Style & SingleStyle) > (uint)A.BPB.T(316771))
                    existingFormat.Style |= SingleStyle;
                else 
                    existingFormat.Style &= ~SingleStyle;
            }
        }

        #region ICloneable Members
        /// <summary>
        /// Creates a shallow copy of this object.
        /// </summary>
        /// <returns>A shallow copy of this object.</returns>
        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion

        #region Comparer
        /// <summary>
        /// Compares two Apply members as a normal object would have.
        /// </summary>
        public override bool Equals(object obj)
        {
			TFlxApplyFont other = obj as TFlxApplyFont;
			if (other == null) return A.BPB.T(316775) != 0;

			if ((FName == other.FName ? 1 : 0) == A.BPB.T(316779)) return A.BPB.T(316783) != 0;
			if ((FSize20 == other.FSize20 ? 1 : 0) == A.BPB.T(316787)) return A.BPB.T(316791) != 0;
			if ((FColor == other.FColor ? 1 : 0) == A.BPB.T(316795)) return A.BPB.T(316799) != 0;
			if ((FStyleEx == other.FStyleEx ? 1 : 0) == A.BPB.T(316803)) return A.BPB.T(316807) != 0;
			if ((FUnderline == other.FUnderline ? 1 : 0) == A.BPB.T(316811)) return A.BPB.T(316815) != 0;
			if ((FFamily == other.FFamily ? 1 : 0) == A.BPB.T(316819)) return A.BPB.T(316823) != 0;
			if ((FCharSet == other.FCharSet ? 1 : 0) == A.BPB.T(316827)) return A.BPB.T(316831) != 0;
            if ((FScheme == other.FScheme ? 1 : 0) == A.BPB.T(316835)) return A.BPB.T(316839) != 0;

			return A.BPB.T(316843) != 0;
        }

        /// <summary>
		/// A hash function for TFlxApplyFont.
        /// </summary>
        public override int GetHashCode()
        {
            object[] HashValues = new object[A.BPB.T(316847)];
            HashValues[A.BPB.T(316851)] = FName;
            HashValues[A.BPB.T(316855)] = FSize20;
            HashValues[A.BPB.T(316859)] = FColor;
            HashValues[A.BPB.T(316863)] = (int)FStyleEx;
            HashValues[A.BPB.T(316867)] = FUnderline;
            HashValues[A.BPB.T(316871)] = FFamily;
            HashValues[A.BPB.T(316875)] = FCharSet;
            HashValues[A.BPB.T(316879)] = FScheme;
            return HashCoder.GetHashObj(HashValues);
        }


        /// <summary>
        /// Returns true if this StyleEx has a mask on its members that checks the StyelEx.StrikeOut property.
        /// </summary>
        public bool HasStyleStrikeout()
        {
            return (uint)((int)StyleEx & A.BPB.T(316883)) > (uint)A.BPB.T(316887);
        }

        internal bool HasStyleBoldAndItalic()
        {
            if (((int)StyleEx & A.BPB.T(316891)) != 0) return A.BPB.T(316903) != 0;
            return (uint)((int)StyleEx & A.BPB.T(316895)) > (uint)A.BPB.T(316899);
        }

        internal bool HasStyleSubSuperscript()
        {
            if (((int)StyleEx & A.BPB.T(316907)) != 0) return A.BPB.T(316919) != 0;
            return (uint)((int)StyleEx & A.BPB.T(316911)) > (uint)A.BPB.T(316915);
        }

        #endregion 
    }

    /// <summary>
    /// Specifies which cells of a range will be updated when using TFlxFormat.
    /// </summary>
    public class TFlxApplyBorders : System.ICloneable
    {
        #region Variables
        private bool FLeft;
		private bool FRight;
		private bool FTop;
		private bool FBottom;
		private bool FDiagonal;
        private bool FDiagonalStyle;
        #endregion

        /// <summary>
		/// Creates a new instance of TFlxApplyBorders class.
        /// </summary>
        public TFlxApplyBorders()
        {

        }

        /// <summary>
        /// Creates a new instance of TFlxApplyBorders class.
        /// </summary>
        /// <param name="AllTrue">All Apply members are initialized to this value.</param>
        public TFlxApplyBorders(bool AllTrue)
        {
            FLeft = AllTrue;
            FRight = AllTrue;
            FTop = AllTrue;
            FBottom = AllTrue;
            FDiagonal = AllTrue;
            FDiagonalStyle = AllTrue;
        }

        /// <summary>
        /// Determines if the left border update must update the left borders of the cells.
        /// </summary>
        public bool Left
        {
            get {return FLeft;}
            set {FLeft = value;}
        }

        /// <summary>
        /// Determines if the right border update must update the right borders of the cells.
        /// </summary>
        public bool Right
        {
			get {return FRight;}
			set {FRight = value;}
        }

        /// <summary>
        /// Determines if the top border update must update the top borders of the cells.
        /// </summary>
        public bool Top
        {
			get {return FTop;}
			set {FTop = value;}
        }

        /// <summary>
        /// Determines if the bottom border update must update the bottom borders of the cells.
        /// </summary>
        public bool Bottom
        {
			get {return FBottom;}
			set {FBottom = value;}
        }


        /// <summary>
        /// Determines if the diagonal border update must update the diagonal borders of the cells.
        /// </summary>
        public bool Diagonal
        {
			get {return FDiagonal;}
			set {FDiagonal = value;}
        }

        /// <summary>
        /// Determines if the diagonal border update must update the diagonal border style of the cells.
        /// </summary>
        public bool DiagonalStyle
        {
			get {return FDiagonalStyle;}
			set {FDiagonalStyle = value;}
        }

        /// <summary>
        /// Sets all members to value.
        /// </summary>
        public void SetAllMembers(bool Value)
        {
           FLeft = Value;
            FRight = Value;
            FTop = Value;
            FBottom = Value;
            FDiagonal = Value;
            FDiagonalStyle = Value;
        }

        /// <summary>
        /// True if all members are false.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (FLeft || FRight || FTop || FBottom || FDiagonal) return A.BPB.T(316927) != 0;
                return (FDiagonalStyle ? 1 : 0) == A.BPB.T(316923);
            }
        }

        #region ICloneable Members
        /// <summary>
        /// Creates a shallow copy of this object.
        /// </summary>
        /// <returns>A shallow copy of this object.</returns>
        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion

        #region Comparer

        /// <summary>
        /// Compares two Apply members as a normal object would have.
        /// </summary>
        public override bool Equals(object obj)
        {
			TFlxApplyBorders other = obj as TFlxApplyBorders;
			if (other == null) return A.BPB.T(316987) != 0;

			if (!(FLeft == other.FLeft &&
                FRight == other.FRight &&
                FTop == other.FTop &&
                FBottom == other.FBottom &&
                FDiagonal == other.FDiagonal)) return A.BPB.T(316991) != 0;
			return FDiagonalStyle == other.FDiagonalStyle;
        }

        /// <summary>
		/// A hash function for TFlxApplyBorders.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCoder.GetHash(FLeft.GetHashCode(),
                FRight.GetHashCode(),
                FTop.GetHashCode(),
                FBottom.GetHashCode(),
                FDiagonal.GetHashCode(),
                FDiagonalStyle.GetHashCode());
        }
        #endregion
    }

    /// <summary>
	/// Specifies which properties of the fill and pattern will be applied when setting TFlxFormat.
    /// </summary>
    public struct TFlxApplyFillPattern
    {
        #region Variables
        private bool FPattern;
        private bool FFgColor;
        private bool FBgColor;
        private bool FGradient;
        #endregion

        /// <summary>
        /// Creates a new instance of TFlxApplyFillPattern.
        /// </summary>
        /// <param name="AllTrue">All Apply members are initialized to this value.</param>
        public TFlxApplyFillPattern(bool AllTrue)
        {
            FPattern = AllTrue;
            FFgColor = AllTrue;
            FBgColor = AllTrue;
            FGradient = AllTrue;
        }

        /// <summary>
        /// Determines if the fill pattern must be updated.
        /// </summary>
        public bool Pattern
        {
            get { return FPattern; }
            set { FPattern = value; }
        }

        /// <summary>
        /// Determines if the fill foreground color must be updated.
        /// </summary>
        public bool FgColor
        {
            get { return FFgColor; }
            set { FFgColor = value; }
        }


        /// <summary>
        /// Determines if the fill background color must be updated.
        /// </summary>
        public bool BgColor
        {
            get { return FBgColor; }
            set { FBgColor = value; }
        }

        /// <summary>
        /// Determines if the gradient must be updated.
        /// </summary>
        public bool Gradient
        {
            get { return FGradient; }
            set { FGradient = value; }
        }

        /// <summary>
        /// Sets all members to value.
        /// </summary>
        public void SetAllMembers(bool Value)
        {
            FPattern = Value;
            FFgColor = Value;
            FBgColor = Value;
            FGradient = Value;
        }

        /// <summary>
        /// True if all members are false.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (FPattern || FFgColor || FBgColor) return A.BPB.T(316999) != 0;
                return (FGradient ? 1 : 0) == A.BPB.T(316995);
            }
        }

        /// <summary>
        /// Compares two Apply members as a normal object would have.
        /// </summary>
        public override bool Equals(object obj)
        {
			if ((obj is TFlxApplyFillPattern ? 1 : 0) == A.BPB.T(317047)) return A.BPB.T(317051) != 0;
			return (TFlxApplyFillPattern)obj == this;
        }


        /// <summary>
        /// Compares if two TFlxApplyFillPattern are equal.
        /// </summary>
        public static bool operator ==(TFlxApplyFillPattern f1, TFlxApplyFillPattern f2)
        {
            if (f1.Pattern == f2.Pattern && f1.FgColor == f2.FgColor && f1.BgColor == f2.BgColor) return f1.Gradient == f2.Gradient;
            return A.BPB.T(317055) != 0;
        }

        /// <summary>
        /// Compares if two TFlxApplyFillPattern are not equal.
        /// </summary>
        public static bool operator !=(TFlxApplyFillPattern f1, TFlxApplyFillPattern f2)
        {
            return (f1 == f2 ? 1 : 0) == A.BPB.T(317059);
        }

        /// <summary>
		/// A hash function for TFlxApplyFillPattern.
        /// </summary>
        public override int GetHashCode()
        {
			return checked((Pattern ? A.BPB.T(317067) : A.BPB.T(317063)) + (FgColor ? A.BPB.T(317075) : A.BPB.T(317071)) + (BgColor ? A.BPB.T(317083) : A.BPB.T(317079)) + (Gradient ? A.BPB.T(317091) : A.BPB.T(317087)));
        }
    }
    /// <summary>
    /// Specifies a full format with information of which cells of the format will be updated.
    /// </summary>
    public struct TFlxPartialFormat
    {
        /// <summary>
        /// Format with the new values of cells technical properties.
        /// </summary>
        public readonly TFlxFormat Format;

        /// <summary>
        /// Determines which properties of the Format are new and need to be applied on the file.
        /// </summary>
        public readonly TFlxApplyFormat Apply;

        /// <summary>
        /// If set then borders that touch already existing cells will use their original borders. New borders will have aExternalBorders formats.
        /// </summary>
        public readonly bool ExternalBorders;

        /// <summary>
        /// Creates a new instance of TFlxPartialFormat.
        /// </summary>
        /// <param name="aFormat">Format with the new values of cells technical properties.</param>
        /// <param name="aApply">Determines which properties of the Format are new and need to be applied on the file.</param>
        public TFlxPartialFormat(TFlxFormat aFormat, TFlxApplyFormat aApply, bool aExternalBorders)
        {
            Format = aFormat;
            Apply = aApply;
            ExternalBorders = aExternalBorders;
        }
    }

    /// <summary>
    /// Contains information about what properties of a CellXf are linked to the style xf in formats (or composite styles).
    /// </summary>
    public class TLinkedStyle : System.ICloneable
    {
        private bool FAutomaticChoose;

        private bool FLinkedNumericFormat;
        private bool FLinkedFont;
        private bool FLinkedAlignment;
        private bool FLinkedBorder;
        private bool FLinkedFill;
        private bool FLinkedProtection;

        /// <summary>
        /// Represents the properties linked to the style xf in a CellXf.
        /// </summary>
        public TLinkedStyle()
        {
			FAutomaticChoose = A.BPB.T(317331) != 0;
			FLinkedNumericFormat = A.BPB.T(317335) != 0;
			FLinkedFont = A.BPB.T(317339) != 0;
			FLinkedAlignment = A.BPB.T(317343) != 0;
			FLinkedBorder = A.BPB.T(317347) != 0;
			FLinkedFill = A.BPB.T(317351) != 0;
			FLinkedProtection = A.BPB.T(317355) != 0;
        }

        /// <summary>
        /// If true, this class has the linked settings that match Excel and are enough to determine if a CellXf is linked to the style CellXf.
        /// </summary>
        public bool AutomaticChoose
        {
            get { return FAutomaticChoose; }
            set { FAutomaticChoose = value; }
        }

        /// <summary>
        /// True if the CellXf is linked to the style.
        /// </summary>
        public bool LinkedNumericFormat
        {
            get { return FLinkedNumericFormat; }
            set { FLinkedNumericFormat = value; }
        }

        /// <summary>
        /// True if the CellXf is linked to the style.
        /// </summary>
        public bool LinkedFont
        {
            get { return FLinkedFont; }
            set { FLinkedFont = value; }
        }

        /// <summary>
        /// True if the CellXf is linked to the style.
        /// </summary>
        public bool LinkedAlignment
        {
            get { return FLinkedAlignment; }
            set { FLinkedAlignment = value; }
        }

        /// <summary>
        /// True if the CellXf is linked to the style.
        /// </summary>
        public bool LinkedBorder
        {
            get { return FLinkedBorder; }
            set { FLinkedBorder = value; }
        }

        /// <summary>
        /// True if the CellXf is linked to the style.
        /// </summary>
        public bool LinkedFill
        {
            get { return FLinkedFill; }
            set { FLinkedFill = value; }
        }

        /// <summary>
        /// True if the CellXf is linked to the style.
        /// </summary>
        public bool LinkedProtection
        {
            get { return FLinkedProtection; }
            set { FLinkedProtection = value; }
        }


        /// <summary>
        /// Assigns all members in this class to newStyle members.
        /// </summary>
        /// <param name="newStyle"></param>
        public void Assign(TLinkedStyle newStyle)
        {
            FLinkedNumericFormat = newStyle.LinkedNumericFormat;
            FLinkedFont = newStyle.FLinkedFont;
            FLinkedAlignment = newStyle.FLinkedAlignment;
            FLinkedBorder = newStyle.FLinkedBorder;
            FLinkedFill = newStyle.FLinkedFill;
            FLinkedProtection = newStyle.LinkedProtection;
        }

        /// <summary>
        /// Returns true if the two TLinkedStyle structures share the same cell data.
        /// </summary>
        public bool SameData(TLinkedStyle otherStyle)
        {
            if (FLinkedNumericFormat == otherStyle.LinkedNumericFormat &&
                FLinkedFont == otherStyle.FLinkedFont &&
                FLinkedAlignment == otherStyle.FLinkedAlignment &&
                FLinkedBorder == otherStyle.FLinkedBorder &&
                FLinkedFill == otherStyle.FLinkedFill)
                return FLinkedProtection == otherStyle.LinkedProtection;
            return A.BPB.T(317263) != 0;
        }

        #region ICloneable Members
        /// <summary>
        /// Creates a shallow copy of this object.
        /// </summary>
        /// <returns>A shallow copy of this object.</returns>
        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion

        #region Comparer
        /// <summary>
        /// Compares two Linked Style objects.
        /// </summary>
        public override bool Equals(object obj)
        {
			TLinkedStyle other = obj as TLinkedStyle;
			if (other == null) return A.BPB.T(317267) != 0;

			if ((FAutomaticChoose == other.FAutomaticChoose ? 1 : 0) == A.BPB.T(317271)) return A.BPB.T(317275) != 0;

			if ((FLinkedNumericFormat == other.FLinkedNumericFormat ? 1 : 0) == A.BPB.T(317279)) return A.BPB.T(317283) != 0;
			if ((FLinkedFont == other.FLinkedFont ? 1 : 0) == A.BPB.T(317287)) return A.BPB.T(317291) != 0;
			if ((FLinkedAlignment == other.FLinkedAlignment ? 1 : 0) == A.BPB.T(317295)) return A.BPB.T(317299) != 0;
			if ((FLinkedBorder == other.FLinkedBorder ? 1 : 0) == A.BPB.T(317303)) return A.BPB.T(317307) != 0;
			if ((FLinkedFill == other.FLinkedFill ? 1 : 0) == A.BPB.T(317311)) return A.BPB.T(317315) != 0;
			if ((FLinkedProtection == other.FLinkedProtection ? 1 : 0) == A.BPB.T(317319)) return A.BPB.T(317323) != 0;

			return A.BPB.T(317327) != 0;
        }

        /// <summary>
		/// A hash function for TLinkedStyle.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCoder.GetHash(FAutomaticChoose.GetHashCode(),
                FLinkedNumericFormat.GetHashCode(),
                FLinkedFont.GetHashCode(),
                FLinkedAlignment.GetHashCode(),
                FLinkedBorder.GetHashCode(),
                FLinkedFill.GetHashCode(),
                FLinkedProtection.GetHashCode());
        }
        #endregion
    }

    /// <summary>
    /// Generic FlexCelException.
    /// </summary>
    [Serializable]
    public class FlexCelException : System.Exception
    {
        [NonSerialized]
        [Keep]
        private FlexCelExceptionState FState;
        #region FlexCelExceptionState
        /// <summary>
        /// Generic FlexCelException.
        /// </summary>
        [Serializable]
        [Keep]
        private struct FlexCelExceptionState : ISafeSerializationData
        {
            void ISafeSerializationData.CompleteDeserialization(object obj)
            {
                FlexCelException ex = obj as FlexCelException;
                ex.FState = this;
            }
        }
        #endregion

        /// <summary>
        /// Generic FlexCelException.
        /// </summary>
        public FlexCelException()
        {
            InitState();
        }

        /// <summary>
        /// Generic FlexCelException.
        /// </summary>
        public FlexCelException(string message) : base(message) { InitState(); }

        /// <summary>
        /// Generic FlexCelException.
        /// </summary>
        public FlexCelException(string message, System.Exception inner) : base(message, inner) { InitState(); }

        private void InitState()
        {
            SerializeObjectState += (exception, eventArgs) => eventArgs.AddSerializedState(FState);
        }
    }

    /// <summary>
	/// Specific FlexCelException describing a FlexCelCore error. The Inner exception will describe why the error ocurred.
    /// </summary>
    [Serializable]
    public class FlexCelCoreException : FlexCelException
    {
        [NonSerialized]
        [Keep]
        private FlexCelCoreExceptionState FState;
        #region FlexCelCoreExceptionState
        [Serializable]
        [Keep]
        private struct FlexCelCoreExceptionState : ISafeSerializationData
        {
            private FlxErr FErrorCode;
            public FlxErr ErrorCode { get { return FErrorCode; } set { FErrorCode = value; } }

            void ISafeSerializationData.CompleteDeserialization(object obj)
            {
                FlexCelCoreException ex = obj as FlexCelCoreException;
                ex.FState = this;
            }
        }
        #endregion

        /// <summary>
        /// Specific FlexCelException describing a FlexCelCore error. The Inner exception will describe why the error ocurred.
        /// </summary>
		public FlexCelCoreException() { InitState((FlxErr)A.BPB.T(317363)); }


        /// <summary>
        /// Specific FlexCelException describing a FlexCelCore error. The Inner exception will describe why the error ocurred.
        /// </summary>
		public FlexCelCoreException(string message) : base(message) { InitState((FlxErr)A.BPB.T(317367)); }

        /// <summary>
		/// Specific FlexCelException describing a FlexCelCore error. The Inner exception will describe why the error ocurred.
        /// </summary>
		public FlexCelCoreException(string message, FlxErr aErrorCode) : base(message) { InitState(aErrorCode); }

        /// <summary>
		/// Specific FlexCelException describing a FlexCelCore error. The Inner exception will describe why the error ocurred.
        /// </summary>
		public FlexCelCoreException(string message, System.Exception inner) : base(message, inner) { InitState((FlxErr)A.BPB.T(317371)); }

        /// <summary>
		/// Specific FlexCelException describing a FlexCelCore error. The Inner exception will describe why the error ocurred.
        /// </summary>
		public FlexCelCoreException(string message, FlxErr aErrorCode, System.Exception inner) : base(message, inner) { InitState(aErrorCode); }

        private void InitState(FlxErr aErrorCode)
        {
            FState.ErrorCode = aErrorCode;
            SerializeObjectState += (exception, eventArgs) => eventArgs.AddSerializedState(FState);
        }


        /// <summary>
        /// Returns the error code.
        /// </summary>
        public FlxErr ErrorCode
        {
            get
            {
                return FState.ErrorCode;
            }
        }
    }

    internal struct TGeneralDigits
    {
		public int FDigits;
		public int FBigDigits;

		public TGeneralDigits(int aDigits, int aBigDigits)
		{
			FDigits = aDigits;
			FBigDigits = aBigDigits;
		}

		public int Digits
		{
			get {return FDigits == A.BPB.T(317375) ? A.BPB.T(317379) : FDigits;}
		}

		public int BigDigits
		{
			get {return FBigDigits == A.BPB.T(317383) ? A.BPB.T(317387) : FBigDigits;}
		}

    }

    /// <summary>
    /// Returns a character and a position.
    /// </summary>
    public partial struct TCharAndPos
    {
        private int FPos;
        private string FChar;

        /// <summary>
        /// Position. Where 0 is the first character.
        /// </summary>
        public int Pos
        {
            get { return FPos; }
            set { FPos = value; }
        }

        /// <summary>
        /// The character.
        /// </summary>
        public string Char
        {
            get { return FChar; }
            set { FChar = value; }
        }

        /// <summary>
        /// Compares both structures.
        /// </summary>
        public override bool Equals(object obj)
        {
			if ((obj is TCharAndPos ? 1 : 0) == A.BPB.T(317391)) return A.BPB.T(317395) != 0;
			return (TCharAndPos)obj == this;
        }

        /// <summary>
        /// Compares both structures.
        /// </summary>
        public static bool operator !=(TCharAndPos o1, TCharAndPos o2)
        {
            return (o1 == o2 ? 1 : 0) == A.BPB.T(317403);
        }

        /// <summary>
		/// A hash function for TCharAndPos.
        /// </summary>
        public override int GetHashCode()
        {
            object[] HashValues = new object[A.BPB.T(317407)];
            HashValues[A.BPB.T(317411)] = FPos;
            HashValues[A.BPB.T(317415)] = FChar;
            return HashCoder.GetHashObj(HashValues);
        }

    }
}
