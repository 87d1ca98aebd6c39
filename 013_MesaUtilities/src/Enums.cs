/*
 * Defines the shared enumerations for forms, lists, queries, accounting, payments, external sync
 * and OS detection, plus two small data carriers, CBError and MenuCommandArgs. Many members take
 * their number implicitly from the member before them, so the integer value is the contract:
 * inserting or reordering an unnumbered member shifts every later value. Enums marked [Flags] use
 * single-bit values meant to be combined with | and tested with &. Description attributes hold the
 * display text for their members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace MesaUtilities
{
    /// <summary>
    /// Bit 0x2 is unused. Default is 0, so HasFlag(Default) is true for every value. RelatedList |
    /// AdminOnly evaluates to 9.
    /// </summary>
    [Flags]
    public enum HideModes
    {
        [Description("Default")]
        Default = 0x0,
        [Description("Related List")]
        RelatedList = 0x1,
        [Description("Search")]
        FindWindow = 0x4,
        [Description("Admin Only")]
        AdminOnly = 0x8
    }
    /// <summary>
    /// Value 2 is skipped. Property and Invalid are the only negative members.
    /// </summary>
    public enum ItemCtrlType
    {
        #region Custom Control ID's

        Property = -2,
        Invalid = -1,
        Generic = 0,
        Memo = 1,
        Lookup = 3,
        Address = 4,
        Phone = 5,
        Email = 6

        #endregion
    }

    /// <summary>
    /// Implicitly numbered 0 through 7 in declaration order, from Num as 0 to Tme as 7.
    /// </summary>
    public enum TemplateFieldType
    {
        Num,            // Numeric Field
        Txt,            // Text Field
        Memo,           // Memo Field
        Dte,            // Date Field
        Key,            // Key Field
        Chk,            // Check Field (boolean)
        Rel,             // Relation Field
        Tme              // Time Field                               
    }

    /// <summary>
    /// Because None is -1, BeginningOfWeek becomes 0 and the rest count up: EndOfYear is 7, Days 8
    /// and Months 9.
    /// </summary>
    public enum DateIndent
    {
        None = -1,        // None
        BeginningOfWeek,
        EndOfWeek,        // End of this week
        BeginningOfMonth,
        EndOfMonth,        // End of this month
        BeginningOfQuarter,
        EndOfQuarter,        // End of this quarter
        BeginningOfYear,
        EndOfYear,        // End of this year
        Days,
        Months
    }

    public enum ObjectTaggingTypes
    {
        None = 0,
        AssignedUsers = 1,
    }

    /// <summary>
    /// Counting on from Invalid at -1 makes Hourly 0, Project 1 and Subscription 2.
    /// default(FeeArrangementCategories) is therefore Hourly.
    /// </summary>
    public enum FeeArrangementCategories
    {
        [Description("Not Valid")]
        Invalid = -1,
        [Description("Hourly")]
        Hourly,
        [Description("Project")]
        Project,
        [Description("Subscription")]
        Subscription
    }

    /// <summary>
    /// Numbered 1 through 8, so NetIncome is 8 and default 0 is not a named member.
    /// </summary>
    public enum GLBudgetingSectionNames
    {
        [Description("Income")]
        Income = 1,
        [Description("Cost of Goods Sold")]
        COGS,
        [Description("Gross Profit")]
        GrossProfit,
        [Description("Expenses")]
        Expenses,
        [Description("Net Operating Income")]
        NetOperatingIncome,
        [Description("Other Income")]
        OtherIncome,
        [Description("Other Expenses")]
        OtherExpenses,
        [Description("Net Income")]
        NetIncome
    }

    /// <summary>
    /// Shares names with GLBudgetingSectionNames but not numbers: OtherExpenses is 4 here against 7
    /// there, and OtherIncome is 5 against 6. Convert between the two by name, not by cast.
    /// </summary>
    public enum ProfitLossSectionNames
    {
        [Description("Income")]
        Income = 1,
        [Description("Cost of Goods Sold")]
        COGS,
        [Description("Expenses")]
        Expenses,
        [Description("Other Expenses")]
        OtherExpenses,
        [Description("Other Income")]
        OtherIncome,
    }

    /// <summary>
    /// Q1 is 1 through Q4 as 4, so a quarter number casts directly.
    /// </summary>
    public enum MatterMetricQuarters { Q1 = 1, Q2, Q3, Q4 }

    /// <summary>
    /// Numbers are explicit and not in ascending order. Originators (24) and Count (25) follow 34,
    /// and 13 to 15, 19 and 26 to 30 are unused.
    /// </summary>
    public enum ObjectField
    {
        None = 0,
        [Description("Active Status")]
        Status = 1,
        Class = 2,
        [Description("Creation Date")]
        Created = 3,
        [Description("Modification Date")]
        Modified = 4,
        Owner = 5,
        Creator = 6,
        ObjectID = 7,
        ObjectType = 8,
        ImportId = 9,
        AccessLevel = 10,
        OtherKey = 11,
        Priority = 12,
        FromLinked = 16,
        FromLinkedType = 17,
        RelationShip = 18,
        AutoAccept = 20,
        DocumentContent = 21,
        ScheduledFor = 22,
        ScheduledUsers = 23,
        EventType = 31,
        Address = 32,
        AttachmentCategory = 33,
        CurrentUsers = 34,
        Originators = 24,
        Count = 25,
        /// <summary>
        /// Evaluates to 1026.
        /// </summary>
        Name = (256 * 4) + 2,
        /// <summary>
        /// The product (billing code) fields a product list asks for.
        /// </summary>
        Description = ProductFields.Description,
        /// <summary>
        /// These members take their numbers from ProductFields, so a change there moves them too.
        /// If one ever equals another member's number, the two become aliases.
        /// </summary>
        Price = ProductFields.Price,
        Taxable = ProductFields.IsTaxable,
        ProductType = ProductFields.ProductType,
    }

    /// <summary>
    /// Both abnormal endings are negative: Exception is -2 and Cancelled -1, below Running at 0.
    /// </summary>
    public enum ProcessState
    {
        Exception = -2,
        Cancelled = -1,
        Running = 0,
        Complete = 1,
        Unknown = 2
    }

    public enum ProcessType
    {
        Unknown = -1,
        Office365Notification = 0
    }

    public enum MergeType
    {
        AND = 1,
        OR = 2
    }

    public enum IconType
    {
        BlackAndWhite = 1,
        Color = 2
    }

    public enum RecurrenceEndType
    {
        Never = 1,
        Occurrences = 2,
        OnDate = 3
    }

    public enum ProductProperties
    {
        ProductType,
        ExpenseType,
        Category
    }

    public enum ProductSelectionType
    {
        DEFAULT,
        SELECTED
    }

    public enum InvoiceFeeExpenseDisplayType
    {
        FeesAndExpenses,
        OnlyFees,
        OnlyExpenses,
        SeparateBills
    }

    /// <summary>
    /// Starts at 1, so default(Interval), which is 0, matches no member.
    /// </summary>
    public enum Interval
    {
        Monthly = 1,
        Quaterly,
        Yearly
    }

    /// <summary>
    /// Implicit numbering makes Invalid 0, None 1, Missing 2, Same 3, Different 4 and Duplicate 5.
    /// </summary>
    public enum QuickbooksMatchStatus
    {
        Invalid = 0,	//Only the default value
        None,	        //Does not exist in QuickBooks (only changes to none from a different status)
        Missing,	    //No matching item in QuickBooks
        Same,	        //QuickBooks item matches current item
        Different,	    //Templates do not match
        Duplicate		//Matching item found but has different QuickBooks Id
    }

    public enum QueuedProcessStatus
    {
        Queued,
        Processing,
        Complete
    }

    public enum QueueManagerState
    {
        NotInitialized = 0,
        Idle,
        Running,
        Paused
    }

    /// <summary>
    /// Numbered 0 through 8 in declaration order, with PaymentDistribution as 8.
    /// </summary>
    public enum QuickbooksObjectType
    {
        Invalid = 0,        //Only the default value
        None,
        Customer,
        Item,
        Invoice,
        Payment,
        CreditMemo,
        PaymentMethod,
        PaymentDistribution
    }

    /// <summary>
    /// Numbered 0 through 9 in declaration order; inserting a member renumbers everything after it.
    /// </summary>
    public enum Continent
    {
        CISLAND,
        EQUATO,
        EUROPE,
        WINDWD,
        INTERN,
        NAMERICA,
        SAMERICA,
        ASIA,
        AFRICA,
        AUST
    }

    /// <summary>
    /// Numbers follow declaration order rather than release order: Windows8 is 5 while Windows7 is
    /// 14. Compare specific members, not values with &lt; or &gt;.
    /// </summary>
    public enum OSVersion
    {
        // note Windows XP needs version="5.1.2600.2180" in manifest
        [Description("Unknown")]
        Unknown = -1,

        [Description("Windows 2000")]
        Windows2000,
        [Description("Windows XP")]
        WindowsXP,
        [Description("Windows XP 64-bit")]
        WindowsXP_64,
        [Description("Windows 2003")]
        Windows2003,
        [Description("Windows Vista")]
        WindowsVista,
        [Description("Windows 8")]
        Windows8,
        [Description("Windows Server 2012")]
        Windows2012,
        [Description("Windows 8.1")]
        Windows8_1,
        [Description("Windows Server 2012 R2")]
        Windows2012R2,
        [Description("Windows 2003 64-bit")]
        Windows2003_64,
        /// <summary>
        /// Has the same description text as WindowsVista (4) but is 10. A lookup by description
        /// cannot tell the two apart.
        /// </summary>
        [Description("Windows Vista")]
        Vista,
        [Description("Windows Vista 64-bit")]
        Vista_64,
        [Description("Windows 2008")]
        Windows2008,
        [Description("Windows 2008 64-bit")]
        Windows2008_64,
        [Description("Windows 7")]
        Windows7,
        [Description("Windows 7 64-bit")]
        Windows7_64,
        [Description("Windows 2008 R2 64-bit")]
        Windows2008R2_64
    }

    public enum FormPropertyContext
    {
        None = -1,
        CellStyle = 0,
        CellProperty = 1,
        HeaderStyle = 2,
        LabelStyle = 3,
        ValueStyle = 4
    }

    /// <summary>
    /// General is 0, meaning no bits, so HasFlag(General) is true for any value. Date is 1.
    /// </summary>
    [Flags]
    public enum FormPropertyFieldType
    {
        General = 0,
        Date
    }

    public enum FormPropertyValueType
    {
        Default = 0,
        Numeric,
        Color
    }

    /// <summary>
    /// Has the same simple name as System.Windows.Forms.HorizontalAlignment. A file importing both
    /// namespaces must qualify it. Here None is 0 and Left, Center and Right are 1 to 3.
    /// </summary>
    public enum HorizontalAlignment
    {
        None = 0,
        Left,
        Center,
        Right
    }

    public enum FieldAdjustors
    {
        None = -1,
        Percent,
        URL,
        DateWithTime
    }

    public enum OSProductType
    {
        // order is important for server/workstation detection to function correctly
        Other = -1,
        Workstation = 0,
        Server = 1
    }

    public enum ListSettingType
    {
        Invalid = -1,
        Mobile,
        Web,
        WebGrid
    }

    /// <summary>
    /// All members are negative, from -12 to -1, so 0 and every positive number stay outside this
    /// set.
    /// </summary>
    public enum ProtectedAccounts
    {
        UnallocatedFeesReceived = -12,
        FinanceChargeIncome = -11,
        SalesTaxLiability = -10,
        MatterExpensesAdvanced = -9,
        VendorBillOverpayments = -8,
        ClientOverpayments = -7,
        RetainedEarnings = -6,
        PendingTrustToOperating = -5,
        PendingOperatingToTrust = -4,
        TrustLiability = -3,
        UndepositedFundsTrust = -2,
        UndepositedFunds = -1
    }

    public enum MatterMetricStatusFilter
    {
        All,
        HasBudget,
        MissingBudget
    }

    public enum MatterMetricSeparatorType
    {
        Invalid = 0,
        General,
        Total,
        Other
    }

    public enum MatterMetricDetailType
    {
        Invalid = 0,
        BillableHours,
        Fees,
        Expenses,
        BillableValue,
        BilledHours,
        BilledFees,
        ProjectedFees
    }

    /// <summary>
    /// Number 0 is unnamed and is the default. None is 1, not 0.
    /// </summary>
    public enum JournalEntryTypes
    {
        [Description("Invalid")]
        Invalid = -1,
        [Description("None")]
        None = 1,
        [Description("Register Transaction")]
        RegisterTransaction = 2,
        [Description("Transfer")]
        Transfer = 3,
        [Description("Credit Card Register Transaction")]
        CreditCardRegisterTransaction = 4,
        [Description("Expense")]
        Expense = 5,
        [Description("All")]
        All = 6,
        [Description("Both")]
        Both = 7
    }

    public enum NameGuidTypeSortField
    {
        Name = 0,
        Guid = 1
    }

    /// <summary>
    /// Each member is one bit. NameChanged | TypeChanged is 5, so test for a single change with
    /// &amp;.
    /// </summary>
    [Flags]
    public enum NameGuidTypeChanges
    {
        None = 0,
        NameChanged = 1 << 0,
        GuidChanged = 1 << 1,
        TypeChanged = 1 << 2,
        SubtypeChanged = 1 << 3,
        InactiveChanged = 1 << 4,
        Deleted = 1 << 5,
    }


    public enum MobileOperation
    {
        Create = 0,
        Read,
        Update,
        Delete
    }

    public enum O365Actions
    {
        INVALID = 0,
        NEW = 1,
        UPDATE = 2,
        DELETE = 3
    }

    public enum HomePageContent
    {
        Invalid = -1,
        Chart = 0,
        List = 1,
        FormulaList = 2
    }

    public enum O365SyncDirection
    {
        INVALID = 0,
        CB_TO_O365 = 1,
        O365_TO_CB = 2
    }

    public enum O365SyncComparisonAction
    {
        NONE = 0,
        DELETE = 1,
        EDIT = 2
    }

    public enum LineItemType
    {
        INVALID = -1,
        TIME = 0,
        EXPENSE = 1
    }

    /// <summary>
    /// Explicit numbers let a received numeric code be cast straight to this type. An unlisted code
    /// still casts but matches no member, which Enum.IsDefined reports.
    /// </summary>
    public enum QbReconnectErrorCode
    {
        Invalid = -2,
        NotSet = -1,
        None = 0,
        InvalidAuthorization = 22,
        AppNotApporved = 24,
        RenewingOutsideWindow = 212,
        AccessTokenExpired = 270
    }

    /// <summary>
    /// default(PlaidMode) is Sandbox (0), not Invalid.
    /// </summary>
    public enum PlaidMode
    {
        Invalid = -1,
        Sandbox = 0,
        Development = 1,
        Production = 2
    }

    public enum PaymentDistributionLockType
    {
        Invalid = -1,
        None = 0,
        ClosingDatePassed = 1,
        IsPosted = 2,
        TrustDeposit = 3,
        UnallocatedToTrust = 4,
        PostedUnallocated = 5,
        Reversed = 6,
    }

    public enum PaymentTypeCategories
    {
        Invalid = 0,
        Other = 1,
        Cash = 2,
        CreditCard = 3,
        Check = 4,
        Electronic = 5,
        TrustAccount = 6,
        Office = 7
    }

    public enum PlaidWebhookType
    {
        TRANSACTIONS = 0,
        ITEM = 1,
        INCOME = 2
    }

    public enum PlaidWebhookCode
    {
        INITIAL_UPDATE = 0,
        HISTORICAL_UPDATE = 1,
        DEFAULT_UPDATE = 2,
        TRANSACTIONS_REMOVED = 3,
        WEBHOOK_UPDATE_ACKNOWLEDGED = 4,
        ERROR = 5,
        PRODUCT_READY = 6,
    }

    public enum PlaidErrorType
    {
        INVALID_REQUEST = 0,
        INVALID_INPUT = 1,
        RATE_LIMIT_EXCEEDED = 2,
        API_ERROR = 3,
        ITEM_ERROR = 4,
        INSTITUTION_ERROR = 5
    }

    /// <summary>
    /// Implicitly numbered 0 through 38. Enum.Parse matches these names case-sensitively unless
    /// ignoreCase is passed.
    /// </summary>
    public enum PlaidErrorCode
    {
        MISSING_FIELDS,
        UNKNOWN_FIELDS,
        INVALID_FIELD,
        INVALID_BODY,
        INVALID_HEADERS,
        NOT_FOUND,
        SANDBOX_ONLY,
        INVALID_API_KEYS,
        UNAUTHORIZED_ENVIRONMENT,
        INVALID_ACCESS_TOKEN,
        INVALID_PUBLIC_TOKEN,
        INVALID_PRODUCT,
        INVALID_ACCOUNT_ID,
        INVALID_INSTITUTION,
        ADDITION_LIMIT,
        AUTH_LIMIT,
        TRANSACTIONS_LIMIT,
        IDENTITY_LIMIT,
        INCOME_LIMIT,
        ITEM_GET_LIMIT,
        RATE_LIMIT,
        INTERNAL_SERVER_ERROR,
        PLANNED_MAINTENANCE,
        INVALID_CREDENTIALS,
        INVALID_MFA,
        ITEM_LOCKED,
        ITEM_LOGIN_REQUIRED,
        ITEM_NO_ERROR,
        ITEM_NOT_SUPPORTED,
        USER_SETUP_REQUIRED,
        MFA_NOT_SUPPORTED,
        NO_ACCOUNTS,
        NO_AUTH_ACCOUNTS,
        PRODUCT_NOT_READY,
        PRODUCTS_NOT_SUPPORTED,
        INSTITUTION_DOWN,
        INSTITUTION_NOT_RESPONDING,
        INSTITUTION_NOT_AVAILABLE,
        INSTITUTION_NO_LONGER_SUPPORTED
    };

    public enum QuickFormType
    {
        QuickView = 1,
        QuickNew = 2,
        OutlookAddinView = 3
    }

    public enum QuickLinkType
    {
        Invalid = -1,
        Home = 1,
        New = 2,
        Query = 3,
        Link = 4,
        Map = 5,
        TrustAccount = 6,
        QuickFind = 7
    }

    /// <summary>
    /// Low is 0, so an unset MailImportance reads as Low, not Normal.
    /// </summary>
    public enum MailImportance
    {
        Low = 0,
        Normal,
        High
    }

    public enum MailSensitivity
    {
        Normal = 0,
        Personal,
        Private,
        Confidential
    }

    public enum MailBodyFormat
    {
        Unspecified = 0,
        Plain,
        HTML,
        RichText
    }

    /// <summary>
    /// Numbered 1 through 4 with no zero member.
    /// </summary>
    public enum RecipientType
    {
        To = 1,
        Cc = 2,
        Bcc = 3,
        From = 4
    }

    /// <summary>
    /// Bits 1, 2, 4, 8 and 16; all five set together give 31.
    /// </summary>
    [Flags]
    public enum LookupOptions
    {
        None = 0,
        Hierarchy = (1 << 0),
        AutoLink = (1 << 1),
        AutoUnLink = (1 << 2),
        PopulateOnLink = (1 << 3),
        PopulateAndReplace = (1 << 4)
    }

    public enum MesaObjectPriority
    {
        Invalid = -1,
        Low,
        Medium,
        High
    }

    public enum LogicalOperator
    {
        Invalid = -1,
        Any,
        All,
        None
    }

    /// <summary>
    /// Counting from Invalid at -1 makes Equals 0 and CustomDate 12.
    /// </summary>
    public enum LegacyOperatorType
    {
        Invalid = -1,
        Equals,                             // =
        DoesNotEqual,                       // <>
        GreatherThan,                       // >
        LessThan,                           // <
        GreatherThanOrEqual,                // >=
        LessThanOrEqual,                    // <=
        IsEmpty,                            // = ""
        IsNotEmpty,                         // <> ""
        DateRange,                          // BETWEEN AND
        DateWildcard,                       // = ~ + 5
        BooleanEquals,                      // = true or = false
        BooleanDoesNotEqual,
        CustomDate,                         // = custom_date_expression
    }

    /// <summary>
    /// UserDefault | SystemDefault evaluates to 3.
    /// </summary>
    [Flags]
    public enum ListDefault
    {
        None = 0,
        UserDefault = 1,
        SystemDefault = 2
    }

    public enum ListFieldType
    {
        Invalid = -1,
        Title,
        SubTitle,
        Sort,
        GridColumn,
        StandardGridColumn
    }

    public enum PLComparePeriods
    {
        None = 0,
        PreviousPeriod,
        PreviousYear,
        YearToDate

    }

    public enum PermissionInheritType
    {
        None = -1,
        IsAdmin = 1,
        UserPermission = 2,
        LegacyPermission = 3,
        Value = 4
    }

    /// <summary>
    /// Fully explicit from -1 to 24, so members can be reordered without changing values.
    /// </summary>
    public enum FieldType
    {
        Invalid = -1,
        Text = 0,
        Numeric = 1,
        Date = 2,
        DateTime = 3,
        Button = 4,
        Label = 5,
        PlugIn = 6,
        Selector = 7,
        Memo = 8,
        URL = 9,
        YesNo = 10,
        PhoneNumber = 11,
        Address = 12,
        EmailAddress = 13,
        Note = 14,
        History = 15,
        Lookup = 16,
        Color = 17,
        File = 18,
        FullText = 19,
        YesNoText = 20,
        ScheduledUsers = 21,
        LookupCollection = 22,
        Unknown = 23,
        None = 24
    }

    /// <remarks>note - if you are going to use bit field here, you probably want to use a bit mask for it in SQL objects export query in order to keep sql objects labels with an integer datatype</remarks>
    [Flags]
    public enum ObjectVisibility
    {
        /// <summary>
        /// All is 0, meaning no bits set, so HasFlag(All) is true for every value. The eight bits
        /// 0x01 to 0x80 together give 0xFF.
        /// </summary>
        All = 0x00,
        NewMenu = 0x01,
        LinkNewMenu = 0x02,
        LinkedItemList = 0x04,
        Search = 0x08,
        AdminOnly = 0x10,
        /// <summary>Types shown on the web (mobile) client, types users added, and types not hidden anywhere.</summary>
        WEB = 0x20,
        UserDefined = 0x40,
        Object_NotHidden = 0x80
    }

    /// <summary>
    /// Marked [Serializable], so its fields take part in binary serialization.
    /// </summary>
    [Serializable]
    public class CBError
    {
        /// <summary>
        /// Maps errMessage to Text and stackTrace to Details. Status stays 0 unless assigned later.
        /// </summary>
        public CBError(string errMessage, string stackTrace)
        {
            this.Text = errMessage;
            this.Details = stackTrace;
        }

        /// <summary>
        /// Leaves Text and Details null and Status 0.
        /// </summary>
        public CBError()
        {
        }

        public string Text { get; set; }
        public int Status { get; set; }
        public string Details { get; set; }
    }

    /// <summary>
    /// Has the same simple name as System.Windows.Forms.ComboBoxStyle, so a file importing both
    /// namespaces must qualify it.
    /// </summary>
    public enum ComboBoxStyle
    {
        Simple,
        DropDown,
        DropDownList
    }

    public enum RunLevel
    {
        None = 0,
        Run = 1,
        Error = 2,
        Finish = 3
    }

    /// <summary>
    /// Has no zero member, so default(LinkedInAction) prints as "0".
    /// </summary>
    [Flags]
    public enum LinkedInAction
    {
        LinkProfile = 1,
        GetIntroduced = 2,
        GetDetails = 4,
        Disconnect = 8
    }

    public enum LinkedInStatus
    {
        NotConnected = 0,
        Connected = 1
    }

    public enum LinkedInPeopleField
    {
        Id = 0,
        FirstName = 1,
        LastName = 2,
        FullName = 3,
        Headline = 4,
        PictureUrl = 5,
        Location = 6,
        ConnectionLevel = 7,
        AuthenticatedProfileUrl = 8,
        Summary = 9
    }

    public enum LinkedInFullProfileField
    {
        Educations = 0,
        Associations = 1,
        Interests = 2
    }

    public enum LinkedInConnectedPeopleField
    {
        PublicProfileUrl = 0,
        Specialties = 1,
        Positions = 2
    }

    public enum LinkedInCompanyField
    {
        Id = 0,
        Name = 1,
        EmployeeCount = 2,
        Industry = 3,
        Location = 4,
        TwitterId = 5,
        WebsiteUrl = 6,
        LogoUrl = 7,
        Description = 8
    }

    public enum FormulaAggregate
    {
        Invalid = -1,
        Average = 0,
        Count = 1,
        Minimum = 2,
        Maximum = 3,
        Sum = 4,
    }

    public enum GridFilterType
    {
        All = 0,
        LinkedItems = 1,
        ItemsWithLookup = 2,
        Query = 3
    }

    public enum ListPickerObjectCheckedTypes
    {
        Invalid = -1,
        None = 0,
        All = 1,
        Some = 2
    }

    /// <summary>
    /// A value type with public fields. Its default has InvokeRequired false and Sender and Command
    /// null, and assignment copies all three.
    /// </summary>
    public struct MenuCommandArgs
    {
        public bool InvokeRequired;
        public object Sender;
        public string Command;
    }

    public enum FormLayoutType
    {
        ItemDetail = 1,
        HomePage = 2
    }

    public enum FormMode
    {
        Invalid = -1,
        View = 0,
        Edit = 1,
        Design = 2,
        Preview = 3
    }

    /// <summary>
    /// NONE is -1, so ERROR is 0 and the default, followed by WARNING 1, INFO 2 and SUCCESS 3.
    /// </summary>
    public enum O365_MessageTypes
    {
        NONE = -1
      , ERROR
      , WARNING
      , INFO
      , SUCCESS
    }

    public enum PaymentUnallocatedObjectType
    {
        [Description("Trust Account")]
        TrustAccount = 0,
        [Description("Retainer Account")]
        RetainerAccount = 1,
        [Description("Client")]
        Client = 2,
        [Description("Matter")]
        Matter = 3,
        [Description("Client Retainer Unallocated")]
        ClientRetainerUnallocated = 4
    }

    /// <summary>
    /// default(PaymentProcessor) is Stripe (0), not None.
    /// </summary>
    public enum PaymentProcessor
    {
        None = -1,
        Stripe = 0,
        LawPay = 1,
        Disabled = 2
    }

    /// <summary>
    /// Both is Operating | Trust, so HasFlag(Operating) is true for Both.
    /// </summary>
    [Flags]
    public enum PaymentProcessorAccountType
    {
        None = 0,
        Operating = 1, // Operating + Retainer
        Trust = 2,
        Both = 3
    }

    public enum KanbanPermissionLevel
    {
        Invalid = 0,
        Read = 1,
        Edit = 2,
        EditAndManageLists = 3,
        Admin = 4
    }

    [Flags]
    public enum PaymentOptions
    {
        None = 0,
        Outstanding = 1,
        CurrentInvoice = 2,
        Custom = 4
    }

    /// <summary>
    /// Percent (3) is PercentInteger0To100 | PercentDouble. HasFlag(Percent) needs both bits, while
    /// (value &amp; Percent) != 0 tests for either. ReadOnly is 128.
    /// </summary>
    [Flags]
    public enum MesaItemValueValidation : int
    {
        None = 0
        , PercentInteger0To100 = 1 << 0
        , PercentDouble = 1 << 1
        , Percent = 3
        , StringGuid = 1 << 2
        , DateTime = 1 << 3
        , DuplicateCheckingField = 1 << 4
        , URL = 1 << 5
        , HTMLEditor = 1 << 6
        , ReadOnly = 1 << 7
    }
}
