using System;

namespace FlexCel.LiveTable
{
	/// <summary>
	/// Type of a band.
	/// </summary>
	public enum BandType
	{
		/// <summary>
		/// The band is a full row type.
		/// </summary>
		FullRowType = 0, 
		
		/// <summary>
		/// The band type is not well known.
		/// </summary>
		Other = 1
	};
}
