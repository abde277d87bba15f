/*
 * Wraps an Escher data record with no behaviour of its own beyond the base constructor.
 */
namespace FlexCel.XlsAdapter
{
	#region TEscherRecordGroups
	internal	class TEscherRecordGroups: TEscherDataRecord
	{
		public TEscherRecordGroups(TEscherRecordHeader aEscherHeader, TEscherDwgGroupCache aDwgGroupCache, TEscherDwgCache aDwgCache, TEscherContainerRecord aParent)
			:base(aEscherHeader, aDwgGroupCache, aDwgCache, aParent)
		{
		}
	}
	#endregion
}
