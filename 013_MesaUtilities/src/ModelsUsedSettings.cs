using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// The saved column layout of a web grid. Columns starts empty, so a grid that was never
    /// given columns reads a count of zero and gets its defaults.
    /// </summary>
    public class CbGridSettings
    {
        public CbGridSettings()
        {
            Columns = new List<GridColumn>();
        }

        public List<GridColumn> Columns { get; set; }
    }

    /// <summary>
    /// The job board's server settings: the job order object type and the object an applicant
    /// creates, the linked and line item objects, and the fields a job search filters on.
    /// </summary>
    public class JobOrderSettings
    {
        public int ObjectType { get; set; }
        public MesaEnums.ObjectToCreate ObjectToCreate { get; set; }
        public int LinkedObjectType { get; set; }
        public MesaEnums.LineItemObject LineItemObject { get; set; }
        public SearchFields SearchFields { get; set; }
        public string IndeedConversionId { get; set; }
    }

    /// <summary>
    /// The item types of the job order fields a job search filters on; 0 means the filter is
    /// not offered.
    /// </summary>
    public class SearchFields
    {
        public int PublishedField { get; set; }
        public int LocationField { get; set; }
        public int KeywordsField { get; set; }
        public int CategoryField { get; set; }
        public int JobTypeField { get; set; }
        public int IndustryField { get; set; }
    }

    /// <summary>
    /// Enums of the job board settings, held as the numbers the server stores. None (0) is the
    /// value of settings not yet read, which the XML serializer of CBInfo must be able to write.
    /// </summary>
    public static class MesaEnums
    {
        public enum ObjectToCreate
        {
            None = 0
        }

        public enum LineItemObject
        {
            None = 0
        }
    }

    /// <summary>
    /// The LawPay server settings: whether an account is authorized, live or test mode, the
    /// operating and trust account ids of each mode, the company shown on the payment page, and
    /// the keys.
    /// </summary>
    public class LawPaySettings
    {
        public bool IsAuthorized { get; set; }
        public bool IsLive { get; set; }
        public string OperatingAccountTest { get; set; }
        public string TrustAccountTest { get; set; }
        public string OperatingAccountLive { get; set; }
        public string TrustAccountLive { get; set; }
        public string CompanyName { get; set; }
        public string CompanyLogo { get; set; }
        public LawPayKeys Keys { get; set; }
    }

    /// <summary>
    /// A saved custom view of an object type's list.
    /// </summary>
    public class CustomViewInfo
    {
    }

    /// <summary>
    /// A mail merge template as the server lists it.
    /// </summary>
    public class MailMergeTemplate
    {
    }

    public static class CBKeyValuePairCollectionExtensions
    {
        /// <summary>
        /// Adds the key and value as one pair.
        /// </summary>
        public static void Add(this CBKeyValuePairCollection collection, string key, string value)
        {
            collection.Add(new CBKeyValuePair(key, value));
        }
    }
}
