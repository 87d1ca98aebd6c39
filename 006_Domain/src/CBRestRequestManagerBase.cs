/*
 * Wraps a set of remote accounting, payables, product and Office 365 operations as typed C#
 * methods, and each one follows the same sequence. A method gets a CBAPIRequest from GetRequest by
 * a method name such as "Get_GetCheckObjects", sometimes with a RequestType. It appends any
 * arguments with Add in a fixed order, sends the request with Request, and passes the
 * CBAPIResponse to HandleResponse before reading any result. Slot 0 holds the main result, and the
 * paged lookups also read a row count from slot 1. Results are cast with "as" or read with
 * GetArray, and many methods replace a missing array or object with an empty one so callers get no
 * null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using MesaUtilities.VendorModels;

namespace Domain
{
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        #region Home Screen

        /// <summary>
        /// Sends the two nullable flags and the nullable date in this order, each possibly null.
        /// Returns slot 0 cast to ClientTileData, and the "as" cast gives null rather than throwing
        /// when the slot holds null or another type.
        /// </summary>
        public ClientTileData GetAccountingHomeClientData(bool? overdueOnly, DateTime? todaysDate, bool? includePrebills)
        {
            CBAPIRequest request = GetRequest("Get_GetAccountingHomeClientData", RequestType.Get);
            request.Add(overdueOnly);
            request.Add(todaysDate);
            request.Add(includePrebills);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as ClientTileData;
        }

        /// <summary>
        /// Takes no arguments, so the request carries only the method name. As with the client
        /// tile, a slot 0 of another type comes back as null.
        /// </summary>
        public VendorTileData GetAccountingHomeVendorData()
        {
            CBAPIRequest request = GetRequest("Get_GetAccountingHomeVendorData", RequestType.Get);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as VendorTileData;
        }

        /// <summary>
        /// Follows the same argument-free shape as the vendor tile, with TrustTileData as the
        /// expected slot 0 type.
        /// </summary>
        public TrustTileData GetAccountingHomeTrustData()
        {
            CBAPIRequest request = GetRequest("Get_GetAccountingHomeTrustData", RequestType.Get);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as TrustTileData;
        }

        /// <summary>
        /// maxResults defaults to 5 and is sent after byClient. The GetArray result for slot 0 gets
        /// no null check here, unlike GetCheckObjects, so whatever GetArray yields reaches the
        /// caller unchanged.
        /// </summary>
        public AccountsReceivableResult[] GetTopAccountsReceivable(bool? byClient, int maxResults = 5)
        {
            CBAPIRequest request = GetRequest("Get_GetTopAccountsReceivable", RequestType.Get);
            request.Add(byClient);
            request.Add(maxResults);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<AccountsReceivableResult>(0);
        }

        /// <summary>
        /// maxResults is the only argument and also defaults to 5. The slot 0 array is returned
        /// without any empty-array substitution.
        /// </summary>
        public AccountsPayableResult[] GetTopAccountsPayable(int maxResults = 5)
        {
            CBAPIRequest request = GetRequest("Get_GetTopAccountsPayable", RequestType.Get);
            request.Add(maxResults);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<AccountsPayableResult>(0);
        }

        /// <summary>
        /// Sends the whole NetIncomeFilter object as a single argument rather than its separate
        /// fields.
        /// </summary>
        public NetIncomeResult[] GetNetIncomeByDate(NetIncomeFilter filter)
        {
            CBAPIRequest request = GetRequest("Get_GetNetIncomeByDate", RequestType.Get);
            request.Add(filter);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<NetIncomeResult>(0);
        }

        /// <summary>
        /// minDate and maxDate go out as DateTime values, not as formatted strings as in the
        /// vendor-bill lookups.
        /// </summary>
        public ExpensesResult[] GetExpensesByAccount(DateTime minDate, DateTime maxDate)
        {
            CBAPIRequest request = GetRequest("Get_GetExpensesByAccount", RequestType.Get);
            request.Add(minDate);
            request.Add(maxDate);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<ExpensesResult>(0);
        }

        /// <summary>
        /// Uses the RequestMethod object overload with RequestType.Set. Nothing is read back from
        /// the response after HandleResponse.
        /// </summary>
        public void DeleteAccountingFilterSetting(int settingId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_DeleteAccountingFilterSetting", RequestType = RequestType.Set });
            request.Add(settingId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// templateid is the only argument, and the response is checked by HandleResponse but
        /// otherwise ignored.
        /// </summary>
        public void DeleteTemplate(Guid templateid)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_DeleteTemplate", RequestType = RequestType.Set });
            request.Add(templateid);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The method name sent is Set_SaveAccountingFilterSettings, not this method's own name.
        /// Slot 0 is read as an int array and copied into a fresh list, so a null or empty array
        /// yields an empty list and callers never get null.
        /// </summary>
        public List<int> SaveAccountingFilterReportSettings(AccountingReportFilterSettingsList settings)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_SaveAccountingFilterSettings", RequestType = RequestType.Set });
            request.Add(settings);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            List<int> savedSettings = new List<int>();
            int[] ints = response.GetArray<int>(0);
            if (ints != null && ints.Any())
            {
                savedSettings.AddRange(ints);
            }

            return savedSettings;
        }

        /// <summary>
        /// settingsId goes first and reportActionKey second. reportActionKey is passed to Add as
        /// is, even when null.
        /// </summary>
        public void SetAccountReportFilterSettingDefault(int settingsId, string reportActionKey)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_SaveAccountReportFilterSettingDefault", RequestType = RequestType.Set });
            request.Add(settingsId);
            request.Add(reportActionKey);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }
        #endregion Home Screen

        #region Budget Report

        /// <summary>
        /// The five arguments go out in signature order. The optional preFillStart and preFillEnd
        /// are still passed to Add as null when omitted.
        /// </summary>
        public GLBudget GetAccountingGLBudget(int budgetId, Interval interval, int preFill, DateTime? preFillStart = null, DateTime? preFillEnd = null)
        {
            CBAPIRequest request = GetRequest("Get_AccountingGLBudget", RequestType.Get);
            request.Add(budgetId);
            request.Add(interval);
            request.Add(preFill);
            request.Add(preFillStart);
            request.Add(preFillEnd);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as GLBudget;
        }

        /// <summary>
        /// Arguments are added as budgetId, startDate, endDate, interval, accountSegment, which is
        /// not the order of the parameter list. Add takes no names, so keep this Add order
        /// unchanged when editing.
        /// </summary>
        public GLBudget GetAccountingGLActualVsBudgetReport(int budgetId, Interval interval, DateTime? startDate = null, DateTime? endDate = null, int accountSegment = 0)
        {
            CBAPIRequest request = GetRequest("Get_AccountingGLActualVsBudgetReport", RequestType.Get);
            request.Add(budgetId);
            request.Add(startDate);
            request.Add(endDate);
            request.Add(interval);
            request.Add(accountSegment);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as GLBudget;
        }

        /// <summary>
        /// budgetId defaults to -1 when the caller passes nothing. A null slot 0 array becomes an
        /// empty list; otherwise the array is copied into a new list.
        /// </summary>
        public List<GLBudgetHeader> GetAccountingGLBudgetHeader(int budgetId = -1)
        {
            CBAPIRequest request = GetRequest("Get_AccountingGLBudgetHeader", RequestType.Get);
            request.Add(budgetId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            GLBudgetHeader[] budgetHeader = response.GetArray<GLBudgetHeader>(0);
            if (budgetHeader == null)
            {
                return new List<GLBudgetHeader>();
            }

            return budgetHeader.ToList();
        }

        /// <summary>
        /// budgetDetails is converted with List.ToArray, so a null list throws
        /// NullReferenceException before Request is called. Pass an empty list when there are no
        /// details.
        /// </summary>
        public void SaveGLBudget(GLBudgetHeader budgetHeader, List<GLBudgetDetails> budgetDetails)
        {
            CBAPIRequest request = GetRequest("Set_SaveGLBudget", RequestType.Set);
            request.Add(budgetHeader);
            request.Add(budgetDetails.ToArray());
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// budgetId is the only argument, and no result is read from the response.
        /// </summary>
        public void DeleteGLBudget(int budgetId)
        {
            CBAPIRequest request = GetRequest("Set_DeleteGLBudget", RequestType.Set);
            request.Add(budgetId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        #endregion Budget Report

        #region BalanceSheet

        /// <summary>
        /// The end date is sent as a string. ToShortDateString uses the current culture's short
        /// date pattern, so 5 July 2020 goes as "7/5/2020" under en-US but "05/07/2020" under
        /// en-GB. A null endDate is sent as an empty string.
        /// </summary>
        public BalanceSheetReport GetAccountingBalanceSheet(DateTime? endDate)
        {
            CBAPIRequest request = GetRequest("Get_AccountingBalanceSheet", RequestType.Get);
            if (endDate.HasValue)
            {
                request.Add(endDate.Value.ToShortDateString());
            }
            else
            {
                request.Add(string.Empty);
            }

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as BalanceSheetReport;
        }
        #endregion BalanceSheet

        #region Check Payment objects
        /// <summary>
        /// All six arguments are passed to Add in order even when left at their defaults, so a null
        /// dateFilter, objectType, accountId or objectIds is still added as null. A null slot 0
        /// array is replaced by a zero-length array.
        /// </summary>
        public CheckObjectModel[] GetCheckObjects(bool onlyGetToBePrinted = true, string dateFilter = null, int? objectType = null, int? accountId = null, List<Guid> objectIds = null, bool includeVoided = false)
        {
            CBAPIRequest request = GetRequest("Get_GetCheckObjects", RequestType.Get);
            request.Add(onlyGetToBePrinted);
            request.Add(dateFilter);
            request.Add(objectType);
            request.Add(accountId);
            request.Add(objectIds);
            request.Add(includeVoided);
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            var objects = response.GetArray<CheckObjectModel>(0);
            if (objects == null)
            {
                return new CheckObjectModel[0];
            }

            return objects;
        }

        /// <summary>
        /// Reads slot 0 through Get rather than the indexer. When the value is null or not a
        /// CheckObjectModel, a new default CheckObjectModel is returned, so callers cannot detect a
        /// missing check with a null test.
        /// </summary>
        public CheckObjectModel GetCheckObject(Guid checkId, bool includeVoided = false)
        {
            CBAPIRequest request = GetRequest("Get_GetCheckObject", RequestType.Get);
            request.Add(checkId);
            request.Add(includeVoided);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            var model = response.Get(0) as CheckObjectModel;
            if (model == null)
            {
                return new CheckObjectModel();
            }

            return model;
        }

        /// <summary>
        /// A null slot 0 array becomes an empty list; otherwise the array is copied into a new
        /// list.
        /// </summary>
        public List<LineItemModel> GetCheckLineItems(Guid checkId)
        {
            CBAPIRequest request = GetRequest("Get_GetCheckLineItems", RequestType.Get);
            request.Add(checkId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            var lines = response.GetArray<LineItemModel>(0);
            if (lines == null)
            {
                return new List<LineItemModel>();
            }

            return lines.ToList();
        }

        /// <summary>
        /// Slot 0 is converted with ParseBoolean, passing false as the second argument. The same
        /// call shape is used in UpdateTemplateDetails.
        /// </summary>
        public bool DoesCheckNumberExist(int accountId, string checkNumber)
        {
            CBAPIRequest request = GetRequest("Get_DoesCheckNumberExist", RequestType.Get);
            request.Add(accountId);
            request.Add(checkNumber);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseBoolean(response.Get(0), false);
        }

        /// <summary>
        /// linkedObjectId may be null and is added as is after checkGuid. A null result array
        /// becomes an empty list.
        /// </summary>
        public List<VendorBillForCheck> GetBillsOnCheck(Guid checkGuid, Guid? linkedObjectId)
        {
            CBAPIRequest request = GetRequest("Get_GetBillsOnCheck", RequestType.Get);
            request.Add(checkGuid);
            request.Add(linkedObjectId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            var bills = response.GetArray<VendorBillForCheck>(0);
            if (bills == null)
            {
                return new List<VendorBillForCheck>();
            }

            return bills.ToList();
        }

        /// <summary>
        /// The new check number travels as a string alongside the check's Guid, and nothing is read
        /// back.
        /// </summary>
        public void UpdateCheckNumber(Guid checkGuid, string nextCheckNum)
        {
            CBAPIRequest request = GetRequest("Set_UpdateCheckNumber", RequestType.Set);
            request.Add(checkGuid);
            request.Add(nextCheckNum);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }
        #endregion Checks

        #region Deposits

        /// <summary>
        /// The RequestMethod here sets only MethodName and no RequestType. The date range and
        /// payment type arrive as strings and are forwarded without any formatting.
        /// </summary>
        public PaymentsForDeposit GetPaymentsForDeposit(Guid depositId, string startDate, string endDate, string paymentType, int fromAccount)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetPaymentsForDeposit" });
            request.Add(depositId);
            request.Add(startDate);
            request.Add(endDate);
            request.Add(paymentType);
            request.Add(fromAccount);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.Get(0) as PaymentsForDeposit;
        }

        #endregion Deposits

        #region Trusts
        /// <summary>
        /// Calls the string overload of GetRequest with only a method name. startDate, endDate and
        /// typeToGet default to empty strings, so omitted filters are sent as "" rather than null.
        /// </summary>
        public TransactionsForTrustBankTransfer GetTransactionsForTrustBankTransfer(Guid transferId, string startDate = "", string endDate = "", string typeToGet = "")
        {
            CBAPIResponse response = null;
            CBAPIRequest request = GetRequest("Get_GetTransactionsForTrustBankTransfer");

            request.Add(transferId);
            request.Add(startDate);
            request.Add(endDate);
            request.Add(typeToGet);

            response = Request(request);

            HandleResponse(response);
            return response.Get(0) as TransactionsForTrustBankTransfer;
        }

        #endregion

        #region AP

        #region Vendor Invoice
        /// <summary>
        /// start and take go last and page through the line items. Both GridColumn arrays are
        /// passed through unchanged, even when null, and slot 0 is cast to VendorBillModel.
        /// </summary>
        public VendorBillModel GetVendorBillLineItems(Guid clickedInvoiceId, DateTime? startDate, DateTime? endDate, Guid? filterVendor, Guid? filterMatter, GridColumn[] additionalFields, GridColumn[] moreFieldIds, int start, int take)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Get, MethodName = "Get_GetVendorBillLineItems" });
            request.Add(clickedInvoiceId);
            // Dates are formatted with a fixed "MM/dd/yyyy" pattern in the invariant culture, so
            // month 7, day 5 of year 2020 becomes "07/05/2020", and a missing date is sent as "".
            request.Add(startDate.HasValue ? startDate.Value.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) : "");
            request.Add(endDate.HasValue ? endDate.Value.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) : "");
            request.Add(filterVendor);
            request.Add(filterMatter);
            request.Add(additionalFields);
            request.Add(moreFieldIds);
            request.Add(start);
            request.Add(take);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as VendorBillModel;
        }

        /// <summary>
        /// Matches GetVendorBillLineItems argument for argument, with a nullable invoice id and its
        /// own method name. The dates use the same fixed invariant MM/dd/yyyy format, so a null
        /// date is sent as "".
        /// </summary>
        public VendorBillModel GetUnbilledVendorLineItems(Guid? invoiceId, DateTime? startDate, DateTime? endDate, Guid? filterVendor, Guid? filterMatter, GridColumn[] additionalFields, GridColumn[] moreFieldIds, int start, int take)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Get, MethodName = "Get_GetUnbilledVendorLineItems" });
            request.Add(invoiceId);
            request.Add(startDate.HasValue ? startDate.Value.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) : "");
            request.Add(endDate.HasValue ? endDate.Value.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) : "");
            request.Add(filterVendor);
            request.Add(filterMatter);
            request.Add(additionalFields);
            request.Add(moreFieldIds);
            request.Add(start);
            request.Add(take);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as VendorBillModel;
        }

        #endregion Vendor Invoice

        #region Bill

        /// <summary>
        /// groupPayments is the last argument, after both column arrays. Slot 0 is cast to
        /// VendorBillModel, giving null for any other type.
        /// </summary>
        public VendorBillModel GetVendorBillModelDetails(Guid clickedVendorBillId, GridColumn[] additionalFields, GridColumn[] moreFieldIds, bool groupPayments)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { RequestType = RequestType.Get, MethodName = "Get_GetVendorBillModelDetails" });
            request.Add(clickedVendorBillId);
            request.Add(additionalFields);
            request.Add(moreFieldIds);
            request.Add(groupPayments);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as VendorBillModel;
        }
        #endregion Bill

        #region Bill Payment
        /// <summary>
        /// Only the lookup id is sent. The VendorBillPayment in slot 0 is cast with "as", so a
        /// missing or mismatched result gives null.
        /// </summary>
        public VendorBillPayment GetNewVendorBillPayment(Guid lookupObjectId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetNewVendorBillPayment" });
            request.Add(lookupObjectId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.Get(0) as VendorBillPayment;
        }

        /// <summary>
        /// paymentId is nullable and is passed to Add as is.
        /// </summary>
        public VendorBillPayment GetVendorBillPayment(Guid? paymentId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetVendorBillPayment" });
            request.Add(paymentId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.Get(0) as VendorBillPayment;
        }

        /// <summary>
        /// Builds the list first and copies the slot 0 array into it only when the array is
        /// non-null and has elements. The caller therefore gets an empty list rather than null.
        /// </summary>
        public List<PaymentHistoryByVendorBill> GetPaymentHistoryByVendorBill(Guid vendorBillId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetPaymentHistoryByVendorBill" });
            request.Add(vendorBillId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            var payments = new List<PaymentHistoryByVendorBill>();
            var result = response.GetArray<PaymentHistoryByVendorBill>(0);
            if (result != null && result.Length > 0)
            {
                payments.AddRange(result);
            }

            return payments;
        }

        /// <summary>
        /// billId is the only argument, and slot 0 is cast to PaymentVendorBill.
        /// </summary>
        public PaymentVendorBill GetPaymentVendorBill(Guid billId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetPaymentVendorBill" });
            request.Add(billId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.Get(0) as PaymentVendorBill;
        }
        #endregion Bill Payment

        #region Memorized

        /// <summary>
        /// The method name sent, Get_MemorizedTemplatePreloadDetails, differs from this method's
        /// own name. The result is read from slot 0.
        /// </summary>
        public TemplatePreloadDetail GetPreloadTemplate(Guid objectid)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_MemorizedTemplatePreloadDetails" });
            request.Add(objectid);
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.Get(0) as TemplatePreloadDetail;
        }

        /// <summary>
        /// Sends Get_MemorizedTemplateDetails with the object id and casts slot 0 to
        /// TemplateDetail.
        /// </summary>
        public TemplateDetail GetTemplateDetails(Guid objectid)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_MemorizedTemplateDetails" });
            request.Add(objectid);
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.Get(0) as TemplateDetail;
        }

        /// <summary>
        /// A null reminderlist is replaced by an empty array before anything else, so the later
        /// ToList call cannot throw and an empty list is sent. The eight arguments go in signature
        /// order, and the result is ParseBoolean of slot 0 with false as its second argument.
        /// </summary>
        public bool UpdateTemplateDetails(Guid objectid, string objectname, int recurrencenum, int recurrencetype, int remindernum, int reminderunit, bool reminderactive, Guid[] reminderlist)
        {
            if (reminderlist == null)
            {
                reminderlist = new Guid[0];
            }

            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_MemorizedTemplateDetails", RequestType = RequestType.Set });
            request.Add(objectid);
            request.Add(objectname);
            request.Add(recurrencenum);
            request.Add(recurrencetype);
            request.Add(remindernum);
            request.Add(reminderunit);
            request.Add(reminderactive);
            request.Add(reminderlist.ToList());

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseBoolean(response.Get(0), false);
        }

        /// <summary>
        /// Slot 0 holds one page of rows and slot 1 the total row count, parsed with ParseInteger
        /// and 0 as its second argument. For a page of 25 rows out of 250, the method returns 25
        /// models and sets totalRows to 250.
        /// </summary>
        public List<MemorizedModel> GetMemorizedVBForMemorizedCenter(DataTableRequestModel requestModel, out int totalRows)
        {
            totalRows = 0;
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetMemorizedVBForMemorizedCenter" });
            request.Add(requestModel);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            var memorizedTransactions = new List<MemorizedModel>();
            var result = response.GetArray<MemorizedModel>(0);
            totalRows = MesaUtilsBase.ParseInteger(response.Get(1), 0);
            if (result != null && result.Length > 0)
            {
                memorizedTransactions.AddRange(result);
            }
            return memorizedTransactions;
        }

        #endregion Memorized

        #region AP Center

        /// <summary>
        /// Uses the same paging shape as GetMemorizedVBForMemorizedCenter. The APCenterFilter is
        /// sent before the DataTableRequestModel, and totalRows comes from slot 1.
        /// </summary>
        public List<VendorViewModel> GetVendorsForAPCenter(APCenterFilter filter, DataTableRequestModel requestModel, out int totalRows)
        {
            totalRows = 0;
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetVendorsForAPCenter" });
            request.Add(filter);
            request.Add(requestModel);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            var vendors = new List<VendorViewModel>();
            var result = response.GetArray<VendorViewModel>(0);
            totalRows = MesaUtilsBase.ParseInteger(response.Get(1), 0);
            if (result != null && result.Length > 0)
            {
                vendors.AddRange(result);
            }
            return vendors;
        }

        /// <summary>
        /// Takes no arguments. A null or empty slot 0 array yields an empty list.
        /// </summary>
        public List<APCenterAtAGlanceModel> GetAPCenterAtAGlance()
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetAPCenterAtAGlance" });

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            var atAGlance = new List<APCenterAtAGlanceModel>();
            var result = response.GetArray<APCenterAtAGlanceModel>(0);
            if (result != null && result.Length > 0)
            {
                atAGlance.AddRange(result);
            }
            return atAGlance;
        }

        /// <summary>
        /// Sends the distribution and returns the object found in slot 0 rather than the argument.
        /// The result is null if that slot is not a VendorBillPaymentDistribution.
        /// </summary>
        public VendorBillPaymentDistribution SaveVendorBillPaymentAllocations(VendorBillPaymentDistribution distribution)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_SaveVendorBillPaymentAllocations", RequestType = RequestType.Set });
            request.Add(distribution);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as VendorBillPaymentDistribution;
        }
        #endregion AP Center

        #endregion AP

        #region Product

        #region Product Missing Account

        /// <summary>
        /// A null slot 0 array becomes a zero-length array, so callers can iterate the result
        /// without a null test.
        /// </summary>
        public BillingCodeMissingAccountModel[] GetBillingCodesMissingAccounts()
        {
            CBAPIRequest request = GetRequest("Get_GetBillingCodesMissingAccounts", RequestType.Get);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            var models = response.GetArray<BillingCodeMissingAccountModel>(0);
            if (models == null)
            {
                return new BillingCodeMissingAccountModel[0];
            }

            return models;
        }

        #endregion Product Missing Account

        #region Product Account

        /// <summary>
        /// category is added first, then productType, expenseType and getIsInUse, which differs
        /// from the parameter order. The three -1 defaults are sent whenever the caller omits them.
        /// </summary>
        public List<ProductModel> GetBillingProducts(int productType = -1, int expenseType = -1, int category = -1, bool getIsInUse = false)
        {
            CBAPIRequest request = GetRequest("Get_GetBillingProducts");
            request.Add(category);
            request.Add(productType);
            request.Add(expenseType);
            request.Add(getIsInUse);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            var products = response.GetArray<ProductModel>(0);
            if (products == null)
            {
                return new List<ProductModel>();
            }

            return products.ToList();
        }

        /// <summary>
        /// Reads slot 0 twice. A null slot yields a new ProductModel, but a non-null slot of
        /// another type still gives null through the "as" cast.
        /// </summary>
        public ProductModel GetBillingProduct(Guid productId)
        {
            CBAPIRequest request = GetRequest("Get_GetBillingProduct");
            request.Add(productId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            if (response.Get(0) == null)
            {
                return new ProductModel();
            }

            return response.Get(0) as ProductModel;
        }

        /// <summary>
        /// ParseBoolean gets true as its second argument here, unlike the false used in
        /// DoesCheckNumberExist and UpdateTemplateDetails.
        /// </summary>
        public bool GetBillingCodeInUse(Guid productId)
        {
            CBAPIRequest request = GetRequest("Get_BillingCodeInUse", RequestType.Get);
            request.Add(productId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseBoolean(response.Get(0), true);
        }

        #endregion Product Account

        #endregion Product

        #region O365

        /// <summary>
        /// Takes no arguments, and slot 0 is cast to O365ApplicationSettings.
        /// </summary>
        public O365ApplicationSettings O365_GetSettings()
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_O365Settings" });
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as O365ApplicationSettings;
        }

        /// <summary>
        /// Sends the flag with RequestType.Set. The value in slot 0 is passed through ParseString
        /// before it is returned.
        /// </summary>
        public string O365_SetAutoActivityToOutlook(bool autoActivityToOutlook)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_O365_AutoActivityToOutlook", RequestType = RequestType.Set });
            request.Add(autoActivityToOutlook);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseString(response.Get(0));
        }

        /// <summary>
        /// Same shape as the activity setter, with its own method name
        /// Set_O365_AutoAppointmentToOutlook.
        /// </summary>
        public string O365_SetAutoAppointmentToOutlook(bool autoActivityToOutlook)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_O365_AutoAppointmentToOutlook", RequestType = RequestType.Set });
            request.Add(autoActivityToOutlook);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseString(response.Get(0));
        }

        /// <summary>
        /// Same shape again, sending Set_O365_AutoTaskToOutlook.
        /// </summary>
        public string O365_SetAutoTaskToOutlook(bool autoActivityToOutlook)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_O365_AutoTaskToOutlook", RequestType = RequestType.Set });
            request.Add(autoActivityToOutlook);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseString(response.Get(0));
        }

        /// <summary>
        /// startDate is converted with Nullable ToString, which gives an empty string when there is
        /// no value and otherwise the current culture's default date format. This differs from the
        /// invariant MM/dd/yyyy used for vendor bills. The count in slot 0 is parsed with 0 as the
        /// second argument.
        /// </summary>
        public int O365_SyncAllActivities(Guid userId, DateTime? startDate, int subTypes)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_O365_SyncAllActivities", RequestType = RequestType.Set });
            request.Add(userId);
            request.Add(startDate.ToString());
            request.Add(subTypes);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseInteger(response.Get(0), 0);
        }

        /// <summary>
        /// activityIds is sent as a List&lt;Guid&gt; followed by subTypes, and nothing is read
        /// back.
        /// </summary>
        public void O365_SyncActivities(List<Guid> activityIds, int subTypes)
        {
            CBAPIRequest request = GetRequest("Set_O365_SyncActivities", RequestType.Set);
            request.Add(activityIds);
            request.Add(subTypes);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// startDate uses the same current-culture ToString conversion as O365_SyncAllActivities,
        /// and token goes last.
        /// </summary>
        public int O365_PullAllActivities(Guid userId, DateTime? startDate, string token)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_O365_PullAllActivities", RequestType = RequestType.Set });
            request.Add(userId);
            request.Add(startDate.ToString());
            request.Add(token);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseInteger(response.Get(0), 0);
        }

        /// <summary>
        /// userId is the only argument, and slot 0 is cast to O365User.
        /// </summary>
        public O365User O365_GetUser(Guid userId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_O365User" });
            request.Add(userId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as O365User;
        }

        /// <summary>
        /// Takes no arguments, and slot 0 is cast to the O365Users collection type.
        /// </summary>
        public O365Users O365_GetUsers()
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_O365Users" });
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as O365Users;
        }

        /// <summary>
        /// Sends the O365User and returns the object found in slot 0 rather than its argument. The
        /// result is null if that slot is not an O365User.
        /// </summary>
        public O365User O365_SetUser(O365User o365User)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_O365User", RequestType = RequestType.Set });
            request.Add(o365User);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as O365User;
        }

        /// <summary>
        /// Uses the same send-and-return pattern as O365_SetUser under the method name
        /// Set_O365UserInfo.
        /// </summary>
        public O365User O365_SetUserInfo(O365User o365User)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_O365UserInfo", RequestType = RequestType.Set });
            request.Add(o365User);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as O365User;
        }

        /// <summary>
        /// Uses the same pattern again under Set_O365UserSubscription.
        /// </summary>
        public O365User O365_SetUserSubscription(O365User o365User)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_O365UserSubscription", RequestType = RequestType.Set });
            request.Add(o365User);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as O365User;
        }

        /// <summary>
        /// Sends a Guid as the only argument. The text in slot 0 goes through ParseString before it
        /// is returned.
        /// </summary>
        public string O365_ExpireUserAuthentication(Guid o365User)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_O365ExpireUserAuthentication", RequestType = RequestType.Set });
            request.Add(o365User);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseString(response.Get(0));
        }

        /// <summary>
        /// Uses the same Guid-in, ParseString-out shape as O365_ExpireUserAuthentication, sending
        /// Set_O365DeleteUser.
        /// </summary>
        public string O365_DeleteUser(Guid o365User)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_O365DeleteUser", RequestType = RequestType.Set });
            request.Add(o365User);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseString(response.Get(0));
        }

        #endregion O365
    }

}
