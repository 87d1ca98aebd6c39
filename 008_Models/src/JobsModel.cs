/*
 * Models for a job listing page. JobsModel gathers the object type, display settings, request
 * parameters, found jobs, filter lists and a message for one response. JobParams carries the
 * request options and applicant fields posted by the page, including uploaded resume files.
 * SettingDetail says how each field is labelled and styled, and whether it shows in find or detail
 * views.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Web;
using static MesaUtilities.MesaEnums;

namespace Models
{

    public class JobsModel {

        public int ObjectType { get; set; }
        /// <summary>
        /// Keyed by a string name; each entry holds one field's label, styles and visibility flags.
        /// </summary>
        public Dictionary<string, SettingDetail> Settings { get; set; }
        public JobParams Params { get; set; }
        public Job[] Jobs { get; set; }
        public ObjectToCreate ObjectToCreate { get; set; }
        public JobsLinkedObject LinkedObject { get; set; }
        public LineItemObject LineItemObject { get; set; }
        public SearchFields SearchFields { get; set; }
        public string Message { get; set; }
        public JobMessageType MessageType { get; set; }
        public string IndeedConversionId { get; set; }
        public List<DatabasePartitionItem> DatabasePartitions { get; set; }
        public DropDownValue[] LocationList { get; set; }
        public DropDownValue[] JobTypeList { get; set; }
        public DropDownValue[] IndustryList { get; set; }
        public DropDownValue[] CategoryList { get; set; }


        /// <summary>
        /// ObjectType starts at -1, and Jobs is explicitly null until something fills it. Settings
        /// and Params are created empty so callers can add entries straight away. LinkedObject,
        /// LineItemObject, SearchFields, DatabasePartitions and the four drop-down lists stay null
        /// until set.
        /// </summary>
        public JobsModel() {
            ObjectType = -1;
            Settings = new Dictionary<string, SettingDetail>();
            Params = new JobParams();
            Jobs = null;
            Message = "";
            MessageType = JobMessageType.NONE;
            IndeedConversionId = string.Empty;
        }
    }

    public class JobsLinkedObject {
        public int ObjectType { get; set; }
    }

    /// <summary>
    /// Has only a constructor that takes the wrapped object, so every Job must be built around an
    /// existing BasicObject.
    /// </summary>
    public class Job {
        public BasicObject BasicObject { get; set; }


        public Job(BasicObject basicobject) {
            BasicObject = basicobject;
        }

    }

    [Serializable]
    public class JobParams {
        public string id { get; set; }
        public JobActions act { get; set; }
        public string lurl { get; set; }
        public string lh { get; set; }
        public string durl { get; set; }
        public string dh { get; set; }
        public string aurl { get; set; }
        public string ah { get; set; }
        public string url { get; set; }
        public int psize { get; set; }
        public string fc { get; set; }
        public string bc { get; set; }
        public string ff { get; set; }
        public int Page { get; set; }
        public string ResultsId { get; set; }
        public int RowCount { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public string PrimaryPhone { get; set; }
        public IEnumerable<HttpPostedFileBase> Resume { get; set; }
        public string Database { get; set; }
        public string Keywords { get; set; }
        public string Location { get; set; }
        public string JobType { get; set; }
        public string Industry { get; set; }
        public string Category { get; set; }
        public string ReCaptcha { get; set; }
        public string ClientIp { get; set; }

        /// <summary>
        /// Defaults: psize 10, Page 1, fc "#000", bc "#fff", ff "Arial", act NONE, RowCount 0 and
        /// Resume null; every other string starts empty. Because the strings start empty rather
        /// than null, callers can compare or concatenate them without checks.
        /// </summary>
        public JobParams() {
            id = "";
            act = JobActions.NONE;
            lurl = "";
            lh = "";
            durl = "";
            dh = "";
            aurl = "";
            ah = "";
            url = "";
            psize = 10;
            fc = "#000";
            bc = "#fff";
            ff = "Arial";
            Page = 1;
            ResultsId = "";
            RowCount = 0;
            FullName = "";
            Email = "";
            PrimaryPhone = "";
            Resume = null;
            Database = "";
            Keywords = "";
            Location = "";
            JobType = "";
            Industry = "";
            Category = "";
            ReCaptcha = "";
            ClientIp = "";
        }

    }

    public class SettingDetail {
        public string Label { get; set; }
        public string LabelStyle { get; set; }
        public string ValueStyle { get; set; }
        public int ItemType { get; set; }
        public bool ShowInFind { get; set; }
        public bool ShowInDetail { get; set; }

        
        /// <summary>
        /// The two style arguments are optional and default to empty strings, so a field with no
        /// custom styling needs only the label, the item type and both visibility flags.
        /// </summary>
        public SettingDetail(string label, int itemtype, bool showinfind, bool showindetail, string labelstyle = "", string valuestyle = "") {
            Label = label;
            ItemType = itemtype;
            ShowInFind = showinfind;
            ShowInDetail = showindetail;
            LabelStyle = labelstyle;
            ValueStyle = valuestyle;
        }
    }

    public class JobSearchFilter {
        public int ItemType { get; set; }        
        public string SearchValue { get; set; }
    }

}
