/*
 * Stores a workbook's font records and maps each list position to an external font number that
 * skips 4: positions 0–3 keep their number, and each later position gets one more. AddFont reuses
 * a matching reusable record through a dictionary that is built the first time it is needed. OnAdd
 * keeps that dictionary current, while OnDelete and InvalidateCache drop it so the next AddFont
 * rebuilds it. Reads treat number 4 and out-of-range numbers as font 0.
 */
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    class TFontRecordList: TBaseRecordList<TFontRecord>, IFlexCelFontList 
    {
        private Dictionary<TFontRecord, int> CachedFonts;
        public TFontRecordList()
        {
        }

        public void CacheFonts()
        {
            CachedFonts = new Dictionary<TFontRecord, int>();
            // Walking backwards lets lower positions overwrite higher ones, so equal fonts map to
            // their first position.
            for (int i = Count - 1; i >= 0; i--)
            {
                if (this[i].Reuse)
                {
                    int index; 
                    // For example, position 5 is stored as number 6.
                    if (i >= 4) index = i + 1; else index = i;
                    CachedFonts[this[i]] = index;
                } 
            }
        }

        #region IFlexCelFontList Members

        public int FontCount
        {
            get 
            {
                return this.Count;
            }
        }

        public int AddFont(TFlxFont aFont)
        {
            int ret;
            TFontRecord newFont = new TFontRecord(aFont);
            if (CachedFonts == null) CacheFonts();
            // Matching relies on TFontRecord's equality and hash code, as with any dictionary key.
            if (CachedFonts.TryGetValue(newFont, out ret)) return ret;

            ret = Count;
            this.Add(newFont);
            // The new font sits at position ret, so it is numbered the same way CacheFonts numbers
            // positions.
            if (ret >= 4) ret += 1;
            return ret;
        }

        internal override void OnAdd(TFontRecord r, int index)
        {
            if (CachedFonts == null) return;
            if (!r.Reuse) return;
            int cached;
            int altIndex = index >= 4 ? index + 1: index;
            // An equal font already cached at a lower number keeps that number.
            if (CachedFonts.TryGetValue(r, out cached) && cached <= altIndex) return;
            CachedFonts[r] = altIndex;
        }

        internal override void OnDelete(TFontRecord r, int index)
        {
            // Fonts after the deleted one move down a position, so their cached numbers change too.
            // Dropping the cache is simpler than renumbering them; the next AddFont rebuilds it.
            CachedFonts = null;
        }

        internal int AddNotReusableFont(TFontRecord aFont)
        {
            this.Add(aFont);
            int ret = Count - 1;
            if (ret >= 4) ret += 1;
            return ret;
        }

        public TFlxFont GetFont(int fontIndex)
        {
            if (Count == 0) return new TFlxFont();
            // Number 4 falls back to font 0, and numbers above 4 step down one to reach their
            // position; for example, 6 reads position 5.
            if (fontIndex == 4) fontIndex = 0;
            if (fontIndex > 4) fontIndex--;
            if (fontIndex < 0 || fontIndex >= Count) fontIndex = 0;
            return this[fontIndex].FlxFont();
        }

        public TFontRecord GetFontRecord(int fontIndex)
        {
            if (fontIndex == 4) fontIndex = 0;
            if (fontIndex > 4) fontIndex--;
            if (fontIndex < 0 || fontIndex >= Count) fontIndex = 0;
            return this[fontIndex];
        }

        public void SetFont(int fontIndex, TFlxFont aFont)
        {
            // Number 4 has no record of its own, so writes to it are ignored, as are out-of-range
            // numbers; the replaced record keeps its Reuse flag.
            if (fontIndex == 4) return;
            if (fontIndex > 4) fontIndex--;
            if (fontIndex < 0 || fontIndex >= Count) return;
            this[fontIndex] = new TFontRecord(aFont, this[fontIndex].Reuse);
        }

        #endregion
        internal void MergeFromPxlFont(TFontRecordList SourceFonts)
        {
            // Font 0 is replaced rather than appended, and the remaining source fonts are added
            // after the existing ones.
            if (SourceFonts.Count > 0) //0=Normal--> It exists in both!.
            {
                this[0] = SourceFonts[0];
            }

            for (int i = 1; i < SourceFonts.Count; i++)
            {
                TFontRecord f = SourceFonts[i];
                Add(f);
            }
        }

        internal void InvalidateCache()
        {
            CachedFonts = null;
        }
    }
}
