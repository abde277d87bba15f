/*
 * Converts a report band and its detail bands into a BandOrganizer of LiveTable objects, used as
 * the payload of band event arguments. TransformBand creates the organizer from the main band's
 * ranges and sheet index. It then adds one LiveTable per detail band, recording each band's record
 * count, column count, data source name and a Master or Sub type. After all tables are added,
 * RetranslateTables moves the Top of the tables that follow each master by an offset taken from
 * that master's row count.
 */
using System;
using System.Linq;
using FlexCel.Core;
using FlexCel.LiveTable;

namespace FlexCel.Report
{
	static class PFlexcelUtils
	{
		static internal BandEventArgs CreateEventArgs(TBand mainBand, int sheetIndex)
		{
			return new BandEventArgs(TransformBand(mainBand, sheetIndex));
		}

		internal static BandOrganizer TransformBand(TBand mainBand, int sheetIndex)
		{
			var bandOrganizer = new BandOrganizer((TXlsCellRange)mainBand.OriginalCellRange.Clone(), mainBand.CellRange, sheetIndex);
			for (int i = A.BPB.T(169030); i < mainBand.DetailBands.Count; i += A.BPB.T(169046))
			{
				var me = new LiveTable.LiveTable((TXlsCellRange)mainBand.DetailBands[i].OriginalCellRange.Clone(), (TXlsCellRange)mainBand.DetailBands[i].CellRange.Clone());
				bandOrganizer.AddTable(me);
				// Only the one band type matched by this fixed number becomes Sub; every other
				// band type is treated as Master.
				BandType bandType = (int)mainBand.DetailBands[i].BandType == A.BPB.T(169034) ? BandType.Sub : BandType.Master;
				me.SetDataTableData(mainBand.DetailBands[i].RecordCount, mainBand.DetailBands[i].OriginalCellRange.ColCount, bandType, mainBand.DetailBands[i].DataSourceName);
			}

			// This has to run after the loop, because each master's offset is applied to every
			// table added after it.
			RetranslateTables(bandOrganizer);
		
			return bandOrganizer;
		}

		//In headers/footers the new populated range may not be the topleft corner.
		private static void RetranslateTables(BandOrganizer bandOrganizerTransformed)
		{
            for (int iMasterTable = A.BPB.T(169050); iMasterTable < bandOrganizerTransformed.Count(); iMasterTable += A.BPB.T(169070))
			{
				if (bandOrganizerTransformed[iMasterTable].BandType == BandType.Master)
				{
					// The offset is the master's row count adjusted by a fixed amount.
					int offset = bandOrganizerTransformed[iMasterTable].DataTable.RowCount - A.BPB.T(169058);

					// This shifts every later table in the organizer, not only the Sub tables
					// directly below this master. A table that follows two masters is therefore
					// moved by the sum of both offsets.
					for (int iSubTable = iMasterTable + A.BPB.T(169062); iSubTable < bandOrganizerTransformed.Count(); iSubTable += A.BPB.T(169066))
					{
						LiveDataTable dt = bandOrganizerTransformed[iSubTable].DataTable;
						dt.Top += offset;
					}
				}
			}
		}


	}
}
