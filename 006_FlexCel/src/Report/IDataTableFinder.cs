namespace FlexCel.Report
{
	/// <summary>
	/// Finds a data source by its name.
	/// </summary>
	internal interface IDataTableFinder
	{
		/// <summary>
		/// Looks up a data source using the name passed in parent.
		/// </summary>
		TDataSourceInfo TryGetDataTable(string parent);
	}
}
