/*
 * Describes a billing rate table with its effective date range and last-modified details, all
 * dates kept as strings, plus its current version id and whether the table is in use.
 */
using System;

namespace MesaUtilities.RateTableModels
{
    public class BillingRateTable
    {
        public int BillingRateTableId { get; set; }
        public Guid RateTableId { get; set; }
        public string Name { get; set; }
        public bool IsDefaultTable { get; set; }
        public string EffectiveStartDate { get; set; }
        public string EffectiveEndDate { get; set; }
        public string ModifiedOn { get; set; }
        public Guid ModifiedById { get; set; }
        public string ModifiedByName { get; set; }
        public Guid CurrentVersionId { get; set; }
        public bool IsInUse { get; set; }

        /// <summary>
        /// A new table starts as not the default, not in use and with no current version.
        /// </summary>
        public BillingRateTable()
        {
            this.IsDefaultTable = false;
            this.CurrentVersionId = Guid.Empty;
            this.IsInUse = false;
        }
    }
}
