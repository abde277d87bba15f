using System;

namespace FlexCel.Core
{
	/// <summary>
	/// Specifies the format a cell will be imported with.
	/// </summary>
	[Serializable]
	public enum ColumnImportType 
	{
		/// <summary>     
		/// Excel will automatically identify and convert the cells to percentage, dates, or any other format.
		/// </summary>     
		General = 0, 
		/// <summary>     
		/// All the cells in this column will be imported as text.
		/// </summary>     
        Text = 1, 
		/// <summary>     
		/// Columns will be skiped.
		/// </summary>     
        Skip = 2, 
	}
    
}
