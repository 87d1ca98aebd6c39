/*
 * Plain data holders: a vendor line with a Guid, a name and four decimal amount columns, and a
 * filter with an optional vendor id and a name.
 */
using System;

namespace MesaUtilities
{
    public class APReportLine
    {
        public Guid VendorId { get; set; }
        public string Name { get; set; }
        public decimal Current { get; set; }
        public decimal ThirtyRange { get; set; }
        public decimal SixtyRange { get; set; }
        public decimal NinetyPlus { get; set; }

        public decimal Total
        {
            get
            {
                // Computed on each read from the four columns, so it cannot drift from them; 100 +
                // 50 + 0 + 25 gives 175.
                return this.Current + this.ThirtyRange + this.SixtyRange + this.NinetyPlus;
            }
        }


        public APReportLine()
        {

        }
    }
    public class APReportFilter
    {
        public Guid? vendorId { get; set; }
        public string vendorName { get; set; }

        public APReportFilter()
        {
            vendorId = null;
        }
    }
}
