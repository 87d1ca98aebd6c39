/*
 * Declares one broad service contract for accounting, billing, trust, payments, reporting, search,
 * calendar, security, settings, messaging and schema access, with no implementation of its own.
 * Callers hold an ICBRequestManager and reach each feature only through these members, so any
 * signature change here must be matched by every implementing class and every caller. Many members
 * work in two steps: a search or filter call returns a Guid for a result set (for example
 * performActivitySearch, RunSearchObjects, GetStatementsByDate), and paging or bulk calls such as
 * GetItemPage, GetActivityPage, GetReportDataPage or ClearResultSet take that Guid back. Other
 * members return extra results through out or ref parameters rather than the return value.
 */
using System;
using System.Collections.Generic;
using Models;
using MesaUtilities;
using MesaUtilities.EntityFramework;
using Mesa;
using System.Data;
using BillingSettings = MesaUtilities.BillingSettings;

namespace Domain
{
    /// <summary>
    /// Only member signatures live here, and the implementing class decides all behaviour. The
    /// #region blocks only group members for reading; they have no effect on compilation. Some
    /// names are spread across regions, such as the FilterItemList overloads that appear in two
    /// regions named Filter Result Sets, and the GetObjectTypeList and SaveObject groups. Each such
    /// group is one overload set, and the compiler picks among its members by argument types.
    /// </summary>
    public interface ICBRequestManager
    {
        #region Accounting Methods

        /// <summary>
        /// All three results come back through out parameters, and the method has no return value.
        /// C# requires an implementation to assign every out parameter before it returns normally,
        /// so a caller can read all three flags without setting them first.
        /// </summary>
        void CheckVendorBillExpenseEntryStatus(Guid entryId, out bool onVendorBill, out bool hasPayments, out bool billHasMultipleEntries);
        /// <summary>
        /// Returns a plain int account id for the given object, not an AccountModel. To get more
        /// than the id, a caller passes it to GetAccountFullDetails or GetAccountName.
        /// </summary>
        int GetDefaultPrepaidAccountForObject(Guid objectId);
        /// <summary>
        /// Pairs with SetAccountingSettingsModel below. Because objectId is optional and nullable,
        /// GetAccountingSettingsModel() and GetAccountingSettingsModel(null) are the same call.
        /// </summary>
        AccountingSettingsModel GetAccountingSettingsModel(Guid? objectId = null);
        /// <summary>
        /// serverLevelSave defaults to true. A caller who passes only the settings gets the true
        /// path, and the other mode has to be asked for with an explicit false.
        /// </summary>
        void SetAccountingSettingsModel(AccountingSettingsModel settings, bool serverLevelSave = true);
        /// <summary>
        /// fromDate is a string, not a DateTime, and selectedOption is a bare int with no enum. Any
        /// date format and the set of valid options are therefore decided by the implementation,
        /// not by the compiler.
        /// </summary>
        void UpdateAllocationAccountsByBillingCode(Guid billingCodeId, int selectedOption, string fromDate);
        /// <summary>
        /// accountToGet picks one of the DefaultAccountSettings values. The result is an int
        /// account id, like the one GetDefaultPrepaidAccountForObject returns.
        /// </summary>
        int GetStoredAccountSetting(Guid? objectId, DefaultAccountSettings accountToGet);

        List<Reconciliation> GetReconciliationSettings();
        /// <summary>
        /// Takes the same accountId and filters as GetFilteredUnreconciledResults below, and adds a
        /// result-set Guid plus startIndex and pageSize. That matches the page-by-page shape used
        /// by GetItemPage elsewhere in this contract.
        /// </summary>
        List<AccountingTransaction> GetUnreconciledTransactions(int accountId, ReconcileTransactionFilters filters, Guid resultId, int startIndex, int pageSize);
        FilterResult GetFilteredUnreconciledResults(int accountId, ReconcileTransactionFilters filters);
        /// <summary>
        /// The date bounds are strings here, while the journal-entry and report members take
        /// DateTime? values. Callers must format dates themselves for this member.
        /// </summary>
        List<Reconciliation> GetReconciliationHistory(int accountId, string minDate, string maxDate);
        /// <summary>
        /// Takes the reconciliation record and, separately, a Guid array of transaction object ids.
        /// The transactions go in by id rather than inside the model, and IsTransactionReconciled
        /// also looks transactions up by that kind of Guid.
        /// </summary>
        void SaveReconciliation(Reconciliation reconciliationToSave, Guid[] transactionObjectIds);
        void DeleteReconciliation(int reconciliationId);
        ReconciliationReport GetReconciliationReport(int reconciliationId);
        bool IsTransactionReconciled(Guid transactionObjectId);
        /// <summary>
        /// Of the four optional flags, only filterChildren defaults to true.
        /// GetAccountingAccounts(category) therefore runs with filterChildren true and orderByType,
        /// getOnlineOnly and isChartOfAccounts all false. To include child accounts, a caller must
        /// pass false for filterChildren.
        /// </summary>
        List<AccountModel> GetAccountingAccounts(AccountCategories accountCategory, bool filterChildren = true, bool orderByType = false, bool getOnlineOnly = false, bool isChartOfAccounts = false);
        /// <summary>
        /// This is the lighter counterpart of GetAccountingAccounts and returns AccountModelLite
        /// items. Its flags all default to false, and filterChildren is not a parameter here at
        /// all.
        /// </summary>
        List<AccountModelLite> GetAccountingAccountsLite(AccountCategories accountCategory, bool orderByType = false, bool getSegmentValues = false, bool limitExpenseAccounts = false);
        CheckInformation GetCheckInformation(int accountid);

        /// <summary>
        /// Two overloads share one name. One selects accounts by AccountCategories, the other by an
        /// explicit int[] of account ids. The argument type alone picks which one runs.
        /// </summary>
        List<CBKeyValuePair> GetAccountsAsCBKeyValuePairs(AccountCategories accountCategory);
        List<CBKeyValuePair> GetAccountsAsCBKeyValuePairs(int[] accountIds);
        List<AccountModelLite> GetAccountingAccountsByType(int accountTypeId);
        List<AccountModelLite> GetPossibleParentAccountsForAccount(int accountId);
        List<AccountTypeModel> GetAccountingAccountTypes();
        List<AccountSubtypeModel> GetAccountingAccountSubtypes(int accountTypeId);
        string GetAccountName(int accountId);
        string GetAccountDescription(int accountId);
        int GetAccountDayOnFirstPull(int accountId);
        /// <summary>
        /// Both period bounds come back through out parameters, and nothing is returned directly.
        /// </summary>
        void GetCurrentAccountingPeriod(out DateTime startDate, out DateTime endDate);
        /// <summary>
        /// The input dates are strings, while the outputs are typed DateTime values plus an int
        /// numberOfPeriods. All three out values must be assigned by the implementation before it
        /// returns.
        /// </summary>
        void GetCurrentAccountingPeriodByDates(string startDate, string endDate, out DateTime periodStartDate, out DateTime periodEndDate, out int numberOfPeriods);
        bool GetAccountHasChildren(int accountId);
        /// <summary>
        /// Takes many account ids and returns CBKeyValuePair entries. GetAccountBalance below
        /// returns a single decimal for one id.
        /// </summary>
        CBKeyValuePair[] GetAccountBalances(int[] accountIds);
        bool GetAccountingEnabled();
        int GetAccountPlaidAccount(int accountId);
        int GetNumberOfAccountsConnectedToPlaid();
        AccountTypeModel GetAccountType(int accountId);
        decimal GetAccountBalance(int accountId);
        /// <summary>
        /// The check number is returned as a string, not an int. It matches the string checkNumber
        /// taken by DoesCheckNumberExist and the string nextCheckNum taken by UpdateCheckNumber.
        /// </summary>
        string GetNextCheckNumberForAccount(int accountId);
        /// <summary>
        /// getSegmentValues defaults to false, so a plain call asks for no segment values.
        /// </summary>
        AccountModel GetAccountFullDetails(int accountId, bool getSegmentValues = false);
        AccountModel UpdateAccountingAccount(AccountModel account);
        void DeleteAccountingAccount(int accountId);
        void DeleteJournalEntry(int journalEntryId);
        JournalEntry UpdateJournalEntry(JournalEntry journalEntry);
        /// <summary>
        /// The deposit id is passed as a string even though line-item and entry ids elsewhere are
        /// Guids or ints.
        /// </summary>
        void SetJournalEntryLineItemDepositId(Guid entryAccountGuid, string depositId);
        /// <summary>
        /// Uses the same filter parameters, with the same defaults (JournalEntryTypes.All, null,
        /// null), as GetJournalEntries below. A caller can take a total from here and then fetch
        /// pages there with matching filters.
        /// </summary>
        int GetJournalEntriesCount(JournalEntryTypes typeToGet = JournalEntryTypes.All, DateTime? startDate = null, DateTime? endDate = null);
        /// <summary>
        /// entryGuids, start and take are optional, with defaults of null, 0 and -1. getLineItems
        /// defaults to true, so a plain call asks for line items and a caller must pass false to
        /// leave them out.
        /// </summary>
        List<JournalEntry> GetJournalEntries(JournalEntryTypes typeToGet = JournalEntryTypes.All, List<Guid> entryGuids = null, int start = 0, int take = -1, DateTime? startDate = null, DateTime? endDate = null, bool getLineItems = true);
        JournalEntry GetJournalEntry(int entryId);
        DateTime GetOpeningBalanceJournalEntryDate();

        #region Reports
        /// <summary>
        /// settingsId defaults to -1 and getDefaultSetting to false. A call with only
        /// reportActionKey passes both of those values.
        /// </summary>
        List<AccountingReportsFilterSettings> GetAccountingReportFilters(string reportActionKey, int settingsId = -1, bool getDefaultSetting = false);
        List<AccountingReportsFilterSettings> GetAccountingReportFilterSettingNames(string reportActionKey);
        /// <summary>
        /// Every parameter is optional. filteredAccountIds is a single string rather than an id
        /// array, and accountSegValueId defaults to 0, so GetAccountingPLReport() passes null
        /// dates, an empty id string, PLComparePeriods.None and 0.
        /// </summary>
        ProfitLossReport GetAccountingPLReport(DateTime? startDate = null, DateTime? endDate = null, string filteredAccountIds = "", PLComparePeriods pLComparePeriods = PLComparePeriods.None, int accountSegValueId = 0);
        /// <summary>
        /// endDate is a string here, while the P&amp;L report and general ledger take DateTime?.
        /// filteredAccountIds again travels as one string.
        /// </summary>
        TrialBalanceReport GetAccountingTrialBalanceReport(string endDate, bool showZeroBal = true, string filteredAccountIds = "");
        /// <summary>
        /// preFill is a required int, while preFillStart and preFillEnd are optional and default to
        /// null.
        /// </summary>
        GLBudget GetAccountingGLBudget(int budgetId, Interval interval, int preFill, DateTime? preFillStart = null, DateTime? preFillEnd = null);
        /// <summary>
        /// Shares budgetId and interval with GetAccountingGLBudget. It adds an optional date range
        /// and an accountSegment that defaults to 0.
        /// </summary>
        GLBudget GetAccountingGLActualVsBudgetReport(int budgetId, Interval interval, DateTime? startDate = null, DateTime? endDate = null, int accountSegment = 0);
        List<GLBudgetHeader> GetAccountingGLBudgetHeader(int budgetId = -1);
        /// <summary>
        /// The header and its detail rows are passed as separate arguments, not as one nested
        /// model.
        /// </summary>
        void SaveGLBudget(GLBudgetHeader budgetHeader, List<GLBudgetDetails> budgetDetails);
        void DeleteGLBudget(int budgetId);
        BalanceSheetReport GetAccountingBalanceSheet(DateTime? endDate);
        GeneralLedgerReport GetAccountingGeneralLedger(DateTime? startDate, DateTime? endDate, bool showZeroBalance, string filteredAccountIds = "");
        #endregion

        /// <summary>
        /// start and take are required here. The date range and searchTerm are optional and default
        /// to null.
        /// </summary>
        List<RegisterModel> GetAccountRegister(int accountId, int start, int take, DateTime? startDate = null, DateTime? endDate = null, string searchTerm = null);
        APReportLine[] GetAPReport(APReportFilter filter);

        // Home Page Methods
        AccountingHomeModel GetAccountingHomeData(AccountingHomeFilter filter);
        /// <summary>
        /// All three filters are nullable. A caller can pass null to send no value for any of them.
        /// </summary>
        ClientTileData GetAccountingHomeClientData(bool? overdueOnly, DateTime? todaysDate, bool? includePrebills);
        VendorTileData GetAccountingHomeVendorData();
        TrustTileData GetAccountingHomeTrustData();
        /// <summary>
        /// byClient is a nullable bool, and maxResults defaults to 5.
        /// GetTopAccountsReceivable(null) passes a null byClient and a limit of 5.
        /// </summary>
        AccountsReceivableResult[] GetTopAccountsReceivable(bool? byClient, int maxResults = 5);
        /// <summary>
        /// maxResults defaults to 5, the same as GetTopAccountsReceivable.
        /// </summary>
        AccountsPayableResult[] GetTopAccountsPayable(int maxResults = 5);
        NetIncomeResult[] GetNetIncomeByDate(NetIncomeFilter filter);
        /// <summary>
        /// Unlike most report members here, both date bounds are required DateTime values and not
        /// nullable.
        /// </summary>
        ExpensesResult[] GetExpensesByAccount(DateTime minDate, DateTime maxDate);

        // Accounting Search
        void DeleteAccountingFilterSetting(int settingId);
        void DeleteTemplate(Guid templateid);
        /// <summary>
        /// Returns a List&lt;int&gt;, one value per saved item, in place of void.
        /// </summary>
        List<int> SaveAccountingFilterReportSettings(AccountingReportFilterSettingsList settings);
        void SetAccountReportFilterSettingDefault(int settingsId, string reportActionKey);
        #endregion // Accounting Methods

        #region Checks
        /// <summary>
        /// onlyGetToBePrinted defaults to true and includeVoided to false. GetCheckObjects()
        /// therefore passes true for the to-be-printed flag and false for voided checks, with no
        /// date, type, account or id filter.
        /// </summary>
        CheckObjectModel[] GetCheckObjects(bool onlyGetToBePrinted = true, string dateFilter = null, int? objectType = null, int? accountId = null, List<Guid> objectIds = null, bool includeVoided = false);
        /// <summary>
        /// includeVoided defaults to false here too, as in GetCheckObjects.
        /// </summary>
        CheckObjectModel GetCheckObject(Guid checkId, bool includeVoided = false);
        List<MesaUtilities.InvoiceModels.LineItemModel> GetCheckLineItems(Guid checkId);
        bool DoesCheckNumberExist(int accountId, string checkNumber);
        /// <summary>
        /// linkedObjectId is nullable, so it may be left null, while checkGuid is required.
        /// </summary>
        List<VendorBillForCheck> GetBillsOnCheck(Guid checkGuid, Guid? linkedObjectId);
        void UpdateCheckNumber(Guid checkGuid, string nextCheckNum);
        /// <summary>
        /// The date bounds and paymentType are strings. fromAccount is an int account id.
        /// </summary>
        PaymentsForDeposit GetPaymentsForDeposit(Guid depositId, string startDate, string endDate, string paymentType, int fromAccount);
        /// <summary>
        /// All three filters are optional strings that default to "".
        /// </summary>
        TransactionsForTrustBankTransfer GetTransactionsForTrustBankTransfer(Guid transferId, string startDate = "", string endDate = "", string typeToGet = "");
        #endregion

        #region Vendor Bill
        /// <summary>
        /// This one takes a required clickedInvoiceId. GetUnbilledVendorLineItems below takes a
        /// nullable invoiceId with the same filter, field and paging parameters.
        /// </summary>
        MesaUtilities.VendorModels.VendorBillModel GetVendorBillLineItems(Guid clickedInvoiceId, DateTime? startDate, DateTime? endDate, Guid? filterVendor, Guid? filterMatter, GridColumn[] additionalFields, GridColumn[] moreFieldIds, int start, int take);
        MesaUtilities.VendorModels.VendorBillModel GetUnbilledVendorLineItems(Guid? invoiceId, DateTime? startDate, DateTime? endDate, Guid? filterVendor, Guid? filterMatter, GridColumn[] additionalFields, GridColumn[] moreFieldIds, int start, int take);
        MesaUtilities.VendorModels.VendorBillPayment GetNewVendorBillPayment(Guid lookupObjectId);
        MesaUtilities.VendorModels.VendorBillPayment GetVendorBillPayment(Guid? paymentId);
        List<MesaUtilities.VendorModels.PaymentHistoryByVendorBill> GetPaymentHistoryByVendorBill(Guid vendorBillId);
        MesaUtilities.VendorModels.PaymentVendorBill GetPaymentVendorBill(Guid billId);
        MesaUtilities.VendorModels.VendorBillModel GetVendorBillModelDetails(Guid clickedVendorBillId, GridColumn[] additionalFields, GridColumn[] moreFieldIds, bool groupPayments);
        /// <summary>
        /// Returns one page as a list and passes the full row count back through totalRows. A
        /// caller can size its paging from totalRows without making a second call.
        /// </summary>
        List<MemorizedModel> GetMemorizedVBForMemorizedCenter(MesaUtilities.DataTableRequestModel requestModel, out int totalRows);
        /// <summary>
        /// Same pattern as GetMemorizedVBForMemorizedCenter: a DataTableRequestModel in, one page
        /// out, and the overall count through out totalRows.
        /// </summary>
        List<MesaUtilities.VendorModels.VendorViewModel> GetVendorsForAPCenter(MesaUtilities.VendorModels.APCenterFilter filter, DataTableRequestModel requestModel, out int totalRows);
        List<MesaUtilities.VendorModels.APCenterAtAGlanceModel> GetAPCenterAtAGlance();
        /// <summary>
        /// Returns a VendorBillPaymentDistribution of the same type it receives.
        /// </summary>
        MesaUtilities.VendorBillPaymentDistribution SaveVendorBillPaymentAllocations(MesaUtilities.VendorBillPaymentDistribution distribution);
        BillingCodeMissingAccountModel[] GetBillingCodesMissingAccounts();
        #endregion

        #region Billing Products
        /// <summary>
        /// Each int filter defaults to -1, and getIsInUse defaults to false. GetBillingProducts()
        /// passes -1 for productType, expenseType and category.
        /// </summary>
        List<ProductModel> GetBillingProducts(int productType = -1, int expenseType = -1, int category = -1, bool getIsInUse = false);
        ProductModel GetBillingProduct(Guid productId);
        bool GetBillingCodeInUse(Guid productId);
        #endregion

        #region OFF365 Methods
        O365ApplicationSettings O365_GetSettings();
        /// <summary>
        /// Each of the three setters returns a string rather than void. Each takes a bool named
        /// autoActivityToOutlook, whatever the method name says.
        /// </summary>
        string O365_SetAutoActivityToOutlook(bool autoActivityToOutlook);
        string O365_SetAutoAppointmentToOutlook(bool autoActivityToOutlook);
        string O365_SetAutoTaskToOutlook(bool autoActivityToOutlook);
        /// <summary>
        /// Takes the same (userId, startDate, subTypes) parameters as O365_ActivitySyncCount and
        /// returns an int.
        /// </summary>
        int O365_SyncAllActivities(Guid userId, DateTime? startDate, int subTypes);
        void O365_SyncActivities(List<Guid> activityIds, int subTypes);
        /// <summary>
        /// Takes a string token in addition to userId and startDate. O365_SyncAllActivities has no
        /// token parameter.
        /// </summary>
        int O365_PullAllActivities(Guid userId, DateTime? startDate, string token);
        O365User O365_GetUser(Guid userId);
        O365Users O365_GetUsers();
        /// <summary>
        /// O365_SetUser, O365_SetUserInfo and O365_SetUserSubscription all take an O365User and
        /// return an O365User. A caller should use the returned instance rather than assume the
        /// argument was changed in place.
        /// </summary>
        O365User O365_SetUser(O365User o365User);
        O365User O365_SetUserInfo(O365User o365User);
        O365User O365_SetUserSubscription(O365User o365User);
        /// <summary>
        /// The user id parameter is named o365User but is a Guid, not an O365User.
        /// </summary>
        string O365_ExpireUserAuthentication(Guid o365User);
        string O365_DeleteUser(Guid o365User);
        List<Activity_O365Event> O365_GetEventsByActivityId(Guid activityId);
        Guid O365_GetActivityIdByEventId(Guid userId, string eventId);
        /// <summary>
        /// Three delete variants select activity-event links by activity id, by string event id, or
        /// by user id.
        /// </summary>
        void O365_Delete_ActivityO365Events_ByActivityId(Guid activityId);
        void O365_Delete_ActivityO365Events_ByEventId(string eventId);
        void O365_Delete_ActivityO365Events_ByUserId(Guid userId);
        void O365_Insert_ActivityO365Event(Guid activityId, Guid userId, string eventId, string changeKey);
        /// <summary>
        /// Updates by string eventId alone, while O365_Insert_ActivityO365Event also takes
        /// activityId and userId.
        /// </summary>
        void O365_Update_ActivityO365Event(string eventId, string changeKey);
        void O365_ProcessEvents(O365Notifications notifications);
        int O365_ActivitySyncCount(Guid userId, DateTime? startDate, int subTypes);
        CBKeyValuePair[] O365_GetResyncNumbers();
        void O365_SetTimeZone(string timeZoneId);
        void O365_RenewSubscriptionAllNoWait();
        #endregion

        #region NetDocs Methods
        NetDocumentsSettings NetDocuments_GetSettings();
        /// <summary>
        /// All three parameters are ref. The caller must initialise each one before the call, and
        /// any reassignment inside, including a replaced settings instance, is visible to the
        /// caller afterwards.
        /// </summary>
        void NetDocuments_GetAccessToken(ref NetDocumentsSettings settings, ref string status, ref string errMsg);
        NetDocumentsSettings NetDocuments_Connect(bool connect);
        NetDocumentsSettings NetDocuments_Authorize(NetDocumentsSettings settings);
        NetDocumentsSettings NetDocuments_SetOptions(NetDocumentsSettings settings);
        NetDocumentsSettings NetDocuments_DeAuthorize(NetDocumentsSettings settings);
        /// <summary>
        /// errMessage is ref and must be initialised by the caller. clientVal defaults to "".
        /// </summary>
        NetDocumentsLookupTable NetDocuments_GetList(ref string errMessage, string clientVal = "");
        /// <summary>
        /// Reports outcome through ref success and ref errMessage instead of throwing or returning
        /// a status. Both must be initialised before the call.
        /// </summary>
        CBKeyValuePair[] NetDocuments_Cabinets(string repositoryId, ref bool success, ref string errMessage);
        NetDocumentsCustomAttribute[] NetDocuments_Attributes(string cabinetId, ref bool success, ref string errMessage);
        /// <summary>
        /// Returns a string and reports outcome through ref success. NetDocuments_GetWorkspace
        /// below also hands back parentId and childId by ref.
        /// </summary>
        string NetDocuments_CreateWorkspace(int objectType, Guid objectId, ref bool success);
        string NetDocuments_GetWorkspace(int objectType, Guid objectId, ref bool success, ref string parentId, ref string childId);
        Guid NetDocuments_SyncAll();

        #endregion

        #region Quickbooks Methods
        QuickBooksSettings GetQuickBooksSettings();
        void QBTest();
        bool IsValidQuickbooks();
        bool QuickbooksVerifyAuthorization();
        QuickbooksAuthentication GetQuickbooksAuthentication();
        void SetQuickbooksAuthentication(QuickbooksAuthentication qbAuth);
        void SetQuickbooksOauth2Authentication(QuickbooksAuthentication qbAuth);
        /// <summary>
        /// The parameter names ObjectType and ObjectId are capitalised, unlike most members.
        /// Named-argument calls must match that spelling exactly.
        /// </summary>
        QuickbooksResult QuickbooksCompare(int ObjectType, Guid ObjectId);
        /// <summary>
        /// QuickbooksId is optional and defaults to "".
        /// </summary>
        QuickbooksResult QuickbooksAdd(int ObjectType, Guid ObjectId, string QuickbooksId = "");
        CBKeyValuePair[] QuickbooksAccounts(qbClassification qb);
        CBKeyValuePair[] QuickbooksTaxCodes();
        /// <summary>
        /// Takes a resultsId and returns a Guid, following the long-running *NoWait members later
        /// in this contract.
        /// </summary>
        Guid MassPushQB_BillingCodes(Guid resultsId);
        #endregion

        #region Stripe Methods
        void SetStripeSettings(StripeSettings settings);
        #endregion

        #region Plaid Methods
        bool GetOnlineBankingEnabled();
        /// <summary>
        /// Both Plaid connect methods take and return the entity type
        /// MesaUtilities.EntityFramework.PlaidItem. A caller should use the returned item.
        /// </summary>
        MesaUtilities.EntityFramework.PlaidItem PlaidAccountConnect(MesaUtilities.EntityFramework.PlaidItem item);
        MesaUtilities.EntityFramework.PlaidItem PlaidReconnectAccounts(MesaUtilities.EntityFramework.PlaidItem item);

        void LogPlaidRequest(Guid requestlink, string requestContent);
        /// <summary>
        /// isError defaults to true. A call that logs something other than an error must pass false
        /// explicitly.
        /// </summary>
        void LogPlaidError(string requestId, string responseContent, Guid requestlink, bool isError = true);
        void DisconnectPlaidAccount(int accountId);

        string Plaid_GetTransactionIdForObject(Guid objectId);
        /// <summary>
        /// Almost every filter is optional. The paging defaults are pageSize 300 and pageNumber 1,
        /// while GetPlaidTransactions below defaults pageSize to 500, so the two calls send
        /// different page sizes when callers omit them. findCbTransactions defaults to false.
        /// </summary>
        PlaidTransactionModel GetPlaidTransaction(string plaidTransactionId, bool includeMatches, bool includeNonMatches = false, string searchText = "", int? TransactionType = null, Guid? billableObjectId = null, DateTime? startDate = null, DateTime? endDate = null, string sortField = "", string sortDir = "", int pageSize = 300, int pageNumber = 1, bool findCbTransactions = false);
        /// <summary>
        /// statusType defaults to CBPlaidTranStatusType.All. Both include flags default to false,
        /// and the paging defaults are pageSize 500 and pageNumber 1.
        /// </summary>
        List<PlaidTransactionModel> GetPlaidTransactions(int? cbAccountId, string plaidTransactionId, string sortField = "", string sortDir = "", CBPlaidTranStatusType statusType = CBPlaidTranStatusType.All, bool includeMatches = false, bool includeNonMatches = false, int pageSize = 500, int pageNumber = 1);
        int[] GetPlaidAccountIdsByItem(string itemId);
        /// <summary>
        /// Takes a string array of ids and returns one model list, so callers can check many ids in
        /// one round trip.
        /// </summary>
        List<PlaidTransactionExistsModel> PlaidTransactionIdsExist(string[] transactionIds);
        /// <summary>
        /// This single-match form takes one PlaidMatchModel. AcceptPlaidTransactionMatches takes a
        /// list, and both return a bool.
        /// </summary>
        bool AcceptPlaidTransactionMatch(PlaidMatchModel transactionToMatch);
        bool AcceptPlaidTransactionMatches(List<PlaidMatchModel> transactionsToMatch);
        bool UnmatchPlaidTransaction(string[] plaidTransactionIds);
        bool ChangePlaidTransactionsStatus(string[] plaidTransactionIds, CBPlaidTransactionNewStatus transactionNewStatus);
        #endregion
        
        #region Get Files

        /// <summary>
        /// parentId defaults to null and getClientPortalCopy to false.
        /// </summary>
        CBFileInfo GetAttachmentInfo(string attachmentId, string parentId = null, bool getClientPortalCopy = false);

        #endregion
        #region Navigation Methods
        CBNavBar GetNavigationBar();
        NavBarActionList GetActionList();
        int GetClientObjectType(int billableObjectType, int clientFieldId);
        #endregion

        #region Login Methods
        /// <summary>
        /// UserData is get-only on the contract, so callers cannot replace it through this
        /// interface.
        /// </summary>
        UserData UserData { get; }
        /// <summary>
        /// Both Login overloads return a Guid and separately pass a user id back through out
        /// userId. The second overload adds a userDeviceId, which is the same Guid that
        /// VerifyDevice, SendDeviceVerificationCode and GetDeviceVerificationMethods take.
        /// </summary>
        Guid Login(string userName, string password, string browser, bool isMobile, out Guid userId);
        Guid Login(string userName, string password, Guid userDeviceId, string browser, bool isMobile, out Guid userId);
        /// <summary>
        /// Two overloads take either a string verificationCode or a CBKeyValuePairCollection of
        /// user settings. The second argument's type alone selects between them.
        /// </summary>
        MesaUtilities.LicenseModels.DeviceVerificationResults VerifyDevice(Guid userDeviceId, string verificationCode, bool rememberDevice);
        MesaUtilities.LicenseModels.DeviceVerificationResults VerifyDevice(Guid userDeviceId, CBKeyValuePairCollection userSettings, bool rememberDevice);
        void SendDeviceVerificationCode(Guid userDeviceId, MesaUtilities.LicenseModels.DeviceVerificationMethodTypes deviceVerificationMethodType);
        MesaUtilities.LicenseModels.DeviceVerificationMethod[] GetDeviceVerificationMethods(Guid userDeviceId);
        CBKeyValuePair[] GetFirstTimeLoginSettings(Guid userDeviceId);
        void Logout();
        #endregion

        #region Filter Result Sets
        /// <summary>
        /// These FilterItemList overloads differ only by parameter list. FilterItemList(type, 5)
        /// binds to the customViewId overload, and adding a string third argument selects the
        /// fieldToSearch overload instead. FilterItemList(type, 5, someGuid) binds to the
        /// (objectType, subType, parentId) form, not to the longer overload in the later region,
        /// because that one's third parameter is an int gridId.
        /// </summary>
        FilterResult FilterItemList(int objectType, int fieldToSearch, string searchValue);
        FilterResult FilterItemList(int objectType);
        FilterResult FilterItemList(int objectType, int customViewId);
        FilterResult FilterItemList(int objectType, int subType, Guid parentId);
        /// <summary>
        /// With only a Guid after objectType, this overload needs no subType or customViewId.
        /// </summary>
        FilterResult FilterItemList(int objectType, Guid parentId);
        #endregion
        #region Trust Accounts
        int SaveTrustAccountDetails(TrustAccount trustAccount);
        bool DeleteTrustAccount(int trustAccountId);
        void SaveDefaultTrustAccountForAutoPayment(int trustId, Guid matterId, bool isRetainer);
        List<TrustAccount> GetTrustAccounts(Guid matterId, int trustId = -1, bool withBalance = true, int[] trustIdList = null);
        #endregion

        #region Filter Result Sets

        /// <summary>
        /// This will run the search filter of type objectType and pull the first
        /// [limit] objects and then relate all objects of type resultsObjectType
        /// that relate to those objects to the new results set. By default, the
        /// limit will be 500. Finally it will assign the default activity type for the 
        /// object.  (i.e. Matter will be Meeting Calendar.)
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="customViewId"></param>
        /// <param name="gridId"></param>
        /// <param name="parentId"></param>
        /// <param name="subType">This is an optional subtype for the activity that you (primarily) want to watch. Bulk uses this, and only this, currently.</param>
        /// <returns></returns>
        FilterResult FilterItemList(int objectType, int customViewId, int gridId, Guid parentId, int subType = -1, int activeStatus = -1, bool? fromLinked = null, int queryId = -1, string searchQuery = "", bool limitResults = false);
        /// <summary>
        /// skipActivityFormat defaults to false. The sort field is a string id, and the direction
        /// is a SortDirection value.
        /// </summary>
        void SortItemList(Guid resultsId, int objectType, string sortFieldId, SortDirection sortDirection, bool skipActivityFormat = false);


        /// <summary>
        /// recordsetID and rowCount are ref. The caller must initialise both and may find them
        /// reassigned afterwards. Dates are non-nullable DateTime values, and fromLinked is a
        /// string here, while the long FilterItemList overload takes it as bool?.
        /// </summary>
        System.Data.DataSet Get_Recordset(
                ref System.Guid recordsetID,
                 System.Guid objectID,
                 int objectType,
                 string itemList,
                 int startRow,
                 int pageSize,
                 ref int rowCount,
                 System.Guid relatedTo,
                 string parentChain,
                 string fromLinked,
                 System.Guid filterID,
                 System.Guid filterID2,
                 System.DateTime startDate,
                 System.DateTime endDate,
                 int activeStatus,
                 string sortByArgs,
                 string sortOrderArgs);
        /// <summary>
        /// Sorts by several fields at once through one CBKeyValuePairCollection. SortItemList takes
        /// a single field and direction.
        /// </summary>
        void SortItemListMulti(Guid resultsId, int objectType, CBKeyValuePairCollection sortByAndOrderArgs);

        /// <summary>
        /// Every parameter is required. The result is a Guid for the object.
        /// </summary>
        System.Guid MesaObjectInsertUpdate(
                System.Int32 mesaObjType,
                System.String mesaObjName,
                System.Guid currUserId,
                System.Guid mesaObjId,
                int subType);
        #endregion

        #region Object Methods
        /// <summary>
        /// The changes arrive as one XML string, dsChangesXML, rather than as CBKeyValuePair field
        /// changes like SaveObject.
        /// </summary>
        string Set_SaveObjectForOutlook(Guid objectId, int objectType, string dsChangesXML);
        #endregion

        #region Session
        bool CheckIsValidSession(Guid sessionId);
        #endregion

        #region Calendar Methods


        /// <summary>
        /// Returns a new Guid and passes that set's row count back through out rowCount.
        /// </summary>
        Guid FilterResultsByPartition(Guid searchId, int partition, out int rowCount);
        /// <summary>
        /// The four calendar search members all return a Guid and pass rowCount back through an out
        /// parameter. They differ in whether they take a search string, a CalendarFilterInfo, or
        /// both.
        /// </summary>
        Guid performActivitySearch(string searchString, CalendarFilterInfo filter, out int rowCount);
        Guid FilterActivityList(CalendarFilterInfo filter, out int rowCount);
        Guid ActivitySearch(CalendarFilterInfo filter, out int rowCount);
        /// <summary>
        /// args is a single string, and the result is an untyped object[]. Callers must know the
        /// element types to use it.
        /// </summary>
        object[] GetActivityCountWithRange(Guid resultsId, string args);
        ActivityCompleteModel GetActivityCompletionSettings(Guid activityId);

        #endregion

        #region Memorize

        /// <summary>
        /// nextGenerate is nullable, while userNextGenerate is a required DateTime.
        /// applyDescription is a separate flag from description itself.
        /// </summary>
        Guid GenerateMemorizedObject(Guid objectid, int objectType, DateTime? nextGenerate, DateTime userNextGenerate, string description, bool applyDescription);
        string GetObjectSubtype(Guid objectid);

        CBReminder[] GetReminders(Guid objectid, int subType);
        CBReminder GetReminder(Guid activityid, int subType);
        /// <summary>
        /// Takes the whole CBReminder array for one activity in a single call.
        /// </summary>
        void SetReminder(Guid activityId, CBReminder[] cbReminders);
        #endregion

        #region General

        int GetObjectType(Guid objectId);
        /// <summary>
        /// This is the main paging call for a result set. It takes a resultsId, a startIndex and a
        /// pageSize, together with the parentId, customViewId and TabularViewType that were used
        /// when the set was produced.
        /// </summary>
        ListItem[] GetItemPage(Guid resultsId, int objectType, int startIndex, int pageSize, Guid parentId, int customViewId, TabularViewType viewType);
        CBObjectForm GetObjectForm(CBObjectInfo objectInfo);
        /// <summary>
        /// The params array lets field changes be listed inline, and SaveObject(id, type) with none
        /// is legal. The next two overloads insert an int pausedCalculationId or a Guid
        /// pausedCalculationResultsId before the changes. A CBKeyValuePair third argument can only
        /// bind here, because it converts to neither int nor Guid.
        /// </summary>
        CBObjectData SaveObject(Guid objectId, int objectType, params CBKeyValuePair[] fieldChanges);
        /// <summary>
        /// The int here has the same type as the value PauseFormulaCalculation returns.
        /// </summary>
        CBObjectData SaveObject(Guid objectId, int objectType, int pausedCalculationId, params CBKeyValuePair[] fieldChanges);
        CBObjectData SaveObject(Guid objectId, int objectType, Guid pausedCalculationResultsId, params CBKeyValuePair[] fieldChanges);
        /// <summary>
        /// The full form takes a CBObjectInfo, a CBKeyValuePairCollection and a checkRequiredFields
        /// flag, with both paused-calculation ids optional and nullable. The overload below omits
        /// the flag and the ids.
        /// </summary>
        CBObjectData SaveObject(CBObjectInfo objectInfo, CBKeyValuePairCollection fieldChanges, bool checkRequiredFields, int? pausedCalculationId = null, Guid? pausedCalculationResultsId = null);
        CBObjectData SaveObject(CBObjectInfo objectInfo, CBKeyValuePairCollection fieldChanges);
        /// <summary>
        /// preserveRates is required, so every caller must decide it explicitly.
        /// </summary>
        void UpdateTimeEntryRatesOnMove(Guid resultsId, Guid billableObjectId, bool preserveRates);
        void UpdateTimeEntryRateSource(Guid entryId, MesaUtilities.InvoiceModels.BillingRateTypes rateType, Guid sourceRateTableId);

        /// <summary>
        /// The defaults pair the named zone "Central Standard Time" with a fixed utcOffset of -5. A
        /// caller that passes only a different Timezone still sends -5, so both should be supplied
        /// together. recurringInfo and eventInfo default to null.
        /// </summary>
        CBObjectData SaveActivity(Guid activityId, int activityClass, CBKeyValuePairCollection fieldChanges, CBKeyValuePairCollection toSchedule, CBKeyValuePairCollection toUnschedule, string Timezone = "Central Standard Time", int utcOffset = -5, RecurrenceSettings recurringInfo = null, CBActivity eventInfo = null);
        void SetRecurrence(RecurrenceSettings settings);
        #endregion

        #region BillingPaymentsAndInvoices

        UnpostedFund[] GetAvailableUnpostedFunds(Guid invoiceId);
        MesaUtilities.InvoiceModels.InterestHistoryData GetInterestHistory(Guid invoiceId);
        /// <summary>
        /// Only invoiceIds is required. autoApplyPayments defaults to true, and status defaults to
        /// "". The other options default to null, so PostInvoices(ids) passes true for auto-apply
        /// and nothing else. The result is a single string.
        /// </summary>
        string PostInvoices(Guid[] invoiceIds, Guid[] consolidatedIds = null, bool autoApplyPayments = true, string status = "", DateTime? issueDate = null, Guid[] fundIds = null, Guid? statusId = null, MesaUtilities.PrepaidBalance[] paymentsToApply = null, ApplyTrustModel[] trustsToApply = null);
        /// <summary>
        /// Returns a List&lt;string&gt;, where PostInvoices returns a single string.
        /// recalculateInterest and leavePaymentsOnPreBill both default to false.
        /// </summary>
        List<string> UnpostInvoices(Guid[] invoiceIds, Guid? consolidatedBillId = null, bool recalculateInterest = false, bool leavePaymentsOnPreBill = false);
        #endregion

        #region Attachments

        CBFileInfo GetMailAttachmentInfo(string emailId, int index);
        #endregion
        #region Misc

        /// <summary>
        /// Takes the same Guid that the search and filter members return.
        /// </summary>
        void ClearResultSet(Guid resultSetId);
        string GetIconBase64(int objectType, IconType type);
        int GetClosestActivity(Guid resultSetId, string date, string dateUtc);
        object GetFieldValue(Guid objectId, int objectType, int itemType);
        /// <summary>
        /// The three GetServerRegistryValue overloads accept an enum or a string for the key and
        /// subkey. Each defaults userid to "".
        /// </summary>
        string GetServerRegistryValue(RegistryKeys key, RegistrySubkeys subkey, string userid = "");
        string GetServerRegistryValue(RegistryKeys key, string subkey, string userid = "");
        string GetServerRegistryValue(string key, string subkey, string userid = "");
        /// <summary>
        /// Returns every pair under one key. GetServerRegistryValuesAllUsers takes a key and subkey
        /// and returns per-user settings.
        /// </summary>
        CBKeyValuePair[] GetServerRegistryValues(string key);
        ServerRegistrySetting[] GetServerRegistryValuesAllUsers(string key, string subkey);
        /// <summary>
        /// The setters mirror the getters' enum and string key overloads. The ByUser variants take
        /// userid as their first argument, unlike the getters, where userid is last and optional.
        /// </summary>
        void SetServerRegistryValue(RegistryKeys key, RegistrySubkeys subkey, string value);
        void SetServerRegistryValue(string key, string subkey, string value);
        void SetServerRegistryValueByUser(string userid, RegistryKeys key, RegistrySubkeys subkey, string data);
        void SetServerRegistryValueByUser(string userid, RegistryKeys key, string subkey, string data);
        void SetServerRegistryValueByUser(string userid, string key, string subkey, string data);
        void SetServerRegistryValues(RegistryKeys key, CBKeyValuePairCollection values);
        void SetServerRegistryValues(string key, CBKeyValuePairCollection values);
        /// <summary>
        /// Each typed getter below has an enum-key overload and a string-key overload, and each
        /// takes a defaultVal of the result type.
        /// </summary>
        string GetServerSetting(MesaSysSettingsKeys key);
        string GetServerSetting(string key);
        bool GetServerSettingBool(MesaSysSettingsKeys key, bool defaultVal);
        bool GetServerSettingBool(string key, bool defaultVal);
        /// <summary>
        /// T is limited to value types that implement IConvertible, which includes enums and the
        /// built-in numeric types. Because defaultVal is typed T, the compiler infers T from it, so
        /// GetServerSettingEnumerator(key, SomeEnum.Value) needs no explicit type argument.
        /// </summary>
        T GetServerSettingEnumerator<T>(Mesa.MesaSysSettingsKeys key, T defaultVal) where T : struct, IConvertible;
        T GetServerSettingEnumerator<T>(string key, T defaultVal) where T : struct, IConvertible;
        int GetServerSettingInt(MesaSysSettingsKeys key, int defaultVal);
        int GetServerSettingInt(string key, int defaultVal);
        /// <summary>
        /// The object key is a nullable Guid named key. The next member's name indicates a fallback
        /// to a system value, but only its signature appears here.
        /// </summary>
        string GetObjectSetting(Guid? key, string objectkey, string objectsubkey);
        string GetObjectThenSystemSetting(Guid? objectId, string objectKey, string objectSubKey);
        /// <summary>
        /// objectSubKey is optional and defaults to null, in both the existence check and the
        /// delete.
        /// </summary>
        bool ObjectSettingExists(string objectKey, string objectSubKey = null);
        void DeleteObjectSettingsByKey(string objectKey, string objectSubKey = null);
        void Set_updateNavBar(NavBar[] navBar);
        void Set_deleteNavBar(int[] id);
        /// <summary>
        /// param1 and param2 are optional strings that default to "", in both SetServerSetting
        /// overloads.
        /// </summary>
        void SetServerSetting(MesaSysSettingsKeys key, string value, string param1 = "", string param2 = "");
        void SetServerSetting(string key, string value, string param1 = "", string param2 = "");
        /// <summary>
        /// usedefault defaults to false.
        /// </summary>
        void SetObjectSetting(Guid? key, string objectkey, string objectsubkey, string data, bool usedefault = false);
        void SetUnallocatedIdForBillingPaymentDistribution(Guid distributionId, int unallocatedId);
        /// <summary>
        /// subtype defaults to -1 and pageSize to 0.
        /// </summary>
        ListItem[] GetSuggestions(int objectType, string text, int subtype = -1, int pageSize = 0);
        /// <summary>
        /// GetObjectTypeList(true) binds to the params overload below with an empty specificTypes
        /// array. This overload needs an ObjectVisibility first, and its specificTypes defaults to
        /// null rather than empty.
        /// </summary>
        SchemaObject[] GetObjectTypeList(ObjectVisibility visibility, bool sortByPlural, int[] specificTypes = null);
        string ObjectGetTableName(int objectType);
        SchemaObject[] GetObjectTypeList(bool sortByPlural, params int[] specificTypes);
        List<CBKeyValuePair> GetObjectTypesForDropDown();

        void DeleteFormLayout(int layoutId, int objecttype);

        /// <summary>
        /// Returns an int from a FormLayoutDTO. DeleteFormLayout takes an int layoutId, so the two
        /// use the same kind of key.
        /// </summary>
        int FormDesignerSave(FormLayoutDTO formLayoutDTO);
        #region QuickTest
        void QuickTest();
        void FullExport();
        #endregion
        #region Import / Export
        #region cbfulltext
        /// <summary>
        /// The search method is chosen by CBFullTextSearchMethods.
        /// </summary>
        FullTextSearchResult[] FullTextSearch(string query, CBFullTextSearchMethods method);
        void FullTextSearch_GetFiles(bool newOnly);
        #endregion
        #region CreditMemo
        CBKeyValuePair[] GetCreditMemoItem();
        int CheckIfNotesExist(int Id);
        #endregion

        #region BillableInsurance
        CBKeyValuePair[] GetBillableInsuranceInfo();
        #endregion
        #endregion

        #endregion

        #region Forms/Fields
        /// <summary>
        /// filter defaults to null.
        /// </summary>
        CBFieldData[] GetFieldInfo(int objectType, FieldFilter filter = null);
        void SaveFieldProperties(string fieldId, CBKeyValuePairCollection changedProperties);
        void SaveObjectTypeProperties(int objectType, CBKeyValuePairCollection changedProperties);
        IFormLayout[] GetLayoutsByObjectType(int objectType);
        /// <summary>
        /// objectId is optional, so the default layout can be set with or without an object.
        /// </summary>
        void SetObjectTypeDefaultLayout(int objectType, int layoutId, Guid? objectId = null);
        bool CheckIfFormNameExits(string formLayoutName);
        #endregion

        #region Objects
        ListItem[] GetObjectList(List<Guid> idList);
        void CanAddAttachment(Guid parentId);
        /// <summary>
        /// Takes an attachment id and returns a Guid, which may or may not be the same value.
        /// UploadAttachmentBytes and FinalizeAttachmentUpload also key on an attachment Guid.
        /// </summary>
        Guid PrepareForAttachmentUpload(Guid attachmentId);
        /// <summary>
        /// dataSize is passed beside the byte array, so the count of bytes used need not equal
        /// data.Length. filePathAndName names the file uploaded.
        /// </summary>
        void UploadAttachmentBytes(Guid attachmentId, UploadFileType fileType, byte[] data, int dataSize, string filePathAndName = "");
        /// <summary>
        /// fileSize is a long, which allows sizes beyond int range. parentId is a string here,
        /// while most parent ids in this contract are Guids.
        /// </summary>
        CBItemListInfo CreateAttachmentRecord(string filePath, string name, long fileSize, string parentId, int parentType, CBKeyValuePairCollection fieldsToSet);
        void DeleteObject(Guid objectId);
        /// <summary>
        /// The second DeleteObject overload returns a bool and passes a message back through out
        /// deleteMessage. confirmedDelete defaults to true, so a caller that wants the unconfirmed
        /// path must pass false.
        /// </summary>
        bool DeleteObject(Guid objectId, out string deleteMessage, bool confirmedDelete = true);
        void DeleteObjects(List<Guid> objectIds);
        /// <summary>
        /// This batch form matches DeleteObject: a bool result, out deleteMessage, and
        /// confirmedDelete defaulting to true.
        /// </summary>
        bool DeleteObjects(List<Guid> objectIds, out string deleteMessage, bool confirmedDelete = true);
        #endregion

        #region Schema Export / Import
        string CheckPracticePacksExportPassword(string userPWTocheck);
        string ExportAllSchema(bool removeInvalidQueries);
        MesaUtilities.PracticePacksModels.ImportSettingsModel ExportSpecifiedSchema(MesaUtilities.PracticePacksModels.PracticePacksExportRequirementsModel requiredSchema);
        /// <summary>
        /// objectIds is a single string, not a collection of Guids.
        /// </summary>
        string GetDeleteConfirmationMessages(string objectIds);
        void ForceDeleteUser(Guid userId);
        /// <summary>
        /// Each collision check takes the model as one XML string and returns a string.
        /// </summary>
        string GetObjectCollisions(string modelXml);
        string GetFieldCollisions(string modelXml);
        string GetQueryCollisions(string modelXml);
        string GetDocMergeTemplateCollisions(string modelXml);
        string GetEmailMergeTemplateCollisions(string modelXml);
        string GetWorkflowCollisions(string modelXml);
        string GetFormLayoutCollisions(string modelXml);
        string GetImportSettingsModelBySchemaId(string schemaId);
        string GetOriginalImportSettingsModelBySchemaId(string schemaId);
        void SaveImportSettingsModel(string modelXml, string schemaId);
        /// <summary>
        /// Saves a model in pieces. isFirstSave marks the call that starts a new model, in contrast
        /// to later pieces.
        /// </summary>
        void SavePieceOfImportSettingsModel(string modelXmlPiece, string schemaId, bool isFirstSave);
        void WriteImportSettingsModelFromOriginal(string schemaId);
        void DeleteImportSettingsModel(string schemaId);
        #endregion

        #region Linking and Multi Select
        /// <summary>
        /// Both link members take a link flag and a params list. LinkObjects lists Guid objects,
        /// and LinkMultipleObjects lists strings against a result set.
        /// </summary>
        void LinkObjects(Guid mainObject, bool link, params Guid[] objectsToLink);
        void LinkMultipleObjects(Guid resultId, bool link, params string[] objectsToLink);
        /// <summary>
        /// Takes the same arguments as ReplaceMultipleFields below and adds a
        /// MultiSelectValidationResult return. The date text is named universalDateTime here and
        /// universalTime there.
        /// </summary>
        MultiSelectValidationResult ValidateAndReplaceMultipleFields(Guid resultId, int rowCount, int objectType, int parentFieldType, int itemType, string selectedValue, string universalDateTime, bool resetAll);
        void ReplaceMultipleFields(Guid resultId, int rowCount, int objectType, int parentFieldType, int itemType, string selectedValue, string universalTime, bool resetAll);
        void MultiSelectSetLayoutId(Guid resultId, int rowCount, int objectType, int layoutId);
        /// <summary>
        /// newField1Value is an untyped object, so its runtime type must fit the field that
        /// field1Type names.
        /// </summary>
        void Set_UpdateField1AndStoreInField2(Guid resultId, int field1Type, int field2Type, object newField1Value);
        void Set_UpdateBillingTablesByResultSet(Guid resultId, int objectType);
        #endregion

        #region Mail Server
        void SendTestEmail(UserMailServerSettings settings);
        /// <summary>
        /// updatePassword defaults to false.
        /// </summary>
        void SetDefaultMailServerSettings(UserMailServerSettings settings, bool updatePassword = false);
        UserMailServerSettings GetDefaultMailServerSettings();
        #endregion

        /// <summary>
        /// Takes a resultId and the string fields to match, and returns the Guids of matching
        /// objects from that set.
        /// </summary>
        Guid[] GetObjectIdsByFieldValueFromFilteredList(Guid resultId, string[] fields);
        ListItem[] GetRecentList();
        CBFormCell GetFieldCellLayout(string fieldId, FormLayoutPropertiesDTO[] propertyValues);

        #region LinkedIn
        /// <summary>
        /// The LinkedIn members take a secureUrls flag with no default, so each call must state it.
        /// </summary>
        LinkedInMember GetLinkedInMember(Guid contactId, bool secureUrls);
        LinkedInMember[] FindLinkedInMember(Guid contactId, bool secureUrls);
        LinkedInCompany GetLinkedInCompany(Guid companyId, bool secureUrls);
        LinkedInCompany[] FindLinkedInCompany(Guid companyId, bool secureUrls);
        #endregion

        bool IsLoggedIn();
        bool HasPermissions(UserPermissions permission);
        /// <summary>
        /// Takes a key and subkey as strings, where HasPermissions takes a UserPermissions value.
        /// </summary>
        bool GetPerUserPermission(string permissionKey, string PermissionSubKey);
        void SetTemplateInactive(Guid objectid, bool inactive);
        void SetInactive(Guid objectId, bool inactive);
        /// <summary>
        /// The completion date is a string, and the result is a bool, not void.
        /// </summary>
        bool CompleteActivity(Guid activityId, string status, string completeDate, string completeNotes);
        void ReopenActivity(Guid activityId);
        RelatedFilterModel GetRelatedFilter(int objectType);
        void SetRelatedFilter(RelatedFilterModel filter);

        #region Charts and Home Page
        CBChartResponse GetChartDataById(Guid chartID);
        /// <summary>
        /// The category and series values are untyped objects and must match the chart's data
        /// types.
        /// </summary>
        CBChartFindResultsResponse GetChartFindResults(Guid chartID, object CategoryValue, object SeriesValue);
        IFormLayout GetHomePageLayout(int objectType, int layoutId);
        void CheckFindResultsExists();
        int SaveHomePageLayout(IFormLayout layout);
        /// <summary>
        /// Views are selected by object type together with TabularViewType. SaveCustomViews writes
        /// a whole array back with an isDefaultList flag.
        /// </summary>
        CustomViewInfo[] GetCustomViews(int objectType, TabularViewType viewtype);
        StoredQueryInfo[] GetStoredQueries(int objectType, bool getPublicQueries);
        MesaChartSettingsBase[] GetAllChartsByObjectType(int objectType);
        void SaveCustomViews(int objectType, TabularViewType viewType, CustomViewInfo[] customViewList, bool isDefaultList);
        #endregion

        #region Search
        ObjectSearchSettings GetObjectTypeSearchSettings(int objectType, bool isGlobalConflictCheck = false);
        void SortSearchObjects(int[] sortedObjectTypes);
        void SaveFieldSearchSettings(int objectType, string[] fieldIds);
        /// <summary>
        /// Returns the settings array after saving. isGlobalConflictCheck defaults to false, as in
        /// GetObjectTypeSearchSettings.
        /// </summary>
        ObjectSearchSettings[] SaveSearchSettings(ObjectSearchSettings[] searchSettings, bool isGlobalConflictCheck = false);
        SearchViewSettings GetSearchTypes(bool isConflictCheck = false);
        SearchViewSettings GetConflictCheckTypes();
        /// <summary>
        /// searchObject is an untyped object that defaults to null.
        /// </summary>
        ListFilterResults RunSearch(int objectType, string searchValue, object searchObject = null);
        FilterResultWithObjectType[] RunGlobalSearch(int objectType, string searchValue);
        /// <summary>
        /// Returns a new Guid, passes rowCount back through an out parameter, and takes the
        /// previous search's Guid as lastSearch.
        /// </summary>
        Guid SearchRelatedItems(int objectType, string searchValue, Guid resultsid, out int rowCount, Guid lastSearch);
        /// <summary>
        /// Both flags are ints that default to 0, not bools.
        /// </summary>
        Guid RunSearchObjects(int objectType, string searchValue, out int rowCount, int inActiveFlag = 0, int isCandidateFlag = 0);
        ConflictCheckSearchInitialResult RunConflictCheckSearch2(string searchValue, int inActiveFlag = 0);
        /// <summary>
        /// Takes a result-set Guid with startIndex and pageSize, like GetItemPage.
        /// </summary>
        ConflictCheckSearchResultItem[] Get_ConflictCheck_ItemPage(Guid resultsId, int startIndex, int pageSize);
        FilterResultForObjectTab[] SplitResultsByObjectType(Guid resultsId);
        SearchFilterField[] GetSearchFilters(SearchFilterCriteria filterCriteria);
        #endregion

        #region Time Sheets
        MesaUtilities.TimeSheetModels.TimeSheetEntryLine[] GetTimeSheetTimeEntries(TimeSheetFilter filter);
        MesaUtilities.TimeSheetModels.TimeSheetMonthData GetTimeEntriesMonthData(TimeSheetFilter filter);
        #endregion

        #region Billing Groups and Rate Tables
        /// <summary>
        /// A single Guid serves for either a group or a user. The result is a decimal rate.
        /// </summary>
        decimal GetBillingGroupOrTimekeeperRate(Guid groupOrUserId);
        List<CBKeyValuePair> GetBillingGroupList();
        List<BillingGroupModel> GetBillingGroups(bool getTimekeepersList = false);
        BillingGroupModel GetBillingGroup(Guid groupId, bool getTimekeepersList = false);
        void DeleteBillingGroup(Guid groupId);
        BillingGroupModel UpdateBillingGroup(BillingGroupModel model);
        /// <summary>
        /// Each Will* member here returns a bool. Callers can use it before the matching delete or
        /// update.
        /// </summary>
        bool WillDeleteBillingGroupImpactRates(Guid groupId);
        int GetRateTableVersionsCount(Guid rateTableId);
        List<MesaUtilities.RateTableModels.BillingRateTable> GetBillingRateTables();
        MesaUtilities.RateTableModels.BillingRateTable GetBillingRateTable(Guid tableId);
        List<MesaUtilities.NameGuidType> GetObjectsUsingRateTable(Guid tableId, bool loadAll = false);
        Guid GetDefaultRateTableIdForObject(Guid objectId);
        MesaUtilities.RateTableModels.DefaultRateTableChangeStatistics[] GetDefaultRateTableChangeStatistics(DateTime? effectiveDate);
        bool GetAnyMattersLosingExceptions(Guid? clientId);
        /// <summary>
        /// Its four optional nullable scope ids match those of UpdateTimeEntryRates below, so a
        /// caller can test a scope first and then run the update with the same arguments.
        /// </summary>
        bool WillParamUpdateTimeEntryRates(Guid? objectId = null, Guid? userId = null, Guid? groupId = null, Guid? rateTableId = null);
        MesaUtilities.RateTableModels.BillingRateTable GetDefaultBillingRateTable();
        void DeleteBillingRateTable(Guid tableId);
        bool WillDeleteRateTableImpactRates(Guid tableId);
        MesaUtilities.RateTableModels.BillingRateTable UpdateBillingRateTableNameAndId(MesaUtilities.RateTableModels.BillingRateTable model);
        /// <summary>
        /// The optional filter defaults to default(RateTableVersionsFilter). That is null if the
        /// filter is a class, or a zero-initialised value if it is a struct.
        /// </summary>
        List<MesaUtilities.RateTableModels.BillingRateTableVersion> GetBillingRateTableVersions(Guid tableId, MesaUtilities.RateTableModels.RateTableVersionsFilter filter = default(MesaUtilities.RateTableModels.RateTableVersionsFilter));
        MesaUtilities.RateTableModels.BillingRateTableVersion GetBillingRateTableVersion(Guid versionId, bool getMissingTimekeepers = false);
        MesaUtilities.RateTableModels.BillingRateTableVersion GetBillingRateTableCurrentVersion(Guid tableId, bool getMissingTimekeepers = false);
        void DeleteBillingRateTableVersion(Guid versionId);
        bool WillDeleteRateTableVersionImpactRates(Guid versionId);
        MesaUtilities.RateTableModels.BillingRateTableVersion UpdateBillingRateTableVersion(MesaUtilities.RateTableModels.BillingRateTableVersion model);
        List<MesaUtilities.RateTableModels.BillingRateTableEntry> GetBillingRateTableEntriesByVersion(Guid versionId);
        List<MesaUtilities.RateTableModels.BillingRateTableEntry> GetBillingRateTableEntriesForNewVersion(Guid rateTableId);
        /// <summary>
        /// Passes usesDefault back through an out parameter. getDefaultTable defaults to false.
        /// </summary>
        List<MesaUtilities.RateTableModels.BillingRateTableEntry> GetBillingRateTableEntriesByObject(Guid objectId, Guid versionId, out bool usesDefault, bool getDefaultTable = false);
        MesaUtilities.RateTableModels.BillingRateTableFormModel GetBillingRateTableFormModel(Guid objectId);
        MesaUtilities.RateTableModels.BillingRateTableEntry GetBillingRateTableEntry(Guid entryId);
        void DeleteBillingRateTableEntry(Guid entryId);
        void DeleteMatterRateTableExceptions(Guid? clientId = null);
        MesaUtilities.RateTableModels.BillingRateTableEntry UpdateBillingRateTableEntry(MesaUtilities.RateTableModels.BillingRateTableEntry model);
        MesaUtilities.RateTableModels.RateTableExceptionsModel UpdateRateTableExceptions(MesaUtilities.RateTableModels.RateTableExceptionsModel model);
        /// <summary>
        /// overrideManual defaults to false. The scope ids and timeEntryIds all default to null, so
        /// only option is required.
        /// </summary>
        void UpdateTimeEntryRates(MesaUtilities.RateTableModels.RateTableChangeOption option, bool overrideManual = false, Guid? objectId = null, Guid? userId = null, Guid? groupId = null, Guid? rateTableId = null, List<Guid> timeEntryIds = null);
        /// <summary>
        /// Takes two models, one for the default-table change and one for the time-entry rate
        /// update, in a single call.
        /// </summary>
        void ChangeDefaultRateTableAndUpdateTimeEntryRates(MesaUtilities.RateTableModels.ChangeDefaultRateTableModel defaultRateTableModel, MesaUtilities.RateTableModels.UpdateTimeEntryRatesModel timeEntryRatesModel);
        #endregion

        bool StopTimeExpenseTimers();
        /// <summary>
        /// Returns a string rather than a bool.
        /// </summary>
        string StartTimer(Guid timeExpenseId);
        /// <summary>
        /// searchFields is an array of field ids, and searchValue is a single string applied with
        /// them.
        /// </summary>
        ListFilterResults GetObjectsByFieldValue(int objectType, string[] searchFields, string searchValue);
        CBFieldData[] GetFieldInformationByType(CBKeyValuePairCollection fieldTypes);
        /// <summary>
        /// Returns a DataTable, not typed field objects like GetFieldInfo.
        /// </summary>
        DataTable GetFieldInformation(int objecttype, bool filterOutformulas);

        #region Stored Queries
        StoredQuery GetStoredQueryById(int queryId);
        StoredQuery GetStoredQueryDetailById(int queryId);
        /// <summary>
        /// Runs a stored query by id, while RunStoredQueryByQuery takes an unsaved StoredQuery
        /// instance. Both return a CBChartFindResultsResponse.
        /// </summary>
        CBChartFindResultsResponse RunStoredQueryById(int queryId);
        CBChartFindResultsResponse RunStoredQueryByQuery(StoredQuery storedQuery);
        CBChartFindResultsResponse RunStoredQueryForOutlook(string args, string filter);
        int SaveStoredQuery(StoredQuery storedQuery);
        void DeleteStoredQuery(int queryId);
        void DisposeTestObjects(ObjectIdsByType objectIdsByType);
        /// <summary>
        /// itemTypes is a single string that defaults to "".
        /// </summary>
        SearchField[] GetSearchFields(int objectType, string itemTypes = "");
        DropDownInformation GetSearchDropDownValues(int objectType, int itemType);
        DropDownInformation GetFilteredDropDownValues(Guid searchId, int objectType, int itemType);
        #endregion

        #region Activities and Recurrence
        CBActivityGroup[] GetActivityGroups(bool allObjects);
        /// <summary>
        /// Takes a result-set Guid with startIndex and pageSize. moreFields names extra fields, and
        /// customListSettingsObjectType defaults to 0.
        /// </summary>
        CBActivity[] GetActivityPage(Guid resultsId, int startIndex, int pageSize, bool includeGroups, ActivityUserFilter userFilter, List<string> moreFields, int customListSettingsObjectType = 0);
        RecurrenceSettings GetRecurrenceInfo(Guid Id);
        List<OccurrenceModel> GetRecurringDates(DateTime startDate, DateTime endDate);
        /// <summary>
        /// The recurrence exception is passed as a CBActivity.
        /// </summary>
        void InsertUpdateRecurrenceException(CBActivity ActivityExceptionInfo);
        void DeletedRecurrenceException(Guid recurrenceActivityId);
        /// <summary>
        /// occurrenceDate is a string.
        /// </summary>
        void UpdateRecentItemsForActivity(Guid objectId, string occurrenceDate);
        void DeleteBrokenRecurrenceInfo(Guid ObjectId, CBActivity ActivityExceptionInfo);
        void SaveActivityFilter(CalendarFilterInfo filter, string Name);
        ListPickerModel GetActivityFilter_Groups(bool includeInactive);
        void SaveActivityFilter_Groups(ListPickerModel objectGroups);
        #endregion

        #region Result Sets
        /// <summary>
        /// UploadResultSet(list) returns a new Guid. UploadResultSet(resultsId, list) adds to a
        /// given set and returns an int.
        /// </summary>
        Guid UploadResultSet(List<Guid> objectList);
        int UploadResultSet(Guid resultsId, List<Guid> objectList);
        ObjectListResult ObjectListRequest(MesaUtilities.ObjectListRequest request);
        string GetFieldDisplayValue(object val, string fieldId, string format = "");
        string GetFieldDisplayValue(object val, int objectType, int itemType, string format = "");
        /// <summary>
        /// The params array lets callers pass zero or more IndexRange values inline.
        /// </summary>
        FilterResult CopyResultSet(Guid resultsId, params IndexRange[] rangesToCopy);
        Guid[] GetResultSetObjectIds(Guid resultsId);
        /// <summary>
        /// Reports totalRecords and editedRecords through out parameters, and clearResults is
        /// required.
        /// </summary>
        void SetResultSetInactive(Guid resultsId, bool inactive, bool clearResults, out int totalRecords, out int editedRecords);
        void DeleteWithResultSet(Guid resultsId, bool clearResults);
        /// <summary>
        /// The long overload reports counts, a DeletionInfoModel, whether the work went to the
        /// background, and an error message, all through out parameters. isUserAction defaults to
        /// false.
        /// </summary>
        void DeleteWithResultSet(Guid resultsId, bool clearResults, out int totalRecords, out DeletionInfoModel DeletionInfoModel, out bool inBackground, out string errorMessage, bool isUserAction = false);
        BasicObject[] GetObjectsByPhoneNumber(string phoneNumber, int objectType);
        ListFilterResults GetObjectsByFieldsAndValues(int searchedObjectType, CBKeyValuePairCollection searchFieldAndValue, SearchType searchType, int objectType);
        /// <summary>
        /// deleteAfterMerge defaults to true, so a caller who wants to keep the source sets must
        /// pass false.
        /// </summary>
        ListFilterResults GetObjectsByMergingResults(int objectType, List<Guid> resultsToMerge, MergeType mergeType, bool deleteAfterMerge = true);
        BasicObject[] GetLinkedObjects(Guid resultsId, bool includeDependantObjects);
        #endregion

        #region Security
        /// <summary>
        /// includeInactive has no default, so each call must state it.
        /// </summary>
        Role[] GetRoles(RoleType type, bool includeInactive);
        bool VerifyObjectOwnership(Guid objectId, Guid ownerId);
        SecuritySettings GetSecurityForObject(Guid objectId, int objectType);
        void SetSecurity(SecuritySettings settings);
        void CreateCustomSecurityProfile(ProfileList[] list, string Name);
        void SaveCustomSecurityProfile(ProfileList[] list);
        void SaveGroupList(int profileid, List<Guid> groups);
        GroupInfo[] GetGroupList(int profileid);
        bool GetSecurityLevel(int profileid);
        void SaveSecurityGrid(List<ObjectSecurity> security, int profileid);
        ObjectSecurity[] LoadSecurity(Guid userid, int profileid);
        ObjectSecurity[] LoadObjectTypes();
        ProfileList[] ViewSecurityProfileList(int profileid);
        SecurityProfileUser[] ProfileUsers(int profileid);
        /// <summary>
        /// Returns an int, and profileid is passed in as well.
        /// </summary>
        int SetSecurityProfile(int profileid, string Name, bool level, string description);
        /// <summary>
        /// records is an int, while userids is a list of Guids.
        /// </summary>
        void ApplySecurityProfile(List<Guid> userids, int profileid, string name, int records);
        ProfileList GetSecurityProfileList(int profileid);
        DefaultSecurityByObject[] GetDefaultSecurityForUser(Guid userid);
        SecurityProfile[] GetSecurityProfileList();
        void DeleteSecurityProfile(int profileid);
        CBUserSecuritySettings GetCBUserSecuritySettings(Guid userid);
        CBUserSecuritySettings GetProfileSecuritySettings(int profileid);
        UserPermission[] GetProfilePermissions(int profileid);
        void SaveProfilePermissions(List<UserPermission> permissions, CBUserSecuritySettings settings, int profileid);
        /// <summary>
        /// Both passwords are plain strings.
        /// </summary>
        void ChangePassword(string OldPassword, string NewPassword);
        void VerifyTempdb();
        #endregion

        #region Related Tabs and List Settings
        CBKeyValuePair[] GetRelatedTabItemCounts(Guid objectId, int objectType);
        CBEditRelatedItems GetRelatedTabSettings(int objectType);
        void SaveRelatedTabSettings(CBEditRelatedItems settings);
        /// <summary>
        /// defaultType defaults to default(ListDefault). customViewId and gridId default to -1, and
        /// includeDropDowns defaults to false.
        /// </summary>
        CBCustomizeListModel GetCustomListSettings(int objectType, TabularViewType viewType, int customViewId = -1, ListDefault defaultType = default(ListDefault), int gridId = -1, bool includeDropDowns = false);
        void SetCustomListSettings(CBCustomizeListModel listSettings);
        CBCustomizeListSettings GetTabularListSettings(int objectType, TabularViewType viewType);
        void SetTabularListSettings(CBCustomizeListSettings settings);
        DataSet Get_TabularViews(int objectType, TabularViewType viewType);
        /// <summary>
        /// Spelled tablularViewID. Named-argument calls must use that spelling.
        /// </summary>
        DataSet Get_TabularViewDetail(int tablularViewID, int objectType, int viewType, int viewSize);
        DataSet Get_TabularViewColWidthDefaults(string fields, int resolution);
        DataSet Get_AutoCompleteOutlook(int objectType, string searchTerm);
        /// <summary>
        /// Both arguments are ref. The caller must set them first and reads the results from the
        /// same variables afterwards.
        /// </summary>
        void Get_DataView(int objectType, ref DataSet dsDataView, ref bool isDefault);
        #endregion

        /// <summary>
        /// Pages addresses out of a result set, with startIndex and pageSize.
        /// </summary>
        MapAddressModel[] GetAddresses(Guid resultsId, int objectType, int startIndex, int pageSize);

        #region System Formulas
        SystemFormula[] GetSystemFormulas();
        /// <summary>
        /// Returns an int. ResetSystemFormulas also returns an int.
        /// </summary>
        int SetSystemFormula(SystemFormula formula);
        int ResetSystemFormulas();
        string CalculateFormula(int formulaId);
        #endregion

        QuickLink[] GetQuickLinks();

        #region Workflows
        WorkflowMyTask[] GetWorkflowTasks();
        WorkflowActionViewModel[] GetWorkflowActions(Guid objectId, int objectType);
        /// <summary>
        /// The returned type is spelled WF_SubissionResult, as is the result of
        /// Workflow_TakeAction.
        /// </summary>
        WF_SubissionResult Set_Workflow_Kill(Guid objectId);
        WorkflowStatusLogItem[] Get_WorkflowHistory(Guid objectId);
        void Workflow_Start(Guid ObjectId, int WorkflowId);
        WF_SubissionResult Workflow_TakeAction(List<FieldInformation> fields, int actionId, int statusNodeId);
        FieldInformation[] Get_Workflow_ActionFormFields(int actionId, Guid objectId);
        WorkflowDefinition GetWorkflowDetails(int workflowId);
        #endregion

        /// <summary>
        /// isBodyHtml is an optional parameter that comes before params relateTo. A caller who
        /// wants to pass relate-to Guids positionally must also pass isBodyHtml, because a Guid in
        /// that position cannot convert to bool.
        /// </summary>
        void SendEmailMessage(string subject, string body, RecipientCollection recipients, bool isBodyHtml = false, params Guid[] relateTo);
        /// <summary>
        /// This overload takes attachments, and relateTo is a List&lt;Guid&gt; rather than a params
        /// array. isBodyHtml is last and defaults to false.
        /// </summary>
        void SendEmailMessage(string subject, string body, RecipientCollection recipients, AttachmentCollection attachments, List<Guid> relateTo, bool isBodyHtml = false);
        /// <summary>
        /// This overload adds an explicit senderName and senderAddress before the recipients.
        /// </summary>
        void SendEmailMessage(string subject, string body, string senderName, string senderAddress, RecipientCollection recipients, AttachmentCollection attachments, List<Guid> relateTo, bool isBodyHtml = false);

        #region Trust and Payment Settings
        AccountTransaction[] Get_TrustAccountTransactions(int linkedType, Guid linkedId);
        AccountSummaryInfo Get_TrustAccountSummary(Guid SearchId);
        /// <summary>
        /// showPosted is required, and the billing date range is optional.
        /// </summary>
        MatterDashboard GetBillingEntrySummary(Guid BillableId, bool showPosted, DateTime? billingStartDate = null, DateTime? billingEndDate = null);
        decimal Get_RetainerAccountBalance(Guid matterId);
        decimal Get_TrustAccountBalance(Guid matterId);
        decimal Get_TrustAccountBalanceByTrustAccount(int trustAccountId);
        /// <summary>
        /// Both settings objects come back through out parameters, one for the object and one
        /// global. objectId may be null.
        /// </summary>
        void GetGeneralPaymentSettings(Guid? objectId, out GeneralPaymentObjectSettings paymentSettings, out GeneralPaymentObjectSettings globalSettings);
        void SetPaymentProcessorSettings(GeneralPaymentObjectSettings settings, Guid objectId);
        void SetBillGenerationSettings(BillGenerationSettings settings);
        FilterResult FilterTrustTransactions(MesaUtilities.TrustTransactions.TrustTransactionFilter filter);
        bool Get_TransactionIsAppliedDownstream(int trustAccountId, Guid paymentId);
        /// <summary>
        /// amountToChangeTo is a decimal. The result answers a single yes-or-no question for that
        /// transfer.
        /// </summary>
        bool ImpendingNegativeBalanceForTrustAccount(Guid transferId, decimal amountToChangeTo);
        Guid GetPaymentIdByTrustTransactionId(Guid transactionId);
        MesaUtilities.NameGuidType GetClientFromMatterId(Guid matterId);
        #endregion

        ScheduleConflict[] VerifySchedule(ActivityInfo activityInfo);

        #region Billable Events
        /// <summary>
        /// Uses the same request-model-plus-out-totalRows paging shape as the AP and clients center
        /// members.
        /// </summary>
        List<BillableEventModel> GetBillableEventsForDashboard(BillableEventsDashboardFilter filter, DataTableRequestModel requestModel, out int totalRows);
        /// <summary>
        /// save is required, so each caller decides whether the converted entry is stored.
        /// </summary>
        MesaUtilities.InvoiceModels.TimeExpense GetTimeExpenseFromBillableEvent(Guid objectId, bool save);
        void LinkTimeExpenseToBillableEvent(Guid objectId, Guid entryGuid);
        List<MesaUtilities.VendorModels.APCenterAtAGlanceModel> GetBillableEventsAtAGlance(BillableEventsDashboardFilter filter);
        #endregion

        /// <summary>
        /// hasBalance is a nullable bool, and noPrebills defaults to false.
        /// </summary>
        Invoice[] GetInvoicesByMatter(Guid matterId, bool? hasBalance, bool noPrebills = false);
        Matter[] Get_Matters(Guid matterId, bool? isBillable);
        FieldInformation[] GetQuickViewFields(Guid objectId, int objectType, QuickFormType formType, Guid parentId, int parentType);
        /// <summary>
        /// A generic operation call. The int operation selects the work, and the arguments are
        /// fixed typed slots. Four ref parameters serve as outputs, so the caller must initialise
        /// outint, outguid, outdatetime and outvarchar before calling.
        /// </summary>
        DataSet QuickViewOperation(int operation, int argint1, int argint2, Guid argguid1, Guid argguid2, DateTime argdate1, DateTime argdate2, string argvarchar1, string argvarchar2, ref int outint, ref Guid outguid, ref DateTime outdatetime, ref string outvarchar);

        #region Email
        Email GetEmailInformation(Guid emailId);
        List<EmailAddress> GetEmailAddresses(List<Guid> linkedItems, bool primaryOnly);
        /// <summary>
        /// Passes linkInformation and a hasDuplicateResults flag back through out parameters,
        /// besides the string result.
        /// </summary>
        string EmailAddressGetLinkedItems(Guid emailId, List<string> emailList, out List<EmailAddress> linkInformation, out bool hasDuplicateResults);
        /// <summary>
        /// includeInactive defaults to false and emailIds to null. GetAttachables below uses the
        /// same defaults.
        /// </summary>
        LinkedObject[] EmailAddress_GetAllLinkedItems(List<string> emailAddresses, List<int> linkedTypes, bool includeInactive = false, List<Guid> emailIds = null);
        Attachable[] GetAttachables(string[] emailAddresses, int[] linkedTypes, bool includeInactive = false, List<Guid> emailIds = null);
        OutlookCreateResult CreateOutlookMail(OutlookEmail emailObject);
        string LinkToEmail(string emailId, List<string> emailList);
        bool EmailAddressExists(List<string> emailList);
        /// <summary>
        /// CrcId is an int, and CreateDate is a required DateTime.
        /// </summary>
        Guid AddEmailMessage(Email EmailInformation, int CrcId, DateTime CreateDate);
        #endregion

        #region Resumes
        /// <summary>
        /// Three ref parameters carry results back: newCandidateId, existingCandidates and
        /// ParsedResumeIsValid. All three must be initialised by the caller before the call.
        /// </summary>
        void ParseResumeDocument(Guid attachmentId, bool createCandidate, Guid linkedObjectId, ref Guid newCandidateId, ref List<ListItem> existingCandidates, ref bool ParsedResumeIsValid);
        Attachment_SubmissionResult SanitizeResumeDocument(Guid attachmentId, Guid candidateId);
        Attachment_SubmissionResult AddThirdPartyHtmlResumeDocument(LookupCandidateModel info);
        #endregion

        BasicObject[] GetRelatedObjects(List<Guid> objectIds, int[] objectTypes, ActiveObjects activeObject);
        bool CanConflictCheck(int objectType);

        #region Imports and Processes
        /// <summary>
        /// Both inputs are Guids, and the result is a Guid.
        /// </summary>
        Guid RunImport(Guid settingsId, Guid importFileId);
        ImportSettingsInfo[] ImportGetSettingsFiles(UploadFileType typeOfImport);
        /// <summary>
        /// details controls the level of detail. GetProcessStatusRepeat takes only the process id.
        /// </summary>
        ProcessStatus GetProcessStatus(Guid processId, bool details);
        ProcessStatus GetProcessStatusRepeat(Guid processId);
        /// <summary>
        /// currentPercent is an int with no declared range.
        /// </summary>
        void SetProcessStatus(Guid processId, int currentPercent, string message);
        void CancelProcess(Guid processId);
        void ClearProcessStatus(Guid processId);
        void SetProcessException(Guid processId, int percentComplete, string errorMessage);
        #endregion

        /// <summary>
        /// Both searches return a Guid and pass rowCount back through an out parameter.
        /// </summary>
        Guid RunTagSearch(TagSearch query, out int rowCount);
        Guid RunDailyReportSearch(DailyReportSearch query, out int rowCount);
        BasicObject[] GetGridPage(Guid resultsId, int objectType, int startRow, int pageSize, int viewId);
        /// <summary>
        /// Takes a result set plus pageSize and returns an int.
        /// </summary>
        int AddResultSetToLineItem(Guid resultsId, int objectType, Guid ItemId, int itemType, int pageSize);
        string GetWordDocumentText(Guid attachmentId);
        bool AllowedToCreate(int objectType);


        #region Attachment Methods
        void ConvertAttachmentDocToDocx(Guid attachmentId);
        CBFileInfo ConvertAttachmentToPdf(Guid attachmentId);
        string GetTemporaryAttachmentPath(string attachmentId);
        void DeleteTemporaryAttachment(Guid attachmentId);
        /// <summary>
        /// parentObjectId defaults to null, and parentItemId is a long that defaults to -1.
        /// </summary>
        void FinalizeAttachmentUpload(Guid attachmentId, Guid? parentObjectId = null, Int64 parentItemId = -1);
        #endregion

        #region File System
        /// <summary>
        /// start defaults to 1 and take to -1 here, while GetJournalEntries defaults start to 0.
        /// Check the implementation before sharing paging code between them.
        /// </summary>
        List<FileSystemNodeCollection> GetNodeCollection(string path, int start = 1, int take = -1);
        List<FileSystemNodeCollection> GetMappedNodeCollection(int objectType);
        void RenameItem(long itemId, string newName);
        FileSystemNodeCollection AddNewFolder(string collectionPath, string folderName);
        /// <summary>
        /// itemId is a nullable long that defaults to null.
        /// </summary>
        FileSystemNodeCollection GetItem(string path, long? itemId = null);
        int[] PopulateTypeFolder(int objectType, int queryId);
        WordAddinSession GetWordSessionInfo(Guid sessionId);
        CBKeyValuePair CheckForPortalFolder(Guid objectId);
        void SetPortalFileRevisionNumber(Guid objectId);
        /// <summary>
        /// Both arguments are nullable. itemId is a long, as in GetItem.
        /// </summary>
        string GetVirtualPath(Guid? objectId, long? itemId = null);
        #endregion

        #region Entity Framework

        /// <summary>
        /// Takes a new object's type and id along with the id of the object it relates to.
        /// </summary>
        void EntityCreatePlaceholder(int newObjectType, Guid newObjectID, Guid relatedToID);
        void UpdateEntity(Guid entityId, int entityType, MesaUtilities.CBKeyValuePairCollection fieldValues);
        /// <summary>
        /// T must be a reference type that implements IEntityObject. The caller supplies T
        /// explicitly, since nothing in the argument list lets the compiler infer it.
        /// </summary>
        void DeleteEntityById<T>(int entityId) where T : class, MesaUtilities.EntityFramework.IEntityObject;


        #endregion

        #region Word Merge

        #region MailMerge

        /// <summary>
        /// Both results come back through out arrays, and nothing is returned directly.
        /// </summary>
        void MailMergeGetObjectTypesAndSections(out CBTabBarOption[] objectTypes, out string[] sections);
        MailMergeTemplate[] MailMergeGetWordTemplateList(int objectType, bool hidePublicTemplates);
        /// <summary>
        /// includeBaseTemplate is required.
        /// </summary>
        MailMergeTemplate[] MailMergeGetTemplateRevisions(int templateId, bool includeBaseTemplate);
        MailMergeTemplate MailMergeGetTemplateInfo(int templateId);
        int MailMergeAddUpdateTemplate(MailMergeTemplate template);
        void SetMailMergeTemplateObjectType(int templateId, int objectType);
        void MailMergeDeleteTemplate(int templateId);
        /// <summary>
        /// offset and size are longs, so template data can be read in ranges past int limits.
        /// SetMergeTemplateData writes raw bytes and takes an append flag.
        /// </summary>
        MesaUtilities.MesaFile GetMergeTemplateData(int templateId, long offset, long size);
        void SetMergeTemplateData(int templateId, byte[] bytes, bool append);
        string PlaceCall(string phoneNumber);
        #endregion
        #region DatabasePartition

        void UpdateUsersDatabasePartition(int? DatabasePartitionId);
        void UpdateObjectsDatabasePartition(Guid objectId, int? databasePartitionId);
        MesaUtilities.DatabasePartitionItem[] GetDatabasePartitions();
        /// <summary>
        /// The partition id is a nullable int passed back through an out parameter, along with its
        /// name. GetObjectsDatabasePartition uses the same pair for one object.
        /// </summary>
        void GetUserDatabasePartition(out int? databasePartitionId, out string databasePartitionName);
        void GetObjectsDatabasePartition(Guid objectId, out int? databasePartitionId, out string databasePartitionName);
        #endregion
        int GetCurrentMaxForField(int objectType, int itemType);
        /// <summary>
        /// MergeWordDocument returns a CBFileInfo. MergeAndLinkWordDocument returns a Guid.
        /// </summary>
        CBFileInfo MergeWordDocument(Guid objectId, int templateId);
        Guid MergeAndLinkWordDocument(Guid objectId, int templateId);
        #endregion


        #region E-Mail Merge
        /// <summary>
        /// hidePublicTemplates and section are both required.
        /// </summary>
        MergeTemplateInfo[] EMailMergeGetTemplatesList(int objectType, bool hidePublicTemplates, string section);
        string[] EMailMergeGetTemplateSections(int objectType);
        MergeTemplateInfo GetMailMergeBasic(Guid objectId, int templateId);
        MergeTemplateInfo GetMailMergeTemplate(int templateId);
        #endregion
        #region Activities

        #region Tasks

        ActivityFilterResult FilterTaskList(ActivityFilter filter);
        /// <summary>
        /// activityIds defaults to null.
        /// </summary>
        ActivityAssignment[] GetActivityAssignments(string[] activityIds = null);
        #endregion
        #region TaskFrame

        /// <summary>
        /// Returns a Tuple pairing the ActivityTask with a bool, reached through Item1 and Item2.
        /// activityId is a string, not a Guid.
        /// </summary>
        Tuple<ActivityTask, bool> GetTask(string activityId);
        /// <summary>
        /// lookupField defaults to -1. GetTaskframePage has no lookupField parameter.
        /// </summary>
        ActivityTaskPage GetTaskListPage(Guid resultsId, int startIndex, int pageSize, int lookupField = -1);
        ActivityTaskPage GetTaskframePage(Guid resultsId, int startIndex, int pageSize);

        #region KanbanBoards
        /// <summary>
        /// excludeReadOnly is required.
        /// </summary>
        KanbanBoardModel[] GetKanbanBoards(bool excludeReadOnly);
        KanbanBoardModel LoadKanbanBoard(Guid boardId);
        void SaveKanbanBoard(KanbanBoardModel board);
        void DeleteKanbanBoard(Guid boardId);
        KanbanUserModel[] GetTaskframeUsers(Guid boardId);
        CBKeyValuePair[] GetKanbanTaskLists(Guid boardId);
        void SetKanbanTaskLists(CBKeyValuePair[] lists, Guid boardId);
        void SetKanbanBoardUsers(KanbanUserModel[] users, Guid boardId);
        /// <summary>
        /// toListPosition is an int position within the destination list.
        /// </summary>
        void MoveKanbanTask(Guid activityId, Guid toListId, int toListPosition);
        /// <summary>
        /// resultsId is a string here, while other result-set members take a Guid.
        /// </summary>
        void AddKanbanTasksToList(string resultsId, Guid toListId);
        void SetListForKanbanTasks(List<Guid> activityIds, Guid listId);
        /// <summary>
        /// Renames a list by old and new name rather than by id.
        /// </summary>
        void ChangeKanbanListName(string oldName, string newName);
        #endregion
        #endregion

        #endregion

        #region Matter Metrics

        void SaveMatterMetricSettings(MatterMetricSettings settings);
        void SaveMatterMetricDetailSettings(CBKeyValuePairCollection details);
        MatterMetricSettings GetMatterMetricSettings();
        List<MatterMetricHistoryItem> GetMatterMetricHistory(Guid relatedId);
        FilterResult MatterMetricReportFilter(MatterMetricReportFilter filter);
        /// <summary>
        /// Takes a result-set Guid, start and pageSize, and the same columns and filter that
        /// MatterMetricsReportGetFullReport takes without paging.
        /// </summary>
        MatterMetricReportResponse MatterMetricReportGetPage(Guid resultsId, int start, int pageSize, MatterMetricReportColumn[] columns, MatterMetricReportFilter filter);
        MatterMetricReportResponse MatterMetricsReportGetFullReport(MatterMetricReportFilter filter, MatterMetricReportColumn[] columns);
        MatterMetricSettingsDropDowns GetMatterMetricSettingsDropDowns(int matterSeparatorObjectType);
        CBKeyValuePair[] GetMatterMetricDetailSettings();
        MatterMetricsModel GetMatterMetrics(Guid objectId, int objectType);
        void SaveMatterMetrics(MatterMetricsModel matterMetrics);
        void DeleteMatterMetric(int metricId);

        #endregion // Matter Metrics


        #region User Info
        /// <summary>
        /// Both values come back through out parameters.
        /// </summary>
        void GetUserEmailAndDisplayName(Guid userId, out string displayName, out string userEmail);
        #endregion

        #region More settings
        /// <summary>
        /// The class and new() constraints let an implementation build an empty T with new T(). The
        /// caller names T explicitly.
        /// </summary>
        T GetServerSettings<T>() where T : class, new();
        /// <summary>
        /// objectId comes before the params lookupFields. A caller can pass objectId alone or add
        /// any number of int lookup fields after it.
        /// </summary>
        T GetObjectSettings<T>(Guid? objectId, params int[] lookupFields) where T : class, new();
        /// <summary>
        /// Unlike the getters above, this generic has no constraint on T.
        /// </summary>
        void SaveServerSettings<T>(T settingsToSave);
        CBSettingsGroup[] GetSysAdminSettings();
        #endregion

        #region Calculations
        /// <summary>
        /// deleteResultSet and unpauseOnCompletion both default to false.
        /// </summary>
        void CalculateFormulasForResultSet(Guid resultsId, bool deleteResultSet = false, bool unpauseOnCompletion = false);
        Guid RecalculateAllFormulas();
        Mesa.ReceivedMessageStatus GetFormulaLatestMessages(Guid HandleId);
        /// <summary>
        /// Returns an int. That int has the same type as the pausedCalculationId taken by
        /// UnpauseFormulaCalculationByPausedCalculationId and by one SaveObject overload.
        /// </summary>
        int PauseFormulaCalculation(string comments);
        /// <summary>
        /// referenceId is a nullable Guid. The paired unpause takes a non-nullable Guid
        /// referenceId.
        /// </summary>
        int PauseFormulaCalculation(Guid? referenceId, string comments);
        void UnpauseFormulaCalculationByPausedCalculationId(int pausedCalculationId, bool deleteResultSet = false);
        void UnpauseFormulaCalculationByReferenceId(Guid referenceId, bool deleteResultSet = false);
        #endregion

        #region Utility Methods

        Guid Utils_RebuildAllIndexes();
        void Utils_PostAllInvoices();
        void Utils_UnPostAllInvoices();
        void Utils_UnPostLastBillOnAllMatters();
        /// <summary>
        /// fromDate is nullable.
        /// </summary>
        void Utils_AutoAllocateAccountsPayable(DateTime? fromDate);
        void Utils_AutoAllocatePaymentsAndCredits(DateTime? fromDate);
        void Utils_ConvertImportedPaymentsToUnallocated();
        /// <summary>
        /// bankAccountNameField is an int field id, and the result is a string.
        /// </summary>
        string Utils_CreateTrustAccounts(int bankAccountNameField);
        int Utils_ColorAllUncoloredActivitiesWithUserLookup(int userLookupField);

        #region Rate table import
        /// <summary>
        /// Takes a file Guid and returns a Guid, like the chart-of-accounts import below.
        /// </summary>
        Guid Utils_RunRateTablesImport(int objectType, int importField, Guid importFileGuid);
        Guid Utils_RunChartOfAccountsImport(Guid importFileGuid, DateTime? openingBalanceJournalEntryDate);
        /// <summary>
        /// importType is a bare int with no enum.
        /// </summary>
        string Utils_ValidateCsv(Guid importFileGuid, int importType);
        #endregion
        #endregion

        #region BillingPaymentsAndInvoices

        void SetInvoiceItemsPriceAndPermission(Guid resultsId);

        /// <summary>
        /// Takes the client and billable objects as CBObjectData, a date range, a result-set Guid,
        /// an issue date and a decimal flat fee, all required.
        /// </summary>
        Guid GenerateInvoice(int billableObjectType, CBObjectData clientObject, CBObjectData[] billableObjects, DateTime entryDateStart, DateTime entryDateEnd, Guid resultsId, DateTime issueDate, decimal flatFeeAmount);
        void LinkItemToInvoice(Guid invoiceId, Guid lineItemId);
        #region ARAging and statements

        #region AR Aging Report

        FeeReceiptGroupSection[] GetFeeReceiptReportData(RevenueAndCommissionsReportFilter filter);
        GetPaymentsByCaseSummary[] GetPaymentsByCaseReportData(RevenueAndCommissionsReportFilter filter);
        RevenueAndCommissionsReportLine[] GetRevenueAndCommissionsReport(RevenueAndCommissionsReportFilter filter);
        RevenueAndCommissionsSummaryLine[] GetRevenueAndCommissionsSummary(RevenueAndCommissionsReportFilter filter);
        TimekeeperAnalysisLine[] GetTimekeeperAnalysis(TimekeeperAnalysisFilter filter);
        MonthlyProductivityLine[] GetMonthlyProductivity(MonthlyProductivityFilter filter);
        TimeEntriesReportLine[] GetTimeEntriesReport(TimeEntriesReportFilter filter);
        TimeEntriesApprovalLine[] GetTimeEntriesApproval(TimeEntriesApprovalFilter filter);
        TimeEntriesApprovalLine[] GetPrebillApprovalLineItems(PrebillApprovalLineItemFilter filter);
        TimeEntriesApprovalLine[] GetHeldPrebillApprovalLineItems(PrebillApprovalLineItemFilter filter);
        TimeEntriesApprovalLine[] GetUnapprovedPrebillApprovalLineItems(PrebillApprovalLineItemFilter filter);

        /// <summary>
        /// forceCalculation defaults to false.
        /// </summary>
        decimal GetInterestForInvoice(Guid invoiceId, bool forceCalculation = false);
        /// <summary>
        /// The posted date comes back as a string.
        /// </summary>
        string GetInvoicePostedDate(Guid invoiceId);
        #endregion

        #region My Billing Entries

        MesaUtilities.InvoiceModels.InvoiceModel GetBasicInvoiceModel(Guid invoiceId);
        /// <summary>
        /// Takes three GridColumn arrays plus groupPayments. The vendor bill counterpart takes two
        /// arrays.
        /// </summary>
        MesaUtilities.InvoiceModels.InvoiceModel GetModelDetails(Guid clickedInvoiceId, GridColumn[] testFields, GridColumn[] testFieldIds, GridColumn[] invoiceMoreFieldIds, bool groupPayments);
        MesaUtilities.InvoiceModels.InvoiceModel GetInvoiceModelSettings();
        /// <summary>
        /// allAccounts defaults to true and onlyTrust to false.
        /// </summary>
        List<MesaUtilities.InvoiceModels.InvoiceTrustModel> GetTrustAccountsWithCalculatedBal(Guid billableId, Guid invoiceId, bool allAccounts = true, bool onlyTrust = false);
        MesaUtilities.InvoiceModels.InvoiceModel GetInvoiceLineItems(Guid clickedInvoiceId, DateTime? startDate, DateTime? endDate, Guid? filterUser, Guid? filterMatter, GridColumn[] additionalFields, GridColumn[] moreFieldIds, int start, int take);
        /// <summary>
        /// invoiceId is nullable here, while GetInvoiceLineItems above requires a clickedInvoiceId.
        /// </summary>
        MesaUtilities.InvoiceModels.InvoiceModel GetUnbilledLineItems(Guid? invoiceId, DateTime? startDate, DateTime? endDate, Guid? filterUser, Guid? filterMatter, GridColumn[] additionalFields, GridColumn[] moreFieldIds, int start, int take);


        #endregion
        #region Post Invoice
        Guid GetLatestInvoiceForMatter(Guid matterId);
        bool GetMatterHasPaymentsBeforeClosingDate(Guid billableId);
        #region Split Bill
        /// <summary>
        /// effectiveDate is a string, and usePartners is required.
        /// </summary>
        BillingSplitModel GetBillableSplits(Guid? billableId, bool usePartners, string effectiveDate);
        void SetBillableSplits(BillingSplitModel settings);
        SplitBillSettings GetSplitBillSettings(Guid billableId);
        void SetSplitBillingSettings(SplitBillSettings splitBillSettings);

        /// <summary>
        /// billableId defaults to null, in both GetPostInvoiceModel and GetBillingCodeSettingsModel
        /// below.
        /// </summary>
        PostInvoiceModel GetPostInvoiceModel(Guid? billableId = null);
        void SetPostInvoiceModel(PostInvoiceModel settings);
        #endregion
        #endregion
        #region Billing Code And Friends
        BillingCodeAndFriendsSettingsModel GetBillingCodeSettingsModel(Guid? billableId = null);
        void SetBillingCodeSettingsModel(BillingCodeAndFriendsSettingsModel settings);

        #endregion
        #region Printing
        CBFileInfo GetSharedDocument(Guid objectid);

        #region Client Portal Sharing
        /// <summary>
        /// isResend is required and separates a first send from a resend.
        /// </summary>
        PortalEmailVerification SendClientPortalEmail( string email, Guid matterId, bool isResend);
        PortalEmailVerification ToggleClientPortalUserActive( int portalUserID, string email, bool makeActive);
        ClientPortalShareObjectModel GetClientPortalSharingData(Guid objectId, int objectType);
        bool GetClientPortalSystemEnabled();
        /// <summary>
        /// Returns a string.
        /// </summary>
        string SaveClientPortalSharingData(ClientPortalShareObjectModel model);
        #endregion
        #endregion
        #endregion
        #endregion

        #region Omni App
        TrustReplenishment GetGlobalTrustReplenishment();
        InvoiceTemplate GetInvoiceTemplate(Guid? billableId = null);
        SettingsModel GetSettingsModel();
        BillingSystemSettings GetBillingSystemSettings();
        ClientPortalSettingsView GetClientPortalSettings(Guid? matterId = null);
        /// <summary>
        /// serverLevelSave defaults to true, as in SetAccountingSettingsModel.
        /// </summary>
        void SetClientPortalSettings(ClientPortalSettings settings, bool serverLevelSave = true);
        string CreateSessionToViewPortal(Guid matterId);
        ClientPortalUser[] GetPortalUsersForMatter(Guid matterId);
        FileSystemSettingsModel GetFileSystemSystemSettings();
        /// <summary>
        /// Passes activeUsers back through an out parameter, beside the license settings.
        /// </summary>
        TorlaroLicense GetLicenseSettings(out int activeUsers);
        void UpdateLicenseSettings(int licenseCount, string notes);
        #endregion


        #region  Invoking methods that will be consolidated later
        #region Auto-Increment

        AutoIncrementSettings GetAutoIncrementSettings();
        void SetAutoIncrementSettings(AutoIncrementSettings settings);

        #endregion

        #region BillPayoff
        /// <summary>
        /// issueDate is a string, and balance is a decimal.
        /// </summary>
        MesaUtilities.InvoiceModels.InvoiceModel GeneratePossiblePrebillPayoff(Guid invoiceId, string issueDate, decimal balance);
        #endregion


        #region Payment/Credit
        /// <summary>
        /// Takes an int unallocated-payment id and the decimal amount being distributed.
        /// </summary>
        CBObjectData GetPaymentCreditForDistributedUnallocatedPayment(int billingPaymentUnallocatedId, decimal distributedAmount);
        /// <summary>
        /// isCredit selects a payment or a credit on one new object.
        /// </summary>
        PaymentCredit GetNewPayment(Guid lookupObjectId, bool isCredit);
        /// <summary>
        /// billableObjectField defaults to 0, in both GetPayment and GetCredit.
        /// </summary>
        PaymentCredit GetPayment(Guid? paymentId, int billableObjectField = 0);
        PaymentCredit GetCredit(Guid? creditId, int billableObjectField = 0);
        PaymentTypes GetPaymentTypes(PaymentTypesFilter filter);
        PaymentTypes GetPaymentTypesDistinct(PaymentTypesFilter filter);
        #endregion
        #region ClientsCenter
        /// <summary>
        /// Uses APCenterFilter and VendorViewModel, the same types as GetVendorsForAPCenter, with
        /// totalRows as an out parameter.
        /// </summary>
        List<MesaUtilities.VendorModels.VendorViewModel> GetClientsForClientsCenter(MesaUtilities.VendorModels.APCenterFilter filter, DataTableRequestModel requestModel, out int totalRows);
        List<MesaUtilities.VendorModels.APCenterAtAGlanceModel> GetClientsCenterAtAGlance();

        #endregion
        #region Refund
        Refund GetNewRefund(Guid lookupObjectId);
        /// <summary>
        /// The parameter is plural, billableObjectFields, while GetPayment uses the singular name.
        /// Named-argument calls must match each spelling.
        /// </summary>
        Refund GetRefund(Guid? refundId, int billableObjectFields = 0);
        #endregion
        #region Report
        /// <summary>
        /// IsActive is a nullable bool that defaults to null.
        /// </summary>
        ReportsList GetReportsHomeView(bool? IsActive = null);
        List<ReportTabPermissions> GetReportsTabAuthorization(Guid UserId, int? ReportId = null);
        List<ReportTabPermissions> GetUsersAndGroupsForTabs();
        Report GetReportById(int reportId);
        int GetReportIdByActionKey(string actionKey);
        ReportInfo GetReportData(int reportId, ReportFilter[] filters);
        /// <summary>
        /// minRow and maxRow bound the page, unlike the start and pageSize pairs elsewhere.
        /// </summary>
        ReportDataTable GetReportDataPage(int reportId, ReportFilter[] reportFilters, Guid resultsId, int minRow, int maxRow);
        ReportFooter GetReportFooter(int reportId, ReportFilter[] filters, Guid resultsId, int rowCount);
        /// <summary>
        /// Reports failure text through ref errMessage and passes the report id through ref
        /// reportId. Both must be initialised before the call.
        /// </summary>
        bool SaveReport(MesaUtilities.Report report, ref string errMessage, ref int reportId);
        bool DeleteReport(int reportId, ref string errMessage);
        /// <summary>
        /// Hands back newReportId by ref, with errMessage also by ref.
        /// </summary>
        bool CopyReport(int reportId, string reportName, ref string errMessage, ref int newReportId);
        bool ReportNameExists(string reportName);
        bool SaveReportTabs(List<ReportTab> tabs, List<ReportSaveTabPermissions> tabPermissions, ref string errMessage);
        int GetResultSetObjectType(System.Guid resultsId);

        BasicObject[] ReportQueryTest();
        #endregion
        #region SystemHealth
        SystemHealthModel GetSystemHealth(SystemHealthQuery query);
        /// <summary>
        /// The dates are strings, and listErrorsFirst is required.
        /// </summary>
        TAccountsHealthModel GetTAccountsHealth(DataTableRequestModel requestModel, string startDate, string endDate, bool listErrorsFirst);
        #endregion
        #region FileExplorer
        bool FileExplorer_UsesWebDav();
        bool FileExplorer_UsesWebDavByObjectType(int objectType);
        /// <summary>
        /// usesWebDav is ref and must be initialised by the caller.
        /// </summary>
        string FileExplorer_FolderPath(int objectType, Guid objectId, ref bool usesWebDav);
        #endregion
        #region Billing Settings
        CBKeyValuePair[] GetBillableObject(bool plural = false);
        CBKeyValuePair[] GetFieldsLabel(int objectType, int[] fieldTypes);
        /// <summary>
        /// BillingSettings here resolves through the file's using alias to
        /// MesaUtilities.BillingSettings, not to any same-named type in the other imported
        /// namespaces.
        /// </summary>
        BillingSettings GetBillingSettings(int settingId);
        PaymentSettings GetPaymentSettings(Guid? billableId = null);
        CBSettingsGroup GetSystemSettingsForNonDefinedGroup(string groupName);
        int GetResultSetCount(Guid resultSetId);
        BillingNames[] GetSettingNames();
        /// <summary>
        /// Returns a List&lt;int&gt;, the same as SaveAccountingFilterReportSettings.
        /// </summary>
        List<int> SaveBillingSettings(BillingSettingsList settings);
        void SaveBillingSettingsDefault(int settingsId);
        void DeleteBillingSetting(int settingId);
        List<BillingSettings> GetAllBillingSettings();
        List<VariableInterestRates> GetAllVariableInterestRates();

        FilterResult FilterBillableObjects(BillingSettings settings);
        /// <summary>
        /// Pages billable objects out of a result set. It takes the same BillingSettings used by
        /// FilterBillableObjects plus startIndex, pageSize and extra columns.
        /// </summary>
        List<BillableObject> GetPageOfBillableObjects(BillingSettings settings, Guid resultsId, int startIndex, int pageSize, List<GridColumn> moreColumns);
        InvoicesSummary GetInvoicesSummary(Guid resultsId, BillingHomePageViewMode viewMode);
        CBChartFindResultsResponse GetBillsResultResponse(StoredQuery storedQuery, ConsolidatedBillFilter filter);

        #endregion


        #region Trust Transactions
        /// <summary>
        /// Both account ids come back through out parameters.
        /// </summary>
        void GetTrustTransactionAccounts(Guid transactionId, out int bankAccountId, out int liabilityAccountId);
        #endregion
        #region PaymentInvoice 
        List<PaymentHistoryByInvoice> GetPaymentHistoryByInvoice(Guid invoiceId);
        PaymentInvoice GetPaymentInvoice(Guid invoiceId);
        #endregion
        #region PaymentVendorBill 
        /// <summary>
        /// recurrencetype and reminderunit are strings here but ints in UpdateTemplateDetails.
        /// nextgenerate is also a string.
        /// </summary>
        bool Memorize(Guid objectid, string objectname, int recurrencenum, string recurrencetype, string nextgenerate, int remindernum, string reminderunit, bool reminderactive, Guid[] reminderlist);
        List<MesaUtilities.VendorModels.PaymentVendorBill> GetPaymentVendorBills(Guid? vendorId = null, Guid? billPaymentId = null);
        #endregion
        #region Dashboard
        TemplatePreloadDetail GetPreloadTemplate(Guid objectid); //starts the process of loading a template
        TemplateDetail GetTemplateDetails(Guid objectid);       // gets the details of an already existing template
        bool UpdateTemplateDetails(Guid objectid, string objectname, int recurrencenum, int recurrencetype, int remindernum, int reminderunit, bool reminderactive, Guid[] reminderlist); //Updates the details of an already existing template
        #endregion

        #region Payment Distribution

        /// <summary>
        /// This gets the distribution based on a billingPaymentId, billingCreditId, or vendorBillPaymentId (and the closest matching distribution), wherever that transaction might be on a bill
        /// </summary>
        /// <param name="distributionId"></param>
        /// <returns>PaymentCreditDistribution</returns>
        PaymentCreditDistribution GetPaymentDistribution(Guid distributionId);

        /// <summary>
        /// This gets all the distributions that tie to a single payment
        /// </summary>
        /// <param name="distributionId"></param>
        /// <returns>List<PaymentCreditDistribution></returns>
        List<PaymentCreditDistribution> GetConnectedPaymentDistributions(Guid distributionId);
        /// <summary>
        /// Returns aggregates per invoice entry for one invoice.
        /// </summary>
        List<InvoiceEntryAggregate> GetInvoiceEntryAggregates(Guid invoiceId);
        /// <summary>
        /// The optional id list is spelled distribtuionids and defaults to null. Named-argument
        /// calls must use that spelling.
        /// </summary>
        List<PaymentDistributionAllocation> AutoAllocate(decimal paymentAmount, decimal creditAmount, Guid invoiceId, List<Guid> distribtuionids = null);

        /// <summary>
        /// Overloads take one distribution or an array of them.
        /// </summary>
        void SavePaymentDistributionAllocations(PaymentCreditDistribution paymentDistribution);
        void SavePaymentDistributionAllocations(PaymentCreditDistribution[] paymentDistributions);

        decimal GetTaxPercentageOfInvoiceTotal(Guid invoiceId);
        /// <summary>
        /// billableFieldIds is a single string that defaults to null.
        /// </summary>
        void EnsurePaymentCreditsInBalance(List<Guid> pcObjectIds, string billableFieldIds = null);
        /// <summary>
        /// Both validators take params arrays, so one distribution can be passed without building
        /// an array.
        /// </summary>
        bool ValidateAutoAllocations(params PaymentCreditDistribution[] distributions);
        bool ValidateVendorBillAutoAllocations(params MesaUtilities.VendorBillPaymentDistribution[] distributions);
        #endregion
        #region
        /// <summary>
        /// Returns a decimal per Guid key for one billable object.
        /// </summary>
        Dictionary<Guid, decimal> GetTotalAllocatedByBillingCodeAndUser(Guid billableId);
        #endregion
        #region admin
        CBKeyValuePair[] displayObjectTypes();
        CBKeyValuePair[] displayObjectNames(int ObjectType, int SubType);
        CBKeyValuePair[] getdropdown();
        string[] GetSystemSettingGroups();
        CBSettingsGroup[] GetCBSettings(string uigroup);
        /// <summary>
        /// Setting keys can be given as a list of MesaSysSettingsKeys or as a string array.
        /// </summary>
        Setting[] GetSystemSettingsWithDetails(List<MesaSysSettingsKeys> settingKeys);
        Setting[] GetSystemSettingsWithDetails(string[] settingKeys);
        void SaveSystemSettings(CBKeyValuePairCollection settingsToSave);
        void SaveVariableInterestRates(List<VariableInterestRates> variableInterestRates);
        void DeleteVariableInterestRate(int id);

        #endregion

        #region FieldValueUpdater
        /// <summary>
        /// The source and destination are int field values. replaceValueAtDestination defaults to
        /// false.
        /// </summary>
        MultiResultMessage CopyFieldValue(int objectType, int sourceFieldValue, int destinationFieldValue, bool replaceValueAtDestination = false);
        /// <summary>
        /// originationFieldsString packs the fields into one string.
        /// </summary>
        MultiResultMessage SetOrigination(string originationFieldsString, bool replaceValueAtOriginator);
        #endregion

        #region Ledger
        /// <summary>
        /// The sort column and direction are strings. The matter version adds onlyOpenItems, which
        /// the client version lacks.
        /// </summary>
        Ledger[] GetMatterLedgerSettings(Guid billableId, string sortColumn, string ascdesc, bool showPreBills, bool onlyOpenItems);
        Ledger[] GetClientLedgerSettings(Guid clientId, string sortColumn, string ascdesc, bool showPreBills);
        #endregion

        #region NavBar
        NavBarSettingsModel[] NavBarSettings();
        #endregion

        #region Models
        CBKeyValuePair[] displayItemTypes(int ObjectType, int BulkType);
        #endregion

        #region No Wait Threads
        /// <summary>
        /// Both NoWait members return a Guid rather than a result.
        /// </summary>
        Guid RepopulateBillingNoWait();
        Guid DeleteDuplicateActivitiesNoWait();
        #endregion

        #region Website
        void SubmitWebForm(WebFormModel model);
        #endregion

        MesaUtilities.NameGuidType GetLookupValue(System.Guid objectId, int itemType);

        /// <summary>
        /// The invoice document is built from a string of HTML plus a base URL. lookupFieldToSet is
        /// an int field id.
        /// </summary>
        Guid GenerateInvoiceDocumentAttachment(Guid invoiceId, string fileName, string htmlString, string baseUrl, int lookupFieldToSet);

        /// <summary>
        /// Returns void and takes a statusId along with a registry key and subkey that name where
        /// results go.
        /// </summary>
        void MergeDocumentAttachmentsNoWait(Guid attachmentResultSet, Guid statusId, string resultRegistryKey, string resultRegistrySubKey);

        Guid CreateDocumentAttachment(Guid attachmentResultSet, string resultRegistryKey);

        List<ActiveUser> GetActiveUsers();

        CBKeyValuePair[] GetActiveTimekeepers();

        /// <summary>
        /// groupId defaults to null.
        /// </summary>
        CBKeyValuePair[] GetGrouplessTimekeepers(Guid? groupId = null);
        CBUser[] GetActiveUsersInGroup(int roleId);

        CBUser[] GetUsersAndGroups();

        CBColor[] GetColors();

        List<String> GetDropDownValuesForField(int objectType, int itemType);

        ARReportPartialData FilterARReportData(ARReportFilter filterData);
        /// <summary>
        /// resultSetId is a string here, not a Guid, and endDate is a string.
        /// </summary>
        ARReportPartialData GetARReportData(string resultSetId, int startIndex, int pageSize, int paymentClientType, string viewMode, string endDate);

        bool IsUserAdmin(Guid userId);
        decimal GetInvoiceTotalExpensesCollected(RevenueAndCommissionsReportFilter filter);

        #region Colors
        void SetActivityPersonalColorByUser(Guid userId, int color);
        void SetUserPersonalColor(Guid userId, int color);
        int GetUserPersonalColor(Guid userId);
        string GetDatabaseName();
        void AddActivityColor(string label, string hexColor, int sortOrder);
        void UpdateActivityColor(int colorId, string label, string HexColor, int sortOrder);
        void SortActivityColors(string[] sortOrderStrings);
        void DeleteColorById(int colorId);
        #endregion

        void Set365TasksPush(Guid userId, bool push);

        #region Statements and Bill Generation
        /// <summary>
        /// Both statement searches return a Guid and pass rowCount back through an out parameter.
        /// The dates are strings.
        /// </summary>
        Guid GetStatementsByDate(string dateStart, string dateEnd, out int rowCount);
        Guid FilterStatements(string dateStart, string dateEnd, string minPaymentDate, int sortColumn, out int rowCount);
        string GetLedesFileLocationPath();
        /// <summary>
        /// Takes two result-set Guids and a BillingSettings, and returns a Guid.
        /// </summary>
        Guid GenerateBillsNoWait(Guid resultsId, Guid invoiceResultsId, BillingSettings settings);
        /// <summary>
        /// Reports outcome through ref success and ref errMessage, which must be initialised before
        /// the call.
        /// </summary>
        Guid GenerateConsolidatedBill(Guid resultsId, List<InvoicesToConsolidate> bills, string issueDate, bool isPosted, string status, ref bool success, ref string errMessage);
        Guid EmailInvoicesInBulk(Guid resultsId, int templateId, int clientFieldForBillableObject, string emailFromAddress, string emailFromName);
        #endregion

        #region Time Expense
        CBKeyValuePair[] GetTimeExpenseEntryRateSources(string[] entries);
        /// <summary>
        /// objectId and entryDate are optional, while userId and productId are required.
        /// </summary>
        MesaUtilities.InvoiceModels.TimeExpenseAdditionalInfo GetTimeExpenseAddlInfo(Guid userId, Guid productId, Guid objectId = default(Guid), string entryDate = "");
        /// <summary>
        /// Both lists come back through out parameters.
        /// </summary>
        void GetAllTimekeepersAndGroups(out List<UserOrGroupWithRate> timekeepers, out List<UserOrGroupWithRate> groups);
        List<string> ValidateTimeExpenseForm(MesaUtilities.InvoiceModels.TimeExpense timeExpenseEntry);
        int GetNumDaysFirstConnect(int plaidId);
        void UpdatePlaidAccount(int plaidId);
        /// <summary>
        /// plaidTransactionId defaults to "".
        /// </summary>
        MesaUtilities.InvoiceModels.TimeExpense GetTimeExpenseModel(Guid timeExpenseId, Guid linkedObjectId, string plaidTransactionId = "");
        /// <summary>
        /// isClassTime and hasTimekeeperChanged both default to true. A call that omits them passes
        /// true for each.
        /// </summary>
        CBObjectData SaveTimeExpense(Guid entryId, CBKeyValuePairCollection fieldChanges, Guid linkedObjectId, bool startTimer, MesaUtilities.InvoiceModels.BillingRateTypes rateType, Guid sourceRateTableId, string plaidTransactionId, bool isClassTime = true, bool hasTimekeeperChanged = true);
        void UpdateLinkedObject(Guid objectId, Guid linkedObjectId, int objectTypeId);
        #endregion

        string SetInvoiceAutoNumber(Guid invoiceId);

        #region Unallocated Payments
        /// <summary>
        /// recalcPayments defaults to true.
        /// </summary>
        void SavePaymentsUnallocated(List<PaymentUnallocated> unallocateds, bool recalcPayments = true);
        /// <summary>
        /// paymentId is nullable but has no default. clientId and matterId are optional.
        /// </summary>
        PaymentUnallocated[] GetPaymentsUnallocated(Guid? paymentId, Guid? clientId = null, Guid? matterId = null);
        void DeletePaymentUnallocated(int unallocatedId);
        #endregion

        /// <summary>
        /// includePrebills defaults to true.
        /// </summary>
        TransactionTabViewModel GetClientOrVendorTransactions(Guid objectId, int start, int take, bool includePrebills = true);
        UserPermission[] GetUserPermissions(Guid userId);
        /// <summary>
        /// parentId defaults to -1 and allChildren to false.
        /// </summary>
        CBKeyValuePair[] GetSubTypesForObjectType(int objectType, int parentId = -1, bool allChildren = false);
        void SaveUserPermissions(List<UserPermission> permissions, Guid userId);
        decimal GetBillableArBalance(Guid billableId);
        /// <summary>
        /// T must be a reference type that implements IEntityObject, and the caller names T
        /// explicitly. The params include strings list related members to load.
        /// </summary>
        T GetEntityById<T>(int entityId, params string[] include) where T : class, MesaUtilities.EntityFramework.IEntityObject;
        T SaveEntity<T>(T entityToSave) where T : class, MesaUtilities.EntityFramework.IEntityObject;
        /// <summary>
        /// checkForExisting defaults to false.
        /// </summary>
        T[] AddMultipleEntities<T>(T[] entitiesToAdd, bool checkForExisting = false) where T : class, MesaUtilities.EntityFramework.IEntityObject;
        void StopAutoNamingForMatter();
        /// <summary>
        /// htmlBrowserWidth defaults to 800.
        /// </summary>
        CBFileInfo GenerateStatementPdf(string fileName, string htmlString, string baseUrl, int htmlBrowserWidth = 800);

        #region ConsolidatedBill - Add / Dashboard
        /// <summary>
        /// consolidatedBillIds is one string, not a Guid collection.
        /// </summary>
        List<Invoice> Get_GetInvoicesByConsolidatedBill(string consolidatedBillIds);
        List<Invoice> GetInvoicesToBeAdded(Guid consolidatedBillId);
        MesaUtilities.ConsolidatedBillModels.ConsolidatedBillModel GetConsolidatedBillData(Guid consolidatedBillId);
        ClientsVendorsModel[] GetClientsAndVendors(string searchText);
        /// <summary>
        /// deleteInvoices defaults to false.
        /// </summary>
        void UpdateDeleteConsolidatedBillData(Guid consolidatedBillId, Guid[] invoiceIds, bool deleteInvoices=false);

        #endregion

        #region BillHistoryEntries
        /// <summary>
        /// start and take are ref. The caller must initialise them and may find them changed after
        /// the call.
        /// </summary>
        List<MesaUtilities.InvoiceModels.LineItemModel> Get_GetHistoryBillEntries(MesaUtilities.InvoiceModels.BillHistoryEntryFilter billHistoryFilter, GridColumn[] additionalFields, GridColumn[] moreFieldIds, ref int start, ref int take);
        #endregion

        #region AccountNumber

        SegmentValues[] GetAllSegmentValues();
        SegmentInformation GetSegmentInformation(int segmentid);
        List<SegmentInformation> GetAllSegments();
        SegmentInformation[] GetSegmentedNumberOrder();
        SegmentInformation[] GetSegmentLabels();
        AccountNumberSegmentModel GetAccountNumberSegmentModel();
        /// <summary>
        /// Takes a separator and an int[] of positions, and returns an int[].
        /// </summary>
        int[] SaveSegmentInformation(SegmentInformation info, string separator, int[] position);
        void DeleteSegment(int segmentid);
        void DeleteSegmentValue(int valueid);

        #endregion
        /// <summary>
        /// Passes trialOver back through an out parameter, beside the string alert.
        /// </summary>
        string GetTrialRemainingDaysAlert(MesaSysSettingsKeys trialStartedKey, out bool trialOver);
        #region Login

        /// <summary>
        /// inactive defaults to false.
        /// </summary>
        Guid CreateNewUser(string userName, string displayName, bool inactive = false);

        #endregion

        #region EBilling 
        /// <summary>
        /// includeDetails defaults to true in all four getters.
        /// </summary>
        EbillSystemSettings GetEBillingSettings(bool includeDetails = true);
        EBillSetting GetEBillingSetting(int templateId, bool includeDetails = true);

        BillTemplateSystemSettings GetBillingTemplatesSettings(bool includeDetails = true);
        BillTemplateSetting GetBillingTemplateSetting(int templateId, bool includeDetails = true);
        #endregion

        #region PermissionCheck
        void ThrowIfNotPermitted(string permissionKey, string permissionSubKey, string actionTaken = "");

        /// <summary>
        /// objectId comes before params lookupFields, as in GetObjectSettings, and defaults to
        /// null.
        /// </summary>
        CBKeyValuePairCollection GetMultipleSettings(List<string> settingsKeys, Guid? objectId = null, params int[] lookupFields);
        #endregion
        #region Set Trigger Info

        /// <summary>
        /// The trigger data arrives as a TriggerInfoForMatter. The delete below takes an int
        /// TriggerID.
        /// </summary>
        void Set_InsertUpdateTriggerInfo(Guid billableId, TriggerInfoForMatter triggerInfoToSave);
        void DeleteTriggerForMatter(int TriggerID);
        /// <summary>
        /// billableId is nullable, and triggerId is a string that defaults to null.
        /// </summary>
        List<TriggerInfoForMatter> Get_GetTriggersForMatter(Guid? billableId, string triggerId = null);
        #endregion
        #region DeadLine and Appointment Tagging
        List<ExistingAppointments> GetExistingAppointments(int ID);
        /// <summary>
        /// startDate is a string.
        /// </summary>
        void ScheduleUsersOnExistingDeadlines(Guid parentId, List<Guid> objectIds, string startDate);
        void SetObjectTaggingSetting(Guid parentId, List<Guid> objectIds, ObjectTaggingTypes type);
        List<Guid> GetObjectTaggingSetting(Guid parentId, ObjectTaggingTypes tagType);
        string GetDeadlineCodeDescription(int deadlineCode);
        #endregion

        #region Queues
        /// <summary>
        /// The payload is one string, named data.
        /// </summary>
        void QueueProcess(ProcessType processType, string data);
        #endregion

        #region Import Settings
        Guid Set_AddAllSchemaNoWait(string schemaId);
        /// <summary>
        /// id defaults to -1. The other overload takes an ImportObjectModel in place of separate
        /// fields.
        /// </summary>
        int Set_AddObject(string singularName, string pluralName, int showMode, int hideMode, string iconKey, bool trackDeletion, int id = -1);
        int Set_AddObject(MesaUtilities.PracticePacksModels.ImportObjectModel obj);
        /// <summary>
        /// itemType defaults to 0. The other overload takes an ImportFieldModel.
        /// </summary>
        void Set_AddField(int objectType, string label, int lookupType, int lookupOptions, ItemCtrlType bulkType, string ctsDataType, int validations, bool required, bool trackChanges, int itemType = 0);
        void Set_AddField(MesaUtilities.PracticePacksModels.ImportFieldModel field);
        #endregion

        #region Security Chat

        MessageUserModel[] GetMessageUserList();

        MessageModel[] GetMessageList(Guid chatId);

        string GetMessageOption();

        Guid GetMessageUser(string message_id);

        /// <summary>
        /// message_id is a string here. DeleteMessage below takes it as an object.
        /// </summary>
        void SaveMessage(MessageModel message, Guid chat_id, string id);

        void UpdateMessage(MessageModel message, Guid chat_id, string id);

        /// <summary>
        /// The id is an untyped object, while GetMessageUser, GetMessageInfo and CheckMessageSaved
        /// take message_id as a string.
        /// </summary>
        void DeleteMessage(object message_id);

        MessageModel GetMessageInfo(string message_id);

        Guid[] GetSubscriberList(Guid chat_id);

        bool CheckSubscription(Guid user_id, Guid chat_id);

        bool CheckMessageSaved(string message_id, Guid chat_id);

        void ChatSubscribe(Guid user_id, Guid chat_id);

        void ChatUnsubscribe(Guid user_id, Guid chat_id);

        #endregion

        #region Notifications

        /// <summary>
        /// GetNotificationList and GetUnreadNotificationList share the same userId parameter. The
        /// system versions below follow the same pattern.
        /// </summary>
        Notification[] GetNotificationList(Guid userId);
        Notification[] GetUnreadNotificationList(Guid userId);

        Notification[] GetSystemNotificationList(Guid userId);

        Notification[] GetUnreadSystemNotificationList(Guid userId);

        Notification GetNotificationInfo(Guid id);

        /// <summary>
        /// The three notification creators share one signature. The date is a string, and type is
        /// an int.
        /// </summary>
        void UserMentionedNotif(Guid user_id, Guid chat_id, int type, string message, string date, Guid sender_id);

        void NewMessageNotif(Guid user_id, Guid chat_id, int type, string message, string date, Guid sender_id);

        void NewSecureChatNotif(Guid user_id, Guid chat_id, int type, string message, string date, Guid sender_id);

        void NotifRead(Guid id);

        void NotifMarkUnread(Guid id);

        void MarkAllNotifsRead(Guid user_id);

        /// <summary>
        /// Selects what to remove by type, chat and user together.
        /// </summary>
        void RemoveNotification(int type, Guid chat_id, Guid user_id);

        int NumOfNewNotifs(Guid user_id);

        void ReminderNotif(Guid user_id, Guid activity_id, int type, string message, Guid sender_id);

        /// <summary>
        /// Returns the Guids of the notifications it removes.
        /// </summary>
        Guid[] RemoveReminderNotifs(Guid activity_id, int type);

        Notification[] GetUpcomingReminders();

        Notification[] GetReminderData(Guid userId);
        void DismissReminder(Guid reminder_id);

        /// <summary>
        /// snooze_time is a double with no declared unit.
        /// </summary>
        void SnoozeReminder(Guid reminder_id, double snooze_time);

        Notification GetReminderObjectId(Guid reminder_id);

        /// <summary>
        /// Takes an array of Guids named totalRecords and the current user's Guid.
        /// </summary>
        void MultiSubscribe(Guid[] totalRecords, Guid currentUser);

        void MultiUnsubscribe(Guid[] totalRecords, Guid currentUser);

        bool CheckReminderActive(Guid reminder_id);

        bool CheckGenerateReminderActive(Guid reminder_id);

        Guid GetUserIdFromContactId(Guid contact_id);

        bool CheckContactIsUser(Guid contact_id);

        void ResetReminders(Guid activity_id);

        void ResetGenerateReminders(Guid objectid);

        bool CheckForUnreadSystemMessages(Guid userId);
        #endregion

        #region Notification Bar

        void UploadChatAvatar(Guid userId, string fileName);

        string DeleteChatAvatar(Guid userId);

        string GetChatAvatar(Guid userId);

        NotificationSettings GetNotificationSettings(Guid userId);

        void SetNotifSound(Guid userId, bool notifsound);

        /// <summary>
        /// closeTime is a nullable decimal.
        /// </summary>
        void SetCloseNotificationTime(Guid userId, decimal? closeTime);

        string GetUserNameFromId(Guid User_id);

        #endregion

        #region Approval Inbox 

        /// <summary>
        /// The batch form below takes the same status and approved text for an array of entries.
        /// </summary>
        void UpdateApprovedStatus(int approvedStatus, Guid billingEntryId, string approvedString);

        void UpdateMultipleApprovedStatus(int approvedStatus, Guid[] billingEntryIds, string approvedString);

        void UpdateBillingEntryDescription(Guid billingEntryid, string currentDescr);

        void UpdateBillingEntryActual(Guid billingEntryid, decimal currentHours, decimal totalPrice);

        /// <summary>
        /// isnonbillable is required here and in UpdateBillingEntryRate.
        /// </summary>
        void UpdateBillingEntryBillable(Guid billingEntryid, decimal currentHours, decimal totalPrice, bool isnonbillable);

        void UpdateBillingEntryRate(Guid billingEntryid, decimal currentPrice, decimal totalPrice, bool isnonbillable);

        void SetBillingEntryInactive(Guid entry);

        /// <summary>
        /// The date range is passed as strings.
        /// </summary>
        bool CheckForUnapprovedTime(Guid matter, string startDate, string endDate);

        #endregion

        #region Fee Arrangements

        /// <summary>
        /// Gets the fee arrangements for a matter, optionally limited by arrangement ID.
        /// </summary>
        /// <param name="matterId"></param>
        /// <param name="feeArrangementId"></param>
        /// <returns></returns>
        List<FeeArrangement> GetFeeArrangements(Guid matterId, int feeArrangementId = 0, int[] feeArrangementIdList = null);

        /// <summary>
        /// Gets the active fee arrangement for a matter
        /// </summary>
        /// <param name="matterId"></param>
        FeeArrangement GetActiveFeeArrangement(Guid matterId);
        #endregion
        /// <summary>
        /// Reports problems through ref errorMsg, which must be initialised before the call.
        /// skipValidation defaults to false.
        /// </summary>
        int SaveFeeArrangementDetails(FeeArrangement feeArrangement, ref string errorMsg, bool skipValidation = false);
        /// <summary>
        /// Returns a string rather than void or bool.
        /// </summary>
        string DeleteFeeArrangement(int arrangementId);


        #region Fee Arrangements / Billing Events
        /// <summary>
        /// dateRange is typed BillingSettings, the aliased MesaUtilities type, not a pair of dates.
        /// </summary>
        Guid CheckMatterTimeApproved(Guid result, bool onlyApproved, BillingSettings dateRange);

        Guid CheckPrebillTimeApproved(Guid result, bool onlyApproved, bool PreBillApproval);

        int GetTimeEntryResponsibleType();

        string GetResponsibleTypeName(int type);

        Guid GetBillingEntryMatterId(Guid billingEntryId);

        /// <summary>
        /// Returns an int.
        /// </summary>
        int ResetBillingEntryInvoiceId(Guid billingEntryId, Guid invoiceId);

        string GetBillingEntryMatterName(Guid matterId);

        /// <summary>
        /// The dates are strings, and arrangementId is an int.
        /// </summary>
        void RunFlatFeeAllocations(string startDate, string endDate, int arrangementId);

        void RemoveAllocationsAndActivate(FeeArrangement feeArrangement);

        bool CheckPrebillForUnapprovedTime(Guid invoiceId);

        bool CheckForUnapprovedEntries(Guid[] entryIds);

        void SetEntryPosition(Guid[] entryIds);

        int CheckFeeArrangement(Guid? invoiceId);

        void ResetInvoicePosition(Guid[] entryIds);
        void UpdateBillingEntryCredit(Guid entryId, decimal hours);
        void ApprovePostedEntries(Guid[] entryIds, string approvedString);
        #endregion

        #region Prebill Approval
        bool CheckForPrebillSnapshot(Guid invoiceId);
        void SavePrebillModel(Guid invoiceId, string prebillModel);
        /// <summary>
        /// version is an int. UpdatePrebillModel also takes a version along with the user name and
        /// id.
        /// </summary>
        string GetPrebillModel(Guid invoiceId, int version);
        PrebillSnapshotHistory GetPrebillSnapshotHistory(Guid invoiceId);
        void UpdatePrebillModel(Guid invoiceId, string prebillModel, int version, string userName, Guid userId);
        /// <summary>
        /// outsideApproval is required.
        /// </summary>
        PrebillApprovalInvoiceInfo GetPrebillApprovalInvoiceInfo(Guid userId, bool outsideApproval, Guid invoiceId);
        /// <summary>
        /// Returns a string array.
        /// </summary>
        string[] GetMatterIdandName(Guid invoiceId);
        bool UpdateHasApprovalAction(int nodeId, int actionId, bool approvalaction);
        string GetCurrentUserColor(Guid userId);
        bool CheckHasApprovalAction(int nodeId);
        string GetObjectTypeName(int objectType);
        bool CheckIfEntryIsOnPosted(Guid billingEntryId);
        bool CheckIfEntryFlatRate(Guid billingEntryId);
        /// <summary>
        /// currentDate is a string.
        /// </summary>
        void PrebillFinalApproval(Guid invoiceId, string currentDate);
        bool CheckForOutsideApprovals(Guid invoiceId, Guid currentUserId);

        #endregion

        #region Secure Chat

        SecureChatDefinition[] GetSecureChatList(Guid userId, Guid objectId, bool canView);

        /// <summary>
        /// Looks up by two phone-number strings.
        /// </summary>
        SecureChatMessages FindSecureChatIdSenderId(string phoneNumber, string plivoNumber);

        void StoreSMSInSecureChatMessages(SecureChatMessages smsInfo);

        SecureChatMember[] FindOtherSecureChatMembers(Guid chatGuid, Guid senderGuid);

        void CreateSecureChatSMSNotification(Guid userId, Guid chatGuid, string textMessage, Guid senderId);

        SecureChatThreadInformation GetSecureThreadMessagesAndMembers(Guid chatGuid, Guid userId);

        bool GetSecureChatMuted(Guid userId, Guid chatGuid);

        void SetSecureChatMuted(Guid userId, Guid chatGuid, bool chatMuted);

        void SetSaveSecureChatWebMessage(Guid chatGuid, string text, string localDate, string utcDate, string url);

        /// <summary>
        /// Takes the current object and linked object with their int types, and a phone number.
        /// Returns a Guid.
        /// </summary>
        Guid SetCreateSecureChatThread(Guid currentUser, Guid currentObject, int objectType, Guid linkedObject, int linkedObjectType, string phoneNumber);
        #endregion

        #region User/System Settings 
        /// <summary>
        /// settingreturn and lastUpdate are ref. The caller must initialise both and reads the
        /// results from them afterwards.
        /// </summary>
        string GetUserSettings(int settingsType, ref string settingreturn, ref DateTime lastUpdate);
        #endregion

        #region BusinessDataServices
        SchemaObject GetSchemaObject(int objectType);

        DataSet MesaObjectGetCompleteObject(Guid mesaObjId);
        DataSet MesaObjectGetRelatedObjectByRelationships(string objectIds, string relationshipTypes);
        /// <summary>
        /// searchObjectTypes and find are strings. wildCardInfo and sysItemTypeSet are ints with no
        /// enum.
        /// </summary>
        DataSet GetObjectFindItems(String searchObjectTypes, int itemType, int maxCount, int wildCardInfo, String find, int sysItemTypeSet, Boolean findInactive);
        DataSet GetObjectFindBulk(int mesaObjType, int itemType, string find, bool findInactive);
        
        /// <summary>
        /// Both the file descriptor and the buffer are ref, so the implementation may replace
        /// either one. The int result can be compared with bytesToRead.
        /// </summary>
        int FileRead(ref MesaUtilities.MesaFile downloadFile, ref byte[] buffer, int bytesToRead);
        /// <summary>
        /// allowRights is a bare int with no enum.
        /// </summary>
        bool IsAuthorized(System.Guid objectId, int objectType, int allowRights);
        MesaUtilities.NameGuidType GetNameGuidType(System.Guid objectid);
        long GetEmailSizeLimit();
        /// <summary>
        /// nextByteToRead is a long offset.
        /// </summary>
        MesaFile EmailAttachmentDownload(EmailAttachmentInfo attachmentToDownload, long nextByteToRead);
        /// <summary>
        /// Gets the schema item for objectType and itemType - null if not found
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="itemType"></param>
        SchemaItem ItemGet(int objectType, int itemType);

        /// <summary>
        /// Looks up by string field id. ItemGet looks up by objectType and itemType.
        /// </summary>
        SchemaItem ItemGetFromFieldId(string fieldId);

        int ItemTypeByCtrlName(string ctrlName, int objectType);

        bool IsValidSubType(int objectType, int subType);

        string SubTypeNameGet(int objectType, int subType);

        /// <summary>
        /// parentType and parentField are optional nullable ints.
        /// </summary>
        string BuildFieldId(int objectType, int subType, int? parentType = null, int? parentField = null);
        string ItemLabelGet(int objectType, int itemType);

        int ItemCtrlTypeGet(int objectType, int itemType);

        /// <summary>
        /// All three parts of the field id come back through out parameters.
        /// </summary>
        void ParseFieldId(string fieldId, out int objectType, out int itemType, out int parentItemType);

        /// <summary>
        /// Both the table and column names come back through out parameters.
        /// </summary>
        void ItemGetTableInformation(int objectType, int itemType, out string tableName, out string columnName);

        /// <summary>
        /// Follows the try pattern: a bool result plus three out values. The out values are
        /// assigned even when the result is false, because C# requires it.
        /// </summary>
        bool ParseReportingField(string reportField, out int fieldObjectType, out int fieldType, out string chain);

        bool IsDateWithTime(int objectType, int itemType);
        FieldType FieldTypeGet(int objectType, int itemType);
        List<SchemaItem> GetLookupFields(int objectType, int lookupType);
        List<SchemaItem> GetObjectFormItems(int objectType);

        /// <summary>
        /// Looks up by the same objectType and itemType pair as ItemGet.
        /// </summary>
        CBDateFormat GetDefaultDateFormat(int objectType, int itemType);


        PluginInfo GetPluginInfoById(int objectType);

        List<FormulaModel> ReadFormulas(int objectType, int itemType);

        #endregion

        System.Data.DataTable Get_GetAppRegistry();

        /// <summary>
        /// type is a bare int, and nameSearchString filters by name.
        /// </summary>
        System.Data.DataSet UsersGetRoles(int type, System.String nameSearchString, bool findInactive, bool getFullRoleDetails);

        /// <summary>
        /// allFields is required.
        /// </summary>
        System.Data.DataSet GetDefaultValues(Guid userId, Int32 objectType, Boolean allFields);

        List<Int32> ItemsGetByCtsType(int objectType);

        /// <summary>
        /// itemValue is an untyped object that must match the field's stored type.
        /// </summary>
        System.Guid MesaObjectGetObjectByItemValue(System.Int32 mesaObjectType,
            System.Int32 itemType,
            System.Object itemValue);

        /// <summary>
        /// isBulkType is required.
        /// </summary>
        bool Get_ItemExists(
              int objectType,
              int itemType,
              System.Guid objectId,
              bool isBulkType);

        SchemaItemDropDownValues GetAllDropDownValues(int objectType);

        /// <summary>
        /// Passes canEdit back through an out parameter, beside the DataSet.
        /// </summary>
        System.Data.DataSet GetObjectData(
            System.Guid objectId,
            out bool canEdit);

        /// <summary>
        /// lookupId and rowCount are ref. bAsc and bGetLastRow are required bools.
        /// </summary>
        System.Data.DataSet LookupGetObjectsOutlook(ref System.Guid lookupId, System.Int32 objectType, System.Int32 startRow,
            System.Int32 pageSize, System.String search, System.Boolean bAsc, System.Boolean bGetLastRow, ref System.Int32 rowCount);
        #region StoredProcedures

        /// <summary>
        /// Given a single pair of object Ids, will relate the first to the second
        /// </summary>
        /// <param name="parentObject"></param>
        /// <param name="relationString"></param>
        void MesaObjectSetMultipleRelationships(System.Guid parentObject, string relationString);

        /// <summary>
        /// Takes a single maxDate bound.
        /// </summary>
        void AuditLogClearLog(DateTime maxDate);
        /// <summary>
        /// objectIds is one string, and value is an untyped object.
        /// </summary>
        void SetFieldValues(string objectIds, Int32 objectType, Int32 parentFieldType, Int32 itemType, object value);

        void MesaObjectSetSubType(System.Guid mesaObjId, System.Int32 subType);
        /// <summary>
        /// relate is required and decides between relating and unrelating in one call.
        /// </summary>
        void MesaObjectRelate(System.Guid mesaObjId1, System.Guid mesaObjId2, bool relate);
        void UsersCreateContacts();

        void ObjectSetAs(System.Int32 objectType, System.Int32 itemType, System.Guid parentObjectID, System.Guid objectID);
        #endregion StoredProcedures

        /// <summary>
        /// src, dst and text are strings, and clientSite is a string.
        /// </summary>
        void CBDSPlivoSendMessage(string src, string dst, string text, string clientSite);

        /// <summary>
        /// totalAmount is a string, not a decimal.
        /// </summary>
        void CBDSPlivoReceiveMessage(string src, string dst, string text, string totalAmount, string messageUid);

        void CBDSPlivoSendStatusUpdate(string messageUUID, string totalAmount);

        SecureChatUsersandLinkedContacts GetUsersAndLinkedContacts(Guid chatGuid, Guid currentObject);

        SecureChatPhoneNumberSelect[] GetPhoneNumbersByObject(Guid objectId);

        /// <summary>
        /// memberType is an int, and phoneNumber is a string.
        /// </summary>
        void AddMemberToSecureChat(Guid chatGuid, Guid memberId, int memberType, string phoneNumber);

        SecureChatLinkedObjects GetSecureChatLinkedItems(Guid objectId, int objectType);

        bool DeleteSecureChatThread(Guid chatGuid);

        bool UnlinkSecureChatThread(Guid chatGuid);

        SecureChatMemberInformation[] GetSecureChatMemberList(Guid chatGuid);

        /// <summary>
        /// Returns a bool, while SecureChatRemoveMember and SecureChatUpdatePhoneNumber return
        /// void.
        /// </summary>
        bool AssignNumberToNewMember(Guid chatGuid, Guid memberId);
        void SecureChatRemoveMember(Guid chatGuid, Guid memberId);

        void SecureChatUpdatePhoneNumber(Guid chatGuid, Guid memberId, string phoneNumber);

        bool GetReportRunOnOpen(int reportId);
        /// <summary>
        /// Both array checks take Guid arrays and return one bool for the whole set.
        /// </summary>
        bool CheckEntriesForEditPermission(Guid[] ids);
        bool CheckInvoicesHasPayment(Guid[] ids);

        SecureChatDefinition GetSecureChatDefinitionFromId(Guid chatId);

        SecurePhoneNumberSettings[] GetPhoneNumbersForSettings();

        Guid GetSecureChatMatter(Guid objectId);
        /// <summary>
        /// fromDate is a string. The result is a bool.
        /// </summary>
        bool UpdateAccountingSettingsCheckDate(string fromDate);
        #endregion
        /// <summary>
        /// Takes an array of reminder Guids.
        /// </summary>
        void MarkDuplicateRemindersRead(Guid[] reminderIds);
    }
}
