using DataAccessDB;

namespace A
{
	/// <summary>
	/// Base for generators that save a document and return its database Id.
	/// </summary>
	public abstract class ZPZ : EA
	{
		protected ZPZ(CoreDataModel dbContext) : base(dbContext)
		{
		}

		public abstract int ZO();
	}
}
