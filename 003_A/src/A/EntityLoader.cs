/*
 * Gives each loader the shared data context and the import being processed. Subclasses implement
 * Insert, Update and Delete over a batch of rows and return a count.
 */
using System.Collections.Generic;
using DataAccessDB;
using Rhino.Etl.Core;

namespace A;

public abstract class EntityLoader
{
	protected CoreDataModel context;

	protected Import import;

	public CoreDataModel Context => context;

	protected Import CurrentImport => import;

	/// <summary>
	/// Both values are stored as given, with no null check.
	/// </summary>
	protected EntityLoader(CoreDataModel context, Import import)
	{
		this.context = context;
		this.import = import;
	}

	public abstract int Insert(IEnumerable<Row> rows);

	public abstract int Update(IEnumerable<Row> rows);

	public abstract int Delete(IEnumerable<Row> rows);
}
