/*
 * Implements OpenType layout subtables used during shaping: chained and reverse-chained contextual
 * substitution, single, pair, cursive and mark positioning, and the glyph coverage tables they
 * look glyphs up in. Each subtable reads a TPdfShapeBuffer through offsets from the current glyph.
 * Offset 0 is the glyph being processed, negative offsets look backward and positive offsets look
 * forward, and glyphs that GDef.SkipChar rejects for the lookup flags are stepped over. A method
 * returns false and leaves the buffer alone when its pattern does not match. Positioning adds to
 * or sets a PdfOffset per glyph through Offset and SetOffset. The Init and Add or Set builder
 * calls must run before any lookup, because the lookups index the arrays those calls create.
 * TUsedGlyphList gathers glyph widths and writes them out as a PDF /W array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using FlexCel.Core;

namespace FlexCel.Pdf 
{
	#region Lookups
	#region Contextual
	#region Format 3
	/// <summary>
	/// Glyph context format 3.
	/// </summary>
	internal class TTFLookupSubTableChainContextual3: TTFLookupSubTableSubstChainContextual
	{

		#region Private Fields
		/// <summary>
		/// Matched backward from offset -1. Entry 0 is compared with the nearest preceding glyph
		/// that is not skipped.
		/// </summary>
		private TTFCoverage[] BacktrackCoverages;
		/// <summary>
		/// Entry 0 is compared with the current glyph at offset 0. There is no null check, so
		/// InitInputCoverage must run before ReplaceGlyph or CalcPos.
		/// </summary>
		private TTFCoverage[] InputCoverages;
		private TTFCoverage[] LookaheadCoverages;
		private TTFSubstPosLookupRecord[] Subst;
		#endregion

		#region Public Methods
		public TTFLookupSubTableChainContextual3()
		{
		}
	
		/// <summary>
		/// If the backtrack or lookahead Init is never called, the array stays null and Matches
		/// skips that part of the context.
		/// </summary>
		internal void InitBacktrackCoverage(int aCount)
		{
			BacktrackCoverages = new TTFCoverage[aCount];
		}

		internal void InitInputCoverage(int aCount)
		{
			InputCoverages = new TTFCoverage[aCount];
		}

		internal void InitLookaheadCoverage(int aCount)
		{
			LookaheadCoverages = new TTFCoverage[aCount];
		}

		internal void AddBacktrackCoverage(int index, TTFCoverage cov)
		{
			 BacktrackCoverages[index] = cov;
		}

		internal void AddInputCoverage(int index, TTFCoverage cov)
		{
			 InputCoverages[index] = cov;
		}
		
		internal void AddLookaheadCoverage(int index, TTFCoverage cov)
		{
			 LookaheadCoverages[index] = cov;
		}

		
		internal void InitSubst(int aCount)
		{
			Subst = new TTFSubstPosLookupRecord[aCount];
		}

		internal void AddSubst(int index, TTFSubstPosLookupRecord aSubst)
		{
			Subst[index] = aSubst;
		}

		public override bool ReplaceGlyph(TPdfShapeBuffer sdata, TTFLookupList Lookups, int Level, TGDef GDef, ushort LookupFlags)
		{
			int kIn;
			// kIn is the offset of the last matched input glyph, so kIn + 1 counts every position
			// the input spans, skipped glyphs included. For example, a two-glyph input with one
			// skipped mark between its glyphs ends with kIn = 2, so 3 is passed on.
			if (!Matches(sdata, GDef, LookupFlags, out kIn)) return false;
			Substitute(Subst, sdata, Lookups, Level, kIn + 1, GDef);
			return true;
		}

		public override bool CalcPos(TPdfShapeBuffer sdata, TTFLookupList Lookups, int Level, int[] GlyphWidths, int FontHeight, TGDef GDef, ushort LookupFlags)
		{
			int kIn;
			if (!Matches(sdata, GDef, LookupFlags, out kIn)) return false;
			// Positioning, like substitution, is given the buffer position after the match, which
			// also counts skipped glyphs inside the input sequence.
			Position(Subst, sdata, Lookups, Level, kIn + 1, GlyphWidths, FontHeight, GDef);
			return true;			
		}

		/// <summary>
		/// Checks the input sequence first, then the backtrack, then the lookahead, which starts
		/// right after the last input glyph. kIn is -1 if there are no input coverages.
		/// </summary>
		private bool Matches(TPdfShapeBuffer sdata, TGDef GDef, ushort LookupFlags, out int kIn)
		{
			kIn = -1;
			for (int rInput = 0; rInput < InputCoverages.Length; rInput++)
			{				
				// A skipped glyph decrements rInput, so the same coverage is tried again at the
				// next buffer position. For input [A, B] over the buffer A, mark, B with marks
				// skipped, kIn goes 0, 1 (skipped), 2 and the match succeeds with kIn = 2.
				kIn++;
				// Running past either end of the buffer ends the match with false, so a context
				// longer than the available text never matches.
				if (sdata.OutOfRange(kIn)) return false;
				ushort g = sdata.Glyphs(kIn);
				if (GDef.SkipChar(g, LookupFlags)) {rInput--; continue;}
				if (InputCoverages[rInput].CoverageIndex(g) < 0) return false;				
			}

			if (BacktrackCoverages != null)
			{
				int kb = 0;
				for (int rpre = 0; rpre < BacktrackCoverages.Length; rpre++)
				{
					
					// Decrementing before reading makes the first backtrack read use offset -1,
					// not the current glyph.
					kb--;
					if (sdata.OutOfRange(kb)) return false;
					ushort g = sdata.Glyphs(kb);
					if (GDef.SkipChar(g, LookupFlags)) {rpre--; continue;}
					if (BacktrackCoverages[rpre].CoverageIndex(g) < 0) return false;
				}
			}

			if (LookaheadCoverages != null)
			{
				// Starting from kIn means the glyphs skipped inside the input are not checked
				// again against the lookahead.
				int kp = kIn;
				for (int fol = 0; fol < LookaheadCoverages.Length; fol++)
				{
					kp++;
					if (sdata.OutOfRange(kp)) return false;
					ushort g = sdata.Glyphs(kp);
					if (GDef.SkipChar(g, LookupFlags)) {fol--; continue;}
					if (LookaheadCoverages[fol].CoverageIndex(g) < 0) return false;
				}
			}
			return true;
		}
		#endregion		
	}
	#endregion
	#endregion

	#region Reverse chaining
	/// <summary>
	/// Reverse chaining context format 1.
	/// </summary>
	internal class TTFLookupSubTableSubstReverseChainContextual1 : TTFLookupSubTableWithCoverage
	{
		#region Private Fields
		private TTFCoverage[] BacktrackCoverages;
		private TTFCoverage[] LookaheadCoverages;
		/// <summary>
		/// Indexed by the current glyph's coverage index. Entry c is the replacement for the c-th
		/// covered glyph.
		/// </summary>
		private ushort[] SubstGlyphs;
		#endregion

		#region Public Methods
		public TTFLookupSubTableSubstReverseChainContextual1()
		{
		}
		internal void InitBacktrackCoverage(int aCount)
		{
			BacktrackCoverages = new TTFCoverage[aCount];
		}

		internal void InitLookaheadCoverage(int aCount)
		{
			LookaheadCoverages = new TTFCoverage[aCount];
		}

		internal void AddBacktrackCoverage(int index, TTFCoverage cov)
		{
			BacktrackCoverages[index] = cov; 
		}

		internal void AddLookaheadCoverage(int index, TTFCoverage cov)
		{
			LookaheadCoverages[index] = cov;
		}

		internal void InitSubstGlyphs(int aCount)
		{
			SubstGlyphs = new ushort[aCount];
		}

		internal void AddGlyph(int index, ushort aSubstGlyph)
		{
			SubstGlyphs[index] = aSubstGlyph;
		}


		/// <summary>
		/// Only the glyph at offset 0 is replaced. A coverage index beyond SubstGlyphs is treated
		/// as no match instead of throwing.
		/// </summary>
		public override bool ReplaceGlyph(TPdfShapeBuffer sdata, TTFLookupList Lookups, int Level, TGDef GDef, ushort LookupFlags)
		{
			int c = Coverage.CoverageIndex(sdata.Glyphs(0));
			if (c < 0 || c >= SubstGlyphs.Length) return false;
			if (!Matches(sdata, GDef, LookupFlags)) return false;
			ushort Substgl = SubstGlyphs[c];
			sdata.Replace(0, Substgl);
			return true;
		}

		/// <summary>
		/// The input here is just the current glyph, so the lookahead starts at offset 1, unlike
		/// the chained format, which starts after the whole input.
		/// </summary>
		private bool Matches(TPdfShapeBuffer sdata, TGDef GDef, ushort LookupFlags)
		{
			if (BacktrackCoverages != null)
			{
				int kp = 0;
				for (int coPr = 0; coPr < BacktrackCoverages.Length; coPr++)
				{
					
					kp--;
					if (sdata.OutOfRange(kp)) return false;
					ushort g = sdata.Glyphs(kp);
					if (GDef.SkipChar(g, LookupFlags)) {coPr--; continue;}
					if (BacktrackCoverages[coPr].CoverageIndex(g) < 0) return false;
				}
			}

			if (LookaheadCoverages != null)
			{
				int kp = 0;
				for (int coFo = 0; coFo < LookaheadCoverages.Length; coFo++)
				{
					
					kp++;
					if (sdata.OutOfRange(kp)) return false;
					ushort g = sdata.Glyphs(kp);
					if (GDef.SkipChar(g, LookupFlags)) {coFo--; continue;}
					if (LookaheadCoverages[coFo].CoverageIndex(g) < 0) return false;
				}
			}

			return true;
		}
		#endregion
	}
	#endregion
	#endregion

	#region Positioning

	#region ValueRecord
	/// <summary>
	/// Per-glyph placement and advance adjustments, stored as doubles because anchor math mixes
	/// them with double widths.
	/// </summary>
	internal struct PdfOffset
	{
		internal double XPlacement;
		internal double YPlacement;
		internal double XAdvance;
		internal double YAdvance;

		public bool HasPlacement
		{
			get
			{
				return XPlacement != 0 || YPlacement != 0;
			}
		}

		public bool HasAdvance
		{
			get
			{
				return XAdvance != 0 || YAdvance != 0;
			}
		}
	}

	/// <summary>
	/// Each short field counts only when its flag is set in ValueType. Unflagged fields are ignored
	/// by CalcOffset.
	/// </summary>
	internal struct TTFValueRecord
	{
		internal TTFValueRecordType ValueType;
		internal short XPlacement;
		internal short YPlacement;
		internal short XAdvance;
		internal short YAdvance;
	
		public bool HasXPlacement
		{
			get
			{
				return (ValueType & TTFValueRecordType.XPlacement ) != 0;
			}
		}

		public bool HasYPlacement
		{
			get
			{
				return (ValueType & TTFValueRecordType.YPlacement ) != 0;
			}
		}

		public bool HasXAdvance
		{
			get
			{
				return (ValueType & TTFValueRecordType.XAdvance ) != 0;
			}
		}

		public bool HasYAdvance
		{
			get
			{
				return (ValueType & TTFValueRecordType.YAdvance ) != 0;
			}
		}


		/// <summary>
		/// Counts the set bits among the low 16 bits of the format and doubles the count, one pair
		/// for each 16-bit field present. A format with three bits set gives 3 &lt;&lt; 1 = 6.
		/// </summary>
		internal static int CalcSize(TTFValueRecordType valueFormat)
		{
			int result = 0;
			uint ff = (uint)(1);
			for (int i = 0; i < 16; i++)
			{
				if ((valueFormat & (TTFValueRecordType)ff) != 0) result++;
				ff <<= 1;
			}

			return result << 1;
		}


		/// <summary>
		/// Adds to the glyph's existing offset instead of replacing it, so several lookups on one
		/// glyph accumulate. PdfOffset is a struct, so the changed copy only takes effect through
		/// SetOffset.
		/// </summary>
		internal void CalcOffset(TPdfShapeBuffer sdata, int index)
		{
			PdfOffset p = sdata.Offset(index);

			// An Empty format returns before SetOffset and leaves the buffer untouched.
			if (ValueType == TTFValueRecordType.Empty) return;
			if (HasXPlacement) p.XPlacement+= XPlacement;
			if (HasYPlacement) p.YPlacement+= YPlacement;
			if (HasXAdvance) p.XAdvance+= XAdvance;
			if (HasYAdvance) p.YAdvance += YAdvance;

			sdata.SetOffset(index, p);
		}
	}
	#endregion
	
	#region Anchor

	internal struct TTFAnchor
	{
		public TTFAnchorFormat Format;
		public short XCoordinate;
		public short YCoordinate;
		public ushort AnchorPoint;

		public static TTFAnchor Empty = new TTFAnchor();

		/// <summary>
		/// Sizes follow the anchor format. Any format other than the four listed raises ErrBadFont.
		/// </summary>
		internal int GetSize()
		{
			switch (Format)
			{
				case TTFAnchorFormat.Empty:
					return 2;
				case TTFAnchorFormat.Format1:
					return 6;
				case TTFAnchorFormat.Format2:
					return 8;
				case TTFAnchorFormat.Format3:
					return 10;
				default:
					FlxMessages.ThrowException(FlxErr.ErrBadFont);
					return 0;
			}
		}

		/// <summary>
		/// This anchor belongs to the earlier glyph at offset prev and Anchor2 to the current
		/// glyph. The current glyph's placement is set, not added, from the earlier glyph's
		/// placement, and its advance is kept. Take w1 = 600, this X = 300, Anchor2 X = 50 and an
		/// earlier XPlacement of 0. The result is -(600 - 300 + 50) = -350, so a glyph that would
		/// start 600 after the earlier one starts at 250, and its anchor lands at 250 + 50 = 300.
		/// </summary>
		internal void CalcAnchor(TTFAnchor Anchor2, TPdfShapeBuffer sdata, double w1, double h1, int prev)
		{
			// With either anchor empty, nothing changes, but the calling CalcPos still reports a
			// match.
			if (Format == TTFAnchorFormat.Empty || Anchor2.Format == TTFAnchorFormat.Empty) return;
			PdfOffset anchor1 = sdata.Offset(prev);
			PdfOffset anchor2 = sdata.Offset(0);

			anchor2.XPlacement = anchor1.XPlacement - (w1 - XCoordinate + Anchor2.XCoordinate);
			// The vertical part uses h1 (the font height passed in) in the same way that w1 is
			// used horizontally.
			anchor2.YPlacement = anchor1.YPlacement - (h1 - YCoordinate + Anchor2.YCoordinate);
			
			sdata.SetOffset(0, anchor2);

		}
	}

	#endregion

	#region Format 1-2
	/// <summary>
	/// Positioning format 1
	/// </summary>
	internal class TTFLookupSubTablePosSingle1 : TTFLookupSubTableWithCoverage
	{
		/// <summary>
		/// One record shared by every covered glyph. The coverage index only tests membership.
		/// </summary>
		public TTFValueRecord Value;

		public TTFLookupSubTablePosSingle1()
		{
		}
	
		public override bool CalcPos(TPdfShapeBuffer sdata, TTFLookupList Lookups, int Level, int[] GlyphWidths, int FontHeight, TGDef GDef, ushort LookupFlags)
		{
			int c = Coverage.CoverageIndex(sdata.Glyphs(0));

			if (c < 0) return false;
			Value.CalcOffset(sdata, 0);
			return true;
		}

	}
	#endregion
	#region Format 2

	/// <summary>
	/// Positioning format 1
	/// </summary>
	internal class TTFLookupSubTablePosSingle2 : TTFLookupSubTableWithCoverage
	{
		/// <summary>
		/// One record per covered glyph, indexed by coverage index. An index past the end counts as
		/// no match.
		/// </summary>
		public TTFValueRecord[] Values;

		public TTFLookupSubTablePosSingle2()
		{
		}
	
		public override bool CalcPos(TPdfShapeBuffer sdata, TTFLookupList Lookups, int Level, int[] GlyphWidths, int FontHeight, TGDef GDef, ushort LookupFlags)
		{
			int c = Coverage.CoverageIndex(sdata.Glyphs(0));

			if (c < 0 || c >= Values.Length) return false;
			Values[c].CalcOffset(sdata, 0);
			return true;

		}

	}
	#endregion
	
	#region Format 1-2
	/// <summary>
	/// Orders pair records by SecondGlyph alone, so each pair set must be sorted by second glyph
	/// for the binary search in TryGetValue.
	/// </summary>
	internal class TTFPairValueComparer: IComparer<TTFPairValue>
	{
		public static TTFPairValueComparer Instance =new TTFPairValueComparer ();

		public int Compare(TTFPairValue x, TTFPairValue y)
		{
			return x.SecondGlyph.CompareTo(y.SecondGlyph);
		}
	}

	/// <summary>
	/// Positioning format 2.
	/// </summary>
	internal class TTFLookupSubTablePosPair1_2 : TTFLookupSubTableWithCoverage
	{
		private TTFClassDef ClassDef1;
		private TTFClassDef ClassDef2;
		/// <summary>
		/// Two layouts share this array. With class definitions set, it is indexed [class of first
		/// glyph][class of second glyph]. Without them, it is indexed by the first glyph's coverage
		/// index and holds pair records sorted by second glyph.
		/// </summary>
		public TTFPairValue[][] PairSets;

		public TTFLookupSubTablePosPair1_2()
		{
		}


		internal void InitPairSets(int pairSetCount)
		{
			PairSets = new TTFPairValue[pairSetCount][];
		}


		internal void InitPairValues(int pairset, int pairValueCount)
		{
			PairSets[pairset] = new TTFPairValue[pairValueCount];
		}

		internal void SetClassDef1(TTFClassDef aClassDef)
		{
			ClassDef1 = aClassDef;
		}

		internal void SetClassDef2(TTFClassDef aClassDef)
		{
			ClassDef2 = aClassDef;
		}

		
		private bool TryGetValue(int CoverageIndex, ushort Glyph1, ushort Glyph2, out TTFPairValue ResultValue)
		{
			// A non-null ClassDef1 selects the class layout, and ClassDef2 must then be set as
			// well.
			if (ClassDef1 != null)
			{
				int c1 = ClassDef1.GetClassFromGlyph(Glyph1);
				int c2 = ClassDef2.GetClassFromGlyph(Glyph2);

				// Every row is taken to have the length of row 0, so the c2 bound is checked only
				// against that row.
				if (PairSets.Length < 1 || c1 < 0 || c1 >= PairSets.Length || c2 < 0 || c2 >= PairSets[0].Length)
				{
					ResultValue = new TTFPairValue();
					return false;
				}

				ResultValue = PairSets[c1][c2];
				return true;
			}
		
			TTFPairValue CompareKey = new TTFPairValue();
			CompareKey.SecondGlyph = Glyph2;
			// A negative result means the second glyph has no pair record with the first, and no
			// adjustment is made.
			int i = Array.BinarySearch(PairSets[CoverageIndex], CompareKey, TTFPairValueComparer.Instance);

			if (i < 0)
			{
				ResultValue = new TTFPairValue();
				return false;
			}
			
			ResultValue = PairSets[CoverageIndex][i];
			return true;
		}

		public override bool CalcPos(TPdfShapeBuffer sdata, TTFLookupList Lookups, int Level, int[] GlyphWidths, int FontHeight, TGDef GDef, ushort LookupFlags)
		{
			int c1 = Coverage.CoverageIndex(sdata.Glyphs(0));
			if (c1 < 0 || c1 >= PairSets.Length) return false;

			int kp;
			// The second glyph is the next one not skipped under the lookup flags, so kp can be
			// greater than 1 when marks lie between.
			if (!sdata.TryGetNext(GDef, LookupFlags, out kp)) return false;
		
			TTFPairValue pair;
			if (!TryGetValue(c1, sdata.Glyphs(0), sdata.Glyphs(kp), out pair)) return false;
			
			
			// Value1 adjusts the first glyph and Value2 the second glyph at kp. Both add to the
			// offsets already stored.
			pair.Value1.CalcOffset(sdata,0);
			pair.Value2.CalcOffset(sdata, kp);
			return true;
		}
	}
	#endregion	
	#region Format 3
	/// <summary>
	/// Positioning format 3.
	/// </summary>
	internal class TTFLookupSubTablePosCursive : TTFLookupSubTableWithCoverage
	{
		public TTFLookupSubTablePosCursive()
		{
		}
	
		/// <summary>
		/// Indexed by coverage index. The entry and exit anchors of one glyph share a record.
		/// </summary>
		private TTFEntryExitRecord[] EntryExit;

		internal void InitEntryExit(int entryExitCount)
		{
			EntryExit = new TTFEntryExitRecord[entryExitCount];
		}

		internal void SetEntryAnchor(int aEntryexit, TTFAnchor aAnchor)
		{
			// EntryExit holds structs, and assigning through the array element changes the stored
			// record itself.
			EntryExit[aEntryexit].Entry = aAnchor;
		}

		internal void SetExitAnchor(int aEntryexit, TTFAnchor aAnchor)
		{
			EntryExit[aEntryexit].Exit = aAnchor;
		}


		public override bool CalcPos(TPdfShapeBuffer sdata, TTFLookupList Lookups, int Level, int[] GlyphWidths, int FontHeight, TGDef GDef, ushort LookupFlags)
		{
			int c2 = Coverage.CoverageIndex(sdata.Glyphs(0));

			if (c2 < 0 || c2 >= EntryExit.Length) return false;
			int kp;
			// Both the current glyph and the previous non-skipped glyph must be covered. The
			// previous glyph's exit anchor is aligned with the current glyph's entry anchor, using
			// the previous glyph's width as w1.
			if (!sdata.TryGetPrevious(GDef, LookupFlags, out kp)) return false;
			int c1 = Coverage.CoverageIndex(sdata.Glyphs(kp));
			if (c1 < 0 || c1 >= EntryExit.Length) return false;
			EntryExit[c1].Exit.CalcAnchor(EntryExit[c2].Entry, sdata, FontMeasures.GlyphWidth(sdata.Glyphs(kp), GlyphWidths), FontHeight, kp);
			return true;
		}

	}
	#endregion
	
	#region Formats 1-2
	/// <summary>
	/// Positioning format 4.
	/// </summary>
	internal class TTFLookupSubTablePosMarkToBaseOrMark : TTFLookupSubTable
	{
		#region Private Fields
		/// <summary>
		/// Indexed [base coverage index][mark class].
		/// </summary>
		private TTFAnchor[][] BaseAnchor;
		private TTFMarkRecord[] MarkArray;
		#endregion

		#region Public Methods

		public bool IsMarkToMark;
		

		public TTFCoverage MarkCoverage;
		public TTFCoverage BaseCoverage;

		internal TTFLookupSubTablePosMarkToBaseOrMark(bool aIsMarkToMark)
		{
			IsMarkToMark = aIsMarkToMark;
		}


		internal void SetBaseCount(int baseCount)
		{
			BaseAnchor = new TTFAnchor[baseCount][];
		}


		internal void SetClassCount(int baserecord,  int classCount)
		{
			BaseAnchor[baserecord]  = new TTFAnchor[classCount];
		}


		internal void SetBaseAnchor(int baserecord, int classrec, TTFAnchor aAnchor)
		{
			BaseAnchor[baserecord][classrec] = aAnchor;
		}

		internal void SetMarkArray(TTFMarkRecord[] aMarkArray)
		{
			MarkArray = aMarkArray;
		}

		/// <summary>
		/// An earlier mark is found by stepping back with the lookup's own flags, a base by
		/// stepping back over marks. The mark's class then picks which anchor of that base is used.
		/// </summary>
		public override bool CalcPos(TPdfShapeBuffer sdata, TTFLookupList Lookups, int Level, int[] GlyphWidths, int FontHeight, TGDef GDef, ushort LookupFlags)
		{
			int kp;
			if (!sdata.TryGetPrevious(GDef, IsMarkToMark ? LookupFlags : (ushort)TPdfShapeBuffer.IgnoreMarks, out kp)) return false;

			int c = BaseCoverage.CoverageIndex(sdata.Glyphs(kp));
			if (c < 0 || c >= BaseAnchor.Length) return false;
			int bArray = MarkCoverage.CoverageIndex(sdata.Glyphs(0));
			if (bArray < 0 || bArray >= MarkArray.Length) return false;

			ushort markClass = MarkArray[bArray].GlyphClass;
			// markClass is unsigned, so only the upper bound needs checking.
			if (markClass >= BaseAnchor[c].Length) return false;
			
			TTFAnchor a1 = BaseAnchor[c][markClass];
			TTFAnchor a2 = MarkArray[bArray].MarkAnchor;

			// a1 lies on the base (or earlier mark) at kp and a2 on the current mark. The width of
			// the glyph at kp is passed as w1.
			a1.CalcAnchor(a2, sdata, FontMeasures.GlyphWidth(sdata.Glyphs(kp), GlyphWidths), FontHeight, kp);
			return true;
		}
		#endregion

	}
	#endregion
	
	#region Format 5
	/// <summary>
	/// Positioning format 5.
	/// </summary>
	internal class TTFLookupSubTablePosMarkToLigature : TTFLookupSubTable
	{
		#region Private Fields
		/// <summary>
		/// Indexed [ligature coverage index][component][mark class].
		/// </summary>
		private TTFAnchor[][][] LigatureAnchor;
		private TTFMarkRecord[] MarkArray;
		#endregion

		#region Public Methods

		public TTFCoverage MarkCoverage;
		public TTFCoverage LigatureCoverage;

		public TTFLookupSubTablePosMarkToLigature()
		{
		}

		
		internal void SetLigatureCount(int ligatureCount)
		{
			LigatureAnchor = new TTFAnchor[ligatureCount][][];
		}


		internal void SetComponentCount(int baserecord, int componentCount)
		{
			LigatureAnchor[baserecord] = new TTFAnchor[componentCount][];
		}


		internal void SetClassCount(int baserecord, int component, int classCount)
		{
			LigatureAnchor[baserecord][component] = new TTFAnchor[classCount];
		}

		internal void SetLigatureAnchor(int baserecord, int component, int classrec, TTFAnchor aAnchor)
		{
			LigatureAnchor[baserecord][component][classrec] = aAnchor;
		}

		internal void SetMarkArray(TTFMarkRecord[] aMarkArray)
		{
			MarkArray = aMarkArray;
		}

		public override bool CalcPos(TPdfShapeBuffer sdata, TTFLookupList Lookups, int Level, int[] GlyphWidths, int FontHeight, TGDef GDef, ushort LookupFlags)
		{
			int kp;
			// The ligature is always found by stepping back over marks, whatever flags the lookup
			// has.
			if (!sdata.TryGetPrevious(GDef, TPdfShapeBuffer.IgnoreMarks, out kp)) return false;

			int c3 = LigatureCoverage.CoverageIndex(sdata.Glyphs(kp));
			if (c3 < 0 || c3 >= LigatureAnchor.Length) return false;
			int c4 = MarkCoverage.CoverageIndex(sdata.Glyphs(0));
			if (c4 < 0 || c4 >= MarkArray.Length) return false;

			ushort klass = MarkArray[c4].GlyphClass;
			// The mark's recorded component picks which part of the ligature supplies the anchor.
			// A component the ligature does not have means no match.
			TPdfLigatureComponent component = sdata.Component(0);
			if (component.Component < 0 || component.Component >= LigatureAnchor[c3].Length) return false;
			if (klass >= LigatureAnchor[c3][component.Component].Length) return false;

			TTFAnchor a1 = LigatureAnchor[c3][component.Component][klass];
			TTFAnchor a2 = MarkArray[c4].MarkAnchor;

			a1.CalcAnchor(a2, sdata, FontMeasures.GlyphWidth(sdata.Glyphs(kp), GlyphWidths), FontHeight, kp);
			return true;
		}
		#endregion
	}
	#endregion

	#endregion

	#region Coverage format

	internal abstract class TTFCoverage
	{
		/// <summary>
		/// Returns the glyph's position in the coverage, or a negative value when the glyph is not
		/// covered. Callers only test for &lt; 0.
		/// </summary>
		public abstract int CoverageIndex(ushort glyph);
	}

	#region Format 1
	internal class TTFCoverageGlyph : TTFCoverage
	{
		private ushort[] Glyphs;

		public TTFCoverageGlyph ()
		{
		}

		public void InitGlyphs(int aCount)
		{
			Glyphs = new ushort[aCount];
		}

		public void AddGlyph (int index, ushort v)
		{
			Glyphs[index] = v;
		}

		public override int CoverageIndex(ushort glyph)
		{
			// The position in the sorted array is the coverage index, so the glyphs must be added
			// in ascending order. An absent glyph gives a negative complement of the insertion
			// point.
			int i = Array.BinarySearch(Glyphs, glyph);
			return i;
		}
	}

	#endregion
	#region Format2
	internal struct TTFCoverageRangeEntry
	{
		public ushort FirstGlyph;
		public ushort LastGlyph;
		public ushort StartCoverageIndex;

		public TTFCoverageRangeEntry (ushort aFirstGlyph, ushort aLastGlyph, ushort aStartCoverageIndex)
		{
			FirstGlyph = aFirstGlyph;
			LastGlyph = aLastGlyph;
			StartCoverageIndex = aStartCoverageIndex;
		}
	}

	internal class TTFCoverageRangeComparer: IComparer<TTFCoverageRangeEntry>
	{
		public static TTFCoverageRangeComparer Instance =new TTFCoverageRangeComparer ();

		/// <summary>
		/// Any overlap compares as equal. A one-glyph key therefore matches the range containing
		/// it, provided the ranges are sorted and do not overlap.
		/// </summary>
		public int Compare(TTFCoverageRangeEntry x, TTFCoverageRangeEntry y)
		{
			if (x.LastGlyph < y.FirstGlyph) return -1;
			if (y.LastGlyph < x.FirstGlyph) return 1;
			return 0;
		}
	}

	internal class TTFCoverageRange : TTFCoverage
	{
		private TTFCoverageRangeEntry[] Ranges;

		public TTFCoverageRange ()
		{
		}

		public void InitRanges(int aCount)
		{
			Ranges = new TTFCoverageRangeEntry[aCount];
		}

		

		public override int CoverageIndex(ushort glyph)
		{
			TTFCoverageRangeEntry key = new TTFCoverageRangeEntry(glyph, glyph,0);
			int i = Array.BinarySearch(Ranges, key, TTFCoverageRangeComparer.Instance);
			// Every miss is normalised to -1.
			if (i < 0) return -1;
			// For the range 10..20 starting at coverage index 5, glyph 13 gives 5 + 13 - 10 = 8.
			return Ranges[i].StartCoverageIndex + glyph - Ranges[i].FirstGlyph;
		}

		internal void AddRange(int index, ushort StartG, ushort EndG, ushort StartCovIdx)
		{
			Ranges[index] = new TTFCoverageRangeEntry(StartG, EndG, StartCovIdx);
		}
	}
	#endregion

	#endregion
}
namespace FlexCel.Pdf
{
	/// <summary>
	/// Used to take a sortable copy of the dictionary keys.
	/// </summary>
	internal class TWKeyList : List<ushort>
	{
		internal TWKeyList(ICollection<ushort> c): base(c){}
	}

	/// <summary>
	/// Records each used glyph's width and writes them as a PDF /W array. Glyphs missing from that
	/// array fall back to the DW value.
	/// </summary>
	internal class TUsedGlyphList
	{
		private const int FDW = 1000;

		private readonly Dictionary<ushort, double> FList;

		public TUsedGlyphList()
		{
			FList = new Dictionary<ushort, double>();
		}

		public void Add(ushort newc, double GlyphWidth)
		{
			// The first width given for a glyph wins. Later calls with the same glyph are ignored.
			if (!FList.ContainsKey(newc))
				FList[newc] = GlyphWidth;
		}

		public int DW()
		{
			return FDW;
		}

		public string W()
		{
			/* sample:
			      ...
		        /W [ 101 [ 708 ] 854 [ 708 276 333 708 ]  896 [ 548 708 ] 1020 [ 563 708 601 708 ] ]
		      */
		
			StringBuilder sb = new StringBuilder();
			// An empty list still yields a bracket pair so the array stays well formed.
			sb.Append(TPdfTokens.GetString(TPdfToken.OpenSquareBracket));

			TWKeyList l = new TWKeyList(FList.Keys);

			l.Sort();
			if (l.Count <= 0)
			{
				sb.Append(TPdfTokens.GetString(TPdfToken.CloseSquareBracket));
				return sb.ToString();
			}
		
			// Widths are compared as integers. Convert.ToInt32 rounds a double to the nearest
			// whole number, with ties to even.
			int lastw = Convert.ToInt32(FList[l[0]], CultureInfo.InvariantCulture);
			int idx = 0;
			int lastgldx = Convert.ToInt32(l[0]);
			bool dfSame = false;

			bool comma = false;
			// Groups sorted glyph ids into runs of equal width. The loop runs one step past the
			// end so that the last run is flushed, with glypth then set to the last glyph. For
			// glyphs 5, 6 and 7 at 500 and glyph 8 at 700, the output is the range 5 7 500
			// followed by 8 with a bracketed 700.
			for (int i = 1; i <= l.Count; i++)
			{
				ushort glypth = i == l.Count? l[i-1] : l[i];
				int glw = Convert.ToInt32(FList[glypth]);
				if (glw != lastw || i == l.Count)
				{
					// True when the run from idx to i - 1 holds at least three glyphs. Such a run
					// is written in the first-last-width range form.
					if (idx + 2 < i)
					{
						if (comma) sb.Append(TPdfTokens.GetString(TPdfToken.CloseSquareBracket) + TPdfTokens.NewLine);
						comma = false;
						// Long runs at the default width are left out, since DW already gives
						// those glyphs that width.
						if (lastw != FDW)
						{
							int fix = 0;
							// On the final flush glypth is the last glyph itself. Otherwise it is the
							// first glyph of the next run, so the end id is taken back to the glyph before it.
							if (i < l.Count) fix = glypth - l[i - 1];
							sb.Append(FlxConvert.ToString(lastgldx) + TPdfTokens.Space + FlxConvert.ToString(Convert.ToInt32(glypth - fix) + TPdfTokens.Space));
							sb.Append(lastw + TPdfTokens.NewLine);
						}
					}
					else
					{
						// Short runs use the start-id bracket form. If dfSame, the width is
						// appended inside the bracket already open. Otherwise any open bracket is
						// closed and a new start id opens one.
						if (!dfSame)
						{
							if (comma) sb.Append(TPdfTokens.GetString(TPdfToken.CloseSquareBracket) + TPdfTokens.NewLine);
							comma = false;
							sb.Append(Convert.ToInt32(lastgldx) + TPdfTokens.Space + TPdfTokens.GetString(TPdfToken.OpenSquareBracket));
							comma = true;
						}
						else
						{
							sb.Append(' ');
						}
						sb.Append(lastw);
					}
				
					// lastgldx still holds the start of the run just written, so dfSame checks
					// that the next run begins right after that start.
					dfSame = lastgldx + 1 == glypth;
					lastgldx = glypth;
					idx = i;
					lastw = Convert.ToInt32(glw);
				}
			}

			// Closes the last open bracket group before the outer array is ended.
			if (comma) sb.Append(TPdfTokens.GetString(TPdfToken.CloseSquareBracket) + TPdfTokens.NewLine);
			sb.Append(TPdfTokens.GetString(TPdfToken.CloseSquareBracket));
			return sb.ToString();
		}


	}
}
