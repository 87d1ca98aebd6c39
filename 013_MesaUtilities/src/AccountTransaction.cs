/*
 * Holds one ledger transaction as a flat record. It covers the matter, invoice, contact and trust
 * account it belongs to, its credit and debit amounts, its dates, and its check and payment links,
 * with display names carried alongside each id. It has no behavior beyond the constructor. Every
 * relation between fields, such as a name matching its id or an amount matching its type, is kept
 * by the code that fills it.
 */
#region Usings
using System;

#endregion

namespace MesaUtilities {
    public class AccountTransaction {
        public Guid TransactionId {
            get;
            set;
        }
        public Guid MatterId {
            get;
            set;
        }
        public Guid InvoiceId {
            get;
            set;
        }
        public String InvoiceName {
            get;
            set;
        }
        public Guid ContactId {
            get;
            set;
        }
        public String ContactName {
            get;
            set;
        }
        public String MatterName {
            get;
            set;
        }
        public decimal CreditAmount {
            get;
            set;
        }
        public decimal DebitAmount {
            get;
            set;
        }
        /// <summary>
        /// Stored independently of CreditAmount and DebitAmount; nothing here computes one from the
        /// others, so all three must be set together to stay consistent.
        /// </summary>
        public decimal DebitCreditAmount {
            get;
            set;
        }
        public DateTime PostedDate {
            get;
            set;
        }
        /// <summary>
        /// A separate string copy of the posted date; changing PostedDate does not update it.
        /// </summary>
        public String JsPostedDate {
            get;
            set;
        }
        public DateTime CreationDate {
            get;
            set;
        }
        public String TransactionType {
            get;
            set;
        }
        public String MethodType {
            get;
            set;
        }
        public String Description {
            get;
            set;
        }
        public String PayTo {
            get;
            set;
        }
        /// <summary>
        /// Set by the caller; no running total is kept here.
        /// </summary>
        public decimal Balance {
            get;
            set;
        }
        public String ClientCompany {
            get;
            set;
        }
        /// <summary>
        /// Optional links are nullable and read null when unset, while TransactionId, MatterId,
        /// InvoiceId, ContactId and DepositId read Guid.Empty. A check for a missing value
        /// therefore differs by property.
        /// </summary>
        public Guid? ClientCompanyGuid {
            get;
            set;
        }
        public String TrustCheckName {
            get;
            set;
        }
        public Guid? TrustCheckGuid {
            get;
            set;
        }
        public int TrustCheckNumber {
            get;
            set;
        }
        public int CreatedWithId {
            get;
            set;
        }
        public int CreatedWithType {
            get;
            set;
        }
        public String PrimaryClientContact {
            get;
            set;
        }
        public Guid? PrimaryClientContactGuid {
            get;
            set;
        }
        public Guid? PaymentId {
            get;
            set;
        }
        public Guid? RelatedTransactionId {
            get;
            set;
        }
        public String RelatedTransactionName {
            get;
            set;
        }
        public bool Voided {
            get;
            set;
        }
        public Guid? AttorneyEmployeeId {
            get;
            set;
        }
        public String AttorneyEmployeeName {
            get;
            set;
        }
        public int TrustAccountId {
            get;
            set;
        }
        public String TrustAccountName {
            get;
            set;
        }
        public Guid? PostedInvoice {
            get;
            set;
        }
        /// <summary>
        /// These account ids are nullable, unlike TrustAccountId, which reads 0 when unset.
        /// </summary>
        public int? BankAccountId {
            get;
            set;
        }
        public String BankAccountName {
            get;
            set;
        }
        public int? LiabilityAccountId {
            get;
            set;
        }
        public String LiabilityAccountName {
            get;
            set;
        }
        public Guid DepositId {
            get;
            set;
        }
        public String PlaidTransactionId {
            get;
            set;
        }
        public bool TrustCheckToBePrinted {
            get;
            set;
        }
        public bool IsRetainerTrustAccount {
            get;
            set;
        }

        /// <summary>
        /// Both assignments repeat the bool default of false. Every other member keeps its type
        /// default: null strings, Guid.Empty, 0, false or DateTime.MinValue.
        /// </summary>
        public AccountTransaction() {
            TrustCheckToBePrinted = false;
            IsRetainerTrustAccount = false;
        }
    }
}
