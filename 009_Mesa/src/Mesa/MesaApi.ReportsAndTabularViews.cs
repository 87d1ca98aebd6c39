using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

using Torlaro;
using RequestResponseParameters = Torlaro.RequestResponseParameters;
using MesaUtilities;



namespace Mesa
{
    public partial class MesaApi : IDataDictionaryModel, IChartModel, IChartPagesModel, IFormulaProcessorModel
    {
        // ReportingSaveSource()                        - Save the current source of a report
        // ReportingDelete()                            - Delete the current report
        // ReportingDeleteUsersCriteria()               - delete only any replacement sql for this report
        // 
        // ReportingUploadResults()                     - upload one or more csv lists to stored procedure (can call multiple times)
        // ReportingUploadResults()                     - process List<guids> by converting most of it into csvGUIDs then call UploadResults
        // ReportingRunActivitiesCriteria()             - upload csv list of subtypes & priorities, & RunActivities()
        // ReportingRunActivitiesCriteriaEx()           - upload csv list of subtypes & priorities, & RunActivities(), & additional post activity date filter
        // ReportingSaveDesignerConfig()                - save designer configuration settings
        // ReportingLoadDesignerConfig()                - load designer configuration settings
        // ReportingUpdateReportInfo()                  - update reporting info
        // ReportingSortResults()                       - Sort the results
        // ReportingDeleteFromResults()                 - Remove items from results. Add and sort order will be preserved. 
        // ReportingPackResults()												- Pack results

        //
        // ccsp_Reporting_SaveSource
        // @reportid int
        // @subreport bit
        // @source int
        // @queryid int
        // @daterange MesaUtilities.DateRange
        //		- CustomDateRange
        // @datevalue1 Object
        //		- DaysAgo.none
        //		- DaysAgo.daysago
        //		- DaysAgo.daysfrom
        //		- CustomDateRange.past_x_days
        //		- CustomDateRange.next_x_days
        // @datevalue2 Object
        //		- DaysAgo.none
        //		- CustomDateRange.datefrom
        // @datevalue3 Object
        // @activity_types int
        // @activity_scheduledfor int
        // @activity_usersCSV csv of user GUIDs
        // @activity_showCompleted bit
        // @activity_showInactive bit
        // @activity_priorities int

        /// <summary>
        /// This method is used to save the source of a report.
        /// </summary>
        /// <param name="reportid">report id value from ReportingUpdateReportInfo or ReportingInsertNewReport</param>
        /// <param name="subreport">if false this is the main report, true this is a subreport</param>
        /// <param name="source">0=activities, 1=custom query</param>
        /// <param name="queryid">if there is a query enter it here</param>
        /// <param name="daterange">the daterange enum value</param>
        /// <param name="datevalue1">any datevalue1 daterange must have</param>
        /// <param name="datevalue2">any datevalue2 daterange must have</param>
        /// <param name="datevalue3">any datevalue3 daterange must have</param>
        /// <param name="activity_types">the activity types selected</param>
        /// <param name="activity_scheduledfor">the scheduled for value</param>
        /// <param name="activity_usersList">list of user guids</param>
        /// <param name="activity_showCompleted">yes/no show completed</param>
        /// <param name="activity_showInactive">yes/no show inactive</param>
        /// <param name="activity_priorities">the priorities</param>
        /// <param name="activestatus">True=active, False=Both</param>
        /// <returns>user presentable error, empty string for no error</returns>
        public string ReportingSaveSource(int reportid, bool subreport, int source, int queryid, DateRange daterange, object datevalue1, object datevalue2, object datevalue3, int activity_types, int activity_scheduledfor, List<Guid> activity_usersList, bool activity_showCompleted, bool activity_showInactive, int activity_priorities, ActiveObjects activestatus)
        {
            // The rights check returns before any request is built, so nothing is sent without
            // RunReports permission.
            if (!HasSecurityRights(UserPermissions.ReportingPrinting))
            {
                string strMissingRightsMsg = "You do not have rights to run reports";
                return strMissingRightsMsg;
            }

            // An empty string means success. Any exception is logged and its message becomes the
            // return value.
            string returnString = string.Empty;
            try
            {
                CBRequest request = null;
                CBResponse response = null;

                // The count of 15 must match the parameter slots 0 to 14 filled below.
                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_ReportSaveSource, 15);

                // Only DateTime values are converted to universal time. Values of other types,
                // such as day counts, pass through unchanged.
                if (datevalue1 is DateTime) datevalue1 = ((DateTime)datevalue1).ToUniversalTime();
                if (datevalue2 is DateTime) datevalue2 = ((DateTime)datevalue2).ToUniversalTime();
                if (datevalue3 is DateTime) datevalue3 = ((DateTime)datevalue3).ToUniversalTime();
                StringBuilder sbUsers = new StringBuilder();
                // User GUIDs are joined with commas and no trailing separator. An empty list gives
                // an empty string. A null list throws, and the catch below turns that into the
                // returned message.
                foreach (Guid u in activity_usersList)
                {
                    if (sbUsers.Length > 0)
                        sbUsers.AppendFormat(",{0}", u.ToString());
                    else
                        sbUsers.Append(u.ToString());
                }

                // Each parameter's slot index, not the order of these calls, decides its position
                // in the request.
                request.SetRequestParam(0, reportid);
                request.SetRequestParam(1, subreport);
                request.SetRequestParam(2, source);
                request.SetRequestParam(3, queryid);
                request.SetRequestParam(4, daterange);
                request.SetRequestParam(5, datevalue1);
                request.SetRequestParam(6, datevalue2);
                request.SetRequestParam(7, datevalue3);
                request.SetRequestParam(8, activity_types);
                request.SetRequestParam(9, activity_showCompleted);
                request.SetRequestParam(10, activity_showInactive);
                request.SetRequestParam(11, activity_priorities);
                request.SetRequestParam(12, activity_scheduledfor);
                request.SetRequestParam(13, sbUsers.ToString());
                request.SetRequestParam(14, activestatus);

                Request(request, out response);

            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                returnString = ex.Message;
            }
            return returnString;
        }

        // ccsp_Reporting_Delete
        // @reportid valid report id
        // @usersCriteriaOnly if true this only deletes users_reports for the given user
        private string impl_ReportingDelete(int reportid, bool usersCriteriaOnly, out bool bResult)
        {
            // bResult is set before the rights check, so it is false on every early return or
            // failure.
            bResult = false;
            if (!HasSecurityRights(UserPermissions.ReportingPrinting))
            {
                string strMissingRightsMsg = "You do not have rights to run reports";
                return strMissingRightsMsg;
            }

            string returnString = string.Empty;
            try
            {
                CBRequest request = null;
                CBResponse response = null;

                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_ReportDelete, 2);

                // The flag goes in slot 0 and the report id in slot 1, which is the reverse of
                // this method's argument order.
                request.SetRequestParam(0, usersCriteriaOnly);
                request.SetRequestParam(1, reportid);
                // bResult changes only when the request succeeds. A response value that does not
                // parse leaves it false.
                if (Request(request, out response))
                {
                    bResult = MesaUtilsBase.ParseBoolean(response.GetRequestParam(0), false);
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                returnString = ex.Message;
            }
            return returnString;
        }

        /// <summary>
        /// This is an interface to a stored procedure that will delete a report and all of its dependencies from the database.
        /// </summary>
        /// <param name="reportid">the report id</param>
        /// <param name="bResult">yes/no success</param>
        /// <returns>user presentable error, empty string for no error</returns>
        public string ReportingDelete(int reportid, out bool bResult)
        {
            // This is a full delete, including dependencies.
            return impl_ReportingDelete(reportid, false, out bResult);
        }

        /// <summary>
        /// This is an interface to a stored procedure that will delete users critieria for a report.
        /// </summary>
        /// <param name="reportid">the report id</param>
        /// <param name="bConfirmed">yes/no success</param>
        /// <returns>user presentable error, empty string for no error</returns>
        public string ReportingDeleteUsersCriteria(int reportid, out bool bConfirmed)
        {
            // The same call with the criteria-only flag set, so the report itself is kept.
            return impl_ReportingDelete(reportid, true, out bConfirmed);
        }

        // ccsp_ReportingUploadResults
        // @csvGUIDs CSV list of guids in text form
        // @resultsID if empty guid then create a recordset with  these guids and return it, if not empty guid then add/insert these guids into guids list
        // @resultsID used as the @sessionID for the next upload
        //csvGuids is a string containing guids delimited by commas.

        /// <summary>
        /// Uploads list of comma delimited guids to the SQL database.
        /// </summary>
        /// <param name="csvGUIDs">Comma delimited list of GUIDs represented as strings.</param>
        /// <param name="resultsID">First call with Guid.Empty & remaining calls will insert the groupings of GUIDs into the result set Guid.Empty.</param>
        public void ReportingUploadResults(string csvGUIDs, ref Guid resultsID)
        {
            try
            {
                CBRequest request = null;
                CBResponse response = null;

                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_ReportUploadResults, 2);

                // The current resultsID goes in slot 0. Guid.Empty asks for a new set, and any
                // other value appends to that set.
                request.SetRequestParam(0, resultsID);
                request.SetRequestParam(1, csvGUIDs);
                if (Request(request, 1, out response))
                {
                    // resultsID is replaced with the id the server returns, and that id must be
                    // passed to the next upload. On failure it keeps its incoming value.
                    resultsID = MesaUtilsBase.ParseGuid(response.GetRequestParam(0));
                }
            }
            catch (Exception ex)
            {
                // Errors are handled here and not returned. The caller only sees resultsID left
                // unchanged.
                CustomExceptionHandler.HandleException(ex, true);
            }
        }

        /// <summary>
        /// Uploads list of comma delimited guids to the SQL database.
        /// </summary>
        /// <param name="list">List of Guids created by the caller.</param>
        /// <returns>Guid recordsetId of the result set.</returns>
        public Guid ReportingUploadResults(List<Guid> list)
        {
            Guid id = Guid.Empty;
            // GUIDs in each chunk are joined with ';' before upload.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < list.Count; ++i)
            {
                if (sb.Length > 0)
                    sb.Append(";");
                sb.Append(list[i]);
                // Flush a chunk once it reaches 7900 characters. Each GUID adds 36 characters plus
                // one separator, so after n GUIDs the buffer holds 37n - 1 characters. The first
                // flush therefore comes after the 214th GUID, at 7917 characters. A chunk can pass
                // 7900 by at most one GUID.
                if (sb.Length >= 7900)
                {
                    // id starts as Guid.Empty, so the first chunk creates the result set. The
                    // overload updates id from the response, which makes each later chunk go into
                    // that same set in list order.
                    ReportingUploadResults(sb.ToString(), ref id);
                    // Clearing the buffer means the next chunk starts without a leading separator,
                    // because the check above only adds one when the buffer is non-empty.
                    sb.Length = 0;
                }

            }
            // Send the remainder that did not reach the threshold. An empty list makes no call at
            // all and returns Guid.Empty.
            if (sb.Length > 0)
            {
                ReportingUploadResults(sb.ToString(), ref id);
            }
            return id;
        }

        // ccsp_Reporting_RunActivities
        // @findInactive
        // @findCompleted
        // @userids = csv list of user guids
        // @subTypeFilter
        // @priorityFilter
        // executes activity_getactivities with some criteria

        /// <summary>
        /// This interface is used to run activity report with a base search criteria.
        /// </summary>
        /// <param name="findInactive">include inactive activities</param>
        /// <param name="findCompleted">include completed activities</param>
        /// <param name="userIds">csv list of valid userids</param>
        /// <param name="subTypeFilter">a comma delimited list of subTypes - Tasks or a currency amount.</param>
        /// <param name="priorityFilter">a comma delimited list of priorities - Low, Normal, High, Highest</param>
        /// <param name="recordsetID">guid of the created results recordset</param>
        /// <returns>user presentable error, empty string for no error</returns>
        public string ReportingRunActivitiesCriteria(bool findInactive, bool findCompleted, string userIds, string subTypeFilter, string priorityFilter, DateTime startDate, DateTime endDate, out Guid recordsetID)
        {
            // Guid.Empty and false are passed as the defaults for parentId and fromLinked.
            return ReportingRunActivitiesCriteria(findInactive, findCompleted, userIds, subTypeFilter, priorityFilter, startDate, endDate, Guid.Empty, false, out recordsetID);
        }

        /// <summary>
        /// This interface is used to run activity report with a base search criteria.
        /// </summary>
        public string ReportingRunActivitiesCriteria(bool findInactive, bool findCompleted, string userIds, string subTypeFilter, string priorityFilter, DateTime startDate, DateTime endDate, Guid parentId, bool fromLinked, out Guid recordsetID)
        {
            // recordsetID is Guid.Empty unless the request succeeds and returns an id.
            recordsetID = new Guid();
            string returnString = String.Empty;
            try
            {
                CBRequest request = null;
                CBResponse response = null;

                // Nine parameters, slots 0 to 8. The dates are sent as given, with no UTC
                // conversion here.
                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_ReportRunActivityCriteria, 9);

                request.SetRequestParam(0, findInactive);
                request.SetRequestParam(1, findCompleted);
                request.SetRequestParam(2, userIds);
                request.SetRequestParam(3, subTypeFilter);
                request.SetRequestParam(4, priorityFilter);

                request.SetRequestParam(5, startDate);
                request.SetRequestParam(6, endDate);
 
                request.SetRequestParam(7, parentId);
                request.SetRequestParam(8, fromLinked);


                // The count passed here equals the number of response values read below, which is
                // one.
                if (Request(request, 1, out response))
                {
                    recordsetID = MesaUtilsBase.ParseGuid(response.GetRequestParam(0));
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                returnString = ex.Message;
            }
            return returnString;
        }

        private string ReportingActivitiesPostFilter(Guid resultsID, DateTime startDate, DateTime endDate)
        {
            // The dates are turned into strings with ToString, so their text follows the current
            // culture settings.
            string strStartDateOrg = startDate.ToString();
            string strEndDateOrg = endDate.ToString();
            // The UTC strings start as copies of the originals, so an unbounded side is sent with
            // identical text in both forms.
            string strStartDate = startDate.ToString();
            string strEndDate = endDate.ToString();

            // Only real bounds are converted to universal time. The sentinels keep their exact
            // value.
            if (startDate != DateTime.MinValue)
                strStartDate = startDate.ToUniversalTime().ToString();
            if (endDate != DateTime.MaxValue)
                strEndDate = endDate.ToUniversalTime().ToString();

            string returnString = String.Empty;
            try
            {
                CBRequest request = null;
                CBResponse response = null;

                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_ReportPostGetActivitiesFilter, 5);

                request.SetRequestParam(0, resultsID);
                // The original local strings and the UTC strings are both sent, in that order, at
                // parameters 1-2 and 3-4.
                request.SetRequestParam(1, strStartDateOrg);    
                request.SetRequestParam(2, strEndDateOrg);
                request.SetRequestParam(3, strStartDate);
                request.SetRequestParam(4, strEndDate);

                 Request(request, 1, out response);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                returnString = ex.Message;
            }
            return returnString;
        }

        /// <summary>
        /// This interface is used to run activity report with a base search criteria.   If (startDate and endDate are not equal to MinValue & MaxValue) we will additionally do a locale adjusted filter on all the ongoing/effective dates
        /// </summary>
        /// <param name="findInactive">include inactive activities</param>
        /// <param name="findCompleted">include completed activities</param>
        /// <param name="userIds">csv list of valid userids</param>
        /// <param name="subTypeFilter">a comma delimited list of subTypes - Tasks or a currency amount.</param>
        /// <param name="priorityFilter">a comma delimited list of priorities - Low, Normal, High, Highest</param>
        /// <param name="startDate">Only Activities on or after this date. Not included if equals DateTime.MinValue.</param>
        /// <param name="endDate">Only Activities on or before this date.  Not included if equals DateTime.MaxValue</param>
        /// <param name="recordsetID">guid of the created results recordset</param>
        /// <returns>user presentable error, empty string for no error</returns>
        public string ReportingRunActivitiesCriteriaEx(bool findInactive, bool findCompleted, string userIds, string subTypeFilter, string priorityFilter, DateTime? startDate, DateTime? endDate, out Guid recordsetID)
        {
            // A null date becomes the MinValue or MaxValue sentinel, which the next overload
            // treats as no bound on that side.
            return ReportingRunActivitiesCriteriaEx(findInactive, findCompleted, userIds, subTypeFilter, priorityFilter, startDate ?? DateTime.MinValue, endDate ?? DateTime.MaxValue, Guid.Empty, false, out recordsetID);
        }

        public string ReportingRunActivitiesCriteriaEx(bool findInactive, bool findCompleted, string userIds, string subTypeFilter, string priorityFilter, DateTime startDate, DateTime endDate, Guid parentId, bool fromLinked, out Guid recordsetID)
        {
            // The server query runs on a window widened by one day on each side.
            // ReportingActivitiesPostFilter then trims the results to the exact dates. For
            // example, 10 to 12 March is queried as 9 to 13 March.
            DateTime startPrepicked = startDate;
            DateTime endPrepicked = endDate;
            // MinValue and MaxValue mean an unbounded side. They are left as they are, because
            // AddDays past either limit throws ArgumentOutOfRangeException.
            if (startDate != DateTime.MinValue)
                startPrepicked = startDate.AddDays(-1);
            if (endDate != DateTime.MaxValue)
                endPrepicked = endDate.AddDays(1);

            string result = ReportingRunActivitiesCriteria(findInactive, findCompleted, userIds, subTypeFilter, priorityFilter, startPrepicked, endPrepicked, parentId, fromLinked, out recordsetID);
            // A non-empty string is an error message. Return it without post-filtering, since
            // recordsetID may not name a usable set.
            if (result != string.Empty)
                return result;     // error

            else if (startDate == DateTime.MinValue && endDate == DateTime.MaxValue)
                return result;

            // ok filter all those guids to make sure they are within their 
            // ongoing, pastdue, presentdue, effective (eval_startdate to eval_enddate) period
            result = ReportingActivitiesPostFilter(recordsetID, startDate, endDate);

            return result;
        }

        // ccsp_Reporting_SaveConfig
        // @xml 
        /// <summary>
        /// This interface is used to save designer config .
        /// </summary>
        /// <param name="xml">xml config file</param>
        /// <returns>user presentable error, empty string for no error</returns>		
        public string ReportingSaveDesignerConfig(string xml)
        {
            // The designer configuration calls are gated by RunReports, like report saving.
            if (!HasSecurityRights(UserPermissions.ReportingPrinting))
            {
                string strMissingRightsMsg = "You do not have rights to run reports";
                return strMissingRightsMsg;
            }

            string returnString = string.Empty;
            try
            {
                CBRequest request = null;
                CBResponse response = null;

                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_ReportDesignerConfig, 1);

                request.SetRequestParam(0, xml);
                Request(request, out response);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                returnString = ex.Message;
            }
            return returnString;
        }

        // ccsp_Reporting_LoadConfig
        /// <summary>
        /// This interface is used to load designer config .
        /// </summary>
        /// <param name="xml">xml config file</param>
        /// <returns>user presentable error, empty string for no error</returns>
        public string ReportingLoadDesignerConfig(out string xml)
        {
            // xml is empty on a rights failure, an exception, or an unsuccessful request.
            xml = string.Empty;
            if (!HasSecurityRights(UserPermissions.ReportingPrinting))
            {
                string strMissingRightsMsg = "You do not have rights to run reports";
                return strMissingRightsMsg;
            }

            string returnString = string.Empty;
            try
            {
                CBRequest request = null;
                CBResponse response = null;

                // This is sent as a Query with no parameters.
                BuildRequest(ref request, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_ReportDesignerConfig, 0);
                if (Request(request, 1, out response))
                {
                    xml = MesaUtilsBase.ParseString(response.GetRequestParam(0));
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                returnString = ex.Message;
            }
            return returnString;
        }


        // ccsp_Reporting_UpdateReportInfo
        /// <summary> 
        /// This interface is used to update report info.
        /// </summary>
        /// <param name="reportId">valid report Id if new then -1</param>
        /// <param name="name">name of the report</param>
        /// <param name="section">name of the report section</param>
        /// <param name="description">report description</param>
        /// <param name="bPublic">is this publicly available</param>
        /// <param name="bProtected">is this report protected from editing</param>
        /// <returns>user presentable error, empty string for no error</returns>		
        public string ReportingUpdateReportInfo(int reportId, string name, string section, string description, bool bPublic, bool bProtected)
        {
            if (!HasSecurityRights(UserPermissions.ReportingPrinting))
            {
                string strMissingRightsMsg = "You do not have rights to run reports";
                return strMissingRightsMsg;
            }

            string returnString = string.Empty;
            try
            {
                CBRequest request = null;
                CBResponse response = null;

                // Six parameters, slots 0 to 5. Per the parameter notes above, a reportId of -1
                // stands for a new report.
                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_ReportUpdateRepInfo, 6);

                request.SetRequestParam(0, reportId);
                request.SetRequestParam(1, name);
                request.SetRequestParam(2, section);
                request.SetRequestParam(3, description);
                request.SetRequestParam(4, bPublic);
                request.SetRequestParam(5, bProtected);
                Request(request, out response);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                returnString = ex.Message;
            }
            return returnString;
        }

        /// <summary>
        /// This interface is used to sort already downloaded results .
        /// </summary>
        /// <param name="recordsetID">the results set to be sorted</param>
        /// <param name="objectType">the object type</param>
        /// <param name="sortByArgs">string array terms: eg. trim(contacts.firstName) or trim(entities.entityname) (this must be a logical field for the object type)</param>
        /// <param name="sortOrderArgs">null array or the appropriate order ASC or DESC</param>
        /// <returns>user presentable error, empty string for no error</returns>		
        public string ReportingSortResults(Guid recordsetID, int objectType, string sortByArgs, string sortOrderArgs)
        {
            string returnString = string.Empty;
            try
            {
                // The sort is delegated to the request manager rather than built as a request
                // here; the grid's order is "asc" or "desc".
                _requestManager.SortItemList(recordsetID, objectType, sortByArgs,
                    string.Equals(sortOrderArgs, "desc", StringComparison.OrdinalIgnoreCase) ? SortDirection.Descending : SortDirection.Ascending, false);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                returnString = ex.Message;
            }
            return returnString;
        }


        /// <summary>
        /// This interface is used to remove results from given result set.  Add and sort order should be preserved. 
        /// </summary>
        /// <param name="recordsetID">GUID, result set to remove from.</param>
        /// <param name="removeList">GUIDs to remove from the results set.</param>
        /// <param name="found">outputs true if one or more removeList guids were found</param>
        /// <returns>user presentable error, empty string for no error</returns>		
        public string ReportingDeleteFromResults(Guid recordsetID, string removeList, out bool found)
        {
            // found is false unless the request succeeds and its response value parses as true.
            found = false;
            string returnString = string.Empty;

            try
            {
                CBRequest request = null;
                CBResponse response = null;

                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_ReportDeleteFromResults, 2);

                request.SetRequestParam(0, recordsetID);
                request.SetRequestParam(1, removeList);

                // removeList is passed through as one string. Its format is not checked here.
                if (Request(request, out response))
                {
                    found = MesaUtilsBase.ParseBoolean(response.GetRequestParam(0), false);
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                returnString = ex.Message;
            }
            return returnString;
        }



        public string ReportingPackResults(Guid recordsetID, out bool modified)
        {
            // modified is false unless the request succeeds and reports true.
            modified = false;
            string returnString = string.Empty;

            try
            {
                CBRequest request = null;
                CBResponse response = null;

                // This takes only the result set id.
                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_ReportPackResults, 1);

                request.SetRequestParam(0, recordsetID);

                if (Request(request, out response))
                {
                    modified = MesaUtilsBase.ParseBoolean(response.GetRequestParam(0), false);
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                returnString = ex.Message;
            }
            return returnString;
        }



        public string ReportingSearchResults(Guid recordsetID, string guidList, out bool found)
        {
            // found is false unless the request succeeds and its response parses as true.
            found = false;
            string returnString = string.Empty;

            try
            {
                CBRequest request = null;
                CBResponse response = null;

                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_ReportSearchResults, 2);

                request.SetRequestParam(0, recordsetID);
                request.SetRequestParam(1, guidList);

                if (Request(request, out response))
                {
                    found = MesaUtilsBase.ParseBoolean(response.GetRequestParam(0), false);
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                returnString = ex.Message;
            }
            return returnString;
        }




        /// <summary>
        /// Gets the first unique name for a report based on the prefix and section.  If any exist it will append increasing numbers unitl it finds a unique number.
        /// </summary>
        /// <param name="prefix">the base prefix</param>
        /// <param name="section">the report section</param>
        /// <param name="reportName">the resultant guarenteed unique name</param>
        /// <returns>user presentable error, empty string for no error</returns>		
        public string ReportingGetUniqueName(string prefix, string section, out string reportName)
        {
            // reportName stays empty on a rights failure or an unsuccessful request.
            reportName = string.Empty;
            if (!HasSecurityRights(UserPermissions.ReportingPrinting))
            {
                string strMissingRightsMsg = "You do not have rights to run reports";
                return strMissingRightsMsg;
            }

            string returnString = string.Empty;
            try
            {
                CBRequest request = null;
                CBResponse response = null;

                BuildRequest(ref request, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_ReportUniqueName, 2);

                request.SetRequestParam(0, prefix);
                request.SetRequestParam(1, section);
                // The name comes back in response slot 0.
                if (Request(request, 1, out response))
                {
                    reportName = MesaUtilsBase.ParseString(response.GetRequestParam(0));
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                returnString = ex.Message;
            }
            return returnString;
        }



        /// <summary>
        /// This interface is used to as part of uploading a report to save a subreport
        /// </summary>
        /// <param name="reportid">main report id</param>
        /// <param name="subreportid">the subreport id, -1 if new; returns the new subreport id</param>
        /// <param name="objecttype">subreport type</param>
        /// <param name="name">name of subreport</param>
        /// <param name="timestamp">timestamp</param>
        /// <param name="result">true for successful save</param>
        /// <returns>user presentable error, empty string for no error</returns>
        public string ReportingSaveSubreport(int reportid, ref int subreportid, int objecttype, string name, DateTime timestamp, out bool result)
        {
            // result is false and subreportid is unchanged on any early return or exception.
            result = false;
            if (!HasSecurityRights(UserPermissions.ReportingPrinting))
            {
                string strMissingRightsMsg = "You do not have rights to run reports";
                return strMissingRightsMsg;
            }

            string returnString = string.Empty;
            try
            {
                CBRequest request = null;
                CBResponse response = null;

                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_ReportSaveSubreport, 5);

                request.SetRequestParam(0, reportid);
                request.SetRequestParam(1, subreportid);
                request.SetRequestParam(2, objecttype);
                request.SetRequestParam(3, name);
                request.SetRequestParam(4, timestamp);

                // Two response values are expected: the subreport id, then the success flag.
                if (Request(request, 2, out response))
                {
                    // subreportid is overwritten with the server's id, or with -1 if that value
                    // does not parse.
                    subreportid = MesaUtilsBase.ParseInteger(response.GetRequestParam(0), -1);
                    result = MesaUtilsBase.ParseBoolean(response.GetRequestParam(1), false);
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                returnString = ex.Message;
            }
            return returnString;
        }

        /// <summary>
        /// This interface is used to as part of uploading a report to delete subreport entries with a valid reportid that do not have the timestamp
        /// </summary>
        /// <param name="reportid">main report id</param>
        /// <param name="timestamp">timestamp</param>
        /// <param name="result">any other entries will have this returned as a non-negative integer</param>
        /// <returns>user presentable error, empty string for no error</returns>
        public string ReportingDeleteSubreports(int reportid, DateTime timestamp, out int result)
        {
            // result starts at 0 and is only replaced when the request succeeds.
            result = 0;
            if (!HasSecurityRights(UserPermissions.ReportingPrinting))
            {
                string strMissingRightsMsg = "You do not have rights to run reports";
                return strMissingRightsMsg;
            }

            string returnString = string.Empty;
            try
            {
                CBRequest request = null;
                CBResponse response = null;

                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_ReportDeleteSubreports, 2);

                request.SetRequestParam(0, reportid);
                request.SetRequestParam(1, timestamp);

                if (Request(request, 1, out response))
                {
                    // A value that does not parse yields -1, which is distinct from any
                    // non-negative count.
                    result = MesaUtilsBase.ParseInteger(response.GetRequestParam(0), -1);
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                returnString = ex.Message;
            }
            return returnString;
        }

        // ccsp @id int, @viewtype int, @objecttype int, @name nvarchar(64), @description nvarchar(256), @queryID int, @showfromlinked bit, @ispublic bit, @isprotected bit, @isdefault bit, @isreadonly bit, @sortby varchar(128), @sortorder varchar(8), @filterOptions varchar(128), @viewsize int, @detail varchar(max)
        public string TabularViewUpdate(ref int id, int viewtype, int objecttype, string name, string description, int queryID, bool showfromlinked, bool ispublic, bool isprotected, bool isdefault, bool isreadonly, string sortby, string sortorder, string filterOptions, int viewsize, string detail)
        {
            string returnString = string.Empty;
            try
            {
                CBRequest request = null;
                CBResponse response = null;

                // This builds the same 17-slot request as the other TabularView update calls. Slot
                // 16 selects the operation.
                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_TabularViewUpdate, 17);

                // The slots are filled out of numeric order. Only the index matters, so viewtype
                // goes in slot 2 and objecttype in slot 1, unlike the argument order.
                request.SetRequestParam(0, id);
                request.SetRequestParam(2, viewtype);
                request.SetRequestParam(1, objecttype);
                request.SetRequestParam(3, name);
                request.SetRequestParam(4, description);
                request.SetRequestParam(5, showfromlinked);
                request.SetRequestParam(6, sortby);
                request.SetRequestParam(7, sortorder);
                request.SetRequestParam(9, queryID);
                request.SetRequestParam(8, filterOptions);
                request.SetRequestParam(10, ispublic);
                request.SetRequestParam(11, isprotected);
                request.SetRequestParam(12, isdefault);
                request.SetRequestParam(13, isreadonly);
                request.SetRequestParam(14, viewsize);
                request.SetRequestParam(15, detail);
                // Operation code 1 saves every field. The detail-only and show-from-linked calls
                // use codes 2 and 3.
                request.SetRequestParam(16, 1);					// code for saving actual changes, all others will be updateDetail

                if (Request(request, 1, out response))
                {
                    // id is replaced with the server's id, so an insert returns the new id. A
                    // response that does not parse gives -1.
                    id = MesaUtilsBase.ParseInteger(response.GetRequestParam(0), -1);
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                returnString = ex.Message;
            }
            return returnString;
        }

        /// <summary>
        /// Builds a 17-slot TabularViewUpdate request with placeholder values in every slot: -1 for
        /// ids and codes, empty strings for text, and false or 0 for flags. Callers overwrite only
        /// the slots their operation uses.
        /// </summary>
        private CBRequest CreateTabularViewUpdateRequest()
        {
            CBRequest request = null;

            BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_TabularViewUpdate, 17);
            // Slot 16 is set to -1 here, so every caller must set its own operation code.
            request.SetRequestParam(16, -1);
            request.SetRequestParam(0, -1);
            request.SetRequestParam(14, -1);
            request.SetRequestParam(15, string.Empty);
            request.SetRequestParam(2, -1);
            request.SetRequestParam(1, -1);
            request.SetRequestParam(3, string.Empty);
            request.SetRequestParam(4, string.Empty);
            request.SetRequestParam(5, false);
            request.SetRequestParam(6, string.Empty);
            request.SetRequestParam(7, string.Empty);
            request.SetRequestParam(9, -1);
            request.SetRequestParam(8, string.Empty);
            request.SetRequestParam(10, 0);
            request.SetRequestParam(11, 0);
            request.SetRequestParam(12, 0);
            request.SetRequestParam(13, 0);

            return request;
        }

        /// <summary>
        /// Updates the detail field in tabularViews 
        /// </summary>
        /// <param name="id">the tabular view id</param>
        /// <param name="viewSize">the view size</param>
        /// <param name="detail">the detail to save</param>
        /// <returns>user presentable error, empty string for no error</returns>
        public string TabularViewUpdateDetail(int id, int viewSize, string detail)
        {
            string returnString = string.Empty;
            try
            {
                CBRequest request = null;
                CBResponse response = null;

                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_TabularViewUpdate, 17);

                // Only the id, view size, detail and operation code 2 carry real values. The
                // remaining slots get the same placeholders as CreateTabularViewUpdateRequest.
                request.SetRequestParam(0, id);
                request.SetRequestParam(14, viewSize);
                request.SetRequestParam(15, detail);
                request.SetRequestParam(16, 2);
                // above params are updated
                // below values have to do with creating a new tabular view.   currently don't ever expect a new one from updateDetail.
                request.SetRequestParam(2, -1);
                request.SetRequestParam(1, -1);
                request.SetRequestParam(3, string.Empty);
                request.SetRequestParam(4, string.Empty);
                request.SetRequestParam(5, false);
                request.SetRequestParam(6, string.Empty);
                request.SetRequestParam(7, string.Empty);
                request.SetRequestParam(9, -1);
                request.SetRequestParam(8, string.Empty);
                request.SetRequestParam(10, 0);
                request.SetRequestParam(11, 0);
                request.SetRequestParam(12, 0);
                request.SetRequestParam(13, 0);

                // The response is not read. Success is reported only by the absence of an
                // exception.
                Request(request, 1, out response);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                returnString = ex.Message;
            }
            return returnString;

        }

        public string TabularViewUpdateShowFromLinked(int id, int viewSize, bool showFromLinked)
        {
            string returnString = string.Empty;
            try
            {
                CBResponse response = null;

                // The placeholders go in first, and the slots set below then replace them.
                CBRequest request = CreateTabularViewUpdateRequest();  // -1's so no future modification happens
                // Operation code 3 updates only showFromLinked, which sits in slot 5.
                request.SetRequestParam(16, 3);					// code for updating showFromLinked

                request.SetRequestParam(0, id);
                request.SetRequestParam(14, viewSize);
                // Slot 5 is the same slot the full save uses for showfromlinked.
                request.SetRequestParam(5, showFromLinked);

                Request(request, 1, out response);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                returnString = ex.Message;
            }
            return returnString;
        }

        /// <summary>
        /// ccsp, @tabularviewID int
        /// </summary>
        /// <param name="tabularviewID">the tabular view id</param>
        /// <returns>user presentable error, empty string for no error</returns>
        public string TabularViewDelete(int tabularviewID)
        {
            string returnString = string.Empty;
            try
            {
                CBRequest request = null;
                CBResponse response = null;

                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_TabularViewDelete, 1);
                request.SetRequestParam(0, tabularviewID);
                // No response values are read, so the expected count is 0.
                Request(request, 0, out response);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                returnString = ex.Message;
            }
            return returnString;
        }


        /// <summary>
        /// The view list is fetched through the request manager and replaces whatever
        /// dsTabularViews held.
        /// </summary>
        public string TabularViewGet(int objectType, TabularViewType viewType, bool includePublic, bool showAll, ref DataSet dsTabularViews)
        {
            string returnString = string.Empty;
            try
            {
                dsTabularViews = _requestManager.Get_TabularViews(objectType, viewType);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                returnString = ex.Message;
            }
            return returnString;
        }

        /// <summary>
        /// The defaults are fetched through the request manager, keyed by the field list and
        /// resolution.
        /// </summary>
        public string TabularViewGetColWidthDefaults(string fields, int resolution, ref DataSet dsDefColWidth)
        {
            string returnString = string.Empty;
            try
            {
                dsDefColWidth = _requestManager.Get_TabularViewColWidthDefaults(fields, resolution);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                returnString = ex.Message;
            }
            return returnString;
        }

        /// <summary>
        /// ccsp @tabularViewID int, @objecttype int, @viewType int
        /// </summary>
        public void TabularViewGetDetail(int tabularViewID, int objecttype, int viewType, int viewSize, ref DataSet dsDetail)
        {
            // On failure dsDetail keeps its incoming value. The error is handled here and not
            // returned.
            try
            {
                dsDetail = _requestManager.Get_TabularViewDetail(tabularViewID, objecttype, viewType, viewSize);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }
        }

    }
}
