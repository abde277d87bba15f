/*
 * Converts color-scale conditional formats between the public model and the internal DXF form. It
 * also holds helper types that pair cell ranges with rules and that map token offsets to token
 * positions. FromPublicColorScale copies colors and values in, and ToPublicColorScale writes them
 * back into a rule the caller supplies. Clone and UpdateDeletedRanges keep the formula values in
 * each copy right when sheets change. TTokenOffset shifts its stored positions down when a token
 * is removed.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

using FlexCel.Core;


#pragma warning disable 0169
#pragma warning disable 0168
#pragma warning disable 0219
#pragma warning disable 0679
#pragma warning disable 0612

#pragma warning disable 1591

namespace FlexCel.XlsAdapter
{
	internal class TConditionalFormatDefColorScaleDXF
	{

		public TConditionalFormatValueAndColorListDXF ValuesAndColors;

		public TConditionalFormatDefColorScaleDXF()
		{
			ValuesAndColors = new TConditionalFormatValueAndColorListDXF();
		}

		/// <summary>
		/// If formatDef is not a color scale, an empty result is returned, not null.
		/// </summary>
		internal static TConditionalFormatDefColorScaleDXF FromPublicColorScale(ExcelFile xls, TConditionalFormatDef formatDef)
		{
			TConditionalFormatDefColorScaleDXF Result = new TConditionalFormatDefColorScaleDXF();
			TConditionalFormatDefColorScale cs = formatDef as TConditionalFormatDefColorScale;
			if(cs == null) return Result;
			Result.ValuesAndColors.Colors.CopyFrom(cs.ValuesAndColors.Colors);
			Result.ValuesAndColors.Values.CopyFrom(xls, cs.ValuesAndColors.Values, cs.ValuesAndColors.PtgNAHasNoRef);
			return Result;		
		}

		public TConditionalFormatDefColorScaleDXF Clone(TSheetInfo SheetInfo)
		{
			// MemberwiseClone only copies the reference to ValuesAndColors, so it is replaced with
			// its own clone; otherwise the copy and the source would share one list.
			TConditionalFormatDefColorScaleDXF Result = (TConditionalFormatDefColorScaleDXF)MemberwiseClone();
			Result.ValuesAndColors = this.ValuesAndColors.Clone(SheetInfo);
			return Result;
		}

		public override bool Equals(object obj)
		{
			TConditionalFormatDefColorScaleDXF cf = obj as TConditionalFormatDefColorScaleDXF; 
			if (cf == null) return false;

			if (!cf.ValuesAndColors.Equals(ValuesAndColors)) return false;

			return true;
		}

		public override int GetHashCode()
		{
			// The hash uses only ValuesAndColors, which is the same data Equals compares.
			return HashCoder.GetHash(ValuesAndColors.GetHashCode());
		}

		internal bool HasExternRefs()
		{
			for (int i = 0; i < ValuesAndColors.Values.Count; i++)
			{
				if (ValuesAndColors.Values[i].HasExternRefs) return true;
			}
			return false;
		}

		internal TConditionalColorScaleRule ToPublicColorScale(ICellList CellList, TConditionalColorScaleRule Rule)
		{
			TConditionalFormatDefColorScale TargetFormatDef = Rule.FormatDef;
			// This fills the target rule's own FormatDef in place, starting at index 0, and
			// returns the same Rule object.
			ValuesAndColors.Values.CopyTo(CellList, TargetFormatDef.ValuesAndColors.Values, 0);
			TargetFormatDef.ValuesAndColors.Colors.CopyFrom(ValuesAndColors.Colors);
			return Rule;
		}
     
		internal void UpdateDeletedRanges(TDeletedRanges DeletedRanges)
		{
			for(int i = 0; i < ValuesAndColors.Values.Count; i++)
			{
				TParsedTokenList Tokens = ValuesAndColors.Values[i].Value;
				// Values with no token list are skipped.
				if (Tokens != null) TTokenManipulator.UpdateDeletedRanges(Tokens, DeletedRanges);
			}
		}
	}


	internal class TExcelRangeAndRules : TExcelRange
	{
		public TConditionalFormatRuleDXF[] Rules;
		public TExcelRangeAndRules(int aR1, int aC1, int aR2, int aC2, TConditionalFormatRuleDXF[] aRules): base(aR1, aC1, aR2, aC2)
		{
			Rules = aRules;
		}
	}

	internal class TRuleAndExcelRange : TExcelRange, IComparable<TRuleAndExcelRange>
	{
		[Borrower]
		public TConditionalFormatRuleDXF Rule;

		public TRuleAndExcelRange(int aR1, int aC1, int aR2, int aC2, TConditionalFormatRuleDXF aRule): base(aR1, aC1, aR2, aC2)
		{
			Rule = aRule;
		}

		#region IComparable<TRuleAndExcelRange> Members

		public int CompareTo(TRuleAndExcelRange other)
		{
			if (other == null) return 1;
			// Rules sort by Priority alone, and a null other sorts before this one.
			return Rule.Priority.CompareTo(other.Rule.Priority);
		}

		#endregion
	}

	internal class TTokenOffset
	{
		private readonly Dictionary<int, int> FList;

		internal TTokenOffset()
		{
			FList = new Dictionary<int, int>();
		}

		internal void Add(int CurrentTokenOffs, int TokenPos)
		{
			// Dictionary.Add throws if the offset is already present, so each offset can be added
			// only once.
			FList.Add(CurrentTokenOffs, TokenPos);
		}

		internal int this[int index]
		{
			get
			{
				int Result;
				// A missing offset raises an internal error instead of returning 0.
				if (!FList.TryGetValue(index, out Result)) XlsMessages.ThrowException(XlsErr.ErrInternal);
				return Result;
			}
			set
			{
				// The setter adds the offset if it is missing and overwrites it if it exists.
				FList[index] = value;
			}
		}

		internal Dictionary<int, int>.KeyCollection Keys
		{
			get
			{
				return FList.Keys;
			}
		}

		internal void RemovedToken (int tPos)
		{
			// The keys are copied to a list because the loop writes dictionary entries, which the
			// dictionary does not allow while its own key collection is being enumerated.
			List<int> l = new List<int>(FList.Keys);
			foreach (int i in l) 
			{
				// Only positions past the removed token move down. For example, with tPos 5,
				// positions 3, 5 and 7 become 3, 5 and 6.
				if (FList[i] > tPos) FList[i]--;
			}
		}
	}

}
