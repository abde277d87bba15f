/*
 * Collects rows into separate inserted, updated and deleted lists. Callers add rows through the
 * exposed lists, and each count property reads its list's current size.
 */
using System.Collections.Generic;
using Rhino.Etl.Core;

namespace A;

public class RowChangeCollector
{
	/// <summary>
	/// The lists are created once and are readonly, so each property always returns the same
	/// instance.
	/// </summary>
	private readonly List<Row> insertedRows = new List<Row>();

	private readonly List<Row> updatedRows = new List<Row>();

	private readonly List<Row> deletedRows = new List<Row>();

	public List<Row> InsertedRows => insertedRows;

	public List<Row> UpdatedRows => updatedRows;

	public List<Row> DeletedRows => deletedRows;

	public int InsertedCount => insertedRows.Count;

	public int UpdatedCount => updatedRows.Count;

	public int DeletedCount => deletedRows.Count;
}
