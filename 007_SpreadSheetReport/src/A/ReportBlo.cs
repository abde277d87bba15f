/*
 * Base for report builders whose InvokeStoredProc returns an integer result.
 */
using DataAccessDB;

namespace A
{
	public abstract class ReportBlo : EA
	{
		protected ReportBlo(CoreDataModel dbContext) : base(dbContext)
		{
		}

		public abstract int InvokeStoredProc();
	}
}
