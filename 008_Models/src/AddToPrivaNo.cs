/*
 * Data carriers around one contact or company record. AddToPrivaNo holds the profile fields,
 * parsed lists, existing matches, messages and the flags that steer the post action.
 * EachMatchedItem describes one existing record that matched, and CallRecord, Phone, Experience,
 * Skill and School are nested parts. Only Name has logic; every other member is a plain settable
 * value, so nothing here keeps related members consistent.
 */
using System;
using MesaUtilities;

namespace Models
{
    public class AddToPrivaNo
    {
        #region ******** properties ********

        /// <summary>
        /// DataType decides which name Name returns; MainObjectType further down is a separate
        /// value of the same enum.
        /// </summary>
        public CB_datacom_dataType DataType { get; set; }
        public CB_Scrapper_Type ScrapperType { get; set; }
        public string ContactName { get; set; }
        public string ContactTitle { get; set; }
        public string CompanyName { get; set; }
        public string Summary { get; set; }

        public string Email { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// Each phone exists in a display form and a Clean form, and the class does not derive one
        /// from the other.
        /// </summary>
        public string CleanPhone { get; set; }
        public string PhoneHome { get; set; }
        public string CleanPhoneHome { get; set; }
        public string PhoneMobile { get; set; }
        public string CleanPhoneMobile { get; set; }
        public string Fax { get; set; }

        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }

        /// <summary>
        /// Phones, emails, experiences, skills and schools each exist as a string and as a typed
        /// array, and the two are set independently.
        /// </summary>
        public string PhoneString { get; set; }
        public Phone[] Phones { get; set; }

        public string EmailString { get; set; }
        public string[] Emails { get; set; }

        public string Picture { get; set; }
        public string ProfileUrl { get; set; }
        public string Locality { get; set; }

        public string ExperiencesString { get; set; }
        public Experience[] Experiences { get; set; }

        public string SkillsString { get; set; }
        public Skill[] Skills { get; set; }

        public string SchoolsString { get; set; }
        public School[] Schools { get; set; }
        public string Url { get; set; }

        public string Industry { get; set; }
        public string Employees { get; set; }
        public string Revenue { get; set; }
        public string Ownership { get; set; }
        public string Accountsite { get; set; }

        /// <summary>
        /// MatchedCount is set by the caller and is not counted from the three Matched arrays.
        /// </summary>
        public int MatchedCount { get; set; }

        public EachMatchedItem[] MatchedContacts { get; set; }
        public EachMatchedItem[] MatchedCompanies { get; set; }
        public EachMatchedItem[] MatchedCandidates { get; set; }

        public bool IsError { get; set; }
        public string ErrorMsg { get; set; }
        public string SuccessMsg { get; set; }
        public string DataTypeTitle { get; set; }

        /// <summary>
        /// Read-only. Returns CompanyName when DataType is COMPANY and ContactName for every other
        /// DataType, so a company record with only ContactName filled yields CompanyName, possibly
        /// null.
        /// </summary>
        public string Name
        {
            get
            {
                return DataType == CB_datacom_dataType.COMPANY ? CompanyName : ContactName;
            }
        }

        //post action
        public Guid MainObjectId { get; set; }
        public bool CreateMainObject { get; set; }
        public Guid LinkedObjectId { get; set; }
        public bool CreateLinkedObject { get; set; }
        public CB_datacom_dataType MainObjectType { get; set; }
        public bool Test { get; set; }

        /// <summary>
        /// A single CallRecord travels with the action, while EachMatchedItem.CallRecords lists any
        /// number per matched record.
        /// </summary>
        public CallRecord CallRecord { get; set; }
        public bool SearchCandidate { get; set; }
        public bool CandidateIsContact { get; set; }

        public bool ShowAddAsCandidate { get; set; }
        public bool AddAsCandidate { get; set; }
        public bool AddAsCandidateDefault { get; set; }

        #endregion

    }

    /// <summary>
    /// One existing record that matched, with its own display and clean phone pair and any call
    /// records attached to it.
    /// </summary>
    public class EachMatchedItem
    {
        #region ******** properties ********

        public Guid ObjectId { get; set; }
        public int ObjectType { get; set; }
        public bool Inactive { get; set; }
        public string ContactName { get; set; }
        public string CompanyName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string CleanPhone { get; set; }
        public CallRecord[] CallRecords { get; set; }

        #endregion

    }

    public class CallRecord
    {
        #region ******** properties ********

        public bool CreateCallRecord { get; set; }
        public Guid CallRecordId { get; set; }
        public int ObjectType { get; set; }
        public Guid CalleeId { get; set; }
        public int CalleeType { get; set; }
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public string Note { get; set; }
        public string Result { get; set; }
        public string CallbackDate { get; set; }
        /// <summary>
        /// An int count of milliseconds tops out at 2,147,483,647, about 24.8 days; the date values
        /// in this class are strings, not DateTime.
        /// </summary>
        public int DurationInMilliseconds { get; set; }
        public string CreationDate { get; set; }

        #endregion

    }

    public class Phone
    {
        public string Formatted { get; set; }
        public string Clean { get; set; }
        public CB_Scrapper_PhoneType Type { get; set; }
    }

    public class Experience
    {
        public string Title { get; set; }
        public string Company { get; set; }
        /// <summary>
        /// Experience keeps its dates as DateTime, while School keeps From and To as strings.
        /// </summary>
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public string Locality { get; set; }
        public string Description { get; set; }
    }

    public class Skill
    {
        public string Name { get; set; }
        /// <summary>
        /// Kept as text rather than a number.
        /// </summary>
        public string EndorseCount { get; set; }
    }

    public class School
    {
        public string Name { get; set; }
        public string Degree { get; set; }
        public string[] Majors { get; set; }
        public string To { get; set; }
        public string From { get; set; }
    }
}
