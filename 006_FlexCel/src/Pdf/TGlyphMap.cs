/*
 * Maps old glyph codes to new glyph codes and records the Unicode text for each new code. ToList
 * inverts the map, so new codes must run from zero to Count minus one.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.Pdf
{
	internal class TGlyphMap
	{
		internal Dictionary<int, int> MapOldToNew = new Dictionary<int, int>();
		internal TToUnicode ToUnicode = new TToUnicode();

		#region Methods
		internal int[] ToList()
		{
			int[] List = new int[MapOldToNew.Count];
			foreach (int Key in MapOldToNew.Keys)
			{
				// The new code is the array index, so a new code of Count or more throws.
				List[MapOldToNew[Key]] = Key;
			}
			return List;
		}

		internal bool ContainsKey(int gl)
		{
			return MapOldToNew.ContainsKey(gl);
		}

		public int Count
		{
			get { return MapOldToNew.Count; }
		}


		internal bool TryGetValue(int glCode, out int gl)
		{
			return MapOldToNew.TryGetValue(glCode, out gl);
		}

		internal void Add(int OldGlyph, int NewGlyph)
		{
			// Dictionary.Add throws on a repeated old glyph.
			this.MapOldToNew.Add(OldGlyph, NewGlyph);
		}

		internal void Add(int OldGlyph, int NewGlyph, UnicodeList UnicodeChar)
		{
			this.Add(OldGlyph, NewGlyph);
			ToUnicode.Add(NewGlyph, UnicodeChar);
		}

		internal int MaxChar()
		{
			int F = 0;
			foreach(int k in this.MapOldToNew.Keys)
			{
				// Starting at zero makes an empty map return 0.
				if (k > F) F = k;
			}
			return F;
		}

		internal void FillList(UInt32List GlypList)
		{
			foreach (int i in MapOldToNew.Keys)
			{
				// The checked cast throws OverflowException for a negative key.
				GlypList.Add(checked((UInt32)i));
			}
		}

        #endregion
    }
}
