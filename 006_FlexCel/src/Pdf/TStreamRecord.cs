using System.Text;
using FlexCel.Core;
using System.IO;

namespace FlexCel.Pdf
{
	#region TStreamRecord

	/// <summary>
	/// Implements a PDFStream Record.
	/// </summary>
	internal static class TStreamRecord
	{
		/// <summary>
		/// Starts saving a stream
		/// </summary>
		/// <param name="DataStream">Stream to save the data.</param>
		/// <param name="LengthId">Id of the indirect Length object in the stream.</param>
		/// <param name="Compress">If true, the stream will use the FlateDecode filter.</param>
		public static void BeginSave(TPdfStream DataStream, int LengthId, bool Compress)
		{
			BeginSave(DataStream, LengthId, Compress, null, null);
		}


		/// <summary>
		/// Starts saving a stream
		/// </summary>
		/// <param name="DataStream">Stream to save the data.</param>
		/// <param name="LengthId">Id of the indirect Length object in the stream.</param>
		/// <param name="Compress">If true, the stream will use the FlateDecode filter.</param>
		/// <param name="ExtraTokens">Additional tokens to write in the stream.</param>
		/// <param name="ExtraValues">Values for the additional tokens.</param>
		public static void BeginSave(TPdfStream DataStream, int LengthId, bool Compress, TPdfToken[] ExtraTokens, string[] ExtraValues)
		{
			BeginSave(DataStream, LengthId, Compress, ExtraTokens, ExtraValues, null);
		}

        /// <summary>
        /// Starts saving a stream
        /// </summary>
        /// <param name="DataStream">Stream to save the data.</param>
        /// <param name="LengthId">Id of the indirect Length object in the stream.</param>
        /// <param name="Compress">If true, the stream will use the FlateDecode filter.</param>
        /// <param name="ExtraTokens">Additional tokens to write in the stream.</param>
        /// <param name="ExtraValues">Values for the additional tokens.</param>
        /// <param name="KeyIsString">True if the key is a string, False if the key is a token.</param>
        public static void BeginSave(TPdfStream DataStream, int LengthId, bool Compress, TPdfToken[] ExtraTokens, string[] ExtraValues, bool[] KeyIsString)
        {
            //<< /Length 
            TDictionaryRecord.BeginDictionary(DataStream);
            // Length is written as an indirect reference, because the stream size is not known
            // until the data has been written.
            TPdfBaseRecord.Write(DataStream, TPdfTokens.GetString(TPdfToken.LengthKey) + " ");
            TIndirectRecord.CallObj(DataStream, LengthId);

            if (ExtraTokens != null)
            {
                for (int i = 0; i < ExtraTokens.Length; i++)
                {
                    // When KeyIsString is true the value is written raw through SaveKey, otherwise
                    // it is written as a Unicode string. ExtraValues and KeyIsString must have at
                    // least as many entries as ExtraTokens.
                    if (KeyIsString != null && KeyIsString[i])
                        TDictionaryRecord.SaveKey(DataStream, ExtraTokens[i], ExtraValues[i]); 
                    else
                        TDictionaryRecord.SaveUnicodeKey(DataStream, ExtraTokens[i], ExtraValues[i]);
                }
            }


            //  /Filter /FlateDecode
            if (Compress) SetFlateDecode(DataStream);
    		// The dictionary must be closed before the stream keyword. The filter key has to go
    		// inside it, which is why SetFlateDecode comes first.
    		TDictionaryRecord.EndDictionary(DataStream); // >>
    		BeginSave(DataStream);
        }




		
		/// <summary>
		/// Sets the FlateDecode Filter for ObjectStreams.
		/// </summary>
		public static void SetFlateDecode(TPdfStream DataStream)
		{
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.FilterKey, TPdfToken.FlateDecodeFilterKey); // /Filter /FlateDecode
		}

		/// <summary>
		/// Begins an actual stream once the dictionary is correctly filled.
		/// </summary>
		public static void BeginSave(TPdfStream DataStream)
		{
			TPdfBaseRecord.WriteLine(DataStream, TPdfTokens.GetString(TPdfToken.BeginStream));
		}

		/// <summary>
		/// Finish Saving a Stream.
		/// </summary>
		public static void EndSave(TPdfStream DataStream)
		{
			// Writes a newline before "endstream" so the end-of-line marker is separated from the
			// stream data.
			TPdfBaseRecord.Write(DataStream, TPdfTokens.NewLine); //If we close a stream with "endstream", a \r\n is left and is assigned to the stream. We need to correct this.
			TPdfBaseRecord.WriteLine(DataStream, TPdfTokens.GetString(TPdfToken.EndStream));
		}
	}

	#endregion

}
