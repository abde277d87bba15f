/*
 * Writes a record with id 4097 whose two-byte body is the caller's unit value, truncated to 16
 * bits.
 */
namespace FlexCel.XlsAdapter
{
    internal class TUnitsRecord : TWordRecord
    {
        public TUnitsRecord()
        {
        }

        internal static void SaveRecord(IDataStream DataStream, int aUnit)
        {
            DataStream.WriteHeader((ushort)4097, 2);
            DataStream.Write16((ushort)aUnit);
        }
    }
}
