/*
 * Holds a chart-type enum and a static class of compile-time constants: settings key strings
 * grouped by section, group keys, subkeys, a format string, numeric limits and a few message and
 * report texts. Every const value is copied into each assembly that references it when that
 * assembly is built, so a changed value takes effect in callers only after they are rebuilt. Keys
 * follow two patterns: some values are bare names kept beside a separate group key, and others
 * carry their section name as a prefix inside the value. Nothing here runs code; the types only
 * supply values.
 */
using System.Web.UI;

namespace Mesa
{
	/// <summary>
	/// Numbers run without gaps from 0 to 58, with InValid kept at -1 outside that run. Because
	/// default(ChartType) is 0, an unset value reads as ColumnChart rather than InValid. Add new
	/// types after TreeMapChart so any stored numbers keep their meaning.
	/// </summary>
	public enum ChartType
	{
		/// <summary>
		/// Enum.IsDefined returns false for any int outside -1 and 0 to 74, so a number read from
		/// storage can be checked that way before it is cast to ChartType.
		/// </summary>
		InValid = -1,
		ColumnChart = 0,
		BarChart = 1,
		AreaChart = 2,
		LineChart = 3,
		PieChart = 4,
		BubbleChart = 5,
		ScatterChart = 6,
		HeatMapChart = 7,
		BarChart3D = 8,
		ColumnChart3D = 9,
		AreaChart3D = 10,
		LineChart3D = 11,
		HeatMapChart3D = 12,
		PieChart3D = 13,
		CandleChart = 14,
		StackBarChart = 15,
		StackColumnChart = 16,
		Stack3DColumnChart = 17,
		Stack3DBarChart = 18,
		RadarChart = 19,
		DoughnutChart = 20,
		SplineChart = 21,
		SplineAreaChart = 22,
		ColumnLineChart = 23,
		ScatterLineChart = 24,
		StepLineChart = 25,
		StepAreaChart = 26,
		GanttChart = 27,
		PolarChart = 28,
		ParetoChart = 29,
		StackAreaChart = 30,
		StackLineChart = 31,
		StackSplineChart = 32,
		StackSplineAreaChart = 33,
		Composite = 34,
		DoughnutChart3D = 35,
		CylinderStackColumnChart3D = 36,
		CylinderStackBarChart3D = 37,
		CylinderColumnChart3D = 38,
		CylinderBarChart3D = 39,
		BoxChart = 40,
		ProbabilityChart = 41,
		PointChart3D = 42,
		BubbleChart3D = 43,
		FunnelChart = 44,
		FunnelChart3D = 45,
		PyramidChart = 46,
		PyramidChart3D = 47,
		ConeChart3D = 48,
		SplineChart3D = 49,
		SplineAreaChart3D = 50,
		HistogramChart = 51,
		TreeMapChart = 52,
		Radial = 53,
		Gauge = 54,
		Speedometer = 55,
		Tagcloud = 56,
		Colorscale = 57,
		Calendar = 58,
		StepColumn = 59,
		StepBar = 60,
		Chevrons = 61,
		ScatteredBalls = 62,
		RadialBars = 63,
		RadialCylinder3D = 64,
		BoxColumn3D = 65,
		BoxBar3D = 66,
		SmoothLine = 67,
		SmoothLine3D = 68,
		Surface = 69,
		StackedArea100 = 70,
		SplineRangeArea = 71,
		StackedFunnel = 72,
		StackedFunnel100 = 73,
		/// <summary>
		/// PolarPie = 74 is the highest value, and the members run without gaps from 0 to 74, so a
		/// member added after it leaves every existing number unchanged.
		/// </summary>
		PolarPie = 74
	}

	/// <summary>
	/// The class is static and holds only const fields, so it is never instantiated, and each
	/// member can be used in switch cases and attribute arguments.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// Each of these two values is spelled exactly like its constant name.
		/// </summary>
		public const string CBCOMMA = "CBCOMMA";
		public const string CBCOLON = "CBCOLON";
		
		#region Billing Settings Keys, Key Names, Default Values, etc.

		#region TimeExpenseSettings Section

		/// <summary>
		/// Unlike the TSS_ keys below, the TES_ values are bare names with no section prefix.
		/// </summary>
		public const string TES_GROUPKEY							= "TimeExpenseSettings";
		public const string TES_ALWAYSSHOWALLTIMEINPUTFIELDS		= "AlwaysShowAllTimeInputFields";
		public const string TES_SHOWCREDITHOURS						= "ShowCreditHours";
		public const string TES_BILLINGCODEDROPDOWNLABEL			= "BillingCodeDropDownLabel";
		public const string TES_SECONDARYCODEDROPDOWNLABEL			= "SecondaryCodeDropDownLabel";
		public const string TES_SHOWSECONDARYCODEDROPDOWN			= "ShowSecondaryCodeDropDown";
		public const string TES_REQUIRESECONDARYCODE				= "RequireSecondaryCode";
		public const string TES_DEFAULTTIMECODE						= "DefaultTimeCode";
		public const string TES_DEFAULTSECONDARYCODE				= "DefaultSecondaryCode";
		public const string TES_DEFAULTHARDCOSTEXPENSECODE			= "DefaultHardCostExpenseCode";
		public const string TES_DEFAULTSOFTCOSTEXPENSECODE			= "DefaultSoftCostExpenseCode";
		public const string TES_SHOWBILLINGCODEDROPDOWN				= "ShowBillingCodeDropDown";
		public const string TES_BILLINGCODECLASS					= "BillingCodeClass";
		public const string TES_SECONDARYCODECLASS					= "SecondaryCodeClass";
		public const string TES_SHOWDOCUMENT						= "ShowDocument";
		public const string TES_SHOWPRIVATENOTES		 			= "ShowPrivateNotes";
		#endregion TimeExpenseSettings Section

		#region TimeExpensePaymentSetting Section

		/// <summary>
		/// This section has a group key and a single key, TEPS_TERMS.
		/// </summary>
		public const string TEPS_GROUPKEY							= "TimeExpensePaymentSettings";
		public const string TEPS_TERMS								= "Terms";
		#endregion TimeExpensePaymentSetting Section

		#region TimeSheetSettings Section

		public const string TSS_GROUPKEY							= "TimeSheetSettings";

		// Still in Fieldlist, but not on UI (Unified 3.0)
		public const string TSS_BILLINGENTRYBILLABLEOBJECTCLIENTFIELDID	= "TimeSheetSettings_BillingEntryBillableObjectClientFieldId";
		/// <summary>
		/// Each TSS_ value repeats the text of TSS_GROUPKEY plus an underscore, e.g.
		/// "TimeSheetSettings" + "_RoundAllBills". Renaming the group key does not update these
		/// literals.
		/// </summary>
		public const string TSS_BILLINGENTRYINVOICESTATUSFIELDID	= "TimeSheetSettings_BillingEntryInvoiceStatusFieldId";
		public const string TSS_ROUNDQTYMINHRS						= "TimeSheetSettings_RoundQtyMinHrs";
		public const string TSS_ROUNDQTYMETHOD						= "TimeSheetSettings_RoundQtyMethod";
		public const string TSS_ROUNDALLBILLS						= "TimeSheetSettings_RoundAllBills";
		#endregion TimeSheetSettings Section

		#region Interest Section

		/// <summary>
		/// The INTEREST_ values are bare names such as "AnnualRate", with no "Interest" prefix.
		/// </summary>
		public const string INTEREST_GROUPKEY						= "Interest";
		public const string INTEREST_CHARGEINTEREST					= "ChargeInterest";
		public const string INTEREST_ANNUALRATE						= "AnnualRate";
		public const string INTEREST_CHARGEAFTERDAYS				= "ChargeAfterDays";
		public const string INTEREST_GRACEPERIODDAYS				= "GracePeriodDays";
		public const string INTEREST_MINIMUMINTEREST				= "MinimumInterest";
		public const string INTEREST_COMPOUNDINTEREST				= "CompoundInterest";
		public const string INTEREST_CHARGEINTERESTONTAXES			= "ChargeInterestOnTaxes";
		#endregion Interest Section

		#region EBilling Section

		/// <summary>
		/// The lookup constants that follow drop the EBILLING_ prefix from both their names and
		/// their values.
		/// </summary>
		public const string EBILLING_GROUPKEY						= "EBilling";
		public const string ACTIVITYBILLABLELOOKUP					= "ActivityBillableLookup";			// also in Interest
		public const string CREDITBILLABLELOOKUP					= "CreditBillableLookup";
		public const string DOCUMENTBILLABLELOOKUP					= "DocumentBillableLookup";
		public const string INVOICEBILLABLELOOKUP					= "InvoiceBillableLookup";			// also in Interest
		public const string INVOICECONTACTLOOKUP					= "InvoiceContactLookup";
		public const string INVOICESTATUSLOOKUP						= "InvoiceStatusLookup";
		public const string PAYMENTBILLABLELOOKUP					= "PaymentBillableLookup";
		public const string REFUNDBILLABLELOOKUP					= "RefundBillableLookup";
		public const string TRANSFERBILLABLELOOKUP					= "TransferBillableLookup";

		/// <summary>
		/// These values share the prefix "LineItemFields_" followed by the field name.
		/// </summary>
		public const string LINEITEMFIELDS_STAFFCATEGORY			= "LineItemFields_StaffCategory";
		public const string LINEITEMFIELDS_CLIENT					= "LineItemFields_Client";
		public const string LINEITEMFIELDS_COMPANY					= "LineItemFields_Company";
		#endregion EBilling Section

		#region NetDocuments Section

		/// <summary>
		/// No group key is declared for this region. Each key instead carries the "NetDocuments_"
		/// prefix inside its value.
		/// </summary>
		public const string NETDOCUMENTS_CONNECT					= "NetDocuments_Connect";
		public const string NETDOCUMENTS_CLIENT_ID					= "NetDocuments_Client_Id";
		public const string NETDOCUMENTS_CLIENT_SECRET				= "NetDocuments_Client_Secret";
		public const string NETDOCUMENTS_REFRESHTOKEN				= "NetDocuments_RefreshToken";
		public const string NETDOCUMENTS_REFRESHTOKENEXPIRATION		= "NetDocuments_RefreshTokenExpiration";
		public const string NETDOCUMENTS_LOGINURL					= "NetDocuments_LoginUrl";
		public const string NETDOCUMENTS_APIURL						= "NetDocuments_ApiUrl";
		public const string NETDOCUMENTS_USERID						= "NetDocuments_UserId";
		public const string NETDOCUMENTS_USERNAME					= "NetDocuments_UserName";
		public const string NETDOCUMENTS_USEREMAIL					= "NetDocuments_UserEmail";
		public const string NETDOCUMENTS_CABINETID					= "NetDocuments_CabinetId";
		public const string NETDOCUMENTS_REPOSITORYID				= "NetDocuments_RepositoryId";
		public const string NETDOCUMENTS_PARENTATTRIBUTENUMBER		= "NetDocuments_ParentAttributeNumber";
		public const string NETDOCUMENTS_PARENTOBJECT				= "NetDocuments_ParentObject";
		public const string NETDOCUMENTS_PARENTFIELD				= "NetDocuments_ParentField";
		public const string NETDOCUMENTS_PARENTNAMEFIELD			= "NetDocuments_ParentNameField";
		public const string NETDOCUMENTS_CHILDATTRIBUTENUMBER		= "NetDocuments_ChildAttributeNumber";
		public const string NETDOCUMENTS_CHILDOBJECT				= "NetDocuments_ChildObject";
		public const string NETDOCUMENTS_CHILDFIELD					= "NetDocuments_ChildField";
		public const string NETDOCUMENTS_CHILDNAMEFIELD				= "NetDocuments_ChildNameField";
		public const string NETDOCUMENTS_CUSTOMATTRIBUTESETTINGS	= "NetDocuments_CustomAttributeSettings";
		public const string NETDOCUMENTS_SYNCALLSTATUSID			= "NetDocuments_SyncAllStatusId";
		public const string NETDOCUMENTS_USEFEDERATEDIDENTITY		= "NetDocuments_UseFederatedIdentity";
		#endregion NetDocuments Section

		#region Accounting Settings Section

		public const string INCLUDEACCOUNTING						= "IncludeAccounting";
		public const string PAGEACCOUNTINGTABLES					= "PageAccountingTables";
		public const string ACCOUNTINGSTYLESETTING					= "AccountingUsesBillingCodesStyle";
		public const string ACCOUNTINGPERIODENDS					= "AccountingPeriodEnds";
		/// <summary>
		/// This is a composite format string with two placeholders. For example,
		/// string.Format(ACCOUNTINGPERIODENDSFORMAT, 2, 7) yields "2-7". With fewer than two
		/// arguments, string.Format throws a FormatException.
		/// </summary>
		public const string ACCOUNTINGPERIODENDSFORMAT				= "{0}-{1}";
		/// <summary>
		/// This group key sits in the middle of its region instead of first, and the keys around it
		/// carry no "AccountingSettings" prefix in their values.
		/// </summary>
		public const string ACCOUNTINGSETTINGS_GROUPKEY				= "AccountingSettings";
		public const string FIRMNAMEFORTRUSTCHECKS					= "FirmNameForTrustChecks";
		public const string CLOSINGDATE								= "ClosingDate";
		public const string ACCOUNTINGOPENINGDATE					= "AccountingOpeningDate";
		public const string ACCOUNTINGJOURNALENTRYAUTONUMBER		= "AccountingJournalEntryAutoNumber";
		public const string SELECTEDEXPENSEACCOUNTS					= "SelectedExpenseAccounts";
		public const string DEFAULTSELECTEDACCOUNTS					= "DefaultSelectedAccounts";
		#endregion Accounting Settings Section

		#region Payment Processor Settings Section
		/// <summary>
		/// Each of these two values equals its constant name in capitals, while the PPServer_ keys
		/// below use mixed-case values with a prefix.
		/// </summary>
		public const string PAYMENTPROCESSOR						= "PAYMENTPROCESSOR";
		public const string LAWPAY									= "LAWPAY";
		/// <summary>
		/// The PPServer_ values use two different prefixes, so the constant's prefix does not
		/// predict the stored key text.
		/// </summary>
		public const string PPServer_PAYNEWTOOLD					= "PaymentProcessor_PayNewToOld";
		public const string PPServer_PAYBUTTONBYDEFAULT				= "PaymentProcessor_PayButtonByDefault";
		public const string PPServer_LAWPAYOPERATINGACCOUNTTEST		= "LawPay_OperatingAccountTest";
		public const string PPServer_LAWPAYTRUSTACCOUNTTEST			= "LawPay_TrustAccountTest";
		public const string PPServer_LAWPAYTRUSTACCOUNTLIVE			= "LawPay_TrustAccountLive";
		public const string PPServer_LAWPAYOPERATINGACCOUNTLIVE		= "LawPay_OperatingAccountLive";
		public const string PPServer_PAYMENTOPTIONS					= "PaymentProcessor_PaymentOptions";
		/// <summary>
		/// Unlike the PPServer_ keys, this value has no prefix.
		/// </summary>
		public const string PPObject_TORLAROTRUSTACCOUNTTOUSE	= "TorlaroTrustAccountToUse";
		#endregion

		#region Other Settings Section

		/// <summary>
		/// GENERATEBILLS is a capitalised bare name, while the next key uses "GenerateBills_" as a
		/// prefix.
		/// </summary>
		public const string GENERATEBILLS							= "GENERATEBILLS";
		public const string GenerateBills_FeeExpenseDisplaySettings	= "GenerateBills_FeeExpenseDisplaySettings";
		public const string COLORS_SHOWACTIVITIESINUSERSCOLOR		= "Colors_ShowActivitiesInUsersColor";
		/// <summary>
		/// The value ends in an underscore because it is a prefix, not a whole key. For example,
		/// FILESYSTEM_DEFAULTFOLDERS_PREFIX + "X" gives "FileSystem_DefaultFolders_X".
		/// </summary>
		public const string FILESYSTEM_DEFAULTFOLDERS_PREFIX		= "FileSystem_DefaultFolders_";
		public const string ENABLE_2FACTOR_AUTH						= "Enable2FactorAuth";
		public const string REMEMBERED_DEVICE_COOKIE_DURATION		= "RememberedDeviceCookieDuration";
		public const string MAXROWSFORALLITEMSFILTER				= "MaxRowsForAllItemsFilter";
		public const string USEPOSTING								= "UsePosting";
		public const string AUTOTRUSTPAYMENTDESC					= "AutoTrustPaymentDesc";
		public const string AUTORETAINERPAYMENTDESC					= "AutoRetainerPaymentDesc";
		public const string PAYMENTALLOCATIONORDER					= "PaymentAllocationOrder";
		public const string CREDITALLOCATIONORDER					= "CreditAllocationOrder";
		public const string BILLABLESETTINGSGROUPKEY				= "BillableSettings";
		/// <summary>
		/// The value is BILLABLESETTINGSGROUPKEY's text with "_NonBillable" appended, so the two
		/// strings must change together.
		/// </summary>
		public const string BILLABLESETTINGS_NONBILLABLE			= "BillableSettings_NonBillable";
		
		#endregion

		#region Plaid Section

		public const string PLAIDSETTING_KEY						= "PlaidSettings";
		public const string PLAIDSETTING_TRANSACTIONID				= "TransactionId";

		#endregion Plaid Section

		#endregion

		#region 2FA Section

		// my subkeys
		public const string USER_DISPLAY_NAME_SUBKEY = "DisplayName";
		/// <summary>
		/// These subkey values carry no prefix, unlike most settings keys above.
		/// </summary>
		public const string USER_EMAIL_SUBKEY = "Email";
		public const string USER_PHONE_MOBILE_SUBKEY = "PhoneMobile";

		// user device key and subkeys
		public const string USER_DEVICE_ID_KEY = "UserDeviceId";

		// device verification key and subkeys
		public const string DEVICE_VERIFICATION_KEY = "DeviceVerification";
		/// <summary>
		/// These three subkeys are listed under DEVICE_VERIFICATION_KEY, and their values must
		/// differ from one another to stay distinct.
		/// </summary>
		public const string VERIFICATION_CODE_SUBKEY = "VerificationCode";
		public const string WRONG_CODE_COUNTER_SUBKEY = "WrongCodes";
		public const string INVALIDATED_CODE_COUNTER_SUBKEY = "InvalidatedCodes";
		public const string UNREMEMBERED_DEVICE_DATA = "deleteAfterUse";

		// config vars
		public const int DEVICE_VERIFICATION_CODE_DURATION_IN_MINUTES = 10;

		#endregion 2FA Section

		#region Rates & Budgets

		public const string DISALLOWMATTERSETTING = "DisallowMatterToSetRates";
		public const string RATETABLECONFIGURATION = "RateTableConfiguration";
		public const string RATETABLEID = "RateTableId";

		#endregion

		#region SQL Server Limitations

		/// <summary>
		/// At 35 characters per GUID (32 characters plus two quotes and a comma), 216 GUIDs take
		/// 7,560 characters before the closing parenthesis. Lists with more GUIDs go past the limit
		/// this constant marks.
		/// </summary>
		public const int MAX_GUIDS_IN_SQL_VARCHAR_CSV = 216;		//32 chars each + quotes + comma + closing parens

		#endregion SQL Server Limitations

		public const string ErrMsgAccountWouldOverdraw = "At least one account would be overdrawn by this transaction";
		public const string ErrPreviousTrustAccountWouldGoNegative = "This will cause the previous trust account balance to go negative";

		/// <summary>
		/// This is the string "false", not a bool. Boolean.ToString() returns "False", so a
		/// case-sensitive comparison against it fails.
		/// </summary>
		public const string REPORTS_HIDDEN_CELL_ISALLDAYEVENT = "false";
		/// <summary>
		/// This value is a column name, written in camel case.
		/// </summary>
		public const string REPORTS_HIDDEN_OBJECTID_COLUMN = "cbObjectId";
	}
}
