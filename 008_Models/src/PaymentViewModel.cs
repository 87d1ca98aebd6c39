/*
 * Payment screen input in which every field is nullable, so an absent id or credit flag can be
 * told apart from a supplied one.
 */
using System;

namespace Models
{
    public class PaymentViewModel
    {
        public Guid? objectId { get; set; }
        public Boolean? isCredit { get; set; }
        public Guid? clientId { get; set; }
        public string clientName { get; set; }
        public Guid? billableObjectId { get; set; }
        public string billableObjectName { get; set; }
    }
}
