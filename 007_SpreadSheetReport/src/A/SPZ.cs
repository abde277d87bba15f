using FlexCel.LiveTable;
using SpreadSheetReport;

namespace A
{
	/// <summary>
	/// Base for templated workbook builders; the band organizer is passed out with the bytes.
	/// </summary>
	public abstract class SPZ
	{
		protected SPZ()
		{
		}

		public abstract byte[] T(SheetBandRegistry context, out BandOrganizer bandOrganizer);
	}
}
