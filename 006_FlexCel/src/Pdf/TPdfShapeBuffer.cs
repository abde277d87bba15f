/*
 * Keeps the glyph sequence of one text run while OpenType substitution and positioning lookups
 * run, together with the GSUB and GPOS feature lists. A cursor, CurrentInput, marks the glyph
 * being processed, and accessors take offsets relative to it, so -1 is the previous glyph.
 * Substitutions rebuild Input and keep the optional Components array the same length, so Count
 * changes with each replacement. Offsets exist only after CreateOffsets.
 */
#region Using Directives
using System;
using System.Diagnostics;
#endregion

namespace FlexCel.Pdf
{
	internal class TPdfShapeBuffer
	{
		private int CurrentInput;
		private PdfCharInfo[] Input;
        private readonly TTFFeatures[] FGSubFeatures;
        private readonly TTFFeatures[] FGPosFeatures;

		/// <summary>
		/// The first Next after construction or MoveToStart moves the cursor from glyph 0 to glyph
		/// 1.
		/// </summary>
		private int NextInput = 1;
		
		private PdfOffset[] Offsets;
		private TPdfLigatureComponent[] Components;

        public TPdfShapeBuffer(PdfCharInfo[] aInput, TTFFeatures[] aGSubFeatures, TTFFeatures[] aGPosFeatures)
		{
            Input = aInput;
            FGSubFeatures = aGSubFeatures;
            FGPosFeatures = aGPosFeatures;
		}

        public bool HasData()
		{
            return CurrentInput < Count;
		}

		public bool HasDataReversed()
		{
			return CurrentInput>=0 ==true;
		}

		internal void Next()
		{
			// Jumps to NextInput rather than CurrentInput + 1, so after NextWillBeAtLeast the walk
			// steps over the glyphs that call covered.
			CurrentInput = NextInput;
			NextInput += 1;
		}

		internal void NextReversed()
		{
			CurrentInput = NextInput;
			NextInput -= 1;
		}

		internal void MoveToStart()
		{
			CurrentInput = 0;
			NextInput = 1;
		}

		internal void MoveToStartReversed()
		{
			// On empty input the cursor becomes -1 and HasDataReversed is false at once.
			CurrentInput = Input.Length - 1;
			NextInput = CurrentInput - 1;
		}

		internal void MoveToEnd()
		{
			CurrentInput = Input.Length;
		}

		internal void NextWillBeAtLeast(int glyphCount)
		{
			// With the cursor at 3 and glyphCount 2, the next step lands at 5 or later. A larger
			// pending NextInput is kept.
			int min = CurrentInput + glyphCount;
			if (min > NextInput) NextInput = min;
		}

		public TTFFeatures[] GSubFeatures {get {return FGSubFeatures;}}
        public TTFFeatures[] GPosFeatures { get { return FGPosFeatures; } }

		public TPdfLigatureComponent Component(int p)
		{
			// Without components, or for an offset outside the array, a default component is
			// returned instead of throwing.
			if (Components == null || CurrentInput + p < 0 || CurrentInput + p >= Components.Length) return new TPdfLigatureComponent();
			return Components[CurrentInput + p];
		}


		public int Count
		{
			get 
			{
				return Input.Length;
			}
		}

		internal bool OutOfRange(int v)
		{
			int in2 = CurrentInput + v;
			return in2 < 0 || in2 >= Count;
		}

		/// <summary>
		/// Unlike Component, this method and UnicodeCharacter do no range check, so an offset where
		/// OutOfRange is true makes the array access throw.
		/// </summary>
		internal ushort Glyphs(int p)
		{
			return Input[CurrentInput + p].Glyph;
		}

		internal UnicodeList UnicodeCharacter(int p)
		{
			return Input[CurrentInput + p].Character;
		}

		internal void Replace(int glPos, ushort newGlyph)
		{
            Input[CurrentInput + glPos].Glyph = newGlyph;
		}

        /// <summary>
        /// With 5 glyphs, cursor 2, glPos 0 and 3 new glyphs, the result has 7. Items 0-1 are kept,
        /// 2-4 are new, and old items 3-4 move to 5-6.
        /// </summary>
        internal void ReplaceOneByMultiple(int glPos, ushort[] newGlyphs)
        {
            // With glPos 0 this makes the walk resume after the last inserted glyph.
            NextWillBeAtLeast(newGlyphs.Length);

            PdfCharInfo[] NewInput = new PdfCharInfo[Input.Length + newGlyphs.Length - 1];
            Array.Copy(Input, 0, NewInput, 0, CurrentInput + glPos); //Original chars.

            PdfCharInfo original = Input[CurrentInput + glPos];
            // New glyphs get the original code points one each only when the counts match;
            // otherwise every new glyph gets U+0000.
            bool useOriginalUnicode = original.Character.UnicodeCount == newGlyphs.Length;

            for (int j = 0; j < newGlyphs.Length; j++)
            {
                if (useOriginalUnicode)
                {
                    NewInput[CurrentInput + glPos + j] = new PdfCharInfo(newGlyphs[j], original.Character.UnicodeChar(j));
                }
                else
                {
                    NewInput[CurrentInput + glPos + j] = new PdfCharInfo(newGlyphs[j], '\u0000');
                }

            }

            Array.Copy(Input, CurrentInput + glPos + 1, NewInput, CurrentInput + glPos + newGlyphs.Length, Input.Length - (CurrentInput + glPos) - 1);
            Input = NewInput;

            if (Components != null)
            {
                TPdfLigatureComponent[] NewComponents = new TPdfLigatureComponent[Components.Length + newGlyphs.Length - 1];
                Array.Copy(Components, 0, NewComponents, 0, CurrentInput + glPos);//Original chars.

                for (int j = 0; j < newGlyphs.Length; j++)
                {
                    NewComponents[CurrentInput + glPos + j] = Components[CurrentInput + glPos];
                }

                Array.Copy(Components, CurrentInput + glPos + 1, NewComponents, CurrentInput + glPos + newGlyphs.Length, Components.Length - (CurrentInput + glPos) - 1);
                Components = NewComponents;
            }
        }

        /// <summary>
        /// Forms a ligature. sourcelen is the span covered, including glyphs GDef skips under
        /// LookupFlags, and targetlen is the number of matched glyphs. The ligature takes the
        /// span's first slot, skipped glyphs follow it in order, and Input shrinks by targetlen -
        /// 1.
        /// </summary>
        internal void ReplaceMultipleByOne(int startrep, int sourcelen, int targetlen, ushort newGlyph, TGDef GDef, ushort LookupFlags)
        {
            PdfCharInfo[] NewInput = new PdfCharInfo[Input.Length - targetlen + 1];
            int realstart = CurrentInput + startrep;
            Array.Copy(Input, 0, NewInput, 0, realstart);
            NewInput[realstart] = new PdfCharInfo(newGlyph, GetChars(Input, realstart, sourcelen, GDef, LookupFlags));

            int k = 1;
            int component = 0;
            ushort LastGlyph = Input[realstart].Glyph;

            // For the span A, m, B with m skipped (sourcelen 3, targetlen 2), m lands right after
            // the ligature with component 0 and last glyph A. B then raises the component count to
            // 1.
            if (sourcelen > targetlen)
            {
                for (int idx = 1; idx < sourcelen; idx++)
                {
                    ushort Current = Input[realstart + idx].Glyph;
                    if (!GDef.SkipChar(Current, LookupFlags))
                    {
                        component++;
                        LastGlyph = Current;
                    }
                    else
                    {
                        NewInput[realstart + k] = Input[realstart + idx];
                        CheckComponent(sourcelen, targetlen, GDef, NewInput, realstart, k, component, LastGlyph, Current);
                        k++;
                    }
                }

                if (Components != null) ResizeComponents(realstart, NewInput.Length, sourcelen, targetlen);
            }
            else
            {
                // With nothing skipped, only the glyph right after the span is checked. If it is a
                // mark, it is tied to the last component, targetlen - 1.
                if (realstart + sourcelen < Input.Length)
                {
                    ushort NextGlyph = Input[realstart + sourcelen].Glyph;
                    CheckComponent(sourcelen, targetlen, GDef, NewInput, realstart, 1, targetlen - 1, LastGlyph, NextGlyph);
                }

                if (Components != null) ResizeComponents(realstart, NewInput.Length, sourcelen, targetlen);
            }

            // Each skipped glyph is copied once, so k - 1 equals sourcelen - targetlen.
            Debug.Assert((targetlen + k - 1 == sourcelen));
            Debug.Assert(Components == null || Components.Length == NewInput.Length);

            Array.Copy(Input, realstart + sourcelen, NewInput, realstart + k, Input.Length - realstart - sourcelen);
            Input = NewInput;
        }

        /// <summary>
        /// Only marks get an entry. The array is created on demand, or resized to the new glyph
        /// count before writing, so the index refers to the rebuilt layout.
        /// </summary>
        private void CheckComponent(int sourcelen, int targetlen, TGDef GDef, PdfCharInfo[] NewInput, int realstart, int componentPos, int component, ushort LastGlyph, ushort glyph)
        {
            if (GDef.IsMark(glyph))
            {
                if (Components == null) Components = new TPdfLigatureComponent[NewInput.Length];
                else
                {
                    ResizeComponents(realstart, NewInput.Length, sourcelen, targetlen);
                }

                Components[realstart + componentPos] = new TPdfLigatureComponent(component, LastGlyph);

            }
        }

        private void ResizeComponents(int realstart, int NewLength, int sourcelen, int targetlen)
        {
            // Returns early if already sized, so calling it again after CheckComponent has resized
            // the array does nothing.
            if (Components.Length == NewLength) return;
            TPdfLigatureComponent[] NewComponents = new TPdfLigatureComponent[NewLength];
            Array.Copy(Components, 0, NewComponents, 0, realstart);
            int sed = (sourcelen - targetlen); 
            if (sed < 0) sed = 0;
            int endSourceLen = Components.Length - (realstart + sourcelen) - sed;
            if (endSourceLen > 0)
            {
                Array.Copy(Components, realstart + sourcelen + sed, NewComponents, realstart + targetlen - sourcelen + sed, endSourceLen);
            }

            Components = NewComponents;
        }

        /// <summary>
        /// Builds the ligature's code points from matched glyphs only. The first slot's First heads
        /// the list, and every other code point goes into the rest in order: 'f' and 'i' give First
        /// 'f' and rest ['i'].
        /// </summary>
        private static UnicodeList GetChars(PdfCharInfo[] input, int startrep, int tlen, TGDef GDef, ushort LookupFlags)
        {
            int uCount = 0;
            for (int i = 0; i < tlen; i++ )
            {
                if (GDef.SkipChar(input[startrep + i].Glyph, LookupFlags)) continue;
                uCount += input[startrep + i].Character.UnicodeCount;
            }

            // uCount includes the head code point, so the rest array holds one fewer.
            int[] rest = new int[uCount - 1];
            int k = 0;


            for (int i = 0; i < tlen; i++)
            {
                if (GDef.SkipChar(input[startrep + i].Glyph, LookupFlags)) continue;

                if (i > 0) 
                { 
                    rest[k] = input[startrep + i].Character.First; 
                    k++; 
                }

                int[] uc = input[startrep + i].Character.Rest;

                if (uc != null)
                {
                    for (int j = 0; j < uc.Length; j++)
                    {
                        rest[k] = uc[j]; 
                        k++;
                    }
                }
            }

            return new UnicodeList(input[startrep].Character.First, rest);
        }

        internal void CreateOffsets()
        {
            // Sized to the current glyph count, and the replacement methods never resize it, so
            // offsets are created after substitution.
            Offsets = new PdfOffset[Input.Length];
        }

        internal PdfOffset Offset(int p)
        {
            return Offsets[CurrentInput + p];
        }

        internal void SetOffset(int index, PdfOffset aPdfOffset)
        {
            Offsets[CurrentInput + index] = aPdfOffset;
        }

        /// <summary>
        /// Walks backwards past glyphs GDef skips under LookupFlags. prev is the offset of the
        /// first glyph that counts, or an out-of-range offset when the method returns false.
        /// </summary>
        public bool TryGetPrevious(TGDef GDef, ushort LookupFlags, out int prev)
        {
            prev = 0;

            while(true)
            {
                prev--;
                if (OutOfRange(prev)) return false;
                if (!GDef.SkipChar(Glyphs(prev), LookupFlags)) return true;
            }
        }

        public bool TryGetNext(TGDef GDef, ushort LookupFlags, out int next)
        {
            next = 0;

            while(true)
            {
                next++;
                if (OutOfRange(next)) return false;
                if (!GDef.SkipChar(Glyphs(next), LookupFlags)) return true;
            }
        }
	}
}
