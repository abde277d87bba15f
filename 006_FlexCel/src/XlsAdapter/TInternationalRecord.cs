/*
 * Writes a fixed record: a header with a two-byte length, then the constant 16-bit value 0x625.
 */
namespace FlexCel.XlsAdapter
{
	internal class TInternationalRecord: TWordRecord 
	{
		public TInternationalRecord()
		{
		}

        internal static void SaveRecord(IDataStream DataStream)
        {
            DataStream.WriteHeader((ushort)XlsConst.InterfaceHdr, sizeof(ushort));
            DataStream.Write16((ushort)0x625);
        }
	}
}
