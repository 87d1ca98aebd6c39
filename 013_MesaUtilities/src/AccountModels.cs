using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using MesaUtilities.EntityFramework;

namespace MesaUtilities
{
	/// <summary>
	/// Read from AccountDetailView; id is the column-mapped alias for AccountId, so both always
	/// hold the same value.
	/// </summary>
	[Table("AccountDetailView")]
	public class AccountModel : IEntityObject
	{
		[Column("AccountId")]
		public int id { get { return this.AccountId; } set { this.AccountId = value; } }
		/// <summary>
		/// The id of the Account
		/// </summary>
		[NotMapped]
		public int AccountId { get; set; }
		/// <summary>
		/// The name of the account
		/// </summary>
		public string AccountName { get; set; }
		/// <summary>
		/// The account type id that this account belongs to
		/// </summary>
		public int AccountTypeId { get; set; }
		/// <summary>
		/// The name of the Account Type this account belongs to
		/// </summary>
		public string AccountTypeName { get; set; }
		/// <summary>
		/// The id of the parent account
		/// </summary>
		public int? ParentAccountId { get; set; }
		/// <summary>
		/// The name of the parent account, if it has one
		/// </summary>
		public string ParentAccountName { get; set; }
		/// <summary>
		/// The description of the account
		/// </summary>
		public string Description { get; set; }
		/// <summary>
		/// A rule as to when to download the banking account activity
		/// </summary>
		public int NumDaysFirstConnect { get; set; }
        /// <summary>
        /// A hex-string for check colors
        /// </summary>
        public string CheckColor { get; set; }
		/// <summary>
		/// Account subtype id
		/// </summary>
		public int? AccountSubtypeId { get; set; }
        /// <summary>
        /// the order in which the accounts was assigned
        /// </summary>
        [NotMapped]
        public int CategorySortOrder { get; set; }
		/// <summary>
		/// The name of the account subtype
		/// </summary>
		public string AccountSubtypeName { get; set; }
		/// <summary>
		/// The associated routing number
		/// </summary>
		public string RoutingNumber { get; set; }
		/// <summary>
		/// The account number
		/// </summary>
		public string AccountNumber { get; set; }
		/// <summary>
		/// The Torlaro copy of the account number
		/// </summary>
		public string TorlaroAccountNumber { get; set; }
		/// <summary>
		/// The original account number
		/// </summary>
		public string OriginalAccountNumber { get; set; }
		/// <summary>
		/// The last check number
		/// </summary>
		public string LastCheckNumber { get; set; }
		/// <summary>
		/// The Next check number
		/// </summary>
		[NotMapped]
		public string NextCheckNumber { get; set; }
		/// <summary>
		/// The name of the Financial Institution that holds this account 
		/// </summary>
		public string FinancialInstitution { get; set; }
		/// <summary>
		/// Whether to use the balance instead of basing on debits and credits from the datebase
		/// </summary>
		[NotMapped]
		public bool UseBalance { get; set; }
		/// <summary>
		/// The Segment Values that are needed to calculate the balance for this account 
		/// </summary>
		public SegmentValues[] Values { get; set; }
        /// <summary>
        /// Whether this bank account is a Checking account or not
        /// </summary>
        [Column("IsChecking")]
        public bool IsCheckingAccount { get; set; }
        /// <summary>
        /// Whether this bank account is a Savings account or not
        /// </summary>
        [Column("IsSavings")]
        public bool IsSavingsAccount { get; set; }
		/// <summary>
		/// The calculated balance for this bank account in its native currency
		/// </summary>
		[NotMapped]
		public decimal Balance { get; set; }
		/// <summary>
		/// The string of the balance for this account in the currency 
		/// </summary>
		public string BalanceString { get { return this.Balance.ToString("C"); } }
		/// <summary>
		/// Does this account have child accounts?
		/// </summary>
		public bool IsParent { get { if (this.ChildAccounts.Count > 0) { return true; } return false; } }
		/// <summary>
		/// The online information sent back from the Bank API
		/// </summary>
		public OnlineAccountModel OnlineInformation { get; set; }
		/// <summary>
		/// The list of child accounts
		/// </summary>
		[NotMapped]
		public List<AccountModel> ChildAccounts { get; set; }
		/// <summary>
		/// The AccountTypeModel that represents this account
		/// </summary>
		[NotMapped]
		public AccountTypeModel AccountTypeModel { get; set; }
		/// <summary>
		/// The Category that this Account belongs to
		/// </summary>
		[Column("Category")]
		public string AccountTypeCategory { get; set; }

		/// <summary>
		/// ChildAccounts starts empty because IsParent reads its Count and would throw on null.
		/// </summary>
		public AccountModel()
		{
			this.ParentAccountId = null;
			this.ChildAccounts = new List<AccountModel>();
			this.AccountTypeModel = new AccountTypeModel();
			this.Balance = 0M;
			this.AccountSubtypeId = null;
			this.IsCheckingAccount = false;
			this.IsSavingsAccount = false;
		}
	}
	/// <summary>
	/// Flattened copy of AccountModel; SegmentedAccountNumber is not filled by
	/// InitFromAccountModel.
	/// </summary>
	public class AccountModelLite
	{
		public int AccountId { get; set; }
		public string AccountName { get; set; }
		public int AccountTypeId { get; set; }
		public string AccountTypeName { get; set; }
		public string AccountTypeCategory { get; set; }
		public string AccountDescription { get; set; }
		public int AccountNumDaysFirstConnect { get; set; }
		public string TorlaroAccountNumber { get; set; }
		public string SegmentedAccountNumber { get; set; }
		public string OriginalAccountNumber { get; set; }
		public SegmentValues[] SegmentValues { get; set; }

		public AccountModelLite()
		{

		}

		/// <summary>
		/// model must be non-null. SegmentValues shares the same array as the model instead of
		/// copying it.
		/// </summary>
		public AccountModelLite(AccountModel model)
		{
			this.InitFromAccountModel(model);
		}

		public void InitFromAccountModel(AccountModel model)
		{
			AccountId = model.AccountId;
			AccountName = model.AccountName;
			AccountTypeId = model.AccountTypeId;
			AccountTypeName = model.AccountTypeName;
			AccountTypeCategory = model.AccountTypeCategory;
			AccountDescription = model.Description;
			AccountNumDaysFirstConnect = model.NumDaysFirstConnect;
			TorlaroAccountNumber = model.TorlaroAccountNumber;
			OriginalAccountNumber = model.OriginalAccountNumber;
			this.SegmentValues = model.Values;
		}
	}
    public class CheckInformation
    {
        public string CheckColor { get; set; }
        public string RoutingNumber { get; set; }
        public string AccountNumber { get; set; }
        [NotMapped]
        public decimal Balance { get; set; }
        public string BalanceString { get; set; }
    }
	/// <summary>
	/// Online Account
	/// </summary>
	[ComplexType]
	public class OnlineAccountModel
	{
		[Column("OnlineId")]
		public int? OnlineId { get; set; }
		[Column("OnlineName")]
		public string OnlineName { get; set; }
		[Column("OnlineOfficialName")]
		public string OnlineOfficialName { get; set; }
		[Column("OnlineMask")]
		public string OnlineMask { get; set; }
		[Column("OnlineType")]
		public string OnlineType { get; set; }
		[Column("OnlineSubtype")]
		public string OnlineSubtype { get; set; }
		[Column("OnlineBank")]
		public string OnlineBank { get; set; }
		[Column("OnlineIsActive")]
		public bool? OnlineIsActive { get; set; }
		[Column("OnlineBalance")]
		public decimal? OnlineBalance { get; set; }
		[Column("OnlineAvailableBalance")]
		public decimal? OnlineAvailableBalance { get; set; }
		[Column("OnlineLastDownloadDate")]
		public DateTime? OnlineLastDownloadDate { get; set; }
		[Column("OnlinePendingTransactions")]
		public int? OnlinePendingTransactions { get; set; }
	}
	/// <summary>
	/// AccountType
	/// </summary>
	public class AccountTypeModel
	{
		public int AccountTypeId { get; set; }
		public string AccountTypeName { get; set; }
		public bool IncreaseCredit { get; set; }
		/// <summary>
		/// An account type that increases on credit decreases on debit, and the reverse; the
		/// default is debit-increasing.
		/// </summary>
		public string ToIncrease { get { if (this.IncreaseCredit) { return "Credit"; } return "Debit"; } }
		public string ToDecrease { get { if (this.IncreaseCredit) { return "Debit"; } return "Credit"; } }

		public AccountTypeModel()
		{
			this.IncreaseCredit = false;
		}
	}
	/// <summary>
	/// Account Subtype
	/// </summary>
	public class AccountSubtypeModel
	{
		public int SubtypeId { get; set; }
		public string SubtypeName { get; set; }
		public int AccountTypeId { get; set; }
		public bool IsChecking { get; set; }
		public bool IsSavings { get; set; }

		public AccountSubtypeModel()
		{
			this.IsChecking = false;
			this.IsSavings = false;
		}
	}
	/// <summary>
	/// Account Category Model. A Category is described by the type of account
	/// </summary>
	public class AccountCategoryModel
	{
		/// <summary>
		/// Valid Bank Account Categories
		/// </summary>
		public static readonly System.Collections.Generic.List<int> BANKCATEGORIES = new System.Collections.Generic.List<int> { 7, 14, 10, 8, 16, 17 };
		/// <summary>
		/// Valid Trust Account Categories
		/// </summary>
		public static readonly System.Collections.Generic.List<int> TRUSTCATEGORIES = new System.Collections.Generic.List<int> { 9, 15, 16, 17 };
		/// <summary>
		/// Valid Credit Card Account Categories
		/// </summary>
		public static readonly System.Collections.Generic.List<int> CREDITCARDCATEGORIES = new System.Collections.Generic.List<int> { 13, 14, 17 };
		/// <summary>
		/// The Account Id of the Account
		/// </summary>
		public int AccountId { get; set; }
		/// <summary>
		/// The name of the Account
		/// </summary>
		public string AccountName { get; set; }
		/// <summary>
		/// The list of Account Category Id's this account belongs to
		/// </summary>
		public System.Collections.Generic.List<int> AccountCategories { get; set; }

		public AccountCategoryModel()
		{
			this.AccountCategories = new System.Collections.Generic.List<int>();
		}

		public AccountCategoryModel(int id, string name)
		{
			this.AccountId = id;
			this.AccountName = name;
			this.AccountCategories = new System.Collections.Generic.List<int>();
		}
	}
}
