using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Single-bit masks from 0x01 to 0x10; test each one with a bitwise and.
	/// </summary>
	[Flags]
	enum TRowRecordBoolFlags
	{
		ThickTopMask = 0x01,
		ThickBottomMask = 0x02,
		PhoneticMask =0x04,
		MarkForAutofitMask = 0x08,

		HasMergedCellMask = 0x10,
	}
}
