/*
 * Writes the standard column width as a record with a two-byte payload, cast to 16 bits without
 * clamping.
 */
namespace FlexCel.XlsAdapter
{
	internal class TStandardWidthRecord: TWordRecord
	{
		public TStandardWidthRecord()
		{
		}

		internal static void SaveRecord(IDataStream DataStream, int StdWidth)
		{
			DataStream.WriteHeader((ushort)IDs.StandardWidth, 2);
			DataStream.Write16((ushort)StdWidth);
		}

	}
}
