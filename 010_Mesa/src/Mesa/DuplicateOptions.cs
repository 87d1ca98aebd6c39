/*
 * Duplicate-handling policies for a batch import, coded 0 to 4. AllowDuplicates is the only one
 * that never looks for matches. AlwaysUpdate, UpdateIfNewer and SkipDuplicates all create a new
 * object when no match exists, and differ only in how they treat a record that has one.
 */
namespace Mesa
{
	public enum DuplicateOptions
	{
		// Indicates that the batch job should not search for duplicates
		// and should simply create new contacts/assets regardless of matches.
		AllowDuplicates      = 0,
		
		// Indicates that the batch job should always update the selected match.
		// If no match exists, the batch job should create a new object.
		AlwaysUpdate         = 1,

		// Indicates that the batch job should compare the modified date
		// in the records and update the selected match if its modified
		// date is earlier than the import file s modified date.
		// If the selected match s modified date is later than the import
		// file s modified date, the import file s record should be
		// ignored.  If no match exists, the batch job should create
		// a new object.
		UpdateIfNewer        = 2,
		
		// Indicates that the batch job should ignore records that have
		// matches and, instead, create new objects only for those records
		// that do not have matches.
		SkipDuplicates       = 3,
		
		// Indicates that the batch job should prompt for a decision on
		// each import record with a matching object.
		Prompt		         = 4
	}
}
