namespace FlexCel.Core
{
	#region TChartTitle
    /// <summary>
	/// Title of the chart. (Excel 97 only). For Excel 2007 use <see cref="TChartCollection.NewTextBox"/> instead.
	/// </summary>
	public class TChartTitle
	{
        /// <summary>
        /// Public constructor. 
        /// </summary>
		public TChartTitle()
		{
		}
	}
	#endregion
}
