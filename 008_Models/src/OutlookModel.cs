/*
 * Data shapes for contacts, job orders and employment history. OutlookModel has no members.
 * OutlookModel and JobOrder have no access modifier, so they are internal and usable only within
 * this assembly, while the two view models are public.
 */
using System;

namespace Models
{
    class OutlookModel
    {
    }

    class JobOrder
    {
        public Guid JobOrderId { get; set; }
        public string JobName { get; set; }
        public string JobTitle { get; set; }
        public Guid CompanyId { get; set; }
        public string CompanyName { get; set; }
        public Guid ContactId { get; set; }
        public string ContactName { get; set; }
        public string ContactEmail { get; set; }
    }

    public class ContactViewModel
    {
        public Guid ContactId { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
    }

    public class EmploymentHistoryViewModel
    {
        public string Name { get; set; }
        public Guid EmploymentHistoryId { get; set; }
        public Guid CandidateId { get; set; }
        public string EmployerName { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Start and end dates are kept as strings, so no parsing or ordering check happens here.
        /// </summary>
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string Description { get; set; }
    }
}
