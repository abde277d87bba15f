using System.Globalization;
using FlexCel.Core;

namespace FlexCel.Pdf
{
	internal static class TPdfTag
	{
		internal static void TagContentBegin(TPdfStream DataStream, string tag, int mcid, string atts)
		{
			TPdfBaseRecord.Write(DataStream, "/" + tag);
            // The property dictionary is written only when there is an MCID or attributes,
            // otherwise only the tag name comes before the operator.
            if (mcid >= 0 || !string.IsNullOrEmpty(atts)) TDictionaryRecord.BeginDictionary(DataStream);
            if (mcid >= 0)
            {
                TPdfBaseRecord.Write(DataStream, TPdfTokens.GetString(TPdfToken.MCId));
                TPdfBaseRecord.Write(DataStream, " ");
                TPdfBaseRecord.Write(DataStream, mcid.ToString(CultureInfo.InvariantCulture));
            }

            if (!string.IsNullOrEmpty(atts))
            {
                TPdfBaseRecord.Write(DataStream, atts);
            }

            if (mcid >= 0 || !string.IsNullOrEmpty(atts)) TDictionaryRecord.EndDictionary(DataStream);

            TPdfBaseRecord.WriteLine(DataStream, TPdfTokens.GetString(TPdfToken.BeginMarkedContentDict));
		}

		internal static void TagContentEnd(TPdfStream DataStream)
		{
			TPdfBaseRecord.WriteLine(DataStream, TPdfTokens.GetString(TPdfToken.EndMarkedContent));
		}
	}
}
