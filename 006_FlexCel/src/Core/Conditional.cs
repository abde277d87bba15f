using System;
using System.Collections.Generic;
using A=FlexCel.Core.MPB;


namespace FlexCel.Core
{
	/// <summary>
	/// Represents a Condition Value for a conditional format color scale or data bar.
	/// </summary>
	public class TConditionalFormatValueObject
	{
		bool FGreaterThanOrEqual;
		TCfvoType FVoType;
		string FValue;

		/// <summary>
		/// Creates a new Conditional value.
		/// </summary>
		public TConditionalFormatValueObject() 
		{
		}

		/// <summary>
		/// Creates a new conditional value that will be used to calculate the boundaries of a color scale.
		/// </summary>
		/// <param name="aGreaterThanOrEqual">For Data Bars, this parameter is always false. For color scales, determines if the value used to compare is ">= value" or "> value.</param>
		/// <param name="aVoType">Determines how <paramref name="aValue"/> will be interpreted.</param>
		/// <param name="aValue">A value that will be used to compare. Its meaning depends on the <paramref name="aVoType"/>.</param>
		public TConditionalFormatValueObject(bool aGreaterThanOrEqual, TCfvoType aVoType, string aValue)
		{
			GreaterThanOrEqual = aGreaterThanOrEqual;
			VoType = aVoType;
			Value = aValue;
		}

		/// <summary>
		/// For Data Bars, this parameter is always false. For color scales, determines if the value used to compare is ">= value" or "> value.
		/// </summary>
		public bool GreaterThanOrEqual
		{
			get {return FGreaterThanOrEqual;}
			set {FGreaterThanOrEqual = value;}
		}

		/// <summary>
		/// Determines how <see cref="Value"/> will be interpreted. 
		/// </summary>
		public TCfvoType VoType
		{
			get {return FVoType;}
			set {FVoType = value;}
		}

		/// <summary>
		/// A value that will be used to compare. Its meaning depends on the <see cref="VoType"/>.
		/// </summary>
		public string Value
		{
			get {return FValue;}
			set {FValue = value;}
		}

		/// <summary>
		/// Returns a new instance of the record with the same values as the current one. 
		/// </summary>
		/// <returns></returns>
		public TConditionalFormatValueObject Clone()
		{
			return new TConditionalFormatValueObject(GreaterThanOrEqual, VoType, Value);
		}

		public override int GetHashCode()
		{
			// Equals is not overridden, so two separate objects with the same fields have the same
			// hash but are still not equal.
			return HashCoder.GetHashObj(FValue, FVoType, FGreaterThanOrEqual);
		}
	}
	


	/// <summary>
	/// A List of TConditionalFormatValueObject.
	/// </summary>
	public class TConditionalFormatValueList	
	{
		private readonly List<TConditionalFormatValueObject> FList = new List<TConditionalFormatValueObject>();

		/// <summary>
		/// Creates an empty list of values.
		/// </summary>
		public TConditionalFormatValueList()
		{
		}

		/// <summary>
		/// Number of values in the list.
		/// </summary>
		public int Count {get{return FList.Count;}}

		/// <summary>
		/// Returns a new TConditionalFormatValueList with the same values as the current one.
		/// This is a deep clone.
		/// </summary>
		/// <returns></returns>
		public TConditionalFormatValueList Clone()
		{
			TConditionalFormatValueList Result = new TConditionalFormatValueList();
			for (int i = A.BPB.T(286984); i < FList.Count; i += A.BPB.T(286988))
			{
				Result.Add(FList[i].Clone());
			}
			return Result;
		}

		public override bool Equals(object obj)
		{
			TConditionalFormatValueList o = obj as TConditionalFormatValueList;
			// Anything that is not a TConditionalFormatValueList, including null, is not equal.
			if (o == null) return A.BPB.T(286992) != 0;
			if (o.Count != Count) return A.BPB.T(286996) != 0;
			for (int i = A.BPB.T(287004); i < o.Count; i++)
			{
				// The items are compared field by field, so lists that only hold clones compare as equal.
				if (FList[i].GreaterThanOrEqual != o.FList[i].GreaterThanOrEqual || FList[i].VoType != o.FList[i].VoType || FList[i].Value != o.FList[i].Value) return A.BPB.T(287008) != 0;
			}
			return A.BPB.T(287020) != 0;
		}

		public override int GetHashCode()
		{
			// The hash comes from the contents of the list, so two equal lists hash the same.
			int Result = 0;
			foreach (TConditionalFormatValueObject v in FList) Result = HashCoder.GetHashObj(Result, v);
			return Result;
		}


		/// <summary>
		/// Adds a new <see cref="TConditionalFormatValueObject"/> at the end of the list.
		/// </summary>
		public void Add(TConditionalFormatValueObject cfvo)
		{
			// A null value is dropped without notice, so Count can be less than the number of
			// calls to Add.
			if (cfvo != null) FList.Add(cfvo);
		}

		/// <summary>
		/// Returns the value in the i-th position in the list.
		/// </summary>
		/// <param name="index">Index to the value to fetch.</param>
		/// <returns></returns>
		public TConditionalFormatValueObject this[int index]
		{
			get {return FList[index];}
		}

		/// <summary>
		/// Deletes all the current values, and copies the values in <paramref name="other"/> to the current object.
		/// </summary>
		/// <param name="other"></param>
		public void CopyFrom(TConditionalFormatValueList other)
		{
			// A null source leaves this list as it is and does not clear it.
			if (other == null || other.FList == null) return;
			FList.Clear();
			for (int i = A.BPB.T(287028); i < other.Count; i += A.BPB.T(287032))
			{
				// The objects themselves are shared with other, unlike in Clone, so a change to an
				// item shows in both lists.
				FList.Add(other.FList[i]);
			}
		}

		/// <summary>
		/// Deletes all the objects in this list.
		/// </summary>
		public void Clear()
		{
			FList.Clear();
		}

	}


	/// <summary>
	/// List of colors used in a Color Scale.
	/// </summary>
	public class TConditionalFormatColorList
	{
		private readonly List<TExcelColor> FList = new List<TExcelColor>();

		/// <summary>
		/// Creates an empty list of colors for a color scale.
		/// </summary>
		public TConditionalFormatColorList()
		{
		}

		/// <summary>
		/// Number of colors used in a Color Scale.
		/// </summary>
		public int Count {get{return FList.Count;}}

		/// <summary>
		/// Returns a new TConditionalFormatColorList with the same values as the current one.
		/// </summary>
		/// <returns></returns>
		public TConditionalFormatColorList Clone()
		{
			TConditionalFormatColorList Result = new TConditionalFormatColorList();
			for (int i = A.BPB.T(287036); i < FList.Count; i += A.BPB.T(287040))
			{
				Result.Add(FList[i]);
			}
			return Result;
		}

		/// <summary>
		/// Deletes all the current values, and copies the values in <paramref name="other"/> to the current object.
		/// </summary>
		/// <param name="other"></param>
		public void CopyFrom(TConditionalFormatColorList other)
		{
			// The list is cleared before the copy starts, so a null other leaves this list empty
			// and then throws.
			FList.Clear();
			for (int i = A.BPB.T(287044); i < other.FList.Count; i += A.BPB.T(287048))
			{
				Add(other[i]);
			}
		}

		public override bool Equals(object obj)
		{
			TConditionalFormatColorList o = obj as TConditionalFormatColorList;
			if (o == null) return A.BPB.T(287052) != 0;
			if (o.Count != Count) return A.BPB.T(287056) != 0;
			for (int i = A.BPB.T(287064); i < o.Count; i++)
			{
				// The colors are compared with the TExcelColor inequality operator, so the order
				// of the colors matters.
				if (FList[i] != o.FList[i]) return A.BPB.T(287068) != 0;
			}
			return A.BPB.T(287076) != 0;
		}

		public override int GetHashCode()
		{
			int Result = 0;
			foreach (TExcelColor c in FList) Result = HashCoder.GetHashObj(Result, c);
			return Result;
		}

		/// <summary>
		/// Adds a new <see cref="TExcelColor"/> at the end of the list.
		/// </summary>
		public void Add(TExcelColor color)
		{
			FList.Add(color);
		}

		/// <summary>
		/// Deletes all the colors in the list.
		/// </summary>
		public void Clear()
		{
			FList.Clear();
		}

		/// <summary>
		/// Returns the i-th color defined in the list.
		/// </summary>
		/// <param name="index">Index to the value to fetch.</param>
		public TExcelColor this[int index]
		{
			get {return FList[index]; }
		}
	}

	/// <summary>
	/// A pair of a TConditionalFormatValueList and TConditionalFormatColorList.
	/// </summary>
	public class TConditionalFormatValueAndColorList
	{
		private TConditionalFormatValueList FValues = new TConditionalFormatValueList();
		private TConditionalFormatColorList FColors = new TConditionalFormatColorList();
		
		/// <summary>
		/// Creates an empty TConditionalFormatValueAndColorList.
		/// </summary>
		public TConditionalFormatValueAndColorList()
		{
		}

		/// <summary>
		/// Returns a new TConditionalFormatValueAndColorList with the same values as the current one.
		/// This is a deep clone.
		/// </summary>
		/// <returns></returns>
		public TConditionalFormatValueAndColorList Clone()
		{
			// MemberwiseClone copies the fields; both lists are then replaced so the copy shares
			// no list with the source.
			TConditionalFormatValueAndColorList Result = (TConditionalFormatValueAndColorList)MemberwiseClone();
			Result.FValues = FValues.Clone();
			Result.FColors = FColors.Clone();
			return Result;
		}

		public override int GetHashCode()
		{
			return HashCoder.GetHash(FValues.GetHashCode(), FColors.GetHashCode());
		}

		/// <summary>
		/// A TConditionalFormatValueList with the same values as this one.
		/// </summary>
		public TConditionalFormatValueList Values {get {return FValues;}}

		/// <summary>
		/// A TConditionalFormatColorList with the same colors as this one.
		/// </summary>
		public TConditionalFormatColorList Colors {get {return FColors;}}
	}

	/// <summary>
	/// Record Format for Excel Conditional Formats. Base class for other formats.
	/// </summary>
	public abstract class TConditionalFormatDef
	{	
		/// <summary>
		/// Verifies that the record values are correct, and shows a warning if they are not. Also updates color aliases to indexed colors if needed.
		/// </summary>
		/// <returns>Error number if the conditional Format block is not valid, set to <see cref="CondFmtError.NoError"/> otherwise.</returns>
		public abstract CondFmtError CheckIsValid();


		/// <summary>
		/// Initializes a new instance of the TConditionalFormatDef class.
		/// </summary>
		protected TConditionalFormatDef() {}

		/// <summary>
		/// Creates a copy of a <see cref="TConditionalFormatDef"/>.
		/// </summary>
		/// <returns>A copy of the <see cref="TConditionalFormatDef"/>.</returns>
		public virtual TConditionalFormatDef Clone()
		{
			// The copy is shallow; subclasses that hold reference fields must override this to
			// copy them.
			return (TConditionalFormatDef)MemberwiseClone();
		}

	}

    /// <summary>
    /// Used to determine which elements the Conditional format should change.
    /// </summary>
    public struct TCondFmtApplyFill
	{							    
		/// <summary>
		///  When set, def.Fill applies to conditional formatting.
		/// </summary>
		private bool FPattern;

		/// <summary>
		/// When set, def.ForeColor applies to conditional formatting.
		/// </summary>
		private bool FFgColor;

		/// <summary>
		/// When set, def.BackColor applies to conditional formatting.
		/// </summary>
		private bool FBgColor;

		/// <summary>
		/// Creates a new <see cref="TCondFmtApplyFill"/> with all fields set to ANd value specified, by default, all is set to false.
		/// </summary>
		public TCondFmtApplyFill(bool AllTrue)
		{
			FPattern = AllTrue;
			FFgColor = AllTrue;
			FBgColor = AllTrue;
		}


		/// <summary>
		/// Creates a new <see cref="TCondFmtApplyFill"/> with the values specified.
		/// </summary>
		public TCondFmtApplyFill(bool aStyle, bool aFgColor, bool aBgColor)
        {
			FPattern = aStyle;
			FFgColor = aFgColor;
			FBgColor = aBgColor;
        }

		/// <inheritdoc />
		/// <remarks>
		/// Returns true if each field of the two <see cref="TCondFmtApplyFill"/> structs have the same value. 
		/// </remarks>
		public static bool operator ==(TCondFmtApplyFill o1, TCondFmtApplyFill o2)
		{			
			// The right side reads the FgColor property, which returns the same field as FFgColor.
			return o1.FPattern == o2.FPattern && o1.FgColor == o2.FFgColor && o1.FBgColor == o2.FBgColor;
		}

		/// <inheritdoc />
		/// <remarks>
		/// Returns true if the two <see cref="TCondFmtApplyFill"/>s don't have the same values for all its fields.
		/// </remarks>
		public static bool operator !=(TCondFmtApplyFill o1, TCondFmtApplyFill o2)
		{
			return !(o1 == o2);
		}

		/// <inheritdoc />
		/// <remarks>
		/// The <see cref="object.Equals(Object)"/> method returns true if the passed object
		/// is a <see cref="TCondFmtApplyFill"/> and has the same values in all fields as the current object.
		/// </remarks>
		public override bool Equals(object obj)
		{
			if (!(obj is TCondFmtApplyFill)) return A.BPB.T(287100) != 0;

			return (TCondFmtApplyFill)obj == this;
		}


		/// <summary>
		/// Returns a 32-bit signed integer that is the XOR result of each field value. Result may vary between different versions of FlexCel.
		/// </summary>
		/// <returns>A 32-bit signed integer hash code.</returns>
		public override int GetHashCode()
		{		
			return HashCoder.GetHashObj(FPattern, FFgColor, FBgColor);
		}

		/// <summary>
		///  When set, def.Fill applies to conditional formatting.
		/// </summary>
		public bool Pattern { get{return FPattern;} set{FPattern = value;} }



		/// <summary>
		/// When set, def.ForeColor applies to conditional formatting.
		/// </summary>
		public bool FgColor { get { return FFgColor; } set { FFgColor = value; } }

		/// <summary>
		/// When set, def.BackColor applies to conditional formatting.
		/// </summary>
		public bool BgColor { get { return FBgColor; } set { FBgColor = value; } }

		/// <summary>
		/// Returns true if all fields in the struct are set to false. Otherwise, returns false.
		/// </summary>
		public bool IsEmpty {get {return !FPattern && !FFgColor && !FBgColor;}}

    }

	/// <summary>
	/// Record with def members that need to be applied or not for CF.
	/// </summary>
	public struct TCondFmtApplyBorders
	{							    
		/// <summary>
		/// Left border flag.
		/// </summary>
		private bool FLeft;

		/// <summary>
		/// Top border flag.
		/// </summary>
		private bool FTop;

		/// <summary>
		/// Right border flag.
		/// </summary>
		private bool FRight;

		/// <summary>
		/// Bottom border flag.
		/// </summary>
		private bool FBottom;

		/// <summary>
		/// Creates a new <see cref="TCondFmtApplyBorders"/> with all fields set to the value specified, by default, all are set to false.
		/// </summary>
		public TCondFmtApplyBorders(bool AllTrue)
		{
			FLeft = AllTrue;
			FTop = AllTrue;
			FRight = AllTrue;
			FBottom = AllTrue;
		}


		/// <summary>
		/// Creates a new <see cref="TCondFmtApplyBorders"/> with the values specified.
		/// </summary>
		public TCondFmtApplyBorders(bool aLeft, bool aTop, bool aRight, bool aBottom)
        {
			FLeft = aLeft;
			FTop = aTop;
			FRight = aRight;
			FBottom = aBottom;
        }

		/// <inheritdoc />
		/// <remarks>
		/// Returns true if each field of the two <see cref="TCondFmtApplyBorders"/> structs have the same value. 
		/// </remarks>
		public static bool operator ==(TCondFmtApplyBorders o1, TCondFmtApplyBorders o2)
		{			
			// The properties and the fields hold the same values, so the mix of the two gives the
			// same result.
			return o1.Left == o2.Left && o1.Top == o2.Top && o1.Right == o2.FRight && o1.Bottom == o2.Bottom;
		}

		/// <inheritdoc />
		/// <remarks>
		/// Returns true if the two <see cref="TCondFmtApplyBorders"/>s don't have the same values for all its fields.
		/// </remarks>
		public static bool operator !=(TCondFmtApplyBorders o1, TCondFmtApplyBorders o2)
		{
			return !(o1 == o2);
		}

		/// <inheritdoc />
		/// <remarks>
		/// The <see cref="object.Equals(Object)"/> method returns true if the passed object
		/// is a <see cref="TCondFmtApplyBorders"/> and has the same values in all fields as the current object.
		/// </remarks>
		public override bool Equals(object obj)
		{
			if (!(obj is TCondFmtApplyBorders)) return A.BPB.T(287140) != 0;

			return (TCondFmtApplyBorders)obj == this;
		}

		/// <summary>
		/// Returns a 32-bit signed integer that is the XOR result of each field value. Result may vary between different versions of FlexCel.
		/// </summary>
		/// <returns>A 32-bit signed integer hash code.</returns>
		public override int GetHashCode()
		{		
			return HashCoder.GetHashObj(FLeft, FTop, FRight, FBottom);
		}

		/// <summary>
		/// Left border flag.
		/// </summary>
		public bool Left { get { return FLeft; } set { FLeft = value; } }

		/// <summary>
		/// Top border flag.
		/// </summary>
		public bool Top { get { return FTop; } set { FTop = value; } }

		/// <summary>
		/// Right border flag.
		/// </summary>
		public bool Right { get { return FRight; } set { FRight = value; } }

		/// <summary>
		/// Bottom border flag.
		/// </summary>
		public bool Bottom { get { return FBottom; } set { FBottom = value; } }

		/// <summary>
		/// Returns true if all fields in the struct are set to false. Otherwise, returns false.
		/// </summary>
		public bool IsEmpty {get {return !FLeft && !FRight && !FTop && !FBottom;}}

    }

	/// <summary>
	/// Record with border elements for conditional format.
	/// </summary>
	public partial struct TCondFmtBorders
	{
		/// <summary>
		/// Left line format.
		/// </summary>
		public TFlxOneBorder Left;

		/// <summary>
		/// Top line format.
		/// </summary>
		public TFlxOneBorder Top;

		/// <summary>
		/// Right line format.
		/// </summary>
		public TFlxOneBorder Right;

		/// <summary>
		/// Buttom line format.
		/// </summary>
		public TFlxOneBorder Bottom;

        /// <summary>
        /// Create a new <see cref="TCondFmtBorders"/> struct based on the parameters passed.
        /// </summary>
		public TCondFmtBorders(TFlxOneBorder aLeft, TFlxOneBorder aTop, TFlxOneBorder aRight, TFlxOneBorder aBottom)
        {
            Left = aLeft;
            Top = aTop;
            Right = aRight;
            Bottom = aBottom;
        }

        /// <inheritdoc />
        /// <remarks>
        /// Returns true if the two <see cref="TCondFmtBorders"/>s don't have the same values for all its fields.
        /// </remarks>
        public static bool operator !=(TCondFmtBorders o1, TCondFmtBorders o2)
        {
            return !(o1 == o2);
        }

        /// <inheritdoc />
        /// <remarks>
        /// The <see cref="object.Equals(Object)"/> method returns true if the passed object
        /// is a <see cref="TCondFmtBorders"/> and has the same values in all fields as the current object.
        /// </remarks>
        public override bool Equals(object obj)
        {
            if (!(obj is TCondFmtBorders)) return false;

            // TCondFmtBorders has no == operator in this part, so this call relies on one defined
            // in another part of the partial struct.
            return (TCondFmtBorders)obj == this;
        }

        /// <summary>
        /// Returns a 32-bit signed integer that is the XOR result of each field value. Result may vary between different versions of FlexCel.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            return HashCoder.GetHash(Left.GetHashCode(), Top.GetHashCode(), Right.GetHashCode(), Bottom.GetHashCode());
        }
		
	}

	/// <summary>
	/// Used to determine which elements the Conditional format should change.
	/// </summary>
	public struct TCondFmtApplyFont
	{							    
		private bool FSize20;
		private bool FColor;
		private bool FBoldAndItalic;
		private bool FStrikeout;
		private bool FSubSuperscript;

		private bool FUnderline;

		/// <summary>
		/// Creates a new <see cref="TCondFmtApplyFont"/> with all fields set to ANd value specified, by default, all is set to false.
		/// </summary>
		public TCondFmtApplyFont(bool AllTrue)
		{
			FSize20 = AllTrue;
			FColor = AllTrue;
			FBoldAndItalic = AllTrue;
			FStrikeout = AllTrue;
			FSubSuperscript = AllTrue;
			FUnderline = AllTrue;
		}

		/// <summary>
		/// Creates a new <see cref="TCondFmtApplyFont"/> with the values specified.
		/// </summary>
		public TCondFmtApplyFont(bool aSize20, bool aColor, bool aBoldAndItalic, bool aStrikeout, bool aSubSuperscript, bool aUnderline)
        {
            FSize20 = aSize20;
            FColor = aColor;
            FBoldAndItalic = aBoldAndItalic;
            FStrikeout = aStrikeout;
            FSubSuperscript = aSubSuperscript;
			FUnderline = aUnderline;
        }


		/// <inheritdoc />
		/// <remarks>
		/// Returns true if each field of the two <see cref="TCondFmtApplyFont"/> structs have the same value. 
		/// </remarks>
		public static bool operator == (TCondFmtApplyFont o1, TCondFmtApplyFont o2)
		{			
			// The Style flags are compared one by one, while TCondFmtFont keeps them in a single
			// Style value.
			return o1.Size20 == o2.Size20 && o1.Color == o2.Color && o1.BoldAndItalic == o2.BoldAndItalic && o1.Strikeout == o2.Strikeout && o1.SubSuperscript == o2.SubSuperscript && o1.Underline == o2.Underline;
		}

		/// <inheritdoc />
		/// <remarks>
		/// Returns true if the two <see cref="TCondFmtApplyFont"/>s don't have the same values for all its fields.
		/// </remarks>
		public static bool operator != (TCondFmtApplyFont o1, TCondFmtApplyFont o2)
		{
			return !(o1 == o2);
		}

		/// <inheritdoc />
		/// <remarks>
		/// The <see cref="object.Equals(Object)"/> method returns true if the passed object
		/// is a <see cref="TCondFmtApplyFont"/> and has the same values in all fields as the current object.
		/// </remarks>
		public override bool Equals(object obj)
		{
			if (!(obj is TCondFmtApplyFont)) return A.BPB.T(287200) != 0;

			return (TCondFmtApplyFont)obj == this;
		}


		/// <summary>
		/// Returns a 32-bit signed integer that is the XOR result of each field value. Result may vary between different versions of FlexCel.
		/// </summary>
		/// <returns>A 32-bit signed integer hash code.</returns>
		public override int GetHashCode()
		{		
			return HashCoder.GetHashObj(FSize20, FColor, FBoldAndItalic, FStrikeout, FSubSuperscript, FUnderline);
		}

		/// <summary>
		/// When set, def.Size20 applies to conditional formatting.
		/// </summary>
		public bool Size20 {get{return FSize20;} set {FSize20 = value;}}

		/// <summary>
		/// When set, def.Color applies to conditional formatting.
		/// </summary>
		public bool Color {get{return FColor;} set {FColor = value;}}

		/// <summary>
		/// When set, def.Style applies to conditional formatting.
		/// </summary>
		public bool BoldAndItalic {get{return FBoldAndItalic;} set {FBoldAndItalic = value;}}

		/// <summary>
		/// When set, def.Style applies to conditional formatting.
		/// </summary>
		public bool Strikeout {get{return FStrikeout;} set {FStrikeout = value;}}

		/// <summary>
		/// When set, def.Style applies to conditional formatting.
		/// </summary>
		public bool SubSuperscript {get{return FSubSuperscript;} set {FSubSuperscript = value;}}

		/// <summary>
		/// When set, def.Underline applies to conditional formatting.
		/// </summary>
		public bool Underline {get{return FUnderline;} set {FUnderline = value;}}

		/// <summary>
		/// Returns true if all fields in the struct are set to false. Otherwise, returns false.
		/// </summary>
		public bool IsEmpty { get { return !Size20 && !FBoldAndItalic && !FColor && !FStrikeout && !FSubSuperscript && !FUnderline; } }

	}

    /// <summary>
    /// Record with font elements for conditional format.
    /// </summary>
    public struct TCondFmtFont
    {
        /// <summary>
        /// Size of the font.
        /// </summary>
        public int Size20;

        /// <summary>
        /// Font color.
        /// </summary>
        public TExcelColor Color;

        /// <summary>
        /// Style.
        /// </summary>
        public TFlxFontStyles Style;


        /// <summary>
        /// Underline.
        /// </summary>
        public TFlxUnderline Underline;


        /// <summary>
        /// Create a new <see cref="TCondFmtFont"/> struct based on the parameters passed.
        /// </summary>
        public TCondFmtFont(int aSize20, TExcelColor aColor, TFlxFontStyles aStyle, TFlxUnderline aUnderline)
        {
            Size20 = aSize20;
            Color = aColor;
            Style = aStyle;
			Underline = aUnderline;
        }

        /// <inheritdoc />
        /// <remarks>
        /// Returns true if each field of the two <see cref="TCondFmtFont"/> structs have the same value. 
        /// </remarks>
        public static bool operator == (TCondFmtFont o1, TCondFmtFont o2)
        {			
            return o1.Size20 == o2.Size20 && o1.Color == o2.Color && o1.Style == o2.Style && o1.Underline == o2.Underline;
        }

        /// <inheritdoc />
        /// <remarks>
        /// Returns true if the two <see cref="TCondFmtFont"/>s don't have the same values for all its fields.
        /// </remarks>
        public static bool operator != (TCondFmtFont o1, TCondFmtFont o2)
        {
            return !(o1 == o2);
        }

        /// <inheritdoc />
        /// <remarks>
        /// The <see cref="object.Equals(Object)"/> method returns true if the passed object
        /// is a <see cref="TCondFmtFont"/> and has the same values in all fields as the current object.
        /// </remarks>
        public override bool Equals(object obj)
        {
            if (!(obj is TCondFmtFont)) return A.BPB.T(287252) != 0;

            return (TCondFmtFont)obj == this;
        }


        /// <summary>
        /// Returns a 32-bit signed integer that is the XOR result of each field value. Result may vary between different versions of FlexCel.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {		
            return HashCoder.GetHashObj(Size20, Color, Style, Underline);
        }

    }


	/// <summary>
	/// Conditional Format used when Operator is FlxConditionalFormatting.fcondExp.
	/// This is the most common Conditional Format type.
	/// </summary>
	public class TConditionalFormatDefStandard: TConditionalFormatDef
	{				
		/// <summary>
		/// Flags to know if a value in <see cref="Font"/> applies to conditional formats.
		/// </summary>
		public TCondFmtApplyFont ApplyFont;

		/// <summary>
		/// Font modifications for conditional formats. Only those values with the corresponding <see cref="ApplyFont"/> flag set to true will be used.
		/// </summary>
		public TCondFmtFont Font;

		/// <summary>
		/// True to apply a custom NumericFormat.
		/// </summary>
		private bool FApplyNumericFormat;

		/// <summary>
		/// If <see cref="ApplyNumericFormat"/> is set to true, the cell will be formatted using this format. If <see cref="ApplyNumericFormat"/> is set to false, this field should be set to an empty string.
		/// </summary>
		private string FNumericFormat;


		/// <summary>
		/// Flags to know if a value in <see cref="Font"/> applies to conditional formats.
		/// </summary>
		public TCondFmtApplyFill ApplyFill;

		/// <summary>
		/// Formatting applied to the background of the conditional format.
		/// </summary>
		public TFlxFillPattern Fill;

		/// <summary>
		/// Flags to know if a value in <see cref="Font"/> applies to conditional formats.
		/// </summary>
		public TCondFmtApplyBorders ApplyBorders;

		/// <summary>
		/// Border definitions for conditional format.
		/// </summary>
		public TCondFmtBorders Borders;

		#region Properties
		/// <summary>
		/// If <see cref="ApplyNumericFormat"/> is set to true, the cell will be formatted using this format. If <see cref="ApplyNumericFormat"/> is set to false, this field should be set to an empty string.
		/// </summary>
		public string NumericFormat {get{return FNumericFormat;} set{FNumericFormat = value;}}

		/// <summary>
		/// True to apply a custom NumericFormat.
		/// </summary>
		public bool ApplyNumericFormat {get{return FApplyNumericFormat;} set{FApplyNumericFormat = value;}}
		
		/// <summary>
		/// Indicates if this format has a font block.
		/// </summary>
		public bool HasFontBlock
		{ 
			get {return !ApplyFont.IsEmpty;}
		}

		/// <summary>
		/// Indicates if this format has a border block.
		/// </summary>
		public bool HasBorderBlock
		{
			get {return !ApplyBorders.IsEmpty;}
		}

		/// <summary>
		/// Indicates if this format has a fill block.
		/// </summary>
		public bool HasFillBlock
		{
			get {return !ApplyFill.IsEmpty;}
		}

		/// <summary>
		/// Indicates if this format has a numeric format block.
		/// </summary>
		public bool HasNumericFormatBlock
		{
			get {return FApplyNumericFormat;}
		}
		#endregion

		/// <summary>
		/// Verifies that the record values are correct, and shows a warning if they are not. Also updates color aliases to indexed colors if needed.
		/// </summary>
		/// <returns>Error number if the conditional Format block is not valid, set to <see cref="CondFmtError.NoError"/> otherwise.</returns>
		public override CondFmtError CheckIsValid()
		{
			// The value is always the same, whatever the content of the format.
			return (CondFmtError)A.BPB.T(287292);
		}

		/// <summary>
		/// Creates a copy of these records.
		/// </summary>
		/// <returns>A copy of the records.</returns>
		public override TConditionalFormatDef Clone()
		{
			// All fields are structs or a string, so the shallow copy is enough to keep the copy
			// separate from the source.
			return (TConditionalFormatDef)MemberwiseClone();
		}


		/// <summary>
		/// A value counts in the hash only when its flag is set, so formats that differ only in
		/// unused values hash the same.
		/// </summary>
		public override int GetHashCode()
		{return HashCoder.GetHash(ApplyFont.GetHashCode(),
	                               ApplyFont.Size20 ? Font.Size20.GetHashCode() : A.BPB.T(287412),
	                               ApplyFont.Color ? Font.Color.GetHashCode() : A.BPB.T(287416),
	                               ApplyFont.BoldAndItalic || ApplyFont.SubSuperscript || ApplyFont.Strikeout ? Font.Style.GetHashCode() : A.BPB.T(287420),
	                               ApplyFont.Underline ? Font.Underline.GetHashCode() : A.BPB.T(287424),
                                   FApplyNumericFormat.GetHashCode(),
                                   FApplyNumericFormat ? (FNumericFormat == null ? A.BPB.T(287428) : FNumericFormat.GetHashCode()) : A.BPB.T(287428),
	                               ApplyFill.GetHashCode(), Fill.GetHashCode(),
	                               ApplyBorders.GetHashCode(),
	                               ApplyBorders.Left ? Borders.Left.GetHashCode() : A.BPB.T(287432),
	                               ApplyBorders.Right ? Borders.Right.GetHashCode() : A.BPB.T(287436),
	                               ApplyBorders.Top ? Borders.Top.GetHashCode() : A.BPB.T(287440),
	                               ApplyBorders.Bottom ? Borders.Bottom.GetHashCode() : A.BPB.T(287444));
		}
		


	}	

}
