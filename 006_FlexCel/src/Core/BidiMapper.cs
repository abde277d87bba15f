namespace FlexCel.Core
{
	/// <summary>
	/// Prepares per-character bracket data for right-to-left layout and gives mirrored glyphs. All
	/// lookups work on single UTF-16 chars, so a character outside the Basic Multilingual Plane is
	/// seen as two surrogate halves and never counts as a bracket or gets mirrored.
	/// </summary>
	internal static class BidiMapper
	{

        /// <summary>
        /// Builds two arrays with one entry per char of str. The type array marks each char as
        /// open, close or neither. The map array holds a key chosen so that an opening bracket and
        /// its matching closing bracket share the same value, so matching becomes an int compare.
        /// Example: "(a)" gives keys [0x29, 'a', 0x29]. An empty string gives two empty arrays; a
        /// null str throws on str.Length.
        /// </summary>
        public static BidiMap GetMap(string str)
        {
            // Both arrays must stay the same length as str, because a caller can index all three
            // with one position.
            sbyte[] bracketType = new sbyte[str.Length];
            int[] bracketMap = new int[str.Length];

            for (int i = 0; i < str.Length; i++)
            {
                // The type has to be known first. GetPairedBracket throws for any char it has no
                // case for, so it may only be called for opening brackets.
                sbyte bracket = GetBracketType(str[i]);
                bracketType[i] = bracket;
                // An opening bracket stores the key of its partner instead of its own. Example:
                // 0x2329 pairs with 0x232A, which MapCanon turns into 0x3009, so it also matches a
                // plain 0x3009 closer.
                if (bracket == BidiMap.bpOpen) { bracketMap[i] = MapCanon(GetPairedBracket(str[i])); }
                else bracketMap[i] = MapCanon(str[i]);
            }
            // The arrays are handed to BidiMap and not reused here afterwards.
            return new BidiMap(bracketType, bracketMap);
        }

        /// <summary>
        /// Folds equivalent bracket code points onto one value so that mixed forms still pair.
        /// 0x2329 and 0x232A become 0x3008 and 0x3009; every other char passes through as its
        /// numeric value. Any new equivalence must be added for both the opening and the closing
        /// form, or a mixed pair stops matching.
        /// </summary>
        private static int MapCanon(char c)
        {
            switch (c)
            {
                case (char)0x2329: return 0x3008;
                case (char)0x232A: return 0x3009;
                default:           return c;

            }
        }

        /// <summary>
        /// Returns the closing partner of an opening bracket. Its cases must cover every char that
        /// GetBracketType reports as bpOpen, because GetMap calls it for exactly those chars and an
        /// unlisted one reaches the throwing default.
        /// </summary>
        private static char GetPairedBracket(char c)
        {
            switch (c)
            {
                case (char)0x0028: return (char)0x0029;
                case (char)0x005B: return (char)0x005D;
                case (char)0x007B: return (char)0x007D;
                case (char)0x0f3a: return (char)0x0f3b;
                case (char)0x0f3c: return (char)0x0f3d;
                case (char)0x169B: return (char)0x169c;
                case (char)0x2045: return (char)0x2046;
                case (char)0x207D: return (char)0x207E;
                case (char)0x208D: return (char)0x208E;
                case (char)0x2308: return (char)0x2309;
                case (char)0x230A: return (char)0x230B;
                case (char)0x2329: return (char)0x232A;
                case (char)0x2768: return (char)0x2769;
                case (char)0x276A: return (char)0x276B;
                case (char)0x276C: return (char)0x276D;
                case (char)0x276E: return (char)0x276F;
                case (char)0x2770: return (char)0x2771;
                case (char)0x2772: return (char)0x2773;
                case (char)0x2774: return (char)0x2775;
                case (char)0x27C5: return (char)0x27C6;
                case (char)0x27E6: return (char)0x27E7;
                case (char)0x27E8: return (char)0x27E9;
                case (char)0x27EA: return (char)0x27EB;
                case (char)0x27EC: return (char)0x27ED;
                case (char)0x27EE: return (char)0x27EF;
                case (char)0x2983: return (char)0x2984;
                case (char)0x2985: return (char)0x2986;
                case (char)0x2987: return (char)0x2988;
                case (char)0x2989: return (char)0x298A;
                case (char)0x298B: return (char)0x298C;
                // This pairing is crosswise, not the next code point: 0x298D closes with 0x2990
                // and 0x298F closes with 0x298E. GetBracketType still types 0x298D, 0x298F as open
                // and 0x298E, 0x2990 as close.
                case (char)0x298D: return (char)0x2990;
                case (char)0x298F: return (char)0x298E;
                case (char)0x2991: return (char)0x2992;
                case (char)0x2993: return (char)0x2994;
                case (char)0x2995: return (char)0x2996;
                case (char)0x2997: return (char)0x2998;
                case (char)0x29D8: return (char)0x29D9;
                case (char)0x29DA: return (char)0x29DB;
                case (char)0x29FC: return (char)0x29FD;
                case (char)0x2E22: return (char)0x2E23;
                case (char)0x2E24: return (char)0x2E25;
                case (char)0x2E26: return (char)0x2E27;
                case (char)0x2E28: return (char)0x2E29;
                case (char)0x3008: return (char)0x3009;
                case (char)0x300A: return (char)0x300B;
                case (char)0x300C: return (char)0x300D;
                case (char)0x300E: return (char)0x300F;
                case (char)0x3010: return (char)0x3011;
                case (char)0x3014: return (char)0x3015;
                case (char)0x3016: return (char)0x3017;
                case (char)0x3018: return (char)0x3019;
                case (char)0x301A: return (char)0x301B;
                case (char)0xFE59: return (char)0xFE5A;
                case (char)0xFE5B: return (char)0xFE5C;
                case (char)0xFE5D: return (char)0xFE5E;
                case (char)0xFF08: return (char)0xFF09;
                case (char)0xFF3B: return (char)0xFF3D;
                case (char)0xFF5B: return (char)0xFF5D;
                case (char)0xFF5F: return (char)0xFF60;
                case (char)0xFF62: return (char)0xFF63;
                
                
				// Reaching here means the open list in GetBracketType and this table disagree. The
				// throw reports that as an internal error; the return only satisfies the compiler.
				default: FlxMessages.ThrowException(FlxErr.ErrInternal); return (char)0;
            }
        }

        /// <summary>
        /// Classifies one char as bpOpen, bpClose or bpNone. Any char added here as bpOpen also
        /// needs a case in GetPairedBracket. A new closer may need a MapCanon entry if an opener
        /// from another pair should match it.
        /// </summary>
        private static sbyte GetBracketType(char c)
        {
            switch (c)
            {
                case (char)0x0028: return BidiMap.bpOpen;
                case (char)0x0029: return BidiMap.bpClose;
                case (char)0x005B: return BidiMap.bpOpen;
                case (char)0x005D: return BidiMap.bpClose;
                case (char)0x007B: return BidiMap.bpOpen;
                case (char)0x007D: return BidiMap.bpClose;
                case (char)0x0f3a: return BidiMap.bpOpen;
                case (char)0x0f3b: return BidiMap.bpClose;
                case (char)0x0f3c: return BidiMap.bpOpen;
                case (char)0x0f3d: return BidiMap.bpClose;
                case (char)0x169B: return BidiMap.bpOpen;
                case (char)0x169c: return BidiMap.bpClose;
                case (char)0x2045: return BidiMap.bpOpen;
                case (char)0x2046: return BidiMap.bpClose;
                case (char)0x207D: return BidiMap.bpOpen;
                case (char)0x207E: return BidiMap.bpClose;
                case (char)0x208D: return BidiMap.bpOpen;
                case (char)0x208E: return BidiMap.bpClose;
                case (char)0x2308: return BidiMap.bpOpen;
                case (char)0x2309: return BidiMap.bpClose;
                case (char)0x230A: return BidiMap.bpOpen;
                case (char)0x230B: return BidiMap.bpClose;
                case (char)0x2329: return BidiMap.bpOpen;
                case (char)0x232A: return BidiMap.bpClose;
                case (char)0x2768: return BidiMap.bpOpen;
                case (char)0x2769: return BidiMap.bpClose;
                case (char)0x276A: return BidiMap.bpOpen;
                case (char)0x276B: return BidiMap.bpClose;
                case (char)0x276C: return BidiMap.bpOpen;
                case (char)0x276D: return BidiMap.bpClose;
                case (char)0x276E: return BidiMap.bpOpen;
                case (char)0x276F: return BidiMap.bpClose;
                case (char)0x2770: return BidiMap.bpOpen;
                case (char)0x2771: return BidiMap.bpClose;
                case (char)0x2772: return BidiMap.bpOpen;
                case (char)0x2773: return BidiMap.bpClose;
                case (char)0x2774: return BidiMap.bpOpen;
                case (char)0x2775: return BidiMap.bpClose;
                case (char)0x27C5: return BidiMap.bpOpen;
                case (char)0x27C6: return BidiMap.bpClose;
                case (char)0x27E6: return BidiMap.bpOpen;
                case (char)0x27E7: return BidiMap.bpClose;
                case (char)0x27E8: return BidiMap.bpOpen;
                case (char)0x27E9: return BidiMap.bpClose;
                case (char)0x27EA: return BidiMap.bpOpen;
                case (char)0x27EB: return BidiMap.bpClose;
                case (char)0x27EC: return BidiMap.bpOpen;
                case (char)0x27ED: return BidiMap.bpClose;
                case (char)0x27EE: return BidiMap.bpOpen;
                case (char)0x27EF: return BidiMap.bpClose;
                case (char)0x2983: return BidiMap.bpOpen;
                case (char)0x2984: return BidiMap.bpClose;
                case (char)0x2985: return BidiMap.bpOpen;
                case (char)0x2986: return BidiMap.bpClose;
                case (char)0x2987: return BidiMap.bpOpen;
                case (char)0x2988: return BidiMap.bpClose;
                case (char)0x2989: return BidiMap.bpOpen;
                case (char)0x298A: return BidiMap.bpClose;
                case (char)0x298B: return BidiMap.bpOpen;
                case (char)0x298C: return BidiMap.bpClose;
                case (char)0x298D: return BidiMap.bpOpen;
                case (char)0x298E: return BidiMap.bpClose;
                case (char)0x298F: return BidiMap.bpOpen;
                case (char)0x2990: return BidiMap.bpClose;
                case (char)0x2991: return BidiMap.bpOpen;
                case (char)0x2992: return BidiMap.bpClose;
                case (char)0x2993: return BidiMap.bpOpen;
                case (char)0x2994: return BidiMap.bpClose;
                case (char)0x2995: return BidiMap.bpOpen;
                case (char)0x2996: return BidiMap.bpClose;
                case (char)0x2997: return BidiMap.bpOpen;
                case (char)0x2998: return BidiMap.bpClose;
                case (char)0x29D8: return BidiMap.bpOpen;
                case (char)0x29D9: return BidiMap.bpClose;
                case (char)0x29DA: return BidiMap.bpOpen;
                case (char)0x29DB: return BidiMap.bpClose;
                case (char)0x29FC: return BidiMap.bpOpen;
                case (char)0x29FD: return BidiMap.bpClose;
                case (char)0x2E22: return BidiMap.bpOpen;
                case (char)0x2E23: return BidiMap.bpClose;
                case (char)0x2E24: return BidiMap.bpOpen;
                case (char)0x2E25: return BidiMap.bpClose;
                case (char)0x2E26: return BidiMap.bpOpen;
                case (char)0x2E27: return BidiMap.bpClose;
                case (char)0x2E28: return BidiMap.bpOpen;
                case (char)0x2E29: return BidiMap.bpClose;
                case (char)0x3008: return BidiMap.bpOpen;
                case (char)0x3009: return BidiMap.bpClose;
                case (char)0x300A: return BidiMap.bpOpen;
                case (char)0x300B: return BidiMap.bpClose;
                case (char)0x300C: return BidiMap.bpOpen;
                case (char)0x300D: return BidiMap.bpClose;
                case (char)0x300E: return BidiMap.bpOpen;
                case (char)0x300F: return BidiMap.bpClose;
                case (char)0x3010: return BidiMap.bpOpen;
                case (char)0x3011: return BidiMap.bpClose;
                case (char)0x3014: return BidiMap.bpOpen;
                case (char)0x3015: return BidiMap.bpClose;
                case (char)0x3016: return BidiMap.bpOpen;
                case (char)0x3017: return BidiMap.bpClose;
                case (char)0x3018: return BidiMap.bpOpen;
                case (char)0x3019: return BidiMap.bpClose;
                case (char)0x301A: return BidiMap.bpOpen;
                case (char)0x301B: return BidiMap.bpClose;
                case (char)0xFE59: return BidiMap.bpOpen;
                case (char)0xFE5A: return BidiMap.bpClose;
                case (char)0xFE5B: return BidiMap.bpOpen;
                case (char)0xFE5C: return BidiMap.bpClose;
                case (char)0xFE5D: return BidiMap.bpOpen;
                case (char)0xFE5E: return BidiMap.bpClose;
                case (char)0xFF08: return BidiMap.bpOpen;
                case (char)0xFF09: return BidiMap.bpClose;
                case (char)0xFF3B: return BidiMap.bpOpen;
                case (char)0xFF3D: return BidiMap.bpClose;
                case (char)0xFF5B: return BidiMap.bpOpen;
                case (char)0xFF5D: return BidiMap.bpClose;
                case (char)0xFF5F: return BidiMap.bpOpen;
                case (char)0xFF60: return BidiMap.bpClose;
                case (char)0xFF62: return BidiMap.bpOpen;
                case (char)0xFF63: return BidiMap.bpClose;

                // Every char not listed, including letters, digits and unpaired symbols, is
                // treated as an ordinary character.
                default: return BidiMap.bpNone;
            }
        }

        /// <summary>
        /// Returns the glyph to draw for c. In left-to-right text this is always c itself. In
        /// right-to-left text a listed char gets its mirror form, and anything unlisted comes back
        /// unchanged. Not every entry reverses: 0x2243 and 0x2244 both give 0x22CD, while 0x22CD
        /// gives back only 0x2243, so mirroring twice is not guaranteed to restore the input.
        /// </summary>
        public static char GetMirrorChar(char c, bool isRTL)
        {
            // Checked before the table, so left-to-right callers skip the switch entirely.
            if (!isRTL) return c;

            switch (c)
            {
                case (char)0x0028: return (char)0x0029; // LEFT PARENTHESIS to RIGHT PARENTHESIS CL
                case (char)0x0029: return (char)0x0028; // RIGHT PARENTHESIS to LEFT PARENTHESIS OP
                case (char)0x003C: return (char)0x003E; // LESS-THAN SIGN to GREATER-THAN SIGN AL
                case (char)0x003E: return (char)0x003C; // GREATER-THAN SIGN to LESS-THAN SIGN AL
                case (char)0x005B: return (char)0x005D; // LEFT SQUARE BRACKET to RIGHT SQUARE BRACKET OP
                case (char)0x005D: return (char)0x005B; // RIGHT SQUARE BRACKET to LEFT SQUARE BRACKET OP
                case (char)0x007B: return (char)0x007D; // LEFT CURLY BRACKET to RIGHT CURLY BRACKET OP
                case (char)0x007D: return (char)0x007B; // RIGHT CURLY BRACKET to LEFT CURLY BRACKET OP
                case (char)0x00AB: return (char)0x00BB; // LEFT-POINTING DOUBLE ANGLE QUOTATION MARK to RIGHT-POINTING DOUBLE ANGLE QUOTATION MARK QU
                case (char)0x00BB: return (char)0x00AB; // RIGHT-POINTING DOUBLE ANGLE QUOTATION MARK to LEFT-POINTING DOUBLE ANGLE QUOTATION MARK QU
                case (char)0x0F3A: return (char)0x0F3B; // TIBETAN MARK GUG RTAGS GYON to TIBETAN MARK GUG RTAGS GYAS OP
                case (char)0x0F3B: return (char)0x0F3A; // TIBETAN MARK GUG RTAGS GYAS to TIBETAN MARK GUG RTAGS GYON OP
                case (char)0x0F3C: return (char)0x0F3D; // TIBETAN MARK ANG KHANG GYON to TIBETAN MARK ANG KHANG GYAS OP
                case (char)0x0F3D: return (char)0x0F3C; // TIBETAN MARK ANG KHANG GYAS to TIBETAN MARK ANG KHANG GYON OP
                case (char)0x169B: return (char)0x169C; // OGHAM FEATHER MARK to OGHAM REVERSED FEATHER MARK OP
                case (char)0x169C: return (char)0x169B; // OGHAM REVERSED FEATHER MARK to OGHAM FEATHER MARK CL
                case (char)0x2039: return (char)0x203A; // SINGLE LEFT-POINTING ANGLE QUOTATION MARK to SINGLE RIGHT-POINTING ANGLE QUOTATION MARK QU
                case (char)0x203A: return (char)0x2039; // SINGLE RIGHT-POINTING ANGLE QUOTATION MARK to SINGLE LEFT-POINTING ANGLE QUOTATION MARK QU
                case (char)0x2045: return (char)0x2046; // LEFT SQUARE BRACKET WITH QUILL to RIGHT SQUARE BRACKET WITH QUILL OP
                case (char)0x2046: return (char)0x2045; // RIGHT SQUARE BRACKET WITH QUILL to LEFT SQUARE BRACKET WITH QUILL OP
                case (char)0x207D: return (char)0x207E; // SUPERSCRIPT LEFT PARENTHESIS to SUPERSCRIPT RIGHT PARENTHESIS OP
                case (char)0x207E: return (char)0x207D; // SUPERSCRIPT RIGHT PARENTHESIS to SUPERSCRIPT LEFT PARENTHESIS OP
                case (char)0x2208: return (char)0x220B; // ELEMENT OF to CONTAINS AS MEMBER AL
                case (char)0x220B: return (char)0x2208; // CONTAINS AS MEMBER to ELEMENT OF AL
                case (char)0x2209: return (char)0x220C; // NOT AN ELEMENT OF to DOES NOT CONTAIN AS MEMBER AL
                case (char)0x220C: return (char)0x2209; // DOES NOT CONTAIN AS MEMBER to NOT AN ELEMENT OF AL
                // One-sided pairs such as this one are listed from both ends where a reverse case
                // exists. 0x29F5 maps back to 0x2215 further down.
                case (char)0x2215: return (char)0x29F5; // DIVISION SLASH to REVERSE SOLIDUS OPERATOR AL
                case (char)0x221B: return (char)0x221C; // CUBE ROOT to FOURTH ROOT AL
                case (char)0x221C: return (char)0x221B; // FOURTH ROOT to CUBE ROOT AL
                case (char)0x221D: return (char)0x221A; // PROPORTIONAL TO to SQUARE ROOT L
                case (char)0x221F: return (char)0x22BE; // RIGHT ANGLE to RIGHT ANGLE WITH ARC AL
                case (char)0x2220: return (char)0x29A3; // ANGLE to MEASURED ANGLE OPENING LEFT AL
                case (char)0x2221: return (char)0x299B; // MEASURED ANGLE to < Not Also Known As > AL
                case (char)0x2222: return (char)0x29A0; // SPHERICAL ANGLE to SPHERICAL ANGLE OPENING LEFT AL
                case (char)0x2224: return (char)0x2AEE; // DOES NOT DIVIDE to DOES NOT DIVIDE WITH REVERSED NEGATION SLASH AL
                case (char)0x2239: return (char)0x2254; // DIFFERENCE BETWEEN to COLON EQUALS AL
                case (char)0x223B: return (char)0x2259; // HOMOTHETIC to ESTIMATES AL
                case (char)0x2243: return (char)0x22CD; // ASYMPTOTICALLY EQUAL TO to REVERSED TILDE EQUALS AL
                case (char)0x2244: return (char)0x22CD; // NOT ASYMPTOTICALLY EQUAL TO to REVERSED TILDE EQUALS AL
                case (char)0x2245: return (char)0x224C; // APPROXIMATELY EQUAL TO to ALL EQUAL TO AL
                case (char)0x2246: return (char)0x224C; // APPROXIMATELY BUT NOT ACTUALLY EQUAL TO to ALL EQUAL TO AL
                case (char)0x2249: return (char)0x2247; // ALMOST EQUAL TO to NEITHER APPROXIMATELY NOR ACTUALLY EQUAL TO AL
                case (char)0x2251: return (char)0x225C; // GEOMETRICALLY EQUAL TO to DELTA EQUAL TO AL
                case (char)0x225C: return (char)0x2251; // DELTA EQUAL TO to GEOMETRICALLY EQUAL TO AL
                case (char)0x225D: return (char)0x3012; // EQUIANGULAR TO BY DEFINITION to < Not Also Known As > AL
                case (char)0x225E: return (char)0x225F; // MEASURED BY to QUESTIONED EQUAL TO AL
                case (char)0x225F: return (char)0x225E; // QUESTIONED EQUAL TO to MEASURED BY AL
                case (char)0x2262: return (char)0x2263; // NOT IDENTICAL TO to STRICTLY EQUIVALENT TO AL
                case (char)0x2264: return (char)0x2265; // LESS-THAN OR EQUAL TO to GREATER-THAN OR EQUAL TO AL
                case (char)0x2265: return (char)0x2264; // GREATER-THAN OR EQUAL TO to LESS-THAN OR EQUAL TO AL
                case (char)0x2266: return (char)0x2267; // LESS-THAN OVER EQUAL TO to GREATER-THAN OVER EQUAL TO AL
                case (char)0x2267: return (char)0x2266; // GREATER-THAN OVER EQUAL TO to LESS-THAN OVER EQUAL TO AL
                case (char)0x2268: return (char)0x2269; // LESS-THAN BUT NOT EQUAL TO to GREATER-THAN BUT NOT EQUAL TO AL
                case (char)0x2269: return (char)0x2268; // GREATER-THAN BUT NOT EQUAL TO to LESS-THAN BUT NOT EQUAL TO AL
                case (char)0x226A: return (char)0x226B; // MUCH LESS-THAN to MUCH GREATER-THAN AL
                case (char)0x226B: return (char)0x226A; // MUCH GREATER-THAN to MUCH LESS-THAN AL
                case (char)0x226E: return (char)0x226F; // NOT LESS-THAN to NOT GREATER-THAN AL
                case (char)0x226F: return (char)0x226E; // NOT GREATER-THAN to NOT LESS-THAN AL
                case (char)0x2270: return (char)0x2271; // NEITHER LESS-THAN NOR EQUAL TO to NEITHER GREATER-THAN NOR EQUAL TO AL
                case (char)0x2271: return (char)0x2270; // NEITHER GREATER-THAN NOR EQUAL TO to NEITHER LESS-THAN NOR EQUAL TO AL
                case (char)0x2272: return (char)0x2273; // LESS-THAN OR EQUIVALENT TO to GREATER-THAN OR EQUIVALENT TO AL
                case (char)0x2273: return (char)0x2272; // GREATER-THAN OR EQUIVALENT TO to LESS-THAN OR EQUIVALENT TO AL
                case (char)0x2276: return (char)0x2277; // LESS-THAN OR GREATER-THAN to GREATER-THAN OR LESS-THAN AL
                case (char)0x2277: return (char)0x2276; // GREATER-THAN OR LESS-THAN to LESS-THAN OR GREATER-THAN AL
                case (char)0x2278: return (char)0x2279; // NEITHER LESS-THAN NOR GREATER-THAN to NEITHER GREATER-THAN NOR LESS-THAN AL
                case (char)0x2279: return (char)0x2278; // NEITHER GREATER-THAN NOR LESS-THAN to NEITHER LESS-THAN NOR GREATER-THAN AL
                case (char)0x227A: return (char)0x227B; // PRECEDES to SUCCEEDS AL
                case (char)0x227B: return (char)0x227A; // SUCCEEDS to PRECEDES AL
                case (char)0x227C: return (char)0x227D; // PRECEDES OR EQUAL TO to SUCCEEDS OR EQUAL TO AL
                case (char)0x227D: return (char)0x227C; // SUCCEEDS OR EQUAL TO to PRECEDES OR EQUAL TO AL
                case (char)0x227E: return (char)0x227F; // PRECEDES OR EQUIVALENT TO to SUCCEEDS OR EQUIVALENT TO AL
                case (char)0x227F: return (char)0x227E; // SUCCEEDS OR EQUIVALENT TO to PRECEDES OR EQUIVALENT TO AL
                case (char)0x2280: return (char)0x2281; // DOES NOT PRECEDE to DOES NOT SUCCEED AL
                case (char)0x2281: return (char)0x2280; // DOES NOT SUCCEED to DOES NOT PRECEDE AL
                case (char)0x2282: return (char)0x2283; // SUBSET OF to SUPERSET OF AL
                case (char)0x2283: return (char)0x2282; // SUPERSET OF to SUBSET OF AL
                case (char)0x2284: return (char)0x2285; // NOT A SUBSET OF to NOT A SUPERSET OF AL
                case (char)0x2285: return (char)0x2284; // NOT A SUPERSET OF to NOT A SUBSET OF AL
                case (char)0x2286: return (char)0x2287; // SUBSET OF OR EQUAL TO to SUPERSET OF OR EQUAL TO AL
                case (char)0x2287: return (char)0x2286; // SUPERSET OF OR EQUAL TO to SUBSET OF OR EQUAL TO AL
                case (char)0x2288: return (char)0x2289; // NEITHER A SUBSET OF NOR EQUAL TO to NEITHER A SUPERSET OF NOR EQUAL TO AL
                case (char)0x2289: return (char)0x2288; // NEITHER A SUPERSET OF NOR EQUAL TO to NEITHER A SUBSET OF NOR EQUAL TO AL
                case (char)0x228A: return (char)0x228B; // SUBSET OF WITH NOT EQUAL TO to SUPERSET OF WITH NOT EQUAL TO <all> AL
                case (char)0x228B: return (char)0x228A; // SUPERSET OF WITH NOT EQUAL TO to SUBSET OF WITH NOT EQUAL TO <all> AL
                case (char)0x228F: return (char)0x2290; // SQUARE IMAGE OF to SQUARE ORIGINAL OF AL
                case (char)0x2290: return (char)0x228F; // SQUARE ORIGINAL OF to SQUARE IMAGE OF AL
                case (char)0x2291: return (char)0x2292; // SQUARE IMAGE OF OR EQUAL TO to SQUARE ORIGINAL OF OR EQUAL TO AL
                case (char)0x2292: return (char)0x2291; // SQUARE ORIGINAL OF OR EQUAL TO to SQUARE IMAGE OF OR EQUAL TO AL
                case (char)0x2298: return (char)0x29B8; // CIRCLED DIVISION SLASH to CIRCLED REVERSE SOLIDUS AL
                case (char)0x22A2: return (char)0x22A3; // RIGHT TACK to LEFT TACK AL
                case (char)0x22A3: return (char)0x22A2; // LEFT TACK to RIGHT TACK AL
                case (char)0x22A6: return (char)0x2ADE; // ASSERTION to SHORT LEFT TACK AL
                case (char)0x22A8: return (char)0x2AE4; // TRUE to VERTICAL BAR DOUBLE RIGHT TURNSTILE AL
                case (char)0x22A9: return (char)0x2AE3; // FORCES to DOUBLE VERTICAL BAR LEFT TURNSTILE AL
                case (char)0x22AB: return (char)0x2AE5; // DOUBLE VERTICAL BAR DOUBLE RIGHT TURNSTILE to DOUBLE VERTICAL BAR DOUBLE LEFT TURNSTILE AL
                case (char)0x22AE: return (char)0x2ADE; // DOES NOT FORCE to SHORT LEFT TACK AL
                case (char)0x22B0: return (char)0x22B1; // PRECEDES UNDER RELATION to SUCCEEDS UNDER RELATION AL
                case (char)0x22B1: return (char)0x22B0; // SUCCEEDS UNDER RELATION to PRECEDES UNDER RELATION AL
                case (char)0x22B2: return (char)0x22B3; // NORMAL SUBGROUP OF to CONTAINS AS NORMAL SUBGROUP AL
                case (char)0x22B3: return (char)0x22B2; // CONTAINS AS NORMAL SUBGROUP to NORMAL SUBGROUP OF AL
                case (char)0x22B4: return (char)0x22B5; // NORMAL SUBGROUP OF OR EQUAL TO to CONTAINS AS NORMAL SUBGROUP OR EQUAL TO AL
                case (char)0x22B5: return (char)0x22B4; // CONTAINS AS NORMAL SUBGROUP OR EQUAL TO to NORMAL SUBGROUP OF OR EQUAL TO AL
                case (char)0x22B6: return (char)0x22B7; // ORIGINAL OF to IMAGE OF AL
                case (char)0x22B7: return (char)0x22B6; // IMAGE OF to ORIGINAL OF AL
                case (char)0x22C9: return (char)0x22CA; // LEFT NORMAL FACTOR SEMIDIRECT PRODUCT to RIGHT NORMAL FACTOR SEMIDIRECT PRODUCT AL
                case (char)0x22CA: return (char)0x22C9; // RIGHT NORMAL FACTOR SEMIDIRECT PRODUCT to LEFT NORMAL FACTOR SEMIDIRECT PRODUCT AL
                case (char)0x22CB: return (char)0x22CC; // LEFT SEMIDIRECT PRODUCT to RIGHT SEMIDIRECT PRODUCT AL
                case (char)0x22CC: return (char)0x22CB; // RIGHT SEMIDIRECT PRODUCT to LEFT SEMIDIRECT PRODUCT AL
                case (char)0x22CD: return (char)0x2243; // REVERSED TILDE EQUALS to ASYMPTOTICALLY EQUAL TO AL
                case (char)0x22D0: return (char)0x22D1; // DOUBLE SUBSET to DOUBLE SUPERSET AL
                case (char)0x22D1: return (char)0x22D0; // DOUBLE SUPERSET to DOUBLE SUBSET AL
                case (char)0x22D6: return (char)0x22D7; // LESS-THAN WITH DOT to GREATER-THAN WITH DOT AL
                case (char)0x22D7: return (char)0x22D6; // GREATER-THAN WITH DOT to LESS-THAN WITH DOT AL
                case (char)0x22D8: return (char)0x22D9; // VERY MUCH LESS-THAN to VERY MUCH GREATER-THAN AL
                case (char)0x22D9: return (char)0x22D8; // VERY MUCH GREATER-THAN to VERY MUCH LESS-THAN AL
                case (char)0x22DA: return (char)0x22DB; // LESS-THAN EQUAL TO OR GREATER-THAN to GREATER-THAN EQUAL TO OR LESS-THAN AL
                case (char)0x22DB: return (char)0x22DA; // GREATER-THAN EQUAL TO OR LESS-THAN to LESS-THAN EQUAL TO OR GREATER-THAN AL
                case (char)0x22DC: return (char)0x22DD; // EQUAL TO OR LESS-THAN to EQUAL TO OR GREATER-THAN AL
                case (char)0x22DD: return (char)0x22DC; // EQUAL TO OR GREATER-THAN to EQUAL TO OR LESS-THAN AL
                case (char)0x22DE: return (char)0x22DF; // EQUAL TO OR PRECEDES to EQUAL TO OR SUCCEEDS AL
                case (char)0x22DF: return (char)0x22DE; // EQUAL TO OR SUCCEEDS to EQUAL TO OR PRECEDES AL
                case (char)0x22E6: return (char)0x22E3; // NOT SQUARE IMAGE OF OR EQUAL TO to NOT SQUARE ORIGINAL OF OR EQUAL TO AL
                case (char)0x22E7: return (char)0x22E2; // NOT SQUARE ORIGINAL OF OR EQUAL TO to NOT SQUARE IMAGE OF OR EQUAL TO AL
                case (char)0x22E8: return (char)0x22E9; // PRECEDES BUT NOT EQUIVALENT TO to SUCCEEDS BUT NOT EQUIVALENT TO AL
                case (char)0x22E9: return (char)0x22E8; // SUCCEEDS BUT NOT EQUIVALENT TO to PRECEDES BUT NOT EQUIVALENT TO AL
                case (char)0x22EA: return (char)0x22EB; // NOT NORMAL SUBGROUP OF to DOES NOT CONTAIN AS NORMAL SUBGROUP AL
                case (char)0x22EB: return (char)0x22EA; // DOES NOT CONTAIN AS NORMAL SUBGROUP to NOT NORMAL SUBGROUP OF AL
                case (char)0x22EC: return (char)0x22ED; // NOT NORMAL SUBGROUP OF OR EQUAL TO to DOES NOT CONTAIN AS NORMAL SUBGROUP OR EQUAL AL
                case (char)0x22ED: return (char)0x22EC; // DOES NOT CONTAIN AS NORMAL SUBGROUP OR EQUAL to NOT NORMAL SUBGROUP OF OR EQUAL TO AL
                case (char)0x22F0: return (char)0x22F1; // UP RIGHT DIAGONAL ELLIPSIS to DOWN RIGHT DIAGONAL ELLIPSIS AL
                case (char)0x22F1: return (char)0x22F0; // DOWN RIGHT DIAGONAL ELLIPSIS to UP RIGHT DIAGONAL ELLIPSIS AL
                case (char)0x22F2: return (char)0x22FA; // ELEMENT OF WITH LONG HORIZONTAL STROKE to CONTAINS WITH LONG HORIZONTAL STROKE AL
                case (char)0x22F3: return (char)0x22FB; // ELEMENT OF WITH VERTICAL BAR AT END OF HORIZONTAL STROKE to CONTAINS WITH VERTICAL BAR AT END OF HORIZONTAL STROKE AL
                case (char)0x22F4: return (char)0x22FC; // SMALL ELEMENT OF WITH VERTICAL BAR AT END OF HORIZONTAL STROKE to SMALL CONTAINS WITH VERTICAL BAR AT END OF HORIZONTAL STROKE AL
                case (char)0x22F6: return (char)0x22FD; // ELEMENT OF WITH OVERBAR to CONTAINS WITH OVERBAR AL
                case (char)0x22F7: return (char)0x22FE; // SMALL ELEMENT OF WITH OVERBAR to SMALL CONTAINS WITH OVERBAR AL
                case (char)0x22F9: return (char)0x22FF; // ELEMENT OF WITH DOT ABOVE to Z NOTATION BAG MEMBERSHIP AL
                case (char)0x22FA: return (char)0x22F2; // CONTAINS WITH LONG HORIZONTAL STROKE to ELEMENT OF WITH LONG HORIZONTAL STROKE AL
                case (char)0x22FB: return (char)0x22F3; // CONTAINS WITH VERTICAL BAR AT END OF HORIZONTAL STROKE to ELEMENT OF WITH VERTICAL BAR AT END OF HORIZONTAL STROKE AL
                case (char)0x22FC: return (char)0x22F4; // SMALL CONTAINS WITH VERTICAL BAR AT END OF HORIZONTAL STROKE to SMALL ELEMENT OF WITH VERTICAL BAR AT END OF HORIZONTAL STROKE AL
                case (char)0x22FD: return (char)0x22F6; // CONTAINS WITH OVERBAR to ELEMENT OF WITH OVERBAR AL
                case (char)0x22FE: return (char)0x22F7; // SMALL CONTAINS WITH OVERBAR to SMALL ELEMENT OF WITH OVERBAR AL
                case (char)0x22FF: return (char)0x22F9; // Z NOTATION BAG MEMBERSHIP to ELEMENT OF WITH DOT ABOVE AL
                case (char)0x2308: return (char)0x2309; // LEFT CEILING to RIGHT CEILING OP
                case (char)0x2309: return (char)0x2308; // RIGHT CEILING to LEFT CEILING OP
                case (char)0x230A: return (char)0x230B; // LEFT FLOOR to RIGHT FLOOR OP
                case (char)0x230B: return (char)0x230A; // RIGHT FLOOR to LEFT FLOOR OP
                case (char)0x2320: return (char)0x23AE; // TOP HALF INTEGRAL to INTEGRAL EXTENSION AL
                case (char)0x2321: return (char)0x239B; // BOTTOM HALF INTEGRAL to LEFT PARENTHESIS UPPER HOOK AL
                case (char)0x2329: return (char)0x232A; // LEFT-POINTING ANGLE BRACKET copy <= to RIGHT-POINTING ANGLE BRACKET to <Not Also Known As> OP
                case (char)0x232A: return (char)0x2329; // RIGHT-POINTING ANGLE BRACKET copy => to LEFT-POINTING ANGLE BRACKET to <Not Also Known As> CL
                case (char)0x239B: return (char)0x239E; // LEFT PARENTHESIS UPPER HOOK to RIGHT PARENTHESIS UPPER HOOK AL
                case (char)0x239C: return (char)0x239F; // LEFT PARENTHESIS EXTENSION to RIGHT PARENTHESIS EXTENSION AL
                case (char)0x239D: return (char)0x23A0; // LEFT PARENTHESIS LOWER HOOK to RIGHT PARENTHESIS LOWER HOOK AL
                case (char)0x239E: return (char)0x239B; // RIGHT PARENTHESIS UPPER HOOK to LEFT PARENTHESIS UPPER HOOK AL
                case (char)0x239F: return (char)0x239C; // RIGHT PARENTHESIS EXTENSION to LEFT PARENTHESIS EXTENSION AL
                case (char)0x23A0: return (char)0x239D; // RIGHT PARENTHESIS LOWER HOOK to LEFT PARENTHESIS LOWER HOOK AL
                case (char)0x23A1: return (char)0x23A4; // LEFT SQUARE BRACKET UPPER CORNER to RIGHT SQUARE BRACKET UPPER CORNER L AL
                case (char)0x23A2: return (char)0x23A5; // LEFT SQUARE BRACKET EXTENSION to RIGHT SQUARE BRACKET EXTENSION L AL
                case (char)0x23A3: return (char)0x23A6; // LEFT SQUARE BRACKET LOWER CORNER to RIGHT SQUARE BRACKET LOWER CORNER L AL
                case (char)0x23A4: return (char)0x23A1; // RIGHT SQUARE BRACKET UPPER CORNER to LEFT SQUARE BRACKET UPPER CORNER L AL
                case (char)0x23A5: return (char)0x23A2; // RIGHT SQUARE BRACKET EXTENSION to LEFT SQUARE BRACKET EXTENSION L AL
                case (char)0x23A6: return (char)0x23A3; // RIGHT SQUARE BRACKET LOWER CORNER to LEFT SQUARE BRACKET LOWER CORNER L AL
                case (char)0x23A7: return (char)0x23AB; // LEFT CURLY BRACKET UPPER HOOK to RIGHT CURLY BRACKET UPPER HOOK L AL
                case (char)0x23A8: return (char)0x23AC; // LEFT CURLY BRACKET MIDDLE PIECE to RIGHT CURLY BRACKET MIDDLE PIECE L AL
                case (char)0x23A9: return (char)0x23AD; // LEFT CURLY BRACKET LOWER HOOK to RIGHT CURLY BRACKET LOWER HOOK L AL
                case (char)0x23AB: return (char)0x23A7; // RIGHT CURLY BRACKET UPPER HOOK to LEFT CURLY BRACKET UPPER HOOK L AL
                case (char)0x23AC: return (char)0x23A8; // RIGHT CURLY BRACKET MIDDLE PIECE to LEFT CURLY BRACKET MIDDLE PIECE L AL
                case (char)0x23AD: return (char)0x23A9; // RIGHT CURLY BRACKET LOWER HOOK to LEFT CURLY BRACKET LOWER HOOK L AL
                case (char)0x23B0: return (char)0x23B1; // UPPER LEFT OR LOWER RIGHT CURLY BRACKET SECTION to UPPER RIGHT OR LOWER LEFT CURLY BRACKET SECTION AL
                case (char)0x23B1: return (char)0x23B0; // UPPER RIGHT OR LOWER LEFT CURLY BRACKET SECTION to UPPER LEFT OR LOWER RIGHT CURLY BRACKET SECTION AL
                case (char)0x23B4: return (char)0x23B5; // TOP SQUARE BRACKET to BOTTOM SQUARE BRACKET AL
                case (char)0x23B5: return (char)0x23B4; // BOTTOM SQUARE BRACKET to TOP SQUARE BRACKET AL
                case (char)0x23B6: return (char)0x23B7; // BOTTOM SQUARE BRACKET OVER TOP SQUARE BRACKET to TOP SQUARE BRACKET OVER BOTTOM SQUARE BRACKET AL
                case (char)0x2768: return (char)0x2769; // MEDIUM LEFT PARENTHESIS ORNAMENT to MEDIUM RIGHT PARENTHESIS ORNAMENT OP
                case (char)0x2769: return (char)0x2768; // MEDIUM RIGHT PARENTHESIS ORNAMENT to MEDIUM LEFT PARENTHESIS ORNAMENT OP
                case (char)0x276A: return (char)0x276B; // MEDIUM FLATTENED LEFT PARENTHESIS ORNAMENT to MEDIUM FLATTENED RIGHT PARENTHESIS ORNAMENT OP
                case (char)0x276B: return (char)0x276A; // MEDIUM FLATTENED RIGHT PARENTHESIS ORNAMENT to MEDIUM FLATTENED LEFT PARENTHESIS ORNAMENT OP
                case (char)0x276C: return (char)0x276D; // MEDIUM LEFT-POINTING ANGLE BRACKET ORNAMENT to MEDIUM RIGHT-POINTING ANGLE BRACKET ORNAMENT OP
                case (char)0x276D: return (char)0x276C; // MEDIUM RIGHT-POINTING ANGLE BRACKET ORNAMENT to MEDIUM LEFT-POINTING ANGLE BRACKET ORNAMENT OP
                case (char)0x276E: return (char)0x276F; // HEAVY LEFT-POINTING ANGLE QUOTATION MARK ORNAMENT to HEAVY RIGHT-POINTING ANGLE QUOTATION MARK ORNAMENT OP
                case (char)0x276F: return (char)0x276E; // HEAVY RIGHT-POINTING ANGLE QUOTATION MARK ORNAMENT to HEAVY LEFT-POINTING ANGLE QUOTATION MARK ORNAMENT OP
                case (char)0x2770: return (char)0x2771; // HEAVY LEFT-POINTING ANGLE BRACKET ORNAMENT to HEAVY RIGHT-POINTING ANGLE BRACKET ORNAMENT OP
                case (char)0x2771: return (char)0x2770; // HEAVY RIGHT-POINTING ANGLE BRACKET ORNAMENT to HEAVY LEFT-POINTING ANGLE BRACKET ORNAMENT OP
                case (char)0x2772: return (char)0x2773; // LIGHT LEFT TORTOISE SHELL BRACKET ORNAMENT to LIGHT RIGHT TORTOISE SHELL BRACKET ORNAMENT OP
                case (char)0x2773: return (char)0x2772; // LIGHT RIGHT TORTOISE SHELL BRACKET ORNAMENT to LIGHT LEFT TORTOISE SHELL BRACKET ORNAMENT OP
                case (char)0x2774: return (char)0x2775; // MEDIUM LEFT CURLY BRACKET ORNAMENT to MEDIUM RIGHT CURLY BRACKET ORNAMENT OP
                case (char)0x2775: return (char)0x2774; // MEDIUM RIGHT CURLY BRACKET ORNAMENT to MEDIUM LEFT CURLY BRACKET ORNAMENT OP
                case (char)0x27C0: return (char)0x27C1; // THREE DIMENSIONAL ANGLE to WHITE TRIANGLE CONTAINING SMALL WHITE TRIANGLE AL
                case (char)0x27C1: return (char)0x27C0; // WHITE TRIANGLE CONTAINING SMALL WHITE TRIANGLE to THREE DIMENSIONAL ANGLE AL
                case (char)0x27C3: return (char)0x27C4; // OPEN SUBSET to OPEN SUPERSET AL
                case (char)0x27C4: return (char)0x27C3; // OPEN SUPERSET to OPEN SUBSET AL
                case (char)0x27C5: return (char)0x27C6; // LEFT S-SHAPED BAG DELIMITER to RIGHT S-SHAPED BAG DELIMITER OP
                case (char)0x27C6: return (char)0x27C5; // RIGHT S-SHAPED BAG DELIMITER to LEFT S-SHAPED BAG DELIMITER OP
                case (char)0x27C8: return (char)0x27C9; // REVERSE SOLIDUS PRECEDING SUBSET to SUPERSET PRECEDING SOLIDUS AL
                case (char)0x27C9: return (char)0x27C8; // SUPERSET PRECEDING SOLIDUS to REVERSE SOLIDUS PRECEDING SUBSET AL
                case (char)0x27CA: return (char)0x2053; // VERTICAL BAR WITH HORIZONTAL STROKE to SWUNG DASH AL
                case (char)0x27CB: return (char)0x27CD; // MATHEMATICAL RISING DIAGONAL to MATHEMATICAL FALLING DIAGONAL AL
                case (char)0x27CD: return (char)0x27CB; // MATHEMATICAL FALLING DIAGONAL to MATHEMATICAL RISING DIAGONAL AL
                case (char)0x27D5: return (char)0x27D6; // LEFT OUTER JOIN to RIGHT OUTER JOIN AL
                case (char)0x27D6: return (char)0x27D5; // RIGHT OUTER JOIN to LEFT OUTER JOIN AL
                case (char)0x27DD: return (char)0x27DE; // LEFT MULTIMAP to RIGHT MULTIMAP AL
                case (char)0x27DE: return (char)0x27DD; // RIGHT MULTIMAP to LEFT MULTIMAP AL
                case (char)0x27E2: return (char)0x27E3; // WHITE CONCAVE-SIDED DIAMOND WITH LEFTWARDS TICK to WHITE CONCAVE-SIDED DIAMOND WITH RIGHTWARDS TICK L AL
                case (char)0x27E3: return (char)0x27E2; // WHITE CONCAVE-SIDED DIAMOND WITH RIGHTWARDS TICK to WHITE CONCAVE-SIDED DIAMOND WITH LEFTWARDS TICK L AL
                case (char)0x27E4: return (char)0x27E5; // WHITE SQUARE WITH LEFTWARDS TICK to WHITE SQUARE WITH RIGHTWARDS TICK L AL
                case (char)0x27E5: return (char)0x27E4; // WHITE SQUARE WITH RIGHTWARDS TICK to WHITE SQUARE WITH LEFTWARDS TICK L AL
                case (char)0x27E6: return (char)0x27E7; // MATHEMATICAL LEFT WHITE SQUARE BRACKET copy <= to MATHEMATICAL RIGHT WHITE SQUARE BRACKET OP
                case (char)0x27E7: return (char)0x27E6; // MATHEMATICAL RIGHT WHITE SQUARE BRACKET copy => to MATHEMATICAL LEFT WHITE SQUARE BRACKET CL
                case (char)0x27E8: return (char)0x27E9; // MATHEMATICAL LEFT ANGLE BRACKET copy <= to MATHEMATICAL RIGHT ANGLE BRACKET OP
                case (char)0x27E9: return (char)0x27E8; // MATHEMATICAL RIGHT ANGLE BRACKET copy => to MATHEMATICAL LEFT ANGLE BRACKET CL
                case (char)0x27EA: return (char)0x27EB; // MATHEMATICAL LEFT DOUBLE ANGLE BRACKET copy <= to MATHEMATICAL RIGHT DOUBLE ANGLE BRACKET OP
                case (char)0x27EB: return (char)0x27EA; // MATHEMATICAL RIGHT DOUBLE ANGLE BRACKET copy => to MATHEMATICAL LEFT DOUBLE ANGLE BRACKET CL
                case (char)0x27EC: return (char)0x27ED; // MATHEMATICAL LEFT WHITE TORTOISE SHELL BRACKET copy <= to MATHEMATICAL RIGHT WHITE TORTOISE SHELL BRACKET OP
                case (char)0x27ED: return (char)0x27EC; // MATHEMATICAL RIGHT WHITE TORTOISE SHELL BRACKET copy => to MATHEMATICAL LEFT WHITE TORTOISE SHELL BRACKET CL
                case (char)0x27EE: return (char)0x27EF; // MATHEMATICAL LEFT FLATTENED PARENTHESIS copy <= to MATHEMATICAL RIGHT FLATTENED PARENTHESIS OP
                case (char)0x27EF: return (char)0x27EE; // MATHEMATICAL RIGHT FLATTENED PARENTHESIS copy => to MATHEMATICAL LEFT FLATTENED PARENTHESIS CL
                case (char)0x2983: return (char)0x2984; // LEFT WHITE CURLY BRACKET to RIGHT WHITE CURLY BRACKET OP
                case (char)0x2984: return (char)0x2983; // RIGHT WHITE CURLY BRACKET to LEFT WHITE CURLY BRACKET OP
                case (char)0x2985: return (char)0x2986; // LEFT WHITE PARENTHESIS to RIGHT WHITE PARENTHESIS OP
                case (char)0x2986: return (char)0x2985; // RIGHT WHITE PARENTHESIS to LEFT WHITE PARENTHESIS OP
                case (char)0x2987: return (char)0x2988; // Z NOTATION LEFT IMAGE BRACKET to Z NOTATION RIGHT IMAGE BRACKET OP
                case (char)0x2988: return (char)0x2987; // Z NOTATION RIGHT IMAGE BRACKET to Z NOTATION LEFT IMAGE BRACKET OP
                case (char)0x2989: return (char)0x298A; // Z NOTATION LEFT BINDING BRACKET to Z NOTATION RIGHT BINDING BRACKET OP
                case (char)0x298A: return (char)0x2989; // Z NOTATION RIGHT BINDING BRACKET to Z NOTATION LEFT BINDING BRACKET OP
                case (char)0x298B: return (char)0x298C; // LEFT SQUARE BRACKET WITH UNDERBAR to RIGHT SQUARE BRACKET WITH UNDERBAR OP
                case (char)0x298C: return (char)0x298B; // RIGHT SQUARE BRACKET WITH UNDERBAR to LEFT SQUARE BRACKET WITH UNDERBAR OP
                // The mirror for the tick brackets is crosswise as well: 0x298D and 0x2990 swap,
                // and 0x298E and 0x298F swap.
                case (char)0x298D: return (char)0x2990; // LEFT SQUARE BRACKET WITH TICK IN TOP CORNER to RIGHT SQUARE BRACKET WITH TICK IN BOTTOM CORNER OP
                case (char)0x298E: return (char)0x298F; // RIGHT SQUARE BRACKET WITH TICK IN BOTTOM CORNER to LEFT SQUARE BRACKET WITH TICK IN TOP CORNER OP
                case (char)0x298F: return (char)0x298E; // LEFT SQUARE BRACKET WITH TICK IN BOTTOM CORNER to RIGHT SQUARE BRACKET WITH TICK IN TOP CORNER OP
                case (char)0x2990: return (char)0x298D; // RIGHT SQUARE BRACKET WITH TICK IN TOP CORNER to LEFT SQUARE BRACKET WITH TICK IN BOTTOM CORNER OP
                case (char)0x2991: return (char)0x2992; // LEFT ANGLE BRACKET WITH DOT to RIGHT ANGLE BRACKET WITH DOT OP
                case (char)0x2992: return (char)0x2991; // RIGHT ANGLE BRACKET WITH DOT to LEFT ANGLE BRACKET WITH DOT OP
                case (char)0x2993: return (char)0x2994; // LEFT ARC LESS-THAN BRACKET to RIGHT ARC GREATER-THAN BRACKET OP
                case (char)0x2994: return (char)0x2993; // RIGHT ARC GREATER-THAN BRACKET to LEFT ARC LESS-THAN BRACKET OP
                case (char)0x2995: return (char)0x2996; // DOUBLE LEFT ARC GREATER-THAN BRACKET to DOUBLE RIGHT ARC LESS-THAN BRACKET OP
                case (char)0x2996: return (char)0x2995; // DOUBLE RIGHT ARC LESS-THAN BRACKET to DOUBLE LEFT ARC GREATER-THAN BRACKET OP
                case (char)0x2997: return (char)0x2998; // LEFT BLACK TORTOISE SHELL BRACKET to RIGHT BLACK TORTOISE SHELL BRACKET OP
                case (char)0x2998: return (char)0x2997; // RIGHT BLACK TORTOISE SHELL BRACKET to LEFT BLACK TORTOISE SHELL BRACKET OP
                case (char)0x299B: return (char)0x2221; // < Not Also Known As > to MEASURED ANGLE AL
                case (char)0x29A0: return (char)0x2222; // SPHERICAL ANGLE OPENING LEFT to SPHERICAL ANGLE AL
                case (char)0x29A3: return (char)0x2220; // MEASURED ANGLE OPENING LEFT to ANGLE AL
                case (char)0x29B3: return (char)0x29B4; // EMPTY SET WITH RIGHT ARROW ABOVE to EMPTY SET WITH LEFT ARROW ABOVE AL
                case (char)0x29B4: return (char)0x29B3; // EMPTY SET WITH LEFT ARROW ABOVE to EMPTY SET WITH RIGHT ARROW ABOVE AL
                case (char)0x29B8: return (char)0x2298; // CIRCLED REVERSE SOLIDUS to CIRCLED DIVISION SLASH AL
                case (char)0x29C9: return (char)0x29D0; // TWO JOINED SQUARES to LOGICAL AND WITH DOUBLE UNDERBAR AL
                case (char)0x29CE: return (char)0x29CF; // RIGHT TRIANGLE ABOVE LEFT TRIANGLE to LEFT TRIANGLE BESIDE VERTICAL BAR AL
                case (char)0x29CF: return (char)0x29CE; // LEFT TRIANGLE BESIDE VERTICAL BAR to RIGHT TRIANGLE ABOVE LEFT TRIANGLE AL
                case (char)0x29D0: return (char)0x29C9; // LOGICAL AND WITH DOUBLE UNDERBAR to TWO JOINED SQUARES AL
                case (char)0x29D2: return (char)0x29D3; // VERTICAL BAR BESIDE RIGHT TRIANGLE to RIGHT TRIANGLE BESIDE VERTICAL BAR AL
                case (char)0x29D3: return (char)0x29D2; // RIGHT TRIANGLE BESIDE VERTICAL BAR to VERTICAL BAR BESIDE RIGHT TRIANGLE AL
                case (char)0x29D4: return (char)0x29D5; // BOWTIE WITH LEFT HALF BLACK to BOWTIE WITH RIGHT HALF BLACK AL
                case (char)0x29D5: return (char)0x29D4; // BOWTIE WITH RIGHT HALF BLACK to BOWTIE WITH LEFT HALF BLACK AL
                case (char)0x29D8: return (char)0x29D9; // LEFT WIGGLY FENCE to RIGHT WIGGLY FENCE OP
                case (char)0x29D9: return (char)0x29D8; // RIGHT WIGGLY FENCE to LEFT WIGGLY FENCE OP
                case (char)0x29DA: return (char)0x29DB; // LEFT DOUBLE WIGGLY FENCE to RIGHT DOUBLE WIGGLY FENCE OP
                case (char)0x29DB: return (char)0x29DA; // RIGHT DOUBLE WIGGLY FENCE to LEFT DOUBLE WIGGLY FENCE OP
                case (char)0x29F5: return (char)0x2215; // REVERSE SOLIDUS OPERATOR to DIVISION SLASH AL
                case (char)0x29F7: return (char)0x29F8; // REVERSE SOLIDUS WITH HORIZONTAL STROKE to BIG SOLIDUS AL
                case (char)0x29F8: return (char)0x29F7; // BIG SOLIDUS to REVERSE SOLIDUS WITH HORIZONTAL STROKE AL
                case (char)0x29FC: return (char)0x29FD; // LEFT-POINTING CURVED ANGLE BRACKET copy < to RIGHT-POINTING CURVED ANGLE BRACKET copy < OP
                case (char)0x29FD: return (char)0x29FC; // RIGHT-POINTING CURVED ANGLE BRACKET copy > to LEFT-POINTING CURVED ANGLE BRACKET copy > CL
                case (char)0x2A2B: return (char)0x2A2C; // MINUS SIGN WITH FALLING DOTS to MINUS SIGN WITH RISING DOTS AL
                case (char)0x2A2C: return (char)0x2A2B; // MINUS SIGN WITH RISING DOTS to MINUS SIGN WITH FALLING DOTS AL
                case (char)0x2A3C: return (char)0x2A3D; // INTERIOR PRODUCT to RIGHTHAND INTERIOR PRODUCT L AL
                case (char)0x2A3D: return (char)0x2A3C; // RIGHTHAND INTERIOR PRODUCT to INTERIOR PRODUCT L AL
                case (char)0x2A64: return (char)0x2A65; // Z NOTATION DOMAIN ANTIRESTRICTION to Z NOTATION RANGE ANTIRESTRICTION AL
                case (char)0x2A65: return (char)0x2A64; // Z NOTATION RANGE ANTIRESTRICTION to Z NOTATION DOMAIN ANTIRESTRICTION AL
                case (char)0x2A79: return (char)0x2A7A; // LESS-THAN WITH CIRCLE INSIDE to GREATER-THAN WITH CIRCLE INSIDE AL
                case (char)0x2A7A: return (char)0x2A79; // GREATER-THAN WITH CIRCLE INSIDE to LESS-THAN WITH CIRCLE INSIDE AL
                case (char)0x2A7D: return (char)0x2A7E; // LESS-THAN OR SLANTED EQUAL TO to GREATER-THAN OR SLANTED EQUAL TO AL
                case (char)0x2A7E: return (char)0x2A7D; // GREATER-THAN OR SLANTED EQUAL TO to LESS-THAN OR SLANTED EQUAL TO AL
                case (char)0x2A7F: return (char)0x2A80; // LESS-THAN OR SLANTED EQUAL TO WITH DOT INSIDE to GREATER-THAN OR SLANTED EQUAL TO WITH DOT INSIDE AL
                case (char)0x2A80: return (char)0x2A7F; // GREATER-THAN OR SLANTED EQUAL TO WITH DOT INSIDE to LESS-THAN OR SLANTED EQUAL TO WITH DOT INSIDE AL
                case (char)0x2A81: return (char)0x2A82; // LESS-THAN OR SLANTED EQUAL TO WITH DOT ABOVE to GREATER-THAN OR SLANTED EQUAL TO WITH DOT ABOVE AL
                case (char)0x2A82: return (char)0x2A81; // GREATER-THAN OR SLANTED EQUAL TO WITH DOT ABOVE to LESS-THAN OR SLANTED EQUAL TO WITH DOT ABOVE AL
                case (char)0x2A83: return (char)0x2A84; // LESS-THAN OR SLANTED EQUAL TO WITH DOT ABOVE RIGHT to GREATER-THAN OR SLANTED EQUAL TO WITH DOT ABOVE LEFT AL
                case (char)0x2A84: return (char)0x2A83; // GREATER-THAN OR SLANTED EQUAL TO WITH DOT ABOVE LEFT to LESS-THAN OR SLANTED EQUAL TO WITH DOT ABOVE RIGHT AL
                case (char)0x2A8B: return (char)0x2A8C; // LESS-THAN ABOVE DOUBLE-LINE EQUAL ABOVE GREATER-THAN to GREATER-THAN ABOVE DOUBLE-LINE EQUAL ABOVE LESS-THAN AL
                case (char)0x2A8C: return (char)0x2A8B; // GREATER-THAN ABOVE DOUBLE-LINE EQUAL ABOVE LESS-THAN to LESS-THAN ABOVE DOUBLE-LINE EQUAL ABOVE GREATER-THAN AL
                case (char)0x2A91: return (char)0x2A92; // LESS-THAN ABOVE GREATER-THAN ABOVE DOUBLE-LINE EQUAL to GREATER-THAN ABOVE LESS-THAN ABOVE DOUBLE-LINE EQUAL AL
                case (char)0x2A92: return (char)0x2A91; // GREATER-THAN ABOVE LESS-THAN ABOVE DOUBLE-LINE EQUAL to LESS-THAN ABOVE GREATER-THAN ABOVE DOUBLE-LINE EQUAL AL
                case (char)0x2A93: return (char)0x2A94; // LESS-THAN ABOVE SLANTED EQUAL ABOVE GREATER-THAN ABOVE SLANTED EQUAL to GREATER-THAN ABOVE SLANTED EQUAL ABOVE LESS-THAN ABOVE SLANTED EQUAL AL
                case (char)0x2A94: return (char)0x2A93; // GREATER-THAN ABOVE SLANTED EQUAL ABOVE LESS-THAN ABOVE SLANTED EQUAL to LESS-THAN ABOVE SLANTED EQUAL ABOVE GREATER-THAN ABOVE SLANTED EQUAL AL
                case (char)0x2A95: return (char)0x2A96; // SLANTED EQUAL TO OR LESS-THAN to SLANTED EQUAL TO OR GREATER-THAN AL
                case (char)0x2A96: return (char)0x2A95; // SLANTED EQUAL TO OR GREATER-THAN to SLANTED EQUAL TO OR LESS-THAN AL
                case (char)0x2A97: return (char)0x2A98; // SLANTED EQUAL TO OR LESS-THAN WITH DOT INSIDE to SLANTED EQUAL TO OR GREATER-THAN WITH DOT INSIDE AL
                case (char)0x2A98: return (char)0x2A97; // SLANTED EQUAL TO OR GREATER-THAN WITH DOT INSIDE to SLANTED EQUAL TO OR LESS-THAN WITH DOT INSIDE AL
                case (char)0x2A99: return (char)0x2A9A; // DOUBLE-LINE EQUAL TO OR LESS-THAN to DOUBLE-LINE EQUAL TO OR GREATER-THAN AL
                case (char)0x2A9A: return (char)0x2A99; // DOUBLE-LINE EQUAL TO OR GREATER-THAN to DOUBLE-LINE EQUAL TO OR LESS-THAN AL
                case (char)0x2A9B: return (char)0x2A9C; // DOUBLE-LINE SLANTED EQUAL TO OR LESS-THAN to DOUBLE-LINE SLANTED EQUAL TO OR GREATER-THAN AL
                case (char)0x2A9C: return (char)0x2A9B; // DOUBLE-LINE SLANTED EQUAL TO OR GREATER-THAN to DOUBLE-LINE SLANTED EQUAL TO OR LESS-THAN AL
                case (char)0x2A9D: return (char)0x2A9E; // SIMILAR OR LESS-THAN to SIMILAR OR GREATER-THAN AL
                case (char)0x2A9E: return (char)0x2A9D; // SIMILAR OR GREATER-THAN to SIMILAR OR LESS-THAN AL
                case (char)0x2A9F: return (char)0x2AA0; // SIMILAR ABOVE LESS-THAN ABOVE EQUALS SIGN to SIMILAR ABOVE GREATER-THAN ABOVE EQUALS SIGN AL
                case (char)0x2AA0: return (char)0x2A9F; // SIMILAR ABOVE GREATER-THAN ABOVE EQUALS SIGN to SIMILAR ABOVE LESS-THAN ABOVE EQUALS SIGN AL
                case (char)0x2AA1: return (char)0x2AA2; // DOUBLE NESTED LESS-THAN to DOUBLE NESTED GREATER-THAN AL
                case (char)0x2AA2: return (char)0x2AA1; // DOUBLE NESTED GREATER-THAN to DOUBLE NESTED LESS-THAN AL
                case (char)0x2AA6: return (char)0x2AA7; // LESS-THAN CLOSED BY CURVE to GREATER-THAN CLOSED BY CURVE AL
                case (char)0x2AA7: return (char)0x2AA6; // GREATER-THAN CLOSED BY CURVE to LESS-THAN CLOSED BY CURVE AL
                case (char)0x2AA8: return (char)0x2AA9; // LESS-THAN CLOSED BY CURVE ABOVE SLANTED EQUAL to GREATER-THAN CLOSED BY CURVE ABOVE SLANTED EQUAL AL
                case (char)0x2AA9: return (char)0x2AA8; // GREATER-THAN CLOSED BY CURVE ABOVE SLANTED EQUAL to LESS-THAN CLOSED BY CURVE ABOVE SLANTED EQUAL AL
                case (char)0x2AAA: return (char)0x2AAB; // SMALLER THAN to LARGER THAN AL
                case (char)0x2AAB: return (char)0x2AAA; // LARGER THAN to SMALLER THAN AL
                case (char)0x2AAC: return (char)0x2AAD; // SMALLER THAN OR EQUAL TO to LARGER THAN OR EQUAL TO AL
                case (char)0x2AAD: return (char)0x2AAC; // LARGER THAN OR EQUAL TO to SMALLER THAN OR EQUAL TO AL
                case (char)0x2AAF: return (char)0x2AB0; // PRECEDES ABOVE SINGLE-LINE EQUALS SIGN to SUCCEEDS ABOVE SINGLE-LINE EQUALS SIGN AL
                case (char)0x2AB0: return (char)0x2AAF; // SUCCEEDS ABOVE SINGLE-LINE EQUALS SIGN to PRECEDES ABOVE SINGLE-LINE EQUALS SIGN AL
                case (char)0x2AB1: return (char)0x2AB2; // PRECEDES ABOVE SINGLE-LINE NOT EQUAL TO to SUCCEEDS ABOVE SINGLE-LINE NOT EQUAL TO AL
                case (char)0x2AB2: return (char)0x2AB1; // SUCCEEDS ABOVE SINGLE-LINE NOT EQUAL TO to PRECEDES ABOVE SINGLE-LINE NOT EQUAL TO AL
                case (char)0x2AB3: return (char)0x2AB4; // PRECEDES ABOVE EQUALS SIGN to SUCCEEDS ABOVE EQUALS SIGN AL
                case (char)0x2AB4: return (char)0x2AB3; // SUCCEEDS ABOVE EQUALS SIGN to PRECEDES ABOVE EQUALS SIGN AL
                case (char)0x2AB5: return (char)0x2AB6; // PRECEDES ABOVE NOT EQUAL TO to SUCCEEDS ABOVE NOT EQUAL TO AL
                case (char)0x2AB6: return (char)0x2AB5; // SUCCEEDS ABOVE NOT EQUAL TO to PRECEDES ABOVE NOT EQUAL TO AL
                case (char)0x2AB7: return (char)0x2AB8; // PRECEDES ABOVE ALMOST EQUAL TO to SUCCEEDS ABOVE ALMOST EQUAL TO AL
                case (char)0x2AB8: return (char)0x2AB7; // SUCCEEDS ABOVE ALMOST EQUAL TO to PRECEDES ABOVE ALMOST EQUAL TO AL
                case (char)0x2AB9: return (char)0x2ABA; // PRECEDES ABOVE NOT ALMOST EQUAL TO to SUCCEEDS ABOVE NOT ALMOST EQUAL TO AL
                case (char)0x2ABA: return (char)0x2AB9; // SUCCEEDS ABOVE NOT ALMOST EQUAL TO to PRECEDES ABOVE NOT ALMOST EQUAL TO AL
                case (char)0x2ABB: return (char)0x2ABC; // DOUBLE PRECEDES to DOUBLE SUCCEEDS AL
                case (char)0x2ABC: return (char)0x2ABB; // DOUBLE SUCCEEDS to DOUBLE PRECEDES AL
                case (char)0x2ABD: return (char)0x2ABE; // SUBSET WITH DOT to SUPERSET WITH DOT AL
                case (char)0x2ABE: return (char)0x2ABD; // SUPERSET WITH DOT to SUBSET WITH DOT AL
                case (char)0x2ABF: return (char)0x2AC0; // SUBSET WITH PLUS SIGN BELOW to SUPERSET WITH PLUS SIGN BELOW AL
                case (char)0x2AC0: return (char)0x2ABF; // SUPERSET WITH PLUS SIGN BELOW to SUBSET WITH PLUS SIGN BELOW AL
                case (char)0x2AC1: return (char)0x2AC2; // SUBSET WITH MULTIPLICATION SIGN BELOW to SUPERSET WITH MULTIPLICATION SIGN BELOW AL
                case (char)0x2AC2: return (char)0x2AC1; // SUPERSET WITH MULTIPLICATION SIGN BELOW to SUBSET WITH MULTIPLICATION SIGN BELOW AL
                case (char)0x2AC3: return (char)0x2AC4; // SUBSET OF OR EQUAL TO WITH DOT ABOVE to SUPERSET OF OR EQUAL TO WITH DOT ABOVE AL
                case (char)0x2AC4: return (char)0x2AC3; // SUPERSET OF OR EQUAL TO WITH DOT ABOVE to SUBSET OF OR EQUAL TO WITH DOT ABOVE AL
                case (char)0x2AC5: return (char)0x2AC6; // SUBSET OF ABOVE EQUALS SIGN to SUPERSET OF ABOVE EQUALS SIGN AL
                case (char)0x2AC6: return (char)0x2AC5; // SUPERSET OF ABOVE EQUALS SIGN to SUBSET OF ABOVE EQUALS SIGN AL
                case (char)0x2ACD: return (char)0x2ACE; // SQUARE LEFT OPEN BOX OPERATOR to SQUARE RIGHT OPEN BOX OPERATOR AL
                case (char)0x2ACE: return (char)0x2ACD; // SQUARE RIGHT OPEN BOX OPERATOR to SQUARE LEFT OPEN BOX OPERATOR AL
                case (char)0x2ACF: return (char)0x2AD0; // CLOSED SUBSET to CLOSED SUPERSET AL
                case (char)0x2AD0: return (char)0x2ACF; // CLOSED SUPERSET to CLOSED SUBSET AL
                case (char)0x2AD1: return (char)0x2AD2; // CLOSED SUBSET OR EQUAL TO to CLOSED SUPERSET OR EQUAL TO AL
                case (char)0x2AD2: return (char)0x2AD1; // CLOSED SUPERSET OR EQUAL TO to CLOSED SUBSET OR EQUAL TO AL
                case (char)0x2AD3: return (char)0x2AD4; // SUBSET ABOVE SUPERSET to SUPERSET ABOVE SUBSET AL
                case (char)0x2AD4: return (char)0x2AD3; // SUPERSET ABOVE SUBSET to SUBSET ABOVE SUPERSET AL
                case (char)0x2AD5: return (char)0x2AD6; // SUBSET ABOVE SUBSET to SUPERSET ABOVE SUPERSET AL
                case (char)0x2AD6: return (char)0x2AD5; // SUPERSET ABOVE SUPERSET to SUBSET ABOVE SUBSET AL
                case (char)0x2AD7: return (char)0x2AD8; // SUPERSET BESIDE SUBSET to SUBSET BESIDE SUPERSET AL
                case (char)0x2AD8: return (char)0x2AD7; // SUBSET BESIDE SUPERSET to SUPERSET BESIDE SUBSET AL
                case (char)0x2ADE: return (char)0x22A6; // SHORT LEFT TACK to ASSERTION AL
                case (char)0x2AE3: return (char)0x22A9; // DOUBLE VERTICAL BAR LEFT TURNSTILE to FORCES AL
                case (char)0x2AE4: return (char)0x22A8; // VERTICAL BAR DOUBLE RIGHT TURNSTILE to TRUE AL
                case (char)0x2AE5: return (char)0x22AB; // DOUBLE VERTICAL BAR DOUBLE LEFT TURNSTILE to DOUBLE VERTICAL BAR DOUBLE RIGHT TURNSTILE AL
                case (char)0x2AEC: return (char)0x2AED; // DOUBLE STROKE NOT SIGN to REVERSED DOUBLE STROKE NOT SIGN AL
                case (char)0x2AED: return (char)0x2AEC; // REVERSED DOUBLE STROKE NOT SIGN to DOUBLE STROKE NOT SIGN AL
                case (char)0x2AEE: return (char)0x2224; // DOES NOT DIVIDE WITH REVERSED NEGATION SLASH to DOES NOT DIVIDE AL
                case (char)0x2AFD: return (char)0x2AFE; // SOLIDUS WITH OVERBAR to REVERSED SOLIDUS WITH OVERBAR AL
                case (char)0x2AFE: return (char)0x2AFD; // REVERSED SOLIDUS WITH OVERBAR to SOLIDUS WITH OVERBAR AL
                case (char)0x2B47: return (char)0x2B48; // REVERSE TILDE OPERATOR ABOVE RIGHTWARDS ARROW to REVERSE TILDE OPERATOR ABOVE LEFTWARDS ARROW AL
                case (char)0x2B48: return (char)0x2B47; // REVERSE TILDE OPERATOR ABOVE LEFTWARDS ARROW to REVERSE TILDE OPERATOR ABOVE RIGHTWARDS ARROW AL
                case (char)0x2B49: return (char)0x223D; // < Not Also Known As > to REVERSED TILDE AL
                case (char)0x2E02: return (char)0x2E03; // LEFT SUBSTITUTION BRACKET to RIGHT SUBSTITUTION BRACKET QO
                case (char)0x2E03: return (char)0x2E02; // RIGHT SUBSTITUTION BRACKET to LEFT SUBSTITUTION BRACKET QC
                case (char)0x2E04: return (char)0x2E05; // LEFT DOTTED SUBSTITUTION BRACKET to RIGHT DOTTED SUBSTITUTION BRACKET QO
                case (char)0x2E05: return (char)0x2E04; // RIGHT DOTTED SUBSTITUTION BRACKET to LEFT DOTTED SUBSTITUTION BRACKET QC
                case (char)0x2E09: return (char)0x2E0A; // LEFT TRANSPOSITION BRACKET to RIGHT TRANSPOSITION BRACKET QO
                case (char)0x2E0A: return (char)0x2E09; // RIGHT TRANSPOSITION BRACKET to LEFT TRANSPOSITION BRACKET QC
                case (char)0x2E0B: return (char)0x2E0C; // RAISED SQUARE to LOWERED SQUARE AL
                case (char)0x2E0C: return (char)0x2E0B; // LOWERED SQUARE to RAISED SQUARE AL
                case (char)0x2E0D: return (char)0x2E0E; // RAISED COMMA to LOWERED COMMA AL
                case (char)0x2E0E: return (char)0x2E0D; // LOWERED COMMA to RAISED COMMA AL
                case (char)0x2E1C: return (char)0x2E1D; // LEFT LOW PARAPHRASE BRACKET to RIGHT LOW PARAPHRASE BRACKET QO
                case (char)0x2E1D: return (char)0x2E1C; // RIGHT LOW PARAPHRASE BRACKET to LEFT LOW PARAPHRASE BRACKET QC
                case (char)0x2E22: return (char)0x2E23; // TOP LEFT HALF BRACKET to TOP RIGHT HALF BRACKET OP
                case (char)0x2E23: return (char)0x2E22; // TOP RIGHT HALF BRACKET to TOP LEFT HALF BRACKET CL
                case (char)0x2E24: return (char)0x2E25; // BOTTOM LEFT HALF BRACKET to BOTTOM RIGHT HALF BRACKET OP
                case (char)0x2E25: return (char)0x2E24; // BOTTOM RIGHT HALF BRACKET to BOTTOM LEFT HALF BRACKET CL
                case (char)0x2E26: return (char)0x2E27; // LEFT SIDEWAYS U BRACKET to RIGHT SIDEWAYS U BRACKET OP
                case (char)0x2E27: return (char)0x2E26; // RIGHT SIDEWAYS U BRACKET to LEFT SIDEWAYS U BRACKET CL
                case (char)0x2E28: return (char)0x2E29; // LEFT DOUBLE PARENTHESIS to RIGHT DOUBLE PARENTHESIS OP
                case (char)0x2E29: return (char)0x2E28; // RIGHT DOUBLE PARENTHESIS to LEFT DOUBLE PARENTHESIS OP
                case (char)0x2E55: return (char)0x2E56; // LEFT SQUARE BRACKET WITH STROKE to RIGHT SQUARE BRACKET WITH STROKE OP
                case (char)0x2E56: return (char)0x2E55; // RIGHT SQUARE BRACKET WITH STROKE to LEFT SQUARE BRACKET WITH STROKE OP
                case (char)0x2E57: return (char)0x2E58; // LEFT SQUARE BRACKET WITH DOUBLE STROKE to RIGHT SQUARE BRACKET WITH DOUBLE STROKE OP
                case (char)0x2E58: return (char)0x2E57; // RIGHT SQUARE BRACKET WITH DOUBLE STROKE to LEFT SQUARE BRACKET WITH DOUBLE STROKE OP
                case (char)0x2E59: return (char)0x2E5A; // TOP HALF LEFT PARENTHESIS to TOP HALF RIGHT PARENTHESIS OP
                case (char)0x2E5A: return (char)0x2E59; // TOP HALF RIGHT PARENTHESIS to TOP HALF LEFT PARENTHESIS CL
                case (char)0x2E5B: return (char)0x2E5C; // BOTTOM HALF LEFT PARENTHESIS to BOTTOM HALF RIGHT PARENTHESIS OP
                case (char)0x2E5C: return (char)0x2E5B; // BOTTOM HALF RIGHT PARENTHESIS to BOTTOM HALF LEFT PARENTHESIS CL
                case (char)0x3008: return (char)0x3009; // LEFT ANGLE BRACKET to RIGHT ANGLE BRACKET OP
                case (char)0x3009: return (char)0x3008; // RIGHT ANGLE BRACKET to LEFT ANGLE BRACKET CL
                case (char)0x300A: return (char)0x300B; // LEFT DOUBLE ANGLE BRACKET to RIGHT DOUBLE ANGLE BRACKET OP
                case (char)0x300B: return (char)0x300A; // RIGHT DOUBLE ANGLE BRACKET to LEFT DOUBLE ANGLE BRACKET CL
                case (char)0x300C: return (char)0x300D; // LEFT CORNER BRACKET to RIGHT CORNER BRACKET OP
                case (char)0x300D: return (char)0x300C; // RIGHT CORNER BRACKET to LEFT CORNER BRACKET CL
                case (char)0x300E: return (char)0x300F; // LEFT WHITE CORNER BRACKET to RIGHT WHITE CORNER BRACKET OP
                case (char)0x300F: return (char)0x300E; // RIGHT WHITE CORNER BRACKET to LEFT WHITE CORNER BRACKET CL
                case (char)0x3010: return (char)0x3011; // LEFT BLACK LENTICULAR BRACKET to RIGHT BLACK LENTICULAR BRACKET OP
                case (char)0x3011: return (char)0x3010; // RIGHT BLACK LENTICULAR BRACKET to LEFT BLACK LENTICULAR BRACKET CL
                case (char)0x3014: return (char)0x3015; // LEFT TORTOISE SHELL BRACKET to RIGHT TORTOISE SHELL BRACKET OP
                case (char)0x3015: return (char)0x3014; // RIGHT TORTOISE SHELL BRACKET to LEFT TORTOISE SHELL BRACKET CL
                case (char)0x3016: return (char)0x3017; // LEFT WHITE LENTICULAR BRACKET to RIGHT WHITE LENTICULAR BRACKET OP
                case (char)0x3017: return (char)0x3016; // RIGHT WHITE LENTICULAR BRACKET to LEFT WHITE LENTICULAR BRACKET CL
                case (char)0x3018: return (char)0x3019; // LEFT WHITE TORTOISE SHELL BRACKET to RIGHT WHITE TORTOISE SHELL BRACKET OP
                case (char)0x3019: return (char)0x3018; // RIGHT WHITE TORTOISE SHELL BRACKET to LEFT WHITE TORTOISE SHELL BRACKET CL
                case (char)0x301A: return (char)0x301B; // LEFT WHITE SQUARE BRACKET to RIGHT WHITE SQUARE BRACKET OP
                case (char)0x301B: return (char)0x301A; // RIGHT WHITE SQUARE BRACKET to LEFT WHITE SQUARE BRACKET CL
                case (char)0xFE59: return (char)0xFE5A; // SMALL LEFT PARENTHESIS to SMALL RIGHT PARENTHESIS OP
                case (char)0xFE5A: return (char)0xFE59; // SMALL RIGHT PARENTHESIS to SMALL LEFT PARENTHESIS CL
                case (char)0xFE5B: return (char)0xFE5C; // SMALL LEFT CURLY BRACKET to SMALL RIGHT CURLY BRACKET OP
                case (char)0xFE5C: return (char)0xFE5B; // SMALL RIGHT CURLY BRACKET to SMALL LEFT CURLY BRACKET CL
                case (char)0xFE5D: return (char)0xFE5E; // SMALL LEFT TORTOISE SHELL BRACKET to SMALL RIGHT TORTOISE SHELL BRACKET OP
                case (char)0xFE5E: return (char)0xFE5D; // SMALL RIGHT TORTOISE SHELL BRACKET to SMALL LEFT TORTOISE SHELL BRACKET CL
                case (char)0xFE64: return (char)0xFE65; // SMALL LESS-THAN SIGN to SMALL GREATER-THAN SIGN AL
                case (char)0xFE65: return (char)0xFE64; // SMALL GREATER-THAN SIGN to SMALL LESS-THAN SIGN AL
                case (char)0xFF08: return (char)0xFF09; // FULLWIDTH LEFT PARENTHESIS to FULLWIDTH RIGHT PARENTHESIS OP
                case (char)0xFF09: return (char)0xFF08; // FULLWIDTH RIGHT PARENTHESIS to FULLWIDTH LEFT PARENTHESIS CL
                case (char)0xFF1C: return (char)0xFF1E; // FULLWIDTH LESS-THAN SIGN to FULLWIDTH GREATER-THAN SIGN AL
                case (char)0xFF1E: return (char)0xFF1C; // FULLWIDTH GREATER-THAN SIGN to FULLWIDTH LESS-THAN SIGN AL
                case (char)0xFF3B: return (char)0xFF3D; // FULLWIDTH LEFT SQUARE BRACKET to FULLWIDTH RIGHT SQUARE BRACKET OP
                case (char)0xFF3D: return (char)0xFF3B; // FULLWIDTH RIGHT SQUARE BRACKET to FULLWIDTH LEFT SQUARE BRACKET CL
                case (char)0xFF5B: return (char)0xFF5D; // FULLWIDTH LEFT CURLY BRACKET to FULLWIDTH RIGHT CURLY BRACKET OP
                case (char)0xFF5D: return (char)0xFF5B; // FULLWIDTH RIGHT CURLY BRACKET to FULLWIDTH LEFT CURLY BRACKET CL
                case (char)0xFF5F: return (char)0xFF60; // FULLWIDTH LEFT WHITE PARENTHESIS to FULLWIDTH RIGHT WHITE PARENTHESIS OP
                case (char)0xFF60: return (char)0xFF5F; // FULLWIDTH RIGHT WHITE PARENTHESIS to FULLWIDTH LEFT WHITE PARENTHESIS CL
                case (char)0xFF62: return (char)0xFF63; // HALFWIDTH LEFT CORNER BRACKET to HALFWIDTH RIGHT CORNER BRACKET OP
                case (char)0xFF63: return (char)0xFF62; // HALFWIDTH RIGHT CORNER BRACKET to HALFWIDTH LEFT CORNER BRACKET CL
                
                // Chars with no mirror form are drawn as they are.
                default: return c;
            }
        }

	}
}
