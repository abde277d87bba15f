/*
 * Carries three row lists as a result. The constructor stores the caller's list references, so
 * later changes to those lists show through the properties.
 */
using System.Collections.Generic;
using Rhino.Etl.Core;

namespace A;

public class RowChangeResult
{
	private List<Row> insertedRows;

	private List<Row> updatedRows;

	private List<Row> deletedRows;

	public List<Row> InsertedRows => insertedRows;

	public List<Row> UpdatedRows => updatedRows;

	public List<Row> DeletedRows => deletedRows;

	/// <summary>
	/// Any of the arguments may be null, and nothing here checks for it.
	/// </summary>
	public RowChangeResult(List<Row> insertedRows, List<Row> updatedRows, List<Row> deletedRows)
	{
		this.insertedRows = insertedRows;
		this.updatedRows = updatedRows;
		this.deletedRows = deletedRows;
	}
}
