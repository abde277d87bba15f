using A = FlexCel.Pdf.PdfAsm.A;
using M = FlexCel.Pdf.PdfAsm.M;

namespace FlexCel.Pdf
{
	/// <summary>
	/// Summary description for PermsRecord.
	/// </summary>
	internal class TPermsRecord: TDictionaryRecord
	{
		public TPermsRecord()
		{
		}
		
		internal void SaveToStream(TPdfStream DataStream, TXRefSection XRef, int MDPId)
		{
            // GetId must run before the MDPId check so the object number is reserved at the point
            // the cross-reference section expects it.
            if (GetId(DataStream, XRef, MDPId) < A.BPB.T(248440)) return;
            
            if (MDPId < A.BPB.T(248444)) return; //should never happen.

            TIndirectRecord.SaveHeader(XRef, DataStream, PermsId);
			TDictionaryRecord.BeginDictionary(DataStream);
			
			//If UR is set, this key should be omitted.
			TDictionaryRecord.SaveKey(DataStream, (TPdfToken)A.BPB.T(248448), TIndirectRecord.GetCallObj(MDPId));
			
			TDictionaryRecord.EndDictionary(DataStream);
            TIndirectRecord.SaveTrailer(DataStream);
        }

        private int PermsId=A.BPB.T(248464);

        /// <summary>
        /// The id is created lazily and only once; later calls return the same PermsId, so header
        /// and references agree.
        /// </summary>
        internal int GetId(TPdfStream DataStream, TXRefSection XRef, int MDPId)
        {
            if (MDPId < A.BPB.T(248452)) return A.BPB.T(248456); //should not happen anyway.
            //we need to delay the creation of the id, so the Xref grabs the exact amount of free objects. (see note in Perms Catalog section 7.6.3.3)
            if (PermsId < A.BPB.T(248460)) PermsId = XRef.GetNewObject();
            return PermsId;
        }
    }
}
