/*
 * Holds the billing rate found for a product, a user and a billable object on a date, together
 * with the rate type and the id of the rate table it came from.
 */
using System;

namespace MesaUtilities.InvoiceModels
{
    public class BillingRateModel
    {
        public Guid UserId { get; set; }
        public Guid BillableId { get; set; }
        public Guid ProductId { get; set; }
        public BillingRateTypes RateType { get; set; }
        public decimal BillingRate { get; set; }

        public Guid SourceRateTableId { get; set; }

        public string Date { get; set; }

        public BillingRateModel()
        {
            this.UserId = Guid.Empty;
            this.BillableId = Guid.Empty;
            this.ProductId = Guid.Empty;
            this.Date = string.Empty;
            this.BillingRate = decimal.Zero;
            this.SourceRateTableId = Guid.Empty;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so BillingRate and SourceRateTableId
        /// start at zero and Guid.Empty before the ids and the date are set.
        /// </summary>
        public BillingRateModel(Guid productId, Guid userId, Guid billableId, string date) : this()
        {
            this.ProductId = productId;
            this.UserId = userId;
            this.BillableId = billableId;
            this.Date = date;
        }

        /// <summary>
        /// Leaves RateType unchanged when rateSource is null or empty, or when
        /// MesaUtilsBase.GetEnumValueByDescription finds no BillingRateTypes value for its text.
        /// </summary>
        public void SetBillingRateType(string rateSource)
        {
            BillingRateTypes rateType;
            if (!string.IsNullOrEmpty(rateSource) && MesaUtilsBase.GetEnumValueByDescription(rateSource, out rateType))
            {
                this.RateType = rateType; 
            }
        }
    }
}
