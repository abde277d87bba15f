using System.Text;
using System.Globalization;
using FlexCel.Core;

namespace FlexCel.Pdf
{
	#region TIndirectRecord

	/// <summary>
	/// Contains information about an indirect record (and insert it into the XRefTable.)
	/// </summary>
	internal static class TIndirectRecord
	{
        /// <summary>
        /// This method saves a new record to the Cross Reference table. You only need to call it right before
        /// writing an object in DataStream.
        /// </summary>
        public static void SaveHeader(TXRefSection XRef, TPdfStream DataStream, int Id)
        {
            // Objects inside an object stream have no "obj" header. The cross-reference table
            // records the containing stream id and the index within it instead of a byte offset.
            if (DataStream.IsObjStream)
            {
                DataStream.AddEntry(XRef, Id);
                XRef.SetObjectObjStream(Id, DataStream.ObjStreamId(XRef), DataStream.ObjStreamIndex);
            }
            else
            {
                // The offset is taken before the header is written, so it points at the first byte
                // of "n 0 obj".
                XRef.SetObjectOffset(Id, DataStream);
                TPdfBaseRecord.WriteLine(DataStream, string.Format(CultureInfo.InvariantCulture, TPdfTokens.GetString(TPdfToken.IdObjOp), Id));
            }
        }

		/// <summary>
		/// This method saves a new record to the Cross Reference table. You only need to call it right
		/// after writing an object.
		/// Call SaveHeader right before writing the first byte of an indirect object and call SaveTrailer
		/// once you finish.
		/// </summary>
		public static void SaveTrailer(TPdfStream DataStream)
		{
			// Only top-level objects get "endobj". Object-stream entries are left open to match
			// SaveHeader.
			if (DataStream.IsObjStream == false)
			{
				TPdfBaseRecord.WriteLine(DataStream, TPdfTokens.GetString(TPdfToken.EndIdObjOp));
			}
		}

        /// <summary>
        /// Writes the reference followed by a line break. GetCallObj returns the same text without
        /// writing it.
        /// </summary>
        public static void CallObj(TPdfStream DataStream, int Id)
        {
            TPdfBaseRecord.WriteLine(DataStream, string.Format(CultureInfo.InvariantCulture, TPdfTokens.GetString(TPdfToken.CallIdOp), Id));
        }

        public static string GetCallObj(int Id)
        {
            return string.Format(CultureInfo.InvariantCulture, TPdfTokens.GetString(TPdfToken.CallIdOp), Id);
        }
    }

	#endregion
}
