/*
 * Turns rows into Department entities for the current import's client. Insert queues one new
 * entity per row, Update loads all of the client's departments once and edits the match for each
 * row, and Delete is not supported. Queued inserts and edits stay pending until
 * Context.SubmitChanges is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccessDB;
using Rhino.Etl.Core;

namespace A;

internal class DepartmentLoader : EntityLoader
{
	public DepartmentLoader(CoreDataModel context, Import import)
		: base(context, import)
	{
	}

	public override int Insert(IEnumerable<Row> rows)
	{
		int inserted = 0;
		foreach (Row row in rows)
		{
			Department department = new Department();
			department.Client = CurrentImport.Client;
			department.SageId = Convert.ToInt32(row[XZB.J(1524)]);
			department.Name = Convert.ToString(row[XZB.J(1537)]);
			department.SageReferenceId = Convert.ToInt32(row[XZB.J(1546)]);
			department.CreatedDate = DateTime.Now;
			department.Deleted = Convert.ToInt32(row[XZB.J(1565)]);
			Context.Departments.InsertOnSubmit(department);
			// The returned count is the number of rows queued, not confirmed database inserts.
			inserted++;
		}
		return inserted;
	}

	public override int Update(IEnumerable<Row> rows)
	{
		int clientId = CurrentImport.Client.Id;
		// ToList loads the client's departments once, so each row is matched in memory rather than
		// by a query per row.
		List<Department> departments = Context.Departments.Where((Department department) => department.ClientId == clientId).ToList();
		int updated = 0;
		foreach (Row row in rows)
		{
			UpdateDepartment(departments, row);
			updated++;
		}
		return updated;
	}

	public override int Delete(IEnumerable<Row> rows)
	{
		throw new NotSupportedException();
	}

	private void UpdateDepartment(List<Department> departments, Row row)
	{
		// Single throws if the row's id matches no department in the client's list, or more than
		// one; the row value is converted again on every comparison.
		Department department = departments.Single((Department candidate) => candidate.Id == Convert.ToInt32(row[XZB.J(1634)]));
		department.Name = Convert.ToString(row[XZB.J(1594)]);
		department.SageReferenceId = Convert.ToInt32(row[XZB.J(1603)]);
	}
}
