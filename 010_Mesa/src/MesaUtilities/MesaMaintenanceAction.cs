/*
 * Maintenance action codes. The ten real actions run from 1 to 10, so a valid code lies strictly
 * between InvalidMin (0) and InvalidMax (11).
 */
namespace MesaUtilities
{
	public enum MesaMaintenanceAction
	{
		InvalidMin                   = 0,
		ClearCompletedMaintenance    = 1,
		RelateObjectsWithOtherKeys   = 2,
		ReplaceItemOtherKeyWithObjectId     = 3,
		PostImportMaintenance        = 4,
		DuplicateChecking            = 5,
		GroupRequirementRules        = 6,
		RefreshReminder              = 7,
		RefreshAllReminders          = 8,
		RecurringActivityCalculation = 9,
		RecurringReminderRebuild	 = 10,
		InvalidMax                   = 11
	}

}
