/*
 * Marks a Client's unarchived charts as archived, matched either by each CHARTLISTRow's SERIAL
 * against SageId or by chart name.
 */
using System.Collections.Generic;
using System.Linq;
using DataAccessDB;
using DataProviderSage.OdbcStage;

namespace A
{
	public class ChartArchiver
	{
		private readonly Client client;

		private Client CurrentClient => client;

		public ChartArchiver(Client client)
		{
			this.client = client;
		}

		public void Archive(List<CHARTLISTRow> records)
		{
			foreach (CHARTLISTRow record in records)
			{
				// SingleOrDefault throws if two unarchived charts share a SageId. Rows with no
				// match are skipped.
				Chart chart = CurrentClient.Charts.SingleOrDefault((Chart c) => !c.Archived && c.SageId == record.SERIAL);
				if (chart != null)
				{
					chart.Archived = true;
				}
			}
		}

		public void Archive(string name)
		{
			// Every unarchived chart with this name is archived, not just one.
			List<Chart> charts = (from c in CurrentClient.Charts
				where !c.Archived && c.Name == name
				select c).ToList();
			foreach (Chart current in charts)
			{
				current.Archived = true;
			}
		}
	}
}
