/*
 * Wraps named server operations in typed calls for client portal sharing, billing reports,
 * invoices, split billing, invoice posting, settings, payments and the clients center. Each method
 * builds a request with GetRequest from an operation name, appends its arguments with request.Add
 * in a fixed positional order, sends it through Request and passes the response to HandleResponse
 * before reading any result. Results come back in numbered response slots. Single objects are
 * taken with an as cast, which yields null when the slot is empty or holds another type; scalars
 * go through Parse helpers, and arrays through GetArray. Because the server reads arguments by
 * position, reordering Add calls changes what it receives.
 */
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using MesaUtilities.VendorModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Domain
{
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        #region Record Sharing


        /// <summary>
        /// Sends the email, matter id and resend flag, in that order, as a Set request. The
        /// verification object is read from slot 0 and is null if that slot is empty or holds
        /// anything else.
        /// </summary>
        public PortalEmailVerification SendClientPortalEmail(string email, Guid matterId, bool isResend)
        {
            var request = GetRequest("Set_SendClientPortalEmail", RequestType.Set);
            request.Add(email);
            request.Add(matterId);
            request.Add(isResend);

            var response = Request(request);
            HandleResponse(response);
            return response.Get(0) as PortalEmailVerification;
        }

        /// <summary>
        /// Same shape as SendClientPortalEmail. The arguments go out as the integer portal user id,
        /// the email, then the activation flag, and the result is read from slot 0 the same way.
        /// </summary>
        public PortalEmailVerification ToggleClientPortalUserActive(int portalUserID, string email, bool makeActive)
        {
            var request = GetRequest("Set_ToggleClientPortalUserActive", RequestType.Set);
            request.Add(portalUserID);
            request.Add(email);
            request.Add(makeActive);

            var response = Request(request);
            HandleResponse(response);
            return response.Get(0) as PortalEmailVerification;
        }

        /// <summary>
        /// A Get request keyed by the object id plus an integer object type. The type is sent as a
        /// plain int, so the caller must pass the value the server expects for that kind of object.
        /// </summary>
        public ClientPortalShareObjectModel GetClientPortalSharingData(Guid objectId, int objectType)
        {
            var request = GetRequest("Get_GetClientPortalSharingData");
            request.Add(objectId);
            request.Add(objectType);

            var response = Request(request);
            HandleResponse(response);
            return response.Get(0) as ClientPortalShareObjectModel;
        }

        /// <summary>
        /// The whole model is sent as one argument. The reply in slot 0 goes through ParseString,
        /// so the caller gets text back, not the model.
        /// </summary>
        public string SaveClientPortalSharingData(ClientPortalShareObjectModel model)
        {
            var request = GetRequest("Set_SaveClientPortalSharingData", RequestType.Set);
            request.Add(model);

            var response = Request(request);
            HandleResponse(response);
            return response.Get(0).ParseString();
        }

        /// <summary>
        /// Takes no arguments; slot 0 is read with ParseBoolean, which is given false as its
        /// argument.
        /// </summary>
        public bool GetClientPortalSystemEnabled()
        {
            var request = GetRequest("Get_GetClientPortalSystemEnabled");

            var response = Request(request);
            HandleResponse(response);
            return response.Get(0).ParseBoolean(false);
        }
        #endregion Record Sharing

        #region ReportsData
        /// <summary>
        /// The filter is followed by a fixed true as a second argument, which none of the other
        /// report methods below send. A null slot 0 is replaced by a zero-length array, so callers
        /// can loop over the result without a null check.
        /// </summary>
        public RevenueAndCommissionsSummaryLine[] GetRevenueAndCommissionsSummary(RevenueAndCommissionsReportFilter filter)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_RevenueAndCommissionsReport" });
            request.Add(filter);
            request.Add(true);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<RevenueAndCommissionsSummaryLine>(0) ?? new RevenueAndCommissionsSummaryLine[0];
        }

        /// <summary>
        /// Same request shape as the revenue report but with the filter alone; a missing result
        /// likewise becomes an empty array.
        /// </summary>
        public FeeReceiptGroupSection[] GetFeeReceiptReportData(RevenueAndCommissionsReportFilter filter)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_FeeReceiptReportData" });
            request.Add(filter);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<FeeReceiptGroupSection>(0) ?? new FeeReceiptGroupSection[0];
        }

        /// <summary>
        /// The filter type is shared with the revenue and fee receipt reports; only the operation
        /// name and the element type of the result differ.
        /// </summary>
        public GetPaymentsByCaseSummary[] GetPaymentsByCaseReportData(RevenueAndCommissionsReportFilter filter)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_PaymentsByCaseReportData" });
            request.Add(filter);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<GetPaymentsByCaseSummary>(0) ?? new GetPaymentsByCaseSummary[0];
        }

        /// <summary>
        /// Each report fetch from here on takes its own filter class as the only argument and turns
        /// a null slot 0 into an empty array of its line type.
        /// </summary>
        public TimekeeperAnalysisLine[] GetTimekeeperAnalysis(TimekeeperAnalysisFilter filter)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_TimekeeperAnalysisReport" });
            request.Add(filter);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<TimekeeperAnalysisLine>(0) ?? new TimekeeperAnalysisLine[0];
        }

        public MonthlyProductivityLine[] GetMonthlyProductivity(MonthlyProductivityFilter filter)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_MonthlyProductivityReport" });
            request.Add(filter);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<MonthlyProductivityLine>(0) ?? new MonthlyProductivityLine[0];
        }

        public TimeEntriesReportLine[] GetTimeEntriesReport(TimeEntriesReportFilter filter)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_TimeEntriesReport" });
            request.Add(filter);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<TimeEntriesReportLine>(0) ?? new TimeEntriesReportLine[0];
        }

        /// <summary>
        /// Returns TimeEntriesApprovalLine rows, the same element type used by the three prebill
        /// methods that follow.
        /// </summary>
        public TimeEntriesApprovalLine[] GetTimeEntriesApproval(TimeEntriesApprovalFilter filter)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_TimeEntriesApproval" });
            request.Add(filter);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<TimeEntriesApprovalLine>(0) ?? new TimeEntriesApprovalLine[0];
        }

        /// <summary>
        /// This method and the next two share PrebillApprovalLineItemFilter and
        /// TimeEntriesApprovalLine and differ only in the operation name. Any difference in which
        /// lines come back is therefore decided by the server, not here.
        /// </summary>
        public TimeEntriesApprovalLine[] GetPrebillApprovalLineItems(PrebillApprovalLineItemFilter filter)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_PrebillApprovalLineItems" });
            request.Add(filter);

            var response = Request(request);

            HandleResponse(response);

            return response.GetArray<TimeEntriesApprovalLine>(0) ?? new TimeEntriesApprovalLine[0];
        }

        public TimeEntriesApprovalLine[] GetHeldPrebillApprovalLineItems(PrebillApprovalLineItemFilter filter)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_HeldPrebillApprovalLineItems" });
            request.Add(filter);

            var response = Request(request);

            HandleResponse(response);

            return response.GetArray<TimeEntriesApprovalLine>(0) ?? new TimeEntriesApprovalLine[0];

        }

        public TimeEntriesApprovalLine[] GetUnapprovedPrebillApprovalLineItems(PrebillApprovalLineItemFilter filter)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_UnapprovedPrebillApprovalLineItems" });
            request.Add(filter);

            var response = Request(request);

            HandleResponse(response);

            return response.GetArray<TimeEntriesApprovalLine>(0) ?? new TimeEntriesApprovalLine[0];

        }

        /// <summary>
        /// Uses the indexer response[0] rather than Get(0). The date arrives as a string through
        /// ParseString, not as a DateTime, so its format is whatever the server sends and any
        /// parsing is left to the caller.
        /// </summary>
        public string GetInvoicePostedDate(Guid invoiceId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetInvoicePostedDate" });
            request.Add(invoiceId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response[0].ParseString();
        }
        #endregion ReportsData

        #region Billing

        #region Invoice

        /// <summary>
        /// forceCalculation defaults to false and is sent as the second argument. The interest
        /// comes from slot 0 through ParseDecimal rather than a cast.
        /// </summary>
        public decimal GetInterestForInvoice(Guid invoiceId, bool forceCalculation = false)
        {

            var request = GetRequest("Get_GetInterestForInvoice");
            request.Add(invoiceId);
            request.Add(forceCalculation);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0).ParseDecimal();
        }

        /// <summary>
        /// Sends only the invoice id; the result is cast to InvoiceModel, giving null for an empty
        /// or mismatched slot.
        /// </summary>
        public InvoiceModel GetBasicInvoiceModel(Guid invoiceId)
        {
            var request = GetRequest(new RequestMethod
            {
                RequestType = RequestType.Get,
                MethodName = "Get_GetBasicInvoiceModel"
            });
            request.Add(invoiceId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.Get(0) as InvoiceModel;
        }

        public InvoiceModel GetModelDetails(Guid clickedInvoiceId, GridColumn[] additionalFields, GridColumn[] moreFieldIds, GridColumn[]
            invoiceMoreFieldIds, bool groupPayments)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetInvoiceModelDetails" });
            request.Add(clickedInvoiceId);
            request.Add(additionalFields);
            request.Add(moreFieldIds);
            // On the wire the order is id, additionalFields, moreFieldIds, groupPayments, then
            // invoiceMoreFieldIds, which differs from the parameter list. The server reads
            // positions, so any change to these arguments must keep this Add order in step with
            // it.
            request.Add(groupPayments);
            request.Add(invoiceMoreFieldIds);

            var response = Request(request);
            HandleResponse(response);
            return response.Get(0) as InvoiceModel;
        }

        /// <summary>
        /// No arguments are sent; the settings come back packed in an InvoiceModel from slot 0.
        /// </summary>
        public InvoiceModel GetInvoiceModelSettings()
        {

            var request = GetRequest(new RequestMethod
            {
                RequestType = RequestType.Get,
                MethodName = "Get_GetInvoiceModelSettings"
            });

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as InvoiceModel;
        }

        public List<InvoiceTrustModel> GetTrustAccountsWithCalculatedBal(Guid billableId, Guid invoiceId, bool allAccounts = true, bool onlyTrust = false)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetTrustAccountsWithCalculatedBal" });
            request.Add(billableId);
            request.Add(invoiceId);
            request.Add(allAccounts);
            request.Add(onlyTrust);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            InvoiceTrustModel[] responses = response.GetArray<InvoiceTrustModel>(0);
            var trustAccounts = new List<InvoiceTrustModel>();
            // A null array and an empty array both yield a new empty list, so the caller always
            // receives a list and never null.
            if (responses != null && responses.Any())
                trustAccounts.AddRange(responses);

            return trustAccounts;
        }

        public InvoiceModel GetInvoiceLineItems(Guid clickedInvoiceId, DateTime? startDate, DateTime? endDate, Guid? filterUser, Guid?
            filterMatter, GridColumn[] additionalFields, GridColumn[] moreFieldIds, int start, int take)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetInvoiceLineItems" });
            request.Add(clickedInvoiceId);
            // Dates travel as month/day/year text, and a missing date is sent as an empty string
            // rather than null. For example, 5 March 2024 goes out as "03/05/2024". ToString uses
            // the invariant culture, so the separator is always "/".
            request.Add(startDate.HasValue ? startDate.Value.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) : "");
            request.Add(endDate.HasValue ? endDate.Value.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) : "");
            // The user and matter filters may be null and are added as they are, keeping every
            // later argument in its fixed position.
            request.Add(filterUser);
            request.Add(filterMatter);
            request.Add(additionalFields);
            request.Add(moreFieldIds);
            // Paging values go last: start is the offset and take the page size, both sent as
            // plain ints after the column lists.
            request.Add(start);
            request.Add(take);

            var response = Request(request);
            HandleResponse(response);
            return response.Get(0) as InvoiceModel;
        }

        public InvoiceModel GetUnbilledLineItems(Guid? invoiceId, DateTime? startDate, DateTime? endDate, Guid? filterUser, Guid?
            filterMatter, GridColumn[] additionalFields, GridColumn[] moreFieldIds, int start, int take)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetUnbilledLineItems" });
            // Unlike GetInvoiceLineItems, the invoice id is nullable and is sent even when null.
            // Otherwise the argument order and the month/day/year date text match that method.
            request.Add(invoiceId);
            request.Add(startDate.HasValue ? startDate.Value.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) : "");
            request.Add(endDate.HasValue ? endDate.Value.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) : "");
            request.Add(filterUser);
            request.Add(filterMatter);
            request.Add(additionalFields);
            request.Add(moreFieldIds);
            request.Add(start);
            request.Add(take);

            var response = Request(request);
            HandleResponse(response);
            return response.Get(0) as InvoiceModel;
        }

        public Guid GetLatestInvoiceForMatter(Guid matterId)
        {
            var request = GetRequest("Get_GetLatestInvoiceForMatter");
            request.Add(matterId);

            var response = Request(request);
            HandleResponse(response);
            // The id is read from slot 0 through ParseGuid rather than a cast.
            return response.Get(0).ParseGuid();
        }

        #endregion Invoice

        #region Split bill

        public bool GetMatterHasPaymentsBeforeClosingDate(Guid billableId)
        {

            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_MatterHasPaymentsBeforeClosingDate",
                RequestType = RequestType.Get
            });
            request.Add(billableId);

            var response = Request(request);
            HandleResponse(response);
            // This is a direct cast, not an as cast or ParseBoolean. If slot 0 is null or not a
            // boxed bool, the unboxing throws instead of returning false.
            return (bool)response.Get(0);
        }

        public BillingSplitModel GetBillableSplits(Guid? billableId, bool usePartners, string effectiveDate)
        {

            var request = GetRequest("Get_GetBillableSplits");
            request.Add(billableId);
            request.Add(usePartners);
            // effectiveDate is passed on as the caller's string with no formatting, unlike the
            // DateTime arguments of the line-item methods, so the caller controls its format.
            // billableId may be null.
            request.Add(effectiveDate);

            var response = Request(request);
            HandleResponse(response);
            return response.Get(0) as BillingSplitModel;
        }

        public void SetBillableSplits(BillingSplitModel settings)
        {
            var request = GetRequest("Set_SetBillableSplits", RequestType.Set);
            request.Add(settings);

            var response = Request(request);
            // Nothing is read back from a Set call like this one; the response only goes through
            // HandleResponse.
            HandleResponse(response);
        }

        public SplitBillSettings GetSplitBillSettings(Guid billableId)
        {
            var request = GetRequest("Get_GetSplitBillingSettings");
            request.Add(billableId);

            var response = Request(request);
            HandleResponse(response);
            // Null is returned both when slot 0 is empty and, through the as cast, when it holds
            // something other than SplitBillSettings.
            if (response.Get(0) != null)
                return response.Get(0) as SplitBillSettings;

            return null;
        }

        public void SetSplitBillingSettings(SplitBillSettings splitBillSettings)
        {
            var request = GetRequest("Set_SetSplitBillingSettings", RequestType.Set);
            request.Add(splitBillSettings);

            var response = Request(request);
            HandleResponse(response);
        }
        #endregion Split Bill

        #region Post Invoice
        public PostInvoiceModel GetPostInvoiceModel(Guid? billableId = null)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetPostInvoiceModel", RequestType = RequestType.Get });
            // With no billable id the argument is still added, as null, so the request always
            // carries exactly one argument.
            request.Add(billableId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as PostInvoiceModel;
        }

        public void SetPostInvoiceModel(PostInvoiceModel settings)
        {
            var request = GetRequest(new RequestMethod
            {
                RequestType = RequestType.Set,
                MethodName = "Set_SetPostInvoiceModel"
            });
            // The whole model is sent as one argument, and no result is read back.
            request.Add(settings);

            var response = Request(request);
            HandleResponse(response);
        }
        #endregion Post Invoice

        public BillingCodeAndFriendsSettingsModel GetBillingCodeSettingsModel(Guid? billableId = null)
        {

            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetBillingCodeSettingsModel",
                RequestType = RequestType.Get
            });

            // As in GetPostInvoiceModel, a null billable id is still sent in the first position.
            request.Add(billableId);


            var response = Request(request);
            HandleResponse(response);
            return response.Get(0) as BillingCodeAndFriendsSettingsModel;
        }

        public void SetAutoIncrementSettings(AutoIncrementSettings settings)
        {
            var request = GetRequest(new RequestMethod
            {
                RequestType = RequestType.Set,
                MethodName = "Set_SetAutoIncrementSettingsModel"
            });
            // Sends the settings read by GetAutoIncrementSettings further down; no value is
            // returned.
            request.Add(settings);


            var response = Request(request);
            HandleResponse(response);
        }

        public void SetBillingCodeSettingsModel(BillingCodeAndFriendsSettingsModel settings)
        {
            var request = GetRequest(new RequestMethod
            {
                RequestType = RequestType.Set,
                MethodName = "Set_SetBillingCodeSettingsModel"
            });
            // Only HandleResponse sees the reply; the caller gets no confirmation value.
            request.Add(settings);


            var response = Request(request);
            HandleResponse(response);
        }
        #endregion Billing

        #region ClientPortal

        public CBFileInfo GetSharedDocument(Guid objectid)
        {
            // The RequestMethod is given only a name, so RequestType keeps whatever value
            // RequestMethod holds by default. The file info comes from slot 0.
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetSharedDocument" });
            request.Add(objectid);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as CBFileInfo;
        }
        #endregion

        #region Settings

        #region Payment Settings

        /// <summary>
        /// Gets the payment settings for a matter and the global settings
        /// </summary>
        /// <param name="objectId">The settings for the specific case</param>
        /// <param name="paymentSettings">The case settings</param>
        /// <param name="globalSettings">The global settings</param>
        public void GetGeneralPaymentSettings(Guid? objectId, out GeneralPaymentObjectSettings paymentSettings, out
            GeneralPaymentObjectSettings globalSettings)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetGeneralPaymentSettings" });
            request.Add(objectId);

            var response = Request(request);
            HandleResponse(response);
            // The case settings come from slot 0 and the global ones from slot 1. Each is null on
            // its own if its slot is empty or holds another type, and a null objectId is still
            // sent.
            paymentSettings = response[0] as GeneralPaymentObjectSettings;
            globalSettings = response[1] as GeneralPaymentObjectSettings;
        }

        public void SetPaymentProcessorSettings(GeneralPaymentObjectSettings settings, Guid objectId)
        {
            // Settings go first and the object id second. Here the id is a non-nullable Guid,
            // unlike in GetGeneralPaymentSettings.
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetPaymentProcessorSettings" });
            request.Add(settings);
            request.Add(objectId);

            var response = Request(request);
            HandleResponse(response);
        }

        #endregion Payment Settings

        public void SetBillGenerationSettings(BillGenerationSettings settings)
        {
            var request = GetRequest(new RequestMethod
            {
                RequestType = RequestType.Set,
                MethodName = "Set_SetBillGenerationSettings"
            });
            // Set request with the settings as the only argument.
            request.Add(settings);


            var response = Request(request);
            HandleResponse(response);
        }

        #region Trust Accounts
        public TrustReplenishment GetGlobalTrustReplenishment()
        {
            // No arguments are sent; the global replenishment record is read from slot 0.
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetGlobalTrustReplenishment", RequestType = RequestType.Get });

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as TrustReplenishment;
        }

        public List<TrustAccount> GetTrustAccounts(Guid matterId, int trustId = -1, bool withBalance = true, int[] trustIdList = null)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetTrustAccounts", RequestType = RequestType.Get });

            request.Add(matterId);
            request.Add(trustId);
            request.Add(withBalance);
            // trustId defaults to -1 and trustIdList to null. Both are sent as given, so the
            // server receives -1 and null when the caller omits them.
            request.Add(trustIdList);
            var response = Request(request);
            HandleResponse(response);
            TrustAccount[] accounts = response.GetArray<TrustAccount>(0);
            var accountlist = new List<TrustAccount>();
            // A null or empty array gives an empty list, so callers never receive null.
            if (accounts != null && accounts.Any())
                accountlist.AddRange(accounts);
            return accountlist;
        }
        #endregion Trust Accounts

        #region Invoice Templates

        public InvoiceTemplate GetInvoiceTemplate(Guid? billableId = null)
        {

            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetInvoiceTemplate",
                RequestType = RequestType.Get
            });

            // The optional billable id is sent as null when omitted.
            request.Add(billableId);


            var response = Request(request);
            HandleResponse(response);
            return response.Get(0) as InvoiceTemplate;
        }
        #endregion Invoice Templates

        public QuickBooksSettings GetQuickBooksSettings()
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetQuickBooksSystemSettings",
                RequestType = RequestType.Get
            });

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // No arguments; the settings object from slot 0 is cast and may be null.
            return response.Get(0) as QuickBooksSettings;
        }

        #region ui

        public BillingSystemSettings GetBillingSystemSettings()
        {
            var request = GetRequest("Get_GetBillingSystemSettings");


            var response = Request(request);
            HandleResponse(response);
            // The request is built from the name alone, using the string overload of GetRequest.
            return response.Get(0) as BillingSystemSettings;
        }

        #endregion ui

        #region Client Portal

        public ClientPortalSettingsView GetClientPortalSettings(Guid? matterId = null)
        {
            var request = GetRequest("Get_GetClientPortalSettings");
            // matterId is optional and goes out as null when not given.
            request.Add(matterId);

            var response = Request(request);
            HandleResponse(response);
            return response.Get(0) as ClientPortalSettingsView;
        }

        public ClientPortalUser[] GetPortalUsersForMatter(Guid matterId)
        {
            var request = GetRequest("Get_GetPortalUsersForMatter");
            request.Add(matterId);

            var response = Request(request);
            HandleResponse(response);
            // Unlike the report methods there is no fallback here. If GetArray yields null for
            // slot 0, null reaches the caller, so callers must check before iterating.
            return response.GetArray<ClientPortalUser>(0);
        }

        public void SetClientPortalSettings(ClientPortalSettings settings, bool serverLevelSave = true)
        {
            var request = GetRequest("Set_SetClientPortalSettings", RequestType.Set);
            request.Add(settings);
            // serverLevelSave defaults to true and is sent after the settings.
            request.Add(serverLevelSave);

            var response = Request(request);
            HandleResponse(response);
        }

        public string CreateSessionToViewPortal(Guid matterId)
        {
            var request = GetRequest("Set_CreateSessionToViewPortal", RequestType.Set);
            request.Add(matterId);

            var response = Request(request);
            HandleResponse(response);
            // A Set request that still returns a value: slot 0 is converted with ParseString and
            // handed back to the caller.
            return response.Get(0).ParseString();
        }

        #endregion

        #region Global Settings

        public AutoIncrementSettings GetAutoIncrementSettings()
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetAutoIncrementSettings",
                RequestType = RequestType.Get
            });

            var response = Request(request);
            HandleResponse(response);
            // The settings object from slot 0 is returned, or null if the slot is empty or holds
            // another type.
            return response.Get(0) as AutoIncrementSettings;
        }

        public FileSystemSettingsModel GetFileSystemSystemSettings()
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetFileSystemSystemSettings",
                RequestType = RequestType.Get
            });

            var response = Request(request);
            HandleResponse(response);
            // No arguments; same single-slot read as the other settings getters.
            return response.Get(0) as FileSystemSettingsModel;
        }

        public TorlaroLicense GetLicenseSettings(out int activeUsers)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetLicenseSettings",
                RequestType = RequestType.Get
            });

            var response = Request(request);
            HandleResponse(response);

            // The count comes from slot 1 and the licence from slot 0. Slot 1 is unboxed with a
            // direct cast, so a null or non-int value throws before the licence is returned. The
            // out parameter is assigned first, as C# requires before the method returns.
            activeUsers = (int)response.Get(1);
            return response.Get(0) as TorlaroLicense;
        }

        public void UpdateLicenseSettings(int licenseCount, string notes)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Set_UpdateLicenseSettings",
                RequestType = RequestType.Get
            });

            // The count and the notes are sent in that order, and nothing is read from the
            // response afterwards.
            request.Add(licenseCount);
            request.Add(notes);

            var response = Request(request);
            HandleResponse(response);
        }

        public SettingsModel GetSettingsModel() 
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_SettingsModel",
                RequestType = RequestType.Get
            });

            var response = Request(request);
            HandleResponse(response);

            // The settings model is taken from slot 0 with an as cast.
            return response.Get(0) as SettingsModel;

        }
        #endregion
        #endregion Settings

        #region PrebillDetailModal
        public InvoiceModel GeneratePossiblePrebillPayoff(Guid invoiceId, string issueDate, decimal balance)
        {
            var request = GetRequest(new RequestMethod
            {
                RequestType = RequestType.Get,
                MethodName = "Get_GeneratePossiblePrebillPayoff"
            });
            request.Add(invoiceId);
            // issueDate travels as the caller's string, unformatted, while balance goes as a
            // decimal; the result is an InvoiceModel from slot 0.
            request.Add(issueDate);
            request.Add(balance);

            var response = Request(request);
            HandleResponse(response);
            return response.Get(0) as InvoiceModel;
        }
        #endregion PrebillDetailModal
        #region Payments
        #region PaymentEntryModal

        public PaymentCredit GetNewPayment(Guid lookupObjectId, 
            bool isCredit)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetNewPayment"
            });
            // isCredit follows the lookup id; the same PaymentCredit type is returned for both
            // payments and credits.
            request.Add(lookupObjectId);
            request.Add(isCredit);

            var response = Request(request);
            HandleResponse(response);
            return response.Get(0) as PaymentCredit;
        }

        public CBObjectData GetPaymentCreditForDistributedUnallocatedPayment(int billingPaymentUnallocatedId, decimal distributedAmount)
        {
            var request = GetRequest("Get_GetPaymentCreditForDistributedUnallocatedPayment");
            // The unallocated payment is identified by an int id, and the result is returned as
            // the general CBObjectData rather than PaymentCredit.
            request.Add(billingPaymentUnallocatedId);
            request.Add(distributedAmount);

            var response = Request(request);
            HandleResponse(response);
            return response.Get(0) as CBObjectData;
        }

        public PaymentCredit GetPayment(Guid? paymentId, int billableObjectField = 0)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetPayment"
            });
            // paymentId may be null. billableObjectField defaults to 0 and is always sent as the
            // second argument.
            request.Add(paymentId);
            request.Add(billableObjectField);

            var response = Request(request);
            HandleResponse(response);
            return response.Get(0) as PaymentCredit;
        }

        public PaymentCredit GetCredit(Guid? creditId, int billableObjectField = 0)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetCredit"
            });
            // Mirrors GetPayment for credits, with the same two-argument layout and result type.
            request.Add(creditId);
            request.Add(billableObjectField);

            var response = Request(request);
            HandleResponse(response);
            return response.Get(0) as PaymentCredit;
        }

        public Models.PaymentTypes GetPaymentTypes(PaymentTypesFilter filter)
        {

            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetPaymentTypes"
            });
            // The filter is the only argument; the result is cast to Models.PaymentTypes.
            request.Add(filter);

            var response = Request(request);
            HandleResponse(response);
            return response.Get(0) as Models.PaymentTypes;
        }

        public Models.PaymentTypes GetPaymentTypesDistinct(PaymentTypesFilter filter)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetPaymentTypesDistinct"
            });
            // Same request and result shape as GetPaymentTypes; only the operation name differs.
            request.Add(filter);

            var response = Request(request);
            HandleResponse(response);
            return response.Get(0) as Models.PaymentTypes;
        }

        public PaymentCreditDistribution GetPaymentDistribution(Guid distributionId)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetPaymentDistribution",
                RequestType = RequestType.Get
            });
            // Reads a single distribution from slot 0, null if absent or of another type.
            request.Add(distributionId);

            var response = Request(request);
            HandleResponse(response);
            return response.Get(0) as PaymentCreditDistribution;
        }

        public List<PaymentCreditDistribution> GetConnectedPaymentDistributions(Guid distributionId)
        {

            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetConnectedPaymentDistributions",
                RequestType = RequestType.Get
            });
            // Sends one distribution id; the related distributions come back as an array in slot
            // 0.
            request.Add(distributionId);

            var response = Request(request);

            HandleResponse(response);
            // An empty slot 0 falls back to an empty list, as in the other list methods.
            return (response.GetArray<PaymentCreditDistribution>(0) ?? new PaymentCreditDistribution[0]).ToList();
        }
        #endregion PaymentEntryModal
        #endregion Payments

        #region VendorsClientsCenter

        #region GetClientsForClientsCenter

        public List<VendorViewModel> GetClientsForClientsCenter(APCenterFilter filter, DataTableRequestModel requestModel, out int totalRows)
        {
            // totalRows is set to 0 at the top because an out parameter must be assigned before
            // the method returns. It is overwritten once the response has been read.
            totalRows = 0;
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetClientsForClientsCenter"
            });

            request.Add(filter);
            request.Add(requestModel);

            var response = Request(request);
            HandleResponse(response);

            var models = new List<VendorViewModel>();
            var data = response.GetArray<VendorViewModel>(0);

            // The total row count comes from slot 1, separate from the rows in slot 0, so it need
            // not equal the length of the returned list. ParseInteger is given 0 as its argument.
            totalRows = response.Get(1).ParseInteger(0);

            // A null or empty array leaves the list empty rather than returning null.
            if (data != null && data.Length > 0)
                models.AddRange(data);

            return models;
        }

        #endregion

        #region GetClientsAtAGlance

        public List<APCenterAtAGlanceModel> GetClientsCenterAtAGlance()
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetClientsCenterAtAGlance"
            });

            var response = Request(request);
            HandleResponse(response);

            var models = new List<APCenterAtAGlanceModel>();
            // No arguments are sent. The at-a-glance models come from slot 0, with the same
            // empty-list fallback as the clients center query.
            var data = response.GetArray<APCenterAtAGlanceModel>(0);

            if (data != null && data.Length > 0)
                models.AddRange(data);

            return models;
        }
        #endregion

        #endregion VendorsClientsCenter
    }
}
