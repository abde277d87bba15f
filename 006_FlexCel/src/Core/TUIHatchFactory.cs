/*
 * Turns each TUIHatchStyle value into a freshly built TUIHatchDef that holds a number and an array
 * of TUIHatchCommand entries, each tagged as a Line, Point or Rectangle action with four or five
 * integers. Most styles are literal tables written inline. Percent40 and Plaid instead fill a
 * pre-sized array in nested loops. Every call allocates a new definition, so callers can change
 * the returned commands without affecting later calls. Style values without a case get a
 * definition with the number 1 and no commands.
 */
namespace FlexCel.Core
{
    [Keep]
	internal static class TUIHatchFactory
	{
		/// <summary>
		/// Maps one style to its command table by a single switch; nothing is cached or shared
		/// between calls, so repeated calls with the same style build equal but separate objects.
		/// </summary>
		public static TUIHatchDef GetHatch(TUIHatchStyle aStyle)
		{
			// Each case returns directly, and the two loop-built cases sit in their own braces so
			// that their local aDef variables do not clash.
			switch (aStyle)
			{
				// Horizontal and Vertical each hold one Line command; their four numbers are the
				// same values with the second pair swapped, (8, 0) against (0, 8).
				case TUIHatchStyle.Horizontal: return  new TUIHatchDef(8, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 0, 8, 0),});;
				case TUIHatchStyle.Vertical: return  new TUIHatchDef(8, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 0, 0, 8),});;
				// Uses three Line commands with a fifth number, whose first two values step by 5
				// from one to the next: (0,-4), (1... no, -4, 1, 5 as the second value with 3, 5,
				// 11 as the fourth.
				case TUIHatchStyle.ForwardDiagonal: return  new TUIHatchDef(8, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, -4, 7, 3, 6),
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 1, 7, 5, 6),
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 5, 7, 11, 6),});;
				// Mirrors ForwardDiagonal by trading the second and fourth numbers of each
				// command, for example (0, -4, 7, 3) becomes (0, 3, 7, -4).
				case TUIHatchStyle.BackwardDiagonal: return  new TUIHatchDef(8, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 3, 7, -4, 6),
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 7, 7, 0, 6),
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 11, 7, 4, 6),});;
				// Cross is exactly the Horizontal command followed by the Vertical command with
				// the same first argument 8, so a change to either single style should be repeated
				// here.
				case TUIHatchStyle.Cross: return  new TUIHatchDef(8, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 0, 8, 0),
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 0, 0, 8),});;
				// DiagonalCross concatenates the three ForwardDiagonal commands and the three
				// BackwardDiagonal commands unchanged, six in all.
				case TUIHatchStyle.DiagonalCross: return  new TUIHatchDef(8, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, -4, 7, 3, 6),
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 1, 7, 5, 6),
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 5, 7, 11, 6),
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 3, 7, -4, 6),
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 7, 7, 0, 6),
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 11, 7, 4, 6),});;
				// Percent05 to Percent90 all pass 47 to TUIHatchDef; the styles differ only in
				// their command lists and in whether those lists use Point or Line.
				case TUIHatchStyle.Percent05: return  new TUIHatchDef(47, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Point, 0, 1, 6, 34),
										   new TUIHatchCommand(TUIHatchAction.Point, 17, 6, 23, 39),});;
				case TUIHatchStyle.Percent10: return  new TUIHatchDef(47, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Point, 0, 1, 6, 34),
										   new TUIHatchCommand(TUIHatchAction.Point, 2, 2, 26, 40),
										   new TUIHatchCommand(TUIHatchAction.Point, 19, 7, 24, 38),
										   new TUIHatchCommand(TUIHatchAction.Point, 21, 8, 25, 44),});;
				// Percent20 repeats Percent05's first number set (0, 1, 6, 34) but as Line rather
				// than Point, and its second set differs from Percent05 in one value, 5 instead of
				// 6.
				case TUIHatchStyle.Percent20: return  new TUIHatchDef(47, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 1, 6, 34),
										   new TUIHatchCommand(TUIHatchAction.Line, 17, 5, 23, 39),});;
				case TUIHatchStyle.Percent25: return  new TUIHatchDef(47, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 1, 6, 34),
										   new TUIHatchCommand(TUIHatchAction.Line, 2, 2, 26, 39),
										   new TUIHatchCommand(TUIHatchAction.Line, 19, 7, 24, 38),
										   new TUIHatchCommand(TUIHatchAction.Line, 21, 8, 25, 44),});;
				// Percent30 is the only Percent style whose commands carry a fifth number, 3 in
				// both.
				case TUIHatchStyle.Percent30: return  new TUIHatchDef(47, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 1, 6, 34, 3),
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 4, 7, 34, 3),});;
				// Percent40 is generated instead of listed: one Line command per (i, k) pair over
				// 47 rows and 39 columns, with two pairs left out.
				case TUIHatchStyle.Percent40: 
				{
                    // The array size 1831 equals 47 × 39 = 1833 minus the two skipped pairs;
                    // removing a skip would make the last write run past the array and throw, and
                    // adding one would leave the final slot unset.
                    TUIHatchDef aDef = new TUIHatchDef(47, new TUIHatchCommand[1831]);
					// j is the next free slot; it advances only when a command is actually stored,
					// so skipped pairs leave no gaps in the array.
					int j = 0;
					// i is passed as the command's second value and also feeds the first value
					// through i % 9, so row 9 starts over at offset 0 and row 10 at 1.
					for (int i = 0; i<47; i++)
					{
						// Within a row, k moves the first value in steps of 5, so 39 columns span
						// values from i % 9 up to i % 9 + 190.
						for (int k = 0; k<39;k++)
						{
							// This pair would give first value 12 % 9 + 36 × 5 = 183 in row 12; it
							// is left out of the table.
							if (i == 12 && k == 36) continue;
							// This pair would give first value 30 % 9 + 2 × 5 = 13 in row 30; it
							// is also left out.
							if (i == 30 && k == 2) continue;
							// Trace: i = 10, k = 2 gives (10 % 9) + 2 × 5 = 11, so the command is
							// Line (11, 10, 1, 1); the last two numbers are fixed at 1 for every
							// generated entry.
							aDef.Command[j] = new TUIHatchCommand(TUIHatchAction.Line, (i%9)+k*5, i, 1, 1);
							j+=1;
						}
					}
					// When the loops finish, j is 1831, which is exactly the array length, so
					// every slot has been filled.
					return aDef;
				}
				// Percent50 keeps only the middle Point entries of Percent10's pattern: (19, 7,
				// 24, 38) is shared, and (2, 2, 27, 40) differs from Percent10's (2, 2, 26, 40) in
				// its third value.
				case TUIHatchStyle.Percent50: return  new TUIHatchDef(47, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Point, 2, 2, 27, 40),
										   new TUIHatchCommand(TUIHatchAction.Point, 19, 7, 24, 38),});;
				case TUIHatchStyle.Percent60: return  new TUIHatchDef(47, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Point, 1, 2, 6, 35),
										   new TUIHatchCommand(TUIHatchAction.Point, 2, 2, 27, 40),
										   new TUIHatchCommand(TUIHatchAction.Point, 4, 0, 26, 38),
										   new TUIHatchCommand(TUIHatchAction.Point, 22, 7, 24, 38),
										   new TUIHatchCommand(TUIHatchAction.Point, 22, 9, 25, 44),
										   new TUIHatchCommand(TUIHatchAction.Point, 23, 7, 25, 43),
										   new TUIHatchCommand(TUIHatchAction.Point, 25, 5, 24, 41),});;
				// Percent70 and Percent75 share five identical Point commands; Percent70 adds (21,
				// 6, 21, 39), which Percent75 lacks.
				case TUIHatchStyle.Percent70: return  new TUIHatchDef(47, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Point, 7, 2, 6, 30),
										   new TUIHatchCommand(TUIHatchAction.Point, 3, 1, 6, 34),
										   new TUIHatchCommand(TUIHatchAction.Point, 2, 2, 27, 40),
										   new TUIHatchCommand(TUIHatchAction.Point, 0, 5, 7, 34),
										   new TUIHatchCommand(TUIHatchAction.Point, 21, 6, 21, 39),
										   new TUIHatchCommand(TUIHatchAction.Point, 19, 7, 24, 38),});;
				case TUIHatchStyle.Percent75: return  new TUIHatchDef(47, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Point, 7, 2, 6, 30),
										   new TUIHatchCommand(TUIHatchAction.Point, 3, 1, 6, 34),
										   new TUIHatchCommand(TUIHatchAction.Point, 2, 2, 27, 40),
										   new TUIHatchCommand(TUIHatchAction.Point, 0, 5, 7, 34),
										   new TUIHatchCommand(TUIHatchAction.Point, 19, 7, 24, 38),});;
				// Percent80 and Percent90 are Line-based and partly overlap: (0, 1, 6, 34), (11,
				// 5, 18, 34), (17, 5, 23, 39), (29, 4, 35, 33) and (30, 0, 33, 41) appear in both.
				case TUIHatchStyle.Percent80: return  new TUIHatchDef(47, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 1, 6, 34),
										   new TUIHatchCommand(TUIHatchAction.Line, 11, 5, 18, 34),
										   new TUIHatchCommand(TUIHatchAction.Line, 17, 5, 23, 39),
										   new TUIHatchCommand(TUIHatchAction.Line, 29, 4, 35, 33),
										   new TUIHatchCommand(TUIHatchAction.Line, 30, 0, 33, 41),
										   new TUIHatchCommand(TUIHatchAction.Line, 31, 1, 34, 36),
										   new TUIHatchCommand(TUIHatchAction.Line, 41, 3, 0, 42),
										   new TUIHatchCommand(TUIHatchAction.Line, 42, 4, 1, 38),
										   new TUIHatchCommand(TUIHatchAction.Line, 5, 2, 12, 36),
										   new TUIHatchCommand(TUIHatchAction.Line, 23, 6, 29, 40),});;
				case TUIHatchStyle.Percent90: return  new TUIHatchDef(47, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 1, 6, 34),
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 4, 7, 34),
										   new TUIHatchCommand(TUIHatchAction.Line, 11, 5, 18, 34),
										   new TUIHatchCommand(TUIHatchAction.Line, 17, 7, 24, 38),
										   new TUIHatchCommand(TUIHatchAction.Line, 17, 5, 23, 39),
										   new TUIHatchCommand(TUIHatchAction.Line, 22, 0, 28, 37),
										   new TUIHatchCommand(TUIHatchAction.Line, 29, 4, 35, 33),
										   new TUIHatchCommand(TUIHatchAction.Line, 30, 0, 33, 41),
										   new TUIHatchCommand(TUIHatchAction.Line, 36, 2, 42, 35),});;
				// The Light diagonals repeat one command three times, moving the first, third and
				// fifth numbers by 7 each step: 0, 6, 2, then 7, 13, 8, then 14, 20, 15.
				case TUIHatchStyle.LightDownwardDiagonal: return  new TUIHatchDef(19, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 1, 6, -3, 2),
										   new TUIHatchCommand(TUIHatchAction.Line, 7, 1, 13, -3, 8),
										   new TUIHatchCommand(TUIHatchAction.Line, 14, 1, 20, -3, 15),});;
				case TUIHatchStyle.LightUpwardDiagonal: return  new TUIHatchDef(19, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 2, -3, 8, 1, 3),
										   new TUIHatchCommand(TUIHatchAction.Line, 9, -3, 15, 1, 10),
										   new TUIHatchCommand(TUIHatchAction.Line, 16, -3, 22, 1, 17),});;
				// The Dark diagonals keep the first two Light commands and insert a copy of the
				// first moved by one in every value, for example (0, 1, 6, -3, 2) becomes (1, 0,
				// 7, -4, 3).
				case TUIHatchStyle.DarkDownwardDiagonal: return  new TUIHatchDef(19, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 1, 6, -3, 2),
										   new TUIHatchCommand(TUIHatchAction.Line, 1, 0, 7, -4, 3),
										   new TUIHatchCommand(TUIHatchAction.Line, 7, 1, 13, -3, 8),});;
				case TUIHatchStyle.DarkUpwardDiagonal: return  new TUIHatchDef(19, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 2, -3, 8, 1, 3),
										   new TUIHatchCommand(TUIHatchAction.Line, 1, -4, 7, 0, 2),
										   new TUIHatchCommand(TUIHatchAction.Line, 9, -3, 15, 1, 10),});;
				// The Wide diagonals do not follow the fixed step of the Light ones; each of their
				// three commands has its own numbers.
				case TUIHatchStyle.WideDownwardDiagonal: return  new TUIHatchDef(19, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 1, 7, -4, 4),
										   new TUIHatchCommand(TUIHatchAction.Line, 6, 3, 12, -2, 10),
										   new TUIHatchCommand(TUIHatchAction.Line, 12, 2, 18, -3, 15),});;
				case TUIHatchStyle.WideUpwardDiagonal: return  new TUIHatchDef(19, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 4, -3, 10, 2, 7),
										   new TUIHatchCommand(TUIHatchAction.Line, 10, -3, 16, 1, 14),
										   new TUIHatchCommand(TUIHatchAction.Line, 13, -2, 19, 2, 16),});;
				// LightVertical and LightHorizontal use the same single Line commands as
				// DarkVertical and DarkHorizontal; only the first TUIHatchDef argument differs, 19
				// here against 24.
				case TUIHatchStyle.LightVertical: return  new TUIHatchDef(19, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 0, 0, 7),});;
				case TUIHatchStyle.LightHorizontal: return  new TUIHatchDef(19, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 0, 7, 0),});;
				// NarrowVertical and NarrowHorizontal build the same definitions as LightVertical
				// and LightHorizontal, number 19 and identical commands.
				case TUIHatchStyle.NarrowVertical: return  new TUIHatchDef(19, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 0, 0, 7),});;
				case TUIHatchStyle.NarrowHorizontal: return  new TUIHatchDef(19, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 0, 7, 0),});;
				case TUIHatchStyle.DarkVertical: return  new TUIHatchDef(24, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 0, 0, 7),});;
				case TUIHatchStyle.DarkHorizontal: return  new TUIHatchDef(24, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 0, 7, 0),});;
				// The two Dashed diagonals each have two short Line commands with a fifth number,
				// under the shared first argument 32.
				case TUIHatchStyle.DashedDownwardDiagonal: return  new TUIHatchDef(32, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 0, 3, -3, 1),
										   new TUIHatchCommand(TUIHatchAction.Line, 3, 3, 6, 0, 4),});;
				case TUIHatchStyle.DashedUpwardDiagonal: return  new TUIHatchDef(32, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 1, -3, 4, 0, 2),
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 4, 3, 1, 1),});;
				// The dashed straight styles split one run into two pieces: 0 to 3 and 4 to 7 in
				// the third value for horizontal, and the same ranges in the first and fourth
				// values for vertical.
				case TUIHatchStyle.DashedHorizontal: return  new TUIHatchDef(32, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 0, 3, 0),
										   new TUIHatchCommand(TUIHatchAction.Line, 4, 0, 7, 0),});;
				case TUIHatchStyle.DashedVertical: return  new TUIHatchDef(32, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 0, 0, 3),
										   new TUIHatchCommand(TUIHatchAction.Line, 4, 0, 4, 3),});;
				// SmallConfetti (45) and LargeConfetti (31) list Point commands with four numbers
				// each, eight and six of them respectively.
				case TUIHatchStyle.SmallConfetti: return  new TUIHatchDef(45, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Point, 0, 0, 3, -3),
										   new TUIHatchCommand(TUIHatchAction.Point, 3, 3, 6, 0),
										   new TUIHatchCommand(TUIHatchAction.Point, 11, 11, 14, 8),
										   new TUIHatchCommand(TUIHatchAction.Point, 9, 12, 14, 8),
										   new TUIHatchCommand(TUIHatchAction.Point, 4, 13, 9, 5),
										   new TUIHatchCommand(TUIHatchAction.Point, 6, 7, 11, 2),
										   new TUIHatchCommand(TUIHatchAction.Point, 7, 6, 11, 6),
										   new TUIHatchCommand(TUIHatchAction.Point, 8, 4, 12, 4),});;
				case TUIHatchStyle.LargeConfetti: return  new TUIHatchDef(31, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Point, 1, 1, 4, -2),
										   new TUIHatchCommand(TUIHatchAction.Point, 4, 5, 7, 2),
										   new TUIHatchCommand(TUIHatchAction.Point, 20, 20, 23, 17),
										   new TUIHatchCommand(TUIHatchAction.Point, 12, 14, 17, 11),
										   new TUIHatchCommand(TUIHatchAction.Point, 14, 15, 18, 12),
										   new TUIHatchCommand(TUIHatchAction.Point, 16, 16, 19, 13),});;
				// The first eight commands come in pairs whose first values are adjacent (0/1,
				// 8/9, 16/17, 24/25) and whose second and fourth values alternate between 0 to 7
				// and 4 to 11; the last four commands step by 8 in the first value.
				case TUIHatchStyle.ZigZag: return  new TUIHatchDef(32, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 0, 0, 7),
										   new TUIHatchCommand(TUIHatchAction.Line, 1, 0, 1, 7),
										   new TUIHatchCommand(TUIHatchAction.Line, 8, 4, 8, 11),
										   new TUIHatchCommand(TUIHatchAction.Line, 9, 4, 9, 11),
										   new TUIHatchCommand(TUIHatchAction.Line, 16, 0, 16, 7),
										   new TUIHatchCommand(TUIHatchAction.Line, 17, 0, 17, 7),
										   new TUIHatchCommand(TUIHatchAction.Line, 24, 4, 24, 11),
										   new TUIHatchCommand(TUIHatchAction.Line, 25, 4, 25, 11),
										   new TUIHatchCommand(TUIHatchAction.Line, 4, 0, -1, 5),
										   new TUIHatchCommand(TUIHatchAction.Line, 12, 4, 6, 9),
										   new TUIHatchCommand(TUIHatchAction.Line, 20, 0, 15, 5),
										   new TUIHatchCommand(TUIHatchAction.Line, 28, 4, 22, 9),});;
				// Wave uses ten Line commands, some with negative first values such as -2, all
				// under the first argument 32.
				case TUIHatchStyle.Wave: return  new TUIHatchDef(32, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 2, 1, 6),
										   new TUIHatchCommand(TUIHatchAction.Line, 1, 2, 2, 6),
										   new TUIHatchCommand(TUIHatchAction.Line, -2, 4, 0, 8),
										   new TUIHatchCommand(TUIHatchAction.Line, 6, 0, 6, 7),
										   new TUIHatchCommand(TUIHatchAction.Line, 5, 0, 5, 7),
										   new TUIHatchCommand(TUIHatchAction.Line, 7, 2, 5, 5),
										   new TUIHatchCommand(TUIHatchAction.Line, 8, 2, 6, 5),
										   new TUIHatchCommand(TUIHatchAction.Line, 9, 6, 7, 9),
										   new TUIHatchCommand(TUIHatchAction.Line, 10, 6, 8, 9),
										   new TUIHatchCommand(TUIHatchAction.Line, 5, 5, 7, 7),});;
				// DiagonalBrick has two Line commands with a fifth number, the second shifted by 6
				// in the first value.
				case TUIHatchStyle.DiagonalBrick: return  new TUIHatchDef(25, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 0, 4, -4, 2),
										   new TUIHatchCommand(TUIHatchAction.Line, 6, 2, 10, -2, 8),});;
				// HorizontalBrick has four Line commands 4 apart in the second value (0, 4, 8,
				// 12); the fifth number is 0 for the first two and 5 for the last two.
				case TUIHatchStyle.HorizontalBrick: return  new TUIHatchDef(25, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 0, 7, 0, 0),
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 4, 7, 4, 0),
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 8, 7, 8, 5),
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 12, 7, 12, 5),});;
				// Weave's seven Line commands carry a fifth number that ranges from -1 to 7.
				case TUIHatchStyle.Weave: return  new TUIHatchDef(26, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 1, 0, 4, 5),
										   new TUIHatchCommand(TUIHatchAction.Line, 2, 1, 2, 4, 7),
										   new TUIHatchCommand(TUIHatchAction.Line, 4, 1, 4, 4, 0),
										   new TUIHatchCommand(TUIHatchAction.Line, 5, 4, 7, 6, -1),
										   new TUIHatchCommand(TUIHatchAction.Line, 7, 4, 9, 6, 1),
										   new TUIHatchCommand(TUIHatchAction.Line, 13, 4, 15, 6, 1),
										   new TUIHatchCommand(TUIHatchAction.Line, 15, 4, 17, 6, 3),});;
				// Plaid is generated like Percent40: one fixed Line command followed by a looped
				// block of Line commands.
				case TUIHatchStyle.Plaid: 
				{
                    // The size 57 is the one fixed command plus 8 rows × 7 columns = 56 looped
                    // commands; changing either loop bound needs this size changed to match.
                    TUIHatchDef aDef = new TUIHatchDef(19, new TUIHatchCommand[57]);
					// Slot 0 is filled before the loop, which is why the loop's counter k starts
					// at 1.
					aDef.Command[0] = new TUIHatchCommand(TUIHatchAction.Line, 0, 0, 8, 0);

					int k = 1;
					// j selects the row and l steps through seven columns 8 apart, so each row
					// covers first values (j + 1) % 8 up to that plus 48.
					for (int j = 0; j<8; j++)
						for (int l = 0; l<7; l++)
						{
							// Trace: j = 0, l = 6 gives 1 + 48 = 49, and j = 7, l = 0 gives 8 % 8
							// = 0, so the last row starts over at 0; the largest value produced is
							// 7 + 48 = 55 for j = 6.
							aDef.Command[k] = new TUIHatchCommand(TUIHatchAction.Line, (j+1)%8+l*8, j, 1, 1);
							// After the loops k is 57, which equals the array length, so no slot
							// is left empty.
							k+=1;
						}
					return aDef;
				}
				// Divot has six Line commands laid out on values 0, 4, 8 and 12 in the second
				// position.
				case TUIHatchStyle.Divot: return  new TUIHatchDef(31, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 0, 3, 0),
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 4, 3, 4),
										   new TUIHatchCommand(TUIHatchAction.Line, 4, 0, 7, 0),
										   new TUIHatchCommand(TUIHatchAction.Line, 4, 4, 7, 4),
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 12, 3, 12),
										   new TUIHatchCommand(TUIHatchAction.Line, 4, 8, 7, 8),});;
				// DottedGrid uses Divot's six number sets as Point commands, in a different order,
				// and adds one more, (4, 12, 7, 12).
				case TUIHatchStyle.DottedGrid: return  new TUIHatchDef(25, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Point, 0, 0, 3, 0),
										   new TUIHatchCommand(TUIHatchAction.Point, 4, 0, 7, 0),
										   new TUIHatchCommand(TUIHatchAction.Point, 0, 4, 3, 4),
										   new TUIHatchCommand(TUIHatchAction.Point, 4, 4, 7, 4),
										   new TUIHatchCommand(TUIHatchAction.Point, 0, 12, 3, 12),
										   new TUIHatchCommand(TUIHatchAction.Point, 4, 12, 7, 12),
										   new TUIHatchCommand(TUIHatchAction.Point, 4, 8, 7, 8),});;
				// In every DottedDiamond command the second and fourth numbers are equal (0, 2, 4
				// up to 18); the fifth number is negative in one entry, -2.
				case TUIHatchStyle.DottedDiamond: return  new TUIHatchDef(25, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Point, 0, 0, 9, 0, 0),
										   new TUIHatchCommand(TUIHatchAction.Point, -2, 2, 7, 2, -2),
										   new TUIHatchCommand(TUIHatchAction.Point, 10, 4, 2, 4, 10),
										   new TUIHatchCommand(TUIHatchAction.Point, 3, 6, 8, 6, 2),
										   new TUIHatchCommand(TUIHatchAction.Point, 4, 8, 9, 8, 3),
										   new TUIHatchCommand(TUIHatchAction.Point, 5, 10, 7, 10, 5),
										   new TUIHatchCommand(TUIHatchAction.Point, 5, 16, 10, 16, 5),
										   new TUIHatchCommand(TUIHatchAction.Point, 0, 18, 3, 18, 0),
										   new TUIHatchCommand(TUIHatchAction.Point, 6, 12, 11, 12, 6),
										   new TUIHatchCommand(TUIHatchAction.Point, 1, 14, 4, 14, 1),});;
				// Shingle is the only style here that mixes actions: one Line command followed by
				// eight Point commands.
				case TUIHatchStyle.Shingle: return  new TUIHatchDef(25, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 1, 0, 1, 1),
										   new TUIHatchCommand(TUIHatchAction.Point, 2, 2, 9, 0),
										   new TUIHatchCommand(TUIHatchAction.Point, 7, 7, 15, 5),
										   new TUIHatchCommand(TUIHatchAction.Point, 10, 10, 16, 7),
										   new TUIHatchCommand(TUIHatchAction.Point, 12, 12, 16, 11),
										   new TUIHatchCommand(TUIHatchAction.Point, 13, 13, 16, 17),
										   new TUIHatchCommand(TUIHatchAction.Point, 17, 17, 24, 15),
										   new TUIHatchCommand(TUIHatchAction.Point, 18, 18, 24, 17),
										   new TUIHatchCommand(TUIHatchAction.Point, 20, 20, 24, 19),});;
				case TUIHatchStyle.Trellis: return  new TUIHatchDef(28, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Point, 0, 0, 3, 0),
										   new TUIHatchCommand(TUIHatchAction.Point, 5, 5, 8, 5),
										   new TUIHatchCommand(TUIHatchAction.Point, 16, 11, 19, 11),});;
				// Sphere's eleven Point commands include negative values such as -4 and -3 in
				// their first or second position.
				case TUIHatchStyle.Sphere: return  new TUIHatchDef(28, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Point, 4, 0, 1, 3),
										   new TUIHatchCommand(TUIHatchAction.Point, -4, 1, 2, 5),
										   new TUIHatchCommand(TUIHatchAction.Point, 3, 3, 0, 5),
										   new TUIHatchCommand(TUIHatchAction.Point, 4, -3, 0, 2),
										   new TUIHatchCommand(TUIHatchAction.Point, 0, 4, 6, 4),
										   new TUIHatchCommand(TUIHatchAction.Point, 12, 8, 23, 10),
										   new TUIHatchCommand(TUIHatchAction.Point, 15, 11, 22, 11),
										   new TUIHatchCommand(TUIHatchAction.Point, 19, 0, 0, 19),
										   new TUIHatchCommand(TUIHatchAction.Point, -4, 15, 9, 16),
										   new TUIHatchCommand(TUIHatchAction.Point, 19, 16, 15, 23),
										   new TUIHatchCommand(TUIHatchAction.Point, 8, 19, 12, 21),});;
				// SmallGrid uses the same two Line commands as Cross, with 20 in place of 8 as the
				// first argument.
				case TUIHatchStyle.SmallGrid: return  new TUIHatchDef(20, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 0, 8, 0),
										   new TUIHatchCommand(TUIHatchAction.Line, 0, 0, 0, 8),});;
				// LargeCheckerBoard doubles every number of SmallCheckerBoard's two Rectangle
				// commands, for example (4, 4, 8, 4) becomes (8, 8, 16, 8).
				case TUIHatchStyle.SmallCheckerBoard: return  new TUIHatchDef(20, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Rectangle, 0, 0, 4, 0),
										   new TUIHatchCommand(TUIHatchAction.Rectangle, 4, 4, 8, 4),});;
				case TUIHatchStyle.LargeCheckerBoard: return  new TUIHatchDef(20, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Rectangle, 0, 0, 8, 0),
										   new TUIHatchCommand(TUIHatchAction.Rectangle, 8, 8, 16, 8),});;
				// OutlinedDiamond's two Rectangle commands carry a fifth number equal to their
				// third, 7 and 14, while SolidDiamond's seven Rectangle commands use only four
				// numbers.
				case TUIHatchStyle.OutlinedDiamond: return  new TUIHatchDef(28, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Rectangle, 0, 4, 7, 4, 7),
										   new TUIHatchCommand(TUIHatchAction.Rectangle, 7, 8, 14, 8, 14),});;
				case TUIHatchStyle.SolidDiamond: return  new TUIHatchDef(28, 
					new TUIHatchCommand[] {
										   new TUIHatchCommand(TUIHatchAction.Rectangle, 0, 4, 7, 4),
										   new TUIHatchCommand(TUIHatchAction.Rectangle, 7, 5, 13, 5),
										   new TUIHatchCommand(TUIHatchAction.Rectangle, 13, 6, 19, 6),
										   new TUIHatchCommand(TUIHatchAction.Rectangle, 19, 7, 23, 7),
										   new TUIHatchCommand(TUIHatchAction.Rectangle, 19, 9, 24, 9),
										   new TUIHatchCommand(TUIHatchAction.Rectangle, 20, 8, 24, 8),
										   new TUIHatchCommand(TUIHatchAction.Rectangle, 21, 7, 24, 7),});;
				// Any style value not matched above falls through to a definition with the number
				// 1 and an empty command array, so nothing is thrown for unknown styles.
				default: return new TUIHatchDef(1, ArrayHelper.Empty<TUIHatchCommand>());
			}
		}
	}
}
