/*
 * Collects integer attribute ids into static classes, one per kind of object, so callers name a
 * field instead of writing its number; SalesFields also holds status strings. Most classes start
 * with an ObjectType id and then list that kind's fields. Common fields such as Name (1026) and
 * Description (1211) repeat one value across many classes, and some members are aliases set equal
 * to another constant. The classes have no state and no methods. Every member is a const, so C#
 * copies its value into each assembly that uses it when that assembly is compiled; after a number
 * here changes, those assemblies must be rebuilt to see it.
 */
using System;

namespace MesaUtilities
{
	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>
	public class GenericFields
	{
		/// <summary>
		/// Name, Description and Status hold the values that many other classes repeat as separate
		/// literals, for example CaseFields.Name and SalesFields.Status. A change here does not
		/// reach those copies.
		/// </summary>
		public const int Name = 1026;
		public const int Description = 1211;
		public const int Status = 1245;

		public const int TimeMattersId = 1020;
		public const int TimeSlipsId = 1021;
		public const int TimeSlipsNickName1 = 1022;
		public const int QuickbooksId = 3090;
		public const int QuickbooksRealmId = 3091;
		public const int QuickbooksSyncToken = 3092;
		public const int QuickbooksLastSynced = 3093;
		public const int QuickbooksLinkedId = 3096;
		public const int QuickbooksLinkedSyncToken = 3097;
	}

	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>
	public class ClientPortalFields
	{
		/// <summary>
		/// Several portal ids are 90000 plus the id of a same-named field, for example PortalName =
		/// 90000 + 1026 and PortalDescription = 90000 + 1211. UploadFromPortal has the same value
		/// as AttachmentFields.UploadFromPortal.
		/// </summary>
		public const int PortalIsSharedWith = 90000;
		public const int PortalName = 91026;
		public const int PortalDescription = 91211;
		public const int PortalCreator = 90006;
		public const int UploadFromPortal = 90007;
		public const int PortalMatter = 90010;
		/// <summary>
		/// 91417 is 90000 plus 1417, the value of AttachmentFields.RevisionNumber.
		/// </summary>
		public const int PortalRevisionNumber = 91417;
	}

	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>
	public class ContactFields
	{
		/// <summary>
		/// CompanyId below is an alias of CompanyLookup, so both are 1025.
		/// EmploymentHistoryFields.CompanyId is a different value (3702).
		/// </summary>
		public const int ObjectType = 4;
		public const int FirstName = 1078;
		public const int LastName = 1079;
		public const int MiddleName = 1499;
		public const int FullName = 1500;
		public const int Title = 1046;
		public const int CompanyLookup = 1025;
		public const int CurrentEmployer = 3602;

		/// <summary>
		/// LinkedInId has the same value (1153) here and in CompanyFields. The profile, picture and
		/// summary ids (3626, 3627, 3636) appear only in this class.
		/// </summary>
		public const int LinkedInId = 1153;
		public const int LinkedinProfile = 3626;
		public const int LinkedinPicture = 3627;
		public const int LinkedinSummary = 3636;
		public const int CompanyId = CompanyLookup;
		public const int Description = 1211;
		/// <summary>
		/// The name (item) field every object shares, 1026 as ObjectField.Name.
		/// </summary>
		public const int Item = 1026;
		/// <summary>
		/// These two share 3637 and 3638 with CompanyFields. MatterFields uses 1045 and 1048 for
		/// members with the same names, so matter code must take its ids from MatterFields.
		/// </summary>
		public const int InvoiceRecipient = 3637;
		public const int EmailInvoice = 3638;
	}

	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>
	public class CompanyFields
	{
		public const int ObjectType = 3;
		public const int IsClient = 1003;
		public const int URL = 1094;
		public const int LinkedInId = 1153;
		public const int Name = 1026;
		/// <summary>
		/// PhoneNumber equals PhoneFields.FormattedNumber (1035), not PhoneFields.CleanNumber
		/// (1036).
		/// </summary>
		public const int PhoneNumber = 1035;
		public const int Address = 1023;
		public const int InvoiceRecipient = 3637;
		public const int EmailInvoice = 3638;
		/// <summary>
		/// Key is 4000 here and in MatterFields.
		/// </summary>
		public const int Key = 4000;
		/// <summary>
		/// The bill-to ids run 3639 to 3642 in order. MatterFields has bill-to members with the
		/// same names at 1056 to 1059.
		/// </summary>
		public const int BillToContactName = 3639;
		public const int BillToCompanyName = 3640;
		public const int BillToAddress  = 3641;
		public const int BillToPhone = 3642;
		public const int ClientNumber = 3643;
		/// <summary>
		/// AccountName and AccountUrl are aliases that compile to 1026 and 1094, the values of Name
		/// and URL.
		/// </summary>
		public const int AccountName = Name;
		public const int AccountUrl = URL;
	}

	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>
	public class AddressFields
	{
		public const int ObjectType = 53;
		/// <summary>
		/// Line1 to Country run 1027 to 1033 in order, and County stands apart at 1395. Address1
		/// and ZipCode below are aliases of Line1 and Zip.
		/// </summary>
		public const int Line1 = 1027;
		public const int Line2 = 1028;
		public const int Line3 = 1029;
		public const int City = 1030;
		public const int State = 1031;
		public const int Zip = 1032;
		public const int Country = 1033;
		public const int County = 1395;
		public const int Address1 = Line1;
		public const int ZipCode = Zip;
	}

	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>
	public class PhoneFields
	{
		public const int ObjectType = 58;
		public const int FormattedNumber = 1035;
		public const int CleanNumber = 1036;
		public const int Extension = 1080;
		public const int AreaCode = 1396;
		/// <summary>
		/// These two follow a pattern used by many classes here: the id is ObjectType × 100 + n, so
		/// 58 × 100 + 1 = 5801.
		/// </summary>
		public const int CountryCode = 5801;
		public const int PhoneMaskId = 5802;
		/// <summary>
		/// Phone is an alias of CleanNumber (1036) and FormattedPhone is an alias of
		/// FormattedNumber (1035). Phone gives the clean form, not the formatted one.
		/// </summary>
		public const int Phone = CleanNumber;
		public const int FormattedPhone = FormattedNumber;
	}

	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>
	public class EmailAddressFields
	{
		public const int ObjectType = 7;
		public const int EmailAddress = 1259;
	}

	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>
	public class ActivityFields
	{		
		/// <summary>
		/// ObjectType, Class and ClassTask are all 2, and ClassAppointment is 1. These are separate
		/// constants with equal values, so a switch that used two of them as case labels would not
		/// compile.
		/// </summary>
		public const int ObjectType = 2;
		public const int CalendarObjectType = 2222;
		public const int ScheduledFor = 22;
		public const int ScheduledUsers = 23;
		public const int StartDate = 1216;
		public const int EndDate = 1217;
		public const int OriginalStartDate = 1218;
		public const int OriginalEndDate = 1219;
		public const int Location = 1220;
		public const int AllDayEvent = 1221;
		public const int RollForward = 1228;
		public const int Color = 1231;
		public const int ReminderEnabled = 1233;
		/// <summary>
		/// EmailReminderEnabled has the same value, 1235, as AttachmentFields.FilePath. Only the
		/// class a constant comes from tells the two apart.
		/// </summary>
		public const int EmailReminderEnabled = 1235;
		public const int EmailReminderOptions = 1236;
		public const int EmailRecipients = 1237;
		public const int ReminderDateTime = 1264;
		public const int ScheduledBy = 1270;
		public const int HideDetailsAndShowAs = 1294;
		/// <summary>
		/// PercentComplete has the same value, 1417, as AttachmentFields.RevisionNumber.
		/// </summary>
		public const int PercentComplete = 1417;
		public const int CompletionDate = 1418;
		public const int RemindScheduledFor = 1435;
		public const int RecurrenceSettings = 1437;

		public const int TopLevelClass = 1551;

		/// <summary>
		/// PortalColorID is 90000 + Color (1231) and PortalLocation is 90000 + Location (1220).
		/// </summary>
		public const int PortalColorID = 91231;
		public const int PortalLocation = 91220;

		public const int Class = 2;
		public const int ClassAppointment = 1;
		public const int ClassTask = 2;

		/// <summary>
		/// The relationship ids 7 to 10 form their own small set. Their values overlap ObjectType
		/// ids, for example EmailAddressFields.ObjectType is also 7.
		/// </summary>
		public const int RelationshipScheduledWith = 7;
		public const int RelationshipScheduledBy = 8;
		public const int RelationshipScheduledFor = 9;
		public const int RelationshipAlsoRemind = 10;

		/// <summary>
		/// The trigger and deadline ids share the 1290 to 1298 block with HideDetailsAndShowAs at
		/// 1294.
		/// </summary>
		public const int IsTriggerDate = 1290;
		public const int DeadlineNumber = 1291;
		public const int DeadlineID = 1293;
		public const int TriggerName = 1295;
		public const int TriggerDateActID = 1296;
		public const int DeadlineCode = 1298;
		public const int SyncWithOffice365 = 1238;
		public const int O365EventBody = 2001;
	}

	public class ProjectFields
	{
		/// <summary>
		/// The project-only fields use 45 × 100 + n, from StartDate 4502 to HighlightColor 4504.
		/// Description reuses the shared 1211.
		/// </summary>
		public const int ObjectType = 45;
		public const int Description = 1211;
		public const int StartDate = 4502;
		public const int EndDate = 4503;
		public const int HighlightColor = 4504;
	}

	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>		
	public class ForecastFields
	{
		/// <summary>
		/// The class names two object types, 44 and 66. ShowOpportunitiesThroughDate is 44 × 100 +
		/// 1 = 4401, while ForecastTotal and ShowInactives are in the 13xx and 14xx range.
		/// </summary>
		public const int ObjectTypeForecast = 44;
		public const int ObjectTypeRollupForecast = 66;
		public const int ForecastTotal = 1352;
		public const int ShowInactives = 1447;
		public const int ShowOpportunitiesThroughDate = 4401;
	}

	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>
	public class OpportunityFields
	{
		/// <summary>
		/// Every value here except SaleDate appears again in SalesFields. ObjectType there is
		/// called ObjectTypeOpportunity, and Value is called PotentialValue.
		/// </summary>
		public const int ObjectType = 6;
		public const int CompanyLookup = 1025;
		public const int Probability = 1248;
		public const int SaleDate = 1249;
		public const int SalesStage = 1257;
		public const int ContactLookup = 1348;
		public const int Value = 1349;
		public const int ExpectedRevenue = 1438;
	}

	public class SalesFields
	{
		public const int ObjectTypeOpportunity = 6;
		public const int ObjectTypeLead = 43;

		/// <summary>
		/// StartDate (1288) has no counterpart in OpportunityFields.
		/// </summary>
		public const int StartDate = 1288;
		public const int CompanyLookup = 1025;
		public const int ContactLookup = 1348;
		public const int PotentialValue = 1349;
		public const int Probability = 1248;
		public const int ExpectedRevenue = 1438;
		public const int SalesStage = 1257;
		public const int Status = 1245;

		/// <summary>
		/// These are text values, not ids. The string == operator and string.Equals without options
		/// compare ordinally and case-sensitively, so "won" would not match SalesStatusWon.
		/// </summary>
		public const string SalesStatusNew = "New";
		public const string SalesStatusWorking = "Working";
		public const string SalesStatusWon = "Won";
		public const string SalesStatusLost = "Lost";
		public const string SalesStatusConverted = "Converted";
		public const string SalesStatusForecasted = "Forecasted";
		public const string SalesStatusDisqualified = "Disqualified";
	}

	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>		
	public class CaseFields
	{
		/// <summary>
		/// CaseFields, ContractFields and AssetFields share CompanyLookup 1025 and UniqueId 1458.
		/// ContactLookup is 1348 here but 1364 in ContractFields and AssetFields, so the class
		/// matters when reading a contact link.
		/// </summary>
		public const int ObjectType = 34;
		public const int Name = 1026;
		public const int CompanyLookup = 1025;
		public const int ContactLookup = 1348;
		public const int Priority = 1261;
		public const int DateReported = 1402;
		public const int UniqueId = 1458;
		public const int Resolution = 1280;
		/// <summary>
		/// DateClosed and ClosedBy (1459, 1460) have the same values as
		/// CallFields.ScheduledFollowUp and CallFields.ActualFollowUp.
		/// </summary>
		public const int DateClosed = 1459;
		public const int ClosedBy = 1460;
	}

	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>		
	public class ContractFields
	{
		public const int ObjectType = 67;
		public const int CompanyLookup = 1025;
		public const int ContactLookup = 1364;
		/// <summary>
		/// AssetLookup (1440) appears only in this class.
		/// </summary>
		public const int AssetLookup = 1440;
		public const int UniqueId = 1458;
	}

	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>		
	public class AssetFields
	{
		public const int ObjectType = 68;
		public const int CompanyLookup = 1025;
		public const int ContactLookup = 1364;
		public const int UniqueId = 1458;
	}

	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>
	public class EmailFields
	{
		public const int ObjectType = 16;
		/// <summary>
		/// FileDate and FileSize have the same values as in AttachmentFields. The email-only ids
		/// run from 1601 to 1632 with gaps at 1608 and 1627 to 1631.
		/// </summary>
		public const int FileDate = 1111;
		public const int FileSize = 1414;
		public const int Direction = 1601;
		public const int SenderName = 1602;
		public const int SenderAddress = 1603;
		public const int SenderEmailType = 1604;
		public const int To = 1605;
		public const int CC = 1606;
		public const int BCC = 1607;
		/// <summary>
		/// Subject has the same value, 1026, as the Name constants in other classes.
		/// </summary>
		public const int Subject = 1026;
		public const int BodyFormat = 1609;
		public const int BodyText = 1610;
		public const int BodyHtml = 1611;
		public const int AttachmentCount = 1612;
		public const int AttachmentSize = 1613;
		public const int ReceivedDate = 1614;
		public const int SentDate = 1615;
		public const int Importance = 1616;
		public const int WasAutoForwarded = 1617;
		public const int ConversationTopic = 1618;
		public const int OutlookEntryId = 1619;
		public const int HasCoversheet = 1620;
		public const int InternetCodePage = 1621;
		public const int IsIpFax = 1622;
		public const int Sensitivity = 1623;
		public const int Size = 1624;
		public const int AttachementNames = 1625;
		public const int isMSG = 1626;
		public const int BillingEntry = 1632;
		/// <summary>
		/// The address of an email address object (EmailAddressFields).
		/// </summary>
		public const int Email = EmailAddressFields.EmailAddress;
	}

	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>
	public class AttachmentFields
	{
		public const int ObjectType = 17;
		/// <summary>
		/// The file metadata ids run from 1408 to 1417. FileDate (1111) and FileSize (1414) are
		/// shared with EmailFields.
		/// </summary>
		public const int FileDate = 1111;
		public const int FilePath = 1235;
		public const int FileCreateDate = 1408;
		public const int FileAccessedDate = 1409;
		public const int FileModifiedDate = 1410;
		public const int IsBase64Format = 1411;
		public const int FileAttributes = 1412;
		public const int FileSize = 1414;
		public const int IsCompressed = 1415;
		public const int IsEncrypted = 1416;
		public const int RevisionNumber = 1417;
		/// <summary>
		/// These five are seven-digit ids starting at 1000239. Description here is 1000247, not the
		/// shared 1211.
		/// </summary>
		public const int Matter = 1000239;
		public const int ClientContact = 1000240;
		public const int ClientCompany = 1000241;
		public const int Category = 1000242;
		public const int Description = 1000247;
		public const int UploadFromPortal = 90007;
	}

	public class CallFields
	{
		public const int ObjectType = 15;
		/// <summary>
		/// Notes reuses 1211 and Results reuses 1245, the values other classes use for Description
		/// and Status. PhoneNumber is 1035, as in CompanyFields.
		/// </summary>
		public const int Notes = 1211;
		public const int PhoneNumber = 1035;
		public const int Results = 1245;
		public const int ScheduledFollowUp = 1459;
		public const int ActualFollowUp = 1460;
		public const int OriginalCallDate = 1461;
		public const int Duration = 1542;
		public const int Callee = 1034;
		/// <summary>
		/// ContactName, ContactTitle, Email and Address run from 1501 to 1504. Email here is not
		/// EmailAddressFields.EmailAddress (1259).
		/// </summary>
		public const int ContactName = 1501;
		public const int ContactTitle = 1502;
		public const int Email = 1503;
		public const int Address = 1504;
	}

	public class InvoiceFields
	{
		public const int ObjectType = 30;
		public const int Description = 1211;
		/// <summary>
		/// Invoice-only ids use 30 × 100 + n, starting with InvoiceNumber at 3001. The totals and
		/// balances start at 3051. The last four members are seven-digit ids outside that scheme.
		/// </summary>
		public const int InvoiceNumber = 3001;
		public const int IssueDate = 3002;
		public const int TaxRate = 3003;
		public const int Company = 3004;
		public const int StartDate = 3005;
		public const int EndDate = 3006;
		public const int Terms = 3007;
		public const int IsConsolidated = 3008;
		public const int IsPosted = 3009;
		public const int GeneratedAttachment = 3017;
		public const int Subtotal = 3051;
		public const int Payments = 3052;
		public const int Balance = 3053;
		public const int InvoiceTotal = 3054;
		public const int Tax = 3055;
		public const int TaxableItemTotal = 3056;
		public const int NonTaxableItemTotal = 3057;
		public const int PostedBalance = 3058;
		public const int DiscountPercent = 3062;
		public const int DiscountTotal = 3063;
		public const int Credits = 3064;
		public const int DiscountAmount = 3065;
		public const int DiscountableTotal = 3066;
		public const int ConvertedToFlatRate = 3067;
		public const int ExpensesTotal = 3068;
		public const int FeeTotal = 3069;
		public const int DueDate = 3070;
		public const int AdjustmentTimeHours = 3071;
		public const int AdjustmentTimeAmount = 3072;
		public const int AdjustmentExpenseAmount = 3073;
		public const int AdjustmentTotal = 3074;
		public const int PostFlatRateFeeTotal = 3075;
		public const int PostFlatRateExpenseTotal = 3076;
		public const int PostFlatRateSummary = 3077;
		public const int UseFlatRateSummary = 3078;
		public const int LastPostSnapshot = 3079;
		public const int Interest = 3080;
		public const int FeeBalance = 3081;
		public const int ExpensesBalance = 3082;
		public const int TaxBalance = 3083;
		public const int InterestBalance = 3084;
		public const int IsInterestManual = 3085;
		public const int LssSequence = 3086;
		public const int IsSplitBill = 3087;
		/// <summary>
		/// TemplateName through LastEmailStatus (3094 to 3097) share their values with
		/// ProductLineItemFields.QuickbooksChanged and with GenericFields.QuickbooksLinkedId and
		/// QuickbooksLinkedSyncToken. The number alone does not show which constant produced it.
		/// </summary>
		public const int TemplateName = 3094;
		public const int EmailMessage = 3095;
		public const int LastEmailSent = 3096;
		public const int LastEmailStatus = 3097;
		public const int FeeArrangement = 3098;
		public const int IsFlatRateTaxable = 3099;
		public const int Case = 1000151;
		public const int BillToContact = 1000152;
		public const int Attorney = 1000154;
		public const int Status = 1000183;
	}

	public class ConsolidatedBillFields
	{
		public const int ObjectType = 69;
		/// <summary>
		/// The consolidated-bill fields run from 69 × 100 + 1 = 6901 to 6910. Status is the
		/// seven-digit 1000900.
		/// </summary>
		public const int ConsolidatedBillNumber = 6901;
		public const int IssueDate = 6902;
		public const int Payments = 6903;
		public const int Credits = 6904;
		public const int Balance = 6905;
		public const int BillTotal = 6906;
		public const int IsPosted = 6907;
		public const int Client = 6908;
		public const int LastPostSnapshot = 6909;
		public const int GeneratedAttachment = 6910;
		public const int Status = 1000900;
	}

	public class ProductFields
	{
		public const int ObjectType = 31;
		public const int Description = 1211;
		public const int Price = 3102;
		public const int IsTaxable = 3103;
		/// <summary>
		/// Taxable and BillingRate are aliases of IsTaxable (3103) and Price (3102).
		/// </summary>
		public const int Taxable = IsTaxable;
		public const int BillingRate = Price;
		public const int IncomeAcctId = 3104;
		public const int ExpenseAcctId = 3105;
		public const int ProductType = 3106;
		public const int ExpenseType = 3107;
		public const int LEDESCode = 3108;

		/// <summary>
		/// These class ids reuse 1 to 4, values that also occur as ActivityFields class ids and as
		/// some ObjectType ids. Only the constant's name and class tell them apart.
		/// </summary>
		public const int ClassTime = 1;
		public const int ClassExpense = 2;
		public const int ClassSecondaryCode = 3;
		public const int ClassLCode = 4;
	}

	public class ProductLineItemFields
	{
		public const int ObjectType = 32;
		public const int Description = 1211;
		/// <summary>
		/// This one and the shared Description are the only ids here outside the 32 × 100 + n block
		/// that starts at 3201.
		/// </summary>
		public const int QuickbooksChanged = 3094;
		public const int Quantity = 3201;
		public const int Price = 3202;
		public const int IsTaxable = 3203;
		public const int ProductName = 3204;
		public const int Document = 3217;
		public const int Invoice = 3230;
		public const int Product = 3231;
		public const int SplitBillingBaseEntry = 3232;
		public const int Total = 3251;
		public const int EntryDate = 3252;
		public const int User = 3253;
		public const int Type = 3254;
		public const int NonBillable = 3255;
		public const int HideFromInvoice = 3256;
		public const int IsFlatRate = 3257;
		public const int Notes = 3258;
		public const int Check = 3261;
		public const int StartTime = 3265;
		public const int EndTime = 3266;
		public const int RawQuantity = 3267;
		public const int SecondaryProduct = 3268;
		public const int ActualQuantity = 3269;
		public const int ActualPrice = 3270;
		/// <summary>
		/// These pair by name with NonBillable and HideFromInvoice (3255, 3256).
		/// </summary>
		public const int PreFlatNonBillable = 3271;
		public const int PreFlatHideFromInvoice = 3272;
		
		// expenses:
		public const int VendorBill = 3275;
		public const int Vendor = 3276;
		public const int FlatRateAdjustment = 3277;
		public const int Account = 3280;
		public const int CreditCardAccount = 3281;
		public const int Payee = 3282;
		public const int DebitAccount = 3283;

		public const int NonBillableQuantity = 3284;
		public const int ReportingBillableQuantity = 3285;

		/// <summary>
		/// The split-billing ids run without a gap from 3286 to 3293. SplitBillingBaseEntry stands
		/// apart at 3232.
		/// </summary>
		public const int SplitBillingPercentage = 3286;
		public const int SplitBillingBaseActualQty = 3287;
		public const int SplitBillingBaseActualPrice = 3288;
		public const int SplitBillingBaseBillableQty = 3289;
		public const int SplitBillingBaseBillablePrice = 3290;
		public const int SplitBillingBaseMatter = 3291;
		public const int SplitBillingGeneratingMatter = 3292;
		public const int SplitBillingParentMatter = 3293;

		public const int CreditQuantity = 3295;
		public const int ApprovalStatus = 3296;
		public const int Email = 3297;
	}

	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>
	public class MatterFields
	{
		/// <summary>
		/// ObjectType is 1001, while most classes here use a two-digit object type. Most matter
		/// fields fall in 1045 to 1096. MatterStatus and Client are seven-digit ids, and
		/// NextBillDate is 100195.
		/// </summary>
		public const int ObjectType = 1001;
		public const int Originators = 24;
		public const int BillingPartner = 1027;
		public const int InvoiceRecipient = 1045;
		public const int EmailInvoice = 1048;
		public const int UseClientSettingsToEmailInvoice = 1047;
		public const int Key = 4000;
		public const int BillToContactName = 1056;
		public const int BillToCompanyName = 1057;
		public const int BillToAddress = 1058;
		public const int BillToPhone = 1059;
		public const int ResponsibleAttorney = 1055;
		public const int ManagerPartnerPercent = 1061;
		public const int OpenDate = 1050;
		public const int CloseDate = 1051;
		public const int partnerOne = 1060;
		public const int partnerTwo = 1062;
		public const int ClaimNumber = 1070;
		public const int ClaimRepresentative = 1071;
		public const int ClientMatterId = 1072;
		public const int SplitsBill = 1073;
		public const int IsSplitTo = 1074;
		public const int MatterStatus = 1000049;
		public const int Client = 1000022;
		public const int StateCode = 1075;
		public const int ToolSetId = 1076;
		public const int MatterNumber = 1083;
		public const int ClientPoNumber = 1085;
		public const int ClientTaxId = 1086;
		public const int InvoiceCurrency = 1091;  // Currency code
		public const int InvoiceTaxCurrency = 1092;  // Currency code
		public const int InvoiceAccountType = 1093; // Account Type
		public const int NextBillDate = 100195;
		public const int FlatFeeAmount = 1096;
		public const int PracticeArea = 1054;

		/// <summary>
		/// PortalOpenDate, PortalCloseDate and PortalResponsibleAttorney are 90000 plus 1050, 1051
		/// and 1055. PortalMatterStatus is 90049, not 90000 plus MatterStatus.
		/// </summary>
		public const int PortalMatterStatus = 90049;
		public const int PortalOpenDate = 91050;
		public const int PortalCloseDate = 91051;
		public const int PortalResponsibleAttorney = 91055;
		public const int PortalContactPhone = 91027;
		public const int PortalContactEmail = 91028;
		public const int PortalFirmAddress = 91029;
	}

	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>
	public class PaymentFields
	{
		/// <summary>
		/// Payment-only ids use 48 × 100 + n, starting with Amount at 4801.
		/// </summary>
		public const int ObjectType = 48;
		public const int Notes = 1211;

		public const int Amount = 4801;
		public const int DateReceived = 4802;
		public const int PaymentType = 4803;
		public const int ReferenceNumber = 4804;
		public const int Account = 4805;
		public const int Deposit = 4807;
		/// <summary>
		/// Reversal has the same value, 4901, as TransactionFields.Reversal.
		/// </summary>
		public const int Reversal = 4901;
		/// <summary>
		/// Contact, Company, AppliedAmount, Balance and UnappliedBalance have the same values
		/// (4832, 4833 and 4851 to 4853) as in CreditFields, so either class yields the same id for
		/// these members.
		/// </summary>
		public const int Contact = 4832;
		public const int Company = 4833;
		public const int Transaction = 4835;
		public const int IsTrustDeposit = 4836;
		
		public const int AppliedAmount = 4851;
		public const int Balance = 4852;
		public const int UnappliedBalance = 4853;

	}

	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>
	public class PaymentDistributionFields
	{
		/// <summary>
		/// Most fields here mirror CreditDistributionFields with the same last two digits, for
		/// example Amount 3301 against 5001 and Invoice 3330 against 5030. PostedInvoice 3333 and
		/// BillableObject 3399 are the same values in both classes.
		/// </summary>
		public const int ObjectType = 33;
		public const int Amount = 3301;
		public const int DistributionDate = 3302;
		public const int Invoice = 3330;
		public const int Payment = 3332;
		public const int PostedInvoice = 3333;
		public const int FeeTotal = 3305;
		public const int ExpenseTotal = 3306;
		public const int TaxTotal = 3307;
		public const int InterestTotal = 3308;
		public const int FinanceChargeAccountId = 3309;
		public const int SalesTaxLiabilityAccountId = 3310;
		public const int BillableObject = 3399;
		/// <summary>
		/// NegativeInvoice (4902) directly follows PaymentFields.Reversal (4901).
		/// </summary>
		public const int NegativeInvoice = 4902; 
	}

	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>
	public class CreditFields
	{
		public const int ObjectType = 47;
		public const int Notes = 1211;
		/// <summary>
		/// The credit-only ids use 47 × 100 + n, from 4701 to 4705.
		/// </summary>
		public const int Invoice = 4701;
		public const int Amount = 4702;
		public const int DateIssued = 4703;
		public const int CreditType = 4704;
		public const int ReferenceNumber = 4705;
		public const int Contact = 4832;
		public const int Company = 4833;
		public const int AppliedAmount = 4851;
		public const int Balance = 4852;
		public const int UnappliedBalance = 4853;
	}

	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>
	public class CreditDistributionFields
	{
		public const int ObjectType = 50;
		public const int Amount = 5001;
		public const int DistributionDate = 5002;
		public const int Invoice = 5030;
		public const int Credit = 5047;
		public const int PostedInvoice = 3333;
		public const int FeeTotal = 5005;
		public const int ExpenseTotal = 5006;
		public const int TaxTotal = 5007;
		public const int InterestTotal = 5008;
		public const int FinanceChargeAccountId = 5009;
		public const int SalesTaxLiabilityAccountId = 5010;
		public const int BillableObject = 3399;
	}

	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>
	public class RefundFields
	{
		/// <summary>
		/// Refund ids use 51 × 100 + n (5101 to 5108). The exceptions are ToBePrinted at 6112 and
		/// the shared Notes 1211.
		/// </summary>
		public const int ObjectType = 51;
		public const int Notes = 1211;
		public const int Amount = 5101;
		public const int RefundDate = 5102;
		public const int Company = 5103;
		public const int Contact = 5104;
		public const int Type = 5105;
		public const int ReferenceNumber = 5106;
		public const int Account = 5107;
		public const int Check = 5108;
		public const int ToBePrinted = 6112;
	}

	/// <summary>
	///  See Attribute_Info.attn_id in Attribute Designer
	/// </summary>
	public class RefundDistributionFields
	{
		public const int ObjectType = 52;
		/// <summary>
		/// These ids use 52 × 100 + n. Refund (5251) points back to a RefundFields record.
		/// </summary>
		public const int PostedInvoice = 5201;
		public const int Amount = 5204;
		public const int Refund = 5251;
		public const int UnallocatedId = 5252;
	}

	public class TransactionFields
	{
		public const int ObjectType = 35;
		public const int TransactionDate = 3501;
		public const int CreditAmount = 3502;
		public const int DebitAmount = 3503;
		public const int MethodType = 3504;
		public const int AccountType = 3505;
		public const int Type = 3506;
		/// <summary>
		/// Notes is 3507 here, not the 1211 that the other Notes constants use.
		/// </summary>
		public const int Notes = 3507;
		public const int PayTo = 3508;
		public const int Check = 3509;
		public const int Value = 3510;
		public const int TypeID = 3511;
		public const int Account = 3520;
		public const int BankAccount = 3521;
		public const int LiabilityAccount = 3522;

		public const int Invoice = 3530;
		public const int PostedInvoice = 3533;
		public const int Contact = 3534;
		public const int PaymentDistribution = 3539;
		public const int RelatedTransaction = 3540;
		public const int Voided = 3541; 

		public const int Payment = 3548; // AR Payment
		public const int TrustAccount = 3549;
		public const int TrustBankTransferFields = 3572;
		public const int Deposit = 3573; // AR Deposit
		/// <summary>
		/// These aliases compile to the same numbers as TransactionDate, Type, Notes, Payment and
		/// Deposit, so either name of a pair gives the same id.
		/// </summary>
		public const int PostedDate = TransactionDate;
		public const int TransactionType = Type;
		public const int TransactionDescription = Notes;
		public const int PaymentID = Payment;
		public const int DepositId = Deposit;
		public const int Matter = 3531;
		public const int InvoiceUnitId = 3532;
		public const int RelatedTransactionID = 3542;
		public const int TrustCheckGUID = 3543;

		/// <summary>
		/// Same value as PaymentFields.Reversal.
		/// </summary>
		public const int Reversal = 4901; // AR Reversal
	}

	public class EmploymentHistoryFields
	{
		public const int ObjectType = 37;
		public const int Title = 3701;
		public const int Employer = 3702;
		public const int StartDate = 3703;
		public const int EndDate = 3704;
		public const int Description = 3706;
		/// <summary>
		/// CompanyId aliases Employer (3702), unlike ContactFields.CompanyId (1025). Item is the
		/// shared 1026.
		/// </summary>
		public const int CompanyId = Employer;
		public const int Item = 1026;
	}

	public class EmployerFields
	{
		public const int ObjectType = 38;
		/// <summary>
		/// Employer ids use 38 × 100 + n.
		/// </summary>
		public const int Address = 3801;
		public const int Website = 3802;
	}
}
