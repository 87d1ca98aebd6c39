/*
 * Timesheet query options, with dates kept as strings. A new filter starts with Class 1 and
 * IsNonBillable ALL, while the user, billable type and date values stay null.
 */
using System;


namespace MesaUtilities
{
    public class TimeSheetFilter
    {
        public string Date { get; set; }
        public Guid? userId { get; set; }
        public string userName { get; set; }
        public Nullable<int> BillableType { get; set; } 
        public int Class { get; set; }
        public BillableOption IsNonBillable { get; set; }
        public string StartEntryDate { get; set; }
        public string EndEntryDate { get; set; }

        public TimeSheetFilter()
        {
            this.Class = 1;
            this.IsNonBillable = BillableOption.ALL;
        }

    }
    
}
