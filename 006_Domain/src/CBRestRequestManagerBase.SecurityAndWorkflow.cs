/*
 * Wraps one remote request per public method, grouped around security profiles, workflows, list
 * and tabular-view settings, result sets, formulas, account summaries and email. Every method
 * follows the same order. GetRequest creates the request from a method name and a Get or Set type.
 * The arguments are added in parameter order. Request sends it, and HandleResponse receives the
 * response before any value is read from it. Results are then read from numbered response slots,
 * either parsed with MesaUtilsBase helpers, cast with as, or read as arrays with GetArray, so the
 * slot layout each method expects must match what the remote method returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MesaUtilities;
using Mesa;
using Models;

namespace Domain
{
    /// <summary>
    /// Security, workflow, list-setting, result-set and mail members of ICBRequestManager, sent
    /// the same way as the other request methods.
    /// </summary>
    public partial class CBRestRequestManagerBase
    {
        /// <summary>
        /// Saves an object without checking required fields, as the other SaveObject overloads do.
        /// </summary>
        public CBObjectData SaveObject(CBObjectInfo objectInfo, CBKeyValuePairCollection fieldChanges)
        {
            // Forwards to the three-argument overload with false as the third value, so all the
            // saving work and the response handling happen there.
            return SaveObject(objectInfo, fieldChanges, false);
        }

        public void ApplySecurityProfile(List<Guid> userids, int profileid, string name, int records)
        {
            // Set methods build a RequestMethod object instead of using the name-and-type overload
            // of GetRequest. The four values are added in parameter order, and no response value
            // is read, so the caller gets nothing back beyond what HandleResponse does.
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_ApplySecurityProfile", RequestType = RequestType.Set });
            request.Add(userids);
            request.Add(profileid);
            request.Add(name);
            request.Add(records);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public string CalculateFormula(int formulaId)
        {
            // Get requests use the shorter GetRequest overload, passing the remote method name and
            // RequestType.Get directly.
            CBAPIRequest request = GetRequest("Get_CalculateFormula", RequestType.Get);
            request.Add(formulaId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The formula result is read from slot 0 as a string through ParseString. Any numeric
            // formula result reaches the caller as text, not as a number.
            return MesaUtilsBase.ParseString(response[0]);
        }

        public void ChangePassword(string OldPassword, string NewPassword)
        {
            // Both passwords are sent exactly as given, old first and then new. Swapping the Add
            // calls would swap their meaning on the remote side.
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_ChangePassword", RequestType = RequestType.Set });
            request.Add(OldPassword);
            request.Add(NewPassword);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public void CreateCustomSecurityProfile(ProfileList[] list, string Name)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_CreateCustomSecurityProfile", RequestType = RequestType.Set });
            // The whole ProfileList array is added as one value, followed by the name. This is two
            // request values in all, however long the array is.
            request.Add(list);
            request.Add(Name);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public void DeleteSecurityProfile(int profileid)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_DeleteSecurityProfile", RequestType = RequestType.Set });
            request.Add(profileid);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public void DeleteWithResultSet(Guid resultsId, bool clearResults)
        {
            // This overload sends only two values and reads nothing back. The overload below uses
            // the same remote name but sends a third value and reads four result slots.
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_DeleteWithResultSet", RequestType = RequestType.Set });
            request.Add(resultsId);
            request.Add(clearResults);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public void DeleteWithResultSet(Guid resultsId, bool clearResults, out int totalRecords, out DeletionInfoModel DeletionInfoModel, out bool inBackground, out string errorMessage, bool isUserAction = false)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_DeleteWithResultSet", RequestType = RequestType.Set });
            request.Add(resultsId);
            request.Add(clearResults);
            // isUserAction is always added after clearResults, even when the caller leaves it at
            // its default of false. So this overload always sends three values.
            request.Add(isUserAction);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The four out values are read from slots 0 to 3 in order. ParseInteger is given -1 as
            // its default here, so a caller seeing totalRecords of -1 cannot tell it apart from a
            // count that was not returned.
            totalRecords = MesaUtilsBase.ParseInteger(response[0], -1);
            // The as cast gives null, without throwing, when slot 1 is null or holds another type.
            // Callers must check DeletionInfoModel before using it.
            DeletionInfoModel = response[1] as DeletionInfoModel;
            // inBackground defaults to false through ParseBoolean, so an absent slot 2 reads the
            // same as a deletion that did not run in the background.
            inBackground = MesaUtilsBase.ParseBoolean(response[2], false);
            errorMessage = MesaUtilsBase.ParseString(response[3]);
        }

        public MapAddressModel[] GetAddresses(Guid resultsId, int objectType, int startIndex, int pageSize)
        {
            CBAPIRequest request = GetRequest("Get_GetAddresses", RequestType.Get);
            request.Add(resultsId);
            request.Add(objectType);
            // startIndex and pageSize are forwarded unchanged. No paging is done here, so all page
            // bounds are applied by the remote method.
            request.Add(startIndex);
            request.Add(pageSize);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // GetArray reads slot 0 as an array of MapAddressModel. Every array-returning method
            // below reads its result the same way.
            return response.GetArray<MapAddressModel>(0);
        }

        public MatterDashboard GetBillingEntrySummary(Guid BillableId, bool showPosted, DateTime? billingStartDate = null, DateTime? billingEndDate = null)
        {
            CBAPIRequest request = GetRequest("Get_GetBillingEntrySummary", RequestType.Get);
            request.Add(BillableId);
            request.Add(showPosted);
            // Both nullable dates are added even when they are null. The request therefore always
            // carries four values in the same positions, whether or not the caller gave a date
            // range.
            request.Add(billingStartDate);
            request.Add(billingEndDate);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as MatterDashboard;
        }

        public CBUserSecuritySettings GetCBUserSecuritySettings(Guid userid)
        {
            CBAPIRequest request = GetRequest("Get_GetCBUserSecuritySettings", RequestType.Get);
            request.Add(userid);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as CBUserSecuritySettings;
        }

        public CBCustomizeListModel GetCustomListSettings(int objectType, TabularViewType viewType, int customViewId = -1, ListDefault defaultType = default(ListDefault), int gridId = -1, bool includeDropDowns = false)
        {
            // All six values are always sent, including the defaults of -1 for customViewId and
            // gridId and default(ListDefault) for defaultType. The remote side sees the same
            // positions whether or not optional arguments were passed.
            CBAPIRequest request = GetRequest("Get_GetCustomListSettings", RequestType.Get);
            request.Add(objectType);
            request.Add(viewType);
            request.Add(customViewId);
            request.Add(defaultType);
            request.Add(gridId);
            request.Add(includeDropDowns);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The as cast yields null when slot 0 is missing or of another type. Callers should
            // check the returned CBCustomizeListModel for null.
            return response[0] as CBCustomizeListModel;
        }

        public DefaultSecurityByObject[] GetDefaultSecurityForUser(Guid userid)
        {
            CBAPIRequest request = GetRequest("Get_GetDefaultSecurityForUser", RequestType.Get);
            request.Add(userid);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The user id is the only value sent. The result is one DefaultSecurityByObject entry
            // per array element from slot 0.
            return response.GetArray<DefaultSecurityByObject>(0);
        }

        public GroupInfo[] GetGroupList(int profileid)
        {
            CBAPIRequest request = GetRequest("Get_GetGroupList", RequestType.Get);
            request.Add(profileid);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // Groups are looked up by security profile id here. SaveGroupList below writes the
            // same kind of group list for a profile.
            return response.GetArray<GroupInfo>(0);
        }

        public BasicObject[] GetLinkedObjects(Guid resultsId, bool includeDependantObjects)
        {
            CBAPIRequest request = GetRequest("Get_GetLinkedObjects", RequestType.Get);
            request.Add(resultsId);
            // includeDependantObjects is sent as a second value after the results id. It changes
            // only what the remote method returns, not how this method reads slot 0.
            request.Add(includeDependantObjects);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<BasicObject>(0);
        }

        public ListFilterResults GetObjectsByFieldsAndValues(int searchedObjectType, CBKeyValuePairCollection searchFieldAndValue, SearchType searchType, int objectType)
        {
            CBAPIRequest request = GetRequest("Get_GetObjectsByFieldsAndValues", RequestType.Get);
            request.Add(searchedObjectType);
            // The key-value collection is added as one request value between the two object types.
            // searchedObjectType goes first and objectType goes last, so swapping these two
            // integer arguments would not be caught by the compiler.
            request.Add(searchFieldAndValue);
            request.Add(searchType);
            request.Add(objectType);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as ListFilterResults;
        }

        public ListFilterResults GetObjectsByMergingResults(int objectType, List<Guid> resultsToMerge, MergeType mergeType, bool deleteAfterMerge = true)
        {
            CBAPIRequest request = GetRequest("Get_GetObjectsByMergingResults", RequestType.Get);
            request.Add(objectType);
            request.Add(resultsToMerge);
            request.Add(mergeType);
            // deleteAfterMerge defaults to true. Callers that omit it ask for the merged result
            // sets to be deleted after merging.
            request.Add(deleteAfterMerge);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as ListFilterResults;
        }

        public BasicObject[] GetObjectsByPhoneNumber(string phoneNumber, int objectType)
        {
            CBAPIRequest request = GetRequest("Get_GetObjectsByPhoneNumber", RequestType.Get);
            // The phone number is sent as written. No formatting or normalising is done before the
            // request.
            request.Add(phoneNumber);
            request.Add(objectType);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<BasicObject>(0);
        }

        public UserPermission[] GetProfilePermissions(int profileid)
        {
            CBAPIRequest request = GetRequest("Get_GetProfilePermissions", RequestType.Get);
            request.Add(profileid);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // Permissions for a profile come back as a UserPermission array from slot 0.
            return response.GetArray<UserPermission>(0);
        }

        public CBUserSecuritySettings GetProfileSecuritySettings(int profileid)
        {
            // This returns the same CBUserSecuritySettings type as GetCBUserSecuritySettings, but
            // it is keyed by profile id instead of user id.
            CBAPIRequest request = GetRequest("Get_GetProfileSecuritySettings", RequestType.Get);
            request.Add(profileid);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as CBUserSecuritySettings;
        }

        public QuickLink[] GetQuickLinks()
        {
            // No arguments are added, so the request carries only the method name and type.
            CBAPIRequest request = GetRequest("Get_GetQuickLinks", RequestType.Get);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<QuickLink>(0);
        }

        public CBKeyValuePair[] GetRelatedTabItemCounts(Guid objectId, int objectType)
        {
            CBAPIRequest request = GetRequest("Get_GetRelatedTabItemCounts", RequestType.Get);
            request.Add(objectId);
            request.Add(objectType);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // Item counts come back as CBKeyValuePair entries rather than plain numbers. Each
            // pair's value has to be read by the caller.
            return response.GetArray<CBKeyValuePair>(0);
        }

        public CBEditRelatedItems GetRelatedTabSettings(int objectType)
        {
            CBAPIRequest request = GetRequest("Get_GetRelatedTabSettings", RequestType.Get);
            request.Add(objectType);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // A null result from the as cast means slot 0 was empty or of another type.
            // SaveRelatedTabSettings sends this same type back.
            return response[0] as CBEditRelatedItems;
        }

        public Role[] GetRoles(RoleType type, bool includeInactive)
        {
            CBAPIRequest request = GetRequest("Get_GetRoles", RequestType.Get);
            // The RoleType value and the includeInactive flag are sent in that order. The result
            // is a Role array.
            request.Add(type);
            request.Add(includeInactive);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<Role>(0);
        }

        public SecuritySettings GetSecurityForObject(Guid objectId, int objectType)
        {
            CBAPIRequest request = GetRequest("Get_GetSecurityForObject", RequestType.Get);
            request.Add(objectId);
            request.Add(objectType);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The same object id and type pair is used by GetRelatedTabItemCounts and
            // GetWorkflowActions. SetSecurity below sends a SecuritySettings back.
            return response[0] as SecuritySettings;
        }

        public bool GetSecurityLevel(int profileid)
        {
            CBAPIRequest request = GetRequest("Get_GetSecurityLevel", RequestType.Get);
            request.Add(profileid);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The level is reduced to a bool, with false as the default when slot 0 cannot be read
            // as one. SetSecurityProfile sends it back as its level argument.
            return MesaUtilsBase.ParseBoolean(response[0], false);
        }

        public ProfileList GetSecurityProfileList(int profileid)
        {
            // Both GetSecurityProfileList overloads call the same remote name. This one adds a
            // profile id and reads a single ProfileList from slot 0, and the overload below adds
            // nothing and reads a SecurityProfile array.
            CBAPIRequest request = GetRequest("Get_GetSecurityProfileList", RequestType.Get);
            request.Add(profileid);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as ProfileList;
        }

        public SecurityProfile[] GetSecurityProfileList()
        {
            CBAPIRequest request = GetRequest("Get_GetSecurityProfileList", RequestType.Get);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<SecurityProfile>(0);
        }

        public SystemFormula[] GetSystemFormulas()
        {
            CBAPIRequest request = GetRequest("Get_GetSystemFormulas", RequestType.Get);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The formulas come back as a SystemFormula array. SetSystemFormula sends them one at
            // a time, and ResetSystemFormulas resets them.
            return response.GetArray<SystemFormula>(0);
        }

        public CBCustomizeListSettings GetTabularListSettings(int objectType, TabularViewType viewType)
        {
            CBAPIRequest request = GetRequest("Get_GetTabularListSettings", RequestType.Get);
            // The view type is sent here as the TabularViewType enum. SetTabularListSettings below
            // saves the CBCustomizeListSettings this method returns.
            request.Add(objectType);
            request.Add(viewType);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as CBCustomizeListSettings;
        }

        public WorkflowActionViewModel[] GetWorkflowActions(Guid objectId, int objectType)
        {
            CBAPIRequest request = GetRequest("Get_GetWorkflowActions", RequestType.Get);
            request.Add(objectId);
            request.Add(objectType);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The actions available for one object come back as WorkflowActionViewModel entries.
            // The action ids among them are what Get_Workflow_ActionFormFields and
            // Workflow_TakeAction take.
            return response.GetArray<WorkflowActionViewModel>(0);
        }

        public WorkflowDefinition GetWorkflowDetails(int workflowId)
        {
            CBAPIRequest request = GetRequest("Get_GetWorkflowDetails", RequestType.Get);
            request.Add(workflowId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The workflow is looked up by its integer id, and the result is cast to
            // WorkflowDefinition, or null.
            return response[0] as WorkflowDefinition;
        }

        public WorkflowMyTask[] GetWorkflowTasks()
        {
            CBAPIRequest request = GetRequest("Get_GetWorkflowTasks", RequestType.Get);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // There are no request arguments, so which tasks come back is settled entirely by the
            // remote side.
            return response.GetArray<WorkflowMyTask>(0);
        }

        public DataSet Get_AutoCompleteOutlook(int objectType, string searchTerm)
        {
            CBAPIRequest request = GetRequest("Get_AutoCompleteOutlook", RequestType.Get);
            request.Add(objectType);
            request.Add(searchTerm);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // Slot 0 is checked for null first so that ToString is never called on null. Otherwise
            // its text is turned into a DataSet by XmlToDataSet.
            return (response[0] == null ? null : MesaUtilsBase.XmlToDataSet(response[0].ToString()));
        }

        public void Get_DataView(int objectType, ref DataSet dsDataView, ref bool isDefault)
        {
            CBAPIRequest request = GetRequest("Get_DataView", RequestType.Get);
            request.Add(objectType);
            // The current values of both ref parameters are sent with the request. Both are then
            // overwritten from the response.
            request.Add(dsDataView);
            request.Add(isDefault);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // If slot 0 is null, dsDataView becomes null, even when the caller passed in a filled
            // DataSet. isDefault falls back to false when slot 1 cannot be read.
            dsDataView = (response[0] == null ? null : MesaUtilsBase.XmlToDataSet(response[0].ToString()));
            isDefault = MesaUtilsBase.ParseBoolean(response[1], false);
        }

        public decimal Get_RetainerAccountBalance(Guid matterId)
        {
            CBAPIRequest request = GetRequest("Get_RetainerAccountBalance", RequestType.Get);
            request.Add(matterId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // ParseDecimal is given 0 as its default. An unreadable balance therefore looks the
            // same to callers as a real zero balance.
            return MesaUtilsBase.ParseDecimal(response[0], 0);
        }

        public DataSet Get_TabularViewColWidthDefaults(string fields, int resolution)
        {
            CBAPIRequest request = GetRequest("Get_TabularViewColWidthDefaults", RequestType.Get);
            request.Add(fields);
            // fields is sent as one string and resolution as an integer. The column widths come
            // back as XML in slot 0.
            request.Add(resolution);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return (response[0] == null ? null : MesaUtilsBase.XmlToDataSet(response[0].ToString()));
        }

        public DataSet Get_TabularViewDetail(int tablularViewID, int objectType, int viewType, int viewSize)
        {
            CBAPIRequest request = GetRequest("Get_TabularViewDetail", RequestType.Get);
            request.Add(tablularViewID);
            request.Add(objectType);
            // Unlike Get_TabularViews, viewType is taken here as a plain int rather than
            // TabularViewType. Callers must pass the numeric value themselves.
            request.Add(viewType);
            request.Add(viewSize);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return (response[0] == null ? null : MesaUtilsBase.XmlToDataSet(response[0].ToString()));
        }

        public DataSet Get_TabularViews(int objectType, TabularViewType viewType)
        {
            CBAPIRequest request = GetRequest("Get_TabularViews", RequestType.Get);
            request.Add(objectType);
            request.Add(viewType);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The same null check and XML conversion as the other DataSet methods apply. A null
            // slot 0 gives the caller null, not an empty DataSet.
            return (response[0] == null ? null : MesaUtilsBase.XmlToDataSet(response[0].ToString()));
        }

        public AccountSummaryInfo Get_TrustAccountSummary(Guid SearchId)
        {
            CBAPIRequest request = GetRequest("Get_TrustAccountSummary", RequestType.Get);
            request.Add(SearchId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The trust account summary is found through a search id. An as cast returns null if
            // slot 0 is not an AccountSummaryInfo.
            return response[0] as AccountSummaryInfo;
        }

        public AccountTransaction[] Get_TrustAccountTransactions(int linkedType, Guid linkedId)
        {
            CBAPIRequest request = GetRequest("Get_TrustAccountTransactions", RequestType.Get);
            // linkedType is added before linkedId. This is the reverse of the id-then-type order
            // used by methods such as GetSecurityForObject.
            request.Add(linkedType);
            request.Add(linkedId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<AccountTransaction>(0);
        }

        public WorkflowStatusLogItem[] Get_WorkflowHistory(Guid objectId)
        {
            CBAPIRequest request = GetRequest("Get_WorkflowHistory", RequestType.Get);
            request.Add(objectId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The workflow history for one object is returned as WorkflowStatusLogItem entries
            // read from slot 0.
            return response.GetArray<WorkflowStatusLogItem>(0);
        }

        public FieldInformation[] Get_Workflow_ActionFormFields(int actionId, Guid objectId)
        {
            CBAPIRequest request = GetRequest("Get_Workflow_ActionFormFields", RequestType.Get);
            // The action id goes first and then the object id. The FieldInformation array returned
            // is the type that Workflow_TakeAction later sends back as its fields list.
            request.Add(actionId);
            request.Add(objectId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<FieldInformation>(0);
        }

        public ObjectSecurity[] LoadObjectTypes()
        {
            // No arguments are sent. Each ObjectSecurity entry returned has the same type as those
            // LoadSecurity returns and SaveSecurityGrid sends.
            CBAPIRequest request = GetRequest("Get_LoadObjectTypes", RequestType.Get);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<ObjectSecurity>(0);
        }

        public ObjectSecurity[] LoadSecurity(Guid userid, int profileid)
        {
            // The user id and the profile id are both always sent. The caller cannot leave either
            // one out.
            CBAPIRequest request = GetRequest("Get_LoadSecurity", RequestType.Get);
            request.Add(userid);
            request.Add(profileid);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<ObjectSecurity>(0);
        }

        public SecurityProfileUser[] ProfileUsers(int profileid)
        {
            // The users assigned to a profile are read from slot 0 as SecurityProfileUser entries.
            CBAPIRequest request = GetRequest("Get_ProfileUsers", RequestType.Get);
            request.Add(profileid);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<SecurityProfileUser>(0);
        }

        public int ResetSystemFormulas()
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_ResetSystemFormulas", RequestType = RequestType.Set });
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The integer result from slot 0 uses -1 as its default, so a -1 return may mean the
            // value was not readable.
            return MesaUtilsBase.ParseInteger(response[0], -1);
        }

        public void SaveCustomSecurityProfile(ProfileList[] list)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_SaveCustomSecurityProfile", RequestType = RequestType.Set });
            // Unlike CreateCustomSecurityProfile, no name is sent. Only the ProfileList array goes
            // in the request.
            request.Add(list);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public void SaveGroupList(int profileid, List<Guid> groups)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_SaveGroupList", RequestType = RequestType.Set });
            request.Add(profileid);
            // The profile id goes before the list of group ids, matching the argument order of
            // GetGroupList plus the list.
            request.Add(groups);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public void SaveRelatedTabSettings(CBEditRelatedItems settings)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_SaveRelatedTabSettings", RequestType = RequestType.Set });
            // The whole CBEditRelatedItems object is sent as one value. Nothing is read back.
            request.Add(settings);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public void SaveSecurityGrid(List<ObjectSecurity> security, int profileid)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_SaveSecurityGrid", RequestType = RequestType.Set });
            // The security list is added before the profile id. This is the opposite order from
            // SaveGroupList, so the two must not be mixed when editing.
            request.Add(security);
            request.Add(profileid);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public void SendEmailMessage(string subject, string body, RecipientCollection recipients, bool isBodyHtml = false, params Guid[] relateTo)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_SendEmailMessage", RequestType = RequestType.Set });
            request.Add(subject);
            request.Add(body);
            request.Add(recipients);
            request.Add(isBodyHtml);
            // relateTo is a params array, so a call with no related ids sends an empty Guid array
            // rather than null. It is added after isBodyHtml here, while the other two overloads
            // add isBodyHtml last.
            request.Add(relateTo);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public void SendEmailMessage(string subject, string body, RecipientCollection recipients, AttachmentCollection attachments, List<Guid> relateTo, bool isBodyHtml = false)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_SendEmailMessage", RequestType = RequestType.Set });
            request.Add(subject);
            request.Add(body);
            request.Add(recipients);
            // Attachments go after recipients and before the list of related ids. This overload
            // takes relateTo as a List rather than a params array.
            request.Add(attachments);
            request.Add(relateTo);
            request.Add(isBodyHtml);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public void SendEmailMessage(string subject, string body, string senderName, string senderAddress, RecipientCollection recipients, AttachmentCollection attachments, List<Guid> relateTo, bool isBodyHtml = false)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_SendEmailMessage", RequestType = RequestType.Set });
            request.Add(subject);
            request.Add(body);
            // The sender name and address are added between body and recipients. All values after
            // them sit one and two positions later than in the overload above.
            request.Add(senderName);
            request.Add(senderAddress);
            request.Add(recipients);
            request.Add(attachments);
            request.Add(relateTo);
            request.Add(isBodyHtml);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public void SetCustomListSettings(CBCustomizeListModel listSettings)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_SetCustomListSettings", RequestType = RequestType.Set });
            // The list settings returned by GetCustomListSettings are sent back whole as one
            // value.
            request.Add(listSettings);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public void SetResultSetInactive(Guid resultsId, bool inactive, bool clearResults, out int totalRecords, out int editedRecords)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_SetResultSetInactive", RequestType = RequestType.Set });
            request.Add(resultsId);
            request.Add(inactive);
            // clearResults is the third value, after the inactive flag. Both out counts are read
            // from slots 0 and 1, with -1 as the default for each.
            request.Add(clearResults);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            totalRecords = MesaUtilsBase.ParseInteger(response[0], -1);
            editedRecords = MesaUtilsBase.ParseInteger(response[1], -1);
        }

        public void SetSecurity(SecuritySettings settings)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_SetSecurity", RequestType = RequestType.Set });
            // The SecuritySettings object is sent as one value, and no result is read back.
            request.Add(settings);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public int SetSecurityProfile(int profileid, string Name, bool level, string description)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_SetSecurityProfile", RequestType = RequestType.Set });
            request.Add(profileid);
            request.Add(Name);
            request.Add(level);
            request.Add(description);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The integer read from slot 0 has -1 as its default. A caller testing for a valid
            // profile id should treat -1 as no value.
            return MesaUtilsBase.ParseInteger(response[0], -1);
        }

        public int SetSystemFormula(SystemFormula formula)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_SetSystemFormula", RequestType = RequestType.Set });
            request.Add(formula);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The whole SystemFormula is sent as one value. The integer read from slot 0 uses -1
            // as its default.
            return MesaUtilsBase.ParseInteger(response[0], -1);
        }

        public void SetTabularListSettings(CBCustomizeListSettings settings)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_SetTabularListSettings", RequestType = RequestType.Set });
            // The CBCustomizeListSettings object is sent as one value.
            request.Add(settings);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public WF_SubissionResult Set_Workflow_Kill(Guid objectId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_Workflow_Kill", RequestType = RequestType.Set });
            request.Add(objectId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The result is cast with as, so the caller gets null, not an exception, when slot 0
            // is missing or of another type.
            return response[0] as WF_SubissionResult;
        }

        public bool VerifyObjectOwnership(Guid objectId, Guid ownerId)
        {
            CBAPIRequest request = GetRequest("Get_VerifyObjectOwnership", RequestType.Get);
            request.Add(objectId);
            // ParseBoolean is given false as its default. An unreadable result is returned the
            // same way as a negative one.
            request.Add(ownerId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseBoolean(response[0], false);
        }

        public void VerifyTempdb()
        {
            // No values are sent and none are read. The call's only visible outcome goes through
            // HandleResponse.
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_VerifyTempdb", RequestType = RequestType.Set });
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public ProfileList[] ViewSecurityProfileList(int profileid)
        {
            CBAPIRequest request = GetRequest("Get_ViewSecurityProfileList", RequestType.Get);
            request.Add(profileid);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // Unlike GetSecurityProfileList with a profile id, this reads slot 0 as an array of
            // ProfileList rather than a single one.
            return response.GetArray<ProfileList>(0);
        }

        public void Workflow_Start(Guid ObjectId, int WorkflowId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_Workflow_Start", RequestType = RequestType.Set });
            // The object id goes before the workflow id. No result is read, so the started
            // workflow is not returned to the caller.
            request.Add(ObjectId);
            request.Add(WorkflowId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public WF_SubissionResult Workflow_TakeAction(List<FieldInformation> fields, int actionId, int statusNodeId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_Workflow_TakeAction", RequestType = RequestType.Set });
            // The field list, then the action id, then the status node id are sent. The submission
            // result is read from slot 0 with an as cast, which gives null when it is missing.
            request.Add(fields);
            request.Add(actionId);
            request.Add(statusNodeId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as WF_SubissionResult;
        }
    }
}
