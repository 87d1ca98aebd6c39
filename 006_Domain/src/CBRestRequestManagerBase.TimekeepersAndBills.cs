/*
 * Forwards billing, timekeeper, ledger, navigation bar, permission and entity operations to a
 * remote API, with one public method per remote operation. Each method names a remote method
 * (prefixed Get_, Set_, Run_ or Crm_) through one of the GetRequest overloads and appends its
 * arguments in order with Add. It then sends the request through Request and passes the response
 * to HandleResponse before reading typed values from numbered response slots. Arrays come from
 * GetArray<T>(n), objects from the indexer through `as` casts that yield null on a type mismatch,
 * and scalars through Parse helpers. GenerateConsolidatedBill is the only method that skips
 * HandleResponse and reports its outcome through ref parameters instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MesaUtilities;
using Models;
using BillingSettings = MesaUtilities.BillingSettings;

namespace Domain
{
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        /// <summary>
        /// Sends only the id under a Set request and reads nothing back from the response.
        /// </summary>
        public void DeleteVariableInterestRate(int id)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_DeleteVariableInterestRate", RequestType = RequestType.Set });
            request.Add(id);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The four values are added positionally, so reordering the Add calls changes which value
        /// the remote side receives in each place. The result is slot 0 cast to MultiResultMessage,
        /// which gives null rather than an exception if that slot holds another type.
        /// </summary>
        public MultiResultMessage CopyFieldValue(int objectType, int sourceFieldValue, int destinationFieldValue, bool replaceValueAtDestination = false)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_CopyFieldValue", RequestType = RequestType.Set });
            request.Add(objectType);
            request.Add(sourceFieldValue);
            request.Add(destinationFieldValue);
            request.Add(replaceValueAtDestination);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as MultiResultMessage;
        }

        /// <summary>
        /// The originator fields travel as one string in whatever form the caller built. The result
        /// comes back as in CopyFieldValue: slot 0 as a MultiResultMessage, or null.
        /// </summary>
        public MultiResultMessage SetOrigination(string originationFieldsString, bool replaceValueAtOriginator)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_SetOrigination", RequestType = RequestType.Set });
            request.Add(originationFieldsString);
            request.Add(replaceValueAtOriginator);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as MultiResultMessage;
        }

        /// <summary>
        /// The whole NavBar array goes as a single argument, so every entry is covered by one round
        /// trip. No result is read.
        /// </summary>
        public void Set_updateNavBar(NavBar[] navBar)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_updateNavBar", RequestType = RequestType.Set });
            request.Add(navBar);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Removals are batched as an id array in one request.
        /// </summary>
        public void Set_deleteNavBar(int[] id)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_deleteNavBar", RequestType = RequestType.Set });
            request.Add(id);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Sort column and direction are passed as raw strings, and the five arguments must keep
        /// this order. The slot 0 array is returned as is, without the empty-array fallback used by
        /// GetPaymentsUnallocated.
        /// </summary>
        public Ledger[] GetMatterLedgerSettings(Guid billableId, String sortColumn, String ascdesc, bool showPreBills, bool onlyOpenItems)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetMatterLedgerSettings" });
            request.Add(billableId);
            request.Add(sortColumn);
            request.Add(ascdesc);
            request.Add(showPreBills);
            request.Add(onlyOpenItems);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<Ledger>(0);
        }

        /// <summary>
        /// Works like GetMatterLedgerSettings but is keyed by client and has no onlyOpenItems flag,
        /// so only four arguments are sent.
        /// </summary>
        public Ledger[] GetClientLedgerSettings(Guid clientId, String sortColumn, String ascdesc, bool showPreBills)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetClientLedgerSettings" });
            request.Add(clientId);
            request.Add(sortColumn);
            request.Add(ascdesc);
            request.Add(showPreBills);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<Ledger>(0);
        }

        /// <summary>
        /// Takes no arguments and returns the slot 0 array unchanged.
        /// </summary>
        public NavBarSettingsModel[] NavBarSettings()
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_NavBarSettings" });
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<NavBarSettingsModel>(0);
        }

        /// <summary>
        /// Uses the GetRequest overload that takes a name and a RequestType instead of a
        /// RequestMethod object. The only result is the Guid parsed from slot 0 by
        /// MesaUtilsBase.ParseGuid.
        /// </summary>
        public Guid RepopulateBillingNoWait()
        {
            CBAPIRequest request = GetRequest("Run_RepopulateBillingNoWait", RequestType.Run);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// Built the same way as RepopulateBillingNoWait: no arguments, and the Guid parsed from
        /// slot 0 is returned.
        /// </summary>
        public Guid DeleteDuplicateActivitiesNoWait()
        {
            CBAPIRequest request = GetRequest("Run_DeleteDuplicateActivitiesNoWait", RequestType.Run);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// The remote name is the singular Get_displayObjectType. The key/value pairs in slot 0 are
        /// returned without a null fallback.
        /// </summary>
        public CBKeyValuePair[] displayObjectTypes()
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_displayObjectType" });
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// Object type and then subtype are sent in that order to the singular remote name
        /// Get_displayObjectName.
        /// </summary>
        public CBKeyValuePair[] displayObjectNames(int ObjectType, int SubType)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_displayObjectName" });
            request.Add(ObjectType);
            request.Add(SubType);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// Sends no arguments and returns the slot 0 pairs as they arrive.
        /// </summary>
        public CBKeyValuePair[] getdropdown()
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_getdropdown" });
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// ObjectType and then BulkType are sent positionally to Get_displayItemType.
        /// </summary>
        public CBKeyValuePair[] displayItemTypes(int ObjectType, int BulkType)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_displayItemType" });
            request.Add(ObjectType);
            request.Add(BulkType);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// The entire WebFormModel travels as one argument, and nothing is read back.
        /// </summary>
        public void SubmitWebForm(WebFormModel model)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_SubmitWebForm" });
            request.Add(model);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Looks up the value of item type itemType on objectId. If slot 0 is missing or of another
        /// type, the `as` cast returns null.
        /// </summary>
        public NameGuidType GetLookupValue(Guid objectId, int itemType)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetLookupValue", RequestType = RequestType.Get });
            request.Add(objectId);
            request.Add(itemType);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as NameGuidType;
        }

        /// <summary>
        /// Sends the invoice id, the target file name, the HTML text, a base URL and the lookup
        /// field number in that order, then returns the Guid parsed from slot 0.
        /// </summary>
        public Guid GenerateInvoiceDocumentAttachment(Guid invoiceId, string fileName, string htmlString, string baseUrl, int lookupFieldToSet)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_GenerateInvoiceDocumentAttachment", RequestType = RequestType.Set });
            request.Add(invoiceId);
            request.Add(fileName);
            request.Add(htmlString);
            request.Add(baseUrl);
            request.Add(lookupFieldToSet);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// Returns nothing. The caller supplies statusId and the registry key and subkey instead of
        /// receiving them from this call.
        /// </summary>
        public void MergeDocumentAttachmentsNoWait(Guid attachmentResultSet, Guid statusId, string resultRegistryKey, string resultRegistrySubKey)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_MergeDocumentAttachmentsNoWait", RequestType = RequestType.Set });
            request.Add(attachmentResultSet);
            request.Add(statusId);
            request.Add(resultRegistryKey);
            request.Add(resultRegistrySubKey);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Takes the same attachmentResultSet and resultRegistryKey as
        /// MergeDocumentAttachmentsNoWait but no subkey, and returns the Guid parsed from slot 0.
        /// </summary>
        public Guid CreateDocumentAttachment(Guid attachmentResultSet, string resultRegistryKey)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_CreateDocumentAttachment", RequestType = RequestType.Set });
            request.Add(attachmentResultSet);
            request.Add(resultRegistryKey);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// Unlike most methods here, this one gets XML text in slot 0 instead of typed objects and
        /// builds the list by hand.
        /// </summary>
        public List<ActiveUser> GetActiveUsers()
        {
            var ret = new List<ActiveUser>();
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetActiveUsers" });
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // This empty DataSet is replaced only when slot 0 holds data. If slot 0 is null, the
            // parsing is skipped and an empty list is returned.
            DataSet dsReturn = new DataSet();
            if (response.Get(0) != null)
            {
                // The XML is turned into a DataSet through MesaUtilsBase.XmlToDataSet, and only
                // its first table is read.
                dsReturn = MesaUtilsBase.XmlToDataSet(response.Get(0).ToString());
                if (dsReturn != null)
                {
                    DataTable dtSearch = dsReturn.Tables[0];
                    DataRow activeUser = null;
                    ActiveUser newUser = null;
                    for (int i = 0; i < dtSearch.Rows.Count; i++)
                    {
                        activeUser = dtSearch.Rows[i];

                        if (activeUser != null)
                        {
                            newUser = new ActiveUser();
                            // Column 0 holds the user id and column 2 the name, and column 1 is
                            // never read. For a row (id, x, "name text"), the result is UserId =
                            // id and UserName = "name text".
                            newUser.UserId = MesaUtilsBase.ParseGuid(activeUser[0]);
                            newUser.UserName = activeUser[2].ParseString();
                            ret.Add(newUser);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Uses the GetRequest overload that takes only the method name, and returns the slot 0
        /// pairs.
        /// </summary>
        public CBKeyValuePair[] GetActiveTimekeepers()
        {
            CBAPIRequest request = GetRequest("Get_GetActiveTimekeepers");
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// groupId defaults to null, and null is still added so the argument position is always
        /// filled.
        /// </summary>
        public CBKeyValuePair[] GetGrouplessTimekeepers(Guid? groupId = null)
        {
            CBAPIRequest request = GetRequest("Get_GetGrouplessTimekeepers");
            request.Add(groupId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// The whole ARReportFilter goes as one argument. Slot 0 is cast to ARReportPartialData and
        /// is null on a type mismatch.
        /// </summary>
        public ARReportPartialData FilterARReportData(ARReportFilter filterData)
        {
            CBAPIRequest request = GetRequest("Get_FilterARReportData");
            request.Add(filterData);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as ARReportPartialData;
        }

        /// <summary>
        /// The result set is named by a string id, while dates and the view mode also travel as
        /// strings. The six arguments must keep this order.
        /// </summary>
        public ARReportPartialData GetARReportData(string resultSetId, int startIndex, int pageSize, int paymentClientType, string viewMode, string endDate)
        {
            CBAPIRequest request = GetRequest("Get_GetARReportData");
            request.Add(resultSetId);
            request.Add(startIndex);
            request.Add(pageSize);
            request.Add(paymentClientType);
            request.Add(viewMode);
            request.Add(endDate);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as ARReportPartialData;
        }

        /// <summary>
        /// Filters by an integer roleId and returns the CBUser array from slot 0 without a null
        /// fallback.
        /// </summary>
        public CBUser[] GetActiveUsersInGroup(int roleId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetActiveUsersInGroup" });
            request.Add(roleId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<CBUser>(0);
        }

        /// <summary>
        /// Takes no arguments; users and groups come back together in one CBUser array.
        /// </summary>
        public CBUser[] GetUsersAndGroups()
        {
            CBAPIRequest request = GetRequest("Get_GetUsersAndGroups");
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<CBUser>(0);
        }

        public CBColor[] GetColors()
        {
            CBAPIRequest request = GetRequest("Get_GetColors");
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<CBColor>(0);
        }

        /// <summary>
        /// A null slot 0 array becomes an empty list, so callers can enumerate the result without
        /// checking for null.
        /// </summary>
        public List<string> GetDropDownValuesForField(int objectType, int itemType)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Crm_GetDropdownFieldValues" });
            request.Add(objectType);
            request.Add(itemType);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            string[] dropDownValues = response.GetArray<string>(0);

            return (dropDownValues == null) ? new List<string>() : dropDownValues.ToList();
        }

        /// <summary>
        /// The answer is slot 0 as read by ParseBoolean, so it depends on how that helper converts
        /// the returned value.
        /// </summary>
        public bool IsUserAdmin(Guid userId)
        {
            CBAPIRequest request = GetRequest("Get_IsUserAdmin");
            request.Add(userId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0].ParseBoolean();
        }

        /// <summary>
        /// Two values come back: slot 1 is parsed into rowCount before slot 0 is parsed as the
        /// returned Guid. Both dates are sent as strings.
        /// </summary>
        public System.Guid GetStatementsByDate(string dateStart, string dateEnd, out int rowCount)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetStatementsByDate", RequestType = RequestType.Get });
            request.Add(dateStart);
            request.Add(dateEnd);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            rowCount = response[1].ParseInteger();
            return response[0].ParseGuid();
        }

        /// <summary>
        /// Returns the same two-slot result as GetStatementsByDate, with a minimum payment date and
        /// a numeric sort column sent after the date range.
        /// </summary>
        public System.Guid FilterStatements(string dateStart, string dateEnd, string minPaymentDate, int sortColumn, out int rowCount)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_FilterStatements", RequestType = RequestType.Get });
            request.Add(dateStart);
            request.Add(dateEnd);
            request.Add(minPaymentDate);
            request.Add(sortColumn);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            rowCount = response[1].ParseInteger();
            return response[0].ParseGuid();
        }

        /// <summary>
        /// Sends no arguments and returns slot 0 as a string.
        /// </summary>
        public string GetLedesFileLocationPath()
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_LedesFileLocationPath", RequestType = RequestType.Get });
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0].ParseString();
        }

        /// <summary>
        /// Sends two Guids and a BillingSettings object, which the alias at the top resolves to the
        /// MesaUtilities type. Returns the Guid parsed from slot 0.
        /// </summary>
        public Guid GenerateBillsNoWait(Guid resultsId, Guid invoiceResultsId, BillingSettings settings)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Run_GenerateBillsNoWait", RequestType = RequestType.Run });
            request.Add(resultsId);
            request.Add(invoiceResultsId);
            request.Add(settings);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// This is the one method in the class that never passes its response to HandleResponse.
        /// Its outcome reaches the caller only through the success and errMessage ref parameters.
        /// </summary>
        public Guid GenerateConsolidatedBill(Guid resultsId, List<InvoicesToConsolidate> bills, string issueDate, bool isPosted, string status, ref bool success, ref string errMessage)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_GenerateConsolidatedBill", RequestType = RequestType.Set });
            request.Add(resultsId);
            // ToArray is called on bills, so a null list fails here before any request is sent.
            request.Add(bills.ToArray());
            request.Add(issueDate);
            request.Add(isPosted);
            request.Add(status);

            CBAPIResponse response = Request(request);
            // Slot 1 holds the success flag and slot 2 the error text, and both are copied into
            // the ref parameters. Slot 0 becomes the returned Guid.
            success = response.Get(1).ParseBoolean();
            errMessage = response.Get(2).ParseString();
            return MesaUtilsBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// Sends the results id, a template number, the client field number for the billable
        /// object, and the sender address and display name, then returns the Guid parsed from slot
        /// 0.
        /// </summary>
        public Guid EmailInvoicesInBulk(Guid resultsId, int templateId, int clientFieldForBillableObject, string emailFromAddress, string emailFromName)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Run_EmailInvoicesInBulk", RequestType = RequestType.Run });
            request.Add(resultsId);
            request.Add(templateId);
            request.Add(clientFieldForBillableObject);
            request.Add(emailFromAddress);
            request.Add(emailFromName);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// All entries go as a single string array, so one request covers all of them.
        /// </summary>
        public CBKeyValuePair[] GetTimeExpenseEntryRateSources(string[] entries)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Crm_GetTimeExpenseEntryRateSources", RequestType = RequestType.Get });
            request.Add(entries);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// objectId is sent before productId, which differs from the parameter order. The remote
        /// side therefore receives userId, objectId, productId and entryDate. The defaults are
        /// Guid.Empty and an empty string, and both are still sent.
        /// </summary>
        public MesaUtilities.InvoiceModels.TimeExpenseAdditionalInfo GetTimeExpenseAddlInfo(Guid userId, Guid productId, Guid objectId = default, string entryDate = "")
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Crm_GetTimeExpenseAddlInfo", RequestType = RequestType.Get });
            request.Add(userId);
            request.Add(objectId);
            request.Add(productId);
            request.Add(entryDate);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as MesaUtilities.InvoiceModels.TimeExpenseAdditionalInfo;
        }

        /// <summary>
        /// Returns two lists through out parameters from a single request.
        /// </summary>
        public void GetAllTimekeepersAndGroups(out List<UserOrGroupWithRate> timekeepers, out List<UserOrGroupWithRate> groups)
        {
            CBAPIRequest request = GetRequest("Get_GetAllTimekeepersAndGroups");
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // groups is set here and set again below. Both out parameters end up as non-null lists
            // either way.
            groups = new List<UserOrGroupWithRate>();

            // Slot 0 holds the timekeepers and slot 1 the groups. A null array in either slot
            // becomes an empty list.
            UserOrGroupWithRate[] timekeepersArray = response.GetArray<UserOrGroupWithRate>(0);
            timekeepers = (timekeepersArray == null) ? new List<UserOrGroupWithRate>() : timekeepersArray.ToList();

            UserOrGroupWithRate[] groupsArray = response.GetArray<UserOrGroupWithRate>(1);
            groups = (groupsArray == null) ? new List<UserOrGroupWithRate>() : groupsArray.ToList();
        }

        /// <summary>
        /// Returns the strings in slot 0 as a list, or an empty list when the array is null.
        /// </summary>
        public List<string> ValidateTimeExpenseForm(MesaUtilities.InvoiceModels.TimeExpense timeExpenseEntry)
        {
            CBAPIRequest request = GetRequest("Crm_ValidateTimeExpense");
            request.Add(timeExpenseEntry);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            string[] ret = response.GetArray<string>(0);

            return (ret == null) ? new List<string>() : ret.ToList();
        }

        /// <summary>
        /// Removes one unallocated payment entry by its integer id and reads nothing back.
        /// </summary>
        public void DeletePaymentUnallocated(int unallocatedId)
        {
            CBAPIRequest request = GetRequest("Set_DeletePaymentUnallocated", RequestType.Set);
            request.Add(unallocatedId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Returns the integer parsed from slot 0 for the given plaidId.
        /// </summary>
        public int GetNumDaysFirstConnect(int plaidId)
        {
            CBAPIRequest request = GetRequest("Get_NumDaysFirstConnect", RequestType.Get);
            request.Add(plaidId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0].ParseInteger();
        }

        /// <summary>
        /// Sends the plaidId under a Set request, and no result is read.
        /// </summary>
        public void UpdatePlaidAccount(int plaidId)
        {
            CBAPIRequest request = GetRequest("Set_UpdatePlaidAccount", RequestType.Set);
            request.Add(plaidId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// plaidTransactionId defaults to an empty string, which is still sent so the third
        /// position is always present.
        /// </summary>
        public MesaUtilities.InvoiceModels.TimeExpense GetTimeExpenseModel(Guid timeExpenseId, Guid linkedObjectId, string plaidTransactionId = "")
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Crm_GetTimeExpenseModel", RequestType = RequestType.Get });
            request.Add(timeExpenseId);
            request.Add(linkedObjectId);
            request.Add(plaidTransactionId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as MesaUtilities.InvoiceModels.TimeExpense;
        }

        /// <summary>
        /// Nine arguments are sent in this exact order, with isClassTime and hasTimekeeperChanged
        /// defaulting to true. Slot 0 is cast to CBObjectData, or null on a type mismatch.
        /// </summary>
        public CBObjectData SaveTimeExpense(Guid entryId, CBKeyValuePairCollection fieldChanges, Guid linkedObjectId, bool startTimer, MesaUtilities.InvoiceModels.BillingRateTypes rateType, Guid sourceRateTableId, string plaidTransactionId, bool isClassTime = true, bool hasTimekeeperChanged = true)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Crm_SaveTimeExpense", RequestType = RequestType.Set });
            request.Add(entryId);
            request.Add(fieldChanges);
            request.Add(linkedObjectId);
            request.Add(startTimer);
            request.Add(rateType);
            request.Add(sourceRateTableId);
            request.Add(plaidTransactionId);
            request.Add(isClassTime);
            request.Add(hasTimekeeperChanged);


            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as CBObjectData;
        }

        /// <summary>
        /// Sends the object, the object it links to and the type id as three positional arguments,
        /// and reads nothing back.
        /// </summary>
        public void UpdateLinkedObject(Guid objectId, Guid linkedObjectId, int objectTypeId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Crm_UpdateLinkedObject", RequestType = RequestType.Set });
            request.Add(objectId);
            request.Add(linkedObjectId);
            request.Add(objectTypeId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Returns the string parsed from slot 0 after the Set request for this invoice.
        /// </summary>
        public string SetInvoiceAutoNumber(Guid invoiceId)
        {
            CBAPIRequest request = GetRequest("Set_SetInvoiceAutoNumber", RequestType.Set);
            request.Add(invoiceId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0].ParseString();
        }

        /// <summary>
        /// The list is converted with ToArray, so it must not be null. recalcPayments defaults to
        /// true and is always sent.
        /// </summary>
        public void SavePaymentsUnallocated(List<PaymentUnallocated> unallocateds, bool recalcPayments = true)
        {
            CBAPIRequest request = GetRequest("Crm_SavePaymentsUnallocated", RequestType.Set);
            request.Add(unallocateds.ToArray());
            request.Add(recalcPayments);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// All three filters are nullable and are always sent in the order paymentId, clientId,
        /// matterId. A null result array becomes an empty one.
        /// </summary>
        public PaymentUnallocated[] GetPaymentsUnallocated(Guid? paymentId, Guid? clientId = null, Guid? matterId = null)
        {
            CBAPIRequest request = GetRequest("Crm_GetPaymentsUnallocated", RequestType.Get);
            request.Add(paymentId);
            request.Add(clientId);
            request.Add(matterId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            var ret = response.GetArray<PaymentUnallocated>(0);
            return ret ?? new PaymentUnallocated[0];
        }

        /// <summary>
        /// start and take are forwarded unchanged for the remote side to page with. The flag
        /// parameter name is used as it stands.
        /// </summary>
        public TransactionTabViewModel GetClientOrVendorTransactions(Guid objectId, int start, int take, bool includePrebillse = true)
        {
            CBAPIRequest request = GetRequest("Get_GetClientOrVendorTransactions", RequestType.Get);
            request.Add(objectId);
            request.Add(start);
            request.Add(take);
            request.Add(includePrebillse);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as TransactionTabViewModel;
        }

        /// <summary>
        /// The remote name, Get_GetPerUserAllPermissions, differs from the C# method name. A null
        /// result becomes an empty array.
        /// </summary>
        public UserPermission[] GetUserPermissions(Guid userId)
        {
            CBAPIRequest request = GetRequest("Get_GetPerUserAllPermissions");
            request.Add(userId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            var ret = response.GetArray<UserPermission>(0);
            return ret ?? new UserPermission[0];
        }

        /// <summary>
        /// parentId defaults to -1 and allChildren to false, and both are always sent. A null
        /// result becomes an empty array.
        /// </summary>
        public CBKeyValuePair[] GetSubTypesForObjectType(int objectType, int parentId = -1, bool allChildren = false)
        {
            CBAPIRequest request = GetRequest("Get_GetSubTypesForObjectType");
            request.Add(objectType);
            request.Add(parentId);
            request.Add(allChildren);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            var ret = response.GetArray<CBKeyValuePair>(0);
            return ret ?? new CBKeyValuePair[0];
        }

        /// <summary>
        /// The permissions list is sent as an array before the user id, so a null list fails before
        /// the request goes out. The remote name is Set_SetPermissionsPerUser.
        /// </summary>
        public void SaveUserPermissions(List<UserPermission> permissions, Guid userId)
        {
            CBAPIRequest request = GetRequest("Set_SetPermissionsPerUser", RequestType.Set);
            request.Add(permissions.ToArray());
            request.Add(userId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Sends the permission array, the security settings and the profile id in that order. A
        /// null permissions list fails at ToArray.
        /// </summary>
        public void SaveProfilePermissions(List<UserPermission> permissions, CBUserSecuritySettings settings, int profileid)
        {
            CBAPIRequest request = GetRequest("Set_SaveProfilePermissions", RequestType.Set);
            request.Add(permissions.ToArray());
            request.Add(settings);
            request.Add(profileid);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Returns slot 0 as read by ParseDecimal.
        /// </summary>
        public decimal GetBillableArBalance(Guid billableId)
        {
            CBAPIRequest request = GetRequest("Get_GetBillableArBalance");
            request.Add(billableId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response[0].ParseDecimal();
        }

        /// <summary>
        /// The assembly-qualified name of T is sent so the remote side can be told which entity
        /// type to load. include uses params, so calling with no paths sends an empty array. If
        /// slot 0 is not a T, the result is null.
        /// </summary>
        public T GetEntityById<T>(int entityId, params string[] include) where T : class, MesaUtilities.EntityFramework.IEntityObject
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetEntityById" });
            Type t = typeof(T);
            request.Add(t.AssemblyQualifiedName);
            request.Add(entityId);
            request.Add(include);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as T;
        }

        /// <summary>
        /// The entity travels whole as one argument, and the returned slot 0 is cast back to T, or
        /// null if it is another type.
        /// </summary>
        public T SaveEntity<T>(T entityToSave) where T : class, MesaUtilities.EntityFramework.IEntityObject
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_SaveEntity", RequestType = RequestType.Set });
            request.Add(entityToSave);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as T;
        }

        /// <summary>
        /// checkForExisting defaults to false. The result is read from slot 0 as a T array, without
        /// a null fallback.
        /// </summary>
        public T[] AddMultipleEntities<T>(T[] entitiesToAdd, bool checkForExisting = false) where T : class, MesaUtilities.EntityFramework.IEntityObject
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_AddMultipleEntities", RequestType = RequestType.Set });
            request.Add(entitiesToAdd);
            request.Add(checkForExisting);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<T>(0);
        }

        /// <summary>
        /// Sends no arguments, and the remote name is Set_ClearAutoNamingForMatter.
        /// </summary>
        public void StopAutoNamingForMatter()
        {
            CBAPIRequest request = GetRequest("Set_ClearAutoNamingForMatter", RequestType.Set);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// htmlBrowserWidth defaults to 800 and is sent after the file name, HTML and base URL.
        /// Slot 0 is cast to CBFileInfo.
        /// </summary>
        public CBFileInfo GenerateStatementPdf(string fileName, string htmlString, string baseUrl, int htmlBrowserWidth = 800)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_GenerateStatementPdf", RequestType = RequestType.Set });
            request.Add(fileName);
            request.Add(htmlString);
            request.Add(baseUrl);
            request.Add(htmlBrowserWidth);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as CBFileInfo;
        }

        /// <summary>
        /// The ids arrive as one string in whatever form the caller built. The result is copied
        /// into a new list, so a null or empty array yields an empty list.
        /// </summary>
        public List<Invoice> Get_GetInvoicesByConsolidatedBill(string consolidatedBillIds)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetInvoicesByConsolidatedBill" });
            request.Add(consolidatedBillIds);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            var invoices = response.GetArray<Invoice>(0);
            var _invoices = new List<Invoice>();
            if (invoices != null && invoices.Any())
                _invoices.AddRange(invoices);
            return _invoices;
        }

        /// <summary>
        /// Uses the same copy as Get_GetInvoicesByConsolidatedBill, so the returned list is never
        /// null.
        /// </summary>
        public List<Invoice> GetInvoicesToBeAdded(Guid consolidatedBillId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetInvoicesToBeAdded" });
            request.Add(consolidatedBillId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            var invoices = response.GetArray<Invoice>(0);
            var _invoices = new List<Invoice>();
            if (invoices != null && invoices.Any())
                _invoices.AddRange(invoices);
            return _invoices;
        }

        /// <summary>
        /// Returns slot 0 cast to ConsolidatedBillModel, or null on a type mismatch.
        /// </summary>
        public MesaUtilities.ConsolidatedBillModels.ConsolidatedBillModel GetConsolidatedBillData(Guid consolidatedBillId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetConsolidatedBillData", RequestType = RequestType.Get });
            request.Add(consolidatedBillId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as MesaUtilities.ConsolidatedBillModels.ConsolidatedBillModel;
        }

        /// <summary>
        /// searchText is forwarded unchanged, and the slot 0 array is returned without a null
        /// fallback.
        /// </summary>
        public ClientsVendorsModel[] GetClientsAndVendors(string searchText)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetClientsAndVendors", RequestType = RequestType.Get });
            request.Add(searchText);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<ClientsVendorsModel>(0);
        }
    }
}
