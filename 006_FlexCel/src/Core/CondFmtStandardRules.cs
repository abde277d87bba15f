using System;

namespace FlexCel.Core
{
	/// <summary>
	/// Base type for all the conditional format rules.
	/// </summary>
	public abstract class TConditionalFormatRule
	{
		private TConditionalFormatKind FKind;
		private int FPriority;
		private bool FStopIfTrue;

#region Constructor
		/// <summary>
		/// Kind, priority and StopIfTrue are fixed by each subclass constructor but can still be
		/// reassigned through the setters.
		/// </summary>
		protected TConditionalFormatRule(TConditionalFormatKind aKind, int aPriority, bool aStopIfTrue)
		{
			FKind = aKind;
			FPriority = aPriority;
			FStopIfTrue = aStopIfTrue;
		}
#endregion

		/// <summary>
		/// Gets or sets the conditional format rule kind.
		/// </summary>
		public TConditionalFormatKind Kind
		{
			get {return FKind;}
			set {FKind = value;}
		}


		/// <summary>
		/// Gets or sets the priority of the rule. 1 means top priority.
		/// </summary>
		public int Priority
		{
			get {return FPriority;}
			set {FPriority = value;}
		}


		/// <summary>
		/// Gets or sets a value indicating if no other rule should be applied if this one evaluates true.
		/// </summary>
		public bool StopIfTrue
		{
			get {return FStopIfTrue;}
			set {FStopIfTrue = value;}
		}

		/// <summary>
		/// Matches on Kind, Priority and StopIfTrue. Subclasses call this first and then add their
		/// own fields, so rules of different kinds never compare equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			TConditionalFormatRule Item = obj as TConditionalFormatRule;
			if (Item == null) return false;

			if (Item.Kind != Kind) return false;
			if (Item.Priority != Priority) return false;
			if (Item.StopIfTrue != StopIfTrue) return false;
			return true;
		}


		public override int GetHashCode()
		{
			return base.GetHashCode();
		}


		/// <summary>
		/// Creates a copy of this object.
		/// </summary>
		/// <returns>A copy of this object.</returns>
		public virtual TConditionalFormatRule Clone()
		{
			return (TConditionalFormatRule)this.MemberwiseClone();
		}

		/// <summary>
		/// Checks there are no errors in the rules definition.
		/// </summary>
		/// <returns>A CondFmtError enum with the type of error.</returns>
		public virtual CondFmtError CheckIsValid()
		{
			if (Priority <= 0)  return CondFmtError.PriorityIsLessThanOrEqual0;
			return CondFmtError.NoError;
		}

	}

	/// <summary>
	/// Base class for all rules that require a format definition.
	/// </summary>
	public abstract class TConditionalFormatStandardDefRule: TConditionalFormatRule
	{
		private TConditionalFormatDefStandard FFormatDef;
	
		#region Constructor
		/// <summary>
		/// Every standard rule gets its own empty format definition, and FormatDef has no setter.
		/// </summary>
		protected TConditionalFormatStandardDefRule(TConditionalFormatKind aKind, int aPriority, bool aStopIfTrue):base(aKind, aPriority, aStopIfTrue)
		{
			FFormatDef = new TConditionalFormatDefStandard();
		}
		#endregion

		/// <summary>
		/// Gets the standard format definition for this rule.
		/// </summary>
		public TConditionalFormatDefStandard FormatDef
		{
			get {return FFormatDef;}
		}

		/// <summary>
		/// The base check runs first, so Kind, Priority and StopIfTrue must match before the format
		/// definitions are compared.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!base.Equals(obj)) return false;
			TConditionalFormatStandardDefRule Item = obj as TConditionalFormatStandardDefRule;
			if (Item == null) return false;

			return object.Equals(Item.FormatDef, FormatDef);
		}


		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// The format definition is cloned so that the copy's formatting is separate from this
		/// rule's.
		/// </summary>
		public override TConditionalFormatRule Clone()
		{
			TConditionalFormatStandardDefRule res = (TConditionalFormatStandardDefRule) MemberwiseClone();
			res.FFormatDef = (TConditionalFormatDefStandard)FFormatDef.Clone();
			return res;
		}

		/// <summary>
		/// Returns the format definition's error, or NoError. The priority result from the base
		/// call is not part of the return value.
		/// </summary>
		public override CondFmtError CheckIsValid()
		{
			base.CheckIsValid();
			if (FormatDef != null)
			{
				CondFmtError Err = FormatDef.CheckIsValid();
				if (Err != CondFmtError.NoError) return Err;
			}
			return CondFmtError.NoError;
		}

	}

	/// <summary>
	/// Represents a conditional format rule based on a formula. A formula that evaluates to true will cause that the cell's conditional format should be applied.
	/// </summary>
	public class TConditionalExpressionRule:TConditionalFormatStandardDefRule
	{
		private string FFormula;

		#region Constructor
		public TConditionalExpressionRule(int aPriority, bool aStopIfTrue, string aFormula):base(TConditionalFormatKind.Expression, aPriority, aStopIfTrue)
		{
			FFormula = aFormula;
		}
		#endregion

		/// <summary>
		/// Gets or sets the definition of the expression for this rule.
		/// </summary>
		public string Formula
		{
			get {return FFormula;}
			set {FFormula = value;}
		}

		/// <summary>
		/// Formulas compare without regard to case, so "=a1&gt;0" equals "=A1&gt;0".
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!base.Equals(obj)) return false;
			TConditionalExpressionRule Item = obj as TConditionalExpressionRule;
			if (Item == null) return false;

			return string.Equals(Item.Formula, Formula, StringComparison.OrdinalIgnoreCase);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <summary>
	/// Represents a conditional format rule based on a cell comparison. If the cell's value satisfies the condition defined, the conditional format    should be applied.
	/// </summary>
	public class TConditionalCellIsRule:TConditionalFormatStandardDefRule
	{
		private TConditionType FConditionType;
		private string FFormula1;
		private string FFormula2;

		#region Constructor
		public TConditionalCellIsRule(int aPriority, bool aStopIfTrue, TConditionType aConditionType, string aFormula1, string aFormula2):base(TConditionalFormatKind.CellIs, aPriority, aStopIfTrue)
		{
			FConditionType = aConditionType;
			FFormula1 = aFormula1;
			FFormula2 = aFormula2;
		}
		#endregion

		/// <summary>
		/// Gets or sets the condition type.
		/// </summary>
		public TConditionType ConditionType
		{
			get {return FConditionType;}
			set {FConditionType = value;}
		}

		/// <summary>
		/// Gets or sets the first item for the comparison.
		/// For cell comparisons, a textual representation of a number, a plain text (including defined names), 
		/// or a formula.
		/// </summary>
		public string Formula1
		{
			get {return FFormula1;}
			set {FFormula1 = value;}
		}


		/// <summary>
		/// Gets or sets the second item for the comparison.
		/// For cell comparisons, a textual representation of a number, a plain text (including defined names), or a formula.
		/// </summary>
		public string Formula2
		{
			get {return FFormula2;}
			set {FFormula2 = value;}
		}

		/// <summary>
		/// Both operands compare without regard to case. Two null operands are equal, but null and
		/// an empty string are not.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!base.Equals(obj)) return false;
			TConditionalCellIsRule Item = obj as TConditionalCellIsRule;
			if (Item == null) return false;

			if (Item.ConditionType != ConditionType) return false;
			if (!string.Equals(Item.Formula1, Formula1, StringComparison.OrdinalIgnoreCase)) return false;
			if (!string.Equals(Item.Formula2, Formula2, StringComparison.OrdinalIgnoreCase)) return false;
			return true;
		}


		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <summary>
	/// A rule based on a range of values.
	/// </summary>
	public abstract class TConditionalFormatValuesRule:TConditionalFormatRule
	{
		private string FFormula;

#region Constructors
		/// <summary>
		/// Formula holds the range text the scale, bar or icon set applies to.
		/// </summary>
		protected TConditionalFormatValuesRule(TConditionalFormatKind aKind, int aPriority, bool aStopIfTrue, string aFormula):base(aKind, aPriority, aStopIfTrue)
		{
			FFormula = aFormula;
		}
#endregion
			
		/// <summary>
		/// Gets or sets the range of values for the format.
		/// </summary>
		public string Formula
		{
			get {return FFormula;}
			set {FFormula = value;}
		}
		
		/// <summary>
		/// The range text compares without regard to case.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!base.Equals(obj)) return false;
			TConditionalFormatValuesRule Item = obj as TConditionalFormatValuesRule;
			if (Item == null) return false;

			return string.Equals(Item.Formula, Formula, StringComparison.OrdinalIgnoreCase);
		}


		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <summary>
	/// A rule for a color scale.
	/// </summary>
	public class TConditionalColorScaleRule:TConditionalFormatValuesRule
	{
		private TConditionalFormatDefColorScale FFormatDef;

#region Constructor
		/// <summary>
		/// StopIfTrue is always passed as true for color scales. Data bars and icon sets do the
		/// same.
		/// </summary>
		public TConditionalColorScaleRule(int aPriority, string aFormula):base(TConditionalFormatKind.ColorScale, aPriority, true, aFormula)
		{
			FFormatDef = new TConditionalFormatDefColorScale();
		}
#endregion

		/// <summary>
		/// Gets the color scale definition for this rule.
		/// </summary>
		public TConditionalFormatDefColorScale FormatDef
		{
			get {return FFormatDef;}
		}

		public override bool Equals(object obj)
		{
			if (!base.Equals(obj)) return false;
			TConditionalColorScaleRule Item = obj as TConditionalColorScaleRule;
			if (Item == null) return false;

			return object.Equals(Item.FormatDef, FormatDef);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// The shallow copy is followed by a clone of the color scale definition, when one is set.
		/// </summary>
		public override TConditionalFormatRule Clone()
		{
			TConditionalColorScaleRule res = (TConditionalColorScaleRule) MemberwiseClone();
			if (FFormatDef != null) res.FFormatDef = (TConditionalFormatDefColorScale)FFormatDef.Clone();
			return res;
		}

		/// <summary>
		/// Returns the color scale's error, for example too few stops, or NoError. The priority
		/// result held in Base is not returned.
		/// </summary>
		public override CondFmtError CheckIsValid()
		{
			CondFmtError Base = base.CheckIsValid();
			if (FormatDef != null)
			{
				CondFmtError Err = FormatDef.CheckIsValid();
				if (Err != CondFmtError.NoError) return Err;
			}
			return CondFmtError.NoError;
		}

	}

	/// <summary>
	/// A rule for a data bar.
	/// </summary>
	public class TConditionalDataBarRule:TConditionalFormatValuesRule
	{
		private TConditionalFormatDefDataBar FFormatDef;

		#region Constructor
		public TConditionalDataBarRule(int aPriority, string aFormula):base(TConditionalFormatKind.DataBar, aPriority, true, aFormula)
		{
			FFormatDef = new TConditionalFormatDefDataBar();
		}
		#endregion

		/// <summary>
		/// Gets the data bar definition for this rule.
		/// </summary>
		public TConditionalFormatDefDataBar FormatDef
		{
			get {return FFormatDef;}
		}

		public override bool Equals(object obj)
		{
			if (!base.Equals(obj)) return false;
			TConditionalDataBarRule Item = obj as TConditionalDataBarRule;
			if (Item == null) return false;

			return object.Equals(Item.FormatDef, FormatDef);
		}


		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Clones the data bar definition, including its colors, when one is set.
		/// </summary>
		public override TConditionalFormatRule Clone()
		{
			TConditionalDataBarRule res = (TConditionalDataBarRule) MemberwiseClone();
			if (FFormatDef != null) res.FFormatDef = (TConditionalFormatDefDataBar)FFormatDef.Clone();
			return res;
		}

		/// <summary>
		/// Only the data bar definition's result is returned, and that definition always reports
		/// NoError.
		/// </summary>
		public override CondFmtError CheckIsValid()
		{
			CondFmtError Base = base.CheckIsValid();
			if (FormatDef != null)
			{
				CondFmtError Err = FormatDef.CheckIsValid();
				if (Err != CondFmtError.NoError) return Err;
			}
			return CondFmtError.NoError;
		}

	}


	/// <summary>
	/// A rule for an icon set.
	/// </summary>
	public class TConditionalIconSetRule:TConditionalFormatValuesRule
	{
		private TConditionalFormatDefIconSet FFormatDef;

		#region Constructor
		public TConditionalIconSetRule(int aPriority, string aFormula):base(TConditionalFormatKind.IconSet, aPriority, true, aFormula)
		{
			FFormatDef = new TConditionalFormatDefIconSet();
		}
		#endregion

		/// <summary>
		/// Gets the icon set definition for this rule.
		/// </summary>
		public TConditionalFormatDefIconSet FormatDef
		{
			get {return FFormatDef;}
		}

		public override bool Equals(object obj)
		{
			if (!base.Equals(obj)) return false;
			TConditionalIconSetRule Item = obj as TConditionalIconSetRule;
			if (Item == null) return false;

			return object.Equals(Item.FormatDef, FormatDef);
		}


		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Goes through base.Clone, which reaches MemberwiseClone on the runtime type, and then
		/// replaces the shared definition with a clone.
		/// </summary>
		public override TConditionalFormatRule Clone()
		{
			TConditionalIconSetRule res = (TConditionalIconSetRule) base.Clone();
			if (FFormatDef != null) res.FFormatDef = (TConditionalFormatDefIconSet)FFormatDef.Clone();
			return res;
		}

		/// <summary>
		/// Returns the icon set definition's error, such as an undefined set or a wrong threshold
		/// count. Otherwise it returns NoError.
		/// </summary>
		public override CondFmtError CheckIsValid()
		{
			CondFmtError Base = base.CheckIsValid();
			if (FormatDef != null)
			{
				CondFmtError Err = FormatDef.CheckIsValid();
				if (Err != CondFmtError.NoError) return Err;
			}
			return CondFmtError.NoError;
		}

	}


	/// <summary>
	/// A rule for top or bottom N values.
	/// </summary>
	public class TConditionalTopNRule:TConditionalFormatStandardDefRule
	{
		private bool FIsBottom;
		private bool FIsPercent;
		private int FRank;

		/// <summary>
		/// Rank is a count of items, or a percentage when aIsPercent is set. aIsBottom selects the
		/// lowest values instead of the highest.
		/// </summary>
		public TConditionalTopNRule(int aPriority, bool aStopIfTrue, int aRank, bool aIsBottom, bool aIsPercent): base(TConditionalFormatKind.TopN, aPriority, aStopIfTrue)
		{
			FRank = aRank;
			FIsBottom = aIsBottom;
			FIsPercent = aIsPercent;
		}

		/// <summary>
		/// Gets or sets the number of top values.
		/// </summary>
		public int Rank
		{
			get {return FRank;}
			set {FRank = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating if the rank refers to the bottom values instead of the top ones.
		/// </summary>
		public bool IsBottom
		{
			get {return FIsBottom;}
			set {FIsBottom = value;}
		}
	
		/// <summary>
		/// Gets or sets a value indicating if the rank is a percentage.
		/// </summary>
		public bool IsPercent
		{
			get {return FIsPercent;}
			set {FIsPercent = value;}
		}

		/// <summary>
		/// Rank, direction and the percent flag must all match, together with the base fields and
		/// the format definition.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!base.Equals(obj)) return false;
			TConditionalTopNRule Item = obj as TConditionalTopNRule;
			if (Item == null) return false;

			if (Item.FRank != FRank) return false;
			if (Item.FIsBottom != FIsBottom) return false;
			if (Item.FIsPercent != FIsPercent) return false;
			return true;
		}


		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <summary>
	/// A rule for unique values.
	/// </summary>
	public class TConditionalUniqueValuesRule:TConditionalFormatStandardDefRule
	{
		public TConditionalUniqueValuesRule(int aPriority, bool aStopIfTrue): base(TConditionalFormatKind.UniqueValues, aPriority, aStopIfTrue)
		{
		}
	}

	/// <summary>
	/// A rule for duplicated values.
	/// </summary>
	public class TConditionalDuplicateValuesRule:TConditionalFormatStandardDefRule
	{
		public TConditionalDuplicateValuesRule(int aPriority, bool aStopIfTrue): base(TConditionalFormatKind.DuplicateValues, aPriority, aStopIfTrue)
		{
		}
	}

	/// <summary>
	/// Shared base for the four text-match rule kinds. The Kind set by the constructor decides
	/// which match applies.
	/// </summary>
	public abstract class TConditionalBaseTextRule:TConditionalFormatStandardDefRule
	{
		private string FText;

		#region Constructor
		protected TConditionalBaseTextRule(TConditionalFormatKind aKind, int aPriority, bool aStopIfTrue, string aText): base(aKind, aPriority, aStopIfTrue)
		{
			FText = aText;
		}
		#endregion

		/// <summary>
		/// Gets or sets the text the cell should contain in order to satisfy the rule.
		/// </summary>
		public string Text
		{
			get {return FText;}
			set {FText = value;}
		}

		/// <summary>
		/// Text compares with ordinal, case-sensitive equality, unlike formulas, which ignore case.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!base.Equals(obj)) return false;
			TConditionalBaseTextRule Item = obj as TConditionalBaseTextRule;
			if (Item == null) return false;

			if (Item.Text != Text) return false;
			return true;
		}


		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}


	/// <summary>
	/// A rule for cells that contain certain text.
	/// </summary>
	public class TConditionalContainsTextRule:TConditionalBaseTextRule
	{
		public TConditionalContainsTextRule(int aPriority, bool aStopIfTrue, string aText): base(TConditionalFormatKind.ContainsText, aPriority, aStopIfTrue, aText)
		{
		}
	}

	/// <summary>
	/// A rule for cells that do not contain certain text.
	/// </summary>
	public class TConditionalNotContainsTextRule:TConditionalBaseTextRule
	{
		public TConditionalNotContainsTextRule(int aPriority, bool aStopIfTrue, string aText): base(TConditionalFormatKind.NotContainsText, aPriority, aStopIfTrue, aText)
		{
		}

	}

	
	/// <summary>
	/// A rule for cells that begin with a certain text.
	/// </summary>
	public class TConditionalBeginsWithTextRule:TConditionalBaseTextRule
	{
		public TConditionalBeginsWithTextRule(int aPriority, bool aStopIfTrue, string aText): base(TConditionalFormatKind.BeginsWithText, aPriority, aStopIfTrue, aText)
		{
		}

	}
	
	/// <summary>
	/// A rule for cells that end with a certain text.
	/// </summary>
	public class TConditionalEndsWithTextRule:TConditionalBaseTextRule
	{
		public TConditionalEndsWithTextRule(int aPriority, bool aStopIfTrue, string aText): base(TConditionalFormatKind.EndsWithText, aPriority, aStopIfTrue, aText)
		{
		}

	}

	/// <summary>
	/// A rule for cells that contain blanks.
	/// </summary>
	public class TConditionalContainsBlanksRule:TConditionalFormatStandardDefRule
	{
		public TConditionalContainsBlanksRule(int aPriority, bool aStopIfTrue): base(TConditionalFormatKind.ContainsBlanks, aPriority, aStopIfTrue)
		{
		}

	}

	/// <summary>
	/// A rule for cells that do not contain blanks.
	/// </summary>
	public class TConditionalNotContainsBlanksRule:TConditionalFormatStandardDefRule
	{
		public TConditionalNotContainsBlanksRule(int aPriority, bool aStopIfTrue): base(TConditionalFormatKind.NotContainsBlanks, aPriority, aStopIfTrue)
		{
		}
	}

	public class TConditionalContainsErrorsRule:TConditionalFormatStandardDefRule
	{
		public TConditionalContainsErrorsRule(int aPriority, bool aStopIfTrue): base(TConditionalFormatKind.ContainsErrors, aPriority, aStopIfTrue)
		{
		}
	}

	public class TConditionalNotContainsErrorsRule:TConditionalFormatStandardDefRule
	{
		public TConditionalNotContainsErrorsRule(int aPriority, bool aStopIfTrue): base(TConditionalFormatKind.NotContainsErrors, aPriority, aStopIfTrue)
		{
		}
	}


	/// <summary>
	/// A rule for cells that contain dates in a given time period.
	/// </summary>
	public class TConditionalTimePeriodRule:TConditionalFormatStandardDefRule
	{
		private TTimePeriod FTimePeriod;

		/// <summary>
		/// Assigns through the property, which is a plain field store.
		/// </summary>
		public TConditionalTimePeriodRule(int aPriority, bool aStopIfTrue, TTimePeriod aTimePeriod): base(TConditionalFormatKind.TimePeriod, aPriority, aStopIfTrue)
		{
			TimePeriod = aTimePeriod;
		}

		public TTimePeriod TimePeriod
		{
			get {return FTimePeriod;}
			set {FTimePeriod = value;}
		}

		/// <summary>
		/// The period must match, together with the base fields and the format definition.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!base.Equals(obj)) return false;
			TConditionalTimePeriodRule Item = obj as TConditionalTimePeriodRule;
			if (Item == null) return false;

			if (Item.TimePeriod != TimePeriod) return false;
			return true;
		}


		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

	}
}
