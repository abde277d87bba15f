/*
 * Five implicit kinds from 0 to 4; Empty is 0 and so is the default.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	enum TEscherSubRecordValueType
	{
		Empty,
		Number,
		BSE,
		ComplexData,
		EmptyBlip,
	}
}
