/*
 * Bit flags, combined with OR and tested with AND. None is 0, and the bits 0x02 and 0x20 to 0x80
 * have no member.
 */
using System;
namespace FlexCel.XlsAdapter
{
	[Flags]
	enum TBookBoolOption
	{
		None = 0,
		NoSaveExtValues = 1,
		HasEnvelope = 4,
		EnvelopeVisible = 8,
		EnvelopeInitDone = 0x10,
		HideBorderUnselLists = 0x100
	}
}
