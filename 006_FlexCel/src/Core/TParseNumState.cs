/*
 * Holds the flags and counters used while scanning a number character by character. Create gives
 * the starting state, with FirstChar true and every other field false or zero, which
 * default(TParseNumState) would not give.
 */
using System;
using FlexCel.Core;
using FlexCel.Formats;
using FlexCel.Render;
using System.Collections.Generic;
using ExcelRefTuple = System.Tuple<FlexCel.Core.TRelAbsCellAddress, FlexCel.Core.TRelAbsCellAddress>;
using ExcelRefTupleList = System.Collections.Generic.List<System.Tuple<FlexCel.Core.TRelAbsCellAddress, FlexCel.Core.TRelAbsCellAddress>>;

namespace FlexCel.Core
{
	internal struct TParseNumState
	{
		internal bool NumValid;
		internal bool LastNumValid;
		internal bool LastExp;
		internal bool FirstChar;
		internal int ExpCount;
		internal int DotCount;

		internal static TParseNumState Create()
		{
			return new TParseNumState() { NumValid = false, LastNumValid = false, LastExp = false, FirstChar = true, ExpCount = 0, DotCount = 0 };
		}
	}
}
