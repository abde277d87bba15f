using System;
using System.Resources;

namespace FlexCel.Core
{
	internal static partial class TXlsFunction
	{
		/// <summary>
		/// Builds a new name-to-function table on every call, and each call also creates its own
		/// resource manager. Each entry records the name, a localised description, minimum and
		/// maximum argument counts, a volatile flag, a return type and a category. Some entries
		/// also carry an extra boolean and an availability value. The table is only as complete as
		/// the list of Add calls below, so a function left out here has no entry in it.
		/// </summary>
		private static TCellFunctionDataDictionary CreateFuncsByName()
		{
			TCellFunctionDataDictionary funcsByName = new TCellFunctionDataDictionary();

			// The base name must match the embedded resource exactly, or the lookups below fail at
			// run time rather than at build time. Each description is looked up with the function
			// name itself as the key, dots included (for example "STDEV.S"). Renaming an entry
			// therefore means renaming its resource key too, or GetString returns null for it.
			// Lookups use the current UI culture, so the language of the descriptions depends on
			// the thread that builds the table.
			ResourceManager rm = new ResourceManager("FlexCel.Core.ExcelMessages.Functions.Functions", AssemblyHelper.GetFlexCelAssembly());

			//Math and Trigonometry functions

			Add(funcsByName, new TCellFunctionData("ROUND", rm.GetString("ROUND"), 2, 2, false, TFmReturnType.flexNumber, "Math"));
			// ROUNDUP and ROUNDDOWN are filed under "MathExt" while ROUND is under "Math". The
			// category string is stored as written and is not checked against any list here, so a
			// spelling change produces a new category.
			Add(funcsByName, new TCellFunctionData("ROUNDUP", rm.GetString("ROUNDUP"), 2, 2, false, TFmReturnType.flexNumber, "MathExt"));
			Add(funcsByName, new TCellFunctionData("ROUNDDOWN", rm.GetString("ROUNDDOWN"), 2, 2, false, TFmReturnType.flexNumber, "MathExt"));
			Add(funcsByName, new TCellFunctionData("INT", rm.GetString("INT"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			// TRUNC is the one rounding entry in this group with an optional second argument.
			// Setting its minimum to 2 would reject formulas written with a single argument.
			Add(funcsByName, new TCellFunctionData("TRUNC", rm.GetString("TRUNC"), 1, 2, false, TFmReturnType.flexNumber, "Math")); //in excel 365 it can have 1 or 2 params.
			Add(funcsByName, new TCellFunctionData("MOD", rm.GetString("MOD"), 2, 2, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("CEILING", rm.GetString("CEILING"), 2, 2, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("FLOOR", rm.GetString("FLOOR"), 2, 2, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("ABS", rm.GetString("ABS"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("SQRT", rm.GetString("SQRT"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			// A maximum of 255 is the upper bound used throughout for functions that take a
			// variable number of arguments. GCD and LCM need at least one argument and accept up
			// to 255.
			Add(funcsByName, new TCellFunctionData("GCD", rm.GetString("GCD"), 1, 255, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("LCM", rm.GetString("LCM"), 1, 255, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("SIGN", rm.GetString("SIGN"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("EVEN", rm.GetString("EVEN"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("ODD", rm.GetString("ODD"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("FACT", rm.GetString("FACT"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("FACTDOUBLE", rm.GetString("FACTDOUBLE"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("POWER", rm.GetString("POWER"), 2, 2, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("COMBIN", rm.GetString("COMBIN"), 2, 2, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("PERMUT", rm.GetString("PERMUT"), 2, 2, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("QUOTIENT", rm.GetString("QUOTIENT"), 2, 2, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("ISO.CEILING", rm.GetString("ISO.CEILING"), 1, 2, false, TFmReturnType.flexNumber, "Math"));
			// The .MATH variants allow 1 to 3 arguments, while the .PRECISE and ISO variants allow
			// 1 to 2. Plain CEILING and FLOOR above require exactly 2.
			Add(funcsByName, new TCellFunctionData("CEILING.MATH", rm.GetString("CEILING.MATH"), 1, 3, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("CEILING.PRECISE", rm.GetString("CEILING.PRECISE"), 1, 2, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("FLOOR.MATH", rm.GetString("FLOOR.MATH"), 1, 3, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("FLOOR.PRECISE", rm.GetString("FLOOR.PRECISE"), 1, 2, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("MROUND", rm.GetString("MROUND"), 2, 2, false, TFmReturnType.flexNumber, "Math"));
			// A range of 0, 0 means the function takes no arguments at all. Any argument passed to
			// PI is outside the recorded range.
			Add(funcsByName, new TCellFunctionData("PI", rm.GetString("PI"), 0, 0, false, TFmReturnType.flexNumber, "Math"));
			// RAND and RANDBETWEEN are flagged volatile because their result changes on every
			// evaluation even when no input changes. Clearing the flag would let a recalculation
			// keep a stale random value.
			Add(funcsByName, new TCellFunctionData("RAND", rm.GetString("RAND"), 0, 0, true, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("RANDBETWEEN", rm.GetString("RANDBETWEEN"), 2, 2, true, TFmReturnType.flexNumber, "Math"));
			// ROMAN returns text, while its inverse ARABIC returns a number. The return type is
			// set per entry, so it must be chosen separately for each direction of a conversion
			// pair.
			Add(funcsByName, new TCellFunctionData("ROMAN", rm.GetString("ROMAN"), 1, 2, false, TFmReturnType.flexText, "MathExt"));
			Add(funcsByName, new TCellFunctionData("ARABIC", rm.GetString("ARABIC"), 1, 1, false, TFmReturnType.flexNumber, "MathExt"));
			Add(funcsByName, new TCellFunctionData("BASE", rm.GetString("BASE"), 2, 3, false, TFmReturnType.flexText, "MathExt"));
			Add(funcsByName, new TCellFunctionData("DECIMAL", rm.GetString("DECIMAL"), 2, 2, false, TFmReturnType.flexNumber, "MathExt"));
			// MINVERSE and MMULT return arrays, but MDETERM returns a single number even though it
			// also takes a matrix.
			Add(funcsByName, new TCellFunctionData("MINVERSE", rm.GetString("MINVERSE"), 1, 1, false, TFmReturnType.flexArray, "Math"));
			Add(funcsByName, new TCellFunctionData("MMULT", rm.GetString("MMULT"), 2, 2, false, TFmReturnType.flexArray, "Math"));
			Add(funcsByName, new TCellFunctionData("MDETERM", rm.GetString("MDETERM"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("RADIANS", rm.GetString("RADIANS"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("DEGREES", rm.GetString("DEGREES"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("SIN", rm.GetString("SIN"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("SINH", rm.GetString("SINH"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("COS", rm.GetString("COS"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("COSH", rm.GetString("COSH"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("TAN", rm.GetString("TAN"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("TANH", rm.GetString("TANH"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("ASIN", rm.GetString("ASIN"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("ASINH", rm.GetString("ASINH"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("ACOS", rm.GetString("ACOS"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("ACOSH", rm.GetString("ACOSH"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("ATAN", rm.GetString("ATAN"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("ATANH", rm.GetString("ATANH"), 1, 1, false, TFmReturnType.flexNumber, "Math"));
			Add(funcsByName, new TCellFunctionData("ATAN2", rm.GetString("ATAN2"), 2, 2, false, TFmReturnType.flexNumber, "Math"));


			//Lookup and Reference functions
			Add(funcsByName, new TCellFunctionData("VLOOKUP", rm.GetString("VLOOKUP"), 3, 4, false, TFmReturnType.flexValue, "Lookup"));
			// LOOKUP takes 2 or 3 arguments, while VLOOKUP and HLOOKUP take 3 or 4. The lookup
			// entries return the general value type because their result can be of any kind.
			Add(funcsByName, new TCellFunctionData("LOOKUP", rm.GetString("LOOKUP"), 2, 3, false, TFmReturnType.flexValue, "Lookup"));
			Add(funcsByName, new TCellFunctionData("HLOOKUP", rm.GetString("HLOOKUP"), 3, 4, false, TFmReturnType.flexValue, "Lookup"));
			Add(funcsByName, new TCellFunctionData("INDEX", rm.GetString("INDEX"), 2, 4, false, TFmReturnType.flexValue, "Lookup"));
			// CHOOSE needs the index plus at least one choice, hence the minimum of 2.
			Add(funcsByName, new TCellFunctionData("CHOOSE", rm.GetString("CHOOSE"), 2, 255, false, TFmReturnType.flexValue, "Lookup"));
			Add(funcsByName, new TCellFunctionData("CHOOSECOLS", rm.GetString("CHOOSECOLS"), 2, 255, false, TFmReturnType.flexValue, "Lookup"));
			Add(funcsByName, new TCellFunctionData("CHOOSEROWS", rm.GetString("CHOOSEROWS"), 2, 255, false, TFmReturnType.flexValue, "Lookup"));
			Add(funcsByName, new TCellFunctionData("MATCH", rm.GetString("MATCH"), 2, 3, false, TFmReturnType.flexNumber, "Lookup"));
			Add(funcsByName, new TCellFunctionData("XMATCH", rm.GetString("XMATCH"), 2, 4, false, TFmReturnType.flexNumber, "Lookup"));
			// ADDRESS allows 2 to 5 arguments and returns text. It yields the text of an address,
			// not a reference.
			Add(funcsByName, new TCellFunctionData("ADDRESS", rm.GetString("ADDRESS"), 2, 5, false, TFmReturnType.flexText, "Lookup"));
			Add(funcsByName, new TCellFunctionData("COLUMNS", rm.GetString("COLUMNS"), 1, 1, false, TFmReturnType.flexNumber, "Lookup"));
			Add(funcsByName, new TCellFunctionData("ROWS", rm.GetString("ROWS"), 1, 1, false, TFmReturnType.flexNumber, "Lookup"));
			// COLUMN and ROW accept zero arguments. In that case the function refers to the cell
			// the formula is in.
			Add(funcsByName, new TCellFunctionData("COLUMN", rm.GetString("COLUMN"), 0, 1, false, TFmReturnType.flexNumber, "Lookup"));
			Add(funcsByName, new TCellFunctionData("ROW", rm.GetString("ROW"), 0, 1, false, TFmReturnType.flexNumber, "Lookup"));
			// INDIRECT and OFFSET return references and are flagged volatile. The reference they
			// return is built at evaluation time, so their dependencies cannot be fixed in
			// advance.
			Add(funcsByName, new TCellFunctionData("INDIRECT", rm.GetString("INDIRECT"), 1, 2, true, TFmReturnType.flexReference, "Lookup"));
			Add(funcsByName, new TCellFunctionData("OFFSET", rm.GetString("OFFSET"), 3, 5, true, TFmReturnType.flexReference, "Lookup"));
			Add(funcsByName, new TCellFunctionData("AREAS", rm.GetString("AREAS"), 1, 1, false, TFmReturnType.flexNumber, "Lookup"));
			Add(funcsByName, new TCellFunctionData("TRANSPOSE", rm.GetString("TRANSPOSE"), 1, 1, false, TFmReturnType.flexArray, "Lookup"));
			// The stacking, wrapping and take/drop entries all return arrays. Their minimum counts
			// cover the source array plus any required size argument: WRAPROWS, WRAPCOLS, TAKE and
			// DROP need 2.
			Add(funcsByName, new TCellFunctionData("HSTACK", rm.GetString("HSTACK"), 1, 255, false, TFmReturnType.flexArray, "Lookup"));
			Add(funcsByName, new TCellFunctionData("VSTACK", rm.GetString("VSTACK"), 1, 255, false, TFmReturnType.flexArray, "Lookup"));
			Add(funcsByName, new TCellFunctionData("TOCOL", rm.GetString("TOCOL"), 1, 3, false, TFmReturnType.flexArray, "Lookup"));
			Add(funcsByName, new TCellFunctionData("TOROW", rm.GetString("TOROW"), 1, 3, false, TFmReturnType.flexArray, "Lookup"));
			Add(funcsByName, new TCellFunctionData("WRAPROWS", rm.GetString("WRAPROWS"), 2, 3, false, TFmReturnType.flexArray, "Lookup"));
			Add(funcsByName, new TCellFunctionData("WRAPCOLS", rm.GetString("WRAPCOLS"), 2, 3, false, TFmReturnType.flexArray, "Lookup"));
			Add(funcsByName, new TCellFunctionData("TAKE", rm.GetString("TAKE"), 2, 3, false, TFmReturnType.flexArray, "Lookup"));
			Add(funcsByName, new TCellFunctionData("DROP", rm.GetString("DROP"), 2, 3, false, TFmReturnType.flexArray, "Lookup"));
			// The extra boolean argument is passed as true here and for most IS functions, and as
			// false wherever an availability value follows. Its meaning is defined by the
			// constructor, not by this list.
			Add(funcsByName, new TCellFunctionData("HYPERLINK", rm.GetString("HYPERLINK"), 1, 2, false, TFmReturnType.flexText, "Lookup", true));
			// RTD requires at least 3 arguments and is registered with a text return type.
			Add(funcsByName, new TCellFunctionData("RTD", rm.GetString("RTD"), 3, 255, false, TFmReturnType.flexText, "Lookup"));


			//Statistical functions
			Add(funcsByName, new TCellFunctionData("TRIMMEAN", rm.GetString("TRIMMEAN"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));
			// The statistical aggregates take 1 to 255 arguments. Each argument may itself be a
			// range, so the count limits arguments, not values.
			Add(funcsByName, new TCellFunctionData("AVERAGE", rm.GetString("AVERAGE"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("AVEDEV", rm.GetString("AVEDEV"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("AVERAGEA", rm.GetString("AVERAGEA"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("MAX", rm.GetString("MAX"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("MIN", rm.GetString("MIN"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("MAXA", rm.GetString("MAXA"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("MINA", rm.GetString("MINA"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("SMALL", rm.GetString("SMALL"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("LARGE", rm.GetString("LARGE"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("RANK", rm.GetString("RANK"), 2, 3, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("PERCENTILE", rm.GetString("PERCENTILE"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("QUARTILE", rm.GetString("QUARTILE"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("PERCENTRANK", rm.GetString("PERCENTRANK"), 2, 3, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("MODE", rm.GetString("MODE"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("SLOPE", rm.GetString("SLOPE"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("INTERCEPT", rm.GetString("INTERCEPT"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("RSQ", rm.GetString("RSQ"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("STEYX", rm.GetString("STEYX"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("PHI", rm.GetString("PHI"), 1, 1, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("GAUSS", rm.GetString("GAUSS"), 1, 1, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("PROB", rm.GetString("PROB"), 3, 4, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("COUNT", rm.GetString("COUNT"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("COUNTA", rm.GetString("COUNTA"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("COUNTBLANK", rm.GetString("COUNTBLANK"), 1, 1, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("COUNTIF", rm.GetString("COUNTIF"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));
			// Entries that pass an availability value also pass false for the preceding boolean,
			// because the arguments are positional. An entry cannot set the availability without
			// supplying that flag first.
			Add(funcsByName, new TCellFunctionData("COUNTIFS", rm.GetString("COUNTIFS"), 2, 255, false, TFmReturnType.flexNumber,
				"Statistic", false, TFunctionAvailableInExcel.Since2007));
			// SUMIF accepts an optional third argument, which is why its maximum is one higher
			// than COUNTIF's.
			Add(funcsByName, new TCellFunctionData("SUMIF", rm.GetString("SUMIF"), 2, 3, false, TFmReturnType.flexNumber, "Statistic"));
			// The IFS forms come in range/criteria pairs. SUMIFS and AVERAGEIFS need a value range
			// plus one pair, giving a minimum of 3, and COUNTIFS needs only one pair, giving a
			// minimum of 2.
			Add(funcsByName, new TCellFunctionData("SUMIFS", rm.GetString("SUMIFS"), 3, 255, false, TFmReturnType.flexNumber, "Statistic", false, TFunctionAvailableInExcel.Since2007));
			Add(funcsByName, new TCellFunctionData("AVERAGEIF", rm.GetString("AVERAGEIF"), 2, 3, false, TFmReturnType.flexNumber, "Statistic", false, TFunctionAvailableInExcel.Since2007));
			Add(funcsByName, new TCellFunctionData("AVERAGEIFS", rm.GetString("AVERAGEIFS"), 3, 255, false, TFmReturnType.flexNumber, "Statistic", false, TFunctionAvailableInExcel.Since2007));
			Add(funcsByName, new TCellFunctionData("CORREL", rm.GetString("CORREL"), 2, 2, false, TFmReturnType.flexNumber, "Statistic", false, TFunctionAvailableInExcel.Since2007));
			Add(funcsByName, new TCellFunctionData("COVAR", rm.GetString("COVAR"), 2, 2, false, TFmReturnType.flexNumber, "Statistic", false, TFunctionAvailableInExcel.Since2007));
			// FORECAST takes exactly 3 arguments: the x to predict for, the known y values and the
			// known x values.
			Add(funcsByName, new TCellFunctionData("FORECAST", rm.GetString("FORECAST"), 3, 3, false, TFmReturnType.flexNumber, "Statistic", false, TFunctionAvailableInExcel.Since2007));
			Add(funcsByName, new TCellFunctionData("COVARIANCE.P", rm.GetString("COVARIANCE.P"), 2, 2, false, TFmReturnType.flexNumber, "Statistic")); //New 2010
			Add(funcsByName, new TCellFunctionData("COVARIANCE.S", rm.GetString("COVARIANCE.S"), 2, 2, false, TFmReturnType.flexNumber, "Statistic")); //New 2010
			Add(funcsByName, new TCellFunctionData("STDEVA", rm.GetString("STDEVA"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("STDEV", rm.GetString("STDEV"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("STDEV.S", rm.GetString("STDEV.S"), 1, 255, false, TFmReturnType.flexNumber, "Statistic")); //New 2010
			Add(funcsByName, new TCellFunctionData("VARA", rm.GetString("VARA"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("VAR", rm.GetString("VAR"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("VAR.S", rm.GetString("VAR.S"), 1, 255, false, TFmReturnType.flexNumber, "Statistic")); //New 2010
			Add(funcsByName, new TCellFunctionData("STDEVPA", rm.GetString("STDEVPA"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("STDEVP", rm.GetString("STDEVP"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("STDEV.P", rm.GetString("STDEV.P"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("VARPA", rm.GetString("VARPA"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("VARP", rm.GetString("VARP"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("VAR.P", rm.GetString("VAR.P"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			// TREND is recorded as volatile and returns an array. It is the only volatile entry in
			// the statistical group.
			Add(funcsByName, new TCellFunctionData("TREND", rm.GetString("TREND"), 1, 4, true, TFmReturnType.flexArray, "Statistic"));
			Add(funcsByName, new TCellFunctionData("MEDIAN", rm.GetString("MEDIAN"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));
			// Older function names and their dotted replacements are registered as separate keys.
			// Both spellings resolve, and removing either would break formulas that use it.
			Add(funcsByName, new TCellFunctionData("BINOMDIST", rm.GetString("BINOMDIST"), 4, 4, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("BINOM.DIST", rm.GetString("BINOM.DIST"), 4, 4, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("CRITBINOM", rm.GetString("CRITBINOM"), 3, 3, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("BINOM.INV", rm.GetString("BINOM.INV"), 3, 3, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("EXPONDIST", rm.GetString("EXPONDIST"), 3, 3, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("EXPON.DIST", rm.GetString("EXPON.DIST"), 3, 3, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("NORMDIST", rm.GetString("NORMDIST"), 4, 4, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("NORM.DIST", rm.GetString("NORM.DIST"), 4, 4, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("NORMINV", rm.GetString("NORMINV"), 3, 3, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("NORM.INV", rm.GetString("NORM.INV"), 3, 3, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("NORMSDIST", rm.GetString("NORMSDIST"), 1, 1, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("NORM.S.DIST", rm.GetString("NORM.S.DIST"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("NORMSINV", rm.GetString("NORMSINV"), 1, 1, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("NORM.S.INV", rm.GetString("NORM.S.INV"), 1, 1, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("LOGINV", rm.GetString("LOGINV"), 3, 3, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("LOGNORM.INV", rm.GetString("LOGNORM.INV"), 3, 3, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("LOGNORMDIST", rm.GetString("LOGNORMDIST"), 3, 3, false, TFmReturnType.flexNumber, "Statistic"));
			// The argument counts of a legacy entry and its dotted replacement are not always
			// equal. LOGNORMDIST takes 3 arguments and LOGNORM.DIST takes 4, so the counts cannot
			// be copied from one to the other.
			Add(funcsByName, new TCellFunctionData("LOGNORM.DIST", rm.GetString("LOGNORM.DIST"), 4, 4, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("POISSON", rm.GetString("POISSON"), 3, 3, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("POISSON.DIST", rm.GetString("POISSON.DIST"), 3, 3, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("FISHERINV", rm.GetString("FISHERINV"), 1, 1, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("FISHER", rm.GetString("FISHER"), 1, 1, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("HYPGEOMDIST", rm.GetString("HYPGEOMDIST"), 4, 4, false, TFmReturnType.flexNumber, "Statistic"));
			// HYPGEOM.DIST takes 5 arguments against HYPGEOMDIST's 4.
			Add(funcsByName, new TCellFunctionData("HYPGEOM.DIST", rm.GetString("HYPGEOM.DIST"), 5, 5, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("TDIST", rm.GetString("TDIST"), 3, 3, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("T.DIST", rm.GetString("T.DIST"), 3, 3, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			// The right-tailed and two-tailed T distribution forms take 2 arguments, while T.DIST
			// takes 3.
			Add(funcsByName, new TCellFunctionData("T.DIST.RT", rm.GetString("T.DIST.RT"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("T.DIST.2T", rm.GetString("T.DIST.2T"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("TINV", rm.GetString("TINV"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("T.INV", rm.GetString("T.INV"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("T.INV.2T", rm.GetString("T.INV.2T"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("TTEST", rm.GetString("TTEST"), 4, 4, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("T.TEST", rm.GetString("T.TEST"), 4, 4, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("WEIBULL", rm.GetString("WEIBULL"), 4, 4, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("WEIBULL.DIST", rm.GetString("WEIBULL.DIST"), 4, 4, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("DEVSQ", rm.GetString("DEVSQ"), 1, 255, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("FTEST", rm.GetString("FTEST"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("F.TEST", rm.GetString("F.TEST"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("ZTEST", rm.GetString("ZTEST"), 2, 3, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("Z.TEST", rm.GetString("Z.TEST"), 2, 3, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("CONFIDENCE", rm.GetString("CONFIDENCE"), 3, 3, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("CONFIDENCE.NORM", rm.GetString("CONFIDENCE.NORM"), 3, 3, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("CONFIDENCE.T", rm.GetString("CONFIDENCE.T"), 3, 3, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("GAMMADIST", rm.GetString("GAMMADIST"), 4, 4, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("GAMMA.DIST", rm.GetString("GAMMA.DIST"), 4, 4, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("GAMMAINV", rm.GetString("GAMMAINV"), 3, 3, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("GAMMA.INV", rm.GetString("GAMMA.INV"), 3, 3, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("GAMMALN", rm.GetString("GAMMALN"), 1, 1, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("GAMMALN.PRECISE", rm.GetString("GAMMALN.PRECISE"), 1, 1, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("CHITEST", rm.GetString("CHITEST"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("CHISQ.TEST", rm.GetString("CHISQ.TEST"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("CHIINV", rm.GetString("CHIINV"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("CHISQ.INV", rm.GetString("CHISQ.INV"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("CHIDIST", rm.GetString("CHIDIST"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("CHISQ.DIST.RT", rm.GetString("CHISQ.DIST.RT"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			// CHISQ.DIST takes 3 arguments, while the right-tailed CHISQ.DIST.RT takes 2.
			Add(funcsByName, new TCellFunctionData("CHISQ.DIST", rm.GetString("CHISQ.DIST"), 3, 3, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("CHISQ.INV.RT", rm.GetString("CHISQ.INV.RT"), 2, 2, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			// BETADIST allows 3 to 5 arguments, while BETA.DIST allows 4 to 6.
			Add(funcsByName, new TCellFunctionData("BETADIST", rm.GetString("BETADIST"), 3, 5, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("BETA.DIST", rm.GetString("BETA.DIST"), 4, 6, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("BETAINV", rm.GetString("BETAINV"), 3, 5, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("BETA.INV", rm.GetString("BETA.INV"), 3, 5, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			// ERF accepts an optional upper limit, giving it 1 or 2 arguments. ERF.PRECISE takes
			// exactly 1.
			Add(funcsByName, new TCellFunctionData("ERF", rm.GetString("ERF"), 1, 2, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("ERF.PRECISE", rm.GetString("ERF.PRECISE"), 1, 1, false, TFmReturnType.flexNumber, "Statistic"));//New 2010
			Add(funcsByName, new TCellFunctionData("ERFC", rm.GetString("ERFC"), 1, 1, false, TFmReturnType.flexNumber, "Statistic"));
			Add(funcsByName, new TCellFunctionData("ERFC.PRECISE", rm.GetString("ERFC.PRECISE"), 1, 1, false, TFmReturnType.flexNumber, "Statistic"));//New 2010

			//Text Functions.
			Add(funcsByName, new TCellFunctionData("CONCAT", rm.GetString("CONCAT"), 1, 255, false, TFmReturnType.flexText, "Text"));
			// TEXTJOIN needs a delimiter, an ignore-empty flag and at least one text argument,
			// giving a minimum of 3.
			Add(funcsByName, new TCellFunctionData("TEXTJOIN", rm.GetString("TEXTJOIN"), 3, 255, false, TFmReturnType.flexText, "Text"));
			Add(funcsByName, new TCellFunctionData("LEFT", rm.GetString("LEFT"), 1, 2, false, TFmReturnType.flexText, "Text"));
			Add(funcsByName, new TCellFunctionData("RIGHT", rm.GetString("RIGHT"), 1, 2, false, TFmReturnType.flexText, "Text"));
			// TEXTBEFORE, TEXTAFTER and TEXTSPLIT each take 2 to 6 arguments.
			Add(funcsByName, new TCellFunctionData("TEXTBEFORE", rm.GetString("TEXTBEFORE"), 2, 6, false, TFmReturnType.flexText, "Text"));
			Add(funcsByName, new TCellFunctionData("TEXTAFTER", rm.GetString("TEXTAFTER"), 2, 6, false, TFmReturnType.flexText, "Text"));
			Add(funcsByName, new TCellFunctionData("TEXTSPLIT", rm.GetString("TEXTSPLIT"), 2, 6, false, TFmReturnType.flexText, "Text"));
			Add(funcsByName, new TCellFunctionData("VALUETOTEXT", rm.GetString("VALUETOTEXT"), 1, 2, false, TFmReturnType.flexText, "Text"));
			Add(funcsByName, new TCellFunctionData("ARRAYTOTEXT", rm.GetString("ARRAYTOTEXT"), 1, 2, false, TFmReturnType.flexText, "Text"));
			Add(funcsByName, new TCellFunctionData("MID", rm.GetString("MID"), 3, 3, false, TFmReturnType.flexText, "Text"));
			Add(funcsByName, new TCellFunctionData("CONCATENATE", rm.GetString("CONCATENATE"), 1, 255, false, TFmReturnType.flexText, "Text"));
			Add(funcsByName, new TCellFunctionData("REPT", rm.GetString("REPT"), 2, 2, false, TFmReturnType.flexText, "Text"));
			Add(funcsByName, new TCellFunctionData("LEN", rm.GetString("LEN"), 1, 1, false, TFmReturnType.flexNumber, "Text"));
			Add(funcsByName, new TCellFunctionData("FIND", rm.GetString("FIND"), 2, 3, false, TFmReturnType.flexNumber, "Text"));
			// The B-suffixed text functions are registered with the same argument ranges as their
			// plain counterparts.
			Add(funcsByName, new TCellFunctionData("FINDB", rm.GetString("FINDB"), 2, 3, false, TFmReturnType.flexNumber, "Text"));
			Add(funcsByName, new TCellFunctionData("SEARCH", rm.GetString("SEARCH"), 2, 3, false, TFmReturnType.flexNumber, "Text"));
			Add(funcsByName, new TCellFunctionData("SEARCHB", rm.GetString("SEARCHB"), 2, 3, false, TFmReturnType.flexNumber, "Text"));
			Add(funcsByName, new TCellFunctionData("TRIM", rm.GetString("TRIM"), 1, 1, false, TFmReturnType.flexText, "Text"));
			Add(funcsByName, new TCellFunctionData("CLEAN", rm.GetString("CLEAN"), 1, 1, false, TFmReturnType.flexText, "Text"));
			Add(funcsByName, new TCellFunctionData("UPPER", rm.GetString("UPPER"), 1, 1, false, TFmReturnType.flexText, "Text"));
			Add(funcsByName, new TCellFunctionData("LOWER", rm.GetString("LOWER"), 1, 1, false, TFmReturnType.flexText, "Text"));
			Add(funcsByName, new TCellFunctionData("REPLACE", rm.GetString("REPLACE"), 4, 4, false, TFmReturnType.flexText, "Text"));
			Add(funcsByName, new TCellFunctionData("REPLACEB", rm.GetString("REPLACEB"), 4, 4, false, TFmReturnType.flexText, "Text"));
			Add(funcsByName, new TCellFunctionData("SUBSTITUTE", rm.GetString("SUBSTITUTE"), 3, 4, false, TFmReturnType.flexText, "Text"));
			Add(funcsByName, new TCellFunctionData("CODE", rm.GetString("CODE"), 1, 1, false, TFmReturnType.flexNumber, "Text"));
			Add(funcsByName, new TCellFunctionData("UNICODE", rm.GetString("UNICODE"), 1, 1, false, TFmReturnType.flexNumber, "Text"));
			Add(funcsByName, new TCellFunctionData("CHAR", rm.GetString("CHAR"), 1, 1, false, TFmReturnType.flexText, "Text"));
			Add(funcsByName, new TCellFunctionData("UNICHAR", rm.GetString("UNICHAR"), 1, 1, false, TFmReturnType.flexText, "Text"));
			Add(funcsByName, new TCellFunctionData("TEXT", rm.GetString("TEXT"), 2, 2, false, TFmReturnType.flexText, "Text"));
			Add(funcsByName, new TCellFunctionData("NUMBERVALUE", rm.GetString("NUMBERVALUE"), 1, 3, false, TFmReturnType.flexNumber, "Text"));
			Add(funcsByName, new TCellFunctionData("VALUE", rm.GetString("VALUE"), 1, 1, false, TFmReturnType.flexNumber, "Text"));
			// The single-letter name T is a valid function name and is also the resource key for
			// its description.
			Add(funcsByName, new TCellFunctionData("T", rm.GetString("T"), 1, 1, false, TFmReturnType.flexText, "Text"));
			Add(funcsByName, new TCellFunctionData("PROPER", rm.GetString("PROPER"), 1, 1, false, TFmReturnType.flexText, "Text"));


			//Logical Functions
			Add(funcsByName, new TCellFunctionData("IF", rm.GetString("IF"), 2, 3, false, TFmReturnType.flexValue, "Logical"));
			Add(funcsByName, new TCellFunctionData("IFNA", rm.GetString("IFNA"), 2, 2, false, TFmReturnType.flexValue, "Logical"));
			Add(funcsByName, new TCellFunctionData("IFERROR", rm.GetString("IFERROR"), 2, 2, false, TFmReturnType.flexValue, "Logical"));
			// TRUE and FALSE are entered as functions with no arguments that return a boolean.
			Add(funcsByName, new TCellFunctionData("FALSE", rm.GetString("FALSE"), 0, 0, false, TFmReturnType.flexBoolean, "Logical"));
			Add(funcsByName, new TCellFunctionData("TRUE", rm.GetString("TRUE"), 0, 0, false, TFmReturnType.flexBoolean, "Logical"));
			Add(funcsByName, new TCellFunctionData("NOT", rm.GetString("NOT"), 1, 1, false, TFmReturnType.flexBoolean, "Logical"));
			Add(funcsByName, new TCellFunctionData("OR", rm.GetString("OR"), 1, 255, false, TFmReturnType.flexBoolean, "Logical"));
			Add(funcsByName, new TCellFunctionData("AND", rm.GetString("AND"), 1, 255, false, TFmReturnType.flexBoolean, "Logical"));
			// LET needs at least one name, its value and a final calculation, giving a minimum of
			// 3. The maximum stays at 255 like the other variadic entries.
			Add(funcsByName, new TCellFunctionData("LET", rm.GetString("LET"), 3, 255, false, TFmReturnType.flexValue, "Logical"));


			//Information
			Add(funcsByName, new TCellFunctionData("N", rm.GetString("N"), 1, 1, false, TFmReturnType.flexNumber, "Information"));
			// NA takes no arguments and is registered with the general value return type.
			Add(funcsByName, new TCellFunctionData("NA", rm.GetString("NA"), 0, 0, false, TFmReturnType.flexValue, "Information"));
			Add(funcsByName, new TCellFunctionData("ERROR.TYPE", rm.GetString("ERROR.TYPE"), 1, 1, false, TFmReturnType.flexNumber, "Information"));
			// The IS functions pass true for the extra boolean. TYPE and ERROR.TYPE in the same
			// group do not pass it.
			Add(funcsByName, new TCellFunctionData("ISERR", rm.GetString("ISERR"), 1, 1, false, TFmReturnType.flexBoolean, "Information", true));
			Add(funcsByName, new TCellFunctionData("ISERROR", rm.GetString("ISERROR"), 1, 1, false, TFmReturnType.flexBoolean, "Information", true));
			Add(funcsByName, new TCellFunctionData("ISNA", rm.GetString("ISNA"), 1, 1, false, TFmReturnType.flexBoolean, "Information", true));
			Add(funcsByName, new TCellFunctionData("ISTEXT", rm.GetString("ISTEXT"), 1, 1, false, TFmReturnType.flexBoolean, "Information", true));
			Add(funcsByName, new TCellFunctionData("ISNONTEXT", rm.GetString("ISNONTEXT"), 1, 1, false, TFmReturnType.flexBoolean, "Information", true));
			Add(funcsByName, new TCellFunctionData("ISNUMBER", rm.GetString("ISNUMBER"), 1, 1, false, TFmReturnType.flexBoolean, "Information", true));
			Add(funcsByName, new TCellFunctionData("ISLOGICAL", rm.GetString("ISLOGICAL"), 1, 1, false, TFmReturnType.flexBoolean, "Information", true));
			Add(funcsByName, new TCellFunctionData("ISBLANK", rm.GetString("ISBLANK"), 1, 1, false, TFmReturnType.flexBoolean, "Information", true));
			Add(funcsByName, new TCellFunctionData("ISEVEN", rm.GetString("ISEVEN"), 1, 1, false, TFmReturnType.flexBoolean, "Information", true));
			Add(funcsByName, new TCellFunctionData("ISODD", rm.GetString("ISODD"), 1, 1, false, TFmReturnType.flexBoolean, "Information", true));
			Add(funcsByName, new TCellFunctionData("ISREF", rm.GetString("ISREF"), 1, 1, false, TFmReturnType.flexBoolean, "Information", true));
			Add(funcsByName, new TCellFunctionData("TYPE", rm.GetString("TYPE"), 1, 1, false, TFmReturnType.flexNumber, "Information"));
			Add(funcsByName, new TCellFunctionData("ISFORMULA", rm.GetString("ISFORMULA"), 1, 1, false, TFmReturnType.flexBoolean, "Information", true));
			// SHEET accepts zero arguments and also passes true for the extra boolean.
			Add(funcsByName, new TCellFunctionData("SHEET", rm.GetString("SHEET"), 0, 1, false, TFmReturnType.flexNumber, "Information", true));


			//Date and Time
			Add(funcsByName, new TCellFunctionData("NOW", rm.GetString("NOW"), 0, 0, true, TFmReturnType.flexNumber, "DateTime"));
			Add(funcsByName, new TCellFunctionData("TODAY", rm.GetString("TODAY"), 0, 0, true, TFmReturnType.flexNumber, "DateTime"));
			Add(funcsByName, new TCellFunctionData("DATE", rm.GetString("DATE"), 3, 3, false, TFmReturnType.flexNumber, "DateTime"));
			Add(funcsByName, new TCellFunctionData("YEAR", rm.GetString("YEAR"), 1, 1, false, TFmReturnType.flexNumber, "DateTime"));
			Add(funcsByName, new TCellFunctionData("MONTH", rm.GetString("MONTH"), 1, 1, false, TFmReturnType.flexNumber, "DateTime"));
			Add(funcsByName, new TCellFunctionData("DAY", rm.GetString("DAY"), 1, 1, false, TFmReturnType.flexNumber, "DateTime"));
			Add(funcsByName, new TCellFunctionData("TIME", rm.GetString("TIME"), 3, 3, false, TFmReturnType.flexNumber, "DateTime"));
			Add(funcsByName, new TCellFunctionData("HOUR", rm.GetString("HOUR"), 1, 1, false, TFmReturnType.flexNumber, "DateTime"));
			Add(funcsByName, new TCellFunctionData("MINUTE", rm.GetString("MINUTE"), 1, 1, false, TFmReturnType.flexNumber, "DateTime"));
			Add(funcsByName, new TCellFunctionData("SECOND", rm.GetString("SECOND"), 1, 1, false, TFmReturnType.flexNumber, "DateTime"));
			Add(funcsByName, new TCellFunctionData("WEEKDAY", rm.GetString("WEEKDAY"), 1, 2, false, TFmReturnType.flexNumber, "DateTime"));
			Add(funcsByName, new TCellFunctionData("WEEKNUM", rm.GetString("WEEKNUM"), 1, 2, false, TFmReturnType.flexNumber, "DateTime"));
			Add(funcsByName, new TCellFunctionData("ISOWEEKNUM", rm.GetString("ISOWEEKNUM"), 1, 2, false, TFmReturnType.flexNumber, "DateTime"));
			Add(funcsByName, new TCellFunctionData("DATEVALUE", rm.GetString("DATEVALUE"), 1, 1, false, TFmReturnType.flexNumber, "DateTime"));
			Add(funcsByName, new TCellFunctionData("TIMEVALUE", rm.GetString("TIMEVALUE"), 1, 1, false, TFmReturnType.flexNumber, "DateTime"));
			Add(funcsByName, new TCellFunctionData("EDATE", rm.GetString("EDATE"), 2, 2, false, TFmReturnType.flexNumber, "DateTime"));
			Add(funcsByName, new TCellFunctionData("EOMONTH", rm.GetString("EOMONTH"), 2, 2, false, TFmReturnType.flexNumber, "DateTime"));
			// NETWORKDAYS and WORKDAY carry an availability value, while their .INTL forms do not.
			// Those values are set per entry.
			Add(funcsByName, new TCellFunctionData("NETWORKDAYS", rm.GetString("NETWORKDAYS"), 2, 3, false, TFmReturnType.flexNumber, "DateTime", false, TFunctionAvailableInExcel.Since2007));
			Add(funcsByName, new TCellFunctionData("NETWORKDAYS.INTL", rm.GetString("NETWORKDAYS.INTL"), 2, 4, false, TFmReturnType.flexNumber, "DateTime"));
			Add(funcsByName, new TCellFunctionData("WORKDAY", rm.GetString("WORKDAY"), 2, 3, false, TFmReturnType.flexNumber, "DateTime", false, TFunctionAvailableInExcel.Since2007));
			Add(funcsByName, new TCellFunctionData("WORKDAY.INTL", rm.GetString("WORKDAY.INTL"), 2, 4, false, TFmReturnType.flexNumber, "DateTime"));
			Add(funcsByName, new TCellFunctionData("YEARFRAC", rm.GetString("YEARFRAC"), 2, 3, false, TFmReturnType.flexNumber, "DateTime"));
			// DATEDIF takes exactly 3 arguments and carries the same availability value as the
			// other entries marked this way.
			Add(funcsByName, new TCellFunctionData("DATEDIF", rm.GetString("DATEDIF"), 3, 3, false, TFmReturnType.flexNumber, "DateTime", false, TFunctionAvailableInExcel.Since2007));
			Add(funcsByName, new TCellFunctionData("DAYS360", rm.GetString("DAYS360"), 2, 3, false, TFmReturnType.flexNumber, "DateTime", false, TFunctionAvailableInExcel.Since2007));
			Add(funcsByName, new TCellFunctionData("DAYS", rm.GetString("DAYS"), 2, 2, false, TFmReturnType.flexNumber, "DateTime"));

			//Financial functions.
			Add(funcsByName, new TCellFunctionData("PMT", rm.GetString("PMT"), 3, 5, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("PV", rm.GetString("PV"), 3, 5, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("IPMT", rm.GetString("IPMT"), 4, 6, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("PPMT", rm.GetString("PPMT"), 4, 6, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("ISPMT", rm.GetString("ISPMT"), 4, 4, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("FV", rm.GetString("FV"), 3, 5, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("FVSCHEDULE", rm.GetString("FVSCHEDULE"), 2, 2, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("SLN", rm.GetString("SLN"), 3, 3, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("SYD", rm.GetString("SYD"), 4, 4, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("DB", rm.GetString("DB"), 4, 5, false, TFmReturnType.flexNumber, "Financial"));
			// VDB takes 5 to 7 arguments, which is the widest range among the depreciation
			// functions.
			Add(funcsByName, new TCellFunctionData("VDB", rm.GetString("VDB"), 5, 7, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("EFFECT", rm.GetString("EFFECT"), 2, 2, false, TFmReturnType.flexNumber, "Financial", false, TFunctionAvailableInExcel.Since2007));
			Add(funcsByName, new TCellFunctionData("NOMINAL", rm.GetString("NOMINAL"), 2, 2, false, TFmReturnType.flexNumber, "Financial", false, TFunctionAvailableInExcel.Since2007));
			Add(funcsByName, new TCellFunctionData("NPER", rm.GetString("NPER"), 3, 5, false, TFmReturnType.flexNumber, "Financial"));
			// RATE allows 3 to 6 arguments, one more than PMT, PV, FV and NPER.
			Add(funcsByName, new TCellFunctionData("RATE", rm.GetString("RATE"), 3, 6, false, TFmReturnType.flexNumber, "Financial"));
			// NPV needs a rate plus at least one value, hence the minimum of 2.
			Add(funcsByName, new TCellFunctionData("NPV", rm.GetString("NPV"), 2, 255, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("XNPV", rm.GetString("XNPV"), 3, 3, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("IRR", rm.GetString("IRR"), 1, 2, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("XIRR", rm.GetString("XIRR"), 2, 3, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("MIRR", rm.GetString("MIRR"), 3, 3, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("COUPDAYBS", rm.GetString("COUPDAYBS"), 3, 5, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("COUPDAYS", rm.GetString("COUPDAYS"), 3, 5, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("COUPDAYSNC", rm.GetString("COUPDAYSNC"), 3, 5, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("COUPNCD", rm.GetString("COUPNCD"), 3, 5, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("COUPNUM", rm.GetString("COUPNUM"), 3, 5, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("COUPPCD", rm.GetString("COUPPCD"), 3, 5, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("DURATION", rm.GetString("DURATION"), 5, 6, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("MDURATION", rm.GetString("MDURATION"), 5, 6, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("DOLLARDE", rm.GetString("DOLLARDE"), 2, 2, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("DOLLARFR", rm.GetString("DOLLARFR"), 2, 2, false, TFmReturnType.flexNumber, "Financial"));
			// The bond functions have high minimum counts because their required arguments include
			// several dates and rates. ODDFPRICE and ODDFYIELD need 8.
			Add(funcsByName, new TCellFunctionData("ACCRINT", rm.GetString("ACCRINT"), 6, 8, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("ACCRINTM", rm.GetString("ACCRINTM"), 4, 5, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("AMORLINC", rm.GetString("AMORLINC"), 6, 7, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("AMORDEGRC", rm.GetString("AMORDEGRC"), 6, 7, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("PRICE", rm.GetString("PRICE"), 6, 7, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("YIELD", rm.GetString("YIELD"), 6, 7, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("PRICEDISC", rm.GetString("PRICEDISC"), 4, 5, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("YIELDDISC", rm.GetString("YIELDDISC"), 4, 5, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("PRICEMAT", rm.GetString("PRICEMAT"), 5, 6, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("YIELDMAT", rm.GetString("YIELDMAT"), 5, 6, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("ODDFPRICE", rm.GetString("ODDFPRICE"), 8, 9, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("ODDFYIELD", rm.GetString("ODDFYIELD"), 8, 9, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("ODDLPRICE", rm.GetString("ODDLPRICE"), 7, 8, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("ODDLYIELD", rm.GetString("ODDLYIELD"), 7, 8, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("RECEIVED", rm.GetString("RECEIVED"), 4, 5, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("INTRATE", rm.GetString("INTRATE"), 4, 5, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("TBILLEQ", rm.GetString("TBILLEQ"), 3, 3, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("TBILLPRICE", rm.GetString("TBILLPRICE"), 3, 3, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("TBILLYIELD", rm.GetString("TBILLYIELD"), 3, 3, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("CUMIPMT", rm.GetString("CUMIPMT"), 6, 6, false, TFmReturnType.flexNumber, "Financial"));
			Add(funcsByName, new TCellFunctionData("CUMPRINC", rm.GetString("CUMPRINC"), 6, 6, false, TFmReturnType.flexNumber, "Financial"));

			//Engineering
			Add(funcsByName, new TCellFunctionData("BIN2OCT", rm.GetString("BIN2OCT"), 1, 2, false, TFmReturnType.flexText, "Engineering"));
			Add(funcsByName, new TCellFunctionData("BIN2DEC", rm.GetString("BIN2DEC"), 1, 1, false, TFmReturnType.flexNumber, "Engineering"));
			Add(funcsByName, new TCellFunctionData("BIN2HEX", rm.GetString("BIN2HEX"), 1, 2, false, TFmReturnType.flexText, "Engineering"));
			Add(funcsByName, new TCellFunctionData("OCT2BIN", rm.GetString("OCT2BIN"), 1, 2, false, TFmReturnType.flexText, "Engineering"));
			Add(funcsByName, new TCellFunctionData("OCT2DEC", rm.GetString("OCT2DEC"), 1, 1, false, TFmReturnType.flexNumber, "Engineering"));
			Add(funcsByName, new TCellFunctionData("OCT2HEX", rm.GetString("OCT2HEX"), 1, 2, false, TFmReturnType.flexText, "Engineering"));
			Add(funcsByName, new TCellFunctionData("DEC2BIN", rm.GetString("DEC2BIN"), 1, 2, false, TFmReturnType.flexText, "Engineering"));
			Add(funcsByName, new TCellFunctionData("DEC2OCT", rm.GetString("DEC2OCT"), 1, 2, false, TFmReturnType.flexText, "Engineering"));
			Add(funcsByName, new TCellFunctionData("DEC2HEX", rm.GetString("DEC2HEX"), 1, 2, false, TFmReturnType.flexText, "Engineering"));
			Add(funcsByName, new TCellFunctionData("HEX2BIN", rm.GetString("HEX2BIN"), 1, 2, false, TFmReturnType.flexText, "Engineering"));
			Add(funcsByName, new TCellFunctionData("HEX2OCT", rm.GetString("HEX2OCT"), 1, 2, false, TFmReturnType.flexText, "Engineering"));
			Add(funcsByName, new TCellFunctionData("HEX2DEC", rm.GetString("HEX2DEC"), 1, 1, false, TFmReturnType.flexNumber, "Engineering"));
			// DELTA and GESTEP compare against a second value that may be left out, so their range
			// is 1 to 2.
			Add(funcsByName, new TCellFunctionData("DELTA", rm.GetString("DELTA"), 1, 2, false, TFmReturnType.flexNumber, "Engineering"));
			Add(funcsByName, new TCellFunctionData("GESTEP", rm.GetString("GESTEP"), 1, 2, false, TFmReturnType.flexNumber, "Engineering"));

			//cube functions. From excel help = Available only if you have installed and enabled the SQL Server 2005 Analysis Services OLAP server
			Add(funcsByName, new TCellFunctionData("CUBEKPIMEMBER", rm.GetString("CUBEKPIMEMBER"), 4, 7, false,
				TFmReturnType.flexText, "Cube", false, TFunctionAvailableInExcel.Since2007));
			Add(funcsByName, new TCellFunctionData("CUBEMEMBER", rm.GetString("CUBEMEMBER"), 3, 6, false,
				TFmReturnType.flexText, "Cube", false, TFunctionAvailableInExcel.Since2007));
			Add(funcsByName, new TCellFunctionData("CUBEMEMBERPROPERTY", rm.GetString("CUBEMEMBERPROPERTY"), 3, 3, false,
				TFmReturnType.flexText, "Cube", false, TFunctionAvailableInExcel.Since2007));
			Add(funcsByName, new TCellFunctionData("CUBERANKEDMEMBER", rm.GetString("CUBERANKEDMEMBER"), 3, 5, false,
				TFmReturnType.flexNumber, "Cube", false, TFunctionAvailableInExcel.Since2007));
			Add(funcsByName, new TCellFunctionData("CUBESET", rm.GetString("CUBESET"), 2, 5, false,
				TFmReturnType.flexText, "Cube", false, TFunctionAvailableInExcel.Since2007));
			Add(funcsByName, new TCellFunctionData("CUBESETCOUNT", rm.GetString("CUBESETCOUNT"), 1, 1, false,
				TFmReturnType.flexNumber, "Cube", false, TFunctionAvailableInExcel.Since2007));
			Add(funcsByName, new TCellFunctionData("CUBEVALUE", rm.GetString("CUBEVALUE"), 2, 255, false,
				TFmReturnType.flexNumber, "Cube", false, TFunctionAvailableInExcel.Since2007));

			// GETPIVOTDATA and SORTBY use 254 rather than 255 as their maximum. Their bounds were
			// not copied from the other variadic entries.
			Add(funcsByName, new TCellFunctionData("GETPIVOTDATA", rm.GetString("GETPIVOTDATA"), 2, 254, false, TFmReturnType.flexValue, "Lookup"));

			// macro and XLL functions
			Add(funcsByName, new TCellFunctionData("CALL", rm.GetString("CALL"), 1, 255, false, TFmReturnType.flexValue, "OtherImported"));

			// SORT, UNIQUE, SEQUENCE and FILTER return arrays and are filed under "Lookup".
			// RANDARRAY below is filed under "Math".
			Add(funcsByName, new TCellFunctionData("SORT", rm.GetString("SORT"), 1, 4, false, TFmReturnType.flexArray, "Lookup"));
			Add(funcsByName, new TCellFunctionData("SORTBY", rm.GetString("SORTBY"), 2, 254, false, TFmReturnType.flexArray, "Lookup"));
			Add(funcsByName, new TCellFunctionData("UNIQUE", rm.GetString("UNIQUE"), 1, 3, false, TFmReturnType.flexArray, "Lookup"));
			// RANDARRAY takes 0 to 5 arguments and is volatile, like the other random functions.
			Add(funcsByName, new TCellFunctionData("RANDARRAY", rm.GetString("RANDARRAY"), 0, 5, true, TFmReturnType.flexReference, "Math"));
			Add(funcsByName, new TCellFunctionData("SEQUENCE", rm.GetString("SEQUENCE"), 1, 4, false, TFmReturnType.flexArray, "Lookup"));
			Add(funcsByName, new TCellFunctionData("FILTER", rm.GetString("FILTER"), 2, 3, false, TFmReturnType.flexArray, "Lookup"));
			// The LAMBDA helper functions are filed under "Logical". REDUCE returns the general
			// value type, while the others use the reference type.
			Add(funcsByName, new TCellFunctionData("LAMBDA", rm.GetString("LAMBDA"), 1, 255, false, TFmReturnType.flexReference, "Logical"));
			// BYROW and BYCOL take exactly 2 arguments, and MAKEARRAY takes exactly 3.
			Add(funcsByName, new TCellFunctionData("BYROW", rm.GetString("BYROW"), 2, 2, false, TFmReturnType.flexReference, "Logical"));
			Add(funcsByName, new TCellFunctionData("BYCOL", rm.GetString("BYCOL"), 2, 2, false, TFmReturnType.flexReference, "Logical"));
			Add(funcsByName, new TCellFunctionData("MAP", rm.GetString("MAP"), 2, 255, false, TFmReturnType.flexReference, "Logical"));
			Add(funcsByName, new TCellFunctionData("MAKEARRAY", rm.GetString("MAKEARRAY"), 3, 3, false, TFmReturnType.flexReference, "Logical"));
			// SCAN and REDUCE take 2 or 3 arguments.
			Add(funcsByName, new TCellFunctionData("SCAN", rm.GetString("SCAN"), 2, 3, false, TFmReturnType.flexReference, "Logical"));
			Add(funcsByName, new TCellFunctionData("REDUCE", rm.GetString("REDUCE"), 2, 3, false, TFmReturnType.flexValue, "Logical"));

			// The returned dictionary holds only the functions added above. Callers get the fully
			// populated table, never a partly filled one, because it is returned only after every
			// Add call has run.
			return funcsByName;

		}
	}
}
