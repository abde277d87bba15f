/*
 * Shape splits a string into Khmer syllables, rewrites each one into a shared StringBuilder, and
 * returns the rewritten text with the GSUB and GPOS feature lists to apply. KhmerShape walks the
 * text and asks khmer_nextSyllableBoundary where each syllable ends; that method runs a
 * character-class state machine. KhmerShape then hands each range to khmer_shape_syllable. That
 * method emits a reordered sequence of code units, inserts a dotted circle or extra entries where
 * its rules call for them, and leaves ordinary vowels and consonants to ProcessDefaultSyllabe.
 * TKhmerShaperData carries the input string, the current range and the output builder between
 * these steps.
 */
using System;
using A = FlexCel.Pdf.PdfAsm.A;
using M = FlexCel.Pdf.PdfAsm.M;
using System.Text;

namespace FlexCel.Pdf
{
    /// <summary>
    /// Internal use only. Based on khmer-shaper.c from http://www.pango.org
    /// </summary>
    internal partial class KhmerShaper
    {
        public KhmerShaper()
        {
        }

        /// <summary>
        /// Holds the class of each code point from 0x1780 upward, indexed by its offset from
        /// 0x1780. getKhmerCharClass reads it only for values up to 0x17F0. For example, 0x1780
        /// gives index 0 (Cot) and 0x1782 gives index 2 (Cons).
        /// </summary>
        private static readonly KhmerCharClass[] khmerCharClasses = new KhmerCharClass[]
        {
            KhmerCharClass.Cot, KhmerCharClass.NBSP, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.CoeNa, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Ro,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.DOT, KhmerCharClass.CoeNq,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Coeng, KhmerCharClass.Cons,
            KhmerCharClass.Sign2Pre, KhmerCharClass.Sign2Split, KhmerCharClass.Vpre, KhmerCharClass.Vblw,
            KhmerCharClass.Vblw, KhmerCharClass.Vblw, KhmerCharClass.Vabv, KhmerCharClass.Vabv,
            KhmerCharClass.Vabv, KhmerCharClass.Vpost, KhmerCharClass.Vpost, KhmerCharClass.PlusAbv,
            KhmerCharClass.PlusBlw, KhmerCharClass.HA, KhmerCharClass.MuSign, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Invalid, KhmerCharClass.BA,
            KhmerCharClass.Coeng, KhmerCharClass.Cons, KhmerCharClass.Stacker, KhmerCharClass.Stacker,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons, KhmerCharClass.Cons,
            KhmerCharClass.Cons, KhmerCharClass.Coeng, KhmerCharClass.Cons, KhmerCharClass.Cons};

      // Khmer state-machine states */
      private static readonly sbyte[][] khmerStateTable = new sbyte[][]
{
            new sbyte[] { 5, 6, 1, 13, 14, 15, 16, 17, 8, 9, 2 },
            new sbyte[] { -1, -1, 1, 13, 14, 15, 16, 17, 8, 9, -5 },
            new sbyte[] { 5, -1, 5, 6, 16, 16, 16, 8, 9, -2 },
            new sbyte[] { -1, -1, 17, 17, 16, 16, 16, -1, -1, -3 },
            new sbyte[] { 5, 6, 7, 6, 16, 16, 16, 8, 9, -4 },
            new sbyte[] { 5, 6, 1, 13, 14, 15, 16, 17, 8, 9, -6 },
            new sbyte[] { 5, -1, 7, 13, 14, 15, 16, 8, 9, -7 },
            new sbyte[] { 5, -1, 7, -1, -1, -1, -1, 8, 9, -8 }
};

        internal static string Shape(string text, out TTFFeatures[] gPosFeatures, out TTFFeatures[] gSubFeatures)
        {
            // Both feature arrays stay null, and the input comes back unchanged, when KhmerShape
            // reports failure. Otherwise the result is every shaped syllable concatenated in
            // order.
            gPosFeatures = null;
            gSubFeatures = null;
            TKhmerShaperData data = new TKhmerShaperData(text, new StringBuilder(text.Length));
            // The range to shape covers the whole text length. The output builder is shared by all
            // syllables, so output order follows syllable order.
            data.item.length = text.Length;
            if(!KhmerShape(data)) return text; //Should never happen.

            gSubFeatures = GetKhmerGSubFeatures();
            gPosFeatures = GetKhmerGPosFeatures();

            return data.OutText.ToString();
        }

        /// <summary>
        /// Returns true only for the Unicode Khmer block, 0x1780 through 0x17FF inclusive. For
        /// example, 0x17FF gives true and 0x1800 gives false.
        /// </summary>
        public static bool HasKhmer(char value)
        {
            if (value<0x1780 || value > 0x17ff) return false;
            return true;
        }

        /// <summary>
        /// Two code points outside the block get combined flags: 0x25CC returns DOTTEDCIRCLE with
        /// Cons, and 0x200B returns DOT with Cons, so both count as consonant-like in the later bit
        /// tests. Anything else below 0x1780 or above 0x17F0 (0x17E9 + 7) is Invalid, and the rest
        /// come from the table.
        /// </summary>
        private static KhmerCharClass getKhmerCharClass(char uc)
        {
            if (uc == 0x25CC) return (KhmerCharClass)(ulong)((ulong)KhmerCharClass.DOTTEDCIRCLE
                | (ulong)KhmerCharClass.Cons); /* DOTTED CIRCLE */
            else if (uc == 0x200b) return (KhmerCharClass)((ulong)KhmerCharClass.DOT | (ulong)KhmerCharClass.Cons); /* ZERO WIDTH SPACE */
            else if (uc < 0x1780 || uc > 0x17e9+7) return KhmerCharClass.Invalid;

            return khmerCharClasses[uc - 0x1780];
        }


        /// <summary>
        /// Runs the state machine from state 0 over s[start, ends) and returns the index where the
        /// syllable ends. Each character's class, with the DOTTEDCIRCLE and Invalid bits cleared,
        /// picks a column in the current state's row. A negative entry stops the scan, and the
        /// returned index is that character's own, so it begins the next syllable. If no negative
        /// entry is hit, the result is ends. invalid reports whether the first character lacks the
        /// Cons bits or has a class at or below Invalid.
        /// </summary>
        private static int khmer_nextSyllableBoundary(string s, int start, int ends, out bool invalid)
        {
            int p = start;
            int state = 0;
            int q = start;

            invalid = false;

            for (; q < ends; q++)
            {
                const KhmerCharClass invalidOrDotted = KhmerCharClass.DOTTEDCIRCLE | KhmerCharClass.Invalid;

                // p advances in step with q, so this reads the character at q.
                KhmerCharClass charClass = getKhmerCharClass(s[p]);

                if (q == start)
                {
                    invalid = (charClass <= KhmerCharClass.Invalid || (charClass & KhmerCharClass.Cons) != KhmerCharClass.Cons);
                }


                // Example: from state 0, a masked class value of 2 moves to state 1. In state 1, a
                // masked value of 0 yields -1, which ends the loop.
                state = khmerStateTable[state][(uint)charClass & ~(uint)invalidOrDotted];

                if (state < 0) break;
                p++;
            }

            return q;
        }

        /// <summary>
        /// Rewrites item.data[pos, pos + length) into reordered and then appends it to OutText.
        /// Both buffers hold the syllable length plus 8 spare slots, which cover the entries
        /// inserted ahead of the characters.
        /// </summary>
        private static bool khmer_shape_syllable(ref TKhmerShaperData item)
        {
            int len = 0;
            int end = item.item.pos + item.item.length;
            ushort[] reordered = new ushort[end- item.item.pos + 8];
            byte[] properties = new byte[end - item.item.pos + 8];

            // Any syllable longer than 20 characters throws before anything is appended for it.
            if (item.item.length > 20)
                throw new Exception("TODO: For complex syllabes use the syllabe buffer to process");

            // Holds the index of the last Coeng whose next character is consonant-only, with no
            // Vowel or Vpre bits. Zero means none was found, so a pair at index 0 of the text is
            // not recorded.
            int syllableEnd = 0;

            //First find the location of the last _COENG_ + (CONS | IndependentVowel) pair
            for (int i = item.item.pos; i < end; i++)
            {
                KhmerCharClass charClass = getKhmerCharClass(item.data[i]);

                // The first character with DOTTEDCIRCLE or Invalid bits above Cons emits one
                // dotted circle with the below form. The scan then stops, so no later Coeng pair
                // is recorded.
                if ((charClass & (KhmerCharClass.DOTTEDCIRCLE | KhmerCharClass.Invalid)) > KhmerCharClass.Cons)
                {
                    reordered[len] = 0x25CC;; /* DOTTED CIRCLE */
                    properties[len] = (byte)khmerShaperForm.KhmerBlwF;
                    len++;
                    break;
                }

                // A character carrying the DOT bit with Cons is emitted itself, and the scan stops
                // the same way.
                if ((charClass & (KhmerCharClass.DOT | KhmerCharClass.Cons)) > KhmerCharClass.Cons)
                {
                    reordered[len] = item.data[i];
                    properties[len] = (byte)khmerShaperForm.KhmerBlwF;
                    len++;
                    break;
                }


                if ((charClass & (KhmerCharClass.Coeng | KhmerCharClass.Cons)) == KhmerCharClass.Coeng && i + 1 < end &&
                  (getKhmerCharClass(item.data[i + 1]) & (KhmerCharClass.Cons | KhmerCharClass.Vowel | KhmerCharClass.Vpre))
                  ==KhmerCharClass.Cons)
                    syllableEnd = i;
            }

            // When a pair was found, the numeric values of the Robat and Effective enum members
            // are emitted as two code units ahead of the syllable's characters.
            if (syllableEnd > 0)
            {
                reordered[len] = (ushort)(KhmerCharClass.Robat);
                properties[len] = (byte)(khmerShaperForm.KhmerPosF); len++;
                reordered[len] = (ushort)(KhmerCharClass.Effective);
                properties[len] = (byte)(khmerShaperForm.KhmerBlwF); len++;
            }

            //Then consider Robats. For now they are taken as syllable of their own.
            if ((getKhmerCharClass(item.data[item.item.pos]) & KhmerCharClass.Robat) >
                (KhmerCharClass.Invalid | KhmerCharClass.DOTTEDCIRCLE))
            {
                // Reached when the first character's class has Robat bits above Invalid and
                // DOTTEDCIRCLE. The Robat value is then emitted as one more code unit, with no
                // form set.
                ushort uc = (ushort)KhmerCharClass.Robat;
                reordered[len] = uc; len++;
            }

            //Process everything else now.
            for (int i = item.item.pos; i < end; i++)
            {
                char uc = item.data[i];
                KhmerCharClass charClass = getKhmerCharClass(uc);

                // Characters with DOTTEDCIRCLE or Invalid bits above Cons are never copied. The
                // first pass emitted at most one dotted circle for them.
                if ((charClass & (KhmerCharClass.DOTTEDCIRCLE | KhmerCharClass.Invalid))
                 > (KhmerCharClass.Cons))
                    continue;

                // Skips the recorded Coeng and the character after it: i += 1 plus the loop
                // increment moves past the pair. The two entries emitted above take its place.
                if (syllableEnd > 0 && i == syllableEnd)
                {
                    i += 1;
                    continue;
                }

                // The DOT and Robat bits are cleared before matching, so a PlusBlw class with DOT
                // set still reaches the PlusBlw case.
                switch (charClass & ~(KhmerCharClass.DOT | KhmerCharClass.Robat))
                {
                    case KhmerCharClass.PlusBlw:
                        reordered[len] = uc; properties[len] = (byte)(khmerShaperForm.KhmerBlwF); len++;
                        break;
                    case KhmerCharClass.PlusAbv:
                        reordered[len] = uc; properties[len] = (byte)(khmerShaperForm.KhmerAbvF); len++;
                        break;
                    case KhmerCharClass.MuSign:
                        reordered[len] = uc; properties[len] = (byte)A.BPB.T(248716); len++;
                        break;
                    default:
                        // Everything else goes to ProcessDefaultSyllabe, which may also consume
                        // the next character by advancing i through the ref parameter.
                        ProcessDefaultSyllabe(item, ref len, end, reordered, properties,
                            (byte)khmerShaperForm.KhmerPostF, (byte)(khmerShaperForm.KhmerBlwF), ref i, uc, charClass);
                        break;
                }
            }


            // Appends the entries in emission order, one char each, to the output shared by all
            // syllables.
            for (int i = 0; i < len; i++)
            {
                item.OutText.Append((char)reordered[i]);
            }

            return true;

        }

        /// <summary>
        /// The syllableEnd parameter receives the exclusive end of the range. A character with any
        /// Vowel bit that has a successor is emitted together with it, both sharing one form:
        /// PostForm when the successor's Vpre/Vabv bits equal Vpre, BelowForm otherwise. A
        /// consonant with a successor gets BelowForm when the successor has Vpost or Vblw bits, or
        /// when the next two are 0x17CC then 0x17D2, or 0x17CD then 0x17D2. Any other case is
        /// emitted without setting a form.
        /// </summary>
        private static void ProcessDefaultSyllabe(TKhmerShaperData item, ref int len, int syllableEnd, ushort[] reordered, byte[] properties, byte PostForm, byte BelowForm, ref int i, char uc, KhmerCharClass charClass)
        {
            if (!((charClass & KhmerCharClass.Vowel) == 0) && i + 1 < syllableEnd)
            {
                byte form = ((getKhmerCharClass(item.data[i + 1])
                         & (KhmerCharClass.Vpre | KhmerCharClass.Vabv)) == KhmerCharClass.Vpre)
                        ? PostForm
                        : BelowForm;
                // Example: a vowel at i=3 with end 6 emits data[3] and data[4], and leaves i at 4.
                // The caller's loop then continues at 5.
                reordered[len] = uc; properties[len] = form; len++; i++;
                reordered[len] = item.data[i]; properties[len] = form; len++;
            }
            else
            {
                if (!((charClass & KhmerCharClass.Consonant) == 0) && i + 1 < syllableEnd)
                {
                    if ((getKhmerCharClass(item.data[i + 1]) & (KhmerCharClass.Vpost | KhmerCharClass.Vblw))
                     > KhmerCharClass.Invalid)
                    {
                        reordered[len] = uc; properties[len] = BelowForm; len++;
                        return;
                    }
                    if (i + 2 < syllableEnd && item.data[i + 1] == 0x17CC && item.data[i + 2] == 0x17D2)
                    {
                        reordered[len] = uc; properties[len] = BelowForm; len++;
                        return;
                    }
                    if (i + 1 >= syllableEnd || (getKhmerCharClass(item.data[i + 1])
                    & (KhmerCharClass.Vpost | KhmerCharClass.Vblw)) > KhmerCharClass.Invalid)
                    {
                        reordered[len] = uc; properties[len] = BelowForm; len++;
                        return;
                    }
                    if (i + 2 < syllableEnd && item.data[i + 1] == 0x17CD && item.data[i + 2] == 0x17D2)
                    {
                        reordered[len] = uc; properties[len] = BelowForm; len++;
                        return;
                    }
                }
                reordered[len] = uc; len++;
            }
        }

        /// <summary>
        /// Walks the range one syllable at a time. syl is the same object as item, so setting its
        /// pos and length rewrites item.item. end is read before the loop, so the bound is
        /// unaffected. Returns true on every path.
        /// </summary>
        private static bool KhmerShape(TKhmerShaperData item)
        {
            TKhmerShaperData syl = item;

            int end = item.item.pos + item.item.length;

            for (int start = item.item.pos, next; start < end; start = next)
            {
                // Example: for a text of 5 chars where the boundary returns 3, the first syllable
                // is 0..3 with length 3, and the next pass starts at 3.
                next = khmer_nextSyllableBoundary(item.data, start, end, out bool notRequired);

                syl.item.pos = start;
                syl.item.length = next - start;
                if (!khmer_shape_syllable(ref syl))
                    return true;
            }

            return true;
        }



    }

    /// <summary>
    /// Carries the input string, the range being shaped and the output builder. One instance is
    /// reused for every syllable of a Shape call.
    /// </summary>
    internal class TKhmerShaperData
    {
        public TKhmerShaperData(string aData, StringBuilder aOutText)
        {
            data = aData;
            OutText = aOutText;
        }

        internal TKhmerShaperItem item;
        public string data;
        internal StringBuilder OutText;
    }

}
