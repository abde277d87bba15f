using System;
using FlexCel.LiveTable;

namespace FlexCel.Report
{
	/// <summary>
	/// Event arguments that carry a band organizer.
	/// </summary>
	public class BandEventArgs: EventArgs
	{
		private BandOrganizer m_bandOrganizer;
        public BandEventArgs(BandOrganizer bandOrganizer)
		{ m_bandOrganizer = bandOrganizer; }

		/// <summary>
		/// Information on the Current band.
		/// </summary>
        public BandOrganizer BandOrganizer => m_bandOrganizer;
    }
}
