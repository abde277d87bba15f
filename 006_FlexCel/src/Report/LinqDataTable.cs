using System.Collections.Generic;

namespace FlexCel.Report
{
	/// <summary>
	/// Describes an object implementing this interface as a layer over a LinqDataTable.
	/// </summary>
	public interface ILinqDataTable
	{
		/// <summary>
		/// Returns true if there is a detail table for this linq table. 
		/// </summary>
		bool HasDetail(string dataTableName);

		/// <summary>
		/// Returns the name of the original table.
		/// </summary>
		string FindOrigTableName();
	}

	/// <summary>
	/// Describes an enumerator holding the state of another object.
	/// </summary>
	public interface ILinqDataTableState
	{
		/// <summary>
		/// Gets the current state of the enumerator with detail.
		/// </summary>
		IEnumerable<Q> GetDetail<Q>(TLinqDataTable<Q> Detail, out bool IsEmptyList);
	}

}
