/*
 * Holds the dimensions and SI index records of chart series data, and copies, measures, writes and
 * fills them in. SaveToStream and TotalSize cover the same items, dimensions first and then each
 * record, so the size matches what is written.
 */
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal class TSeriesData
	{
		private readonly List<TChartSIIndexRecord> SIIndex;
		internal TXlsCellRange Dimensions;

		internal TSeriesData(TXlsCellRange aDimensions)
		{
			this.SIIndex= new List<TChartSIIndexRecord>();
			this.Dimensions = aDimensions;
		}

		internal void Add(TChartSIIndexRecord SIIndexRecord)
		{
			SIIndex.Add(SIIndexRecord);
		}

		internal TSeriesData Clone(TSheetInfo SheetInfo)
		{
			// A missing range becomes a new empty one, so the copy always has dimensions.
			TXlsCellRange TmpDimensions = (Dimensions == null)? new TXlsCellRange(): (TXlsCellRange)Dimensions.Clone();

			TSeriesData TmpSeriesData = new TSeriesData(TmpDimensions);

			foreach (TChartSIIndexRecord SIIndexRecord in SIIndex)
			{
				TmpSeriesData.SIIndex.Add((TChartSIIndexRecord)TBaseRecord.Clone(SIIndexRecord, SheetInfo));
			}

			return TmpSeriesData;
		}

		internal void SaveToStream(IDataStream DataStream, TSaveData SaveData)
		{
			TCellList.WriteDimensions(DataStream, SaveData, Dimensions);

			for (int i = 0; i < SIIndex.Count; i ++)
			{
				SIIndex[i].SaveToStream(DataStream, SaveData, true); //to serie record	
			}
		}

		internal long TotalSize()
		{
			long Result = TCellList.DimensionsSize;
			for (int i = 0; i < SIIndex.Count; i ++)
			{
				Result += SIIndex[i].TotalSize();
			}

			return Result;
		}

		internal void EnsureRequiredRecords()
		{
			//Rquired records 0,1,2,3.
			if (Dimensions == null) Dimensions = new TXlsCellRange();

			// With four or more records nothing is checked or added.
			if (SIIndex.Count >= 4) return; //minimum required

			bool[] FoundSI = new bool[4];

			for (int i = 0; i < SIIndex.Count; i ++)
			{
				int index = unchecked((int)SIIndex[i].NumIndex) - 0;

				if (index < 0 || index >= FoundSI.Length) continue;

				FoundSI[index]= true;
			}

			// Missing indexes 0 to 3 are appended in order after the existing records; if only 0
			// and 2 are present, records for 1 and 3 are added.
			for (int i = 0; i < FoundSI.Length; i ++)
			{
				if (!FoundSI[i]) SIIndex.Add(new TChartSIIndexRecord(unchecked((TChartSIIndexType)(0+i))));
			}
		}

		internal void DeleteSeries(int index)
		{
			// The incoming index is shifted down by one before it reaches each record.
			for(int i = 0; i < SIIndex.Count; i++)
			{
				SIIndex[i].DeleteSeries(index - 1);
			}
		}
	}
}
