/*
 * Base for form fields written into a PDF as indirect dictionary objects. GetId takes an object
 * number from the cross-reference section once and caches it. BeginSaveToStream, then the
 * subclass's entries, then EndSaveToStream write the object under that number.
 */
#region Using Directives
#endregion

namespace FlexCel.Pdf
{
	internal abstract class TAcroField: TDictionaryRecord
	{
		internal abstract void SaveToStream(TPdfStream DataStream, TXRefSection XRef, TPageInfo ParentPage);

        private int FId = -1;
        internal TAcroField()
		{
		}

        internal virtual int GetId(TPdfStream DataStream, TXRefSection XRef, bool OnlySignatures)
		{
            // Signature-only queries get -1 and reserve no object number.
            if (OnlySignatures) return -1; 
            if (FId < 0) FId = XRef.GetNewObject();
            return FId;
		}

        protected void BeginSaveToStream(TPdfStream DataStream, TXRefSection XRef)
		{
            TIndirectRecord.SaveHeader(XRef, DataStream, FId);
			TDictionaryRecord.BeginDictionary(DataStream);
		}

		protected static void EndSaveToStream(TPdfStream DataStream, TXRefSection XRef)
		{
			TDictionaryRecord.EndDictionary(DataStream);
			TIndirectRecord.SaveTrailer(DataStream);
		}

		internal virtual void FinishSign(TPdfStream DataStream)
		{
		}
	}
}
