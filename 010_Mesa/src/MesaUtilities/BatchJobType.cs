/*
 * Batch job kinds numbered 1 to 9. Invalid is 0, the value a default-initialized BatchJobType
 * field holds.
 */
using Mesa;

namespace MesaUtilities
{
	public enum BatchJobType
	{
		Invalid               = 0,
		Tester                = 1,
		MailMerge             = 2,
		EmailAddressVerify    = 3,
		RemoveDuplicates      = 4,
		RefreshReminders      = 5,
		SetSecurity           = 6,
		ClearImport           = 7,
		BulkDelete            = 8,
		ConvertAttachments    = 9 
	}
}
