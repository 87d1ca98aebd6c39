/*
 * Single user permissions numbered 0 to 23, with Invalid at -1; the values are sequential, not
 * flag bits.
 */
using System.Resources;

namespace MesaUtilities
{
    public enum UserPermissions
    {
        Invalid = -1,
        /// <summary>
        /// Import is 0, so a field left unset reads as Import, not Invalid; these values cannot be
        /// combined with bitwise OR.
        /// </summary>
        Import = 0,
        Export = 1,
        MailMerge = 2,
        ActivityReports = 3,
        Customize = 4,
        ManageUsers = 5,
        DatabaseStatistics = 6,
        ServerMonitor = 7,
        ReportingPrinting = 8,
        AuditLog = 9,
        ManageBilling = 10,
        OpenAnyCase = 11,
        OpenRestrictedCaseGroup = 12,
        AddCasesToRestrictedCaseGroup = 13,
        ModifyRestrictedCaseGroups = 14,
        ModifyUserGroups = 15,
        ModifyStatuses = 16,
        ModifyUserSecurity = 17,
        PerformWindowsServiceTasks = 18,
        AlterStatusImportExportDefaultFolders = 19,
        Administrator = 20,
        CanViewSecurity = 21,
        SetUserPassword = 22,
        WriteCore = 23
    }
}
