/*
 * Entity for a row of the PaymentProcessorLog table holding a bill id, processor name, account
 * type, operating, trust and total amounts, a success flag and messages. Three properties carry
 * Column attributes because their names differ from the lower-case column names.
 */
using System;
using System.Web;
using System.ComponentModel.DataAnnotations.Schema;

namespace MesaUtilities.EntityFramework
{
    [Table("PaymentProcessorLog")]
    public class PaymentProcessorLogItem : IEntityObject
    {
        public int id { get; set; }
        public Guid? BillId { get; set; }

        [Column("processor")]
        public string ProcessorName { get; set; }

        [Column("accounttype")]
        public string AccountTypeName { get; set; }

        public decimal? OperatingAmount { get; set; }
        public decimal? TrustAmount { get; set; }
        public decimal? TotalAmount { get; set; }

        [Column("wassuccessful")]
        public bool ChargeWasSuccessful { get; set; }

        public string Messages { get; set; }
        public bool TorlaroUpdated { get; set; }
        public DateTime? timestamp { get; set; } // can't figure out how to annotate this field as part of the primary key, so allow null
    }
}
