using System;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// None, plus single-bit masks from 0x01 to 0x10; test each one with a bitwise and.
	/// </summary>
	[Flags]
	enum TRowRecordBoolFlags
	{
		None = 0,
		ThickTop = 0x01,
		ThickBottom = 0x02,
		Phonetic =0x04,
		MarkForAutofit = 0x08,

		HasMergedCell = 0x10,
	}
}
