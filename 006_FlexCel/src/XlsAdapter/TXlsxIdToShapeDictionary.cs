/*
 * Maps integer ids to Escher container records, adding nothing to Dictionary.
 */
using System.Collections.Generic;
using FlexCel.Render;

namespace FlexCel.XlsAdapter 
{
	internal	class TXlsxIdToShapeDictionary: Dictionary<int, TEscherContainerRecord>
	{
	}
}
