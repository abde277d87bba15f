using System.Collections.Generic; 

using FlexCel.Core;
using FlexCel.LiveTable;


namespace FlexCel.Report
{
	internal class TBandManager: HashSet<TBand>
	{

		/// <summary>
		/// Initializes a new instance of the TBandManager class
		/// </summary>
		public TBandManager(): base()
		{
		}



		/// <summary>
		/// Returns null when no report is given; otherwise returns the report's own band set.
		/// </summary>
		internal static TBandManager Get(FlexCelReport fr)
		{
			if (fr == null) return null;
			return fr.BandManager;
		}
	}
}
