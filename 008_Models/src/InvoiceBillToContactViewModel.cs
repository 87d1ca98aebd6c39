/*
 * Carries the contact an invoice is billed to: its id, name, company, address split into separate
 * fields, phone and email.
 */
namespace Models
{
    using System;

    public class InvoiceBillToContactViewModel
    {
        public Guid ContactId { get; set; }
        public string Name { get; set; }
        public string Company { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zipcode { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
    }
}
