/*
 * Holds a string record as an array of raw byte blocks, each with its record id at ID_POS, its
 * length at LEN_POS and its payload from RECORD_DATA_POS. One constructor copies an existing
 * record and its chain of Continue records. The other encodes a string and splits it into a String
 * block followed by as many Continue blocks as needed. SaveToStream writes each block's header and
 * payload in order, and Length totals the block sizes, headers included.
 */
using System;
using System.Diagnostics;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal partial class TStringRecordData
	{
		private readonly byte[][] Values;

		internal TStringRecordData(TStringRecord aValue)
		{
			TxBaseRecord R = aValue;
			int RecordCount = 0;
			// Two passes over the chain: the first counts records to size the array, the second
			// copies each one through FillData.
			while (R != null)
			{
				RecordCount++;
				R = R.ContinueRec;
			}
			Values = new byte[RecordCount][];
			R = aValue;
			int j = 0;
			while (R != null)
			{
				Values[j] = FillData(R.Id, R.Data);
				j++;
				R = R.ContinueRec;
			}
		}

		internal TStringRecordData(string aValue)
		{
			TExcelString xs = new TExcelString(TStrLenLength.sl16, aValue, null, true);
			// The string is encoded after RECORD_DATA_POS free bytes, so a single-record string
			// can use this buffer as its block.
			byte[] data = new byte[xs.TotalSize() + RECORD_DATA_POS];
			xs.CopyToPtr(data, RECORD_DATA_POS);
			int id_start = 0;
			int recordCount = 0;
			// Counts records using the same steps as the loop below: ShortMaxSize for the first record,
			// then ShortMaxSize less the header and one repeated flag byte for each Continue record.
			// The assert at the end checks both counts agree.
			while (id_start < data.Length)
			{
				id_start += recordCount == 0 ? ShortMaxSize : ShortMaxSize - RECORD_DATA_POS - 1;
				recordCount++;
			}
			Values = new byte[recordCount][];

			if (recordCount == 1)
			{
				// A single record reuses the encoded buffer and only fills in its id and length.
				Values[0] = data;
				BitOps.SetWord(Values[0], ID_POS, (int)IDs.String);
				BitOps.SetWord(Values[0], LEN_POS, Values[0].Length - RECORD_DATA_POS);
			}
			else
			{
				// The first block is a full ShortMaxSize bytes, header included, holding the start
				// of the encoded string.
				Values[0] = new byte[ShortMaxSize];
				BitOps.SetWord(Values[0], ID_POS, (int)IDs.String);
				BitOps.SetWord(Values[0], LEN_POS, Values[0].Length - RECORD_DATA_POS);
				Array.Copy(data, RECORD_DATA_POS, Values[0], RECORD_DATA_POS, ShortMaxSize - RECORD_DATA_POS);
				
				id_start = ShortMaxSize;
				int j = 1;
				while (id_start < data.Length)
				{
					// Each Continue block holds at most ShortMaxSize bytes: header, then the
					// repeated flag byte, then the next slice of the encoded string.
					Values[j] = new byte[Math.Min(ShortMaxSize, data.Length - id_start + RECORD_DATA_POS + 1)]; //1 for the repeated flag
					BitOps.SetWord(Values[j], ID_POS, (int)IDs.Continue);
					BitOps.SetWord(Values[j], LEN_POS, Values[j].Length - RECORD_DATA_POS);
					// Copies the byte after the 16-bit character count, so each Continue block
					// starts with the string's flag byte again.
					Values[j][RECORD_DATA_POS] = data[RECORD_DATA_POS + 2]; //Repeated flag.
					Array.Copy(data, id_start, Values[j], (int)RECORD_DATA_POS + 1, Values[j].Length - RECORD_DATA_POS - 1);
					// Each Continue block consumes ShortMaxSize - RECORD_DATA_POS - 1 source
					// bytes, because the header and the repeated flag take up the rest.
					id_start += ShortMaxSize - RECORD_DATA_POS - 1;
					j++;
				}
				Debug.Assert(j == recordCount);
			}
		}

		/// <summary>
		/// Builds a block by putting the id and payload length in front of a copy of the record
		/// data.
		/// </summary>
		private static byte[] FillData(int Id, byte[] aValue)
		{
			byte[] res = new byte[aValue.Length + RECORD_DATA_POS];
			BitOps.SetWord(res, ID_POS, Id);
			BitOps.SetWord(res, LEN_POS, res.Length - RECORD_DATA_POS);
			Array.Copy(aValue, 0, res, RECORD_DATA_POS, aValue.Length);
			return res;
		}

		internal void SaveToStream(IDataStream Workbook)
		{
			foreach (var data in Values)
			{
				// The id and length are rebuilt little-endian from the two bytes stored at ID_POS
				// and LEN_POS.
				Workbook.WriteHeader((ushort)(data[ID_POS] + (data[ID_POS + 1] << 8)), (ushort)(data[LEN_POS] + (data[LEN_POS + 1] << 8)));
				Workbook.Write(data, RECORD_DATA_POS, data.Length - RECORD_DATA_POS);
			}
		}

		internal void SaveToPxl(TPxlStream PxlStream)
		{
			// Only a string that fits in one record is written to Pxl; otherwise nothing at all is
			// written.
			if (Values.Length != 1) return;

			PxlStream.WriteByte((byte)IDs.SST);
			byte[] data = Values[0];
			string t;
			long FullSize;
			StrOps.GetSimpleString(true, data, 12, true, 255, out t, out FullSize);
			PxlStream.WriteString16(t);

		}

		/// <summary>
		/// Number of bytes needed to store this structure.
		/// </summary>
		internal int Length
		{
			// Sums the full blocks, so each header's bytes are counted along with the payloads.
			get
			{
				int size = 0;
				foreach (var data in Values)
				{
					size += data.Length;
				}

				return size;
			}
		}
	}
}
