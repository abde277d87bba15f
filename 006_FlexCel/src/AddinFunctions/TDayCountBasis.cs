namespace FlexCel.AddinFunctions
{
	/// <summary>
	/// Day count convention to use
	/// </summary>
	public enum TDayCountBasis
	{
		/// <summary>
		/// USA/NASD (fixed) 30/360.
		/// </summary>	
		UsPsa30_360 = 0, 
		/// <summary>
		/// Actual days / actual days
		/// </summary>	
		ActualActual = 1, 
		/// <summary>
		/// Actual days / 360
		/// </summary>	
		Actual360 = 2, 
		/// <summary>
		/// Actual days / 365
		/// </summary>	
		Actual365 = 3, 
		/// <summary>
		/// Europe 30/360
		/// </summary>	
		Europ30_360 = 4, 

	}
    
}
