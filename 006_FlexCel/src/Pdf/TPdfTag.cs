/*
 * Writes the marked-content operators that bracket tagged content in a page content stream.
 * TagContentBegin writes the tag name, an inline property dictionary and the begin operator, and
 * each begin needs a matching TagContentEnd.
 */
using System.Globalization;
using FlexCel.Core;

namespace FlexCel.Pdf
{
	internal static class TPdfTag
	{
		internal static void TagContentBegin(TPdfStream DataStream, string tag, int mcid, string atts)
		{
			TPdfBaseRecord.Write(DataStream, "/" + tag);
            // The property dictionary is always written; it is empty when there is no MCID or attributes.
            TDictionaryRecord.BeginDictionary(DataStream);
            // A negative mcid means no MCID entry is written.
            if (mcid >= 0)
            {
                TPdfBaseRecord.Write(DataStream, TPdfTokens.GetString(TPdfToken.MCId));
                TPdfBaseRecord.Write(DataStream, " ");
                TPdfBaseRecord.Write(DataStream, mcid.ToString(CultureInfo.InvariantCulture));
            }

            // The attribute text is written as given, so it must already be valid dictionary
            // content.
            if (!string.IsNullOrEmpty(atts))
            {
                TPdfBaseRecord.Write(DataStream, atts);
            }

            TDictionaryRecord.EndDictionary(DataStream);

            TPdfBaseRecord.WriteLine(DataStream, TPdfTokens.GetString(TPdfToken.BeginMarkedContentDict));
		}

		internal static void TagContentEnd(TPdfStream DataStream)
		{
			TPdfBaseRecord.WriteLine(DataStream, TPdfTokens.GetString(TPdfToken.EndMarkedContent));
		}
	}
}
