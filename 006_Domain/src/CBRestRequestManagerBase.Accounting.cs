/*
 * Client-side accounting calls of the request manager. Each public method names an API endpoint,
 * adds its arguments in a fixed order, sends the request with Request, passes the response to
 * HandleResponse and then reads typed results by position from the response. Reads mostly name the
 * endpoint alone or with RequestType.Get, while writes state RequestType.Set, either through a
 * RequestMethod object or the two-argument GetRequest. Results come back in one of three forms:
 * objects cast with as, arrays (often turned into lists, empty when the array is null), or scalars
 * parsed through MesaUtilsBase with a fallback value. No method here keeps state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;

namespace Domain
{
	public partial class CBRestRequestManagerBase : ICBRequestManager
	{
		#region General

		/// <summary>
		/// Sends the entry id and reads three flags from response positions 0, 1 and 2, each parsed
		/// with false passed as the fallback. The out parameters are assigned only after
		/// HandleResponse returns.
		/// </summary>
		public void CheckVendorBillExpenseEntryStatus(Guid entryId, out bool onVendorBill, out bool hasPayments, out bool billHasMultipleEntries)
		{
			CBAPIRequest request = GetRequest("Get_GetVendorBillExpenseEntryStatus");
			request.Add(entryId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			onVendorBill = MesaUtilsBase.ParseBoolean(response.Get(0), false);
			hasPayments = MesaUtilsBase.ParseBoolean(response.Get(1), false);
			billHasMultipleEntries = MesaUtilsBase.ParseBoolean(response.Get(2), false);
		}

		/// <summary>
		/// -1 is passed as the fallback to ParseInteger, so a result of -1 can come from an
		/// unusable value at position 0 as well as from the server.
		/// </summary>
		public int GetDefaultPrepaidAccountForObject(Guid objectId)
		{
			CBAPIRequest request = GetRequest("Get_GetDefaultPrepaidAccountForObject");
			request.Add(objectId);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return MesaUtilsBase.ParseInteger(response.Get(0), -1);
		}

		#endregion

		#region Segments

		/// <summary>
		/// The array at position 0 is returned unchanged; unlike the list-returning methods, a null
		/// array is not replaced with an empty one.
		/// </summary>
		public SegmentValues[] GetAllSegmentValues()
		{
			CBAPIRequest request = GetRequest("Get_GetAllSegmentValues");

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return response.GetArray<SegmentValues>(0);
		}

		/// <summary>
		/// The as-cast yields null when position 0 is null or holds another type, so callers must
		/// handle a null result.
		/// </summary>
		public SegmentInformation GetSegmentInformation(int segmentid)
		{
			CBAPIRequest request = GetRequest("Get_GetSegmentInformation");
			request.Add(segmentid);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return response.Get(0) as SegmentInformation;
		}

		/// <summary>
		/// Converts the segment array to a list, returning a new empty list when GetArray gives
		/// null so callers can iterate without a null check.
		/// </summary>
		public List<SegmentInformation> GetAllSegments()
		{
			CBAPIRequest request = GetRequest("Get_GetAllSegments");

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			SegmentInformation[] segments = response.GetArray<SegmentInformation>(0);
			if (segments == null)
			{
				return new List<SegmentInformation>();
			}

			return segments.ToList();
		}
		/// <summary>
		/// Returns the raw array from position 0, so a null from GetArray reaches the caller as
		/// null.
		/// </summary>
		public SegmentInformation[] GetSegmentedNumberOrder()
		{
			CBAPIRequest request = GetRequest("Get_GetSegmentedNumberOrder");

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return response.GetArray<SegmentInformation>(0);
		}

		/// <summary>
		/// Same shape as GetSegmentedNumberOrder: no empty-array substitute for a null result.
		/// </summary>
		public SegmentInformation[] GetSegmentLabels()
		{
			CBAPIRequest request = GetRequest("Get_GetSegmentLabels");

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return response.GetArray<SegmentInformation>(0);
		}

		/// <summary>
		/// The model at position 0 is cast with as, so a missing or differently typed value returns
		/// null.
		/// </summary>
		public AccountNumberSegmentModel GetAccountNumberSegmentModel()
		{
			CBAPIRequest request = GetRequest("Get_GetAccountNumberSegmentModel");

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return response.Get(0) as AccountNumberSegmentModel;
		}

		/// <summary>
		/// Write call with the request type set to Set through a RequestMethod. Sends the segment,
		/// the separator and the position array in that order, and returns the int array at
		/// position 0 with no substitute for null.
		/// </summary>
		public int[] SaveSegmentInformation(SegmentInformation info, string separator, int[] position)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SaveSegmentInformation" });
			request.Add(info);
			request.Add(separator);
			request.Add(position);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return response.GetArray<int>(0);
		}

		/// <summary>
		/// Nothing is read back; HandleResponse is the only step after the request.
		/// </summary>
		public void DeleteSegment(int segmentid)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DeleteSegment" });
			request.Add(segmentid);

			CBAPIResponse response = Request(request);

			HandleResponse(response);
		}

		/// <summary>
		/// Same write pattern as DeleteSegment, keyed by the value id instead of the segment id.
		/// </summary>
		public void DeleteSegmentValue(int valueid)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DeleteSegmentValue" });
			request.Add(valueid);

			CBAPIResponse response = Request(request);

			HandleResponse(response);
		}

		#endregion

		#region Settings

		/// <summary>
		/// objectId is added even when null, so the argument count and position are the same for
		/// the default lookup and for a per-object lookup.
		/// </summary>
		public AccountingSettingsModel GetAccountingSettingsModel(Guid? objectId = null)
		{
			CBAPIRequest request = GetRequest("Get_GetAccountingSystemSettings");
			request.Add(objectId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return response.Get(0) as AccountingSettingsModel;
		}

		/// <summary>
		/// serverLevelSave defaults to true and is sent after the settings object; no value is read
		/// back.
		/// </summary>
		public void SetAccountingSettingsModel(AccountingSettingsModel settings, bool serverLevelSave = true)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetAccountingSettingsModel" });
			request.Add(settings);
			request.Add(serverLevelSave);

			CBAPIResponse response = Request(request);

			HandleResponse(response);
		}

		/// <summary>
		/// fromDate is passed as a string, not a DateTime, so its format is whatever the caller
		/// supplies. Uses the GetRequest overload that takes the request type as a second argument.
		/// </summary>
		public void UpdateAllocationAccountsByBillingCode(Guid billingCodeId, int selectedOption, string fromDate)
		{
			CBAPIRequest request = GetRequest("Set_UpdateAllocationAccountsByBillingCode", RequestType.Set);
			request.Add(billingCodeId);
			request.Add(selectedOption);
			request.Add(fromDate);

			CBAPIResponse response = Request(request);

			HandleResponse(response);
		}

		/// <summary>
		/// The enum is sent as its underlying int after objectId. Example: if accountToGet's
		/// underlying value is 4, the request carries objectId then 4. An unparseable result
		/// becomes 0, the fallback passed to ParseInteger.
		/// </summary>
		public int GetStoredAccountSetting(Guid? objectId, DefaultAccountSettings accountToGet)
		{
			int account = (int)accountToGet;

			CBAPIRequest request = GetRequest("Get_GetStoredAccountSetting");
			request.Add(objectId);
			request.Add(account);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return MesaUtilsBase.ParseInteger(response.Get(0), 0);
		}

		#endregion

		#region Reconciliation

		/// <summary>
		/// The settings array at position 0 becomes a list, or a new empty list when GetArray gives
		/// null.
		/// </summary>
		public List<Reconciliation> GetReconciliationSettings()
		{
			CBAPIRequest request = GetRequest("Get_ReconciliationSettings");

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			Reconciliation[] recs = response.GetArray<Reconciliation>(0);
			if (recs == null)
			{
				return new List<Reconciliation>();
			}

			return recs.ToList();
		}

		/// <summary>
		/// Arguments go in the order account id, filters, resultId, startIndex, pageSize.
		/// startIndex and pageSize are passed through with no range check here.
		/// </summary>
		public List<AccountingTransaction> GetUnreconciledTransactions(int accountId, ReconcileTransactionFilters filters, Guid resultId, int startIndex,
			int pageSize)
		{
			CBAPIRequest request = GetRequest("Get_GetUnreconciledTransactions");
			request.Add(accountId);
			request.Add(filters);
			request.Add(resultId);
			request.Add(startIndex);
			request.Add(pageSize);

			CBAPIResponse response = Request(request);

			HandleResponse(response);
			// A null array is turned into an empty list so paging callers never see null.
			AccountingTransaction[] recs = response.GetArray<AccountingTransaction>(0);
			if (recs == null)
			{
				return new List<AccountingTransaction>();
			}

			return recs.ToList();
		}

		/// <summary>
		/// Reads position 0 through the indexer rather than Get(0); the as-cast gives null if that
		/// value is not a FilterResult.
		/// </summary>
		public FilterResult GetFilteredUnreconciledResults(int accountId, ReconcileTransactionFilters filters)
		{
			CBAPIRequest request = GetRequest("Get_GetFilteredUnreconciledResults");
			request.Add(accountId);
			request.Add(filters);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return response[0] as FilterResult;
		}

		/// <summary>
		/// minDate and maxDate are strings sent as given, after the account id.
		/// </summary>
		public List<Reconciliation> GetReconciliationHistory(int accountId, string minDate, string maxDate)
		{
			CBAPIRequest request = GetRequest("Get_GetReconciliationHistory");
			request.Add(accountId);
			request.Add(minDate);
			request.Add(maxDate);

			CBAPIResponse response = Request(request);

			HandleResponse(response);
			Reconciliation[] recs = response.GetArray<Reconciliation>(0);
			if (recs == null)
			{
				return new List<Reconciliation>();
			}

			return recs.ToList();
		}

		public void SaveReconciliation(Reconciliation reconciliationToSave, Guid[] transactionObjectIds)
		{
			CBAPIRequest request = GetRequest("Set_SaveReconciliation", RequestType.Set);
			request.Add(reconciliationToSave);
			// The id array is converted to a List before sending; a null array is sent as null,
			// not as an empty list.
			request.Add(transactionObjectIds != null ? transactionObjectIds.ToList() : null);

			CBAPIResponse response = Request(request);

			HandleResponse(response);
		}

		public void DeleteReconciliation(int reconciliationId)
		{
			CBAPIRequest request = GetRequest("Set_DeleteReconciliation", RequestType.Set);
			request.Add(reconciliationId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);
		}

		/// <summary>
		/// Only position 0, cast to ReconciliationReport, is returned; the result is null if that
		/// value has another type.
		/// </summary>
		public ReconciliationReport GetReconciliationReport(int reconciliationId)
		{
			CBAPIRequest request = GetRequest("Get_GetReconciliationReport");
			request.Add(reconciliationId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);
			var recs = response.GetArray<Reconciliation>(0);

			return response[0] as ReconciliationReport;
		}

		/// <summary>
		/// A missing or unparseable answer reads as false, the fallback passed to ParseBoolean.
		/// </summary>
		public bool IsTransactionReconciled(Guid transactionObjectId)
		{
			CBAPIRequest request = GetRequest("Get_IsTransactionReconciled");
			request.Add(transactionObjectId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return MesaUtilsBase.ParseBoolean(response.Get(0), false);
		}

		#endregion

		#region Accounts

		public List<AccountModel> GetAccountingAccounts(AccountCategories accountCategory, bool filterChildren = true, bool orderByType = false, bool getOnlineOnly = false, bool isChartOfAccounts = false)
		{
			CBAPIRequest request = GetRequest("Get_AccountingAccounts");
			// filterChildren is added before the category even though the category is the first
			// parameter; the Add order, not the parameter order, is what the endpoint receives.
			// The category enum is sent as its int value.
			request.Add(filterChildren);
			request.Add((int)accountCategory);
			request.Add(orderByType);
			request.Add(getOnlineOnly);
			request.Add(isChartOfAccounts);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			AccountModel[] accounts = response.GetArray<AccountModel>(0);
			if (accounts == null)
			{
				return new List<AccountModel>();
			}

			return accounts.ToList();
		}

		/// <summary>
		/// Here the category is the first value sent, followed by the three flags in parameter
		/// order.
		/// </summary>
		public List<AccountModelLite> GetAccountingAccountsLite(AccountCategories accountCategory, bool orderByType = false, bool getSegmentValues = false,
																bool limitExpenseAccounts = false)
		{
			CBAPIRequest request = GetRequest("Get_AccountingAccountsLite");
			request.Add((int)accountCategory);
			request.Add(orderByType);
			request.Add(getSegmentValues);
			request.Add(limitExpenseAccounts);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			AccountModelLite[] accounts = response.GetArray<AccountModelLite>(0);
			if (accounts == null)
			{
				return new List<AccountModelLite>();
			}

			return accounts.ToList();
		}

		/// <summary>
		/// The as-cast gives null when position 0 is not a CheckInformation.
		/// </summary>
		public CheckInformation GetCheckInformation(int accountid)
		{
			CBAPIRequest request = GetRequest("Get_GetCheckInformation");
			request.Add(accountid);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return response.Get(0) as CheckInformation;
		}

		/// <summary>
		/// Passes null for the ids so only the category's int value selects accounts.
		/// </summary>
		public List<CBKeyValuePair> GetAccountsAsCBKeyValuePairs(AccountCategories accountCategory)
		{
			return GetAccountsAsCBKeyValuePairs((int)accountCategory, null);
		}

		/// <summary>
		/// Passes -1 as the category so only the id list selects accounts.
		/// </summary>
		public List<CBKeyValuePair> GetAccountsAsCBKeyValuePairs(int[] accountIds)
		{
			return GetAccountsAsCBKeyValuePairs(-1, accountIds);
		}

		/// <summary>
		/// Both values are always sent, so the endpoint gets a fixed two-value list. Example:
		/// GetAccountsAsCBKeyValuePairs(new[] { 3, 7 }) sends -1 then [3, 7], while a category call
		/// sends that category's int then null.
		/// </summary>
		private List<CBKeyValuePair> GetAccountsAsCBKeyValuePairs(int accountCategory, int[] accountIds)
		{
			CBAPIRequest request = GetRequest("Get_GetAccountsAsCBKeyValuePairs");
			request.Add(accountCategory);
			request.Add(accountIds);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			CBKeyValuePair[] accounts = response.GetArray<CBKeyValuePair>(0);
			if (accounts == null)
			{
				return new List<CBKeyValuePair>();
			}

			return accounts.ToList();
		}

		/// <summary>
		/// The type id is sent alone; a null array comes back as an empty list.
		/// </summary>
		public List<AccountModelLite> GetAccountingAccountsByType(int accountTypeId)
		{
			CBAPIRequest request = GetRequest("Get_GetAccountingAccountsByType");
			request.Add(accountTypeId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			AccountModelLite[] accounts = response.GetArray<AccountModelLite>(0);
			if (accounts == null)
			{
				return new List<AccountModelLite>();
			}

			return accounts.ToList();
		}

		public List<AccountModelLite> GetPossibleParentAccountsForAccount(int accountId)
		{
			CBAPIRequest request = GetRequest("Get_GetPossibleParentAccountsForAccount");
			request.Add(accountId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			AccountModelLite[] accounts = response.GetArray<AccountModelLite>(0);
			if (accounts == null)
			{
				return new List<AccountModelLite>();
			}

			return accounts.ToList();
		}

		/// <summary>
		/// No arguments are sent; a null type array becomes an empty list.
		/// </summary>
		public List<AccountTypeModel> GetAccountingAccountTypes()
		{
			CBAPIRequest request = GetRequest("Get_AccountingAccountTypes");

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			AccountTypeModel[] accountTypes = response.GetArray<AccountTypeModel>(0);
			if (accountTypes == null)
			{
				return new List<AccountTypeModel>();
			}

			return accountTypes.ToList();
		}

		public List<AccountSubtypeModel> GetAccountingAccountSubtypes(int accountTypeId)
		{
			CBAPIRequest request = GetRequest("Get_AccountingAccountSubtypes");
			request.Add(accountTypeId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			AccountSubtypeModel[] subtypes = response.GetArray<AccountSubtypeModel>(0);
			if (subtypes == null)
			{
				return new List<AccountSubtypeModel>();
			}

			return subtypes.ToList();
		}

		/// <summary>
		/// The name is read through MesaUtilsBase.ParseString on position 0 rather than through an
		/// as-cast.
		/// </summary>
		public string GetAccountName(int accountId)
		{
			CBAPIRequest request = GetRequest("Get_GetAccountName", RequestType.Get);
			request.Add(accountId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return MesaUtilsBase.ParseString(response[0]);
		}

		public string GetAccountDescription(int accountId)
		{
			CBAPIRequest request = GetRequest("Get_GetAccountDescription", RequestType.Get);
			request.Add(accountId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return MesaUtilsBase.ParseString(response[0]);
		}

		/// <summary>
		/// 90 is the fallback passed to ParseInteger, so an unparseable result yields 90 rather
		/// than 0.
		/// </summary>
		public int GetAccountDayOnFirstPull(int accountId)
		{
			CBAPIRequest request = GetRequest("Get_GetAccountDayOnFirstPull", RequestType.Get);
			request.Add(accountId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

            return MesaUtilsBase.ParseInteger(response[0], 90);
        }

		/// <summary>
		/// Start comes from position 0 and end from position 1; ParseDate is given no fallback
		/// here, so whatever it returns for a missing value is passed on.
		/// </summary>
		public void GetCurrentAccountingPeriod(out DateTime startDate, out DateTime endDate)
		{
			CBAPIRequest request = GetRequest("Get_GetCurrentAccountingPeriod", RequestType.Get);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			startDate = MesaUtilsBase.ParseDate(response[0]);
			endDate = MesaUtilsBase.ParseDate(response[1]);
		}

		/// <summary>
		/// Sends the two date strings and receives three values: period start at 0, period end at 1
		/// and the period count at 2, with 0 as the count's fallback.
		/// </summary>
		public void GetCurrentAccountingPeriodByDates(string startDate, string endDate, out DateTime periodStartDate, out DateTime periodEndDate, 
													out int numberOfPeriods)
		{
			CBAPIRequest request = GetRequest("Get_GetCurrentAccountingPeriodByDates", RequestType.Get);
			request.Add(startDate);
			request.Add(endDate);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			periodStartDate = MesaUtilsBase.ParseDate(response[0]);
			periodEndDate = MesaUtilsBase.ParseDate(response[1]);
			numberOfPeriods = MesaUtilsBase.ParseInteger(response[2], 0);
		}

		public bool GetAccountHasChildren(int accountId)
		{
			CBAPIRequest request = GetRequest("Get_GetAccountHasChildren", RequestType.Get);
			request.Add(accountId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return MesaUtilsBase.ParseBoolean(response[0], false);
		}

		/// <summary>
		/// Returns the raw array, which stays null if GetArray gives null, unlike the
		/// list-returning methods.
		/// </summary>
		public CBKeyValuePair[] GetAccountBalances(int[] accountIds)
		{
			CBAPIRequest request = GetRequest("Get_GetAccountBalances", RequestType.Get);
			request.Add(accountIds);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return response.GetArray<CBKeyValuePair>(0);
		}

		public bool GetAccountingEnabled()
		{
			CBAPIRequest request = GetRequest("Get_GetAccountingEnabled");

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return MesaUtilsBase.ParseBoolean(response[0], false);
		}

		/// <summary>
		/// Uses -1 as the fallback, as GetDefaultPrepaidAccountForObject does, so -1 may mean no
		/// usable value.
		/// </summary>
		public int GetAccountPlaidAccount(int accountId)
		{
			CBAPIRequest request = GetRequest("Get_GetAccountPlaidAccount", RequestType.Get);
			request.Add(accountId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return MesaUtilsBase.ParseInteger(response[0], -1);
		}

		/// <summary>
		/// An unparseable count becomes 0.
		/// </summary>
		public int GetNumberOfAccountsConnectedToPlaid()
		{
			CBAPIRequest request = GetRequest("Get_GetNumberOfAccountsConnectedToPlaid", RequestType.Get);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return MesaUtilsBase.ParseInteger(response[0], 0);
		}

		/// <summary>
		/// The type model is cast with as, so null is possible.
		/// </summary>
		public AccountTypeModel GetAccountType(int accountId)
		{
			CBAPIRequest request = GetRequest("Get_GetAccountType", RequestType.Get);
			request.Add(accountId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return response[0] as AccountTypeModel;
		}

		/// <summary>
		/// The check number is returned as a string, so any non-numeric format in the value is
		/// kept.
		/// </summary>
		public string GetNextCheckNumberForAccount(int accountId)
		{
			CBAPIRequest request = GetRequest("Get_GetNextCheckNumberForAccount");
			request.Add(accountId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);
			return MesaUtilsBase.ParseString(response.Get(0));
		}

		/// <summary>
		/// The balance is parsed as a decimal with 0 as the fallback, so an unreadable value and a
		/// real zero look the same to callers.
		/// </summary>
		public decimal GetAccountBalance(int accountId)
		{
			CBAPIRequest request = GetRequest("Get_GetAccountBalance");
			request.Add(accountId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);
			return MesaUtilsBase.ParseDecimal(response.Get(0), 0);
		}

		/// <summary>
		/// Returns the account at position 0 of the response, a separate object from the one passed
		/// in; the as-cast gives null if that value is not an AccountModel.
		/// </summary>
		public AccountModel UpdateAccountingAccount(AccountModel account)
		{
			CBAPIRequest request = GetRequest("Set_UpdateAccountingAccount", RequestType.Set);
			request.Add(account);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return response[0] as AccountModel;
		}

		public void DeleteAccountingAccount(int accountId)
		{
			CBAPIRequest request = GetRequest("Set_DeleteAccountingAccount", RequestType.Set);
			request.Add(accountId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);
		}

		/// <summary>
		/// getSegmentValues is sent after the id and defaults to false.
		/// </summary>
		public AccountModel GetAccountFullDetails(int accountId, bool getSegmentValues = false)
		{
			CBAPIRequest request = GetRequest("Get_AccountFullDetails", RequestType.Get);
			request.Add(accountId);
			request.Add(getSegmentValues);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return response[0] as AccountModel;
		}

		#endregion

		#region Journal Entries

		public void DeleteJournalEntry(int journalEntryId)
		{
			CBAPIRequest request = GetRequest("Set_DeleteJournalEntry", RequestType.Set);
			request.Add(journalEntryId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);
		}

		public JournalEntry UpdateJournalEntry(JournalEntry journalEntry)
		{
			CBAPIRequest request = GetRequest("Set_UpdateJournalEntry", RequestType.Set);
			request.Add(journalEntry);

			CBAPIResponse response = Request(request);

			HandleResponse(response);
			return response[0] as JournalEntry;
		}

		/// <summary>
		/// Sends the line-item Guid and the deposit id string; no value is read back.
		/// </summary>
		public void SetJournalEntryLineItemDepositId(Guid entryAccountGuid, string depositId)
		{
			CBAPIRequest request = GetRequest("Set_SetJournalEntryLineItemDepositId", RequestType.Set);
			request.Add(entryAccountGuid);
			request.Add(depositId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);
		}

		/// <summary>
		/// Uses the Request overload that takes an endpoint name and an argument array, building
		/// and sending the call in one step. Index 0 is read straight from its result with 0 as the
		/// fallback. No GetRequest or HandleResponse call appears here, and nullable dates go into
		/// the array as they are.
		/// </summary>
		public int GetJournalEntriesCount(JournalEntryTypes typeToGet = JournalEntryTypes.Both, DateTime? startDate = null, DateTime? endDate = null)
		{
			return MesaUtilsBase.ParseInteger(
				Request("Get_GetJournalEntriesCount", new object[] { typeToGet, startDate, endDate })
					[0], 0);
		}

		/// <summary>
		/// Same one-step Request overload, with arguments in the order typeToGet, entryGuids,
		/// start, take, startDate, endDate, getLineItems. take defaults to -1 and start to 0, and a
		/// null array becomes an empty list.
		/// </summary>
		public List<JournalEntry> GetJournalEntries(JournalEntryTypes typeToGet = JournalEntryTypes.Both, List<Guid> entryGuids = null,
													int start = 0, int take = -1, DateTime? startDate = null, DateTime? endDate = null, bool getLineItems = true)
		{
			JournalEntry[] entries = Request("Get_GetJournalEntries", new object[] { typeToGet, entryGuids, start, take, startDate, endDate, getLineItems })
				.GetArray<JournalEntry>(0);
			if (entries == null)
			{
				return new List<JournalEntry>();
			}
			return entries.ToList();
		}

		public JournalEntry GetJournalEntry(int entryId)
		{
			CBAPIRequest request = GetRequest("Get_GetJournalEntry", RequestType.Get);
			request.Add(entryId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return response[0] as JournalEntry;
		}

		/// <summary>
		/// The date at position 0 is parsed by ParseDate with no fallback argument.
		/// </summary>
		public DateTime GetOpeningBalanceJournalEntryDate()
		{
			CBAPIRequest request = GetRequest("Get_GetOpeningBalanceJournalEntryDate", RequestType.Get);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return MesaUtilsBase.ParseDate(response[0]);
		}

		#endregion

		#region Reports

		/// <summary>
		/// All three values are sent even at their defaults: settingsId -1 and getDefaultSetting
		/// false.
		/// </summary>
		public List<AccountingReportsFilterSettings> GetAccountingReportFilters(string reportActionKey, int settingsId = -1, bool getDefaultSetting = false)
		{
			CBAPIRequest request = GetRequest("Get_GetAccountingReportFilters", RequestType.Get);
			request.Add(reportActionKey);
			request.Add(settingsId);
			request.Add(getDefaultSetting);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			AccountingReportsFilterSettings[] settings = response.GetArray<AccountingReportsFilterSettings>(0);
			if (settings == null)
			{
				return new List<AccountingReportsFilterSettings>();
			}
			return settings.ToList();
		}

		public List<AccountingReportsFilterSettings> GetAccountingReportFilterSettingNames(string reportActionKey)
		{
			CBAPIRequest request = GetRequest("Get_GetAccountingReportFilterSettingNames", RequestType.Get);
			request.Add(reportActionKey);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			AccountingReportsFilterSettings[] settings = response.GetArray<AccountingReportsFilterSettings>(0);
			if (settings == null)
			{
				return new List<AccountingReportsFilterSettings>();
			}
			return settings.ToList();
		}

		public ProfitLossReport GetAccountingPLReport(DateTime? startDate = null, DateTime? endDate = null, string filteredAccountIds = "",
													PLComparePeriods pLComparePeriods = PLComparePeriods.None, int accountSegValueId = 0)
		{
			CBAPIRequest request = GetRequest("Get_AccountingPLReport", RequestType.Get);
			// A null date is sent as an empty string and a set date as ToShortDateString text,
			// which follows the current culture's short date pattern. Example: a null endDate
			// gives an empty string in the second position, which keeps filteredAccountIds third.
			if (startDate != null)
			{
				request.Add(startDate.Value.ToShortDateString());
			}
			else
			{
				request.Add("");
			}
			if (endDate != null)
			{
				request.Add(endDate.Value.ToShortDateString());
			}
			else
			{
				request.Add("");
			}
			request.Add(filteredAccountIds);
			// The compare-period enum is added as the enum itself, not cast to int as the account
			// category is in the account methods.
			request.Add(pLComparePeriods);
			request.Add(accountSegValueId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return response[0] as ProfitLossReport;
		}

		/// <summary>
		/// endDate is taken as a string here, while the profit-and-loss and general ledger reports
		/// format a DateTime? themselves.
		/// </summary>
		public TrialBalanceReport GetAccountingTrialBalanceReport(string endDate, bool showZeroBal = true, string filteredAccountIds = "")
		{
			CBAPIRequest request = GetRequest("Get_AccountingTrialBalanceReport", RequestType.Get);
			request.Add(endDate);
			request.Add(showZeroBal);
			request.Add(filteredAccountIds);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return response[0] as TrialBalanceReport;
		}

		public GeneralLedgerReport GetAccountingGeneralLedger(DateTime? startDate, DateTime? endDate, bool showZeroBalance, string filteredAccountIds = "")
		{
			CBAPIRequest request = GetRequest("Get_GeneralLedgerReport", RequestType.Get);
			// Same date handling as the profit-and-loss report: each missing date becomes an empty
			// string, so showZeroBalance always lands third.
			if (startDate != null)
			{
				request.Add(startDate.Value.ToShortDateString());
			}
			else
			{
				request.Add("");
			}
			if (endDate != null)
			{
				request.Add(endDate.Value.ToShortDateString());
			}
			else
			{
				request.Add("");
			}
			request.Add(showZeroBalance);
			request.Add(filteredAccountIds);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return response[0] as GeneralLedgerReport;
		}

		public List<RegisterModel> GetAccountRegister(int accountId, int start, int take, DateTime? startDate = null, DateTime? endDate = null, 
													string searchTerm = null)
		{
			CBAPIRequest request = GetRequest("Get_AccountRegister", RequestType.Get);
			request.Add(accountId);
			request.Add(start);
			request.Add(take);
			if (startDate != null)
			{
				request.Add(startDate.Value.ToShortDateString());
			}
			else
			{
				request.Add("");
			}
			if (endDate != null)
			{
				request.Add(endDate.Value.ToShortDateString());
			}
			else
			{
				request.Add("");
			}
			// A null searchTerm is sent as an empty string, so all six values are always present:
			// id, start, take, start date, end date, search term.
			if (searchTerm != null)
			{
				request.Add(searchTerm);
			}
			else
			{
				request.Add("");
			}

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			RegisterModel[] reports = response.GetArray<RegisterModel>(0);
			if (reports == null)
			{
				return new List<RegisterModel>();
			}
			return reports.ToList();
		}

		public APReportLine[] GetAPReport(APReportFilter filter)
		{
			CBAPIRequest request = GetRequest("Get_GetAPReport", RequestType.Get);
			request.Add(filter);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			APReportLine[] reports = response.GetArray<APReportLine>(0);
			// A null array becomes an empty array, so callers of this array-returning method get
			// no null.
			if (reports == null)
			{
				return new APReportLine[] { };
			}
			return reports;
		}

		#endregion

		#region Dashboard

		/// <summary>
		/// The filter object is sent whole; the model comes from position 0 through an as-cast, so
		/// null is possible.
		/// </summary>
		public AccountingHomeModel GetAccountingHomeData(AccountingHomeFilter filter)
		{
			CBAPIRequest request = GetRequest("Get_GetAccountingHomeData", RequestType.Get);
			request.Add(filter);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return response[0] as AccountingHomeModel;
		}

		#endregion
	}
}
