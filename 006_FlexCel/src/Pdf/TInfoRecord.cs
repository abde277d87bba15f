/*
 * Writes the PDF document information dictionary as a new indirect object. SaveToStream takes an
 * object number from the cross-reference section, writes the object header and opens a dictionary.
 * It then adds the title, author, subject, keywords and creator of p, plus a producer string, as
 * Unicode entries, each followed by a line break. A date entry built from ModDate comes last,
 * before the dictionary and the object are closed. GetProducer builds the producer text from a
 * token string followed by the FlexCel assembly version.
 */
using System;
using A = FlexCel.Pdf.PdfAsm.A;
using M = FlexCel.Pdf.PdfAsm.M;

namespace FlexCel.Pdf
{
	/// <summary>
	/// Summary description for InfoRecord.
	/// </summary>
	internal class TInfoRecord: TDictionaryRecord
	{
		/// <summary>
		/// Holds the object number allocated by the most recent SaveToStream call.
		/// </summary>
		internal int InfoId;
		public TInfoRecord()
		{
		}

		internal void SaveToStream(TPdfStream DataStream, TXRefSection XRef, TPdfProperties p, DateTime ModDate)
		{
			InfoId = XRef.GetNewObject();
            TIndirectRecord.SaveHeader(XRef, DataStream, InfoId);

			TDictionaryRecord.BeginDictionary(DataStream);
			// Each text entry is written only when its empty check, as 1 or 0, equals the value
			// A.BPB.T returns for that entry.
			if ((string.IsNullOrEmpty(p.Title) ? 1 : 0) == A.BPB.T(248380))
			{
				TDictionaryRecord.SaveUnicodeKey(DataStream, (TPdfToken)A.BPB.T(248384), p.Title);
				TPdfBaseRecord.WriteLine(DataStream, A.JPB.T(17872)); // force new line
			}

			if ((string.IsNullOrEmpty(p.Author) ? 1 : 0) == A.BPB.T(248388))
			{
				TDictionaryRecord.SaveUnicodeKey(DataStream, (TPdfToken)A.BPB.T(248392), p.Author);
                TPdfBaseRecord.WriteLine(DataStream, A.JPB.T(17900)); // force new line
			}

			if ((string.IsNullOrEmpty(p.Subject) ? 1 : 0) == A.BPB.T(248396))
			{
				TDictionaryRecord.SaveUnicodeKey(DataStream, (TPdfToken)A.BPB.T(248400), p.Subject);
                TPdfBaseRecord.WriteLine(DataStream, A.JPB.T(17928)); // force new line
			}

			if ((string.IsNullOrEmpty(p.Keywords) ? 1 : 0) == A.BPB.T(248404))
			{
				TDictionaryRecord.SaveUnicodeKey(DataStream, (TPdfToken)A.BPB.T(248408), p.Keywords);
                TPdfBaseRecord.WriteLine(DataStream, A.JPB.T(17956)); // force new line
			}

			if ((string.IsNullOrEmpty(p.Creator) ? 1 : 0) == A.BPB.T(248412))
			{
				TDictionaryRecord.SaveUnicodeKey(DataStream, (TPdfToken)A.BPB.T(248416), p.Creator);
                TPdfBaseRecord.WriteLine(DataStream, A.JPB.T(17984)); // force new line
			}

			string Producer = GetProducer();
			if ((string.IsNullOrEmpty(Producer) ? 1 : 0) == A.BPB.T(248420))
			{
				TDictionaryRecord.SaveUnicodeKey(DataStream, (TPdfToken)A.BPB.T(248424), Producer);
                TPdfBaseRecord.WriteLine(DataStream, A.JPB.T(18012)); // force new line
			}

			// The date entry is written on every call, after all text entries.
			TDictionaryRecord.SaveKey(DataStream, (TPdfToken)A.BPB.T(248428), TDateRecord.GetDate(ModDate));
			TDictionaryRecord.EndDictionary(DataStream);
            TIndirectRecord.SaveTrailer(DataStream);
		}

        public static string GetProducer()
        {
            string Producer = TPdfTokens.GetString((TPdfToken)A.BPB.T(248432));
            Producer += FlexCel.Core.AssemblyHelper.GetFlexCelAssembly().GetName().Version.ToString();
            return Producer;
        }
	}
}
