using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using System.Text;
using MesaUtilities;
using Models;
using RestSharp;
using System.Web;
using Newtonsoft.Json;
using System.Net;
using System.Configuration;
using System.Collections.Specialized;

namespace Domain.GalreTec
{
    public class JobListHelper
    {
        #region declarations
        private ICBRequestManager _requestManager;
        private JobOrderSearchSettings _settings;
        /// <summary>
        /// Shape of the JSON returned by the reCAPTCHA siteverify call; Succeeded starts false so a
        /// missing "success" field reads as a failure.
        /// </summary>
        public class RecaptchaValidationResult
        {
            public RecaptchaValidationResult()
            {
                Succeeded = false;
            }

            [JsonProperty("error-codes")]
            public List<string> ErrorMessages { get; set; }

            [JsonProperty("success")]
            public bool Succeeded { get; set; }

            /// <summary>
            /// ErrorMessages is null when the response has no "error-codes" field, so callers check
            /// it before calling this.
            /// </summary>
            public string GetErrorMessagesString()
            {
                return string.Join("<br/>", ErrorMessages.ToArray());
            }
        }
        #endregion

        #region construcotr
        /// <summary>
        /// The constructor writes the server-side job order settings into the shared search
        /// settings object, so every later method reads _settings.Settings from here.
        /// </summary>
        public JobListHelper(CBInfo cbSettings, ICBRequestManager requestManager)
        {
            _requestManager = requestManager;
            _settings = cbSettings.JobOrderSearchSettings;
            _settings.Settings = _requestManager.GetServerSettings<JobOrderSettings>();
        }
        #endregion

        #region public methods
        /// <summary>
        /// The captcha is checked first; the field checks run only after the captcha passes, so a
        /// failed captcha reports only the captcha error.
        /// </summary>
        public bool JobSubmissionValid(Models.JobParams param, ref string errMsg)
        {
            bool ok = true;
            errMsg = string.Empty;

            if (string.IsNullOrEmpty(param.ReCaptcha))
            {
                errMsg += " -- I'm not a robot, not checked.<br />";
                ok = false;
            }
            else
            {
                RecaptchaValidationResult googleValidationResult = recaptchaValidate(param.ReCaptcha, param.ClientIp);
                if (!googleValidationResult.Succeeded)
                {
                    errMsg += "-- " + (googleValidationResult.ErrorMessages != null ? googleValidationResult.GetErrorMessagesString() : string.Empty) + "<br />";
                    ok = false;
                }
                else
                {

                    if (string.IsNullOrEmpty(param.id))
                    {
                        errMsg += " -- A job is not selected.<br />";
                        ok = false;
                    }
                    if (string.IsNullOrEmpty(param.FullName))
                    {
                        errMsg += " -- Full name is missing.<br />";
                        ok = false;
                    }
                    if (string.IsNullOrEmpty(param.Email))
                    {
                        errMsg += " -- Email address is missing.<br />";
                        ok = false;
                    }
                    else
                    {
                        // Confirm email is in valid form
                        if (!Regex.IsMatch(param.Email, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase))
                        {
                            errMsg += string.Format(" -- Email '{0}' is invalid.<br />", param.Email);
                            ok = false;
                        }
                    }
                    if (string.IsNullOrEmpty(param.PrimaryPhone))
                    {
                        errMsg += " -- Primary phone number is missing.<br />";
                        ok = false;
                    }
                    // Resume must be non-null here; an empty collection counts as no résumé
                    // selected.
                    if (param.Resume.FirstOrDefault() == null)
                    {
                        errMsg += " -- Resume not selected.<br />";
                        ok = false;
                    }
                }
            }
                        
            // All messages are gathered first and the heading is added once, so the caller gets
            // every missing field in one message.
            if (!ok)
            {
                errMsg = string.Format("Submission failed due to the following reason(s):<br />{0}", errMsg);
            }
            return ok;
        }



        /// <summary>
        /// Get a specific job from the ID supplied in the params, verifying that is
        /// meets the defined minimum filtering levels
        /// </summary>
        /// <param name="param">parameter containing the object id</param>
        /// <returns></returns>
        public MesaUtilities.BasicObject GetJobById(Models.JobParams param)
        {
            // Looks up by object id only, ignoring any paging result set; an id that returns no
            // object makes the [0] index throw.
            var objectId = MesaUtilsBase.ParseGuid(param.id);
            return GetListOfJobs(ref param, objectId)[0];
        }

        /// <summary>
        /// Converts from a list of basic objects to an array of job objects
        /// </summary>
        /// <param name="basicObjects"></param>
        /// <returns></returns>
        public Job[] GetJobsFromBasicObject(List<BasicObject> basicObjects)
        {
            List<Job> jobs = new List<Job>();
            if (basicObjects != null)
            {
                foreach (BasicObject bo in basicObjects)
                {
                    jobs.Add(new Job(bo));
                }
            }
            return jobs.ToArray();
        }

        public Models.JobsModel AddSettings(Models.JobsModel jobsmodel)
        {
            jobsmodel.Settings = new Dictionary<string, SettingDetail>();
            foreach (Models.DisplayField displayField in _settings.DisplayFields)
            {
                jobsmodel.Settings.Add(displayField.Key, new SettingDetail(displayField.Label, displayField.ItemType, displayField.ShowInFind, displayField.ShowInDetail, displayField.LabelStyle, displayField.ValueStyle));
            }
            jobsmodel.ObjectType = _settings.Settings.ObjectType;
            jobsmodel.ObjectToCreate = _settings.Settings.ObjectToCreate;
            jobsmodel.LinkedObject = new JobsLinkedObject() { ObjectType = _settings.Settings.LinkedObjectType };
            jobsmodel.LineItemObject = _settings.Settings.LineItemObject;
            jobsmodel.SearchFields = _settings.Settings.SearchFields;
            jobsmodel.IndeedConversionId = _settings.Settings.IndeedConversionId;
            return jobsmodel;
        }

        /// <summary>
        /// Collects the ids of user objects whose e-mail field starts with the given address, so a
        /// shorter address can match longer ones too.
        /// </summary>
        public List<Guid> FindDuplicate(int objectType, string email)
        {
            List<Guid> userIds = new List<Guid>();
            //object type for users
            int userType = 7;
            CBKeyValuePairCollection searchFields = new CBKeyValuePairCollection();
            searchFields.Add(1259.ToString(), email);
            // Starts with a row count of -1 so that when no search runs, the RowCount > 0 check
            // skips the list request.
            ListFilterResults lfr = new ListFilterResults(Guid.Empty, -1);
            if (!searchFields.CollectionIsNullOrEmpty())
            {
                lfr = _requestManager.GetObjectsByFieldsAndValues(userType, searchFields, SearchType.StartsWith, objectType);
            }
            if (lfr.RowCount > 0)
            {
                // Pulls every matching row in one page, starting at index 1, by using the row
                // count as the page size.
                ObjectListRequest request = new ObjectListRequest()
                {
                    ResultsId = MesaUtilsBase.ParseGuid(lfr.ResultsId),
                    ObjectType = userType,
                    StartIndex = 1,
                    PageSize = lfr.RowCount
                };
                List<BasicObject> listUsers = _requestManager.ObjectListRequest(request).Objects;
                foreach (var item in listUsers)
                {
                    userIds.Add(item.ObjectId);
                }
            }
            return userIds;
        }

        public Models.JobParams fixParam(Models.JobParams param, Uri cbUri)
        {
            var queryId = HttpUtility.ParseQueryString(cbUri.Query).Get("cbId");
            //Get the name of the html file
            var filename = cbUri.Segments[cbUri.Segments.Length - 1];
            var basePath = GetBasePath(cbUri, filename);
            var pageValue = HttpUtility.ParseQueryString(cbUri.Query).Get("page");
            if (string.IsNullOrEmpty(param.lurl)) { param.lurl = string.Format("{0}{1}", basePath, filename); }
            else { param.lurl = (param.lurl.Contains("http://") || param.lurl.Contains("https://")) ? param.lurl : string.Format("{0}{1}", basePath, param.lurl); }

            if (string.IsNullOrEmpty(param.durl)) { param.durl = string.Format("{0}{1}", basePath, filename); }
            else { param.durl = (param.durl.Contains("http://") || param.durl.Contains("https://")) ? param.durl : string.Format("{0}{1}", basePath, param.durl); }

            if (string.IsNullOrEmpty(param.aurl)) { param.aurl = string.Format("{0}{1}", basePath, filename); }
            else { param.aurl = (param.aurl.Contains("http://") || param.aurl.Contains("https://")) ? param.aurl : string.Format("{0}{1}", basePath, param.aurl); }

            // An id in the parameters takes priority over the cbId query value.
            param.id = string.IsNullOrEmpty(param.id) ? queryId : param.id;
            // A missing or unparsable page number falls back to page 1.
            param.Page = string.IsNullOrEmpty(pageValue) ? 1 : MesaUtilsBase.ParseInteger(pageValue, 1);

            return param;
        }
        /// <summary>
        /// Remove any file names from the path
        /// </summary>
        /// <param name="myUri"></param>
        /// <param name="custFilename"></param>
        /// <returns></returns>
        private string GetBasePath(Uri myUri, string custFilename)
        {
            var queryIndex = myUri.Query != null ? myUri.Query : String.Empty;
            // Check for query in url!!
            var baseUrl = myUri.AbsoluteUri;

            if (!string.IsNullOrEmpty(myUri.Query))
            {
                baseUrl = baseUrl.Replace(queryIndex, "");
            }

            // Replace removes all matches, so a file name that also appears earlier in the path is
            // removed there too.
            return (!string.IsNullOrEmpty(custFilename)) ? baseUrl.Replace(custFilename, "") : baseUrl;
        }
        /// <summary>
        /// Adds a specific field with value to a field collection
        /// </summary>
        /// <param name="objectType">object type</param>
        /// <param name="fieldToSet">the id of the field to set on the object</param>
        /// <param name="value">the value of the field</param>
        /// <param name="fieldList">the collection for the fields and their values</param>
        public void AddField(int objectType, int fieldToSet, string value, ref CBKeyValuePairCollection fieldList)
        {
            AddField(objectType, fieldToSet, -1, -1, value, ref fieldList);
        }
        /// <summary>
        /// Adds a specific field with a value to a field collection
        /// This method is used when the value does not exist directly on the object
        /// </summary>
        /// <param name="objectType">object type</param>
        /// <param name="fieldToSet">the id of the field to set on the object</param>
        /// <param name="parentObjectType">the type of the parent object in the ownership chain</param>
        /// <param name="parentField">the id of the field, on the parent object type, in the ownership chain</param>
        /// <param name="value">the value of the field</param>
        /// <param name="fieldList">the collection for the fields and their values</param>
        public void AddField(int objectType, int fieldToSet, int parentObjectType, int parentField, string value, ref CBKeyValuePairCollection fieldList)
        {
            // Values that are empty or the text "null" are left out, as are non-positive type or
            // field ids, so the collection only holds real values.
            if (fieldToSet > 0 && objectType > 0 && !string.IsNullOrEmpty(value) && !value.StringsAreEqual("null"))
            {
                string fieldId = string.Empty;
                // With a parent type and field, the field id follows the ownership chain from the
                // parent object; otherwise it points straight at the object's own field.
                if (parentObjectType > 0 && parentField > 0)
                {
                    fieldId = MesaUtilsBase.GetFieldId(parentObjectType, parentField, objectType, fieldToSet);
                }
                else
                {
                    fieldId = MesaUtilsBase.GetFieldId(objectType, fieldToSet);
                }
                fieldList.Add(fieldId, value);
            }
        }

        /// <summary>
        /// Host matching uses exact string equality against the allowed domain list.
        /// </summary>
        public bool ValidDomain(string host)
        {
            var validDomain = _settings.AllowedDomains.Find(i => i.Domain == host);
            if (validDomain == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies the filtering rules to limit the returned list of jobs
        /// filtering may be applied using the search fields in the configuration file
        /// storing the results for pagging in the param
        /// and returning only a single page
        /// </summary>
        /// <param name="param">A reference to the params to use in the search filter and to store the results for pagging</param>
        /// <returns></returns>
        public List<BasicObject> FilterListOfJobs(ref Models.JobParams param)
        {
            var objectType = _settings.Settings.ObjectType;
            Guid resultSetId = Guid.Empty;
            int resultsCount = 0;
            //check to see if results already exist, for pagging (do not do searching a second time)
            //no new search, do not apply filtering
            if (String.IsNullOrEmpty(param.ResultsId))
            {
                SearchFields searchFields = _settings.Settings.SearchFields;
                StoredQuery storedQuery = new StoredQuery()
                {
                    ObjectType = objectType,
                    LogicalOperator = MesaUtilities.LogicalOperator.All,
                    ActiveStatusFilter = MesaUtilities.ActiveObjects.Active,
                    Conditions = new List<SearchCondition>()
                };

                //filtering id
                SearchCondition searchCondition;
                //list of basic search filters to process
                List<JobSearchFilter> basicSearchFilters = new List<JobSearchFilter>();
                //a published field is mandatory
                basicSearchFilters.Add(new JobSearchFilter()
                {
                    ItemType = searchFields.PublishedField,
                    SearchValue = "1"
                });
                //location is included
                if (!string.IsNullOrEmpty(param.Location) && searchFields.LocationField > 0)
                {
                    basicSearchFilters.Add(new JobSearchFilter()
                    {
                        ItemType = searchFields.LocationField,
                        SearchValue = param.Location
                    });
                }
                //keywords is included
                if (!string.IsNullOrEmpty(param.Keywords) && searchFields.KeywordsField > 0)
                {
                    basicSearchFilters.Add(new JobSearchFilter()
                    {
                        ItemType = searchFields.KeywordsField,
                        SearchValue = param.Keywords
                    });
                }
                //category is included
                if (!string.IsNullOrEmpty(param.Category) && searchFields.CategoryField > 0)
                {
                    basicSearchFilters.Add(new JobSearchFilter()
                    {
                        ItemType = searchFields.CategoryField,
                        SearchValue = param.Category
                    });
                }
                //JobType is included 
                if (!string.IsNullOrEmpty(param.JobType) && searchFields.JobTypeField > 0)
                {
                    basicSearchFilters.Add(new JobSearchFilter()
                    {
                        ItemType = searchFields.JobTypeField,
                        SearchValue = param.JobType
                    });
                }
                //Industry is included 
                if (!string.IsNullOrEmpty(param.Industry) && searchFields.IndustryField > 0)
                {
                    basicSearchFilters.Add(new JobSearchFilter()
                    {
                        ItemType = searchFields.IndustryField,
                        SearchValue = param.Industry
                    });
                }

                //put search filtering
                foreach (var basicSearchFilter in basicSearchFilters)
                {
                    searchCondition = new SearchCondition()
                    {
                        LogicalOperator = MesaUtilities.LogicalOperator.All,
                        Operator = SearchOperatorType.Equals,
                        SearchValue = basicSearchFilter.SearchValue,
                        Field = new SearchField()
                        {
                            ObjectType = objectType,
                            ItemType = basicSearchFilter.ItemType,
                            Chain = new List<SearchChainItem>() {
                                new SearchChainItem()
                                {
                                    ObjectType = objectType,
                                    LookupFieldType = basicSearchFilter.ItemType
                                }
                            }
                        }
                    };
                    storedQuery.Conditions.Add(searchCondition);
                }
                //actively run the search and return
                CBChartFindResultsResponse sr = _requestManager.RunStoredQueryByQuery(storedQuery);
                resultSetId = sr.resultSetId;
                resultsCount = sr.resultsCount;

                //secondly apply a partition filter
                if (!string.IsNullOrEmpty(param.Database))
                {
                    var filterId = MesaUtilsBase.ParseInteger(param.Database, 0);
                    if (filterId > 0)
                    {
                        var newResultSetId = _requestManager.FilterResultsByPartition(resultSetId, filterId, out resultsCount);
                        _requestManager.ClearResultSet(resultSetId);
                        resultSetId = newResultSetId;
                    }

                }

                //store the result information in the params
                param.RowCount = resultsCount;
                param.ResultsId = resultSetId.ToString();
            }
            else
            {
                //there was already a filtered dataset use the existing values
                resultsCount = param.RowCount;
                resultSetId = MesaUtilsBase.ParseGuid(param.ResultsId);
            }

            return GetListOfJobs(ref param, resultSetId, resultsCount);
        }

        private List<BasicObject> GetListOfJobs(ref Models.JobParams param, Guid resultId, int rowCount)
        {
            return GetListOfJobs(ref param, resultId, rowCount, Guid.Empty);
        }

        private List<BasicObject> GetListOfJobs(ref Models.JobParams param, Guid objectId)
        {
            return GetListOfJobs(ref param, Guid.Empty, 0, objectId);
        }

        private List<BasicObject> GetListOfJobs(ref Models.JobParams param, Guid resultId, int rowCount, Guid objectId)
        {
            List<BasicObject> jobs = new List<BasicObject>();

            var objectType = _settings.Settings.ObjectType;

            //reset the pagging counter
            if ((resultId != Guid.Empty && rowCount > 0) || objectId != Guid.Empty)
            {
                ObjectListRequest objectListRequest = new ObjectListRequest();
                //If resultId and RowCount present, OR objectId.  If Object Id is present, let it be the only method used.
                if (resultId != Guid.Empty && rowCount > 0)
                {
                    // Pages are 1-based, as is the start index: page 3 with psize 10 starts at row
                    // 21.
                    var startIndex = (param.Page > 1) ? (param.Page - 1) * param.psize + 1 : 1;
                    // When the page is past the last row, step back one page at a time until it
                    // holds rows; with 25 rows, psize 10 and page 5, the start goes 41, 31, 21 and
                    // the page becomes 3.
                    while (startIndex > rowCount)//for some reason there are no results on this page
                    {
                        startIndex = startIndex - param.psize;
                        param.Page = param.Page - 1;
                    }
                    objectListRequest = new ObjectListRequest()
                    {
                        ResultsId = resultId,
                        ObjectType = objectType,
                        StartIndex = startIndex,
                        PageSize = param.psize,
                        IncludeFieldInformation = true
                    };
                }
                // An object id replaces any result set request, so a single-job lookup always
                // wins.
                if (objectId != Guid.Empty)
                {
                    objectListRequest = new ObjectListRequest()
                    {
                        ObjectIds = new List<Guid>() { objectId },
                        ObjectType = objectType,
                        StartIndex = 1,
                        PageSize = 1,
                        IncludeFieldInformation = true
                    };
                }

                //get the list of fields to include in the returned fields for display
                List<int> fieldList = new List<int>();
                foreach (Models.DisplayField df in _settings.DisplayFields)
                {
                    fieldList.Add(df.ItemType);
                }
                objectListRequest.Fields = fieldList;
                //make the object request
                ObjectListResult objectListResult = _requestManager.ObjectListRequest(objectListRequest);
                if (objectListResult != null)
                {
                    jobs = objectListResult.Objects;
                }
            }

            return jobs;
        }

        /// <summary>
        /// Posts the secret, the token and the client IP to Google's siteverify endpoint and turns
        /// the JSON reply into a result; network errors propagate to the caller.
        /// </summary>
        public RecaptchaValidationResult recaptchaValidate(string recaptchaResponse, string clientIp)
        {
            var secretKey = ConfigurationManager.AppSettings["GoogleRecaptchaSecretKey"];
            //Validating the ReCAPTCHA
            using (var client = new WebClient())
            {
                var values = new NameValueCollection();
                values["secret"] = secretKey;
                values["response"] = recaptchaResponse;
                values["remoteip"] = clientIp;

                var response =
                client.UploadValues("https://www.google.com/recaptcha/api/siteverify", values);

                var responseString = Encoding.Default.GetString(response);

                RecaptchaValidationResult tmp = JsonConvert.DeserializeObject<RecaptchaValidationResult>(responseString);

                return tmp;
            }
        }

        #endregion
    }
}
