/*
 * Writes the fixed record id 427 with a zero two-byte body, and StandardSize's 6 is that header
 * plus body. The constructor ignores its arguments.
 */
namespace FlexCel.XlsAdapter
{
    internal class TUserSViewEndRecord : TNotStorableRecord
    {
        internal TUserSViewEndRecord(int aId, byte[] aData)
        {
        }

        internal static void SaveRecord(IDataStream DataStream)
        {
            DataStream.WriteHeader((ushort)427, 2);
            DataStream.Write16(0);
        }

        internal static int StandardSize()
        {
            return 6;
        }
    }
}
