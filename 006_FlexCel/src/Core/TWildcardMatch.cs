/*
 * Matches text against wildcard patterns where '*' spans any run of characters, '?' takes exactly
 * one, and '~' escapes a following wildcard. PatternMatch cuts the pattern at each unescaped star
 * and hands each literal segment to PartialMatch, which picks an anchored or floating test.
 * QEquals, QStartsWith, QEndsWith and QIndexOf handle '?' and tildes inside a segment and report
 * its tilde-free length through pattlen. The shared sSpos reference moves forward so that each
 * segment is looked for after the previous one.
 */
using System;
using System.Collections.Generic;

namespace FlexCel.Core
{
    internal static class TWildcardMatch
    {
        /// <summary>
        /// These are the characters the scans look for when a tilde may escape any character;
        /// QuestionOrTilde serves the '?' scans.
        /// </summary>
        private static readonly char[] StarOrTilde = new char[] { '*', '~' };
        private static readonly char[] QuestionOrTilde = new char[] { '?', '~' };

        /// <summary>
        /// The first segment is anchored at start and the last at the end of s. Returns the
        /// position recorded in FirstIdx, or -1 when there is no match.
        /// </summary>
        public static int IndexOf(string pattern, string s, int start, StringComparison Comparison)
        {
            int x = -1;
            if (PatternMatch(pattern, s, start, true, true, Comparison, ref x, true)) return x; else return -1;
        }

        /// <summary>
        /// This is a whole-string test, so Matches("a*c", "abc") is true and Matches("a*c", "abcd")
        /// is false.
        /// </summary>
        public static bool Matches(string pattern, string s, StringComparison Comparison, bool TildeEscapesAll)
        {
            int x = -1;
            return PatternMatch(pattern, s, 0, true, true, Comparison, ref x, TildeEscapesAll);
        }


        /// <summary>
        /// lasti marks where the current literal segment begins, and searchStart marks where the
        /// next star search resumes. MatchFromStart is cleared after the first star so that later
        /// segments may float. For "a*c" on "abc", "a" is checked at 0, leaving sSpos at 1. Then
        /// "c" must end the text and start no earlier than 1.
        /// </summary>
        private static bool PatternMatch(string pattern0, string s, int asspos, bool aMatchFromStart,
            bool MatchToEnd, StringComparison Comparison, ref int FirstIdx, bool TildeEscapesAll)
        {
            string pattern = pattern0;

            int lasti = 0;
            int searchStart = 0;
            int sSpos = asspos;

            bool MatchFromStart = aMatchFromStart;
            bool HasStar = false;

            while (true)
            {
                // Once the pattern is used up, leftover text is allowed only after a star, which
                // absorbs it. An empty pattern matches only empty text and records 0.
                if (lasti >= pattern.Length)
                {
                    if (FirstIdx < 0 && !HasStar && pattern.Length == 0) FirstIdx = 0;
                    return ((MatchToEnd && sSpos < s.Length) ? !MatchFromStart : true);
                }

                int i = TildeEscapesAll ? pattern.IndexOfAny(StarOrTilde, searchStart) : pattern.IndexOf('*', searchStart);
                // A tilde before a star or at the very end is deleted so the star stays literal.
                // Any other tilde is left for the segment tests, and the search skips it along
                // with the character it guards.
                if (i >= 0 && pattern[i] == '~')
                {
                    searchStart = i + 1;
                    if ((searchStart < pattern.Length && pattern[searchStart] == '*') || searchStart == pattern.Length) pattern = pattern.Remove(i, 1); else searchStart++;
                    if (searchStart < pattern.Length) continue;
                    i = -1;
                }
                // When only '~*' is special, the tilde is removed and the search resumes after the
                // star, which now sits one place to the left.
                if (!TildeEscapesAll && i > 0 && pattern[i - 1] == '~')
                {
                    pattern = pattern.Remove(i - 1, 1);
                    searchStart = i;
                    if (searchStart < pattern.Length) continue;
                    i = -1;
                }
                string patt;
                // With no star left, the rest of the pattern is the final segment. The bounds
                // check is repeated because removing a tilde in this pass, as in "*~", can shorten
                // the pattern.
                if (i < 0)
                {
                    //No stars.
                    if (lasti >= pattern.Length)
                    {
                        if (FirstIdx < 0 && !HasStar && pattern.Length == 0) FirstIdx = 0;
                        return (MatchToEnd && sSpos < s.Length) ? !MatchFromStart : true;
                    }
                    patt = pattern.Substring(lasti);
                    return PartialMatch(s, MatchToEnd, Comparison, ref sSpos, MatchFromStart, patt, ref FirstIdx, HasStar, TildeEscapesAll);
                }
                // A segment between stars only has to occur somewhere, not reach the end. An empty
                // segment, as between adjacent stars, is skipped.
                if (i - lasti > 0)
                {
                    string v;
                    v = pattern.Substring(lasti, i - lasti);
                    if (PartialMatch(s, false, Comparison, ref sSpos, MatchFromStart, v, ref FirstIdx, HasStar, TildeEscapesAll) == false) return false;
                }
                lasti = i + 1;
                searchStart = lasti;
                MatchFromStart = false;
                HasStar = true;
            }
        }

        /// <summary>
        /// The test depends on anchoring: both ends use QEquals, the start alone uses QStartsWith,
        /// the end alone uses QEndsWith, and a floating segment uses QIndexOf. sSpos comes back
        /// just past the matched text.
        /// </summary>
        private static bool PartialMatch(string s, bool MatchToEnd, StringComparison Comparison, ref int sSpos, bool MatchFromStart, string patt, ref int idx, bool HasStar, bool TildeEscapesAll)
        {
            int sSposstart = sSpos;
            if (MatchFromStart)
            {
                sSpos = sSpos + patt.Length;
                if (MatchToEnd)
                {
                    bool res = QEquals(s, sSposstart, patt, Comparison, TildeEscapesAll);
                    if (res && idx < 0) idx = GetStartPos(sSpos, HasStar);
                    return res;
                }
                else
                {
                    int pattlen = patt.Length;
                    bool res = QStartsWith(s, sSposstart, patt, Comparison, ref pattlen, TildeEscapesAll);
                    if (res && idx < 0) idx = GetStartPos(sSpos, HasStar);
                    sSpos = sSposstart + pattlen;
                    return res;
                }
            }
            else
            {
                //SSPOS is moved everywhere so patt will not be found where it was already matched.
                if (MatchToEnd)
                {
                    sSpos = s.Length; //So we don't find the next pattern after this.
                    int pattlen = patt.Length;
                    // The final floating segment must end the text and start at or after
                    // sSposstart, so it does not overlap earlier segments.
                    bool res = (QEndsWith(s, patt, Comparison, ref pattlen, TildeEscapesAll) && (s.Length - pattlen >= sSposstart));
                    if (res && idx < 0) idx = GetStartPos(s.Length - patt.Length, HasStar);
                    return res;
                }
                else
                {
                    int i; int pattlen = patt.Length;
                    i = QIndexOf(s, patt, sSposstart, Comparison, ref pattlen, TildeEscapesAll);
                    sSpos = i + pattlen;
                    if (i >= 0 && idx < 0) idx = GetStartPos(i, HasStar);
                    return i >= 0;
                }
            }
        }

        /// <summary>
        /// The match must start at sPos, and the text left after sPos must equal the tilde-free
        /// length b.
        /// </summary>
        private static bool QEquals(string s, int sPos, string patt, StringComparison comparison, bool TildeEscapesAll)
        {
            int b = patt.Length;
            if (!QStartsWith(s, sPos, patt, comparison, ref b, TildeEscapesAll)) return false;
            return (s.Length - sPos == b);
        }

        /// <summary>
        /// Splits patt at each unescaped '?', which matches any one character, and compares the
        /// pieces in between. Offset i in patt lines up with sPos + i in s, and each tilde removed
        /// from patt also shrinks pattlen. For "a?c" at 0 in "abc", "a" is compared, the '?' uses
        /// 'b', and "c" is compared at 2.
        /// </summary>
        private static bool QStartsWith(string s, int sPos, string patt, StringComparison comparison, ref int pattlen, bool TildeEscapesAll)
        {
            int i;
            int b = 0;
            while (true)
            {
                if (b >= patt.Length) return true;
                i = b;
                while (true)
                {
                    b = TildeEscapesAll ? patt.IndexOfAny(QuestionOrTilde, b) : patt.IndexOf('?', b);
                    if (b >= 0 && patt[b] == '~')
                    {
                        patt = patt.Remove(b, 1);
                        pattlen = pattlen - 1;
                        b = b + 1;
                        if (i < patt.Length) continue;
                        b = -1;
                    }
                    if (!TildeEscapesAll && b > 0 && patt[b - 1] == '~')
                    {
                        patt = patt.Remove(b - 1, 1);
                        pattlen = pattlen - 1;
                    }
                    else break;
                }
                if (b < 0)
                {

                    if (sPos + i >= s.Length || (patt.Length - i) < 0) return false;
                    return string.Compare(s, sPos + i, patt, i, patt.Length - i, comparison) == 0;
                }
                else
                {
                    if (string.Compare(s, sPos + i, patt, i, b - i, comparison) != 0) return false;
                    b = b + 1;
                    // A '?' that ends the pattern needs just one more character. Otherwise a
                    // character must remain after it for the next piece.
                    if (b >= patt.Length) return sPos + b <= s.Length;
                    if (b + sPos >= s.Length) return false;

                }
            }
        }

        /// <summary>
        /// With full tilde escaping, this searches from where the match would have to start,
        /// retries from s.Length - pattlen if tildes shortened the segment, and accepts only a hit
        /// at s.Length - pattlen. Otherwise it walks back from the end, aligning patt index j with
        /// s index s.Length - patt.Length + j.
        /// </summary>
        private static bool QEndsWith(string s, string patt, StringComparison comparison, ref int pattlen, bool TildeEscapesAll)
        {
            if (TildeEscapesAll)
            {
                int x = QIndexOf(s, patt, s.Length - patt.Length, comparison, ref pattlen, true);
                if (patt.Length != pattlen && x < 0)
                {
                    x = QIndexOf(s, patt, s.Length - pattlen, comparison, ref pattlen, true);
                }
                return x >= 0 && x == s.Length - pattlen;
            }

            int i, b;
            b = patt.Length - 1;
            while (true)
            {
                if (b < 0) return true;
                i = b;

                while (true)
                {
                    b = patt.LastIndexOf('?', b);
                    // In '~?' the tilde is removed, and both b and the piece end i shift left to
                    // step over the literal '?'.
                    if (b > 0 && patt[b - 1] == '~')
                    {
                        patt = patt.Remove(b - 1, 1);
                        pattlen = pattlen - 1;
                        b = b - 2;
                        i = i - 1;
                        if (b < 0) break;
                    }
                    else break;
                }
                if (b < 0)
                {
                    if ((s.Length - patt.Length < 0) || s.Length - patt.Length + i > s.Length) return false;
                    return string.Compare(s, s.Length - patt.Length, patt, 0, i + 1, comparison) == 0;
                }
                else
                {
                    if (string.Compare(s, s.Length - patt.Length + b + 1, patt, b + 1, i - b, comparison) != 0) return false;
                    b = b - 1;
                    if (s.Length - patt.Length + b + 1 < 0) return false;

                }
            }
        }


        /// <summary>
        /// A pattern without '?' is handled by a plain IndexOf. Otherwise it is split into
        /// Patterns, with an empty entry after each non-empty piece standing for its '?'. So "a?b"
        /// gives "a", "", "b", and "??x" gives "", "", "x".
        /// </summary>
        private static int QIndexOf(string s, string patt, int sSpos1, StringComparison comparison, ref int pattlen, bool TildeEscapesAll)
        {
            if (sSpos1 < 0) sSpos1 = 0;
            int i;
            int b = 0;
            List<string> Patterns = null;
            while (true)
            {
                i = b;
                while (true)
                {
                    b = TildeEscapesAll ? patt.IndexOfAny(QuestionOrTilde, b) : patt.IndexOf('?', b);
                    if (b >= 0 && patt[b] == '~')
                    {
                        patt = patt.Remove(b, 1);
                        pattlen = pattlen - 1;
                        b = b + 1;
                        if (i < patt.Length) continue;
                        b = -1;
                    }
                    if (!TildeEscapesAll && b > 0 && patt[b - 1] == '~')
                    {
                        patt = patt.Remove(b - 1, 1);
                        pattlen = pattlen - 1;
                    }
                    else break;
                }
                if (b < 0)
                {
                    if (Patterns == null)
                    {
                        if (sSpos1 >= s.Length) return -1;
                        return s.IndexOf(patt, sSpos1, comparison);
                    }
                    Patterns.Add(patt.Substring(i));
                    break;
                }

                if (Patterns == null) Patterns = new List<string>();
                string res = patt.Substring(i, b - i);
                Patterns.Add(res);
                if (res != "") Patterns.Add("");
                b = b + 1;
            }

            // When the rest does not fit, the search retries one character later, so overlapping
            // candidates are not missed.
            int c = sSpos1;
            while (true)
            {
                if (c >= s.Length) return -1;
                int d = s.IndexOf(Patterns[0], c, comparison);
                if (d < 0) return d;
                if (!CheckNextPatterns(s, d, Patterns, comparison))
                {
                    c = d + 1;
                    continue;
                }
                return d;
            }
        }

        /// <summary>
        /// Each entry advances the position by its length, or by one when it is empty. For "a", "",
        /// "b" at index d, this checks "b" at d + 2.
        /// </summary>
        private static bool CheckNextPatterns(string s, int idx0, List<string> Patterns, StringComparison comparison)
        {
            int i = idx0;
            for (int k = 1; k < Patterns.Count; k++)
            {
                i = i + Math.Max(Patterns[k - 1].Length, 1); //We check at least one char.
                if (i + Patterns[k].Length > s.Length) return false;
                if (string.Compare(s, i, Patterns[k], 0, Patterns[k].Length, comparison) != 0) return false;
            }
            return true;
        }

        /// <summary>
        /// After a star this returns -1, which keeps FirstIdx unset; before any star it returns the
        /// given position.
        /// </summary>
        private static int GetStartPos(int sSpos, bool HasStar)
        {
            if (HasStar) return -1; else return sSpos;
        }

    }

}
