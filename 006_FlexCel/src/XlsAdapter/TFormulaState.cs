/*
 * Bit flags from 0x01 to 0x08 with no zero member, so "no flags set" is an unnamed 0.
 */
using System;
namespace FlexCel.XlsAdapter
{
	[Flags]
	enum TFormulaState
	{
		HasSubtotal = 0x01,
		HasAggregate = 0x02,
		bx= 0x04,
		Circular = 0x08,
	}


}
