/*
 * Carries the fields of one check: the matter it is tied to, optional links to another object and
 * a trust transaction, payee, date, number, amount, memo, line items with a flag for whether they
 * are used, and bill payment distributions. Reconciliation and printing flags start false and the
 * nullable link ids start null.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using MesaUtilities.VendorModels;

namespace MesaUtilities
{
    public class CheckObjectModel
    {
        public string CheckType { get; set; }
        public Guid MatterId { get; set; }
        public string MatterName { get; set; }
        public string TrustId { get; set; }
        public Guid CheckGuid { get; set; }
        
        public Guid? LinkedObjectId { get; set; }
        public Guid? TrustTransactionId { get; set; }
        public TrustTransactionTypes TrustTransactionType { get; set; }
        public int? LinkedObjectType { get; set; }
        public string PaymentType { get; set; }
        /// <summary>
        /// Kept as a string; nothing here parses or checks it.
        /// </summary>
        public string CheckDate { get; set; }
        public string CheckNumber { get; set; }
        public bool Voided { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Currency text for Amount in the current culture, recomputed on each read.
        /// </summary>
        public string AmountString { get
            {
                return this.Amount.ToString("C");
            } }
        public string Address { get; set; }
        public int PayeeObjectType { get; set; }
        public int AccountId { get; set; }
        public string Memo { get; set; }
        public string[] DeletedLineItems { get; set; }
        public List<LineItemModel> LineItems { get; set; }
        public List<VendorBillPaymentDistribution> Distributions { get; set; }
        public List<Guid> ToBeDeleted { get; set; }
        public bool UsesLineItems { get; set; }
        /// <summary>
        /// Created by the initializer so Payee is non-null on a new instance.
        /// </summary>
        public CBKeyValuePair Payee { get; set; } = new CBKeyValuePair();
        public string PlaidTransactionId { get; set; }
        public bool IsCheckReconciled { get; set; }
        public bool IsTrustTransactionReconciled { get; set; }
        public bool IsTrustBankTransferReconciled { get; set; }
        public bool ToBePrinted { get; set; }
        public bool HideAccountBalance { get; set; }

        /// <summary>
        /// LineItems, ToBeDeleted and DeletedLineItems are not created here and stay null until
        /// assigned; Distributions starts as an empty list. IsTrustBankTransferReconciled is left
        /// at its default of false.
        /// </summary>
        public CheckObjectModel()
        {
            this.LinkedObjectId = null;
            this.TrustTransactionId = null;
            this.LinkedObjectType = null;
            this.Distributions = new List<VendorBillPaymentDistribution>();
            this.IsCheckReconciled = false;
            this.IsTrustTransactionReconciled = false;
            this.ToBePrinted = false;
            this.HideAccountBalance = false;
        }
    }
}
