/*
 * Buffers the bodies of several PDF objects in memory and later writes them out as one object
 * stream. Callers call AddEntry with an object id before writing that object's bytes through
 * Write, so each entry records the offset where its data starts. Flush builds a header of "id
 * offset " pairs and deflates header and body together when compression is on. It then writes the
 * stream object under ObjId with its Type, Length, N and First keys. Flush writes nothing when no
 * entries were added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FlexCel.Core;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace FlexCel.Pdf
{
	internal class TObjStream: IDisposable
	{
		public int ObjId;
		readonly MemoryStream CachedData = new MemoryStream();
		readonly List<TObjStreamEntry> Entries = new List<TObjStreamEntry>();
		readonly bool Compress;
		/// <summary>
		/// Counts every byte passed to Write, so entry offsets point into CachedData and not into
		/// the final file.
		/// </summary>
		long UncompressedPosition = 0;
		
		public TObjStream(bool aCompress)
		{
			this.ObjId = -1;
			Compress = aCompress;
		}

		public void AddEntry(int Id)
		{
			Entries.Add(new TObjStreamEntry(Id, UncompressedPosition));
		}

		public void Write(byte[] Data, int offs, int count)
		{
			CachedData.Write(Data, offs, count);
			UncompressedPosition += count;
		}

		/// <summary>
		/// ObjId starts at -1 and names the written object, so it must be set before Flush.
		/// </summary>
		public void Flush(TPdfStream DataStream, TXRefSection XRef)
		{
			if (Entries.Count == 0) return;
			int first;
			byte[] headerData = GetHeaderData(out first);
			byte[] data1, data2;
			GetStreamData(headerData, out data1, out data2);
            TIndirectRecord.SaveHeader(XRef, DataStream, ObjId);
			TDictionaryRecord.BeginDictionary(DataStream);
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.Type, TPdfToken.ObjStm);
			// Length is the byte count actually written, which is the deflated size when
			// compressing.
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.Length, data1.Length + data2.Length);
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.N, Entries.Count);
			// First is the header's byte length, which is where the first object's data begins.
			TDictionaryRecord.SaveKey(DataStream, TPdfToken.First, first);
			if (Compress) TStreamRecord.SetFlateDecode(DataStream);
			TDictionaryRecord.EndDictionary(DataStream);
			TStreamRecord.BeginSave(DataStream);
			DataStream.Write(data1);
			if (data2.Length > 0)DataStream.Write(data2);
            TStreamRecord.EndSave(DataStream);
            TIndirectRecord.SaveTrailer(DataStream);

		}

		private byte[] GetHeaderData(out int First)
		{
			First = 0;
			using (var hData = new MemoryStream())
			{
				for (int i = 0; i < Entries.Count; i++)
				{
					// Offsets are measured from the first entry, so entries 5 and 6 at offsets 0
					// and 120 give the header "5 0 6 120 ".
					byte[] eData = TPdfBaseRecord.Coder.GetBytes(Entries[i].Id.ToString(CultureInfo.InvariantCulture) + " " + (Entries[i].Offset-Entries[0].Offset).ToString(CultureInfo.InvariantCulture) + " ");
					First += eData.Length;
					hData.Write(eData, 0, eData.Length);
				}

				return hData.ToArray();
			}
		}


		private void GetStreamData(byte[] HeaderData, out byte[] Data1, out byte[] Data2)
		{
			// Compressed output puts header and body in one deflate stream in Data1 and leaves
			// Data2 empty, while uncompressed output keeps them separate and Flush writes them one
			// after the other.
			if (Compress)
			{
				using (var compressor = new TCompressor())
				{
					using (var temp = new MemoryStream())
					{

						compressor.BeginDeflate();
						compressor.IncDeflate(HeaderData, 0, temp);
						compressor.IncDeflate(CachedData.ToArray(), 0, temp);
						compressor.EndDeflate(temp);
						Data1 = temp.ToArray();
                        Data2 = new byte[0];
                    }
				}
			}
			else
			{
				Data1 = HeaderData;
				Data2 = CachedData.ToArray();
			}
		}

		public int Count {get {return Entries.Count;}}

        public void Dispose()
        {
        	if (CachedData != null) CachedData.Dispose();
        	GC.SuppressFinalize(this);
        }
	}
}
