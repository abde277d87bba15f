using System;


using System.IO.Compression;

using A=FlexCel.Core;

#pragma warning disable 1591


namespace FlexCel.XlsAdapter
{
	internal static class TEscherLoader
	{
		internal static bool IsContainer(int aPre)
		{
			// The low four bits of the header must equal 0xF for a container; any other low bits
			// mark a plain record.
			return ((aPre & 0xF) == 0xF);
		}

		internal static void LoadDataRecord(TEscherRecord Escher, byte[] Data, ref TxBaseRecord aRecord, ref int aPos, bool HeaderImage, bool aChartCoords, TBaseRecordLoader RecordLoader)
		{
			if (Escher.TotalDataSize == 0)  //Some files have shapes with header = 100, total size = 0, and no continue records. (Code is correct). Simply return.
			{
				return;
			}
			int DataLength	= aRecord.TotalSizeNoHeaders() - aPos;
			if (DataLength < 0) XlsMessages.ThrowException(XlsErr.ErrInvalidFile); //Can happend if aPos = 0xFFFF
			// Take only what this drawing object still needs; the rest of the record belongs to
			// whatever follows it, possibly another object.
			if (Escher.TotalDataSize - Escher.LoadedDataSize < DataLength) DataLength  = Escher.TotalDataSize - Escher.LoadedDataSize;
			// A size that would read past the declared total means the file is corrupt, so it is
			// rejected.
			if (Escher.LoadedDataSize + DataLength > Escher.TotalDataSize) XlsMessages.ThrowException(XlsErr.ErrInvalidFile); 
				
			if (Data == null)Data = new byte[DataLength];
			BitOpsXls.ReadMem(ref aRecord, ref aPos, Data, Escher.LoadedDataSize, DataLength, RecordLoader);

			Escher.LoadBiff8(Data);				
			// Advanced only after the read, so the next call appends where this one stopped.
			Escher.LoadedDataSize += DataLength;
		}
	}

	internal class TWhatIfData
	{
		internal int WhatIfRow;
		internal int WhatIfCol;
		internal int WhatIfSheet;
		internal TRecalcIndex Recalculated;
		internal TRecalcIndex Recalculating; 
		internal Object FormulaValue;	
	}

	internal class TExtraFormula
	{
		public TWhatIfData WhatIf;
		public TTableRecord FTableRecord;
		public TArrayRecord FArrayRecord;

		/// <summary>
		/// True when no what-if, table or array data is attached to the cell.
		/// </summary>
		public bool IsEmpty()
		{
			return WhatIf == null && FTableRecord == null && FArrayRecord == null;
		}
	}

}
