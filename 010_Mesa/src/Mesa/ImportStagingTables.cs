/*
 * Numbers the eleven import staging tables 0 to 10, from the existing-objects table through the
 * lookups table.
 */
namespace Mesa
{
	/// <summary>
	/// Mesa table names.
	/// </summary>
	public enum ImportStagingTables
	{
		ExistingObjectsTable     = 0,
		ObjectsTable             = 1,
		FieldsTable              = 2,
		BulkFieldsTable          = 3,
		LinksTable               = 4,
		RelationshipTable        = 5,
		SecurityTable            = 6,
		DefaultSettingsTable     = 7,
		UsersTable               = 8,
		ContactsTable            = 9,
		LookupsTable             = 10
	}
}
