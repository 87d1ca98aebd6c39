/*
 * A data contract for one invoice shown on a client portal, serialized under the DataMember names.
 */
using System;
using System.Runtime.Serialization;

namespace MesaUtilities
{

    [DataContract(Namespace = "www.vendor.example")]
    public class ClientPortalInvoice
    {
        [DataMember(Name = "id")]
        public Guid Id { get; set; }

        [DataMember(Name = "billNumber")]
        public string BillNumber { get; set; }

        /// <summary>
        /// The only typed value here; the amounts below are strings, so the caller formats them
        /// before they are serialized.
        /// </summary>
        [DataMember(Name = "issueDate")]
        public DateTime IssueDate { get; set; }

        [DataMember(Name = "totalAmount")]
        public string TotalAmount { get; set; }

        [DataMember(Name = "balance")]
        public string Balance { get; set; }

        [DataMember(Name = "paymentsAmount")]
        public string PaymentsAmount { get; set; }
    }
}
