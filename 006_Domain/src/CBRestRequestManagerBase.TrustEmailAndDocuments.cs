/*
 * Wraps remote API calls for trust accounts, billable events, invoices, email linking, resume
 * parsing, long-running process tracking, tag searches, attachments and a virtual file tree. Most
 * methods follow the same sequence: build a CBAPIRequest with GetRequest, append arguments with
 * Add, send it with Request, pass the response to HandleResponse, then read values from fixed
 * positional slots in the response. Arguments are matched by position rather than by name, so the
 * order of the Add calls and the slot index read for each result must stay in step with what the
 * server method expects. Methods named Set_ or Run_ usually also set RequestType on the
 * RequestMethod, while reads leave it unset or set it to Get. No state is kept in these methods;
 * the request plumbing comes from GetRequest, Request and HandleResponse on the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;
using MesaUtilities.TrustTransactions;
using MesaUtilities.InvoiceModels;
using MesaUtilities.VendorModels;
using BillingSettings = MesaUtilities.BillingSettings;
using Invoice = MesaUtilities.Invoice;

namespace Domain
{
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        /// <summary>
        /// Sends the matter Guid as the only argument and parses slot 0 with Decimal.Parse on its
        /// string form, which uses the current culture. A non-numeric slot throws FormatException,
        /// and a null slot throws NullReferenceException before parsing.
        /// </summary>
        public Decimal Get_TrustAccountBalance(Guid matterId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_TrustAccountBalance" });
            request.Add(matterId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return Decimal.Parse(response[0].ToString());
        }

        /// <summary>
        /// Same flow as the matter-based balance lookup, but keyed by the integer trust account id,
        /// and with the same Decimal.Parse rules on slot 0.
        /// </summary>
        public decimal Get_TrustAccountBalanceByTrustAccount(int trustAccountId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_TrustAccountBalanceByTrustAccount" });
            request.Add(trustAccountId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return Decimal.Parse(response[0].ToString());
        }

        /// <summary>
        /// Uses the Request overload that takes the method name and argument directly instead of
        /// building a CBAPIRequest. Slot 0 is cast with as, so a value of another type comes back
        /// as null rather than throwing.
        /// </summary>
        public FilterResult FilterTrustTransactions(TrustTransactionFilter filter)
        {
            return Request("Get_FilterTrustTransactions", filter)[0] as FilterResult;
        }
        /// <summary>
        /// Sends trustAccountId and then paymentId. The server reads them in that order, so the two
        /// Add calls must not be swapped.
        /// </summary>
        public bool Get_TransactionIsAppliedDownstream(Int32 trustAccountId, Guid paymentId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_TransactionIsAppliedDownstream" });
            request.Add(trustAccountId);
            request.Add(paymentId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseBoolean(response[0].ToString(), true);
        }
		/// <summary>
		/// Builds the request from a plain method-name string rather than a RequestMethod, so no
		/// RequestType is set. The transaction Guid goes first and the proposed new amount second.
		/// </summary>
		public bool ImpendingNegativeBalanceForTrustAccount(Guid transactionId, decimal amountToChangeTo)
		{
			CBAPIRequest request = GetRequest("Get_ImpendingNegativeBalanceForTrustAccount");
			request.Add(transactionId);
			request.Add(amountToChangeTo);
			CBAPIResponse response = Request(request);
			HandleResponse(response);
			return MesaUtilsBase.ParseBoolean(response[0], false);

		}
		/// <summary>
		/// Slot 0 is turned into a Guid with ParseGuid rather than new Guid, so it takes the raw
		/// slot object instead of a string.
		/// </summary>
		public Guid GetPaymentIdByTrustTransactionId(Guid transactionId)
		{
			CBAPIRequest request = GetRequest("Get_GetPaymentIdByTrustTransactionId");
			request.Add(transactionId);
			CBAPIResponse response = Request(request);
			HandleResponse(response);
			return MesaUtilsBase.ParseGuid(response[0]);
		}
		/// <summary>
		/// Slot 0 is cast with as, so the caller gets null if the slot is missing or holds another
		/// type.
		/// </summary>
		public NameGuidType GetClientFromMatterId(Guid matterId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetClientFromMatterId" });
            request.Add(matterId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as NameGuidType;

        }

        /// <summary>
        /// Sent as a Set request. Slot 0 is read as an integer with Int32.Parse, which throws
        /// FormatException if the text is not a plain integer.
        /// </summary>
        public int SaveTrustAccountDetails(TrustAccount trustObject)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_SaveTrustAccount", RequestType = RequestType.Set });
            request.Add(trustObject);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return Int32.Parse(response[0].ToString());
        }

        /// <summary>
        /// The three arguments are sent in the order trust id, matter, retainer flag. Nothing is
        /// read back from the response after HandleResponse.
        /// </summary>
        public void SaveDefaultTrustAccountForAutoPayment(int trustId, Guid matterId, bool isRetainer)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_SaveDefaultTrustAccountForAutoPayment", RequestType = RequestType.Set });
            request.Add(trustId);
            request.Add(matterId);
            request.Add(isRetainer);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public bool DeleteTrustAccount(int trustId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_DeleteTrustAccount", RequestType = RequestType.Set });
            request.Add(trustId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // bool.Parse accepts only "True" or "False", ignoring case and surrounding white
            // space. Any other text in slot 0 throws FormatException.
            return bool.Parse(response[0].ToString());
        }

        /// <summary>
        /// Sets RequestType.Get explicitly, unlike most reads in this class, and parses slot 0 with
        /// the same Decimal.Parse rules as the balance lookups.
        /// </summary>
        public decimal GetInvoiceTotalExpensesCollected(RevenueAndCommissionsReportFilter filter)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_InvoicesTotalExpensesCollected", RequestType = RequestType.Get });
            request.Add(filter);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return Decimal.Parse(response[0].ToString());
        }

        /// <summary>
        /// Returns the array from slot 0 exactly as GetArray yields it. No empty-array fallback is
        /// applied, unlike GetInvoicesByMatter.
        /// </summary>
        public ScheduleConflict[] VerifySchedule(ActivityInfo activityInfo)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_VerifySchedule" });
            request.Add(activityInfo);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<ScheduleConflict>(0);
        }

        /// <summary>
        /// totalRows is an out parameter, so it refers to the caller's variable. Setting it to 0
        /// first means the caller sees 0 if an exception is thrown before slot 1 is read.
        /// </summary>
        public List<BillableEventModel> GetBillableEventsForDashboard(BillableEventsDashboardFilter filter, DataTableRequestModel requestModel, out int totalRows)
        {
            totalRows = 0;
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetBillableEventsForDashboard" });
            request.Add(filter);
            request.Add(requestModel);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            List<BillableEventModel> list = new List<BillableEventModel>();
            BillableEventModel[] collection = response.GetArray<BillableEventModel>(0);
            // Slot 0 carries the rows for the requested page and slot 1 the total row count across
            // all pages. The count is read even when the page is empty, so an empty page can still
            // report a non-zero total.
            totalRows = MesaUtilsBase.ParseInteger(response.Get(1), 0);
            // A null or empty slot yields an empty list, so callers never get null from this
            // method.
            if (collection != null && collection.Length > 0)
            {
                list.AddRange(collection);
            }
            return list;
        }
        /// <summary>
        /// The save flag is forwarded as the second argument. Slot 0 is cast with as, so a missing
        /// entry comes back as null.
        /// </summary>
        public TimeExpense GetTimeExpenseFromBillableEvent(Guid objectId, bool save)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetTimeExpenseFromBillableEvent" });
            request.Add(objectId);
            request.Add(save);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as TimeExpense;
        }
        /// <summary>
        /// Sent as a Set request with the billable event id first and the time entry Guid second.
        /// Nothing is read back.
        /// </summary>
        public void LinkTimeExpenseToBillableEvent(Guid objectId, Guid entryGuid)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_LinkTimeExpenseToBillableEvent", RequestType = RequestType.Set });
            request.Add(objectId);
            request.Add(entryGuid);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }
        /// <summary>
        /// Uses the same null-to-empty-list conversion as the dashboard query, but without a paging
        /// model or row count.
        /// </summary>
        public List<APCenterAtAGlanceModel> GetBillableEventsAtAGlance(BillableEventsDashboardFilter filter)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetBillableEventsAtAGlance" });
            request.Add(filter);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            List<APCenterAtAGlanceModel> list = new List<APCenterAtAGlanceModel>();
            APCenterAtAGlanceModel[] collection = response.GetArray<APCenterAtAGlanceModel>(0);
            if (collection != null && collection.Length > 0)
            {
                list.AddRange(collection);
            }
            return list;
        }

        /// <summary>
        /// The nullable hasBalance is added as-is, so a null value is sent as null rather than as
        /// false. The ?? at the end means callers get an empty array, never null.
        /// </summary>
        public Invoice[] GetInvoicesByMatter(Guid matterId, bool? hasBalance = null, bool noPrebills = false)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "GetInvoicesByMatter" });
            request.Add(matterId);
            request.Add(hasBalance);
            request.Add(noPrebills);
            var response = Request(request);
            HandleResponse(response);
            return (response.GetArray<Invoice>(0) ?? new Invoice[0]);
        }

        /// <summary>
        /// isBillable is nullable and sent unchanged. A null slot 0 becomes an empty Matter array.
        /// </summary>
        public Matter[] Get_Matters(Guid matterId, bool? isBillable)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_Matters" });
            request.Add(matterId);
            request.Add(isBillable);
            var response = Request(request);
            HandleResponse(response);
            return (response.GetArray<Matter>(0) ?? new Matter[0]);
        }

        /// <summary>
        /// Five positional arguments: the object, its type, the form kind, then the parent id and
        /// parent type. The result array is returned without a null fallback.
        /// </summary>
        public FieldInformation[] GetQuickViewFields(Guid objectId, int objectType, QuickFormType formType, Guid parentId, int parentType)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_QuickViewGetFields" });
            request.Add(objectId);
            request.Add(objectType);
            request.Add(formType);
            request.Add(parentId);
            request.Add(parentType);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<FieldInformation>(0);
        }

        /// <summary>
        /// A generic operation call. The operation code is followed by two ints, two Guids, two
        /// dates and two strings, always sent in that order. The incoming values of the ref
        /// parameters are not sent; they are only overwritten from slots 1 to 4.
        /// </summary>
        public System.Data.DataSet QuickViewOperation(Int32 operation, Int32 argint1, Int32 argint2, Guid argguid1, Guid argguid2, DateTime argdate1, DateTime argdate2, String argvarchar1, String argvarchar2, ref Int32 outint, ref Guid outguid, ref DateTime outdatetime, ref String outvarchar)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_QuickViewOperation" });
            request.Add(operation);
            request.Add(argint1);
            request.Add(argint2);
            request.Add(argguid1);
            request.Add(argguid2);
            request.Add(argdate1);
            request.Add(argdate2);
            request.Add(argvarchar1);
            request.Add(argvarchar2);
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Slot 0 holds XML that is converted into a DataSet. This happens before any ref
            // output is assigned, so if it throws, the caller's outint, outguid, outdatetime and
            // outvarchar keep their original values.
            System.Data.DataSet returnValue = MesaUtilsBase.XmlToDataSet(response.Get(0).ToString());
            // Slot 1 fills outint, slot 2 outguid, slot 3 outdatetime and slot 4 outvarchar.
            // ParseInteger is given -1 as its second argument here.
            outint = MesaUtilsBase.ParseInteger(response[1], -1);
            outguid = MesaUtilsBase.ParseGuid(response[2]);
            outdatetime = MesaUtilsBase.ParseDate(response[3]);
            outvarchar = MesaUtilsBase.ParseString(response[4]);

            return returnValue;
        }

        /// <summary>
        /// Slot 0 is cast with as, so a missing email comes back as null rather than throwing.
        /// </summary>
        public Email GetEmailInformation(Guid emailId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_EmailDownload" });
            request.Add(emailId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as Email;
        }

        /// <summary>
        /// The linked Guids are sent as a List, unlike EmailAddressGetLinkedItems, which converts
        /// its list to an array first.
        /// </summary>
        public List<EmailAddress> GetEmailAddresses(List<Guid> linkedItems, bool primaryOnly)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetEmailAddressesOutlook" });
            request.Add(linkedItems);
            request.Add(primaryOnly);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // Slot 0 is XML text that becomes a DataSet. Only its first table is turned into
            // addresses.
            var returnValue = MesaUtilsBase.XmlToDataSet(response.Get(0).ToString());
            
            // When the DataSet is null or has no tables, an empty DataTable is passed to
            // GetEmailList instead, so the caller gets whatever GetEmailList builds from an empty
            // table rather than null.
            if (returnValue != null && returnValue.Tables.Count > 0)
                return EmailAddress.GetEmailList((returnValue.Tables[0]));
            return EmailAddress.GetEmailList(new System.Data.DataTable());
        }

        /// <summary>
        /// Both out parameters are given defaults before the call. emailList.ToArray is an instance
        /// call, so a null list throws NullReferenceException before any request is sent.
        /// </summary>
        public string EmailAddressGetLinkedItems(Guid emailId, List<string> emailList, out List<EmailAddress> linkInformation, out bool hasDuplicateResults)
        {
            linkInformation = null;
            hasDuplicateResults = false;
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_EmailAddress_GetLinkedItems" });
            request.Add(emailId);
            request.Add(emailList.ToArray());
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // Response slots are laid out as 0 for the returned string, 1 for the duplicate flag
            // and 2 for the linked address array.
            hasDuplicateResults = MesaUtilsBase.ParseBoolean(response[1], false);

            // linkInformation stays null, not an empty list, when slot 2 is null or empty. Callers
            // must check for null.
            EmailAddress[] information = response.GetArray<EmailAddress>(2);
            if (information != null && information.Length > 0)
                linkInformation = new List<EmailAddress>(information);

            // Slot 0 is cast with as string, so a non-string value yields null.
            return response[0] as string;

        }


        /// <summary>
        /// The lists are sent as lists, in the order addresses, linked types, inactive flag, email
        /// ids. With the defaults, inactive items are excluded and a null emailIds is sent.
        /// </summary>
        public LinkedObject[] EmailAddress_GetAllLinkedItems(List<String> emailAddresses, List<int> linkedTypes, bool includeInactive = false, List<Guid> emailIds = null)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_EmailAddress_GetAllLinkedItems" });
            request.Add(emailAddresses);
            request.Add(linkedTypes);
            request.Add(includeInactive);
            request.Add(emailIds);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return (response.GetArray<LinkedObject>(0) ?? new LinkedObject[0]);
        }

        /// <summary>
        /// Takes arrays where EmailAddress_GetAllLinkedItems takes lists, with the same argument
        /// order. A null result array becomes an empty one.
        /// </summary>
        public Attachable[] GetAttachables(string[] emailAddresses, int[] linkedTypes, bool includeInactive = false, List<Guid> emailIds = null)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetAttachables" });
            request.Add(emailAddresses);
            request.Add(linkedTypes);
            request.Add(includeInactive);
            request.Add(emailIds);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return (response.GetArray<Attachable>(0) ?? new Attachable[0]);
        }

        /// <summary>
        /// Slot 0 is cast with as, so a result of another type comes back as null.
        /// </summary>
        public OutlookCreateResult CreateOutlookMail(OutlookEmail emailObject)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_CreateOutlookMail" });
            request.Add(emailObject);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as OutlookCreateResult;
        }

        /// <summary>
        /// Sent as a Set request. Slot 0 is converted with ToString, so a null slot throws
        /// NullReferenceException.
        /// </summary>
        public string LinkToEmail(string emailId, List<string> emailList)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_LinkToEmail", RequestType = RequestType.Set });
            request.Add(emailId);
            request.Add(emailList);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0].ToString();
        }

        /// <summary>
        /// The message object, the integer CrcId and the creation date are sent in that order. The
        /// new message id is parsed from slot 0.
        /// </summary>
        public Guid AddEmailMessage(Email EmailInformation, int CrcId, DateTime CreateDate)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_AddEmailMessage", RequestType = RequestType.Set });
            request.Add(EmailInformation);
            request.Add(CrcId);
            request.Add(CreateDate);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseGuid(response.Get(0));
        }

        /// <summary>
        /// The list is converted to an array before sending, so a null list throws before any
        /// request is made.
        /// </summary>
        public bool EmailAddressExists(List<string> emailList)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_EmailAddress_EmailAddressExists" });
            request.Add(emailList.ToArray());
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseBoolean(response.Get(0), false);
        }

        /// <summary>
        /// Fills three ref outputs from slots 0, 1 and 2 in that order. If a later slot fails to
        /// convert, the earlier outputs have already been overwritten.
        /// </summary>
        public void ParseResumeDocument(Guid attachmentId, bool createCandidate, Guid linkedObjectId, ref Guid newCandidateId, ref List<Models.ListItem> existingCandidates, ref bool ParsedResumeIsValid)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_ParseResumeDocument", RequestType = RequestType.Set });
            request.Add(attachmentId);
            request.Add(createCandidate);
            request.Add(linkedObjectId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // new Guid(string) throws FormatException if slot 0 is not Guid text, and a null slot
            // throws NullReferenceException from ToString.
            newCandidateId = new Guid(response[0].ToString());
            Models.ListItem[] items = response.GetArray<Models.ListItem>(1);
            // A null array becomes an empty list. OfType also drops null elements, so a returned
            // array of three items with one null gives a list of two.
            existingCandidates = (items ?? new Models.ListItem[0]).OfType<Models.ListItem>().ToList();
            // Unboxing requires slot 2 to hold an actual bool. Any other type, or null, throws.
            ParsedResumeIsValid = (bool)response[2];
        }
        /// <summary>
        /// IsError starts false. The Request call sits outside the try, so failures while sending
        /// propagate to the caller, while failures in HandleResponse or in reading the slots become
        /// an error result carrying the exception message.
        /// </summary>
        public Attachment_SubmissionResult SanitizeResumeDocument(Guid attachmentId, Guid candidateId)
        {
            Attachment_SubmissionResult result = new Attachment_SubmissionResult();
            result.IsError = false;
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_SanitizeResumeDocument", RequestType = RequestType.Set });
            request.Add(attachmentId);
            request.Add(candidateId);
            var response = Request(request);
            try
            {
                HandleResponse(response);
                string type = MesaUtilsBase.ParseString(response.Get(0));
                string message = MesaUtilsBase.ParseString(response.Get(1));
                // Only the exact, case-sensitive text "error" in slot 0 marks the result as an
                // error. Any other type text, including null, leaves IsError false. Slot 1
                // supplies the message either way.
                result.IsError = type == "error";
                result.Message = message;
            }
            catch (Exception ex)
            {
                result.IsError = true;
                result.Message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// As with SanitizeResumeDocument, Request runs outside the try, so only HandleResponse and
        /// the slot read are converted into an error result.
        /// </summary>
        public Attachment_SubmissionResult AddThirdPartyHtmlResumeDocument(LookupCandidateModel info)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_AddThirdPartyHtmlResumeDocument", RequestType = RequestType.Set });
            request.Add(info);
            var response = Request(request);
            Attachment_SubmissionResult result;
            try
            {
                HandleResponse(response);
                // Slot 0 is cast with as. If it holds another type, null is returned with no error
                // flag, because no exception is raised.
                result = response.Get(0) as Attachment_SubmissionResult;

            }
            catch (Exception ex)
            {
                result = new Attachment_SubmissionResult();
                result.IsError = true;
                result.Message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Slot 0 is read with ParseBoolean and false as its second argument.
        /// </summary>
        public bool CanConflictCheck(int objectType)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_CanConflictCheck" });
            request.Add(objectType);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseBoolean(response.Get(0), false);
        }

        public BasicObject[] GetRelatedObjects(List<Guid> objectIds, int[] objectTypes, ActiveObjects activeObject)
        {

            // Always sent as false, so callers of this method cannot ask for linked tasks.
            bool includeLinkedTasks = false;
            // Arguments go as ids, types, active filter, then the fixed linked-task flag. A null
            // result becomes an empty array.
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_MesaObjectGetRelatedObjects" });
            request.Add(objectIds);
            request.Add(objectTypes);
            request.Add(activeObject);
            request.Add(includeLinkedTasks);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return (response.GetArray<BasicObject>(0) ?? new BasicObject[0]);
        }

        /// <summary>
        /// Marked as a Run request rather than Set. Slot 0 is parsed into the returned Guid.
        /// </summary>
        public Guid RunImport(Guid settingsId, Guid importFileId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Run_RunImport", RequestType = RequestType.Run });
            request.Add(settingsId);
            request.Add(importFileId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseGuid(response.Get(0));
        }

        /// <summary>
        /// The import type is the only argument. The result array is returned without a null
        /// fallback.
        /// </summary>
        public ImportSettingsInfo[] ImportGetSettingsFiles(UploadFileType typeOfImport)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_Import_ServerSettingsFiles" });
            request.Add(typeOfImport);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<ImportSettingsInfo>(0);
        }

        /// <summary>
        /// The details flag is forwarded as the second argument. The status object is cast with as,
        /// so null is returned when slot 0 is missing.
        /// </summary>
        public ProcessStatus GetProcessStatus(Guid processId, bool details)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetProcessStatus" });
            request.Add(processId);
            request.Add(details);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as ProcessStatus;
        }

        /// <summary>
        /// Takes only the process id, with no details flag, and otherwise reads slot 0 the same way
        /// as GetProcessStatus.
        /// </summary>
        public ProcessStatus GetProcessStatusRepeat(Guid processId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetProcessStatusRepeat" });
            request.Add(processId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as ProcessStatus;
        }

        /// <summary>
        /// Sends the process id, the percent value and the message in that order. Nothing is
        /// returned.
        /// </summary>
        public void SetProcessStatus(Guid processId, int currentPercent, String message)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_SetProcessStatus", RequestType = RequestType.Set });
            request.Add(processId);
            request.Add(currentPercent);
            request.Add(message);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The RequestMethod initializer sets RequestType before MethodName. The order of
        /// properties in an initializer has no effect on the result.
        /// </summary>
        public void CancelProcess(Guid processId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_CancelProcess" });
            request.Add(processId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }
        /// <summary>
        /// Sent as a Set request with only the process id.
        /// </summary>
        public void ClearProcessStatus(Guid processId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_ClearProcessStatus", RequestType = RequestType.Set });
            request.Add(processId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }
        /// <summary>
        /// Takes the same argument shape as SetProcessStatus, with the error text in place of the
        /// status message.
        /// </summary>
        public void SetProcessException(Guid processId, int percentComplete, String errorMessage)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_SetProcessException", RequestType = RequestType.Set });
            request.Add(processId);
            request.Add(percentComplete);
            request.Add(errorMessage);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Returns the Guid in slot 0 and reports the row count from slot 1 through the out
        /// parameter, which ParseInteger reads with -1 as its second argument.
        /// </summary>
        public Guid RunTagSearch(TagSearch query, out Int32 rowCount)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_RunTagSearch" });
            request.Add(query);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            Guid resultSetId = MesaUtilsBase.ParseGuid(response[0]);
            rowCount = MesaUtilsBase.ParseInteger(response[1], -1);
            return resultSetId;
        }

        /// <summary>
        /// Same slot layout as RunTagSearch, for a daily report query instead of a tag query.
        /// </summary>
        public Guid RunDailyReportSearch(DailyReportSearch query, out Int32 rowCount)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_RunDailyReportSearch" });
            request.Add(query);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            Guid resultSetId = MesaUtilsBase.ParseGuid(response[0]);
            rowCount = MesaUtilsBase.ParseInteger(response[1], -1);
            return resultSetId;
        }

        /// <summary>
        /// The send order differs from the parameter order: viewId goes second, before objectType,
        /// startRow and pageSize. Reordering the Add calls to match the signature would shift every
        /// argument the server reads.
        /// </summary>
        public BasicObject[] GetGridPage(Guid resultsId, int objectType, int startRow, int pageSize, int viewId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_GetGridPage" });
            request.Add(resultsId);
            request.Add(viewId);
            request.Add(objectType);
            request.Add(startRow);
            request.Add(pageSize);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<BasicObject>(0);
        }

        /// <summary>
        /// The trailing comma in the initializer is allowed by C#. Arguments follow the parameter
        /// order here, and slot 0 is parsed as an integer with 0 as the second argument.
        /// </summary>
        public int AddResultSetToLineItem(Guid resultsId, int objectType, Guid ItemId, int itemType, int pageSize)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_AddResultSetToLineItem", });
            request.Add(resultsId);
            request.Add(objectType);
            request.Add(ItemId);
            request.Add(itemType);
            request.Add(pageSize);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseInteger(response[0], 0);
        }
        /// <summary>
        /// Slot 0 is converted with ToString, so a null slot throws NullReferenceException.
        /// </summary>
        public string GetWordDocumentText(Guid attachmentId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_WordDocumentText" });
            request.Add(attachmentId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0].ToString();
        }

        /// <summary>
        /// Unboxing slot 0 directly requires it to hold a bool. A null slot or one of another type
        /// throws instead of returning false.
        /// </summary>
        public bool AllowedToCreate(int objectType)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_AllowedToCreate" });
            request.Add(objectType);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return (bool)response[0];
        }

        /// <summary>
        /// Sent as a Set request. Nothing is read from the response.
        /// </summary>
        public void ConvertAttachmentDocToDocx(Guid attachmentId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_ConvertDocToDocx", RequestType = RequestType.Set });
            request.Add(attachmentId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Slot 0 is cast with as, so a missing file description comes back as null.
        /// </summary>
        public CBFileInfo ConvertAttachmentToPdf(Guid attachmentId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_ConvertToPdf", RequestType = RequestType.Set });
            request.Add(attachmentId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as CBFileInfo;
        }

        public void DeleteTemporaryAttachment(Guid attachmentId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_DeleteTemporaryAttachment", RequestType = RequestType.Set });
            request.Add(attachmentId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }
        /// <summary>
        /// parentItemId is sent as a string, so the default of -1 goes over the wire as "-1". A
        /// null parentObjectId is sent as null.
        /// </summary>
        public void FinalizeAttachmentUpload(Guid attachmentId, Guid? parentObjectId = null, Int64 parentItemId = -1)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_FinalizeAttachmentUpload", RequestType = RequestType.Set });
            request.Add(attachmentId);
            request.Add(parentObjectId);
            request.Add(parentItemId.ToString());
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }
        /// <summary>
        /// Uses the same string conversion for parentItemId as FinalizeAttachmentUpload, with no
        /// parent object Guid.
        /// </summary>
        public void FinalizeCrmMessageUpload(Guid emailObjectId, Int64 parentItemId = -1)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_FinalizeCrmMessageUpload", RequestType = RequestType.Set });
            request.Add(emailObjectId);
            request.Add(parentItemId.ToString());
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }
        /// <summary>
        /// With the defaults, the server receives start 1 and take -1. A null or empty result
        /// becomes an empty list.
        /// </summary>
        public List<FileSystemNodeCollection> GetNodeCollection(String path, Int32 start = 1, Int32 take = -1)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetNodeCollectionItems" });
            request.Add(path);
            request.Add(start);
            request.Add(take);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            List<FileSystemNodeCollection> list = new List<FileSystemNodeCollection>();
            FileSystemNodeCollection[] collection = response.GetArray<FileSystemNodeCollection>(0);
            if (collection != null && collection.Length > 0)
            {
                list.AddRange(collection);
            }
            return list;
        }
        /// <summary>
        /// Takes only an object type and uses the same null-to-empty-list conversion as
        /// GetNodeCollection.
        /// </summary>
        public List<FileSystemNodeCollection> GetMappedNodeCollection(int objectType)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetMappedFolders" });
            request.Add(objectType);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            List<FileSystemNodeCollection> list = new List<FileSystemNodeCollection>();
            FileSystemNodeCollection[] collection = response.GetArray<FileSystemNodeCollection>(0);
            if (collection != null && collection.Length > 0)
            {
                list.AddRange(collection);
            }
            return list;
        }
        /// <summary>
        /// The item id is a long, sent first, followed by the new name.
        /// </summary>
        public void RenameItem(long itemId, string newName)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_RenameItem", RequestType = RequestType.Set });
            request.Add(itemId);
            request.Add(newName);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }
        /// <summary>
        /// Slot 0 is cast with as, so the new folder comes back as null if the slot holds another
        /// type.
        /// </summary>
        public FileSystemNodeCollection AddNewFolder(string collectionPath, string folderName)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_AddNewFolder", RequestType = RequestType.Set });
            request.Add(collectionPath);
            request.Add(folderName);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as FileSystemNodeCollection;
        }
        /// <summary>
        /// A null itemId is sent as null, so the lookup relies on the path alone.
        /// </summary>
        public FileSystemNodeCollection GetItem(String path, long? itemId = null)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetItem" });
            request.Add(path);
            request.Add(itemId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as FileSystemNodeCollection;
        }

        /// <summary>
        /// Slot 0 is a success flag. When it is false, null is returned and slots 1 to 3 are not
        /// read.
        /// </summary>
        public int[] PopulateTypeFolder(Int32 objectType, Int32 queryId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_PopulateTypeFolder", RequestType = RequestType.Set });
            request.Add(objectType);
            request.Add(queryId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            if (!(bool)response[0])
                return null;
            // Each slot is unboxed to int, which needs a boxed Int32. For example, slots true, 5,
            // 2, 0 give {5, 2, 0}, but a boxed long in any of those slots throws
            // InvalidCastException.
            return new int[3] { (int)response[1], (int)response[2], (int)response[3] };
        }

        /// <summary>
        /// Slot 0 is cast with as, so an unknown session comes back as null.
        /// </summary>
        public WordAddinSession GetWordSessionInfo(Guid sessionId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetWordSessionObjectId" });
            request.Add(sessionId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as WordAddinSession;
        }

        /// <summary>
        /// Will return a full virtual path given an object id or item id
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public string GetVirtualPath(Guid? objectId, long? itemId = null)
        {
            // The direct string cast lets a null slot through as null, but throws
            // InvalidCastException if slot 0 holds another type.
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetVirtualPath", RequestType = RequestType.Get });
            request.Add(objectId);
            request.Add(itemId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return (string)response[0];
        }
        /// <summary>
        /// Sent as a Set request with the new type, the new id and the related id in that order.
        /// Nothing is read back.
        /// </summary>
        public void EntityCreatePlaceholder(Int32 newObjectType, Guid newObjectID, Guid relatedToID)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_EntityCreatePlaceholder", RequestType = RequestType.Set });
            request.Add(newObjectType);
            request.Add(newObjectID);
            request.Add(relatedToID);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }
    }
}
