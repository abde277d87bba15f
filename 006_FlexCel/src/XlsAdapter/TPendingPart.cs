/*
 * Holds one pending package part as its URI, content type and raw bytes, set together by the
 * constructor.
 */
namespace FlexCel.XlsAdapter
{
    internal struct TPendingPart
    {
        public string PartUri;
        public string ContentType;
        public byte[] Data;

        public TPendingPart(string aPartUri, string aContentType, byte[] aData)
            : this()
        {
            PartUri = aPartUri;
            ContentType = aContentType;
            Data = aData;
        }
    }
}
