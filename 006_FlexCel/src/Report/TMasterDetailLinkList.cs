/*
 * Builds the list of master-detail links for a relation. When the relation has no parent or child
 * columns, a single link to the parent data source is added with no child field name. When the
 * relation has matching column arrays, one link is added per column pair, skipping child field
 * names already in the list.
 */
using System;
using System.Collections.Generic;

namespace FlexCel.Report
{
	class TMasterDetailLinkList: List<TMasterDetailLink>
	{
		public TMasterDetailLinkList(): base()
		{
		}

		public void AddRelation(VirtualDataTableState aParentDataSource, TRelation Relation)
		{
			int[] parentFields = Relation.ParentColumns;
			int[] childFields = Relation.ChildColumns;
			if (parentFields == null && childFields == null)
			{
				this.Add(new TMasterDetailLink(aParentDataSource, A.BPB.T(169494), null));
				return;
			}

			// If only one array is null or their lengths differ, the relation is ignored and
			// nothing is added.
			if (parentFields == null || childFields == null || parentFields.Length != childFields.Length) return;

			for (int i = A.BPB.T(169506); i < parentFields.Length; i += A.BPB.T(169514))
			{
				string childFieldName = Relation.ChildTable.GetColumnName(childFields[i]);
				// Duplicates are skipped by child field name alone, so a second relation that uses
				// the same child column adds no link.
				if (!Find(childFieldName)) 
					this.Add(new TMasterDetailLink(aParentDataSource, parentFields[i], childFieldName));
			}
		}

		private bool Find(string CName)
		{
			for (int i = A.BPB.T(169518); i < this.Count; i += A.BPB.T(169530))
			{
				TMasterDetailLink aLink = this[i];
				// The match ignores case under the current culture, so "ID" and "id" count as the
				// same field.
				if (string.Equals(aLink.ChildFieldName, CName, StringComparison.CurrentCultureIgnoreCase)) return A.BPB.T(169526) != 0;
			}
			return A.BPB.T(169534) != 0;
		}
	}
}
