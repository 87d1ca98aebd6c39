/*
 * Serializable carrier for a new entry's defaults: billing rate, which rate source applied, staff
 * category, client and company.
 */
using System;

namespace MesaUtilities.InvoiceModels
{

    [Serializable]
    public class TimeExpenseAdditionalInfo
    {

        public decimal BillingRate { get; set; }
        public BillingRateTypes RateType { get; set; }
        public string StaffCategory { get; set; }
        public Guid Client { get; set; }
        public Guid Company { get; set; }

    }

}
