namespace FlexCel.Core
{
	#region TXlsSheetVisible
	/// <summary>
	/// Wich type of visible status a sheet will have.<see cref="XlsFile"/>
	/// </summary>
	public enum TXlsSheetVisible
	{
		/// <summary>
		/// A hidden sheet.
		/// </summary>
		Hidden,
		
		/// <summary>
		/// A very hidden sheet. They can only be set visible or not visible using VBA or FlexCel.
		/// </summary>
		VeryHidden,
		
		/// <summary>
		/// A visible sheet.
		/// </summary>
		Visible,
	};
	#endregion
}
