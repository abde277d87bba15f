using System.Collections.Generic;
using System.Text;
using FlexCel.Core;

namespace FlexCel.Pdf
{
	#region TDictionaryRecord

	/// <summary>
	/// Implements a PDF Dictionary
	/// </summary>
	internal class TDictionaryRecord: TPdfBaseRecord
	{
		/// <summary>
		/// Creates a new instance of TDictionaryRecord
		/// </summary>
		public TDictionaryRecord() {}

		public static void BeginDictionary(TPdfStream DataStream)
		{
			Write(DataStream, TPdfTokens.GetString(TPdfToken.BeginDictionary));
		}

		public static void EndDictionary(TPdfStream DataStream)
		{
			WriteLine(DataStream, TPdfTokens.GetString(TPdfToken.EndDictionary));
		}

		/// <summary>
		/// Key and value are separated by one space. Value is written as given, with no escaping.
		/// </summary>
		public static void SaveKey(TPdfStream DataStream, TPdfToken Tk, string Value)
		{
            Write(DataStream, TPdfTokens.GetString(Tk) + " " + Value);
		}

        /// <summary>
        /// The key is written directly before the string start, with no space.
        /// </summary>
        public static void SaveUnicodeKey(TPdfStream DataStream, TPdfToken Tk, string Value)
        {
            Write(DataStream, TPdfTokens.GetString(Tk) + TPdfTokens.GetString(TPdfToken.StringStart));
            UnicodeWrite(DataStream, Value);
            Write(DataStream, TPdfTokens.GetString(TPdfToken.StringEnd));
        }

		public static void SaveKey(TPdfStream DataStream, TPdfToken Tk, int Value)
		{
			SaveKey(DataStream, Tk, PdfConv.LongToString(Value));
		}

		internal static void SaveKey(TPdfStream DataStream, TPdfToken TKey, TPdfToken TVal)
		{
			string sKey = TPdfTokens.GetString(TKey);
			string sVal = TPdfTokens.GetString(TVal);

			
			// A value token not starting with '/' is not a name, so a space is needed to keep it from
			// merging into the key name.
			if (sVal[0] != '/') sKey += " ";
			
			Write(DataStream, sKey + sVal);

		}

	}

	#endregion

}
