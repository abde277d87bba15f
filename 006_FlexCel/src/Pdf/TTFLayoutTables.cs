/*
 * Models the OpenType layout data a font uses for glyph shaping and applies it to a shaping
 * buffer. That data covers glyph classes, substitution and positioning tables, and the script,
 * feature and lookup lists they share. TGSub and TGPos map each requested feature tag to lookup
 * indices. For each lookup they walk the buffer glyph by glyph, letting every subtable in order
 * try to act at the current position until one reports success. Subtables read the buffer relative
 * to its current glyph, so offset 0 is the glyph being tested, and they consult TGDef to step over
 * glyphs the lookup flags exclude. Chain contextual subtables re-enter other lookups of the same
 * list recursively, bounded by a nesting limit, and the feature and lookup lists report a count of
 * zero until their Init methods run.
 */
namespace FlexCel.Pdf {
    /// <summary>
    /// Carries no fields or behavior beyond a parameterless constructor.
    /// </summary>
    internal class TCFFFont
    {
        public TCFFFont()
        {
        }
    }

    /// <summary>
    /// Wraps the glyph class definition that decides, per lookup, which glyphs a match must step
    /// over.
    /// </summary>
    internal class TGDef
    {
        public TGDef()
        {
        }

        /// <summary>
        /// May stay null, in which case no glyph is skipped and none counts as a mark.
        /// </summary>
        public TTFClassDef GlyphClassDefinition;

        /// <summary>
        /// Maps the glyph's class to the matching ignore bit in LookupFlags. Example: a glyph of
        /// class Mark under flags containing LookupIgnoreMarks returns true, so matchers pass over
        /// it, while the same glyph under flags without that bit returns false. None, Component and
        /// class values outside the enum never cause a skip.
        /// </summary>
        public bool SkipChar(ushort glyph, ushort LookupFlags)
        {
            if (GlyphClassDefinition == null) return false;

            TGlyphClassDef g = (TGlyphClassDef)GlyphClassDefinition.GetClassFromGlyph(glyph);

            switch (g)
            {
                case TGlyphClassDef.None:
                    return false;
                case TGlyphClassDef.Base:
                    return ((LookupFlags & TTFFlag.LookupIgnoreBaseGlyphs) > 0);
                case TGlyphClassDef.Ligature:
                    return ((LookupFlags & TTFFlag.LookupIgnoreLigatures) > 0);
                case TGlyphClassDef.Mark:
                    return ((LookupFlags & TTFFlag.LookupIgnoreMarks) > 0);
                case TGlyphClassDef.Component:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True only when a class definition exists and places the glyph in the Mark class.
        /// </summary>
        internal bool IsMark(ushort glyph)
        {
            if (GlyphClassDefinition == null) return false;

            TGlyphClassDef g = (TGlyphClassDef)GlyphClassDefinition.GetClassFromGlyph(glyph);
            return (ushort)(g) == (ushort)TGlyphClassDef.Mark;
        }
    }

    /// <summary>
    /// Holds the three lists shared by substitution and positioning; they are created here so they
    /// are never null, though they hold no entries until initialized.
    /// </summary>
    internal abstract class TGSubGPos
    {
        public TTFScriptList ScriptList = new TTFScriptList();
        public TTFFeatureList FeatureList = new TTFFeatureList();
        public TTFLookupList LookupList = new TTFLookupList();

        protected TGSubGPos()
        {
        }
    }

    internal class TGSub : TGSubGPos
    {
        public TGSub()
        {
        }
        /// <summary>
        /// Runs substitution in the order of sdata.GSubFeatures, and within a feature in the order
        /// of its lookup indices, so earlier features see the text before later ones do. Each
        /// lookup makes a complete pass over the buffer before the next lookup starts. At each
        /// position the first subtable whose ReplaceGlyph returns true ends the search there, and
        /// the pass then advances one step whether or not anything matched. Top-level calls use
        /// nesting level 0.
        /// </summary>
        internal void Substitute(TPdfShapeBuffer sdata, TGDef GDef)
        {
            FlexCel.Pdf.TTFFeatures[] f = sdata.GSubFeatures;
            if (f == null || f.Length == 0) return;

            for (int h = 0; h < f.Length; h++)
            {
                ushort[] FLookups = FeatureList.GetLookups(f[h]);
                if (FLookups == null) continue;

                for (int j = 0; j < FLookups.Length; j++)
                {
                    TTFLookupTable k = LookupList[FLookups[j]];
                    // Type 8 lookups are walked from the end of the buffer toward the start, all
                    // others forward.
                    if (k.IsReverse(true))
                    {
                        sdata.MoveToStartReversed();

                        while (sdata.HasDataReversed())
                        {
                            for (int i = 0; i < k.Subtables.Length; i++)
                            {
                                TTFLookupSubTable subt = k.Subtables[i];
                                if (subt == null) continue;

                                if (subt.ReplaceGlyph(sdata, LookupList, 0, GDef, k.LookupFlags))
                                {
                                    break;
                                }
                            }

                            sdata.NextReversed();
                        }
                    }
                    else
                    {
                        sdata.MoveToStart();

                        while (sdata.HasData())
                        {
                            for (int i = 0; i < k.Subtables.Length; i++)
                            {
                                TTFLookupSubTable subt = k.Subtables[i];
                                if (subt == null) continue;

                                if (subt.ReplaceGlyph(sdata, LookupList, 0, GDef, k.LookupFlags))
                                {
                                    break;
                                }
                            }

                            sdata.Next();
                        }
                    }
                }
            }
        }
    }

    internal class TGPos : TGSubGPos
    {
        public TGPos()
        {
        }

        /// <summary>
        /// Applies positioning for each feature in sdata.GPosFeatures, running every lookup of the
        /// feature as its own forward pass over the buffer. GlyphWidths, FontHeight and GDef are
        /// handed unchanged to the subtables, which make the adjustments. The first subtable
        /// returning true at a position stops the search there before the buffer advances.
        /// </summary>
        internal void CalcPos(TPdfShapeBuffer sdata, int[] GlyphWidths, int FontHeight, TGDef GDef)
        {
            FlexCel.Pdf.TTFFeatures[] f = sdata.GPosFeatures;
            if (f == null || f.Length == 0) return;

            for (int h = 0; h < f.Length; h++)
            {
                ushort[] FLookups = FeatureList.GetLookups(f[h]);
                if (FLookups == null) continue;
                for (int j = 0; j < FLookups.Length; j++)
                {
                    sdata.MoveToStart();
                    while (sdata.HasData())
                    {
                        TTFLookupTable k = LookupList[FLookups[j]];
                        for (int i = 0; i < k.Subtables.Length; i++)
                        {
                            TTFLookupSubTable subt = k.Subtables[i];
                            if (subt == null) continue;

                            if (subt.CalcPos(sdata, LookupList, 0, GlyphWidths, FontHeight, GDef, k.LookupFlags))
                            {
                                break;
                            }
                        }

                        sdata.Next();
                    }
                }
            }
        }
    }

    internal class TTFScriptList
    {
        /// <summary>
        /// Sized by InitScripts, which must run before the indexer is used.
        /// </summary>
        private TTFScriptTable[] ScriptTables;

        public TTFScriptList()
        {
        }

        /// <summary>
        /// Replaces any previous contents with aScriptCount fresh, empty tables that are then
        /// filled in place.
        /// </summary>
        internal void InitScripts(int aScriptCount)
        {
            ScriptTables = new TTFScriptTable[aScriptCount];
            for (int i = 0; i < ScriptTables.Length; i++)
            {
                ScriptTables[i] = new TTFScriptTable();
            }
        }

        public TTFScriptTable this[int index] => ScriptTables[index];
    }

    internal class TTFScriptTable
    {
        public uint Tag;
        internal ushort ReqFeatureIndex;

        private ushort[] Features;
        public TTFScriptTable()
        {
        }

        internal void SetFeatures(ushort[] aFeatures)
        {
            // Keeps the array reference passed in rather than a copy.
            Features = aFeatures;
        }
    }

    internal class TTFFeatureList
    {
        private TTFFeatureTable[] FeatureTables;
        public TTFFeatureList()
        {
        }

        /// <summary>
        /// Zero before InitTables, so GetLookups returns null instead of touching a null array.
        /// </summary>
        public int Count => FeatureTables != null ? FeatureTables.Length : 0;

        internal void InitTables(int featureCount)
        {
            FeatureTables = new TTFFeatureTable[featureCount];
            for (int i = 0; i < featureCount; i++)
            {
                FeatureTables[i] = new TTFFeatureTable();
            }
        }

        public TTFFeatureTable this[int index] => FeatureTables[index];

        /// <summary>
        /// Linear search comparing each table's tag with the numeric value of feat. It returns the
        /// lookups of the first table with that tag, so a later table with the same tag is never
        /// used. Null means the feature is absent or the list is empty, and callers then skip the
        /// feature.
        /// </summary>
        public ushort[] GetLookups(TTFFeatures feat)
        {
            for (int i = 0; i < Count; i++)
            {
                if (FeatureTables[i].Tag == (uint)(int)feat) return FeatureTables[i].Lookups;
            }
            return null;
        }
    }

    internal class TTFFeatureTable
    {
        internal uint Tag;
        internal ushort[] Lookups;

        public TTFFeatureTable()
        {
        }

        internal void SetLookups(ushort[] aLookups)
        {
            Lookups = aLookups;
        }
    }

    internal class TTFLookupList
    {
        private TTFLookupTable[] LookupTables;

        public TTFLookupList()
        {
        }

        /// <summary>
        /// Replaces any previous contents with aTableCount empty lookup tables that are filled in
        /// place.
        /// </summary>
        public void InitList(int aTableCount)
        {
            LookupTables = new TTFLookupTable[aTableCount];
            for (int i = 0; i < aTableCount; i++)
            {
                LookupTables[i] = new TTFLookupTable();
            }
        }

        public int Count => LookupTables != null ? LookupTables.Length : 0;

        public TTFLookupTable this[int index] => LookupTables[index];
    }

    internal class TTFLookupTable
    {
        internal ushort LookupType;
        /// <summary>
        /// Passed on to every subtable call as LookupFlags, which TGDef uses to choose glyphs to
        /// skip.
        /// </summary>
        internal ushort LookupFlags;
        internal TTFLookupSubTable[] Subtables;

        public TTFLookupTable()
        {
        }

        /// <summary>
        /// Slots stay null until AddSubTable fills them; every caller skips null slots.
        /// </summary>
        public void InitSubTables(int aCount)
        {
            Subtables = new TTFLookupSubTable[aCount];
        }

        public void AddSubTable(int index, TTFLookupSubTable subtable)
        {
            Subtables[index] = subtable;
        }

        /// <summary>
        /// Only substitution lookups of type 8 count as reverse; with IsGSub false the result is
        /// always false.
        /// </summary>
        public bool IsReverse(bool IsGSub)
        {
            return ((IsGSub && LookupType == 8) ? true : false);
        }
    }

    /// <summary>
    /// Both operations default to no match, so a subtable overrides only the one it implements.
    /// Level counts nesting through chained lookups, starting at 0.
    /// </summary>
    internal abstract class TTFLookupSubTable
    {
        protected TTFLookupSubTable()
        {
        }

        /// <summary>
        /// Deepest nesting allowed before the chain contextual helpers throw, which stops lookups
        /// that reference each other in a loop.
        /// </summary>
        public const int MaxNestedLookups = 100;

        public virtual bool ReplaceGlyph(TPdfShapeBuffer sdata, TTFLookupList Lookups, int Level, TGDef GDef, ushort LookupFlags)
        {
            return false;
        }

        public virtual bool CalcPos(TPdfShapeBuffer sdata, TTFLookupList Lookups, int Level, int[] GlyphWidths, int FontHeight, TGDef GDef, ushort LookupFlags)
        {
            return false;
        }
    }

    internal abstract class TTFLookupSubTableWithCoverage : TTFLookupSubTable
    {
        /// <summary>
        /// Maps the current glyph to an index, negative when the glyph is not covered; subclasses
        /// use that index to choose their data.
        /// </summary>
        internal TTFCoverage Coverage;
        protected TTFLookupSubTableWithCoverage()
        {
        }
    }

    internal class TTFLookupSubTableSubstSingle1 : TTFLookupSubTableWithCoverage
    {
        /// <summary>
        /// Signed offset added to every covered glyph ID.
        /// </summary>
        public int DeltaGlyphID;
        public TTFLookupSubTableSubstSingle1()
        {
        }

        /// <summary>
        /// Example: covered glyph 40 with DeltaGlyphID -2 becomes glyph 38; the coverage index
        /// serves only as a yes/no test here.
        /// </summary>
        public override bool ReplaceGlyph(TPdfShapeBuffer sdata, TTFLookupList Lookups, int Level, TGDef GDef, ushort LookupFlags)
        {
            int coverage = Coverage.CoverageIndex(sdata.Glyphs(0));
            if (coverage < 0) return false;

            sdata.Replace(0, (ushort)(sdata.Glyphs(0) + DeltaGlyphID));
            return true;
        }
    }

    internal class TTFLookupSubTableSubstSingle2 : TTFLookupSubTableWithCoverage
    {
        /// <summary>
        /// Replacement glyph per coverage index, sized by InitGlyphs.
        /// </summary>
        private int[] GlyphID;
        public TTFLookupSubTableSubstSingle2()
        {
        }

        internal void InitGlyphs(int aCount)
        {
            GlyphID = new int[aCount];
        }

        internal void AddGlyphID(int index, short id)
        {
            GlyphID[index] = id;
        }

        /// <summary>
        /// Glyph with coverage index 3 becomes GlyphID[3]; an index past the array gives no match
        /// instead of throwing.
        /// </summary>
        public override bool ReplaceGlyph(TPdfShapeBuffer sdata, TTFLookupList Lookups, int Level, TGDef GDef, ushort LookupFlags)
        {
            int coverage = Coverage.CoverageIndex(sdata.Glyphs(0));
            if (coverage < 0 || coverage >= GlyphID.Length) return false;

            sdata.Replace(0, (ushort)GlyphID[coverage]);
            return true;
        }
    }

    internal class TTFLookupSubTableSubstMultiple : TTFLookupSubTableWithCoverage
    {
        /// <summary>
        /// One replacement sequence per coverage index.
        /// </summary>
        private ushort[][] Sequences;
        public TTFLookupSubTableSubstMultiple()
        {
        }

        internal void InitSequences(int aCount)
        {
            Sequences = new ushort[aCount][];
        }

        internal void AddSequence(int index, ushort[] seq)
        {
            Sequences[index] = seq;
        }

        /// <summary>
        /// Replaces the current glyph with the whole sequence stored at its coverage index, with
        /// the same bounds check as single substitution.
        /// </summary>
        public override bool ReplaceGlyph(TPdfShapeBuffer sdata, TTFLookupList Lookups, int Level, TGDef GDef, ushort LookupFlags)
        {
            int coverage = Coverage.CoverageIndex(sdata.Glyphs(0));
            if (coverage < 0 || coverage >= Sequences.Length) return false;

            sdata.ReplaceOneByMultiple(0, Sequences[coverage]);
            return true;
        }
    }

    /// <summary>
    /// Components lists the glyphs that must follow the first glyph; the first one is implied by
    /// the coverage of the owning subtable.
    /// </summary>
    internal struct TTFLigature {
        public ushort LigGlyph;
        public ushort[] Components;

        public TTFLigature(ushort[] aComponents, ushort aLigGlyph)
        {
            LigGlyph = aLigGlyph;
            Components = aComponents;
        }
        /// <summary>
        /// Matches Components from offset index0 onward, stepping over glyphs GDef says to skip, so
        /// GDef must not be null. GlyphsToReplace is the span from index0 to the last matched
        /// component, skipped glyphs included. Example: components b, c and a buffer of mark, b, c
        /// after the current glyph with marks ignored; offset 1 is skipped, offsets 2 and 3 match,
        /// and GlyphsToReplace = 3 - 1 + 1 = 3.
        /// </summary>
        internal bool Matches(TPdfShapeBuffer sdata, int index0, TGDef GDef, ushort LookupFlags, out int GlyphsToReplace)
        {
            GlyphsToReplace = 0;
            // Early reject: even with no skipped glyphs the last component would fall outside the
            // buffer.
            if (sdata.OutOfRange(index0 + Components.Length - 1)) return false;

            int i = 0;
            // Starts one before index0 because the loop increments first; a skipped glyph advances
            // j without advancing i.
            int j = index0 - 1;
            while (i < Components.Length)
            {
                j++;
                if (sdata.OutOfRange(j)) return false;

                ushort g = sdata.Glyphs(j);
                if (GDef.SkipChar(g, LookupFlags)) continue;
                if (Components[i] != g) return false;
                i++;
            }

            GlyphsToReplace = j - index0 + 1;
            return true;
        }
    }

    internal class TTFLookupSubTableSubstLigature : TTFLookupSubTableWithCoverage
    {
        /// <summary>
        /// Ligature sets indexed by coverage index; each set holds candidates tried in stored
        /// order.
        /// </summary>
        private TTFLigature[][] Ligatures;
        public TTFLookupSubTableSubstLigature()
        {
        }

        internal void InitLigatureSets(int aCount)
        {
            Ligatures = new TTFLigature[aCount][];
        }

        internal void InitLigatureTable(int LigSet, int ligatureTableCount)
        {
            Ligatures[LigSet] = new TTFLigature[ligatureTableCount];
        }

        internal void AddLigature(int LigSet, int LigTable, ushort[] aComponents, ushort aLigGlyph)
        {
            Ligatures[LigSet][LigTable] = new TTFLigature(aComponents, aLigGlyph);
        }

        /// <summary>
        /// Tries each ligature of the current glyph's set, matching from offset 1, and the first
        /// match wins. A shorter ligature stored before a longer one with the same leading
        /// components is therefore formed instead of it.
        /// </summary>
        public override bool ReplaceGlyph(TPdfShapeBuffer sdata, TTFLookupList Lookups, int Level, TGDef GDef, ushort LookupFlags)
        {
            int coverage = Coverage.CoverageIndex(sdata.Glyphs(0));
            if (coverage < 0 || coverage >= Ligatures.Length) return false;

            TTFLigature[] l = Ligatures[coverage];
            for (int j = 0; j < l.Length; j++)
            {
                int GlyphsToReplace;
                if (l[j].Matches(sdata, 1, GDef, LookupFlags, out GlyphsToReplace))
                {
                    // Passes the matched span after the first glyph, skipped glyphs included, and
                    // the component count including the current glyph.
                    sdata.ReplaceMultipleByOne(0, GlyphsToReplace, l[j].Components.Length + 1, l[j].LigGlyph, GDef, LookupFlags);
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Backtrack glyphs lie before the current glyph, input glyphs after it and lookahead glyphs
    /// after the input; Subst holds the nested lookups to run on a match.
    /// </summary>
    internal class TTFLookupContextualSubRule
    {
        public ushort[] BacktrackGlyphs;
        public ushort[] InputGlyphs;
        public ushort[] LookaheadGlyphs;
        public TTFSubstPosLookupRecord[] Subst;

        public TTFLookupContextualSubRule()
        {
        }

        /// <summary>
        /// Matches the input glyphs from offset index0 forward, then backtrack glyphs backward
        /// starting two before index0, then lookahead glyphs after the last matched input glyph.
        /// All three steps pass over glyphs GDef skips. With IsType2 each buffer glyph is first
        /// turned into a class through the matching ClassDef, and a missing ClassDef means no
        /// match. GlyphsToReplace counts only the input span, skipped glyphs included.
        /// </summary>
        internal bool Matches(TPdfShapeBuffer sdata, int index0, TTFClassDef BacktrackClassDef, TTFClassDef InputClassDef, TTFClassDef LookaheadClassDef, bool IsType2, TGDef GDef, ushort LookupFlags, out int GlyphsToReplace)
        {
            GlyphsToReplace = 0;
            // InputGlyphs must not be null; this early reject assumes no skipped glyphs.
            if (sdata.OutOfRange(index0 + InputGlyphs.Length - 1)) return false;

            int i = 0;
            int j = index0 - 1;
            while (i < InputGlyphs.Length)
            {
                j++;
                if (sdata.OutOfRange(j)) return false;

                ushort g = sdata.Glyphs(j);
                if (GDef.SkipChar(g, LookupFlags)) continue;

                if (IsType2)
                {
                    if (InputClassDef == null) return false;
                    g = InputClassDef.GetClassFromGlyph(g);
                }
                if (InputGlyphs[i] != g) return false;
                i++;
            }

            // With index0 of 1 the first backtrack glyph read is at offset -1, just before the
            // current glyph, and later entries of BacktrackGlyphs lie further back. Null means no
            // backtrack context is checked.
            if (BacktrackGlyphs != null)
            {
                i = 0;
                int j2 = index0 - 1;
                while (i < BacktrackGlyphs.Length)
                {
                    j2--;
                    if (sdata.OutOfRange(j2)) return false;

                    ushort g = sdata.Glyphs(j2);
                    if (GDef.SkipChar(g, LookupFlags)) continue;

                    if (IsType2)
                    {
                        if (BacktrackClassDef == null) return false;
                        g = BacktrackClassDef.GetClassFromGlyph(g);
                    }
                    if (BacktrackGlyphs[i] != g) return false;
                    i++;
                }
            }

            if (LookaheadGlyphs != null)
            {
                // Early reject assuming no skipped glyphs between the input and the lookahead.
                if (sdata.OutOfRange(index0 + InputGlyphs.Length + LookaheadGlyphs.Length - 1)) return false;

                // Lookahead continues from the last matched input position, so glyphs skipped
                // inside the input run are not read again.
                int j3 = j;
                i = 0;
                while (i < LookaheadGlyphs.Length)
                {
                    j3++;
                    if (sdata.OutOfRange(j3)) return false;

                    ushort g = sdata.Glyphs(j3);
                    if (GDef.SkipChar(g, LookupFlags)) continue;

                    if (IsType2)
                    {
                        if (LookaheadClassDef == null) return false;
                        g = LookaheadClassDef.GetClassFromGlyph(g);
                    }
                    if (LookaheadGlyphs[i] != g) return false;
                    i++;
                }
            }

            // Example: index0 1 with input glyphs matched at offsets 1 and 2 gives 2; with no
            // input glyphs j stays at 0 and the count is 0.
            GlyphsToReplace = j - index0 + 1;
            return true;
        }
    }

    /// <summary>
    /// Maps a glyph ID to a class number; the subclasses return class 0 for glyphs they do not
    /// list.
    /// </summary>
    internal abstract class TTFClassDef
    {
        internal abstract ushort GetClassFromGlyph(ushort Glyph);
        protected TTFClassDef()
        {
        }
    }


    internal class TTFClassDef1 : TTFClassDef
    {
        /// <summary>
        /// First glyph of the contiguous run described by MapGlyphToClass.
        /// </summary>
        internal ushort StartGlyphId;
        internal ushort[] MapGlyphToClass;

        public TTFClassDef1()
        {
        }

        internal void InitClassValues(int glyphCount)
        {
            MapGlyphToClass = new ushort[glyphCount];
        }

        internal void AddClassValue(int GlyphOffsef, ushort classvalue)
        {
            MapGlyphToClass[GlyphOffsef] = classvalue;
        }

        /// <summary>
        /// Example: StartGlyphId 50 with 10 entries maps glyphs 50 to 59 to MapGlyphToClass[0]
        /// through [9], and glyph 49 or 60 gets class 0. The subtraction is done in int, so it
        /// cannot wrap.
        /// </summary>
        internal override ushort GetClassFromGlyph(ushort Glyph)
        {
            if (Glyph < StartGlyphId || Glyph - StartGlyphId >= MapGlyphToClass.Length) return 0; //Gets class 0 for all undefined glyphs
            return MapGlyphToClass[Glyph - StartGlyphId];
        }
    }


    /// <summary>
    /// Glyph range with both ends inclusive, plus the class it maps to.
    /// </summary>
    internal struct TTFClassDefRangeEntry
    {
        public ushort FirstGlyph;
        public ushort LastGlyph;
        public ushort ClassDef;

        public TTFClassDefRangeEntry(ushort aFirstGlyph, ushort aLastGlyph, ushort aClassDef)
        {
            FirstGlyph = aFirstGlyph;
            LastGlyph = aLastGlyph;
            ClassDef = aClassDef;
        }
    }

    /// <summary>
    /// Orders ranges by position and reports overlapping ones as equal. A one-glyph probe range
    /// therefore finds the range containing it during a binary search, which works consistently
    /// only while the ranges are disjoint.
    /// </summary>
    internal class TTFClassDefRangeComparer : System.Collections.Generic.IComparer<TTFClassDefRangeEntry>
    {
        public TTFClassDefRangeComparer()
        {
        }

        /// <summary>
        /// Shared instance; the comparer holds no state.
        /// </summary>
        public static TTFClassDefRangeComparer Instance = new TTFClassDefRangeComparer();

        public int Compare(TTFClassDefRangeEntry x, TTFClassDefRangeEntry y)
        {
            if (x.LastGlyph < y.FirstGlyph) return -1;
            if (y.LastGlyph < x.FirstGlyph) return 1;

            return 0;
        }
    }

    internal class TTFClassDef2 : TTFClassDef
    {
        /// <summary>
        /// Must be sorted by glyph and free of overlaps for the binary search to find the right
        /// range.
        /// </summary>
        private TTFClassDefRangeEntry[] Ranges;

        public TTFClassDef2()
        {
        }

        internal void InitRanges(int classRangeCount)
        {
            Ranges = new TTFClassDefRangeEntry[classRangeCount];
        }

        internal void AddRange(int index, ushort StartG, ushort EndG, ushort ClassDef)
        {
            Ranges[index] = new TTFClassDefRangeEntry(StartG, EndG, ClassDef);
        }

        /// <summary>
        /// Example: ranges 10 to 19 of class 1 and 30 to 39 of class 2. Glyph 35 overlaps the
        /// second range and gets class 2, while glyph 25 falls in the gap, BinarySearch returns a
        /// negative value, and the class is 0.
        /// </summary>
        internal override ushort GetClassFromGlyph(ushort glyph)
        {
            TTFClassDefRangeEntry tmp = new TTFClassDefRangeEntry(glyph, glyph, 0);
            int i = System.Array.BinarySearch<TTFClassDefRangeEntry>(Ranges, tmp, TTFClassDefRangeComparer.Instance);
            if (i < 0) return 0; //not found, default to class 0.

            return Ranges[i].ClassDef;
        }
    }

    /// <summary>
    /// Helpers shared by chained contextual subtables to run nested lookups once a rule matches.
    /// </summary>
    internal class TTFLookupSubTableSubstChainContextual : TTFLookupSubTableWithCoverage
    {
        public TTFLookupSubTableSubstChainContextual()
        {
        }

        /// <summary>
        /// Runs each record's lookup through its subtables at Level + 1, stopping at the first
        /// subtable that succeeds; records pointing past the lookup list are ignored. Nested
        /// subtables may themselves be contextual and call back here, which is why Level is checked
        /// first.
        /// </summary>
        protected void Substitute(TTFSubstPosLookupRecord[] Subst, TPdfShapeBuffer sdata, TTFLookupList Lookups, int Level, int GlyphCount, TGDef GDef)
        {
            // Throws once nesting passes MaxNestedLookups; a lookup naming itself recurses at
            // levels 1, 2 and onward and stops when Level reaches 101.
            if (Level > TTFLookupSubTable.MaxNestedLookups) FlexCel.Core.FlxMessages.ThrowException(FlexCel.Core.FlxErr.ErrMaxNestedLookups);

            for (int i = 0; i < Subst.Length; i++)
            {
                TTFSubstPosLookupRecord s = Subst[i];
                if (s.LookupListIndex >= Lookups.Count) continue;

                TTFLookupTable lt = Lookups[s.LookupListIndex];
                for (int j = 0; j < lt.Subtables.Length; j++)
                {
                    TTFLookupSubTable subt = lt.Subtables[j];
                    if (subt == null) continue;

                    if (subt.ReplaceGlyph(sdata, Lookups, Level + 1, GDef, lt.LookupFlags))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Positioning counterpart of Substitute, with the same level limit and index check.
        /// </summary>
        protected void Position(TTFSubstPosLookupRecord[] Posrec, TPdfShapeBuffer sdata, TTFLookupList Lookups, int Level, int GlyphCount, int[] GlyphWidths, int FontHeight, TGDef GDef)
        {
            if (Level > TTFLookupSubTable.MaxNestedLookups) FlexCel.Core.FlxMessages.ThrowException(FlexCel.Core.FlxErr.ErrMaxNestedLookups);

            for (int i = 0; i < Posrec.Length; i++)
            {
                TTFSubstPosLookupRecord s = Posrec[i];
                if (s.LookupListIndex >= Lookups.Count) continue;

                TTFLookupTable lt = Lookups[s.LookupListIndex];
                for (int j = 0; j < lt.Subtables.Length; j++)
                {
                    TTFLookupSubTable subt = lt.Subtables[j];
                    if (subt == null) continue;

                    if (subt.CalcPos(sdata, Lookups, Level + 1, GlyphWidths, FontHeight, GDef, lt.LookupFlags))
                    {
                        break;
                    }
                }
            }
            // Hands the matched input span length to the buffer after the nested lookups have run;
            // Substitute makes no such call.
            sdata.NextWillBeAtLeast(GlyphCount);
        }

    }


    /// <summary>
    /// Serves both glyph-based and class-based rules; IsType2 decides whether Matches compares
    /// glyph IDs or classes.
    /// </summary>
    internal class TTFLookupSubTableSubstChainContextual1_2 : TTFLookupSubTableSubstChainContextual
    {
        private TTFClassDef BacktrackClassDef;
        private TTFClassDef InputClassDef;
        private TTFClassDef LookaheadClassDef;
        private readonly bool IsType2;
        /// <summary>
        /// Rule sets indexed by coverage index, or by the input class of the first glyph when
        /// InputClassDef is set.
        /// </summary>
        private TTFLookupContextualSubRule[][] SubRuleSets;
        public TTFLookupSubTableSubstChainContextual1_2(bool aIsType2)
        {
            IsType2 = aIsType2;
        }

        internal void SetBacktrackClassDef(TTFClassDef cd)
        {
            BacktrackClassDef = cd;
        }

        internal void SetInputClassDef(TTFClassDef cd)
        {
            InputClassDef = cd;
        }
        internal void SetLookaheadClassDef(TTFClassDef cd)
        {
            LookaheadClassDef = cd;
        }

        internal void InitSubRuleSets(int subRuleSetCount)
        {
            SubRuleSets = new TTFLookupContextualSubRule[subRuleSetCount][];
        }

        internal void InitSubRule(int subruleset, int subRuleCount)
        {
            SubRuleSets[subruleset] = new TTFLookupContextualSubRule[subRuleCount];
        }

        /// <summary>
        /// Stores the arrays as given; null backtrack or lookahead means that context is not
        /// checked.
        /// </summary>
        internal void AddSubRule(int subruleset, int subrule, ushort[] BacktrackGlyphs, ushort[] InputGlyphs, ushort[] LookaheadGlyphs, TTFSubstPosLookupRecord[] subst)
        {
            SubRuleSets[subruleset][subrule] = new TTFLookupContextualSubRule();
            SubRuleSets[subruleset][subrule].BacktrackGlyphs = BacktrackGlyphs;
            SubRuleSets[subruleset][subrule].InputGlyphs = InputGlyphs;
            SubRuleSets[subruleset][subrule].LookaheadGlyphs = LookaheadGlyphs;
            SubRuleSets[subruleset][subrule].Subst = subst;
        }

        /// <summary>
        /// Tries the rules of the selected set in stored order and runs the substitutions of the
        /// first match only.
        /// </summary>
        public override bool ReplaceGlyph(TPdfShapeBuffer sdata, TTFLookupList Lookups, int Level, TGDef GDef, ushort LookupFlags)
        {
            int CoverageIndex;
            if (!PreMatch(sdata, out CoverageIndex)) return false;

            TTFLookupContextualSubRule[] l = SubRuleSets[CoverageIndex];
            for (int j = 0; j < l.Length; j++)
            {
                int GlyphsToReplace;
                if (l[j].Matches(sdata, 1, BacktrackClassDef, InputClassDef, LookaheadClassDef, IsType2, GDef, LookupFlags, out GlyphsToReplace))
                {
                    Substitute(l[j].Subst, sdata, Lookups, Level, GlyphsToReplace, GDef);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same rule selection as ReplaceGlyph, but runs positioning lookups for the matching rule.
        /// </summary>
        public override bool CalcPos(TPdfShapeBuffer sdata, TTFLookupList Lookups, int Level, int[] GlyphWidths, int FontHeight, TGDef GDef, ushort LookupFlags)
        {
            int CoverageIndex;
            if (!PreMatch(sdata, out CoverageIndex)) return false;

            TTFLookupContextualSubRule[] l = SubRuleSets[CoverageIndex];
            for (int j = 0; j < l.Length; j++)
            {
                int GlyphsToReplace;
                if (l[j].Matches(sdata, 1, BacktrackClassDef, InputClassDef, LookaheadClassDef, IsType2, GDef, LookupFlags, out GlyphsToReplace))
                {
                    Position(l[j].Subst, sdata, Lookups, Level, GlyphsToReplace, GlyphWidths, FontHeight, GDef);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The current glyph must be in Coverage to match at all. Example: with InputClassDef set,
        /// a covered glyph of input class 2 selects SubRuleSets[2] whatever its coverage index, and
        /// a class beyond the last set gives no match.
        /// </summary>
        private bool PreMatch(TPdfShapeBuffer sdata, out int CoverageIndex)
        {
            CoverageIndex = Coverage.CoverageIndex(sdata.Glyphs(0));
            if (CoverageIndex < 0) return false; //Glyph is not found on coverage, no match.

            if (InputClassDef != null)
            {
                // The class replaces the coverage index as the rule set selector.
                CoverageIndex = InputClassDef.GetClassFromGlyph(sdata.Glyphs(0));
            }
            if (CoverageIndex < 0 || CoverageIndex >= SubRuleSets.Length) return false; //This glyph does not have any rules; stop analizing.

            return true;
        }
    }
}
