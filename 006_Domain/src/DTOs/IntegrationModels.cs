/*
 * Declares plain property bags with no behavior. Most have no members, and the rest hold a pair of
 * token strings, a set of integer settings and a submission result. Nothing validates or
 * initializes the values, so strings start null, ints start at 0 and bools start false.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

// DTOs of the integrations: Office 365, NetDocuments, LinkedIn, the web phone and resume import.
namespace Domain
{
    public class O365User
    {
    }

    public class O365Users
    {
    }

    public class O365ApplicationSettings
    {
    }

    public class O365Notifications
    {
    }

    public class Activity_O365Event
    {
    }

    public class ExistingAppointments
    {
    }

    public class OutlookCreateResult
    {
    }

    public class NetDocumentsSettings
    {
        /// <summary>
        /// Both tokens are plain settable strings with no refresh or expiry logic here, and each is
        /// null until something assigns it.
        /// </summary>
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
    }

    public class NetDocumentsLookupTable
    {
    }

    public class NetDocumentsCustomAttribute
    {
    }

    public class LinkedInMember
    {
    }

    public class LinkedInCompany
    {
    }

    public class WebPhoneSettings
    {
        /// <summary>
        /// Each property is an independent int that defaults to 0. Nothing here checks that a value
        /// is set, in range or distinct from the others, so two properties may hold the same
        /// number.
        /// </summary>
        public int CallAccountSiteField { get; set; }
        public int CallEmployeesField { get; set; }
        public int CallIndustryField { get; set; }
        public int CallOwnershipField { get; set; }
        public int CallRevenueField { get; set; }
        public int CallUrlField { get; set; }
        public int CandidatePhoneFaxField { get; set; }
        public int CandidatePhoneHomeField { get; set; }
        public int CandidatePhoneMobileField { get; set; }
        public int CompanyAccountSiteField { get; set; }
        public int CompanyAddressField { get; set; }
        public int CompanyEmployeesField { get; set; }
        public int CompanyIndustryField { get; set; }
        public int CompanyOwnershipField { get; set; }
        public int CompanyPhoneField { get; set; }
        public int CompanyRevenueField { get; set; }
        public int ContactAccountSiteField { get; set; }
        public int ContactAddressField { get; set; }
        /// <summary>
        /// ContactCompanyLookup and the two ContactLinkedIn properties follow the same int pattern
        /// as the properties ending in Field, despite their different names.
        /// </summary>
        public int ContactCompanyLookup { get; set; }
        public int ContactEmailField { get; set; }
        public int ContactEmployeesField { get; set; }
        public int ContactIndustryField { get; set; }
        public int ContactLinkedInPicture { get; set; }
        public int ContactLinkedInProfile { get; set; }
        public int ContactOwnershipField { get; set; }
        public int ContactPhoneFaxField { get; set; }
        public int ContactPhoneField { get; set; }
        public int ContactPhoneHomeField { get; set; }
        public int ContactPhoneMobileField { get; set; }
        public int ContactRevenueField { get; set; }
        public int ContactUrlField { get; set; }
    }

    public class LookupCandidateModel
    {
    }

    public class Attachment_SubmissionResult
    {
        /// <summary>
        /// IsError and Message are independent, so a result may have IsError false with a Message,
        /// or IsError true with Message null.
        /// </summary>
        public bool IsError { get; set; }
        public string Message { get; set; }
    }
}
