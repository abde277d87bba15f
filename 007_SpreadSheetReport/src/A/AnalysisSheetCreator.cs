/*
 * Base for sheet creators that return workbook bytes and pass back a BandOrganizer through an out
 * parameter.
 */
using FlexCel.LiveTable;
using SpreadSheetReport;

namespace A
{
	public abstract class AnalysisSheetCreator
	{
		protected AnalysisSheetCreator()
		{
		}

		public abstract byte[] CreateSheet(SheetBandRegistry context, out BandOrganizer bandOrganizer);
	}
}
