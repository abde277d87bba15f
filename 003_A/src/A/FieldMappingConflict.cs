/*
 * A mutable value type holding a database column number, a currently mapped field name and an
 * already mapped field number, all set by its constructor.
 */
namespace A
{
	public struct FieldMappingConflict
	{
		public int DatabaseColumn;

		public string CurrentlyMappedField;

		public int AlreadyMappedField;

		public FieldMappingConflict(int databaseColumn, string currentlyMappedField, int alreadyMappedField)
		{
			DatabaseColumn = databaseColumn;
			CurrentlyMappedField = currentlyMappedField;
			AlreadyMappedField = alreadyMappedField;
		}
	}
}
