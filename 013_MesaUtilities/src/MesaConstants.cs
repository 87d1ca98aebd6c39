using System;




using System.Runtime.InteropServices;
using System.ComponentModel;


namespace MesaUtilities
{
	public enum EBillFormats
	{
		Invalid = -1,
		/// <summary>
		/// Invalid is -1, so default(EBillFormats), which is 0, is LEDES1998B; an unset field reads
		/// as a real format.
		/// </summary>
		LEDES1998B = 0,
		LSS = 1,
		LEDES1998BI = 2
	}

	public enum BillingProcessing
	{
		Remove = -1,
		Normal = 0,
		DoBilling = 1
	}

	public enum AppendMatterNameSetting
	{
		None = 0,
		BeforeSubject = 1,
		AfterSubject = 2,
		AfterDescription = 3
	}


	public enum BillingSettingsQueries
	{
		ActiveBillable = -1,
		AllBillable = -2
	}

	/// <summary>
	/// IncludeAll is -1, with all bits set, so it passes every (value &amp; flag) != 0 test,
	/// including flags added later. None is 0, and HasFlag(None) is always true. Example:
	/// IncludeHourly | IncludeProject = 3.
	/// </summary>
	[Flags]
	public enum BillingFeeArrangementFilter
	{
		None = 0,
		IncludeHourly = 1,
		IncludeProject = 2,
		IncludeSubscription = 4,
		IncludeAll = -1
	}

	public enum AuditLogChangeType
	{
		Deleted = 0,
		Updated = 1,
		ReplaceFields = 2,
		Merged = 3,
		Imported = 4,
		AutoNamed = 5,
		FieldCopy = 6
	}	


	/// <summary>
	/// No member is 0, so default(CBFullTextFileExtensions) matches no name and is not INVALID
	/// (-1).
	/// </summary>
	public enum CBFullTextFileExtensions
	{
		INVALID = -1,
		TXT = 1,
		DOC = 2,
		DOCX = 3,
		PDF = 4
	}

	public enum CBFullTextSearchMethods
	{
		INVALID = -1,
		EXACT = 1,
		CONTAINS = 2,
		ANY = 3,
		ALL= 4,
		CONTAINSANY = 5,
		CONTAINSALL = 6
	}



	/// <summary>
	/// Values are implicit, counted from JournalEntry = 0 up to NegativeBillAllocation = 27, so
	/// inserting a member shifts every later number. The Description attributes carry display text
	/// that differs from the member names.
	/// </summary>
	public enum CBAccountingTranasctionTypes
	{
		[Description("Journal Entry")]JournalEntry = 0,
		[Description("Payment")]Payment,
		[Description("Payment Allocation")]PaymentAllocation,
		[Description("Tax Allocation")]TaxAllocation,
		[Description("Interest Allocation")]InterestAllocation,
		[Description("Unallocated Payment")]UnallocatedPayment,
		[Description("Bill Payment")]BillPayment,
		[Description("Bill Allocation")]BillAllocation,
		[Description("Bill Payment Balance")]BillPaymentBalance,
		[Description("Deposit")]Deposit,
		[Description("Refund")]Refund,
		[Description("Trust To Operating Transfer")]TrustToOperatingTransfer,
		[Description("Operating To Trust Transfer")]OperatingToTrustTransfer,
		[Description("Trust Transaction")] TrustTransaction,
		[Description("Trust: Deposit")] TrustDeposit,
		[Description("Trust: Disburse Funds")] TrustDisburseFunds,
		[Description("Trust: Refund")] TrustRefund,
		[Description("Trust: Transfer")] TrustTransfer,
		[Description("Trust: Apply Payment To Invoice")] TrustApplyPayment,
		[Description("Trust: Reversal of Apply Payment To Invoice")] TrustReverseApplyPayment,
		[Description("Check Line Item")] CheckLineItem,
		[Description("Check")] Check,
		[Description("Billable Expense")] BillableExpense,
		[Description("Multiple")] Multiple,
		[Description("Flat Fee Allocation")] FlatFeeAllocation,
		[Description("Unallocated Flat Fee Payment")] UnallocatedFlatFeePayment,
		[Description("Negative Bill")] NegativeBill,
		[Description("Negative Bill Allocation")] NegativeBillAllocation
	}

	/// <summary>
	/// Combined categories have their own numbers, not bit unions: IncomeAndExpense is 5, not
	/// Income | Expense (3 | 4 = 7). All = 0 has no Description attribute, so code reading
	/// descriptions must cope with its absence.
	/// </summary>
	public enum AccountCategories
	{
		All = 0,
		[Description("Asset")]Asset = 1,
		[Description("Liability")]Liability = 2,
		[Description("Income")]Income = 3,
		[Description("Expense")]Expense = 4,
		[Description("Income and Expense")]IncomeAndExpense = 5,
		[Description("Equity")]Equity = 6,
		[Description("Bank")]Bank = 7,
		[Description("Bank and Undeposited Funds")]BankAndUDFP = 8,
		[Description("Trust Account")]Trust = 9,
		[Description("Bank and Pending Trust to Operating and Pending Operating to Trust")]BankAndPending = 10,
		[Description("Checking")]Checking = 11,
		[Description("Savings")]Savings = 12,
		[Description("Credit Card")]CreditCard = 13,
		[Description("Bank and Credit Card")]BankAndCreditCard = 14,
		[Description("Trust and Undeposited Funds")]TrustAndUDFT = 15,
		[Description("Bank With Trust")]BankWithTrust = 16,
		[Description("Bank, Trust, and Credit Card")] BankTrustAndCreditCard = 17
	}

	public enum EMailDirection
	{
		Unknown = 0,
		Incoming = 1,
		Outgoing = 2
	}

	public enum AccessLevel
	{
		Public			= 0,
		[Description("Read Only")]ReadOnly	= 1,
		Private		= 2,
		Custom	= 3,
		Invalid	= 4,
		Inherit	= 5
	}

	public enum AccessRightsLevel
	{
		Deny = -1,
		None = 0,
		Allow = 1
	}

	public enum AccountTypes
	{
		[Description("Current Asset")] CurrentAsset = 1,
		[Description("Current Liability")] CurrentLiability = 2,
		[Description("Income")] Income = 3,
		[Description("Expense")] Expense = 4,
		[Description("Equity (Capital Investment)")] EquityCapitalInvestment = 5,
		[Description("Equity (Capital Withdrawal)")] EquityCapitalWithdrawal = 6,
		[Description("Long Term Liability")] LongTermLiability = 7,
		[Description("Other Asset")] OtherAsset = 8,
		[Description("Fixed Asset")] FixedAsset = 9,
		[Description("Bank")] Bank = 10,
		[Description("Retained Earnings")] RetainedEarnings = 11,
		[Description("Credit Card")] CreditCard = 12
	}

	public enum AccountSubtypes
	{
		[Description("Checking")]Bank_Checking = 1,
		[Description("Money Market")]Bank_MoneyMarket = 2,
		[Description("Savings")]Bank_Savings = 3,
		[Description("Trust Account")]Bank_TrustAccount = 4,
		[Description("Trust")]CurrentLiabilities_Trust = 5,
		[Description("COGS")]Expense_COGS = 6,
		[Description("Other Expense")]Expense_Other = 7,
		[Description("Other Income")]Income_Other = 8
	}

	public enum AccountSettingsChangedProtocol
	{
		Future = 1,
		All = 2,
		ByDate = 3
	}

	/// <summary>
	/// Count is 3 and covers only Fee, Expense and Interest (0 to 2). Tax (4) and Invalid (5) lie
	/// past it, so an array sized by Count or a loop below it leaves Tax out.
	/// </summary>
	public enum AllocationCategory
	{
		Fee = 0,
		Expense = 1,
		Interest = 2,
		Count = 3,
		Tax = 4,
		Invalid = 5
	}

	public enum CBPaymentClass
	{
		INVALID = 0,
		PAYMENT = 1,
		CREDIT = 2
	}

	public enum CBPlaidTranStatusType
	{
		None = 0,
		ToReview = 1,
		Matched = 2,
		Excluded = 3,
		Archived = 4,
		All = 5,
		ImportedPending = 6
	}

	public enum CBPlaidTransactionNewStatus
	{
		Invalid = -1,
		UndoExclude = 1,
		Exclude = 2,
		Archive = 3
	}

	/// <summary>
	/// Months use calendar numbers 1 to 12. Quarters follow Quarter n = 19 + n, e.g. Quarter3 = 22,
	/// and Yearly is 24, leaving 13 to 19 unused.
	/// </summary>
	public enum BudgetSectionNumber // must match the Section Numbers in BudgetResolver
	{
		JAN = 1,
		FEB = 2,
		MAR = 3,
		APR = 4,
		MAY = 5,
		JUN = 6,
		JUL = 7,
		AUG = 8,
		SEP = 9,
		OCT = 10,
		NOV = 11,
		DEC = 12,
		Quarter1 = 20,
		Quarter2 = 21,
		Quarter3 = 22,
		Quarter4 = 23,
		Yearly = 24
	}

	public enum BillingEntryTypes
	{
		Time = 1,
		Expense = 2
	}

	public enum DateRangeType
	{
		Invalid		= -1,
		Constant	= 0,
		UserSpecified	= 1,
		DynamicRange = 2,
		WildCard = 3
	}

	/// <summary>
	/// Quarters here are 0 to 3, while DateRange numbers them 13 to 16. Casting a value between the
	/// two enums by number picks an unrelated member.
	/// </summary>
	public enum DateRangeConstant
	{
		All				= -1,
		FirstQuarter	= 0,
		SecondQuarter	= 1,
		ThirdQuarter	= 2,
		FourthQuarter	= 3
	}

	public enum CustomDateDirection
	{
		Invalid = -1,
		Last = 0,
		Next = 1,
		LastAndToday = 2,
		NextAndToday = 3
	}

	/// <summary>
	/// Declaration order is not numeric order: Before is 3 and OnOrAfter is 4, and 1, 6 and 7 are
	/// unused. Sorting or comparing by value does not follow the listed order.
	/// </summary>
	public enum DateRangePeriod
	{
		Invalid		= -1,
		On			= 0,
		After		= 2,
		OnOrAfter	= 4,
		Before		= 3,
		OnOrBefore	= 5,
		WildCard	= 8
	}

	public enum DateRangeTabType
	{
		Invalid = -1,
		Simple = 0,
		Advanced = 1,
		Wildcard = 2,
		StaticDates = 3
	}

	public enum DateRangeAdvPeriod
	{
		Invalid = -1,
		Past = 0,
		Next = 1
	}

	/// <summary>
	/// Invalid is 0, so default(DateRange) is Invalid.
	/// </summary>
	public enum DateRange
	{
		Invalid = 0,
		ThisHour = 1,
		ThisDay = 2,
		ThisWeek = 3,
		ThisMonth = 4,
		ThisQuarter = 5,
		ThisYear = 6,
		LastHour = 7,
		LastDay = 8,
		LastWeek = 9,
		LastMonth = 10,
		LastQuarter = 11,
		LastYear = 12,
		FirstQuarter = 13,
		SecondQuarter = 14,
		ThirdQuarter = 15,
		FourthQuarter = 16,
		DateRange = 17,
		All = 18,
		Wildcard = 19,
		NextHour = 20,
		NextDay = 21,
		NextWeek = 22,
		NextMonth = 23,
		NextQuarter = 24,
		NextYear = 25,
		Past = 26,
		Future = 27,
		TodayAndFuture = 28,
		TodayAndPast = 29,
		Custom = 30,
		ThisMonthToDate = 31,
		ThisYearToDate = 32,
		LastYearToDate = 33,
		Last29Days = 34,
		SpecificDate = 35,
		AllDates = 36
	}

	public enum ActiveObjects
	{
		Active = 0,
		Inactive = 1,
		Both = 2
	}
	// This is a Bitmap string with 1 bit for each Hex Value to turn on the Issue/Responsibility part of the Activity Hours
	[Flags]
	public enum BillingActivityFilter
	{
		None = 0,
		FindActivity = 1,
		RestrictToDateRange = 2,
		FindPositiveBalances = 4,
		FindNegativeBalances = 8,
		/// <summary>
		/// Adding the bits equals OR-ing them only because they do not overlap: FindBalances = 4 +
		/// 8 = 12, and ActivityRestrictToDate = 1 + 2 = 3.
		/// </summary>
		FindBalances = FindPositiveBalances + FindNegativeBalances,
		ActivityAndBalances = FindActivity + FindBalances,          // 001101 = 13 dec = 0D hex -- Old BILLINGSEARCHFILTER_ISSUEWORK you can still see in source code
		ActivityRestrictToDate = FindActivity + RestrictToDateRange,
		ActivityAndBalancesAndRestrictToDate = ActivityAndBalances + RestrictToDateRange,    // 001111 = 15 dec = 0F hex -- Old BILLINGSEARCHFILTER_RESPONSIBILITYWORK you can still see in source code
	}

	public enum ClientPortalObjectShareStatus
	{
		DocumentEnabledOutOfSync = 3,
		MatterPortalEnabled = 2,
		SharedAndPortalEnabled = 1,
		SharedAndPortalDisabled = 0,
		NotShared = -1
	}

	public enum DefaultAccountSettings
	{
		ClientAccountId = 1, // really Accounts Receivable
		MatterAccountId = 2, // really Unbilled Receivable
		TrustAccountId = 3,  // Client Retainers in 4.0
		FeesAccountId = 4,
		HardCostExpenseAccountId = 5,
		HardCostIncomeAccountId = 6, // really Ordinary costs
		SoftCostAccountId = 7, // really Extraordinary costs
		PaymentAccountId = 8,
		DepositAccountId = 9,
		TrustLiabilityAccountId = 10, // really Business Retainers
		BillPaymentAccountId = 11,
		VendorPrepaidAccountId = 12,
		SalesTaxLiabilityAccountId = 13,
		FinanceChargeAccountId = 14,
		NegativeBillAccountId = 15,
		UnallocatedFeesReceivedAccountId = 16,
		RetainerLiabilityAccountId = 17
	}

	public enum ActivityUserFilter
	{
		[Description("Current user")]
		CurrentUser = 0,
		[Description("All users")]
		AllUsers = 1,
		[Description("Custom")]
		Custom = 2,
		[Description("Activities assigned to me")]
		ActivitiesAssignedToMe = 3,
		[Description("Activities created by me")]
		ActivitiesCreatedByMe = 4
	}

	public enum ActivityTypeFilter
	{
		Appointments = 0,
		Tasks = 1,
		Both = 2,
		Custom = 3
	}

	public enum ErrorCodes
	{
		None = 0,   // general errors always greater then 0
		GENERIC_CONTROL_ERROR = 12,
		SessionLost = 22,
		Validation = 32,
		Security = 42,
		NotLoggedIn = 52,
		InvalidLogin = 62,
		LinkedInAccessTokenNeeded = 72,
		LinkedInThrottleLimit = 73, // note, Archive adds +10000 to this so solve --> https://support.linkedin.com/hc/en-us/articles/206099903-Why-am-I-getting-a-429-too-many-requests-error-
		UnrecognizedDevice = 82,
		ReportDataLimit = 92,
		DoNotLog = 1234
	}

	public enum BillableEventType
	{
		Unknown = 0,
		Phone = 1,
		Text = 2,
		Email = 3
	}

	public enum BillableOption
	{
		ALL = 0,
		BILLABLE = 1,
		NONBILLABLE = 2
	}

	public enum BillingPaymentTypes
	{
		[Description("ACH")]ACH = 0,
		[Description("Cash")]Cash,
		[Description("Check")]Check,
		[Description("Credit Card")]CreditCard,
		[Description("Other")]Other,
		[Description("Trust Account")]TrustAccount
	}

	public enum BillingHomePageViewMode
	{
		Invalid = -1,
		All = 0,
		Posted = 1,
		PreBills = 2
	}

	/// <summary>
	/// None is -1, but default(DateUnits) is 0, Minutes, so an unset value reads as minutes.
	/// </summary>
	public enum DateUnits
	{
		None = -1,
		[Description("Minute(s)")]Minutes = 0,
		[Description("Hour(s)")]Hours = 1,
		[Description("Day(s)")]Days = 2,
		[Description("Week(s)")]Weeks = 3,
		[Description("Month(s)")]Months = 4,
		[Description("Quarter(s)")]Quarters = 5,
		[Description("Year(s)")]Years = 6,
		[Description("Weekday(s)")]Weekdays = 7  // used by Custom Dates, but not this Enum. Weekday(s) Only exist as a "DateRange,"
	}

	public enum ColorFormat
	{
		Invalid = -1,
		Name = 0,
		ARGB = 1,
		HEX = 2,
		HEXwithPound = 3,
		ColorObject = 4
	}

	public enum BillDateBehavior
	{
		UseDateRange = 0,
		UseEntryDates = 1
	}

	public enum BulkItemProcessing
	{
		Remove = -1,
		Normal = 0,
		AvoidUpload = 1,
		MakePrivate = 2
	}

	// The ASM_* enums also stand in ComClasses.cs beside the interfaces that use them; that copy builds.
#if DUPLICATE
	public enum CREATE_ASM_NAME_OBJ_FLAGS
	{
		CANOF_PARSE_DISPLAY_NAME = 1,
		CANOF_SET_DEFAULT_VALUES = 2
	}

	[Flags]
	public enum ASM_CACHE_FLAGS
	{
		ASM_CACHE_ZAP = 1,
		ASM_CACHE_GAC = 2,
		ASM_CACHE_DOWNLOAD = 4
	}

	[Flags]
	public enum ASM_CMP_FLAGS
	{
		NAME = 1,
		MAJOR_VERSION = 2,
		MINOR_VERSION = 4,
		BUILD_NUMBER = 8,
		REVISION_NUMBER = 16,
		PUBLIC_KEY_TOKEN = 32,
		CULTURE = 64,
		CUSTOM = 128,
		/// <summary>
		/// ALL = 255 is the sum of the eight flags 1 to 128. DEFAULT = 256 lies outside it, so ALL
		/// does not include DEFAULT.
		/// </summary>
		ALL = 255,
		DEFAULT = 256
	}

	[Flags]
	public enum ASM_DISPLAY_FLAGS
	{
		VERSION = 1,
		CULTURE = 2,
		PUBLIC_KEY_TOKEN = 4,
		PUBLIC_KEY = 8,
		CUSTOM = 16,
		PROCESSORARCHITECTURE = 32,
		LANGUAGEID = 64
	}

	/// <summary>
	/// Values are implicit, 0 to 20. ASM_NAME_MAX_PARAMS is 20, the count of members before it, so
	/// it must stay last; inserting or reordering shifts every later id.
	/// </summary>
	public enum ASM_NAME
	{
		ASM_NAME_PUBLIC_KEY = 0,
		ASM_NAME_PUBLIC_KEY_TOKEN,
		ASM_NAME_HASH_VALUE,
		ASM_NAME_NAME,
		ASM_NAME_MAJOR_VERSION,
		ASM_NAME_MINOR_VERSION,
		ASM_NAME_BUILD_NUMBER,
		ASM_NAME_REVISION_NUMBER,
		ASM_NAME_CULTURE,
		ASM_NAME_PROCESSOR_ID_ARRAY,
		ASM_NAME_OSINFO_ARRAY,
		ASM_NAME_HASH_ALGID,
		ASM_NAME_ALIAS,
		ASM_NAME_CODEBASE_URL,
		ASM_NAME_CODEBASE_LASTMOD,
		ASM_NAME_NULL_PUBLIC_KEY,
		ASM_NAME_NULL_PUBLIC_KEY_TOKEN,
		ASM_NAME_CUSTOM,
		ASM_NAME_NULL_CUSTOM,
		ASM_NAME_MVID,
		ASM_NAME_MAX_PARAMS
	}
#endif

	/// <summary>
	/// Sequential layout marshals fields in declared order, so reordering a field or changing its
	/// width moves every later field. Under CharSet.Unicode the string marshals as a UTF-16
	/// pointer.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct ASSEMBLY_INFO
	{
		public uint cbAssemblyInfo;    // size of this structure for future expansion
		public uint dwAssemblyFlags;
		public UInt64 uliAssemblySizeInKB;
		public string pszCurrentAssemblyPathBuf;
		public uint cchBuf;            // size of path buf.
	}

	public enum ActivityType
	{
		Appointment = 1,
		Task = 2
	}

	public enum ActivityEventType
	{
		SingleInstance = 0,
		Occurrence = 1,
		Exception = 2,
		SeriesMaster = 3
	}

	public enum ActivityGroupType
	{
		None = -1,
		Field = 0,
		LinkedType = 1      // i.e. Matter/Issue/AdminClaim not an Actual field, an artificial concatination of Client + Matter 
	}

	public enum CsvImportType
	{
		RateTables = 1,
		ChartOfAccounts = 2
	}
}
