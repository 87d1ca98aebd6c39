/*
 * Client-side wrappers for server API calls, grouped by integration: calendar events, document
 * workspaces, accounting sync, payment settings and bank transactions, plus login, device
 * verification and logout. Every call follows one path. GetRequest builds a CBAPIRequest stamped
 * with the current session, parameters are added in the exact positional order the server method
 * expects, the virtual Request sends it, HandleResponse runs, and results are read from numbered
 * reply slots. The shared state is UserData: Login sets its SessionId, GetRequest reads it for
 * every non-login call, and Logout clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using MesaUtilities;
using MesaUtilities.LicenseModels;
using Models;
using Newtonsoft.Json;

namespace Domain
{
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        #region Office 365 Methods

        /// <summary>
        /// Copies the array from reply slot 0 into a new list, so callers get an empty list rather
        /// than null when no events come back.
        /// </summary>
        public List<Activity_O365Event> O365_GetEventsByActivityId(Guid activityId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_O365_GetEventsByActivityId" });
            request.Add(activityId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            List<Activity_O365Event> o365Events = new List<Activity_O365Event>();

            var results = response.GetArray<Activity_O365Event>(0);

            if (results != null && results.Length > 0)
            {
                o365Events.AddRange(results);
            }

            return o365Events;
        }

        /// <summary>
        /// The parameter order is userId then eventId, and the reply in slot 0 is turned into a
        /// Guid by ParseGuid.
        /// </summary>
        public Guid O365_GetActivityIdByEventId(Guid userId, string eventId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_O365_GetActivityIdByEventId" });
            request.Add(userId);
            request.Add(eventId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.Get(0).ParseGuid();
        }

        /// <summary>
        /// The three delete methods differ only in the key they send: activity id, event id string
        /// or user id. Each is a Set request that reads nothing back.
        /// </summary>
        public void O365_Delete_ActivityO365Events_ByActivityId(Guid activityId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_O365_Delete_ActivityO365Events_ByActivityId", RequestType = RequestType.Set });
            request.Add(activityId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public void O365_Delete_ActivityO365Events_ByEventId(string eventId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_O365_Delete_ActivityO365Events_ByEventId", RequestType = RequestType.Set });
            request.Add(eventId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public void O365_Delete_ActivityO365Events_ByUserId(Guid userId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_O365_Delete_ActivityO365Events_ByUserId", RequestType = RequestType.Set });
            request.Add(userId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// This sends four positional values. Swapping eventId and changeKey would still compile,
        /// since both are strings, so the order must match the server method.
        /// </summary>
        public void O365_Insert_ActivityO365Event(Guid activityId, Guid userId, string eventId, string changeKey)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_O365_Insert_ActivityO365Event", RequestType = RequestType.Set });
            request.Add(activityId);
            request.Add(userId);
            request.Add(eventId);
            request.Add(changeKey);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Sends only eventId and then the new changeKey, in that order.
        /// </summary>
        public void O365_Update_ActivityO365Event(string eventId, string changeKey)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_O365_Update_ActivityO365Event", RequestType = RequestType.Set });
            request.Add(eventId);
            request.Add(changeKey);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The whole notifications object is the single parameter.
        /// </summary>
        public void O365_ProcessEvents(O365Notifications notifications)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_O365_ProcessEvents", RequestType = RequestType.Set });
            request.Add(notifications);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// startDate goes out as the text of its ToString, so its format follows the current
        /// culture, and a null date still fills the second slot. The count in slot 0 falls back to
        /// 0 when it cannot be parsed.
        /// </summary>
        public int O365_ActivitySyncCount(Guid userId, DateTime? startDate, int subTypes)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_O365_ActivitySyncCount", RequestType = RequestType.Get });
            request.Add(userId);
            request.Add(startDate.ToString());
            request.Add(subTypes);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.Get(0).ParseInteger(0);
        }

        /// <summary>
        /// Returns the slot 0 array just as GetArray gives it, with no step that turns null into an
        /// empty list.
        /// </summary>
        public CBKeyValuePair[] O365_GetResyncNumbers()
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_O365_GetResyncNumbers", RequestType = RequestType.Get });

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.GetArray<CBKeyValuePair>(0);
        }

        public void O365_SetTimeZone(string timeZoneId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_O365_SetTimeZone", RequestType = RequestType.Set });
            request.Add(timeZoneId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// A Run-type request with no parameters, and nothing is read from the reply.
        /// </summary>
        public void O365_RenewSubscriptionAllNoWait()
        {
            CBAPIRequest request = GetRequest(new RequestMethod { RequestType = RequestType.Run, MethodName = "Run_O365_RenewSubscriptionAllNoWait" });

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        #endregion Office 365 Methods

        #region NetDocuments Methods

        /// <summary>
        /// The as cast yields null when slot 0 holds anything other than NetDocumentsSettings, and
        /// the same holds for the other settings methods below.
        /// </summary>
        public NetDocumentsSettings NetDocuments_GetSettings()
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_NetDocuments_Settings" });

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.Get(0) as NetDocumentsSettings;
        }

		/// <summary>
		/// Only AccessToken and RefreshToken are copied into the caller's settings object. After
		/// that, status and errMsg are set to "OK" and String.Empty.
		/// </summary>
		public void NetDocuments_GetAccessToken(ref NetDocumentsSettings settings, ref String status, ref String errMsg)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_NetDocuments_GetAccessToken" });

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			NetDocumentsSettings nds = response.Get(0) as NetDocumentsSettings;

			settings.AccessToken = nds.AccessToken;
			settings.RefreshToken = nds.RefreshToken;

			status = "OK";
			errMsg = String.Empty;
			
		}

        /// <summary>
        /// Sends the connect flag and returns slot 0 as settings, or null if it is not that type.
        /// </summary>
        public NetDocumentsSettings NetDocuments_Connect(bool connect)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_NetDocuments_Connect", RequestType = RequestType.Set });
            request.Add(connect);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.Get(0) as NetDocumentsSettings;
        }

        public NetDocumentsSettings NetDocuments_Authorize(NetDocumentsSettings settings)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_NetDocuments_Authorize", RequestType = RequestType.Set });
            request.Add(settings);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.Get(0) as NetDocumentsSettings;
        }

        public NetDocumentsSettings NetDocuments_SetOptions(NetDocumentsSettings settings)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_NetDocuments_Options", RequestType = RequestType.Set });
            request.Add(settings);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.Get(0) as NetDocumentsSettings;
        }

        public NetDocumentsSettings NetDocuments_DeAuthorize(NetDocumentsSettings settings)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_NetDocuments_DeAuthorize", RequestType = RequestType.Set });
            request.Add(settings);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.Get(0) as NetDocumentsSettings;
        }

        /// <summary>
        /// Reply slot 0 carries the error text and slot 1 the lookup table, and errMessage is
        /// overwritten on every call.
        /// </summary>
        public NetDocumentsLookupTable NetDocuments_GetList(ref string errMessage, string clientVal)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_NetDocuments_List" });
            request.Add(clientVal);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            errMessage = response.Get(0).ParseString();

            return response.Get(1) as NetDocumentsLookupTable;
        }

        /// <summary>
        /// The reply holds the result array in slot 0, the success flag in slot 1 and the error
        /// text in slot 2. The flag reads as false when it cannot be parsed.
        /// </summary>
        public CBKeyValuePair[] NetDocuments_Cabinets(string repositoryId, ref bool success, ref string errMessage)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_NetDocuments_Cabinets" });
            request.Add(repositoryId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            success = response.Get(1).ParseBoolean(false);
            errMessage = response.Get(2).ParseString();

            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// Uses the same slot layout as NetDocuments_Cabinets, with custom attributes in place of
        /// key/value pairs.
        /// </summary>
        public NetDocumentsCustomAttribute[] NetDocuments_Attributes(string cabinetId, ref bool success, ref string errMessage)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_NetDocuments_Attributes" });
            request.Add(cabinetId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            success = response.Get(1).ParseBoolean(false);
            errMessage = response.Get(2).ParseString();

            return response.GetArray<NetDocumentsCustomAttribute>(0);
        }

        /// <summary>
        /// success, parentId and childId are sent as inputs too, then overwritten from slots 1, 2
        /// and 3, while slot 0 holds the returned string. For example, the reply [w, true, p, c]
        /// leaves success true, parentId p and childId c, and returns w.
        /// </summary>
        public String NetDocuments_GetWorkspace(int objectType, Guid objectId, ref bool success, ref string parentId, ref string childId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_NetDocuments_Workspace" });
            request.Add(objectType);
            request.Add(objectId);
            request.Add(success);
            request.Add(parentId);
            request.Add(childId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            childId = response.Get(3).ParseString();
            parentId = response.Get(2).ParseString();
            success = response.Get(1).ParseBoolean(false);

            return response.Get(0).ParseString();
        }

        /// <summary>
        /// As in GetWorkspace, success travels both ways: it is sent third and then replaced from
        /// slot 1.
        /// </summary>
        public String NetDocuments_CreateWorkspace(int objectType, Guid objectId, ref bool success)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_NetDocuments_CreateWorkspace", RequestType = RequestType.Set });
            request.Add(objectType);
            request.Add(objectId);
            request.Add(success);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            success = response.Get(1).ParseBoolean(false);

            return response.Get(0).ParseString();
        }

        /// <summary>
        /// A Run-type request that returns slot 0 parsed as a Guid.
        /// </summary>
        public Guid NetDocuments_SyncAll()
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Run_NetDocuments_SyncAll", RequestType = RequestType.Run });

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.Get(0).ParseGuid();
        }

        #endregion NetDocuments Methods

        #region QuickBooks Methods

        public void QBTest()
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "QB_Test" });

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Reads slot 0 through the indexer, and anything that does not parse as a boolean counts
        /// as false; QuickbooksVerifyAuthorization below does the same.
        /// </summary>
        public Boolean IsValidQuickbooks()
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_IsValidQuickbooks" });
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            var value = response[0];
            var ret = value.ParseBoolean(false);
            return ret;
        }

        public Boolean QuickbooksVerifyAuthorization()
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "QuickbooksVerifyAuthorization" });
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            var value = response[0];
            var ret = value.ParseBoolean(false);
            return ret;
        }

        /// <summary>
        /// Returns null when slot 0 is not a QuickbooksAuthentication.
        /// </summary>
        public QuickbooksAuthentication GetQuickbooksAuthentication()
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_QuickbooksAuthentication" });

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            var value = response[0];
            var ret = value as QuickbooksAuthentication;
            return ret;
        }

        public void SetQuickbooksAuthentication(QuickbooksAuthentication qbAuth)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_QuickbooksAuthentication" });
            request.Add(qbAuth);
            CBAPIResponse response = Request(request);
            HandleResponse(response);

        }

        public void SetQuickbooksOauth2Authentication(QuickbooksAuthentication qbAuth)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_QuickbooksOauth2Authentication" });
            request.Add(qbAuth);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// ObjectType and ObjectId name the record, and slot 0 is cast to QuickbooksResult, or
        /// null.
        /// </summary>
        public QuickbooksResult QuickbooksCompare(int ObjectType, Guid ObjectId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_CompareWithQuickbooks" });
            request.Add(ObjectType);
            request.Add(ObjectId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            var value = response[0];
            var result = value as QuickbooksResult;
            return result;
        }

        public QuickbooksResult QuickbooksAdd(int ObjectType, Guid ObjectId, string QuickbooksId = "")
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_AddToQuickbooks" });
            request.Add(ObjectType);
            request.Add(ObjectId);

            // QuickbooksId is appended only when it is non-empty, so the server method receives
            // either two or three parameters.
            if (!string.IsNullOrEmpty(QuickbooksId))
            {
                request.Add(QuickbooksId);
            }

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            var value = response[0];
            var result = value as QuickbooksResult;
            return result;
        }

        /// <summary>
        /// The classification enum value is the only parameter.
        /// </summary>
        public CBKeyValuePair[] QuickbooksAccounts(qbClassification qb)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_QuickbooksAccounts" });
            request.Add(qb);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.GetArray<CBKeyValuePair>(0);
        }

        public CBKeyValuePair[] QuickbooksTaxCodes()
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_QuickbooksTaxCodes" });

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// resultsId is forwarded as the only parameter, and the Guid in slot 0 is returned.
        /// </summary>
        public Guid MassPushQB_BillingCodes(Guid resultsId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Run_MassPushQB_BillingCodes", RequestType = RequestType.Run });
            request.Add(resultsId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response[0].ParseGuid();
        }

        #endregion QuickBooks Methods

        #region Stripe Methods

        public void SetStripeSettings(StripeSettings settings)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetStripeSettings" });
            request.Add(settings);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        #endregion Stripe Methods

        #region Plaid Methods

        /// <summary>
        /// Uses the string overload of GetRequest, which makes a Get-type request. A missing or
        /// unparsable flag reads as false.
        /// </summary>
        public bool GetOnlineBankingEnabled()
        {
            CBAPIRequest request = GetRequest("Get_GetOnlineBankingEnabled");

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.Get(0).ParseBoolean(false);
        }

        /// <summary>
        /// Sends the item and returns slot 0 as a PlaidItem, or null if it is not that type;
        /// PlaidReconnectAccounts below works the same way.
        /// </summary>
        public MesaUtilities.EntityFramework.PlaidItem PlaidAccountConnect(MesaUtilities.EntityFramework.PlaidItem item)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_PlaidAccountConnect", RequestType = RequestType.Set });
            request.Add(item);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as MesaUtilities.EntityFramework.PlaidItem;
        }

        public void LogPlaidRequest(Guid requestlink, string requestContent)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_LogPlaidRequset", RequestType = RequestType.Set });
            request.Add(requestlink);
            request.Add(requestContent);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The wire order is requestId, responseContent, isError, requestlink, which differs from
        /// the order of the method's parameters, so keep it when editing.
        /// </summary>
        public void LogPlaidError(string requestId, string responseContent, Guid requestlink, bool isError = true)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_LogPlaidError", RequestType = RequestType.Set });
            request.Add(requestId);
            request.Add(responseContent);
            request.Add(isError);
            request.Add(requestlink);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public MesaUtilities.EntityFramework.PlaidItem PlaidReconnectAccounts(MesaUtilities.EntityFramework.PlaidItem item)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_PlaidReconnectAccounts", RequestType = RequestType.Set });
            request.Add(item);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as MesaUtilities.EntityFramework.PlaidItem;
        }

        /// <summary>
        /// A Set-type request built from the string overload, with accountId as its only parameter.
        /// </summary>
        public void DisconnectPlaidAccount(int accountId)
        {
            CBAPIRequest request = GetRequest("Set_PlaidAccountDisconnect", RequestType.Set);

            request.Add(accountId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Returns slot 0 as a string for the given object id.
        /// </summary>
        public String Plaid_GetTransactionIdForObject(Guid objectId)
        {
            CBAPIRequest request = GetRequest("Plaid_GetTransactionIdForObject");

            request.Add(objectId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0).ParseString();
        }

        /// <summary>
        /// All thirteen arguments are added in this exact order, nulls included, so each one keeps
        /// its slot. The defaults ask for page 1 with 300 rows.
        /// </summary>
        public PlaidTransactionModel GetPlaidTransaction(string plaidTransactionId, bool includeMatches, bool includeNonMatches = false, string searchText = "", int? TransactionType = null, Guid? billableObjectId = null, DateTime? startDate = null, DateTime? endDate = null, string sortField = "", string sortDir = "", int pageSize = 300, int pageNumber = 1, bool findCbTransactions = false)
        {
            CBAPIRequest request = GetRequest("Plaid_GetTransaction");

            request.Add(plaidTransactionId);
            request.Add(includeMatches);
            request.Add(includeNonMatches);
            request.Add(searchText);
            request.Add(TransactionType);
            request.Add(billableObjectId);
            request.Add(startDate);
            request.Add(endDate);
            request.Add(sortField);
            request.Add(sortDir);
            request.Add(pageSize);
            request.Add(pageNumber);
            request.Add(findCbTransactions);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.Get(0) as PlaidTransactionModel;
        }

        /// <summary>
        /// statusType is added as the enum itself, while ChangePlaidTransactionsStatus below casts
        /// its enum to int. A null result array becomes an empty list.
        /// </summary>
        public List<PlaidTransactionModel> GetPlaidTransactions(int? cbAccountId, string plaidTransactionId, string sortField = "", string sortDir = "", CBPlaidTranStatusType statusType = CBPlaidTranStatusType.ImportedPending, bool includeMatches = false, bool includeNonMatches = false, int pageSize = 500, int pageNumber = 1)
        {
            CBAPIRequest request = GetRequest("Plaid_GetTransactions");

            request.Add(cbAccountId);

            request.Add(plaidTransactionId);
            request.Add(sortField);
            request.Add(sortDir);
            request.Add(statusType);
            request.Add(includeMatches);
            request.Add(includeNonMatches);
            request.Add(pageSize);
            request.Add(pageNumber);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            var results = response.GetArray<PlaidTransactionModel>(0);

            if (results == null)
            {
                return new List<PlaidTransactionModel>();
            }

            return results.ToList();
        }

        /// <summary>
        /// Returns slot 0 as an int array, with no step that turns null into an empty list.
        /// </summary>
        public int[] GetPlaidAccountIdsByItem(string itemId)
        {
            CBAPIRequest request = GetRequest("Plaid_GetAccountIdsByItem");
            request.Add(itemId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<int>(0);
        }

        /// <summary>
        /// A null reply array and an empty one both give a new empty list.
        /// </summary>
        public List<PlaidTransactionExistsModel> PlaidTransactionIdsExist(string[] transactionIds)
        {
            CBAPIRequest request = GetRequest("Plaid_GetTransactionIdsExist");
            request.Add(transactionIds);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            var res = response.GetArray<PlaidTransactionExistsModel>(0);
            if (res == null || res.Length == 0)
            {
                return new List<PlaidTransactionExistsModel>();
            }
            return res.ToList();
        }

        /// <summary>
        /// Wraps one match in a list and reuses the batch call, so single and batch accepts share
        /// one server method.
        /// </summary>
        public bool AcceptPlaidTransactionMatch(PlaidMatchModel transactionToMatch)
        {
            List<PlaidMatchModel> matches = new List<PlaidMatchModel>();
            matches.Add(transactionToMatch);
            return AcceptPlaidTransactionMatches(matches);
        }

        /// <summary>
        /// The list is sent as an array, and the boolean in slot 0 is false when it is missing or
        /// cannot be parsed.
        /// </summary>
        public bool AcceptPlaidTransactionMatches(List<PlaidMatchModel> transactionsToMatch)
        {
            CBAPIRequest request = GetRequest("Plaid_AcceptTransactionMatches", RequestType.Set);
            request.Add(transactionsToMatch.ToArray());

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.Get(0).ParseBoolean(false);
        }

        public bool UnmatchPlaidTransaction(string[] plaidTransactionIds)
        {
            CBAPIRequest request = GetRequest("Plaid_UnmatchPlaidTransactions", RequestType.Set);
            request.Add(plaidTransactionIds);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.Get(0).ParseBoolean(false);
        }

        /// <summary>
        /// The new status is cast to int before it is added.
        /// </summary>
        public bool ChangePlaidTransactionsStatus(string[] plaidTransactionIds, CBPlaidTransactionNewStatus transactionNewStatus)
        {
            CBAPIRequest request = GetRequest("Plaid_ChangeTransactionsStatus", RequestType.Set);
            request.Add(plaidTransactionIds);
            request.Add((int)transactionNewStatus);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.Get(0).ParseBoolean(false);
        }

        #endregion Plaid Methods

        #region ICBRequestManager Implementation

        #region Fields and Properties

        /// <summary>
        /// Set by the constructor and replaced by Login. While it is null, requests carry
        /// Guid.Empty.
        /// </summary>
        public UserData UserData { get; private set; }

        /// <summary>
        /// Reads through UserData on every use, so a new Login, or Logout clearing SessionId,
        /// changes the session of all later requests.
        /// </summary>
        private Guid _sessionId => UserData == null ? Guid.Empty : UserData.SessionId;

        #endregion Fields and Properties

        public CBRestRequestManagerBase(UserData userData)
        {
            UserData = userData;
        }

        /// <summary>
        /// Every wrapper in this class ends up here. The base has no transport, so a derived class
        /// must supply the sending.
        /// </summary>
        public virtual CBAPIResponse Request(CBAPIRequest request)
        {
           throw new NotImplementedException("Request method must be overriden in the derived class.");
        }

        /// <summary>
        /// Shorthand for a Get-type request built from loose parameters.
        /// </summary>
        private CBAPIResponse Request(string methodName, params object[] parameters)
        {
            return Request(methodName, RequestType.Get, parameters);
        }

        /// <summary>
        /// Adds each parameter in array order, sends the request, and runs HandleResponse before
        /// returning the reply.
        /// </summary>
        private CBAPIResponse Request(string methodName, RequestType requestType, params object[] parameters)
        {
            var request = GetRequest(methodName, requestType);
            
            foreach (var param in parameters)
            {
                request.Add(param);
            }

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return response;
        }

        protected CBAPIRequest GetRequest(string methodName)
        {
            return GetRequest(new RequestMethod(methodName, RequestType.Get));
        }

        protected CBAPIRequest GetRequest(string methodName, RequestType requestType)
        {
            return GetRequest(new RequestMethod(methodName, requestType));
        }

        /// <summary>
        /// Login-type requests always carry Guid.Empty, and every other type carries the current
        /// session, which is also Guid.Empty before Login or after Logout. A null method gives a
        /// null request.
        /// </summary>
        protected CBAPIRequest GetRequest(RequestMethod method)
        {
            if (method != null)
            {
                Guid sessionId = Guid.Empty;

                if (method.RequestType != RequestType.Login)
                {
                    sessionId = _sessionId;
                }

                return new CBAPIRequest(sessionId, method);
            }

            return null;
        }

        /// <summary>
        /// Delegates with Guid.Empty as the device id.
        /// </summary>
        public Guid Login(string userName, string password, string browser, bool isMobile, out Guid userId)
        {
            return Login(userName, password, Guid.Empty, browser, isMobile, out userId);
        }

        /// <summary>
        /// Builds the app label from browser and isMobile and always logs in with the app key
        /// "WebApp". For example, browser "Edge" with isMobile true gives the fixed web label plus
        /// " - Edge (mobile)". A null or empty browser gives the label alone, even when isMobile is
        /// true.
        /// </summary>
        public Guid Login(string userName, string password, Guid userDeviceId, string browser, bool isMobile, out Guid userId)
        {
            string appLabel = string.Empty;

            if (!String.IsNullOrEmpty(browser))
            {
                if (isMobile)
                {
                    appLabel = string.Format("Torlaro for Web - {0} (mobile)", browser);
                }
                else
                {
                    appLabel = string.Format("Torlaro for Web - {0}", browser);
                }
            }
            else
	        {
                appLabel = "Torlaro for Web";
            }

            return Login(userName, password, userDeviceId, "WebApp", appLabel, out userId);
        }

        public Guid Login(string userName, string password, string appKey, string appLabel, out Guid userId)
        {
            // Delegates with Guid.Empty as the device id and passes appKey and appLabel through
            // unchanged.
            return Login(userName, password, Guid.Empty, appKey, appLabel, out userId);
        }

        /* ------------ Login Methods --------------- */

        public Guid Login(string userName, string password, Guid userDeviceId, string appKey, string appLabel, out Guid userId)
        {
            // Only the hash from EncryptSHA1 is sent in place of the password. A null or empty
            // password sends an empty string instead.
            string passwordHash = string.Empty;

            if (!String.IsNullOrEmpty(password))
            {
                passwordHash = MesaUtilsBase.EncryptSHA1(password);
            }

            // Uses RequestType.Login, so GetRequest stamps Guid.Empty rather than any earlier
            // session.
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_Login", RequestType = RequestType.Login });
            request.Add(userName);
            request.Add(passwordHash);
            request.Add(appKey);
            request.Add(appLabel);
            // The parameter order is user name, hash, app key, app label, the fixed text "1.0",
            // then device id.
            request.Add("1.0");
            request.Add(userDeviceId);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            // The reply slots are 0 session, 1 user id, 2 display name and 3 email address.
            Guid session = response[0].ParseGuid();
            userId = response[1].ParseGuid();
            string displayName = response[2].ParseString();
            string emailAddress = response[3].ParseString();

            // Replaces UserData as a whole, so format settings and other fields from an earlier
            // login are dropped. From now on GetRequest stamps this new session.
            UserData = new UserData { SessionId = session, UserId = userId, UserName = userName, DisplayName = displayName, EmailAddress = emailAddress };

            // Runs after UserData is replaced because it writes the date and time formats into
            // that new object.
            RetrieveFormatSettings();

            return session;
        }

        /// <summary>
        /// Verifies the specified user device identifier.
        /// </summary>
        /// <param name="userDeviceId">The user device identifier.</param>
        /// <param name="verificationCode">The verification code.</param>
        /// <param name="rememberDevice">if set to <c>true</c> [remember device].</param>
        public DeviceVerificationResults VerifyDevice(Guid userDeviceId, string verificationCode, bool rememberDevice)
        {
            // Passes null for userSettings, so only the code is checked.
            return VerifyDevice(userDeviceId, verificationCode, null, rememberDevice);
        }

        public DeviceVerificationResults VerifyDevice(Guid userDeviceId, CBKeyValuePairCollection userSettings, bool rememberDevice)
        {
            // Passes null for the verification code and sends the first-time settings instead.
            return VerifyDevice(userDeviceId, null, userSettings, rememberDevice);
        }

        /// <summary>
        /// Both public overloads come here with either verificationCode or userSettings null. All
        /// four slots are always sent, so positions stay fixed, and a status that cannot be parsed
        /// reads as IncorrectCode.
        /// </summary>
        private DeviceVerificationResults VerifyDevice(Guid userDeviceId, string verificationCode, CBKeyValuePairCollection userSettings, bool rememberDevice)
        {
            CBAPIRequest request = GetRequest("Crm_VerifyDevice", RequestType.Login);
            request.Add(userDeviceId);
            request.Add(verificationCode);
            request.Add(userSettings);
            request.Add(rememberDevice);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            var status = response[0].ParseEnumerator<DeviceVerificationResults>(DeviceVerificationResults.IncorrectCode);

            return status;
        }

        /// <summary>
        /// Login-type like the other device calls, so it goes out with Guid.Empty as the session.
        /// The method type is the second parameter.
        /// </summary>
        public void SendDeviceVerificationCode(Guid userDeviceId, DeviceVerificationMethodTypes deviceVerificationMethodType)
        {
            CBAPIRequest request = GetRequest("Crm_SendDeviceVerificationCode", RequestType.Login);
            request.Add(userDeviceId);
            request.Add(deviceVerificationMethodType);

            CBAPIResponse response = Request(request);

            HandleResponse(response);
        }

        /// <summary>
        /// Returns the slot 0 array as GetArray gives it.
        /// </summary>
        public DeviceVerificationMethod[] GetDeviceVerificationMethods(Guid userDeviceId)
        {
            CBAPIRequest request = GetRequest("Crm_GetDeviceVerificationMethods", RequestType.Login);
            request.Add(userDeviceId);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return response.GetArray<DeviceVerificationMethod>(0);
        }

        public CBKeyValuePair[] GetFirstTimeLoginSettings(Guid userDeviceId)
        {
            CBAPIRequest request = GetRequest("Crm_GetFirstTimeLoginSettings", RequestType.Login);
            request.Add(userDeviceId);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// Clears both formats first, so a setting missing from the registry leaves null rather
        /// than the previous value. Keys are matched with StringsAreEqual, and if a key appears
        /// twice the last one wins.
        /// </summary>
        private void RetrieveFormatSettings()
        {
            if (UserData != null)
            {
                UserData.DateFormat = null;
                UserData.TimeFormat = null;

                var settingsList = GetServerRegistryValues("DateTimeSettings");

                if (!settingsList.CollectionIsNullOrEmpty())
                {
                    foreach (var setting in settingsList)
                    {
                        if (setting.Key.StringsAreEqual("DateFormatString"))
                        {
                            UserData.DateFormat = setting.Value;
                        }
                        else if (setting.Key.StringsAreEqual("TimeFormatString"))
                        {
                            UserData.TimeFormat = setting.Value;
                        }
                    }
                }
            }
        }

        /* ------------ Logout Methods --------------- */

        public void Logout()
        {
            // Sends only when a session exists, so a second Logout, or one before Login, does
            // nothing. Once Request returns, SessionId is cleared and later requests carry
            // Guid.Empty.
            if (_sessionId != Guid.Empty)
            {
                CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Logout_Logout", RequestType = RequestType.Logout });

                Request(request);

                UserData.SessionId = Guid.Empty;
            }
        }

        #endregion ICBRequestManager Implementation
    }
}
