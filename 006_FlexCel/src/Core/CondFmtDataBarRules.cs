using System;
using FlexCel.Core;

namespace FlexCel.Core
{
	/// <summary>
	/// Represents a group of colors used on a data bar.
	/// </summary>
	public class TDataBarColors
	{
		private TExcelColor FFillColor;

		private TExcelColor FBorderColor;

		private TExcelColor FNegativeFillColor;

		private TExcelColor FNegativeBorderColor;

		private TExcelColor FAxisColor;


		public TDataBarColors()
		{

		}

		/// <summary>
		/// Gets or sets the fill color of the data bar for positive values.
		/// </summary>
		public TExcelColor FillColor
		{
			get {return FFillColor;}
			set {FFillColor = value;}
		}

		
		/// <summary>
		/// Gets or sets the border color of the data bar for positive values.
		/// </summary>
		public TExcelColor BorderColor
		{
			get {return FBorderColor;}
			set {FBorderColor = value;}
		}


		/// <summary>
		/// Gets or sets the fill color of the data bar for negative values.
		/// </summary>
		public TExcelColor NegativeFillColor
		{
			get {return FNegativeFillColor;}
			set {FNegativeFillColor = value;}
		}
		
		
		/// <summary>
		/// Gets or sets the border color of the data bar for negative values.
		/// </summary>
		public TExcelColor NegativeBorderColor
		{
			get {return FNegativeBorderColor;}
			set {FNegativeBorderColor = value;}
		}

		/// <summary>
		/// Gets or sets the axis color.
		/// </summary>
		public TExcelColor AxisColor
		{
			get {return FAxisColor;}
			set {FAxisColor = value;}
		}
	

	
		/// <summary>
		/// Creates a clone of this object.
		/// </summary>
		public TDataBarColors Clone()
		{
			// A shallow copy. The five color fields are copied as they stand, with no per-color
			// cloning.
			return (TDataBarColors)this.MemberwiseClone();
		}

		/// <summary>
		/// Copies all five colors from aColors into this instance, so a holder keeps its own
		/// TDataBarColors reference while taking another's values. aColors must not be null.
		/// </summary>
		internal void CopyFrom(TDataBarColors aColors)
		{
			FFillColor = aColors.FillColor;
			FBorderColor = aColors.BorderColor;
			FNegativeFillColor = aColors.NegativeFillColor;
			FNegativeBorderColor = aColors.NegativeBorderColor;	
			FAxisColor = aColors.AxisColor;
		}
	}


	#region ConditionalFormatDefDataBar
	/// <summary>
	/// The conditional format definition for a data bar.
	/// </summary>
	public class TConditionalFormatDefDataBar:TConditionalFormatDef
	{
		private TConditionalFormatValueObject FMinLengthValue;
		private TConditionalFormatValueObject FMaxLengthValue;
		private TDataBarColors FColors;
		private int FMaxBarWidth;
		private int FMinBarWidth;
		private bool FShowValues;
		private bool FHasBorders;
		private bool FIsGradient;
		private TDataBarDirection FDirection;
		private bool FIsNegativeBarColorSameAsPositive;
		private bool FIsNegativeBarBorderColorSameAsPositive;
		private TDataBarAxisPosition FAxisPosition;

		/// <summary>
		/// Colors is created here and has no setter, so FormatDef.Colors is never null for
		/// instances built through this constructor. The length values start null and stay null
		/// until assigned.
		/// </summary>
		public TConditionalFormatDefDataBar()
		{
			FColors = new TDataBarColors();
		}

		/// <summary>
		/// Defines the value that corresponds to a data bar of length 0.
		/// </summary>
		public TConditionalFormatValueObject MinLengthValue
		{
			get {return FMinLengthValue;}
			set {FMinLengthValue = value;}
		}

		/// <summary>
		/// Defines the value that corresponds to the longest data bar.
		/// </summary>
		public TConditionalFormatValueObject MaxLengthValue
		{
			get {return FMaxLengthValue;}
			set {FMaxLengthValue = value;}
		}
	
	
		/// <summary>
		/// Colors for the data bars.
		/// </summary>
		public TDataBarColors Colors
		{
			get {return FColors;}
		}

		/// <summary>
		/// Gets or sets the minimum length of the data bar expressed as a percentage of the cell width.
		/// </summary>
		public int MinBarWidth
		{
			get {return FMinBarWidth;}
			set {FMinBarWidth = value;}
		}
		
		/// <summary>
		/// Gets or sets the maximum length of the data bar expressed as a percentage of the cell width.
		/// </summary>
		public int MaxBarWidth
		{
			get {return FMaxBarWidth;}
			set {FMaxBarWidth = value;}
		}
		
		/// <summary>
		/// Gets or sets a value indicating if the cells' values should show along with the data bar.
		/// </summary>
		public bool ShowValues
		{
			get {return FShowValues;}
			set {FShowValues = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating if data bars should be drawn with borders. False means no borders.
		/// </summary>
		public bool HasBorders
		{
			get {return FHasBorders;}
			set {FHasBorders = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating if data bars should be drawn with a gradient. False means a solid color.
		/// </summary>
		public bool IsGradient
		{
			get {return FIsGradient;}
			set {FIsGradient = value;}
		}

		/// <summary>
		/// Direction in which data bars should run. When set to Undefined, the direction is context-dependent.
		/// </summary>
		public TDataBarDirection Direction
		{
			get {return FDirection;}
			set {FDirection = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating that the negative value bars will have the same fill color as the positive color value bars.
		/// </summary>
		public bool IsNegativeBarColorSameAsPositive
		{
			get {return FIsNegativeBarColorSameAsPositive;}
			set {FIsNegativeBarColorSameAsPositive = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating that the negative value bars will have the same border color as the positive color value bars.
		/// </summary>
		public bool IsNegativeBarBorderColorSameAsPositive
		{
			get {return FIsNegativeBarBorderColorSameAsPositive;}
			set {FIsNegativeBarBorderColorSameAsPositive = value;}
		}

		/// <summary>
		/// Gets or sets the position of the axis of the bar.
		/// </summary>
		public TDataBarAxisPosition AxisPosition
		{
			get {return FAxisPosition;}
			set {FAxisPosition = value;}
		}

		/// <summary>
		/// Accepts every data bar definition. Null length values, widths and colors are not checked
		/// here.
		/// </summary>
		public override CondFmtError CheckIsValid()
		{
			return CondFmtError.NoError;
		}

		/// <summary>
		/// The length values and Colors are cloned so that editing the copy's thresholds or colors
		/// leaves this definition untouched. The length values are cloned only when set, so a null
		/// stays null in the copy.
		/// </summary>
		public override TConditionalFormatDef Clone()
		{
			TConditionalFormatDefDataBar Result = (TConditionalFormatDefDataBar) MemberwiseClone();
			if (FMinLengthValue != null) Result.FMinLengthValue = (TConditionalFormatValueObject)FMinLengthValue.Clone();
			if (FMaxLengthValue != null) Result.FMaxLengthValue = (TConditionalFormatValueObject)FMaxLengthValue.Clone();
			Result.FColors = FColors.Clone();
			return Result;
		}

		/// <summary>
		/// Two data bars compare equal when their length values, bar widths and ShowValues match.
		/// Colors, borders, gradient, direction and axis settings are not part of the comparison.
		/// The static Equals call treats two null length values as equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			TConditionalFormatDefDataBar Item = obj as TConditionalFormatDefDataBar;
			if (Item == null) return false;

			if (!Equals(Item.MinLengthValue, MinLengthValue)) return false;
			if (!Equals(Item.MaxLengthValue, MaxLengthValue)) return false;
			if (Item.FMinBarWidth != FMinBarWidth) return false;
			if (Item.FMaxBarWidth != FMaxBarWidth) return false;
			if (Item.FShowValues != FShowValues) return false;
			return true;
		}


		/// <summary>
		/// Hashes exactly the members Equals compares, with a null length value counting as 0, so
		/// equal definitions get equal hashes.
		/// </summary>
		public override int GetHashCode()
		{
			int IsShowValues = FShowValues? 1 : 0;
			int MinL = MinLengthValue == null ? 0 : MinLengthValue.GetHashCode();
			int MaxL = MaxLengthValue == null? 0: MaxLengthValue.GetHashCode();
			return HashCoder.GetHash(MinL, MaxL, FMinBarWidth, FMaxBarWidth, IsShowValues);
		}

	}

	#endregion

	#region ConditionalFormatDefColorScale
	/// <summary>
	/// The conditional format definition for a color scale.
	/// </summary>
	public class TConditionalFormatDefColorScale: TConditionalFormatDef
	{
		private TConditionalFormatValueAndColorList FValuesAndColors;

		/// <summary>
		/// The list is created once and has no setter, so ValuesAndColors is never null here.
		/// </summary>
		public TConditionalFormatDefColorScale()
		{
			FValuesAndColors = new TConditionalFormatValueAndColorList();
		}

		public TConditionalFormatValueAndColorList ValuesAndColors
		{
			get {return FValuesAndColors;}
		}

		/// <summary>
		/// A scale needs at least two stops, and each value needs a matching color. For example, 3
		/// values with 2 colors returns NotAllValuesHasTheirColor. With 1 value and 1 color, the
		/// count check fails first.
		/// </summary>
		public override CondFmtError CheckIsValid()
		{
			if (ValuesAndColors.Values.Count < 2) return CondFmtError.NotEnoughValuesForAColorScale;
			if (ValuesAndColors.Colors.Count != ValuesAndColors.Values.Count) return CondFmtError.NotAllValuesHasTheirColor;
			return CondFmtError.NoError;
		}

		/// <summary>
		/// The list is cloned so that stops added to the copy do not appear in this definition.
		/// </summary>
		public override TConditionalFormatDef Clone()
		{
			TConditionalFormatDefColorScale Result = (TConditionalFormatDefColorScale)MemberwiseClone();
			Result.FValuesAndColors = FValuesAndColors.Clone();
			return Result;
		}

		public override bool Equals(object obj)
		{
			TConditionalFormatDefColorScale Item = obj as TConditionalFormatDefColorScale;
			if (Item == null) return false;

			if (!Item.FValuesAndColors.Equals(FValuesAndColors)) return false;
		
			return true;
		}


		/// <summary>
		/// Built only from the list's hash, which matches Equals comparing only the list.
		/// </summary>
		public override int GetHashCode()
		{
			return HashCoder.GetHash(FValuesAndColors.GetHashCode());
		}
	}

	#endregion

	#region ConditionalFormatDefIconSet
	/// <summary>
	/// Struct to hold a custom icon for a multi icons cell.
	/// </summary>
	public struct TConditionalFormatCustomIconDef:IComparable<TConditionalFormatCustomIconDef>
	{
		/// <summary>
		/// Both fields are readonly, so a custom icon cannot change after it is constructed.
		/// </summary>
		private readonly TCondFmtIconSet FIconSet;
		private readonly int FIconNumber;

		public TConditionalFormatCustomIconDef(TCondFmtIconSet aIconSet, int aIconNumber)
		{
			FIconSet = aIconSet;
			FIconNumber = aIconNumber;
		}

		public TCondFmtIconSet IconSet
		{
			get {return FIconSet;}
		}

		/// <summary>
		/// Icon number within the set.
		/// </summary>
		public int IconNumber
		{
			get {return FIconNumber;}
		}



		#region IComparable<TConditionalFormatCustomIconDef> Members
		/// <summary>
		/// Orders by icon set first and by icon number within the same set. For example, two icons
		/// from the same set compare by number: icon 1 sorts before icon 2.
		/// </summary>
		public int CompareTo(TConditionalFormatCustomIconDef other)
		{
			if (FIconSet != other.FIconSet) return FIconSet.CompareTo(other.FIconSet);
			return FIconNumber.CompareTo(other.FIconNumber);
		}


		#endregion
	}

	/// <summary>
	/// The conditional format definition for an icon set.
	/// </summary>
	public class TConditionalFormatDefIconSet:TConditionalFormatDef
	{
		private TConditionalFormatValueList FValues;
		private TCondFmtIconSet FIconSet;
		private TConditionalFormatCustomIconDef[] FCustomIcons;
		private bool FReverse;
		private bool FShowValues;

		/// <summary>
		/// Values is created here and has no setter. IconSet starts as the enum default, and
		/// CustomIcons starts null.
		/// </summary>
		public TConditionalFormatDefIconSet()
		{
			FValues = new TConditionalFormatValueList();
		}

		public TConditionalFormatValueList Values
		{
			get {return FValues;}
		}

		/// <summary>
		/// Gets or sets the icons set.
		/// </summary>
		public TCondFmtIconSet IconSet
		{
			get {return FIconSet;}
			set {FIconSet = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating if the icons should be applied in reverse.
		/// </summary>
		public bool Reverse
		{
			get {return FReverse;}
			set {FReverse = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating if the cell content should be displayed along with the icon.
		/// </summary>
		public bool ShowValues
		{
			get {return FShowValues;}
			set {FShowValues = value;}
		}

		/// <summary>
		/// When not null, a custom icon definition for each icon.
		/// </summary>
		public TConditionalFormatCustomIconDef[] CustomIcons
		{
			get {return FCustomIcons;}
			set {FCustomIcons = value;}
		}

		/// <summary>
		/// A null array and an empty array both count as not custom.
		/// </summary>
		public bool IsCustom
		{
			get {return FCustomIcons != null && FCustomIcons.Length > 0;}
		}

		/// <summary>
		/// An icon set with N icons needs N-1 thresholds, one per boundary between icons. For
		/// example, a 3-icon set needs 2 values. An unknown set returns -1 from GetIconCount, so a
		/// count of -2 never matches and the definition fails as NotAllIconsAreDefined.
		/// </summary>
		public override CondFmtError CheckIsValid()
		{
			if (IconSet == TCondFmtIconSet.None) return CondFmtError.UndefinedIconSet;
			if (Values.Count!= GetIconCount(IconSet)-1) return CondFmtError.NotAllIconsAreDefined;
			return CondFmtError.NoError;
		}
			
		/// <summary>
		/// Returns 0 for None and -1 for values not listed, so callers must handle both before
		/// using the count as a size.
		/// </summary>
		public static int GetIconCount(TCondFmtIconSet IconSet)
		{
			switch (IconSet)
			{
				case TCondFmtIconSet.None:
					return 0;
					
				case TCondFmtIconSet.Set3Arrows:
				case TCondFmtIconSet.Set3ArrowsGray:
				case TCondFmtIconSet.Set3Flags:
				case TCondFmtIconSet.Set3TrafficLights1:
				case TCondFmtIconSet.Set3TrafficLights2:
				case TCondFmtIconSet.Set3Signs:
				case TCondFmtIconSet.Set3Symbols:
				case TCondFmtIconSet.Set3Symbols2:
					return 3;
					
				case TCondFmtIconSet.Set4Arrows:
				case TCondFmtIconSet.Set4ArrowsGray:
				case TCondFmtIconSet.Set4RedToBlack:
				case TCondFmtIconSet.Set4Rating:
				case TCondFmtIconSet.Set4TrafficLights:
					return 4;

				case TCondFmtIconSet.Set5Arrows:
				case TCondFmtIconSet.Set5ArrowsGray:
				case TCondFmtIconSet.Set5Rating:
				case TCondFmtIconSet.Set5Quarters:
					return 5;

				// These sets are grouped apart from the other 3-icon sets but give the same count.
				case TCondFmtIconSet.Set3Triangles:
				case TCondFmtIconSet.Set3Stars:
					return 3;
					
				case TCondFmtIconSet.Set5Boxes:
					return 5;

				default:
					return -1;
			}
		}

		/// <summary>
		/// The custom icons are copied into a new array because the array is reachable through the
		/// CustomIcons setter. The elements are readonly structs, so an element copy is enough.
		/// </summary>
		public override TConditionalFormatDef Clone()
		{
			TConditionalFormatDefIconSet Result = (TConditionalFormatDefIconSet) MemberwiseClone();
			Result.FValues = FValues.Clone();
			if (FCustomIcons != null)
			{
				Result.FCustomIcons = new TConditionalFormatCustomIconDef[FCustomIcons.Length];
				Array.Copy(FCustomIcons, Result.FCustomIcons, FCustomIcons.Length);
			}
			return Result;
		}

		/// <summary>
		/// Compares values, icon set, Reverse and ShowValues. CustomIcons is not part of the
		/// comparison.
		/// </summary>
		public override bool Equals(object obj)
		{
			TConditionalFormatDefIconSet Item = obj as TConditionalFormatDefIconSet;
			if (Item == null) return false;

			if (!Item.FValues.Equals(FValues)) return false;
			if (Item.IconSet != IconSet) return false;
			if (Item.Reverse != Reverse) return false;
			if (Item.ShowValues != ShowValues) return false;
			return true;
		}


		/// <summary>
		/// Hashes the same four members Equals compares.
		/// </summary>
		public override int GetHashCode()
		{
			int IsReverse = FReverse ? 1 : 0;
			int IsShowValues = FShowValues ? 1 : 0;
			return HashCoder.GetHash(FValues.GetHashCode(), ((int)IconSet), IsReverse, IsShowValues);
		}
	}


	#endregion
}
