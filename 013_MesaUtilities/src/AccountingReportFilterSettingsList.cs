/*
 * Wraps a list of accounting report filter settings; the constructor creates the list empty, so a
 * new instance never holds null.
 */
using System.Collections.Generic;

namespace MesaUtilities
{
    public class AccountingReportFilterSettingsList
    {
        public List<AccountingReportsFilterSettings> settings { get; set; }

        public AccountingReportFilterSettingsList()
        {
            settings = new List<AccountingReportsFilterSettings>();
        }               
    }
}
